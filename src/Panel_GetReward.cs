/*
 * Runs a three-reel slot bonus round: the prize is rolled when the panel starts, and Update then
 * moves the display through a phase machine from countdown to reel stop, effects, an optional gift
 * box and the reward screen. Start calls ComputResult, which fills m_Result, the per-reel symbols
 * in m_ResultNum and m_RewardData, and hands those symbols to each SlotController before any reel
 * stops. The OK button calls GetReward, which passes a win to Panel_RewardDetail and then offers
 * one retry paid with gems or an ad. A retry destroys this panel and loads a fresh one with
 * m_Again set, so the next round goes to _End instead of offering another retry.
 */
using UnityEngine;
using System.Collections.Generic;
using TorroRix;

public class Panel_GetReward : MonoBehaviour 
{
	/// <summary>
	/// Prize categories. On a win each reel shows (int)m_Result, so the first four values also
	/// serve as reel symbol indexes (Heart 0 through Gift 3).
	/// </summary>
	public enum Result
	{
		_Heart,
		_Money,
		_Gem,
		_Gift,
		_Nothing,
	};

	/// <summary>
	/// _Begin is the default value, so a new panel starts counting down without explicit setup.
	/// _GiftBox is entered only for item or gadget rewards.
	/// </summary>
	public enum _Phase
	{
		_Begin,
		_Running,
		_PlayFX,
		_GiftBox,
		_GetReward,
		_End
	};

	[SerializeField] UIButton m_OK;
	[SerializeField] UIButton m_StopSlot;

	/// <summary>
	/// Static, so it is shared by every panel instance: the weights below are overwritten from
	/// config once per run.
	/// </summary>
	private static bool ms_bInitialRate = false;
	/// <summary>
	/// InitialRate addresses these weights by index 0 to 4 in this order. They need not sum to 100,
	/// because ComputResult rolls over their total.
	/// </summary>
	private static Pair<Result,float>[] ms_Rate_Array = new Pair<Result,float>[]
	{
		new Pair<Result,float>(Result._Nothing,30.0f), 
		new Pair<Result,float>(Result._Heart,30.0f), 
		new Pair<Result,float>(Result._Money,35.0f), 
		new Pair<Result,float>(Result._Gem,4.0f), 
		new Pair<Result,float>(Result._Gift,1.0f), 
	};
	
	
	private Result m_Result = Result._Nothing;
	/// <summary>
	/// Symbol index for each of the three reels. Its length caps how many SlotController children
	/// Start can assign.
	/// </summary>
	private int[] m_ResultNum = new int[3];
	
	private float m_Time;
	private _Phase m_Phase;
	/// <summary>
	/// Seconds before the reels stop on their own if the stop button is not pressed.
	/// </summary>
	private float m_CountdownTime = 10.0f;

	/// <summary>
	/// Set by ResetBar on the replacement panel. Once true, finishing the round goes to _End
	/// instead of showing the retry panel.
	/// </summary>
	private bool m_Again = false;

