// Stand-in for the Facebook SDK: app requests and shares succeed at once for every recipient; log-out forgets the login.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsLoggedIn;

		public static void AppRequest(string message, IEnumerable<string> to, string data, Action<string, IEnumerable<string>, string> callback)
		{
			string requestId = "request-" + DateTime.Now.Ticks;
			Debug.Log("FB.AppRequest " + message + " to " + string.Join(",", to));
			callback("{\"request\":\"" + requestId + "\"}", to, requestId);
		}

		public static void ShareLink(string contentURL, Action<bool> callback)
		{
			Debug.Log("FB.ShareLink " + contentURL);
			if (callback != null) callback(true);
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}
	}
}
