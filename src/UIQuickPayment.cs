/*
 * Loads the quick-payment window once and waits for the official payment data. It then picks a
 * pack by money target for ShopType.Money and by energy need otherwise. Buttons show only for what
 * is available, and the window is registered on the back stack with Hide as its close action.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers the money or energy pack that covers the player's need, or the other route (invite).
/// </summary>
public class UIQuickPayment : MonoBehaviour
{
    static UIQuickPayment instance;
    static GameAssetRequest request;

    public Popup popup;
    public Text content;
    public Text price;
    public Button buyButton;
    public Button otherButton;
    public Button closeButton;

    ShopListItem item;
    System.Action other;

    public static bool isActive
    {
        get { return instance != null && instance.gameObject.activeInHierarchy; }
    }

    void Awake()
    {
        buyButton.onClick.AddListener(OnBuy);
        otherButton.onClick.AddListener(OnOther);
        closeButton.onClick.AddListener(Hide);
    }

    public static void Show(ShopType type, System.Action other, long money)
    {
        CoroutineProxy.Start(LoadAndShow(type, other, money));
    }

    static IEnumerator LoadAndShow(ShopType type, System.Action other, long money)
    {
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Shop/UIQuickPayment");
            yield return request;
            instance = Instantiate(request.asset as GameObject).GetComponent<UIQuickPayment>();
        }
        // Polls once per frame until the official catalogue has arrived; then, with 300 money and
        // a shortfall of -200, the money pack is picked for a target of 500.
        while (!PaymentData.IsDataBack("official"))
            yield return 0;
        // money is the shortfall (negative, as ShipLevelUp stores it); the pack is picked for the money to reach.
        instance.ShowPanel(type == ShopType.Money ? PaymentData.GetItemByMoney4QuickPay(Global.userData.money - money) : PaymentData.NeedItemByTili(), other);
    }

    void ShowPanel(ShopListItem item, System.Action other)
    {
        this.item = item;
        this.other = other;
        // A null item blanks both texts and hides the buy button, and a null other hides the other
        // button.
        content.text = item == null ? string.Empty : PaymentData.GetItemDesc(item, 0);
        price.text = item == null ? string.Empty : PaymentData.FormatPrice(item.price);
        buyButton.gameObject.SetActive(item != null);
        otherButton.gameObject.SetActive(other != null);
        // Moving to the last sibling draws the window above the other children of its parent.
        transform.SetAsLastSibling();
        CoroutineProxy.Start(popup.Show(false));
        BackInfo back = new BackInfo(name);
        back.close = Hide;
        EventCenter.Invoke("WindowChange", back);
    }

    void OnBuy()
    {
        ShopController.TradeGoods(item.pid, Hide, item.buyType);
    }

    void OnOther()
    {
        // Hides first, so the other route opens after this window has begun closing.
        Hide();
        other();
    }

    void Hide()
    {
        CoroutineProxy.Start(popup.Hide(false));
        EventCenter.Invoke("CloseWindow", new BackInfo(name));
    }

    public static void CloseWithClean()
    {
        if (isActive)
            instance.Hide();
    }
}