	private void Start()
	{	
		InitialRate();
		m_Title.text = UITool.GetUIText(60006); 
		EventDelegate.Set(m_OK.onClick,GetReward);
		
		m_SlotController = GetComponentsInChildren<SlotController>();
		EventDelegate.Set(m_StopSlot.onClick,StopSlot);

		m_OK.isEnabled = false;
		
		// The result is fixed here, before the reels spin; the stop button only controls timing.
		ComputResult();
		for(int i = 0; i < m_SlotController.Length; ++i)
		{
			m_SlotController[i].m_Result = m_ResultNum[i];
		}
		m_RewardIcon.gameObject.SetActive(false);
		m_RewardNum.gameObject.SetActive(false);

		UIButton[] buttons = m_GiftItemPanel.GetComponentsInChildren<UIButton>(true);
		if(null != buttons)
		{
			// Only the first button in the gift panel is wired. Clicks are ignored until
			// m_GiftFXPhase reaches 2, when the opening effect has finished and the gift icon is
			// visible. Moving to _GetReward is what lets OK work.
			EventDelegate.Set(buttons[0].onClick,()=>
			{
				if(m_GiftFXPhase < 2)
					return;
				if(null != m_BoxFX)
					NGUITools.Destroy(m_BoxFX.gameObject);
				m_GiftItemPanel.gameObject.SetActive(false);
				m_Phase = _Phase._GetReward;
			});
		}
		m_GiftItemPanel.gameObject.SetActive(false);

		m_Panel_Again.gameObject.SetActive(false);
		int iAgainGem = TorroRixTool.GetValueInt("SLOTS_AGAIN_GEM");
		EventDelegate.Set(m_Again_Gem.onClick,()=>
		{
			GlobalModuleBase<ItemModule>.Instance.Gem -= iAgainGem;
			ResetBar();

			GlobalModuleBase<FacebookModule>.Instance.SendEvent(90029);
		});
		if(GlobalModuleBase<ItemModule>.Instance.Gem < iAgainGem)
		{
			m_Again_Gem.isEnabled = false;
		}
		m_Again_Label1.text = UITool.GetUIText(60016,iAgainGem.ToString());
		m_Again_Label2.text = UITool.GetUIText(60017,GlobalModuleBase<ItemModule>.Instance.Gem.ToString());
		// The ad retry is offered only if an interstitial is already loaded. ResetBar runs from
		// the ad's callback.
		if(GlobalModuleBase<AdmobController>.Instance.CheckAdLoad())
		{
			EventDelegate.Set(m_Again_Ad.onClick,()=>
			{
				GlobalModuleBase<FacebookModule>.Instance.SendEvent(90030);
				GlobalModuleBase<AdmobController>.Instance.ShowInterstitialAd(
					(object a, System.EventArgs b) =>
					{
						ResetBar();
					});
			});
		}
		else
		{
			m_Again_Ad.isEnabled = false;
		}
		EventDelegate.Set(m_Again_Cancel.onClick,()=>
		{
			m_Phase = _Phase._End;
		});
		Debug.Log(string.Format("m_ResultNum = {0},{1},{2}",m_ResultNum[0],m_ResultNum[1],m_ResultNum[2]));
	}

	/// <summary>
	/// Replaces this panel with a fresh copy, whose Start rolls again and advances the pity
	/// counters again. m_Again is read only when that round finishes, so setting it right after
	/// loading is in time.
	/// </summary>
	private void ResetBar()
	{
		UITool.DestroyPanel(this.gameObject);
		UIPanel panel = UITool.LoadPanel("Panel_GetReward", null);
		Panel_GetReward detail = panel.GetComponent<Panel_GetReward>();
		if(null != detail) 
		{
			detail.m_Again = true;
		}
	}

	/// <summary>
	/// A missing config key keeps the array's current value as the fallback.
	/// </summary>
	private void InitialRate()
	{
		if(ms_bInitialRate) 
			return;
		
		ms_Rate_Array[0].Second = TorroRixTool.GetValueFloat("SLOTS_EMPTY_RATIO",ms_Rate_Array[0].Second);
		ms_Rate_Array[1].Second = TorroRixTool.GetValueFloat("SLOTS_MP_RATIO",ms_Rate_Array[1].Second);
		ms_Rate_Array[2].Second = TorroRixTool.GetValueFloat("SLOTS_COIN_RATIO",ms_Rate_Array[2].Second);
		ms_Rate_Array[3].Second = TorroRixTool.GetValueFloat("SLOTS_DIAMOND_RATIO",ms_Rate_Array[3].Second);
		ms_Rate_Array[4].Second = TorroRixTool.GetValueFloat("SLOTS_GIFT_RATIO",ms_Rate_Array[4].Second);
		ms_bInitialRate = true;
	}

