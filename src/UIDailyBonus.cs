/*
 * Loads the popup prefab once and keeps it in a shared instance; Show waits for that load,
 * announces the window with Hide as its close action, then plays the popup's show. model lives
 * apart from the instance, so it can be set before the screen is ever loaded.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The daily bonus screen; model.canReward tells whether today's bonus waits.
/// </summary>
public class UIDailyBonus : MonoBehaviour
{
    static UIDailyBonus mInstance;
    static GameAssetRequest request;

    public Popup popup;

    public class Model
    {
        public bool canReward;
    }

    public static Model model = new Model();

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("DailyBonus/UI_DailyBonus");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIDailyBonus>();
        }
    }

    public static IEnumerator Show(bool auto)
    {
        yield return ShowInternal();
    }

    static IEnumerator ShowInternal()
    {
        // Initialize returns at once when the instance already exists.
        yield return Initialize();
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, info);
        yield return mInstance.popup.Show(false);
    }

    public static void Hide()
    {
        // Only a loaded, visible popup sends CloseWindow and starts hiding.
        if (mInstance == null || !mInstance.popup.visible) return;
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, new BackInfo(mInstance.name));
        CoroutineProxy.Start(mInstance.popup.Hide(false));
    }
}
