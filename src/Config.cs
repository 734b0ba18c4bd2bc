using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Game constants plus the settings read from the settings file by Load. Without a file
/// the defaults hold (a game server on the loopback, a QQ identity).
///
/// Settings file (JSON; every key optional):
/// {
///   "serverUrl": "http://127.0.0.1:8085/",        game server base URL; paths are appended to it ("" = the host starts its own)
///   "userDataKey": "local-user-data-key",         signature salt shared with the server
///   "dataFolder": "data",                         folder for saved data (the host takes it relative to the settings file)
///   "identity": {"openid": "...", "accessToken": "...", "nick": "...", "platform": "QQ"|"WX"},
///   "hostMap": {"outside.host": "server"},        outside host name -> local host it goes to
///   ...                                           other text keys, read with Setting(key, def)
/// }
/// </summary>
public static class Config
{
	// Constants the scripts use.
	public static float MainUITweenDuration = 0.3f;
	public static bool FriendEnabled = true;
	public static int TargetFrameRate = 60;
	public static bool UseOasisSDK = false;
	/// <summary>Seconds a sign-in may take before it counts as failed.</summary>
	public static float DefaultTimeout = 10f;

	// Outside links; they are only shown (Application.OpenURL prints them), never fetched.
	public const string AppStoreUrl = "https://apps.example.com/island-game";
	public const string FansPageUrl = "https://fans.example.com/island-game";
	public const string SharePicBaseUrl = "https://share.example.com/island-game/";

	public const string DefaultServerUrl = "http://127.0.0.1:8085/";
	public const string DefaultUserDataKey = "local-user-data-key";

	/// <summary>Game server base URL, always ending with '/'.</summary>
	public static string ServerUrl = DefaultServerUrl;
	/// <summary>Signature salt shared with the game server.</summary>
	public static string UserDataKey = DefaultUserDataKey;
	/// <summary>Folder for saved data, as written in the file (the host resolves it).</summary>
	public static string DataFolder = string.Empty;
	/// <summary>The local sign-in identity: openid, accessToken, nick, platform ("QQ" or "WX").</summary>
	public static JsonData Identity = DefaultIdentity();
	/// <summary>Outside host name to the local host that answers for it.</summary>
	public static Dictionary<string, string> HostMap = new Dictionary<string, string>();

	/// <summary>The whole settings file as read by Load (null without one), for Setting.</summary>
	static JsonData file;

	/// <summary>The sign-in kind of Identity's "platform": LoginType.WX for "WX", else LoginType.QQ.</summary>
	public static int IdentityLoginType
	{
		get
		{
			switch (JsonUtils.GetString(Identity, "platform", string.Empty))
			{
				case "WX": return LoginType.WX;
				default: return LoginType.QQ;
			}
		}
	}

	/// <summary>Any other top-level text setting of the file (e.g. the host's "serverSeed"), or def.</summary>
	public static string Setting(string key, string def)
	{
		return JsonUtils.GetString(file, key, def);
	}

	/// <summary>
	/// Resets every setting to its default, then reads the settings file when it exists. A
	/// missing file keeps the defaults; a broken one is logged and keeps them too.
	/// </summary>
	public static void Load(string settingsPath)
	{
		ServerUrl = DefaultServerUrl;
		UserDataKey = DefaultUserDataKey;
		DataFolder = string.Empty;
		Identity = DefaultIdentity();
		HostMap = new Dictionary<string, string>();
		file = null;

		if (string.IsNullOrEmpty(settingsPath) || !File.Exists(settingsPath)) return;
		JsonData json;
		try
		{
			json = JsonMapper.ToObject(File.ReadAllText(settingsPath));
		}
		catch (System.Exception e)
		{
			Debug.LogError("Config: cannot read the settings file " + settingsPath + ": " + e.Message);
			return;
		}
		file = json;

		string url = JsonUtils.GetString(json, "serverUrl", DefaultServerUrl);
		// An empty serverUrl stays empty: the host then starts the game server stand-in itself.
		ServerUrl = url.Length == 0 || url.EndsWith("/") ? url : url + "/";
		UserDataKey = JsonUtils.GetString(json, "userDataKey", DefaultUserDataKey);
		DataFolder = JsonUtils.GetString(json, "dataFolder", string.Empty);

		JsonData identity = JsonUtils.GetJson(json, "identity");
		if (identity != null && identity.IsObject)
		{
			// Keys the file leaves out keep their default values.
			foreach (string key in identity.Keys)
			{
				Identity[key] = identity[key];
			}
		}

		JsonData hosts = JsonUtils.GetJson(json, "hostMap");
		if (hosts != null && hosts.IsObject)
		{
			foreach (string host in hosts.Keys)
			{
				HostMap[host] = JsonUtils.GetString(hosts, host, string.Empty);
			}
		}
	}

	static JsonData DefaultIdentity()
	{
		JsonData identity = new JsonData();
		identity["openid"] = "local-openid";
		identity["accessToken"] = "local-access-token";
		identity["nick"] = "Player";
		identity["platform"] = "QQ";
		return identity;
	}
}
