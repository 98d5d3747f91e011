/*
 * Two record types for daily achievements. DailyAchievementLogData holds one day's set id, date
 * and three star values, and compares its date with the current day. DayTimeData stores a calendar
 * date as three shorts, with -1 meaning unset; it converts to and from Year_Month_Day text, counts
 * whole days to now and shifts by days.
 */
using System;
using UnityEngine;

// 每日成就記錄
public class DailyAchievementLogData
{
    public int m_ID;                                                            // 成就記錄的 ID
    public DayTimeData m_Time = new DayTimeData();                              // 該日時間
    /// <summary>
    /// A non-zero value means the matching achievement was met that day.
    /// </summary>
    public int[] m_Star = new int[3];                                             // 這日的星星數量

    public void SetTime(int year, int month, int day)
    {
        m_Time.Year = (short)year;
        m_Time.Month = (short)month;
        m_Time.Day = (short)day;
    }

    public bool IsToday()
    {
        return m_Time.Year == DateTime.Now.Year &&
            m_Time.Month == DateTime.Now.Month &&
            m_Time.Day == DateTime.Now.Day;
    }

    public bool IsStar()
    {
        // IsStar is true when any one slot is non-zero.
        if (m_Star[0] == 0 && m_Star[1] == 0 && m_Star[2] == 0)
        {
            return false;
        }
        return true;
    }

    public int GetDaysToNow()
    {
        return m_Time.GetDaysToNow();
    }

    // property
    public int Year { get { return m_Time.Year; } }
    public int Month { get { return m_Time.Month; } }
    public int Day { get { return m_Time.Day; } }
}


// 日期時間記錄
public class DayTimeData
{
    public short Year = -1;                    // 年
    public short Month = -1;                   // 月
    public short Day = -1;                     // 日

    public void SetupToday()
    {
        Year = (short)DateTime.Now.Year;
        Month = (short)DateTime.Now.Month;
        Day = (short)DateTime.Now.Day;
    }

    public int GetDaysToNow()
    {
        // Counts from midnight of the logged day. TimeSpan.Days truncates, so yesterday gives 1 at
        // any hour today.
        DateTime logtime = new DateTime(Year, Month, Day);
        TimeSpan timeSpan = DateTime.Now - logtime;
        return timeSpan.Days;
    }

    /// <summary>
    /// A static parser splitting on '_', shared by every instance.
    /// </summary>
    static TextArray ms_Paser = new TextArray("_");

    public bool IsValid()
    {
        return !(Year == -1 || Month == -1 || Day == -1); 
    }

    public void Parse(string text)
    {
        if (text == null)
        {
            return;
        }
        ms_Paser.SetText(text);
        // Text with fewer than three parts leaves the fields unchanged, so an unset date keeps -1
        // and IsValid stays false.
        if (ms_Paser.GetMaxCol(0) < 3)
        {
            return;
        }

        Year = (short)ms_Paser.GetInt(0);
        Month = (short)ms_Paser.GetInt(1);
        Day = (short)ms_Paser.GetInt(2);
    }

    public override string ToString()
    {
        return Year + "_" + Month + "_" + Day;
    }

    public void AddDay(int day)
    {
        DateTime time = new DateTime(Year, Month, Day);
        // AddDays handles month and year rollover before the parts are written back.
        time = time.AddDays(day);
        Year = (short)time.Year;
        Month = (short)time.Month;
        Day = (short)time.Day;
    }
}
