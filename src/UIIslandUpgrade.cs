using System.Collections;
using UnityEngine;

/// <summary>
/// The island building screen, opened from the menu's Build item; also what other screens ask of
/// it: how many lots can be built and whether the build button over the island (its head) shows.
/// </summary>
public class UIIslandUpgrade : MonoBehaviour
{
    /// <summary>
    /// Lots the player can build now; the menu shows it as a badge.
    /// </summary>
    public static int canBuildNum = 0;

    static UIIslandUpgrade mInstance;
    static GameAssetRequest request;

    public Popup popup;

    /// <summary>
    /// Shows or hides the build button over the island; Global.buildButtonVisible follows it.
    /// </summary>
    public static void SetHeadVisible(bool visible)
    {
        Global.buildButtonVisible = visible;
    }

    public static void Show(System.Action onClose)
    {
        CoroutineProxy.Start(ShowInternal());
    }

    static IEnumerator ShowInternal()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("IslandUpgrade/UI_IslandUpgrade");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIIslandUpgrade>();
        }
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
