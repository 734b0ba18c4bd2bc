using System.Collections;
using UnityEngine;

/// <summary>
/// Stand-in of the friends area's UIRecallFriends (src/UIRecallFriends.cs): only the members the shop calls.
/// </summary>
public class UIRecallFriends : MonoBehaviour
{
    public static bool canRecall = false;
    public static bool isRequested = false;

    public static IEnumerator Show()
    {
        yield break;
    }
}
