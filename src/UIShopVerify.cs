/*
 * Confirmation popup for buying goods in portions paid with diamonds. Show loads the prefab once
 * through GameAssets, and the new instance's Awake sets the static verify before ShowPanel runs;
 * later calls reuse that instance. ShowPanel resets the order to one portion and plays a spine
 * animation for the goods type. Except for Package, Money and Energy, it also shows the plus and
 * minus buttons and announces the window through WindowChange. Buying passes the pid and the
 * portion count to ShopController.VerifyTradeGoods.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class UIShopVerify : MonoBehaviour
{
    static GameAssetRequest request;
    static UIShopVerify verify;
    [SerializeField]
    PropSpineController spine;
    [SerializeField]
    Button btnPlus, btnMinus;
    [SerializeField]
    Text count, btnCount,diamondLeft;

    Popup popUp;
    ShopListItem item;
    int num, diamond, portion;

    /// <summary>
    /// Write-only switch for the portion buttons and for the image on their parent.
    /// </summary>
    bool varActive
    {
        set
        {
            btnPlus.gameObject.SetActive(value);
            btnMinus.gameObject.SetActive(value);
            btnMinus.transform.parent.GetComponent<Image>().enabled = value;
        }
    }

    void Awake()
    {
        verify = this;
        popUp = GetComponent<Popup>();
        btnPlus.onClick.AddListener(OnBtnPlusClick);
        btnMinus.onClick.AddListener(OnBtnMinusClick);
    }
    public static void Show(ShopListItem item)
    {
        CoroutineProxy.Start(LoadAndShow(item));
    }
    static IEnumerator LoadAndShow(ShopListItem item)
    {
        if (verify == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Shop/UITencentVerify");
            yield return request;
            // Instantiate runs the prefab's Awake, which assigns the verify used on the next line.
            Instantiate(request.asset as GameObject);
        }
        verify.ShowPanel(item);
    }
    public static void Hide()
    {
        if (verify != null)
            verify.HidePanel();
    }
    public void HidePanel()
    {
        CoroutineProxy.Start(popUp.Hide(false));
        BackInfo back = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", back);
    }
    void ShowPanel(ShopListItem item)
    {
        this.item = item;
        num = item.buyNum;
        // The price must parse as a whole number of diamonds per portion.
        diamond = Convert.ToInt32(item.price);
        portion = 1;
        UpdateNumsAndBtnStatus();
        diamondLeft.text = Utils.FormatNum(Global.userData.diamond);
        CoroutineProxy.Start(popUp.Show(false));
        // The effect camera stays off while the popup is active, and OnDisable turns it back on.
        Global.uiEffectCamera.enabled = false;
        SetSpine();
        transform.SetAsLastSibling();
        // These types buy one fixed portion and return before WindowChange, so Hide is never
        // attached as their close action.
        if (item.buyType == ShopType.Package || item.buyType == ShopType.Money || item.buyType == ShopType.Energy)
        {
            varActive = false;
            return;
        }
        varActive = true;
        BackInfo back = new BackInfo(name);
        back.close = Hide;
        EventCenter.Invoke("WindowChange", back);
    }
    void SetSpine()
    {
        string name = null;
        switch (item.buyType)
        {
            case ShopType.Money:
                name = "money";
                break;
            case ShopType.Energy:
                name = "tili";
                break;
            case ShopType.Package:
                Debug.LogWarning("没有礼包的动画，暂时用体力顶一下");
                name = "tili";
                break;
            case ShopType.Wanted:
                name = "tongjiling";
                break;
            case ShopType.Prop:
                // Prop animations are named after subItem, except petFeedTili, which plays heart.
                switch (item.subItem)
                {
                    case "petFeedTili":
                        name = "heart";
                        break;
                    default:
                        name = item.subItem;
                        break;
                }
                break;
            default:
                Debug.LogError("我就是想看看到底换了啥奇怪的东西，首充么？" + item.buyType);
                name = "tili";
                break;
        }
        spine.Play(name);
    }
    void OnBtnPlusClick()
    {
        portion++;
        UpdateNumsAndBtnStatus();
    }
    void OnBtnMinusClick()
    {
        portion--;
        UpdateNumsAndBtnStatus();
    }
    void UpdateNumsAndBtnStatus()
    {
        count.text = Utils.FormatNum(num * portion);
        btnCount.text = Utils.FormatNum(diamond * portion);
        // Plus is enabled only if one more portion is affordable: at price 50 with 120 diamonds
        // and portion 2, three portions would cost 150, so plus is disabled.
        btnPlus.interactable = (diamond * (portion + 1) <= Global.userData.diamond);
        // Minus stops at one portion.
        btnMinus.interactable = (portion > 1);
    }
    public void OnBtnBuyClick()
    {
        ShopController.VerifyTradeGoods(item.pid, portion);
    }
    void OnDisable()
    {
        Global.uiEffectCamera.enabled = true;
    }
    void OnDestroy()
    {
        request.Unload();
    }
}
