/*
 * Wraps each TencentDelegate call with the language texts it needs and relays the delegate's
 * success flag to the caller. Hearts, recalls and quiet messages all go through SendHeartToFriend
 * and differ only in their title and description keys and in the feed type string: "heart",
 * "recall" or the one passed in.
 */
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// The friend calls of the Tencent platform (invite, share, hearts, recalls and quiet messages),
/// made through TencentDelegate.
/// </summary>
public class TencentFriend
{
	public void InviteFriend(UnityAction<bool> callback)
	{
		TencentDelegate.Instance.InviteFriend(Language.GetText("Tencent.invite.title"), Language.GetText("Tencent.invite.desc"), isSucc => callback(isSucc));
	}

	public void ShareFriend(TencentShareType type, UnityAction<bool> callback)
	{
		TencentDelegate.Instance.SharePhoto(type, isSucc => callback(isSucc));
	}

	public void SendHeartToFriend(string openid, UnityAction<bool> callback)
	{
		TencentDelegate.Instance.SendHeartToFriend(openid, Language.GetText("Tencent.heart.title"), Language.GetText("Tencent.heart.desc"), "heart", isSucc => callback(isSucc));
	}

	public void SendHeartToFriendList(List<string> openids, UnityAction<bool> callback)
	{
		TencentDelegate.Instance.SendHeartToFriend(openids, Language.GetText("Tencent.heart.title"), Language.GetText("Tencent.heart.desc"), "heart", isSucc => callback(isSucc));
	}

	public void RecallFriend(List<string> openids, UnityAction<bool> callback)
	{
		TencentDelegate.Instance.SendHeartToFriend(openids, Language.GetText("Tencent.recall.title"), Language.GetText("Tencent.recall.desc"), "recall", isSucc => callback(isSucc));
	}

	/// <summary>
	/// The keys come from type, so type "x" reads "Tencent.x.title" and "Tencent.x.desc"; callback
	/// may be null, which the single-friend overload relies on.
	/// </summary>
	public void SendQuietMessage(string type, List<string> openids, string feedType, UnityAction<bool> callback)
	{
		TencentDelegate.Instance.SendHeartToFriend(openids, Language.GetText("Tencent." + type + ".title"), Language.GetText("Tencent." + type + ".desc"), feedType, isSucc => {
			if (callback != null)
				callback(isSucc);
		});
	}

	/// <summary>
	/// Sends to one friend with no callback.
	/// </summary>
	public void SendQuietMessage(string type, string openid, string feedType)
	{
		SendQuietMessage(type, new List<string> { openid }, feedType, null);
	}
}
