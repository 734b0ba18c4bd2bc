/*
 * Loads the first-purchase popup from its asset on first use and keeps it, then shows it after the
 * given delay. It registers the popup with the window stack through a WindowChange event whose
 * close action is Hide. OnSuccess clears model.needShow and closes the window.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The first purchase offer.
/// </summary>
public class UIFirstPay : MonoBehaviour
{
    public class Model
    {
        public bool needShow;
    }

    public static Model model = new Model();
    public static string source = string.Empty;
    static UIFirstPay instance;
    static GameAssetRequest request;

    public Popup popup;

    public static IEnumerator Show(Hashtable args, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Activity/UIFirstPay");
            yield return request;
            instance = Instantiate(request.asset as GameObject).GetComponent<UIFirstPay>();
        }
        yield return instance.popup.Show(false);
        BackInfo back = new BackInfo(instance.name);
        back.close = Hide;
        EventCenter.Invoke("WindowChange", back);
    }

    public static void Hide()
    {
        // Returns when the window was never loaded or is already hidden, so a second Hide sends no
        // extra CloseWindow.
        if (instance == null || !instance.popup.visible)
            return;
        CoroutineProxy.Start(instance.popup.Hide(false));
        EventCenter.Invoke("CloseWindow", new BackInfo(instance.name));
    }

    public static void OnSuccess()
    {
        model.needShow = false;
        Hide();
    }
}
