/// <summary>
/// The bridge to the iOS store: hands purchases to the store, whose answer comes back as
/// "PaymentDelivery".
/// </summary>
public static class IOSNative
{
    public static void Buy(string pid)
    {
        Store.Buy(pid, string.Empty);
    }

    public static void FinishTransaction(string key)
    {
        Store.Finish(key);
    }

    public static void QueryProductInfo(string[] skus)
    {
        Store.QueryProducts(skus);
    }
}
