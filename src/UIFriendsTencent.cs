/*
 * Shows a popup for inviting friends through the Weixin or QQ buttons, with a list of description
 * lines and a reward claim after a successful invite. The single instance is loaded on demand by
 * ShowCoroutine and then reused. OnEnable rebuilds the description list and adds the button
 * listeners that OnDisable removes. A successful invite either claims a reward from the server or
 * increments FriendsController's invite count, and the "InviteFriendsUpdate" event rebuilds the
 * list in its three-row form.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using UMeng;

public class UIFriendsTencent : MonoBehaviour
{
	private static GameAssetRequest requestMain;

	public GameObject itemPrefab;
	public GameObject[] diamondObjs;

	private Popup popup;
	private string[] desc;

	public Button weixinButton;
	public Button qqButton;

	public Transform container;

	private static UIFriendsTencent mInstance;
	private static UnityEngine.Events.UnityAction _onClose;

	private UIGroupAppear group;

	/// <summary>
	/// Vertical positions for the header text: the first for the three-row list, the second for the
	/// two-row list.
	/// </summary>
	private float[] positions = new float[]{-140f, -166f};

	public static bool active
	{
		get
		{
			return mInstance != null && mInstance.gameObject.activeInHierarchy;
		}
	}
		
	void Awake()
	{
		this.popup = this.gameObject.GetComponent<Popup>();
		this.group = this.GetComponent<UIGroupAppear>();
		// Each button is shown only when FriendsController reports that platform.
		this.weixinButton.gameObject.SetActive(FriendsController.GetInstance().IsWeixinPlatform);
		this.qqButton.gameObject.SetActive(FriendsController.GetInstance().IsQQPlatform);

		EventCenter.AddListener("InviteFriendsUpdate",OnInviteFriendsUpdate);
	}

	/// <summary>
	/// Waits one frame, then destroys the container's children from last to first.
	/// </summary>
	IEnumerator OnClearDescList()
	{
		yield return null;

		int childCount = this.container.childCount;

		for(int i = childCount - 1; i >= 0 ; i--)
		{
			Destroy(this.container.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Fills UIGroupAppear's items with the header text at slot 0 and the rows after it. With
	/// isCallBack the rows use desc 0, desc 1 formatted with GetRewardNum, and desc 2; otherwise
	/// they use desc 0 and desc 2. The header stays inactive until all rows are placed, and then
	/// the group is enabled.
	/// </summary>
	IEnumerator ShowDescList(bool isCallBack = false)
	{
		yield return this.OnClearDescList();

		this.desc = Language.GetArray("Tencent.InviteFriend.desc");

		Hashtable ht = new Hashtable();

		GameObject item = null;

		this.group.items = new GameObject[4];

		GameObject textObj = this.transform.FindChild("Content/Text").gameObject;

		textObj.transform.localPosition = new Vector3(textObj.transform.localPosition.x,this.positions[isCallBack ? 0 : 1],0);

		this.group.items[0] = textObj;

		textObj.SetActive(false);

		if(isCallBack)
		{
			for(int i = 0; i < 3 ;i ++)
			{			
				item = GameObject.Instantiate(this.itemPrefab);

				item.name = i.ToString();

				if(i == 1)
				{
					ht["text"] = string.Format(this.desc[i],FriendsController.GetInstance().GetRewardNum);
				}
				else
				{
					ht["text"] = this.desc[i];
				}
					
				item.BroadcastMessage ("updateData", ht);

				item.transform.SetParent(this.container, false);

				this.group.items[i + 1] = item;
			}			
		}
		else
		{
			for(int i = 0; i < 2 ;i ++)
			{			
				item = GameObject.Instantiate(this.itemPrefab);

				item.name = i.ToString();

				if(i == 1)
				{
					ht["text"] = this.desc[i + 1];
				}
				else
				{
					ht["text"] = this.desc[i];
				}

				item.BroadcastMessage ("updateData", ht);

				item.transform.SetParent(this.container, false);

				this.group.items[i + 1] = item;
			}
		}

		textObj.SetActive(true);

		this.group.enabled = true;
	}

	void OnEnable()
	{
		this.weixinButton.onClick.AddListener(OnWeixinClick);
		this.qqButton.onClick.AddListener(OnQQClick);

		CoroutineProxy.Start(this.ShowDescList());
	}

	void OnDisable()
	{
		this.weixinButton.onClick.RemoveListener(OnWeixinClick);
		this.qqButton.onClick.RemoveListener(OnQQClick);

		this.group.enabled = false;
	}

	/// <summary>
	/// Both buttons make the same InviteFriend call with the same callback.
	/// </summary>
	void OnWeixinClick()
	{
		FriendsController.GetInstance().TencentFriend.InviteFriend(this.InviteFriendCallBack);
	}
	void OnQQClick()
	{
		FriendsController.GetInstance().TencentFriend.InviteFriend(this.InviteFriendCallBack);
	}

	/// <summary>
	/// On success, claims the reward when CanGetReward is true and otherwise adds one to
	/// InviteFriendsNum; on failure, shows the localized failure tip.
	/// </summary>
	void InviteFriendCallBack(bool isSucc)
	{
		if(isSucc)
		{
			if(FriendsController.GetInstance().CanGetReward)
			{
				this.GetReward();
			}
			else
			{
				FriendsController.GetInstance().InviteFriendsNum += 1;
			}
		}
		else
		{
			TopTip.Show(Language.GetText("Tencent.invite.fail"));
		}
	}

	/// <summary>
	/// Signs the request with an MD5 of the local timestamp joined to a fixed string, and sends the
	/// timestamp as "type". A ret of 0 updates the invite limits, may hide this panel or show the
	/// invite-all panel, then applies the rewards. A ret of 1 calls Route. Any other value,
	/// including a missing "ret" read as int.MinValue, is handled as a bad network.
	/// </summary>
	public void GetReward()
	{
		WWWForm form = new WWWForm();

		long time = NewDays.LocalTimeStamp;
		
		//prefix sign + type
		form.AddField("sign",Utils.StringToMD5(time+ "SIGN_SALT_PLACEHOLDER"));
		form.AddField("type",time+ "");

		HTTP.Submit ("userinvite/sendReward", form, (JsonData json) =>
		{

			int ret = JsonUtils.GetInt(json, "ret", int.MinValue);
			
			if(ret == 0)
			{		
				FriendsController.GetInstance().InviteFriendsNum = JsonUtils.GetInt(json, "limit");
				FriendsController.GetInstance().InviteFriendsMaxNum = JsonUtils.GetInt(json, "max");
				if(FriendsController.GetInstance().CanHidePanel)
				{
					this.OnBtnBackHide();
				}
				if(FriendsController.GetInstance().IsShowInviteAll)
				{
					UIfriendsInviteAll.Show(null,false);
				}				
				CoroutineProxy.Start(this.RewardGain(json));
				EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "invite", "record", 1));
			}
			else if(ret == 1)
			{
				FriendsController.GetInstance().Route();
			}
			else
			{	
				NetUtils.BadNetwork();
			}
		});
	}

	/// <summary>
	/// Waits for UserProperty to apply the reply, then grants the pet when "pet" is positive.
	/// </summary>
	IEnumerator RewardGain(JsonData json)
	{
		yield return UserProperty.Update(json).WaitForCompletion();

		int petId = JsonUtils.GetInt(json, "pet", 0);

		if(petId > 0)
		{
			Pet.GainPet(petId);
		}
	}

	public static IEnumerator Initialize()
	{
		if(UIFriendsTencent.mInstance == null)
		{
			requestMain = GameAssets.LoadAsync<GameObject>("InviteFriendTencent/UI_Friends_InviteTencent");
			yield return requestMain;
			GameObject go = GameObject.Instantiate(requestMain.asset as GameObject);
			go.name = "UI_Friends_InviteTencent";
			UIFriendsTencent.mInstance = go.GetComponent<UIFriendsTencent>();
		}
	}
	/// <summary>
	/// Skipped while CanGetReward is true; otherwise rebuilds the list in its three-row form.
	/// </summary>
	private void OnInviteFriendsUpdate(object obj)
	{
		if(FriendsController.GetInstance().CanGetReward)
		{
			return;
		}
		CoroutineProxy.Start(this.ShowDescList(true));
	}

	void OnDestroy()
	{
		EventCenter.RemoveListener("InviteFriendsUpdate",OnInviteFriendsUpdate);
		requestMain.Unload();
	}

	public static void Show(UnityEngine.Events.UnityAction onClose = null,bool inviteImmediate = false)
	{
		CoroutineProxy.Start(ShowCoroutine(onClose,inviteImmediate));
	}

	/// <summary>
	/// Global.locked is set only while the first load is awaited; later calls show the existing
	/// instance at once.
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
		if(FriendsController.GetInstance().IsNoTiliTrigger)
		{
			FriendsController.GetInstance().HasOpenedOnTrigger = true;
		}
			
		CoroutineProxy.Start (popup.Show ());

		BackInfo info = new BackInfo(name);
		info.close = OnBtnBackHide;
		EventCenter.Invoke("WindowChange", info);
		EventCenter.Invoke ("UpdateNoticeNum", null);
		UserPrefs.SetInt ("InviteData", System.Convert.ToInt32 (Utils.GetDate ()));
	}

	public void OnBtnBackHide()
	{
		if(mInstance != null)
		{
			CoroutineProxy.Start(HideInternal()); 
		}
	}

	/// <summary>
	/// Returns at once when there is no popup or it is already hidden; otherwise sends CloseWindow,
	/// waits for the hide, then runs _onClose.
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
