using UnityEngine;

/// <summary>
/// The player's audio settings, kept in PlayerPrefs ("Settings.music", "Settings.sound",
/// "Settings.musicOff", "Settings.soundOff"). Volumes go from 0 to 1 (default 0.8); a change is
/// saved at once and applied to the sounds AudioPlayer is playing.
/// </summary>
public static class Settings
{
	const float DefaultVolume = 0.8f;

	public static float music
	{
		get { return PlayerPrefs.GetFloat("Settings.music", DefaultVolume); }
		set { PlayerPrefs.SetFloat("Settings.music", Mathf.Clamp01(value)); Changed(); }
	}

	public static float sound
	{
		get { return PlayerPrefs.GetFloat("Settings.sound", DefaultVolume); }
		set { PlayerPrefs.SetFloat("Settings.sound", Mathf.Clamp01(value)); Changed(); }
	}

	public static bool musicOff
	{
		get { return PlayerPrefs.GetInt("Settings.musicOff", 0) != 0; }
		set { PlayerPrefs.SetInt("Settings.musicOff", value ? 1 : 0); Changed(); }
	}

	public static bool soundOff
	{
		get { return PlayerPrefs.GetInt("Settings.soundOff", 0) != 0; }
		set { PlayerPrefs.SetInt("Settings.soundOff", value ? 1 : 0); Changed(); }
	}

	/// <summary>Applies the saved settings to the sounds playing (called at boot).</summary>
	public static void Load()
	{
		AudioPlayer.ApplyVolume();
	}

	static void Changed()
	{
		PlayerPrefs.Save();
		AudioPlayer.ApplyVolume();
	}
}
