/*
 * Loads the profile screen once through Initialize and shows it with a back-stack entry whose
 * close action is Hide; show wraps the coroutine so ordinary code can call it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's profile screen, opened from the menu's head.
/// </summary>
public class UIProfile : MonoBehaviour
{
    static UIProfile mInstance;
    static GameAssetRequest request;

    public Popup popup;

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Profile/UI_Profile");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIProfile>();
        }
    }

    public static void show()
    {
        CoroutineProxy.Start(ShowInternal());
    }

    static IEnumerator ShowInternal()
    {
        yield return Initialize();
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        // The back entry is registered before the popup's show animation starts.
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, info);
        yield return mInstance.popup.Show(false);
    }

    public static void Hide()
    {
        // Returns before sending CloseWindow on an unloaded or hidden screen, so Hide can be
        // called repeatedly.
        if (mInstance == null || !mInstance.popup.visible) return;
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, new BackInfo(mInstance.name));
        CoroutineProxy.Start(mInstance.popup.Hide(false));
    }
}
