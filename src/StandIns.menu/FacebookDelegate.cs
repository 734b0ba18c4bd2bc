using UnityEngine;

/// <summary>
/// Facebook sign-in and sharing (menu area's stand-in: only what the settings panel calls).
/// </summary>
public static class FacebookDelegate
{
    public static void Logout()
    {
        Debug.Log("Facebook: logout");
    }
}
