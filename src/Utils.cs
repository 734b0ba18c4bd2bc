using System;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Small shared helpers: hashing, number and date text, nick shortening, platform checks, store
/// and fan page links, and the island HUD switch.
/// </summary>
public static class Utils
{
	/// <summary>Nicks longer than this are cut and end with "...".</summary>
	public const int MaxNickLength = 10;

	/// <summary>A Hashtable from key, value, key, value...; a key without a value is dropped.</summary>
	public static Hashtable Hash(params object[] kv)
	{
		Hashtable table = new Hashtable();
		if (kv == null) return table;
		if (kv.Length % 2 != 0) Debug.LogError("Utils.Hash: odd number of arguments, the last key has no value.");
		for (int i = 0; i + 1 < kv.Length; i += 2)
		{
			if (kv[i] == null) continue;
			table[kv[i]] = kv[i + 1];
		}
		return table;
	}

	/// <summary>The number with thousands separators, e.g. 1234567 as "1,234,567".</summary>
	public static string FormatNum(long num)
	{
		return num.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>Today's local date as "yyyyMMdd", e.g. "20240131".</summary>
	public static string GetDate()
	{
		return DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
	}

	/// <summary>The MD5 of the UTF-8 text as 32 lowercase hex digits.</summary>
	public static string StringToMD5(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty));
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
		{
			sb.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture));
		}
		return sb.ToString();
	}

	/// <summary>The nick cut to MaxNickLength characters plus "..." when it is longer.</summary>
	public static string ShortenNick(string nick)
	{
		if (string.IsNullOrEmpty(nick)) return string.Empty;
		if (nick.Length <= MaxNickLength) return nick;
		return nick.Substring(0, MaxNickLength) + "...";
	}

	/// <summary>
	/// A name cleaned for display: line breaks and other control characters become spaces,
	/// characters outside the basic plane (emoji), which the UI font cannot show, are dropped,
	/// and the ends are trimmed.
	/// </summary>
	public static string ConvertText(string text)
	{
		if (string.IsNullOrEmpty(text)) return string.Empty;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (char.IsSurrogate(c)) continue;
			sb.Append(char.IsControl(c) ? ' ' : c);
		}
		return sb.ToString().Trim();
	}

	/// <summary>
	/// string.Format with one argument that never throws: a pattern string.Format rejects gets
	/// its "{0}" replaced by the argument and is otherwise left as it is.
	/// </summary>
	public static string Format(string format, object arg)
	{
		if (format == null) return string.Empty;
		try
		{
			return string.Format(format, arg);
		}
		catch (FormatException)
		{
			return format.Replace("{0}", arg == null ? string.Empty : arg.ToString());
		}
	}

	/// <summary>
	/// The path of names from the root down to t, e.g. "Canvas/UI_Map/List"; with withIndex each
	/// name is followed by its sibling index, e.g. "List[2]".
	/// </summary>
	public static string GetTransformPath(Transform t, bool withIndex)
	{
		if (t == null) return "null";
		string path = null;
		for (Transform cur = t; cur != null; cur = cur.parent)
		{
			string part = withIndex ? cur.name + "[" + cur.GetSiblingIndex() + "]" : cur.name;
			path = path == null ? part : part + "/" + path;
		}
		return path;
	}

	public static Material GetSharedMaterial(Renderer renderer)
	{
		return renderer == null ? null : renderer.sharedMaterial;
	}

	/// <summary>The picture URL for a share or friend message of the given type.</summary>
	public static string GetSharePicUrl(string type)
	{
		return Config.SharePicBaseUrl + (string.IsNullOrEmpty(type) ? "icon" : type) + ".png";
	}

	public static string GetFullVersion()
	{
		return Application.version;
	}

	/// <summary>Shows or hides the island HUD: sets Global.mainUIVisible and fires "UIMainToggle" (bool).</summary>
	public static void SetMainUIActive(bool active)
	{
		Global.mainUIVisible = active;
		EventCenter.Invoke("UIMainToggle", active);
	}

	public static void ToAppStore()
	{
		Application.OpenURL(Config.AppStoreUrl);
	}

	public static void ToFansPage()
	{
		Application.OpenURL(Config.FansPageUrl);
	}

	// The game runs as a desktop player: never the editor or a browser; a phone only when a test sets Application.platform.
	public static bool IsUnityEditor()
	{
		return false;
	}

	public static bool IsIPhone()
	{
		return Application.platform == RuntimePlatform.IPhonePlayer;
	}

	public static bool IsAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static bool IsWebGL()
	{
		return false;
	}
}
