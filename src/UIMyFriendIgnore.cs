/*
 * Scale-animated confirmation panel for ignoring every pending friend request. Show pops it open
 * from the static instance set in Awake. Confirming waits on the friends module, refreshes the
 * addFriends list and then closes the panel with a shrink tween.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class UIMyFriendIgnore : MonoBehaviour
{
    private static UIMyFriendIgnore ignore;

    private void Awake()
    {
        ignore = this;

        transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    public static void Show()
    {
        // Killing earlier tweens stops a running close from deactivating the panel after it
        // reopens.
        HOTween.Kill(ignore.transform);
        ignore.gameObject.SetActive(true);
        HOTween.To(ignore.transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    }

    public void OnIgnore()
    {
        StartCoroutine(IgnoreAll());
    }

    private IEnumerator IgnoreAll()
    {
        Global.loadingActive = true;
        yield return MyFriendsModule.mInstance.IgnoreAll();
        UIMyFriends.RefreshList(UIMyFriends.showType.addFriends);
        Global.loadingActive = false;
        OnCancel();
    }

    public void OnCancel()
    {
        HOTween.Kill(transform);
        HOTween.To(transform, 0.5f, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInBack).OnComplete(delegate()
        {
            gameObject.SetActive(false);
        }));
    }
}
