/*
 * Purchase popup for a "wanted" item. Both static Show coroutines load and instantiate the prefab
 * once, keep it in mInstance and open it. The three-argument Show also records a target uid so
 * that BuySucc can spend the item on that uid right after payment. The argument-free Show only
 * buys. Update gates the buy button each frame on payment data having arrived, and opening and
 * closing are announced through EventCenter "WindowChange" and "CloseWindow".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UIWantedBuy : MonoBehaviour
{
    /// <summary>
    /// Set to true by the targeted Show and false by the plain Show. BuySucc clears it before
    /// starting UseWanted, so a repeated success callback does not run the use request twice.
    /// </summary>
    public static bool useImmediately;
    public static UIWantedBuy mInstance = null;
    private string wanteduid = string.Empty;
    private string wantedName = string.Empty;
    public Popup popup;
    public GameObject loading;
    public GameObject diamond;
    public Text priceText;
    public Button buyButton;
    public UIWantedPayIcon payIcon;

    [SerializeField] private Transform content;
    /// <summary>
    /// Static so that OnDestroy can unload the prefab request made by whichever Show created the
    /// instance.
    /// </summary>
    private static GameAssetRequest request;

    private ShopListItem item;
    /// <summary>
    /// Only the three-argument Show assigns it. The plain Show leaves the previous value in place.
    /// </summary>
    private static string mSubType;

    public static IEnumerator Show(string uid, string wantedName, string subType = "")
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Buy");
            yield return request;

            GameObject prefab = request.asset as GameObject;
            GameObject go = Instantiate(prefab);
            mInstance = go.GetComponent<UIWantedBuy>();
        }
        // These are assigned after the instance exists and before ShowInternal, so BuySucc and
        // UseWanted later see this target.
        mSubType = subType;
        mInstance.wanteduid = uid;
        mInstance.wantedName = wantedName;
        useImmediately = true;
	    mInstance.ShowInternal();
    }

    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Buy");
            yield return request;

            GameObject prefab = request.asset as GameObject;
            GameObject go = Instantiate(prefab);
            mInstance = go.GetComponent<UIWantedBuy>();
        }
        useImmediately = false;
        mInstance.ShowInternal();
    }

    /// <summary>
    /// Called after a purchase completes; acts only while the popup is open. With useImmediately
    /// set it starts the use request for the stored uid, otherwise it closes and notifies the
    /// message UI.
    /// </summary>
    public static void BuySucc()
    {
        if (mInstance != null && mInstance.popup.visible)
        {
            if (useImmediately)
            {
                useImmediately = false;
                CoroutineProxy.Start(mInstance.UseWanted());
            }
            else
            {
                mInstance.OnCloseClick();
                UIMessage.OnWantedBuy();
            }
        }
    }
    void Awake()
    {
        popup.independent = true;
    }

    void Start()
    {
        // Adds the shared loading indicator under the loading object once per instance. Update
        // then only toggles it.
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    void OnDestroy()
    {
        request.Unload();
    }

    private void SetPrice()
    {
        // item stays null until the payment data is available. Update keeps calling SetPrice while
        // item is null, so the price fills in later.
        item = PaymentData.GetWanted();
        if (item != null)
            priceText.text = PaymentData.FormatPrice(item.price);
        // The diamond object is shown only on the Tencent platform.
        diamond.SetActive(Global.platform == Platform.Tencent);
    }

    private void ShowInternal()
    {
        transform.SetAsLastSibling();

        payIcon.SetType();

        SetPrice();

        CoroutineProxy.Start(ShowCoroutine());
    }

    public void OnCloseClick()
    {
        HideMask();
        CoroutineProxy.Start(popup.Hide(false));
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
    }

	public void OnBuyClick()
	{
	    // Does nothing until the "official" payment data has arrived and the item is priced. The
	    // trade closes the popup through OnCloseClick.
	    if (!PaymentData.IsDataBack("official") || item == null)
	        return;

        string payOrigin = string.IsNullOrEmpty(mSubType) ? "tongji" : "tongji_" + mSubType;
        ShopController.TradeGoods(item.pid, OnCloseClick, ShopType.None);
	}

    /// <summary>
    /// Makes up to three attempts. Each attempt posts a new form with the target uid to
    /// "tongji/use/", and an attempt succeeds only when "ret" is 0. A missing "ret" defaults to
    /// int.MinValue and counts as a failure. The global loading flag stays on across attempts and
    /// is cleared on both the success path and the failure path.
    /// </summary>
    private IEnumerator UseWanted()
    {
        Global.loadingActive = true;
        int retryTimes = 3;
        while (retryTimes > 0)
        {
            WWWForm formData = new WWWForm();
            formData.AddField("puid", wanteduid);
            HTTPOperation operation = HTTP.Submit("tongji/use/", formData);
            yield return operation;
            // Reset after every response, whether it succeeded or not.
            UIBadman.canRequest = true;
            var json = operation.GetJsonData();
            if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0)
            {
                // The new count comes from "tongjiling". The current count is kept when that key
                // is absent.
                Global.userData.SetWantedCount(JsonUtils.GetInt(json, "tongjiling", Global.userData.wantedCount), false);
                EventCenter.Invoke("OnWantedUse", wanteduid);
                Global.loadingActive = false;
                OnCloseClick();
                CoroutineProxy.Start(UIWantedShare.Show(wantedName));
                // Waits one frame after the share popup coroutine starts, then sends the quiet
                // message.
                yield return 0;
                MyFriendsModule.mInstance.SendQuietMessage();
                yield break;
            }
            retryTimes--;
        }

        if (retryTimes == 0)
        {
            // After three failures the popup closes and the bad-network handler runs.
            OnCloseClick();
            NetUtils.BadNetwork();
        }
        Global.loadingActive = false;
    }

    void Update()
    {
        // While the popup is active and payment data is still missing, the spinner shows and
        // buying is blocked. In every other case the spinner hides and the button is enabled.
        if (popup.gameObject.activeSelf && !PaymentData.IsDataBack("official"))
        {
            loading.SetActive(true);
            buyButton.interactable = false;
        }
        else
        {
            if (item == null)
                SetPrice();
            loading.SetActive(false);
            buyButton.interactable = true;
        }
    }

    IEnumerator ShowCoroutine()
    {
        // WindowChange is raised only after the show animation finishes. It registers OnCloseClick
        // as the back action.
        yield return popup.Show(false);

        BackInfo info = new BackInfo(name);
        info.close = OnCloseClick;
        EventCenter.Invoke("WindowChange", info);
    }

    public void HideMask()
    {
    }

    void Deactive()
    {
    }
}
