/*
 * Drives the main screen. The main button opens and closes a grid of four shortcut buttons, which
 * slides open by growing its cellWidth back to the value set in the inspector. Each shortcut opens
 * its panel plus a Panel_ButtonMenu focused on the matching index. A task controller plays the
 * character's idle or touch animations, and a timed dialog bubble, a morale label fed by an
 * ItemModule event, and a frame-counted delayed-destroy list are also handled here. Instance is
 * set in Start and cleared in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_Main : MonoBehaviour 
{
	[SerializeField]
	UIButton m_kMainButton;
	[SerializeField]
	UIButton m_kItemButton;
	[SerializeField]
	UIButton m_kGalleryButton;
	[SerializeField]
	UIGrid m_kButtonGrid;

	[SerializeField]
	UITexture m_AnimateTexture;
	[SerializeField]
	UIButton m_TouchActionButton;
    
    [SerializeField]
    UIButton m_SetTime;

    [SerializeField]
    UIPanel m_DialogPanel;
    UILabel m_DialogLabel;    
    float m_DialogTime;

	[SerializeField]
	UILabel m_Label_Morale;

	/// <summary>
	/// Set in Start, not Awake, so it stays null while Awake is running.
	/// </summary>
	static public Panel_Main Instance;

	/// <summary>
	/// Objects waiting to be destroyed, each paired with the number of Update calls left before
	/// that happens.
	/// </summary>
	List<Pair<GameObject, int>> m_DelayDestroy = new List<Pair<GameObject, int>>();

	float m_fGridCellWidth = 64.0f;

	void Awake()
	{
		m_kMainButton.onClick.Add(new EventDelegate(OnMainButton));

		// The width from the inspector is saved as the target before the grid is hidden, because
		// opening the grid resets cellWidth to zero.
		m_fGridCellWidth = m_kButtonGrid.cellWidth;
		m_kButtonGrid.gameObject.SetActive(false);

		Transform trans = m_kButtonGrid.transform.Find("Button2");
		if (trans != null)
		{
			UIButton button = trans.gameObject.GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(() => {
				// Indexes 2 to 5 line up with the "Toggle_02" to "Toggle_05" names in
				// Panel_ButtonMenu.
				LoadPanel("Panel_Achievement", 2);
			}));
		}

		trans = m_kButtonGrid.transform.Find("Button3");
		if (trans != null)
		{
			UIButton button = trans.gameObject.GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(() => {
				LoadPanel("Panel_DailyAchievement", 3);
			}));
		}

		trans = m_kButtonGrid.transform.Find("Button4");
		if (trans != null)
		{
			UIButton button = trans.gameObject.GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(() => {
				LoadPanel("Panel_SelectPointType", 4);
			}));
		}

		trans = m_kButtonGrid.transform.Find("Button5");
		if (trans != null)
		{
			UIButton button = trans.gameObject.GetComponent<UIButton>();
			button.onClick.Add(new EventDelegate(() => {
				LoadPanel("Panel_Option", 5);
			}));
		}	

		m_kButtonGrid.Reposition();

		EventDelegate.Add(m_kGalleryButton.onClick, () =>
		{
			UITool.LoadPanel("Panel_Gallery");
		});
		EventDelegate.Add(m_kItemButton.onClick, () =>
        {
            UITool.LoadPanel("Panel_Items");
		});

		// Set replaces any handlers already on the button, while the calls above use Add.
		EventDelegate.Set(m_SetTime.onClick, () =>
		{
			UITool.LoadPanel("Panel_SetTime");
		});
	}

	private TaskController_Together m_TaskController = new TaskController_Together();

	float m_DialogConstTime = 3.0f;

	// Use this for initialization
	void Start() 
	{
		UITool.InitialSound(gameObject);
        SetIdol();

		GlobalModuleBase<AdmobController>.Instance.ShowBannerView(true);

		Instance = this;

		m_DialogLabel = m_DialogPanel.GetComponentInChildren<UILabel>();
		UIButton button = m_DialogPanel.GetComponentInChildren<UIButton>();
		if(button != null)
		{
			EventDelegate.Set(button.onClick, () => 
			{
				m_DialogPanel.gameObject.SetActive(false);
				m_DialogTime = 0;
			});
		}

		m_DialogPanel.gameObject.SetActive(false);

        // Read from config, with 3 seconds as the default.
        m_DialogConstTime = TorroRix.TorroRixTool.GetValueInt("MAINUI_DIALOG_TIME", 3);

		GameManager.Instance.PlayMusic("bgm_main_001");

		// Removed again in OnDestroy; without that, the event would keep calling into a destroyed
		// panel.
		GlobalModuleBase<ItemModule>.Instance.m_OnUpdatePlayerInfo += UpdateMoneyInfo;
		UpdateMoneyInfo();

		int iMission = GlobalModuleBase<MissionModule>.Instance.GetCurMissionID();

		// A non-zero mission id opens the grid for the clock tutorial; otherwise the start
		// tutorial opens it.
		if (iMission != 0)
		{
			// 播教學 如果沒教過時鐘功能，就叫玩家打開時鐘選單
			if (GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_MainClock") &&
				!m_kButtonGrid.gameObject.activeSelf)
			{
				OnMainButton();
			}
		}
		// 這次的設計文件沒有 - 如果沒教過劇情功能，就叫玩家打開時鐘選單
        else if (GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_MainStart") &&
            !m_kButtonGrid.gameObject.activeSelf)
        {
            OnMainButton();
        }
	}

	// Update is called once per frame
	void Update() 
	{
		if (m_kButtonGrid.gameObject.activeSelf && m_kButtonGrid.cellWidth < m_fGridCellWidth)
		{
			// Grows by five times the target width per second, so opening takes 0.2 s. For
			// example, a target of 64 at about 60 fps adds about 5.3 per frame.
			float fWidth = m_kButtonGrid.cellWidth + Time.deltaTime * m_fGridCellWidth * 5.0f;
			if (fWidth > m_fGridCellWidth)
				fWidth = m_fGridCellWidth;

			m_kButtonGrid.cellWidth = fWidth;
			m_kButtonGrid.Reposition();
		}

        // Animation runs only while no tutorial step panel exists; a tutorial clears every task.
        if (Panel_TutorialStep.Instance == null)
        {
			m_TaskController.Update(Time.deltaTime);
			if (m_TaskController.GetCount() == 0)
			{
				// An empty controller gets a new idle task, so idle repeats, and a finished touch
				// action falls back to idle.
				SetIdol();
			}
        }
        else
        {
            m_TaskController.Clear();
        }

		// Goes backwards so that RemoveAt does not shift entries that have not been checked yet.
		for (int i = m_DelayDestroy.Count-1; i >= 0; --i)
		{
			var pair = m_DelayDestroy[i];
			pair.Second--;
			if (pair.Second <= 0)
			{
				NGUITools.Destroy(pair.First);
				m_DelayDestroy.RemoveAt(i);
			}
		}

        // The bubble hides itself once the time set in SetDialog runs out.
        if (m_DialogPanel.gameObject.activeSelf)
        {
            m_DialogTime -= Time.deltaTime;
            if (m_DialogTime <= 0)
            {
                m_DialogTime = 0;
                m_DialogPanel.gameObject.SetActive(false);
            }
        }

	}

	void OnDestroy()
	{
		m_TaskController.Dispose();
		GlobalModuleBase<AdmobController>.Instance.ShowBannerView(false);
		GlobalModuleBase<ItemModule>.Instance.m_OnUpdatePlayerInfo -= UpdateMoneyInfo;

		if(Instance == this)
		{
			Instance = null;
		}
	}

	void OnMainButton()
	{
		if (m_kButtonGrid.gameObject.activeSelf)
		{
			m_kButtonGrid.gameObject.SetActive(false);
			return;
		}
		else
		{
			m_kButtonGrid.gameObject.SetActive(true);
			// Starting from zero makes Update animate the grid open.
			m_kButtonGrid.cellWidth = 0.0f;
		}
	}

	/// <summary>
	/// Loads the target panel first and then the button menu. SetFocue is called before the menu's
	/// Start, so the menu checks the matching toggle.
	/// </summary>
	void LoadPanel(string sName, int iBtnIndex)
	{
		UITool.LoadPanel(sName);

		UIPanel panel = UITool.LoadPanel("Panel_ButtonMenu");
		Panel_ButtonMenu menu = panel.gameObject.GetComponent<Panel_ButtonMenu>();
		if (menu == null)
			return;

		menu.SetFocue(iBtnIndex);
	}

	#region Animation & Touch	
	void SetIdol()
	{
		// Adds a task without clearing the others; Update calls this only once the controller is
		// empty.
		AnimateTextureTask_Idol idol = new AnimateTextureTask_Idol(this.transform);
		m_TaskController.AddTask(idol);
		m_TouchActionButton.gameObject.SetActive(true);
	}

	void SetAction()
	{
        // Clearing first stops the idle loop, so the action plays by itself.
        m_TaskController.Clear();
		AnimateTextureTask_Action action = new AnimateTextureTask_Action(this.transform);
		m_TaskController.AddTask(action);
		// The touch button stays hidden until the action ends and SetIdol shows it again.
		m_TouchActionButton.gameObject.SetActive(false);
		// Each touch adds one to the Effort_TouchSG achievement counter.
		GlobalModuleBase<AchievementModule>.Instance.AddCounter(AchievementCounterType.Effort_TouchSG, 1);
	}

	public void SetActionByData(AnimationData data)
	{
        m_TaskController.Clear();
		AnimateTextureTask_AnimationData action = new AnimateTextureTask_AnimationData(this.transform, data);
		m_TaskController.AddTask(action);
		m_TouchActionButton.gameObject.SetActive(false);
	}

    public void OnClickSG()
    {        
        SetAction();
    }

    public void SetDialog(string text)
    {
        // Does nothing if Start found no label in m_DialogPanel. Each call restarts the full
        // display time.
        if (m_DialogLabel != null)
        {
            m_DialogLabel.text = text;
            m_DialogTime = m_DialogConstTime;
            m_DialogPanel.gameObject.SetActive(true);
        }
    }

	#endregion

	#region Info Label
	
	void UpdateMoneyInfo()
	{
		SetLimitNumLabel(m_Label_Morale, GlobalModuleBase<ItemModule>.Instance.Morale, 9999);
	}

	void SetLimitNumLabel(UILabel label, int num, int max_num = 999)
	{
		// For example, morale 12000 with a limit of 9999 shows "9999+", while 9999 shows "9999".
		label.text = num > max_num ? max_num.ToString() + "+" : num.ToString();
	}

	#endregion

	public void DelayRemove(GameObject obj)
	{
		// Destroyed three Update calls from now.
		var pair = new Pair<GameObject, int>(obj, 3);

		m_DelayDestroy.Add(pair);
	}
}
