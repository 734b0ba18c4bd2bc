/*
 * Fills one shop list row from a ShopListItem and handles its buy and info buttons. Awake caches
 * the child Text components the row writes to, and InitData must run before either button handler
 * because both read the stored item. A dis value above 1 shows old and bonus amounts with a
 * percent flag; otherwise the row shows a single amount and an optional sale flag. A purchase
 * either opens shop tab 3, shows the UIWantedConnectFB panel, trades goods for diamonds or starts
 * a payment.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIShopListItem : MonoBehaviour
{
    public Image icon;
    public RectTransform original;
    Text txtOriginal;
    [SerializeField]
    Transform detail;
    public GameObject send;
    Text txtSendOld, txtSendNew;
    public GameObject flag;
    Text txtFlag;

    public Text price;
    public GameObject diamondIcon;
    [SerializeField]
    Text propNum;
    [SerializeField]
    RectTransform btnBuy;

    string pid;
    ShopListItem item;

    void Awake()
    {
        txtOriginal = original.GetComponent<Text>();
        // The send object needs child 0 for the bonus amount and child 1 for the old amount.
        txtSendNew = send.transform.GetChild(0).GetComponent<Text>();
        txtSendOld = send.transform.GetChild(1).GetComponent<Text>();
        txtFlag = flag.GetComponentInChildren<Text>();
    }
    /// <summary>
    /// 购买
    /// </summary>
    public void OnBtnCLick()
    {
        // Non-diamond goods are paid in diamonds. Too few diamonds switches the shop to tab 3.
        if (item.buyType != ShopType.Diamond && Global.userData.diamond < Convert.ToInt32(item.price))
        {
            UIShop.Show(3);
            return;
        }
        // Guests can buy Wanted goods only when Global.GuestOpenWanted is set; otherwise they get
        // the UIWantedConnectFB panel.
        if (item.buyType == ShopType.Wanted && Global.isGuest && !Global.GuestOpenWanted)
        {
            StartCoroutine(UIWantedConnectFB.Show());
            return;
        }
        // Diamond packs go through ShopController.Pay with the stored pid, and all other goods are
        // traded by item.pid.
        if (item.buyType != ShopType.Diamond)
            ShopController.TradeGoods(item.pid);
        else
            ShopController.Pay(pid, ReportType.Shop);   
    }
    /// <summary>
    /// 道具的简介
    /// </summary>
    public void OnBtnPropClick()
    {
        string description = PropertyUtils.GetDescribe4Shop(item.subItem);
        // The vip description is a format string filled with 30 and 10.
        if (item.subItem.Equals("vip"))
            description = string.Format(description, 30, 10);
        // The description box opens slightly above the detail button.
        UIShopItemDesc.Show(detail.position + new Vector3(0, 0.1f), description);
    }


    public void InitData(ShopListItem item, Sprite sprite, string listKey, int shopIndex)
    {
        this.pid = item.pid;
        this.icon.sprite = sprite;
        icon.SetNativeSize();

        // dis works as a multiplier, and a value of 1 or less means there is no bonus.
        original.gameObject.SetActive(item.dis <= 1);
        send.SetActive(item.dis > 1);
        flag.SetActive((item.dis > 1 || item.sale != saleType.none));
        var shopEffect = transform.GetComponentInChildren<ShopPropEffect>();
        shopEffect.shopIndex = shopIndex;
        shopEffect.type = listKey;
        shopEffect.subtypeItem = item.subItem;
        // Icons show at full size for the first four tili entries or for any item with a subItem,
        // and at 80 percent otherwise.
        if ((listKey == "tili" && shopIndex < 4) || !string.IsNullOrEmpty(item.subItem))
            icon.transform.localScale = Vector3.one;
        else
            icon.transform.localScale = Vector3.one * 0.8f;

        if (item.dis > 1)
        {
            txtSendOld.text = PaymentData.GetItemDesc(item, 0);
            // The bonus amount is buyNum times dis, rounded; for example, buyNum 100 with dis 1.2
            // gives 120, and the flag reads +20%.
            txtSendNew.text = PaymentData.GetItemDesc(item, Mathf.RoundToInt(item.buyNum * item.dis));
            txtSendNew.fontSize = item.buyType == ShopType.Money ? 28 : 30;
            txtFlag.text = string.Format("+{0}%", Mathf.RoundToInt(((item.dis - 1) * 100)));
        }
        else
        {
            txtOriginal.text = PaymentData.GetItemDesc(item, 0);
            // Goods other than Diamond, Package, Money and Energy also show the detail button, and
            // their amount text is raised by 15 units.
            original.anchoredPosition = new Vector2(-45.7f,
               (item.buyType != ShopType.Diamond && item.buyType != ShopType.Package && item.buyType != ShopType.Money && item.buyType != ShopType.Energy) ? 15 : 0);

            if (item.sale != saleType.none)
                txtFlag.text = Language.GetText(string.Format("UI.shop.flag{0}", (int)item.sale));
        }
        detail.gameObject.SetActive(item.buyType != ShopType.Diamond &&
            item.buyType != ShopType.Package && item.buyType != ShopType.Money
            && item.buyType != ShopType.Energy);

        this.item = item;

        price.text = PaymentData.FormatPrice(item.price);
        diamondIcon.SetActive(item.buyType != ShopType.Diamond);
        int ownedCount;
        // Maps subItem to the player's current stock; an unknown subItem gives -1, which hides the
        // count and clears its text.
        switch (item.subItem)
        {
            case "vip":
                ownedCount = Global.userData.vip;
                break;
            case "heart":
                ownedCount = Global.userData.heart;
                break;
            case "fish":
                ownedCount = Global.userData.fishCount;
                break;
            case "tongjiling":
                ownedCount = Global.userData.wantedCount;
                break;
            case "speaker":
                ownedCount = Global.userData.speaker;
                break;
            case "summon":
                ownedCount = Global.userData.summon;
                break;
            case "dungeongun":
                ownedCount = Global.userData.shell;
                break;
            default:
                ownedCount = -1;
                break;
        }
        bool showProNum = (item.buyType == ShopType.Prop || item.buyType == ShopType.Wanted) && ownedCount >= 0;
        propNum.gameObject.SetActive(showProNum);
        propNum.text = ownedCount >= 0 ? string.Format(Language.GetText("UI.shop.propLeft"), ownedCount) : string.Empty;
        // The buy button is placed differently depending on whether the owned count is shown.
        btnBuy.anchoredPosition = new Vector2(-101, showProNum ? -9f : 1.6f);
    }
}
