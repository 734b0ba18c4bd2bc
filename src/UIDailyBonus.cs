using System.Collections;
using UnityEngine;

/// <summary>
/// Stand-in of the menu area's daily bonus screen: only the members the shop calls.
/// </summary>
public class UIDailyBonus : MonoBehaviour
{
    static UIDailyBonus instance;
    static GameAssetRequest request;

    public static IEnumerator Show(bool fromLogin)
    {
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Activity/UIDailyBonus");
            yield return request;
            instance = Instantiate(request.asset as GameObject).GetComponent<UIDailyBonus>();
        }
        Popup popup = instance.GetComponent<Popup>();
        yield return popup.Show(false);
        BackInfo back = new BackInfo(instance.name);
        back.close = () => CoroutineProxy.Start(popup.Hide(false));
        EventCenter.Invoke("WindowChange", back);
    }
}
