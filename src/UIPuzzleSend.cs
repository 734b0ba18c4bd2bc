using UnityEngine;

/// <summary>
/// The puzzle-piece sending screen; only its friend row data is used here.
/// </summary>
public class UIPuzzleSend : MonoBehaviour
{
	public class FriendData
	{
		public string nick;
	}
}
