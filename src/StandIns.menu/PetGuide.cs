/// <summary>
/// Pet guide (menu area's stand-in: only what the menu reads).
/// </summary>
public class PetGuide
{
    public static bool isGuiding;
}
