/// <summary>
/// Stand-in of the friends area's controller: only the members the shop calls.
/// </summary>
public class FriendsController
{
    static FriendsController instance;

    public TencentFriend TencentFriend = new TencentFriend();
    public int InviteFriendsNum;
    public int InviteFriendsMaxNum = 10;
    public bool canInviteFriends = true;

    public static FriendsController GetInstance()
    {
        if (instance == null)
            instance = new FriendsController();
        return instance;
    }

    public bool CanGetReward
    {
        get { return InviteFriendsNum < InviteFriendsMaxNum; }
    }

    public bool CanHidePanel
    {
        get { return InviteFriendsNum >= InviteFriendsMaxNum; }
    }

    public bool IsShowInviteAll
    {
        get { return InviteFriendsNum >= InviteFriendsMaxNum; }
    }

    public void Route()
    {
        EventCenter.Invoke("FriendsRoute");
    }
}
