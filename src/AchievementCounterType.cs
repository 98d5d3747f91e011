/// <summary>
/// Names achievement counter kinds, each with its own value; None is implicitly zero.
/// </summary>
public enum AchievementCounterType
{
    None,
    /// <summary>
    /// Explicit values run one through seven.
    /// </summary>
    Effort_Setting = 0x1,    
    Effort_OneDayQuest = 0x2, 
    Effort_Arrange = 0x3,
    Effort_TouchSG = 0x4,   
    Effort_FeedGadget = 0x5,    
    Effort_PlayGadget = 0x6,    
    Effort_QuestType = 0x7,  
}
