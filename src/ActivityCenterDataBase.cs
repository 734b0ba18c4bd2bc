using System;

/// <summary>
/// An activity of the activity center: its id, texts, notice flag and end time.
/// </summary>
public class ActivityCenterDataBase
{
    public string id = string.Empty;
    public string content = string.Empty;
    public bool notice;
    public bool needShowRemain;
    public DateTime endTime;

    public TimeSpan remainTimeSpan
    {
        get { return endTime - DateTime.Now; }
    }

    /// <summary>The time left as "hh:mm:ss", in whole seconds rounded up, so "00:00:00" only once the time is up.</summary>
    public string remainTime
    {
        get { TimeSpan t = TimeSpan.FromSeconds(Math.Ceiling(remainTimeSpan.TotalSeconds)); return string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds); }
    }
}