	private void Update()
	{
		if(m_Phase == _Phase._Begin)
		{
			m_CountdownTime -= Time.deltaTime;
			if(m_CountdownTime > 0.0f)
			{
				// Shows whole seconds rounded up: 9.3 remaining shows 10, and 0.2 shows 1.
				m_CountdownTimeLabel.text = ((int)m_CountdownTime + 1).ToString();
			}
			else
			{
				// StopSlot switches to _Running, so this branch runs only once after the timer
				// expires.
				StopSlot();
				m_CountdownTimeLabel.text = "0";
				m_Title.text = UITool.GetUIText(60007);
			}
		}
		else if(m_Phase == _Phase._Running)
		{
			m_Time += Time.deltaTime;
			// Reels stop one after another, reel i at (i+1)×0.5 s: 0.5, 1.0 and 1.5 s for three
			// reels. bAllStop stays true only after the last reel's time has passed.
			float fOnceTime = 0.5f;
			bool bAllStop = true;
			for(int i = 0; i < m_SlotController.Length; ++i)
			{
				if(m_Time >= (i+1) * fOnceTime)
				{
					m_SlotController[i].m_bStop = true;
				}
				else
				{
					bAllStop = false;
				}
			}
			if(bAllStop)
			{
				// A miss adds no effect, so the pool stays empty and _PlayFX moves on at the next
				// frame, because CheckFXEnd returns true for an empty pool.
				if(Result._Nothing != m_Result)
				{
					FXCoutroller fx = FXCoutroller.CreateFX("effect_slotflashbox");
					if(null != fx)
					{
						m_FXPool.Add(fx);
					}
				}
				m_Phase = _Phase._PlayFX;
				switch(m_Result)
				{
					case Result._Nothing:
					m_Title.text = UITool.GetUIText(60008);
					break;
					case Result._Heart:
					m_Title.text = UITool.GetUIText(60009);
					break;
					case Result._Money:
					m_Title.text = UITool.GetUIText(60010);
					break;
					case Result._Gem:
					m_Title.text = UITool.GetUIText(60011);
					break;
					case Result._Gift:
					m_Title.text = UITool.GetUIText(60012);
					break;
				}
			}
		}
		else if(m_Phase == _Phase._PlayFX)
		{
			if(CheckFXEnd()) 
			{
				ClearFX();
				m_OK.isEnabled = true;
				m_RewardIcon.gameObject.SetActive(true);
				m_RewardNum.gameObject.SetActive(true);
				switch(m_RewardData.m_Type)
				{
					// Item and gadget rewards play the gift-box animation first. The gift icon is
					// set now but stays hidden until the box opens.
					case ItemModule.RewardType._Item:
					{
						m_RewardIcon.SetItem(m_RewardData.m_ID);
						m_GiftItemPanel.gameObject.SetActive(true);
						m_GiftIcon.SetItem(m_RewardData.m_ID);
						m_GiftIcon.gameObject.SetActive(false);
						m_Phase = _Phase._GiftBox;
					}
					break;
					case ItemModule.RewardType._Gadget:
					{
						m_RewardIcon.SetGarget(m_RewardData.m_ID,0);
						m_GiftItemPanel.gameObject.SetActive(true);
						m_GiftIcon.SetGarget(m_RewardData.m_ID,0);
						m_GiftIcon.gameObject.SetActive(false);
						m_Phase = _Phase._GiftBox;
					}
					break;
					case ItemModule.RewardType._Morale:    
					m_RewardIcon.SetMorale();
					m_Phase = _Phase._GetReward;
					break;
					case ItemModule.RewardType._Money:
					m_RewardIcon.SetMoneyIcon();
					m_Phase = _Phase._GetReward;
					break;
					case ItemModule.RewardType._Gem:
					m_RewardIcon.SetGemIcon();
					m_Phase = _Phase._GetReward;
					break;
					// Any other type shows no icon or count and turns OK into a leave button.
					default:
					m_RewardIcon.gameObject.SetActive(false);
					m_RewardNum.gameObject.SetActive(false);
					m_OK.normalSprite = "button_leave";
					m_Phase = _Phase._GetReward;
					break;
				}
				m_RewardNum.text = "+" + m_RewardData.m_Count.ToString();

				if( Result._Nothing != m_Result)
				{
					m_Title.text = UITool.GetUIText(60013);
				}
			}
		}
		else if(m_Phase == _Phase._GiftBox)
		{
			// Step 0 spawns the opening effect. Step 1 waits for it to end, then adds the halo and
			// the looping box. Step 2 waits for the gift button handler set in Start.
			switch(m_GiftFXPhase)
			{
				case 0:
				{
					FXCoutroller fx = FXCoutroller.CreateFX("effect_slotopengift");
					if(null != fx)
					{
						m_FXPool.Add(fx);
					}
					m_GiftFXPhase = 1;
				}
				break;
				case 1:
				{
					if(CheckFXEnd())
					{
						GameObject haloPrefab = Resources.Load<GameObject>("Data/FX/UI_Prefab/effect_slotgifthalo");
						if(null != haloPrefab)
						{
							GameObject halo = Instantiate(haloPrefab) as GameObject;
							UITexture[] haloTextures = halo.GetComponentsInChildren<UITexture>(true);
							UITexture giftTexture = m_GiftIcon.GetComponent<UITexture>();
							// Halo textures are drawn one depth below the gift icon so the icon
							// stays on top.
							if(null != haloTextures && null != giftTexture)
							{
								foreach(UITexture tex in haloTextures)
								{
									tex.depth = giftTexture.depth - 1;
								}
							}
							halo.transform.SetParent(m_GiftItemPanel.transform,false);
						}

						// Kept outside m_FXPool, so ClearFX and CheckFXEnd ignore it. It is
						// destroyed by the gift button or in _End.
						m_BoxFX = FXCoutroller.CreateFX("effect_slotopengiftb");
						if(null != m_BoxFX) 
						{
							m_BoxFX.m_Loop = true;
						}

						m_GiftFXPhase = 2;

						m_GiftIcon.gameObject.SetActive(true);
					}
				}
				break;
			}
		}
		else if(m_Phase == _Phase._End)
		{
			if(null != m_BoxFX)
				NGUITools.Destroy(m_BoxFX.gameObject);
			TimeModule.m_PauseCheck--;
			UITool.LoadLevel("new_01");
		}
	}

