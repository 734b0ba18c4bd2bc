using System.Collections;
using UnityEngine;

/// <summary>
/// Stand-in of the friends area's UIMyFriends (src/UIMyFriends.cs.cs): only the members the shop calls.
/// </summary>
public class UIMyFriends : MonoBehaviour
{
    public enum showType { globalChat }

    public static IEnumerator Show(showType type, bool animation, float delay)
    {
        yield break;
    }
}
