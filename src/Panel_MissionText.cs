/*
 * Fills the mission briefing labels once, from the MISSION_TEXT row keyed by the current mission
 * ID.
 */
using UnityEngine;
using TorroRix;

public class Panel_MissionText : MonoBehaviour 
{
	[SerializeField] UILabel m_Title;
	[SerializeField] UILabel m_Type;
	[SerializeField] UILabel m_Brief;
	[SerializeField] UILabel m_Benefit;
	[SerializeField] UILabel m_Tip;
	void Start () 
	{
		int id = GlobalModuleBase<MissionModule>.Instance.GetCurMissionID();
		TorroRix.BBDataTable table = ConstDataManager.Instance.GetTable<MISSION_TEXT>();
		// If the table or the mission's row is missing, the labels keep their prefab text.
		if(null == table) 
			return;
		MISSION_TEXT mission = table.GetRow<MISSION_TEXT>(id);
		if(null == mission)
			return;

		// Each label is optional; unassigned ones are skipped.
		if(null != m_Title)
			m_Title.text = mission.s_Quest_Names_Type;
		if(null != m_Type)
			m_Type.text = mission.s_Type;
		if(null != m_Brief)
			m_Brief.text = mission.s_Description;
		if(null != m_Benefit)
			m_Benefit.text = mission.s_Benefit;
		if(null != m_Tip)
			m_Tip.text = mission.s_Tip;
	}
	
	void Update () 
	{
	
	}
}
