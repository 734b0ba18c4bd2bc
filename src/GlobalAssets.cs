using UnityEngine;

/// <summary>
/// Prefabs and icon sets that screens share, loaded once at boot by Load.
/// </summary>
public class GlobalAssets
{
    /// <summary>
    /// Highest pet id that has an icon in wantedAndPetIcon.
    /// </summary>
    public const int maxPetId = 15;

    public GameObject uiMenuPrefab;
    public GameObject loadingPrefab;
    public GameObject secondBlackMask;
    public GameObject virtualListItemPrefab;

    /// <summary>
    /// Index 0 is the wanted order icon, index n the icon of pet n.
    /// </summary>
    public SpriteSet wantedAndPetIcon = new SpriteSet();
    /// <summary>
    /// Shop icons by name: the store icons "ios" and "android" and the item images.
    /// </summary>
    public SpriteSet shopAssets = new SpriteSet();
    /// <summary>
    /// Activity button icons by activity id.
    /// </summary>
    public SpriteSet activeIcon = new SpriteSet();

    public void Load()
    {
        uiMenuPrefab = Resources.Load<GameObject>("Menu/UI_Menu");
        loadingPrefab = Resources.Load<GameObject>("Common/Loading");
        secondBlackMask = Resources.Load<GameObject>("Common/SecondBlackMask");
        virtualListItemPrefab = Resources.Load<GameObject>("Common/VirtualListItem");

        string[] petNames = new string[maxPetId + 1];
        petNames[0] = "wanted";
        for (int i = 1; i <= maxPetId; i++) petNames[i] = "pet" + i;
        wantedAndPetIcon = SpriteSet.Load("Icons/WantedAndPet", petNames);
        shopAssets = SpriteSet.Load("Icons/Shop", "ios", "android");
        activeIcon = SpriteSet.Load("Icons/Activity", "loginReward", "invite", "firstPay", "olTime", "dailyTask", "pic", "vip", "callBack", "chat", "dungeon");
    }
}
