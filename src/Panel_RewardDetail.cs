/*
 * Grants a list of rewards to ItemModule and shows each gain next to the new balance. When the
 * exit button is pressed, it calls m_OnExit and destroys itself. Callers load the panel, then call
 * SetType, AddReward and optionally SetInAppPurchase before its Start runs. Start grants
 * everything in m_RewardPool and builds the rows. With the in-app flag set, the panel only
 * displays: the title is hidden and nothing is granted.
 */
using UnityEngine;
using System.Collections.Generic;
using TorroRix;

public class Panel_RewardDetail : MonoBehaviour 
{
	public enum _TYPE
	{
		_MissionReward,
		_Bonus
	}
	/// <summary>
	/// One grant. m_ID is used for items and gadgets; m_Count is the amount added.
	/// </summary>
	public class Reward
	{
		public ItemModule.RewardType m_Type;
		public int m_ID;
		public int m_Count;
	}
	
	[SerializeField] private UILabel m_Label_Title;
	/// <summary>
	/// Template row, hidden itself and cloned twice per reward by UpdateData.
	/// </summary>
	[SerializeField] private GameObject m_RewardData;
	[SerializeField] private UIGrid m_Grid_Reward;
	[SerializeField] private UIGrid m_Grid_Cur;
	[SerializeField] private UIButton m_Exit;
	[SerializeField] private TextDataLabel m_Label_Reward;
	[SerializeField] private UISprite m_Sprite_Title;
	
	private List<Reward> m_RewardPool = new List<Reward>();

	/// <summary>
	/// Invoked by the exit button just before the panel is destroyed.
	/// </summary>
	public System.Action m_OnExit;
	private bool m_InAppPurchase = false;
	private void Start () 
	{
		m_RewardData.SetActive(false);
		if(m_InAppPurchase)
		{
			m_Sprite_Title.gameObject.SetActive(false);
			m_Label_Title.gameObject.SetActive(false);
			m_Label_Reward.m_ID = 1012;
		}

		EventDelegate.Set(m_Exit.onClick,()=>
		{
			if(null != m_OnExit)
			{
				m_OnExit();
			}
			UITool.DestroyPanel(this.gameObject);
		});
		
		// SendReward runs before UpdateData, so the totals grid shows balances with this reward
		// added. AddReward therefore has to be called in the same frame the panel is loaded.
		SendReward();
		UpdateData();
	}
	
	void Update () 
	{
	}

	private Panel_RewardDetail._TYPE m_PanelType;
	/// <summary>
	/// Only sets the title text, so it works whether called before or after Start.
	/// </summary>
	public void SetType(Panel_RewardDetail._TYPE type)
	{
		switch(type)
		{
			case _TYPE._MissionReward:
			{
				m_Label_Title.text = UITool.GetUIText(60001);
			}
			break;
			case _TYPE._Bonus:
			{
				m_Label_Title.text = UITool.GetUIText(60005);
			}
			break;
		}
	}

	public void AddReward(ItemModule.RewardType type, int id, int count)
	{
		// Zero-count rewards are dropped, so they are neither granted nor listed.
		if(0 == count)
			return;
		Reward reward = new Reward();
		reward.m_Type = type;
		reward.m_ID = id;
		reward.m_Count = count;

		m_RewardPool.Add(reward);
	}

	private void SendReward()
	{
		if(m_InAppPurchase)
			return;
		foreach(Reward r in m_RewardPool)
		{
			switch(r.m_Type)
			{
				case ItemModule.RewardType._Gadget:
				{
					// A gadget is granted at most once. An already owned one is skipped here but
					// still listed.
					if(null == GlobalModuleBase<ItemModule>.Instance.GetGadget(r.m_ID))
					{
						GlobalModuleBase<ItemModule>.Instance.AddGadget(r.m_ID,string.Empty);
					}
				}
				break;
				case ItemModule.RewardType._Item:
				{
					GlobalModuleBase<ItemModule>.Instance.AddItem(r.m_ID,r.m_Count);
				}
				break;
				case ItemModule.RewardType._Money:
				{
					GlobalModuleBase<ItemModule>.Instance.Money += r.m_Count;
				}
				break;
				case ItemModule.RewardType._Gem:
				{
					GlobalModuleBase<ItemModule>.Instance.Gem += r.m_Count;
				}
				break;
				case ItemModule.RewardType._Morale:
				{
					GlobalModuleBase<ItemModule>.Instance.Morale += r.m_Count;
				}
				break;
			}
		}
	}

	private void UpdateData()
	{
		foreach(Reward r in m_RewardPool)
		{
			// Each reward gets a gain row ("+count") in m_Grid_Reward and a balance row in
			// m_Grid_Cur.
			GameObject rewardGo = Instantiate(m_RewardData) as GameObject;
			rewardGo.SetActive(true);
			rewardGo.transform.SetParent(m_Grid_Reward.transform,false);
			ItemIconComponent icon = rewardGo.GetComponentInChildren<ItemIconComponent>();
			UILabel label = rewardGo.GetComponentInChildren<UILabel>();
			switch(r.m_Type)
			{
				case ItemModule.RewardType._Gadget:
				{
					icon.SetGarget(r.m_ID,0);
				}
				break;
				case ItemModule.RewardType._Item:
				{
					icon.SetItem(r.m_ID);
				}
				break;
				case ItemModule.RewardType._Money:
				{
					icon.SetMoneyIcon();
				}
				break;
				case ItemModule.RewardType._Gem:
				{
					icon.SetGemIcon();
				}
				break;
				case ItemModule.RewardType._Morale:
				{
					icon.SetMorale();
				}
				break;
			}
			label.text = "+" + r.m_Count.ToString();

			rewardGo = Instantiate(m_RewardData) as GameObject;
			rewardGo.SetActive(true);
			rewardGo.transform.SetParent(m_Grid_Cur.transform,false);
			icon = rewardGo.GetComponentInChildren<ItemIconComponent>();
			label = rewardGo.GetComponentInChildren<UILabel>();
			switch(r.m_Type)
			{
				case ItemModule.RewardType._Gadget:
				{
					icon.SetGarget(r.m_ID,0);
					// Gadgets have no count, so the balance row shows 0.
					label.text = "0";
				}
				break;
				case ItemModule.RewardType._Item:
				{
					icon.SetItem(r.m_ID);
					label.text = GlobalModuleBase<ItemModule>.Instance.GetItemCount(r.m_ID).ToString();
				}
				break;
				case ItemModule.RewardType._Money:
				{
					icon.SetMoneyIcon();
					label.text = GlobalModuleBase<ItemModule>.Instance.Money.ToString();
				}
				break;
				case ItemModule.RewardType._Gem:
				{
					icon.SetGemIcon();
					label.text = GlobalModuleBase<ItemModule>.Instance.Gem.ToString();
				}
				break;
				case ItemModule.RewardType._Morale:
				{
					icon.SetMorale();
					label.text = GlobalModuleBase<ItemModule>.Instance.Morale.ToString();
				}
				break;
			}
		}

		// Grids are laid out once, after every row has been added.
		m_Grid_Reward.Reposition();
		m_Grid_Cur.Reposition();
	}

	/// <summary>
	/// Takes effect only if called before Start.
	/// </summary>
	public void SetInAppPurchase(bool b)
	{
		m_InAppPurchase = b;
	}
}
