using System;
using UnityEngine;

/// <summary>
/// The quick payment popup (stand-in until the shop's own screen is in).
/// </summary>
public class UIQuickPayment : MonoBehaviour
{
    public static void Show(ShopType type, Action alternative, long money)
    {
        new GameObject("UIQuickPayment").transform.SetParent(CanvasSingleton.GetCanvas(), false);
    }
}
