/// <summary>
/// A friend shown on the map beside the island they have reached.
/// </summary>
public class FriendInfo
{
    public int Uid;
    public int Cur_pic;
    public string Name;
    public string Fb_pic;
}
