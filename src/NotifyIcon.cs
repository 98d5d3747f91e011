/*
 * Shows a count badge on whatever widget this component sits on, with the count coming from one of
 * several game modules chosen by m_eType. Start picks the counting delegate, builds the badge from
 * a prefab, places and layers it over the parent widget, and registers the instance in a static
 * list. Update then recounts about once per second, and UpdateAllStatus recounts every registered
 * instance at once. A count of zero hides the badge sprite. OnDestroy takes the instance out of
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotifyIcon : MonoBehaviour 
{
	/// <summary>
	/// Chooses which counting method InitialCountFunction binds.
	/// </summary>
	public enum _TYPE
	{
		_Gallery = 0,
		_Achievement = 1,
		_DailyLog = 2,
		_Shop = 3,
		_Gadget = 4,
	}

	[SerializeField]
	NotifyIcon._TYPE m_eType;

	delegate int CountFunction();

	UILabel     m_NumLabel;
	UISprite	m_Sprite;
	[SerializeField]
	int			m_ParentDepth;
	[SerializeField]
	Vector2		m_ParentSize = Vector2.zero;

	/// <summary>
	/// Stays null for any _TYPE value that has no case in InitialCountFunction, and UpdateStatus
	/// then does nothing.
	/// </summary>
	CountFunction	m_CountFunction;

	/// <summary>
	/// Seconds gathered since the last recount.
	/// </summary>
	float		m_Time;

	/// <summary>
	/// Holds every instance whose badge was built in Start, so UpdateAllStatus can reach them all.
	/// </summary>
	static List<NotifyIcon>		ms_InstanceList = new List<NotifyIcon>();
	
	// Use this for initialization
	void Start() 
	{
		InitialCountFunction(m_eType);

		GameObject prefab = Resources.Load<GameObject>("Data/Panel/NotifyIcon");
		// If the prefab or either of its widgets is missing, the instance is never registered and
		// no badge is set up.
		if (prefab != null)
		{
			prefab = Instantiate(prefab) as GameObject;
			m_NumLabel = prefab.GetComponentInChildren<UILabel>();
			m_Sprite = prefab.GetComponent<UISprite>();

			if( m_NumLabel != null &&
				m_Sprite != null)
			{
				// Must run before the offset below, because it fills in the parent size that the
				// offset uses.
				InitialParentData();
				prefab.transform.SetParent(this.transform, false);
				// Half the size difference moves the badge toward the parent's +x,+y corner; for
				// example, a 100x60 parent and a 20x20 badge give an offset of (40,20).
				Vector2 v = (m_ParentSize - GetSize(prefab)) * 0.5f;
				prefab.transform.localPosition = new Vector3(v.x, v.y);
				// Higher depths draw on top, so the sprite sits above the parent and the number
				// sits above the sprite.
				m_Sprite.depth = m_ParentDepth + 2;
				m_NumLabel.depth = m_ParentDepth + 3;
				ms_InstanceList.Add(this);
				// Sets the first count right away instead of waiting for the first one-second
				// tick.
				UpdateStatus();
			}			
		}		
	}

	// Update is called once per frame
	void Update() 
	{
		m_Time += Time.deltaTime;

		// The timer is reset to zero, so at most one recount happens per second, no matter how
		// much time has passed beyond that.
		if (m_Time >= 1.0f)
		{
			m_Time = 0.0f;
			UpdateStatus();
		}
	}

	void OnDestroy()
	{
		// 把我從 list 中移除
		for (int i=0; i < ms_InstanceList.Count; i++)
		{
			if (this == ms_InstanceList[i])
			{
				ms_InstanceList.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Calls the bound counting delegate and shows the number, or hides the badge when the count is
	/// zero.
	/// </summary>
	void UpdateStatus()
	{
		if (m_CountFunction == null)
			return;

		int iCount = m_CountFunction();

		if (iCount == 0)
		{
			m_Sprite.gameObject.SetActive(false);
			return;
		}

		m_Sprite.gameObject.SetActive(true);
		m_NumLabel.text = iCount.ToString();
	}

	/// <summary>
	/// Lets other code refresh every badge at once without waiting for the timer.
	/// </summary>
	static public void UpdateAllStatus()
	{
		foreach (NotifyIcon obj in ms_InstanceList)
		{
			obj.UpdateStatus();
		}
	}

	void InitialCountFunction(NotifyIcon._TYPE type)
	{
		switch (type)
		{
			case _TYPE._Gallery:
				m_CountFunction = GetGalleryCount;
				break;
			case _TYPE._Achievement:
				m_CountFunction = GetAchievementCount;
				break;
			case _TYPE._DailyLog:
				m_CountFunction = GetDailyLogCount;
				break;
			case _TYPE._Shop:
				m_CountFunction = GetShopCount;
				break;
			case _TYPE._Gadget:
				m_CountFunction = GetGadgetCount;
				break;
		}
	}

	/// <summary>
	/// Counts mission log entries whose gallery time plus the mission's n_CD_Time minutes is
	/// already in the past. For example, a gallery time of 10:00 with a cooldown of 30 is counted
	/// from 10:30 on. Entries with no mission data are skipped.
	/// </summary>
	int GetGalleryCount()
	{
		MissionModule mission = GlobalModuleBase<MissionModule>.Instance;
		int iCount = 0;
		foreach (KeyValuePair<int, MissionLogData> kPair in mission.m_MissionLog)
		{
			TorroRix.MISSION pData = mission.GetMissionData(kPair.Value.m_ID);
			if (pData == null)
				continue;

			// 時間夠了
			if (kPair.Value.m_GalleryTime.AddMinutes(pData.n_CD_Time) < System.DateTime.Now)
			{
				iCount++;
			}
		}

		return iCount;
	}

	/// <summary>
	/// Counts achievements of the Success sort that are not hidden, meet their prerequisite, pass
	/// the display-specific test, pass Check and are not yet finished. Progress_Bar entries also
	/// need a non-zero current progress.
	/// </summary>
	int GetAchievementCount()
	{
		var mgr = GlobalModuleBase<AchievementModule>.Instance;
		int iCount = 0;

		foreach (var pair in mgr.m_AchievementConstData)
		{
			var pAchievementData = pair.Value;

			// 只處理成就
			if (pAchievementData.m_Const.n_SORT != (int)AchievementSystem.AchievementType.Success)
				continue;

			// 跳過隱藏的
			if (pAchievementData.m_Const.n_DISPLAY == (int)AchievementSystem.DisplayType.Hide)
				continue;

			if (!pAchievementData.CheckPreAchievement())
				continue;			

			// 進度類的，要檢查進度
			if (pAchievementData.m_Const.n_DISPLAY == (int)AchievementSystem.DisplayType.Progress)
			{
				// 不符合狀態，下一個
				if (!pAchievementData.Check())
					continue;
			}
			// 顯示進度列的，或是顯示的成就，只要不為零進度就願意顯示
			else if (pAchievementData.m_Const.n_DISPLAY == (int)AchievementSystem.DisplayType.Progress_Bar)
			{
				// 沒進度，下一個
				if (pAchievementData.GetCurProgress() == 0)
					continue;
			}		
			// 其他依照成就邏輯去判斷
			if (!pAchievementData.Check())
				continue;


			// 檢查是否已經完成過了
			if (mgr.CheckFinish(pAchievementData.m_Const.n_ID))
				continue;

			// 符合條件者
			++iCount;
		}

		return iCount;
	}

	/// <summary>
	/// Starts from 3 and subtracts one for each non-zero entry in today's m_Star. For example,
	/// {1,0,2} gives 1. With no data for today, 3 is returned.
	/// </summary>
	int GetDailyLogCount()
	{
		int iCount = 3;
		var data = GlobalModuleBase<AchievementModule>.Instance.GetTodayAchievement();
		if (data == null)
			return 3;

		for(int i = 0; i< data.m_Star.Length; ++i)
		{
			if (data.m_Star[i] != 0)
				iCount--;
		}

		return iCount;
	}

	/// <summary>
	/// Counts shop gadgets that are not flagged _ShopHide, not already in m_GadgetPool, cost no
	/// more coin than the player has, and have at least 8 of their n_Sticker item in stock.
	/// </summary>
	int GetShopCount()
	{
		int iCount = 0;
		ItemModule item = GlobalModuleBase<ItemModule>.Instance;
        int iMoney = item.Money;
		foreach (var pair in item.m_GadgetConstPool)
		{
			// 已經解鎖過，則略過
			if (pair.Value.m_Flag.CheckByBit((int)ItemModule.GADGET_EX._FLAG._ShopHide))
				continue;
			
			// 跳過已購買
			if (item.m_GadgetPool.ContainsKey(pair.Key))
				continue;


			// 錢不夠
			if (iMoney < pair.Value.m_Const.n_Sticker_Coin)
				continue;

			// 黏土量不夠
			int iSticker = item.GetItemCount(pair.Value.m_Const.n_Sticker);
			if (iSticker < 8)
				continue;

			++iCount;
		}

		return iCount;
	}

	/// <summary>
	/// Counts owned gadgets for which CheckGadgetViewDetail returns false.
	/// </summary>
	int GetGadgetCount()
	{
		int iCount = 0;
		ItemModule item = GlobalModuleBase<ItemModule>.Instance;

		foreach (var pair in item.m_GadgetPool)
		{
			if (!item.CheckGadgetViewDetail(pair.Key))
				++iCount;
		}

		return iCount;
	}

	/// <summary>
	/// Checks for a sprite first and then a texture, and returns zero when there is neither.
	/// </summary>
	Vector2 GetSize(GameObject obj)
	{
		UISprite sprite = obj.GetComponent<UISprite>();
		if (sprite != null)
			return new Vector2(sprite.width, sprite.height);

		UITexture texture = obj.GetComponent<UITexture>();
		if (texture != null)
			return new Vector2(texture.width, texture.height);

		return Vector2.zero;
	}

	/// <summary>
	/// If the parent has both widgets, the texture's values overwrite the sprite's. With neither,
	/// the serialized m_ParentSize and m_ParentDepth stay as set in the inspector.
	/// </summary>
	void InitialParentData()
	{
		UISprite sprite = this.GetComponent<UISprite>();
		if (sprite != null)
		{
			m_ParentSize.x = sprite.width;
			m_ParentSize.y = sprite.height;
			m_ParentDepth = sprite.depth;
		}

		UITexture texture = this.GetComponent<UITexture>();
		if (texture != null)
		{
			m_ParentSize.x = texture.width;
			m_ParentSize.y = texture.height;
			m_ParentDepth = texture.depth;
		}
	}
}
