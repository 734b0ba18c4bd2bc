using UnityEngine;

/// <summary>
/// Session-wide state shared by every screen: the player's data, the camera, the loaded assets and
/// the flags the UI uses to coordinate popups and input. The boot fills it; Reset brings it back to
/// its state before login.
/// </summary>
public static class Global
{
    public static UserData userData = new UserData();
    public static IslandData islandData = new IslandData();
    public static WheelData wheelData = new WheelData();
    public static TencentUserData tencentUserData;
    public static GlobalAssets assets = new GlobalAssets();
    public static CameraController camera;
    public static Camera uiCamera;
    public static Camera uiEffectCamera;
    public static Island selfIsland;

    public static Platform platform = Platform.Tencent;
    public static GameStatus gameStatus = GameStatus.None;

    /// <summary>
    /// One of the LoginType constants (atLoginType values for the Tencent logins).
    /// </summary>
    public static int loginType = LoginType.None;
    public static bool isGuest = false;
    /// <summary>
    /// Server switch: guests may buy and use wanted orders only when it is on.
    /// </summary>
    public static bool GuestOpenWanted = false;
    /// <summary>
    /// When not empty, replaces the QQ share target URL.
    /// </summary>
    public static string QQTargetUrl = string.Empty;

    /// <summary>
    /// Held by screens while an asynchronous UI step runs, so other input waits.
    /// </summary>
    public static bool locked = false;
    /// <summary>
    /// True while a building is under construction.
    /// </summary>
    public static bool busy = false;
    public static bool isPopup = false;
    public static bool isFindingNewIsland = false;
    public static bool menuButtonVisible = true;
    public static bool mainUIVisible = true;
    public static bool buildButtonVisible = false;
    public static bool activityVisible = true;

    static bool mInteractable = true;
    /// <summary>
    /// False while a popup or the menu is animating; UI input is ignored until it is true again.
    /// </summary>
    public static bool interactable
    {
        get { return mInteractable; }
        set { mInteractable = value; }
    }

    static bool mLoadingActive = false;
    static GameObject loadingObject;
    /// <summary>
    /// Shows or hides the blocking loading overlay (an instance of assets.loadingPrefab on the
    /// shared canvas).
    /// </summary>
    public static bool loadingActive
    {
        get { return mLoadingActive; }
        set
        {
            mLoadingActive = value;
            if (value && loadingObject == null && assets != null && assets.loadingPrefab != null)
            {
                loadingObject = Object.Instantiate(assets.loadingPrefab, CanvasSingleton.GetCanvas(), false);
                loadingObject.name = "Loading";
            }
            if (loadingObject != null)
            {
                loadingObject.SetActive(value);
                if (value) loadingObject.transform.SetAsLastSibling();
            }
        }
    }

    static bool mMaskActive = false;
    static GameObject maskObject;
    /// <summary>
    /// Shows or hides the shared black mask (an instance of assets.secondBlackMask on the shared
    /// canvas) behind popups.
    /// </summary>
    public static bool maskActive
    {
        get { return mMaskActive; }
        set
        {
            mMaskActive = value;
            if (value && maskObject == null && assets != null && assets.secondBlackMask != null)
            {
                maskObject = Object.Instantiate(assets.secondBlackMask, CanvasSingleton.GetCanvas(), false);
                maskObject.name = "BlackMask";
                maskObject.transform.SetAsFirstSibling();
            }
            if (maskObject != null)
            {
                maskObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Back to the state before login (called on logout). The camera, assets and platform stay.
    /// </summary>
    public static void Reset()
    {
        userData = new UserData();
        islandData = new IslandData();
        wheelData = new WheelData();
        tencentUserData = null;
        selfIsland = null;
        gameStatus = GameStatus.None;
        loginType = LoginType.None;
        isGuest = false;
        GuestOpenWanted = false;
        locked = false;
        busy = false;
        isPopup = false;
        isFindingNewIsland = false;
        menuButtonVisible = true;
        mainUIVisible = true;
        buildButtonVisible = false;
        activityVisible = true;
        interactable = true;
        loadingActive = false;
        maskActive = false;
    }
}
