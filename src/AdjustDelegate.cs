using UnityEngine;

/// <summary>
/// Reports purchases to the attribution service in the catalogue's currency.
/// </summary>
public static class AdjustDelegate
{
    public static string currency = string.Empty;

    public static void SetRevenue(double amount)
    {
        Debug.Log(string.Format("Revenue {0} {1}", amount, currency));
    }
}
