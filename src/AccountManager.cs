using UnityEngine;

/// <summary>
/// Binds the guest account to a platform account.
/// </summary>
public class AccountManager : MonoBehaviour
{
	public enum Type
	{
		None = 0,
		Facebook = 1
	}
}
