/*
 * A global module that loads achievement and daily-set definitions from the const tables. It keeps
 * the player's finished ids, a per-day star log and per-type daily counters, and stores them in
 * PlayerPrefs. Start turns each ACHIEVEMENT row's s_EFFORT_TYPE into a reflected condition object
 * plus integer fields, and builds three-id daily sets from DIARY rows. It then calls Read, records
 * today's stars and walks prerequisite chains to count broken ones. Write runs on End and on
 * pause, and first refreshes today's log entry. Today's set is picked by moving m_PreLogID forward
 * by the days elapsed since m_PreLogDay.
 */
using System;
using System.Globalization;
using System.Collections.Generic;


using TorroRix;
using UnityEngine;

public class AchievementModule : GlobalModuleBase<AchievementModule>
{
    /// <summary>
    /// 成就管理
    /// </summary>

    // 設定檔
    public Dictionary<int, AchievementConstData> m_AchievementConstData = new Dictionary<int, AchievementConstData>(); // 成就類別 [成就 ID, 成就內容]

    /// <summary>
    /// Only the keys matter. CheckFinish tests for presence, and every stored value is true.
    /// </summary>
    Dictionary<int, bool> m_AchievementFinish = new Dictionary<int, bool>();                            // 玩家記錄 [成就 ID, 完成與否]
    /// <summary>
    /// A single parser is shared by Start and Read. Each SetText replaces its contents, so every
    /// row must be read out before the next SetText.
    /// </summary>
    static TextArray m_Paser = new TextArray(",()", ";");

    /// <summary>
    /// Caches each condition name with its resolved type, including null for names with no matching
    /// class, so reflection runs once per name.
    /// </summary>
    Dictionary<string, Type> m_ConditionType = new Dictionary<string, Type>();

    // 每日成就
    Dictionary<int, DailyAchievementConstData> m_DailyAchievementConstData = new Dictionary<int, DailyAchievementConstData>();
    /// <summary>
    /// Holds only days with at least one star, since UpdateDailyLogStatus adds a new entry only
    /// when IsStar is true.
    /// </summary>
    List<DailyAchievementLogData> m_DailyAchievementLog = new List<DailyAchievementLogData>();
    public DayTimeData m_FirstLogDay = new DayTimeData();
    DayTimeData m_PreLogDay = new DayTimeData();
    /// <summary>
    /// The id of the current daily set. It starts at 1, and when it wraps past the last set it
    /// restarts at 2.
    /// </summary>
    int m_PreLogID = 1;
    Dictionary<AchievementCounterType, int> m_DailyAchievementCounter = new Dictionary<AchievementCounterType, int>();
    /// <summary>
    /// The day the counters belong to. The first counter call on a later calendar day clears them.
    /// </summary>
    DateTime m_DailyAchievementCounterTime = DateTime.Now;

