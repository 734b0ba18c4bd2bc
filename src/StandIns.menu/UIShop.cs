using UnityEngine;

/// <summary>
/// The shop (menu area's stand-in: only what the menu calls).
/// </summary>
public class UIShop : MonoBehaviour
{
    public static void Show(int tab)
    {
        Debug.Log("UIShop: tab " + tab);
    }
}
