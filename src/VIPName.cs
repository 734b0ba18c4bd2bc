using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A name text drawn in the VIP colour for VIP players.
/// </summary>
public class VIPName : MonoBehaviour
{
	public static Color vipColor = new Color(1f, 0.8f, 0.2f);
	public bool isVIP;

	public void SetVIPStatus(bool isVIP)
	{
		this.isVIP = isVIP;
	}
}
