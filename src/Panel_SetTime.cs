/*
 * Set-time menu panel. Awake binds four buttons that open the sub-panels for work days, work
 * hours, rest hours and the time range, and fills the week-day labels. UpdateUI builds the summary
 * shown on the buttons, at start and whenever a sub-panel calls the static SetDirty. Update checks
 * that flag once per frame. Because the flag is static, any panel can set it without a reference
 * to this one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_SetTime : MonoBehaviour 
{
	/// <summary>
	/// Indexed by the same week-day index passed to CheckWeekDay, from 0 to 6.
	/// </summary>
	private static string[] ms_pWeekText = new string[7]{
		"日",
		"一",
		"二",
		"三",
		"四",
		"五",
		"六"
	};

	[SerializeField]
	private UIGrid m_kBtnGrid;

	[SerializeField]
	private UIGrid m_kWeekTextGrid;

	private Color m_DefaultColor = Color.black;

	private static bool ms_bDirty = false;
	public static void SetDirty()
	{
		ms_bDirty = true;
	}

	private void Awake()
	{
		UITool.InitialPanel( gameObject , null );

		SetBtnCommand("SetTimeBtns_01" , new EventDelegate( delegate()
		{
			//工作日
			UITool.LoadPanel("Panel_SetWorkDay" , gameObject);
		}));


		SetBtnCommand("SetTimeBtns_02" , new EventDelegate( delegate()
		{
			//工作時段
			UITool.LoadPanel("Panel_SetWorkTime" , gameObject);
		}));


		SetBtnCommand("SetTimeBtns_03" , new EventDelegate( delegate()
		{
			//休息時段
			UITool.LoadPanel("Panel_SetRestTime" , gameObject);
		}));


		SetBtnCommand("SetTimeBtns_04" , new EventDelegate( delegate()
		{
			//時段
			UITool.LoadPanel("Panel_SetTime_Range" , gameObject);
		}));

		List<Transform> kList = m_kWeekTextGrid.GetChildList();
		for(int i = 0; i < kList.Count; ++i)
		{
			UILabel kLabel = kList[i].GetComponent< UILabel >();
			kLabel.text = ms_pWeekText[i];

			// Each pass overwrites this, so the last label's starting color becomes the color used
			// for enabled days.
			m_DefaultColor = kLabel.color;
		}
	}


	private class SetTimeData
	{
		public string m_kText;
		public int m_iSec;

		public SetTimeData(string text , int iSec)
		{
			m_kText = text;
			m_iSec = iSec;
		}
	}

	// Use this for initialization
	void Start () 
	{
		UpdateUI();
	}

	// Update is called once per frame
	void Update () 
	{
		if(!ms_bDirty)
		{
			return;
		}

		// Cleared first, so any number of SetDirty calls since the last frame cause a single
		// rebuild.
		ms_bDirty = false;

		UpdateUI();
	}

	#region Function

	private void UpdateUI()
	{
		// White scaled by 0.9 with alpha restored to 1 gives a light gray for days that are off.
		Color kGrayColor = Color.white*0.9f;
		kGrayColor.a = 1.0f;
		
		List<Transform> kList = m_kWeekTextGrid.GetChildList();
		for(int i = 0; i < kList.Count; ++i)
		{
			UILabel kLabel = kList[i].GetComponent< UILabel >();
			kLabel.color = GlobalModuleBase<TimeModule>.Instance.CheckWeekDay(i) == true ? m_DefaultColor : kGrayColor;
		}
		
		//工作時段
		UILabel kBtnLabel = GetBtnLabel("SetTimeBtns_02");
		if(kBtnLabel != null)
		{
			// Entries 0 and 1 are work start and end, and 2 and 3 are rest start and end, matching
			// the Type order in Object_SetTime.
			TimeModule.DayTimeData kStart = GlobalModuleBase<TimeModule>.Instance.GetDayTime(0);
			TimeModule.DayTimeData kEnd = GlobalModuleBase<TimeModule>.Instance.GetDayTime(1);

			// Two-digit fields turn 9:05 to 18:30 into the text 09:05-18:30.
			kBtnLabel.text = string.Format("{0:00}:{1:00}-{2:00}:{3:00}" , kStart.GetHour() , kStart.GetMin() , kEnd.GetHour() , kEnd.GetMin());
		}
		
		//休息時段
		kBtnLabel = GetBtnLabel("SetTimeBtns_03");
		if(kBtnLabel != null)
		{
			TimeModule.DayTimeData kStart = GlobalModuleBase<TimeModule>.Instance.GetDayTime(2);
			TimeModule.DayTimeData kEnd = GlobalModuleBase<TimeModule>.Instance.GetDayTime(3);
			
			kBtnLabel.text = string.Format("{0:00}:{1:00}-{2:00}:{3:00}" , kStart.GetHour() , kStart.GetMin() , kEnd.GetHour() , kEnd.GetMin());
		}
		
		
		//時段
		kBtnLabel = GetBtnLabel("SetTimeBtns_04");
		if(kBtnLabel != null)
		{
			TimeModule.RangeTimeData kData = GlobalModuleBase<TimeModule>.Instance.GetCurRangeTimeData();
			kBtnLabel.text = kData.m_kText;
		}

	}

	private UILabel GetBtnLabel( string sParentName )
	{
		// Returns null when the named child or its button is missing, so the caller skips that
		// label.
		Transform kTran = m_kBtnGrid.transform.Find(sParentName);
		if(kTran == null)
		{
			return null;
		}

		UIButton cButton = kTran.GetComponentInChildren< UIButton >();
		if(cButton == null)
		{
			return null;
		}
		
		return cButton.GetComponentInChildren< UILabel >();
	}

	private void SetBtnCommand( string kName , EventDelegate kEvent)
	{
		Transform kTran = m_kBtnGrid.transform.Find(kName);
		if(kTran == null)
		{
			return;
		}
		
		UIButton cButton = kTran.GetComponentInChildren< UIButton >();
		if(cButton == null)
		{
			return;
		}

		// Add appends, so each call adds one more click handler to the button.
		cButton.onClick.Add(kEvent);
	}

	#endregion


}
