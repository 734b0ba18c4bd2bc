/*
 * Shows a small popup that previews the newest incoming friend or world chat message. When a newer
 * one arrives while the popup is up, it scrolls the new text in. OnNewMsg only stores the event's
 * Hashtable in cache. Update polls cache every frame and, by status (none, show, scroll), opens
 * the panel, scrolls in the next text, or hides the panel after a quiet gap. The static tip
 * instance and the per-user PlayerPrefs flag behind canShow let other code switch the feature off.
 * Open popups, island searching and camera moves away from island or play states force the panel
 * closed.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIChatTip : MonoBehaviour
{
    /// <summary>
    /// Timing in seconds, measured from lastMsgTime. With a message shown at t=10, a newer cached
    /// message waits until t=11 before scrolling in. With nothing newer, the panel hides once t
    /// passes 12.
    /// </summary>
    private const float gapMin = 1;
    private const float gapMax = 2;

    private enum tipStatus
    {
        none,
        show,
        scroll
    }
    /// <summary>
    /// The scroll state makes Update skip both showing and hiding until the scroll tween's
    /// completion returns the status to show.
    /// </summary>
    private tipStatus status = tipStatus.none;

    [SerializeField] private RectTransform curRect;
    [SerializeField] private Text curText;
    [SerializeField] private Text newText;

    /// <summary>
    /// Set by Awake, so only the most recently woken instance receives the canShow changes;
    /// OnLogout clears it.
    /// </summary>
    private static UIChatTip tip;
    private static bool _canShow = true;
    public static bool canShow
    {
        get { return _canShow; }
        // Disabling also drops any message already waiting. The choice is stored per user id, so
        // each account on the device keeps its own setting.
        set
        {
            _canShow = value;
            if (!value)
            {
                if (tip != null)
                {
                    tip.cache = null;
                }
            }
            string key = string.Format("ChatTipActive{0}", Global.userData.uid);
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }
    }

    public static void ReadTipStatus()
    {
        string key = string.Format("ChatTipActive{0}", Global.userData.uid);
        // A user with no stored key counts as enabled; only a stored value of 1 also enables it.
        _canShow = !PlayerPrefs.HasKey(key) || PlayerPrefs.GetInt(key) == 1;
    }

    public static IEnumerator Initialize()
    {
        // The loaded prefab's Awake registers the new instance as tip and subscribes to the chat
        // events, so nothing else needs to be called after this coroutine.
        GameAssetRequest request = GameAssets.LoadAsync<GameObject>("ActCenter/UI_ChatTip");
        yield return request;
        Instantiate(request.asset as GameObject);
    }

    private bool isGlobalChat = false;
    private int uid = 0;
    private float lastMsgTime = 0;
    /// <summary>
    /// Holds only the latest pending message event; each new one overwrites the last, and SetText
    /// or HidePanel clears it.
    /// </summary>
    private Hashtable cache = null;

    private Transform trans;

    private void Awake()
    {
        tip = this;
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
        EventCenter.AddListener("CameraStatus", OnCameraChange);

        // Child 0 is the animated panel. It starts at zero scale and inactive so ShowPanel can
        // grow it from nothing.
        trans = transform.GetChild(0);
        trans.localScale = Vector3.zero;
        trans.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
    }

    private void Update()
    {
        // Checked before the switch so a scrolling panel is also closed when a popup opens or an
        // island search starts.
        if (status != tipStatus.none)
        {
            if (Global.isPopup || Global.isFindingNewIsland)
            {
                HidePanel();
                return;
            }
        }

        switch (status)
        {
            case tipStatus.none:
                if (!ActivityCenter.mInstance.visible)
                {
                    break;
                }
                // Nothing is shown until the activity center's chat button exists and has finished
                // growing to full scale, so the tip never appears beside a hidden button.
                if (ActivityCenter.mInstance.chatBtn == null || ActivityCenter.mInstance.chatBtn.localScale.x < 1)
                {
                    break;
                }
                if (cache != null)
                {
                    SetText();
                    ShowPanel();
                }
                break;
            case tipStatus.show:
                if (cache != null && Time.time - lastMsgTime >= gapMin)
                {
                    SetText();
                    Scroll();
                }
                else if (Time.time - lastMsgTime > gapMax)
                {
                    HidePanel();
                }
                break;
            default:
                break;
        }
    }

    private void OnLogout(object obj)
    {
        // Unsubscribes early so messages that arrive after logout are not cached. The show flag
        // returns to true in memory without writing PlayerPrefs, and ReadTipStatus can reload it
        // for the next user.
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);

        _canShow = true;
        tip = null;
    }

    private void OnNewMsg(object obj)
    {
        // Messages are dropped on the first islands, during the pet guide, while the friends
        // window is open, or while the feature is switched off.
        if (Global.islandData.islandId <= 1 || PetGuide.isGuiding || !canShow || UIMyFriends.active || Global.isFindingNewIsland)
        {
            return;
        }
        cache = (Hashtable)obj;
    }

    private void OnCameraChange(object obj)
    {
        // When the chat button is hidden (x scale of 0 or less) the tip stays as it is. Otherwise
        // any camera state other than island or play closes it.
        if (!ActivityCenter.mInstance.visible || ActivityCenter.mInstance.chatBtn == null || ActivityCenter.mInstance.chatBtn.localScale.x <= 0)
            return;

        switch (Global.camera.status)
        {
            case CameraStatus.ToIsland:
            case CameraStatus.Island:
            case CameraStatus.ToPlay:
            case CameraStatus.Play:
                break;
            default:
                HidePanel();
                break;
        }
    }

    private void SetText()
    {
        if (cache == null)
        {
            return;
        }
        string msg = string.Empty;
        // Without a "global" key the message counts as personal, and then "uid" must be an int. A
        // sender who has left the friends list since shows as not VIP.
        isGlobalChat = cache.ContainsKey("global") && (bool)cache["global"];
        bool isVIP = false;
        if (isGlobalChat)
        {
            msg = ProcessGlobalMsg();
            GlobalChatMsg lastMsg = MyFriendsModule.mInstance.GetlastGlobalMsg();
            if (lastMsg != null)
            {
                isVIP = lastMsg.isVIP;
            }
            else
            {
                Debug.LogError("GetlastGlobalMsg is null.");
            }
        }
        else
        {
            uid = (int)cache["uid"];
            msg = ProcessPersonalMsg(uid);
            isVIP = MyFriendsModule.mInstance.friends.ContainsKey(uid) && MyFriendsModule.mInstance.friends[uid].isVIP;
        }
        curRect.anchoredPosition = Vector2.zero;
        // The status picks the target: from none the text goes straight into curText before
        // ShowPanel; from show it goes into newText, which Scroll then moves up into view.
        switch (status)
        {
            case tipStatus.none:
                curText.text = msg;
                ResetMsgLength(curText, isVIP);
                break;
            case tipStatus.show:
                newText.text = msg;
                ResetMsgLength(newText, isVIP);
                break;
            default:
                break;
        }
        // Clearing the cache and stamping the time together restart the gapMin/gapMax timing that
        // Update checks.
        cache = null;
        lastMsgTime = Time.time;
    }

    private string ProcessGlobalMsg()
    {
        GlobalChatMsg lastMsg = MyFriendsModule.mInstance.GetlastGlobalMsg();
        if (lastMsg == null)
        {
            return string.Empty;
        }
        return string.Format("[{0}]{1}: {2}",
            Language.GetText("UI.MyFriends.world"),
            lastMsg.nick,
            lastMsg.msg);
    }

    private string ProcessPersonalMsg(int uid)
    {
        ChatMsg lastMsg = MyFriendsModule.mInstance.GetLastPersonalMsg(uid);
        if (lastMsg == null)
        {
            return string.Empty;
        }
        return string.Format("[{0}]{1}: {2}",
            Language.GetText("UI.MyFriends.freeSpins"),
            MyFriendsModule.mInstance.friends[uid].nick,
            lastMsg.msg);
    }

    private void ResetMsgLength(Text txt, bool isVIP)
    {
        //大于这个长度的话就省略后面超出的部分
        float maxWidth = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.x - 225f;
        if (txt.preferredWidth <= maxWidth)
        {
            return;
        }

        string str = txt.text;
        // First cut by proportion: 60 characters measuring 1200 become 60*855/1200 = 42.75,
        // truncated to 42. The loop below then trims one character at a time until the text plus
        // the ellipsis fits.
        str = str.Substring(0, (int)(str.Length * (maxWidth / txt.preferredWidth)));
        txt.text = string.Format("{0}...", str);
        while (txt.preferredWidth >= maxWidth)
        {
            str = str.Substring(0, str.Length - 1);
            txt.text = string.Format("{0}...", str);
        }
    }

    private void Scroll()
    {
        status = tipStatus.scroll;
        // Moves the current line up 33 units over 0.2 s. The completion copies newText into
        // curText and snaps back to zero, so the next scroll starts from the same layout.
        HOTween.To(curRect, 0.2f, new TweenParms().Prop("anchoredPosition", new Vector2(0, 33)).OnComplete(delegate()
        {
            status = tipStatus.show;
            curText.text = newText.text;
            curRect.anchoredPosition = Vector2.zero;
        }));
    }

    private void ShowPanel()
    {
        trans.gameObject.SetActive(true);
        status = tipStatus.show;
        // Killing the panel's tweens cancels a hide still in progress, whose completion would
        // otherwise deactivate the panel just shown.
        HOTween.Kill(trans);
        HOTween.To(trans, 0.3f, new TweenParms().Ease(EaseType.EaseOutBack).Prop("localScale", Vector3.one).OnComplete(delegate()
        {
            trans.localScale = Vector3.one;
        }));
        // Moving the parent to the last sibling draws the tip above its sibling UI.
        transform.parent.SetAsLastSibling();
    }

    private void HidePanel()
    {
        Transform trans = transform.GetChild(0);
        HOTween.Kill(trans);
        // A running scroll would set the status back to show once it completes.
        HOTween.Kill(curRect);
        HOTween.To(trans, 0.2f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.Linear).OnComplete(delegate()
        {
            transform.GetChild(0).gameObject.SetActive(false);
        }));
        // The status resets at once, not when the shrink ends, so Update can show a newly arrived
        // message during the fade-out; ShowPanel then kills this tween.
        status = tipStatus.none;
        cache = null;
        isGlobalChat = false;
        uid = 0;
    }

    public void OnBtnClick()
    {
        // Clicks during a scroll or a hide are ignored.
        if (status != tipStatus.show)
        {
            return;
        }
        if (isGlobalChat)
        {
            HidePanel();
            //进入Global聊天列表
            CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.globalChat, false));
        }
        else
        {
            if (uid > 0)
            {
                HidePanel();
                CoroutineProxy.Start(UIMyFriends.Show(UIMyFriends.showType.chatList, false));
                return;
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // Chat records are saved when the app pauses as well as on quit, so a mobile suspend does
        // not lose them.
        MyFriendsModule.mInstance.WriteChatRecords();
    }

    private void OnApplicationQuit()
    {
        MyFriendsModule.mInstance.WriteChatRecords();
        MyFriendsModule.mInstance.OnApplicationQuit();
    }
}
