/*
 * Base class for per-platform social calls. CreateHelper returns the QQ or WeChat subclass and
 * null for any other platform, so callers must check for null. Every virtual method here is empty,
 * so any call a subclass does not override does nothing.
 */
using UnityEngine;

public class MSDKHelper
{
    protected Msdk.ePlatform _platform;

    public static MSDKHelper CreateHelper(Msdk.ePlatform platform)
    {
        if (platform == Msdk.ePlatform.ePlatform_QQ)
            return new MSDKQQHelper();
        else if (platform == Msdk.ePlatform.ePlatform_Weixin)
            return new MSDKWeiXinHelper();

        return null;
    }

    public virtual void GetUserInfo()  { }

    public virtual void GetFriendList() { }

    public virtual void SendToFriend(string openid, string title, string desc, string feedType) { }

    public virtual void ShareStructMsg(string title, string desc, byte[] imgData, int imgDataLen) { }

    public virtual void ShareStructMsg(string title, string desc, string imgPath, int imgPathLen) { }

    public virtual void SharePhoto(byte[] imgData, int imgDataLen) { }

    public virtual void SharePhoto(string imgFilePath) { }
}
