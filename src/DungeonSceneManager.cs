using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the dungeon scene.
/// </summary>
public class DungeonSceneManager : MonoBehaviour
{
	public static IEnumerator EnterDungeon(int type)
	{
		Debug.Log("Enter dungeon " + type);
		yield break;
	}
}
