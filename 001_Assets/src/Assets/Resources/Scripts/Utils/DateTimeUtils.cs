/*
 * Converts between Unix milliseconds and DateTime values in a fixed zone offset of
 * SysConf.TIME_ZONE hours, shifting by that offset in ticks (10,000 per millisecond). IsSameDay
 * compares two instants by their calendar date in that zone.
 */
using UnityEngine;  
using System;

public class DateTimeUtils
{
    public static DateTime GetDateTimeByUTC(long utcMillis)
    {
        DateTime utcStart = new DateTime(1970, 1, 1);     // UTC开始时间Datetime
        return new DateTime((utcMillis * 10000) + SysConf.TIME_ZONE * 60 * 60 * 10000000L + utcStart.Ticks);
    }

    public static long GetUtcMsByDateTime(DateTime date)
    {
        DateTime utcStart = new DateTime(1970, 1, 1);
        long Tick = date.Ticks - utcStart.Ticks - SysConf.TIME_ZONE * 60 * 60 * 10000000L;
        return Tick / 10000;
    }

    public static bool IsSameDay(long utcMillis1, long utcMillis2)
    {
        DateTime dt1 = GetDateTimeByUTC(utcMillis1);
        DateTime dt2 = GetDateTimeByUTC(utcMillis2);
        return dt1.Date == dt2.Date;
    }
}
