/// <summary>
/// Chat tips (menu area's stand-in for src/UIChatTip.cs: only what the settings switch uses).
/// </summary>
public class UIChatTip
{
    public static bool canShow = true;
}
