/// <summary>
/// Event ids are UI_TEXT ids whose text is the event name.
/// </summary>
public static class FBEventType
{
    public const int CEI01_BUY_MATERIAL = 90004;
}

public static class GameDefine
{
    public static class _JSEvent
    {
        public const int Service_Mission_GainMission = 90031;
    }
}

/// <summary>
/// n_SORT and n_DISPLAY values of the ACHIEVEMENT table.
/// </summary>
public static class AchievementSystem
{
    public enum AchievementType
    {
        Success = 0,
    }

    public enum DisplayType
    {
        Progress = 1,
        Progress_Bar = 3,
        Hide = 4,
    }
}

namespace BBData
{
}
