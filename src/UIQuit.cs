/*
 * Shows a quit and logout dialog, loading its prefab "Quit/UI_Quit" on first use. Show and
 * ShowForce run ShowPanel through CoroutineProxy. The new instance's Awake stores itself in
 * uiQuit, wires the buttons and parents itself to the canvas, and TweenPanel then plays the popup.
 * isCalling drops further calls until TweenPanel runs. In forced mode the close and logout buttons
 * are hidden, closing is refused and no window events are sent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Holoville.HOTween;

public class UIQuit : MonoBehaviour
{
    /// <summary>
    /// Static and set by whichever Show ran last, so it also governs later clicks on the same
    /// instance.
    /// </summary>
    public static bool isForce = false;

    [SerializeField]
    private Popup popup;

    [SerializeField]
    private Button logout;

    [SerializeField]
    private Button quit;

    [SerializeField]
    private Button fork;

    private static UIQuit uiQuit;
    /// <summary>
    /// Cleared in TweenPanel after both showing and hiding.
    /// </summary>
    private static bool isCalling = false;

    private Tweener tweener;

    private RectTransform rect;

    private static GameAssetRequest request;

    void Awake()
    {
        uiQuit = this;

        rect = transform as RectTransform;

        quit.onClick.AddListener(OnQuitClick);
        logout.onClick.AddListener(OnLogoutClick);
        GetComponent<Button>().onClick.AddListener(OnClickBlock);
        fork.onClick.AddListener(OnClickBlock);

        transform.SetParent(CanvasSingleton.GetCanvas(), false);
    }

    void OnEnable()
    {
        fork.gameObject.SetActive(!isForce);
        // Logout is also hidden on the login screen.
        logout.gameObject.SetActive(!isForce && Global.gameStatus != GameStatus.Login);
    }

    void OnQuitClick()
    {
        Application.Quit();
    }

    void OnLogoutClick()
    {
        EventCenter.Invoke("Logout");
        OnClickBlock();
    }

    void OnClickBlock()
    {
        if (isForce)
            return;

        TweenPanel(false);
    }

    public static void ShowForce()
    {
        if (!isCalling)
        {
            isForce = true;
            isCalling = true;
            CoroutineProxy.Start(ShowPanel());
        }
    }

    private void SetForceState()
    {
        BackInfo backInfo = new BackInfo(null);
        backInfo.isCleanList = true;
        EventCenter.Invoke("CloseWindow", backInfo);
    }

    public static void Show()
    {
        if (!isCalling)
        {
            isForce = false;
            isCalling = true;
            CoroutineProxy.Start(ShowPanel());
        }
    }

    private static IEnumerator ShowPanel()
    {      
        if(uiQuit == null)
            yield return Init();

        // Waits one frame before tweening, even when the panel already exists.
        yield return 0;

        uiQuit.TweenPanel(true);
    }

    private static IEnumerator Init()
    {
        request = GameAssets.LoadAsync<GameObject>("Quit/UI_Quit");
        yield return request;
        GameObject.Instantiate(request.asset as GameObject);
    }

    void TweenPanel(bool isShow)
    {
        if (!isForce)
        {
            BackInfo backInfo = new BackInfo(gameObject.name);
            backInfo.close = OnClickBlock;
            // Showing sends WindowChange with isCleanList false; hiding sends CloseWindow with it
            // true; both pass OnClickBlock as the close action.
            backInfo.isCleanList = !isShow;
            EventCenter.Invoke(isShow ? "WindowChange" : "CloseWindow", backInfo);
        }

        var e = isShow ? popup.Show(false) : popup.Hide(false);
        CoroutineProxy.StartWithoutStop(e);

        isCalling = false;
    }

    void OnDestroy()
    {
        // The request is static, shared by all instances, and unloaded when the panel is
        // destroyed.
        request.Unload();
    }
}
