/*
 * Short message popup that closes itself. The first Show loads the prefab asynchronously through
 * Init. Later calls go straight to ShowPanel on the existing instance. Each ShowPanel call stores
 * its callback in the single action field, replacing any pending one, and takes a new showCount
 * token so that only the most recent timer closes the popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIWantedError : MonoBehaviour
{
    private static UIWantedError uiWantedError;
    private Popup popUp;
    private System.Action action;
    private int showCount;

    private static GameAssetRequest request;

    public static void Show(string content, System.Action callback = null)
    {
        if (uiWantedError == null)
        {
            CoroutineProxy.Start(Init(content, callback));
        }
        else
        {
            CoroutineProxy.Start(uiWantedError.ShowPanel(content, callback));
        }
    }

    private static IEnumerator Init(string content,System.Action callback)
    {
        request = GameAssets.LoadAsync<GameObject>("Wanted/UI_WantedError");
        yield return request;

        GameObject prefab = request.asset as GameObject;
        GameObject go = Instantiate(prefab);
        uiWantedError = go.GetComponent<UIWantedError>();
        // popUp is private and not assigned in the editor, so it is taken from the instantiated
        // root object here.
        uiWantedError.popUp = go.GetComponent<Popup>();
        CoroutineProxy.Start(uiWantedError.ShowPanel(content, callback));
    }

    void OnDestroy()
    {
        request.Unload();
    }

    private IEnumerator ShowPanel(string content,System.Action callback)
    {
        action = callback;
        // For example, if two messages arrive close together, they get tokens 1 and 2. When the
        // first timer ends, it sees 1 != 2 and exits without closing or calling back.
        int show = ++showCount;
        while (uiWantedError == null)
            yield return 0;
        transform.SetAsLastSibling();

        BackInfo info = new BackInfo(name);
        info.close = OnBtnBackHide;
        EventCenter.Invoke("WindowChange", info);
        CoroutineProxy.Start(popUp.Show(false));
        // The content goes into the first Text component found under the popup.
        GetComponentInChildren<Text>().text = content;

        transform.SetAsLastSibling();
        // The popup closes itself after 2 seconds; the callback runs once, here or on the back
        // button. A newer message takes the close over with its own timer.
        yield return new WaitForSeconds(2f);
        if (show != showCount) yield break;

        EventCenter.Invoke("CloseWindow", info);
        CoroutineProxy.Start(popUp.Hide(false));
        if (action != null)
        {
            action();
        }
        action = null;
    }

    /// <summary>
    /// Back-button close. It clears action after calling it, so the timer path finds nothing left
    /// to run.
    /// </summary>
    private void OnBtnBackHide()
    {
        StartCoroutine(popUp.Hide(false));
        if (action != null)
        {
            action();
        }
        action = null;
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
    }
}
