/// <summary>
/// The friends of the signed-in player (stand-in until the friends' own controller is in).
/// </summary>
public class FriendsController
{
    static FriendsController instance;

    public TencentFriend TencentFriend = new TencentFriend();

    public bool canInviteFriends;

    public bool IsNoTiliTrigger;
    public bool HasOpenedOnTrigger;
    public bool canInviteFriendsNotice;

    public static FriendsController GetInstance()
    {
        if (instance == null)
        {
            instance = new FriendsController();
        }
        return instance;
    }

    public void Route()
    {
    }
}
