/*
 * Loads mission rows and character action rows from the constant data tables at start, keeps a
 * play log for each mission saved in PlayerPrefs, and picks the next mission from the gadgets that
 * are placed. Start builds m_MissionCondition, which holds each mission's required gadget IDs, and
 * m_AnimationDataPool. It then calls Read to restore the log and adds zero-count entries for
 * missions whose n_Unlock_Diamond is 0. FindRandomMission and SetCurMissionID set m_CurMissionID,
 * which GetCurMissionData and FinishMission read. Write runs on End and on application pause, and
 * turns the log back into the string that Read parses.
 */
using UnityEngine;
using System.Collections.Generic;
using TorroRix;

public class MissionModule : GlobalModuleBase<MissionModule>
{
	private BBDataTable m_Table;
	/// <summary>
	/// The mission that GetCurMissionData and FinishMission act on; FindRandomMission resets it to
	/// 1 on every call.
	/// </summary>
	private int m_CurMissionID;
	
	public bool m_CurMission_Gallery;
	public int m_SlotGemCounter = 0;
	public int m_SlotGiftCounter = 0;
	
	private TextArray m_Paser = new TextArray(",", ";");
	/// <summary>
	/// Pairs of mission ID and the gadget IDs read from s_Link_Gadget; a mission is listed only if
	/// that field yields at least one row.
	/// </summary>
	private List<Pair<int, int[]>> m_MissionCondition = new List<Pair<int, int[]>>();
	public Dictionary<int, MissionLogData> m_MissionLog = new Dictionary<int, MissionLogData>();
	public Dictionary<int, AnimationData> m_AnimationDataPool = new Dictionary<int, AnimationData>();

	public override void Start()
	{
		m_Table = ConstDataManager.Instance.GetTable<TorroRix.MISSION>();
		
		if(m_Table != null)
		{
			//prepare mission ConstData
			foreach(var item in m_Table.Rows)
			{
				TorroRix.MISSION mission = item.Value as TorroRix.MISSION;
				if(mission == null)
					continue;
				
				// Only column 0 of each row is read, as one gadget ID per row.
				m_Paser.SetText(mission.s_Link_Gadget);
				if(m_Paser.GetMaxRow() == 0)
					continue;
				
				var p = new Pair<int, int[]>();
				p.Second = new int[m_Paser.GetMaxRow()];
				p.First = item.Key;
				m_MissionCondition.Add(p);
				
				for(int i = 0; i < m_Paser.GetMaxRow(); i++)
				{
					p.Second[i] = m_Paser.GetInt(0, i, 0);
				}
			}
		}
		
		if(m_Table == null || m_Table.Rows.Count == 0)
		{
			Debug.Log("No Mission ConstData");
		}

		TextArray dialog = new TextArray(null, ";");

		BBDataTable subtitleData = ConstDataManager.Instance.GetTable<TorroRix.CHR_ACT>();
		
		if(subtitleData != null)
		{
			foreach(var act in subtitleData.Rows)
			{
				TorroRix.CHR_ACT actData = act.Value as TorroRix.CHR_ACT;
				if(actData == null)
					continue;

				AnimationData data = new AnimationData();
				// Entries are keyed by n_ID, so a later row with the same ID replaces an earlier
				// one.
				m_AnimationDataPool[actData.n_ID] = data;

				data.m_Const = actData;
				
				dialog.SetText(actData.s_DIALOG_ID);
				int maxRow = dialog.GetMaxRow();
				if(maxRow > 0)
				{
					data.m_DailogID = new int[maxRow];
					for(int j = 0; j < maxRow; j++)
					{
						data.m_DailogID[j] = dialog.GetInt(0, j, 0);
					}
				}
			}
		}
		
		// Read must run before the loop below, so that only missions absent from the saved log get
		// fresh entries.
		Read();

		if(m_Table != null)
		{
			foreach(var obj in m_Table.Rows)
			{
				TorroRix.MISSION data = obj.Value as TorroRix.MISSION;
				if(data.n_Unlock_Diamond != 0)
					continue;

				if(m_MissionLog.ContainsKey(data.n_ID))
					continue;
				
				MissionLogData log = new MissionLogData();

				log.m_ID = data.n_ID;
				log.m_GalleryView = 0;
				// Set explicitly because MissionLogData starts m_Counter at 1; these entries stand
				// for missions never played.
				log.m_Counter = 0;
				m_MissionLog[log.m_ID] = log;
			}
		}
	}
	
	public override void End()
	{
		Write();
	}
	
	public override void Update(float fDelta)
	{
	}
	
	public override void OnApplicationPause (bool paused)
	{
		Write();
	}
	
	public int FindRandomMission()
	{
		// 1 is the fallback returned whenever no gadget is placed or no mission matches.
		m_CurMissionID = 1;

		if(ItemModule.Instance.m_GadgetPool.Count == 0)
			return m_CurMissionID;
		
		Dictionary<int, bool> itemlist = new Dictionary<int, bool>();
		
		//check item
		foreach(var item in ItemModule.Instance.m_GadgetPool)
		{
			if(!item.Value.CheckPlace())
				continue;
			
			itemlist.Add(item.Key, true);
		}
		
		if(itemlist.Count == 0)
			return m_CurMissionID;
		
		//answer list
		var anwserList = new List<Pair<int, int>>();
		int minMissionTime = 9999999;
		foreach(var mission in m_MissionCondition)
		{
			//check condition
			bool founded = true;
			foreach(var cond in mission.Second)
			{
				if(!itemlist.ContainsKey(cond))
				{
					founded = false;
					break;
				}
			}
			
			if(founded)
			{
				//replay
				MissionLogData data;
				// The minimum only moves downward, so after the loop it is the smallest count
				// among the matching missions.
				if(!m_MissionLog.TryGetValue(mission.First, out data) || data.m_Counter < minMissionTime)
				{
					minMissionTime = data != null ? data.m_Counter : 0;
				}
				// A mission with no log entry is listed with count 0 and lowers minMissionTime
				// to 0 as well.
				anwserList.Add(new Pair<int, int>(mission.First, data != null ? data.m_Counter : 0));
			}
		}
		
		if(anwserList.Count == 0)
			return m_CurMissionID;
		
		// Keeps only the least-played missions: with counts 2, 0 and 3 the minimum is 0 and only
		// the mission with 0 remains, so the random pick favours missions finished the fewest
		// times.
		for(int i = anwserList.Count - 1; i >= 0; i--)
		{
			if(anwserList[i].Second > minMissionTime)
			{
				anwserList.RemoveAt(i);
			}
		}
		
		//random
		int index = UnityEngine.Random.Range(0, anwserList.Count);
		
		//answer
		m_CurMissionID = anwserList[index].First;
		
		return m_CurMissionID;
	}
	
