/*
 * Shows the currency counters at the top of the shop for the selected tab. Awake caches each
 * counter's Text and subscribes to the money and diamond change events, which OnDestroy removes
 * again. ChangeTab first hides every counter, then shows spin and money for tabs 0 and 1, or food,
 * wanted and fish for tab 2. Tab 3 leaves only the diamond counter, which appears only on
 * Platform.Tencent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopTitles : MonoBehaviour
{
    public GameObject money;
    Text txtMoney;
    public GameObject spin;
    Text txtSpin;
    public GameObject food;
    Text txtFood;
    public GameObject wanted;
    Text txtWanted;
    public GameObject diamond;
    Text txtDiamond;
    public GameObject fish;
    Text txtFish;
    void Awake()
    {
        txtMoney = money.GetComponentInChildren<Text>();
        txtSpin = spin.GetComponentInChildren<Text>();
        txtFood = food.GetComponentInChildren<Text>();
        txtWanted = wanted.GetComponentInChildren<Text>();
        txtDiamond = diamond.GetComponentInChildren<Text>();
        txtFish = fish.GetComponentInChildren<Text>();
        EventCenter.AddListener("MoneyChanged", OnMoneyChanged);
        EventCenter.AddListener("DiamondChanged", OnDiamondChanged);
        // Counters are spaced 25 apart on Platform.Tencent and 60 apart elsewhere.
        GetComponent<HorizontalLayoutGroup>().spacing = (Global.platform == Platform.Tencent ? 25 : 60);
    }
    void OnDestroy()
    {
        EventCenter.RemoveListener("MoneyChanged", OnMoneyChanged);
        EventCenter.RemoveListener("DiamondChanged", OnDiamondChanged);
    }
    /// <summary>
    /// The event payload is ignored, and the value is read again from Global.userData.
    /// </summary>
    void OnMoneyChanged(object obj)
    {
        txtMoney.text = Utils.FormatNum(Global.userData.money);
    }
    void OnDiamondChanged(object obj)
    {
        txtDiamond.text = Utils.FormatNum(Global.userData.diamond);
    }
    public void ChangeTab(int index)
    {
        switch (index)
        {
            case 0:
            case 1:
                ShowSpinAndMoney();
                break;
            case 2:
                ShowResources();
                break;
            case 3:
                HideAllAndAutoShowDiamond();
                break;
            // Any other index leaves the counters as they are.
            default:
                break;
        }
    }
    void ShowSpin()
    {
        HideAllAndAutoShowDiamond();
        spin.SetActive(true);
        txtSpin.text = Global.wheelData.energy.ToString();
    }
    void ShowMoney()
    {
        HideAllAndAutoShowDiamond();
        money.SetActive(true);
        txtMoney.text = Utils.FormatNum(Global.userData.money);
    }
    void ShowSpinAndMoney()
    {
        HideAllAndAutoShowDiamond();
        spin.SetActive(true);
        txtSpin.text = Global.wheelData.energy.ToString();
        money.SetActive(true);
        txtMoney.text = Utils.FormatNum(Global.userData.money);
    }
    void ShowResources()
    {
        HideAllAndAutoShowDiamond();
        food.SetActive(true);
        wanted.SetActive(true);
        fish.SetActive(true);
        txtFood.text = Global.userData.heart.ToString();
        txtWanted.text = Global.userData.wantedCount.ToString();
        txtFish.text = Global.userData.fishCount.ToString();
    }
    /// <summary>
    /// Every Show method starts here, so no counter from the previous tab stays visible; the
    /// diamond text refreshes even while its object is hidden.
    /// </summary>
    void HideAllAndAutoShowDiamond()
    {
        spin.SetActive(false);
        money.SetActive(false);
        food.SetActive(false);
        wanted.SetActive(false);
        fish.SetActive(false);

        diamond.SetActive(Global.platform == Platform.Tencent);
        txtDiamond.text = Utils.FormatNum(Global.userData.diamond);
    }
}
