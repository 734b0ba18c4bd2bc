/*
 * Two endless coroutines each log an error line once a frame; Update stops the one held in
 * coroutine when S goes down and the one held in coroutine1 when B does.
 */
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
