/*
 * Shows the leaderboard popup. Initialize loads the prefab once and keeps the instance.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The leaderboards; type 1 is the guest's board, 2 the friends' board.
/// </summary>
public class LeaderboardPanel : MonoBehaviour
{
    static LeaderboardPanel mInstance;
    static GameAssetRequest request;

    public Popup popup;

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Leaderboard/LeaderboardPanel");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<LeaderboardPanel>();
        }
    }

    /// <summary>
    /// Runs ShowInternal through CoroutineProxy, so code that is not a coroutine can open the
    /// panel.
    /// </summary>
    public static void Show(int type)
    {
        CoroutineProxy.Start(ShowInternal());
    }

    static IEnumerator ShowInternal()
    {
        // Initialize comes first because mInstance is still null before the first load.
        yield return Initialize();
        BackInfo info = new BackInfo(mInstance.name);
        info.close = Hide;
        EventCenter.Invoke(NoticeListenerDefine.WindowChange, info);
        yield return mInstance.popup.Show(false);
    }

    public static void Hide()
    {
        // Skipping a panel that is missing or already hidden keeps CloseWindow from being sent
        // twice.
        if (mInstance == null || !mInstance.popup.visible) return;
        EventCenter.Invoke(NoticeListenerDefine.CloseWindow, new BackInfo(mInstance.name));
        CoroutineProxy.Start(mInstance.popup.Hide(false));
    }
}
