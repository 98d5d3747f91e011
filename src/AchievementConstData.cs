/*
 * Represents one configured achievement: its table row and text row, a condition object, up to six
 * integer parameters and a reward. Check, progress and unlock tests pass this object to the
 * condition, and also consult AchievementModule's finished set and MissionModule's mission log. An
 * unlock needs the prerequisite mission and the prerequisite achievement, and the predecessor's
 * own Check is asked directly.
 */
using UnityEngine;



public class AchievementConstData
{

    public AchievementCondition m_Condition;
    /// <summary>
    /// Parameters parsed from the effort-type text after the condition name. Stays null when that
    /// text holds only a name.
    /// </summary>
    public int[] m_Fields;
    public ItemModule.RewardData m_RewardData = new ItemModule.RewardData();
    public TorroRix.ACHIEVEMENT m_Const;                     // 成就常數
    public TorroRix.ACHIEVEMENT_TEXT m_ConstText;                // 成就文字

    /// <summary>
    /// _A to _F read slots 0 to 5, and any missing slot reads as 0. For example, with m_Fields =
    /// {5, 10}, _C returns 0.
    /// </summary>
    public int _A { get { return GetField(0); } }
    public int _B { get { return GetField(1); } }
    public int _C { get { return GetField(2); } }
    public int _D { get { return GetField(3); } }
    public int _E { get { return GetField(4); } }
    public int _F { get { return GetField(5); } }

    int GetField(int index)
    {
        if (m_Fields == null || index >= m_Fields.Length)
        {
            return 0;
        }
        return m_Fields[index];
    }

    // 檢查成就是否完成
    public bool Check(AchievementPlayerData player = null)
    {
        if (m_Condition == null)
        {
            return false;
        }
        // A recorded finish overrides the condition, so a claimed achievement stays complete even
        // if its condition would now fail.
        if (GlobalModuleBase<AchievementModule>.Instance.CheckFinish(m_Const.n_ID))
        {
            return true;
        }
        return m_Condition.Check(this, player);
    }

    // 取得進度的總數
    public int GetTotalProgress(AchievementPlayerData player)
    {
        // Without a condition the total is 1, while GetCurProgress gives 0, so such an entry shows
        // 0/1.
        return m_Condition == null ? 1 : m_Condition.GetTotalProgress(this, player);
    }

    // 取得進度成績
    public int GetCurProgress(AchievementPlayerData player = null)
    {
        // A locked achievement reports 0 progress whatever its condition says.
        if (!CheckPreAchievement(player))
        {
            return 0;
        }
        return m_Condition == null ? 0 : m_Condition.GetCurProgress(this, player);
    }

    // 檢查前置成就與前置任務是否完成以開啟此成就
    public bool CheckPreAchievement(AchievementPlayerData player = null)
    {
        // The mission must be in the log, with a non-null record whose m_Counter is non-zero.
        if (m_Const.n_PRE_MISSION != 0)
        {
            MissionLogData data;
            if (!GlobalModuleBase<MissionModule>.Instance.m_MissionLog.TryGetValue(m_Const.n_PRE_MISSION, out data))
            {
                return false;
            }
            if (data == null || data.m_Counter == 0)
            {
                return false;
            }
        }

        // An achievement naming itself as its predecessor is logged and treated as locked.
        if (m_Const.n_PREPOSITION == m_Const.n_ID)
        {
            Debug.Log("Achievement Loop " + m_Const.n_ID);
            return false;
        }

        if (m_Const.n_PREPOSITION != 0)
        {
            AchievementConstData data = GlobalModuleBase<AchievementModule>.Instance.GetAchievementConstData(m_Const.n_PREPOSITION);
            // An unknown predecessor id does not lock this entry. Only a known predecessor whose
            // Check fails does.
            if (data != null && !data.Check(player))
            {
                return false; 
            }
        }
        return true;
    }
}

// 成就玩家資料
public class AchievementPlayerData
{

}