	public TorroRix.MISSION GetMissionData(int id) 
	{
		if(m_Table == null)
			return null;
		
		return m_Table.GetRow<TorroRix.MISSION>(id);
	}
	
	public int GetCurMissionID()
	{
		return m_CurMissionID;
	}

	public TorroRix.MISSION GetCurMissionData()
	{
		return GetMissionData(m_CurMissionID);
	}
	
	public void SetCurMissionID(int id)
	{
		m_CurMissionID = id;
	}
	
	public void FinishMission()
	{
		//mission achievemtn
		AchievementModule.Instance.AddCounter(AchievementCounterType.Effort_OneDayQuest, 1);
		
		MissionLogData data;
		// A mission already in the log returns here, so only its first finish reaches SendEvent
		// below.
		if(m_MissionLog.TryGetValue(m_CurMissionID, out data))
		{
			data.m_Counter ++;
			data.m_Time = System.DateTime.Now;
			data.m_DailyLog.AddCounter(1);
			return;
		}
		else
		{
			//new event
			data = new MissionLogData();
			data.m_ID = m_CurMissionID;
			data.m_Counter = 1;
			data.m_DailyLog.AddCounter(1);
			data.m_Time = System.DateTime.Now;
			m_MissionLog.Add(m_CurMissionID, data);
		}
		FacebookModule.Instance.SendEvent(90032, m_CurMissionID);
	}
	
	public void Read()
	{
		// Each row holds one mission's six fields, in the order Write produces them.
		m_Paser.SetText(PlayerPrefs.GetString("MissionLog2", string.Empty));
		for(int i = 0; i < m_Paser.GetMaxRow(); i++)
		{
			//ID, Counter, Time, DailyLog, GalleryView, GalleryTime
			MissionLogData data = new MissionLogData();
			data.m_ID = m_Paser.GetInt(0, i, 0);
			data.m_Counter = m_Paser.GetInt(1, i, 0);
			// Times are in the invariant culture, as Write gives them. Parse throws on an empty or
			// malformed time, while the gallery time below falls back quietly through TryParse.
			data.m_Time = System.DateTime.Parse(m_Paser.GetString(2, i, string.Empty), System.Globalization.CultureInfo.InvariantCulture);
			data.m_DailyLog.ParseData(m_Paser.GetString(3, i, string.Empty));
			data.m_GalleryView = m_Paser.GetInt(4, i, 0);
			System.DateTime.TryParse(m_Paser.GetString(5, i, string.Empty), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out data.m_GalleryTime);
			m_MissionLog.Add(data.m_ID, data);
		}
		
		// PlayerPrefs.GetInt gives 0 when the key has never been saved.
		m_SlotGemCounter = PlayerPrefs.GetInt("SlotGemCounter");
		m_SlotGiftCounter = PlayerPrefs.GetInt("SlotGiftCounter");
	}

	public override void Write()
	{
		bool first = true;
		string str = string.Empty;
		foreach(var item in m_MissionLog)
		{
			if(first)
			{
				// Dates are written in the invariant culture, so a change of the device's culture
				// between saves does not stop Read from parsing them.
				str = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", 
				                    item.Key, item.Value.m_Counter, item.Value.m_Time, item.Value.m_DailyLog, 
				                    item.Value.m_GalleryView, item.Value.m_GalleryTime);
				first = false;
			}
			else
			{
				str += string.Format(System.Globalization.CultureInfo.InvariantCulture, ";{0},{1},{2},{3},{4},{5}", 
				                     item.Key, item.Value.m_Counter, item.Value.m_Time, item.Value.m_DailyLog, 
				                     item.Value.m_GalleryView, item.Value.m_GalleryTime);
			}
		}
		PlayerPrefs.SetString("MissionLog2", str);
		
		PlayerPrefs.SetInt("SlotGemCounter", m_SlotGemCounter);
		PlayerPrefs.SetInt("SlotGiftCounter", m_SlotGiftCounter);
	}
	
	/// <summary>
	/// Linear search over m_MissionCondition; returns null for an unknown ID or a mission with no
	/// gadget conditions.
	/// </summary>
	public int[] GetMissionCondition(int id)
	{
		foreach(var m in m_MissionCondition)
		{
			if(m.First == id)
			{
				return m.Second;
			}
		}
		return null;
	}
	

}

/// <summary>
/// One mission's play record: how often it was finished, the last finish time, a daily counter and
/// gallery view state.
/// </summary>
public class MissionLogData
{
	public int m_ID;
	public DailyLogCounter m_DailyLog = new DailyLogCounter();
	public System.DateTime m_Time;
	public System.DateTime m_GalleryTime;
	public int m_GalleryView;
	public int m_Counter = 1;
}
