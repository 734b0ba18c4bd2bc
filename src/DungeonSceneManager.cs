using System.Collections;

/// <summary>
/// Stand-in of the dungeon area's scene manager: only the members the shop calls.
/// </summary>
public class DungeonSceneManager
{
    public static IEnumerator EnterDungeon(int level)
    {
        yield break;
    }
}
