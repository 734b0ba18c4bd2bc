/// <summary>
/// Kinds of Facebook app request.
/// </summary>
public enum FBRequestType
{
    SendSpins,
    Recall,
    Invite,
}
