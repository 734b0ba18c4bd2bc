/// <summary>
/// The languages the picker offers, in its order. Only English has a texts file
/// (Resources/Language/English.txt); the others show the English texts.
/// </summary>
public static class SupportedLanguages
{
	public static string[] List = { "English", "ChineseSimplified", "German", "Vietnamese" };
}
