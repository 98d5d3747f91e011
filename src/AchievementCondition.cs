/*
 * Decides whether an achievement is complete by comparing a current count against a target, both
 * supplied by a subclass. Check first requires the prerequisite test on the const data row to
 * pass, then asks the subclass for current progress and target. Each subclass reads its target
 * from the const data row and its current count from global module singletons: the mission log,
 * the gadget pool, the gadget log, the time module or the achievement module's counters. No
 * subclass reads the player argument; it reaches only the prerequisite test.
 */
using UnityEngine;

//成就條件
//1.邏輯判斷
//2.定義成就統計方式

public abstract class AchievementCondition
{

    protected AchievementCondition()
    {
    }

    /// <summary>
    /// Returns true only when prerequisites pass, the target is nonzero and the current count has
    /// reached it; for a target of 5, a count of 4 gives false and a count of 5 or 6 gives true.
    /// </summary>
    public bool Check(AchievementConstData data, AchievementPlayerData player)
    {
        if (!CheckPreAchievement(data, player))
        {
            return false;
        }
        // Both values are computed before the zero check, so a subclass that scans a module
        // collection does a full scan on every call.
        int cur_progress = GetCurProgress(data, player);
        int total_progress = GetTotalProgress(data, player);
        // A target of zero counts as never complete rather than trivially met, so a row whose
        // target is 0 cannot unlock.
        if (total_progress == 0)
        {
            return false;
        }

        if (cur_progress < total_progress)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Delegates to the const data row; Check calls it first, so no progress is computed for an
    /// achievement whose prerequisite fails.
    /// </summary>
    public bool CheckPreAchievement(AchievementConstData data, AchievementPlayerData player)
    {
        return data.CheckPreAchievement(player);
    }

    /// <summary>
    /// Subclasses return the count that Check must reach; returning 0 blocks completion.
    /// </summary>
    public abstract int GetTotalProgress(AchievementConstData data, AchievementPlayerData player);
    public abstract int GetCurProgress(AchievementConstData data, AchievementPlayerData player);
}


//-- 任務完成次數--//
public class AchievementCondition_Effort_QuestCompleted : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._A;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        // Sums the lifetime counter of every mission log entry, so repeated completions of one
        // mission all count; an empty log gives 0.
        int cur_progress = 0;
        //-- 累加每個任務的完成次數--//
        foreach (var it in GlobalModuleBase<MissionModule>.Instance.m_MissionLog)
        {
            cur_progress += it.Value.m_Counter;
        }

        return cur_progress;
    }
}


//-- 扭蛋機互動 --//
public class AchievementCondition_Effort_GadgetExchange : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._A;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        int cur_progress = 0;
        // Counts gadgets currently in the pool and skips any whose flag has bit 2 set.
        foreach (var it in GlobalModuleBase<ItemModule>.Instance.m_GadgetPool)
        {
            //--維修中不算扭蛋機--//
            if (!it.Value.m_ConstEX.m_Flag.CheckByBit(2))
            {
                cur_progress++;
            }
        }

        return cur_progress;
    }
}

//-- 扭蛋機破損 --//
public class AchievementCondition_Effort_GadgetBroken : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._A;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        int cur_progress = 0;
        // Totals m_BreakCounter over every gadget log entry, not over the live m_GadgetPool used
        // by the other gadget conditions.
        foreach (var it in GlobalModuleBase<ItemModule>.Instance.m_GadgetLogData)
        {
            cur_progress += it.Value.m_BreakCounter;
        }

        return cur_progress;
    }
}


//-- 扭蛋機壽命 --//
public class AchievementCondition_Effort_GadgetMature : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._A;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        int cur_progress = 0;
        foreach (var it in GlobalModuleBase<ItemModule>.Instance.m_GadgetPool)
        {
            ItemModule.GadgetData gadget_data = it.Value;
            // Gadgets for which IsLife returns false are skipped before their life status is read.
            if (!gadget_data.IsLife())
            {
                continue;
            }
            int cur = gadget_data.GetLifeStatus();
            if (cur >= 2)//-- 壽命中後期--//
            {
                cur_progress++;
            }
        }

        return cur_progress;
    }
}

