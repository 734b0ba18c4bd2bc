/*
 * Snapshot of a friend's identity, copied from MyFriendData once at construction, together with
 * its chat messages.
 */
using System.Collections.Generic;

[System.Serializable]
public class PersonalChatRecord
{
    public int uid;
    public bool hasNew;

    public string nick;
    public string headUrl;
    public bool isVIP;

    /// <summary>
    /// 100 is only the starting capacity, not a limit.
    /// </summary>
    public List<ChatMsg> msgs = new List<ChatMsg>(100);

    public PersonalChatRecord(MyFriendData data)
    {
        uid = data.uid;
        nick = data.nick;
        headUrl = data.headUrl;
        isVIP = data.isVIP;
    }
}
