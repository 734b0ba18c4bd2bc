/*
 * Describes one entry in the friend invitation list, built from a server JSON record. It reads the
 * same keys as MyFriendData, but it always reads star, defaulting to 0. It reduces the numeric
 * status to one of two invitation states.
 */
using LitJson;
using UnityEngine;

public class RelationData
{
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
    /// 好友是否VIP
    /// </summary>
    public bool isVIP;

    /// <summary>
    /// 好友拥有的星星数
    /// </summary>
    public int star;

    /// <summary>
    /// 头像的URL
    /// </summary>
    public string headUrl;

    /// <summary>
    /// 可以看待处理邀请，和我的邀请
    /// </summary>
    public inviteStatus status;

    public RelationData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", 0);
        nick = JsonUtils.GetString(json, "name", string.Empty);
	    friendType = (FriendType)JsonUtils.GetInt(json, "src", 0);
        isVIP = JsonUtils.GetInt(json, "vip", 0) == 1;
        star = JsonUtils.GetInt(json, "star", 0);

        int headIndex = JsonUtils.GetInt(json, "cur_pic", 0);
        // Only a cur_pic of exactly 0, or a missing cur_pic, falls back to the "fbpic" URL. Any
        // other index becomes a "head/N" path.
        if (headIndex == 0)
        {
            headUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
        }
        else
        {
            headUrl = string.Format("head/{0}", headIndex);
        }            

        // 如果status为2 表示接听
        switch (JsonUtils.GetInt(json, "status", 0))
        {
            case 2:
                status = inviteStatus.accept;                
                break;
            // Every value other than 2 becomes notManage, including a missing status, which
            // defaults to 0.
            default:
                status = inviteStatus.notManage;
                break;
        }
    }

    public enum inviteStatus
    {
        notManage, //待处理
        /// <summary>
        /// init is an alias with the same underlying value as notManage.
        /// </summary>
        init = notManage,
        accept //已接受
    }
}
