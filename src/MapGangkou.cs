using System.Collections;
using UnityEngine;

/// <summary>
/// The harbour model on an island of the map; its level is the ship level bought there.
/// </summary>
public class MapGangkou : MonoBehaviour
{
    public int level;

    public void SetLevel(int level)
    {
        this.level = level;
    }

    /// <summary>
    /// Keeps the bought level in the island's info, plays the level-up effect and shows the new
    /// level after the given time.
    /// </summary>
    public IEnumerator LevelUp(int islandIndex, int shipLevel, float seconds)
    {
        MapModel.Instance.IslandInfos[islandIndex].CurrentlLevel = shipLevel;
        yield return MapScene.Instance.ShipLevelUpEffect(transform);
        yield return new WaitForSeconds(seconds);
        SetLevel(shipLevel);
        yield return MapFishCount.instance.UpdateFishNumPerDay();
    }
}
