/*
 * Runs a row of toggles that each open a panel when switched on, with the toggle for m_iFocus
 * checked at start. Panel_Main calls SetFocue before Start runs, and the validators attached here
 * do nothing until m_bInitial is set by the first Update. Update also destroys the menu as soon as
 * the "MainFunc" exclusive slot is no longer held.
 */
using UnityEngine;

public class Panel_ButtonMenu : MonoBehaviour
{
    [SerializeField]
    UIGrid m_kBtnGrid;

    int m_iFocus;
    /// <summary>
    /// False until the first Update, so toggle changes made during start-up do not load any panels.
    /// </summary>
    bool m_bInitial;

    void Start()
    {
        UITool.SetExclusive(gameObject, "ButtonMenu");

        // The name is built from a single-digit index; for example, focus 3 finds "Toggle_03".
        UIToggle toggle = FindToggle("Toggle_0" + m_iFocus.ToString());
        if (toggle != null)
        {
            toggle.Set(true);
        }
        SetBtnCommand("Toggle_02", (bool b) =>
        {
            // Each validator returns true, so the toggle change is always accepted; a panel loads
            // only when the toggle turns on.
            if (b && m_bInitial)
            {
                UITool.LoadPanel("Panel_Achievement");
            }

            return true;
        });

        SetBtnCommand("Toggle_03", (bool b) =>
        {
            if (b && m_bInitial)
            {
                UITool.LoadPanel("Panel_DailyAchievement");
            }

            return true;
        });
        SetBtnCommand("Toggle_04", (bool b) =>
        {
            if (b && m_bInitial)
            {
                UITool.LoadPanel("Panel_SelectPointType");
            }

            return true;
        });
        SetBtnCommand("Toggle_05", (bool b) =>
        {
            if (!m_bInitial)
            {
                return true;
            }
            // 會有兩拍鈕問題
            if (b && m_bInitial)
            {
                UITool.LoadPanel("Panel_Option");
            }

            return true;
        });
    }

    void Update()
    {
        m_bInitial = true;
        // 理論上應該要由顯示中心發起取消動作才對
        // 或是有個按鈕遊戲就是會彈出成就、日常、計點、返回按鈕
        if (!UITool.CheckExclusive("MainFunc"))
        {
            UITool.DestroyPanel(this.gameObject);
            return;
        }

    }

    UIToggle FindToggle(string kName)
    {
        // Looks for a child of the grid with this name, then for a UIToggle on it or on its
        // descendants.
        Transform trans = m_kBtnGrid.transform.Find(kName);
        if (trans == null)
            return null;

        return trans.GetComponentInChildren<UIToggle>();
    }

    void SetBtnCommand(string kName, UIToggle.Validate kEvent)
    {

        UIToggle toggle = FindToggle(kName);
        if (toggle != null)
        {
            // A missing toggle is skipped without any error.
            toggle.validator = kEvent;
        }

    }

    public void SetFocue(int i)
    {
        m_iFocus = i;
    }

}
