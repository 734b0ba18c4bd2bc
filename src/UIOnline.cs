/*
 * Loads the online-reward screen once and keeps it, then shows its Popup. After that it registers
 * a back entry whose close action hides that popup, and closing goes through that entry.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The online time reward activity screen.
/// </summary>
public class UIOnline : MonoBehaviour
{
    static UIOnline instance;
    static GameAssetRequest request;

    public static IEnumerator Show()
    {
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Activity/UIOnline");
            yield return request;
            instance = Instantiate(request.asset as GameObject).GetComponent<UIOnline>();
        }
        Popup popup = instance.GetComponent<Popup>();
        yield return popup.Show(false);
        BackInfo back = new BackInfo(instance.name);
        back.close = () => CoroutineProxy.Start(popup.Hide(false));
        EventCenter.Invoke("WindowChange", back);
    }
}
