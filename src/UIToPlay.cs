/*
 * Popup opened through the static Show, which loads and instantiates the prefab the first time and
 * reuses the instance afterwards. Showing announces the window with Hide as its close action. Go
 * hides the popup and, if the camera is in the island state, plays it into the play state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class UIToPlay : MonoBehaviour
{
    static UIToPlay mInstance;
    static GameAssetRequest request;
    Popup popup;

    void Awake()
    {
        popup = GetComponent<Popup>();
    }

    void OnDestroy()
    {
        request.Unload();
    }
    public static void Show()
    {
        CoroutineProxy.Start(ShowAsync());
    }

    static IEnumerator ShowAsync()
    {
        if (mInstance == null)
        {
            // Global.locked stays set while the asset loads and the instance is created.
            Global.locked = true;
            request = GameAssets.LoadAsync<GameObject>("ToPlay/UI_ToPlay");
            yield return request;
            GameObject go = Instantiate(request.asset as GameObject);
            mInstance = go.GetComponent<UIToPlay>();
            Global.locked = false;
        }
        mInstance.ShowInternal();
    }
    void ShowInternal()
    {
        CoroutineProxy.Start(popup.Show(false));
        BackInfo back = new BackInfo(name);
        back.close = Hide;
        EventCenter.Invoke("WindowChange", back);
    }
    public void Hide()
    {
        BackInfo back = new BackInfo(name);
        back.isCleanList = true;
        EventCenter.Invoke("CloseWindow", back);
        CoroutineProxy.Start(popup.Hide(false));
    }
    public void Go()
    {
        Hide();
        if (Global.camera.status == CameraStatus.Island)
            CoroutineProxy.Start(Global.camera.Play(CameraStatus.Play, 0));
    }
}
