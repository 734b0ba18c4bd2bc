/*
 * Shows incoming friend requests in a virtual list and lets the player add a friend by typing an
 * ID. Show starts a relation request when none is cached or in flight, and Update fills the list
 * once no request is running. A null result at that point is reported as a bad network. The
 * ignore-all button appears only while at least one request is unhandled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIMyNewFriends : MonoBehaviour {
	[SerializeField] private InputField inviteInput;
	[SerializeField] private VirtualList vlist;
	[SerializeField] private GameObject loading;
	[SerializeField] private GameObject ignoreAll;
	[SerializeField] private GameObject prefabRelationItem;

	private Canvas canvas;
	private ObjectPool relationPool;
	private bool refresh;

	private void Awake() {
		canvas = GetComponent<Canvas>();
		canvas.enabled = false;
		vlist.requestItem = RequestListItem;
		relationPool = new ObjectPool(prefabRelationItem, 10, true);
	}

	private Transform RequestListItem(int index) {
		// Missing data or an index past the end gives no row.
		if (MyFriendsModule.mInstance.relations == null || MyFriendsModule.mInstance.relations.Count <= index) {
			return null;
		} else {
			Transform trans = relationPool.Retrive().transform;
			trans.GetComponent<UIMyFriendsRelationItem>().Init(MyFriendsModule.mInstance.relations[index]);
			return trans;
		}
	}

	public void Show() {
		canvas.enabled = true;
		ignoreAll.SetActive(false);
		vlist.itemCount = 0;
		loading.SetActive(true);
		if (MyFriendsModule.mInstance.relations == null && !MyFriendsModule.mInstance.requestingRelation) {
			MyFriendsModule.mInstance.LoadRelationData();
		}
		refresh = true;
	}

	public void Hide() {
		canvas.enabled = false;
		refresh = false;
		vlist.itemCount = 0;
		relationPool.Recycle();
	}

	private void Update() {
		if (!canvas.enabled || !refresh || MyFriendsModule.mInstance.requestingRelation) {
			return;
		}
		// Cleared before the result is checked, so a failed load is reported once per Show.
		refresh = false;
		loading.SetActive(false);
		if (MyFriendsModule.mInstance.relations == null) {
			ignoreAll.SetActive(false);
			vlist.itemCount = 0;
			NetUtils.BadNetwork();
			return;
		}
		ignoreAll.SetActive(MyFriendsModule.mInstance.relationNotManaged >= 1);
		vlist.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
		vlist.itemCount = MyFriendsModule.mInstance.relations.Count;
		vlist.deactiveRelease = true;
	}

	public void OnBtnAddClick() {
		if (string.IsNullOrEmpty(inviteInput.text)) {
			return;
		}
		int friendId;
		// Input that is not a number leaves friendId at 0, which the check further down rejects
		// without a message.
		int.TryParse(inviteInput.text, out friendId);
		inviteInput.text = string.Empty;
		// The player's own ID returns quietly, while an ID already in the list shows a tip.
		if (friendId == Global.userData.uid) {
			return;
		}
		if (MyFriendsModule.mInstance.IsInList(friendId)) {
			TopTip.Show(Language.GetText("UI.MyFriends.addOwned"));
			return;
		}
		if (friendId <= 0) {
			return;
		}
		StartCoroutine(AddFriend(friendId));
	}

	private IEnumerator AddFriend(int uid) {
		Global.loadingActive = true;
		yield return MyFriendsModule.mInstance.Add(uid, FriendType.Search);
		Global.loadingActive = false;
	}
	
	public void OnBtnIgnoreAllClick() {
		bool need = false;
		// The ignore dialog opens only when at least one request is still unhandled.
		foreach (var item in MyFriendsModule.mInstance.relations) {
			if (item.status == RelationData.inviteStatus.notManage) {
				need = true;
				break;
			}
		}
		if (!need) {
			return;
		}
		UIMyFriendIgnore.Show();
	}
}
