using System;
using Xunit;

public class TimeModuleTests
{
    public TimeModuleTests()
    {
        Modules.Start();
    }

    static TimeModule Time
    {
        get
        {
            return GlobalModuleBase<TimeModule>.Instance;
        }
    }

    /// <summary>
    /// Sets the four day times (start, end, rest start, rest end) as the time panels do, in
    /// 24-hour AM values, the interval choice and the week days (bit 0 Sunday).
    /// </summary>
    static void Setup(int start, int end, int restStart, int restEnd, int rangeIndex, params DayOfWeek[] days)
    {
        int[] hours = { start, end, restStart, restEnd };
        for (int i = 0; i < hours.Length; i++)
        {
            TimeModule.DayTimeData time = Time.GetDayTime(i);
            time.m_eAMPM = TimeModule.AMPM.AM;
            time.m_iHour = hours[i] / 100;
            time.m_iMin = hours[i] % 100;
        }
        Time.SetRangeTimeByIndex(rangeIndex);
        for (int d = 0; d < 7; d++)
        {
            Time.SetWeekDay(d, Array.IndexOf(days, (DayOfWeek)d) >= 0);
        }
    }

    static DateTime Next(DateTime from)
    {
        DateTime next;
        Assert.True(Time.GetNextAlernTimeFromTarget(from, out next, false));
        return next;
    }

    [Fact]
    public void NextAlarmFollowsIntervalRestAndWeekDays()
    {
        // 2024-01-01 is a Monday. Only Tuesday chosen, every two hours: Tuesday 11:00.
        Setup(900, 1800, 1230, 1330, 1, DayOfWeek.Tuesday);
        Assert.Equal(new DateTime(2024, 1, 2, 11, 0, 0), Next(new DateTime(2024, 1, 1, 9, 10, 0)));
        // After Tuesday's last alarm (17:00) the next is a week on.
        Assert.Equal(new DateTime(2024, 1, 9, 11, 0, 0), Next(new DateTime(2024, 1, 2, 17, 10, 0)));

        // Hourly: 12:00 has passed and 13:00 lies in the rest, so 14:00.
        Setup(900, 1800, 1230, 1330, 0, DayOfWeek.Monday);
        Assert.Equal(new DateTime(2024, 1, 1, 14, 0, 0), Next(new DateTime(2024, 1, 1, 12, 10, 0)));

        // 22:00 to 04:00: Tuesday 01:10 belongs to Monday's window.
        Setup(2200, 400, 1230, 1330, 0, DayOfWeek.Monday);
        Assert.Equal(new DateTime(2024, 1, 2, 2, 0, 0), Next(new DateTime(2024, 1, 2, 1, 10, 0)));
        // A rest after midnight, 01:00 to 02:00, is skipped too.
        Setup(2200, 400, 100, 200, 0, DayOfWeek.Monday);
        Assert.Equal(new DateTime(2024, 1, 2, 3, 0, 0), Next(new DateTime(2024, 1, 2, 0, 10, 0)));

        Setup(900, 1800, 1230, 1330, 0);
        DateTime none;
        DateTime from = new DateTime(2024, 1, 1, 9, 10, 0);
        Assert.False(Time.GetNextAlernTimeFromTarget(from, out none, false));
        Assert.Equal(from, none);
    }
}
