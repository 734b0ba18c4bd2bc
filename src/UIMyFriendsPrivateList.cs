/*
 * Shows the private chat list as a virtual list, where each row is a chat record whose uid is
 * looked up in the friend dictionary and drawn with a pooled friend item. Show resets the list and
 * raises a refresh flag, and Update fills the list only once the chat login has succeeded.
 * New-chat events then add one row at a time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIMyFriendsPrivateList : MonoBehaviour {
	[SerializeField] private UIMyFriends uiMyFriends;
	[SerializeField] private GameObject loading;
	[SerializeField] private GameObject noMsg;
	[SerializeField] private VirtualList vlist;
	[SerializeField] private GameObject listItem;

	private Canvas canvas;
	private ObjectPool privateListPool;
	private bool refresh;

	private void Awake() {
		canvas = GetComponent<Canvas>();
		canvas.enabled = false;
		vlist.requestItem = RequestListItem;
		vlist.releaseItem = ReleaseListItem;
		vlist.itemCount = 0;
		// Rows are built from the listItem prefab and come back here through ReleaseListItem.
		privateListPool = new ObjectPool(listItem, 7);
		EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
	}

	private void OnDestroy() {
		EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
	}

	private Transform RequestListItem(int index) {
		Transform trans = null;
		MyFriendData data = null;
        // A row index points straight into chatRecords, so itemCount must never exceed that list's
        // length.
        int uid = MyFriendsModule.mInstance.chatRecords[index].uid;
        if (MyFriendsModule.mInstance.friends.TryGetValue(uid, out data)) {
			trans = privateListPool.Retrive().transform;
			trans.GetComponent<UIMyFriendsFriendItem>().Init(data, UIMyFriends.showType.chatList, uiMyFriends);
			return trans;
		} else {
			Debug.LogError(string.Format("user {0} don't have friend {1}.\nfriends count {2}", Global.userData.uid, uid, MyFriendsModule.mInstance.friends.Count));
		}
		// A chat record whose uid is not a friend gives no row, and the error is only logged.
		return null;
	}

	private void ReleaseListItem(Transform trans, int index) {
		privateListPool.Recycle(trans.gameObject);
	}

	private void OnNewMsg(object obj) {
		Hashtable args = (Hashtable)obj;
		// Only events flagged newChat add a row; other message events leave the count as it is.
		if (args.ContainsKey("newChat") && (bool)args["newChat"]) {
			noMsg.SetActive(false);
			vlist.itemCount++;
		}
	}

	public void Show() {
		canvas.enabled = true;
		loading.SetActive(true);
		vlist.itemCount = 0;
		noMsg.SetActive(true);
		refresh = true;
	}

	public void Hide() {
		canvas.enabled = false;
		vlist.itemCount = 0;
		refresh = false;
	}

	private void Update() {
		// The fill runs once per Show, because the flag is cleared here; Hide also clears it, so a
		// hidden panel is never filled late.
		if (refresh && MyFriendsModule.mInstance.chatLoginSucc) {
			refresh = false;
			loading.SetActive(false);
			vlist.itemCount = MyFriendsModule.mInstance.chatRecords.Count;
			vlist.deactiveRelease = true;
			noMsg.SetActive(vlist.itemCount <= 0);
		}
	}
}
