/*
 * Shows the friend list used for free spins, with an optional search filter over nicknames. Rows
 * come from three sources: pooled friend items, pooled invite items placed after the last friend,
 * and, for guests, a single shared connect item. Show requests friend data if needed, and Update
 * waits for it before sizing the list. A separate flag keeps the pending-request badge in step
 * with number-update events.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMyFriendsSpins : MonoBehaviour {
	[SerializeField] private UIMyFriends uiMyFriends;
	[SerializeField] private VirtualList vlist;
	[SerializeField] private GameObject addFriend;
	[SerializeField] private GameObject addNotice;
	[SerializeField] private GameObject searchFriend;
	[SerializeField] private GameObject loading;
	[SerializeField] private GameObject prefabFriend;
	[SerializeField] private GameObject prefabMoreFriend;
	[SerializeField] private GameObject connectItem;

	/// <summary>
	/// Holds the current search result; rows use it only while the search bar is open with text and
	/// at least one match.
	/// </summary>
	private List<MyFriendData> siftFriends = new List<MyFriendData>();
	private InputField searchInput;
	private Canvas canvas;
	private bool refresh;
	private ObjectPool friendPool;
	private ObjectPool moreFriendPool;
	private bool refreshNotice;

	private void Awake() {
		canvas = GetComponent<Canvas>();
		canvas.enabled = false;
		friendPool = new ObjectPool(prefabFriend, 8);
		moreFriendPool = new ObjectPool(prefabMoreFriend, 3);
		searchInput = searchFriend.GetComponent<InputField>();
		vlist.requestItem = RequestListItem;
		vlist.releaseItem = ReleaseListItem;
		vlist.itemCount = 0;
		connectItem.SetActive(false);
		EventCenter.AddListener("MyFriendNumUpdate", OnNumUpdate);
	}

	private void OnDestroy() {
		EventCenter.RemoveListener("MyFriendNumUpdate", OnNumUpdate);
	}

	private void OnNumUpdate(object obj) {
		refreshNotice = true;
	}

	private Transform RequestListItem(int index) {
		// Falls back to the full friend list when the add bar is showing, the search text is empty
		// or nothing matched.
		if (addFriend.activeInHierarchy || string.IsNullOrEmpty(searchInput.text) || siftFriends.Count <= 0) {
			return RequestFriendListItem(index);
		}
		return RequestSiftListItem(index);
	}

	private Transform RequestFriendListItem(int index) {
		Transform trans = null;
		MyFriendData data = null;
		// Indexes past the last friend are the trailing rows: the one connect item for guests,
		// otherwise pooled invite items, matching the +1 or +3 added to itemCount.
		if (index >= MyFriendsModule.mInstance.friends.Count) {
			if (Global.isGuest) {
				return connectItem.transform;
			}
			trans = moreFriendPool.Retrive().transform;
			trans.GetComponent<InviteListItem>().onInvite = OnInviteClick;
			return trans;
		}
		int friendIndex = 0;
		trans = friendPool.Retrive().transform;
		// Walks friends in its Values order up to the index-th entry, so row order follows the
		// dictionary's enumeration order.
		foreach (MyFriendData fData in MyFriendsModule.mInstance.friends.Values) {
			if (friendIndex == index) {
				data = fData;
				break;
			}
			friendIndex++;
		}
		trans.GetComponent<UIMyFriendsFriendItem>().Init(data, UIMyFriends.showType.freeSpins, uiMyFriends);
		return trans;
	}

	private Transform RequestSiftListItem(int index) {
		Transform trans = friendPool.Retrive().transform;
		trans.GetComponent<UIMyFriendsFriendItem>().Init(siftFriends[index], UIMyFriends.showType.freeSpins, uiMyFriends);
		return trans;
	}

	private void ReleaseListItem(Transform trans, int index) {
		// The connect item does not come from a pool, so it is parked under the main panel and
		// hidden rather than recycled.
		if (trans.GetComponent<ConnectListItem>() != null) {
			trans.SetParent(uiMyFriends.transform);
			trans.gameObject.SetActive(false);
			return;
		}
		if (trans.GetComponent<UIMyFriendsFriendItem>() != null) {
			friendPool.Recycle(trans.gameObject);
		} else {
			moreFriendPool.Recycle(trans.gameObject);
		}
	}

	private void OnInviteClick() {
		uiMyFriends.OnBtnCloseClick();
		FriendsController.GetInstance().Route();
	}

	public void Show() {
		canvas.enabled = true;
		vlist.itemCount = 0;
		loading.SetActive(true);
		// Loads only when nothing is cached and no request is in flight, so repeated Show calls do
		// not stack requests.
		if (MyFriendsModule.mInstance.friends == null && !MyFriendsModule.mInstance.requestingSpins) {
			MyFriendsModule.mInstance.LoadSpinsData();
		}
		searchInput.text = string.Empty;
		addFriend.SetActive(true);
		addNotice.SetActive(false);
		searchFriend.SetActive(false);
		refresh = true;
		refreshNotice = true;
	}

	public void Hide() {
		canvas.enabled = false;
		refresh = false;
		vlist.itemCount = 0;
	}

	private void Update() {
		Check4ShowFriends();
		Check4ShowAddNotice();
	}

	private void Check4ShowFriends() {
		if (!canvas.enabled || !refresh || MyFriendsModule.mInstance.requestingSpins || MyFriendsModule.mInstance.friends == null) {
			return;
		}
		refresh = false;
		loading.SetActive(false);
		// Friend data arrived but relations did not; this is reported as a bad network and the
		// list stays empty.
		if (MyFriendsModule.mInstance.relations == null) {
			vlist.itemCount = 0;
			NetUtils.BadNetwork();
			return;
		}
		vlist.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
		// For example, 5 friends give 8 rows for a normal user (5 friends plus 3 invite rows) and
		// 6 rows for a guest.
		vlist.itemCount = MyFriendsModule.mInstance.friends.Count + (Global.isGuest ? 1 : 3);
		vlist.deactiveRelease = true;
	}

	private void Check4ShowAddNotice() {
		if (!refreshNotice) {
			return;
		}
		if (MyFriendsModule.mInstance.relations == null) {
			return;
		}
		int pending = MyFriendsModule.mInstance.relationNotManaged;
		addNotice.SetActive(pending > 0);
		// Caps the badge text: 150 pending shows "99+", 7 shows "7", and 0 hides the badge.
		if (pending > 99) {
			addNotice.GetComponentInChildren<Text>(true).text = "99+";
		} else {
			addNotice.GetComponentInChildren<Text>(true).text = pending.ToString();
		}
	}

	public void OnBtnNewFriendClick() {
		uiMyFriends.MsgReceiver("addFriendsPanel");
	}

	public void ShowSearch() {
		addFriend.SetActive(false);
		searchFriend.SetActive(true);
		searchInput.ActivateInputField();
	}
	
	public void OnBtnSearchCleanClick() {
		if  (searchInput.isFocused) {
			searchInput.DeactivateInputField();
		}
		addFriend.SetActive(true);
		searchFriend.SetActive(false);
		if (string.IsNullOrEmpty(searchInput.text)) {
			return;
		}
		// Restores the full list only if a search had narrowed it; with empty text the list is
		// already full.
		vlist.itemCount = MyFriendsModule.mInstance.friends.Count + (Global.isGuest ? 1 : 3);
		vlist.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
		searchInput.text = string.Empty;
	}

	public void OnSearchTextChange(string str) {
		if (string.IsNullOrEmpty(searchInput.text)) {
			siftFriends.Clear();
			vlist.itemCount = MyFriendsModule.mInstance.friends.Count + (Global.isGuest ? 1 : 3);
			vlist.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
			return;
		}
		List<MyFriendData> list = new List<MyFriendData>();
		// The match is a substring test that ignores case: key "an" matches both "Ann" and "Dan".
		string key = searchInput.text.ToLower();
		foreach (var item in MyFriendsModule.mInstance.friends.Values) {
			if (item.nick.ToLower().Contains(key)) {
				list.Add(item);
			}
		}
		// Matches are ordered by the SortNick comparer built from the key, then replace the
		// previous result.
		list.Sort(new SortNick(key).Sort);
		siftFriends = list;
		vlist.itemCount = siftFriends.Count;
		vlist.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
	}

	public void RefreshPanel() {
		Transform content = vlist.GetComponent<ScrollRect>().content;
		int count = content.childCount;
		UIMyFriendsFriendItem item;
		for (int i = 0; i < count; i++) {
			// Refreshes only the rows now built under the scroll content; rows without a friend
			// item, such as invite rows, are skipped.
			item = content.GetChild(i).GetComponentInChildren<UIMyFriendsFriendItem>();
			if (item == null) {
				continue;
			}
			item.UpdateSpinsComponents();
		}
	}
}
