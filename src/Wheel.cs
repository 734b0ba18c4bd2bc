using UnityEngine;

/// <summary>
/// The slot wheel of the play view; playing is set while it spins.
/// </summary>
public class Wheel : MonoBehaviour
{
    public static bool playing;
}
