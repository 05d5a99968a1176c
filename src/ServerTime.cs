using System;

/// <summary>
/// The time in whole seconds since 1970 (Unix time), from the machine clock; days follow the
/// local time zone.
/// </summary>
public static class ServerTime
{
    public static int CurrentSecond
    {
        get { return (int)DateTimeOffset.Now.ToUnixTimeSeconds(); }
    }

    /// <summary>
    /// The last second of the local day that holds the given second.
    /// </summary>
    public static int TodayEndTime(int second)
    {
        DateTime day = DateTimeOffset.FromUnixTimeSeconds(second).LocalDateTime.Date;
        return (int)new DateTimeOffset(day.AddDays(1)).ToUnixTimeSeconds() - 1;
    }
}
