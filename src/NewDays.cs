using System;

/// <summary>
/// Local time stamps.
/// </summary>
public static class NewDays
{
    /// <summary>Seconds since 1970-01-01 UTC.</summary>
    public static long LocalTimeStamp
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }
}
