/*
 * Forwards profile, friend and share calls to WGPlatform for WeChat, using a fixed message tag for
 * each kind of call. The string-path overloads of ShareStructMsg and SharePhoto are not
 * overridden, so they fall back to the empty base methods.
 */
using UnityEngine;
using Msdk;

public class MSDKWeiXinHelper : MSDKHelper
{
    private string _inviteTag = "MSG_INVITE";
    private string _heartTag = "MSG_heart_send";
    private string _exceedTag = "MSG_friend_exceed";
    private string _actionApp = "WECHAT_SNS_JUMP_APP";
    
    public MSDKWeiXinHelper()
    {
    }

    public override void GetUserInfo()
    {
        WGPlatform.Instance.WGQueryWXMyInfo();
    }

    public override void GetFriendList()
    {
        WGPlatform.Instance.WGQueryWXGameFriendsInfo();
    }

    public override void SendToFriend(string openid, string title, string desc, string feedType)
    {
        // feedType is not passed on; every friend message uses the heart tag.
        WGPlatform.Instance.WGSendToWXGameFriend(openid, title, desc, string.Empty, string.Empty, _heartTag, string.Empty);
    }

    public override void ShareStructMsg(string title, string desc, byte[] imgData, int imgDataLen)
    {
        WGPlatform.Instance.WGSendToWeixin(title, desc, _inviteTag, imgData, imgDataLen, string.Empty);
    }

    public override void SharePhoto(byte[] imgData, int imgDataLen)
    {
        // Photos go to the WeChat timeline with the exceed tag and the jump-to-app action.
        WGPlatform.Instance.WGSendToWeixinWithPhoto(eWechatScene.WechatScene_Timeline, _exceedTag, imgData, imgDataLen, string.Empty, _actionApp);
    }
}
