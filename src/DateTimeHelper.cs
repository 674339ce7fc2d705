/*
 * Static helpers over local time: TimeEndOfDay returns whole seconds left until 23:59:59.999
 * today, so at 23:00:00 it gives 3599.
 */
using System;
using UnityEngine;

public class DateTimeHelper
{
    public static int TimeEndOfDay()
    {
        DateTime now = GetTimeNow();
        DateTime endOfDay = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59, 999);

        return (int)(endOfDay - now).TotalSeconds;
    }

    public static DateTime GetTimeNow()
    {
        return DateTime.Now;
    }

    public static DateTime GetTimeNow(long ticks)
    {
        return new DateTime(ticks);
    }
}
