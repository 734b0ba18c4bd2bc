using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI texts. They are read once, on first use, from the TextAsset "Language/English"
/// (src/Resources/Language/English.txt) and then from "Language/&lt;CurrentLanguage&gt;" when that
/// file exists, whose keys replace the English ones. File format: one "key=value" a line, split
/// at the first '='; "\n" in a value is a line break; blank lines and lines starting with '#'
/// are skipped. Texts are string.Format patterns ({0}..{4}) or carry tokens such as {UID}.
/// A key that is not there comes back as itself.
/// </summary>
public static class Language
{
	const string PrefsKey = "Language";
	const string DefaultLanguage = "English";

	static Dictionary<string, string> texts;

	/// <summary>
	/// The chosen language, kept in PlayerPrefs ("Language"); always one of SupportedLanguages.List.
	/// A change is saved at once and shows on the next launch.
	/// </summary>
	public static string CurrentLanguage
	{
		get
		{
			string value = PlayerPrefs.GetString(PrefsKey, DefaultLanguage);
			return Array.IndexOf(SupportedLanguages.List, value) >= 0 ? value : DefaultLanguage;
		}
		set
		{
			if (Array.IndexOf(SupportedLanguages.List, value) < 0) return;
			PlayerPrefs.SetString(PrefsKey, value);
			PlayerPrefs.Save();
		}
	}

	/// <summary>Forgets the texts read, as a new launch does: the next use reads them again.</summary>
	public static void Reset()
	{
		texts = null;
	}

	public static string GetText(string key)
	{
		if (key == null) return string.Empty;
		string value;
		return Texts.TryGetValue(key, out value) ? value : key;
	}

	public static bool ContainsKey(string key)
	{
		return key != null && Texts.ContainsKey(key);
	}

	/// <summary>The text split at each '|'.</summary>
	public static string[] GetArray(string key)
	{
		return GetText(key).Split('|');
	}

	static Dictionary<string, string> Texts
	{
		get
		{
			if (texts == null)
			{
				texts = new Dictionary<string, string>();
				Read(DefaultLanguage);
				string current = CurrentLanguage;
				if (current != DefaultLanguage) Read(current);
			}
			return texts;
		}
	}

	static void Read(string language)
	{
		TextAsset asset = Resources.Load<TextAsset>("Language/" + language);
		if (asset == null)
		{
			if (language == DefaultLanguage) Debug.LogError("Language: no texts file Language/" + language);
			return;
		}
		string[] lines = asset.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length == 0 || line[0] == '#') continue;
			int eq = line.IndexOf('=');
			if (eq <= 0) continue;
			texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
		}
	}
}
