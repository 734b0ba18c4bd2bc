/// <summary>
/// Where a friend comes from (JSON "src"): the Facebook or Tencent friend list, a search, or the
/// system.
/// </summary>
public enum FriendType
{
    FBandTencent = 0,
    Search = 1,
    system = 2,
}
