using UnityEngine;

/// <summary>
/// The quick payment window of the pet screen.
/// </summary>
public class UIPetQuickPayment : MonoBehaviour
{
    static UIPetQuickPayment instance;

    public static void _Hide()
    {
        if (instance != null)
            instance.gameObject.SetActive(false);
    }
}
