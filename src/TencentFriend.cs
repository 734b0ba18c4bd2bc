using System;

/// <summary>
/// Stand-in of the friends area's Tencent friend helper: invites and shares through TencentDelegate.
/// </summary>
public class TencentFriend
{
    public void InviteFriend(Action<bool> callback)
    {
        TencentDelegate.Instance.InviteFriend(Language.GetText("Tencent.InviteFriend.title"), Language.GetText("Tencent.InviteFriend.desc"), callback);
    }

    public void ShareFriend(TencentShareType type, Action<bool> callback)
    {
        TencentDelegate.Instance.SharePhoto(type, callback);
    }
}
