/*
 * Keeps the alarm schedule and raises check prompts. The schedule is a weekday bit mask, four day
 * times (active window start and end, break start and end) and an interval.
 * GetNextAlernTimeFromTarget walks interval slots after the start, skips the break, and returns
 * the next alarm; Update calls CheckCurTime, which opens Panel_CheckToAction while now is inside
 * an alarm's wait window. Start runs Read before Notification_Initial, so weekly repeating Android
 * notifications are registered from the saved settings. Write saves to PlayerPrefs on End and on
 * pause, and InitialPenalty lowers morale for each alarm passed since the last action time.
 */
using UnityEngine;
using System;
using System.Globalization;

public class TimeModule : GlobalModuleBase<TimeModule>
{
    public enum AMPM
    {
        AM,
        PM,
    }

    /// <summary>
    /// A selectable alarm interval: its display text and its length in seconds.
    /// </summary>
    public class RangeTimeData
    {
        public RangeTimeData(string s, float f)
        {
            m_kText = s;
            m_fTime = f;
        }

        public string m_kText;
        public float m_fTime;
    }

    /// <summary>
    /// A time of day for one of the four schedule points. Hours are kept 0-23 with AM, and PM adds
    /// 12.
    /// </summary>
    public class DayTimeData
    {
        public DayTimeData(AMPM e, int iH, int iM)
        {
            m_eAMPM = e;
            m_iHour = iH;
            m_iMin = iM;
        }

        public int GetHour()
        {
            return (m_eAMPM == AMPM.AM ? m_iHour : (m_iHour + 12));
        }

        public int GetMin()
        {
            return (m_iMin);
        }

        /// <summary>
        /// For example, AM 12:30 gives 12*3600 + 30*60 = 45000.
        /// </summary>
        public int GetTotalSecond()
        {
            int iH = (m_eAMPM == AMPM.AM ? m_iHour : (m_iHour + 12));
            int iM = m_iMin;
            return (iH * 3600 + iM * 60);
        }

        /// <summary>
        /// Splits the seconds saved by Write back into hour and minute: 45000 gives 12 and 30. The
        /// AM/PM flag is left unchanged, and a missing key gives 0:00.
        /// </summary>
        public void Read(int iIndex)
        {
            int iTotalSecond = PlayerPrefs.GetInt("DayTimeData" + iIndex.ToString(), 0);
            m_iHour = iTotalSecond / 3600;
            m_iMin = (iTotalSecond - m_iHour * 3600) / 60;
        }

        public void Write(int iIndex)
        {
            int iTotalSecond = GetTotalSecond();
            PlayerPrefs.SetInt("DayTimeData" + iIndex.ToString(), iTotalSecond);
        }

        public AMPM m_eAMPM;
        public int m_iHour;
        public int m_iMin;
    }

    /// <summary>
    /// These are placeholder entries; the constructor overwrites each text and length from
    /// configuration.
    /// </summary>
    public RangeTimeData[] m_pRangeTimeArray = new RangeTimeData[] {
        new RangeTimeData("1小時", 1 * 3600),
        new RangeTimeData("2小時", 2 * 3600),
        new RangeTimeData("3小時", 3 * 3600),
    };

    /// <summary>
    /// A bit mask of enabled weekdays whose bit index matches DayOfWeek (Sunday is 0). A value of
    /// zero means no alarms at all.
    /// </summary>
    private StatusChecker m_kWeekDay = new StatusChecker(0x3E);
    /// <summary>
    /// Indexes 0 and 1 bound the active window, and 2 and 3 bound the break in which no alarm
    /// fires.
    /// </summary>
    private DayTimeData[] m_kDayTime = new DayTimeData[4];
    public int m_iRangeTimeIndex = 0;

    private AndroidJavaClass m_AndroidClass;
    private AndroidJavaObject m_AndroidObject;

    private float m_fRangeTime;
    /// <summary>
    /// The time of the last handled action. Alarms before it are skipped when the check flag is
    /// set, and InitialPenalty counts missed alarms from it.
    /// </summary>
    public DateTime m_PreActionDataTime;
    public DateTime m_PreEndTime;
    public int m_SetTimeCounter;
    public int m_Tutorial_1;

    /// <summary>
    /// Stored as 1 or 0 so they can be saved as PlayerPrefs ints.
    /// </summary>
    int m_Alarm = 1;
    int m_Sound = 1;

