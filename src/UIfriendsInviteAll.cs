/*
 * Loads this screen once, shows its popup and then registers a back entry. That entry's close
 * action hides the popup and afterwards calls the close callback passed to Show, when there is
 * one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shown when every invite reward has been claimed.
/// </summary>
public class UIfriendsInviteAll : MonoBehaviour
{
    static UIfriendsInviteAll instance;
    static GameAssetRequest request;

    public Popup popup;

    public static void Show(System.Action close = null, bool fromShop = true)
    {
        CoroutineProxy.Start(LoadAndShow(close));
    }

    static IEnumerator LoadAndShow(System.Action close)
    {
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Friends/UIfriendsInviteAll");
            yield return request;
            instance = Instantiate(request.asset as GameObject).GetComponent<UIfriendsInviteAll>();
        }
        yield return instance.popup.Show(false);
        BackInfo back = new BackInfo(instance.name);
        // close is captured per call, so each Show gives its own callback to its back entry.
        back.close = () => { CoroutineProxy.Start(instance.popup.Hide(false)); if (close != null) close(); };
        EventCenter.Invoke("WindowChange", back);
    }
}
