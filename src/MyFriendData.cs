/*
 * Describes one friend entry. It is built either from a server JSON record or, with the bool
 * constructor, as a built-in system entry for free spins. The canGet and canSend properties read
 * the spin bit flags kept in spinStatus, so both constructors must set those bits consistently.
 */
using UnityEngine;
using System;
using LitJson;

public class MyFriendData{
    /// <summary>
    /// 用户ID
    /// </summary>
    public int uid;
    /// <summary>
    /// 用户名
    /// </summary>
    public string nick;
    /// <summary>
    /// 好友类型
    /// </summary>
    public FriendType friendType;
    /// <summary>
    /// 平台账号ID
    /// </summary>
    public string platformID;
    /// <summary>
    /// 旋转情况 0x01 我给别人过旋转 0x02 可以领取旋转 0x04 今日已领取旋转
    /// </summary>
    public char spinStatus;
    /// <summary>
    /// 好友是否VIP
    /// </summary>
    public bool isVIP;
    /// <summary>
    /// 是否有星星信息字段
    /// </summary>
    public bool hasStarInfo;
    /// <summary>
    /// 好友拥有的星星数
    /// </summary>
    public int star;
    /// <summary>
    /// 头像的URL
    /// </summary>
    public string headUrl;


    public MyFriendData(bool canClaimBoom)
    {
        uid = 0;
        nick = Language.GetText("UI.FreeSpins.Boom");
        friendType = FriendType.system;
        platformID = String.Empty;
        // This system entry starts with bits 0x01 and 0x02, which makes canSend false. Adding 0x04
        // when the claim is not allowed makes canGet false. For example, 0x03 has canGet true, and
        // 0x07 has canGet false.
        spinStatus = (char)(0x01 | 0x02);

        if (!canClaimBoom)
            spinStatus = (char) (spinStatus | 0x04);

        isVIP = false;
        headUrl = "head/30";

        hasStarInfo = false;
    }

    public MyFriendData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", 0);
        // Server keys map as follows: "name" to nick, passed through Utils.ConvertText; "src" to
        // friendType; "siteuid" to platformID; "status" to the spin bits; and "vip" counts as VIP
        // only when it equals 1.
        nick = Utils.ConvertText(JsonUtils.GetString(json, "name", String.Empty));
        friendType = (FriendType)JsonUtils.GetInt(json, "src", 0);
        platformID = JsonUtils.GetString(json, "siteuid", String.Empty);
        spinStatus = (char)JsonUtils.GetInt(json, "status", 0);
        isVIP = JsonUtils.GetInt(json, "vip", 0) == 1;
        
        // A positive cur_pic selects a built-in avatar path. For example, 7 gives "head/7". Zero
        // or a missing value falls back to the "fbpic" URL.
        int index = JsonUtils.GetInt(json, "cur_pic", 0);
        if (index > 0)
        {
            headUrl = string.Format("head/{0}", index);
        }
        else
        {
            headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
        }        

        hasStarInfo = json.Keys.Contains("star");
        if (hasStarInfo)
        {
            star = JsonUtils.GetInt(json, "star", 0);
        }
    }

    public bool canGet
    {
        // True only when the "can claim" bit 0x02 is set and the "claimed today" bit 0x04 is
        // clear.
        get { return (spinStatus & 0x02) > 0 && (spinStatus & 0x04) == 0; }
    }

    public bool canSend
    {
        get { return (spinStatus & 0x01) == 0; }
    }
}
