/*
 * Loads the VIP screen once through Initialize. Show waits the given delay, then registers a
 * back-stack entry whose close action is Hide and shows the popup.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The VIP screen.
/// </summary>
public class UIVIP : MonoBehaviour
{
    static UIVIP mInstance;
    static GameAssetRequest request;

    public Popup popup;

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("VIP/UI_VIP");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIVIP>();
        }
    }

    public static IEnumerator Show(System.Action onClose, float delay)
    {
        yield return new WaitForSeconds(delay);
        yield return ShowInternal();
    }

    static IEnumerator ShowInternal()
    {
        // Initialize returns at once when the screen is already loaded.
        yield return Initialize();
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, info);
        yield return mInstance.popup.Show(false);
    }

    public static void Hide()
    {
        // Returns at once when the screen was never loaded or is already hidden, so no extra
        // CloseWindow is sent.
        if (mInstance == null || !mInstance.popup.visible) return;
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, new BackInfo(mInstance.name));
        CoroutineProxy.Start(mInstance.popup.Hide(false));
    }
}
