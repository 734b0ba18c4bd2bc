/*
 * Shows one purchasable item in a quick-buy slot and buys it when clicked. Assigning data fills or
 * clears the icon, description and price, and shows the slot only while data is set. A click
 * passes the item's pid to ShopController.TradeGoods with the shared DiamondNotEnough callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickBuy3PropsItem : MonoBehaviour {
    public static System.Action DiamondNotEnough;

    public Image icon;
    public Text description;
    public Text price;
    public Button button;

    ShopListItem mData;

    private void Awake() {
        button.onClick.AddListener(OnBuy);
    }

    void OnBuy() {
        if (mData != null) {
            ShopController.TradeGoods(mData.pid, DiamondNotEnough);
        }
    }

    public ShopListItem data {
        set {
            // Reassigning the same non-null item skips the refresh; null always passes through, so
            // the slot is cleared and hidden.
            if (mData == value && value != null) {
                return;
            }
            mData = value;
            if (mData != null) {
                icon.sprite = Global.assets.shopAssets.GetSprite(mData.image);
                icon.SetNativeSize();
                description.text = PaymentData.GetItemDesc(mData, 0);
                price.text = mData.price;
            } else {
                icon.sprite = null;
                description.text = string.Empty;
                price.text = string.Empty;
            }
            gameObject.SetActive(mData != null);
        }
    }
}
