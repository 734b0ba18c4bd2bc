/// <summary>
/// The player's island: its id (from 1) and, for the building tests, the level and hit points of
/// its five buildings.
/// </summary>
public class IslandData
{
    public int islandId = 1;
    public int[] buildings = new int[5];
    public float[] buildingHps = new float[5];

    /// <summary>
    /// 0 when the building at index is broken (no hit points), 1 when damaged, 2 when whole.
    /// </summary>
    public int GetBuildingStatus(int index)
    {
        float hp = buildingHps[index];
        if (hp <= 0f) return 0;
        if (hp < 1f) return 1;
        return 2;
    }
}
