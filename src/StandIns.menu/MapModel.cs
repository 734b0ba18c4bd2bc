/// <summary>
/// Map data (menu area's stand-in for src/MapModel.cs: only what the menu badges read).
/// </summary>
public class MapModel
{
    public static MapModel Instance;

    public int IslandId;

    public int CanLevelUpShips()
    {
        return 0;
    }
}
