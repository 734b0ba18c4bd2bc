using System.Collections;
using UnityEngine;

/// <summary>
/// Stand-in until the shop's UIWantedBuy.cs is in the build: the wanted-order purchase window.
/// </summary>
public class UIWantedBuy : MonoBehaviour
{
	public static bool useImmediately;

	public static IEnumerator Show(string uid, string tName, string subType = "")
	{
		Debug.Log("UIWantedBuy " + uid + " " + tName + " " + subType);
		yield break;
	}
}
