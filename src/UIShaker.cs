using UnityEngine;

/// <summary>
/// Shakes the map's fish counter while enabled.
/// </summary>
public class UIShaker : MonoBehaviour
{
}
