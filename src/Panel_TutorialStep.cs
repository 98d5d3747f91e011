/*
 * Walks through the children of m_Content one at a time, showing one and hiding the one before on
 * each click, and destroys the panel after the last one. Start builds the step list and shows the
 * first step right away. Start and OnDestroy raise and lower TimeModule.m_PauseCheck. While
 * Instance is set, Panel_Main stops its animations. On destroy, the tutorial name is recorded and
 * m_OnExit runs.
 */
using UnityEngine;

public class Panel_TutorialStep : MonoBehaviour
{
    [SerializeField]
    UIButton m_StepClick;
    [SerializeField]
    GameObject m_Content;
    GameObject[] m_StepArray;
    /// <summary>
    /// -1 means no step is shown yet.
    /// </summary>
    int m_Index = -1;

    public string m_Name;
    public System.Action m_OnExit;

    public static Panel_TutorialStep Instance;

    void Start()
    {
        Reset();
        EventDelegate.Set(m_StepClick.onClick, Click);
        Click();
        // Matched by the decrement in OnDestroy; an unmatched count would leave the pause check
        // raised.
        TimeModule.m_PauseCheck++;

        Instance = this;
    }

    void OnDestroy()
    {
        TimeModule.m_PauseCheck--;
        GlobalModuleBase<TimeModule>.Instance.m_Tutorial_1 = 1;
        if (m_Name != null && m_Name.Length > 0)
        {
            GlobalModuleBase<TutorialModule>.Instance.AddTutorialLog(m_Name);
        }
        if (m_OnExit != null)
        {
            m_OnExit();
        }

        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Reset()
    {
        m_Index = -1;
        // With no children, m_StepArray stays null, so the first Click destroys the panel.
        if (m_Content.transform.childCount == 0)
            return;

        m_StepArray = new GameObject[m_Content.transform.childCount];
        for (int i = 0; i < m_Content.transform.childCount; ++i)
        {
            Transform trans = m_Content.transform.GetChild(i);
            trans.gameObject.SetActive(false);

            m_StepArray[i] = trans.gameObject;
        }
    }

    void Click()
    {
        // 找不到步驟列
        if (m_StepArray == null)
        {
            UITool.DestroyPanel(gameObject);
            return;
        }

        // For example, with 3 steps the clicks show steps 0, 1 and 2, and the fourth click
        // destroys the panel. The call in Start counts as the first click.
        if (m_Index + 1 >= m_StepArray.Length)
        {
            UITool.DestroyPanel(gameObject);
            return;
        }

        m_Index++;

        // 啟動現在的步驟
        m_StepArray[m_Index].SetActive(true);

        // 停用上一個步驟
        if (m_Index > 0)
        {
            m_StepArray[m_Index - 1].SetActive(false);
        }
    }
}
