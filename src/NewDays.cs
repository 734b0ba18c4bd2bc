using System;
using UnityEngine;

/// <summary>
/// The day-change timer. For now only the device clock as a Unix time stamp in seconds.
/// </summary>
public class NewDays : MonoBehaviour
{
    public static long LocalTimeStamp
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }
}
