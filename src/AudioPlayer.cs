using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds. The sound files are not shipped, so nothing is heard: each Play puts
/// an AudioSource without a clip on a child (named after the file) of the persistent object
/// "AudioPlayer", at the volume of Settings. A one-shot sound's child is removed at the end of
/// the frame; a looping one stays until Stop is called with its id.
/// </summary>
public static class AudioPlayer
{
	static GameObject host;
	static int lastId;
	static Dictionary<int, AudioSource> looping = new Dictionary<int, AudioSource>();

	/// <summary>Plays the file once and returns the id of the sound.</summary>
	public static int Play(string file)
	{
		return Play(new AudioParms(file));
	}

	/// <summary>Plays the sound and returns its id, for Stop.</summary>
	public static int Play(AudioParms parms)
	{
		if (parms == null) return 0;
		if (host == null)
		{
			host = new GameObject("AudioPlayer");
			Object.DontDestroyOnLoad(host);
			looping.Clear();
		}
		int id = ++lastId;
		GameObject go = new GameObject(parms.file ?? string.Empty);
		go.transform.SetParent(host.transform, false);
		AudioSource source = go.AddComponent<AudioSource>();
		source.loop = parms.loop;
		source.volume = Volume;
		source.Play();
		if (parms.loop)
		{
			looping[id] = source;
		}
		else
		{
			Object.Destroy(go);
		}
		return id;
	}

	/// <summary>Stops a looping sound; an unknown or ended id is ignored.</summary>
	public static void Stop(int id)
	{
		AudioSource source;
		if (!looping.TryGetValue(id, out source)) return;
		looping.Remove(id);
		if (source == null) return;
		source.Stop();
		Object.Destroy(source.gameObject);
	}

	/// <summary>Sets the volume of the sounds still playing after Settings changed.</summary>
	public static void ApplyVolume()
	{
		foreach (AudioSource source in looping.Values)
		{
			if (source != null) source.volume = Volume;
		}
	}

	static float Volume
	{
		get { return Settings.soundOff ? 0f : Settings.sound; }
	}
}
