/// <summary>
/// EventCenter event names; each equals the literal used elsewhere for the same event.
/// </summary>
public static class NoticeListenerDefine
{
    public const string UpdateNoticeNum = "UpdateNoticeNum";
    public const string Logout = "Logout";
    public const string ProductInfoBack = "ProductInfoBack";
    public const string WindowChange = "WindowChange";
    public const string CloseWindow = "CloseWindow";
    public const string BindAccount = "BindAccount";
}
