using UnityEngine;

/// <summary>
/// The effect on a shop row, chosen by the row's list, position and sub-item.
/// </summary>
public class ShopPropEffect : MonoBehaviour
{
    public int shopIndex;
    public string type;
    public string subtypeItem;
}
