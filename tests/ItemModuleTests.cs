/*
 * Tests ItemModule directly through the module singletons after Modules.Start: the morale and
 * money limits, the item pool, feeding and tapping living and breakable gadgets, and parsing
 * reward text. The singletons and the achievement and break counters carry over between tests, so
 * those counts are checked as changes from a value read first.
 */
using Xunit;

public class ItemModuleTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this start runs before every test.
    /// </summary>
    public ItemModuleTests()
    {
        Modules.Start();
    }

    static ItemModule Items
    {
        get
        {
            return GlobalModuleBase<ItemModule>.Instance;
        }
    }

    static int PlayCount()
    {
        return GlobalModuleBase<AchievementModule>.Instance.GetCounter(AchievementCounterType.Effort_PlayGadget);
    }

    static int BreakCount(int id)
    {
        ItemModule.GadgetLogData log;
        // A gadget that was never broken has no log entry, and this returns 0 for it.
        return Items.m_GadgetLogData.TryGetValue(id, out log) ? log.m_BreakCounter : 0;
    }

    [Fact]
    public void MoraleIsClampedAndMoneyNeverNegative()
    {
        Items.Morale = 150;
        Assert.Equal(100, Items.Morale);
        Items.Morale = -5;
        Assert.Equal(0, Items.Morale);
        Items.Money = -10;
        Assert.Equal(0, Items.Money);
    }

    [Fact]
    public void AddAndRemoveItems()
    {
        // The pool is shared with the other tests, so it is emptied first.
        Items.m_ItemPool.Clear();

        // ID 99999 is expected to be rejected rather than stored.
        Items.AddItem(99999, 1);
        Assert.False(Items.m_ItemPool.ContainsKey(99999));

        Items.AddItem(20001, 3);
        Items.AddItem(20001, 2);
        Assert.Equal(5, Items.GetItemCount(20001));

        // Removing more than owned removes nothing.
        Items.AddItem(20001, -9);
        Assert.Equal(5, Items.GetItemCount(20001));
        Items.AddItem(20001, -2);
        Assert.Equal(3, Items.GetItemCount(20001));
        Items.AddItem(20001, -3);
        // Removing exactly what is owned drops the key instead of leaving a count of zero.
        Assert.False(Items.m_ItemPool.ContainsKey(20001));
    }

    [Fact]
    public void LivingGadgetIsFedNotBrokenByTaps()
    {
        ItemModule.GadgetData gadget = Items.CreateGadgetData(1, string.Empty);

        gadget.Feed(1);
        Assert.Equal(0, gadget.GetStatus());
        gadget.Feed(1);
        Assert.Equal(1, gadget.GetStatus());
        // 1 + 1 + 5 would be 7, but the feed value is expected to stop at 4, which gives status 2.
        gadget.Feed(5);
        Assert.Equal(4, gadget.m_FeedValue);
        Assert.Equal(2, gadget.GetStatus());

        int plays = PlayCount();
        // Tapping a living gadget counts a play but leaves its tap counter at 0, so taps never
        // break it.
        Assert.True(gadget.Tap());
        Assert.Equal(plays + 1, PlayCount());
        Assert.Equal(0, gadget.m_TapCounter);
        Assert.Equal(2, gadget.GetStatus());

        // UpdateGadget marks a living gadget dead by setting the counter to 1.
        gadget.m_TapCounter = 1;
        Assert.Equal(3, gadget.GetStatus());
        Assert.False(gadget.Tap());
        Assert.Equal(plays + 1, PlayCount());
    }

    [Fact]
    public void BreakableGadgetBreaksOnThirdTap()
    {
        ItemModule.GadgetData gadget = Items.CreateGadgetData(2, string.Empty);
        int breaks = BreakCount(2);

        // Breakable gadget 2: two taps leave status 0, and the third sets status 3 and adds one
        // break to the log.
        Assert.True(gadget.Tap());
        Assert.True(gadget.Tap());
        Assert.Equal(0, gadget.GetStatus());
        Assert.True(gadget.Tap());
        Assert.Equal(3, gadget.GetStatus());
        Assert.Equal(breaks + 1, BreakCount(2));

        int plays = PlayCount();
        // Once the gadget is broken, a tap returns false and changes neither the tap counter, nor
        // the plays, nor the breaks.
        Assert.False(gadget.Tap());
        Assert.Equal(3, gadget.m_TapCounter);
        Assert.Equal(plays, PlayCount());
        Assert.Equal(breaks + 1, BreakCount(2));
    }

    [Fact]
    public void RewardTextParses()
    {
        var item = new ItemModule.RewardData();
        item.Parse("Item(10001,8)");
        Assert.Equal(ItemModule.RewardType._Item, item.m_Type);
        Assert.Equal(10001, item.m_ID);
        Assert.Equal(8, item.m_Count);

        var money = new ItemModule.RewardData();
        money.Parse("Money(50)");
        Assert.Equal(ItemModule.RewardType._Money, money.m_Type);
        Assert.Equal(50, money.m_Count);

        var gem = new ItemModule.RewardData();
        gem.Parse("Diamond(5)");
        Assert.Equal(ItemModule.RewardType._Gem, gem.m_Type);
        Assert.Equal(5, gem.m_Count);

        var unknown = new ItemModule.RewardData();
        // An unknown name gives type _None and a count of 1, not the 3 written in the text.
        unknown.Parse("Box(3)");
        Assert.Equal(ItemModule.RewardType._None, unknown.m_Type);
        Assert.Equal(1, unknown.m_Count);
    }
}
