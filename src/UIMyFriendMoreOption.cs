/*
 * Small context menu opened at a given position for one user id. What it offers depends on which
 * friends tab is showing: delete in freeSpins, add friend in globalChat. On any other tab it
 * deactivates right away. Once fully grown, any mouse release closes it.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMyFriendMoreOption : MonoBehaviour
{
    private static UIMyFriendMoreOption option;

    private int uid = 0;

    public static bool active
    {
        get
        {
            if (option == null)
            {
                return false;
            }
            // Counts as active while the menu object is active in the hierarchy, which includes
            // the time its close tween runs.
            return option.gameObject.activeInHierarchy;
        }
    }

    private void Awake()
    {
        option = this;

        gameObject.SetActive(false);
    }

    public static void Show(Vector3 pos, int uid)
    {
        if (option == null)
        {
            return;
        }
        option.Init(pos, uid);
    }

    private void Init(Vector3 pos, int uid)
    {
        this.uid = uid;
        gameObject.SetActive(true);
        transform.position = pos;
        transform.localScale = Vector3.zero;
        // The label is set on the first Text child found, and the same tab check in DisposeClick
        // picks the matching action.
        switch (UIMyFriends.showingPanel)
        {
            case UIMyFriends.showType.freeSpins:
                GetComponentInChildren<Text>().text = Language.GetText("UI.MyFriends.delete");
                break;
            case UIMyFriends.showType.globalChat:
                GetComponentInChildren<Text>().text = Language.GetText("UI.MyFriends.addFriend");
                break;
            default:
                gameObject.SetActive(false);
                return;
        }
        HOTween.Kill(transform);
        HOTween.To(transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    }

    public static void Close()
    {
        if (option == null)
        {
            return;
        }
        option.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {//简单判断按键缩放值不为1则表示还没开始显示，就屏蔽掉点击
            // Until the grow tween has reached full scale, mouse releases are ignored, so the
            // click that opened the menu does not close it at once.
            if (transform.localScale != Vector3.one)
            {
                return;
            }
            Hide();
        }
    }

    private void Hide()
    {
        // Clearing uid makes OnBtnClick ignore clicks during the close tween.
        uid = 0;
        HOTween.Kill(transform);
        HOTween.To(transform, 0.4f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(delegate()
        {
            gameObject.SetActive(false);
        }));
    }

    public void OnBtnClick()
    {
        if (uid <= 0)
        {
            return;
        }
        CoroutineProxy.Start(DisposeClick());
    }

    private IEnumerator DisposeClick()
    {
        Global.loadingActive = true;
        switch (UIMyFriends.showingPanel)
        {
            case UIMyFriends.showType.freeSpins:
                // Delete only opens the confirmation popup without waiting, so the loading flag is
                // switched off straight after; adding a friend waits for the request to finish.
                UIMyFriendDelete.Show(uid);
                break;
            case UIMyFriends.showType.globalChat:
                yield return MyFriendsModule.mInstance.Add(uid, FriendType.Search);
                break;
        }
        Global.loadingActive = false;
        Hide();
    }
}
