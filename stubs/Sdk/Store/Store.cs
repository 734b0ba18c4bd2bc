// Stand-in for the phone stores' billing (Google Play, App Store): every purchase answers unpaid; only a test's own call to Deliver hands the game a signed receipt.
using System.Collections.Generic;
using LitJson;

public static class Store
{
    /// <summary>The store's signing key; the game server stand-in checks receipts with the same key.</summary>
    public const string Key = "local-store-key";

    public static List<string> finished = new List<string>();

    public static void Buy(string sku, string orderId)
    {
        JsonData unpaid = new JsonData();
        unpaid["sku"] = sku;
        unpaid["code"] = "1";
        EventCenter.Invoke("PaymentDelivery", unpaid);
    }

    /// <summary>Called by a test only: the store reports the order paid, with a receipt signed by Key.</summary>
    public static void Deliver(string sku, string orderId)
    {
        JsonData receipt = new JsonData();
        receipt["orderId"] = orderId;
        receipt["productId"] = sku;
        string text = receipt.ToJson();
        JsonData paid = new JsonData();
        paid["sku"] = sku;
        paid["originalJson"] = text;
        paid["Receipt"] = text;
        paid["key"] = orderId;
        paid["signature"] = Utils.StringToMD5(text + Key);
        EventCenter.Invoke("PaymentDelivery", paid);
    }

    public static void Finish(string id)
    {
        finished.Add(id);
    }

    /// <summary>Answers the product query with the skus and no store prices.</summary>
    public static void QueryProducts(string[] skus)
    {
        JsonData list = new JsonData();
        list.SetJsonType(JsonType.Array);
        foreach (string sku in skus)
        {
            JsonData product = new JsonData();
            product["sku"] = sku;
            list.Add(product);
        }
        EventCenter.Invoke("ProductInfoBack", list);
    }
}
