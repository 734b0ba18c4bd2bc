/*
 * Gives this gift item an OnAnimComplete handler that does nothing.
 */
using UnityEngine;

public class GiftItemTiliGold : MonoBehaviour {

	public void OnAnimComplete()
	{
	
	}
}
