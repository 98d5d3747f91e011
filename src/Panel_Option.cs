/*
 * Options panel. At start it mirrors the time module's Sound and Alarm flags into two toggles, and
 * their validators write any change back to the module. One button opens the set-time panel,
 * another opens a link whose text comes from UI text 10008, and a tutorial check runs last.
 */
using UnityEngine;

public class Panel_Option : MonoBehaviour 
{
	#region Param

	[SerializeField]
	private UIToggle			m_Sound;
	[SerializeField]
	private UIToggle			m_Notify;
	[SerializeField]
	private UIButton			m_SetTime;
	[SerializeField]
	private UIButton			m_FB_Link;

	#endregion


	#region Function

	private void Awake()
	{
		UITool.InitialPanel( gameObject , null );
		
		UITool.SetExclusive(gameObject , "MainFunc");
	}

	// Use this for initialization
	void Start () 
	{
		m_Sound.value = GlobalModuleBase<TimeModule>.Instance.Sound;
		m_Sound.validator = (bool b)=>
		{
			// The validators return true in every case, so no toggle change is refused. They skip
			// the write only when the value is unchanged.
			if(GlobalModuleBase<TimeModule>.Instance.Sound == b)
			{
				return true;
			}

			GlobalModuleBase<TimeModule>.Instance.Sound = b;

			return true;
		};


		m_Notify.value = GlobalModuleBase<TimeModule>.Instance.Alarm;
		m_Notify.validator = (bool b)=>
		{
			if(GlobalModuleBase<TimeModule>.Instance.Alarm == b)
			{
				return true;
			}
			
			GlobalModuleBase<TimeModule>.Instance.Alarm = b;
			
			return true;
		};


		EventDelegate.Set(m_SetTime.onClick , delegate()
		{
			UITool.LoadPanel("Panel_SetTime" , gameObject);
		});

		string strLink = UITool.GetUIText(10008);
		EventDelegate.Set(m_FB_Link.onClick , delegate()
		{
			Application.OpenURL(strLink);
		});


		//tutorial
		GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_Option" , null );
	}


	#endregion
}
