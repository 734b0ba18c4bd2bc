/*
 * Activity button bound to an ActData. Start wires the child Button to the shared click path and
 * hides the red point and background. Init stores the data and sets the icon and text. updateData
 * later syncs visibility and the red point with the data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ActButton : ActBtnBase {
    /// <summary>
    /// Typed view of the base _data field; the getter casts, so it assumes _data holds an ActData.
    /// </summary>
    private ActData data { get { return (ActData)_data; } set { _data = value; } }

    void Start() {        
        Button btn = transform.FindChild("Button").GetComponent<Button>();
        btn.onClick.AddListener(Onclick);
        RectTransform redPoint = transform.FindChild("redPoint") as RectTransform;
        redPoint.gameObject.SetActive(false);
        redPoint.anchoredPosition = new Vector2(30, 29.5f);
        transform.FindChild("bg").gameObject.SetActive(false);
    }

    void Onclick() {
        OnBtnClick();
    }

    public void Init(ActData data) {
        _data = data;
        ChangeIconAndContent();
    }

    public override bool updateData() {
        if(!base.updateData()) {
            return false;
        }

        // A finished, non-permanent activity destroys its own button and returns false, so the
        // caller treats it as gone.
        if(((ActData)_data).isDone && !((ActData)_data).permanent) {
            Destroy(gameObject);
            return false;
        }
        gameObject.SetActive(data.isShow);

        if(data.id.Equals("invite")) {
            // The invite red point comes back when no date was stored yet, or when the stored
            // click date is earlier than today's.
            if(!PlayerPrefs.HasKey("InviteActionData") || PlayerPrefs.GetInt("InviteActionData") < Convert.ToInt32(Utils.GetDate())) {
                data.notice = true;
            }
        }

        transform.FindChild("redPoint").gameObject.SetActive(data.notice);
        return true;
    }
}
