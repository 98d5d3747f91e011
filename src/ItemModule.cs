/*
 * Holds the player's money, gems, morale, owned items and owned gadgets. It wraps the static
 * gadget table in GADGET_EX objects and saves all of this to PlayerPrefs as text, with commas
 * between columns and semicolons between rows. Start builds the constant pool, reads the saved
 * state and grants default-owned gadgets. It then copies slot positions from a preloaded placement
 * panel and replays the time spent away through UpdateGadget; Update runs the same timer logic
 * every frame. A gadget counts as placed only while its m_Place is a key of m_SlotPos, so the
 * timers, saving and the menus all need m_SlotPos filled first. Changes to currency, morale or
 * items raise m_OnUpdatePlayerInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemModule : GlobalModuleBase<ItemModule>
{
    /// <summary>
    /// Reward kinds used by RewardData; Parse only produces _Item, _Money and _Gem, and SendReward
    /// ignores the rest.
    /// </summary>
    public enum RewardType
    {
        _None,
        _Item,
        _Money,
        _Gem,
        _Gadget,
        _Morale,
    }

    public enum EUIString
    {
        NEED_MONEY = 50002,
    }

    /// <summary>
    /// Raised after every Morale, Money or Gem assignment and after item count changes in AddItem,
    /// so the UI can refresh; null means no listener.
    /// </summary>
    public System.Action m_OnUpdatePlayerInfo;

    /// <summary>
    /// Parser for the saved PlayerPrefs strings, splitting columns on commas and rows on
    /// semicolons, which is the layout Write produces; Read reuses it for all three sections in
    /// turn.
    /// </summary>
    TextArray m_kTextArray = new TextArray(",", ";");

    public List<Vector3> m_WallSlotPos = new List<Vector3>();
    public List<Vector3> m_TableSlotPos = new List<Vector3>();
    /// <summary>
    /// Local position of each slot, keyed by the slot object's name and filled in Start from the
    /// Panel_PlaceItem prefab; its keys decide which place names count as real slots.
    /// </summary>
    public Dictionary<string, Vector3> m_SlotPos = new Dictionary<string, Vector3>();

    //-----Data

    int m_SelectGadgetID;
    public int m_SelectStickerID;

    /// <summary>
    /// Upper bound for Morale, replaced in Start by the MORALE_MAXLIMIT setting before Read runs.
    /// </summary>
    int m_MaxMorale = 50;
    int m_Morale = 50;
    public int Morale
    {
        get
        {
            return m_Morale;
        }
        // Clamps to the range 0 to m_MaxMorale: with a maximum of 50, assigning 70 stores 50 and
        // assigning -5 stores 0. Listeners are notified even when the value did not change.
        set
        {
            if (value < 0)
            {
                m_Morale = 0;
            }
            else if (value > m_MaxMorale)
            {
                m_Morale = m_MaxMorale;
            }
            else
            {
                m_Morale = value;
            }

            UpdatePlayerInfo();
        }
    }

    int m_Money;
    public int Money
    {
        get
        {
            return m_Money;
        }
        // Negative results clamp to 0, so Money -= 80 while holding 50 leaves 0 rather than -30.
        set
        {
            m_Money = value > 0 ? value : 0;

            UpdatePlayerInfo();
        }
    }

    int m_Gem;
    public int Gem
    {
        get
        {
            return m_Gem;
        }
        // Same clamping as Money: negatives become 0, and listeners are notified.
        set
        {
            m_Gem = value > 0 ? value : 0;

            UpdatePlayerInfo();
        }
    }

    /// <summary>
    /// Wraps one GADGET table row together with its slot list, feed item ids and flag bits, parsed
    /// once at construction. The constructor uses the outer class's static m_Paser, which splits
    /// only on semicolons, so each semicolon-separated entry is one element read from column 0.
    /// </summary>
    public class GADGET_EX
    {
        public TorroRix.GADGET m_Const;
        string[] m_SlotArray;
        int[] m_FeedItem;
        public StatusChecker m_Flag;

        public GADGET_EX(TorroRix.GADGET source)
        {
            m_Const = source;
            // An s_SLOT with no rows leaves m_SlotArray null, and CheckSlot then treats the gadget
            // as fitting no slot.
            m_Paser.SetText(source.s_SLOT);
            int max = m_Paser.GetMaxRow();
            if (max > 0)
            {
                m_SlotArray = new string[max];
                for (int i = 0; i < max; i++)
                {
                    m_SlotArray[i] = m_Paser.GetString(0, i);
                }
            }

            // With no feed rows m_FeedItem stays null, and GetFeedItem returns 0.
            m_Paser.SetText(source.s_Feed_Item);
            max = m_Paser.GetMaxRow();
            if (max > 0)
            {
                m_FeedItem = new int[max];
                for (int i = 0; i < max; i++)
                {
                    m_FeedItem[i] = m_Paser.GetInt(0, i);
                }
            }

            // Each row names one bit position to set in m_Flag, such as the positions listed in
            // _FLAG.
            m_Paser.SetText(source.s_flags);
            for (int row = 0; row < m_Paser.GetMaxRow(); row++)
            {
                m_Flag.SetByBit(m_Paser.GetInt(0, row), true);
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison of the name against the parsed s_SLOT entries.
        /// </summary>
        public bool CheckSlot(string name)
        {
            if (m_SlotArray == null)
            {
                return false;
            }
            foreach (string tag in m_SlotArray)
            {
                if (tag == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A row with n_Tap_Break 0 is a living gadget: taps never break it, and it dies only
        /// through feeding and the timer in UpdateGadget. Any other value makes it breakable after
        /// that many taps.
        /// </summary>
        public bool IsLife()
        {
            return m_Const.n_Tap_Break == 0;
        }

        /// <summary>
        /// An empty list, or an index at or past the end, yields 0.
        /// </summary>
        public int GetFeedItem(int index)
        {
            if (m_FeedItem == null || index >= m_FeedItem.Length)
            {
                return 0;
            }
            return m_FeedItem[index];
        }

        //-----FLAG

        public enum _FLAG
        {
            /// <summary>
            /// These values are bit positions passed to CheckByBit, not masks.
            /// </summary>
            _DefaultOwn = 2,
            _ShopHide = 3,
        }
    }

    /// <summary>
    /// Per-player state of one owned gadget. m_TapCounter counts taps taken for a breakable gadget
    /// and is a dead marker for a living one. UpdateGadget uses m_Time as a seconds accumulator for
    /// both the renew and the death countdowns, resetting it at each transition.
    /// </summary>
    public class GadgetData
    {
        public enum EStatus
        {
            /// <summary>
            /// Same numbers that GetStatus returns.
            /// </summary>
            Normal = 0,
            Gold = 1,
            Minus = 2,
            Dead = 3,
        }

        public int m_ID;
        /// <summary>
        /// Slot name the gadget sits in; an empty name, or any name not in m_SlotPos, means not
        /// placed, and Write saves that case as NULL.
        /// </summary>
        public string m_Place;
        public int m_TapCounter;
        public int m_FeedValue;
        public float m_Time;

        public GADGET_EX m_ConstEX;

        public GadgetData()
        {
        }

        public bool IsLife()
        {
            return m_ConstEX.IsLife();
        }

        /// <summary>
        /// For a breakable gadget with n_Tap_Break 3, counters 0 to 2 are alive and 3 is dead. A
        /// living gadget is dead whenever its counter is non-zero; UpdateGadget sets the counter to
        /// 1 and later resets it to 0.
        /// </summary>
        public bool IsDead()
        {
            if (IsLife())
            {
                return m_TapCounter != 0;
            }
            return m_TapCounter >= m_ConstEX.m_Const.n_Tap_Break;
        }

        /// <summary>
        /// Returns false with no effect on a dead gadget. Otherwise it counts the tap for the
        /// achievement and advances the break counter only for breakable gadgets. Coin and diamond
        /// drops are rolled independently, so one tap can give both. The second IsDead check
        /// catches the tap that just broke the gadget, so the effect and the break record happen
        /// once; later taps stop at the first check.
        /// </summary>
        public bool Tap()
        {
            if (IsDead())
            {
                return false;
            }

            GlobalModuleBase<AchievementModule>.Instance.AddCounter(AchievementCounterType.Effort_PlayGadget, 1);

            if (!IsLife())
            {
                m_TapCounter++;
            }

            bool dropMoney = UITool.CheckRandomPercent(m_ConstEX.m_Const.f_COIN_CHANCE);
            bool dropGem = UITool.CheckRandomPercent(m_ConstEX.m_Const.f_DIAMOND_CHANCE);

            // The scene controller may be absent; currency still drops, but no effect is shown.
            GadgetAnimateController gac = GadgetAnimateController.GetGadgetByID(m_ID);

            if (dropMoney)
            {
                GlobalModuleBase<ItemModule>.Instance.Money += m_ConstEX.m_Const.n_COIN_AMOUNT;
                if (gac != null)
                {
                    FXCoutroller.CreateFX("effect_dropcoin", gac.GetCenterPosition());
                }
            }

            if (dropGem)
            {
                GlobalModuleBase<ItemModule>.Instance.Gem += m_ConstEX.m_Const.n_DIAMOND_AMOUNT;
                if (gac != null)
                {
                    FXCoutroller.CreateFX("effect_dropgem", gac.GetCenterPosition());
                }
            }

            if (IsDead())
            {
                PlayDeadEffect();
                GlobalModuleBase<ItemModule>.Instance.AddGadgetBreak(m_ID);
            }

            return true;
        }

        /// <summary>
        /// Only living gadgets take food, and the total is capped at n_Feed_Count_2, so feeding can
        /// reach status 2 but never pass that threshold.
        /// </summary>
        public void Feed(int value)
        {
            if (!IsLife())
            {
                return;
            }

            m_FeedValue += value;
            if (m_FeedValue > m_ConstEX.m_Const.n_Feed_Count_2)
            {
                m_FeedValue = m_ConstEX.m_Const.n_Feed_Count_2;
            }
        }

        /// <summary>
        /// For a living gadget with n_Feed_Count_1 10 and n_Feed_Count_2 20, feed 5 gives 0, 15
        /// gives 1 and 20 gives 2, or 3 once the death timer has set the counter. Breakable gadgets
        /// report only 0 or 3. LoadSceneGadget picks a prefab suffix from this value, and
        /// UpdateGadget starts the life timer at 2.
        /// </summary>
        public int GetStatus()
        {
            if (IsLife())
            {
                if (m_FeedValue < m_ConstEX.m_Const.n_Feed_Count_1)
                {
                    return 0;
                }
                else if (m_FeedValue < m_ConstEX.m_Const.n_Feed_Count_2)
                {
                    return 1;
                }
                return IsDead() ? 3 : 2;
            }
            else
            {
                return IsDead() ? 3 : 0;
            }
        }

        /// <summary>
        /// Feeding tier alone, ignoring death; breakable gadgets always report 0.
        /// </summary>
        public int GetLifeStatus()
        {
            if (!IsLife())
            {
                return 0;
            }

            if (m_FeedValue < m_ConstEX.m_Const.n_Feed_Count_1)
            {
                return 0;
            }
            else if (m_FeedValue < m_ConstEX.m_Const.n_Feed_Count_2)
            {
                return 1;
            }
            return 2;
        }

        /// <summary>
        /// Delegates to the module singleton, so the result depends on m_SlotPos already holding
        /// the slot names.
        /// </summary>
        public bool CheckPlace()
        {
            return GlobalModuleBase<ItemModule>.Instance.CheckPlace(this);
        }

        /// <summary>
        /// Without Panel_Main nothing plays, not even the scene effect. The character action comes
        /// from MissionModule's pool under n_Chr_Dead and is skipped when that id is missing; the
        /// effect name depends on whether the gadget is living or breakable.
        /// </summary>
        public void PlayDeadEffect()
        {
            if (Panel_Main.Instance == null)
            {
                return;
            }

            AnimationData animation;
            if (GlobalModuleBase<MissionModule>.Instance.m_AnimationDataPool.TryGetValue(m_ConstEX.m_Const.n_Chr_Dead, out animation))
            {
                Panel_Main.Instance.SetActionByData(animation);
            }

            var gac = GadgetAnimateController.GetGadgetByID(m_ID);
            if (gac != null)
            {
                FXCoutroller.CreateFX(IsLife() ? "effect_dead" : "effect_broken", gac.GetCenterPosition());
            }
        }
    }

    /// <summary>
    /// One owned item stack with its ITEM_DATA row, created by AddItem.
    /// </summary>
    public class ItemData
    {
        public int m_ID;
        public int m_Count;
        public TorroRix.ITEM_DATA m_ConstData;

        public ItemData()
        {
        }
    }

    /// <summary>
    /// Per-gadget history saved under the GadgetLogData key: how often the gadget broke, and
    /// whether its detail view was opened (non-zero means seen).
    /// </summary>
    public class GadgetLogData
    {
        public int m_ID;
        public int m_BreakCounter;
        public int m_ViewDetial;

        public GadgetLogData()
        {
        }

        /// <summary>
        /// Produces the three comma-separated columns that Parse reads back, in the same order.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1},{2}", m_ID, m_BreakCounter, m_ViewDetial);
        }

        public void Parse(TextArray kTextArray, int row)
        {
            m_ID = kTextArray.GetInt(0, row);
            m_BreakCounter = kTextArray.GetInt(1, row);
            m_ViewDetial = kTextArray.GetInt(2, row);
        }
    }

    /// <summary>
    /// A single reward parsed from text and granted through the module; m_Count defaults to 1, but
    /// every recognised kind overwrites it.
    /// </summary>
    public class RewardData
    {
        public RewardType m_Type;
        public int m_ID;
        public int m_Count = 1;

        public RewardData()
        {
        }

        /// <summary>
        /// Has its own parser, with comma and both parentheses passed as column separators, so the
        /// kind name, id and count land in separate columns.
        /// </summary>
        static TextArray m_Paser = new TextArray(",()", ";");
        /// <summary>
        /// Column 0 picks the kind. Item reads an id from column 1 and a count from column 2; Money
        /// and Diamond read only a count from column 1, and Diamond maps to _Gem. Unrecognised text
        /// leaves the fields unchanged, so a fresh object stays _None and SendReward does nothing.
        /// </summary>
        public void Parse(string text)
        {
            m_Paser.SetText(text);
            if (m_Paser.Strcmp(0, 0, "Item", true))
            {
                m_Type = RewardType._Item;
                m_ID = m_Paser.GetInt(1, 0);
                m_Count = m_Paser.GetInt(2, 0);
            }
            else if (m_Paser.Strcmp(0, 0, "Money", true))
            {
                m_Type = RewardType._Money;
                m_Count = m_Paser.GetInt(1, 0);
            }
            else if (m_Paser.Strcmp(0, 0, "Diamond", true))
            {
                m_Type = RewardType._Gem;
                m_Count = m_Paser.GetInt(1, 0);
            }
        }

        /// <summary>
        /// Grants through the module so item listeners and currency clamping apply; any other kind
        /// is ignored.
        /// </summary>
        public void SendReward()
        {
            switch (m_Type)
            {
                case RewardType._Item:
                    GlobalModuleBase<ItemModule>.Instance.AddItem(m_ID, m_Count);
                    break;
                case RewardType._Money:
                    GlobalModuleBase<ItemModule>.Instance.Money += m_Count;
                    break;
                case RewardType._Gem:
                    GlobalModuleBase<ItemModule>.Instance.Gem += m_Count;
                    break;
            }
        }
    }

    /// <summary>
    /// Static table rows keyed by gadget id, filled once at the start of Start before anything
    /// reads them.
    /// </summary>
    public Dictionary<int, GADGET_EX> m_GadgetConstPool = new Dictionary<int, GADGET_EX>();
    /// <summary>
    /// Gadgets the player owns, keyed by gadget id; entries are created through AddGadget or by the
    /// default grant in Start.
    /// </summary>
    public Dictionary<int, GadgetData> m_GadgetPool = new Dictionary<int, GadgetData>();
    public Dictionary<int, ItemData> m_ItemPool = new Dictionary<int, ItemData>();
    /// <summary>
    /// Break and view history keyed by gadget id; an entry can exist without the gadget being
    /// owned.
    /// </summary>
    public Dictionary<int, GadgetLogData> m_GadgetLogData = new Dictionary<int, GadgetLogData>();

    /// <summary>
    /// Parser used by GADGET_EX construction; with no column separator, each semicolon-separated
    /// entry is a single column.
    /// </summary>
    static TextArray m_Paser = new TextArray(null, ";");

    public override void Start()
    {
        base.Start();

        TorroRix.BBDataTable gadgetTable = TorroRix.ConstDataManager.Instance.GetTable<TorroRix.GADGET>();
        if (gadgetTable != null)
        {
            foreach (var pair in gadgetTable.Rows)
            {
                TorroRix.GADGET data = pair.Value as TorroRix.GADGET;
                if (data == null)
                {
                    continue;
                }
                // Dictionary.Add throws if two rows share an n_ID.
                m_GadgetConstPool.Add(data.n_ID, new GADGET_EX(data));
            }
        }

        // Set before Read so the Morale setter clamps the loaded morale against the configured
        // maximum.
        m_MaxMorale = TorroRix.TorroRixTool.GetValueInt("MORALE_MAXLIMIT", m_MaxMorale);

        // Saved state is loaded before the default grants, so an already owned gadget keeps its
        // saved place and counters.
        Read();

        foreach (var pair in m_GadgetConstPool)
        {
            // Only gadgets flagged _DefaultOwn are granted, and they arrive unplaced with an empty
            // slot name.
            if (!pair.Value.m_Flag.CheckByBit((int)GADGET_EX._FLAG._DefaultOwn))
            {
                continue;
            }

            if (m_GadgetPool.ContainsKey(pair.Key))
            {
                continue;
            }

            m_GadgetPool[pair.Key] = CreateGadgetData(pair.Key, string.Empty);
        }

        // The placement panel is instantiated only to copy each slot child's local position into
        // m_SlotPos, and is then destroyed. This must happen before the away-time update, because
        // UpdateGadget skips gadgets whose place is not a key of m_SlotPos.
        UIPanel panel = UITool.LoadPanel("Panel_PlaceItem", null);
        if (panel != null)
        {
            Panel_PlaceItem placeItem = panel.gameObject.GetComponent<Panel_PlaceItem>();
            if (placeItem != null)
            {
                placeItem.m_PreLoad = true;
                for (int i = 0; i < placeItem.m_SlotObjectPool.transform.childCount; i++)
                {
                    GameObject go = placeItem.m_SlotObjectPool.transform.GetChild(i).gameObject;
                    m_SlotPos[go.name] = go.transform.localPosition;
                }
            }
            UITool.DestroyPanel(panel.gameObject);
        }

        Panel_ShowItem.SetDirty();

        // Time since TimeModule's recorded end time, capped at 604800 seconds: an absence of
        // 900000 seconds replays as 604800. The whole gap is applied as one delta, so each gadget
        // makes at most one timer transition from it.
        System.TimeSpan awayTime = System.DateTime.Now - GlobalModuleBase<TimeModule>.Instance.m_PreEndTime;
        double awaySeconds = awayTime.TotalSeconds;
        var limit = 604800;
        if (awaySeconds > limit)
        {
            awaySeconds = limit;
        }

        UpdateGadget((float)awaySeconds);
        Debug.Log("ForceUpdateGadget " + awaySeconds);

        GlobalModuleBase<TimeModule>.Instance.InitialPenalty();
    }

    /// <summary>
    /// Saves all state on shutdown; OnApplicationPause saves as well.
    /// </summary>
    public override void End()
    {
        Write();
    }

    /// <summary>
    /// The frame delta drives the same timers as the away-time catch-up in Start.
    /// </summary>
    public override void Update(float fDelta)
    {
        UpdateGadget(fDelta);
    }

    /// <summary>
    /// Advances the timers of each placed gadget; unplaced gadgets are frozen. A dead gadget counts
    /// toward n_RenewTime minutes and then revives with its counter cleared. A living gadget at
    /// status 2 counts toward n_Time_Dead minutes and then dies. Only one branch runs per gadget
    /// per call.
    /// </summary>
    public void UpdateGadget(float fDelta)
    {
        foreach (var pair in m_GadgetPool)
        {
            GadgetData gd = pair.Value;

            if (!gd.CheckPlace())
            {
                continue;
            }

            if (gd.IsDead())
            {
                gd.m_Time += fDelta;
                // Compared in whole seconds: n_RenewTime 5 needs an m_Time of 300, so 299.9 still
                // waits.
                if ((int)gd.m_Time >= gd.m_ConstEX.m_Const.n_RenewTime * 60)
                {
                    gd.m_Time = 0;
                    // The feed value is not touched here, so a revived living gadget still at the
                    // cap starts its death countdown again from 0.
                    gd.m_TapCounter = 0;

                    Debug.Log("Gadget fixed");

                    //Play effect
                    var gac = GadgetAnimateController.GetGadgetByID(gd.m_ID);
                    if (gac != null)
                    {
                        FXCoutroller.CreateFX("effect_renew", gac.GetCenterPosition());
                    }
                }
            }
            else
            {
                // Living gadgets below status 2, and breakable ones, keep m_Time unchanged instead
                // of accumulating.
                if (gd.m_ConstEX.IsLife() && gd.GetStatus() == 2)
                {
                    gd.m_Time += fDelta;
                    if ((int)gd.m_Time >= gd.m_ConstEX.m_Const.n_Time_Dead * 60)
                    {
                        gd.m_Time = 0;
                        // 1 marks a living gadget dead, because IsDead treats any non-zero counter
                        // that way.
                        gd.m_TapCounter = 1;

                        //Play effect
                        gd.PlayDeadEffect();

                        Debug.Log("Gadget broke");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Saves on every pause so progress survives the app being suspended and then closed.
    /// </summary>
    public override void OnApplicationPause(bool paused)
    {
        Write();
    }

    //public

    public void Read()
    {
        // Loading happens only if the ItemPool key exists. On a first run this returns at once, so
        // Morale, Money and Gem keep their field values and MORALE_INITIAL is not applied. Write
        // always sets ItemPool, even when it is empty, so any later run passes this check.
        if (!PlayerPrefs.HasKey("ItemPool"))
        {
            return;
        }

        string text;
        
        // Each section is cleared and rebuilt only when its text is non-empty; an empty string
        // leaves that in-memory pool as it was.
        text = PlayerPrefs.GetString("ItemPool", string.Empty);
        if (text.Length > 0)
        {
            m_ItemPool.Clear();
            m_kTextArray.SetText(text);
            for (int row = 0; row < m_kTextArray.GetMaxRow(); row++)
            {
                // Rows go through AddItem, so ids without an ITEM_DATA row are dropped and a
                // repeated id adds to the same stack.
                AddItem(m_kTextArray.GetInt(0, row), m_kTextArray.GetInt(1, row));
            }
        }

        text = PlayerPrefs.GetString("GadgetPool");
        if (text.Length > 0)
        {
            m_GadgetPool.Clear();
            m_kTextArray.SetText(text);
            for (int row = 0; row < m_kTextArray.GetMaxRow(); row++)
            {
                string place = m_kTextArray.GetString(1, row, string.Empty);
                // NULL is the marker Write stores for an unplaced gadget.
                if (place == "NULL")
                {
                    place = string.Empty;
                }
                // AddGadget returns null for an id already in the pool or missing from the static
                // table, and such rows are skipped.
                var gd = AddGadget(m_kTextArray.GetInt(0, row), place);
                if (gd != null)
                {
                    gd.m_TapCounter = m_kTextArray.GetInt(2, row);
                    gd.m_FeedValue = m_kTextArray.GetInt(3, row);
                    string timeText = m_kTextArray.GetString(4, row);
                    if (timeText.Length > 0)
                    {
                        // A value that fails to parse leaves m_Time at 0.
                        float.TryParse(timeText, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out gd.m_Time);
                    }
                }
            }
        }

        text = PlayerPrefs.GetString("GadgetLogData");
        if (text.Length > 0)
        {
            m_GadgetLogData.Clear();
            m_kTextArray.SetText(text);
            for (int row = 0; row < m_kTextArray.GetMaxRow(); row++)
            {
                GadgetLogData log = new GadgetLogData();
                log.Parse(m_kTextArray, row);
                // If an id repeats, the last row wins.
                m_GadgetLogData[log.m_ID] = log;
            }
        }

        // Assigned through the properties, so values are clamped and listeners notified;
        // MORALE_INITIAL is only the fallback when no Morale key was saved.
        Morale = PlayerPrefs.GetInt("Morale", TorroRix.TorroRixTool.GetValueInt("MORALE_INITIAL", Morale));
        Money = PlayerPrefs.GetInt("Money", Money);
        Gem = PlayerPrefs.GetInt("Gem", Gem);

        Debug.Log("ItemModule Read OK");
    }

    /// <summary>
    /// Serialises the three pools as semicolon-joined rows of comma-separated columns, the layout
    /// Read expects, and stores the three counters as ints.
    /// </summary>
    public override void Write()
    {
        string text = string.Empty;

        foreach(var pair in m_ItemPool)
        {
            if (text.Length > 0)
            {
                // Semicolons go only between rows, so the string never starts or ends with one.
                text += string.Format(";{0},{1}", pair.Key.ToString(), pair.Value.m_Count.ToString());
            }
            else
            {
                text += string.Format("{0},{1}", pair.Key.ToString(), pair.Value.m_Count.ToString());
            }
        }

        PlayerPrefs.SetString("ItemPool", text);

        text = string.Empty;
        foreach(var pair in m_GadgetPool)
        {
            GadgetData gd = pair.Value;
            // An unplaced gadget, including one whose slot name is unknown, is written as NULL, so
            // an empty place never leaves a blank column.
            string place = gd.CheckPlace() ? gd.m_Place : "NULL";
            if (text.Length > 0)
            {
                // The float time is formatted with the invariant culture, so its decimal point is
                // no column separator; Read parses it the same way with float.TryParse.
                text += string.Format(System.Globalization.CultureInfo.InvariantCulture, ";{0},{1},{2},{3},{4}", gd.m_ID, place, gd.m_TapCounter, gd.m_FeedValue, gd.m_Time);
            }
            else
            {
                text += string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4}", gd.m_ID, place, gd.m_TapCounter, gd.m_FeedValue, gd.m_Time);
            }
        }

        PlayerPrefs.SetString("GadgetPool", text);

        text = string.Empty;
        foreach (var pair in m_GadgetLogData)
        {
            if (text.Length > 0)
            {
                text += ";" + pair.Value.ToString();
            }
            else
            {
                text += pair.Value.ToString();
            }
        }
        PlayerPrefs.SetString("GadgetLogData", text);

        PlayerPrefs.SetInt("Morale", m_Morale);
        PlayerPrefs.SetInt("Money", m_Money);
        PlayerPrefs.SetInt("Gem", m_Gem);
    }

    /// <summary>
    /// Loads from Resources under Data/Gadget; returns null if the asset is missing or is not a
    /// GameObject.
    /// </summary>
    public static GameObject LoadGadgetPrefab(string name)
    {
        return Resources.Load("Data/Gadget/" + name) as GameObject;
    }

    /// <summary>
    /// Builds the scene object for an owned gadget. A living gadget picks its prefab by status: 0
    /// adds _i, 1 adds _g, and any other value adds _m. A breakable gadget always uses the plain
    /// s_Name. Returns null if the gadget is not owned or the prefab is missing, and binds the
    /// gadget data to a GadgetAnimateController when the prefab has one.
    /// </summary>
    public static GameObject LoadSceneGadget(int id, int status)
    {
        GadgetData gd = GlobalModuleBase<ItemModule>.Instance.GetGadget(id);
        if (gd == null)
        {
            return null;
        }

        string prefabName = gd.m_ConstEX.m_Const.s_Name;
        if (gd.IsLife())
        {
            if (status == 0)
            {
                prefabName += "_i";
            }
            else if (status == 1)
            {
                prefabName += "_g";
            }
            else
            {
                prefabName += "_m";
            }
        }

        GameObject prefab = LoadGadgetPrefab(prefabName);
        if (prefab == null)
        {
            return null;
        }

        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        if (go == null)
        {
            return null;
        }

        GadgetAnimateController gac = go.GetComponent<GadgetAnimateController>();
        if (gac != null)
        {
            gac.SetGadgetData(gd);
        }

        return go;
    }

    public void SetSelectGadget(int id)
    {
        m_SelectGadgetID = id;
    }

    public int GetSelectGatgetID()
    {
        return m_SelectGadgetID;
    }

    /// <summary>
    /// Places the gadget chosen with SetSelectGadget, where 0 means nothing is selected. Another
    /// gadget in that slot is unplaced first; if the selected gadget already sits there, the call
    /// returns false and keeps the selection. On success the selection is cleared.
    /// </summary>
    public bool SetItemToSlot(string kSlotName)
    {
        if (m_SelectGadgetID == 0)
        {
            return false;
        }

        foreach (var pair in m_GadgetPool)
        {
            if (pair.Value.m_Place != kSlotName)
            {
                continue;
            }

            if (pair.Key == m_SelectGadgetID)
            {
                return false;
            }

            pair.Value.m_Place = string.Empty;
            // Only the first occupant found is moved out.
            break;
        }

        SetGetget(m_SelectGadgetID, kSlotName);
        SetSelectGadget(0);

        return true;
    }

    /// <summary>
    /// Sets the slot name directly without checking whether it is occupied; an empty name unplaces
    /// the gadget, and unknown ids are ignored.
    /// </summary>
    public void SetGetget(int id, string kSlotName)
    {
        GadgetData gd;
        if (m_GadgetPool.TryGetValue(id, out gd))
        {
            gd.m_Place = kSlotName;
        }
    }

    public GadgetData GetGadget(int id)
    {
        GadgetData gd;
        if (m_GadgetPool.TryGetValue(id, out gd))
        {
            return gd;
        }
        return null;
    }

    /// <summary>
    /// An unknown slot name yields the origin, the same value a slot actually at the origin
    /// returns.
    /// </summary>
    public Vector3 GetPosBySlot(string kSlotTag)
    {
        Vector3 pos = Vector3.zero;
        if (!m_SlotPos.TryGetValue(kSlotTag, out pos))
        {
            return Vector3.zero;
        }

        return pos;
    }

    /// <summary>
    /// Placed means the slot name is a key of m_SlotPos; an empty or unknown name counts as not
    /// placed.
    /// </summary>
    public bool CheckPlace(GadgetData gadget)
    {
        if (m_SlotPos.ContainsKey(gadget.m_Place))
        {
            return true;
        }

        return false;
    }

    void UpdatePlayerInfo()
    {
        if (m_OnUpdatePlayerInfo != null)
        {
            m_OnUpdatePlayerInfo();
        }
    }

    //----- Gadget

    public GadgetData CreateGadgetData(int id, string place)
    {
        // Returns null when the id has no static row.
        GADGET_EX gadget = GlobalModuleBase<ItemModule>.Instance.GetConstGadget(id);
        if (gadget == null)
        {
            return null;
        }

        return new GadgetData()
               {
            m_ID = id,
            m_Place = place,
            m_ConstEX = gadget,
        };
    }

    /// <summary>
    /// Returns null and changes nothing if the id is already owned or has no static row.
    /// </summary>
    public GadgetData AddGadget(int id, string place)
    {
        if (m_GadgetPool.ContainsKey(id))
        {
            return null;
        }

        GadgetData gd = CreateGadgetData(id, place);
        if (gd == null)
        {
            return null;
        }

        m_GadgetPool.Add(id, gd);

        return gd;
    }

    /// <summary>
    /// Clears the feed, taps and timer of every owned gadget, reviving dead ones while keeping
    /// their places.
    /// </summary>
    public void ResetGadget()
    {
        foreach (var pair in m_GadgetPool)
        {
            pair.Value.m_FeedValue = 0;
            pair.Value.m_TapCounter = 0;
            pair.Value.m_Time = 0;
        }
    }

    //--- Item

    static TorroRix.BBDataTable ms_ItemTable;
    /// <summary>
    /// A negative count removes that many through RemoveItem, which does nothing if the stack is
    /// too small. The ITEM_DATA table is looked up once and cached in a static. An existing stack
    /// grows without checking the table, but a new stack needs a table row for the id, or nothing
    /// is added.
    /// </summary>
    public ItemData AddItem(int id, int count)
    {
        if (count < 0)
        {
            RemoveItem(id, -count);
            UpdatePlayerInfo();
            return null;
        }

        if (ms_ItemTable == null)
        {
            ms_ItemTable = TorroRix.ConstDataManager.Instance.GetTable<TorroRix.ITEM_DATA>();
        }
        if (ms_ItemTable == null)
        {
            return null;
        }

        ItemData data;
        if (m_ItemPool.TryGetValue(id, out data))
        {
            data.m_Count += count;
            UpdatePlayerInfo();
            return data;
        }

        var constData = ms_ItemTable.GetRow<TorroRix.ITEM_DATA>(id);
        if (constData == null)
        {
            return null;
        }

        data = new ItemData();
        data.m_ID = id;
        data.m_Count = count;
        data.m_ConstData = constData;
        m_ItemPool.Add(id, data);

        UpdatePlayerInfo();

        return null;
    }

    /// <summary>
    /// All or nothing: holding 3, removing 3 deletes the entry, removing 2 leaves 1, and removing 5
    /// changes nothing and returns false. A missing id also returns false.
    /// </summary>
    bool RemoveItem(int id, int count)
    {
        ItemData data;
        if (m_ItemPool.TryGetValue(id, out data))
        {
            if (data.m_Count >= count)
            {
                if (data.m_Count == count)
                {
                    m_ItemPool.Remove(id);
                }
                else
                {
                    data.m_Count -= count;
                }
                return true;
            }
        }
        return false;
    }

    public int GetItemCount(int id)
    {
        ItemData data;
        if (m_ItemPool.TryGetValue(id, out data))
        {
            return data.m_Count;
        }
        return 0;
    }

    public GADGET_EX GetConstGadget(int id)
    {
        GADGET_EX data;
        if (m_GadgetConstPool.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }

    public bool CheckGadgetSlot(int id, string name)
    {
        GADGET_EX gd = GetConstGadget(id);
        if (gd == null)
        {
            return false;
        }
        return gd.CheckSlot(name);
    }

    /// <summary>
    /// Creates the log entry on the first break, so every broken gadget gets one.
    /// </summary>
    public void AddGadgetBreak(int id)
    {
        GadgetLogData data;
        if (!m_GadgetLogData.TryGetValue(id, out data))
        {
            data = new GadgetLogData();
            data.m_ID = id;
            m_GadgetLogData.Add(id, data);
        }
        data.m_BreakCounter++;
    }

    /// <summary>
    /// True only when a log entry exists and its view flag is non-zero.
    /// </summary>
    public bool CheckGadgetViewDetail(int id)
    {
        GadgetLogData data;
        if (m_GadgetLogData.TryGetValue(id, out data))
        {
            if (data != null)
            {
                return data.m_ViewDetial != 0;
            }
        }

        return false;
    }

    /// <summary>
    /// Creates the entry if needed, also replacing a null stored value, then marks the gadget as
    /// seen.
    /// </summary>
    public void SetGadgetViewDetail(int id)
    {
        GadgetLogData data;
        if (!m_GadgetLogData.TryGetValue(id, out data) || data == null)
        {
            data = new GadgetLogData();
            data.m_ID = id;
            m_GadgetLogData[id] = data;
        }
        data.m_ViewDetial = 1;
    }

    /// <summary>
    /// Type code 1 adds an item, 2 money and 3 gems; any other code is ignored.
    /// </summary>
    public void AddGood(int type, int id, int count)
    {
        switch (type)
        {
            case 1://Item
                AddItem(id, count);
                break;
            case 2://Money
                Money += count;
                break;
            case 3://Gem
                Gem += count;
                break;
        }
    }
}