    public TimeModule()
    {
        m_kDayTime[0] = new DayTimeData(AMPM.AM, 9, 0);
        m_kDayTime[1] = new DayTimeData(AMPM.AM, 18, 0); // 晚上6點
        m_kDayTime[2] = new DayTimeData(AMPM.AM, 12, 30); // 中午12點30分
        m_kDayTime[3] = new DayTimeData(AMPM.AM, 13, 30); // 中午13點30分

        // Interval hours come from the configuration keys SET_INTERVAL_1 to SET_INTERVAL_3, with
        // defaults of 1, 2 and 3; for example, a value of 2 gives 7200 seconds.
        for (int i = 0; i < 3; ++i)
        {
            int hour = TorroRix.TorroRixTool.GetValueInt("SET_INTERVAL_" + (i + 1), i + 1);
            m_pRangeTimeArray[i].m_kText = UITool.GetUIText(10013, hour.ToString());
            m_pRangeTimeArray[i].m_fTime = hour * 3600;
        }

        SetRangeTime(m_pRangeTimeArray[m_iRangeTimeIndex].m_fTime);
    }

    /// <summary>
    /// While this is above zero, CheckCurTime opens no prompt.
    /// </summary>
    public static int m_PauseCheck = 0;

    public override void Start()
    {
        Read();

        Notification_Initial();
    }

    public override void End()
    {
        Write();
    }

    public override void Update(float fDelta)
    {
        CheckCurTime();
    }

    /// <summary>
    /// Saving on pause keeps the state if the app is closed while in the background.
    /// </summary>
    public override void OnApplicationPause(bool paused)
    {
        Notification_OnApplicationPause(paused);
        Write();
    }

    /// <summary>
    /// Counts the alarms between the last action time and the next alarm from now, and lowers
    /// Morale by that count.
    /// </summary>
    public void InitialPenalty()
    {
        DateTime endTime;
        if (GetNextAlernTimeFromTarget(DateTime.Now, out endTime, true))
        {
            DateTime preTime = m_PreActionDataTime;
            DateTime nextTime;
            int lostCounter = 0;
            // Each alarm before that next one counts as missed, and the search resumes just after
            // its wait window. For example, with a last action at 09:30, hourly slots, a next
            // alarm at 12:00 and a wait shorter than an hour, 10:00 and 11:00 are counted and
            // Morale drops by 2.
            while (GetNextAlernTimeFromTarget(preTime, out nextTime, false))
            {
                if (nextTime.AddSeconds(1) < endTime)
                {
                    ++lostCounter;
                    preTime = nextTime.AddSeconds(Panel_CheckToAction.ms_WaitCheckTime + 1);
                }
                else
                {
                    break;
                }
            }

            if (lostCounter > 0)
            {
                ItemModule.Instance.Morale -= lostCounter;
                Debug.Log("InitialPenalty " + lostCounter);
            }
        }

        // Moves the last action time up to now so the same alarms are not penalized again.
        if (m_PreActionDataTime < DateTime.Now)
        {
            m_PreActionDataTime = DateTime.Now;
        }
    }

