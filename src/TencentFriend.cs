using UnityEngine;

/// <summary>
/// The player's Tencent friends. For now only the quiet (no notification) message to one friend.
/// </summary>
public class TencentFriend
{
    public void SendQuietMessage(string type, string siteuid, string source)
    {
        Debug.Log("Quiet message " + type + " to " + siteuid + " from " + source);
    }
}
