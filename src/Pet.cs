using UnityEngine;

/// <summary>
/// The player's pets.
/// </summary>
public class Pet : MonoBehaviour
{
	public static void GainPet(int petId)
	{
		Debug.Log("Pet gained: " + petId);
	}
}
