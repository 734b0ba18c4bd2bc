/*
 * Builds one shop entry from server JSON. Common fields are read for every entry, with defaults
 * such as 1 for both discounts. How the reward amount is read depends on buyType: a plain count
 * for diamond, money and energy items, and the first key of buyItem for wanted and prop items.
 * First-pay packs read money, energy and an optional item map, and packages read a full item map.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;


public class ShopListItem
{
    /// <summary>
    /// Key of the granted property; it stays empty unless the entry names one.
    /// </summary>
    public string subItem = string.Empty;

    public string image;
    public ShopType buyType;
    public int buyNum;
    public long buyMoney;
    public int buyTili;
    public string srcPrice;
    public Dictionary<string, int> buyItems;

    public string pid;
    public string price;
    public float dis;
    public float quickDis;
    public saleType sale;
    public double adjustAmount;// adjust sdk need price

    public ShopListItem(JsonData json)
    {
        pid = JsonUtils.GetString(json, "pid", string.Empty);
        // A missing buyType becomes ShopType.None, which matches no case below and leaves the
        // amount at zero.
        buyType = (ShopType)JsonUtils.GetInt(json, "buyType", (int)ShopType.None);
        price = JsonUtils.GetString(json, "price", string.Empty);
        image = JsonUtils.GetString(json, "image", string.Empty);
        dis = JsonUtils.GetFloat(json, "dis", 1f);
        quickDis = JsonUtils.GetFloat(json, "quickDis", 1f);
        adjustAmount = JsonUtils.GetDouble(json, "adPrice", 0);
        JsonData items = JsonUtils.GetJson(json, "buyItem");
        switch (buyType)
        {
            case ShopType.Diamond:
            case ShopType.Money:
            case ShopType.Energy:
                buyNum = JsonUtils.GetInt(json, "buyNum", 0);
                break;
            case ShopType.Wanted:
                if (items != null)
                {
                    // Only the first key of buyItem is used; for example, an object with fish set
                    // to 5 gives subItem fish and buyNum 5.
                    foreach (string key in items.Keys)
                    {
                        subItem = key;
                        buyNum = JsonUtils.GetInt(items, key, 0);
                        break;
                    }
                }
                break;
            case ShopType.FirstPay:
                buyMoney = JsonUtils.GetLong(json, "buyMoney", 0);
                buyTili = JsonUtils.GetInt(json, "buyTili", 0);
                srcPrice = JsonUtils.GetString(json, "srcPrice", string.Empty);
                // An array-valued buyItem is ignored for first-pay packs, leaving buyItems null.
                if (items != null && items.GetJsonType() != JsonType.Array)
                {
                    buyItems = new Dictionary<string, int>();
                    foreach (string key in items.Keys)
                    {
                        buyItems.Add(key, JsonUtils.GetInt(items, key, 0));
                    }
                }
                break;
            case ShopType.Prop:
                if (items != null)
                {
                    foreach (string key in items.Keys)
                    {
                        subItem = key;
                        buyNum = JsonUtils.GetInt(items, key, 0);
                        break;
                    }
                }
                break;
            case ShopType.Package:
                // A package's name is read from package and defaults to fish_heart.
                subItem = JsonUtils.GetString(json, "package", "fish_heart");
                if (items != null)
                {
                    buyItems = new Dictionary<string, int>();
                    foreach (string key in items.Keys)
                    {
                        buyItems.Add(key, JsonUtils.GetInt(items, key, 0));
                    }
                }
                break;
        }
        // Flag values outside the range are clamped between saleType.None and saleType.Discount.
        sale = (saleType)Mathf.Clamp(JsonUtils.GetInt(json, "flag", (int)saleType.None), (int)saleType.None, (int)saleType.Discount);
    }
}
