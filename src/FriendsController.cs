/*
 * One shared object fetches the day's invite list from userinvite/list, keeps the friends not yet
 * invited and the reward counts, and routes the invite button to the window that fits the account;
 * the count setters raise InviteFriendsUpdate so screens redraw.
 */
using System;
using System.Collections;
using LitJson;

/// <summary>
/// Friend invites: which invite screen to open (Route), the invite counts and rewards of the day
/// (userinvite/list) and the platform friends not invited yet.
/// </summary>
public class FriendsController
{
	static FriendsController instance;
	public TencentFriend TencentFriend = new TencentFriend();
	public FriendsData FriendsData = new FriendsData();
	public int GetRewardNum;
	public bool HasOpenedOnTrigger;
	int inviteFriendsNum;
	int inviteFriendsMaxNum;

	public static FriendsController GetInstance()
	{
		if (instance == null)
			instance = new FriendsController();
		return instance;
	}

	public int InviteFriendsNum
	{
		get { return inviteFriendsNum; }
		set
		{
			inviteFriendsNum = value;
			EventCenter.Invoke("InviteFriendsUpdate");
		}
	}

	public int InviteFriendsMaxNum
	{
		set
		{
			inviteFriendsMaxNum = value;
			EventCenter.Invoke("InviteFriendsUpdate");
		}
	}

	/// <summary>
	/// Example: a count of 3 with a maximum of 5 gives true, 5 of 5 gives false, and both still 0
	/// before the reply gives false.
	/// </summary>
	public bool CanGetReward { get { return inviteFriendsNum < inviteFriendsMaxNum; } }
	public bool CanHidePanel { get { return !CanGetReward; } }
	public bool IsShowInviteAll { get { return !CanGetReward; } }
	public bool FinishInvite { get { return FriendsData.notInvitedList.Count == 0; } }
	public bool canInviteFriends { get { return !Global.isGuest && CanGetReward; } }
	/// <summary>
	/// The notice stays on until "InviteData" holds today's value from Utils.GetDate.
	/// </summary>
	public bool canInviteFriendsNotice { get { return canInviteFriends && UserPrefs.GetInt("InviteData", 0) != Convert.ToInt32(Utils.GetDate()); } }
	public bool IsNoTiliTrigger { get { return Global.wheelData.energy <= 5 && !HasOpenedOnTrigger; } }
	public bool IsWeixinPlatform { get { return Global.loginType == LoginType.WX; } }
	public bool IsQQPlatform { get { return Global.loginType == LoginType.QQ; } }

	/// <summary>
	/// Checks run in order: a guest is sent to bind a Facebook account before the platform or the
	/// list is looked at.
	/// </summary>
	public void Route()
	{
		if (Global.isGuest)
			EventCenter.Invoke("BindAccount", (int)AccountManager.Type.Facebook);
		else if (Global.platform == Platform.Tencent)
			UIFriendsTencent.Show();
		else if (FriendsData.notInvitedList.Count > 0)
			UIFriendsInviteList.Show();
		else
			UINoFriendsToInvite.Show();
	}

	public void GetFriendsData(Action<ArrayList> callback)
	{
		HTTP.Submit("userinvite/list", null, delegate(JsonData json) {
			// A missing ret reads as int.MinValue, so a failed reply leaves the old data and skips
			// the callback.
			if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
				return;
			FriendsData.notInvitedList = new ArrayList();
			foreach (JsonData friend in JsonUtils.GetArray(json, "list"))
				FriendsData.notInvitedList.Add(friend);
			FriendsData.invitedCount = JsonUtils.GetInt(json, "invited", 0);
			FriendsData.totalCount = JsonUtils.GetInt(json, "total", 0);
			GetRewardNum = JsonUtils.GetInt(json, "reward", 0);
			// The maximum goes in through the field and the count through the property last, so
			// the single InviteFriendsUpdate sees both new values.
			inviteFriendsMaxNum = JsonUtils.GetInt(json, "max", 0);
			InviteFriendsNum = JsonUtils.GetInt(json, "limit", 0);
			if (callback != null)
				callback(FriendsData.notInvitedList);
		});
	}

	public void ResetFriendsData(Action<ArrayList> callback)
	{
		FriendsData = new FriendsData();
		GetFriendsData(callback);
	}
}
