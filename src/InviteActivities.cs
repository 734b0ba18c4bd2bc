using System.Collections;

/// <summary>
/// The invite activity screen (stand-in until the shop's own screen is in).
/// </summary>
public class InviteActivities
{
    public static IEnumerator show(float delay)
    {
        yield break;
    }
}
