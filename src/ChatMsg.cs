/*
 * Holds one received chat message: the sender, the request id, a send status and the text, stamped
 * with the time it was built. The text may come wrapped in a JSON envelope, and the constructor
 * unwraps it. GlobalChatMsg parses the same envelope a second time to read the sender's nick,
 * avatar, VIP flag and optional star count.
 */
using System;
using LitJson;
using YIM;

[Serializable]
public class ChatMsg
{
    public ulong requestID;
    public int senderID;

    public string msg;

    public ErrorCode status;
    public int recordTime;

    public ChatMsg(int senderID, ulong requestID, string msg,YIM.ErrorCode status)
    {
        try
        {
            // If the text does not parse, JsonMapper throws JsonException and the catch keeps the
            // raw text. An object with no keys, such as "{}", also keeps the raw text. Otherwise
            // the "msg" field is used, and it becomes empty when that key is absent.
            var json = JsonMapper.ToObject(msg);
            if (json.Keys.Count == 0)
            {
                this.msg = msg;
            }
            else
            {
                this.msg = JsonUtils.GetString(json, "msg", String.Empty);
            }
        }
        catch (JsonException)
        {
            this.msg = msg;
        }
        this.requestID = requestID;
        this.senderID = senderID;
        this.status = status;
        // The time is in Unix seconds at construction, cut down to int.
        recordTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}

public class GlobalChatMsg : ChatMsg
{
    public string nick;
    public string headUrl;
    public bool isVIP;

    public bool hasStarInfo;
    public int star;

    /// <summary>
    /// msg must be the JSON envelope {nick, headUrl, vip, star, msg}; the base keeps its "msg" text.
    /// </summary>
    public GlobalChatMsg(int senderID, ulong requestID, string msg, YIM.ErrorCode status)
        : base(senderID, requestID, msg, status)
    {
        var json = JsonMapper.ToObject(msg);
        nick = JsonUtils.GetString(json, "nick", String.Empty);
        headUrl = JsonUtils.GetString(json, "headUrl", String.Empty);
        isVIP = JsonUtils.GetBool(json, "vip", false);

        // The star value is read only when the key exists. Otherwise star stays 0, and hasStarInfo
        // tells readers that 0 means "not sent".
        hasStarInfo = json.Keys.Contains("star");
        if (hasStarInfo)
        {
            star = JsonUtils.GetInt(json, "star", 0);
        }
    }
}
