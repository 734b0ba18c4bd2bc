/*
 * Builds and tears down the big map. The static Initialization coroutine loads the map prefab and
 * downloads the island and scene asset bundles. It then instantiates islands and scene parts
 * (scene, sky texture, background, roads) in windows around the current island. The isInitIsland
 * and initMapSceneParts flags make loading passes run one at a time, so a pass started while
 * another runs waits its turn. Each frame Update turns MapModel's rotation into a fractional
 * island value; when that value changes, the sky textures blend and nearby scene parts are
 * switched on and off. Release unloads the bundles and destroys the map and its helper objects,
 * waiting first for a running scene-part pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapScene : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance: InitMap allocates it and fills slot 0 with the map prefab request,
    /// initPrefab fills slots 1 to 4, and OnDestroy unloads whichever slots are set.
    /// </summary>
    static GameAssetRequest[] request;

    /// <summary>
    /// Set in Awake and cleared by Release; the static coroutines reach the live map only through
    /// it.
    /// </summary>
    public static MapScene Instance = null;
    public Transform bigMap;//地图的位置
    /// <summary>
    /// One slot per scene, indexed by scene number minus one; a slot stays null until a scene-part
    /// pass claims it.
    /// </summary>
    private MapScenePart[] mMapSceneParts;
    public MapScenePart[] MapSceneParts { get { return mMapSceneParts; } }

    /// <summary>
    /// Rotation step between neighbouring islands, used by GetIslandNO4Rotation.
    /// </summary>
    const float distance4Islands = 0.026700433f;

    public GameObject isLandRoot;
    public GameObject[] isLands;

    public RoadsRoot RoadSAndSceneSRoot;

    public GameObject background;
    public GameObject Scene;
    Texture[] skyTextures;

    [SerializeField]
    private GameObject sky;

    /// <summary>
    /// 传送类型，是从登录进入游戏，还是从岛屿添加页进入到大地图，或者是从www进入到大地图
    /// </summary>
    public ToMapType toMapType;
    /// <summary>
    /// Filled in initIslandRotation with evenly spaced values: index i holds i * 0.34710562 / 13,
    /// so index 13 holds 0.34710562.
    /// </summary>
    public float[] islandPosition;

    private Material skyMaterial;
    private GameObject fishUI;
    private GameObject fishUIPrefab;
    private GameObject friendUIPrefab;
    private GameObject lockIslandPrefab;
    private GameObject lockIsland4CrossIslandPrefab;
    [SerializeField]
    private GameObject gangkouPrefab;
    /// <summary>
    /// Three port markers made in Awake; InitMapSceneParts4Index moves them onto the ship positions
    /// of three consecutive islands.
    /// </summary>
    public GameObject[] gangkou;
    private GameObject _friendUI;
    private GameObject shipLevelUpEffectPrefab;
    private GameObject shipLevelUpEffect;
    /// <summary>
    /// Extra lock island shown in place of the newest unlocked island in FindNewIsland mode; once
    /// it exists, InitIsland4Index keeps hiding that island behind it.
    /// </summary>
    public GameObject findNewIslandLockIsland;
    [SerializeField]
    private MapSceneEffect mMapSceneEffect;
    /// <summary>
    /// Set by Initialization only after both the island pass and the scene-part pass around the
    /// current island have ended.
    /// </summary>
    public bool IsInitAllParts;
    private bool needToDownLoadAssetbundle = true;

    public MapSceneEffect MapSceneEffect { get { return mMapSceneEffect; } }

    #region 获取岛屿的位置

    /// <summary>
    /// 根据编号获取岛屿的位置
    /// </summary>
    /// <param name="islandNo"></param>
    /// <returns>null 标识得到的是错误的岛屿编号</returns>
    public Transform GetShipPositonByNO(int islandNo)
    {
        Transform shipPosition = null;
        // Island numbers are 1-based, and only unlocked numbers 1..IslandId count: islandNo 3
        // looks up isLands[2], while 0 or a locked number yields null. FindChild can also give
        // null when the island has no ShipPosition child.
        if (islandNo <= MapModel.Instance.IslandId && islandNo > 0 && isLands[islandNo - 1] != null)
        {
            shipPosition = isLands[islandNo - 1].transform.FindChild("ShipPosition");
        }
        else
        {
            shipPosition = null;
        }

        return shipPosition;
    }


    #endregion

    #region 加速过程中调整的部分数据，如UI、3D船下默认的岛屿等

    #region 好友宝石UI，添加于2014年5月22日
    /// <summary>
    /// Returns the friend UI built by initPrefab, or null before that.
    /// </summary>
    public GameObject friendUI
    {
        get
        {
            if (_friendUI == null)
            {
                return null;
            }
            return _friendUI;
        }

    }
    #endregion

    #endregion
    private void Awake()
    {
        Instance = this;

        // Exactly three ports, matching the three consecutive islands the scene-part pass places
        // them on.
        gangkou = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            gangkou[i] = Instantiate(gangkouPrefab) as GameObject;
            gangkou[i].name = "gangkou " + i;
        }
        // Needs MapModel.totalMap to be known already, since islandPosition is sized from it.
        initIslandRotation();
    }
    
    private IEnumerator Start()
    {
        // The sky coroutine runs alongside prefab loading and polls until a sky texture for the
        // current scene arrives.
        StartCoroutine(InitSkyTexture());
        // initPrefab writes into the static request array, which InitMap allocates before it
        // instantiates this object.
        yield return initPrefab();
    }

    /// <summary>
    /// Entry point for entering the map, run as a coroutine. Its steps run in sequence: each nested
    /// coroutine it yields finishes before the next step starts.
    /// </summary>
    public static IEnumerator Initialization(ToMapType toMapType = ToMapType.fromLogin)
    {
        // InitMap creates the map object and sets Instance; if that fails Instance stays null and
        // the rest is skipped, as it is after a failed map data request.
        yield return InitMap(toMapType);
        if (Instance != null && MapModel.Instance.requestSuccess)
        {
            Instance.toMapType = toMapType;
            // Scaling needs only background and sky, which exist as soon as the map prefab is
            // instantiated.
            Instance.AdaptScreen();

            // Downloads the island and scene bundles; isLands is allocated in there, which lets
            // InitIsland4Index stop waiting.
            yield return Instance.InitIsland(toMapType);
            yield return MapFishCount.instance.UpdateFishNumPerDay();
            // Moves the view to the island chosen for this entry type.
            MapOperate.Instance.MoveToIsLand(MapOperate.Instance.GetIsland_For_IntoMap(toMapType));
            // Waits for any island pass already running to clear its flag before the windowed
            // loading below starts.
            do
            {
                yield return 0;
            } while (Instance.isInitIsland);
            // The parts pass starts once the islands are in, so it finds their ship positions;
            // IsInitAllParts is set only after both coroutines end.
            Coroutine cIsland = Instance.StartCoroutine(Instance.InitIsland4Index(MapModel.Instance.CurrentIslandNum));
            yield return cIsland;
            Coroutine cMapSceneParts = Instance.StartCoroutine(Instance.InitMapSceneParts4Index(MapModel.Instance.CurrentIslandNum));
            yield return cMapSceneParts;

            Instance.IsInitAllParts = true;
        }



    }
    /// <summary>
    /// Islands sit on a ring about the X axis: index i is turned to startEulerAngles +
    /// perEulerAngles * i degrees, e.g. index 0 at -21 and index 1 at -11.3846.
    /// </summary>
    float startEulerAngles = -21f;// 起始地图的角度
    float perEulerAngles = 9.6154f;//每一个岛屿的角度
    private void Update()
    {
        // The property setter does work only when the clamped value changes, so calling it every
        // frame is harmless while the map stands still.
        currentIslandValue = GetIslandNO4Rotation();
    }


    //释放大地图所有资源
    public static IEnumerator Release()
    {        
        // Stops map movement before teardown starts.
        MapModel.Instance.canMove = false;
        // Island bundles are numbered 1..IslandId, hence i + 1.
        for (int i = 0; i < MapModel.Instance.IslandId; ++i)
        {
            string assetBundleName = AssetBundleManager.islandAssets[i + 1].mapAssetBundle;
            AssetBundleManager.Unload(assetBundleName, true);
        }
        
        // Scene bundles for scenes 1 up to the scene holding maxIslandId, unloaded from the
        // highest down.
        for (int i = MapModel.GetSceneNumFromIslandNum(Global.userData.maxIslandId); i >= 1; --i)
        {
            string assetBundleName = AssetBundleManager.scenesAssets[i].mapSceneAssetBundle;
            AssetBundleManager.Unload(assetBundleName, true);
        }
        if (mapPrefab != null)
        {
            mapPrefab = null;
        }

        if (map != null)
        {
            // A scene-part pass may still be instantiating into the map; destroying the map first
            // would leave that pass writing to destroyed objects.
            while (Instance.initMapSceneParts)
                yield return 0;
            Destroy(map);
            map = null;
        }

        if (Instance != null)
        {
            if (Instance.friendUI != null)
            {
                Destroy(Instance.friendUI);
            }

            if (Instance.gangkou != null && Instance.gangkou.Length > 0)
            {
                for (int i = Instance.gangkou.Length; i > 0; i--)
                {
                    Destroy(Instance.gangkou[i - 1].gameObject); 
                }
            }
            if (Instance.shipLevelUpEffect != null)
            {
                Destroy(Instance.shipLevelUpEffect);
            }
            // Clearing Instance lets a later Initialization build a fresh map.
            Instance = null;
        } 

        yield return 0;
    }
    private static GameObject mapPrefab;
    private static GameObject map;
    private static IEnumerator InitMap(ToMapType toMapType = ToMapType.fromLogin)
    {
        // Five slots: 0 for the map prefab here, and 1 to 4 for the prefabs initPrefab loads from
        // the new instance's Start.
        request = new GameAssetRequest[5];
        request[0] = GameAssets.LoadAsync<GameObject>("Map/DaDiTu");
        yield return request[0];
        mapPrefab = request[0].asset as GameObject;
        map = GameObject.Instantiate(mapPrefab) as GameObject;
        // The first scene-part pass is hosted by CoroutineProxy rather than by the caller, so it
        // runs on its own while InitMap continues.
        CoroutineProxy.Start(map.GetComponent<MapScene>().InitMapSceneParts());
        Instance = map.GetComponent<MapScene>();
        if (Instance == null)
        {
            Debug.LogError("获取大地图的脚本失败");
            NetUtils.BadNetwork();
            yield break;
        }
        // The map data request is checked separately; Initialization also tests this flag and does
        // nothing more when it is false.
        if (!MapModel.Instance.requestSuccess)
        {
            Debug.LogError("初始化大地图数据失败");
            NetUtils.BadNetwork();
            yield break;
        }
    }
    void AdaptScreen()
    {
        Vector2 resolution = ScreenAdaptive.GetResolution();
        float designWidth = 640f;
        float designHeight = 960f;
        Vector3 localscale = Instance.background.transform.localScale;
        // x compares the screen aspect with the 640x960 design aspect. For example, 1536x2048
        // gives 1536*960/(2048*640) = 1.125: the background is widened by that factor and the sky
        // parent scaled uniformly by it. 1080x1920 gives 0.84375 and changes nothing, so narrower
        // screens are never shrunk.
        float x = resolution.x * designHeight / (resolution.y * designWidth);
        if (x > 1f)
        {
            Instance.background.transform.localScale = new Vector3(localscale.x * x, localscale.y, localscale.z);
        }

        // Adapt sky
        localscale = sky.transform.parent.localScale;
        if (x > 1f)
        {
            sky.transform.parent.localScale *= x;
        }

        if (Utils.IsWebGL())
        {
            sky.transform.parent.GetComponentInChildren<MeshRenderer>().material.mainTextureOffset
            = new Vector2(0, 0.2f);
        }
    }


    #region Init background, scene, island

    IEnumerator InitMapSceneParts()
    {
        int PartsCount = MapModel.GetSceneNumFromIslandNum(Global.userData.maxIslandId);
        // Sized one larger than the scene count of the highest island reached; passes fill only
        // slots 0 to count - 1.
        Instance.mMapSceneParts = new MapScenePart[PartsCount + 1];

        // The first pass is centred on the highest unlocked island, MapModel.IslandId.
        yield return InitMapSceneParts4Index(MapModel.Instance.IslandId);
    }
    bool initMapSceneParts;
    public IEnumerator InitMapSceneParts4Index(int islandNO)
    {
        // A second caller waits here until the running pass clears the flag at its end.
        while (initMapSceneParts)
        {
            yield return null;
        }
        initMapSceneParts = true;

        // Scene numbers are 1-based, so one is subtracted to get the slot. The loop visits up to
        // five slots: an island in scene 4 gives slot 3, so slots 1 to 5 are visited. Slots below
        // zero, past the last reached scene, or already filled are skipped.
        int SceneNumber = MapModel.GetSceneNumFromIslandNum(islandNO) - 1;
        for (int SceneNO = SceneNumber - 2; SceneNO <= SceneNumber + 2; ++SceneNO)
        {

            if (SceneNO < 0 || SceneNO > MapModel.GetSceneNumFromIslandNum(Global.userData.maxIslandId) - 1 || Instance == null || Instance.mMapSceneParts == null || Instance.mMapSceneParts[SceneNO] != null)
                continue;

            // The slot is claimed before the first yield so later passes skip it. SetSceneStatus
            // may change its active flag while the assets load, and each object below is created
            // in that state.
            Instance.mMapSceneParts[SceneNO] = new MapScenePart();

            // Scene bundles are numbered from 1, one above the slot.
            string assetBundleName = AssetBundleManager.scenesAssets[SceneNO + 1].mapSceneAssetBundle;
            AssetBundle assetBundle = AssetBundleManager.GetLoaded(assetBundleName);
            if (assetBundle == null)
            {
                AssetBundleOperation operation = AssetBundleManager.Load(assetBundleName);
                yield return operation;
                assetBundle = operation.assetBundle;
                if (assetBundle == null)
                {
                    Debug.LogError("Load Error.");
                    // The slot is freed so a later pass retries this scene; the other scenes and
                    // the markers go on.
                    Instance.mMapSceneParts[SceneNO] = null;
                    continue;
                }
            }

            // load and update scene
            AssetBundleRequest request = assetBundle.LoadAssetAsync<GameObject>("Scene");
            yield return request;
            GameObject scenePrefab = request.asset as GameObject;
            GameObject scene = GameObject.Instantiate(scenePrefab) as GameObject;
            scene.transform.SetParent(Instance.Scene.transform, false);
            Instance.mMapSceneParts[SceneNO].Scene = scene;
            scene.SetActive(Instance.mMapSceneParts[SceneNO].active);

            // load sky texture
            request = assetBundle.LoadAssetAsync<Texture>("Sky");
            yield return request;
            // skyTextures is created by InitSkyTexture from Start, one entry per scene; slots
            // outside it get no texture.
            if (SceneNO < Instance.skyTextures.Length)
                Instance.skyTextures[SceneNO] = request.asset as Texture;

            // load and update background
            request = assetBundle.LoadAssetAsync<GameObject>("Background");
            yield return request;
            GameObject backgroundPrefab = request.asset as GameObject;
            GameObject sceneBackground = GameObject.Instantiate(backgroundPrefab) as GameObject;
            sceneBackground.transform.SetParent(Instance.background.transform, false);
            Instance.mMapSceneParts[SceneNO].background = sceneBackground;
            sceneBackground.SetActive(Instance.mMapSceneParts[SceneNO].active);

            // load and update road
            request = assetBundle.LoadAssetAsync<GameObject>("Road");
            yield return request;
            GameObject roadPrefab = request.asset as GameObject;
            GameObject road = GameObject.Instantiate(roadPrefab) as GameObject;
            road.transform.SetParent(Instance.RoadSAndSceneSRoot.transform, false);
            Instance.mMapSceneParts[SceneNO].Roads = road;
            road.SetActive(Instance.mMapSceneParts[SceneNO].active);

            RoadsRootChildren roadGroup = road.transform.GetComponent<RoadsRootChildren>();

            // RoadS is created once with totalMap + 4 entries, is indexed by island index, and is
            // shared by all scene parts.
            if (Instance.RoadSAndSceneSRoot.RoadS == null)
                Instance.RoadSAndSceneSRoot.RoadS = new GameObject[MapModel.Instance.totalMap + 4];

            // Each road group covers consecutive island indices from StartIslandNO, and a road at
            // or past IslandId is hidden. E.g. with IslandId 5, StartIslandNO 4 and three roads,
            // RoadS[4] is shown and RoadS[5] and RoadS[6] are hidden.
            for (int i = 0; i < roadGroup.Roads.Length; ++i)
            {
                Instance.RoadSAndSceneSRoot.RoadS[roadGroup.StartIslandNO + i] = roadGroup.Roads[i];
                if (roadGroup.StartIslandNO + i > MapModel.Instance.IslandId - 1)
                {
                    roadGroup.Roads[i].SetActive(false);
                }
                else
                {
                    roadGroup.Roads[i].SetActive(true);
                }
            }
        }

        // Ports are placed unless this instance's toMapType is FindNewIsland.
        if (toMapType != ToMapType.FindNewIsland)
        {
            #region 将gangkou放到指定岛屿上，并处理gangkou的等级
            while (gangkou == null)
                yield return 0;


            for (int i = 0; i < gangkou.Length; i++)
            {
                while (gangkou[i] == null)
                {
                    Debug.LogError("gangkou为空");
                    yield return 0;
                }
                // Port i goes on island islandNO + i, so the three ports cover three consecutive
                // island numbers starting at islandNO.
                Transform shipPosition = GetShipPositonByNO(islandNO + i);

                if (shipPosition != null)
                {
                    // A port already at the origin of its target is left alone, so its level is
                    // not set again.
                    if (gangkou[i].transform.parent == shipPosition
                        && gangkou[i].transform.localPosition == Vector3.zero)
                    {
                        continue;
                    }
                    else
                    {
                        // Any children of the target ship position are detached first, leaving the
                        // port as its only child.
                        if (shipPosition.childCount > 0)
                        {
                            shipPosition.DetachChildren();
                        }
                        gangkou[i].transform.SetParent(shipPosition, false);
                        gangkou[i].transform.localPosition = Vector3.zero;
                        gangkou[i].transform.localScale = Vector3.one;
                        gangkou[i].transform.localEulerAngles = Vector3.zero;
                        // IslandInfos is 0-based, hence islandNO + i - 1.
                        gangkou[i].GetComponent<MapGangkou>().SetLevel(MapModel.Instance.IslandInfos[islandNO + i - 1].CurrentlLevel);

                    }
                }
                else
                {
                    // When the island has no ship position, for example because it is locked or
                    // not loaded yet, the port is parked at world position (1,1,1).
                    if (gangkou[i].transform.position != Vector3.one)
                    {
                        gangkou[i].transform.position = Vector3.one;
                    }
                }
            }
            #endregion
        }
        // Cleared last, after the ports, so waiting passes and Release resume only once everything
        // is placed.
        initMapSceneParts = false;
    }

    public IEnumerator InitIsland(ToMapType toMapType)
    {
        // Without the root there is nowhere to parent islands, so nothing loads.
        if (isLandRoot == null)
        {
            Debug.LogError("岛屿的父节点没有找到");
            yield break;
        }
        // Island bundles download first, then scene bundles. This only fetches bundles;
        // InitIsland4Index and InitMapSceneParts4Index instantiate from them.
        yield return LoadIslandAssetBunddle();
        yield return LoadMapSceneAssetBunddle();
    }
    bool isInitIsland;
    public IEnumerator InitIsland4Index(int islandId)
    {
        // Waits for a running pass and for isLands, which LoadIslandAssetBunddle allocates.
        while (isInitIsland || isLands == null)
        {
            yield return null;
        }
        isInitIsland = true;

        // Visits four indices, islandId - 2 up to islandId + 1: islandId 5 gives indices 3 to 6,
        // named "4" to "7". Indices outside the map or already filled are skipped.
        for (int i = islandId - 2; i < islandId + 2; ++i)
        {
            if (i >= MapModel.Instance.totalMap || i < 0 || isLands[i] != null)
                continue;

            GameObject landGO;
            // Load isLand
            if (i < MapModel.Instance.IslandId)
            {
                // Unlocked islands (index below IslandId) come from their own bundle, numbered i +
                // 1; locked ones use the shared lock prefab.
                string assetBundleName = AssetBundleManager.islandAssets[i + 1].mapAssetBundle;
                AssetBundle assetBundle = AssetBundleManager.GetLoaded(assetBundleName);
                if (assetBundle == null)
                {
                    AssetBundleOperation operation = AssetBundleManager.Load(assetBundleName);
                    yield return operation;
                    assetBundle = operation.assetBundle;

                    if (assetBundle == null)
                    {
                        Debug.LogError("Load Error.");
                        // The flag is cleared, so the wait loops go on and a later call retries.
                        isInitIsland = false;
                        yield break;
                    }
                }

                AssetBundleRequest request = assetBundle.LoadAssetAsync<GameObject>("Island");
                yield return request;
                GameObject islandPrefab = request.asset as GameObject;
                landGO = GameObject.Instantiate(islandPrefab) as GameObject;
                landGO.name = (i + 1).ToString();
            }
            else
            {
                // The lock prefab comes from initPrefab, which may still be running.
                while (lockIslandPrefab == null)
                {
                    yield return 0;
                }

                landGO = GameObject.Instantiate(lockIslandPrefab) as GameObject;
                landGO.name = (i + 1).ToString();
            }
            //判断是发现每座模式，则做特殊处理
            if (toMapType == ToMapType.FindNewIsland && i == MapModel.Instance.IslandId - 1)
            {
                // In FindNewIsland mode the newest unlocked island, index IslandId - 1, also gets
                // a lock island, placed at the same angle and shown while the real island is
                // hidden.
                while (lockIsland4CrossIslandPrefab == null)
                {
                    yield return 0;
                }
                findNewIslandLockIsland = GameObject.Instantiate(lockIsland4CrossIslandPrefab) as GameObject;
                findNewIslandLockIsland.transform.SetParent(isLandRoot.transform, false);
            }
           

            landGO.transform.SetParent(isLandRoot.transform, false);
            isLands[i] = landGO;
            isLands[i].transform.localEulerAngles = Vector3.right * (startEulerAngles + perEulerAngles * i);

            //判断是发现每座模式，则做特殊处理
            if (findNewIslandLockIsland != null && i == MapModel.Instance.IslandId - 1)
            {
                // This branch tests only whether the lock island exists, so it also hides the
                // newest island on later passes in any mode.
                findNewIslandLockIsland.transform.localEulerAngles = Vector3.right * (startEulerAngles + perEulerAngles * i);
                if (!findNewIslandLockIsland.activeSelf)
                {
                    findNewIslandLockIsland.SetActive(true);
                }
                isLands[i].gameObject.SetActive(false);
            }
        }

        isInitIsland = false;
    }

    #endregion
    

    #region   大地图滑行过程中的各种现象相关数据


    void initIslandRotation()
    {
        islandPosition = new float[MapModel.Instance.totalMap];

        for (int i = 0; i < islandPosition.Length; ++i)
        {
            islandPosition[i] = i / 13f * 0.34710562f;
        }

        MapModel.Instance.currentIslandNum = MapModel.Instance.GetCurrentIslandNumber();
    }

    private float GetIslandNO4Rotation()
    {
        // Maps rotation linearly to a fractional island number: rotation 0.015 gives 1.0, each
        // further 0.026700433 adds one, and 0.0551 gives about 2.5.
        return (MapModel.Instance.Rotation - 0.015f) / distance4Islands + 1;
    }

    

    #endregion


    #region 为新手引导提供方法

    /// <summary>
    /// 海面区域的Transform
    /// </summary>
    /// <value>The sea area for newbie guide.</value>
    public Transform SeaAreaForNewbieGuide
    {
        get
        {
            // Requires Awake to have created the ports.
            return gangkou[0].transform;
        }
    }
    #endregion

    #region Textures

    IEnumerator InitSkyTexture()
    {
        skyMaterial = Utils.GetSharedMaterial(sky.GetComponent<MeshRenderer>());
        // One texture slot per scene reached; scene-part passes fill them.
        skyTextures = new Texture[MapModel.GetSceneNumFromIslandNum(Global.userData.maxIslandId)];
        for (bool isInitSkyTexture = true; isInitSkyTexture; )
        {
            // Polls each frame until the texture for the current scene has loaded, then puts it in
            // both sky slots; ChangeSkyTexture handles later changes.
            int currentIslandNO = MapModel.GetSceneNumFromIslandNum(
                MapModel.Instance.GetCurrentIslandNumber()) - 1;
            if (skyTextures[currentIslandNO] != null)
            {
                skyMaterial.SetTexture("_MainTex", skyTextures[currentIslandNO]);
                skyMaterial.SetTexture("_EffectTex", skyTextures[currentIslandNO]);
                isInitSkyTexture = false;
                yield break;
            }
            yield return 0;
        }
    }

    private IEnumerator initPrefab()
    {
        // The four loads run one after another and fill request slots 1 to 4. Only the level-up
        // effect and the friend UI are instantiated; the two lock prefabs are kept for
        // InitIsland4Index.
        request[1] = GameAssets.LoadAsync<GameObject>("Map/Chuan_shengji");
        yield return request[1];
        shipLevelUpEffectPrefab = request[1].asset as GameObject;
        shipLevelUpEffect = Instantiate(shipLevelUpEffectPrefab) as GameObject;
        shipLevelUpEffect.SetActive(false);

        request[2] = GameAssets.LoadAsync<GameObject>("Map/FriendForMap");
        yield return request[2];
        friendUIPrefab = request[2].asset as GameObject;
        _friendUI = Instantiate(friendUIPrefab) as GameObject;
        request[3] = GameAssets.LoadAsync<GameObject>("Map/LockIsland3D");
        yield return request[3];
        lockIslandPrefab = request[3].asset as GameObject;
        request[4] = GameAssets.LoadAsync<GameObject>("Map/LockIsland3D4CrossIsland");
        yield return request[4];
        lockIsland4CrossIslandPrefab = request[4].asset as GameObject;
    }
    public IEnumerator ShipLevelUpEffect(Transform parent)
    {
        // Switching the effect off before moving it and on again afterwards restarts it under the
        // grandparent of the given transform.
        shipLevelUpEffect.SetActive(false);
        shipLevelUpEffect.transform.SetParent(parent.parent);
        shipLevelUpEffect.transform.localPosition = Vector3.zero;
        shipLevelUpEffect.transform.localEulerAngles = Vector3.zero;
        shipLevelUpEffect.transform.localScale = Vector3.one * 5.8823529411764705882352941176471f;
        shipLevelUpEffect.SetActive(true);
        yield return 0;
    }

    void OnDestroy()
    {
        // The request array is static, so this unloads every request made into it, including the
        // map prefab in slot 0.
        for (int i = request.Length - 1; i >= 0; --i)
        {
            if (request[i] != null)
                request[i].Unload();
        }
    }
    #endregion


    #region Load AssetBundle

    public IEnumerator LoadIslandAssetBunddle()
    {

        Dictionary<string, AssetBundleOperation> assetBundleOperations = new Dictionary<string, AssetBundleOperation>();
        // Allocating isLands here lets InitIsland4Index stop waiting, even before any download
        // ends.
        isLands = new GameObject[MapModel.Instance.totalMap];
        for (int i = 0; i < MapModel.Instance.IslandId; ++i)
        {
            string assetBundleName = AssetBundleManager.islandAssets[i + 1].mapAssetBundle;
            // Only bundles that are not loaded and are reported as needing download are fetched.
            if (AssetBundleManager.GetLoaded(assetBundleName) == null
                && AssetBundleManager.NeedDownload(assetBundleName))
            {
                assetBundleOperations.Add(assetBundleName, AssetBundleManager.Load(assetBundleName));
            }
        }

        if (assetBundleOperations.Count > 0)
        {
            // Each frame the progress of all downloads is averaged: two downloads at 0.5 and 1.0
            // give 0.75, so the loop waits. The loop ends only when the average reaches 1.
            float progress = 0f;
            while (true)
            {
                int count = 0;
                float totalProgress = 0f;
                string reloadKey = null;
                foreach (KeyValuePair<string, AssetBundleOperation> keyValue in assetBundleOperations)
                {
                    count++;
                    // A finished download with an error stops the scan. After three seconds that
                    // bundle is unloaded and loaded again, and the check starts over.
                    if (keyValue.Value.isDone && !string.IsNullOrEmpty(keyValue.Value.error))
                    {
                        reloadKey = keyValue.Key;
                        break;
                    }
                    totalProgress += keyValue.Value.progress;
                }

                if (!string.IsNullOrEmpty(reloadKey))
                {
                    yield return new WaitForSeconds(3f);
                    AssetBundleManager.Unload(assetBundleOperations[reloadKey].assetBundleName, false);
                    assetBundleOperations[reloadKey] = AssetBundleManager.Load(assetBundleOperations[reloadKey].assetBundleName);
                    continue;
                }

                progress = count > 0 ? totalProgress / count : 0f;
                if (progress >= 1f)
                    break;
                yield return 0;
            }
        }

        assetBundleOperations.Clear();
    }

    public IEnumerator LoadMapSceneAssetBunddle()
    {
        // Same download-and-retry loop as LoadIslandAssetBunddle, over scene bundles 1 up to the
        // scene holding maxIslandId.
        int SceneNumber = MapModel.GetSceneNumFromIslandNum(Global.userData.maxIslandId);

        Dictionary<string, AssetBundleOperation> assetBundleOperations = new Dictionary<string, AssetBundleOperation>();
        for (int i = 1; i <= SceneNumber; ++i)
        {
            string assetBundleName = AssetBundleManager.scenesAssets[i].mapSceneAssetBundle;
            if (AssetBundleManager.GetLoaded(assetBundleName) == null
                && AssetBundleManager.NeedDownload(assetBundleName))
            {
                assetBundleOperations.Add(assetBundleName, AssetBundleManager.Load(assetBundleName));
            }
        }

        if (assetBundleOperations.Count > 0)
        {
            float progress = 0f;
            while (true)
            {
                int count = 0;
                float totalProgress = 0f;
                string reloadKey = null;
                foreach (KeyValuePair<string, AssetBundleOperation> keyValue in assetBundleOperations)
                {
                    count++;
                    if (keyValue.Value.isDone && !string.IsNullOrEmpty(keyValue.Value.error))
                    {
                        reloadKey = keyValue.Key;
                        break;
                    }
                    totalProgress += keyValue.Value.progress;
                }

                if (!string.IsNullOrEmpty(reloadKey))
                {
                    yield return new WaitForSeconds(3f);
                    AssetBundleManager.Unload(assetBundleOperations[reloadKey].assetBundleName, false);
                    assetBundleOperations[reloadKey] = AssetBundleManager.Load(assetBundleOperations[reloadKey].assetBundleName);
                    continue;
                }

                progress = count > 0 ? totalProgress / count : 0f;
                if (progress >= 1f)
                    break;
                yield return 0;
            }
        }

        assetBundleOperations.Clear();
    }

    #endregion



    #region Update mapSceneParts, sky color and island
    private float mCurrentIslandValue;

    private float currentIslandValue
    {
        get
        {
            return mCurrentIslandValue;
        }
        set
        {
            // Clamped to 1..maxIslandId; the equality check makes the sky and scene updates run
            // only when the value moves.
            value = Mathf.Clamp(value, 1, Global.userData.maxIslandId);
            if (mCurrentIslandValue == value)
            {
                return;
            }
            mCurrentIslandValue = value;

            // skyMaterial is set by InitSkyTexture; until then the value is stored but nothing is
            // applied.
            if (skyMaterial == null)
                return;
            ChangeSkyTexture();
            // Scene visibility follows MapModel's CurrentIslandNum, not the fractional value.
            ChangeSceneStatus(MapModel.GetSceneNumFromIslandNum(MapModel.Instance.CurrentIslandNum));
        }
    }

    /// <summary>
    /// 设置背景的圆滑变换
    /// </summary>
    #region 设置不同场景的天空盒
    private void ChangeSkyTexture()
    {
        // The integer part picks the island and the fraction drives _Percent. E.g. 4.3 gives
        // island 4, next island 5 (capped at maxIslandId) and _Percent 0.3. _MainTex then gets the
        // sky of island 4's scene and _EffectTex that of island 5's scene; it is the same texture
        // when both islands share a scene.
        int islandIndex = Mathf.FloorToInt(mCurrentIslandValue);
        int nextIslandIndex = Mathf.Min(islandIndex + 1, Global.userData.maxIslandId);
        int SceneIndex = MapModel.GetSceneNumFromIslandNum(islandIndex);
        int NextSceneIndex = MapModel.GetSceneNumFromIslandNum(nextIslandIndex);
        skyMaterial.SetFloat("_Percent", mCurrentIslandValue - islandIndex);//_Percent要获取SkyMaterial背景图混合需要

        // 第一次换场景，场景还没有创建出来，此时会错
        if (skyTextures[SceneIndex - 1] == null)
        {
            // Until the current scene's texture has loaded, only _Percent is updated.
            return;
        }
        // Textures are set only when they differ from the ones already on the material.
        if (skyMaterial.GetTexture("_MainTex") != skyTextures[SceneIndex - 1])
        {
            skyMaterial.SetTexture("_MainTex", skyTextures[SceneIndex - 1]);
            
        }
        if (skyMaterial.GetTexture("_EffectTex") != skyTextures[NextSceneIndex - 1])
        {
            skyMaterial.SetTexture("_EffectTex", skyTextures[NextSceneIndex - 1]);
            
        }
    }


    private void ChangeSceneStatus(int currentSceneIndex)
    {
        // Takes a 1-based scene number and works on 0-based slots. For scene 3, slot 0 is hidden,
        // slots 1 to 3 (scenes 2 to 4) are shown and slot 4 is hidden. Only the two border slots
        // are hidden; slots farther out keep their state.
        SetSceneStatus(currentSceneIndex - 3, false);
        SetSceneStatus(currentSceneIndex - 2, true);
        SetSceneStatus(currentSceneIndex - 1, true);
        SetSceneStatus(currentSceneIndex, true);
        SetSceneStatus(currentSceneIndex + 1, false);
    }
    private void SetSceneStatus(int sceneIndex, bool status)
    {
        // Slots outside the array or not yet claimed are ignored.
        if(sceneIndex < 0)
            return;

        if (mMapSceneParts == null || sceneIndex > mMapSceneParts.Length-1 || mMapSceneParts[sceneIndex] == null)
        {
            return;
        }
        mMapSceneParts[sceneIndex].SetActive(status);
    }

    public void ChangeIslandStatus(int currentIslandIndex)
    {
        // Shows island indices n - 1 to n + 3 and hides only n - 2 and n + 4: n 5 shows indices 4
        // to 8 and hides 3 and 9.
        SetIslandStatus(currentIslandIndex - 2, false);
        SetIslandStatus(currentIslandIndex - 1, true);
        SetIslandStatus(currentIslandIndex, true);
        SetIslandStatus(currentIslandIndex + 1, true);
        SetIslandStatus(currentIslandIndex + 2, true);
        SetIslandStatus(currentIslandIndex + 3, true);
        SetIslandStatus(currentIslandIndex + 4, false);
    }
    private void SetIslandStatus(int islandIndex, bool status)
    {
        if (isLands == null || (islandIndex > isLands.Length-1 || islandIndex < 0) ||   isLands[islandIndex] == null)
        {
            return;
        }
        // SetActive is called only on a real change.
        if (isLands[islandIndex].activeSelf != status)
        {
            isLands[islandIndex].SetActive(status);
        }
    }
    #endregion


    #endregion
}