    // 從目標取得下一次出現鬧鐘的時間
    public bool GetNextAlernTimeFromTarget(DateTime pretime, out DateTime nexttime, bool bCheckPreTime = true)
    {
        // With no enabled weekday there is no alarm.
        if (m_kWeekDay.status == 0)
        {
            nexttime = pretime;
            return false;
        }

        // Drops the milliseconds so that comparisons run in whole seconds.
        pretime = pretime.AddMilliseconds(-pretime.Millisecond);

        // 時間
        DayOfWeek eDay = pretime.DayOfWeek;
        // For example, 10:15:20 gives 36920.
        int iCurSecond = (pretime.Hour * 3600 + pretime.Minute * 60 + pretime.Second);

        // 是否可以睡覺時間
        int iStart = GetDayTime(0).GetTotalSecond();
        int iEnd = GetDayTime(1).GetTotalSecond();
        int iSleepStart = GetDayTime(2).GetTotalSecond();
        int iSleepEnd = GetDayTime(3).GetTotalSecond();

        // 間隔時間
        int iInterval = (int)GetCurRangeTimeData().m_fTime;

        // 跨天檢查
        bool bPassDay = (iStart > iEnd);
        // When start is later than end the window crosses midnight: the end and a break that
        // wraps or lies after midnight move into the next day (+86400), and early-morning times
        // count as part of the previous day.
        if (bPassDay)
        {
            if (iSleepEnd < iSleepStart)
            {
                iSleepEnd += 3600 * 24;
            }
            else if (iSleepStart < iStart)
            {
                iSleepStart += 3600 * 24;
                iSleepEnd += 3600 * 24;
            }

            if (iCurSecond < iEnd)
            {
                iCurSecond += 3600 * 24;
            }

            iEnd += 3600 * 24;
        }

        DateTime ExeTime = pretime;

        // Eight days cover a full week plus the start weekday again, so an enabled day whose slots
        // have passed today is found a week later.
        for (int d = 0; d < 8; ++d)
        {
            // A time after midnight in a window that crosses midnight belongs to the previous
            // day's schedule, so the weekday steps back one.
            int iWeek = (int)eDay + d + (bPassDay && iCurSecond >= 3600 * 24 ? -1 : 0);
            if (iWeek >= 7)
            {
                iWeek -= 7;
            }
            else if (iWeek < 0)
            {
                iWeek += 7;
            }

            if (!CheckWeekDay(iWeek))
            {
                continue;
            }

            // With the defaults (09:00 to 18:00, a 12:30 to 13:30 break and 1 hour), the slots are
            // 10:00, 11:00, 12:00 and 14:00 through 17:00; 13:00 falls in the break, and 18:00 is
            // not before the end.
            for (int i = iStart + iInterval; i < iEnd; i += iInterval)
            {
                // 判斷是否為睡覺時間
                if (i >= iSleepStart && i <= iSleepEnd)
                {
                    continue;
                }

                ExeTime = pretime.AddDays(d);
                // Adding the wait keeps a slot as "next" while its wait window is open, so from
                // 10:00:30 the 10:00 slot is still returned if the wait exceeds 30 seconds.
                ExeTime = ExeTime.AddSeconds(i - iCurSecond + Panel_CheckToAction.ms_WaitCheckTime);
                if (pretime < ExeTime)
                {
                    if (iCurSecond >= 3600 * 24)
                    {
                        if (++iWeek >= 7)
                        {
                            iWeek -= 7;
                        }
                    }
                    // When asked, slots before the last action time are skipped so that a handled
                    // alarm is not offered again.
                    if (bCheckPreTime && ExeTime < m_PreActionDataTime)
                    {
                        continue;
                    }

                    // Takes the wait off again, so nexttime is the alarm moment itself.
                    nexttime = ExeTime.AddSeconds(-Panel_CheckToAction.ms_WaitCheckTime);
                    return true;
                }
            }
        }
        nexttime = pretime;
        return false;
    }

    // 目前系統時間與時間遊戲時間比較
    private bool CheckCurTime()
    {
        // Returns false before checking the schedule while paused or while either action panel is
        // open, so only one prompt shows at a time.
        if (m_PauseCheck > 0)
        {
            return false;
        }

        if (Panel_ActionControl.Instance != null) { return false; }
        if (Panel_CheckToAction.Instance != null) { return false; }
        int iNowSecond = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;

        DateTime ExeTime;
        if (!GetNextAlernTimeFromTarget(DateTime.Now, out ExeTime, true))
        {
            return false;
        }

        DayOfWeek eDay = ExeTime.DayOfWeek;
        int iAlarmSecond = (ExeTime.Hour * 3600 + ExeTime.Minute * 60 + ExeTime.Second);

        // Fires only for an alarm not later than now, while now is inside the wait window after
        // the alarm second.
        if (ExeTime <= DateTime.Now && iNowSecond >= iAlarmSecond && iNowSecond < iAlarmSecond + Panel_CheckToAction.ms_WaitCheckTime)
        {
            // Picks a mission before opening the prompt, which then receives the alarm's weekday
            // and start second.
            MissionModule.Instance.FindRandomMission();

            UIPanel kPanel = UITool.LoadPanel("Panel_CheckToAction");
            if (kPanel != null)
            {
                Panel_CheckToAction kScript = kPanel.GetComponent<Panel_CheckToAction>();
                if (kScript != null)
                {
                    kScript.Week = eDay;
                    kScript.m_iActionStartTime = iAlarmSecond;
                }
            }

            return true;
        }

        return false;
    }

    public void SetRangeTime(float fTime)
    {
        m_fRangeTime = fTime;
    }

    public void SetRangeTimeByIndex(int i)
    {
        // Indexes past the end of the array are ignored and keep the current interval.
        if (i >= m_pRangeTimeArray.Length)
        {
            return;
        }

        m_iRangeTimeIndex = i;
        SetRangeTime(m_pRangeTimeArray[i].m_fTime);
    }

    public RangeTimeData GetCurRangeTimeData()
    {
        return m_pRangeTimeArray[m_iRangeTimeIndex];
    }

