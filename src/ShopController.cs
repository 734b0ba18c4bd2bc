/*
 * Drives purchases. Diamond-priced goods are exchanged with the server, while real-money diamond
 * packs go through the platform stores and are then delivered and granted. TradeGoods checks the
 * diamond balance and either sends the player off to get more, exchanges a package directly, or
 * opens a confirmation view. Pay records the pid, report type and callback in static fields and
 * starts a platform order; store results arrive as PaymentDelivery events, which Delivery
 * validates before retrying the server delivery call until it answers. OnPaySuccess can be reached
 * from delivery, Tencent purchases, QueryOrder polling and the editor path; it grants the purchase
 * once under the isPaySuccessed guard and then clears mPid.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;


public static class ShopController
{

    /// <summary>
    /// Last Android order id; QueryOrder sends it and OnPayFail logs it. It stays empty until an
    /// order is created.
    /// </summary>
    static string mOrderId = string.Empty;
    public static TopTip topTip;

    /// <summary>
    /// When false, Delivery ignores every PaymentDelivery event.
    /// </summary>
    public static bool isDelivery = true;

    static Coroutine coroutine;

    /// <summary>
    /// Pid of the purchase in progress. Empty means no Pay is pending, which is how Delivery tells
    /// a restored purchase from a new one; OnPaySuccess clears it.
    /// </summary>
    static string mPid;
	/// <summary>
	/// Report source of the current purchase; it decides the discount multiplier and whether
	/// UpdateProperty shows the reward.
	/// </summary>
	static string mReportType;
	/// <summary>
	/// Guards OnPaySuccess so that a success reached from both delivery and query grants the reward
	/// only once. Cleared by Pay and by a restored delivery that passes the receipt check.
	/// </summary>
	static bool isPaySuccessed;
    /// <summary>
    /// Set when a delivery arrives with no pending pid; OnPaySuccess then grants from the server
    /// reply instead of from the shop item.
    /// </summary>
    static bool isRestoredPay;
    
    /// <summary>
    /// Optional callback from Pay, run by OnPaySuccess after the payment windows close.
    /// </summary>
    static UnityAction successCallback;
    static bool mLoadingActive;
    public static bool loadingActive
    {
        get { return mLoadingActive; }
        set
        {
            if (mLoadingActive != value)
            {
                mLoadingActive = value;
                Global.loadingActive = value;
            }
        }
    }
    #region register listener for recharge
    public static void RegisterListener()
    {
        // Removing the handler first keeps a repeated registration from adding Delivery twice.
        EventCenter.RemoveListener("PaymentDelivery", Delivery);
        EventCenter.AddListener("PaymentDelivery", Delivery);
    }
    #endregion

    #region pay api
    /// <summary>
    /// Resets the per-purchase state before starting, so OnPaySuccess can run once for this
    /// purchase.
    /// </summary>
    public static void Pay(string pid, string reportType, UnityAction success = null)
    {
        isRestoredPay = false;
        mPid = pid;
		mReportType = reportType;
		successCallback = success;
        isPaySuccessed = false;
        Request(pid);
    }

    public static void TradeGoods(string pid, System.Action close = null, ShopType type = ShopType.None)
    {
        ShopListItem itemInfo = PaymentData.GetItemByPid(pid);
        //如果商品价格大于玩家的钻石数量
        if (System.Convert.ToInt32(itemInfo.price) > Global.userData.diamond)
        {
            if (close != null)
            {
                close();
            }
            // Energy shortages go to the friends flow; any other shortage hides the message and
            // badman windows and opens the shop.
            if (type == ShopType.Energy)
            {
                FriendsController.GetInstance().Route();
            }
            else
            {
                UIMessage.HidePanel();
                UIBadman.Hide();
                UIShop.Show(3);
            }
            return;
        }
        // Packages are exchanged at once; every other item first goes through the confirmation
        // view.
        if (itemInfo.buyType == ShopType.Package)
        {
            VerifyTradeGoods(pid);
        }
        else
        {
            UIShopVerify.Show(itemInfo);
        }
    }

    public static void VerifyTradeGoods(string pid, int num = 1)
    {
        // The global loading view stays on until the exchange reply returns.
        Global.loadingActive = true;
        var form = new WWWForm();
        form.AddField("pid", pid);
        form.AddField("num", num);
        HTTP.Submit("paycenter/exchange/", form, (JsonData json) =>
        {
            Global.loadingActive = false;
            // A missing ret reads as int.MinValue, so a missing or non-zero ret counts as a
            // network failure and changes nothing.
            if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
            {
                NetUtils.BadNetwork();
                return;
            }
            EventCenter.Invoke("TRADE_GOODS_SUCC", null);
            // Properties from the reply are applied first, then the diamond balance, which keeps
            // its local value if the reply lacks one; every purchase-related window is closed
            // afterwards.
            UserProperty.Update(json).Settings(false, true);
            //更新钻石数量
            Global.userData.diamond = JsonUtils.GetInt(json, "diamond", Global.userData.diamond);
            UIShop.Hide();
            UIQuickPayment.CloseWithClean();
            QuickBuy3Props.Hide();
            UIPetQuickPayment._Hide();
            UIFirstPay.OnSuccess();
            UIVIP.Hide();
            UIMyFriendsTip.Hide();
            UIShopVerify.Hide();
            UIWantedBuy.BuySucc();
        });
    }
    #endregion

    private static void ReportAddfield(WWWForm form)
    {

        // Fields are added only when set, so a restored delivery with no pending pid sends no pid.
        if (!string.IsNullOrEmpty(mPid))
        {
            form.AddField("pid", mPid);
        }
        if (!string.IsNullOrEmpty(mReportType))
        {
            // Only the part before the first dot is reported; for example, quick.buyProp is sent
            // as quick.
            form.AddField("src", ReportType.GetReportText(mReportType));
        }
    }

    static void Request(string pid)
    {
        // In the editor no store is contacted, and the purchase succeeds immediately.
        if (Utils.IsUnityEditor())
        {
            EditorTest(pid);
            return;
        }
        ShopListItem itemInfo = PaymentData.GetItemByPid(pid);

        // Unknown pids and non-diamond buy types end here.
        if (itemInfo != null && itemInfo.buyType == ShopType.Diamond)
        {
            Pay(pid);
        }
    }

    static void Pay(string pid)
    {
        ShopListItem itemInfo = PaymentData.GetItemByPid(pid);
        // On Tencent the SDK pay call handles diamond packs, and the method returns before the
        // loading view or any order form is created.
        if (Global.platform == Platform.Tencent && itemInfo != null && itemInfo.buyType == ShopType.Diamond)
        {
            TencentDelegate.Pay(itemInfo.buyNum, false, (bool isSuccess) =>
             {
             });
            return;
        }
        loadingActive = true;
        WWWForm form = new WWWForm();
        ReportAddfield(form);
        if (Utils.IsAndroid())
        {
            switch (Global.platform)
            {
                case Platform.Tencent:
                    PayOfficialTencent(form, itemInfo.buyNum);
                    break;
                default:
                    PayOfficialDefault(form, pid);
                    break;
            }
        }
        else if (Utils.IsIPhone())
        {
            // The iOS order reply is not waited for before IOSNative.Buy starts the store
            // purchase.
            HTTP.Submit("iosPay/order", form, (JsonData ret) =>
            {

            });
            IOSNative.Buy(pid);
        }
    }

    /// <summary>
    /// 腾讯版的支付
    /// </summary>
    /// <param name="form"></param>
    /// <param name="buyNum"></param>
    static void PayOfficialTencent(WWWForm form, int buyNum) {
        form.AddField("pf", Global.tencentUserData.Pf);
        form.AddField("pfKey", Global.tencentUserData.PfKey);
        form.AddField("payToken", Global.tencentUserData.PayToken);
        // On success the reward is granted through OnPaySuccess. The balance is then taken from
        // the balance field or, if that is absent, reduced by buyNum; for example, 500 diamonds
        // with buyNum 60 gives 440.
        HTTP.Submit("tencentPay/buy", form, (JsonData json) => {
            if (JsonUtils.GetInt(json, "ret", int.MinValue) != 0)
            {
                loadingActive = false;
                TopTip.Show(Language.GetText("UI.shop.payFail"));  
                return;
            }
            CoroutineProxy.Start(OnPaySuccess(json));
            Global.userData.diamond = JsonUtils.GetInt(json, "balance", Global.userData.diamond - buyNum);
        });
    }

    static void PayOfficialDefault(WWWForm form, string pid) {
        // The order must come back with ret 0 and an orderId; the id is stored in mOrderId and
        // passed with the sku to the Google purchase call.
        HTTP.Submit("androidPay/order/", form, (JsonData json) => {
            if (JsonUtils.GetInt(json, "ret", int.MinValue) == 0 && json.Keys.Contains("orderId"))
            {
                mOrderId = JsonUtils.GetString(json, "orderId", string.Empty);
                Hashtable hashtable = new Hashtable();
                hashtable.Add("orderId", mOrderId);
                hashtable.Add("sku", pid);
                AndroidNative.PayGoogle(hashtable);
            }
            else
            {
                loadingActive = false;
                TopTip.Show(Language.GetText("UI.shop.payFail"));
            }
        });
    }

    /// <summary>
    /// Handler for the PaymentDelivery event; obj is cast to store-result JSON, and null counts as
    /// a failed payment.
    /// </summary>
    static void Delivery(object obj)
    {
        if (!isDelivery)
        {
            return;
        }
        JsonData json = (JsonData)obj;

        if (json == null)
        {
            OnPayFail();
            return;
        }
        // With no pending pid, this delivery was not started by Pay, so it is treated as restored.
        isRestoredPay = string.IsNullOrEmpty(mPid);

        string pid = string.Empty;
        string receipt = string.Empty;
        string txid = string.Empty;
        string signature = string.Empty;
        string key = string.Empty;

        if (IsRechargeFail(json, ref pid, ref receipt, ref txid, ref signature, ref key))
        {
            OnPayFail();
            return;
        }
        // A restored purchase that passed the receipt check is granted once on its own, so the
        // guard left set by an earlier purchase is cleared; the server check still decides.
        if (isRestoredPay)
        {
            isPaySuccessed = false;
        }
        // A pid read from the store data replaces the pending one, so reporting and granting use
        // the delivered product.
        if (!string.IsNullOrEmpty(pid)) {
            mPid = pid;
        }
        WWWForm form;
        string url;
        DisposeFormAndUrl(out form, out url, receipt, txid, signature);
        CoroutineProxy.Start(RequestDelivery(form, url, pid, key));
    }

    /// <summary>
    /// 是否回执失败
    /// </summary>
    /// <param name="jsonData"></param>
    /// <param name="pid"></param>
    /// <param name="receipt"></param>
    /// <param name="txid"></param>
    /// <param name="signature"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    static bool IsRechargeFail(JsonData jsonData, ref string pid, ref string receipt, ref string txid, ref string signature, ref string key)
    {
        // Returns false when the store data is usable, filling the ref values for the delivery
        // call; on failure it first reports the raw data to report/info.
        if (Utils.IsAndroid())
        {
            txid = JsonUtils.GetString(jsonData, "txid", string.Empty);
            // OneStore puts its receipt under receipt and other Android stores under originalJson;
            // the sku falls back to the pending pid.
            receipt = JsonUtils.GetString(jsonData, (Global.platform == Platform.OneStore) ? "receipt" : "originalJson", string.Empty);
            signature = JsonUtils.GetString(jsonData, "signature", string.Empty);
            pid = JsonUtils.GetString(jsonData, "sku", mPid);
            switch (Global.platform)
            {
                case Platform.OneStore:
                    // OneStore succeeds only on code 0000; other Android stores need both a
                    // receipt and a signature that are non-empty.
                    if (JsonUtils.GetString(jsonData, "code", string.Empty).Equals("0000", System.StringComparison.Ordinal))
                    {
                        return false;
                    }
                    break;
                default:
                    if (receipt.Length != 0 && signature.Length != 0)
                    {
                        return false;
                    }
                    break;
            }
            //上传错误日志
            WWWForm _form = new WWWForm();
            _form.AddField("type", "deliveryFail");
            _form.AddField("subType", "android");
            _form.AddField("rawData", jsonData.ToJson());
            HTTP.Submit("report/info", _form);
            return true;
        }
        else if (Utils.IsIPhone())
        {
            // iOS needs only a non-empty Receipt; the key is kept so the transaction can be
            // finished later.
            receipt = JsonUtils.GetString(jsonData, "Receipt", string.Empty);
            key = JsonUtils.GetString(jsonData, "key", string.Empty);
            if (receipt.Length == 0)
            {
                //上传错误日志
                WWWForm _form = new WWWForm();
                _form.AddField("type", "deliveryFail");
                _form.AddField("subType", "ios");
                _form.AddField("rawData", jsonData.ToJson());
                HTTP.Submit("report/info", _form);
                return true;
            }
        }
        // Other platforms are never treated as failed.
        return false;
    }

    /// <summary>
    /// 处理表单和url
    /// </summary>
    /// <param name="form"></param>
    /// <param name="url"></param>
    /// <param name="receipt"></param>
    /// <param name="txid"></param>
    /// <param name="signature"></param>
    static void DisposeFormAndUrl(out WWWForm form, out string url, string receipt, string txid, string signature)
    {
        // Every delivery form carries the report fields and the receipt. OneStore adds txid, other
        // Android stores add signature, and iOS adds nothing more; on other platforms url stays
        // null.
        form = new WWWForm();
        ReportAddfield(form);
        form.AddField("receipt", receipt);
        url = null;
        if (Utils.IsAndroid())
        {
            if (Global.platform == Platform.OneStore)
            {
                form.AddField("txid", txid);
                url = "oneStore/delivery/";
            }
            else
            {
                form.AddField("signature", signature);
                url = "androidPay/delivery/";
            }
        }
        else if (Utils.IsIPhone())
        {
            url = "iosPay/delivery/";
        }
    }


    static IEnumerator RequestDelivery(WWWForm form, string url, string pid, string key)
    {
        // Repeats the request once a second until a reply contains ret; a reply with ret ends the
        // loop whatever its value.
        while (true)
        {
            HTTPOperation operation = HTTP.Submit(url, form);
            yield return operation;
            JsonData json = operation.GetJsonData();
            if (json != null && json.Keys.Contains("ret"))
            {
                int retCode = (int)json["ret"];
                switch (retCode)
                {
                    // Codes 0 and 1 both finish the store transaction, except on OneStore; only 0
                    // runs OnPaySuccess, so an order that was already delivered is not granted
                    // twice.
                    case 0://发货并完成
                    case 1://已发货
                        if (Utils.IsAndroid() && Global.platform != Platform.OneStore)
                        {
                            AndroidNative.FinishTransaction(pid);
                        }
                        else if (Utils.IsIPhone())
                        {
                            IOSNative.FinishTransaction(key);
                        }
                        if (retCode == 0)
                        {
                            CoroutineProxy.Start(OnPaySuccess(json));
                        }
                        loadingActive = false;
                        break;
                    case 3://验证失败
                    case -2://完全失败
                    case -1://其他
                    // Every other code, including unlisted ones, hides loading and shows the
                    // failure tip without finishing the transaction.
                    default:
                        loadingActive = false;
                        TopTip.Show(Language.GetText("UI.shop.payFail"));
                        break;
                }
                break;
            }
            else
            {
                // A reply without ret shows the bad-network notice, and the loop tries again after
                // one second.
                NetUtils.BadNetwork();
            }
            yield return new WaitForSeconds(1f);
        }
    }
    /// <summary>
    /// Grants the purchase and closes the payment windows, at most once per Pay or restored delivery.
    /// </summary>
    public static System.Collections.IEnumerator OnPaySuccess(JsonData json = null)
    {
        // Later calls for the same purchase return at once, so when delivery and QueryOrder both
        // report success the reward is granted only once.
        if (isPaySuccessed)
        {
            yield break;
        }
        isPaySuccessed = true;
        loadingActive = false;
        if (topTip != null)
        {
            topTip.Hide();
        }

        //日常任务-充值
        EventCenter.Invoke("DailyTaskRecord", Utils.Hash("id", "had_pay", "record", 1));

        UIQuickPayment.CloseWithClean();
		UIPetQuickPayment._Hide();
		UIFirstPay.OnSuccess();
        UIVIP.Hide();
		UIMyFriendsTip.Hide();

        UIShopVerify.Hide();
        if (successCallback != null)
        {
            successCallback();
        }
        // Restored purchases have no shop item to grant from; the reply's properties are applied
        // once the game is playing and the login queue has finished.
        if (isRestoredPay)
        {
            if (json != null)
            {
                while (Global.gameStatus != GameStatus.Playing || LoginTaskQueue.running)
                {
                    yield return 0;
                }
                TopTip.Show(Language.GetText("UI.shop.paySucc"));
                yield return UserProperty.Update(json).WaitForCompletion();
            }
        }
        else
        {
            // New purchases are granted from the shop item found by mPid: revenue is reported, VIP
            // items also add 30 energy, and UpdateProperty applies the bought amount.
            ShopListItem item = PaymentData.GetItemByPid(mPid);
            TopTip.Show(Language.GetText("UI.shop.paySucc"));
            if (item != null) {
                AdjustDelegate.SetRevenue(item.adjustAmount);
                if (item.subItem.Equals("vip")) {
                    //vip商品 补偿能量
                    yield return UserProperty.AddEnergy(30).WaitForCompletion();
                }
                yield return UpdateProperty(item);
            } else if (json != null) {
                yield return UserProperty.Update(json).Type(UserPropertyType.Pay).WaitForCompletion();
            }
        }

        // A pet id in the reply is granted through PetGain, which first waits on the stored
        // coroutine when one is set.
        if (json != null && json.Keys.Contains("pet"))
        {
            CoroutineProxy.Start(PetGain(coroutine, JsonUtils.GetInt(json, "pet", 0)));
        }
        // Clearing mPid marks no purchase as pending, so the next Delivery that arrives without
        // Pay counts as restored.
        mPid = string.Empty;
    }

    static IEnumerator PetGain(Coroutine coroutine, int petId)
    {
        if (coroutine != null)
        {
            yield return coroutine;
        }
        Pet.GainPet(petId);
    }

    /// <summary>
    /// Shows the failure tip, hides loading, and logs the pid, order id and uid.
    /// </summary>
    static void OnPayFail()
    {
        TopTip.Show(Language.GetText("UI.shop.payFail"));
        loadingActive = false;
        Debug.LogError(string.Format("[ShopController] Delivery failed:  mPid:{0}, mOrderId:{1}, uid:{2}.",
            mPid, mOrderId, Global.userData.uid));
    }

    /// <summary>
    /// Polls paycenter/query/ up to five times for the current order, stopping as soon as any path
    /// sets isPaySuccessed. Between unpaid replies it waits, starting at 3 seconds and growing by a
    /// factor of 1.2: 3, 3.6, 4.32, 5.184 and then about 6.22 seconds.
    /// </summary>
    public static IEnumerator QueryOrder(string payType)
    {
        int retryTimes = 5;
        float delay = 3f;
        // The post-decrement tests before lowering the count, so after five full attempts
        // retryTimes ends at -1, which the bad-network check below depends on.
        while (retryTimes-- > 0 && !isPaySuccessed)
        {

            WWWForm form = new WWWForm();
            form.AddField("payType", payType);
            form.AddField("orderId", mOrderId);
            HTTPOperation operation = HTTP.Submit("paycenter/query/", form);
            CoroutineProxy.Start(operation);
            // Waits for the reply, but stops early if another path has already succeeded.
            while (!operation.isDone && !isPaySuccessed)
            {
                yield return 0;
            }
            if (!isPaySuccessed)
            {
                JsonData json = operation.GetJsonData();
                // A missing ret reads as 0 and is handled like any other unpaid reply.
                if (JsonUtils.GetInt(json, "ret", 0) == 2)//2 已成功支付并发货
                {
                    CoroutineProxy.Start(OnPaySuccess(json));
                    break;
                }
                else
                {
                    float startTime = Time.time;
                    while (Time.time - startTime < delay && !isPaySuccessed)
                    {
                        yield return 0;
                    }
                    delay *= 1.2f;
                }
            }
        }
        if (!isPaySuccessed && retryTimes < 0)
        {
            NetUtils.BadNetwork();
        }
        if (!isPaySuccessed)
        {
            loadingActive = false;
            if (topTip != null)
            {
                topTip.Hide();
            }
            TopTip.Show(Language.GetText("UI.shop.payFail"));
        }
    }


    /// <summary>
    /// Chooses a multiplier by report source: quick sources use quickDis when it exceeds 1 and dis
    /// otherwise, the shop uses dis, and every other source uses 1. For example, buyNum 100 with
    /// quickDis 1.5 from a quick source grants 150.
    /// </summary>
    static IEnumerator UpdateProperty(ShopListItem item)
    {
        float DIS;
        switch (mReportType)
        {
            case ReportType.Quick:
            case ReportType.QuickBuyProp:
                DIS = item.quickDis > 1f ? item.quickDis : item.dis;
                break;
            case ReportType.Shop:
                DIS = item.dis;
                break;
            default:
                DIS = 1f;
                break;
        }

        // Purchases from the single-item quick-buy popup are applied without any display or
        // animation.
        bool isShow = mReportType != ReportType.QuickBuyProp;
        bool isAnimation = isShow;
        switch (item.buyType)
        {
            case ShopType.Money:
                return UserProperty
                    .AddMoney(Mathf.RoundToInt(item.buyNum * DIS))
                    .Type(UserPropertyType.Pay)
                    .Settings(isShow, isAnimation).WaitForCompletion();
            case ShopType.Energy:
                return UserProperty
                    .AddEnergy(Mathf.RoundToInt(item.buyNum * DIS))
                    .Type(UserPropertyType.Pay)
                    .Settings(isShow, isAnimation).WaitForCompletion();
            case ShopType.Wanted:
            case ShopType.Prop:
                JsonData data = new JsonData();
                data.SetJsonType(JsonType.Object);
                // Prop and Wanted items grant buyNum times the multiplier under their subItem key.
                data[item.subItem] = Mathf.RoundToInt(item.buyNum * DIS);
                return UserProperty.Add(data)
                    .Type(UserPropertyType.Pay)
                    .Settings(isShow, isAnimation).WaitForCompletion();
            case ShopType.FirstPay:
                // First-pay packs grant fixed money and energy, which the multiplier does not
                // scale.
                return UserProperty
                    .AddMoneyAndEnergy(item.buyMoney, item.buyTili)
                    .Type(UserPropertyType.Pay)
                    .Settings(isShow, isAnimation).WaitForCompletion();
            // Packages scale each entry separately; for example, 3 fish at multiplier 1.2 gives
            // RoundToInt(3.6), which is 4.
            case ShopType.Package:
                if (item.buyItems != null)
                {
                    data = new JsonData();
                    data.SetJsonType(JsonType.Object);
                    foreach (string s in item.buyItems.Keys)
                    {
                        data[s] = Mathf.RoundToInt(item.buyItems[s] * DIS);
                    }
                    return UserProperty.Add(data)
                        .Type(UserPropertyType.Pay)
                        .Settings(isShow, isAnimation).WaitForCompletion();
                }
                break;
        }
        // Diamond and other types, and packages without items, grant nothing here, and the caller
        // yields null.
        return null;
    }

    /// <summary>
    /// Runs the success path with no server reply.
    /// </summary>
    static void EditorTest(string pid)
    {
        CoroutineProxy.Start(OnPaySuccess());
    }
}

/// <summary>
/// Source tags sent with purchase reports; GetReportText trims a dotted tag down to its first
/// segment.
/// </summary>
public class ReportType
{
    public const string Shop = "store";
    public const string Quick = "quick";
    public const string QuickBuyProp = "quick.buyProp";
    public const string Wanted = "tongji";
    public const string FirstPay_Activity = "firstPay_click";
    public const string FirstPay_Island = "firstPay_build";
    public const string FirstPay_Map = "firstPay_panet";
    public const string Wanted_money = "tongji_money";
    public const string Wanted_lv = "tongji_lv";
    public const string Wanted_star = "tongji_star";
    public const string Wanted_beitongji = "tongji_beitongji";

    public static string GetReportText(string type) {
        // For example, quick.buyProp gives quick, while a tag without a dot is returned whole.
        int index = type.IndexOf(".");
        return index >= 0 ? type.Substring(0, index) : type;
    }
}
