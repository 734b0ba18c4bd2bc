/*
 * Runs the friends panel's tab bar and its notice dots. Tab indexes 0, 1 and 2 map to free spins,
 * chat list and global chat in both directions: choosing a tab sets the panel's show type, and
 * Show selects the tab for a given type. Several friend events make it check the dots again, which
 * does nothing while the canvas is hidden.
 */
using UnityEngine;
using System.Collections;

public class UIMyFriendsTab : MonoBehaviour {
	[SerializeField] private UIMyFriends uiMyFriends;
	[SerializeField] private GameObject spinNotice;
	[SerializeField] private GameObject chatNotice;

	private Canvas canvas;
	private TabGroup tabGroup;

	private void Awake() {
		canvas = GetComponent<Canvas>();
		canvas.enabled = false;
		tabGroup = GetComponent<TabGroup>();
		tabGroup.onChanged = OnTabGroupChanged;
		EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
		EventCenter.AddListener("MyFriendNumUpdate", OnNumUpdate);
		EventCenter.AddListener("MyFriendDataChange", OnDataChange);
	}

	private void OnDestroy() {
		EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
		EventCenter.RemoveListener("MyFriendNumUpdate", OnNumUpdate);
		EventCenter.RemoveListener("MyFriendDataChange", OnDataChange);
	}

	private void OnNewMsg(object obj) {
		Hashtable args = (Hashtable)obj;
		// Only message events that carry a uid change the dots.
		if (args.ContainsKey("uid")) {
			UpdateNotice();
		}
	}

	private void OnNumUpdate(object obj) {
		UpdateNotice();
	}

	private void OnDataChange(object obj) {
		Hashtable hash = (Hashtable)obj;
		// A data change matters only when its claim flag is set to true.
		if (hash.ContainsKey("claim") && (bool)hash["claim"]) {
			UpdateNotice();
		}
	}

	private void OnTabGroupChanged(int index) {
		switch (index) {
			case 0:
				uiMyFriends.type = UIMyFriends.showType.freeSpins;
				break;
			case 1:
				uiMyFriends.type = UIMyFriends.showType.chatList;
				break;
			case 2:
				uiMyFriends.type = UIMyFriends.showType.globalChat;
				break;
			default:
				break;
		}
	}

	public void Show(UIMyFriends.showType showTab) {
		canvas.enabled = true;
		switch (showTab) {
			case UIMyFriends.showType.freeSpins:
				tabGroup.selectedIndex = 0;
				break;
			case UIMyFriends.showType.chatList:
				tabGroup.selectedIndex = 1;
				break;
			case UIMyFriends.showType.globalChat:
				tabGroup.selectedIndex = 2;
				break;
			default:
				// 以防万一，shown为none意味着panel就不显示了，tabgroup也不用显示了
				tabGroup.selectedIndex = -1;
				break;
		}
		// Called after the canvas is enabled, because UpdateNotice returns at once while the
		// canvas is disabled.
		UpdateNotice();
	}

	public void Hide() {
		canvas.enabled = false;
		tabGroup.selectedIndex = -1;
	}

	public void UpdateNotice() {
		if (!canvas.enabled) {
			return;
		}
		var spinNum = MyFriendsModule.mInstance.relationNotManaged;
		spinNotice.SetActive(false);
		var chatNum = MyFriendsModule.mInstance.newChat;
		// The chat dot appears when the module counts at least one new chat.
		chatNotice.SetActive(chatNum > 0);
	}
}
