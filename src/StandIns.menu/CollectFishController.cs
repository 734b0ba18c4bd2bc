using UnityEngine;

/// <summary>
/// Fish collecting (menu area's stand-in for src/CollectFishController.cs: only what the menu badges read).
/// </summary>
public class CollectFishController : MonoBehaviour
{
    public static CollectFishController instance;

    public bool CanCollect()
    {
        return false;
    }
}
