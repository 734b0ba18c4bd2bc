/*
 * Keeps the shop catalogue for the current login and answers lookups from shop and quick-pay code.
 * Init asks the pay center which pay types are on; for android or ios it loads the platform
 * product list (Oasis) or the full list (Tencent), parses it into the diamond lists, the category
 * lists and a pid index, and retries failed requests. On Oasis devices the product ids are then
 * sent to the native store, and the prices that come back through ProductInfoBack replace the
 * server prices. The static getters read the lazily created singleton, which logout throws away.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using LitJson;

public class PaymentData {
    /// <summary>
    /// Key of the store-backed catalogue in diamonds and the default payType; IsDataBack answers it
    /// from isOfficialBack alone.
    /// </summary>
    const string official = "official";

    /// <summary>
    /// Set once the official list can be used: after the Tencent list parses, after an Oasis list
    /// parses when no native price query is made, or after ChangeValue applies store prices.
    /// </summary>
    bool isOfficialBack = false;
    /// <summary>
    /// payType to show/hidden lists; the show list comes from the array under the empty key, and
    /// the hidden list gets the Diamond items from "other".
    /// </summary>
    Dictionary<string, Dictionary<propShowType, List<ShopListItem>>> diamonds = null;
    /// <summary>
    /// Category key (such as "item", "money", "tili", "other") to its items; GetItemList reads it,
    /// and each parse replaces the whole dictionary.
    /// </summary>
    Dictionary<string, List<ShopListItem>> datas = null;
    /// <summary>
    /// pid index over every list; BuildListItem keeps the first item seen for a pid, while
    /// ResolutionOtherList overwrites it.
    /// </summary>
    Dictionary<string, ShopListItem> items = null;

    /// <summary>
    /// Seconds for the next RetryDelay wait; it grows by one after each wait and is never reset on
    /// this instance, so waits go 1, 2, 3 seconds and so on.
    /// </summary>
    private int delay = 1;

    private static PaymentData _paymentData;
    /// <summary>
    /// Private so that only the paymentData getter creates the instance; the event subscriptions
    /// live as long as it does.
    /// </summary>
    private PaymentData() {
        EventCenter.AddListener(NoticeListenerDefine.ProductInfoBack, OnOfficialInfoBack);
        EventCenter.AddListener(NoticeListenerDefine.Logout, OnLogout);
        diamonds = new Dictionary<string, Dictionary<propShowType, List<ShopListItem>>>();
        datas = new Dictionary<string, List<ShopListItem>>();
        items = new Dictionary<string, ShopListItem>();
    }

    /// <summary>
    /// Created on first use, so any static getter called after a logout makes a new, empty
    /// instance.
    /// </summary>
    private static PaymentData paymentData {
        get {
            if (_paymentData == null) {
                _paymentData = new PaymentData();
            }
            return _paymentData;
        }
    }

    /// <summary>
    /// Starts the load chain; the getters return empty lists or null until it completes.
    /// </summary>
    public static void Init() {
        paymentData.LoadList();
    }

    /// <summary>
    /// OnLogout removes these listeners at logout; removing them again here does nothing.
    /// </summary>
    ~PaymentData() {
        EventCenter.RemoveListener(NoticeListenerDefine.ProductInfoBack, OnOfficialInfoBack);
        EventCenter.RemoveListener(NoticeListenerDefine.Logout, OnLogout);
    }

    private void OnLogout(object obj) {
        // Drops the catalogue and its listeners on logout; the next access builds a fresh instance
        // that must be loaded again with Init.
        EventCenter.RemoveListener(NoticeListenerDefine.ProductInfoBack, OnOfficialInfoBack);
        EventCenter.RemoveListener(NoticeListenerDefine.Logout, OnLogout);
        _paymentData = null;
    }

    /// <summary>
    /// Asks the pay center for the enabled pay types of this subscriber and starts an official load
    /// when one of them is a mobile store.
    /// </summary>
    private void LoadList() {
        WWWForm form = new WWWForm();
        form.AddField("subscriberId", Global.userData.subscriberId);
        HTTP.Submit("paycenter/get/", form, (JsonData json) => {
            // A failed response is retried a second later, with no limit.
            if (json.GetInt("ret", int.MinValue) != 0) {
                CoroutineProxy.Start(LoadDelay(LoadList));
                return;
            }
            JsonData data = json["list"];
            foreach (JsonData item in data.ToArray()) {
                string type = item.GetString("type", string.Empty);
                if (string.IsNullOrEmpty(type)) { continue; }
                // Each android or ios entry calls LoadOfficial, so a list with both entries starts
                // the official load twice.
                if (type.Equals("android") || type.Equals("ios")) {
                    // Marks the official slot as present but empty; GetItemList treats a null slot
                    // as no diamonds.
                    diamonds[official] = null;
                    LoadOfficial();
                }
            }
        });
    }

    /// <summary>
    /// Tencent path: one response holds the diamond list, the category lists and "other", so no
    /// native price query follows.
    /// </summary>
    private void LoadTencentList() {
        HTTP.Submit("paycenter/list/", null, (JsonData json) => {
            if (json.GetInt("ret", int.MinValue) != 0) {
                // Retries a second later, only while the game status differs from its default value.
                if (Global.gameStatus != default(GameStatus)) {
                    CoroutineProxy.Start(LoadDelay(LoadTencentList));
                }
                return;
            }
            JsonData list = json.GetJson("list");
            // Order matters: ResolutionOtherList adds to diamonds[official][hiden] and writes
            // datas["other"], so the diamond lists and the new datas must exist before it runs, or
            // "other" would be lost when datas is replaced.
            diamonds[official] = ResolutionDiamonds(list);
            datas = Resolution(list);
            ResolutionOtherList(official, list.GetArray("other"));
            isOfficialBack = true;
        });
    }

    /// <summary>
    /// Waits one second and calls the given loader again; used by LoadList and LoadTencentList.
    /// </summary>
    private IEnumerator LoadDelay(Action load) {
        yield return new WaitForSeconds(1);
        load();
    }

    /// <summary>
    /// Platforms other than Oasis and Tencent load nothing, so isOfficialBack stays false.
    /// </summary>
    private void LoadOfficial() {
        switch (Global.platform) {
            case Platform.Oasis:
                Load("oasis/productList");
                break;
            case Platform.Tencent:
                LoadTencentList();
                break;
        }
    }

    /// <summary>
    /// Loads a product list; with key null the result becomes datas and, on Oasis devices, drives
    /// the native price query, while with a key the success result is not stored.
    /// </summary>
    private void Load(string url, string key = null) {
        WWWForm form = new WWWForm();
        if (key != null) {
            form.AddField("type", key);
        }
        HTTP.Submit(url, form, (JsonData json) => {
            // On failure it retries after RetryDelay while Playing and at once while Loading; in
            // any other game status it stops trying.
            if (json.GetInt("ret", int.MinValue) != 0) {
                if (Global.gameStatus == GameStatus.Playing) {
                    CoroutineProxy.Start(RetryDelay(url, key));
                } else if (Global.gameStatus == GameStatus.Loading) {
                    Load(url, key);
                }
                return;
            }
            if (key == null) {
                datas = Resolution(json.GetJson("list"));
                if (Global.platform == Platform.Oasis) {
                    AdjustDelegate.currency = json.GetJson("list").GetString("adjustCurrency", string.Empty);
                    // With the Oasis SDK or in the editor the server prices are final, so the
                    // native query is skipped.
                    if (Config.UseOasisSDK || Utils.IsUnityEditor()) {
                        isOfficialBack = true;
                        return;
                    }
                } else if (Utils.IsUnityEditor()) {
                    isOfficialBack = true;
                    return;
                }
                // Comma-joined pids of every indexed item, sent to the native store; its answer
                // comes back as ProductInfoBack.
                string param = GetOfficialParam();
                if (!string.IsNullOrEmpty(param)) {
                    if (Global.platform == Platform.Oasis) {
                        if (Utils.IsAndroid()) {
                            AndroidNative.QueryProductInfo(param.Split(','));
                        } else if (Utils.IsIPhone()) {
                            IOSNative.QueryProductInfo(param.Split(','));
                        }
                    }
                } else {
                    Debug.LogError("Official Param is empty.");
                }
            }
        });
    }

    /// <summary>
    /// While the shop or quick-pay UI is open it retries after one frame; otherwise it waits the
    /// growing delay.
    /// </summary>
    private IEnumerator RetryDelay(string url, string key) {
        if (UIShop.active || UIQuickPayment.isActive) {
            yield return 0;
        } else {
            yield return new WaitForSeconds(delay++);
        }
        Load(url, key);
    }

    /// <summary>
    /// Handler for the native store's product answer, a JSON array of entries with "sku" and
    /// "price".
    /// </summary>
    private void OnOfficialInfoBack(object obj) {
        JsonData json = (JsonData)obj;
        CoroutineProxy.Start(ChangeValue(json));
    }

    /// <summary>
    /// Polls each frame until datas has a non-null "official" entry, then writes each known sku's
    /// store price into the shared ShopListItem, so every list that holds it shows the new price.
    /// </summary>
    private IEnumerator ChangeValue(JsonData data) {
        while (!datas.ContainsKey(official) || datas[official] == null) {
            yield return 0;
        }
        foreach (JsonData json in data.ToArray()) {
            string pid = json.GetString("sku", string.Empty);
            if (string.IsNullOrEmpty(pid) || !items.ContainsKey(pid)) {
                continue;
            }
            ShopListItem item = null;
            if (items.TryGetValue(pid, out item)) {
                // A missing price keeps the server price.
                item.price = json.GetString("price", item.price);
            } else {
                Debug.LogError("Unknow product:" + pid);
            }
        }
        isOfficialBack = true;
    }

    /// <summary>
    /// The show list is the array stored under the empty key; the hidden list starts empty and is
    /// filled by ResolutionOtherList.
    /// </summary>
    private Dictionary<propShowType, List<ShopListItem>> ResolutionDiamonds(JsonData data) {
        Dictionary<propShowType, List<ShopListItem>> diamondLists = new Dictionary<propShowType, List<ShopListItem>>();
        diamondLists[propShowType.show] = BuildListItem(data.GetArray(string.Empty));
        diamondLists[propShowType.hiden] = new List<ShopListItem>();
        return diamondLists;
    }

    /// <summary>
    /// Builds one list per array key of the response, skipping the empty key (diamonds), "other",
    /// and non-array or empty values; an empty object gives an empty dictionary.
    /// </summary>
    private Dictionary<string, List<ShopListItem>> Resolution(JsonData data) {
        Dictionary<string, List<ShopListItem>> lists = new Dictionary<string, List<ShopListItem>>();
        if (data.Count <= 0) {
            return lists;
        }
        foreach (string key in data.Keys) {
            if (key.Equals(string.Empty) || key.Equals("other")
                || (data[key].IsArray == false || data[key].Count <= 0)
            ) {
                continue;
            }
            lists[key] = BuildListItem(data.GetArray(key));
        }
        return lists;
    }

    /// <summary>
    /// Wraps each JSON entry in a ShopListItem and indexes it by pid; a null or empty array gives
    /// an empty list.
    /// </summary>
    private List<ShopListItem> BuildListItem(JsonData[] data) {
        List<ShopListItem> list = new List<ShopListItem>();
        if (data == null || data.Length <= 0) {
            return list;
        }

        ShopListItem item;
        for (int i = 0; i < data.Length; i++) {
            item = new ShopListItem(data[i]);
            list.Add(item);
            if (!items.ContainsKey(item.pid)) {
                items.Add(item.pid, item);
            }
        }
        return list;
    }

    /// <summary>
    /// Splits the "other" entries: Diamond items go to the hidden diamond list of payType and the
    /// rest to datas["other"], which is recreated first so that it exists even when the input is
    /// empty.
    /// </summary>
    private void ResolutionOtherList(string payType, JsonData[] data) {
        datas["other"] = new List<ShopListItem>();
        if (data == null || data.Length <= 0) {
            return;
        }
        ShopListItem item;
        for (int i = 0; i < data.Length; i++) {
            item = new ShopListItem(data[i]);
            items[item.pid] = item;
            if (item.buyType == ShopType.Diamond) {
                diamonds[payType][propShowType.hiden].Add(item);
            } else {
                datas["other"].Add(item);
            }
        }
    }

    /// <summary>
    /// Joins all indexed pids with commas in dictionary order, for example "p1,p2,p3"; with no
    /// items it returns an empty string.
    /// </summary>
    private string GetOfficialParam() {
        string param = string.Empty;
        foreach (ShopListItem item in items.Values) {
            if (string.IsNullOrEmpty(param)) {
                param = item.pid;
            } else {
                param = string.Format("{0},{1}", param, item.pid);
            }
        }
        return param;
    }

    /// <summary>
    /// Never returns null: an empty type gives the official show diamonds and any other type gives
    /// that category; a missing entry gives a new empty list, while a found one is the stored list
    /// itself.
    /// </summary>
    public static List<ShopListItem> GetItemList(string type) {
        if (type.Equals(string.Empty)) {
            if (paymentData.diamonds == null
                || paymentData.diamonds.ContainsKey(official) == false
                || paymentData.diamonds[official].ContainsKey(propShowType.show) == false
                || paymentData.diamonds[official][propShowType.show] == null
            ) {
                return new List<ShopListItem>();
            }
            return paymentData.diamonds[official][propShowType.show];
        }
        if (paymentData.datas == null
            || paymentData.datas.ContainsKey(type) == false
        ) {
            return new List<ShopListItem>();
        }
        List<ShopListItem> list = paymentData.datas[type];
        if (list == null) {
            list = new List<ShopListItem>();
        }
        return list;
    }

    /// <summary>
    /// Returns the first Wanted item in pid-index order, or null.
    /// </summary>
    public static ShopListItem GetWanted() {
        if (paymentData.items == null) {
            return null;
        }
        foreach (ShopListItem entry in paymentData.items.Values) {
            if (entry.buyType == ShopType.Wanted) {
                return entry;
            }
        }
        return null;
    }

    public static ShopListItem GetItemByPid(string pid) {
        ShopListItem item = null;
        paymentData.items.TryGetValue(pid, out item);
        return item;
    }

    /// <summary>
    /// Searches only the "item" category for a Prop whose subItem is "vip".
    /// </summary>
    public static ShopListItem GetVIP(string payType = official) {
        List<ShopListItem> items = GetItemList("item");
        foreach (ShopListItem item in items) {
            if (item.buyType == ShopType.Prop && item.subItem.Equals("vip")) {
                return item;
            }
        }
        return null;
    }

    public static ShopListItem GetSpeaker(string payType = official) {
        List<ShopListItem> items = GetItemList("item");
        foreach (ShopListItem item in items) {
            if (item.buyType == ShopType.Prop && item.subItem.Equals("speaker")) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike GetVIP and GetSpeaker it matches on subItem alone, whatever the buyType.
    /// </summary>
    public static ShopListItem GetPropItem(string propType, string payType = official) {
        List<ShopListItem> items = GetItemList("item");
        foreach (ShopListItem item in items) {
            if (item.subItem.Equals(propType)) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects "item" entries that are this prop or a package containing it, then orders single
    /// items by buyNum with packages last.
    /// </summary>
    public static ShopListItem[] GetPropItems(string propType, string payType = official) {
        List<ShopListItem> items = GetItemList("item");
        List<ShopListItem> itemList = new List<ShopListItem>();
        foreach (ShopListItem item in items) {
            if (item.subItem == propType || (item.buyItems != null && item.buyItems.ContainsKey(propType))) {
                itemList.Add(item);
            }
        }

        itemList.Sort(SortPropItem);
        return itemList.ToArray();
    }

    /// <summary>
    /// Multi-item packages sort last, and the rest sort by buyNum ascending; equal items compare 0.
    /// </summary>
    private static int SortPropItem(ShopListItem item1, ShopListItem item2) {
        if (item1.buyItems != null && item1.buyItems.Count > 1) {
            return (item2.buyItems != null && item2.buyItems.Count > 1) ? 0 : 1;
        }
        if (item2.buyItems != null && item2.buyItems.Count > 1) {
            return -1;
        }
        if (item2.buyNum > item1.buyNum) {
            return -1;
        }
        return item2.buyNum == item1.buyNum ? 0 : 1;
    }

    /// <summary>
    /// Picks the money pack for the shortfall need = money - user money, where a pack gives buyNum
    /// times quickDis if above 1, else dis if above 1, else 1; for example 1000 at quickDis 1.5
    /// gives 1500. An exact match returns at once; otherwise PickItem4Need keeps the best so far
    /// across "money" and the Money items of "other".
    /// </summary>
    public static ShopListItem GetItemByMoney4QuickPay(long money) {
        long need = money - Global.userData.money;
        ShopListItem needItem = null;

        long amount;
        foreach (ShopListItem item in GetItemList("money")) {
            amount = Mathf.RoundToInt(item.buyNum * (item.quickDis > 1 ? item.quickDis : (item.dis > 1 ? item.dis : 1)));
            if (amount == need) {
                return item;
            }
            needItem = PickItem4Need(need, needItem, item, amount);
        }
        foreach (ShopListItem item in GetItemList("other")) {
            if (item.buyType != ShopType.Money) {
                continue;
            }
            amount = Mathf.RoundToInt(item.buyNum * (item.quickDis > 1 ? item.quickDis : (item.dis > 1 ? item.dis : 1)));
            if (amount == need) {
                return item;
            }
            needItem = PickItem4Need(need, needItem, item, amount);
        }
        return needItem;
    }

    /// <summary>
    /// Prefers the smallest pack that covers need, else the largest one below it. With need 1200, a
    /// kept 1000 is swapped for 1500 (more while short), then 1500 is swapped for 1300 (still
    /// covers, smaller). The kept amount is worked out before either test, so at most one swap
    /// happens per call.
    /// </summary>
    static ShopListItem PickItem4Need(long need, ShopListItem needItem, ShopListItem item, long itemAmount) {
        if (needItem == null) { needItem = item; }
        long needItemAmount = Mathf.RoundToInt(needItem.buyNum * (needItem.quickDis > 1 ? needItem.quickDis : (needItem.dis > 1 ? needItem.dis : 1)));
        if (needItemAmount < need && needItemAmount < itemAmount) {
            needItem = item;
        }
        if (needItemAmount > need && needItemAmount > itemAmount && itemAmount > need) {
            needItem = item;
        }
        return needItem;
    }

    /// <summary>
    /// Finds the energy pack whose buyNum equals the user's buyNum, else the nearest below and
    /// above, searching "tili" and the Energy items of "other"; null when neither exists.
    /// </summary>
    public static ShopListItem NeedItemByTili() {
        ShopListItem smallItem = null;
        ShopListItem bigItem = null;
        foreach (ShopListItem item in GetItemList("tili")) {
            if (item.buyNum == Global.userData.buyNum) {
                return item;
            }
            if (item.buyNum < Global.userData.buyNum) {
                if (smallItem == null || item.buyNum > smallItem.buyNum) {
                    smallItem = item;
                }
            }
            if (item.buyNum > Global.userData.buyNum) {
                if (bigItem == null || item.buyNum < bigItem.buyNum) {
                    bigItem = item;
                }
            }
        }
        foreach (ShopListItem item in GetItemList("other")) {
            if (item.buyType != ShopType.Energy) {
                continue;
            }
            if (item.buyNum == Global.userData.buyNum) {
                return item;
            }
            if (item.buyNum < Global.userData.buyNum) {
                if (smallItem == null || item.buyNum > smallItem.buyNum) {
                    smallItem = item;
                }
            }
            if (item.buyNum > Global.userData.buyNum) {
                if (bigItem == null || item.buyNum < bigItem.buyNum) {
                    bigItem = item;
                }
            }
        }
        if (smallItem == null && bigItem == null) {
            return null;
        }
        if (smallItem == null) {
            return bigItem;
        }
        if (bigItem == null) {
            return smallItem;
        }
        // A tie goes to the larger pack: with the user at 50 and packs of 40 and 60, both
        // distances are 10, so 60 is returned.
        return Mathf.Abs(Global.userData.buyNum - smallItem.buyNum) < Mathf.Abs(Global.userData.buyNum - bigItem.buyNum) ? smallItem : bigItem;
    }

    /// <summary>
    /// Adds a dollar sign to bare numbers off Tencent: "4.99" becomes "$4.99", while a price that
    /// already has a currency sign is returned as is.
    /// </summary>
    public static string FormatPrice(string price) {
        string str = string.Empty;
        if (Global.platform != Platform.Tencent && Regex.Match(price, @"^[\d,\.]+$") != Match.Empty) {
            str = string.Format("${0}", price);
        } else {
            str = price;
        }
        return str;
    }

    /// <summary>
    /// Non-official types are ready once datas holds a non-null list for them; the official check
    /// inside the last clause is never reached there, as official returns earlier.
    /// </summary>
    public static bool IsDataBack(string payType = official) {
        if (payType.Equals(official)) {
            return paymentData.isOfficialBack;
        }
        return paymentData.datas.ContainsKey(payType)
            && paymentData.datas[payType] != null
            && (payType.Equals(official) ? paymentData.isOfficialBack : true);
    }

    /// <summary>
    /// A count of 0 means the item's own buyNum; packages give one line per contained prop, and a
    /// buyType not listed gives null.
    /// </summary>
    public static string GetItemDesc(ShopListItem item, long count = 0L) {
        if (count == 0L) {
            count = item.buyNum;
        }
        switch (item.buyType) {
            case ShopType.Money:
                return Utils.FormatNum(count);
            case ShopType.Energy:
                return string.Format(Language.GetText("UI.shop.spin"), count);
            case ShopType.Diamond:
                return string.Format("{0}颗钻石", count);
            case ShopType.Prop:
            case ShopType.Wanted:
                return string.Format(PropertyUtils.PropertyName4Shop(item.subItem), count);
            case ShopType.Package:
                if (item.buyItems != null) {
                    List<string> lines = new List<string>();
                    foreach (string key in item.buyItems.Keys) {
                        lines.Add(string.Format(PropertyUtils.PropertyName4Shop(key), item.buyItems[key]));
                    }
                    return string.Join("\n", lines.ToArray());
                }
                return string.Empty;
        }
        return null;
    }

    /// <summary>
    /// Highest multiplier over all indexed items using the same quickDis/dis rule as quick pay; it
    /// is 0 when no items are loaded and at least 1 otherwise.
    /// </summary>
    public static float GetMaxShopDiscount() {
        float dis = 1f;
        float maxDis = 0.0f;
        foreach (ShopListItem item in paymentData.items.Values) {
            dis = item.quickDis > 1 ? item.quickDis : (item.dis > 1 ? item.dis : 1);
            if (dis > maxDis) {
                maxDis = dis;
            }
        }
        return maxDis;
    }
}
