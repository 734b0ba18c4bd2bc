/*
 * Runs Tencent MSDK login for QQ and WeChat as a state machine held in CurLoginStatus, and also
 * handles profile fetch, friend hearts, shares and copying share pictures to Android external
 * storage. Login stores the caller's callbacks. If an earlier success reply left the state at
 * AutoAuth, it fetches the profile at once; otherwise it starts a login from the local record.
 * LoginCallback then moves to full authorization, a QR code or a profile fetch, and
 * RelationCallback delivers the profile that completes the login. Update applies the timeout
 * measured from _loginStartTime. Share replies reach callers through the single _onShareResult
 * slot, so a newer request replaces any pending callback.
 */
using System;
using UnityEngine;
using Msdk;
using System.Collections;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Start is the enum's default, so CurLoginStatus begins there until a Login call or an SDK reply
/// moves it.
/// </summary>
public enum TencentLoginStatus
{
    Start,
    LocalAuth,
    AutoAuth,
    FetchInfo,
    Auth,
    Finish,
    Failed,
}

public class TencentDelegate : MonoBehaviour 
{
    /// <summary>
    /// Update checks this with a post-increment, so the profile request is re-sent on timeouts
    /// while the counter reads 0, 1 and 2; a fourth timeout in FetchInfo fails the login.
    /// </summary>
    private const int FetchInfoMaxReTryTimes = 3;

    public TencentLoginStatus CurLoginStatus;

    private UnityEngine.Events.UnityAction<TencentUserData> _loginSuccessCallback;
    private UnityEngine.Events.UnityAction<bool> _loginFailCallback;

    private static UnityEngine.Events.UnityAction<bool> _PayCallback;

    /// <summary>
    /// 登录开始时间，<=0时说明未登录
    /// </summary>
    private float _loginStartTime;
    /// <summary>
    /// Set on every resume and cleared only by Login. While authorizing, a resume more than 3
    /// seconds old with no reply counts as a cancel.
    /// </summary>
    private float _gameResumeTime;

    /// <summary>
    /// Reset to zero when a login starts and when a profile arrives.
    /// </summary>
    private int _curFetchInfoReTryTimes;

    /// <summary>
    /// Built from CurPlatform by Login and by UpdateGlobalLoginType. It is null for any platform
    /// other than QQ or WeChat, so profile and share calls need one of those platforms first.
    /// </summary>
    private MSDKHelper _msdk;

    /// <summary>
    /// Set by GetUserInfo and never cleared in this class, so after the first request every
    /// non-empty relation reply replaces UserInfo.
    /// </summary>
    private bool _isFetchingUserInfo;

    /// <summary>
    /// 分享回调函数
    /// </summary>
    private Action<bool> _onShareResult;

    /// <summary>
    /// Andorid SD 卡路径
    /// </summary>
    private string _androidSDCardPath = string.Empty;
    
    public static TencentDelegate Instance { get; private set; }

    public Msdk.ePlatform CurPlatform { get; protected set;}

    public Msdk.PersonInfo UserInfo { get; private set; }
    
    void Awake()
    {
        // The last awakened component becomes Instance; OnDestroy clears it.
        Instance = this;
        SetupMSDK();
    }

    void Start()
    {
        StartCoroutine(CopySharePicListToSDCard());
    }

    void OnDestroy()
    {
        Instance = null;

        ClearMSDK();
    }

    private void SetupMSDK()
    {
        WGPlatform.SetPCDebug(true);
        
        // Handlers are attached before Init, so any event raised while the SDK initializes already
        // reaches them.
        MsdkEvent.Instance.LoginEvent += LoginCallback;
        MsdkEvent.Instance.WakeupEvent += WakeupCallback;
        MsdkEvent.Instance.RelationEvent += RelationCallback;
        MsdkEvent.Instance.ShareEvent += ShareCallback;

        WGPlatform.Instance.Init();
    }

    private void ClearMSDK()
    {
        // Detaching the handlers stops MsdkEvent.Instance from calling into a destroyed component.
        MsdkEvent.Instance.LoginEvent -= LoginCallback;
        MsdkEvent.Instance.WakeupEvent -= WakeupCallback;
        MsdkEvent.Instance.RelationEvent -= RelationCallback;
        MsdkEvent.Instance.ShareEvent -= ShareCallback;
    }

