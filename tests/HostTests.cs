/*
 * Boots the whole game through Boot.Run, which hands a prefs file path to a static scenario
 * method, and checks what startup and quitting leave behind. One scenario checks the level that is
 * reached and the modules that are started, in order. Two pairs of runs share a prefs file, so the
 * second boot reads what the first one saved, once under an unchanged culture and once with the
 * culture switched between the runs. The last scenario seeds missed hourly alarms and expects one
 * morale point lost for each.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void BootReachesNew01WithEveryModuleStarted()
    {
        Boot.Run(typeof(HostTests), nameof(BootsToNew01), Boot.NewPrefs());
    }

    static void BootsToNew01(string prefs)
    {
        Boot.Fresh(prefs);

        Assert.Equal("new_01", Runtime.LoadedLevel);
        // m_kModulePool is private, so it is read by reflection; the list is compared in order, so
        // adding, dropping or reordering a started module fails this check.
        var pool = (List<ModuleBase>)typeof(GameManager).GetField("m_kModulePool", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameManager.Instance);
        Assert.Equal(new[] { "TimeModule", "ItemModule", "MissionModule", "AchievementModule", "AdmobController", "FacebookModule", "BillingModule", "TutorialModule" },
            pool.ConvertAll(m => m.GetType().Name));
        // What the starts did: the weekly alarms registered with the device, the default gadgets
        // owned, mission 1 logged, the achievements read, an interstitial ad loaded.
        Assert.NotEmpty(com.blueberry.sg.NotificationService.Instance().m_Scheduled);
        Assert.True(ItemModule.Instance.m_GadgetPool.ContainsKey(1));
        Assert.True(MissionModule.Instance.m_MissionLog.ContainsKey(1));
        Assert.NotNull(AchievementModule.Instance.GetAchievementConstData(1));
        Assert.True(AdmobController.Instance.CheckAdLoad());
    }

    [Fact]
    public void StateSavedAtQuitIsThereAtNextBoot()
    {
        string prefs = Boot.NewPrefs();
        // Both runs get the same prefs path, so StateIsBack sees only what ChangeStateAndQuit left
        // in that file.
        Boot.Run(typeof(HostTests), nameof(ChangeStateAndQuit), prefs);
        Boot.Run(typeof(HostTests), nameof(StateIsBack), prefs);

        // The device's language changed between the two launches.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // A new file, so this pass cannot succeed on what the first pass saved; values written
            // under zh-TW must read back under en-US.
            prefs = Boot.NewPrefs();
            CultureInfo.CurrentCulture = new CultureInfo("zh-TW");
            Boot.Run(typeof(HostTests), nameof(ChangeStateAndQuit), prefs);
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Boot.Run(typeof(HostTests), nameof(StateIsBack), prefs);
        }
        finally
        {
            // CurrentCulture belongs to the running thread, so it is put back for whatever runs on
            // that thread next.
            CultureInfo.CurrentCulture = culture;
        }
    }

    static void ChangeStateAndQuit(string prefs)
    {
        Boot.Fresh(prefs);
        ItemModule.Instance.Money = 123;
        ItemModule.Instance.Morale = 45;
        MissionModule.Instance.SetCurMissionID(1);
        MissionModule.Instance.FinishMission();
        TimeModule.Instance.SetWeekDay(DayOfWeek.Sunday, true);
        TimeModule.Instance.SetWeekDay(DayOfWeek.Monday, false);
        // No explicit save is made above, so StateIsBack can only get these values from what the
        // quit writes.
        Runtime.Quit();
    }

    static void StateIsBack(string prefs)
    {
        Boot.Fresh(prefs);
        Assert.Equal(123, ItemModule.Instance.Money);
        // No alarm was missed in between, and the mission played is still logged.
        Assert.Equal(45, ItemModule.Instance.Morale);
        Assert.Equal(1, MissionModule.Instance.m_MissionLog[1].m_Counter);
        Assert.True(TimeModule.Instance.CheckWeekDay(DayOfWeek.Sunday));
        Assert.False(TimeModule.Instance.CheckWeekDay(DayOfWeek.Monday));
    }

    [Fact]
    public void MissedAlarmsAtBootCostOneMoraleEach()
    {
        Boot.Run(typeof(HostTests), nameof(PenaltyAtBoot), Boot.NewPrefs());
    }

    static void PenaltyAtBoot(string prefs)
    {
        // Every day, alarms each hour from 01:00 to 23:00, the last action at half past, some
        // three hours ago. An alarm whose prompt (ms_WaitCheckTime) is still open is not missed.
        PlayerPrefs.FilePath = prefs;
        DateTime now = DateTime.Now;
        // Example: at 14:10 now, last becomes 11:10 and is then moved to 11:30.
        DateTime last = now.AddHours(-3);
        last = last.AddMinutes(30 - last.Minute);
        PlayerPrefs.SetInt("WeekDays", 127);
        PlayerPrefs.SetInt("DayTimeData0", 0);
        PlayerPrefs.SetInt("DayTimeData1", 86340);
        PlayerPrefs.SetInt("DayTimeData2", 86340);
        PlayerPrefs.SetInt("DayTimeData3", 86340);
        PlayerPrefs.SetInt("Morale", 50);
        // Written in the invariant culture, so the stored time does not depend on the culture the
        // test runs under.
        PlayerPrefs.SetString("PreDataTime", last.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        int missed = 0;
        // Counts the whole hours after last whose wait has fully passed by now. With last at 11:30
        // and now at 14:10, 12:00 and 13:00 count, and 14:00 counts only if ms_WaitCheckTime is at
        // most 600 seconds.
        for (DateTime t = new DateTime(last.Year, last.Month, last.Day, last.Hour, 0, 0).AddHours(1); t.AddSeconds(Panel_CheckToAction.ms_WaitCheckTime) <= now; t = t.AddHours(1))
        {
            // Hour 0 is skipped because the alarms run from 01:00.
            missed += t.Hour != 0 ? 1 : 0;
        }

        Boot.Fresh(prefs);

        // At most three whole hours fall between last and now, so the expected morale never drops
        // below 47 and the clamp at 0 is never reached.
        Assert.Equal(50 - missed, ItemModule.Instance.Morale);
    }
}
