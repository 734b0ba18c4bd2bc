using System.Collections;
using UnityEngine;

/// <summary>
/// The message centre (menu area's stand-in: only what the menu calls).
/// </summary>
public class UIMessage : MonoBehaviour
{
    public class Model
    {
        public int SystemRewardCount;
    }

    public static Model model = new Model();

    static UIMessage mInstance;
    static GameAssetRequest request;

    public Popup popup;

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("Message/UI_Message");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIMessage>();
        }
    }

    public static void Show(bool system)
    {
        Popup shown = mInstance.popup;
        EventCenter.Invoke("WindowChange", new BackInfo(mInstance.name) { close = () => CoroutineProxy.Start(shown.Hide(false)) });
        CoroutineProxy.Start(mInstance.popup.Show(false));
    }
}
