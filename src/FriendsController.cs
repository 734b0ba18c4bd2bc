/// <summary>
/// The friends of the signed-in player. For now only the Tencent side's messages.
/// </summary>
public class FriendsController
{
    static FriendsController instance;

    public TencentFriend TencentFriend = new TencentFriend();

    public static FriendsController GetInstance()
    {
        if (instance == null)
        {
            instance = new FriendsController();
        }
        return instance;
    }
}
