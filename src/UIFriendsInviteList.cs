/*
 * Shows a popup list of friends not yet invited, lets the player tick them, and sends Facebook
 * invite requests in batches. A single instance is loaded on demand by Initialize and
 * ShowCoroutine, then reused. ShowInternal resets the selection, refills the virtual list after a
 * short delay and animates the progress header. The static friendsSelectedList holds one bool per
 * entry of FriendsController's notInvitedList at the same index, and RequestItem, clickDelegate
 * and Invite all read it by that index. Invite joins the selected ids into comma-separated batches
 * of at most 50, and FacebookInvite sends them one after another, starting each next batch from
 * the previous callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

using LitJson;


using Holoville.HOTween;
using UMeng;

public class UIFriendsInviteList : MonoBehaviour
{
	/// <summary>
	/// Largest number of ids in one Facebook request batch built by Invite; also the initial size
	/// of the row pool.
	/// </summary>
	private const int facebookDialogCount = 50;
	/// <summary>
	/// The one loaded instance, set by Initialize and checked by the static show path and by
	/// callbacks.
	/// </summary>
	private static UIFriendsInviteList mInstance;
	private static GameAssetRequest requestMain = null;
	/// <summary>
	/// Static so the close callback given to Show is still there when HideInternal runs it; each
	/// Show replaces it.
	/// </summary>
	private static UnityEngine.Events.UnityAction _onClose;

	public Text tittleText = null;
	public GameObject _friendInvite = null;
	public RectTransform _headRect = null;
	/// <summary>
	/// Looked up from the "Container/Wrapper" child on first access and cached in _wrapperRectT.
	/// </summary>
	private RectTransform wrapperRectT
	{
		get
		{
			if (_wrapperRectT == null) {
				_wrapperRectT = transform.FindChild("Container/Wrapper").GetComponent<RectTransform> ();
			}
			return _wrapperRectT;
		}
	}
	private RectTransform _wrapperRectT;
	public GameObject _mask = null;
	public GameObject _friendInviteItem = null;
	public CanvasGroup _canvasGroup = null;
	public RectTransform _container = null;

	private GameObject _currentShowObject;
	private ObjectPool _pollItem = null;

	/// <summary>
	/// One flag per notInvitedList entry, at the same index. It is static, so it outlives an
	/// instance; OnLogout sets it to null and the next Awake builds a new one.
	/// </summary>
	private static System.Collections.ArrayList friendsSelectedList = null;
	/// <summary>
	/// Mirrors the header's select-all checkbox; after a row is checked, it becomes true only if
	/// every flag is true.
	/// </summary>
	private bool selectAllOn = true;
	/// <summary>
	/// Running total of confirmed recipients across all batches of one Invite call; zeroed before
	/// the first batch and after the final handling.
	/// </summary>
	private int totalInviteNum;

	//virtual list
	public VirtualList virtualList = null;

	/// <summary>
	/// True only when an instance exists and its GameObject is active in the hierarchy.
	/// </summary>
	public static bool active
	{
		get
		{
			return mInstance != null && mInstance.gameObject.activeInHierarchy;
		}
	}

	private void OnLogout(object o)
	{
		EventCenter.RemoveListener ("BindAccount", OnLogout);
		friendsSelectedList = null;
	}
		
	/// <summary>
	/// The listeners added here are removed in OnDestroy. The pool and the virtual list callbacks
	/// are set up before Start, so rows can be requested once ShowFriendsList sets itemCount.
	/// </summary>
	void Awake ()
	{
		EventCenter.AddListener("Logout", OnLogout);
		EventCenter.AddListener("NewDays", OnNewDays);
		EventCenter.AddListener("FriendsDataUpdate", GetFBFriendsUpdate);
		_mask.SetActive(false);
		if (friendsSelectedList == null) {
			friendsSelectedList = new System.Collections.ArrayList ();
		}

		if (_pollItem == null) {
			_pollItem = new ObjectPool (_friendInviteItem, facebookDialogCount, false);
		}
		GameObject obj = transform.FindChild ("Container").gameObject;

		popup = base.gameObject.GetComponent<Popup> ();

		virtualList.releaseItem = ReleaseItem;
		virtualList.requestItem = RequestItem;
	}
	private void OnCloseFriendUIClick(object obj){
		this.Close ();
	}

	private void Start()
	{
		// Guests skip the friend data request; for other players the data loads and
		// GetFBFriendsCallback resets the selection when it arrives.
		if (Global.isGuest) 
		{
			_mask.SetActive(false);
		} 
		else 
		{
			FriendsController.GetInstance().GetFriendsData(GetFBFriendsCallback);
		}
		
		// The loading indicator is parented under the mask, so it can be seen only while the mask
		// is active.
		GameObject loadingObject = GameObject.Instantiate (Global.assets.loadingPrefab);
		loadingObject.transform.SetParent(_mask.transform, false);
	}

	/// <summary>
	/// Virtual list callback that builds row index from notInvitedList and its selection flag, or
	/// returns null once index is past the end. The row is named after its index so that
	/// clickDelegate can map a click back to friendsSelectedList.
	/// </summary>
	private Transform RequestItem(int index)
	{
		if (FriendsController.GetInstance ().FriendsData.notInvitedList.Count > index) {
			Hashtable ht = new Hashtable ();
			GameObject item = _pollItem.Retrive ();

			ht ["energy"] = "+20";
			// If "name" can't be read as a string, the stack trace and the entry's JSON are
			// logged, and the row is still returned without a name.
			try {
				ht ["name"] = Utils.ConvertText ((string)((JsonData)
					FriendsController.GetInstance ().FriendsData.notInvitedList [index]) ["name"]);
			} catch (System.InvalidOperationException ex) {
				Debug.LogError (ex.StackTrace);
				Debug.LogError ("Json:" + index + JsonMapper.ToJson ((JsonData)
					FriendsController.GetInstance ().FriendsData.notInvitedList [index]));
			}
			// Needs at least index+1 flags, which ResetSelectStatus provides after each data load.
			ht ["selected_display"] = (bool)friendsSelectedList [index];
			item.name = index.ToString ();
			item.BroadcastMessage ("updateData", ht);
			return item.transform;
		}
		return null;
	}
	/// <summary>
	/// Rows go back to the pool rather than being destroyed, so scrolling reuses them.
	/// </summary>
	private void ReleaseItem(Transform item, int index)
	{
		_pollItem.Recycle (item.gameObject);
	}

	/// <summary>
	/// On first use, Global.locked is set while the prefab loads, and the new instance is then
	/// shown; later calls show the existing instance at once.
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

	private bool mInviteImmediate = false;

	private void ShowInternal(UnityEngine.Events.UnityAction onClose = null,bool inviteImmediate = false)
	{

		// Kept only for the current showing; HideInternal sets it back to false.
		mInviteImmediate = inviteImmediate;

		_onClose = onClose;
		
		// 没体力触发并且打开过FB好友列表
		if(FriendsController.GetInstance().IsNoTiliTrigger)
		{
			FriendsController.GetInstance().HasOpenedOnTrigger = true;
		}

		// The list refill and the popup animation run as separate coroutines, so the popup starts
		// opening while the list waits out its delay.
		CoroutineProxy.Start(ShowFriendsList());

		CoroutineProxy.Start (popup.Show ());
		// Stores the current date, as an int, under "InviteData".
		UserPrefs.SetInt ("InviteData", System.Convert.ToInt32 (Utils.GetDate ()));
		// Registers this window by name with OnBtnBackHide as its close action, so a back action
		// hides it.
		BackInfo info = new BackInfo(name);
		info.close = OnBtnBackHide;
		EventCenter.Invoke("WindowChange", info);
		EventCenter.Invoke ("UpdateNoticeNum", null);
	}

	public static void Show(UnityEngine.Events.UnityAction onClose = null,bool inviteImmediate = false)
	{
		CoroutineProxy.Start(ShowCoroutine(onClose,inviteImmediate));
	}

	public void Close()
	{
		CoroutineProxy.Start(HideInternal());
	}

	/// <summary>
	/// Does nothing if an instance exists. Otherwise it awaits the async asset, instantiates it and
	/// keeps its component; requestMain is kept so OnDestroy can unload it.
	/// </summary>
	public static IEnumerator Initialize()
	{
		if(mInstance == null)
		{
			requestMain = GameAssets.LoadAsync<GameObject>("InviteFriend/UI_Friends_InviteList");
			yield return requestMain;
			GameObject go = GameObject.Instantiate(requestMain.asset as GameObject);
			go.name = "UI_Friends_InviteList";
			mInstance = go.GetComponent<UIFriendsInviteList>();
		}
	}

	void OnDestroy ()
	{
		EventCenter.RemoveListener("Logout", OnLogout);
		EventCenter.RemoveListener("NewDays", OnNewDays);
		EventCenter.RemoveListener("FriendsDataUpdate", GetFBFriendsUpdate);
		requestMain.Unload ();
	}

	private void OnBtnBackHide()
	{
		if(mInstance != null)
		{
			CoroutineProxy.Start(HideInternal()); 
		}
	}

	private Popup popup;
	
	/// <summary>
	/// Returns at once when there is no popup or it is already hidden, so repeated close requests
	/// don't send CloseWindow or call _onClose twice. _onClose runs only after the hide has
	/// finished.
	/// </summary>
	public IEnumerator HideInternal ()
	{
		if (popup == null || !popup.visible)
			yield break;
		mInviteImmediate = false;
		
		BackInfo info = new BackInfo(name);
		EventCenter.Invoke("CloseWindow", info);
		yield return popup.Hide ();

		if (_onClose != null)
		{
			_onClose();
		}
	}

	/// <summary>
	/// Grows friendsSelectedList to the length of notInvitedList and marks every entry in that
	/// range selected; any flags past that length stay as they are. Example: with 3 stored flags
	/// and 5 friends, flags 0–2 are set to true and two more true flags are appended.
	/// </summary>
	private void ResetSelectStatus()
	{
		if (FriendsController.GetInstance ().FriendsData.notInvitedList == null
		    || friendsSelectedList == null) {
			return;
		}
		for (int i = 0, count = FriendsController.GetInstance ().FriendsData.notInvitedList.Count; i < count; ++i) {
			if (friendsSelectedList.Count < i + 1) {
				friendsSelectedList.Add (true);
			} else {
				friendsSelectedList [i] = true;
			}
		}
		selectAllOn = true;
	}

	IEnumerator ShowFriendsList()
	{
		virtualList.ClearList ();

		ResetSelectStatus ();

		// Rows are requested only after this 0.6 second wait, when itemCount is set.
		yield return new WaitForSeconds (0.6f);

		virtualList.itemCount = FriendsController.GetInstance ().FriendsData.notInvitedList.Count;
		virtualList.deactiveRelease = true;

		//Invite Header
		_friendInvite.BroadcastMessage ("updateData",Utils.Hash("selected_display", true));
		CoroutineProxy.Start (InviteProgressAni (_friendInvite));
	}
	/// <summary>
	/// Hands the ids just invited to FriendsData.UpdateData, then marks the resulting list all
	/// selected again.
	/// </summary>
	private void UpdateFriendsList(System.Collections.ArrayList ids)
	{
		if (FriendsController.GetInstance().FriendsData == null) {
			return;
		}
		FriendsController.GetInstance().FriendsData.UpdateData(ids);
		ResetSelectStatus ();
	}
	private void GetFBFriendsUpdate(object obj)
	{
		FriendsController.GetInstance().ResetFriendsData(GetFBFriendsCallback);
	}
	/// <summary>
	/// Ignored when there is no instance or the mask is gone; otherwise resets the selection for
	/// the new data and hides the mask.
	/// </summary>
	private void GetFBFriendsCallback(System.Collections.ArrayList data)
	{
		if (mInstance == null) {
			return;
		}
		if (this.gameObject == null || _mask == null) {
			return;
		}
		ResetSelectStatus ();
		_mask.SetActive (false);
	}

	/// <summary>
	/// Sends the header its invited count and "invited/total" text, then tweens the progress bar
	/// width. It exits early when total is zero or less, which also prevents a division by zero.
	/// </summary>
	IEnumerator InviteProgressAni (GameObject container, float delay = 0.0f)
	{
		int invitedCount = FriendsController.GetInstance().FriendsData.invitedCount;
		int totalCount = FriendsController.GetInstance().FriendsData.totalCount;
		if (totalCount <= 0)
			yield break;
		if (delay > 0)
			yield return new WaitForSeconds (delay);
			
		RectTransform progress = container.transform.FindChild ("ProgressBar/Mask").GetComponent<RectTransform> ();
		float max = 485f;

		float percent = (float)invitedCount / (float)totalCount;

		Vector2 size = progress.sizeDelta;

		Hashtable ht_data = new Hashtable();
		ht_data["invited"] = invitedCount;
		ht_data["percent"] = string.Format(Language.GetText("UI.friends.progressText"),(invitedCount +"/"+ totalCount));
		ht_data["allreward"]=10;
		container.BroadcastMessage("updateData",ht_data);

		if (percent > 0) {
			progress.gameObject.SetActive(true);
			// percent is the invited share; for example, 3 of 12 gives 0.25. It is passed with 30
			// and 485 to EasingCurves.linear to get the target width, and a share of zero hides
			// the bar instead.
			size.x = EasingCurves.linear (30, max, percent);
			HOTween.To(progress,0.5f,new TweenParms().Prop("sizeDelta",size));
		} else {
			progress.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Handles clicks from the header and the rows. Only type "friendsUI_invite" is acted on, and a
	/// non-empty "param" takes the place of targetName.
	/// </summary>
	public void clickDelegate(Hashtable ht)
	{
		if (ht.ContainsKey ("type") && ht.ContainsKey ("targetName")) {
			string type = (string)ht["type"];
			string targetName = (string)ht["targetName"];
			if (ht.ContainsKey ("param") && ((string)ht["param"]).Length > 0) {
				targetName = (string)ht["param"];
			}
			GameObject go = (GameObject)ht["target"];
			Hashtable des = new Hashtable();
			if (type == "friendsUI_invite") {
				switch (targetName) {
				// Toggles select-all, broadcasts the new state to every child, and writes it into
				// every flag.
				case "SelectAll":
					selectAllOn = !selectAllOn;
					des ["selected_display"] = selectAllOn;
					this.BroadcastMessage ("updateData", des);

					for (int i = 0, count = friendsSelectedList.Count; i < count; ++i) {
						friendsSelectedList [i] = selectAllOn;
					}
					break;
				// The new state is the opposite of whether the row's "Checked" image is enabled;
				// the row name is parsed back into the index set in RequestItem.
				case "friendsItem":
					bool checkOn = !go.transform
						.FindChild ("CheckBox/Checked")
							.GetComponent<Image> ()
							.enabled;
					des ["selected_display"] = checkOn;

					friendsSelectedList [System.Convert.ToInt32 (go.name)] = checkOn;

					// Unchecking a row clears select-all at once; checking one scans the flags and
					// turns select-all on only if none is false.
					if (!checkOn) {
						selectAllOn = false;
					} else {
						bool selectAll = true;
						for (int i = 0, count = friendsSelectedList.Count; i < count; ++i) {
							if(!(bool)friendsSelectedList[i]){
								selectAll = false;
								break;
							}
						}
						selectAllOn = selectAll;
					}
					go.BroadcastMessage ("updateData",des);
					this._friendInvite.transform.FindChild ("Content/Wrapper/SelectAll").BroadcastMessage("updateData", Utils.Hash("selected_display", selectAllOn));
					break;
				default:
					break;
				}
			}
		}
	}

	/// <summary>
	/// Walks the flags up to the shorter of the two lists and appends each selected friend's "id".
	/// Example: 120 selected friends give batches of 50, 50 and 20. Nothing is sent when no friend
	/// is selected.
	/// </summary>
	public void Invite()
	{
		string ids = string.Empty;
		Queue<string> toIds = new Queue<string>();
		string id = string.Empty;
		int currentNum = 0;
		int count = Mathf.Min (friendsSelectedList.Count, FriendsController.GetInstance().FriendsData.notInvitedList.Count);
		for (int i = 0; i < count; ++i) {
			bool selected = (bool)friendsSelectedList [i];
			if(selected){
				++currentNum;
				id = (string)((JsonData)FriendsController.GetInstance().FriendsData.notInvitedList[i])["id"];
					
				if (ids.Length == 0) {
					ids += id;
				} else {
					ids = ids + "," + id;
				}
				// A full batch is queued and the buffer cleared; a partial batch is queued after
				// the loop.
				if (currentNum >= facebookDialogCount) {
					toIds.Enqueue(ids);
					ids = string.Empty;
					currentNum = 0;
				}
			}
		}

		if (ids.Length > 0) {
			toIds.Enqueue(ids);
		}

		if (toIds.Count > 0) {
			totalInviteNum = 0;
			FacebookInvite(toIds);
		}
	}
	
	/// <summary>
	/// Sends one batch. Its callback calls FacebookInvite again for the next queued batch, so
	/// batches go out one at a time.
	/// </summary>
	void FacebookInvite(Queue<string> toIds)
	{
		string [] to = toIds.Dequeue().Split(',');
		FacebookDelegate.AppRequest(FBRequestType.Invite,to,
		   delegate(string result, System.Collections.Generic.IEnumerable<string> resultTo, string requestID)
		{
			string strTo = string.Empty;
			JsonData resdata = null;
			int inviteNum = 0; 
			// An empty or unparsable result leaves resdata null, which skips the recording below
			// and also the sending of any remaining batches.
			if(!string.IsNullOrEmpty(result))
			{
				try
				{
					resdata = JsonMapper.ToObject(result); 
				}
				catch (System.Exception e)
				{
					Debug.LogError(e.StackTrace);
					Debug.LogError("Facebook invite result error:" + result);
				}
			}
			// Counts the recipients that Facebook returned and joins their ids for the server
			// report.
			if(resdata != null && resultTo != null)
			{
				foreach(string id in resultTo)
				{
					if(strTo.Length == 0)
					{
						strTo = id;
					}
					else 
					{
						strTo = strTo + "," + id;
					}
					inviteNum ++;
				}
				// The whole sent batch, not only the confirmed recipients, goes to
				// UpdateFriendsList; ReportInvite gets the confirmed ids and the request id.
				if(inviteNum > 0)
				{
					System.Collections.ArrayList ids = new System.Collections.ArrayList();
					for(int i = 0, count = to.Length; i < count; ++i){
						ids.Add(to[i]);
					}
					UpdateFriendsList(ids);
					ReportInvite(strTo, requestID);
				}
				totalInviteNum += inviteNum;
				if(toIds.Count > 0)
				{
					FacebookInvite(toIds);
					return;
				}
			}
			// Reached after the last batch or when a response is empty or unparsable. If any
			// invite went through, it hides the window when FinishInvite is set, calls Route and
			// clears the total.
			if(totalInviteNum > 0)
			{
				if (FriendsController.GetInstance().FinishInvite) 
				{
					OnBtnBackHide();
				}
				FriendsController.GetInstance().Route();
				totalInviteNum = 0;
			}
		});
	}
	/// <summary>
	/// Posts the invited ids, plus the request id when there is one, to "userinvite/send", with the
	/// loading flag set until the reply comes. A null reply is logged and ignored; otherwise
	/// rewardTag becomes true when the reply's "rewardTag" is 1.
	/// </summary>
	private void ReportInvite(string target, string requestId)
	{
		Debug.Log ("[UIFriends] ReportInvite");
		WWWForm form = new WWWForm ();
		form.AddField ("target", target);
		if (!string.IsNullOrEmpty (requestId)) {
			form.AddField ("request", requestId);
		}
		Global.loadingActive = true;
		HTTP.Submit ("userinvite/send", form, (JsonData json) => {
			Global.loadingActive = false;
			if (json == null) {
				Debug.Log ("[UIFriends] userinvite Get json Data is Null");
				return;
			}
			FriendsController.GetInstance().FriendsData.rewardTag = JsonUtils.GetInt(json, "rewardTag", 0) == 1;
		});
	}

	/// <summary>
	/// Handles one batch without Facebook: the whole batch counts as invited, is reported with no
	/// request id, and is followed by the same hide and Route steps.
	/// </summary>
	void EditorInvite(Queue<string> toIds)
	{
		string [] ids = toIds.Dequeue().Split(',');
		string [] to = ids;
		string strTo = string.Empty;
		System.Collections.ArrayList friendIds = new System.Collections.ArrayList();
		for(int i = 0, count = to.Length; i < count; ++i)
		{
			if(i == 0)
			{
				strTo = to[i];
			}
			else 
			{
				strTo = strTo + "," + to[i];
			}
		}
		for(int i = 0, count = ids.Length; i < count; ++i){
			friendIds.Add(ids[i]);
		}
		UpdateFriendsList(friendIds);
		ReportInvite(strTo, null);
		if (FriendsController.GetInstance().FinishInvite) 
		{
			OnBtnBackHide();
		}
		FriendsController.GetInstance().Route();
	}

    /// <summary>
    /// Players who aren't guests reload their friend data when a new day starts.
    /// </summary>
    private void OnNewDays(object obj)
    {
        if (!Global.isGuest)
        { 
            FriendsController.GetInstance().ResetFriendsData(GetFBFriendsCallback);
        }
    }
}
