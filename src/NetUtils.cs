using UnityEngine;

/// <summary>
/// Network helpers for screens.
/// </summary>
public static class NetUtils
{
    /// <summary>
    /// Tells the player a request failed for lack of network.
    /// </summary>
    public static void BadNetwork()
    {
        Debug.LogWarning("NetUtils: bad network.");
        TopTip.Show(Language.GetText("UI.NetworkError"));
    }
}
