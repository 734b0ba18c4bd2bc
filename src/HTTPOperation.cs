using UnityEngine;
using System;
using System.Collections;
using LitJson;

/// <summary>
/// One request to the game server. Yield it to wait for the reply.
/// </summary>
public class HTTPOperation : CustomYieldInstruction
{
	public string path;

	public bool isDone { get; private set; }

	private JsonData jsonData;

	private Action<JsonData> callback;

	public HTTPOperation(string path, Action<JsonData> callback)
	{
		this.path = path;
		this.callback = callback;
	}

	public override bool keepWaiting
	{
		get { return !isDone; }
	}

	/// <summary>The reply, or null when the request failed.</summary>
	public JsonData GetJsonData()
	{
		return jsonData;
	}

	public IEnumerator Send(WWW www)
	{
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogWarning("HTTP " + path + " failed: " + www.error);
		}
		else
		{
			try
			{
				jsonData = JsonMapper.ToObject(www.text);
			}
			catch (Exception e)
			{
				Debug.LogWarning("HTTP " + path + " bad reply: " + e.Message);
			}
		}
		isDone = true;
		if (callback != null)
			callback(jsonData);
	}
}
