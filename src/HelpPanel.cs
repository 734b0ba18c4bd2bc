/*
 * Shows the help panel over the settings panel. Show loads the prefab once and keeps the instance.
 * It then registers Hide as the back action through WindowChange and tells SettingsPanel a child
 * is open before the popup animates in. Hide reverses those steps.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Child panel of the settings showing the help pages; the settings panel dims behind it.
/// </summary>
public class HelpPanel : MonoBehaviour
{
    static HelpPanel mInstance;
    static GameAssetRequest request;

    public Popup popup;

    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Settings/HelpPanel");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<HelpPanel>();
        }
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, info);
        SettingsPanel.OnChildShow(true);
        yield return mInstance.popup.Show(false);
    }

    public static void Hide()
    {
        // Returning when the panel is not loaded or not visible keeps repeated Hide calls from
        // sending CloseWindow and OnChildHide twice.
        if (mInstance == null || !mInstance.popup.visible) return;
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, new BackInfo(mInstance.name));
        SettingsPanel.OnChildHide(true);
        CoroutineProxy.Start(mInstance.popup.Hide(false));
    }
}
