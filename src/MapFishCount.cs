using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily fish beside "/day" on the map: the rewards of the ships bought on every island.
/// </summary>
public class MapFishCount : MonoBehaviour
{
    public static MapFishCount instance;
    [SerializeField]
    private Text count;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public IEnumerator UpdateFishNumPerDay()
    {
        int sum = 0;
        foreach (IslandInfo info in MapModel.Instance.IslandInfos)
        {
            if (info.CurrentlLevel > 0)
                sum += info.Ships[info.CurrentlLevel - 1].Reward;
        }
        count.text = Utils.FormatNum(sum);
        yield return 0;
    }
}
