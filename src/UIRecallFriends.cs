/*
 * Runs the friend recall window. It loads friends through RecallFriendsData, drops those already
 * recalled today, lets the player select friends in a virtual list, and sends recalls in batches.
 * Static fields hold the single window, the friend list and a parallel list of selection flags
 * kept index for index, so the two lists must stay in the same order. Setting IsShow calls _Show
 * or _Hide only when the value changes. Data callbacks set refreshUpdate, and Update rebuilds the
 * list through Route only while the window is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine.UI;

public class UIRecallFriends : MonoBehaviour {
	/// <summary>
	/// Largest number of friends sent in one recall batch. It is also passed when the row pool is
	/// created.
	/// </summary>
	private const int facebookDialogCount = 50;
	private static GameAssetRequest request;
	public FadeImage mask;
	/// <summary>
	/// Holds one boxed bool per friend row, at the same index as the matching entry in
	/// currentFriends.
	/// </summary>
	public static System.Collections.ArrayList friendsSelectedList;
	public static System.Collections.ArrayList currentFriends;
	public GameObject _friendRecall;
	public GameObject nofriends_text;
	public GameObject loading;
	public GameObject _friendRecallItem;
	public VirtualList virtualList;
	[SerializeField] RectTransform progressMask;
	[SerializeField] Text progressText;
	private GameObject _currentShowObject;
	private ObjectPool _pollItem;
	private RectTransform wrapperRectT {
		get {
			if (_wrapperRectT == null) {
				_wrapperRectT = transform.FindChild("Container/Wrapper").GetComponent<RectTransform>();
			}
			return _wrapperRectT;
		}
	}
	private RectTransform _wrapperRectT;
	
	public static RecallFriendsData friendsData;
	/// <summary>
	/// _isShow is the requested state, and _currentShow is the state last applied to the window.
	/// IsShow compares them, so setting the same value twice does nothing.
	/// </summary>
	private static bool _isShow;
	private static bool _currentShow;
	private static bool _hasOpened;
	/// <summary>
	/// Static, so friend data is fetched once per login. OnLogout clears it.
	/// </summary>
	private static bool isFriendsRecalled;
	public static bool isNoTiliTrigger;
	public RecallGiftBox[] giftBoxs;
	private static System.Collections.Generic.Dictionary<string, int> aim;
	
	static bool _requesting = true;

	public static bool HasOpened {
		get { return _hasOpened; }
		set { _hasOpened = value; }
	}

	public static bool canRecall {
		// True only after friend data exists and at least one friend has not been recalled.
		get { return friendsData != null && friendsData.notRecallCount > 0; }
	}

	public static bool isRequested {
		// True once a friend list has arrived, even an empty one.
		get { return currentFriends != null; }
	}

	[SerializeField] Image btnRecall;
	[SerializeField] Sprite green;
	[SerializeField] Sprite gray;
	
	private static UIRecallFriends _root;
	Popup popup;
	int totalRecallNum = 0;

	public static bool IsShow {
		get {  return _isShow; }
		set {
			_isShow = value;
			// If _root is null, the new state is still recorded but no window is shown or hidden.
			if (_isShow != _currentShow) {
				_currentShow = IsShow;
				if (_root != null) {
					if (_currentShow)
						_root._Show ();
					else
						_root._Hide ();
				}
			}
		}
	}

	private bool selectAllOn = true;
	
	void Awake() {
		EventCenter.AddListener("Logout", OnLogout);
		EventCenter.AddListener("NewDays", OnNewDays);

		nofriends_text.SetActive(false);
		SetBtnColorAndEffectActive(true);
		IsShow = false;
		_currentShow = false;
		loading.SetActive (false);
		if (friendsSelectedList == null) {
			friendsSelectedList = new System.Collections.ArrayList();
		}
		if(_pollItem == null) {
			// The row pool survives for the life of this component and serves RequestItem and
			// ReleaseItem.
			_pollItem = new ObjectPool(_friendRecallItem, facebookDialogCount, false);
		}

		popup = GetComponent<Popup> ();
		
		// The virtual list asks these callbacks for rows by index and hands rows back when they
		// scroll out.
		virtualList.releaseItem = new ReleaseItem (ReleaseItem);
		virtualList.requestItem = new ReqeustItem (RequestItem);

		if (!Global.isGuest) {
			if(friendsData == null) {
				friendsData = new RecallFriendsData ();
			}
			if (!isFriendsRecalled) {
				Debug.Log("[UIRecallFriends] loading friends data");
				isFriendsRecalled = true;
				loading.SetActive (true);
				friendsData.GetFriendsData (GetFBFriendsCallback);
			}
		}
	}

	void Start() {
		// The loading spinner is parented with worldPositionStays false, so it keeps its prefab
		// layout inside the loading object.
		Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
	}

	void OnDestroy() {
		EventCenter.RemoveListener("Logout", OnLogout);
		EventCenter.RemoveListener("NewDays", OnNewDays);
		RecallActivityReward.Destroy();
		// request holds the window prefab loaded by Initialize.
		request.Unload();
	}
	
	/// <summary>
	/// On a new day the old data is dropped and friends are fetched again. The reply goes through
	/// the same callback as the first load.
	/// </summary>
	private void OnNewDays(object obj) {
		if (!Global.isGuest) {
			friendsData = null;
			friendsData = new RecallFriendsData ();
			friendsData.GetFriendsData (GetFBFriendsCallback);
		}
	}
	
	static bool refreshUpdate = false;

	void Update() {
		// Route reads currentFriends, so the rebuild waits until data has arrived and the window
		// is visible.
		if(refreshUpdate && _currentShow){
			refreshUpdate = false;
			Route();
		}
	}

	#region recall event delegate

	/// <summary>
	/// Handles button messages that carry type, targetName and target, plus an optional non-empty
	/// param that replaces targetName. SelectAll flips the state of every row. friendsItem flips
	/// one row, which is found by its object name (its index, set in RequestItem), and then
	/// recomputes the select-all box.
	/// </summary>
	public void clickDelegate(System.Collections.Hashtable ht){ //接收按钮点击的消息包
		if (ht.ContainsKey ("type") && ht.ContainsKey ("targetName")) {
			string type = (string)ht["type"];
			string targetName = (string)ht["targetName"];
			if(ht.ContainsKey("param") && ((string)ht["param"]).Length > 0) {
				targetName = (string)ht["param"];
			}
			GameObject target = (GameObject)ht["target"];
			System.Collections.Hashtable param = new System.Collections.Hashtable();
			if (type == "friendsUI_recall"){
				switch(targetName) {
					case "SelectAll": //全选按钮
						selectAllOn = !selectAllOn;
						param["selected_display"] = selectAllOn;
						BroadcastMessage("updateData", param);
						for (int i = 0, j = friendsSelectedList.Count; i < j; ++i) {
							friendsSelectedList[i] = selectAllOn;
						}
						break;
					case "friendsItem":
						// The new state is the opposite of the checkmark currently shown on the
						// row.
						bool check = !target.transform.FindChild("CheckBox/Checked").GetComponent<Image>().enabled;
						param["selected_display"] = check;
						friendsSelectedList[System.Convert.ToInt32(target.name)] = check;
						if(!check) {
							selectAllOn = false;
						} else {
							// Example: with flags [true, false, true], checking row 1 leaves every
							// flag true, so select-all turns back on.
							bool allChecked = true;
							for (int i = 0, j = friendsSelectedList.Count; i < j; i++) {
								if(!(bool)friendsSelectedList[i]) {
									allChecked = false;
									break;
								}
							}
							selectAllOn = allChecked;
						}
						
						target.BroadcastMessage("updateData",param);
						_friendRecall.transform.FindChild("Bg/Content/Wrapper/SelectAll").BroadcastMessage("updateData", Utils.Hash("selected_display", selectAllOn));
						break;
					default:
						break;
				}
			}
		}
	}

	public void GiftBoxClick(int num){
		// Valid box numbers are 1 to 3, which map to reward indices 0 to 2.
		if(num <= 0 || num > 3) {
			Debug.LogWarning(string.Format("[UIRecallFriends] GiftBoxClick: num is not legitimate! call jdoe please! num = {0}", num));
			return;
		}
		// A reward with canReward 1 is claimed while input is locked. Requested unlocks input, and
		// SetGiftEffectStatus updates the box. In any other case the reward preview is shown
		// beside the box.
		if(RecallFriendsData.data.recallRewards != null
		   && RecallFriendsData.data.recallRewards[num - 1].canReward == 1) { // 领取奖励
			Requesting ();
			CoroutineProxy.Start (friendsData.ReCallReward (num - 1, SetGiftEffectStatus, Requested));
		} else { // 预览奖品
			CoroutineProxy.Start (RecallActivityReward.Show (giftBoxs[num - 1].transform.parent, RecallFriendsData.data.recallRewards[num - 1]));
		}
	}

	public void GiftBoxLoose() {
		RecallActivityReward.Hide ();
	}

	public void Tips() {
		// Gift boxes stay hidden while the tips popup is open. UIRecallDetail passes back
		// GiftEffect_OpenOrClose, which reopens them with true when the popup closes.
		GiftEffect_OpenOrClose (false);
		CoroutineProxy.Start (UIRecallDetail.Show(GiftEffect_OpenOrClose));
	}

	#endregion
	
	#region virtual list requset callback
	
	/// <summary>
	/// Returns a pooled row for a list index, or null when the index is past the end of
	/// currentFriends. The row is named after its index so that a click can find its selection
	/// flag, and the row receives its data through updateData.
	/// </summary>
	Transform RequestItem(int index) {
		if(currentFriends.Count > index) {
			System.Collections.Hashtable ht = new System.Collections.Hashtable();
			GameObject go = _pollItem.Retrive ();
			ht["energy"] = "+"+RecallFriendsData.data.callReward;
			// If reading the name throws InvalidOperationException, the entry is logged as JSON
			// and the row is shown without a name.
			try {
				ht["name"] = (string)((System.Collections.Hashtable)currentFriends[index])["name"];
			}catch (System.InvalidOperationException ex) {
				Debug.LogError(ex.StackTrace);
				Debug.LogError("Json:"+ index +LitJson.JsonMapper.ToJson((LitJson.JsonData)currentFriends[index]));
			}
			ht["selected_display"] = (bool)friendsSelectedList[index];
			go.name = index.ToString();
			go.BroadcastMessage("updateData", ht);
			return go.transform;
		}
		return null;
	}

	void ReleaseItem(Transform item, int index) {
		_pollItem.Recycle(item.gameObject);
	}
	
	#endregion
	
	public static IEnumerator Initialize() {
		// Loads and instantiates the window only once. Later calls return straight away.
		if (_root == null) {
			request = GameAssets.LoadAsync<GameObject> ("Recall/UI_RecallFriends");
			yield return request;
			_root = Instantiate (request.asset as GameObject).GetComponent<UIRecallFriends>();
			_root.name = "UI_RecallFriends";
		}
	}

	public static void Init() {
		// Marks the low-energy case when energy is 5 or less. Show then records that the window
		// has been opened.
		isNoTiliTrigger = Global.wheelData.energy <= 5;
	}

	public static IEnumerator Show () {
		if(_root == null) {
			// Input is locked only while the prefab loads on the first show.
			Global.locked = true;
			yield return Initialize ();
			Global.locked = false;
		}
		IsShow = true;
		if (isNoTiliTrigger) {
			_hasOpened = true;
		}
		EventCenter.Invoke ("UpdateNoticeNum");
		EventCenter.Invoke ("ActivitiesUpdate", Utils.Hash("id", "callBack", "notice", false));
	}

	public static void OnLackEnergy() {
		// Raises the activity notice once, until the window has been opened, when any of reward
		// entries 0 to 2 can be claimed or when no recall has been made yet.
		if ((!HasOpened && RecallFriendsData.data != null && RecallFriendsData.data.recallRewards != null)
		    && (RecallFriendsData.data.recallRewards[0].canReward == 1
		    || RecallFriendsData.data.recallRewards[1].canReward == 1
		  	|| RecallFriendsData.data.recallRewards[2].canReward == 1
		  	|| RecallFriendsData.data.isCall == false)) {
			EventCenter.Invoke ("ActivitiesUpdate", Utils.Hash("id", "callBack", "notice", true));
			HasOpened = true;
		}

	}

	void _Show(){
		CoroutineProxy.Start (popup.Show(false));
		BackInfo info = new BackInfo(name);
		info.close = OnBtnBackHide;
		EventCenter.Invoke("WindowChange", info);
	}

	public static void SetMaskActive(bool active) {
		// Does nothing before the window exists.
		if(_root != null) {
			if (active)
				_root.mask.FadeIn();
			else
				_root.mask.FadeOut();
		}
	}
	
	void UpdateFriendsList(System.Collections.ArrayList ids) {//更新friendsData的数据
		friendsData.UpdateData (ids);
		ResetSelectStatus ();
	}
	
	/// <summary>
	/// Makes the flag list at least as long as currentFriends and sets the first Count flags to
	/// true. Flags beyond that count are left alone. Example: 3 friends and 1 flag give [true,
	/// true, true].
	/// </summary>
	void ResetSelectStatus() {
		if(currentFriends == null || friendsSelectedList == null) 
			return;
		for(int i = 0, j = currentFriends.Count; i < j; ++i) {
			if(friendsSelectedList.Count < i + 1) {
				friendsSelectedList.Add(true);
			} else {
				friendsSelectedList[i] = true;
			}
		}
		selectAllOn = true;
	}
	
	/// <summary>
	/// Runs when friend data arrives. It filters the list, sets the empty or already-recalled text,
	/// updates gift box states, selection flags and the activity icon, and then asks Update to
	/// rebuild the list.
	/// </summary>
	void GetFBFriendsCallback(RecallData data) { 
		if(gameObject == null || loading == null) { // 合服引起的bug
			return;
		}

		currentFriends = data.friendsList;
		string recalledUids = Read ();
		// Friends whose uid appears in today's stored list are dropped.
		for (int i = 0; i < currentFriends.Count; i++) {
			string uid = (string)((System.Collections.Hashtable)currentFriends[i])["uid"];
			if(System.Array.IndexOf(recalledUids.Split(','), uid) >= 0){
				currentFriends.RemoveAt(i);
				// Stepping i back keeps the loop on the entry that moved into the removed slot.
				i--;
			}
		}
		
		// data.isCall marks that a recall was already made. The button turns gray and the text
		// says so.
		if(!data.isCall){
			if(currentFriends.Count == 0) {
				nofriends_text.SetActive(true);
				nofriends_text.GetComponent<Text>().text = Language.GetText("UI.friends.recall.nofriends");
			} else {
				nofriends_text.SetActive(false);
				SetBtnColorAndEffectActive(true);

			}
		} else {
			nofriends_text.SetActive(true);
			nofriends_text.GetComponent<Text>().text = Language.GetText("UI.friends.recall.hasRecalled");
			SetBtnColorAndEffectActive(false);
		}

		// 设置宝箱状态
		SetGiftEffectStatus (RecallFriendsData.data.recallRewards);

		ResetSelectStatus();

		if (RecallFriendsData.data != null) { // 重新召回活动图标显示的问题
			// The notice is turned off only when no reward can be claimed and a recall was made.
			// In every other case it is turned on.
			if (RecallFriendsData.data.recallRewards != null 
				&& RecallFriendsData.data.recallRewards[0].canReward != 1 
					&& RecallFriendsData.data.recallRewards[1].canReward != 1 
				    && RecallFriendsData.data.recallRewards[2].canReward != 1 && RecallFriendsData.data.isCall) {
				EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "callBack", "notice", false, "done", false));
			} else {
				EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "callBack", "notice", true, "done", false));
			}
		}
		
		if (RecallFriendsData.data != null && RecallFriendsData.data.recallRewards != null
		    && RecallFriendsData.data.recallRewards[0].canReward != 1
		    && RecallFriendsData.data.recallRewards[1].canReward != 1
		    && RecallFriendsData.data.recallRewards[2].canReward != 1
		    && !RecallFriendsData.data.isCall && RecallFriendsData.data.friendsList.Count == 0) { // 所有宝箱都领取 && 没有召回过 && 没有好友
			EventCenter.Invoke("ActivitiesUpdate", Utils.Hash("id", "callBack", "done", false, "notice", false)); // 移除召回图标
		}
		
		loading.SetActive (false);
		// The rows themselves are built later, in Update, through Route.
		refreshUpdate = true;
	}

	/// <summary>
	/// Collects the selected friends into comma-joined batches of up to facebookDialogCount each.
	/// Every batch queues a matching pair of strings: game uids and platform ids. Example: 120
	/// selected friends give batches of 50, 50 and 20.
	/// </summary>
	public void Recall_Btn() { //召回好友
		string uids = string.Empty;
		System.Collections.Generic.Queue<string> uidQue = new System.Collections.Generic.Queue<string>();
		string friendUid = string.Empty;
		string siteUids = string.Empty;
		System.Collections.Generic.Queue<string> fUidQue = new System.Collections.Generic.Queue<string>();
		string fUid = string.Empty;
		int fDialogCount = 0;
		// Only as many rows as exist in both lists are read. uids holds the game uids and siteUids holds
		// the platform ids, kept in the same order.
		for (int i = 0, j = Mathf.Min(friendsSelectedList.Count, currentFriends.Count); i < j; ++i) {
			if ((bool)friendsSelectedList[i]) {
				fDialogCount++;
				friendUid = (string)(currentFriends[i] as System.Collections.Hashtable)["uid"];
				if (uids.Length == 0) {
					uids = uids + (friendUid);
				} else {
					uids = uids + "," + (friendUid);
				}

				fUid = (string)(currentFriends[i] as System.Collections.Hashtable)["siteuid"];
				if (siteUids.Length == 0) {
					siteUids = siteUids + (fUid);
				} else {
					siteUids = siteUids + "," + (fUid);
				}
				if (fDialogCount >= facebookDialogCount) {
					uidQue.Enqueue(uids);
					uids = string.Empty;
					fUidQue.Enqueue(siteUids);
					siteUids = string.Empty;
					fDialogCount = 0;
				}
			}
		}

		// The last, partial batch is queued as well.
		if (uids.Length > 0) {
			uidQue.Enqueue(uids);
			fUidQue.Enqueue(siteUids);
		}

		if (uidQue.Count > 0) {
			TencentRecall(uidQue, fUidQue);
		}
	} 

	System.Collections.IEnumerator recallProgressAni(GameObject container, float delay = 0) {
		// Fills the bar with recalledCount out of 10 and tweens its width over half a second to a
		// value taken from EasingCurves.linear between 30 and 525. Example: 4 recalled gives
		// percent 0.4. At zero recalls the bar is hidden.
		int recallCount = friendsData.recalledCount;
		int totalCount = 10;
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		RectTransform progress = progressMask;
		float max = 525;
		float percent = recallCount / (float)totalCount;
		Vector2 size = progress.sizeDelta;
		progressText.text = string.Format(Language.GetText("UI.friends.progressText"), recallCount + "/" + totalCount);
		if (percent > 0f) {
			progress.gameObject.SetActive (true);
			size.x = EasingCurves.linear(30, max, percent);
			HOTween.To (progress, 0.5f, new TweenParms().Prop ("sizeDelta", size));
		} else {
			progress.gameObject.SetActive (false);
		}
	}

	// 改变按钮的颜色
	void SetBtnColorAndEffectActive(bool active) {
		// Green marks the button as usable, and gray marks that a recall was already made or no
		// friends remain.
		btnRecall.sprite = active ? green : gray;
	}

#region editor recall method
	/// <summary>
	/// Editors the rechall.
	/// </summary>
	/// <param name="to_uid">edit date, param from netWork side, is uids.</param>
	void EditorRecall(Queue<string> to_uid, Queue<string> to_fuid) {
		// Sends only the first queued batch, rejoined into the same comma string, and passes the
		// select-all state as 1 or 0.
		string[] uidArray = to_uid.Dequeue().Split(',');
		string str = string.Empty;
		for(int i = 0, j = uidArray.Length; i < j; i++) {
			if(i == 0)
				str = uidArray[i];
			else
				str = str + "," + uidArray[i];
		}
		CoroutineProxy.Start(friendsData.ReCall(str, selectAllOn ? 1 : 0, RecallBack));
	}
#endregion
	
	public static void Hide() { 
		IsShow = false;
	}

	public void Close(){
		IsShow = false;
	}

	/// <summary>
	/// Clears all static state so that the next login fetches friend data again. This method only
	/// forgets _root; it does not destroy the window object.
	/// </summary>
	static void OnLogout(object o) {
		EventCenter.RemoveListener("BindAccount", OnLogout);
		IsShow = false;
		_currentShow = false;
		_root = null;
		friendsSelectedList = null;
		currentFriends = null;
		friendsData = null;
		isFriendsRecalled = false; 
		isNoTiliTrigger = false;
		_hasOpened = false;
	}
	
	void OnBtnBackHide () { 
		_Hide();
	}

	/// <summary>
	/// Stops any pending list rebuild before hiding, so Update does not call Route on a closed
	/// window.
	/// </summary>
	public void _Hide(){
		refreshUpdate = false;
		IsShow = false;
		BackInfo info = new BackInfo(name);
		EventCenter.Invoke("CloseWindow", info);
		StartCoroutine (popup.Hide(false));
	}

	/// <summary>
	/// Rebuilds the virtual list from currentFriends after resetting every selection to true, then
	/// animates the progress bar after 0.3 seconds.
	/// </summary>
	void Route() {
		virtualList.ClearList();
		ResetSelectStatus ();
		
		virtualList.itemCount = currentFriends.Count;
		virtualList.deactiveRelease = false;
		
		StartCoroutine (recallProgressAni (_friendRecall, 0.3f));
	}

	// 设置奖杯的状态
	void SetGiftEffectStatus(int index, int status = 0) {
		// Index must be 0 to 2. Status 0 means cannot get, 1 means can get, 2 means got, and any
		// other value is treated as 0.
		if(index < 0 || index >= 3) {
			Debug.LogWarning("[UIRecallFriends] SetGiftEffectStatus: param index is illegal !");
			return;
		}

		// if you get the gift, you can't see the tips infomation
		if(giftBoxs[index].transform.GetChild(0).gameObject.activeInHierarchy
		   && status == 2) {
			Hide ();
		}

		switch(status) {
		case 0:
			giftBoxs[index].Status = RecallGiftBoxStatus.CannotGet;
			break;
		case 1:
			giftBoxs[index].Status = RecallGiftBoxStatus.CanGet;
			break;
		case 2:
			giftBoxs[index].Status = RecallGiftBoxStatus.Got; 
			break;
		default:
			giftBoxs[index].Status = RecallGiftBoxStatus.CannotGet;
			break;
		}

	}

	// 设置奖杯的状态
	void SetGiftEffectStatus(RecallReward[] rewards) {
		// Applies each reward's canReward to the box at the same index. The single-box overload
		// rejects any index past 2 with a warning.
		if (rewards == null) {
			Debug.LogWarning("[UIRecallFriends] SetGiftEffectStatus: param rewards is null !");
			return;
		}
		if(rewards.Length <= 0) {
			Debug.LogWarning("[UIRecallFriends] SetGiftEffectStatus: param rewards's lenth less or equal zero !");
			return;
		}
		for(int i = 0; i < rewards.Length; ++i) {
			SetGiftEffectStatus(i, rewards[i].canReward);
		}
	}

	void Requesting() {
		// Locks global input while a reward claim is in flight. Requested releases the lock.
		Global.locked = true;
	}

	void Requested() {
		Global.locked = false;
	}

	// 关闭宝箱，隐藏tips
	void GiftEffect_OpenOrClose(bool open = true) {
		// Shows or hides every gift box together. The default of true lets the detail popup's
		// callback reopen them.
		for (int i = 0; i < giftBoxs.Length ; ++i) {
			giftBoxs[i].gameObject.SetActive(open);
		}
	}
#region + Tencent

	/// <summary>
	/// Tencents the recall.
	/// </summary>
	/// <param name="to_uid">用户ID</param>
	void TencentRecall(Queue<string> to_uid, Queue<string> to_fuid) {
		// Dequeues the next pair of batch strings. The platform ids go to the friend request, and
		// the game uids are reported to the server once the request succeeds.
		string[] strArray_uid = to_uid.Dequeue().Split(',');
		string[] strArray_fuid = to_fuid.Dequeue().Split(',');
		// Sends one batch, then calls itself from the callback until the queue is empty; a failed
		// batch stops the rest.
		FriendsController.GetInstance().TencentFriend.RecallFriend(new System.Collections.Generic.List<string>(strArray_fuid), delegate(bool isSucc) {
			if (!isSucc) return;
			// 召回计数
			int i = 0;
			// 好友ID
			string str = string.Empty;
			System.Collections.ArrayList recalled = new System.Collections.ArrayList();
			for (int j = 0; j < strArray_uid.Length; j++) {
				if (str.Length == 0)
					str = str + strArray_uid[j];
				else
					str = str + "," + strArray_uid[j];
				// i counts the uids in the batch. Split always returns at least one entry, so i is
				// at least 1 here.
				i++;
			}
			if (i > 0) {
				for(int k = 0, h = strArray_uid.Length; k < h; k++) {
					recalled.Add (strArray_uid[k]);
				}
				// RecallBack runs when the server answers and removes these friends from both
				// lists.
				CoroutineProxy.Start (friendsData.ReCall (str, selectAllOn ? 1 : 0, RecallBack));
				UpdateFriendsList (recalled);
				Route ();
			}
			// totalRecallNum adds up across batches and is reset after the last one.
			totalRecallNum += i;
			if (to_uid.Count > 0) {
				TencentRecall(to_uid, to_fuid);
			} else {
				if (totalRecallNum > 0) {
					Route();
					totalRecallNum = 0;
				}
			}
		});
	}
#endregion

	void FacebookRecall(Queue<string> to_uid, Queue<string> to_fuid) {
		// Same batch flow through the app request dialog. A batch counts as sent only when the
		// result parses as JSON and resultTo is not null. A failed batch ends the chain, but the
		// list is still rebuilt if earlier batches were sent.
		string[] strArray_uid = to_uid.Dequeue ().Split(',');
		string[] strArray = to_fuid.Dequeue ().Split(',');
		FacebookDelegate.AppRequest(FBRequestType.Recall, strArray, delegate(string result, System.Collections.Generic.IEnumerable<string> resultTo, string requestID) {
			// retrieve result from facebook call
			LitJson.JsonData r = null;
			int i = 0;
			if (!string.IsNullOrEmpty(result)) {
				try {
					r = LitJson.JsonMapper.ToObject(result);
				} catch (System.Exception e) {
					Debug.LogError(e.StackTrace);
					Debug.LogError("Facebook recall result error:" + result);
				}
			}
			if (r != null && resultTo != null) {
				string str = string.Empty;
				System.Collections.ArrayList recalled = new System.Collections.ArrayList();
				for (int j = 0; j < strArray_uid.Length; j++)
				{
					if (str.Length == 0)
						str = str + strArray_uid[j];
					else
						str = str + "," + strArray_uid[j];
					i++;
				}
				if (i > 0) {
					for(int k = 0, h = strArray_uid.Length; k < h; k++) {
						recalled.Add (strArray_uid[k]);
					}
					CoroutineProxy.Start (friendsData.ReCall (str, selectAllOn ? 1 : 0, RecallBack));
					UpdateFriendsList (recalled);
					Route ();
				}
				totalRecallNum += i;
				if(to_uid.Count > 0) {
					FacebookRecall(to_uid, to_fuid);
					return;
				}
			}
			if(totalRecallNum > 0) {
				Route();
				totalRecallNum = 0;
			}
		});
	}

	void RecallBack(bool isSelectedOn, string str_uids) {
		// Server callback for a recall. When select-all was on, the window is hidden; otherwise it
		// stays shown.
		IsShow = !isSelectedOn;
		System.Collections.ArrayList ids = new System.Collections.ArrayList ();
		// Recalled friends are removed from both parallel lists at the same index.
		for (int i = 0; i < currentFriends.Count; i++) {
			string uid = (string)((System.Collections.Hashtable)currentFriends[i])["uid"];
			if(System.Array.IndexOf(str_uids.Split(','), uid) >= 0){
				currentFriends.RemoveAt(i);
				friendsSelectedList.RemoveAt(i);
				i--;
			}
		}
		if(currentFriends.Count != 0) {
			nofriends_text.SetActive(false);
			SetBtnColorAndEffectActive(true);
		} else {
			nofriends_text.SetActive(true);
			nofriends_text.GetComponent<Text>().text = Language.GetText("UI.friends.recall.hasRecalled");
			SetBtnColorAndEffectActive(false);
		}

		// The recalled uids are also passed to friendsData.UpdateData and saved for today.
		string[] uidArray = GetStringArray (str_uids);
		System.Collections.ArrayList sids = new System.Collections.ArrayList ();
		for (int i = 0, j = uidArray.Length; i < j; i++) {
			sids.Add (uidArray[i]);
		}
		UpdateFriendsList (sids);
		Route ();
		Save (str_uids);
	}

	#region store last day recalled friends uid
	/// <summary>
	/// Stores uids under keys prefixed with the user's uid, and the date key holds that uid plus
	/// the date. On the same day, new uids are appended without duplicates. On a new day, the list
	/// is replaced. Example: with "a,b" saved today, saving "b,c" gives "a,b,c".
	/// </summary>
	void Save(string str_uids) {
		if (str_uids.Length == 0) {
			Debug.LogWarning("[UIRecallFriends] +Save: str_uids is null");
			return;
		}
		string date = Utils.GetDate ();
		string date_str = PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsDate");
		if (date_str.Contains (Global.userData.uid + date)) {
			string uid_str = PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsUIDs");
			string[] uidArray = GetStringArray(str_uids);
			for (int i = 0; i < uidArray.Length; i++) {
				if(System.Array.IndexOf(uid_str.Split(','), uidArray[i]) < 0){
					uid_str += ",";
					uid_str += uidArray[i];
				}
			}
			PlayerPrefs.SetString (Global.userData.uid + "RecallFriendsUIDs", uid_str);

		} else {
			PlayerPrefs.SetString(Global.userData.uid + "RecallFriendsDate", Global.userData.uid + date);
			PlayerPrefs.SetString(Global.userData.uid + "RecallFriendsUIDs", str_uids);
		}
	}

	void Save(string[] uids) {
		Save (GetString (uids));
	}

	string Read() {
		// Returns today's saved uids, or an empty string when the stored date belongs to another
		// day.
		if (PlayerPrefs.GetString(Global.userData.uid + "RecallFriendsDate").Contains (Global.userData.uid + Utils.GetDate ()))
			return PlayerPrefs.GetString ( Global.userData.uid + "RecallFriendsUIDs");
		return string.Empty;
	}

	string[] GetStringArray(string str_uids) {
		return str_uids.Split (',');
	}

	string GetString(string[] str_uids) {
		string temp = string.Empty;
		// Joins the entries in reverse order. Example: ["a", "b", "c"] becomes "c,b,a".
		for (int i = (str_uids.Length - 1); i >= 0; i--) {
			temp += str_uids[i];
			if(i != 0){
				temp += ",";
			}
		}
		Debug.LogError ("[UIRecallFriends] +GetString: 删除这段文字      "+temp);
		return temp;
	}

	#endregion
}
