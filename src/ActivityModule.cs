using System.Collections.Generic;

/// <summary>
/// Stand-in of the dungeon area's activity module: only the members the shop calls.
/// </summary>
public class ActivityModule
{
    public class ExtData
    {
        public int open;
    }

    public static ActivityModule mInstance = new ActivityModule();
    public static List<string> activities = new List<string>();
    public Dictionary<string, ExtData> extDatas = new Dictionary<string, ExtData>();

    public static bool HaveActivity(string id)
    {
        return activities.Contains(id);
    }
}
