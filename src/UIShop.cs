/*
 * Loads the shop once, parents it to the canvas and leaves it inactive, then shows it on the
 * requested tab; a second Show while it is open only switches tabs. Each tab change clears the
 * rows and, once the official data has arrived, refills them from PaymentData's list for that tab
 * by cloning an inactive template row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop: four tabs (spins, money, items, diamonds) with their headers and the rows of the
/// catalogue list each one shows.
/// </summary>
public class UIShop : MonoBehaviour
{
    static UIShop instance;
    static GameAssetRequest request;
    /// <summary>The catalogue list of each tab.</summary>
    static readonly string[] lists = { "tili", "money", "item", "" };

    public UIShopTitles titles;
    public Button tabSpin, tabMoney, tabItem, tabDiamond, closeButton;
    public Transform list;
    public UIShopListItem itemPrefab;
    public GameObject loading;
    public UIShopTemporary temporary;
    public UIShopItemDesc desc;

    Popup popup;

    public static bool active
    {
        get { return instance != null && instance.gameObject.activeInHierarchy; }
    }

    void Awake()
    {
        popup = GetComponent<Popup>();
        // Tab indexes 0 to 3 pick entries of lists, so the diamond tab reads the list under the
        // empty key.
        tabSpin.onClick.AddListener(() => ChangeTab(0));
        tabMoney.onClick.AddListener(() => ChangeTab(1));
        tabItem.onClick.AddListener(() => ChangeTab(2));
        tabDiamond.onClick.AddListener(() => ChangeTab(3));
        closeButton.onClick.AddListener(Hide);
        // The template row stays inactive; FillList activates each clone.
        itemPrefab.gameObject.SetActive(false);
    }

    void Start()
    {
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    /// <summary>Loads the shop once, without showing it.</summary>
    public static IEnumerator Initialize()
    {
        if (instance != null)
            yield break;
        // Global.locked stays set while the asset loads.
        Global.locked = true;
        request = GameAssets.LoadAsync<GameObject>("Shop/UIShop");
        yield return request;
        instance = Instantiate(request.asset as GameObject, CanvasSingleton.GetCanvas(), false).GetComponent<UIShop>();
        instance.gameObject.SetActive(false);
        Global.locked = false;
    }

    public static void Show(int tab)
    {
        CoroutineProxy.Start(LoadAndShow(tab));
    }

    public static void ShowSpinTab()
    {
        Show(0);
    }

    static IEnumerator LoadAndShow(int tab)
    {
        yield return Initialize();
        instance.ShowPanel(tab);
    }

    void ShowPanel(int tab)
    {
        transform.SetAsLastSibling();
        // The back entry is added only when the popup is not yet visible, so switching tabs on an
        // open shop adds no second entry.
        if (!popup.visible)
        {
            CoroutineProxy.Start(popup.Show(false));
            BackInfo back = new BackInfo(name);
            back.close = Hide;
            EventCenter.Invoke("WindowChange", back);
        }
        gameObject.SetActive(true);
        ChangeTab(tab);
    }

    void ChangeTab(int tab)
    {
        titles.ChangeTab(tab);
        // Stopping running coroutines ends any FillList still waiting for data, so rows of the old
        // tab are never added after the new ones.
        StopAllCoroutines();
        StartCoroutine(FillList(lists[tab]));
    }

    IEnumerator FillList(string key)
    {
        // Destroy takes effect at the end of the frame, so removing children inside this loop
        // leaves the enumeration intact.
        foreach (Transform row in list)
            Destroy(row.gameObject);
        loading.SetActive(true);
        while (!PaymentData.IsDataBack("official"))
            yield return 0;
        loading.SetActive(false);
        List<ShopListItem> items = PaymentData.GetItemList(key);
        for (int i = 0; i < items.Count; i++)
        {
            UIShopListItem row = Instantiate(itemPrefab, list, false);
            row.name = "item" + i;
            row.gameObject.SetActive(true);
            row.InitData(items[i], Global.assets.shopAssets.GetSprite(items[i].image), key, i);
        }
    }

    public static void Hide()
    {
        // Does nothing unless the shop is loaded and active in the hierarchy.
        if (!active)
            return;
        CoroutineProxy.Start(instance.popup.Hide(false));
        EventCenter.Invoke("CloseWindow", new BackInfo(instance.name));
    }
}
