/*
 * Shows a popup offering up to three purchasable items of one property type, fish or heart, and
 * creates it on first use. BuyFish and BuyHeart start Show. On first use, Show loads the
 * Shop/QuickBuy3Props prefab asynchronously, instantiates it and keeps its component in the static
 * instance; later calls reuse that panel. ShowInternal raises the popup and announces it through
 * the WindowChange event with Hide as its close action. It waits behind the loading indicator
 * until official payment data has arrived, then fills the item slots and the title. The diamond
 * label follows the DiamondChanged event, and a slot's diamond shortage closes this popup and any
 * open pet view through the shared static callback.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 3个道具快捷购买界面
/// </summary>
public class QuickBuy3Props : MonoBehaviour {
	/// <summary>
	/// Stays null until the first Show finishes loading, and is then reused by every later call.
	/// </summary>
	private static QuickBuy3Props instance;
    /// <summary>
    /// Kept so OnDestroy can unload the prefab asset; it is static because it is created before any
    /// instance exists.
    /// </summary>
    private static GameAssetRequest request;

    public Text title;
    public Text diamondLeft;
    public Button closeButton;
    public GameObject loading;
    public Popup popup;
    public UpdatePayIcon payIcon;
	/// <summary>
	/// Slots are filled in order by ShowInternal; SetLoadingActive clears exactly the first three.
	/// </summary>
	public QuickBuy3PropsItem[] items = new QuickBuy3PropsItem[3];

	/// <summary>
	/// True only when the panel exists and is visible in the hierarchy, so a built but hidden panel
	/// reports false.
	/// </summary>
	public static bool active {
		get { return instance != null && instance.gameObject.activeInHierarchy; }
	}

	private void Awake() {
        SetLoadingActive(false);
        popup.independent = true;
		diamondLeft.text = Global.userData.diamond.ToString();
		// OnDestroy removes this listener again, so the label tracks diamond changes for the
		// panel's whole life.
		EventCenter.AddListener("DiamondChanged",OnChangeDiamond);

        closeButton.onClick.AddListener(Hide);
    }

    private void Start() {
        // Spawns the shared loading animation inside the loading holder; passing false keeps its
        // local layout rather than its world position.
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    private static System.Collections.IEnumerator Show(string type) {
        if (instance == null)
        {
            // Global.locked stays true from the start of the load until the instance exists.
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("Shop/QuickBuy3Props");
            yield return request;
            GameObject prefab = request.asset as GameObject;
            GameObject go = Instantiate<GameObject>(prefab);
            instance = go.GetComponent<QuickBuy3Props>();
            Global.locked = false;
        }
        // Runs for both new and reused panels, so every call re-shows the popup and refreshes its
        // content.
        yield return instance.ShowInternal(type);
    }

    public static void BuyFish() {
        CoroutineProxy.Start(Show("fish"));
    }
    
    public static void BuyHeart() {
		CoroutineProxy.Start(Show("heart"));
	}
    /// <summary>
    /// 更新钻石数量
    /// </summary>
    /// <param name="obj"></param>
    private void OnChangeDiamond(object obj)
    {
        diamondLeft.text = Global.userData.diamond.ToString();
    }

    private void OnDestroy() {
        request.Unload();
		EventCenter.RemoveListener("DiamondChanged", OnChangeDiamond);
    }

    private System.Collections.IEnumerator ShowInternal(string type) {
        transform.SetAsLastSibling();
        CoroutineProxy.Start(popup.Show(false));
        // Points the callback shared by every item at this panel, so a purchase the player cannot
        // afford closes it.
        QuickBuy3PropsItem.DiamondNotEnough = OnDiamondNotEnough;
        BackInfo info = new BackInfo(transform.name);
        info.close = Hide;
        EventCenter.Invoke("WindowChange", info);
        payIcon.UpdateIcon();

        // Polls once per frame until official payment data is back; while waiting, the title is
        // hidden and the item slots are cleared.
        if (!PaymentData.IsDataBack("official")) {
            SetLoadingActive(true);
            while (!PaymentData.IsDataBack("official")) {
                yield return 0;
            }
            SetLoadingActive(false);
        }

        ShopListItem[] itemDatas = PaymentData.GetPropItems(type, "official");
        // Slots beyond the returned data get null and hide themselves; with two items the third
        // slot is hidden, and items beyond the slot count are not shown.
        for (int i=0;i<items.Length;i++) {
            items[i].data = (i < itemDatas.Length) ? itemDatas[i] : null;
        }

        title.text = string.Format(Language.GetText("UI.quickBuyProp.title"), PropertyUtils.PropertyName(type));
    }

    /// <summary>
    /// Turning loading on also empties all three slots, so items from a previous type never show
    /// under the spinner.
    /// </summary>
    void SetLoadingActive(bool value) {
        loading.SetActive(value);
        title.gameObject.SetActive(!value);
        if (value) {
            for (int i = 0; i < 3; i++) {
                items[i].data = null;
            }
        }
    }

    public static void Hide() {
        // Ignores calls when no panel exists or it is already hidden, so purchase-completion code
        // can call it unconditionally.
        if (instance == null || !instance.gameObject.activeInHierarchy) {
            return;
        }
        instance.HidePanel();
    }

    public void HidePanel() {
        CoroutineProxy.Start(HideInternal());
    }

    System.Collections.IEnumerator HideInternal() {
        BackInfo info = new BackInfo(transform.name);
        EventCenter.Invoke("CloseWindow", info);
        CoroutineProxy.Start(popup.Hide(false));
        // Keeps this coroutine alive for 0.4 seconds after the hide animation starts.
        yield return new WaitForSeconds(0.4f);
    }

    void OnDiamondNotEnough() {
        // Before closing, a visible pet view is sent back to its list and hidden as well.
        if (UIPet.active) {
            CoroutineProxy.Start(UIPet.FromDetailBack2Pets());
            UIPet.Hide();
        }
        Hide();
    }

    /// <summary>
    /// Closes this popup and any pet view first, then opens the shop.
    /// </summary>
    public void More() {
        OnDiamondNotEnough();
        UIShop.Show(1);
    }
}