    /// <summary>
    /// Returns -1 for platforms other than QQ and WeChat; ConvertToePlatform maps unknown types
    /// back to ePlatform_None.
    /// </summary>
    public static int ConvertToLoginType(Msdk.ePlatform platform)
    {
        switch (platform)
        {
            case Msdk.ePlatform.ePlatform_QQ:
                return (int)atLoginType.LoginType_QQ;
            case Msdk.ePlatform.ePlatform_Weixin:
                return (int)atLoginType.LoginType_WX;
            default:
                return -1;
        }
    }

    public static Msdk.ePlatform ConvertToePlatform(int loginType)
    {
        switch ((atLoginType)loginType)
        {
            case atLoginType.LoginType_QQ:
                return Msdk.ePlatform.ePlatform_QQ;
            case atLoginType.LoginType_WX:
                return Msdk.ePlatform.ePlatform_Weixin;
            default:
                return Msdk.ePlatform.ePlatform_None;
        }
    }

    public void Login(int loginType, UnityEngine.Events.UnityAction<TencentUserData> onSuccess, UnityEngine.Events.UnityAction<bool> onFail, bool isAutoLogin = false)
    {
        Global.userData.UpdateChannelFromTencent();
        // Every login restarts the timeout clock and the retry count. It also clears the resume
        // time, so a resume from before this login cannot trigger the cancel check.
        _loginStartTime = Time.time;
        _gameResumeTime = 0;
        _curFetchInfoReTryTimes = 0;

        _loginSuccessCallback = onSuccess;
        _loginFailCallback = onFail;

        // An unknown loginType gives ePlatform_None, and therefore a null helper.
        CurPlatform = ConvertToePlatform(loginType);
        
        _msdk = MSDKHelper.CreateHelper(CurPlatform);

        // AutoAuth means a success reply arrived before any Login call, so only the profile is
        // fetched; otherwise the SDK login starts from the stored record.
        if (CurLoginStatus == TencentLoginStatus.AutoAuth)
        {
            GetUserInfoOnLogin();
            return;
        }
        LoginWithSDK(true);
    }

    public static WWWForm CreateMsdkLoginForm(TencentUserData user)
    {
        WWWForm form = new WWWForm();
        int loginType = ConvertToLoginType((ePlatform)user.Platform);
        form.AddField("loginType", loginType.ToString());
        form.AddField("openid", user.OpenID);
        form.AddField("accessToken", user.AccessToken);
        form.AddField("gender", user.Gender);
        form.AddField("name", user.NickName);
        form.AddField("pictureLarge", user.PictureLarge);
        // The signature is the MD5 of loginType, openid, accessToken and Config.UserDataKey joined
        // by "|" in that order, e.g. "L|O|T|K" for those four values; changing the order or the
        // separator changes the hash.
        form.AddField("sig", Utils.StringToMD5(string.Format("{0}|{1}|{2}|{3}", loginType, user.OpenID, user.AccessToken, Config.UserDataKey)));
        return form;
    }

    public static void Pay(int saveValue, bool isCanChange, UnityEngine.Events.UnityAction<bool> callback)
    {
        _PayCallback = callback;
    }

    private bool IsOnAuthProcess()
    {
        // LocalAuth and Auth both wait for a login reply. IsOnLoginProcess adds FetchInfo, and
        // only these three states are checked by Update.
        return CurLoginStatus == TencentLoginStatus.Auth || TencentLoginStatus.LocalAuth == CurLoginStatus;
    }

    private bool IsOnLoginProcess()
    {
        return IsOnAuthProcess() || TencentLoginStatus.FetchInfo == CurLoginStatus;
    }

