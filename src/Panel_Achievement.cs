/*
 * Builds the achievement list on Start. It clears the grid, filters and orders entries from
 * AchievementModule, and instantiates one AchievementListData row for each. It then binds the up
 * and down buttons to move the scrollbar one row-step, using the row count from the time of
 * building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Panel_Achievement : MonoBehaviour
{
    [SerializeField]
    UIScrollView m_ScrollView;
    [SerializeField]
    GameObject m_ListData;

    [SerializeField]
    UIScrollBar m_ScrollBar;
    [SerializeField]
    UIButton m_ScrollUp;
    [SerializeField]
    UIButton m_ScrollDown;

	// Use this for initialization
	void Start () 
    {
        UITool.InitialPanel(gameObject);
        UITool.SetExclusive(gameObject, "MainFunc");
        // The template is hidden so it never shows as a row. Each clone is activated on its own.
        m_ListData.SetActive(false);
        UpdateList();

        // 成就開啟提示教學編號
        GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_Achievement");
	}

    void UpdateList()
    { 
        UIGrid grid = m_ScrollView.GetComponentInChildren<UIGrid>();

        if (grid == null)
        {
            return;
        }
        UITool.DestroyChild(grid.transform);


		List<Pair<int, AchievementConstData>> constData = new List<Pair<int, AchievementConstData>>();
		foreach (var group in GlobalModuleBase<AchievementModule>.Instance.m_AchievementConstData)
        {
			AchievementConstData iter = group.Value;

			// Only Success-sort entries are listed. Hidden entries and locked entries, whose
			// prerequisites are unmet, are skipped.
			if (iter.m_Const.n_SORT != (int)AchievementSystem.AchievementType.Success)
			{
				continue;
			}

			if (iter.m_Const.n_DISPLAY == (int)AchievementSystem.DisplayType.Hide)
			{
				continue;
			}
			if (!iter.CheckPreAchievement(null))
			{
				continue;
			}
			//若完成則表示必須顯示
			if (iter.m_Const.n_DISPLAY == (int)AchievementSystem.DisplayType.Progress)
			{
                if (!iter.Check(null))
				{
					continue;
				}
			}
			//如果進度沒有任何1以上才會忽略
			else if (iter.m_Const.n_DISPLAY == (int)AchievementSystem.DisplayType.Progress_Bar)
			{
                // Progress_Bar entries appear only once progress is above zero.
                if (iter.GetCurProgress(null) == 0)
				{
					continue;
				}
			}
            int progress = iter.GetCurProgress(null);
            int progressMax = iter.GetTotalProgress(null);
            // Sort key: claimed rows get id + 200000, in-progress rows id + 100000 and claimable
            // rows the bare id. Claimable rows come first, then in-progress, then claimed, each by
            // id. For example, in-progress id 15 becomes 100015 and sorts after claimable id 900.
            // This holds while ids stay below 100000.
            if (GlobalModuleBase<AchievementModule>.Instance.CheckFinish(group.Key))
            {
                constData.Add(new Pair<int, AchievementConstData>(group.Key + 200000, iter));
                continue;
            }
            // 進度未滿
            if (progress  < progressMax)
            {
                constData.Add(new Pair<int, AchievementConstData>(group.Key + 100000, iter));
                continue;
            }

            constData.Add(new Pair<int, AchievementConstData>(group.Key, iter));
        }
        constData.Sort(delegate(Pair<int, AchievementConstData> x, Pair<int, AchievementConstData> y)
        {
            return x.First.CompareTo(y.First);
        });

        foreach (var iter in constData)
        {
            AchievementConstData data = iter.Second;
            GameObject gobj = Instantiate(m_ListData) as GameObject;

            if (gobj == null)
            {
                continue;
            }
            gobj.SetActive(true);
            AchievementListData listData = gobj.GetComponent<AchievementListData>();
            if (listData == null)
            {
                continue;
            }

            // worldPositionStays false keeps the prefab's local layout under the grid.
            gobj.transform.SetParent(grid.transform, false);
            listData.SetConstData(data);
		}

        grid.Reposition();
        m_ScrollView.ResetPosition();
        // The count is captured once, so the scroll handlers use the row count from this build.
        int count = grid.transform.childCount;
        EventDelegate.Set(m_ScrollUp.onClick, delegate()
        {
            // 項目沒那麼多就不需要調整
            if (count < 4)
            {
                return;
            }
            float value = m_ScrollBar.value;
            // Each step is 1/(count - 3) and the result is clamped to 0..1. For example, 8 rows
            // give 0.2 per click, and with fewer than 4 rows the buttons do nothing.
            value -= (1f / (count - 3));
            m_ScrollBar.value = value > 0 ? value : 0;    
        });

        EventDelegate.Set(m_ScrollDown.onClick, delegate()
        {
            // 項目沒那麼多就不需要調整
            if (count < 4)
            {
                return;
            }
            float value = m_ScrollBar.value;
            value += (1f / (count - 3));
            m_ScrollBar.value = value < 1 ? value : 1;
        });

    }
}
