using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CliffTest2 : MonoBehaviour {
	private ArrayList array;

	private Coroutine coroutine;

	private Coroutine coroutine1;

	public CliffTest2() {
	}

	private void Awake() {
	}

	private IEnumerator Test() {
		// This never ends by itself, and yield return null makes it log once per frame.
		while (true) {
			Debug.LogError("isCoroutine0");
			yield return null;
		}
	}

	private IEnumerator Test1() {
		while (true) {
			Debug.LogError("isCoroutine1");
			yield return null;
		}
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.S)) {
			StopCoroutine(coroutine);
		}
		if (Input.GetKeyDown(KeyCode.B)) {
			StopCoroutine(coroutine1);
		}
	}
}

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {
	public MultiKeyDictionary() {
	}

	/// <summary>
	/// Reading a missing key adds and returns an empty inner dictionary instead of throwing. This
	/// hides the base indexer only when called through this type.
	/// </summary>
	public new Dictionary<T2, T3> this[T1 key] {
		get {
			if (!this.ContainsKey(key)) {
				this.Add(key, new Dictionary<T2, T3>());
			}
			Dictionary<T2, T3> value;
			this.TryGetValue(key, out value);
			return value;
		}
	}

	/// <summary>
	/// Unlike the indexer, a missing first key adds nothing: dict stays null and the result is
	/// false.
	/// </summary>
	public bool ContainsKey(T1 key1, T2 key2) {
		Dictionary<T2, T3> dict;
		this.TryGetValue(key1, out dict);
		if (dict == null) {
			return false;
		}
		return dict.ContainsKey(key2);
	}
}
/// <summary>
/// Serializable lets Unity store these fields when an instance is a serialized field.
/// </summary>
[Serializable]
public class Images {
	public Texture2D clearImage;
	public Texture2D collapseImage;
	public Texture2D clearOnNewSceneImage;
	public Texture2D showTimeImage;
	public Texture2D showSceneImage;
	public Texture2D userImage;
	public Texture2D showMemoryImage;
	public Texture2D softwareImage;
	public Texture2D dateImage;
	public Texture2D showFpsImage;
	public Texture2D showGraphImage;
	public Texture2D graphImage;
	public Texture2D infoImage;
	public Texture2D searchImage;
	public Texture2D closeImage;
	public Texture2D buildFromImage;
	public Texture2D systemInfoImage;
	public Texture2D graphicsInfoImage;
	public Texture2D backImage;
	public Texture2D cameraImage;
	public Texture2D logImage;
	public Texture2D warningImage;
	public Texture2D errorImage;
	public Texture2D barImage;
	public Texture2D button_activeImage;
	public Texture2D even_logImage;
	public Texture2D odd_logImage;
	public Texture2D selectedImage;
	public GUISkin reporterScrollerSkin;
}
