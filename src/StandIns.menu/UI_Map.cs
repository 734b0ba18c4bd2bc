using System.Collections;
using UnityEngine;

/// <summary>
/// The map screen (menu area's stand-in for src/UI_Map.cs: only what the menu calls).
/// </summary>
public class UI_Map : MonoBehaviour
{
    public static UI_Map Instance;
    static GameAssetRequest request;

    public Popup popup;

    public static IEnumerator Initialize()
    {
        if (Instance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Map/UI_Map");
            yield return request;
            Instance = Instantiate(request.asset as GameObject).GetComponent<UI_Map>();
        }
    }

    public void Show()
    {
        EventCenter.Invoke("WindowChange", new BackInfo(name) { close = () => CoroutineProxy.Start(popup.Hide(false)) });
        CoroutineProxy.Start(popup.Show(false));
    }
}
