/*
 * Runs the ship upgrade panel for one island. initData fills the ship elements, setLevel marks
 * each one from the island's level and the player's money, and Status fades the panel in or out.
 * click starts BuyShip for the next level. BuyShip checks money locally, posts the purchase to
 * "bigMap/buy", applies the returned money and fishing values, waits for the model and UI
 * animations, and closes the panel. The static isBuying blocks a second purchase while one runs,
 * and isHiding marks a fade-out in progress; ShipClick reads both before it accepts taps. The
 * panel fades through a CanvasGroup's alpha.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween.Plugins;
using Holoville.HOTween;
using UnityEngine;

public class ShipLevelUp : MonoBehaviour
{
    [SerializeField]
    private GameObject[] uiShipelements = null;
    /// <summary>
    /// Values match IslandInfo.CurrentlLevel, which is cast to Level; a value outside 0–3 hits the
    /// default case and leaves the elements unchanged.
    /// </summary>
    private enum Level
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
    }

    public GameObject background;
    [SerializeField]
    private GameObject button = null;
    [SerializeField]
    private GameObject shipLevels = null;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; ShipClick checks it to see whether a panel exists and
    /// is showing.
    /// </summary>
    public static ShipLevelUp instance = null;
    public static bool isBuying;
    /// <summary>
    /// 控制隐藏显示的标志
    /// </summary>
    public static bool isHiding;
    // 控制渐入渐出的变量
    private CanvasGroup canvasGroup;

    /// <summary>
    /// Transform of the first ship element; this throws if uiShipelements is empty.
    /// </summary>
    public Transform LevelZero
    {
        get
        {
            return uiShipelements[0].transform;
        }
    }

    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // The CanvasGroup must sit on this same object, since the fades tween its alpha.
        canvasGroup = GetComponent<CanvasGroup>();
        // 设置为隐藏状态
        canvasGroup.alpha = 0;
    }

    void OnDestroy()
    {
        for (int i = 0; i < uiShipelements.Length; i++)
        {
            GameObject.Destroy(uiShipelements[i]);
        }
        uiShipelements = null;

        GameObject.Destroy(background);
        background = null;

        GameObject.Destroy(this.button);
        this.button = null;

        GameObject.Destroy(shipLevels);
        shipLevels = null;

        GameObject.Destroy(canvasGroup);
        canvasGroup = null;

        instance = null;
    }
    /// <summary>
    /// Element i (0 to 2) becomes gou once the level is above i. The element at index level becomes
    /// canBuy or canNotBuy by comparing money with GetMoneyForUpgradeShip, and later ones become
    /// lackOfLevel. For example, level 1 with enough money gives gou, canBuy, lackOfLevel. At level
    /// 0, island 1 gets freeBuy with no money check.
    /// </summary>
    private void setLevel(Level level)
    {
        switch (level)
        {
            case Level.Zero:
                if (MapModel.Instance.CurrentIslandNum !=1)
                {
                    if (Global.userData.money >= MapModel.Instance.GetMoneyForUpgradeShip(MapModel.Instance.CurrentIslandNum))
                    {
                        uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canBuy);
                    }
                    else
                    {
                        uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canNotBuy);
                    }
                }
                else//新岛屿免费解锁
                {
                    uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.freeBuy);
                }

                this.uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.lackOfLevel);
                this.uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.lackOfLevel);
                break;
            case Level.One:

                uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                if (Global.userData.money >= MapModel.Instance.GetMoneyForUpgradeShip(MapModel.Instance.CurrentIslandNum))
                {
                    uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canBuy);
                }
                else
                {
                    uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canNotBuy);
                }

                uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.lackOfLevel);
                break;
            case Level.Two:
                uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                if (Global.userData.money >= MapModel.Instance.GetMoneyForUpgradeShip(MapModel.Instance.CurrentIslandNum))
                {
                    uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canBuy);
                }
                else
                {
                    uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.canNotBuy);
                }
                break;
            case Level.Three:
                uiShipelements[0].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                uiShipelements[1].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                uiShipelements[2].GetComponent<UIShipElement>().SetStatus(ChooseStatus.gou);
                break;
            default:
                break;
        }

    }

    //刷新页面详情
 public IEnumerator initData(IslandInfo islandInfo, int islandNO, bool needReverse = false)
    {
        // Element i shows islandInfo.Ships[i], so Ships needs at least as many entries as there
        // are elements.
        for (int i = 0; i < uiShipelements.Length; i++)
        {
            uiShipelements[i].GetComponent<UIShipElement>().InitData(islandInfo.Ships[i]);
        }
        // needReverse turns the background 180° about Y to mirror it; ShipClick passes true when
        // the ship lies left of the map's centre line.
        if (needReverse)
		{
			background.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 180, 0);
		}
		else
		{
			background.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 0, 0);
		}

        // Yields once so callers can wait on it as a coroutine.
        yield return 0;
      }

    public void click()
    {
        // isBuying is static, so a click is ignored while any purchase is in progress.
        if (isBuying)
        {
            return;
        }

        isBuying = true;

        if (MapShipGuide.isGuiding && MapShipGuide.Instance != null)
        {
            MapShipGuide.Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.Hide;
        }

        // Buys the level one above the island's current level; CurrentIslandNum is a 1-based index
        // into IslandInfos.
        StartCoroutine(BuyShip(MapModel.Instance.CurrentIslandNum, MapModel.Instance.IslandInfos[MapModel.Instance.CurrentIslandNum - 1].CurrentlLevel + 1));
    }

    /// <summary>
    /// Both branches hide the panel and let the map move again; only the isBuying branch also
    /// clears the purchase flag.
    /// </summary>
    public void GoBackToMapByBuy()
    {
        if (isBuying)
        {
            isBuying = false;
            Status(false);
            MapModel.Instance.canMove = true;
            return;
        }

        Status(false);
        MapModel.Instance.canMove = true;
    }
    /// <summary>
    /// Closes the panel unless the tap's ray (0.6 units, all layers) hits a ship, fishing ground or
    /// island root, leaving those taps for ShipClick.
    /// </summary>
    public void GoBackToMap()
    {
        Ray ray = Global.camera.cameraComponent.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 0.6f))
        {
            if (hit.collider.name.Contains("Chuan") || hit.collider.name.Contains("yuchang") || hit.collider.name == "Root")
            {
                return;
            }
        }
        Status(false);
        MapModel.Instance.canMove = true;
    }

    public IEnumerator BuyShip(int currentPlanet, int buyLevel)
    {
        // The UI click animation starts at once and runs alongside the money check and request; it
        // is awaited just before setLevel.
        Coroutine animation_UIShips = StartCoroutine(UIShipShopingAnimation(buyLevel));

        // The cost comes from Ships[buyLevel - 1]; with 500 money and an 800 cost this gives -300,
        // which is passed to ShortCutManager.
        long usrLeftMoney = Global.userData.money - MapModel.Instance.IslandInfos[currentPlanet - 1].Ships[buyLevel - 1].Money;

        // With too little money, the quick-pay shop opens, the purchase flag is cleared, the panel
        // hides, and no request is sent.
        if (usrLeftMoney < 0)
        {
            ShortCutManager.quickPayMoeny = usrLeftMoney;
            ShortCutManager.Show(ShopType.Money);
            isBuying = false;
            MapModel.Instance.canMove = true;
            Status(false);
        }
        else
        {
            // loadingActive stays true during the request and is cleared after both the success
            // and the failure path.
            Global.loadingActive = true;


            WWWForm form = new WWWForm();
            form.AddField("planet", currentPlanet);
            form.AddField("level", buyLevel);

            HTTPOperation operation = HTTP.Submit("bigMap/buy", form);

            yield return operation;

            LitJson.JsonData json = operation.GetJsonData();
            // ret 0 means success; a missing ret reads as int.MinValue and takes the failure path.
            if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
            {
                Status(false);//隐藏UI

                int fishCollect = JsonUtils.GetInt(json, "collectFish", 0);
                int money = JsonUtils.GetInt(json, "money", 0);
                int planet = JsonUtils.GetInt(json, "planet", 0);
                int level = JsonUtils.GetInt(json, "level", 0);
                float recoverTime = JsonUtils.GetFloat(json, "recoverTime", 0);
                float indicatorTime = JsonUtils.GetFloat(json, "indicatorTime", 0);

                //客户端更新发送数据为返回数据
                Global.userData.MoneyHaveCost += MapModel.Instance.IslandInfos[currentPlanet - 1].Ships[buyLevel - 1].Money;
                // Money is replaced by the server's value, while MoneyHaveCost above adds the
                // locally known cost.
                Global.userData.money = money;

                // Fishing-collection state is overwritten with the server's values, and its
                // calculation coroutine is restarted through CoroutineProxy.
                CollectFishController.instance.fishCollect = fishCollect;
                CollectFishController.instance.recoverTime = recoverTime;
                CollectFishController.instance.indicatorTime = indicatorTime;
                CollectFishController.instance.Working = false;
                //第二种计算计数方式
                CollectFishController.instance.CalculationCoroutine = CoroutineProxy.Start(CollectFishController.instance.StartCalculation());

                AudioPlayer.Play("MapShipLevelUp.mp3");

                //等级变化  至少是有变化的!否则报错
                if (MapOperate.Instance != null)
                {
                    // The ship model's level change is awaited only when a MapOperate instance
                    // exists.
                    Coroutine animation_Ships = MapOperate.Instance.SetShipModelLevel(currentPlanet - 1, buyLevel, 1f);
                    yield return animation_Ships;
                }



                // Waits for the UI animation started at the top before refreshing the elements
                // with the level returned by the server.
                yield return animation_UIShips;
                setLevel((Level)level);

                yield return new WaitForSeconds(0.5f);
                // After a 0.5 s pause, GoBackToMapByBuy closes the panel and clears isBuying.
                GoBackToMapByBuy();
            }
            else
            {
                // Known error codes are logged with labels; every failure then reports through
                // NetUtils.BadNetwork and resets the state as the money-short path does.
                switch (JsonUtils.GetInt(json, "ret", int.MinValue))
                {
                    case -41:
                        Debug.LogError("购买大地图渔船,参数不符合购买要求或金币数量不够:" + -41);
                        break;
                    case -40:
                        Debug.LogError("购买大地图渔船,数据更新失败:" + -40);
                        break;
                    case -500:
                        Debug.LogError("购买大地图渔船,服务器错误:" + -500);
                        break;
                    case -5:
                        Debug.LogError("购买大地图渔船,客户端参数不合法:" + -5);
                        break;
                    default:
                        Debug.LogError("购买大地图渔船失败:" + JsonUtils.GetInt(json, "ret", int.MinValue));
                        break;
                }
                NetUtils.BadNetwork();
                isBuying = false;
                MapModel.Instance.canMove = true;
                Status(false);
            }
            Global.loadingActive = false;
        }

        // Runs after every outcome and moves the guide to the fish-collection step when guiding is
        // on and collection is possible.
        if (MapShipGuide.isGuiding
            && CollectFishController.instance.CanCollect()
            && MapShipGuide.Instance != null
           )
        {
            MapShipGuide.Instance.CurrentMapShipGuideStatus = MapShipGuideStatus.FishCollect;
        }
    }


    /// <summary>
    /// 测试用
    /// </summary>
    /// <returns></returns>
    public IEnumerator ClearShip()
    {
        // Posts to "bigMap/del" and only logs whether ret was 0.
        WWWForm form = new WWWForm();
        form.AddField("iceiceice", "iceiceice");
        HTTPOperation operation = HTTP.Submit("bigMap/del", form);
        yield return operation;
        LitJson.JsonData json = operation.GetJsonData();
        if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
        {
            Debug.LogError("清除成功");
        }
        else
        {
            Debug.LogError("清除失败：" + JsonUtils.GetInt(json, "ret", int.MinValue));
        }
    }

    private IEnumerator UIShipShopingAnimation(int level)
    {
        // Skips the animation when the elements are missing, fewer than level, or when the target
        // element is null; for example, level 3 needs at least three elements.
        if (uiShipelements == null || uiShipelements.Length < level || uiShipelements[level - 1] == null)
        {
            yield break;
        }
        yield return uiShipelements[level - 1].GetComponent<UIShipElement>().ClickAnimation();
        yield return 0;
    }

    /// <summary>
    /// 界面显示控制
    /// </summary>
    /// <param name="show">布尔</param>
    public void Status(bool show)
    {
        // Returns without any change if the map model or map scene is gone.
        if (MapModel.Instance == null || MapScene.Instance == null)
        {
            return;
        }
        // The elements are refreshed from the island's current level on every call, so a money
        // change shows before the fade.
        setLevel((Level)MapModel.Instance.IslandInfos[MapModel.Instance.CurrentIslandNum - 1].CurrentlLevel);

        HOTween.Kill(this.transform);
        if (show)
        {
            // The children are turned on before the fade-in so they are visible as alpha rises;
            // OperateUIFinish is set when the 0.2 s fade completes.
            background.SetActive(show);
            this.button.SetActive(show);
            shipLevels.SetActive(show);

            //渐入动画，100%透明度
            HOTween.To(canvasGroup, 0.2f, new TweenParms()
                .Prop("alpha", 1).OnComplete(() => { ShipClick.instance.OperateUIFinish = true; }));
        }
        else
        {
            // isHiding stays true during the 0.2 s fade-out, and ShipClick ignores taps while it
            // is set. The children are turned off only once alpha reaches 0.
            isHiding = true;
            //渐出动画，0%透明度
            HOTween.To(canvasGroup, 0.2f, new TweenParms()
                .Prop("alpha", 0).OnComplete(() =>
                {
                    background.SetActive(show);
                    this.button.SetActive(show);
                    shipLevels.SetActive(show);

                    isHiding = false;
                    ShipClick.instance.OperateUIFinish = true;
                }));
        }
    }
    public bool Status()
    {
        // Counts as showing while shipLevels is active, which stays true during a fade-out until
        // its completion callback runs.
        return shipLevels.activeInHierarchy;
    }

}
