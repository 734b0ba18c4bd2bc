using System.Collections.Generic;

/// <summary>
/// Stand-in of the dungeon area's activity module: only the members the shop calls.
/// </summary>
public class ActivityModule
{
    public static List<string> activities = new List<string>();

    public static bool HaveActivity(string id)
    {
        return activities.Contains(id);
    }
}
