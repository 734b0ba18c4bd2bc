using System.Collections;
using UnityEngine;

/// <summary>
/// Stand-in of the menu area's pet screen: only the members the shop calls.
/// </summary>
public class UIPet : MonoBehaviour
{
    public static bool active;

    public static IEnumerator FromDetailBack2Pets()
    {
        yield break;
    }

    public static void Hide()
    {
        active = false;
    }
}
