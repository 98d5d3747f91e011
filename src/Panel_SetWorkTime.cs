/*
 * Work-time sub-panel whose close callback destroys it and marks the set-time panel dirty. It
 * raises the pause counter for its lifetime and refreshes notifications on destroy.
 */
using UnityEngine;

public class Panel_SetWorkTime : MonoBehaviour 
{
	
	private void Awake()
	{
		UITool.InitialPanel( gameObject , delegate ()
		                    {
			UITool.DestroyPanel(gameObject);

			Panel_SetTime.SetDirty();
		});

		TimeModule.m_PauseCheck++;
	}
	
	void OnDestroy()
	{
		TimeModule.m_PauseCheck--;
		GlobalModuleBase<TimeModule>.Instance.m_SetTimeCounter++;

		GlobalModuleBase<TimeModule>.Instance.Notification_RegistMsg();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
