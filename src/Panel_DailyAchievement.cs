/*
 * Builds the daily-achievement panel on Start. It refreshes today's log, shows the date, and fills
 * the three today slots with stars and descriptions. It then lists past days from the module's
 * log, newest first, and pads with empty rows to at least seven.
 */
using System;
using UnityEngine;

public class Panel_DailyAchievement : MonoBehaviour
{
    [SerializeField]
    GameObject m_Today;
    [SerializeField]
    GameObject m_History;
    [SerializeField]
    UIScrollView m_ScrollView;
    [SerializeField]
    GameObject m_LogListData;
    [SerializeField]
    GameObject m_LogListDataNull;
    [SerializeField]
    GameObject[] m_TodayData;
    [SerializeField]
    UILabel m_TimeLabel;
    // Use this for initialization
    void Start()
    {
        UITool.InitialPanel(gameObject);
        UITool.SetExclusive(gameObject, "MainFunc");

        // The refresh comes before reading, so stars earned since the last save appear.
        GlobalModuleBase<AchievementModule>.Instance.UpdateDailyLogStatus();
        // 取得今天的記錄
        DailyAchievementLogData todayData = GlobalModuleBase<AchievementModule>.Instance.GetTodayAchievement();
        DailyAchievementConstData todayConstData = GlobalModuleBase<AchievementModule>.Instance.GetTodayAchievementConstData();
        // The date text takes year, month, day and a weekday string found at 10014 offset by
        // DayOfWeek, where Sunday is 0.
        m_TimeLabel.text = UITool.GetUIText(20001, DateTime.Now.Year.ToString(), DateTime.Now.Month.ToString(), DateTime.Now.Day.ToString(), UITool.GetUIText(10014 + (int)DateTime.Now.DayOfWeek));
        // 今日標題
        if (m_TodayData != null)
        {
            // Expects m_TodayData to hold at least three slots.
            for (int num = 0; num < 3; ++num)
            {
                DailyAchievementTodayData todayDataUI = m_TodayData[num].GetComponent<DailyAchievementTodayData>();
                if (todayDataUI == null)
                {
                    continue;
                }
                // A slot is starred only when today's log exists and that slot is non-zero.
                todayDataUI.SetStar(todayData != null ? todayData.m_Star[num] != 0 : false);

                if (todayConstData != null)
                {
                    AchievementConstData aData = GlobalModuleBase<AchievementModule>.Instance.GetAchievementConstData(todayConstData.m_AchievementID[num]);
                    if (aData != null)
                    {
                        if (aData.m_ConstText != null)
                        {
                            todayDataUI.SetBrief(aData.m_ConstText.s_DISCRIPTION);
                        }
                    }
                }
            }
        }

        // 所有的記錄
        UIGrid grid = m_ScrollView.GetComponentInChildren<UIGrid>();

        if (grid != null)
        {
            // The history length is the number of days since the first login, capped at 30. For
            // example, a first login 4 days ago gives 4 rows.
            int logCount = GlobalModuleBase<AchievementModule>.Instance.m_FirstLogDay.GetDaysToNow();
            if (logCount > 30)
            {
                logCount = 30; // 只存最近 30 天
            }
            DateTime logTime = DateTime.Now;

            for (int day = 0; day < logCount; ++day)
            {
                // Today is excluded: the first row is yesterday, and row day matches log entries
                // that are day + 1 days old.
                logTime = logTime.AddDays(-1);
                GameObject datagobj = Instantiate(m_LogListData) as GameObject;
                datagobj.transform.SetParent(grid.transform, false);
                DailyLogData logdata = datagobj.GetComponent<DailyLogData>();
                if (logdata == null)
                {
                    continue;
                }
                logdata.SetTimeLabel(UITool.GetUIText(20009, logTime.Month.ToString(), logTime.Day.ToString(), GetWeekdayText(logTime.DayOfWeek)));
                DailyAchievementLogData log = GlobalModuleBase<AchievementModule>.Instance.GetDailyAchievementLogByDiffDays(day + 1);
                // Days with no log entry keep the prefab's default star look.
                if (log != null)
                {
                    logdata.SetStar(log.m_Star[0] != 0, log.m_Star[1] != 0, log.m_Star[2] != 0);
                }
            }

            // Pads up to seven rows. For example, logCount 4 adds 3 empty rows and logCount 10
            // adds none.
            for (int day = logCount; day < 7; ++day)
            {
                GameObject datagobj = Instantiate(m_LogListDataNull) as GameObject;
                datagobj.transform.SetParent(grid.transform, false);
            }
            grid.Reposition();
            m_ScrollView.ResetPosition();
        }

        // The templates are hidden only after cloning, so the clones stay active.
        m_LogListData.gameObject.SetActive(false);
        m_LogListDataNull.gameObject.SetActive(false);

        // 每日教學編號
        GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_DailyAchievement");
    }

    string GetWeekdayText(DayOfWeek weekday)
    {
        int wd = (int)weekday;
        // Weekday texts sit at 20002 offset by the DayOfWeek value, with Sunday at 0.
        return UITool.GetUIText(20002 + wd);
    }

}