//-- 指定任何任務完成次數--//
public class AchievementCondition_Effort_QuestCount : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        // The target comes from data._B here, while the mission key comes from data._A.
        return data._B;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        MissionLogData mission_log;
        // Looks up the log entry keyed by data._A; a mission with no log entry yet counts as 0
        // instead of failing.
        if (!GlobalModuleBase<MissionModule>.Instance.m_MissionLog.TryGetValue(data._A, out mission_log))
        {
            return 0;
        }
        return mission_log.m_Counter;
    }
}


//-- 設定時間--//
public class AchievementCondition_Effort_Setting : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data ,AchievementPlayerData player)
    {
        return 1;
    }

    public override int GetCurProgress(AchievementConstData data ,AchievementPlayerData player)
    {
        // Any positive m_SetTimeCounter maps to 1, so the fixed target of 1 is met as soon as the
        // counter is nonzero.
        return GlobalModuleBase<TimeModule>.Instance.m_SetTimeCounter>0?1:0;
    }
}

//-- 一天內任務達成次數--//
public class AchievementCondition_Effort_OneDayQuest : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._A;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        // Reads a counter kept by AchievementModule; this class only compares it, and whatever
        // increments or resets it lives outside these condition classes.
        return GlobalModuleBase<AchievementModule>.Instance.GetCounter(AchievementCounterType.Effort_OneDayQuest);
    }
}


//-- 變更扭蛋機位置 --//
public class AchievementCondition_Effort_Arrange : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._A;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return GlobalModuleBase<AchievementModule>.Instance.GetCounter(AchievementCounterType.Effort_Arrange);
    }
}

//-- 觸碰扭蛋機 --//
public class AchievementCondition_Effort_TouchSG : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._A;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return GlobalModuleBase<AchievementModule>.Instance.GetCounter(AchievementCounterType.Effort_TouchSG);
    }
}

//-- 餵食扭蛋機 --//
public class AchievementCondition_Effort_FeedGadget : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._A;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return GlobalModuleBase<AchievementModule>.Instance.GetCounter(AchievementCounterType.Effort_FeedGadget);
    }
}


//-- 玩扭蛋機 --//
public class AchievementCondition_Effort_PlayGadget : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._A;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        // Like the other counter-based conditions, the value is read fresh from AchievementModule
        // on every Check.
        return GlobalModuleBase<AchievementModule>.Instance.GetCounter(AchievementCounterType.Effort_PlayGadget);
    }
}

//-- 指定任務類型完成次數--//
//-- B是檢查變數，A是類型--//
public class AchievementCondition_Effort_QuestType : AchievementCondition
{
    public override int GetTotalProgress(AchievementConstData data, AchievementPlayerData player)
    {
        return data._B;
    }

    public override int GetCurProgress(AchievementConstData data, AchievementPlayerData player)
    {
        // data._A is compared with each mission definition's n_Type.
        int type = data._A;
        int cur_progress = 0;

        foreach (var it in GlobalModuleBase<MissionModule>.Instance.m_MissionLog)
        {
            // Each log key is resolved to its mission definition; entries with no definition are
            // skipped instead of throwing.
            TorroRix.MISSION mission_data = GlobalModuleBase<MissionModule>.Instance.GetMissionData(it.Key);
            if (mission_data == null)
            {
                continue;
            }
            if (mission_data.n_Type != type)
            {
                continue;
            }

            // Adds the daily log counter rather than the lifetime m_Counter used by the
            // quest-completed condition, so only counts held in m_DailyLog contribute.
            cur_progress += it.Value.m_DailyLog.GetCounter();
        }

        return cur_progress;
    }
}
