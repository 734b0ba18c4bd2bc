/*
 * Loads the screen once, plays its popup's show and only then registers a back entry whose close
 * hides that same popup.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The daily task activity screen.
/// </summary>
public class UIDailyTask : MonoBehaviour
{
    static UIDailyTask instance;
    static GameAssetRequest request;

    public static IEnumerator Show(float delay)
    {
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Activity/UIDailyTask");
            yield return request;
            instance = Instantiate(request.asset as GameObject).GetComponent<UIDailyTask>();
        }
        // The Popup sits on the prefab's root object rather than in a field.
        Popup popup = instance.GetComponent<Popup>();
        yield return popup.Show(false);
        BackInfo back = new BackInfo(instance.name);
        back.close = () => CoroutineProxy.Start(popup.Hide(false));
        EventCenter.Invoke("WindowChange", back);
    }
}
