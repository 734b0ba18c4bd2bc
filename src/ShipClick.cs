/*
 * Turns a tap on the world map into an action. On mouse-up it raycasts against the "Map Raycast"
 * layer and branches on the name of the collider it hits. Ship and fishing-ground hits open the
 * ShipLevelUp panel; island roots open it only for reachable islands that have a ship position;
 * lock hits only move the camera to that island. The position recorded on mouse-down lets drags be
 * ignored. OperateUIFinish and MapModel.canMove are cleared while the panel opens and set again
 * when it finishes or is abandoned. The panel prefab is loaded on first use and its instance is
 * kept for later opens.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class ShipClick : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; ShipLevelUp uses it to set OperateUIFinish back after
    /// its fades.
    /// </summary>
    public static ShipClick instance;
    /// <summary>
    /// Static, so this one asset request is shared across instances; OnDestroy unloads it.
    /// </summary>
    private static GameAssetRequest request;
    private float distance = 1.6f;
    /// <summary>
    /// False while a panel is being opened; Update ignores taps until it is true again.
    /// </summary>
    public bool OperateUIFinish = true;
    private GameObject fishUIPrefab;
    private GameObject mCurrentFishUI;
    private GameObject colliderGO;
    private Vector3 clickPosition;
    private int islandNO;
    //点击的最大误差值
    private float maxClickOffset = 0f;

    /// <summary>
    /// Returns the instantiated panel, or logs an error and returns null if InitFishUI has not
    /// created it yet.
    /// </summary>
    public GameObject FishUI
    {
        get
        {
            if (mCurrentFishUI == null)
            {
                Debug.LogError("找不到ShipLevelUp");
                return null;
            }
            return mCurrentFishUI;
        }
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        //初始设置最大误差值（按照现在布局动态调整）
        maxClickOffset = ((ScreenAdaptive.GetResolution().x > ScreenAdaptive.GetResolution().y) ? ScreenAdaptive.GetResolution().x : ScreenAdaptive.GetResolution().y) / 200f;
    }


    void OnDestroy()
    {
        if (request != null)
        {
            request.Unload();
        }
        GameObject.Destroy(mCurrentFishUI);
        if (mCurrentFishUI != null)
        {
            GameObject.Destroy(mCurrentFishUI);
        }

        if (colliderGO != null)
        {
            GameObject.Destroy(colliderGO);
        }

        instance = null;
    }
    void Update()
    {
        // A release counts only when no busy state, purchase or unfinished panel operation is
        // pending and the guide allows raycasts.
        if (Input.GetMouseButtonUp(0)
            && !Global.busy
            && !ShipLevelUp.isBuying
            && OperateUIFinish
            && MapShipGuide.canRaycast)
        {
            Ray ray = Global.camera.cameraComponent.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // The ray is limited to this.distance (1.6) units, so colliders farther from the
            // camera are not hit.
            bool hasHit = Physics.Raycast(ray, out hit, this.distance, LayerMask.GetMask("Map Raycast"));
            if (hasHit)
            {
                MapModel.Instance.IsSliding = false;
                // A release that lands more than maxClickOffset pixels from the press is treated
                // as a drag; on a 1920x1080 screen Start sets that limit to 1920 / 200 = 9.6
                // pixels.
                if (Vector3.Distance(clickPosition, Input.mousePosition) > maxClickOffset
                    || ShipLevelUp.isHiding
                    || Global.locked)//没有点击到
                {
                    return;
                }
                AudioPlayer.Play("IslandButtonShow.mp3");
                //点击到的是船只模型
                if (hit.collider.name.Contains("Chuan"))
                {
                    // If the panel is already showing, the tap closes it through GoBackToMapByBuy
                    // instead of opening another one.
                    if (ShipLevelUp.instance == null || ShipLevelUp.instance.Status() == false)
                    {
                        MapModel.Instance.canMove = false;
                        OperateUIFinish = false;
                        // The island number is parsed from the name of the ship collider's
                        // great-grandparent; the fishing-ground branch goes one level higher.
                        // int.Parse throws if that name is not an integer.
                        islandNO = int.Parse(hit.transform.parent.parent.parent.name);
                        StartCoroutine(ShowUI(islandNO));
                    }
                    else
                    {
                        ShipLevelUp.instance.GoBackToMapByBuy();
                    }
                }
                // 若果点击到的是渔场
                else if (hit.collider.name.Contains("yuchang"))
                {
                    if (ShipLevelUp.instance == null || ShipLevelUp.instance.Status() == false)
                    {
                        MapModel.Instance.canMove = false;
                        OperateUIFinish = false;
                        islandNO = int.Parse(hit.transform.parent.parent.parent.parent.name);
                        StartCoroutine(ShowUI(islandNO, false));
                    }
                    else
                    {
                        ShipLevelUp.instance.GoBackToMapByBuy();
                    }
                }
                // 岛屿
                else if (hit.collider.name == "Root" && !MapShipGuide.isGuiding)
                {
                    if (ShipLevelUp.instance == null || ShipLevelUp.instance.Status() == false)
                    {
                        islandNO = int.Parse(hit.transform.parent.name);

                        // Islands beyond MapModel.Instance.IslandId are ignored, and both flags
                        // are left untouched.
                        if (islandNO <= MapModel.Instance.IslandId)
                        {
                            MapModel.Instance.canMove = false;
                            OperateUIFinish = false;
                            // Without a ship position the panel is not opened, and both flags are
                            // restored at once.
                            if (MapScene.Instance.GetShipPositonByNO(islandNO) != null)
                            {
                                StartCoroutine(ShowUI(islandNO));
                            }
                            else
                            {
                                OperateUIFinish = true;
                                MapModel.Instance.canMove = true;
                            }
                        }
                    }
                    else
                    {
                        ShipLevelUp.instance.GoBackToMapByBuy();
                    }
                }
                //解锁岛屿
                else if (hit.collider.name == "Lock" && !MapShipGuide.isGuiding)
                {
                    if (ShipLevelUp.instance == null || ShipLevelUp.instance.Status() == false)
                    {
                        islandNO = int.Parse(hit.transform.parent.name);

                        // Lock taps are accepted up to totalMap and only move the camera.
                        if (islandNO <= MapModel.Instance.totalMap)
                        {
                            MapModel.Instance.canMove = false;
                            OperateUIFinish = false;
                            StartCoroutine(MoveToLockIsland(islandNO));
                        }
                    }
                    else
                    {
                        ShipLevelUp.instance.GoBackToMapByBuy();
                    }

                }
            }

        }
        // Stores the press position for the drag check made at release.
        if (Input.GetMouseButtonDown(0))
        {
            clickPosition = Input.mousePosition;
        }

    }

    /// <summary>
    /// When IslandId is 1, only a tip is shown and both flags are restored. Otherwise the method
    /// waits for the camera move, creates the panel once, and fills it with the island's data. A
    /// ship whose x lies left of CentreLine_X mirrors the background. Level 3 hides the panel;
    /// other levels show it. OperateUIFinish is set again by the fade's completion in
    /// ShipLevelUp.Status.
    /// </summary>
    private IEnumerator ShowUI(int islandNO, bool playAnimation = true)
    {
        if (MapModel.Instance.IslandId == 1)
        {
            TopTip.Show(string.Format(Language.GetText("UI.Map.unlock"), 2));
            MapModel.Instance.canMove = true;
            OperateUIFinish = true;
            yield break;
        }
        yield return MapOperate.Instance.MoveToIsLandSlowly(islandNO, 0);

        if (mCurrentFishUI == null)
        {
            yield return InitFishUI();
        }

        yield return FishUI.transform.GetComponent<ShipLevelUp>().initData(MapModel.Instance.IslandInfos[islandNO - 1], islandNO, MapScene.Instance.GetShipPositonByNO(islandNO).position.x < MapModel.CentreLine_X);
        if (MapModel.Instance.IslandInfos[islandNO - 1].CurrentlLevel == 3)
        {
            FishUI.GetComponent<ShipLevelUp>().Status(false);
            MapModel.Instance.canMove = true;
        }
        else
        {
            if (MapShipGuide.Instance != null && MapShipGuide.Instance.NeedGuide)
            {
                MapShipGuide.Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.UIShip;
            }
            FishUI.GetComponent<ShipLevelUp>().Status(true);
        }
    }

    private IEnumerator ShipAnimation(Transform target, bool playAnimation = true)
    {
        playAnimation = false;
        if (!playAnimation)
        {
            yield break;
        }
        HOTween.To(target, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 1.2f));
        yield return new WaitForSeconds(0.2f);
        HOTween.To(target, 0.2f, new TweenParms().Prop("localScale", Vector3.one));
    }

    /// <summary>
    /// Moves the camera to the locked island, then restores both flags without opening any panel.
    /// </summary>
    private IEnumerator MoveToLockIsland(int islandNO)
    {
        yield return MapOperate.Instance.MoveToIsLandSlowly(islandNO, 0);
        instance.OperateUIFinish = true;
        MapModel.Instance.canMove = true;


    }


    /// <summary>
    /// The request is kept in the static field so OnDestroy can unload it; the panel is
    /// instantiated from the loaded prefab.
    /// </summary>
    private IEnumerator InitFishUI()
    {
        request = GameAssets.LoadAsync<GameObject>("Map/ShipLevelUp");
        yield return request;
        fishUIPrefab = request.asset as GameObject;
        mCurrentFishUI = GameObject.Instantiate<GameObject>(fishUIPrefab);
    }
}
