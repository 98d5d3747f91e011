/*
 * Builds one toggle per week day, checked when the time module marks that day as a work day. Each
 * toggle change writes the day back and marks the set-time panel dirty. While alive the panel
 * holds the pause counter up. On destroy it bumps the set-time counter and re-registers
 * notifications.
 */
using UnityEngine;

public class Panel_SetWorkDay : MonoBehaviour 
{
	[SerializeField]
	private GameObject m_kSetDayData;
	
	[SerializeField]
	private UIGrid m_kBtnGrid;

	private string[] m_sWeekDayString = {
		"星期日",
		"星期一",
		"星期二",
		"星期三",
		"星期四",
		"星期五",
		"星期六",
	};
	
	private void Awake()
	{
		UITool.InitialPanel( gameObject , null );
		
		int iWeekDay = -1;
		foreach(string kString in m_sWeekDayString)
		{
			iWeekDay++;
			
			GameObject kObj = m_kSetDayData.Spawn();
			kObj.gameObject.SetActive(true);
			m_kBtnGrid.AddChild(kObj.transform);
			kObj.transform.localScale = Vector3.one;
			
			
			UIToggle kToggle = kObj.GetComponentInChildren<UIToggle>();
			if(kToggle != null)
			{
				if(GlobalModuleBase<TimeModule>.Instance.CheckWeekDay(iWeekDay))
				{
					kToggle.Set(true);
				}
				
				// The captured copy keeps each validator bound to its own day, from 0 for the
				// first label to 6.
				int iWeekdayIndex = iWeekDay;
				kToggle.validator = (bool b)=>
				{
					GlobalModuleBase<TimeModule>.Instance.SetWeekDay(iWeekdayIndex , b);
					Panel_SetTime.SetDirty();
					return true;
				};
			}
			
			UILabel kLabel = kObj.GetComponentInChildren<UILabel>();
			if(kLabel != null)
			{
				kLabel.text = kString;
			}
		}
		m_kBtnGrid.Reposition();
		TimeModule.m_PauseCheck++;
	}
	
	void OnDestroy()
	{
		// Pairs with the increment in Awake, so the counter returns to its earlier value.
		TimeModule.m_PauseCheck--;
		GlobalModuleBase<TimeModule>.Instance.m_SetTimeCounter++;

		GlobalModuleBase<TimeModule>.Instance.Notification_RegistMsg();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
