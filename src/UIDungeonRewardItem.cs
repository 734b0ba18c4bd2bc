using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the dungeon reward list: who defeated which boss, and the reward text.
/// </summary>
public class UIDungeonRewardItem : MonoBehaviour
{
    public string nick;
    public string dungeonId;
    public string fbpic;
    public int damage;
    public Text text;
}
