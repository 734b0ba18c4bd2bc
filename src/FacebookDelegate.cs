using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Events;

/// <summary>
/// The game's calls to Facebook: app requests (spins, invites, recalls), shares and log-out.
/// </summary>
public static class FacebookDelegate
{
	public static void AppRequest(FBRequestType type, IEnumerable<string> to, Action<string, IEnumerable<string>, string> callback)
	{
		FB.AppRequest(Language.GetText("FB.request." + type), to, type.ToString(), callback);
	}

	public static void Share(string type, UnityAction onSuccess, UnityAction onFail)
	{
		FB.ShareLink(Language.GetText("FB.share." + type), isSucc => {
			UnityAction action = isSucc ? onSuccess : onFail;
			if (action != null)
				action();
		});
	}

	public static void Logout()
	{
		FB.LogOut();
	}
}
