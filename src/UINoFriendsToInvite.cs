/*
 * Shows a simple popup for when there is no friend to invite. Initialize loads and instantiates
 * the prefab once. Show opens it through its Popup component and registers it as the current
 * window, and both the close button and the back action hide it through HideInternal, which then
 * runs the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

using LitJson;


using Holoville.HOTween;
using UMeng;

public class UINoFriendsToInvite : MonoBehaviour
{
	private static GameAssetRequest requestMain;
	private static UINoFriendsToInvite mInstance;

	private Popup popup;
	private static UnityEngine.Events.UnityAction _onClose;
	
	void Awake()
	{
		this.popup = this.gameObject.GetComponent<Popup>();
	}

	/// <summary>
	/// Close button handler; it takes the same path as the back action.
	/// </summary>
	public void OnClose()
	{
		this.OnBtnBackHide();
	}

	public static IEnumerator Initialize()
	{
		if(UINoFriendsToInvite.mInstance == null)
		{
			requestMain = GameAssets.LoadAsync<GameObject>("NoFriends/UI_friends_NoFriendsToInvite");
			yield return requestMain;
			GameObject go = GameObject.Instantiate(requestMain.asset as GameObject);
			go.name = "UI_friends_NoFriendsToInvite";
			UINoFriendsToInvite.mInstance = go.GetComponent<UINoFriendsToInvite>();
		}
	}

	public static void Show(UnityEngine.Events.UnityAction onClose = null,bool inviteImmediate = false)
	{
		CoroutineProxy.Start(ShowCoroutine(onClose,inviteImmediate));
	}

	/// <summary>
	/// Global.locked is set only while the first load is awaited.
	/// </summary>
	public static IEnumerator ShowCoroutine(UnityEngine.Events.UnityAction onClose = null,bool inviteImmediate = false)
	{
		if (mInstance == null) 
		{
			Global.locked = true;
			yield return Initialize();
			Global.locked = false;
		}
		mInstance.ShowInternal(onClose,inviteImmediate);
	}

	private void ShowInternal(UnityEngine.Events.UnityAction onClose = null,bool inviteImmediate = false)
	{
		_onClose = onClose;
		CoroutineProxy.Start (popup.Show ());

		BackInfo info = new BackInfo(name);
		info.close = OnBtnBackHide;
		EventCenter.Invoke("WindowChange", info);
		EventCenter.Invoke ("UpdateNoticeNum", null);
	}

	public void OnBtnBackHide()
	{
		if(mInstance != null)
		{
			CoroutineProxy.Start(HideInternal()); 
		}
	}

	/// <summary>
	/// Returns at once when there is no popup or it is already hidden, so _onClose runs only once
	/// per showing.
	/// </summary>
	public IEnumerator HideInternal ()
	{
		if (popup == null || !popup.visible)
			yield break;

		BackInfo info = new BackInfo(name);
		EventCenter.Invoke("CloseWindow", info);
		yield return popup.Hide ();

		if (_onClose != null)
		{
			_onClose();
		}
	}
}
