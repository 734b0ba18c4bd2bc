/*
 * Sends the rating chosen in UIRatePanel, with the player's uid, to "markReward/reward/" when the
 * attached button is clicked, then shows a reward or thank-you panel based on the reply. The
 * listener is added in OnEnable and removed in OnDisable, so a disabled button holds no handler.
 * The reply is kept in the static reward field.
 */
using System.Collections;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class BtnOK : MonoBehaviour
{
    private bool isToAppStore;
    private bool isLoadingShow;

    public static JsonData reward = null;

    void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(OnClick);
    }

    void OnClick()
    {
        WWWForm form = new WWWForm();
        form.AddField("uid", Global.userData.uid);
        form.AddField("mark", UIRatePanel.score);
        var operation = HTTP.Submit("markReward/reward/", form);

        StartCoroutine(ClickOK(operation));
    }

    IEnumerator ClickOK(HTTPOperation httpOperation)
    {
        // A five-star score opens the app store before the request is awaited, and isToAppStore
        // limits that to once per component instance.
        if (!isToAppStore && UIRatePanel.score == 5)
        {
            Utils.ToAppStore();
            isToAppStore = true;
        }

        Global.loadingActive = true;
        yield return httpOperation;
        JsonData json = httpOperation.GetJsonData();
        Global.loadingActive = false;

        if (json == null)
        {
            TopTip.Show(Language.GetText("Rate.RequestFailed"));
            yield break;
        }

        // A reply with more than one key counts as a reward; a reply with one key or none shows
        // the thanks panel.
        if (json.Keys.Count > 1)
        {
            reward = json;
            CoroutineProxy.Start(UIRatePanel.Show(RateType.Reward, 0f));
        }
        else
        {
            CoroutineProxy.Start(UIRatePanel.Show(RateType.Thank, 0f));
        }
    }
}
