/*
 * Draws one row of the achievement list. SetConstData must give it an entry before Start runs, or
 * the row stays blank. UpdateData fills the title, description, progress, badge and reward icon,
 * and wires the claim button. Claiming plays an effect, sends the reward, records the finish,
 * redraws the row and refreshes notification icons.
 */
using UnityEngine;

public class AchievementListData : MonoBehaviour {

	AchievementConstData m_Const;

	[SerializeField]
	UILabel m_Title;
	[SerializeField]
	UILabel m_Brief;
	[SerializeField]
	UILabel m_CurTotal;
	[SerializeField]
	UISprite m_Badge;
	[SerializeField]
	ItemIconComponent m_Icon;
	[SerializeField]
	UILabel m_Num;
	[SerializeField]
	UISprite m_GotReward;
	[SerializeField]
	UIButton m_Button_GetReward;

	void Start () {
        UpdateData();
	}

    void UpdateData()
    {
        if (m_Const == null)
        {
            return;
        }
        if (m_Const.m_ConstText != null)
        {
            m_Title.text = m_Const.m_ConstText.s_TITLE;
            m_Brief.text = m_Const.m_ConstText.s_DISCRIPTION;
        }

        int cur = m_Const.GetCurProgress(null);
        int tot = m_Const.GetTotalProgress(null);
        bool bFinish = GlobalModuleBase<AchievementModule>.Instance.CheckFinish(m_Const.m_Const.n_ID);
        // Progress is clamped to the total once finished or when over it. For example, 7 of 5
        // shows as 5/5.
        if (cur > tot || bFinish)
        {
            cur = tot;
        }
        m_CurTotal.text = string.Format("{0}/{1}", cur, tot);
        m_Badge.spriteName = cur >= tot ? "badge_on" : "badge_off";
        // The count hides once complete. The claim button shows only when complete and not yet
        // claimed, and claimed rows show the got-reward mark instead.
        m_CurTotal.gameObject.SetActive(cur < tot);
        m_Button_GetReward.gameObject.SetActive((cur >= tot) && !bFinish);
        m_GotReward.gameObject.SetActive(bFinish);

        if (m_Const.m_RewardData.m_Type == ItemModule.RewardType._Item)
        {
            m_Icon.SetItem(m_Const.m_RewardData.m_ID);
        }
        else if (m_Const.m_RewardData.m_Type == ItemModule.RewardType._Money)
        {
            m_Icon.SetMoneyIcon();
        }
        else if (m_Const.m_RewardData.m_Type == ItemModule.RewardType._Gem)
        {
            m_Icon.SetGemIcon();
        }
        m_Num.text = "X" + m_Const.m_RewardData.m_Count;

        // EventDelegate.Set replaces any earlier handler, so repeated redraws never stack clicks.
        if (m_Button_GetReward.gameObject.activeSelf)
        {
            EventDelegate.Set(m_Button_GetReward.onClick, delegate()
            {
                FXCoutroller.CreateFX("effect_effortreward", m_Icon.gameObject);
                m_Const.m_RewardData.SendReward();
                GlobalModuleBase<AchievementModule>.Instance.SetFinish(m_Const.m_Const.n_ID);
                // After SetFinish, bFinish is true on redraw, so the button hides and the
                // got-reward mark appears.
                UpdateData();
                NotifyIcon.UpdateAllStatus();
            });
        }
    }

    public void SetConstData(AchievementConstData data)
    {
        m_Const = data;
    }

}
