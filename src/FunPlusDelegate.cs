using UnityEngine;

/// <summary>
/// The Funplus platform's services; its help desk takes the place of the feedback panel there.
/// </summary>
public static class FunPlusDelegate
{
    public static void ShowFeedback()
    {
        Debug.Log("FunPlus: feedback desk");
    }
}
