/*
 * Loads the puzzle screen on the first call and keeps it, then shows its Popup on every call. Once
 * the popup has shown, it registers a back entry whose close action hides that popup through
 * CoroutineProxy.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The picture puzzle activity screen.
/// </summary>
public class UIPuzzle : MonoBehaviour
{
    static UIPuzzle instance;
    static GameAssetRequest request;

    public static IEnumerator Show()
    {
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Activity/UIPuzzle");
            yield return request;
            instance = Instantiate(request.asset as GameObject).GetComponent<UIPuzzle>();
        }
        Popup popup = instance.GetComponent<Popup>();
        yield return popup.Show(false);
        BackInfo back = new BackInfo(instance.name);
        back.close = () => CoroutineProxy.Start(popup.Hide(false));
        EventCenter.Invoke("WindowChange", back);
    }
}
