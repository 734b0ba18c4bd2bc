/// <summary>
/// Login kinds as the int stored in Global.loginType and PlayerPrefs "AutoLoginType". The values
/// are the same as atLoginType's.
/// </summary>
public static class LoginType
{
    public const int None = (int)atLoginType.LoginType_None;
    public const int Facebook = (int)atLoginType.LoginType_Facebook;
    public const int WX = (int)atLoginType.LoginType_WX;
    public const int QQ = (int)atLoginType.LoginType_QQ;
    public const int Guest = (int)atLoginType.LoginType_Guest;
}
