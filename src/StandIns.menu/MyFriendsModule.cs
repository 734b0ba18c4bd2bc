/// <summary>
/// Friends data (menu area's stand-in for src/MyFriendsModule.cs: only what the menu badges read).
/// </summary>
public class MyFriendsModule
{
    public static MyFriendsModule mInstance = new MyFriendsModule();

    public int spinCanClaim
    {
        get { return 0; }
    }
}