    /// <summary>
    /// A local-record login passes ePlatform_None so the SDK uses its stored session. If that
    /// session has expired, the -2 reply switches to a full Auth on CurPlatform.
    /// </summary>
    private void LoginWithSDK(bool isUseLocalRecord = false)
    {
        _loginStartTime = Time.time;

        if (isUseLocalRecord)
        {
            CurLoginStatus = TencentLoginStatus.LocalAuth;
            WGPlatform.Instance.WGLogin(ePlatform.ePlatform_None);
        }
        else
        {
            CurLoginStatus = TencentLoginStatus.Auth;
            WGPlatform.Instance.WGLogin(CurPlatform);
        }
    }

    /// <summary>
    /// Both callbacks are cleared so the caller hears at most one outcome, and the Failed state
    /// takes the component out of Update's checks.
    /// </summary>
    private void HandleLoginFail(bool isCancel = false)
    {
        CurLoginStatus = TencentLoginStatus.Failed;
        _loginStartTime = 0;
        
        if (_loginFailCallback != null)
            _loginFailCallback(isCancel);
        
        _loginFailCallback = null;
        _loginSuccessCallback = null;
    }

    private void HandleLoginSuccess(Msdk.LoginRet loginRet, Msdk.PersonInfo person)
    {
        CurLoginStatus = TencentLoginStatus.Finish;

        TencentUserData user = TencentUserData.MarkupUser(loginRet, person);
        // The user is published to Global.tencentUserData before the success callback runs.
        Global.tencentUserData = user;
        if (_loginSuccessCallback != null)
            _loginSuccessCallback(user);
        
        _loginFailCallback = null;
        _loginSuccessCallback = null;
    }

    /// <summary>
    /// Rebuilds the helper for the reply's platform and saves the type under "AutoLoginType" in
    /// PlayerPrefs.
    /// </summary>
    private void UpdateGlobalLoginType(int loginType)
    {
        _msdk = MSDKHelper.CreateHelper(CurPlatform);
        Global.loginType = loginType;
        PlayerPrefs.SetInt("AutoLoginType", Global.loginType);
    }

    /// <summary>
    /// 登录后回调函数
    /// </summary>
    /// <param name="ret">登录结果</param>
    private void LoginCallback(LoginRet ret)
    {
        // Every reply first clears the start time; branches that begin a new wait set it again.
        _loginStartTime = 0;

        switch (ret.flag)
        {
            // 用户取消了授权
            case 1001:
            case 2002:
                HandleLoginFail(true);
                break;
            // 本地登录态已失效，需重新授权登录
            case -2:
                // A -2 reply moves to full authorization only from LocalAuth; in any other state
                // it is ignored.
                if (CurLoginStatus == TencentLoginStatus.LocalAuth)
                    LoginWithSDK(false);
                break;
            case 2000:
                //微信登录：获取并展示二维码
                {
                    // The QR-code wait gets a fresh timeout.
                    _loginStartTime = Time.time;
                    WGPlatform.Instance.WGQrCodeLogin(ePlatform.ePlatform_Weixin);
                }
                break;
            // 登录成功
            case 0:
                {
                    // The platform comes from the reply, not from the request, because a
                    // local-record login is started with ePlatform_None.
                    CurPlatform = (ePlatform)ret.platform;
                    int loginType = TencentDelegate.ConvertToLoginType(CurPlatform);
                    if (loginType != Global.loginType)
                        UpdateGlobalLoginType(loginType);

                    // A success reply in Start came without a Login call, so it is only recorded
                    // as AutoAuth for the next Login to use. In FetchInfo, Finish, Failed or
                    // AutoAuth the reply does nothing further.
                    if (CurLoginStatus == TencentLoginStatus.Start)
                        CurLoginStatus = TencentLoginStatus.AutoAuth;
                    else if (IsOnAuthProcess()) 
                    {
                        GetUserInfoOnLogin();
                    }
                }
                break;
            default:
                HandleLoginFail(false);
                break;
        }
    }

    private void WakeupCallback(WakeupRet ret)
    {
    }

    private void RelationCallback(RelationRet ret)
    {
        // Failed or empty relation replies are ignored, and a valid one is used only after a
        // profile request has been made.
        if (ret.flag != 0 || ret.persons == null || ret.persons.Count <= 0)
            return;

        LoginRet loginRet = WGPlatform.Instance.WGGetLoginRecord();

        if (_isFetchingUserInfo)
        {
            HandleUserInfoCallback(loginRet, ret);
        }
    }

