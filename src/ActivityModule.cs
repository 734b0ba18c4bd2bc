/// <summary>
/// The activities the server has on (stand-in until the dungeon's own module is in).
/// </summary>
public class ActivityModule
{
    public static bool HaveActivity(string id)
    {
        return false;
    }
}