	private void StopSlot()
	{
		// Only the first call has an effect, so pressing the button and the countdown running out
		// cannot restart the reels.
		if(m_Phase != _Phase._Begin)
			return;
		
		m_Phase = _Phase._Running;
		m_Pole.Play();
		m_PoleTip.gameObject.SetActive(false);
	}

	/// <summary>
	/// Called by OK and acts only in _GetReward, so earlier clicks do nothing. A miss shows the
	/// retry panel, or goes to _End if this is already the retry round. A win opens
	/// Panel_RewardDetail, and the same choice is made when that panel closes. OK is then disabled
	/// so the prize cannot be claimed twice.
	/// </summary>
	private void GetReward()
	{
		if(m_Phase != _Phase._GetReward)
			return;
		ClearFX();

		if(m_Result == Result._Nothing)
		{
			if(m_Again)
			{
				m_Phase = _Phase._End;
			}
			else
			{
				m_Panel_Again.gameObject.SetActive(true);
				m_Title.text = UITool.GetUIText(60014);
			}
			m_OK.isEnabled = false;
		}
		else
		{
			UIPanel panel = UITool.LoadPanel("Panel_RewardDetail", null);
			if(null != panel)
			{
				Panel_RewardDetail detail = panel.GetComponent<Panel_RewardDetail>();
				if(null != detail)
				{
					detail.SetType(Panel_RewardDetail._TYPE._Bonus);
					// AddReward drops a zero count, for example a coin reward when
					// SLOTS_COIN_TIMES is left at 1.0.
					detail.AddReward(m_RewardData.m_Type,m_RewardData.m_ID,m_RewardData.m_Count);
					detail.m_OnExit = ()=>
					{
						if(m_Again)
						{
							m_Phase = _Phase._End;
						}
						else
						{
							m_Panel_Again.gameObject.SetActive(true);
							m_Title.text = UITool.GetUIText(60014);
						}
					};
				}
			}
			m_OK.isEnabled = false;
		}
	}

	public Result GetResult()
	{
		return m_Result;
	}

	/// <summary>
	/// Returns the internal array itself, not a copy.
	/// </summary>
	public int[] GetResultNum()
	{
		return m_ResultNum;
	}