    private void GetUserInfo()
    {
        _isFetchingUserInfo = true;

        _msdk.GetUserInfo();
    }

    private void GetUserInfoOnLogin()
    {
        CurLoginStatus = TencentLoginStatus.FetchInfo;
        _loginStartTime = Time.time;
        
        GetUserInfo();
    }

    private void HandleUserInfoCallback(Msdk.LoginRet loginRet, Msdk.RelationRet relationRet)
    {
        if(relationRet.persons.Count <= 0)
            return;

        _curFetchInfoReTryTimes = 0;
        // The first person is taken as the player's profile. It is stored in any state, but only
        // FetchInfo turns it into a completed login.
        UserInfo = relationRet.persons[0];
        if (CurLoginStatus == TencentLoginStatus.FetchInfo)
        {
            HandleLoginSuccess(loginRet, UserInfo);
        }
    }

    /// <summary>
    /// For example, once DefaultTimeout has passed in FetchInfo with the retry count at 0, the
    /// count becomes 1 and the profile is requested again with a fresh start time. A timeout in
    /// LocalAuth or Auth fails the login at once.
    /// </summary>
    void Update()
    {
        if (!IsOnLoginProcess())
            return;

        float curTime = Time.time;
        if(curTime - _loginStartTime > Config.DefaultTimeout)
        {
            if (CurLoginStatus == TencentLoginStatus.FetchInfo && _curFetchInfoReTryTimes++ < FetchInfoMaxReTryTimes)
                 GetUserInfoOnLogin();
            else
                HandleLoginFail(false);
        }
        else if (IsOnAuthProcess() && _gameResumeTime > 0 && curTime - _gameResumeTime > 3)
        {
            HandleLoginFail(true);
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            _gameResumeTime = Time.time;
        }
        else if (IsOnLoginProcess())
        {
            _loginStartTime = Time.time;
        }
    }

    public void OnLogout()
    {
        _loginStartTime = 0;
        WGPlatform.Instance.WGLogout();
    }

    public void PayCallback(string result)
    {
    }

    private void ShareCallback(ShareRet ret)
    {
        // A flag of 0 counts as success. The slot is cleared after one call, so any later replies
        // reach no caller.
        if(_onShareResult != null)
            _onShareResult(ret.flag == 0);

        _onShareResult = null;
    }

    public void SendHeartToFriend(string openid, string title, string desc, string feedType, System.Action<bool> onFinish = null)
    {
        // Replaces any callback still waiting on an earlier share.
        _onShareResult = onFinish;
        _msdk.SendToFriend(openid, title, desc, feedType);
    }

    public void SendHeartToFriend(List<string> openidList, string title, string desc, string feedType, System.Action<bool> onFinish = null)
    {
        StartCoroutine(SendHeartToFriendList(openidList, title, desc, feedType, onFinish));
    }

    /// <summary>
    /// Sends one friend at a time, waiting for each share reply before the next. The final callback
    /// reports true only if every send succeeded.
    /// </summary>
    private IEnumerator SendHeartToFriendList(List<string> openidList, string title, string desc, string feedType, System.Action<bool> onFinish = null)
    {
        // An empty list finishes at once with true, since allSucc starts true and is only ANDed
        // with each reply.
        bool isMoveNext = false;
        bool allSucc = true;
        Action<bool> onSendResult = isSucc =>
        {
            allSucc = allSucc && isSucc;
            isMoveNext = true;
        };

        for (int i = 0; i < openidList.Count; ++i)
        {
            string openid = openidList[i];
            SendHeartToFriend(openid, title, desc, feedType, onSendResult);
            yield return new WaitUntil(() => isMoveNext);
            // Reset before the next send, so the wait needs a fresh reply.
            isMoveNext = false;
        }

        if (onFinish != null)
            onFinish(allSucc);
    }

