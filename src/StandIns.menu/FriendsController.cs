using UnityEngine;

/// <summary>
/// Friends and invitations (menu area's stand-in: only what the menu calls).
/// </summary>
public class FriendsController
{
    static FriendsController instance = new FriendsController();

    public bool IsNoTiliTrigger;
    public bool HasOpenedOnTrigger;
    public bool canInviteFriendsNotice;

    public static FriendsController GetInstance()
    {
        return instance;
    }

    public void Route()
    {
        Debug.Log("FriendsController: invite");
    }
}
