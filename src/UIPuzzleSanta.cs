/*
 * Init loads the christmas puzzle screen on the first call and keeps it, and on every call shows
 * its Popup. It then registers a back entry whose close action hides that popup through
 * CoroutineProxy.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The christmas puzzle activity screen.
/// </summary>
public class UIPuzzleSanta : MonoBehaviour
{
    static UIPuzzleSanta instance;
    static GameAssetRequest request;

    public static IEnumerator Init()
    {
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Activity/UIPuzzleSanta");
            yield return request;
            instance = Instantiate(request.asset as GameObject).GetComponent<UIPuzzleSanta>();
        }
        Popup popup = instance.GetComponent<Popup>();
        yield return popup.Show(false);
        BackInfo back = new BackInfo(instance.name);
        back.close = () => CoroutineProxy.Start(popup.Hide(false));
        EventCenter.Invoke("WindowChange", back);
    }
}
