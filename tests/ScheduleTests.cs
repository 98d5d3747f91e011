/*
 * Drives the game end to end: each fact hands a static scenario to Boot.Run by type and method
 * name, and the scenario scripts clicks, waits and "show" dumps of the UI tree through Play.Do.
 * Assertions then match lines of that dump and the state of the modules. Scenarios seed
 * PlayerPrefs with Schedule, Play.Prefs or Play.Returning, save them, and call Host.Boot before
 * any UI command. Alarm checks read the notification service's scheduled list and turn each
 * entry's millisecond time into a local DateTime. Logged captures console output so event and
 * OpenURL lines can be asserted, and several scenarios follow the wall clock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The alarm loop: work days, hours, rest and interval set on Panel_SetTime; the prompt at an
/// alarm; the session in new_02; the slot machine after it; the options.
/// </summary>
public class ScheduleTests
{
    const string SetTime = "UI Root/Panel_SetTime/";
    const string Slots = "UI Root/Panel_GetReward/";

    /// <summary>
    /// Read afresh on every access, so a count taken after a click reflects any rescheduling that
    /// click caused.
    /// </summary>
    static List<com.blueberry.sg.NotificationService.Scheduled> Scheduled
    {
        get
        {
            return com.blueberry.sg.NotificationService.Instance().m_Scheduled;
        }
    }

    static int[] Alarms(Func<DateTime, int> part)
    {
        // Maps each alarm to one part of its local time, then drops repeats and sorts. Weekday
        // alarms at several hours each, read with t.DayOfWeek, give {1,2,3,4,5} however many fall
        // on each day.
        return Scheduled.Select(s => part(UITool.UnixTimeMilliToDateTime(s.when))).Distinct().OrderBy(v => v).ToArray();
    }

    /// <summary>Seconds of the day of the current minute, less the given minutes, kept in one day.</summary>
    static int MinutesAgo(int minutes)
    {
        // Seconds are dropped, so the result is always on a whole minute.
        DateTime now = DateTime.Now;
        // C# % keeps the sign of a negative operand, so 86400 is added first. At 00:00 with
        // minutes 1: (0 - 1) * 60 + 86400 = 86340, which is 23:59.
        return ((now.Hour * 60 + now.Minute - minutes) * 60 + 86400) % 86400;
    }

    /// <summary>Prefs: every day, hourly from start for that many hours, no rest.</summary>
    static void Schedule(int start, int hours, string gadgetPool)
    {
        // Only writes prefs: callers add their own keys, then call PlayerPrefs.Save and Host.Boot.
        // WeekDays 127 sets all seven bits, one per DayOfWeek. DayTimeData0 and 1 bound the work
        // window in seconds of the day, and the end wraps (start 82800 for 2 hours ends at 3600).
        // DayTimeData2 and 3 equal the start, giving an empty rest span.
        Play.Prefs(gadgetPool);
        PlayerPrefs.SetInt("WeekDays", 127);
        PlayerPrefs.SetInt("RangeTimeIndex", 0);
        PlayerPrefs.SetInt("DayTimeData0", start);
        PlayerPrefs.SetInt("DayTimeData1", (start + hours * 3600) % 86400);
        PlayerPrefs.SetInt("DayTimeData2", start);
        PlayerPrefs.SetInt("DayTimeData3", start);
    }

    static string Logged(Func<string> run)
    {
        // The writer is restored in finally, so a failing assertion inside run does not leave
        // console output captured.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            // run() is evaluated before the concatenation, so the returned text holds its result
            // followed by everything it wrote to the console.
            return run() + log;
        }
        finally
        {
            Console.SetOut(console);
        }
    }

    [Fact]
    public void WorkDaysGreyTheDaysOffAndMoveTheAlarms()
    {
        Boot.Run(typeof(ScheduleTests), nameof(WorkDays));
    }

    static void WorkDays()
    {
        Play.Returning();
        // A returning player's default schedule rings Monday to Friday only.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Alarms(t => (int)t.DayOfWeek));

        // "(Clone)" is the first day toggle in the grid and "[1]" the second. The assertions show
        // the clicks turn Sunday on and Monday off.
        string day = SetTime + "Panel_SetWorkDay/BtnGrid/SetDayData(Clone)";
        string shown = Play.Do("click UI Root/Panel_Main/SetTimeButton", "click " + SetTime + "BtnGrid/SetTimeBtns_01",
            "click " + day, "click " + day + "[1]", "wait 0.1", "show");

        Assert.Contains(day + " sprite=checkbox toggle=on", shown);
        Assert.Contains(day + "[1] sprite=checkbox toggle=off", shown);
        Assert.Contains(SetTime + "WeekTextGrid/Week_0 label=\"日\" color=0,0,0", shown);
        Assert.Contains(SetTime + "WeekTextGrid/Week_1 label=\"一\" color=0.9,0.9,0.9", shown);
        Assert.True(TimeModule.Instance.CheckWeekDay(DayOfWeek.Sunday));
        Assert.False(TimeModule.Instance.CheckWeekDay(DayOfWeek.Monday));
        // Toggling alone changes nothing in the counter; it only rises once the panel is closed.
        Assert.Equal(0, TimeModule.Instance.m_SetTimeCounter);

        Play.Do("click " + SetTime + "Panel_SetWorkDay/Exit");

        Assert.False(Play.Shown(SetTime + "Panel_SetWorkDay"));
        // Closing with Exit applies the days: the counter rises and the alarms move from Monday to
        // Sunday.
        Assert.Equal(1, TimeModule.Instance.m_SetTimeCounter);
        Assert.Equal(new[] { 0, 2, 3, 4, 5 }, Alarms(t => (int)t.DayOfWeek));
    }

    [Fact]
    public void WorkAndRestHoursShowInTheSummaryAndRestHasNoAlarm()
    {
        Boot.Run(typeof(ScheduleTests), nameof(WorkAndRestHours));
    }

    static void WorkAndRestHours()
    {
        Play.Returning();
        string work = SetTime + "Panel_SetWorkTime/";
        string rest = SetTime + "Panel_SetRestTime/";
        string number = "/View/Root/Number(Clone)";

        // 08:00 to 20:00 hourly, rest 14:00 to 15:30 (the rest end's minutes stay at 30).
        string shown = Play.Do("click UI Root/Panel_Main/SetTimeButton", "click " + SetTime + "BtnGrid/SetTimeBtns_02",
            "center " + work + "WorkStart/Hour" + number + "[8]", "center " + work + "WorkEnd/Hour" + number + "[20]",
            "click " + work + "Exit", "click " + SetTime + "BtnGrid/SetTimeBtns_03",
            "center " + rest + "RestStart/Hour" + number + "[14]", "center " + rest + "RestStart/Min" + number,
            "center " + rest + "RestEnd/Hour" + number + "[15]", "click " + rest + "Exit", "wait 0.1", "show");

        // The summary labels show the chosen spans as HH:MM-HH:MM.
        Assert.Contains(SetTime + "BtnGrid/SetTimeBtns_02/Label label=\"08:00-20:00\"", shown);
        Assert.Contains(SetTime + "BtnGrid/SetTimeBtns_03/Label label=\"14:00-15:30\"", shown);
        Assert.Equal(2, TimeModule.Instance.m_SetTimeCounter);
        // Hours 14 and 15 fall in the rest span and carry no alarm, and neither window edge, 8 or
        // 20, appears among the alarm hours.
        Assert.Equal(new[] { 9, 10, 11, 12, 13, 16, 17, 18, 19 }, Alarms(t => t.Hour));
    }

    static int RemainSeconds(string shown)
    {
        // Takes the first RemainTime label in the dump. A failed match reports the whole dump as
        // the message.
        Match m = Regex.Match(shown, "RemainTime label=\"(\\d+):(\\d+):(\\d+)\"");
        Assert.True(m.Success, shown);
        return int.Parse(m.Groups[1].Value) * 3600 + int.Parse(m.Groups[2].Value) * 60 + int.Parse(m.Groups[3].Value);
    }

    [Fact]
    public void IntervalMovesTheNextAlarm()
    {
        Boot.Run(typeof(ScheduleTests), nameof(Interval));
    }

    static void Interval()
    {
        // From a minute ago for six hours: hourly that is five alarms a day, two-hourly two.
        Schedule(MinutesAgo(1), 6, "");
        // Saved before Host.Boot so the boot reads these values.
        PlayerPrefs.Save();
        Host.Boot();
        // 35 is five alarms a day over seven work days.
        Assert.Equal(35, Scheduled.Count);
        string range = SetTime + "Panel_SetTime_Range/SetTimeGrid/SetTimeData(Clone)";

        // The dump taken on opening shows the first range, hourly, selected.
        string before = Play.Do("click UI Root/Panel_Main/SetTimeButton", "click " + SetTime + "BtnGrid/SetTimeBtns_04", "show");
        string after = Play.Do("click " + range + "[1]", "wait 0.1", "show");

        Assert.Contains(range + " sprite=radio toggle=on", before);
        Assert.Contains(range + " sprite=radio toggle=off", after);
        Assert.Contains(range + "[1] sprite=radio toggle=on", after);
        Assert.Contains(SetTime + "BtnGrid/SetTimeBtns_04/Label label=\"2小時\"", after);
        // Two-hourly pushes the next alarm about an hour later. The ten-second slack absorbs clock
        // ticks between the two dumps.
        Assert.InRange(RemainSeconds(after) - RemainSeconds(before), 3590, 3600);

        Play.Do("click " + SetTime + "Panel_SetTime_Range/Exit");

        // Exit applies the range: two alarms a day over seven days gives 14, and the counter rises
        // once.
        Assert.Equal(14, Scheduled.Count);
        Assert.Equal(1, TimeModule.Instance.m_SetTimeCounter);
    }

    [Fact]
    public void AlarmPromptOffersAMissionAndCostsMoraleWhenLeftToRunOut()
    {
        // Gadgets 1 and 2 placed and mission 1 done three times: mission 2 (45 s) is offered.
        const string placed = "1,Slot_01,0,0,0;2,Slot_03,0,0,0";
        // Gadget entries are split by ';' as "id,slot,0,0,0", with NULL marking an unplaced
        // gadget. The three runs close the prompt, let it run out after 301 seconds, or enter the
        // mission.
        Boot.Run(typeof(ScheduleTests), nameof(Prompt), placed, "click UI Root/Panel_CheckToAction/Exit", "45 sec");
        Boot.Run(typeof(ScheduleTests), nameof(Prompt), placed, "wait 301", "45 sec");
        // Nothing placed: mission 1 (30 s).
        Boot.Run(typeof(ScheduleTests), nameof(Prompt), "1,NULL,0,0,0;2,NULL,0,0,0", "click UI Root/Panel_CheckToAction/EnterButton", "30 sec");
        Boot.Run(typeof(ScheduleTests), nameof(PromptInWindowFromYesterday));
    }

    static void Prompt(string gadgets, string command, string duration)
    {
        // The prompt compares seconds of the day: keep the alarm and the boot on one day.
        while (DateTime.Now.TimeOfDay > new TimeSpan(23, 59, 45))
        {
            // Sleeps through the last 15 seconds of the day so the alarm and the boot share one
            // day.
            Thread.Sleep(1000);
        }
        // Hourly from an hour before an alarm a minute ago (00:00 in the first minute of the day)
        // to an hour after it: that alarm is the day's only one.
        DateTime now = DateTime.Now;
        // At 10:25:40 this is (625 - 1) * 60 = 37440, i.e. 10:24. In the first minute of the day
        // it clamps to 0.
        int alarm = Math.Max(0, (now.Hour * 60 + now.Minute - 1) * 60);
        // With alarm 37440 the window runs from 33840 (09:24) to 41040 (11:24), and its hourly
        // alarms land on 10:24. The % wraps a start before midnight.
        Schedule((alarm + 86400 - 3600) % 86400, 2, gadgets);
        // DateTime.MinValue in invariant format, so the stored dates parse the same under any
        // culture.
        string never = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
        // Mission 1 carries a counter of 3 and mission 2 a counter of 0, with every stored date
        // set to never.
        PlayerPrefs.SetString("MissionLog2", string.Format("1,3,{0},0_{0},1,{0};2,0,{0},0_{0},1,{0}", never));
        PlayerPrefs.Save();
        Host.Boot();

        // The prompt shows the offered mission's length.
        Assert.Contains("UI Root/Panel_CheckToAction/TotalSec label=\"" + duration + "\"", Play.Show());
        // The counter is read before the command so the increment can be checked against it.
        int mission = MissionModule.Instance.GetCurMissionID();
        int done = MissionModule.Instance.m_MissionLog[mission].m_Counter;

        Play.Do(command);

        if (command.EndsWith("EnterButton"))
        {
            // Entering loads new_02 and counts one more completion, with morale unchanged at 50.
            Assert.Equal("new_02", Runtime.LoadedLevel);
            Assert.Equal(done + 1, MissionModule.Instance.m_MissionLog[mission].m_Counter);
            Assert.Equal(50, ItemModule.Instance.Morale);
        }
        else if (command.StartsWith("wait"))
        {
            // The wall clock has not moved, so the same alarm prompts again; it charged once.
            Assert.Equal(49, ItemModule.Instance.Morale);
        }
        else
        {
            // After Exit, a second later the prompt is gone and no morale was taken.
            Play.Do("wait 1");
            Assert.False(Play.Shown("UI Root/Panel_CheckToAction"));
            Assert.Equal(50, ItemModule.Instance.Morale);
        }
    }

    static void PromptInWindowFromYesterday()
    {
        // No window across midnight holds an alarm of the day's last hour.
        if (DateTime.Now.Hour == 23)
        {
            // Schedule is given alarm + 3600 without wrapping, so in hour 23 the start would pass
            // 86400.
            return;
        }
        // Only yesterday is a work day; its window, from an hour after the alarm a minute ago to
        // half an hour after that alarm, crosses midnight and holds it.
        DateTime now = DateTime.Now;
        // Same minute-ago alarm as in Prompt, clamped to 0 in the day's first minute.
        int alarm = Math.Max(0, (now.Hour * 60 + now.Minute - 1) * 60);
        // With the alarm at 10:24 the work window starts at 11:24. The next line moves its end to
        // 10:54, so yesterday's window runs past midnight into today.
        Schedule(alarm + 3600, 23, "");
        PlayerPrefs.SetInt("DayTimeData1", alarm + 1800);
        // One bit per DayOfWeek with Sunday as bit 0, so only yesterday is set and today's alarm
        // must come from yesterday's window.
        PlayerPrefs.SetInt("WeekDays", 1 << (int)now.AddDays(-1).DayOfWeek);
        PlayerPrefs.Save();
        Host.Boot();

        Assert.True(Play.Shown("UI Root/Panel_CheckToAction"));
    }

    /// <summary>Mission 1 replayed from the gallery, as a returning player with gadget 1 placed.</summary>
    static string Replay()
    {
        // Opens the mission from the main panel through the gallery's unlock button and returns
        // the dump.
        return Play.Do("click UI Root/Panel_Main/GalleryButton", "click UI Root/Panel_Gallery/UnlockButton", "wait 0.1", "show");
    }

    [Fact]
    public void SessionCountsDownPausesAndPaysTheMissionReward()
    {
        Boot.Run(typeof(ScheduleTests), nameof(Session));
    }

    static void Session()
    {
        // Returning player with gadget 1 in Slot_01.
        Play.Returning("1,Slot_01,0,0,0");
        const string control = "UI Root/Panel_ActionControl/";

        string shown = Replay();

        Assert.Equal("new_02", Runtime.LoadedLevel);
        // Five seconds to prepare, then a thirty-second mission.
        Assert.Contains(control + "PrepareTimeLabel label=\"5\"", shown);
        Assert.Contains(control + "TimeLabel label=\"00:30\"", shown);
        Assert.Contains("UI Root/Panel_MissionText/Title label=\"肩頸伸展\"", shown);

        // Paused for ten seconds the prepare countdown holds; then five to prepare, ten and a half
        // of the thirty.
        string log = Logged(() => Play.Do("click " + control + "PauseButton", "wait 10", "show",
            "click " + control + "PauseButton", "wait 15.5", "show"));

        // While paused, the button shows the play sprite and the prepare count holds at 5.
        // Resumed, the 15.5 s cover 5 of preparation and 10.5 of the mission: 30 - 10.5 = 19.5,
        // shown as 00:19.
        Assert.Contains(control + "PauseButton sprite=TV_Play", log);
        Assert.Contains(control + "PrepareTimeLabel label=\"5\"", log);
        Assert.Contains("FB event session_pause {fb_content_id=1, MissionTime=0}", log);
        Assert.Contains("FB event session_resume {fb_content_id=1, MissionTime=0, PauseTime=10}", log);
        Assert.Contains(control + "TimeLabel label=\"00:19\"", log);

        Play.Do("click " + control + "MuteButton");
        // Mute turns the sound flag off and swaps the button sprite.
        Assert.False(TimeModule.Instance.Sound);
        Assert.Contains(control + "MuteButton sprite=TV_Voice", Play.Show());

        for (int i = 0; i < 9; i++)
        {
            // Nine Exit clicks open no finish panel; the tenth opens its dialog.
            Play.Do("click " + control + "Exit");
        }
        Assert.False(Play.Shown("UI Root/Panel_FinishMission"));
        Play.Do("click " + control + "Exit");
        Assert.True(Play.Shown("UI Root/Panel_FinishMission/Dialog"));
        // Exit ends the timer: running past the thirty seconds opens no second panel.
        Play.Do("wait 30");
        // "[1]" would be a second finish panel opened by the timer.
        Assert.False(Play.Shown("UI Root/Panel_FinishMission[1]"));

        shown = Play.Do("click UI Root/Panel_FinishMission/Exit", "show");

        string reward = "UI Root/Panel_RewardDetail/Grid_Reward/RewardData(Clone)";
        // The reward rows read +5, +20 and +1. The totals 55 and 20 match Morale 50 + 5 and Money
        // 20, and Gem ends at 1.
        Assert.Contains(reward + "/Count label=\"+5\"", shown);
        Assert.Contains(reward + "[1]/Count label=\"+20\"", shown);
        Assert.Contains(reward + "[2]/Count label=\"+1\"", shown);
        // The totals below, after the reward, one beside the other.
        string total = "UI Root/Panel_RewardDetail/Grid_Cur/RewardData(Clone)";
        Assert.Contains(total + "/Count label=\"55\"", shown);
        Assert.Contains(total + "[1]/Count label=\"20\"", shown);
        // The two totals sit at different x positions rather than on top of each other.
        Assert.NotEqual(Host.Find(total).transform.localPosition.x, Host.Find(total + "[1]").transform.localPosition.x);
        Assert.Equal(55, ItemModule.Instance.Morale);
        Assert.Equal(20, ItemModule.Instance.Money);
        Assert.Equal(1, ItemModule.Instance.Gem);

        Play.Do("click UI Root/Panel_RewardDetail/Exit");

        // Leaving the reward opens the slot machine and closes the session controls.
        Assert.True(Play.Shown("UI Root/Panel_GetReward"));
        Assert.False(Play.Shown("UI Root/Panel_ActionControl"));
    }

    /// <summary>The mission replayed and left to run out, its reward taken: the slot machine.</summary>
    static void ToSlots()
    {
        // 36 seconds covers the 5 of preparation, the 30 of the mission and one to spare.
        Replay();
        Play.Do("wait 36", "click UI Root/Panel_FinishMission/Exit", "click UI Root/Panel_RewardDetail/Exit");
        Assert.True(Play.Shown(Slots + "StopSlot"));
    }

    static string[] Reels()
    {
        return new[] { 1, 2, 3 }.Select(i =>
        {
            // The sprite of each reel's centred child. It is null while no child is centred, as
            // before a stop.
            GameObject centred = Host.Find(Slots + "Slots/Slot" + i).GetComponentInChildren<UICenterOnChild>().centeredObject;
            return centred == null ? null : centred.GetComponent<UISprite>().spriteName;
        }).ToArray();
    }

    [Fact]
    public void SlotMachineDrawsPaysAndRespins()
    {
        Boot.Run(typeof(ScheduleTests), nameof(SlotsWithPity));
        Boot.Run(typeof(ScheduleTests), nameof(SlotsWithNothing));
    }

    static void SlotsWithPity()
    {
        // The gem pity counter one short of 9, the gift one two short of 16.
        Play.Prefs("1,Slot_01,0,0,0", 0, 5);
        // With these counters the next spin hits the gem pity and the one after it the gift.
        PlayerPrefs.SetInt("SlotGemCounter", 8);
        PlayerPrefs.SetInt("SlotGiftCounter", 14);
        PlayerPrefs.Save();
        Host.Boot();
        TorroRix.SLOTS_GIFT gift = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.SLOTS_GIFT>(1);
        // Zeroes gift row 1's chances 2 to 6.
        gift.n_CHANCE_2 = gift.n_CHANCE_3 = gift.n_CHANCE_4 = gift.n_CHANCE_5 = gift.n_CHANCE_6 = 0;
        ToSlots();
        // Six gems here, after the mission's reward.
        Assert.Equal(6, ItemModule.Instance.Gem);
        // No reel is centred before the stop.
        Assert.Equal(new string[3], Reels());

        string shown = Play.Do("click " + Slots + "StopSlot", "wait 2", "show");

        // The pity draw gives three diamonds worth +3. The gem counter resets to 0 and the gift
        // counter rises from 14 to 15.
        Assert.Equal(new[] { "icon_diamond", "icon_diamond", "icon_diamond" }, Reels());
        Assert.Contains(Slots + "RewardNum label=\"+3\"", shown);
        Assert.Contains(Slots + "OK sprite=button_ok button\n", shown.Replace("\r", ""));
        Assert.Equal(0, MissionModule.Instance.m_SlotGemCounter);
        Assert.Equal(15, MissionModule.Instance.m_SlotGiftCounter);

        shown = Play.Do("click " + Slots + "OK", "show", "click UI Root/Panel_RewardDetail/Exit", "show");

        Assert.Contains("UI Root/Panel_RewardDetail/Grid_Reward/RewardData(Clone)/Count label=\"+3\"", shown);
        // 6 + 3 = 9 once the reward detail is closed, and the gem respin button is offered.
        Assert.Equal(9, ItemModule.Instance.Gem);
        Assert.Contains(Slots + "Panel_Again/Again_Gem sprite=btn_buy_gem button\n", shown.Replace("\r", ""));

        // A respin for two gems; the gift is forced, the countdown stops the reels, the box opens.
        shown = Play.Do("click " + Slots + "Panel_Again/Again_Gem", "wait 16", "show");

        // The respin costs two gems, 9 to 7. At 15, one short of 16, the gift counter forces three
        // gifts, and the 16 s wait lets the countdown stop the reels.
        Assert.Equal(7, ItemModule.Instance.Gem);
        Assert.Equal(new[] { "icon_gift", "icon_gift", "icon_gift" }, Reels());
        Assert.Contains(Slots + "GiftItemPanel/GiftButton sprite=slot_gift_box button", shown);

        Play.Do("click " + Slots + "GiftItemPanel/GiftButton", "click " + Slots + "OK", "click UI Root/Panel_RewardDetail/Exit", "wait 0.1");

        // Opening the box grants item 20001 and resets the gift counter. Leaving then returns to
        // new_01.
        Assert.Equal(1, ItemModule.Instance.GetItemCount(20001));
        Assert.Equal(0, MissionModule.Instance.m_SlotGiftCounter);
        Assert.Equal("new_01", Runtime.LoadedLevel);
    }

    static void SlotsWithNothing()
    {
        Play.Returning("1,Slot_01,0,0,0");
        // Only the empty result weighs anything.
        for (int id = 2; id <= 5; id++)
        {
            // Zeroes VARIABLE_FLOT rows 2 to 5.
            TorroRix.ConstDataManager.Instance.GetRow<TorroRix.VARIABLE_FLOT>(id).f_VALUE_VARIABLE = 0;
        }
        ToSlots();

        string shown = Play.Do("wait 12", "show").Replace("\r", "");

        // After the countdown every reel is stopped on a mixed set of icons, so no reward is shown
        // and OK becomes a leave button.
        Assert.All(Reels(), Assert.NotNull);
        Assert.NotEqual(1, Reels().Distinct().Count());
        Assert.Contains(Slots + "CountdownTime label=\"0\"", shown);
        Assert.Contains(Slots + "OK sprite=button_leave button\n", shown);
        Assert.DoesNotContain(Slots + "RewardNum", shown);

        // One gem, short of two: only the ad respins.
        shown = Play.Do("click " + Slots + "OK", "click " + Slots + "Panel_Again/Again_Gem", "show").Replace("\r", "");

        // The gem button stays disabled with one gem, and clicking it spends nothing.
        Assert.Contains(Slots + "Panel_Again/Again_Gem sprite=btn_buy_gem button=disabled", shown);
        Assert.Equal(1, ItemModule.Instance.Gem);

        shown = Play.Do("click " + Slots + "Panel_Again/Again_Ad", "show");

        Assert.False(Play.Shown(Slots + "Panel_Again"));
        // The ad respin hides the panel and restarts the countdown at 10.
        Assert.Contains(Slots + "CountdownTime label=\"10\"", shown);

        Play.Do("wait 12", "click " + Slots + "OK", "wait 0.1");

        // Leaving after the second empty spin returns to new_01 with the gem count untouched.
        Assert.Equal("new_01", Runtime.LoadedLevel);
        Assert.Equal(1, ItemModule.Instance.Gem);
    }

    [Fact]
    public void OptionsSwitchSoundAndAlarmsAndOpenTheLinks()
    {
        Boot.Run(typeof(ScheduleTests), nameof(Options));
    }

    static void Options()
    {
        Play.Returning();
        const string option = "UI Root/Panel_Option/";
        AudioSource music = GameManager.Instance.GetComponent<AudioSource>();
        // The options open from the main menu's fifth button after a one-second wait.
        Play.Do("click UI Root/Panel_Main/MainButton", "wait 1", "click UI Root/Panel_Main/ButtonGrid/Button5");
        Assert.True(music.enabled);

        string shown = Play.Do("click " + option + "Sound", "click " + option + "SetTime", "show");

        Assert.False(TimeModule.Instance.Sound);
        Assert.False(music.enabled);
        // With sound off, every button dumped, including those in the nested set-time panel, is
        // marked sound=off.
        Assert.Contains(option + "Sound sprite=option_sound toggle=off sound=off", shown);
        Assert.Contains(option + "Exit sprite=btn_close button sound=off", shown);
        Assert.Contains(option + "Panel_SetTime/BtnGrid/SetTimeBtns_01 sprite=settime_workday button sound=off", shown);

        Play.Do("click " + option + "Notify");
        // Turning Notify off clears every alarm; turning it on again restores all 35.
        Assert.False(TimeModule.Instance.Alarm);
        Assert.Empty(Scheduled);
        Play.Do("click " + option + "Notify");
        Assert.Equal(35, Scheduled.Count);

        string log = Logged(() => Play.Do("click " + option + "FB_Link"));
        // The link button writes an OpenURL line to the console, which Logged captures.
        Assert.Contains("OpenURL: https://example.com/", log);

        shown = Play.Do("click " + option + "Sound", "show");

        // Sound back on re-enables the music source and clears every sound=off marker.
        Assert.True(TimeModule.Instance.Sound);
        Assert.True(music.enabled);
        Assert.DoesNotContain("sound=off", shown);
    }
}
