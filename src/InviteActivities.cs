/*
 * After waiting delay seconds, loads the invite prefab once, keeps the instance and shows its
 * popup.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The invite activity screen.
/// </summary>
public class InviteActivities : MonoBehaviour
{
    static InviteActivities instance;
    static GameAssetRequest request;

    public Popup popup;

    public static IEnumerator show(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Activity/InviteActivities");
            yield return request;
            instance = Instantiate(request.asset as GameObject).GetComponent<InviteActivities>();
        }
        // The back entry is registered only after the show animation has finished, so the back
        // action does not exist while the popup opens.
        yield return instance.popup.Show(false);
        BackInfo back = new BackInfo(instance.name);
        back.close = () => CoroutineProxy.Start(instance.popup.Hide(false));
        EventCenter.Invoke("WindowChange", back);
    }
}
