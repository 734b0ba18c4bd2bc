using UnityEngine;

/// <summary>
/// Stand-in of the friends area's message screen: only the members the shop calls.
/// </summary>
public class UIMessage : MonoBehaviour
{
    public static void HidePanel()
    {
    }

    public static void OnWantedBuy()
    {
    }
}
