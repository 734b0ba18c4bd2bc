using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dungeon scene: holds the dungeon's data and its scene objects (the cannon), enters the
/// dungeon, opens the battle when a boss is joined and counts down the boss's time left.
/// </summary>
public class DungeonSceneManager : MonoBehaviour
{
    public enum AssetName { DungeonGuide }

    public static DungeonData data = new DungeonData();
    public static DungeonSceneManager mInstance;

    public GameObject cannon;

    float remainSeconds;

    static GameAssetRequest request;
    static Dictionary<AssetName, GameAssetRequest> assets = new Dictionary<AssetName, GameAssetRequest>();
    static Dictionary<AssetName, GameObject> assetObjects = new Dictionary<AssetName, GameObject>();

    /// <summary>The boss's time left as h:mm:ss.</summary>
    public string timeRemain
    {
        get { return System.TimeSpan.FromSeconds((int)remainSeconds).ToString(); }
    }

    /// <summary>Keeps an asset loaded for the dungeon, so Exit unloads it and destroys its object.</summary>
    public static void MarkAsset(AssetName name, GameAssetRequest assetRequest, GameObject go)
    {
        assets[name] = assetRequest;
        assetObjects[name] = go;
    }

    /// <summary>
    /// Asks for the player's dungeon, then shows the battle screen with the player's own boss, or
    /// the summon popup when there is none.
    /// </summary>
    public static IEnumerator EnterDungeon(int type)
    {
        Global.loadingActive = true;
        yield return data.Request(DungeonData.Classify.entrance);
        Global.loadingActive = false;
        if (data.requestReturn[DungeonData.Classify.entrance] != 0)
        {
            NetUtils.BadNetwork();
            yield break;
        }
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Dungeon/DungeonScene");
            yield return request;
            mInstance = (Instantiate(request.asset as GameObject) as GameObject).GetComponent<DungeonSceneManager>();
        }
        mInstance.remainSeconds = DungeonData.dataBase.remainTime;
        yield return UIDungeonBattle.Init();
        if (DungeonData.dataBase.id == string.Empty)
        {
            yield return UIDungeonUseSummon.Init();
        }
    }

    void Awake()
    {
        EventCenter.AddListener("JoinDungeon", OnJoinDungeon);
    }

    void Update()
    {
        remainSeconds = Mathf.Max(0, remainSeconds - Time.deltaTime);
    }

    void OnJoinDungeon(object type)
    {
        remainSeconds = DungeonData.dataBase.remainTime;
        UIDungeonBattle.mInstance.inBattle = true;
        if (DungeonData.dataBase.NeedGuide == 1)
        {
            StartCoroutine(ShowGuide());
        }
    }

    IEnumerator ShowGuide()
    {
        yield return DungeonGuide.Init();
        yield return DungeonGuide.guide.Show();
    }

    /// <summary>Leaves the dungeon: destroys the scene and the assets marked for it.</summary>
    public static void Exit()
    {
        foreach (AssetName name in assets.Keys)
        {
            Destroy(assetObjects[name]);
            assets[name].Unload();
        }
        assets.Clear();
        assetObjects.Clear();
        if (mInstance != null)
        {
            Destroy(mInstance.gameObject);
        }
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("JoinDungeon", OnJoinDungeon);
        mInstance = null;
        request.Unload();
    }
}
