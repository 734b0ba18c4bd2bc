/// <summary>
/// The island building screen. For now only what other screens ask of it: how many lots can be
/// built and whether the build button over the island (its head) shows.
/// </summary>
public class UIIslandUpgrade
{
    /// <summary>
    /// Lots the player can build now; the menu shows it as a badge.
    /// </summary>
    public static int canBuildNum = 0;

    /// <summary>
    /// Shows or hides the build button over the island; Global.buildButtonVisible follows it.
    /// </summary>
    public static void SetHeadVisible(bool visible)
    {
        Global.buildButtonVisible = visible;
    }
}
