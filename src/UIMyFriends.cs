/*
 * Runs a single friends popup that switches between free-spin, chat-list, private-chat,
 * global-chat and add-friends panels. The static Show coroutine loads and instantiates the prefab
 * once through Initialize. It then waits out any remaining delay, and does not show the popup
 * while Wheel.playing is true. ShowPanel opens the popup, announces the window, asks
 * MyFriendsModule to load data and picks a panel. Setting the type property hides every sub-panel
 * and shows only the ones for the new value, so passing through none forces a redraw. Child
 * components call back through MsgReceiver and ShowPrivateChat.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using YIM;

public class UIMyFriends : MonoBehaviour
{
	public const string SEARCH_FRIENDS = "searchFriends";
	public const string DESPOSE_ALL_SPINS = "desposeAllSpins";
	public const string ADD_FRIENDS_PANEL = "addFriendsPanel";
	
	public enum showType { none, freeSpins, chatList, privateChat, globalChat, addFriends}

	[SerializeField] private Popup popUp;
	[SerializeField] private RectTransform bg;
	[SerializeField] private UIMyFriendsTab tab;
	[SerializeField] private UIMyFriendsTitle title;
	[SerializeField] private UIMyFriendsSpins spins;
	[SerializeField] private UIMyChat chatContent;
	[SerializeField] private UIMyFriendsPrivateList privateChatList;
	[SerializeField] private UIMyFriendsFootChat foot4Chat;
	[SerializeField] private UIMyFriendsFootDespose despose;
	[SerializeField] private UIMyNewFriends newFriends;
	[SerializeField] private GameObject loading;
	private UIMyFriendsTip tip;
	
	private int chatingUID;
	private bool showedGlobal;

	private static GameAssetRequest request = null;
	private static GameAssetRequest requestUI_MyFriendsTip;
	[SerializeField]
	private GameObject prefabDelete;
	
	/// <summary>
	/// False before the prefab has been instantiated; otherwise it follows whether the popup object
	/// is active in the hierarchy.
	/// </summary>
	public static bool active{
		get{
			if(mInstance == null){
				return false;
			}
			return mInstance.popUp.gameObject.activeInHierarchy;
		}
	}
	public static showType showingPanel{
		get{
			if(mInstance == null){
				return showType.none;
			}
			return mInstance.type;
		}
	}
	private static UIMyFriends mInstance;
	private showType _type = showType.none;
	public showType type{
		get{
			return _type;
		}
		// Assigning the current value does nothing, so callers that need a rebuild set none first.
		// Each case also sets the bottom offset of bg: 10 for the chat list and 120 for the other
		// panels.
		set{
			if(_type == value){
				return;
			}
			_type = value;
			HideAllCanvas();
			loading.SetActive(false);
			switch(_type){
			case showType.freeSpins:
				bg.offsetMin = new Vector2(bg.offsetMin.x, 120);
				tab.Show(_type);
				spins.Show();
				despose.Show();
				break;
			case showType.chatList:
				bg.offsetMin = new Vector2(bg.offsetMin.x, 10);
				tab.Show(_type);
				privateChatList.Show();
				break;
			case showType.privateChat:
				bg.offsetMin = new Vector2(bg.offsetMin.x, 120);
				chatContent.Show(chatingUID);
				foot4Chat.Show(chatingUID);
				// The indexer throws if chatingUID is not a friend key; ShowPrivateChat checks
				// this before switching to this panel.
				MyFriendData friend = MyFriendsModule.mInstance.friends[chatingUID];
				title.Show(friend.nick, friend.isVIP);
				break;
			case showType.globalChat:
				bg.offsetMin = new Vector2(bg.offsetMin.x, 120);
				tab.Show(_type);
				chatContent.Show(0);
				foot4Chat.Show(0);
				// The speaker tip shows at most once per opening, because showedGlobal is reset in
				// ShowPanel and on close. It shows only while the per-user PlayerPrefs counter is
				// missing or below 3, and tip is null when Initialize skipped loading it.
				string key = string.Format("{0}SpeakerTip", Global.userData.uid);
				if(tip != null && !showedGlobal){
					if(!PlayerPrefs.HasKey(key) || PlayerPrefs.GetInt(key) < 3){
						showedGlobal = true;
						tip.ShowTip();
					}
				}
				break;
			case showType.addFriends:
				bg.offsetMin = new Vector2(bg.offsetMin.x, 120);
				title.Show(null, false);
				newFriends.Show();
				break;
			default :
				break;
			}
		}
	}
	
	/// <summary>
	/// Holds the panel to return to from privateChat or addFriends. OnBtnBackClick falls back to
	/// freeSpins when this equals the current type.
	/// </summary>
	private showType lastTypeMark = showType.none;
	
	private void HideAllCanvas(){
		tab.Hide();
		title.Hide();
		spins.Hide();
		chatContent.Hide();
		privateChatList.Hide();
		foot4Chat.Hide();
		despose.Hide();
		newFriends.Hide();
	}
	
	/// <summary>
	/// Does nothing once mInstance exists. The tip prefab is loaded only while the same PlayerPrefs
	/// counter used by the global-chat case is below 3, so otherwise tip stays null.
	/// </summary>
	public static IEnumerator Initialize(){
		if(mInstance == null){
			request = GameAssets.LoadAsync<GameObject>("MyFriends/UI_MyFriends");
			yield return request;
			mInstance = Instantiate(request.asset as GameObject).GetComponent<UIMyFriends>();

			string key = string.Format("{0}SpeakerTip", Global.userData.uid);
			if(!PlayerPrefs.HasKey(key) || PlayerPrefs.GetInt(key) < 3){
				requestUI_MyFriendsTip = GameAssets.LoadAsync<GameObject>("MyFriends/UI_MyFriendsTip");
				yield return requestUI_MyFriendsTip;
				mInstance.tip = Instantiate(requestUI_MyFriendsTip.asset as GameObject).GetComponent<UIMyFriendsTip>();
			}

			GameObject.Instantiate(mInstance.prefabDelete);

		}
	}
	
	private void Start(){
		// Puts a copy of the shared loading prefab under the loading object, which the type setter
		// and ShowPanel deactivate.
		GameObject go = Instantiate(Global.assets.loadingPrefab);
		go.transform.SetParent(loading.transform, false);
	}
	
	public static IEnumerator Show(showType type, bool adapt = false, float delay = 0){
		float time = Time.time;
		if(mInstance == null){
			yield return Initialize();
		}
		// The delay counts from the call, so time spent in Initialize is subtracted. With delay 2
		// and a 0.5 s load the wait is 1.5 s, and a load longer than the delay gives 0.
		yield return new WaitForSeconds(Mathf.Max(0, delay - (Time.time - time)));
		if(Wheel.playing){
			yield break;
		}
		mInstance.ShowPanel(type, adapt);
	}
	
	private void ShowPanel(showType type, bool adapt){
		loading.SetActive(false);
		UIMyFriendMoreOption.Close();
		showedGlobal = false;
		// Resetting to none means the later assignment always rebuilds, even when the requested
		// type equals the one left from the previous opening.
		this.type = showType.none;
		CoroutineProxy.Start(popUp.Show(false));
		BackInfo info = new BackInfo(name);
		info.close = OnBtnCloseClick;
		EventCenter.Invoke("WindowChange", info);
		MyFriendsModule.mInstance.LoadSpinsData();
		if(MyFriendsModule.mInstance.relations == null){
			MyFriendsModule.mInstance.LoadRelationData();
		}
		// With adapt, free spins wins when energy is below max and a spin can be claimed, or when
		// relations await handling. Unread chats choose the chat list, and only otherwise is the
		// requested type used.
		if(adapt){
			if(Global.wheelData.energy < Global.wheelData.maxEnergy && MyFriendsModule.mInstance.spinCanClaim > 0){
				this.type = showType.freeSpins;
			}else if(MyFriendsModule.mInstance.relationNotManaged > 0){
				this.type = showType.freeSpins;
			}else if(MyFriendsModule.mInstance.newChat > 0){
				this.type = showType.chatList;
			}else{
				this.type = type;
			}
		}else{
			this.type = type;
		}
	}
	
	public void ShowPrivateChat(int uid){
		if(!MyFriendsModule.mInstance.friends.ContainsKey(uid)){
			return;
		}
		chatingUID = uid;
		// Remembers the panel showing now so the back button can return to it.
		lastTypeMark = type;
		type = showType.privateChat;
	}
	
	public void MsgReceiver(string msg){
		switch(msg){
		case SEARCH_FRIENDS :
			spins.ShowSearch();
			break;
		case DESPOSE_ALL_SPINS :
			tab.UpdateNotice();
			spins.RefreshPanel();
			break;
		case ADD_FRIENDS_PANEL :
			lastTypeMark = type;
			type = showType.addFriends;
			break;
		default :
			break;
		}
	}
	
	public void OnBtnCloseClick(){
		StartCoroutine(popUp.Hide());
		BackInfo info = new BackInfo(name);
		EventCenter.Invoke("CloseWindow", info);
		EventCenter.Invoke("UpdateNoticeNum");
		EventCenter.Invoke("ActivitiesUpdate", Utils.Hash(
			"id", "chat", "notice", MyFriendsModule.mInstance.needShowRedPoint));
		showedGlobal = false;
	}
	
	public void OnBtnBackClick(){
		// If the remembered panel is the one already showing, back goes to free spins instead.
		type = lastTypeMark == type ? showType.freeSpins : lastTypeMark;
		chatingUID = 0;
	}
	
	public void OnBtnConnectFBClick(){
		EventCenter.Invoke("BindAccount", (int)AccountManager.Type.Facebook);
	}
	
	public static void RefreshList(showType type){
		// Redraws only when the popup is open on that same panel. The pass through none gets round
		// the unchanged-value check in the setter.
		if(mInstance == null || !active || mInstance.type != type){
			return;
		}
		mInstance.type = showType.none;
		mInstance.type = type;
	}
	
	public static bool IsChating(int uid){
		// showingPanel is privateChat only when mInstance exists, so the dereference below does
		// not hit null.
		if(showingPanel != showType.privateChat){
			return false;
		}
		return uid == mInstance.chatingUID;
	}

	void OnDestroy(){
		request.Unload();
		if(requestUI_MyFriendsTip != null){
			requestUI_MyFriendsTip.Unload();
			requestUI_MyFriendsTip = null;
		}
	}
}

/// <summary>
/// Compares friends by where the search text first appears in their nick.
/// </summary>
public class SortNick{
	private string search;
	private int index1;
	private int index2;

	public SortNick(string search){
		this.search = search;
	}
	
	public int Sort(MyFriendData data1, MyFriendData data2){
		return Sort(data1.nick, data2.nick);
	}
	
	public int Sort(UIPuzzleSend.FriendData data1, UIPuzzleSend.FriendData data2){
		return Sort(data1.nick, data2.nick);
	}
	
	private int Sort(string nick1, string nick2){
		// Only the nick is lower-cased; search is used as given. A nick without the text gets
		// index -1 and sorts ahead of any nick that contains it. For example, with search "an",
		// "bob" (-1) comes before "anna" (0), which comes before "dan" (1).
		index1 = nick1.ToLower().IndexOf(search);
		index2 = nick2.ToLower().IndexOf(search);
		if(index1 > index2){
			return 1;
		}else if(index1 < index2){
			return -1;
		}else{
			return 0;
		}
	}
}
