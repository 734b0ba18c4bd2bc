/// <summary>
/// Stand-in of the friends area's MyFriendsModule (src/MyFriendsModule.cs): only the members the shop calls.
/// </summary>
public class MyFriendsModule
{
    static MyFriendsModule instance = new MyFriendsModule();

    public static MyFriendsModule mInstance
    {
        get { return instance; }
    }

    public void SendQuietMessage()
    {
    }
}
