/*
 * Popup that asks the player to bind a Facebook account. The static Show loads the prefab once,
 * waits a frame and then opens it. When opening, ShowInternal raises WindowChange with
 * OnNotNowClick as the back action. Awake leaves only the Facebook button visible. Clicking
 * connect raises "BindAccount", and "not now" hides the popup and raises CloseWindow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIWantedConnectFB : MonoBehaviour
{

    private static UIWantedConnectFB mInstance;
    private static GameAssetRequest request;
    public Popup popup;
    public Button connectFBButton;

    public Button weixinButton;
    public Button qqButton;

    void Awake()
    {
        connectFBButton.gameObject.SetActive(true);
        weixinButton.gameObject.SetActive(false);
        qqButton.gameObject.SetActive(false);
    }

    public static IEnumerator Show()
    {
        if (mInstance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_ConnectFB");
            yield return request;

            GameObject prefab = request.asset as GameObject;
            GameObject go = Instantiate(prefab);
            mInstance = go.GetComponent<UIWantedConnectFB>();
        }

        yield return 0;
        // Show finishes only when the popup's show animation and the WindowChange notice are done.
        yield return mInstance.ShowInternal();
    }

    IEnumerator ShowInternal()
    {
        transform.SetAsLastSibling();
        yield return popup.Show(false);

        BackInfo info = new BackInfo(name);
        info.close = OnNotNowClick;
        EventCenter.Invoke("WindowChange", info);
    }

    public void OnNotNowClick()
    {
        StartCoroutine(popup.Hide(false));
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
    }

    public void OnConnectClick()
    {
        // The argument selects the account type to bind for the BindAccount listener.
        EventCenter.Invoke("BindAccount", (int)AccountManager.Type.Facebook);
    }
    public void OnInviteTencent()
    {

    }

    void OnDestroy()
    {
        request.Unload();
    }
}
