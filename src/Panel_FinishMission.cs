/*
 * Shows the reward scene for the current mission and then hands off to the reward detail panel.
 * Start looks up the mission's character act row, places its animation prefab under m_AnimateRoot,
 * fills the dialog label and attaches a flower effect to the animation. Exit opens the reward
 * detail panel, passes m_OnExit on to it and adds the mission's morale, money and gem rewards. It
 * then destroys the effect and this panel.
 */
using UnityEngine;

public class Panel_FinishMission : MonoBehaviour {

    [SerializeField]
    private GameObject m_AnimateRoot;

    [SerializeField]
    private UILabel m_Dailog;

    /// <summary>
    /// Not called in this class; Exit copies it onto the reward detail panel it opens.
    /// </summary>
    public System.Action m_OnExit;

    /// <summary>
    /// Set only when Start gets through every lookup; if any step returns early it stays null,
    /// which Exit checks.
    /// </summary>
    private FXCoutroller m_FX;

    void Start()
    {
        UITool.InitialPanel(gameObject, Exit);

        TorroRix.MISSION _data = GlobalModuleBase<MissionModule>.Instance.GetCurMissionData();
        if (_data != null)
        {
            TorroRix.CHR_ACT _chr_act = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.CHR_ACT>(_data.n_CHR_ACT);
            if (_chr_act != null)
            {
                AnimateTexture _prefab = Resources.Load<AnimateTexture>("Data/Animate/Prefab/" + _chr_act.s_ANIMATION);
                // Any early return here leaves the dialog text unset and no effect created.
                if (_prefab == null)
                    return;

                AnimateTexture _animate = UnityEngine.Object.Instantiate(_prefab) as AnimateTexture;
                if (_animate == null)
                    return;

                // Passing false keeps the prefab's local position, rotation and scale relative to
                // the root instead of its world placement.
                _animate.transform.SetParent(m_AnimateRoot.transform, false);

                TorroRix.CHR_TEXT _text = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.CHR_TEXT>(_chr_act.n_REWARD_DIALOG_ID);
                if (_text != null)
                {
                    m_Dailog.text = _text.s_Dialog;
                }

                m_FX = FXCoutroller.CreateFX("effect_sgflower", _animate.gameObject);
            }
        }
    }

    void Exit()
    {
        UIPanel _panel = UITool.LoadPanel("Panel_RewardDetail");
        if (_panel != null)
        {
            Panel_RewardDetail _rewardDetail = _panel.GetComponent<Panel_RewardDetail>();
            if (_rewardDetail != null)
            {
                // Handed over before this panel destroys itself at the end of Exit.
                _rewardDetail.m_OnExit = m_OnExit;
                _rewardDetail.SetType(Panel_RewardDetail._TYPE._MissionReward);

                TorroRix.MISSION _data = GlobalModuleBase<MissionModule>.Instance.GetCurMissionData();
                if (_data != null)
                {
                    _rewardDetail.AddReward(ItemModule.RewardType._Morale, 0, _data.n_Reward_MP);
                    _rewardDetail.AddReward(ItemModule.RewardType._Money, 0, _data.n_Reward_Coin);
                    _rewardDetail.AddReward(ItemModule.RewardType._Gem, 0, _data.n_Reward_Diamond);
                }
            }
        }

        if (m_FX != null)
        {
            NGUITools.Destroy(m_FX.gameObject);
        }

        UITool.DestroyPanel(gameObject);
    }
}
