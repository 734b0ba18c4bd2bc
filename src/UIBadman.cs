using UnityEngine;

/// <summary>
/// Stand-in of the menu area's bad man list: only the members the shop calls.
/// </summary>
public class UIBadman : MonoBehaviour
{
    public static bool canRequest = true;

    public static void Hide()
    {
    }
}
