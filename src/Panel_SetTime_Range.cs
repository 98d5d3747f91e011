/*
 * Lists the time module's range entries as toggles and checks the one at the module's current
 * index. Selecting a toggle sets that index and marks the set-time panel dirty. While open, the
 * panel raises the module's pause counter. On destroy it lowers the counter, bumps the set-time
 * counter and re-registers notifications.
 */
using UnityEngine;

public class Panel_SetTime_Range : MonoBehaviour 
{

	[SerializeField]
	private GameObject m_kSetTimeData;

	[SerializeField]
	private UIGrid m_kSetTimeGrid;

	[SerializeField] UILabel			m_SubTitle;


	private void Awake()
	{
		UITool.InitialPanel( gameObject , null );


		int iIndex = -1;
		foreach(TimeModule.RangeTimeData kData in GlobalModuleBase<TimeModule>.Instance.m_pRangeTimeArray)
		{
			// The index is counted before the spawn check, so indices stay aligned with the array
			// even when a spawn fails.
			iIndex++;
			
			GameObject kObj = m_kSetTimeData.Spawn();
			if(kObj == null)
			{
				continue;
			}

			kObj.gameObject.SetActive(true);
			m_kSetTimeGrid.AddChild(kObj.transform);
			kObj.transform.localScale = Vector3.one;
			
			UILabel kLabel = kObj.GetComponentInChildren<UILabel>();
			if(kLabel != null)
			{
				kLabel.text = kData.m_kText;
			}
			
			UIToggle kToggle = kObj.GetComponentInChildren<UIToggle>();
			if(kToggle != null)
			{
				// Copied per pass, so each validator keeps its own index instead of the shared
				// loop variable.
				int iIndex2 = iIndex;
				if(iIndex == GlobalModuleBase<TimeModule>.Instance.m_iRangeTimeIndex)
				{
					kToggle.Set(true);
				}

				kToggle.validator = (bool b)=>
				{
					// Only a toggle turning on changes the range; the one turning off is accepted
					// without action.
					if(b == true)
					{
						GlobalModuleBase<TimeModule>.Instance.SetRangeTimeByIndex(iIndex2);
						Panel_SetTime.SetDirty();
					}
					return true;
				};
			}
		}

		m_kSetTimeGrid.Reposition();

		m_SubTitle.text = UITool.GetUIText(10021);

		TimeModule.m_PauseCheck++;
	}

	private void OnDestroy()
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
