/*
 * Drives the menu screens end to end. Each scenario seeds PlayerPrefs, boots with Host.Boot and
 * sends click, wait and type commands through Play.Do. It then checks the lines that Play.Show
 * prints, one for each shown object, with its path, sprite, label text and button state. Lines,
 * Label and Has are the only readers of that output, and Log builds mission log entries in their
 * saved text form. Each test runs its scenarios through Boot.Run; the diary pair shares one prefs
 * file, so its second boot carries on from the first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class MenuScreenTests
{
    /// <summary>
    /// The path prefixes end in a slash, so a child name is appended directly.
    /// </summary>
    const string Gallery = "UI Root/Panel_Gallery/";
    const string Achievements = "UI Root/Panel_Achievement/ScrollView/Grid/";
    const string Today = "UI Root/Panel_DailyAchievement/Today/";
    const string History = "UI Root/Panel_DailyAchievement/History/ScrollView/Grid/";
    const string GoodList = "UI Root/Panel_SelectPointType/Panel_GoodList/";
    const string Exchange = GoodList + "Panel_PointExchange/";
    const string Shop = "UI Root/Panel_InAppPurchase/";

    /// <summary>Runs the commands, each path found; what `show` then prints, one line each.</summary>
    static string[] Lines(params string[] commands)
    {
        // The commands run in order against the current screen; if a path cannot be found,
        // Play.Do's printout contains "not found" and the test fails here.
        string printed = Play.Do(commands);
        Assert.DoesNotContain("not found", printed);
        // Blank lines are dropped and every line is trimmed, so a line compares exactly against a
        // string such as path sprite=x button.
        return Play.Show().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    /// <summary>The text of the label at that path, as `show` prints it; null when not shown.</summary>
    static string Label(string[] lines, string path)
    {
        // A line matches only when label is the first field after the path, and the text runs to
        // the next quote, so path label="X1" sprite=a gives X1; a quote inside a label would cut
        // the text short.
        string start = path + " label=\"";
        string line = Array.Find(lines, l => l.StartsWith(start));
        return line == null ? null : line.Substring(start.Length, line.IndexOf('"', start.Length) - start.Length);
    }

    /// <summary>Whether `show` printed that path.</summary>
    static bool Has(string[] lines, string path)
    {
        // Only the object's own line counts: path[3] matches "path[3] sprite=..." but not
        // "path[3]/Title ...".
        return Array.Exists(lines, l => l == path || l.StartsWith(path + " "));
    }

    /// <summary>
    /// Uses the invariant culture, so the date form does not depend on the test culture; Log(1, 2,
    /// 1, t) gives 1,2,t,0,1,t, and MissionLog2 joins such entries with a semicolon.
    /// </summary>
    static string Log(int id, int counter, int view, DateTime played)
    {
        // ID, count, last played, daily count, viewed, gallery play time.
        return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},0,{3},{4}", id, counter, played, view, played);
    }

    [Fact]
    public void GalleryUnlocksReplaysAndSkipsCooldowns()
    {
        // Each scenario runs on its own through Boot.Run, with no prefs path passed.
        Boot.Run(typeof(MenuScreenTests), nameof(GalleryCoolingAndLocked));
        Boot.Run(typeof(MenuScreenTests), nameof(GalleryNewAndSeen));
        Boot.Run(typeof(MenuScreenTests), nameof(GalleryAdLoadedLater));
    }

    static void GalleryAdLoadedLater()
    {
        // Both missions cooling down; no ad is loaded while the first page is drawn, one is by the
        // second.
        DateTime played = DateTime.Now.AddSeconds(-30);
        // Play.Prefs is called throughout with gadget data, coins and gems; here there are none of
        // each.
        Play.Prefs("", 0, 0);
        PlayerPrefs.SetString("MissionLog2", Log(1, 2, 1, played) + ";" + Log(2, 1, 1, played));
        PlayerPrefs.Save();
        Host.Boot();
        // Ending AdmobController after the boot leaves no ad loaded while the first page is drawn.
        AdmobController.Instance.End();

        string[] shown = Lines("click UI Root/Panel_Main/GalleryButton", "wait 1");
        // button=disabled marks a button that cannot be pressed; a bare "button", as checked
        // below, marks an active one.
        Assert.Contains(Gallery + "AdButton sprite=btn_ad button=disabled", shown);
        // Starting it again loads an ad, so the next page drawn shows the ad button as active.
        AdmobController.Instance.Start();
        shown = Lines("click " + Gallery + "ButtonR", "wait 0.1");
        Assert.Equal("站立轉腰", Label(shown, Gallery + "Title"));
        Assert.Contains(Gallery + "AdButton sprite=btn_ad button", shown);
    }

    static void GalleryCoolingAndLocked()
    {
        // Mission 1 played 30 s ago (1 minute cooldown), mission 2 locked; 2 gems.
        Play.Prefs("", 0, 2);
        PlayerPrefs.SetString("MissionLog2", Log(1, 2, 1, DateTime.Now.AddSeconds(-30)));
        PlayerPrefs.Save();
        Host.Boot();

        // Cooling down before locked: the time left, a skip for 1 gem or an ad.
        string[] shown = Lines("click UI Root/Panel_Main/GalleryButton", "wait 1");
        Assert.Equal("肩頸伸展", Label(shown, Gallery + "Title"));
        // 30 of the 60 seconds remain, so the time left starts with 0 minutes.
        Assert.StartsWith("剩餘 0:", Label(shown, Gallery + "WaitLabel2"));
        Assert.Equal("X1", Label(shown, Gallery + "UnlockButton/LockSet/UnlockLabel2"));
        // The ad skips the cooldown: the action set shows, the wait label is gone and both gems
        // remain.
        shown = Lines("click " + Gallery + "AdButton", "wait 0.1");
        Assert.Contains(Gallery + "UnlockButton/ActionSet", shown);
        Assert.Null(Label(shown, Gallery + "WaitLabel2"));
        Assert.Equal(2, ItemModule.Instance.Gem);

        // Mission 2 costs 3 gems: refused with 2, unlocked with 3.
        shown = Lines("click " + Gallery + "ButtonR", "wait 0.1", "click " + Gallery + "UnlockButton", "wait 0.1");
        // ButtonR moved from mission 1 to mission 2, and the unlock click with only 2 gems changed
        // nothing.
        Assert.Equal("站立轉腰", Label(shown, Gallery + "Title"));
        Assert.Equal("X3", Label(shown, Gallery + "UnlockButton/LockSet/UnlockLabel2"));
        Assert.Contains(Gallery + "UnlockButton sprite=btn_unlock button=disabled", shown);
        Assert.False(MissionModule.Instance.m_MissionLog.ContainsKey(2));
        ItemModule.Instance.Gem = 3; // (the GM tool is gone while the gallery is open)
        // After the gem change, mission 2's page is left and opened again, so the unlock button is
        // drawn active before it is clicked.
        shown = Lines("click " + Gallery + "ButtonL", "click " + Gallery + "ButtonR", "wait 0.1", "click " + Gallery + "UnlockButton", "wait 0.1");
        // Spending 3 gems on mission 2's unlock leaves 0.
        Assert.Equal(0, ItemModule.Instance.Gem);
        Assert.True(MissionModule.Instance.m_MissionLog.ContainsKey(2));
        Assert.Contains(Gallery + "UnlockButton/ActionSet", shown);
    }

    static void GalleryNewAndSeen()
    {
        // Mission 1 cooling down, mission 2 unlocked and never viewed; 1 gem.
        DateTime played = DateTime.Now.AddSeconds(-30);
        Play.Prefs("", 0, 1);
        // Mission 2 is logged with a count of 0, never viewed, and with no play time.
        PlayerPrefs.SetString("MissionLog2", Log(1, 2, 1, played) + ";" + Log(2, 0, 0, DateTime.MinValue));
        PlayerPrefs.Save();
        Host.Boot();

        // New before cooling down, then, once viewed, seen before cooling down.
        string[] shown = Lines("click UI Root/Panel_Main/GalleryButton", "wait 1");
        // The new mission 2 is on the first page, ahead of mission 1, which is cooling down.
        Assert.Equal("站立轉腰", Label(shown, Gallery + "Title"));
        Assert.Equal("NEW", Label(shown, Gallery + "NEW"));
        // After leaving the gallery and opening it again, mission 2, now viewed, still comes
        // first, but its NEW label is gone.
        shown = Lines("click " + Gallery + "Exit", "wait 0.5", "click UI Root/Panel_Main/GalleryButton", "wait 1");
        Assert.Equal("站立轉腰", Label(shown, Gallery + "Title"));
        Assert.Null(Label(shown, Gallery + "NEW"));

        // Mission 1's cooldown skipped for 1 gem; then it replays and cools down again.
        shown = Lines("click " + Gallery + "ButtonR", "wait 0.1", "click " + Gallery + "UnlockButton", "wait 0.1");
        // ButtonR from mission 2 reached mission 1, and the unlock click there spent the 1 gem to
        // skip the cooldown.
        Assert.Equal("肩頸伸展", Label(shown, Gallery + "Title"));
        Assert.Equal(0, ItemModule.Instance.Gem);
        Assert.Contains(Gallery + "UnlockButton/ActionSet", shown);
        // With the cooldown gone, the same button starts the mission, which loads level new_02.
        Play.Do("click " + Gallery + "UnlockButton", "wait 0.5");
        Assert.Equal("new_02", Runtime.LoadedLevel);
        MissionLogData log = MissionModule.Instance.m_MissionLog[1];
        // The count goes from 2 to 3 and the gallery play time is stamped; the 10 seconds allow
        // for a slow run.
        Assert.Equal(3, log.m_Counter);
        Assert.True(log.m_GalleryTime > DateTime.Now.AddSeconds(-10));
    }

    [Fact]
    public void AchievementsListedByRulesAndClaimedOnce()
    {
        Boot.Run(typeof(MenuScreenTests), nameof(AchievementList));
        Boot.Run(typeof(MenuScreenTests), nameof(AchievementListAfterMissions));
    }

    static void AchievementList()
    {
        // 1 done (work time set once), 4 at 1/2 (gadget 3 owned), 5 done (3 breaks); no mission
        // played, so 3 (after 2) and 6 (after mission 1) stay hidden; 2 is never listed.
        Play.Prefs("3,NULL,0,0,0", 0, 0);
        PlayerPrefs.SetInt("SetTimeCounter", 1);
        PlayerPrefs.SetString("GadgetLogData", "3,3,0");
        PlayerPrefs.Save();
        Host.Boot();

        // Claimable first, then in progress.
        string[] shown = Lines("click UI Root/Panel_Main/MainButton", "wait 1", "click UI Root/Panel_Main/ButtonGrid/Button2", "wait 1");
        // MainButton opens the menu grid and Button2 opens the achievement list. Repeated clones
        // print as ListData(Clone), then ListData(Clone)[1], [2] and so on.
        Assert.Equal("準時上工", Label(shown, Achievements + "ListData(Clone)/Title"));
        Assert.Equal("破壞王", Label(shown, Achievements + "ListData(Clone)[1]/Title"));
        Assert.Equal("收藏家", Label(shown, Achievements + "ListData(Clone)[2]/Title"));
        Assert.Equal("1/2", Label(shown, Achievements + "ListData(Clone)[2]/CurTotal"));
        // There is no fourth row: only the two finished achievements and the one in progress are
        // listed.
        Assert.False(Has(shown, Achievements + "ListData(Clone)[3]"));

        // Claiming 1 pays 100 coins and leaves no button to claim again; claimed go last.
        shown = Lines("click " + Achievements + "ListData(Clone)/Button_GetReward", "wait 0.5");
        // Claiming pays 100 coins on top of the 0 that were seeded.
        Assert.Equal(100, ItemModule.Instance.Money);
        Assert.True(AchievementModule.Instance.CheckFinish(1));
        Assert.Contains(Achievements + "ListData(Clone)/GotReward sprite=effort_got", shown);
        // No label under Button_GetReward is printed, so the claim button is gone.
        Assert.Null(Label(shown, Achievements + "ListData(Clone)/Button_GetReward/Label"));
        // Reopening the list sorts it again: the claimed achievement moves to the end, still
        // without a claim button, and the money stays at 100, so nothing is paid twice.
        shown = Lines("click UI Root/Panel_Achievement/Exit", "wait 0.5", "click UI Root/Panel_Main/ButtonGrid/Button2", "wait 1");
        Assert.Equal("破壞王", Label(shown, Achievements + "ListData(Clone)/Title"));
        Assert.Equal("收藏家", Label(shown, Achievements + "ListData(Clone)[1]/Title"));
        Assert.Equal("準時上工", Label(shown, Achievements + "ListData(Clone)[2]/Title"));
        Assert.Null(Label(shown, Achievements + "ListData(Clone)[2]/Button_GetReward/Label"));
        Assert.Equal(100, ItemModule.Instance.Money);
    }

    static void AchievementListAfterMissions()
    {
        // Mission 1 done 3 times: 2 done, so 3 (3 times) is due and 6 listed; no gadget new or
        // broken, so 4 and 5 stay hidden; work time never set.
        Play.Prefs("", 0, 0);
        // Mission 1 was played 3 times, a day ago, so its one-minute cooldown has long run out.
        PlayerPrefs.SetString("MissionLog2", Log(1, 3, 1, DateTime.Now.AddDays(-1)));
        PlayerPrefs.Save();
        Host.Boot();

        string[] shown = Lines("click UI Root/Panel_Main/MainButton", "wait 1", "click UI Root/Panel_Main/ButtonGrid/Button2", "wait 1");
        // Three rows: the claimable achievement first, then the work-time one at 0/1, then
        // achievement 6.
        Assert.Equal("伸展達人", Label(shown, Achievements + "ListData(Clone)/Title"));
        Assert.Equal("準時上工", Label(shown, Achievements + "ListData(Clone)[1]/Title"));
        Assert.Equal("0/1", Label(shown, Achievements + "ListData(Clone)[1]/CurTotal"));
        Assert.Equal("細心照顧", Label(shown, Achievements + "ListData(Clone)[2]/Title"));
        Assert.False(Has(shown, Achievements + "ListData(Clone)[3]"));
    }

    [Fact]
    public void DiaryShowsTodaysGoalsAndHistoryAndAdvancesOnNewDay()
    {
        // Both runs use one prefs file, so the next day starts from what DiaryToday saved at quit.
        string prefs = Boot.NewPrefs();
        Boot.Run(typeof(MenuScreenTests), nameof(DiaryToday), prefs);
        Boot.Run(typeof(MenuScreenTests), nameof(DiaryNextDay), prefs);
    }

    static string Day(int daysAgo)
    {
        DateTime day = DateTime.Now.AddDays(-daysAgo);
        // The parts are not padded: the ninth day of a month gives 9, not 09.
        return day.Year + "_" + day.Month + "_" + day.Day;
    }

    static void AssertStars(string[] shown, string row, string first, string second, string third)
    {
        Assert.Contains(History + row + "/Star1 sprite=" + first, shown);
        Assert.Contains(History + row + "/Star2 sprite=" + second, shown);
        Assert.Contains(History + row + "/Star3 sprite=" + third, shown);
    }

    static void DiaryToday(string prefs)
    {
        // First launched 3 days ago, 2 stars 2 days ago; DIARY set 1 today, one mission done.
        PlayerPrefs.FilePath = prefs;
        PlayerPrefs.SetString("TutorialLog", Play.AllTutorials);
        PlayerPrefs.SetString("FirstLogDay", Day(3));
        PlayerPrefs.SetString("PreLogDay", Day(0));
        PlayerPrefs.SetInt("PreLogID", 1);
        // Set 1 was played two days ago with stars 1, 0, 1; these come back as star, hollow, star
        // in the second history row.
        PlayerPrefs.SetString("DailyAchievementLog", "1," + Day(2) + ",1,0,1");
        // One mission is done today, which fills the first of today's goals.
        PlayerPrefs.SetString("AchievementCounter", (int)AchievementCounterType.Effort_OneDayQuest + ",1");
        PlayerPrefs.SetString("DailyAchievementLogTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        Host.Boot();

        // Achievements 101 (done), 102, 103; the past 3 days, padded to 7 rows.
        string[] shown = Lines("click UI Root/Panel_Main/MainButton", "wait 1", "click UI Root/Panel_Main/ButtonGrid/Button3", "wait 1");
        // The date label begins with the unpadded year, month and day, each followed by its
        // character.
        Assert.StartsWith(DateTime.Now.Year + "年" + DateTime.Now.Month + "月" + DateTime.Now.Day + "日", Label(shown, Today + "TimeLabel"));
        Assert.Equal("今天完成 1 次任務", Label(shown, Today + "TodayData1/Brief"));
        Assert.Equal("今天摸摸角色 5 次", Label(shown, Today + "TodayData2/Brief"));
        Assert.Equal("今天餵食扭蛋機 2 次", Label(shown, Today + "TodayData3/Brief"));
        Assert.Contains(Today + "TodayData1/Star sprite=star", shown);
        Assert.Contains(Today + "TodayData2/Star sprite=star_hollow", shown);
        Assert.Contains(Today + "TodayData3/Star sprite=star_hollow", shown);
        DateTime yesterday = DateTime.Now.AddDays(-1);
        // The first history row is yesterday, which has no log and so shows three hollow stars.
        Assert.StartsWith(yesterday.Month + "/" + yesterday.Day + " ", Label(shown, History + "LogListData(Clone)/LabelTime"));
        AssertStars(shown, "LogListData(Clone)", "star_hollow", "star_hollow", "star_hollow");
        AssertStars(shown, "LogListData(Clone)[1]", "star", "star_hollow", "star");
        // The history holds yesterday, two days ago and the first day, then four LogListDataNull
        // rows, the last being [3]: 3 + 4 = 7 rows.
        Assert.Contains(History + "LogListData(Clone)[2] sprite=diary_listbg", shown);
        Assert.Contains(History + "LogListDataNull(Clone)[3] sprite=diary_listbg_null", shown);
        Assert.False(Has(shown, History + "LogListDataNull(Clone)[4]"));
        // Quitting saves today's state for DiaryNextDay.
        Runtime.Quit();
    }

    static void DiaryNextDay(string prefs)
    {
        PlayerPrefs.FilePath = prefs;
        Host.Boot();

        // A day later: set 2 (104, 105, 106) with no star yet; today's star is yesterday's.
        string[] shown = Lines("type UI Root/Panel_GMTool/Input dailypass", "click UI Root/Panel_Main/MainButton", "wait 1", "click UI Root/Panel_Main/ButtonGrid/Button3", "wait 1");
        // Typing dailypass into the GM tool moves the diary on by one day before the screens are
        // opened.
        Assert.Equal("今天擺放扭蛋機 1 次", Label(shown, Today + "TodayData1/Brief"));
        Assert.Equal("今天玩扭蛋機 3 次", Label(shown, Today + "TodayData2/Brief"));
        Assert.Equal("今天完成 1 次伸展類任務", Label(shown, Today + "TodayData3/Brief"));
        Assert.Contains(Today + "TodayData1/Star sprite=star_hollow", shown);
        // The first row is now the previous today, with its first goal starred, and the set-1
        // stars have moved down to row [2].
        AssertStars(shown, "LogListData(Clone)", "star", "star_hollow", "star_hollow");
        AssertStars(shown, "LogListData(Clone)[2]", "star", "star_hollow", "star");
        Assert.Contains(History + "LogListData(Clone)[3] sprite=diary_listbg", shown);
        // There are four data rows now, so three null rows, the last being [2], still make 7.
        Assert.Contains(History + "LogListDataNull(Clone)[2] sprite=diary_listbg_null", shown);
        Assert.False(Has(shown, History + "LogListDataNull(Clone)[3]"));
    }

    [Fact]
    public void StickersExchangeForTheCheapestGadgetFirst()
    {
        Boot.Run(typeof(MenuScreenTests), nameof(StickerExchange));
    }

    static void StickerExchange()
    {
        // 16 blue stickers (10001: gadgets 3 and 4), 3 gold (10002: gadget 5), 120 coins; gadget 3
        // made dearer than 4 (110 coins for 50) so that the cheapest is not the first by ID.
        Play.Prefs("", 120, 0);
        PlayerPrefs.SetString("ItemPool", "10001,16;10002,3");
        PlayerPrefs.Save();
        Host.Boot();
        // Set after Host.Boot, on the loaded table row, so this run sees gadget 3 at 110 coins.
        TorroRix.ConstDataManager.Instance.GetRow<TorroRix.GADGET>(3).n_Sticker_Coin = 110;

        string[] shown = Lines("click UI Root/Panel_Main/MainButton", "wait 1", "click UI Root/Panel_Main/ButtonGrid/Button4", "wait 1");
        // With 16 blue stickers and 120 coins, gadget 4 (100 coins) and gadget 3 (110 coins) can
        // each be exchanged on their own, so the counter reads 2.
        Assert.Equal("可兌換 2 台", Label(shown, "UI Root/Panel_SelectPointType/ButtonA/Counter"));
        Assert.Equal("可兌換 0 台", Label(shown, "UI Root/Panel_SelectPointType/ButtonB/Counter"));
        shown = Lines("click UI Root/Panel_SelectPointType/ButtonA", "wait 1");
        // The list is ordered by coin price, so gadget 4 at 100 comes before gadget 3 at 110 even
        // though its ID is higher.
        Assert.Equal("音樂盒機", Label(shown, GoodList + "ScrollView/Grid/ListData(Clone)/Name"));
        Assert.Equal("需要 100 金幣", Label(shown, GoodList + "ScrollView/Grid/ListData(Clone)/Money"));
        Assert.Equal("金魚機", Label(shown, GoodList + "ScrollView/Grid/ListData(Clone)[1]/Name"));
        Assert.Equal("需要 110 金幣", Label(shown, GoodList + "ScrollView/Grid/ListData(Clone)[1]/Money"));

        // Gadget 4 for 8 stickers and 100 coins; the list then holds only gadget 3.
        shown = Lines("click " + GoodList + "ScrollView/Grid/ListData(Clone)", "wait 1");
        Assert.Equal("音樂盒機", Label(shown, Exchange + "NameLabel"));
        Assert.Contains(Exchange + "Button_Exchange sprite=btn_exchange button", shown);
        shown = Lines("click " + Exchange + "Button_Exchange", "wait 0.5");
        // 120 - 100 leaves 20 coins, and 16 - 8 leaves 8 blue stickers.
        Assert.Equal(20, ItemModule.Instance.Money);
        Assert.Equal(8, ItemModule.Instance.GetItemCount(10001));
        Assert.NotNull(ItemModule.Instance.GetGadget(4));
        // The exchange button is then disabled, and the list keeps only gadget 3.
        Assert.Contains(Exchange + "Button_Exchange sprite=btn_exchange button=disabled", shown);
        Assert.Equal("金魚機", Label(shown, GoodList + "ScrollView/Grid/ListData(Clone)/Name"));
        Assert.Null(Label(shown, GoodList + "ScrollView/Grid/ListData(Clone)[1]/Name"));

        // The next page, gadget 3, is refused: 20 coins of 110.
        shown = Lines("click " + Exchange + "Button_R", "wait 0.5", "click " + Exchange + "Button_Exchange", "wait 0.5");
        // Button_R went to the next page, gadget 3; 20 coins fall short of 110, so the exchange
        // did nothing.
        Assert.Equal("金魚機", Label(shown, Exchange + "NameLabel"));
        Assert.Equal("需要 110 金幣", Label(shown, Exchange + "MoneyLabel"));
        Assert.Contains(Exchange + "Button_Exchange sprite=btn_exchange button=disabled", shown);
        Assert.Null(ItemModule.Instance.GetGadget(3));
        Assert.Equal(20, ItemModule.Instance.Money);

        // Switched to gold stickers: gadget 5; the counters now count what 20 coins can buy.
        shown = Lines("click " + Exchange + "Exit", "wait 0.5", "click " + GoodList + "Info/SwitchButton", "wait 1");
        // With 20 coins no blue-sticker gadget can be bought, so button A now reads 0.
        Assert.Equal("小雞機", Label(shown, GoodList + "ScrollView/Grid/ListData(Clone)/Name"));
        Assert.Null(Label(shown, GoodList + "ScrollView/Grid/ListData(Clone)[1]/Name"));
        Assert.Equal("可兌換 0 台", Label(shown, "UI Root/Panel_SelectPointType/ButtonA/Counter"));
    }

    [Fact]
    public void GemShopSellsCoinsAndStickersForGems()
    {
        Boot.Run(typeof(MenuScreenTests), nameof(GemShop));
    }

    static void GemShop()
    {
        // A returning player with no coins and 15 gems.
        Play.Returning("", 0, 15);

        // 500 coins for 5 gems, shown bought.
        string[] shown = Lines("click UI Root/MoneySet/AddButton", "wait 1", "click " + Shop + "Grid/ListData2(Clone)/BuyBtn", "wait 0.5");
        // MoneySet's AddButton opens the gem shop on its coin page; the first item costs 5 gems,
        // so 15 - 5 leaves 10.
        Assert.Equal("一袋金幣", Label(shown, Shop + "Grid/ListData2(Clone)/Title"));
        Assert.Equal(10, ItemModule.Instance.Gem);
        Assert.Equal(500, ItemModule.Instance.Money);
        Assert.Equal("+500", Label(shown, "UI Root/Panel_RewardDetail/Grid_Reward/RewardData(Clone)/Count"));

        // 8 blue stickers for 10 gems; then the coins, at 5, are refused.
        shown = Lines("click UI Root/Panel_RewardDetail/Exit", "wait 0.5", "click " + Shop + "PageBtn2", "wait 0.5", "click " + Shop + "Grid/ListData2(Clone)/BuyBtn", "wait 0.5");
        // Page 2 lists the blue and then the gold stickers; 8 blue stickers for 10 gems leave 0
        // gems.
        Assert.Equal("藍色貼紙", Label(shown, Shop + "Grid/ListData2(Clone)/Title"));
        Assert.Equal("金色貼紙", Label(shown, Shop + "Grid/ListData2(Clone)[1]/Title"));
        Assert.Equal(0, ItemModule.Instance.Gem);
        Assert.Equal(8, ItemModule.Instance.GetItemCount(10001));
        Assert.Equal("+8", Label(shown, "UI Root/Panel_RewardDetail/Grid_Reward/RewardData(Clone)/Count"));
        // Back on page 1 with 0 gems, the 5-gem coin bag's button is disabled and the money stays
        // at 500.
        shown = Lines("click UI Root/Panel_RewardDetail/Exit", "wait 0.5", "click " + Shop + "PageBtn1", "wait 0.5", "click " + Shop + "Grid/ListData2(Clone)/BuyBtn", "wait 0.5");
        Assert.Contains(Shop + "Grid/ListData2(Clone)/BuyBtn sprite=btn_buy_gem button=disabled", shown);
        Assert.Equal(500, ItemModule.Instance.Money);
    }

    [Fact]
    public void InAppPurchaseGrantsOnlyWhatTheStoreReportsPaid()
    {
        Boot.Run(typeof(MenuScreenTests), nameof(InAppPurchase));
    }

    static void InAppPurchase()
    {
        Play.Returning("", 0, 0);
        var answers = new List<string>();
        // Both store events are recorded in the order they fire.
        StorePlugin.productListRequestFailed += message => answers.Add("list refused");
        StorePlugin.purchaseFailed += message => answers.Add(message);

        // The store stand-in lists nothing and refuses every purchase.
        string[] shown = Lines("type UI Root/Panel_GMTool/Input buy 1", "click UI Root/GemSet/AddButton", "wait 1");
        // "buy 1" typed into the GM tool was refused first; opening the shop through GemSet then
        // asked for the product list, and that was refused too.
        Assert.Equal(new[] { "billing unavailable: sg_managed_good_01", "list refused" }, answers);
        Assert.Contains(Shop + "BG sprite=yellow_BG", shown);
        // With no product list, the shop draws its background but no ListData1 rows, and
        // m_IAPGoodList stays null.
        Assert.False(Has(shown, Shop + "Grid/ListData1(Clone)"));
        Assert.Null(BillingModule.Instance.m_IAPGoodList);

        // The store's product list: page 2 shows it; a buy goes to the store, which refuses it.
        GameObject store = GameObject.Find("GameManager");
        // The store's answers arrive as messages sent to the GameManager object. The description
        // holds the icon, the count 50 and the brief text between semicolons; its other two fields
        // are not checked here.
        store.SendMessage("ProductListReceived", "[{\"productIdentifier\":\"sg_managed_good_01\",\"localizedTitle\":\"Gem Bag (SG)\",\"localizedDescription\":\"shop_gem_01;3;0;50;50 gems\",\"price\":\"30\",\"priceLocale\":\"TWD\"}]");
        shown = Lines("wait 0.1", "click " + Shop + "Grid/ListData1(Clone)/BuyBtn", "wait 0.5");
        // The title drops its part in brackets, leaving a trailing space, and the price label is
        // the locale code followed by the price.
        Assert.Equal("Gem Bag ", Label(shown, Shop + "Grid/ListData1(Clone)/Title"));
        Assert.Equal("X50", Label(shown, Shop + "Grid/ListData1(Clone)/Count"));
        Assert.Equal("50 gems", Label(shown, Shop + "Grid/ListData1(Clone)/Brief"));
        Assert.Equal("TWD30", Label(shown, Shop + "Grid/ListData1(Clone)/BuyBtn/BuyLabel"));
        Assert.Contains(Shop + "Grid/ListData1(Clone)/Icon sprite=shop_gem_01", shown);
        // The buy added a third refusal: no gems were granted, no buy is in progress and nothing
        // is pending.
        Assert.Equal("billing unavailable: sg_managed_good_01", answers[2]);
        Assert.Equal(0, ItemModule.Instance.Gem);
        Assert.False(BillingModule.ms_Buying);
        Assert.Empty(BillingModule.Instance.m_PurchaseGoodList);

        // The store reports it paid: 50 gems granted, shown, and the transaction saved.
        string transaction = "{\"productIdentifier\":\"sg_managed_good_01\",\"transactionIdentifier\":\"T1\",\"transactionDate\":\"1\",\"transactionReceipt\":\"R1\",\"originalJson\":\"{}\"}";
        // A success report for the product grants its 50 gems even though the earlier buy was
        // refused.
        store.SendMessage("PurchaseSuccessful", transaction);
        shown = Lines("wait 0.5");
        Assert.Equal(50, ItemModule.Instance.Gem);
        Assert.Equal("+50", Label(shown, "UI Root/Panel_RewardDetail/Grid_Reward/RewardData(Clone)/Count"));
        // The transaction is saved under index 0 with a count of 1, and its full text is saved
        // under IAPTransaction.
        Assert.Equal(1, PlayerPrefs.GetInt("PurchaseGoodCount"));
        Assert.Equal("T1", PlayerPrefs.GetString("transactionIdentifier_0"));
        Assert.Equal("sg_managed_good_01", PlayerPrefs.GetString("productIdentifier_0"));
        Assert.Equal(transaction, PlayerPrefs.GetString("IAPTransaction"));
    }
}
