/*
 * Runs a step-by-step map tutorial from one guide object that Init loads once into a static
 * singleton. Each step starts by assigning CurrentMapShipGuideStatus, whose setter stores the
 * value and calls one handler for that step. EventCenter listeners registered in Start turn camera
 * changes and menu toggles into ToMap, UIMenu or Hide, and ToMap moves the camera before setting
 * SeaArea. Later steps run coroutines through CoroutineProxy that poll each frame until their
 * scene objects exist, then aim a GuideClick finger and a GuideMask at the target. Global.locked
 * makes UIMainToggle ignore events during that setup, and DestroySelf resets the static flags and
 * stops Init from creating the guide again.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine.UI;


public class MapShipGuide : MonoBehaviour
{
    /// <summary>
    /// Map button on the UI menu. UIGuide points the finger at it and moves to Destroy when it is
    /// null.
    /// </summary>
    public static Transform UIMenu_Map = null;

    //-------------------------------------------------------

    public static MapShipGuide Instance => mInstance;

    /// <summary>
    /// Backing field for Instance. Init fills it and OnDestroy clears it, so Instance is null
    /// whenever no guide object exists.
    /// </summary>
    private static MapShipGuide mInstance = null;
    private static GameAssetRequest request;
    private static GameAssetRequest seaAreaRequest;

    //-------------------------------------------------------

    [SerializeField] private GameObject clickfinger;
    [SerializeField] private GameObject Welcome;
    [SerializeField] private Text WelComeText;
    [SerializeField] private GuideMask mask;
    private bool mHasClicked;
    private bool canDestroy;
    /// <summary>
    /// Delay in seconds passed to GuideClick.Show by the menu and ship steps; the sea-area and fish
    /// steps pass 0.
    /// </summary>
    private float delayForShowGuide = 1f;

    // UIMenu_Map 的UI切换标记
    private bool mUIStatus = false;
    /// <summary>
    /// Each step replaces this with its own target before calling Show.
    /// </summary>
    private GuideClickTarget clickTarget;


    //-------------------------------------------------------

    // 第一次进入大地图，系统判定是否需要进行新手引导 
    // 目前的设定是 只有第一个岛需要引导，其他的岛都是直接可用的状态

    public MapShipGuideStatus CurrentMapShipGuideStatus
    {
        get { return mMapShipGuideStatus; }
        // Order matters here. The value is stored before the early returns, so a state deferred by
        // the pet guide or a collect step dropped by the collect check is still recorded.
        set
        {
            mMapShipGuideStatus = value;


            // 当宠物引导在运行时，延迟其他引导
            if (PetGuide.isGuiding == true)
            {
                Hide();

                return;
            }

            // FISHCOLLECT：已经移动到海域的时候，玩家捕获到鱼了就能进行领取，否则下次延迟到领取的时候再进行引导
            // 没有捕获到的前提下，需要等待进入大地图后，再进行结点射门过程
            if (mMapShipGuideStatus == MapShipGuideStatus.FishCollect && !CollectFishController.instance.CanCollect() && Global.islandData.islandId > 1)
            {
                DestroySelf();
                return;
            }


            // A value with no case below is only stored.
            switch (mMapShipGuideStatus)
            {
                case MapShipGuideStatus.Hide:
                    Hide();
                    break;
                case MapShipGuideStatus.UIMenu:
                    UIGuide();
                    break;
                case MapShipGuideStatus.ToMap:
                    MapGuide();
                    break;
                case MapShipGuideStatus.SeaArea:
                    MapSeaAreaGuide();
                    break;
                case MapShipGuideStatus.UIShip:
                    ShipUIGuide();
                    break;
                case MapShipGuideStatus.FishCollect:
                    FishCollect();
                    break;
                case MapShipGuideStatus.Destroy:
                    DestroySelf();
                    break;
            }

        }
    }

    private MapShipGuideStatus mMapShipGuideStatus;
    private Coroutine moveToSea;

    // 判断当前点是否有必要进行新手提示
    public bool NeedGuide => MapModel.Value_NeedMapShipGuide && Global.islandData.islandId > 1;

    // 判断是否有特殊的新手引导流程，有的话，屏蔽掉寻宝图引导
    public static bool isGuiding = false;

    /// <summary>
    /// Must be driven as a coroutine because the prefab load is awaited. It does nothing while an
    /// instance exists or after DestroySelf has set needInit to false.
    /// </summary>
    public static IEnumerator Init()
    {
        // 找到主场景 与切换标记
        if (mInstance == null && needInit == true)
        {
            // The request is kept in a static field so OnDestroy can unload the prefab; the sea-area
            // load has a field of its own.
            request = GameAssets.LoadAsync<GameObject>("Guide/MapGuide");

            yield return request;

            var prefab = request.asset as GameObject;

            mInstance = Instantiate(prefab).GetComponent<MapShipGuide>();

            mInstance.SetUITarget(UIMenu_Map);
        }
    }

    private void Awake()
    {
        // Writes the backing field directly, so no handler runs before Start.
        mMapShipGuideStatus = MapShipGuideStatus.Hide;
    }

    private void Start()
    {
        // These two registrations are paired with the removals in OnDestroy and must stay matched.
        EventCenter.AddListener("CameraStatus", changeStatus);
        EventCenter.AddListener("UIMainToggle", UIMainToggle);
        mask.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("CameraStatus", changeStatus);
        EventCenter.RemoveListener("UIMainToggle", UIMainToggle);
        mInstance = null;

        // Unload runs on every destroy, so request must already be set; Init is the only place that
        // sets it. The sea-area request is set only if that step ran.
        request.Unload();
        if (seaAreaRequest != null)
            seaAreaRequest.Unload();
    }

    /// <summary>
    /// Puts the finger, welcome panel and mask away without destroying anything; the null checks
    /// let it run when those references are unset.
    /// </summary>
    private void Hide()
    {
        if (clickfinger != null)
        {
            clickfinger.GetComponent<GuideClick>().Hide();
        }

        if (Welcome != null && Welcome.activeInHierarchy == true)
        {
            Welcome.SetActive(false);
        }

        if (moveToSea != null)
        {
            CoroutineProxy.Stop(moveToSea);
            moveToSea = null;
            // The move is stopped before it releases the lock, so the lock is released here.
            Global.locked = false;
        }

        mask.Hide();
    }


    private void UIGuide(object o = null)
    {
        // Set before the NeedGuide check, so the menu flag is recorded even when no hint is shown.
        mUIStatus = true;

        if (!NeedGuide)
            return;

        if (UIMenu_Map == null)
        {
            Debug.LogError("地图新手引导主场景：找不到UIMenu的Map对象");
            CurrentMapShipGuideStatus = MapShipGuideStatus.Destroy;
            return;
        }
            
        // 在第一次 点击击按钮开始，地图开始引导 

        // clickfinger有可能随着开关操作丢失，不定义field
        clickTarget = new GuideClickTarget(UIMenu_Map, 1f, Vector3.right * -50f);
        // The offset of -50 on x places the finger 50 units left of the map button.
        clickfinger.GetComponent<GuideClick>().Show(clickTarget, delayForShowGuide);
    }

    private void changeStatus(object o)
    {
        // The payload is unboxed to int and then converted; any other boxed type throws
        // InvalidCastException.
        CameraStatus status = (CameraStatus)(int)o;

        // Only entering map view while no new island is being sought starts the ToMap step.
        if (status == CameraStatus.Map && !Global.isFindingNewIsland)
        {
            CurrentMapShipGuideStatus = MapShipGuideStatus.ToMap;
        }
    }

    // state 2
    private void MapGuide()
    {
        // The handle is kept so Hide can stop the move.
        moveToSea = CoroutineProxy.Start(NewBieGuideMove());
    }

    public IEnumerator NewBieGuideMove()
    {
        yield return 0;

        // Global.locked blocks UIMainToggle from changing state while the camera moves. Every exit
        // path below clears it again and drops the handle, so Hide releases the lock only while
        // the move runs.
        Global.locked = true;
        
        // At island id 1 or below the guide is told to destroy itself, but this coroutine still
        // goes on to the checks below.
        if (MapModel.Instance.IslandId <= 1 && Instance != null)
        {
            Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.Destroy;

           
        }

        if (Instance != null && !Instance.NeedGuide)
        {
            Global.locked = false;
            moveToSea = null;
            yield break;
        }

        MapModel.Instance.canMove = false;

        // Polls once per frame until the map model has island data. If the model is gone, the lock
        // is released and the move is abandoned.
        while (true)
        {
            if (MapModel.Instance != null)
            {
                if (MapModel.Instance.IslandInfos.Length > 0)
                    break;
            }
            else
            {
                Global.locked = false;
                moveToSea = null;
                yield break;
            }

            yield return 0;
        }

        // Waits for the nested camera move, called with 1, to finish before the lock is released.
        yield return MapOperate.Instance.MoveToIsLandSlowly(1);

        Global.locked = false;
        moveToSea = null;
        
        if (Instance != null)
        {
            // SeaArea starts the next step before the welcome panel below is toggled.
            Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.SeaArea;
        }
            

        if (Instance != null && Instance.Welcome != null)
        {
            // The panel is shown only if the camera is still in map view once the move ends.
            if (Global.camera.status == CameraStatus.Map)
            {
                Welcome.SetActive(true);
            }
            else
            {
                Welcome.SetActive(false);
            }
        }
    }
    

    private void MapSeaAreaGuide()
    {
       // No handle is kept, so Hide cannot stop this coroutine.
       CoroutineProxy.Start(MapSeaAreaSetTarget());
    }
    

    // state 3
    IEnumerator MapSeaAreaSetTarget()
    {
        Global.locked = true;

        // Static flag; only DestroySelf clears it.
        isGuiding = true;

        while (true)
        {
            // Waits until the current island number is 1.
            if(MapModel.Instance.CurrentIslandNum == 1)
            {
                break;
            }

            yield return 0;
        }

        clickfinger.SetActive(true);

        if (MapScene.Instance == null)
        {
            Debug.LogWarning("大地图初始化失败 call iceiceice");

            Global.locked = false;

            yield break;
        }

        // 代表start函数执行完毕
        while(MapScene.Instance.gangkou.Length == 0)
        {
            
            yield return 0;
        }


        // Finger goes on the scene's sea-area target with no offset and appears at once.
        clickTarget = new GuideClickTarget(MapScene.Instance.SeaAreaForNewbieGuide, 1, Vector3.zero);
        clickfinger.GetComponent<GuideClick>().Show(clickTarget, 0f);

        seaAreaRequest = GameAssets.LoadAsync<GameObject>("Map/SeaAreaUIForNewbieGuide");
        yield return seaAreaRequest;

        GameObject SeaAreaUIForNewbieGuideGo = Instantiate(seaAreaRequest.asset as GameObject);
        // Passing false keeps the prefab's local layout, so the new UI sits beside the sea-area
        // target under the same parent.
        SeaAreaUIForNewbieGuideGo.transform.SetParent(MapScene.Instance.SeaAreaForNewbieGuide.parent, false);

        mask.Show();
        // The mask targets the first child of the new UI, so the prefab needs at least one child
        // RectTransform or GetChild throws. The vectors passed are (1.5, 2) and (15, 0).
        mask.target = new GuideMaskTarget(SeaAreaUIForNewbieGuideGo.transform.GetChild(0).GetComponent<RectTransform>()
        , Vector2.right * 1.5f + Vector2.up * 2f
        , Vector2.right * 15f);

        Global.locked = false;

        yield return 0;
    }

    private void ShipUIGuide()
    {
        CoroutineProxy.Start(ShipUISetTarget());
    }

    /// <summary>
    /// Static flag that the ship step clears and DestroySelf sets again.
    /// </summary>
    public static bool canRaycast = true;

    /// <summary>
    /// Static, so it outlives the guide object; once DestroySelf clears it, Init never creates
    /// another guide.
    /// </summary>
    public static bool needInit = true;
    
    // state 4
    IEnumerator ShipUISetTarget()
    {
        Global.locked = true;

        canRaycast = false;

        while (true)
        {
            // Polls each frame until the ship level-up UI exists.
            if (ShipLevelUp.instance != null)
            {
                break;
            }

            yield return 0;
        }

        clickfinger.SetActive(true);

        // Only island 1 gets the ship hint, 20 units above LevelZero; any other island goes to
        // Hide.
        if (MapModel.Instance.CurrentIslandNum == 1)
        {
            clickTarget = new GuideClickTarget(ShipLevelUp.instance.LevelZero, 1f, Vector3.up * 20f);
            clickfinger.GetComponent<GuideClick>().Show(clickTarget, delayForShowGuide);

            mask.Show();
            mask.target = new GuideMaskTarget(ShipLevelUp.instance.LevelZero.GetComponent<RectTransform>(), Vector2.one * 2.5f, Vector2.up * 20f);

            canDestroy = true;
        }
        else
        {
            CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
        }

        Global.locked = false;

        yield return 0;
    }


    // state 5 海域引导完成之后，开始领取鱼收益引导
    private void FishCollect()
    {
        CoroutineProxy.Start(FishCollectSetTarget());
    }

    /// <summary>
    /// Unlike the sea-area and ship steps, this one never sets Global.locked.
    /// </summary>
    public IEnumerator FishCollectSetTarget()
    {
        while (true)
        {
            if (MapModel.Instance.CurrentIslandNum == 1)
            {
                break;
            }

            yield return 0;
        }

        clickfinger.SetActive(true);

        if (MapScene.Instance == null)
        {
            Debug.LogWarning("大地图初始化失败 call iceiceice");
            yield break;
        }

        // 显示文本
        Welcome.SetActive(true);
        // Moves the welcome panel to its anchor origin before the collect text is set.
        Welcome.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
        WelComeText.text = Language.GetText("MapGuide.CollectFish");

        clickTarget = new GuideClickTarget(UI_Map.Instance.MapShipGuide_FishCollect, 1, Vector3.zero);
        
        clickfinger.GetComponent<GuideClick>().Show(clickTarget, 0f);

        mask.Show();
        // x1.7f y2.2f x5 y -5 
        mask.target = new GuideMaskTarget(UI_Map.Instance.MapShipGuide_FishCollect,
            Vector2.right * 1.7f + Vector2.up * 2.2f, Vector2.up * 5f + Vector2.left * 5f);

        yield return 0;
    }

    public void SetUITarget(Transform target)
    {
        UIMenu_Map = target;
    }

    /// <summary>
    /// Resets the static flags first. Destroy takes effect at the end of the frame, and OnDestroy
    /// then removes the listeners, clears the singleton and unloads the assets.
    /// </summary>
    public void DestroySelf()
    {
        isGuiding = false;

        canRaycast = true;
        
        needInit = false;
        
        Welcome.SetActive(false);

        Destroy(gameObject);
    }

    /// <summary>
    /// Adds CurrentlLevel over all islands and returns true only for a total of 0. Levels {0,0,0}
    /// give true and {0,1,0} gives 1, so false; a missing model or an empty list gives false.
    /// </summary>
    private bool needNewbieGuide()
    {
        if (MapModel.Instance == null || MapModel.Instance.IslandInfos == null)
            return false;
        
        if (MapModel.Instance.IslandInfos.Length == 0)
            return false;

        int value = 0;

        for (int i = MapModel.Instance.IslandInfos.Length - 1; i >= 0; i--)
        {
            value += MapModel.Instance.IslandInfos[i].CurrentlLevel;
        }

        if (value == 0)
        {
            return true;
        }

        return false;
    }

    private void UIMainToggle(object args)
    {
        // Ignored when no guide is needed, the pet guide is running, or a step holds the lock.
        if (!NeedGuide || PetGuide.isGuiding || Global.locked)
            return;

        bool show = (bool)args;

        // A false payload shows the menu hint unless Global.busy is set; true hides the guide.
        if (!show)
        {
            // busy 为true 则代表建筑处于施工状态，由船自定义动画，所以不进行屏蔽
            if (!Global.busy)
            {
                CurrentMapShipGuideStatus = MapShipGuideStatus.UIMenu;
            }
        }
        else
        {
            CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
        }
    }


}