    // 建構
    public override void Start()
    {
        BBDataTable table = ConstDataManager.Instance.GetTable<ACHIEVEMENT>();
        
        // 讀取成就系統(Excel)
        if (table != null)
        {
            foreach (var k in table.Rows)
            {
                ACHIEVEMENT achievement = k.Value as ACHIEVEMENT;

                if (achievement == null)
                {
                    continue;
                }
                // Column 0 is the condition name and the rest are integer fields. A row with no
                // columns is skipped and never enters the dictionary.
                m_Paser.SetText(achievement.s_EFFORT_TYPE);
                int maxCol = m_Paser.GetMaxCol(0);
                if (maxCol == 0)
                {
                    continue;
                }
                AchievementConstData data = new AchievementConstData();
                // Dictionary.Add throws if two rows share an n_ID.
                m_AchievementConstData.Add(achievement.n_ID, data);
                data.m_Const = achievement;
                data.m_ConstText = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.ACHIEVEMENT_TEXT>(achievement.n_ID);
                // An unknown condition name leaves m_Condition null, so Check returns false and
                // the total progress is 1.
                data.m_Condition = CreateCondition(m_Paser.GetString(0));
                if (maxCol > 1)
                {
                    // For example, maxCol 3 gives two fields, read from columns 1 and 2.
                    data.m_Fields = new int[maxCol - 1];
                    for (int i = 1; i < maxCol; i++)
                    {
                        data.m_Fields[i - 1] = m_Paser.GetInt(i);
                    }
                }
                data.m_RewardData.Parse(achievement.s_ITEMTYPE);
            }
        }

        table = ConstDataManager.Instance.GetTable<DIARY>();

        // 讀取每日成就(Excel)
        if (table != null)
        {
            foreach (var k in table.Rows)
            {
                DIARY diary = k.Value as DIARY;


                if (diary == null)
                {
                    continue;
                }

                DailyAchievementConstData data = new DailyAchievementConstData();
                data.m_ID = diary.n_ID;
                data.m_AchievementID[0] = diary.n_TODO_1;
                data.m_AchievementID[1] = diary.n_TODO_2;
                data.m_AchievementID[2] = diary.n_TODO_3;
                // The indexer lets a later row with the same id replace the earlier one.
                m_DailyAchievementConstData[data.m_ID] = data;
            }
        }

        // Read has to come first: it restores m_PreLogDay, m_PreLogID and the log that today's
        // entry is matched against.
        Read();
        UpdateDailyLogStatus();

        // 成就前置檢查
        List<int> pool = new List<int>();
        // Counts entries whose chain ends in a cycle or in a missing predecessor. The result is
        // only logged.
        int loopCount = 0; 
        foreach (var iter in m_AchievementConstData)
        {
            // The pool is cleared for each starting entry, so every chain is walked on its own.
            pool.Clear();
            if (!CheckPreAchievementLoop(iter.Value, pool))
            {
                ++loopCount;
            }
        }
        Debug.Log("CheckAchLoopCount " + loopCount);
    }

    // 成就前置檢查
    bool CheckPreAchievementLoop(AchievementConstData data, List<int> pool)
    {
        if (pool == null)
        {
            return false;
        }
        // An id already on this walk means a cycle, for example 5 to 7 back to 5.
        if (pool.Contains(data.m_Const.n_ID))
        {
            Debug.Log("CheckAchLoop FindLoop");
            return false;
        }
        // 自己就是終點
        if (data.m_Const.n_PREPOSITION == 0)
        {
            return true;
        }

        AchievementConstData predata = GetAchievementConstData(data.m_Const.n_PREPOSITION);
        if (predata == null)
        {
            Debug.Log("CheckAchLoop NoPreData");
            return false;
        }
        // The id is added only after the checks, so the recursion depth is bounded by the number
        // of distinct ids on the chain.
        pool.Add(data.m_Const.n_ID);
        return CheckPreAchievementLoop(predata, pool);
    }

    // 建立成就條件物件
    AchievementCondition CreateCondition(string name)
    {
        Type type;
        if (!m_ConditionType.TryGetValue(name, out type))
        {
            // Type.GetType with a bare name searches the calling assembly and mscorlib. The class
            // must be named AchievementCondition_ followed by the name.
            type = Type.GetType("AchievementCondition_" + name);
            m_ConditionType.Add(name, type);
        }

        if (type == null)
        {
            return null;
        }
        // Gives null when the type is not an AchievementCondition.
        return Activator.CreateInstance(type) as AchievementCondition;
    }

    public override void End()
    {
        base.End();
        Write();
    }

    public override void OnApplicationPause(bool paused)
    {
        base.OnApplicationPause(paused);
        // Saves on both pause and resume, because paused is not checked.
        Write();
    }

    // 是否完成
    public bool CheckFinish(int id)
    {
        return m_AchievementFinish.ContainsKey(id);
    }

