using UnityEngine;

/// <summary>
/// PlayerPrefs of the signed-in player: every key is stored as "&lt;uid&gt;_&lt;key&gt;" with
/// Global.userData.uid, so players sharing a device keep their own values.
/// </summary>
public static class UserPrefs
{
	static string Key(string key)
	{
		int uid = Global.userData != null ? Global.userData.uid : 0;
		return uid + "_" + key;
	}

	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(Key(key));
	}

	public static int GetInt(string key, int def = 0)
	{
		return PlayerPrefs.GetInt(Key(key), def);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(Key(key), value);
		PlayerPrefs.Save();
	}

	public static string GetString(string key, string def = "")
	{
		return PlayerPrefs.GetString(Key(key), def);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(Key(key), value);
		PlayerPrefs.Save();
	}
}
