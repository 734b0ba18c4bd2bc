using UnityEngine;

/// <summary>
/// Screen size for layouts that adapt to it (the design size is 640x960).
/// </summary>
public static class ScreenAdaptive
{
    public static Vector2 GetResolution()
    {
        return new Vector2(Screen.width, Screen.height);
    }
}
