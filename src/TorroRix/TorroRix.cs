/*
 * Row types for the constant data tables. Each class derives from ConstDataRow of itself and pairs
 * a TableID with public fields whose prefix matches their type: n_ for int, s_ for string, f_ for
 * float. Game tables use IDs 1 through 11 and text tables use IDs from 1001 up. Every class sets
 * DigitBase to 5. The achievement conditions read MISSION rows and compare their n_Type.
 */
namespace TorroRix
{
    using UnityEngine;

    //-- 全局變數--//
    public class VARIABLE_INTEGER : ConstDataRow<VARIABLE_INTEGER>
    {
        /// <summary>
        /// Each row class has its own TableID; the game tables use the values 1 through 11 without
        /// gaps.
        /// </summary>
        public const int TableID = 1;
        public const int DigitBase = 5;

        /// <summary>
        /// Name and value pairs; VARIABLE_FLOT below has the same shape with a float value.
        /// </summary>
        public int n_ID;
        public string s_NAME_VARIABLE;
        public int n_VALUE_VARIABLE;
    }

    //-- 全局變數--//
    public class VARIABLE_FLOT : ConstDataRow<VARIABLE_FLOT>
    {
        public const int TableID = 2;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_NAME_VARIABLE;
        public float f_VALUE_VARIABLE;
    }

    //-- 任務清單--//
    public class MISSION : ConstDataRow<MISSION>
    {
        public const int TableID = 3;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_Name;
        public int n_Degree;
        public string s_Vedio;
        public int n_Unlock_Diamond;
        public int n_CD_Time;
        public int n_CD_Diamond;
        public int n_Rotation;
        public int n_Duration;
        public string s_Link_Gadget;
        public int n_Reward_MP;
        public int n_Reward_Coin;
        public int n_Reward_Diamond;
        public int n_Reward_Box;
        public int n_CHR_ACT;
        /// <summary>
        /// AchievementCondition_Effort_QuestType sums the daily counts of missions whose n_Type
        /// equals the condition's data._A.
        /// </summary>
        public int n_Type;
    }

    //-- 角色清單--//
    public class CHARACTER : ConstDataRow<CHARACTER>
    {
        public const int TableID = 4;
        public const int DigitBase = 5;

        public int n_ID;
    }

    //-- 道具清單--//
    public class GADGET : ConstDataRow<GADGET>
    {
        public const int TableID = 5;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_Name;
        public string s_flags;
        public string s_SLOT;
        public int n_Sticker;
        public int n_Sticker_Coin;
        public string s_Feed_Item;
        public int n_Feed_Count_1;
        public int n_Feed_Count_2;
        public int n_Time_Dead;
        public int n_Tap_Break;
        public int n_Chr_Dead;
        public int n_RenewTime;
        public int n_RenewDiamond;
        public int n_COIN_AMOUNT;
        public float f_COIN_CHANCE;
        public int n_COIN_ACT;
        public int n_DIAMOND_AMOUNT;
        public float f_DIAMOND_CHANCE;
        public int n_DIAMOND_ACT;
        public string s_SOUND;
    }

    //-- 扭蛋策略--//
    public class SLOTS_GIFT : ConstDataRow<SLOTS_GIFT>
    {
        public const int TableID = 6;
        public const int DigitBase = 5;

        public int n_ID;
        /// <summary>
        /// Gift options are six fixed numbered pairs, each n_GIFT field followed by its n_CHANCE
        /// field.
        /// </summary>
        public int n_GIFT_1;
        public int n_CHANCE_1;
        public int n_GIFT_2;
        public int n_CHANCE_2;
        public int n_GIFT_3;
        public int n_CHANCE_3;
        public int n_GIFT_4;
        public int n_CHANCE_4;
        public int n_GIFT_5;
        public int n_CHANCE_5;
        public int n_GIFT_6;
        public int n_CHANCE_6;
    }

