using System.Collections;

/// <summary>
/// The recall popup (stand-in until the friends' UIRecallFriends.cs is in the build; delete this
/// file then).
/// </summary>
public class UIRecallFriends
{
    public static bool isRequested;
    public static bool canRecall;

    public static IEnumerator Show()
    {
        yield break;
    }
}