    // 設置已完成
    public void SetFinish(int id)
    {
        m_AchievementFinish[id] = true;
        GlobalModuleBase<FacebookModule>.Instance.SendEvent(90009, id);
    }

    // 取得成就結構
    public AchievementConstData GetAchievementConstData(int id)
    {
        AchievementConstData data;
        return m_AchievementConstData.TryGetValue(id, out data) ? data : null;
    }

    // 嘗試重置今日成就的 ID 
    void SetupTodayAchievement()
    {
        // Measures from midnight of the stored day. TimeSpan.Days truncates, so if the set was
        // last picked two days ago, any hour today gives 2 and advances m_PreLogID by 2.
        DateTime prelogDay = new DateTime(m_PreLogDay.Year, m_PreLogDay.Month, m_PreLogDay.Day);
        TimeSpan timeSpan = DateTime.Now - prelogDay;
        int diffDay = timeSpan.Days;

        if (diffDay == 0)
        {
            return;
        }

        m_PreLogID += diffDay;
        // For example, with sets 1 to 30, id 29 plus 3 gives 32, which is missing and becomes 2.
        if (!m_DailyAchievementConstData.ContainsKey(m_PreLogID))
        {
            m_PreLogID = 2; // 1 被作為初始化
        }
        // Moving m_PreLogDay to today stops the same days from being counted again on later calls.
        m_PreLogDay.SetupToday();
    }

    // 取得今日每日成就
    public DailyAchievementLogData GetTodayAchievement()
    {
        // Returns the first entry dated today, or null if there is none.
        foreach (var iter in m_DailyAchievementLog)
        {
            if (iter.IsToday())
            {
                return iter;
            }
        }

        return null;
    }

    // 取得從現在開始往前幾天的成績
    public DailyAchievementLogData GetDailyAchievementLogByDiffDays(int day)
    {
        foreach (var iter in m_DailyAchievementLog)
        {
            if (iter.GetDaysToNow() == day)
            {
                return iter;
            }

        }
        return null;
    }


    // 取得今日成就資料
    public DailyAchievementConstData GetTodayAchievementConstData()
    {
        // Fetching today's set also rolls the set id forward as a side effect.
        SetupTodayAchievement();
        return GetDailyAchievementConstData(m_PreLogID);
    }

    // 取得每日成就資料
    public DailyAchievementConstData GetDailyAchievementConstData(int id)
    {
        DailyAchievementConstData data;
        return m_DailyAchievementConstData.TryGetValue(id, out data) ? data : null;
    }

    public void UpdateDailyLogStatus()
    {
        DailyAchievementConstData todayConstData = GetTodayAchievementConstData();

        if (todayConstData == null)
        {
            return;
        }
        
        bool bAddNew = false;

        DailyAchievementLogData todayData = GetTodayAchievement();
        if (todayData == null)
        {
            todayData = new DailyAchievementLogData();
            bAddNew = true;
        }
        // The three slots match the set's three ids. An id with no achievement leaves its slot
        // untouched.
        for (int i = 0; i < 3; ++i)
        { 
            AchievementConstData aData;
            if (!m_AchievementConstData.TryGetValue(todayConstData.m_AchievementID[i], out aData))
            {
                continue;
            }

            // A starred slot stays starred. Only zero slots are checked again, without player
            // data.
            if (todayData.m_Star[i] == 0)
            {
                todayData.m_Star[i] = aData.Check(null) ? 1 : 0;
            }
        }
        // A new entry with no stars is dropped without being stored. An existing entry is left as
        // it is.
        if (!todayData.IsStar())
        {
            return;
        }

        // The date and set id are stamped only once at least one star exists.
        todayData.m_Time.SetupToday();
        todayData.m_ID = todayConstData.m_ID;
        if (bAddNew)
        {
            m_DailyAchievementLog.Add(todayData);
        }
    }

