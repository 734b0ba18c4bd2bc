/*
 * Loads the pets screen once and shows it with a back-stack entry whose close action is Hide. The
 * static active flag stays true from ShowPets until Hide.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The pets screen; active while it shows.
/// </summary>
public class UIPet : MonoBehaviour
{
    static UIPet mInstance;
    static GameAssetRequest request;

    public Popup popup;

    public static bool active;

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Pet/UI_Pet");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIPet>();
        }
    }

    public static IEnumerator ShowPets()
    {
        active = true;
        yield return ShowInternal();
    }

    /// <summary>
    /// Back from a pet's detail (such as the shop) to the pets list.
    /// </summary>
    public static IEnumerator FromDetailBack2Pets()
    {
        // Returns the ShowPets coroutine itself, so coming back from a detail sets active and
        // reuses the same show path.
        return ShowPets();
    }

    static IEnumerator ShowInternal()
    {
        // Does nothing more when the screen is already loaded.
        yield return Initialize();
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, info);
        yield return mInstance.popup.Show(false);
    }

    public static void Hide()
    {
        // Leaves active untouched when the screen is not loaded or is already hidden.
        if (mInstance == null || !mInstance.popup.visible) return;
        active = false;
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, new BackInfo(mInstance.name));
        CoroutineProxy.Start(mInstance.popup.Hide(false));
    }
}
