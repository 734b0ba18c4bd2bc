using System.Collections;
using UnityEngine;

/// <summary>
/// Stand-in of the dungeon area's UIDungeonUnlock (src/UIDungeonUnlock.cs): only the members the shop calls.
/// </summary>
public class UIDungeonUnlock : MonoBehaviour
{
    public static IEnumerator Init()
    {
        yield break;
    }
}
