using System;

public static class TimeUtil
{
    public static string DateTimeToString(DateTime time)
    {
        return time.ToString("yyyy-MM-dd HH:mm");
    }

    /// <summary>
    /// Hours, minutes and seconds, e.g. 3725 gives "1:02:05" and 65 gives "01:05".
    /// </summary>
    public static string SecondsToString(int seconds)
    {
        var span = TimeSpan.FromSeconds(seconds);
        return span.TotalHours >= 1 ? $"{(int)span.TotalHours}:{span:mm\\:ss}" : span.ToString("mm\\:ss");
    }
}