    public void AddCounter(AchievementCounterType type, int count = 1)
    {
        // Resets before adding when the day has changed. On the same day, AddCounter(type, 2)
        // called twice gives 4.
        if (m_DailyAchievementCounterTime.Year != DateTime.Now.Year ||
                   m_DailyAchievementCounterTime.Month != DateTime.Now.Month ||
                   m_DailyAchievementCounterTime.Day != DateTime.Now.Day)
        {
            m_DailyAchievementCounterTime = DateTime.Now;
            m_DailyAchievementCounter.Clear();
        }

        int curCount = 0;
        if (m_DailyAchievementCounter.TryGetValue(type, out curCount))
        {
            m_DailyAchievementCounter[type] = curCount + count;
        }
        else
        {
            m_DailyAchievementCounter[type] = count;
        }
    }

    public int GetCounter(AchievementCounterType type)
    {
        if (m_DailyAchievementCounterTime.Year != DateTime.Now.Year ||
        m_DailyAchievementCounterTime.Month != DateTime.Now.Month ||
        m_DailyAchievementCounterTime.Day != DateTime.Now.Day)
        {
            m_DailyAchievementCounterTime = DateTime.Now;
            m_DailyAchievementCounter.Clear();

            // GetCounter also performs the reset and then reports 0.
            return 0;
        }

        int count = 0;
        return m_DailyAchievementCounter.TryGetValue(type, out count) ? count : 0;
    }

    // 作弊碼: 將日期往前推
    public void CheatcodePassDay(int day)
    {
        // Moves every stored date back so later checks see that many more days elapsed. It also
        // shifts the counter day and resets each mission's daily log.
        m_FirstLogDay.AddDay(-day);
        m_PreLogDay.AddDay(-day);
        foreach (var iter in m_DailyAchievementLog)
        {
            iter.m_Time.AddDay(-day);
        }
        m_DailyAchievementCounterTime = m_DailyAchievementCounterTime.AddDays(-day);

        // 成就的任務
        foreach (var it in GlobalModuleBase<MissionModule>.Instance.m_MissionLog)
        {
            it.Value.m_DailyLog.Reset();
        }
    }

    // 作弊碼: 清除每日成就記錄
    public void CheatcodeClearDailyLog()
    {
        m_FirstLogDay.SetupToday();
        m_PreLogDay.SetupToday();
        m_PreLogID = 1;
        m_DailyAchievementLog.Clear();

        // 強制設定偽時間
        GlobalModuleBase<TimeModule>.Instance.m_SetTimeCounter = 0;
    }

