/*
 * Counts events for the current calendar day. The count reads as zero once the stored date is not
 * today, and the next AddCounter restarts it from now. ToString writes "count_time" in the
 * invariant culture, and Parse/ParseData split it back on the underscore.
 */
using UnityEngine;
using System;

public class DailyLogCounter
{
    public DailyLogCounter()
    {
    }

    int m_Counter;
    DateTime m_Time;
    static TextArray ms_Paser = new TextArray("_");

    bool CheckPassDay()
    {
        if (DateTime.Now.Year == m_Time.Year && DateTime.Now.Month == m_Time.Month && DateTime.Now.Day == m_Time.Day)
        {
            return false;
        }
        return true;
    }
    public int GetCounter()
    {
        // A new or unparsable counter holds DateTime.MinValue, so it counts as a passed day and
        // reads 0.
        return CheckPassDay() ? 0 : m_Counter;
    }
    public void AddCounter(int value = 1)
    {
        if (CheckPassDay())
        {
            m_Time = DateTime.Now;
            m_Counter = 0;
        }
        m_Counter += value;
    }
    public override string ToString()
    {
        return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}", m_Counter, m_Time);
    }
    public void ParseData(string text)
    {
        ms_Paser.SetText(text);
        m_Counter = ms_Paser.GetInt(0);
        DateTime.TryParse(ms_Paser.GetString(1), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out m_Time);
    }
    public void Reset()
    {
        m_Counter = 0;
    }

    public static DailyLogCounter Parse(string text)
    {
        DailyLogCounter logCounter = new DailyLogCounter();
        logCounter.ParseData(text);
        return logCounter;
    }
}
