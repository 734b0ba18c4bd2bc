using System.Collections;

/// <summary>
/// The bridge to the Android store: hands purchases to the store, whose answer comes back as
/// "PaymentDelivery".
/// </summary>
public static class AndroidNative
{
    public static void PayGoogle(Hashtable order)
    {
        Store.Buy((string)order["sku"], (string)order["orderId"]);
    }

    public static void FinishTransaction(string sku)
    {
        Store.Finish(sku);
    }

    public static void QueryProductInfo(string[] skus)
    {
        Store.QueryProducts(skus);
    }
}