    /// <summary>
    /// The returned name serves as both the Resources asset name and the external-storage file
    /// suffix; unlisted types fall back to "common".
    /// </summary>
    private string GetPicNameByShareType(TencentShareType type)
    {
        switch (type)
        {
            case TencentShareType.Attack:
                return "attack";
            case TencentShareType.Puzzle:
                return "puzzle";
            case TencentShareType.BOSS:
                return "boss";
            case TencentShareType.WantedOrder:
                return "wanted";
            default:
                return "common";
        }
    }

    public void SharePhoto(TencentShareType type, Action<bool> onShareResult = null)
    {
        _onShareResult = onShareResult;

        string name = GetPicNameByShareType(type);
        
        // WeChat, or any platform on iOS, sends image bytes loaded from Resources; QQ on other
        // platforms passes the path of the copy made at Start.
        if (CurPlatform == ePlatform.ePlatform_Weixin || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            byte[] imgData = GetLocalImgData(name);
            _msdk.SharePhoto(imgData, imgData.Length);
        }
        else
        {
            string imagePath = GetSharePicLocalPath(name);
            _msdk.SharePhoto(imagePath);
        }
    }

    public void InviteFriend(string title, string desc, Action<bool> onShareResult = null)
    {
        _onShareResult = onShareResult;
        if (CurPlatform == Msdk.ePlatform.ePlatform_Weixin || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            byte[] imgData = GetLocalImgData("icon");
            _msdk.ShareStructMsg(title, desc, imgData, imgData.Length);
        }
        else
        {
            string imagePath = GetSharePicLocalPath("icon");
            // The path's string length is passed as the length argument.
            _msdk.ShareStructMsg(title, desc, imagePath, imagePath.Length);
        }
    }

    private string AndroidSDCardPath
    {
        get 
        {
            // The path is fetched once from android.os.Environment and cached. On other platforms
            // it stays empty, so share paths begin with "/syhm_share_".
            if (string.IsNullOrEmpty(_androidSDCardPath) && Application.platform == RuntimePlatform.Android)
            {
                AndroidJavaClass cls_Env = new AndroidJavaClass("android.os.Environment");
                AndroidJavaObject obj_SDPath = cls_Env.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
                _androidSDCardPath = obj_SDPath.Call<string>("getPath");
            }

            return _androidSDCardPath;
        }
    }
    
    private string GetSharePicLocalPath(string type)
    {
        // For example, a root of /sdcard and type "icon" give "/sdcard/syhm_share_icon.jpg".
        return string.Format("{0}/syhm_share_{1}.jpg", AndroidSDCardPath, type);
    }

    private byte[] GetLocalImgData(string name)
    {
        // Share pictures are stored as TextAsset bytes under Resources/TencentShare; a missing
        // asset yields null.
        var txtAsset = Resources.Load<TextAsset>("TencentShare/" + name);
        if (null == txtAsset)
        {
            return null;
        }
        else
        {
            return txtAsset.bytes;
        }
    }

    private void CopyPicToSDCard(string type)
    {
        string path = GetSharePicLocalPath(type);
        
        string iconVersion = UserPrefs.GetString("TencentShareIconVersion", string.Empty);

        // Nothing is copied off Android, nor when the file already exists and the saved version
        // equals Utils.GetFullVersion().
        if (Application.platform != RuntimePlatform.Android || (File.Exists(path) && iconVersion.Equals(Utils.GetFullVersion())))
            return;

        UserPrefs.SetString("TencentShareIconVersion", Utils.GetFullVersion());
        var imgData = GetLocalImgData(type);
        if (null == imgData)
            return;

        // A failed write is only logged as a warning.
        try
        {
            File.WriteAllBytes(path, imgData);
        }
        catch (Exception ex)
        {
            Debug.LogWarning("copy pic to sd card failed:" + ex.Message);
        }
    }

    private IEnumerator CopySharePicListToSDCard()
    {
        // These names cover "icon" plus every name GetPicNameByShareType returns; the copies are
        // spaced 0.1 seconds apart.
        string[] picTypes = { "icon", "attack", "wanted", "boss", "puzzle", "common" };
        foreach (string type in picTypes)
        {
            CopyPicToSDCard(type);
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    public void OpenUrl(string url)
    {
        WGPlatform.Instance.WGOpenUrl(url);
    }
}
