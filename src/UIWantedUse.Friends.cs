using System.Collections;
using UnityEngine;

/// <summary>
/// Stand-in until the shop's UIWantedUse.cs is in the build: the wanted-order use window.
/// </summary>
public class UIWantedUse : MonoBehaviour
{
	public static IEnumerator Show(string uid, string tName)
	{
		Debug.Log("UIWantedUse " + uid + " " + tName);
		yield break;
	}
}
