using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Texts shown over the new-island gift box: the cannon, the island and the reward.
/// </summary>
public class UIFindNewIsland : MonoBehaviour
{
    public GameObject CannonInfo;
    public GameObject IslandInfo;
    public GameObject RewardInfo;
    public Text money;
    public Text tili;

    public void Show(GameObject info)
    {
        gameObject.SetActive(true);
        info.SetActive(true);
    }

    public void Hide(bool animation)
    {
        CannonInfo.SetActive(false);
        IslandInfo.SetActive(false);
        RewardInfo.SetActive(false);
    }

    public void InitRewardInfo(string rewardMoney, string rewardTili)
    {
        money.text = rewardMoney;
        tili.text = rewardTili;
    }
}
