using UnityEngine;

/// <summary>
/// The shop (stand-in until the shop's own screen is in): opening it on the spin tab shows it.
/// </summary>
public class UIShop : MonoBehaviour
{
    public static void Show(int tab)
    {
        Debug.Log("UIShop: tab " + tab);
    }

    public static void ShowSpinTab()
    {
        new GameObject("UIShop").transform.SetParent(CanvasSingleton.GetCanvas(), false);
    }
}
