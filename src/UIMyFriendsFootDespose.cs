/*
 * Footer bar for the free-spins panel, whose canvas UIMyFriends turns on and off; its buttons pass
 * messages back to UIMyFriends, and dispose-all waits on MyFriendsModule.DisposeAll with the
 * loading overlay up, refreshing the panel only when spin status changed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIMyFriendsFootDespose : MonoBehaviour
{
	[SerializeField] private UIMyFriends uiMyFriends;
	
	private Canvas canvas;
	
	private void Awake(){
		canvas = GetComponent<Canvas>();
		canvas.enabled = false;
	}
	
	public void Show(){
		canvas.enabled = true;
	}
	
	public void Hide(){
		canvas.enabled = false;
	}
	
	public void OnBtnSearchClick(){
		uiMyFriends.MsgReceiver(UIMyFriends.SEARCH_FRIENDS);
	}
	
	public void OnDisposeAllSpinsClick(){
		StartCoroutine(DisposeAllSpins());
	}
	
	private IEnumerator DisposeAllSpins(){
		Global.loadingActive = true;
		yield return MyFriendsModule.mInstance.DisposeAll();
		Global.loadingActive = false;
		if(MyFriendsModule.mInstance.spinStatusChange){
			uiMyFriends.MsgReceiver(UIMyFriends.DESPOSE_ALL_SPINS);
		}
	}
}
