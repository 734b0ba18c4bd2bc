/*
 * Chat window that lists either the world room (chatingUID 0) or one private conversation. A
 * VirtualList asks for item views and gives them back, and they come from two object pools split
 * by whether the local user sent the message. Show opens the canvas with the loading indicator on.
 * Once chat login (and, for the world room, joining it) succeeds, Update sets the item count a
 * single time and starts ResetBottom. ResetBottom either counts an unread message when the user
 * has scrolled up, or pads the list so short histories sit at the bottom and jumps there. OnNewMsg
 * adds one item for messages that belong to the open conversation.
 */
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.UI;

public class UIMyChat : MonoBehaviour
{
    [SerializeField] private GameObject newMsgBtn;
    [SerializeField] private GameObject loading;
    [SerializeField] private GameObject prefabChatMine;
    [SerializeField] private GameObject prefabChatOthers;

    [SerializeField] private VirtualList vlist;
    /// <summary>
    /// Visible height of the list, read in Start and used as the limit when padding short
    /// histories.
    /// </summary>
    private float height;

    private Canvas canvas;
    private int newMsgCount = 0;
    private Text newMsgBtnText;

    private int chatingUID = 0;

    private ObjectPool chatMinePool;
    private ObjectPool chatOthersPool;

    private ScrollRect scrollRect;

    [SerializeField] private VerticalLayoutGroup verLGReset;
    private RectTransform vlgRect;
    /// <summary>
    /// Work values for ResetBottom: the summed message heights and the child count measured.
    /// </summary>
    private float heightReset = 0;
    private int countReset = 0;

    private void Awake()
    {
        canvas = GetComponent<Canvas>();
        canvas.enabled = false;
        vlist.requestItem = RequestListItem;
        vlist.releaseItem = ReleaseListItem;
        vlist.itemCount = 0;
        newMsgBtnText = newMsgBtn.GetComponentInChildren<Text>();
        EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);

