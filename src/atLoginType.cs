/// <summary>
/// The login kinds as an enum, for the Tencent conversions; cast to and from the int in
/// Global.loginType (see LoginType).
/// </summary>
public enum atLoginType
{
    LoginType_None = 0,
    LoginType_Facebook = 1,
    LoginType_WX = 2,
    LoginType_QQ = 3,
    LoginType_Guest = 4,
}
