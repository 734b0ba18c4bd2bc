using System;
using UnityEngine;

/// <summary>
/// Day change of the game clock.
/// </summary>
public class NewDays : MonoBehaviour
{
	public static long LocalTimeStamp
	{
		get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
	}
}
