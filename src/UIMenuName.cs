/*
 * Shows the VIP state beside the player's name and trims the name to fit. UpdateStatus, called
 * from UIMenu.UpdateData, picks icon, background and colour from Global.userData.vipStatus, then
 * drops trailing words until the text fits the space left. Awake caches the label's starting
 * colour for non-VIP display.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenuName : MonoBehaviour
{
    Color nameColor;

    [SerializeField]
    GameObject vip;
    [SerializeField]
    GameObject pencil;
    [SerializeField]
    Image headBG;
    [SerializeField]
    Sprite vipIcon, overdueIcon;
    [SerializeField]
    Sprite headBGNormal, headBGVIP;

    void Awake ()
    {
        nameColor = GetComponentInChildren<Text> ().color;
    }

    public void UpdateStatus ()
    {
        switch (Global.userData.vipStatus)
        {
            case VIPStatus.vip:
                vip.SetActive (true);
                vip.GetComponent<Image> ().sprite = vipIcon;
                headBG.sprite = headBGVIP;
                break;
            case VIPStatus.overdue:
                vip.SetActive (true);
                vip.GetComponent<Image> ().sprite = overdueIcon;
                headBG.sprite = headBGNormal;
                break;
            case VIPStatus.notVIP:
                vip.SetActive (false);
                headBG.sprite = headBGNormal;
                break;
        }
        // The name gets 171 units without the VIP icon and 121 with it.
        float width = Global.userData.vipStatus == VIPStatus.notVIP ? 171 : 121;
        var text = GetComponentInChildren<Text> ();
        text.text = text.text.Trim ();
        text.color = Global.userData.vipStatus == VIPStatus.vip ? VIPName.vipColor : nameColor;
        var layout = GetComponentInChildren<LayoutElement> ();
        if (text.preferredWidth <= width)
        {
            layout.preferredWidth = text.preferredWidth;
        } else
        {
            // Drops the last space-separated word until the text fits. For example, "Big Blue
            // Whale" becomes "Big Blue", then "Big", stopping once no space remains past index 0.
            // A word that is still too long is kept, and the layout width is capped.
            var lastSpace = 0;
            do
            {
                lastSpace = text.text.LastIndexOf (" ");
                if (lastSpace <= 0) break;
                text.text = text.text.Substring (0, lastSpace);
            } while (text.preferredWidth > width);

            layout.preferredWidth = Mathf.Min (text.preferredWidth, width);
        }
    }

    /// <summary>
    /// Asks the parent UIMenu to toggle through HideOnVIP, then opens the VIP panel.
    /// </summary>
    public void OnVIPClick ()
    {
        SendMessageUpwards ("HideOnVIP");
        CoroutineProxy.Start (UIVIP.Show (null, Config.MainUITweenDuration));
    }
}
