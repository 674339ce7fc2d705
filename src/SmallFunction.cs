/*
 * Local-clock helpers and numeric scene identifiers used elsewhere in the game.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class TimeUtility {

    public static int TimeEndOfDay()
    {
        DateTime timeNow = GetTimeNow();
        DateTime timeEndOfDay = new DateTime(timeNow.Year, timeNow.Month, timeNow.Day, 23, 59, 59, 999);
        // Seconds left until 23:59:59.999 local time, truncated toward zero; at 23:00:00 the span
        // is 3599.999, so this returns 3599.
        return (int)(timeEndOfDay - timeNow).TotalSeconds;
    }

    public static DateTime GetTimeNow()
    {
        return DateTime.Now;
    }

    public static DateTime GetTimeNow(long ticks)
    {
        return new DateTime (ticks);
    }
}

public class SceneIndex2 {
    /// <summary>
    /// Static fields rather than constants, so code can reassign them at runtime.
    /// </summary>
    public static int BootScene = 0;
    public static int EmptyScene = 1;
    public static int MainScene = 2;
    public static int Battle = 3;
}
