/*
 * Shows a single-item quick-purchase popup for one property type: fish, heart, speaker, summon or
 * dungeongun. Each Buy method starts Show, which on first use loads the Shop/QuickBuyProp prefab
 * asynchronously and keeps the component as the static instance. ShowInternal raises the popup and
 * registers it through WindowChange with Hide as its close action. It waits behind the loading
 * view until official payment data is back, then fills the animation, count, price, title and
 * description from the chosen item. The buy button closes the popup and hands the item's pid to
 * ShopController.TradeGoods.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 快捷购买
/// </summary>
public class QuickBuyProp : MonoBehaviour
{
    /// <summary>
    /// 单例
    /// </summary>
    private static QuickBuyProp instance;
    /// <summary>
    /// 请求
    /// </summary>
    private static GameAssetRequest request;
    /// <summary>
    /// 标题
    /// </summary>
    public Text title;
    /// <summary>
    /// 内容
    /// </summary>
    public Text content;
    public Text count;
    public Text price;
    public PropSpineController spine;
    public Button closeButton;
    public Button buyButton;
    /// <summary>
    /// 加载界面
    /// </summary>
    public GameObject loading;
    public Popup popup;
    public UpdatePayIcon payIcon;
    /// <summary>
    /// Item for the current type; OnBuy ignores clicks while it is null.
    /// </summary>
    private ShopListItem item;

    private void Awake() {
        SetLoadingActive(false);
        popup.independent = true;
        closeButton.onClick.AddListener(Hide);
        buyButton.onClick.AddListener(OnBuy);
    }

    private void Start() {
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    private static System.Collections.IEnumerator Show(string type) {
        if (instance == null)
        {
            Global.locked = true;
            //异步加载快速购买
            request = GameAssets.LoadAsync<GameObject>("Shop/QuickBuyProp");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject go = Instantiate<GameObject>(prefab);
            instance = go.GetComponent<QuickBuyProp>();
            Global.locked = false;
        }
        // Runs for both new and reused panels, so the content is rebuilt on each call.
        yield return instance.ShowInternal(type);
    }

    public static void BuyFish() {
        CoroutineProxy.Start(Show("fish"));
    }
    public static void BuyHeart() {
		CoroutineProxy.Start(Show("heart"));
	}
	public static void BuySpeaker() {
		CoroutineProxy.Start(Show("speaker"));
	}
	public static void BuySummon() {
		CoroutineProxy.Start(Show("summon"));
	}
	public static void BuyShell() {
		// The shell purchase uses the dungeongun type key.
		CoroutineProxy.Start(Show("dungeongun"));
	}
	private void OnDestroy() {
        request.Unload();
    }

    private System.Collections.IEnumerator ShowInternal(string type) {
        transform.SetAsLastSibling();
        CoroutineProxy.Start(popup.Show(false));
        BackInfo info = new BackInfo(transform.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
        payIcon.UpdateIcon();

        if (!PaymentData.IsDataBack("official")) {
            SetLoadingActive(true);
            while (!PaymentData.IsDataBack("official")) {
                yield return 0;
            }
        }
        // Loading is switched off on both paths, so the content views are shown again even when
        // the data was already back.
        SetLoadingActive(false);
        item = PaymentData.GetPropItem(type, "official");
        
        spine.Play(type);
        // The count is shown as X followed by the bundle size; for example, buyNum 5 gives X5.
        count.text = string.Format("X{0}", item.buyNum);
        price.text = PaymentData.FormatPrice(item.price);
        title.text = string.Format(Language.GetText("UI.quickBuyProp.title"), PropertyUtils.PropertyName(type));
        content.text = string.Format(PropertyUtils.GetDescrbe4QuickBuy(type));
    }

    /// <summary>
    /// The spinner and the content views exclude each other: every content element is hidden while
    /// loading shows.
    /// </summary>
    void SetLoadingActive(bool value) {
        loading.SetActive(value);
        price.gameObject.SetActive(!value);
        spine.gameObject.SetActive(!value);
        count.gameObject.SetActive(!value);
        title.gameObject.SetActive(!value);
        content.gameObject.SetActive(!value);
    }

    void Hide() {
        //发送关闭推送
        BackInfo info = new BackInfo(transform.name);
        EventCenter.Invoke("CloseWindow", info);
        StartCoroutine(popup.Hide(false));
    }

    void OnBuy() {
        // Clicks during loading, or before an item has been chosen, do nothing.
        if (loading.activeSelf || item == null) {
            return;
        }
        Hide();
        // Hide is also passed as the close callback, which TradeGoods runs when the player lacks
        // diamonds.
        ShopController.TradeGoods(item.pid, Hide);
    }

    void OnBuySuccess() {
        Hide();
    }
}
