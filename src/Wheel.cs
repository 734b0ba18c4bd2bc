using UnityEngine;

/// <summary>
/// The slot wheel of the main screen.
/// </summary>
public class Wheel : MonoBehaviour
{
	public static bool playing;
}
