using UnityEngine;

/// <summary>
/// Marks the guest's "connect an account" row of the free-spins list.
/// </summary>
public class ConnectListItem : MonoBehaviour
{
}
