using System.Collections;
using UnityEngine;

/// <summary>
/// The friends screen (menu area's stand-in for src/UIMyFriends.cs.cs: only what the menu calls).
/// </summary>
public class UIMyFriends : MonoBehaviour
{
    public enum showType { none, freeSpins, chatList, privateChat, globalChat, addFriends }

    static UIMyFriends mInstance;
    static GameAssetRequest request;

    public Popup popUp;

    public static IEnumerator Initialize()
    {
        if (mInstance == null)
        {
            request = GameAssets.LoadAsync<GameObject>("MyFriends/UI_MyFriends");
            yield return request;
            mInstance = Instantiate(request.asset as GameObject).GetComponent<UIMyFriends>();
        }
    }

    public static IEnumerator Show(showType type, bool adapt = false, float delay = 0)
    {
        yield return Initialize();
        Popup popup = mInstance.popUp;
        EventCenter.Invoke("WindowChange", new BackInfo(mInstance.name) { close = () => CoroutineProxy.Start(popup.Hide(false)) });
        yield return mInstance.popUp.Show(false);
    }
}
