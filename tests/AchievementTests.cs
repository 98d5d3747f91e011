using Xunit;

public class AchievementTests
{
    public AchievementTests()
    {
        Modules.Start();
    }

    static AchievementConstData Achievement(int id)
    {
        return GlobalModuleBase<AchievementModule>.Instance.GetAchievementConstData(id);
    }

    static void SetMissionCounter(int id, int counter)
    {
        var log = GlobalModuleBase<MissionModule>.Instance.m_MissionLog;
        log.Clear();
        log[id] = new MissionLogData { m_ID = id, m_Counter = counter };
    }

    [Fact]
    public void UnfinishedPrerequisiteFailsCheck()
    {
        // 3 needs mission 1 done 3 times after 2, which needs any 1 completion. In the shipped
        // data 3's own rule implies 2's, so 2 is made to need 4 to leave it unfinished.
        AchievementConstData pre = Achievement(2);
        int[] fields = pre.m_Fields;
        SetMissionCounter(1, 3);
        try
        {
            pre.m_Fields = new[] { 4 };
            Assert.False(Achievement(3).Check());
            pre.m_Fields = fields;
            Assert.True(Achievement(3).Check());
        }
        finally
        {
            pre.m_Fields = fields;
        }
    }

    [Fact]
    public void GadgetMatureCountsFullyFedLivingGadget()
    {
        // 6 needs one mature gadget and mission 1 played.
        SetMissionCounter(1, 1);
        ItemModule items = GlobalModuleBase<ItemModule>.Instance;
        items.m_GadgetPool.Clear();
        ItemModule.GadgetData gadget = items.AddGadget(1, string.Empty);

        gadget.Feed(2);
        Assert.Equal(0, Achievement(6).GetCurProgress());
        Assert.False(Achievement(6).Check());

        gadget.Feed(2);
        Assert.Equal(1, Achievement(6).GetCurProgress());
        Assert.True(Achievement(6).Check());

        SetMissionCounter(1, 0);
        Assert.False(Achievement(6).Check());
    }
}
