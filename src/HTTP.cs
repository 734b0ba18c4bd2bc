using UnityEngine;
using System;
using System.Collections;
using LitJson;

/// <summary>
/// Posts a form to a path of the game server and hands back the JSON reply.
/// The server URL comes from Config; the session token from the login is added to every form.
/// A failed request or a reply that is not JSON gives null.
/// </summary>
public static class HTTP
{
	/// <summary>The session token of the signed-in player, set by the login reply.</summary>
	public static string token = "";

	public static HTTPOperation Submit(string path, WWWForm form)
	{
		return Submit(path, form, null);
	}

	public static HTTPOperation Submit(string path, WWWForm form, Action<JsonData> callback)
	{
		if (form == null)
			form = new WWWForm();
		if (!string.IsNullOrEmpty(token))
			form.AddField("token", token);
		Debug.Log("HTTP " + path);
		HTTPOperation operation = new HTTPOperation(path, callback);
		CoroutineProxy.StartWithoutStop(operation.Send(new WWW(Config.ServerUrl + path, form)));
		return operation;
	}
}
