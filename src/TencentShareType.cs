/// <summary>
/// What a Tencent picture share is about; each has its own picture.
/// </summary>
public enum TencentShareType
{
    Attack,
    Puzzle,
    BOSS,
    WantedOrder,
}
