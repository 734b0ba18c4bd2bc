using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The invite row at the end of the free-spins list.
/// </summary>
public class InviteListItem : MonoBehaviour
{
	public UnityAction onInvite;

	public void OnInviteClick()
	{
		if (onInvite != null)
			onInvite();
	}
}