    //-- 角色動作--//
    public class CHR_ACT : ConstDataRow<CHR_ACT>
    {
        public const int TableID = 7;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_ANIMATION;
        public string s_FLAG;
        public string s_DIALOG_ID;
        public int n_REWARD_DIALOG_ID;
    }

    //-- 商城商品--//
    public class ITEM_DATA : ConstDataRow<ITEM_DATA>
    {
        public const int TableID = 8;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_ICON;
        public int n_PRICE;
        public int n_SET_AMOUNT;
        public int n_PRICE_DIAMOND;
        public int n_PRICE_NTD;
    }

    //-- 金曜日記--//
    public class DIARY : ConstDataRow<DIARY>
    {
        public const int TableID = 9;
        public const int DigitBase = 5;

        public int n_ID;
        public int n_TODO_1;
        public int n_TODO_2;
        public int n_TODO_3;
    }

    //-- 成就--//
    public class ACHIEVEMENT : ConstDataRow<ACHIEVEMENT>
    {
        public const int TableID = 10;
        public const int DigitBase = 5;

        public int n_ID;
        public int n_SORT;
        public int n_DISPLAY;
        /// <summary>
        /// s_EFFORT_TYPE is held as a string, while most classifier fields in these tables are
        /// ints.
        /// </summary>
        public string s_EFFORT_TYPE;
        public int n_RESET;
        public string s_ITEMTYPE;
        public int n_PREPOSITION;
        public int n_PRE_MISSION;
    }

    //-- 兌換商城--//
    public class GOOD_DATA : ConstDataRow<GOOD_DATA>
    {
        public const int TableID = 11;
        public const int DigitBase = 5;

        public int n_ID;
        public int n_TYPE;
        public int n_ITEM_ID;
        public int n_SET_AMOUNT;
        public int n_PRICE_DIAMOND;
        public string s_IMAGE;
    }

    //-- UI_TEXT--//
    public class UI_TEXT : ConstDataRow<UI_TEXT>
    {
        /// <summary>
        /// Text table IDs are not consecutive: 1001, 1003, 1004, 1005, 1008, 1011 and 1012.
        /// </summary>
        public const int TableID = 1001;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_TEXT;
    }

    //-- 任務文字--//
    public class MISSION_TEXT : ConstDataRow<MISSION_TEXT>
    {
        public const int TableID = 1003;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_Quest_Names_Type;
        public string s_Type;
        public string s_Description;
        public string s_Tip;
        public string s_Benefit;
    }

    //-- 角色文字--//
    public class CHR_TEXT : ConstDataRow<CHR_TEXT>
    {
        public const int TableID = 1004;
        public const int DigitBase = 5;

        public int n_ID;
        /// <summary>
        /// One dialog string per row.
        /// </summary>
        public string s_Dialog;
    }

    //-- 道具文字--//
    public class GADGET_TEXT : ConstDataRow<GADGET_TEXT>
    {
        public const int TableID = 1005;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_Name;
        public string s_Type;
        public string s_Stage;
        public string s_Description;
    }

    //-- 道具文字--//
    public class ITEM_TEXT : ConstDataRow<ITEM_TEXT>
    {
        /// <summary>
        /// Its comment matches GADGET_TEXT's, but this is a separate table with ID 1008 and only a
        /// name field.
        /// </summary>
        public const int TableID = 1008;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_NAME;
    }

    //-- 成就文字--//
    public class ACHIEVEMENT_TEXT : ConstDataRow<ACHIEVEMENT_TEXT>
    {
        public const int TableID = 1011;
        public const int DigitBase = 5;

        public int n_ID;
        public string s_TITLE;
        public string s_DISCRIPTION;
    }

    //-- 兌換道具說明--//
    public class GOOD_TEXT : ConstDataRow<GOOD_TEXT>
    {
        public const int TableID = 1012;
        public const int DigitBase = 5;

        /// <summary>
        /// Holds a name and a description per row, the same strings GADGET_TEXT has without its
        /// type and stage fields.
        /// </summary>
        public int n_ID;
        public string s_Name;
        public string s_Description;
    }

} // namespace TorroRix
