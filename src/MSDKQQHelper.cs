/*
 * Forwards profile, friend and share calls to WGPlatform for QQ. Friend messages and structured
 * shares carry a jump URL built from the app id, the source (iphoneqq on iOS, androidqq
 * elsewhere), a tag naming the message kind and the player's open id. Structured messages go to a
 * chat session and photos go to QZone.
 */
using UnityEngine;
using Msdk;

public class MSDKQQHelper : MSDKHelper
{
    public const string QQAppID = "YOUR_QQ_APP_ID";

    private string _source = string.Empty;

    private string _openid = string.Empty;

    public MSDKQQHelper()
    {
        _source = Application.platform == RuntimePlatform.IPhonePlayer ? "iphoneqq" : "androidqq";
    }

    /// <summary>
    /// Reads the open id from the SDK login record on first use and caches it once non-empty; while
    /// the record is null or its id is empty, every access asks again.
    /// </summary>
    public string OpenID
    {
        get
        {
            if (string.IsNullOrEmpty(_openid))
            {
                var loginRet = WGPlatform.Instance.WGGetLoginRecord();
                if (loginRet != null)
                    _openid = loginRet.open_id;
            }
            return _openid;
        }
    }

    public string GetQQTargetUrl(string tag = "")
    {
        // A non-empty Global.QQTargetUrl replaces the built URL, so tag and open id are then
        // ignored.
        if (!string.IsNullOrEmpty(Global.QQTargetUrl))
            return Global.QQTargetUrl;
        
        // For example, on Android with tag "gameobj.msg_heart" the query holds
        // from=androidqq&ADTAG=gameobj.msg_heart&originuin=<open id>.
        return string.Format("http://gamecenter.qq.com/gcjump?appid={0}&pf=invite&plat=qq&from={1}&ADTAG={2}&originuin={3}&gamedata=gd&platformdata=pd", 
            QQAppID, _source, tag, OpenID);
    }

    public override void GetUserInfo()
    {
        WGPlatform.Instance.WGQueryQQMyInfo();
    }

    public override void GetFriendList()
    {
        WGPlatform.Instance.WGQueryQQGameFriendsInfo();
    }

    public override void SendToFriend(string openid, string title, string desc, string feedType)
    {
        // feedType only selects the picture URL through Utils.GetSharePicUrl.
        WGPlatform.Instance.WGSendToQQGameFriend(1, openid, title, desc, GetQQTargetUrl("gameobj.msg_heart"), Utils.GetSharePicUrl(feedType), string.Empty,  string.Empty, string.Empty);
    }

    public override void ShareStructMsg(string title, string desc, byte[] imgData, int imgDataLen)
    {
        WGPlatform.Instance.WGSendToQQ(eQQScene.QQScene_Session, title, desc, GetQQTargetUrl("gameobj.msg_invite"), imgData, imgDataLen);
    }

    public override void ShareStructMsg(string title, string desc, string imgPath, int imgPathLen)
    {
        WGPlatform.Instance.WGSendToQQ(eQQScene.QQScene_Session, title, desc, GetQQTargetUrl("gameobj.msg_invite"), imgPath, imgPathLen);
    }
    
    public override void SharePhoto(byte[] imgData, int imgDataLen)
    {
        WGPlatform.Instance.WGSendToQQWithPhoto(eQQScene.QQScene_QZone, imgData, imgDataLen);
    }

    public override void SharePhoto(string imgFilePath)
    {
        WGPlatform.Instance.WGSendToQQWithPhoto(eQQScene.QQScene_QZone, imgFilePath);
    }
}
