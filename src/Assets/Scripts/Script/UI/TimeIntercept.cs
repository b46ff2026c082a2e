/*
 * Decides whether two timed free draws are available: a weekly one based on calendar dates and a
 * daily one based on a 24-hour gap. The current time comes from an HTTP response at timeURL. When
 * that request fails, it comes from the local clock instead. Both paths produce slash-separated
 * strings with the day first, which is the same layout the save manager stores. IsFreeLottery
 * compares the stored weekly date with currentDateTime, and DailyFreeLottery compares the stored
 * daily timestamp with currentHoursTime, so each check needs its string filled first. The daily
 * check also pushes a remaining-seconds countdown to UIPanelSwitch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class TimeIntercept : MonoBehaviour
{
    /// <summary>
    /// Date parts from the last weekly time parse, written by SplitTime and GetLocalTime.
    /// </summary>
    string year;
    string month;
    string day;

    /// <summary>
    /// Date and clock parts from the last daily time parse, written by SplitDailyTime and
    /// GetLocalDailyTime.
    /// </summary>
    string dailyYear;
    string dailyMonth;
    string dailyDay;
    string dailyHours;
    string dailyMinute;
    string dailySecond;

    public bool isFreeLottery;

    public bool isDailyFreeLottery;

    /// <summary>
    /// The response body is expected to start with year, month and day, separated by '-', ' ' or
    /// ':'.
    /// </summary>
    public string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";

    /// <summary>
    /// Weekly date in day/month/year form, read by IsFreeLottery.
    /// </summary>
    string currentDateTime;//当前日期时间
    /// <summary>
    /// Daily timestamp in day/month/year/hour/minute/second form, read by DailyFreeLottery.
    /// </summary>
    string currentHoursTime;

    /// <summary>
    /// Whole hours since the last daily free draw: the span's days times 24 plus its hour
    /// component.
    /// </summary>
    public float currentHoursDiff;
    string[] beforeDateStr;
    string[] beforeHoursStr;

    /// <summary>
    /// Minute and second components of the last DaysDiff span, used to build the countdown.
    /// </summary>
    public int minute;
    public int secound;

    /// <summary>
    /// The daily check runs at once from the local clock, while the weekly check waits for the HTTP
    /// coroutine and finishes later.
    /// </summary>
    private void Awake()
    {
        
        GetFreeWeaponLotteryTime();
        GetFreeDailyLotteryTime();
    }
    /// <summary>
    /// 获得本次抽奖时间
    /// </summary>
    public void GetFreeDailyLotteryTime()
    {
        GetLocalDailyTime(DateTime.Now.ToString(CultureInfo.InvariantCulture), ref currentHoursTime);
        DailyFreeLottery();
    }
    /// <summary>
    /// 获得本次抽奖时间
    /// </summary>
    public void GetFreeWeaponLotteryTime()
    {
        // Started by name, so the coroutine method must keep the exact name GetTime.
        StartCoroutine("GetTime");
        
    }

    /// <summary>
    /// 获取服务器时间
    /// </summary>
    IEnumerator GetTime()
    {
        WWW www = new WWW(timeURL);
        // Suspends until the request completes; a non-null error then selects the local fallback.
        yield return www;
        if (www.error != null)
        {
            // The invariant short date is MM/dd/yyyy, which GetLocalTime reorders to
            // day/month/year.
            GetLocalTime(DateTime.Today.ToString("d", CultureInfo.InvariantCulture), ref currentDateTime);
        }
        else
        {
            SplitTime(www.text, ref currentDateTime);
        }
        www.Dispose();
        // Runs only after currentDateTime has been set on either path.
        IsFreeLottery();
        
    }


    
    IEnumerator SaveTime()
    {
        StartCoroutine("GetTime");
        Global.Singleton.saveManager.SetLastWeaponLotteryDate(currentDateTime);
        IsFreeLottery();
        yield return null;
    }

    public void SaveTimeFunc()
    {
        StartCoroutine("SaveTime");
    }

    public void IsFreeLottery() {

        if (string.IsNullOrEmpty(Global.Singleton.saveManager.GetLastWeaponLotteryDate()) == true)
        {
            isFreeLottery = true;
            return;
        }
        // The stored string is day/month/year, so index 2 is the year and index 0 the day.
        beforeDateStr = Global.Singleton.saveManager.GetLastWeaponLotteryDate().Split('/');
        DateTime beforeDate = new DateTime(int.Parse(beforeDateStr[2]),
                 int.Parse(beforeDateStr[1]),
                 int.Parse(beforeDateStr[0]));//之前时间
        string[] currentDateStr = currentDateTime.Split('/');
        DateTime currentDate = new DateTime(int.Parse(currentDateStr[2]),
         int.Parse(currentDateStr[1]),
         int.Parse(currentDateStr[0]));//现在时间
        // Gives absolute whole days; for example, dates 9 days apart give 9, which makes the
        // weekly draw free.
        int diff = DateDiff(beforeDate, currentDate);
        if (diff >= 7)//时间相差一周
        {
            isFreeLottery = true;
        }
        else
        {
            isFreeLottery = false;
        }
    }

    void SplitTime(string dateTime, ref string currentTime)
    {
        // Unifies the separators so date and clock fields split into one array; only the first
        // three fields are used here.
        dateTime = dateTime.Replace("-", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");
        string[] split = dateTime.Split('|');
        year = split[0];
        month = split[1];
        day = split[2];

        currentTime = day + "/" + month + "/" + year;

    }

    /// <summary>
    /// Expects MM/dd/yyyy input, so split[0] is the month and split[2] the year.
    /// </summary>
    void GetLocalTime(string dateTime, ref string currentTime)
    {
        string[] split = dateTime.Split('/');
        year = split[2];
        month = split[0];
        day = split[1];

        currentTime = day + "/" + month + "/" + year;
    }

    void SplitDailyTime(string dateTime, ref string currentTime)
    {
        dateTime = dateTime.Replace("-", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");
        string[] split = dateTime.Split('|');
        dailyYear = split[0];
        dailyMonth = split[1];
        dailyDay = split[2];

        dailyHours = split[3];
        dailyMinute = split[4];
        dailySecond = split[5];
        currentTime = dailyDay + "/" + dailyMonth + "/" + dailyYear + "/" + dailyHours + "/" + dailyMinute + "/" + dailySecond;

    }

    /// <summary>
    /// Invariant DateTime.Now text is MM/dd/yyyy HH:mm:ss, which splits into month, day, year,
    /// hour, minute and second; the result uses the same day-first layout as SplitDailyTime.
    /// </summary>
    void GetLocalDailyTime(string dateTime, ref string currentTime)
    {
        dateTime = dateTime.Replace("/", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");
        string[] split = dateTime.Split('|');
        dailyYear = split[2];
        dailyMonth = split[0];
        dailyDay = split[1];

        dailyHours = split[3];
        dailyMinute = split[4];
        dailySecond = split[5];
        currentTime = dailyDay + "/" + dailyMonth + "/" + dailyYear + "/" + dailyHours + "/" + dailyMinute + "/" + dailySecond;

    }

    /// <summary>
    /// Converts both dates to tick spans and takes Duration, so swapping the arguments gives the
    /// same result.
    /// </summary>
    int DateDiff(DateTime beforeDate, DateTime currentDate)
    {
        int days = 0;
        TimeSpan ts1 = new TimeSpan(beforeDate.Ticks);
        TimeSpan ts2 = new TimeSpan(currentDate.Ticks);
        TimeSpan ts = ts1.Subtract(ts2).Duration();
        days = ts.Days;
        return days;
    }

    /// <summary>
    /// Signed difference of current minus before; as a side effect it stores the span's minute and
    /// second components for the countdown.
    /// </summary>
    int DaysDiff(DateTime beforeDate, DateTime currentDate)
    {
        int days = 0;
        TimeSpan ts = currentDate - beforeDate;
        days = ts.Days;
        
        minute = ts.Minutes;
        secound = ts.Seconds;
        return days;
    }

    public void DailyFreeLottery()
    {

        if (string.IsNullOrEmpty(Global.Singleton.saveManager.GetLastFreeLotteryDate()) == true)
        {
            isDailyFreeLottery = true;
            return;
        }
        beforeHoursStr = Global.Singleton.saveManager.GetLastFreeLotteryDate().Split('/');
        DateTime beforeDate = new DateTime(int.Parse(beforeHoursStr[2]),
                 int.Parse(beforeHoursStr[1]),
                 int.Parse(beforeHoursStr[0]),
                 int.Parse(beforeHoursStr[3]),
                 int.Parse(beforeHoursStr[4]),
                 int.Parse(beforeHoursStr[5]));//之前时间
        string[] currentHours = currentHoursTime.Split('/');
        DateTime currentDate = new DateTime(int.Parse(currentHours[2]),
         int.Parse(currentHours[1]),
         int.Parse(currentHours[0]),
         int.Parse(currentHours[3]),
         int.Parse(currentHours[4]),
         int.Parse(currentHours[5]));//现在时间
        int gapDays = DaysDiff(beforeDate, currentDate);
        // Example: a span of 1 day 3 hours gives 27, which passes the 24-hour gate.
        currentHoursDiff = gapDays * 24 + (currentDate - beforeDate).Hours;
        if (currentHoursDiff >= 24)//时间相差大于24h
        {
            isDailyFreeLottery = true;
        }
        else
        {
            // Without a UIPanelSwitch instance, isDailyFreeLottery keeps whatever value it had.
            if (UIPanelSwitch.instan != null)
            {
                // Seconds left until 24 hours pass; for a 5:20:10 gap this is 18*3600 + 39*60 + 50
                // = 67190, i.e. 18:39:50.
                UIPanelSwitch.instan.DailyFreeLotteryCD=(int)(24-currentHoursDiff-1)* 3600 + (60 - minute-1) * 60 + (60 - secound);
                isDailyFreeLottery = false;
            }
        }
    }

    /// <summary>
    /// 获取服务器时间
    /// </summary>
    IEnumerator GetFreeLotteryTime()
    {
        // Same server-or-local lookup as GetTime, but it fills the daily timestamp and re-runs the
        // daily check.
        WWW www = new WWW(timeURL);
        yield return www;
        if (www.error != null)
        {
            GetLocalDailyTime(DateTime.Now.ToString(CultureInfo.InvariantCulture), ref currentHoursTime);

        }
        else
        {
            SplitDailyTime(www.text, ref currentHoursTime);
        }
        www.Dispose();
        DailyFreeLottery();
    }

    public void SaveFreeTimeFunc()
    {
        StartCoroutine("SaveFreeLotteryTime");
    }


    /// <summary>
    /// 保存本次抽奖时间
    /// </summary>
    IEnumerator SaveFreeLotteryTime()
    {
        WWW www = new WWW(timeURL);
        yield return www;
        if (www.error != null)
        {
            GetLocalDailyTime(DateTime.Now.ToString(CultureInfo.InvariantCulture), ref currentHoursTime);

        }
        else
        {
            SplitDailyTime(www.text, ref currentHoursTime);
        }
        www.Dispose();
        // Stores the time just obtained, so DailyFreeLottery, called next, sees a zero gap and
        // starts a fresh countdown.
        Global.Singleton.saveManager.SetLastFreeLotteryDate(currentHoursTime);

        DailyFreeLottery();
    }

    public TimeSpan IsLocalNotificationFreeLottery()
    {

        // Expects a saved daily timestamp whose split yields six numeric fields.
        beforeHoursStr = Global.Singleton.saveManager.GetLastFreeLotteryDate().Split('/');
        DateTime beforeDate = new DateTime(int.Parse(beforeHoursStr[2]),
                 int.Parse(beforeHoursStr[1]),
                 int.Parse(beforeHoursStr[0]),
                 int.Parse(beforeHoursStr[3]),
                 int.Parse(beforeHoursStr[4]),
                 int.Parse(beforeHoursStr[5]));//之前时间
        // Targets twelve hours after the last daily draw; Duration keeps the result non-negative
        // whether that moment is past or future.
        TimeSpan ts1 = new TimeSpan(beforeDate.AddHours(12).Ticks);

        DateTime currentDate = DateTime.Now;
        TimeSpan ts2 = new TimeSpan(currentDate.Ticks);
        TimeSpan ts = ts1.Subtract(ts2).Duration();

        return ts;

    }
}
