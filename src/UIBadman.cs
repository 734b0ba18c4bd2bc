using System.Collections;
using UnityEngine;

/// <summary>
/// The bad guys screen: the players who attacked this island.
/// </summary>
public class UIBadman : MonoBehaviour
{
    static UIBadman mInstance;
    static GameAssetRequest request;

    public Popup popup;

    /// <summary>
    /// Set when the wanted list changed, so the screen asks the server again.
    /// </summary>
    public static bool canRequest = true;

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Badman/UI_Badman");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIBadman>();
        }
    }

    public static void Show(int tab)
    {
        CoroutineProxy.Start(ShowInternal());
    }

    static IEnumerator ShowInternal()
    {
        yield return Initialize();
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, info);
        yield return mInstance.popup.Show(false);
    }

    public static void Hide()
    {
        if (mInstance == null || !mInstance.popup.visible) return;
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, new BackInfo(mInstance.name));
        CoroutineProxy.Start(mInstance.popup.Hide(false));
    }
}