	/// <summary>
	/// Decides the round in order: pity counters, a weighted roll, and for a gift a second roll in
	/// the mission's gift table. It then fills the reel symbols and the reward amount.
	/// </summary>
	private void ComputResult()
	{
		// Both counters live on MissionModule, so they carry across rounds. With the default of 9,
		// the ninth spin since the last gem is forced to Gem. The gift check runs second, so if
		// both trip on the same spin, Gift wins.
		++GlobalModuleBase<MissionModule>.Instance.m_SlotGemCounter;
		++GlobalModuleBase<MissionModule>.Instance.m_SlotGiftCounter;
		if(GlobalModuleBase<MissionModule>.Instance.m_SlotGemCounter >= TorroRixTool.GetValueInt("SLOTS_DIAMOND_INSURANCE",9))
		{
			GlobalModuleBase<MissionModule>.Instance.m_SlotGemCounter = 0;
			m_Result = Result._Gem; 
		}
		if(GlobalModuleBase<MissionModule>.Instance.m_SlotGiftCounter >= TorroRixTool.GetValueInt("SLOTS_GIFT_INSURANCE",16))
		{
			GlobalModuleBase<MissionModule>.Instance.m_SlotGiftCounter = 0;
			m_Result = Result._Gift; 
		}

		if(Result._Nothing == m_Result)
		{
			float range = 0.0f;
			foreach(Pair<Result,float> p in ms_Rate_Array)
			{
				range += p.Second;
			}
			// Cumulative pick over the total weight. With defaults 30, 30, 35, 4, 1 the bounds are
			// 30, 60, 95, 99 and 100. A roll of 62 falls in (60,95] and gives Money, and a roll of
			// exactly 0 gives the first entry because the test is <=.
			float randNum = UnityEngine.Random.Range(0.0f,range);
			float temp = 0.0f;
			foreach(Pair<Result,float> p in ms_Rate_Array)
			{
				temp += p.Second;
				if(randNum <= temp)
				{
					m_Result = p.First;
					break;
				}
			}

			// A gem or gift won by chance also resets its pity counter.
			if(Result._Gem == m_Result)
			{
				GlobalModuleBase<MissionModule>.Instance.m_SlotGemCounter = 0;
			}
			else if(Result._Gift == m_Result)
			{
				GlobalModuleBase<MissionModule>.Instance.m_SlotGiftCounter = 0; 
			}
		}
		MISSION mission = GlobalModuleBase<MissionModule>.Instance.GetCurMissionData();
		if(Result._Gift == m_Result && null != mission)
		{
			SLOTS_GIFT slots_gift = ConstDataManager.Instance.GetRow<SLOTS_GIFT>(mission.n_Reward_Box);
			if(null != slots_gift)
			{
				// The sixth entry is the gadget. If it is already owned its ID becomes 0, which
				// leaves it out of both the total and the pick.
				bool bGadgetOwned = (null != GlobalModuleBase<ItemModule>.Instance.GetGadget(slots_gift.n_GIFT_6));
				Pair<int,int>[] pair = new Pair<int, int>[]
				{
					new Pair<int,int>(slots_gift.n_GIFT_1,slots_gift.n_CHANCE_1),
					new Pair<int,int>(slots_gift.n_GIFT_2,slots_gift.n_CHANCE_2),
					new Pair<int,int>(slots_gift.n_GIFT_3,slots_gift.n_CHANCE_3),
					new Pair<int,int>(slots_gift.n_GIFT_4,slots_gift.n_CHANCE_4),
					new Pair<int,int>(slots_gift.n_GIFT_5,slots_gift.n_CHANCE_5),
					new Pair<int,int>(bGadgetOwned ? 0 : slots_gift.n_GIFT_6,slots_gift.n_CHANCE_6)
				};
				int temp = 0;
				foreach(Pair<int,int> p in pair)
				{
					if(0 == p.First) continue;
					temp += p.Second;
				}
				// Integer Range excludes the upper bound, so the roll is 0 to total−1. With
				// weights 50, 30, 20 on three nonzero IDs the total is 100; a roll of 65 fails
				// below 50, passes below 80 and picks the second entry.
				int iGiftRoll = UnityEngine.Random.Range(0,temp);
				
				temp = 0;
				for(int i=0;i<6;++i)
				{
					if(0 == pair[i].First) continue;
					// The i==5 test makes the last entry a catch-all when its ID is nonzero.
					if(iGiftRoll < temp + pair[i].Second || i==5)
					{
						m_RewardData.m_Type = i<5 ? ItemModule.RewardType._Item : ItemModule.RewardType._Gadget;
						m_RewardData.m_ID = pair[i].First;
						m_RewardData.m_Count = 1;
						break;
					}
					temp += pair[i].Second;
				}	
				// If no candidate was chosen, m_ID keeps its initial 0, for example when every ID
				// is 0, and the round becomes a miss.
				if(0 == m_RewardData.m_ID)
				{
					m_Result = Result._Nothing;
				}
			}
		}
			
		if(Result._Nothing != m_Result)
		{
			for(int i=0;i<m_ResultNum.Length;++i)
			{
				// A win shows the same symbol on every reel, using the enum value as the symbol
				// index.
				m_ResultNum[i] = (int)m_Result;
			}
			if(null != mission)
			{
				switch(m_Result)
				{
					case Result._Gem:
					{
						m_RewardData.m_Type = ItemModule.RewardType._Gem;
						m_RewardData.m_Count = TorroRixTool.GetValueInt("SLOTS_DIAMOND_AMOUNT",0);;
					}
					break;
					case Result._Money:
					{
						// The config value is a total multiplier, so only the extra part is
						// granted. SLOTS_COIN_TIMES 1.5 with n_Reward_Coin 200 gives 0.5 × 200 =
						// 100 coins; the int cast truncates.
						float fTimes = TorroRixTool.GetValueFloat("SLOTS_COIN_TIMES",1.0f) - 1.0f;
						m_RewardData.m_Type = ItemModule.RewardType._Money;
						m_RewardData.m_Count = (int)(fTimes * mission.n_Reward_Coin);
					}
					break;
					case Result._Heart:
					{
						float fTimes = TorroRixTool.GetValueFloat("SLOTS_MP_TIMES",1.0f) - 1.0f;
						m_RewardData.m_Type = ItemModule.RewardType._Morale;
						m_RewardData.m_Count = (int)(fTimes * mission.n_Reward_MP);
					}
					break;
				}
			}
		}
		else
		{	
			//Random index slot machine icon
			int length = ms_Rate_Array.Length - 1;
			// On a miss, length is 4, so Range(0,length-1) gives 0 to 2. Gift's symbol never
			// appears on a miss.
			for(int i=0;i<m_ResultNum.Length;++i)
			{
				if(i<m_ResultNum.Length-1)
				{
					m_ResultNum[i] = UnityEngine.Random.Range(0,length-1);
				}
				else
				{
					bool eq = true;
					for(int j = 1;j<i;++j)
					{
						if(m_ResultNum[0] != m_ResultNum[j])
						{
							eq = false;
							break;
						}
					}
					// If the earlier reels match, the last one draws 0 or 1 and is bumped by one
					// on a clash, so it always differs. For example, with earlier reels both 1, a
					// draw of 1 becomes 2. A miss therefore never shows three equal symbols.
					if(eq)
					{
						m_ResultNum[i] = UnityEngine.Random.Range(0,length-2);
						if(m_ResultNum[i] == m_ResultNum[0])
							++m_ResultNum[i];
					}
					else
					{
						m_ResultNum[i] = UnityEngine.Random.Range(0,length-1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Effects whose end gates _PlayFX and gift-box step 1. ClearFX destroys them.
	/// </summary>
	private List<FXCoutroller> m_FXPool = new List<FXCoutroller>();
	private SlotController[] m_SlotController;
	[SerializeField] private UILabel m_Title;
	
	[SerializeField] private ItemIconComponent m_RewardIcon;
	[SerializeField] private UILabel m_RewardNum;
	[SerializeField] private ItemIconComponent m_GiftIcon;
	[SerializeField] private AnimateTexture m_Pole;
	[SerializeField] private UILabel m_CountdownTimeLabel;
	[SerializeField] private UIPanel m_GiftItemPanel;
	
	[SerializeField] private UIPanel m_Panel_Again;
	[SerializeField] private UIButton m_Again_Gem;
	[SerializeField] private UIButton m_Again_Ad;
	[SerializeField] private UIButton m_Again_Cancel;
	[SerializeField] private UILabel m_Again_Label1;
	[SerializeField] private UILabel m_Again_Label2;
	[SerializeField] private UISprite m_PoleTip;
	
	/// <summary>
	/// Gift-box step: 0 not started, 1 opening effect playing, 2 opened and waiting for the gift
	/// button.
	/// </summary>
	private int m_GiftFXPhase = 0;
	private FXCoutroller m_BoxFX;
	void ClearFX()
	{
		foreach(FXCoutroller fx in m_FXPool)
		{
			if(null != fx)
			{
				NGUITools.Destroy(fx.gameObject);
			}
		}
		m_FXPool .Clear();
	}
	/// <summary>
	/// Returns true when every live effect reports IsEnd. Null entries and an empty pool count as
	/// finished.
	/// </summary>
	bool CheckFXEnd()
	{
		foreach(FXCoutroller fx in m_FXPool)
		{
			if(null != fx)
			{
				if(!fx.IsEnd())
					return false;
			}
		}
		return true;
	}


	/// <summary>
	/// Prize for this round: filled by ComputResult and read when the prize is revealed and
	/// granted. m_ID starts at 0, which ComputResult uses to detect an empty gift roll.
	/// </summary>
	private Panel_RewardDetail.Reward m_RewardData = new Panel_RewardDetail.Reward();
}
