/*
 * Confirmation popup for removing one friend. The static Show stores the uid, opens the Popup and
 * raises WindowChange with Hide as the close callback. The delete button waits on the friends
 * module with the loading indicator on, refreshes the freeSpins list if the removal succeeded, and
 * hides the popup in either case.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIMyFriendDelete : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; Show does nothing until an instance has woken.
    /// </summary>
    private static UIMyFriendDelete delete;

    private Popup popUp;
    private int uid = 0;

    private void Awake()
    {
        delete = this;

        popUp = GetComponentInChildren<Popup>();
        popUp.independent = true;
    }

    public static void Show(int uid)
    {
        if (delete == null)
        {
            return;
        }
        delete.transform.SetAsLastSibling();
        delete.ShowPanel(uid);
    }

    private void ShowPanel(int uid)
    {
        this.uid = uid;
        CoroutineProxy.Start(popUp.Show(false));
        BackInfo bf = new BackInfo(name);
        bf.close = Hide;
        EventCenter.Invoke("WindowChange", bf);
    }

    public void Hide()
    {
        // Raising CloseWindow pairs with the WindowChange raised in ShowPanel.
        CoroutineProxy.Start(popUp.Hide(false));
        BackInfo bf = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", bf);
    }

    public void OnBtnDeleteClick()
    {
        CoroutineProxy.Start(DeleteFriend());
    }

    private IEnumerator DeleteFriend()
    {
        Global.loadingActive = true;
        yield return MyFriendsModule.mInstance.DeleteFriend(uid);
        Global.loadingActive = false;
        if (MyFriendsModule.mInstance.deleteSucc)
        {
            UIMyFriends.RefreshList(UIMyFriends.showType.freeSpins);
        }
        Hide();
    }
}
