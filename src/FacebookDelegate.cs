using UnityEngine;

/// <summary>
/// Stand-in of the friends area's Facebook bridge: only the members the shop calls.
/// </summary>
public static class FacebookDelegate
{
    public static void Share(string type, System.Action callback, object data)
    {
        if (callback != null)
            callback();
    }
}
