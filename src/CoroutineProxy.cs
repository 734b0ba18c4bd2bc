using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines on a persistent object named "CoroutineProxy" (kept across scene loads and
/// made on first use, or again when it was destroyed), so they outlive the object that started
/// them. Coroutines from Start are stopped together by StopAll (on Logout); those from
/// StartWithoutStop keep running.
/// </summary>
public static class CoroutineProxy
{
	/// <summary>The component that carries the coroutines; it does nothing by itself.</summary>
	public class Host : MonoBehaviour
	{
	}

	static GameObject hostObject;
	static Host stoppable;
	static Host lasting;

	static void EnsureHost()
	{
		if (hostObject != null && stoppable != null && lasting != null) return;
		if (hostObject != null) Object.Destroy(hostObject);
		hostObject = new GameObject("CoroutineProxy");
		Object.DontDestroyOnLoad(hostObject);
		stoppable = hostObject.AddComponent<Host>();
		lasting = hostObject.AddComponent<Host>();
	}

	public static Coroutine Start(IEnumerator routine)
	{
		if (routine == null) return null;
		EnsureHost();
		return stoppable.StartCoroutine(routine);
	}

	/// <summary>Starts a coroutine that StopAll leaves running.</summary>
	public static Coroutine StartWithoutStop(IEnumerator routine)
	{
		if (routine == null) return null;
		EnsureHost();
		return lasting.StartCoroutine(routine);
	}

	/// <summary>Stops a coroutine from Start; null or an ended coroutine is ignored.</summary>
	public static void Stop(Coroutine routine)
	{
		if (routine == null || stoppable == null) return;
		stoppable.StopCoroutine(routine);
	}

	/// <summary>Stops every coroutine from Start.</summary>
	public static void StopAll()
	{
		if (stoppable == null) return;
		stoppable.StopAllCoroutines();
	}
}
