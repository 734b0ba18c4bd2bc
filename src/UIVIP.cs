using UnityEngine;

/// <summary>
/// Stand-in of the menu area's VIP screen: only the members the shop calls.
/// </summary>
public class UIVIP : MonoBehaviour
{
    public static void Hide()
    {
    }
}
