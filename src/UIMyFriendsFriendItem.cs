/*
 * Draws one friend row, either in the free-spins panel or in the chat list, as chosen by Init. In
 * free spins it shows chat, get, send, socket or hook controls from the friend's spin flags. It
 * redraws them when MyFriendDataChange reports a claim or send for this uid. In the chat list it
 * shows the last personal message and an unread notice, and moves to the top when MyFriendNewMsg
 * arrives for this uid. Buttons route to UIMyFriends.ShowPrivateChat, the MyFriendsModule claim
 * and send coroutines, or the options popup. The buttons do nothing while that popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class UIMyFriendsFriendItem : MonoBehaviour
{
	[SerializeField] private Text nick;
	[SerializeField] private Text msg;
	[SerializeField] private Canvas handleGroup;
	[SerializeField] private GameObject notice;
	[SerializeField] private GameObject chat;
	[SerializeField] private GameObject socket;
	[SerializeField] private GameObject get;
	[SerializeField] private GameObject send;
	[SerializeField] private GameObject hook;
	[SerializeField] private GameObject lv;
	[SerializeField] private Button bg;
	[SerializeField] private HeadImage head;
	[SerializeField] private FriendSrcIcon src;

	private int uid;
	private UIMyFriends.showType type;
	private UIMyFriends uiMyFriends;
	
	private void Awake(){
		EventCenter.AddListener("MyFriendDataChange", OnDataChange);
		EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
	}
	
	void OnDestroy(){
		EventCenter.RemoveListener("MyFriendDataChange", OnDataChange);
		EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
	}

	private void OnDataChange(object obj){
		Hashtable info = (Hashtable)obj;
		// An event without a uid applies to every row.
		if(info.ContainsKey("uid") && (int)info["uid"] != uid){
			return;
		}
		if(info.ContainsKey("claim") && (bool)info["claim"]){
			if(type == UIMyFriends.showType.freeSpins){
				// A claim ORs value 4 into spinStatus and a send ORs value 1, before the controls
				// are redrawn; only rows in the free-spins panel react.
				MyFriendsModule.mInstance.friends[uid].spinStatus = (char)(4 | MyFriendsModule.mInstance.friends[uid].spinStatus);
				UpdateSpinsComponents();
			}
		}
		if(info.ContainsKey("send") && (bool)info["send"]){
			if(type == UIMyFriends.showType.freeSpins){
				MyFriendsModule.mInstance.friends[uid].spinStatus = (char)(1 | MyFriendsModule.mInstance.friends[uid].spinStatus);
				UpdateSpinsComponents();
			}
		}
	}
	
	private void OnNewMsg(object obj){
		if(type != UIMyFriends.showType.chatList){
			return;
		}
		Hashtable info = (Hashtable)obj;
		// Rows ignore events flagged newChat.
		if(info.ContainsKey("newChat") && (bool)info["newChat"]){
			return ;
		}
		if(info.ContainsKey("uid")){
			if((int)info["uid"] != uid) return;
			notice.SetActive(true);
			ChatMsg chatMsg = MyFriendsModule.mInstance.GetLastPersonalMsg(uid);
			if(chatMsg == null) return;
			msg.text = chatMsg.msg;
			// Moving the parent to first sibling puts this row at the top of the list.
			transform.parent.SetAsFirstSibling();
		}
	}
	
	public void Init(MyFriendData friend, UIMyFriends.showType type, UIMyFriends myFriends){
		if(friend == null){
			return;
		}
		uiMyFriends = myFriends;
		uid = friend.uid;
		this.type = type;
		nick.text = friend.nick;
		nick.GetComponent<VIPName>().SetVIPStatus(friend.isVIP);
		if(friend.friendType == FriendType.FBandTencent){
			src.SetIcon();
		}
		src.gameObject.SetActive(friend.friendType == FriendType.FBandTencent);
		head.SetHead(0, friend.headUrl);
		lv.SetActive(friend.hasStarInfo);
		if(lv.activeSelf){
			lv.GetComponentInChildren<Text>().text = friend.star.ToString();
		}
		switch(type){
		case UIMyFriends.showType.freeSpins :
			nick.GetComponent<RectTransform>().anchoredPosition = new Vector2(95, 0);
			msg.gameObject.SetActive(false);
			handleGroup.enabled = true;
			UpdateSpinsComponents();
			notice.SetActive(false);
			bg.interactable = false;
			break;
		case UIMyFriends.showType.chatList :
			nick.GetComponent<RectTransform>().anchoredPosition = new Vector2(110, 15);
			msg.gameObject.SetActive(true);
			msg.text = MyFriendsModule.mInstance.GetLastPersonalMsg(uid).msg;
			handleGroup.enabled = false;
			chat.SetActive(false);
			notice.SetActive(false);
			// If several records share the uid, the last one decides whether the notice shows.
			foreach(PersonalChatRecord record in MyFriendsModule.mInstance.chatRecords){
				if(record.uid == friend.uid){
					notice.SetActive(record.hasNew);
				}
			}
			bg.interactable = true;
			break;
		default :
			break;
		}
	}
	
	public void UpdateSpinsComponents(){
		// Controls are checked in order: a friend that can be claimed shows get, and one that can
		// be sent to shows get together with send, which makes OnBtnClaimClick send. Otherwise an
		// unset flag value 2 shows socket and a set one shows hook. Chat shows for any positive
		// uid.
		HideAllInGroup();
		chat.SetActive(uid > 0);
		if(!MyFriendsModule.mInstance.friends.ContainsKey(uid)){
			Debug.LogError("UIMyFriendsFriendItem.UpdateSpinsComponents()\ndon't have friend " + uid);
			return ;
		}
		if(MyFriendsModule.mInstance.friends[uid].canGet){
			get.SetActive(true);
			return;
		}else if(MyFriendsModule.mInstance.friends[uid].canSend){
			get.SetActive(true);
			send.SetActive(true);
			return;
		}else if((MyFriendsModule.mInstance.friends[uid].spinStatus & (char)2) == 0){
			socket.SetActive(true);
			return;
		}else{
			hook.SetActive(true);
			return;
		}
	}
	
	private void HideAllInGroup(){
		socket.SetActive(false);
		get.SetActive(false);
		send.SetActive(false);
		hook.SetActive(false);
	}
	
	public void OnBtnChatClick(){
		if(UIMyFriendMoreOption.active){
			return;
		}
		uiMyFriends.ShowPrivateChat(uid);
		foreach(PersonalChatRecord record in MyFriendsModule.mInstance.chatRecords){
			if(record.uid == uid){
				record.hasNew = false;
				break;
			}
		}
	}
	
	public void OnBtnBGClick(){
		if(UIMyFriendMoreOption.active){
			return;
		}
		AudioPlayer.Play("UIClick.mp3");
		OnBtnChatClick();
	}
	
	public void OnBtnClaimClick(){
		if(UIMyFriendMoreOption.active){
			return;
		}
		// A visible send makes the click send. Otherwise a claim is refused with a tip once
		// haveGot reaches maxTiliCanGet or energy is already full.
		if(send.activeSelf){
			StartCoroutine(SendSpin());
			return;
		}
		if(MyFriendsModule.mInstance.haveGot >= MyFriendsModule.mInstance.maxTiliCanGet){
			TopTip.Show(string.Format(Language.GetText("UI.FreeSpins.GetLimit"), MyFriendsModule.mInstance.maxTiliCanGet));
			return;
		}
		if(Global.wheelData.energy >= Global.wheelData.maxEnergy){
			TopTip.Show(Language.GetText("UI.FreeSpins.Max"));
			return;
		}
		StartCoroutine(ClaimSpin());
	}
	
	private IEnumerator ClaimSpin(){
		Global.loadingActive = true;
		yield return MyFriendsModule.mInstance.Claim1Spin(uid);
		Global.loadingActive = false;
		// The controls are redrawn after the claim, while SendSpin does not redraw itself.
		UpdateSpinsComponents();
	}
	
	private IEnumerator SendSpin(){
		Global.loadingActive = true;
		yield return MyFriendsModule.mInstance.Send1Spin(uid);
		Global.loadingActive = false;
	}
	
	public void OnHeadClick(){
		// The options popup opens only for friends with a positive uid in the free-spins panel,
		// where handleGroup is enabled, and never for FBandTencent friends.
		if(uid <= 0 || !handleGroup.enabled || UIMyFriendMoreOption.active 
			|| !MyFriendsModule.mInstance.friends.ContainsKey(uid) 
			|| MyFriendsModule.mInstance.friends[uid].friendType == FriendType.FBandTencent){
			return ;
		}
		UIMyFriendMoreOption.Show(notice.transform.position, uid);
	}
}
