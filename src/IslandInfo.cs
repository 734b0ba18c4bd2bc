/// <summary>
/// One island on the map: its three ship levels from the map config, the level bought (-1 until
/// the map data is loaded) and the friends who have reached it.
/// </summary>
public class IslandInfo
{
    public ShipInfo[] Ships = new ShipInfo[] { new ShipInfo(), new ShipInfo(), new ShipInfo() };
    public int CurrentlLevel = -1;
    public FriendInfo[] Friends;
}
