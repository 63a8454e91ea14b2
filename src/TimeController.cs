/*
 * Measures time in seconds from the fixed start date given by the STARTWARBAND_TIMER_START_*
 * fields. GetServerTime moves the last server time forward by real time elapsed, and
 * GetStandardTime subtracts the start date from it. The Add methods turn an offset from now into
 * an end value in the same seconds scale, and GetStandardTime_Type turns such an end value back
 * into remaining time.
 */
using UnityEngine;
using System;

public class TimeController : MonoBehaviour
{
    public enum eTIMETYPE
    {
        SECONDS = 0,
        MINUTES,
        HOURS,
        DAYS,

        MAX,
    }

    // 기준 서버 시간
    private DateTime startWarband;

    private readonly int STARTWARBAND_TIMER_START_YEAR = 2014;
    private readonly int STARTWARBAND_TIMER_START_MONTH = 12;
    private readonly int STARTWARBAND_TIMER_START_DAY = 18;

    private readonly int TIME_LAST_SECOND = 1;

    public int GetEndTimeValue(int second)
    {
        int resultSecond = -1;

        // The remaining seconds until the given end value, with every time component kept.
        resultSecond = (int)GetStandardTime_Type(eTIMETYPE.DAYS, second).TotalSeconds;

        // 지난 시간을 알려주는 것이므로 0이 되면 기본값 세팅
        if (resultSecond < TIME_LAST_SECOND)
        {
            // Any remaining time below one second is replaced by ZCV.MAIN_INDEX.
            resultSecond = ZCV.MAIN_INDEX;
        }

        return resultSecond;
    }

    public int GetEndTimeValue_EX(int second)
    {
        int resultSecond = -1;

        // Unlike GetEndTimeValue, this returns the raw value, so zero and negative results pass
        // through.
        resultSecond = (int)GetStandardTime_Type(eTIMETYPE.DAYS, second).TotalSeconds;

        return resultSecond;
    }

    public int GetStandardTime_EX()
    {
        int resultSecond = -1;

        resultSecond = (int)GetStandardTime().TotalSeconds;

        return resultSecond;
    }

    public int GetAddTimeValue_Day(int day)
    {
        // Casting TotalSeconds to int drops fractions. For example, 100.7 s plus one day returns
        // 86500.
        TimeSpan newTime = GetStandardTime();

        newTime = newTime.Add(TimeSpan.FromDays(day));

        return (int)newTime.TotalSeconds;
    }

    public int GetAddTimeValue_Hour(int hour)
    {
        TimeSpan newTime = GetStandardTime();

        newTime = newTime.Add(TimeSpan.FromHours(hour));

        return (int)newTime.TotalSeconds;
    }

    public int GetAddTimeValue_Minute(int minute)
    {
        TimeSpan newTime = GetStandardTime();

        newTime = newTime.Add(TimeSpan.FromMinutes(minute));

        return (int)newTime.TotalSeconds;
    }

    public int GetAddTimeValue(int second)
    {
        TimeSpan newTime = GetStandardTime();

        newTime = newTime.Add(TimeSpan.FromSeconds(second));

        return (int)newTime.TotalSeconds;
    }

    public bool isOverTime(int second)
    {
        bool isOver = false;

        // 지난 시간을 알려주는 것이므로 0이 되면 오버 타임
        if (GetEndTimeValue(second) < TIME_LAST_SECOND)
        {
            isOver = true;
        }

        return isOver;
    }

    public int GetEndTimeValue_TypeEx(eTIMETYPE timeType, int second)
    {
        int resultSecond = -1;

        int baseSecond = (int)GetStandardTime_Type(timeType, second).TotalSeconds;
        resultSecond = baseSecond;
        
        return resultSecond;
    }

    private int GetStandardTime_Sec()
    {
        return (int)GetStandardTime().TotalSeconds;
    }

    private TimeSpan GetStandardTime_Type(eTIMETYPE timeType, int second)
    {
        // Turns the end value into remaining seconds. For example, an end value of 1000 at a
        // current value of 400 leaves 600.
        second -= GetStandardTime_Sec();

        // 시간 경과 측정
        TimeSpan startTime = new TimeSpan();
        TimeSpan lapTime = new TimeSpan();

        startTime = startTime.Add(TimeSpan.FromSeconds(second));

        // Keeps only the components up to the chosen unit. For 90061 s (1 d 1 h 1 m 1 s), SECONDS
        // gives 1, MINUTES gives 61, HOURS gives 3661 and DAYS gives 90061. Negative spans have
        // negative components, so DAYS also keeps a negative total.
        switch (timeType)
        {
            case eTIMETYPE.SECONDS:
                lapTime = lapTime.Add(TimeSpan.FromSeconds(startTime.Seconds));
                break;
            case eTIMETYPE.MINUTES:
                lapTime = lapTime.Add(TimeSpan.FromSeconds(startTime.Seconds));
                lapTime = lapTime.Add(TimeSpan.FromMinutes(startTime.Minutes));
                break;
            case eTIMETYPE.HOURS:
                lapTime = lapTime.Add(TimeSpan.FromSeconds(startTime.Seconds));
                lapTime = lapTime.Add(TimeSpan.FromMinutes(startTime.Minutes));
                lapTime = lapTime.Add(TimeSpan.FromHours(startTime.Hours));
                break;
            case eTIMETYPE.DAYS:
                lapTime = lapTime.Add(TimeSpan.FromSeconds(startTime.Seconds));
                lapTime = lapTime.Add(TimeSpan.FromMinutes(startTime.Minutes));
                lapTime = lapTime.Add(TimeSpan.FromHours(startTime.Hours));
                lapTime = lapTime.Add(TimeSpan.FromDays(startTime.Days));
                break;
            default:
                Debug.LogError("TIME TYPE ERROR");
                break;
        }

        return lapTime;
    }

    public TimeSpan GetStandardTime()
    {
        // GetServerTime runs first because it fills in startWarband, which the subtraction below
        // needs.
        DateTime serverTime = GetServerTime();

        TimeSpan standardTime = serverTime.Subtract(startWarband);

        ZDebug.Assert(standardTime.TotalSeconds >= TIME_LAST_SECOND, "GetStandardTime Error");

        return standardTime;
    }

    public DateTime GetServerTime()
    {
        // startWarband starts as the default DateTime, so it is filled in on the first call and
        // left alone afterwards.
        if (startWarband.Year != STARTWARBAND_TIMER_START_YEAR)
        {
            startWarband = new DateTime(STARTWARBAND_TIMER_START_YEAR, STARTWARBAND_TIMER_START_MONTH, STARTWARBAND_TIMER_START_DAY);
        }

        DateTime serverTime = ZCV.m.zNetwork.zNetData.serverTime;
        if (DateTime.Compare(startWarband, serverTime) > 0)
        {
            Debug.LogError("TIME SYNC ERROR");

            // The fallback uses the device's UTC clock without adding any elapsed time.
            serverTime = DateTime.UtcNow;
        }
        else
        {
            // Adding Time.realtimeSinceStartup minus ZCV.m.sinceTimeGap lets the returned time
            // keep advancing between calls, even while zNetData.serverTime stays the same.
            float lastTime = Time.realtimeSinceStartup - ZCV.m.sinceTimeGap;
            serverTime = serverTime.AddSeconds(lastTime);
        }

        return serverTime;
    }
}