    public void SetWeekDay(int iDay, bool b)
    {
        // Days above 6 are ignored.
        if (iDay > 6)
        {
            return;
        }
        m_kWeekDay.SetByBit(iDay, b);
    }

    public bool CheckWeekDay(int iDay)
    {
        if (iDay > 6)
        {
            return (false);
        }
        return m_kWeekDay.CheckByBit(iDay);
    }

    public void SetWeekDay(DayOfWeek eDay, bool b)
    {
        m_kWeekDay.SetByBit((int)eDay, b);
    }
    public bool CheckWeekDay(DayOfWeek eDay)
    {
        return m_kWeekDay.CheckByBit((int)eDay);
    }

    public DayTimeData GetDayTime(int i)
    {
        if (i >= m_kDayTime.Length)
        {
            return (null);
        }
        return (m_kDayTime[i]);
    }

    public void Read()
    {
        // A saved action time more than one day ahead is reset to now.
        if (PlayerPrefs.HasKey("PreDataTime"))
        {
            DateTime.TryParse(PlayerPrefs.GetString("PreDataTime"), CultureInfo.InvariantCulture, DateTimeStyles.None, out m_PreActionDataTime);
            if (m_PreActionDataTime > DateTime.Now.AddDays(1))
            {
                m_PreActionDataTime = DateTime.Now;
            }
        }
        else
        {
            m_PreActionDataTime = DateTime.Now;
        }

        if (PlayerPrefs.HasKey("PreEndTime"))
        {
            DateTime.TryParse(PlayerPrefs.GetString("PreEndTime"), CultureInfo.InvariantCulture, DateTimeStyles.None, out m_PreEndTime);
            // A saved end time in the future is set back to now.
            if (m_PreEndTime > DateTime.Now)
            {
                m_PreEndTime = DateTime.Now;
            }
        }
        else
        {
            m_PreEndTime = DateTime.Now;
        }

        m_SetTimeCounter = PlayerPrefs.GetInt("SetTimeCounter", 0);
        // The remaining settings load only if WeekDays was saved before, and otherwise the
        // constructor defaults stay. Write saves WeekDays every time, so they load after the first
        // Write.
        if (!PlayerPrefs.HasKey("WeekDays"))
        {
            return;
        }

        m_kWeekDay.status = (uint)PlayerPrefs.GetInt("WeekDays", (int)m_kWeekDay.status);
        m_iRangeTimeIndex = PlayerPrefs.GetInt("RangeTimeIndex", m_iRangeTimeIndex);
        SetRangeTimeByIndex(m_iRangeTimeIndex);

        // Each day time reads its own key, from DayTimeData0 to DayTimeData3.
        for (int i = 0; i < m_kDayTime.Length; ++i)
        {
            m_kDayTime[i].Read(i);
        }

        m_Alarm = PlayerPrefs.GetInt("Alarm", m_Alarm);
        m_Sound = PlayerPrefs.GetInt("Sound", m_Sound);

        m_Tutorial_1 = PlayerPrefs.GetInt("Tutorial_1", m_Tutorial_1);

        Debug.Log("TimeModule Read OK");
    }

