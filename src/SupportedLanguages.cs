/// <summary>
/// The languages the picker offers, in its order: those with a texts file
/// (Resources/Language/&lt;name&gt;.txt).
/// </summary>
public static class SupportedLanguages
{
	public static string[] List = { "English", "German" };
}
