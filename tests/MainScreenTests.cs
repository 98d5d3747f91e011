/*
 * Drives the main screen through isolated runs: each fact hands a static scenario to Boot.Run,
 * which runs it in a fresh load context, so the game's statics start anew. A scenario seeds prefs
 * through Returning or Boot.Fresh and boots the host. It then sends typed commands through Do and
 * checks the result with Host.Find, Label, Sprite, Play.Shown and the modules' state. Paths are
 * the ones Host's show prints, with "[k]" marking a repeated sibling name. Game time passes only
 * through "wait" commands or direct UpdateGadget calls, and each frame is 1/30 s.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using TorroRix;
using UnityEngine;
using Xunit;

/// <summary>
/// The main screen (level new_01) driven as the host drives it: typed commands, what `show`
/// prints, and the game's state read back.
/// </summary>
public class MainScreenTests
{
    /// <summary>
    /// A trailing slash lets a child name be appended directly; when a prefix is passed alone,
    /// Host.Find drops the empty last part, so it still names the panel.
    /// </summary>
    const string Main = "UI Root/Panel_Main/";
    const string Items = "UI Root/Panel_Items/";
    const string Slots = "UI Root/Panel_Items/ScrollView/Grid/";
    const string Detail = "UI Root/Panel_Items/Panel_GadgetDetail/";

    /// <summary>
    /// Boot.Run looks the scenario up by name and rethrows its inner exception, so an assertion
    /// failure inside the fresh context surfaces as this fact's failure.
    /// </summary>
    [Fact]
    public void MainScreenShowsMoraleMenuCountdownAndWindow()
    {
        Boot.Run(typeof(MainScreenTests), nameof(MainScreen));
    }

    static void MainScreen()
    {
        // Alarms on one weekday only, the day after tomorrow: the next one is that day at 10:00.
        DateTime alarm = DateTime.Today.AddDays(2).AddHours(10);
        // The mask sets one bit per weekday. For example, an alarm on a Thursday (DayOfWeek 4)
        // gives 1 << 4 = 16, and no other day has an alarm.
        Returning("", 0, 0, "", 1 << (int)alarm.DayOfWeek);
        // Captured right after boot and again at the end; accepting either tolerates the clock
        // crossing 06:00 or 18:00 while the test runs.
        string window = Window();

        Assert.Equal("50", Label(Main + "Morale/Label_Morale"));
        // No frame runs between the set and the read, so the label must change as soon as Morale
        // is set.
        ItemModule.Instance.Morale = 80;
        Assert.Equal("80", Label(Main + "Morale/Label_Morale"));

        // The menu grid opens growing to its cell width, and closes on a second tap.
        Assert.False(Play.Shown(Main + "ButtonGrid"));
        Do("click " + Main + "MainButton");
        foreach (string button in new[] { "Button2", "Button3", "Button4", "Button5" })
        {
            Assert.True(Play.Shown(Main + "ButtonGrid/" + button));
        }
        // Only one frame has run since the click, so the grid is still growing. "wait 0.3" runs 9
        // frames of 1/30 s, after which it reaches the full 110.
        Assert.True(Host.Find(Main + "ButtonGrid").GetComponent<UIGrid>().cellWidth < 110);
        Do("wait 0.3");
        Assert.Equal(110f, Host.Find(Main + "ButtonGrid").GetComponent<UIGrid>().cellWidth);
        Do("click " + Main + "MainButton");
        Assert.False(Play.Shown(Main + "ButtonGrid"));

        // The countdown is hh:mm:ss to that alarm, its hours not wrapped at 24.
        string remain = Label("UI Root/PlayerInfoObject/RemainTime");
        Assert.Matches(new Regex(@"^\d\d:\d\d:\d\d$"), remain);
        string[] parts = remain.Split(':');
        // Converted to seconds so that hours above 24 count. For example, at 15:00 the alarm is 9
        // + 24 + 10 = 43 hours away, shown as "43:00:00" = 154800 s.
        double shown = int.Parse(parts[0]) * 3600 + int.Parse(parts[1]) * 60 + int.Parse(parts[2]);
        double left = (alarm - DateTime.Now).TotalSeconds;
        // Two seconds of slack cover the time between the label's last update and this
        // DateTime.Now read.
        Assert.InRange(shown, left - 2, left + 2);

        Assert.Contains(Sprite("UI Root/WindowObject/Window"), new[] { window, Window() });
    }

    // The window the wall clock calls for: day from 06:00 to 17:59.
    static string Window()
    {
        // Hours 6 through 17 give the day window; 18 through 5 give the night window.
        return DateTime.Now.Hour >= 6 && DateTime.Now.Hour < 18 ? "win_day" : "win_night";
    }

    [Fact]
    public void CharacterIdlesByMoraleAndReactsToATap()
    {
        Boot.Run(typeof(MainScreenTests), nameof(Character));
    }

    static void Character()
    {
        Returning("", 0, 0);
        // Read before any tap, so the later checks are relative to whatever count the boot leaves.
        int touches = AchievementModule.Instance.GetCounter(AchievementCounterType.Effort_TouchSG);
        Assert.True(Play.Shown(Main + "chr_idle"));
        Assert.False(Play.Shown(Main + "DialogPanel"));

        // A tap plays the reaction with a line of CHR_TEXT in the bubble, for 3 seconds.
        Do("click " + Main + "TouchAction");
        Assert.True(Play.Shown(Main + "chr_react"));
        Assert.False(Play.Shown(Main + "TouchAction"));
        // Either of two CHR_TEXT rows may be chosen, so the test accepts either line.
        Assert.Contains(Label(Main + "DialogPanel/Label"), new[] { Dialog(1), Dialog(2) });
        Assert.Equal(touches + 1, AchievementModule.Instance.GetCounter(AchievementCounterType.Effort_TouchSG));
        // After 2 s (60 frames) the reaction is over but the bubble stays; by 4 s it has closed,
        // which bounds its 3 s lifetime from both sides.
        Do("wait 2");
        Assert.False(Play.Shown(Main + "chr_react"));
        Assert.True(Play.Shown(Main + "chr_idle"));
        Assert.True(Play.Shown(Main + "DialogPanel/Label"));
        Do("wait 2");
        Assert.False(Play.Shown(Main + "DialogPanel"));

        // The idle after a reaction follows the morale band: 45 and below is sad.
        ItemModule.Instance.Morale = 45;
        // Each tap is followed by 2 s, so the reaction has ended and the idle for the current
        // morale band is showing. Together, 45, 46 and 79 pin the sad/idle boundary.
        Do("click " + Main + "TouchAction", "wait 2");
        Assert.True(Play.Shown(Main + "chr_sad"));
        Assert.False(Play.Shown(Main + "chr_idle"));
        ItemModule.Instance.Morale = 46;
        Do("click " + Main + "TouchAction", "wait 2");
        Assert.True(Play.Shown(Main + "chr_idle"));
        Assert.False(Play.Shown(Main + "chr_sad"));
        ItemModule.Instance.Morale = 79;
        Do("click " + Main + "TouchAction", "wait 2");
        Assert.True(Play.Shown(Main + "chr_idle"));
        // One tap above plus three here give four more touches.
        Assert.Equal(touches + 4, AchievementModule.Instance.GetCounter(AchievementCounterType.Effort_TouchSG));
    }

    static string Dialog(int id)
    {
        // The expected line comes from the game data rather than a literal, so the test follows
        // the shipped text.
        return ConstDataManager.Instance.GetRow<CHR_TEXT>(id).s_Dialog;
    }

    [Fact]
    public void StoragePlacesAGadgetInAnAllowedSlotAndTakesItBack()
    {
        Boot.Run(typeof(MainScreenTests), nameof(Storage));
    }

    static void Storage()
    {
        // Gadget 3 in Slot_01; gadgets 1 and 2, owned by default, in storage.
        Returning("3,Slot_01,0,0,0", 0, 0);
        Do("click " + Main + "ItemButton");
        // Storage lists the placed gadget 3 first, then gadgets 1 and 2. Missing "[3]" proves
        // there are exactly three slots, because Host.Find only sees active objects.
        Assert.True(Play.Shown(Slots + "ItemSlot(Clone)/Used"));
        Assert.False(Play.Shown(Slots + "ItemSlot(Clone)[1]/Used"));
        Assert.True(Play.Shown(Slots + "ItemSlot(Clone)[1]/NEW"));
        Assert.True(Play.Shown(Slots + "ItemSlot(Clone)[2]/NEW"));
        Assert.False(Play.Shown(Slots + "ItemSlot(Clone)[3]"));

        // Gadget 1's detail: name, first stage tip, its two feeds.
        Do("click " + Slots + "ItemSlot(Clone)[1]");
        // Opening the detail marks the gadget as viewed, which removes its NEW mark.
        Assert.False(Play.Shown(Slots + "ItemSlot(Clone)[1]/NEW"));
        Assert.Equal("盆栽機", Label(Detail + "Name"));
        Assert.Contains("肚子餓了，快餵食吧", Label(Detail + "Tip"));
        Assert.Equal("item_feed_01", Sprite(Detail + "FeedGrid/FeedIcon(Clone)"));
        Assert.Equal("item_feed_02", Sprite(Detail + "FeedGrid/FeedIcon(Clone)[1]"));
        Assert.Equal("storage_put", Sprite(Detail + "Button_Place"));

        // Placing shows only its slots; Slot_01 takes it and moves gadget 3 out.
        Do("click " + Detail + "Button_Place");
        Assert.False(Play.Shown(Detail));
        Assert.True(Play.Shown("UI Root/Panel_PlaceItem/SlotPool/Slot_01"));
        Assert.True(Play.Shown("UI Root/Panel_PlaceItem/SlotPool/Slot_02"));
        foreach (string slot in new[] { "Slot_03", "Slot_04", "Slot_05", "Slot_06" })
        {
            Assert.False(Play.Shown("UI Root/Panel_PlaceItem/SlotPool/" + slot));
        }
        // Gives the placement 18 frames to play out before the room is checked.
        Do("click UI Root/Panel_PlaceItem/SlotPool/Slot_01", "wait 0.6");
        Assert.False(Play.Shown("UI Root/Panel_PlaceItem"));
        Assert.True(Play.Shown("UI Root/Panel_ShowItem/root/gadget_01_i(Clone)"));
        // Checked over the whole show output, so gadget 3 must be gone from every panel, not just
        // one slot.
        Assert.DoesNotContain("gadget_03", Play.Show());
        Assert.Equal("Slot_01", ItemModule.Instance.GetGadget(1).m_Place);
        Assert.Equal("", ItemModule.Instance.GetGadget(3).m_Place);
        // The slot order stays the same: the first slot is still gadget 3, now unplaced, and the
        // second is gadget 1, now placed.
        Assert.False(Play.Shown(Slots + "ItemSlot(Clone)/Used"));
        Assert.True(Play.Shown(Slots + "ItemSlot(Clone)[1]/Used"));

        // On a placed gadget the same button takes it back.
        Do("click " + Slots + "ItemSlot(Clone)[1]");
        Assert.Equal("storage_recycle", Sprite(Detail + "Button_Place"));
        Do("click " + Detail + "Button_Place", "wait 0.1");
        Assert.False(Play.Shown("UI Root/Panel_ShowItem/root"));
        Assert.False(ItemModule.Instance.GetGadget(1).CheckPlace());
        Assert.False(Play.Shown(Slots + "ItemSlot(Clone)[1]/Used"));
    }

    [Fact]
    public void TapsDropCoinsAndGemsAndBreakABreakableGadget()
    {
        Boot.Run(typeof(MainScreenTests), nameof(Taps));
    }

    static void Taps()
    {
        Returning("2,Slot_03,0,0,0", 0, 0);
        // Both chances are raised to 100 so every effective tap drops. The edited row belongs to
        // this run's load context, which Boot.Run unloads afterwards.
        GADGET data = ConstDataManager.Instance.GetRow<GADGET>(2);
        data.f_COIN_CHANCE = 100;
        data.f_DIAMOND_CHANCE = 100;
        string button = "UI Root/Panel_ShowItem/root/gadget_02(Clone)/Button";

        // A tap drops 3 coins and a gem; the button is off while the tap animation plays.
        Do("click " + button);
        // One tap gives 3 coins and 1 gem. The tally below counts only taps made while the button
        // is enabled.
        Assert.Equal(3, ItemModule.Instance.Money);
        Assert.Equal(1, ItemModule.Instance.Gem);
        Assert.Equal("3", Label("UI Root/MoneySet/Label"));
        Assert.False(Host.Find(button).GetComponent<UIButton>().isEnabled);
        // This tap lands while the button is disabled, so the money stays at 3.
        Do("click " + button);
        Assert.Equal(3, ItemModule.Instance.Money);
        Do("wait 1.2");
        Assert.True(Host.Find(button).GetComponent<UIButton>().isEnabled);

        // The third tap breaks it: logged, broken icon shown, the character sad about it.
        Do("click " + button, "wait 1.2", "click " + button);
        // Three effective taps give 3 × 3 = 9 coins and 3 gems; the second click did nothing.
        Assert.Equal(9, ItemModule.Instance.Money);
        Assert.Equal(3, ItemModule.Instance.Gem);
        Assert.True(ItemModule.Instance.GetGadget(2).IsDead());
        Assert.Equal(1, ItemModule.Instance.m_GadgetLogData[2].m_BreakCounter);
        Assert.Equal(Dialog(4), Label(Main + "DialogPanel/Label"));
        Do("wait 1.2");
        Assert.True(Play.Shown("UI Root/Panel_ShowItem/root/gadget_02(Clone)/root/DeadIcon"));
        Assert.False(Play.Shown("UI Root/Panel_ShowItem/root/gadget_02(Clone)/Animate"));
    }

    [Fact]
    public void FeedingUsesStockAndBuysFeedWithCoins()
    {
        Boot.Run(typeof(MainScreenTests), nameof(Feeding));
    }

    static void Feeding()
    {
        // The player has 15 coins and one feed 20001, which makes the later numbers exact: one
        // feed uses the stock, one purchase costs 10 (15 → 5), and a second purchase is refused (5
        // < 10).
        Returning("1,Slot_01,0,0,0", 15, 0, "20001,1");
        GADGET data = ConstDataManager.Instance.GetRow<GADGET>(1);
        // With zero chances, the tap that brings the feed button drops nothing, so Money changes
        // only through purchases.
        data.f_COIN_CHANCE = 0;
        data.f_DIAMOND_CHANCE = 0;
        string feed = "UI Root/Panel_ShowItem/root/gadget_01_i(Clone)/FeedButton(Clone)/Button";
        string buy = Main + "Panel_BuyFeedItem/";

        // A tap brings the feed button; with one feed in stock it feeds.
        Assert.False(Play.Shown(feed));
        Do("click UI Root/Panel_ShowItem/root/gadget_01_i(Clone)/Button");
        Assert.Equal("1", Label(feed + "/Count"));
        Do("click " + feed);
        Assert.Equal(1, ItemModule.Instance.GetGadget(1).m_FeedValue);
        Assert.Equal(0, ItemModule.Instance.GetItemCount(20001));

        // Without stock it offers 5 for 10 coins, and refuses once the coins are short.
        Do("click " + feed);
        Assert.Equal("X5", Label(buy + "ItemNum"));
        Assert.Equal("X10", Label(buy + "YES/MoneyNum"));
        // The purchase leaves 5 coins, and that balance alone disables YES for the next purchase.
        Do("click " + buy + "YES");
        Assert.Equal(5, ItemModule.Instance.Money);
        Assert.Equal(5, ItemModule.Instance.GetItemCount(20001));
        Assert.False(Host.Find(buy + "YES").GetComponent<UIButton>().isEnabled);
        Do("click " + buy + "YES");
        Assert.Equal(5, ItemModule.Instance.Money);
        Assert.Equal(5, ItemModule.Instance.GetItemCount(20001));
        Do("click " + buy + "BG");
        Assert.False(Play.Shown(Main + "Panel_BuyFeedItem"));

        // The second feed reaches n_Feed_Count_1: the gadget grows to its _g prefab.
        Do("click " + feed, "wait 0.1");
        Assert.Equal(2, ItemModule.Instance.GetGadget(1).m_FeedValue);
        Assert.Equal(4, ItemModule.Instance.GetItemCount(20001));
        Assert.True(Play.Shown("UI Root/Panel_ShowItem/root/gadget_01_g(Clone)"));
        Assert.False(Play.Shown("UI Root/Panel_ShowItem/root/gadget_01_i(Clone)"));
    }

    [Fact]
    public void BrokenGadgetsRenewByGemsByAdOrInTime()
    {
        Boot.Run(typeof(MainScreenTests), nameof(Repair));
    }

    static void Repair()
    {
        // Three broken gadgets: 2 renews for 1 gem, 4 for 2 gems, 6 after 10 minutes.
        Returning("2,Slot_03,3,0,0;4,Slot_04,5,0,0;6,Slot_06,4,0,0", 0, 1);
        string fix = "UI Root/Panel_BuyFixGadget/";

        Do("click " + InRoom("gadget_02") + "/Button");
        Assert.Equal("X1", Label(fix + "YES/MoneyNum"));
        Do("click " + fix + "YES");
        Assert.Equal(0, ItemModule.Instance.Gem);
        Assert.False(ItemModule.Instance.GetGadget(2).IsDead());
        Assert.False(Play.Shown(fix));

        // Short of gems, the ad renews it once it has been watched.
        Do("click " + InRoom("gadget_04") + "/Button");
        // YES is disabled, so the click that follows leaves gadget 4 broken.
        Assert.False(Host.Find(fix + "YES").GetComponent<UIButton>().isEnabled);
        Do("click " + fix + "YES");
        Assert.True(ItemModule.Instance.GetGadget(4).IsDead());
        Do("click " + fix + "YES_Ad");
        Assert.False(ItemModule.Instance.GetGadget(4).IsDead());
        Assert.False(Play.Shown(fix));
        Assert.False(Play.Shown("UI Root/Panel_BlockAll"));

        // Left alone, it renews after n_RenewTime minutes; the open dialog then closes.
        Do("click " + InRoom("gadget_06") + "/Button");
        Assert.True(Play.Shown(fix + "TimeLabel"));
        // 590 s leaves the gadget 10 s short of 10 minutes; the next 10 s reaches the renew time
        // exactly.
        ItemModule.Instance.UpdateGadget(10 * 60 - 10);
        Assert.True(ItemModule.Instance.GetGadget(6).IsDead());
        ItemModule.Instance.UpdateGadget(10);
        Do("wait 0.1");
        Assert.False(ItemModule.Instance.GetGadget(6).IsDead());
        Assert.False(Play.Shown(fix));
        Assert.False(Play.Shown(InRoom("gadget_06") + "/root/DeadIcon"));
        // Neither timed renewal nor the ad spent gems.
        Assert.Equal(0, ItemModule.Instance.Gem);
    }

    // The gadget of that prefab in the room, by the path `show` prints.
    static string InRoom(string prefab)
    {
        // Show prints a path followed by any attributes, so a line ends in the gadget's name only
        // when that object has no label, sprite, button or toggle. The whole line is then its
        // path.
        foreach (string line in Play.Show().Split(Environment.NewLine))
        {
            if (line.StartsWith("UI Root/Panel_ShowItem/") && line.EndsWith("/" + prefab + "(Clone)"))
            {
                return line;
            }
        }
        throw new Xunit.Sdk.XunitException(prefab + " is not in the room");
    }

    [Fact]
    public void GMToolCommandsChangeWhatTheyNameAndFacebookLoginIsRefused()
    {
        Boot.Run(typeof(MainScreenTests), nameof(GMTool));
    }

    static void GMTool()
    {
        Returning("", 0, 0);
        // The trailing space separates the path from the text. Host.Run takes the longest leading
        // part that names an object as the path and the remainder as the input text.
        string input = "type UI Root/Panel_GMTool/Input ";
        Do(input + "addmoney 500", input + "addgem 7", input + "addmorale 20", input + "additem 20001 4", input + "addgadget 3");
        Assert.Equal(500, ItemModule.Instance.Money);
        Assert.Equal(7, ItemModule.Instance.Gem);
        // The morale shown at boot is 50, and addmorale adds 20.
        Assert.Equal(70, ItemModule.Instance.Morale);
        Assert.Equal(4, ItemModule.Instance.GetItemCount(20001));
        Assert.NotNull(ItemModule.Instance.GetGadget(3));
        Assert.Equal("500", Label("UI Root/MoneySet/Label"));
        Assert.Equal("70", Label(Main + "Morale/Label_Morale"));
        // The input is empty after the last submit, so each command clears it.
        Assert.Equal("", Host.Find("UI Root/Panel_GMTool/Input").GetComponent<UIInput>().text);

        // The Facebook buttons: login only after init, and refused by the stand-in.
        string log = Logged(() => Do("click UI Root/Panel_GMTool/FB_Login"));
        Assert.DoesNotContain("FB.Login", log);
        log = Logged(() => Do("click UI Root/Panel_GMTool/FB_Init", "click UI Root/Panel_GMTool/FB_Login", "click UI Root/Panel_GMTool/FB_Event3"));
        Assert.Contains("FB.Init completed: Is user logged in? False", log);
        Assert.Contains("FB.Login public_profile,email,user_friends: refused", log);
        Assert.Contains("Error Response:\nlogin unavailable", log);
        Assert.Contains("FB event fb_mobile_achievement_unlocked {fb_description=C}", log);
    }

    // What the game logged while doing that.
    static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        // Console output is redirected for the length of the action only; the finally block
        // restores the previous writer even if the action throws.
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    [Fact]
    public void StartTutorialShowsOnlyAtFirstLaunch()
    {
        // Both launches share one prefs file but run in separate load contexts, so only what the
        // first launch saved to the file reaches the second.
        string prefs = Boot.NewPrefs();
        Boot.Run(typeof(MainScreenTests), nameof(FirstLaunch), prefs);
        Boot.Run(typeof(MainScreenTests), nameof(SecondLaunch), prefs);
    }

    static void FirstLaunch(string prefs)
    {
        Boot.Fresh(prefs);
        string tutorial = "UI Root/Panel_Tutorial_MainStart/";
        Assert.True(Play.Shown(tutorial + "Content/Step_01"));
        // The menu grid is open while the tutorial shows.
        Assert.True(Play.Shown(Main + "ButtonGrid"));
        Do("click " + tutorial + "StepClick");
        Assert.False(Play.Shown(tutorial + "Content/Step_01"));
        Assert.True(Play.Shown(tutorial + "Content/Step_02"));
        Do("click " + tutorial + "StepClick", "wait 0.1");
        Assert.False(Play.Shown("UI Root/Panel_Tutorial_MainStart"));
        Assert.True(Play.Shown(Main + "chr_idle"));
        // Ends the run as Host.Main does after its last command.
        Runtime.Quit();
    }

    static void SecondLaunch(string prefs)
    {
        Boot.Fresh(prefs);
        Assert.False(Play.Shown("UI Root/Panel_Tutorial_MainStart"));
    }

    [Fact]
    public void EscapeClosesTheNewestPanelAndTheItemBadgeCountsUnviewedGadgets()
    {
        Boot.Run(typeof(MainScreenTests), nameof(EscapeAndBadge));
    }

    static void EscapeAndBadge()
    {
        // Gadgets 1 and 2, owned by default, not viewed yet.
        Returning("", 0, 0);
        string badge = Main + "ItemButton/NotifyIcon(Clone)/Label";
        // The badge counts the two default gadgets, neither viewed yet.
        Assert.Equal("2", Label(badge));

        Do("click " + Main + "ItemButton", "click " + Slots + "ItemSlot(Clone)");
        Assert.True(Play.Shown(Detail));
        // Escape closes only the detail panel, the newest one; the items panel stays, and viewing
        // the first gadget lowered the count to 1.
        Do("escape");
        Assert.False(Play.Shown(Detail));
        Assert.True(Play.Shown(Items));
        Assert.Equal("1", Label(badge));

        Do("click " + Slots + "ItemSlot(Clone)[1]", "escape");
        // Once no gadget is unviewed, the badge object itself is hidden, not shown with 0.
        Assert.False(Play.Shown(Main + "ItemButton/NotifyIcon(Clone)"));
        Do("escape");
        Assert.False(Play.Shown(Items));
        Assert.True(Play.Shown("UI Root/Panel_GMTool"));
    }

    /// <summary>
    /// Boots a returning player as Play.Returning does, with the feed items ("id,count;...") and
    /// the alarms on the given weekdays only (bits by DayOfWeek, hourly 10:00 to 17:00 but 13:00):
    /// none by default, so that no alarm prompt opens during a test.
    /// </summary>
    static void Returning(string gadgetPool, int money, int gems, string itemPool = "", int weekDays = 0)
    {
        Play.Prefs(gadgetPool, money, gems);
        PlayerPrefs.SetString("ItemPool", itemPool);
        PlayerPrefs.SetInt("WeekDays", weekDays);
        // Written as hour × 3600 + minute × 60: 09:00, 18:00, 12:30 and 13:30, in seconds.
        PlayerPrefs.SetInt("DayTimeData0", 9 * 3600);
        PlayerPrefs.SetInt("DayTimeData1", 18 * 3600);
        PlayerPrefs.SetInt("DayTimeData2", 12 * 3600 + 30 * 60);
        PlayerPrefs.SetInt("DayTimeData3", 13 * 3600 + 30 * 60);
        // Saved to the prefs file before the boot reads them.
        PlayerPrefs.Save();
        Host.Boot();
    }

    // Runs the commands; each must find its path.
    static void Do(params string[] commands)
    {
        // Any text Play.Do returns, such as Host.Run's "not found:" line, fails the test.
        Assert.Equal("", Play.Do(commands));
    }

    static string Label(string path)
    {
        GameObject go = Host.Find(path);
        // Host.Find returns null for an inactive object, so a hidden object fails here with its
        // path rather than with a NullReferenceException.
        Assert.True(go != null, path + " is not shown");
        return go.GetComponent<UILabel>().text;
    }

    static string Sprite(string path)
    {
        GameObject go = Host.Find(path);
        Assert.True(go != null, path + " is not shown");
        return go.GetComponent<UISprite>().spriteName;
    }
}
