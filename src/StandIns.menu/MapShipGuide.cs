using UnityEngine;

/// <summary>
/// Ship guide (menu area's stand-in for src/MapShipGuide.cs: only what the menu sets).
/// </summary>
public class MapShipGuide : MonoBehaviour
{
    public static Transform UIMenu_Map = null;
}
