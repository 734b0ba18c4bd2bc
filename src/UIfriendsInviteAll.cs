using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The "all friends invited" reward screen.
/// </summary>
public class UIfriendsInviteAll : MonoBehaviour
{
	public static void Show(UnityAction onClose = null, bool immediate = false)
	{
	}
}
