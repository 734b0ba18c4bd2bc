using UnityEngine;

/// <summary>
/// The pet's first-time guide.
/// </summary>
public class PetGuide : MonoBehaviour
{
	public static bool isGuiding;
}
