using UnityEngine;
using System.Collections.Generic;

public class Panel_Gallery : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ActionModelRoot;
    [SerializeField]
    private GameObject m_ModelRoot;
    [SerializeField]
    private UISprite m_ModelBG;

    [SerializeField]
    private UILabel m_NEW;

    [SerializeField]
    private UILabel m_Title;
    [SerializeField]
    private UILabel m_Brief;
    [SerializeField]
    private UILabel m_Tip;

    [SerializeField]
    private ItemIconComponent m_GadgetBase;
    [SerializeField]
    private UIGrid m_GadgetGrid;

    [SerializeField]
    private UIButton m_ButtonR;
    [SerializeField]
    private UIButton m_ButtonL;

    [SerializeField]
    private UITexture m_ModelTexture;

    [SerializeField]
    private UIButton m_UnlockButton;
    [SerializeField]
    private UIButton m_AdButton;
    [SerializeField]
    private UILabel m_UnlockLabel1;
    [SerializeField]
    private UILabel m_UnlockLabel2;

    [SerializeField]
    private GameObject m_LockSet;
    [SerializeField]
    private GameObject m_ActionSet;

    [SerializeField]
    private UILabel m_WaitLabel1;
    [SerializeField]
    private UILabel m_WaitLabel2;

    [SerializeField]
    private UISprite m_LockSprite;

    /// <summary>
    /// Mission ID of the page on screen. It is an ID, not an index, and 0 means no page has been
    /// picked yet.
    /// </summary>
    private int m_PageMissionID = 0;
    private MissionLogData m_CurLog = null;

    /// <summary>
    /// Built and sorted once in Start. Each Second is a snapshot from that moment and is not
    /// updated on unlock, so UpdatePage reads the live log again by ID.
    /// </summary>
    private List<Pair<TorroRix.MISSION, MissionLogData>> m_LogPool = new List<Pair<TorroRix.MISSION, MissionLogData>>();

    void Start()
    {
        UITool.InitialPanel(gameObject);
        UITool.SetExclusive(gameObject, "MainFunc");

        TorroRix.BBDataTable _missionTable = TorroRix.ConstDataManager.Instance.GetTable<TorroRix.MISSION>();
        if (_missionTable != null)
        {
            foreach (var itr in _missionTable.Rows)
            {
                MissionLogData _log = null;
                GlobalModuleBase<MissionModule>.Instance.m_MissionLog.TryGetValue(itr.Key, out _log);

                m_LogPool.Add(new Pair<TorroRix.MISSION, MissionLogData>(itr.Value as TorroRix.MISSION, _log));
            }
        }

        m_LogPool.Sort(delegate(Pair<TorroRix.MISSION, MissionLogData> A, Pair<TorroRix.MISSION, MissionLogData> B)
        {
            int _value_A = GetMissionStatus(A);
            int _value_B = GetMissionStatus(B);

            int _result = _value_A.CompareTo(_value_B);
            if (_result != 0)
                return _result;

            return A.First.n_ID.CompareTo(B.First.n_ID);
        });

        m_NEW.gameObject.SetActive(false);
        // m_PageMissionID is still 0 here, so this shows the first entry of the sorted pool instead
        // of stepping forward.
        SetPage(true);

        EventDelegate.Set(m_ButtonR.onClick, delegate()
        {
            SetPage(true);
        });
        EventDelegate.Set(m_ButtonL.onClick, delegate()
        {
            SetPage(false);
        });

        m_ButtonL.gameObject.SetActive(false);

        UITool.ChangeRenderTextureSize(GetComponentInChildren<Camera>(), m_ModelTexture);

        m_WaitLabel1.text = UITool.GetUIText(10027);

        GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_Gallery");
    }

    /// <summary>
    /// Sort key, lowest first. 0 means a log that has never been viewed with its cooldown over, 1
    /// means viewed and ready, and 2 means still on cooldown (this overrides 1). 3 means no log.
    /// Example: n_CD_Time 30 and gallery time 10 minutes ago gives a time 20 minutes in the future,
    /// which is greater than Now, so the status is 2.
    /// </summary>
    int GetMissionStatus(Pair<TorroRix.MISSION, MissionLogData> pair)
    {
        int _status = 0;

        if (pair.Second != null)
        {
            if (pair.Second.m_GalleryView > 0)
            {
                _status = 1;
            }

            if (pair.Second.m_GalleryTime.AddMinutes(pair.First.n_CD_Time) > System.DateTime.Now)
            {
                _status = 2;
            }
        }
        else
        {
            _status = 3;
        }

        return _status;
    }

    /// <summary>
    /// Set by the click handlers so the page is redrawn on the next frame instead of inside the
    /// handler.
    /// </summary>
    bool m_UpdatePage = false;
    void Update()
    {
        if (m_UpdatePage)
        {
            UpdatePage();
            m_UpdatePage = false;
        }

        // The wait label is only shown in the cooldown state, so this countdown runs just for a
        // page that has a log and is still cooling down.
        if (m_WaitLabel2.gameObject.active && m_CurLog != null)
        {
            TorroRix.MISSION _data = GlobalModuleBase<MissionModule>.Instance.GetMissionData(m_PageMissionID);
            if (_data != null)
            {
                System.DateTime _old = m_CurLog.m_GalleryTime;

                System.TimeSpan _delta = System.DateTime.Now - _old;
                int _deltaSecond = (int)_delta.TotalSeconds;
                // Seconds left on the cooldown. Example: n_CD_Time 5 with 130 s elapsed gives 300
                // - 130 = 170, shown as "2:50".
                _deltaSecond = _data.n_CD_Time * 60 - _deltaSecond;

                if (_deltaSecond > 0)
                {
                    m_WaitLabel2.text = UITool.GetUIText(10028, (_deltaSecond / 60).ToString() + ":" + (_deltaSecond % 60).ToString("00"));
                }
                else
                {
                    // Once the cooldown is over, UpdatePage switches to the ready state and hides
                    // the wait labels, which stops this branch.
                    UpdatePage();
                }
            }
        }
    }

    /// <summary>
    /// Pages step through the sorted pool by position; m_PageMissionID is an ID, not an index.
    /// </summary>
    void SetPage(bool next)
    {
        if (m_LogPool.Count == 0)
            return;

        int _mission_index = 0;

        if (m_PageMissionID > 0)
        {
            // Linear search for the current ID's position. The neighbour is then taken by
            // position, so the page order follows the sort from Start. Example: IDs [7,3,9] with
            // current page 3 give index 1, and next moves to 9.
            foreach (var itr in m_LogPool)
            {
                if (itr.First.n_ID == m_PageMissionID)
                    break;

                _mission_index++;
            }

            if (next && _mission_index + 1 < m_LogPool.Count)
            {
                _mission_index++;
            }
            else if (!next && _mission_index > 0)
            {
                _mission_index--;
            }
        }

        Pair<TorroRix.MISSION, MissionLogData> _pair = m_LogPool[_mission_index];
        // An entry whose ID is 0 is treated as no page.
        if (_pair == null)
            return;

        m_PageMissionID = _pair.First.n_ID;
        if (m_PageMissionID == 0)
            return;

        m_ButtonL.gameObject.SetActive(_mission_index != 0);
        // The right button is hidden on the last entry and the left button on the first.
        m_ButtonR.gameObject.SetActive(_mission_index + 1 != m_LogPool.Count);

        UpdatePage();
    }

    void UpdatePage()
    {
        TorroRix.MISSION mission = GlobalModuleBase<MissionModule>.Instance.GetMissionData(m_PageMissionID);
        if (mission == null)
            return;

        MissionLogData log = null;
        GlobalModuleBase<MissionModule>.Instance.m_MissionLog.TryGetValue(m_PageMissionID, out log);
        m_CurLog = log;

        m_NEW.gameObject.SetActive(log != null && log.m_GalleryView == 0);

        if (log != null)
        {
            System.TimeSpan _delta = System.DateTime.Now - log.m_GalleryTime;

            if (_delta.TotalMinutes >= mission.n_CD_Time)
            {
                // Ready state: the unlock button starts the action instead of spending diamonds.
                m_ActionSet.SetActive(true);
                m_LockSet.SetActive(false);

                m_UnlockButton.isEnabled = true;
                m_AdButton.gameObject.SetActive(false);

                EventDelegate.Set(m_UnlockButton.onClick, delegate()
                {
                    StartAction(mission.n_ID);
                });

                SetModel(mission.s_Vedio);
                m_ModelRoot.transform.localRotation = Quaternion.AngleAxis(mission.n_Rotation, Vector3.up);

                m_ModelRoot.gameObject.SetActive(true);
                m_ModelBG.color = Color.white;

                m_WaitLabel1.gameObject.SetActive(false);
                m_WaitLabel2.gameObject.SetActive(false);
            }
            else
            {
                m_ActionSet.SetActive(false);
                m_LockSet.SetActive(true);

                m_AdButton.gameObject.SetActive(true);

                m_UnlockLabel1.text = UITool.GetUIText(10029);
                m_UnlockLabel2.text = "X" + mission.n_CD_Diamond.ToString();

                // The button is greyed out when gems are short. The handler checks the balance
                // again at click time.
                m_UnlockButton.isEnabled = GlobalModuleBase<ItemModule>.Instance.Gem >= mission.n_CD_Diamond;

                EventDelegate.Set(m_UnlockButton.onClick, delegate()
                {
                    if (GlobalModuleBase<ItemModule>.Instance.Gem >= mission.n_CD_Diamond)
                    {
                        GlobalModuleBase<ItemModule>.Instance.Gem -= mission.n_CD_Diamond;
                        // Moves the last-view stamp back by one full cooldown, so elapsed minutes
                        // reach n_CD_Time at the next refresh. Example: CD 30 and viewed 10
                        // minutes ago gives a stamp now 40 minutes ago, which is ready.
                        log.m_GalleryTime = log.m_GalleryTime.AddMinutes(-mission.n_CD_Time);

                        m_UpdatePage = true;
                    }
                });

                // The ad button is only enabled when an ad is loaded. Its handler resets the
                // cooldown before showing the ad, and the ad's completion callback does nothing.
                if (GlobalModuleBase<AdmobController>.Instance.CheckAdLoad())
                {
                    m_AdButton.isEnabled = true;
                    EventDelegate.Set(m_AdButton.onClick, delegate()
                    {
                        log.m_GalleryTime = log.m_GalleryTime.AddMinutes(-mission.n_CD_Time);

                        m_UpdatePage = true;
                        GlobalModuleBase<AdmobController>.Instance.ShowInterstitialAd((object a, System.EventArgs b) =>
                        {
                        });
                    });
                }
                else
                {
                    m_AdButton.isEnabled = false;
                }

                m_ModelRoot.gameObject.SetActive(false);
                m_ModelBG.color = Color.gray;

                m_WaitLabel1.gameObject.SetActive(true);
                m_WaitLabel2.gameObject.SetActive(true);
            }

            // Any page shown with a log marks it as viewed. This clears NEW and changes its sort
            // status for the next time the panel opens.
            log.m_GalleryView = 1;
            m_LockSprite.gameObject.SetActive(false);
        }
        else
        {
            m_ActionSet.SetActive(false);
            m_LockSet.SetActive(true);

            m_AdButton.gameObject.SetActive(false);

            m_UnlockLabel1.text = UITool.GetUIText(10025);
            m_UnlockLabel2.text = "X" + mission.n_Unlock_Diamond.ToString();

            m_UnlockButton.isEnabled = GlobalModuleBase<ItemModule>.Instance.Gem >= mission.n_Unlock_Diamond;

            // Buying the unlock creates the mission's log entry. The next UpdatePage then finds it
            // and leaves the locked state.
            EventDelegate.Set(m_UnlockButton.onClick, delegate()
            {
                if (GlobalModuleBase<ItemModule>.Instance.Gem >= mission.n_Unlock_Diamond)
                {
                    GlobalModuleBase<ItemModule>.Instance.Gem -= mission.n_Unlock_Diamond;

                    log = new MissionLogData();
                    log.m_ID = mission.n_ID;
                    log.m_GalleryView = 1;
                    log.m_Counter = 0;

                    GlobalModuleBase<MissionModule>.Instance.m_MissionLog[mission.n_ID] = log;

                    m_UpdatePage = true;

                    // Reports the unlock with the mission ID.
                    GlobalModuleBase<FacebookModule>.Instance.SendEvent(GameDefine._JSEvent.Service_Mission_GainMission, mission.n_ID);
                }
            });

            m_ModelRoot.gameObject.SetActive(false);
            m_ModelBG.color = Color.gray;

            m_WaitLabel1.gameObject.SetActive(false);
            m_WaitLabel2.gameObject.SetActive(false);

            m_LockSprite.gameObject.SetActive(true);
        }

        // Icon statuses are refreshed because the view flag or the log may have just changed.
        NotifyIcon.UpdateAllStatus();

        TorroRix.MISSION_TEXT _mission_text = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.MISSION_TEXT>(mission.n_ID);
        if (_mission_text != null)
        {
            // The date and play count are filled in only after at least one run. Otherwise the
            // same text gets empty placeholders.
            if (log != null && log.m_Counter > 0)
            {
                var _date = string.Format("{0}/{1}/{2}", log.m_Time.Year, log.m_Time.Month, log.m_Time.Day);
                m_Brief.text = UITool.GetUIText(10022, _mission_text.s_Type, _date, log.m_Counter.ToString());
            }
            else
            {
                m_Brief.text = UITool.GetUIText(10022, _mission_text.s_Type, string.Empty, string.Empty);
            }

            m_Title.text = _mission_text.s_Quest_Names_Type;
            m_Tip.text = UITool.GetUIText(10023);

            // Old condition icons are removed before the list is rebuilt for this page.
            UITool.DestroyChild(m_GadgetGrid.transform);

            // One icon is cloned from m_GadgetBase for each condition gadget ID. Its state
            // argument is 2 when the player's gadget IsLife() and 0 otherwise, including when it
            // is missing.
            int[] _conditions = GlobalModuleBase<MissionModule>.Instance.GetMissionCondition(mission.n_ID);
            if (_conditions != null)
            {
                foreach (var itr in _conditions)
                {
                    GameObject _gadget_gb = (GameObject)GameObject.Instantiate(m_GadgetBase.gameObject);
                    if (_gadget_gb == null)
                        continue;

                    _gadget_gb.SetActive(true);
                    _gadget_gb.transform.SetParent(m_GadgetGrid.transform, false);

                    ItemModule.GADGET_EX _gadget = GlobalModuleBase<ItemModule>.Instance.GetConstGadget(itr);

                    ItemIconComponent _icon = _gadget_gb.GetComponent<ItemIconComponent>();
                    if (_icon != null)
                    {
                        _icon.SetGarget(itr, _gadget != null && _gadget.IsLife() ? 2 : 0);
                    }
                }

                m_GadgetGrid.Reposition();
            }

            // The tip appears only for missions that have a condition list.
            m_Tip.gameObject.SetActive(_conditions != null);
        }
    }

    /// <summary>
    /// Runs only for missions that already have a log, so locked pages cannot start. Stamping
    /// m_GalleryTime with now starts the cooldown that UpdatePage and Update measure against.
    /// </summary>
    void StartAction(int id)
    {
        MissionLogData log = null;
        if (!GlobalModuleBase<MissionModule>.Instance.m_MissionLog.TryGetValue(id, out log))
            return;

        log.m_GalleryTime = System.DateTime.Now;
        GlobalModuleBase<MissionModule>.Instance.SetCurMissionID(id);
        GlobalModuleBase<MissionModule>.Instance.m_CurMission_Gallery = true;
        // This pause counter is incremented here and never decremented in this class.
        TimeModule.m_PauseCheck += 1;
        GlobalModuleBase<MissionModule>.Instance.FinishMission();

        UITool.LoadLevel("new_02");
    }

    /// <summary>
    /// Clears any previously loaded model under m_ActionModelRoot, from the last child to the
    /// first, then loads the named animator there.
    /// </summary>
    void SetModel(string name)
    {
        for (int i = m_ActionModelRoot.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = m_ActionModelRoot.transform.GetChild(i);
            NGUITools.Destroy(child.gameObject);
        }

        Panel_ActionControl.LoadAnimator(name, m_ActionModelRoot);
    }
}
