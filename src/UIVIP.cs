using System.Collections;
using UnityEngine;

/// <summary>
/// Stand-in of the menu area's VIP screen: only the members the shop calls.
/// </summary>
public class UIVIP : MonoBehaviour
{
    public static IEnumerator Show(object args, float delay)
    {
        yield break;
    }

    public static void Hide()
    {
    }
}