    public override void Write()
    {
        // Uses the invariant culture's DateTime format, which Read parses back whatever the
        // device's culture is then.
        PlayerPrefs.SetString("PreDataTime", m_PreActionDataTime.ToString(CultureInfo.InvariantCulture));
        // Stores the current moment as the end time, not a field's value.
        PlayerPrefs.SetString("PreEndTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));

        PlayerPrefs.SetInt("WeekDays", (int)(m_kWeekDay.status));
        PlayerPrefs.SetInt("RangeTimeIndex", m_iRangeTimeIndex);
        for (int i = 0; i < m_kDayTime.Length; ++i)
        {
            m_kDayTime[i].Write(i);
        }
        PlayerPrefs.SetInt("SetTimeCounter", m_SetTimeCounter);

        PlayerPrefs.SetInt("Alarm", m_Alarm);
        PlayerPrefs.SetInt("Sound", m_Sound);
        // The sound settings are reapplied on every save.
        SoundController.UpdateSound();

        PlayerPrefs.SetInt("Tutorial_1", m_Tutorial_1);
    }

    // #region 通知接口
    private void Notification_Initial()
    {
        // Opens the same Java service as NotificationBinding, but keeps its own object for
        // repeating notifications.
        m_AndroidClass = new AndroidJavaClass("com.blueberry.sg.NotificationService");
        if (m_AndroidClass == null)
            Debug.Log("m_AndroidClass null");

        m_AndroidObject = m_AndroidClass.CallStatic<AndroidJavaObject>("Instance");
        if (m_AndroidObject == null)
            Debug.Log("m_AndroidObject null");

        Debug.Log("Notification OK");

        // Runs at Start after Read, so the notifications match the loaded settings.
        Notification_RegistMsg();
    }
    private void Notification_OnApplicationPause(bool b)
    {

    }
    public void Notification_RegistMsg()
    {
        // Cancels every scheduled notification first, so re-registering does not duplicate them
        // and a disabled alarm leaves none.
        Notification_Clear();

        if (!TimeModule.Instance.Alarm)
        {
            return;
        }

        // 時間
        int iStart = GetDayTime(0).GetTotalSecond();
        int iEnd = GetDayTime(1).GetTotalSecond();
        int iSleepStart = GetDayTime(2).GetTotalSecond();
        int iSleepEnd = GetDayTime(3).GetTotalSecond();

        int iInterval = (int)GetCurRangeTimeData().m_fTime;

        // 跨天檢查
        bool bPassDay = (iStart > iEnd);
        if (bPassDay)
        {
            if (iSleepEnd < iSleepStart)
            {
                iSleepEnd += 3600 * 24;
            }
            else if (iSleepStart < iStart)
            {
                iSleepStart += 3600 * 24;
                iSleepEnd += 3600 * 24;
            }

            iEnd += 3600 * 24;
        }

        // Walks the same slots as GetNextAlernTimeFromTarget, but each slot becomes a weekly
        // repeating notification for every enabled weekday.
        for (int i = iStart + iInterval; i < iEnd; i += iInterval)
        {
            // 判斷是否為睡覺時間
            if (i >= iSleepStart && i <= iSleepEnd)
            {
                continue;
            }

            int iH = i / 3600;
            int iM = (i - iH * 3600) / 60;

            bool bTmr = false;
            // A slot past midnight fires on the next weekday: 25:00 with Saturday (6) enabled
            // becomes 01:00 on Sunday (0).
            if (iH >= 24)
            {
                iH -= 24;
                bTmr = true;
            }

            for (int w = 0; w < 7; ++w)
            {
                if (!CheckWeekDay(w)) { continue; }
                int iWeek = bTmr ? (w == 6 ? 0 : w + 1) : w;
                Notification_Message(UITool.GetUIText(1), iWeek, iH, iM);
            }
        }
    }

    public void Notification_Message(string message, int week, int hour, int min)
    {
        int iToday = (int)DateTime.Now.DayOfWeek;
        // Gives the days until the target weekday: with today Wednesday (3) and a target of Monday
        // (1), 1 - 3 + 7 = 5, and the same day gives 0.
        int iDaysAhead = week >= iToday ? week - iToday : week - iToday + 7;

        int iYear = DateTime.Now.Year;
        int iMonth = DateTime.Now.Month;
        int iDay = DateTime.Now.Day;

        // Built from today's date, then moved forward by whole days.
        DateTime kTime = new DateTime(iYear, iMonth, iDay, hour, min, 0);
        if (iDaysAhead > 0)
        {
            Notification_Message(message, kTime.AddDays(iDaysAhead), true);
        }
        else
        {
            Notification_Message(message, kTime, true);
        }
    }

    public void Notification_Message(string message, DateTime newDate, bool isRepeatWeek)
    {
        if (m_AndroidObject == null)
        {
            return;
        }
        long unitTime = UITool.DateTimeToUnitTimeMilli(newDate);
        long week = (long)60 * 60 * 24 * 7 * 1000;

        // A time already passed starts one week later; the repeat interval is one week in
        // milliseconds.
        if (newDate <= DateTime.Now)
            unitTime += week;

        m_AndroidObject.Call("setRepeatAlarmNotification", unitTime, week, message, "Activity");
    }

    private void Notification_Clear()
    {
        if (m_AndroidObject == null)
        {
            return;
        }
        m_AndroidObject.Call("cancelAll");
    }


    public bool Alarm
    {
        get
        {
            return m_Alarm != 0;
        }
        set
        {
            m_Alarm = value ? 1 : 0;

            // Registering or clearing goes through the singleton, not through this instance.
            if (TimeModule.Instance == null) { return; }
            if (value)
            {
                TimeModule.Instance.Notification_RegistMsg();
            }
            else
            {
                TimeModule.Instance.Notification_Clear();
            }
        }
    }
    public bool Sound
    {
        get
        {
            return m_Sound != 0;
        }
        set
        {
            m_Sound = value ? 1 : 0;
            SoundController.UpdateSound();
        }
    }
}
