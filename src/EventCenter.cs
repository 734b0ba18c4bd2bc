using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named events with one object payload. Handlers may add or remove listeners while an event
/// runs: Invoke walks a copy of the list taken when it starts. Removing a handler that was never
/// added does nothing, and so does invoking an event nobody listens to. A handler that throws is
/// logged and the next one still runs. The same handler added twice is called twice.
/// </summary>
public static class EventCenter
{
	static Dictionary<string, List<Action<object>>> listeners = new Dictionary<string, List<Action<object>>>();

	public static void AddListener(string name, Action<object> handler)
	{
		if (name == null || handler == null) return;
		List<Action<object>> list;
		if (!listeners.TryGetValue(name, out list))
		{
			list = new List<Action<object>>();
			listeners[name] = list;
		}
		list.Add(handler);
	}

	public static void RemoveListener(string name, Action<object> handler)
	{
		if (name == null || handler == null) return;
		List<Action<object>> list;
		if (listeners.TryGetValue(name, out list))
		{
			list.Remove(handler);
			if (list.Count == 0) listeners.Remove(name);
		}
	}

	public static void Invoke(string name)
	{
		Invoke(name, null);
	}

	public static void Invoke(string name, object args)
	{
		if (name == null) return;
		List<Action<object>> list;
		if (!listeners.TryGetValue(name, out list) || list.Count == 0) return;
		Action<object>[] snapshot = list.ToArray();
		for (int i = 0; i < snapshot.Length; i++)
		{
			try
			{
				snapshot[i](args);
			}
			catch (Exception e)
			{
				Debug.LogError("EventCenter: a handler of \"" + name + "\" failed.");
				Debug.LogException(e);
			}
		}
	}
}
