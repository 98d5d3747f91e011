using UnityEngine;

// 每日成就資料
public class DailyAchievementConstData
{
    /// <summary>
    /// Daily set ID; consecutive days advance it by one.
    /// </summary>
    public int m_ID;                                                    // 成就列表 ID
    public int[] m_AchievementID = new int[3];                          // 這日的成就 ID
}