        chatMinePool = new ObjectPool(prefabChatMine, 10);
        chatOthersPool = new ObjectPool(prefabChatOthers, 10);
        scrollRect = vlist.GetComponent<ScrollRect>();
        vlgRect = verLGReset.GetComponent<RectTransform>();
    }

    private void Start()
    {
        height = vlist.GetComponent<RectTransform>().rect.height;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
    }

    private Transform RequestListItem(int index)
    {
        // Any uid of 0 or below means the world room.
        if (chatingUID <= 0)
        {
            return RequestGlobal(index);
        }
        else
        {
            return RequestPrivate(index);
        }
    }

    private Transform RequestPrivate(int index)
    {
        Transform trans = null;
        // Returns null both for an index past the message count and when no record exists for the
        // open friend.
        foreach (PersonalChatRecord record in MyFriendsModule.mInstance.chatRecords)
        {
            if (record.uid == chatingUID)
            {
                if (index >= record.msgs.Count)
                {
                    Debug.LogError("[Chat] Error Index." + index + " " + record.msgs.Count);
                    return null;
                }
                if (record.msgs[index].senderID == Global.userData.uid)
                {
                    trans = chatMinePool.Retrive().transform;
                }
                else
                {
                    trans = chatOthersPool.Retrive().transform;
                }
                trans.GetComponent<UIMyFriendsChat>().Init(record.msgs[index]);
                return trans;
            }
        }
        return trans;
    }

    private Transform RequestGlobal(int index)
    {
        if (index >= MyFriendsModule.mInstance.global.Count)
        {
            Debug.LogError("[Chat Global] Error Index." + index + " " + MyFriendsModule.mInstance.global.Count);
            return null;
        }
        Transform trans;
        GlobalChatMsg data = MyFriendsModule.mInstance.global[index];
        if (data.senderID == Global.userData.uid)
        {
            trans = chatMinePool.Retrive().transform;
        }
        else
        {
            trans = chatOthersPool.Retrive().transform;
        }
        trans.GetComponent<UIMyFriendsChat>().Init(data);
        return trans;
    }

    private void ReleaseListItem(Transform trans, int index)
    {
        // The pool is chosen by the same sender test used when the item was retrieved, so each
        // view returns to the pool it came from.
        if (trans.GetComponent<UIMyFriendsChat>().senderID == Global.userData.uid)
        {
            chatMinePool.Recycle(trans.gameObject);
        }
        else
        {
            chatOthersPool.Recycle(trans.gameObject);
        }
    }

    public void Show(int uid = 0)
    {
        canvas.enabled = true;
        chatingUID = uid;
        // Clearing the count empties the list; the active loading indicator then works as the flag
        // that tells Update to fill it.
        vlist.itemCount = 0;
        newMsgBtn.SetActive(false);
        loading.SetActive(true);
    }

    public void Hide()
    {
        canvas.enabled = false;
        // Stops a pending ResetBottom so it doesn't adjust a hidden list.
        StopAllCoroutines();
        vlist.itemCount = 0;
    }

    private void Update()
    {
        if (!canvas.enabled)
        {
            return;
        }

        CheckHideNewMsgBtn();

        // Fills the list only once per Show: after the loading indicator is switched off, later
        // messages arrive only through OnNewMsg.
        if (!loading.activeSelf || !MyFriendsModule.mInstance.chatLoginSucc)
        {
            return;
        }

        if (chatingUID > 0)
        {
            loading.SetActive(false);
            foreach (PersonalChatRecord record in MyFriendsModule.mInstance.chatRecords)
            {
                if (record.uid == chatingUID)
                {
                    vlist.itemCount = record.msgs.Count;
                    break;
                }
            }
            vlist.deactiveRelease = true;
            StopAllCoroutines();
            StartCoroutine(ResetBottom());
        }
        else
        {
            if (!MyFriendsModule.mInstance.chatJoinRoomSucc)
            {
                return;
            }
            loading.SetActive(false);
            vlist.itemCount = MyFriendsModule.mInstance.global.Count;
            vlist.deactiveRelease = true;
            StopAllCoroutines();
            StartCoroutine(ResetBottom());
        }
    }

    private void CheckHideNewMsgBtn()
    {
        if (!newMsgBtn.activeInHierarchy)
        {
            return;
        }
        // Scrolling back to within 100 units of the bottom counts as reading the new messages,
        // which clears the counter and the button.
        if ((vlist.transform.GetChild(0).transform as RectTransform).anchoredPosition.y >= -100)
        {
            OnBtnNewMsgClick();
        }
    }

    public void OnBtnNewMsgClick()
    {
        vlist.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
        newMsgCount = 0;
        newMsgBtn.SetActive(false);
    }

    private IEnumerator ResetBottom()
    {
        // Waits for end of frame so the layout group has placed the items just added before their
        // positions and sizes are read.
        yield return new WaitForEndOfFrame();

        // Scrolled more than 300 units away from the newest message: the view is not moved to the
        // bottom. Instead the unread counter goes up and the layout shifts by 135 units while
        // scrolling is disabled.
        if (vlgRect.anchoredPosition.y < -300)
        {
            newMsgBtn.SetActive(true);
            newMsgCount++;
            newMsgBtnText.text = newMsgCount.ToString();
            scrollRect.enabled = false;
            int index = vlgRect.childCount - 1;
            Transform lastItem = verLGReset.transform.GetChild(index);
            vlgRect.anchoredPosition -= new Vector2(0, 135);
            scrollRect.enabled = true;
            yield break;
        }

        scrollRect.enabled = false;
        heightReset = 0;
        countReset = verLGReset.transform.childCount;
        // Sums item heights plus a 5-unit gap between items, stopping once the visible height is
        // reached. With height 800 and three 200-high items the sum is 610, giving bottom padding
        // 190; a sum at or above 800 gives padding 0.
        for (int i = 0; i < countReset; i++)
        {
            if (heightReset < height)
            {
                if (heightReset > 0)
                {
                    heightReset += 5; //差距
                }
                if (i < countReset - 1)
                {//使用preferredHeight现算高度
                    heightReset += vlgRect.GetChild(i).GetComponent<LayoutElement>().preferredHeight;
                }
                else
                {//特殊处理最后一个,等待它初始化完
                    Transform trans = vlgRect.GetChild(i);
                    UIMyFriendsChat chat = trans.GetComponentInChildren<UIMyFriendsChat>();
                    // The newest item may not yet hold its chat component; the loop checks again
                    // each frame until it does.
                    while (chat == null)
                    {
                        yield return null;
                        chat = trans.GetComponentInChildren<UIMyFriendsChat>();
                    }
                    heightReset += chat.GetComponent<LayoutElement>().preferredHeight;
                }
            }
            else
            {
                break;
            }
        }
        scrollRect.enabled = true;
        verLGReset.childForceExpandWidth = true;
        verLGReset.padding.bottom = (int)Mathf.Clamp(height - heightReset, 0, height);
        verLGReset.childForceExpandWidth = false;
        OnBtnNewMsgClick();
        vlist.ResetView();
    }

    private void OnNewMsg(object obj)
    {
        if (!canvas.enabled)
        {//界面打开着直接插新的，否则不插
            return;
        }
        Hashtable hash = (Hashtable)obj;
        if (chatingUID == 0)
        {
            // The world view accepts only messages flagged global, and a private view accepts only
            // messages from the friend it shows.
            if (!hash.ContainsKey("global") || !(bool)hash["global"])
            {
                return;
            }
        }
        if (chatingUID > 0)
        {
            if (!hash.ContainsKey("uid") || (int)hash["uid"] != chatingUID)
            {
                return;
            }
        }
        vlist.AddItems(1);
        StopAllCoroutines();
        // Restarting ResetBottom means several messages arriving close together lead to a single
        // re-measure.
        StartCoroutine(ResetBottom());
    }
}