    // 讀取
    void Read()
    {
        { // 讀取成就記錄
            m_AchievementFinish.Clear();

            // Finished ids are stored one per ';' row, id in column 0. Rows whose id reads as 0
            // are skipped.
            m_Paser.SetText(PlayerPrefs.GetString("AchievementFinish", string.Empty));

            for (int row = 0; row < m_Paser.GetMaxRow(); ++row)
            {
                int id = m_Paser.GetInt(0, row);
                if (id != 0)
                {
                    m_AchievementFinish[id] = true;
                }
            }

        }
        { // 讀取每日成就記錄
            m_Paser.SetText(PlayerPrefs.GetString("DailyAchievementLog", string.Empty));
            m_DailyAchievementLog.Clear();

            for (int row = 0; row < m_Paser.GetMaxRow(); ++row)
            {
                DailyAchievementLogData data = new DailyAchievementLogData();
                // Row layout: set id, date text, then three star values, matching what Write
                // produces.
                data.m_ID = m_Paser.GetInt(0, row); // 成就 ID
                // The date is DayTimeData's Year_Month_Day text, which contains none of the
                // parser's separators, so it arrives as one column.
                data.m_Time.Parse(m_Paser.GetString(1, row));
                data.m_Star[0] = m_Paser.GetInt(2, row); // 這天三個成就是否成功
                data.m_Star[1] = m_Paser.GetInt(3, row);
                data.m_Star[2] = m_Paser.GetInt(4, row);
                m_DailyAchievementLog.Add(data);
            }
        }

        m_FirstLogDay.Parse(PlayerPrefs.GetString("FirstLogDay", string.Empty));
        // A missing or malformed date falls back to today.
        if(!m_FirstLogDay.IsValid())
        {
            m_FirstLogDay.SetupToday();
        }
        m_PreLogDay.Parse(PlayerPrefs.GetString("PreLogDay", string.Empty));
        if (!m_PreLogDay.IsValid())
        {
            m_PreLogDay.SetupToday();
        }
        // Defaults to 1 when nothing was ever saved.
        m_PreLogID = PlayerPrefs.GetInt("PreLogID", 1);

        {
            m_DailyAchievementCounter.Clear();
            m_Paser.SetText(PlayerPrefs.GetString("AchievementCounter", string.Empty));
            for (int row = 0; row < m_Paser.GetMaxRow(); ++row)
            {
                // Each counter row holds the enum value as an int, then the count.
                AchievementCounterType type = (AchievementCounterType)m_Paser.GetInt(0, row);
                m_DailyAchievementCounter[type] = m_Paser.GetInt(1, row);
            }
        }

        if (PlayerPrefs.HasKey("DailyAchievementLogTime"))
        {
            // Parsed with the invariant culture, the one ToString used on write.
            m_DailyAchievementCounterTime = DateTime.Parse(PlayerPrefs.GetString("DailyAchievementLogTime", string.Empty), CultureInfo.InvariantCulture);
        }
    }

    // 寫入
    public override void Write()
    {
        // Refreshes today's entry first so stars earned since the last save are written.
        UpdateDailyLogStatus();
        { // 寫入成就記錄
            string text = string.Empty;
            // Joins ids with ';', for example {3, 8} becomes "3;8", which Read's row loop splits
            // back into rows.
            foreach (var iter in m_AchievementFinish)
            {
                if (text.Length == 0)
                {
                    text += iter.Key;
                }
                else
                {
                    text += (";" + iter.Key);
                }
            }
            PlayerPrefs.SetString("AchievementFinish", text);
        }
        { // 寫入每日成就記錄
            string text = string.Empty;

            foreach (var iter in m_DailyAchievementLog)
            {
                // Only entries under 30 days old are written, so older ones are gone after the
                // next Read.
                if (iter.GetDaysToNow() >= 30)
                {
                    continue;
                }

                if (text.Length == 0)
                {
                    // For example, set 12 with stars 1, 0, 1 is written as 12, then the date text,
                    // then 1,0,1.
                    text = string.Format("{0},{1},{2},{3},{4}", iter.m_ID, iter.m_Time, iter.m_Star[0], iter.m_Star[1], iter.m_Star[2]);
                }
                else
                {
                    text += string.Format(";{0},{1},{2},{3},{4}", iter.m_ID, iter.m_Time, iter.m_Star[0], iter.m_Star[1], iter.m_Star[2]);
                }
            }
            PlayerPrefs.SetString("DailyAchievementLog", text);
        }
        { // 成就計數器
            string text = string.Empty;

            foreach(var iter in m_DailyAchievementCounter)
            {
                if (text.Length == 0)
                {
                    text = string.Format("{0},{1}", (int)iter.Key, iter.Value);
                }
                else
                {
                    text += string.Format(";{0},{1}", (int)iter.Key, iter.Value);
                }
            }
            PlayerPrefs.SetString("AchievementCounter", text);

            PlayerPrefs.SetString("DailyAchievementLogTime", m_DailyAchievementCounterTime.ToString(CultureInfo.InvariantCulture));
        }

        PlayerPrefs.SetString("FirstLogDay", m_FirstLogDay.ToString());
        PlayerPrefs.SetString("PreLogDay", m_PreLogDay.ToString());
        PlayerPrefs.SetInt("PreLogID", m_PreLogID);
    }
}
