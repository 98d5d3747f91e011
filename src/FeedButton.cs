/*
 * Shows a temporary feed button for one gadget. A click spends one feed item to raise the gadget's
 * feed value, or opens a buy panel when none are left. Start destroys any earlier instance, so
 * only one exists at a time, and the static SetPlay lets other code pause its self-destruct timer.
 * SetData must give a non-null gadget before the first Update, because UpdateCount reads that
 * gadget's feed thresholds.
 */
using UnityEngine;

public class FeedButton : MonoBehaviour
{
	private static FeedButton ms_Instance = null;
	
	float m_Time = 0;
	[SerializeField]
	float m_DisplayTime = 3f;
	int m_FeedItemID = 0;
	ItemModule.GadgetData m_GadgetData = null;
	
	[SerializeField]
	UIButton m_Button = null;
	[SerializeField]
	UILabel m_Count = null;
	
	[SerializeField]
	UISprite m_Progress = null;
	[SerializeField]
	UILabel m_Label_Feed = null;
	GadgetAnimateController m_GadgetCoutroller = null;
	bool m_Play = true;
	int m_CurCount = -1;

	void Start()
	{
		if(ms_Instance != null){
			NGUITools.Destroy(ms_Instance.gameObject);
		}
		ms_Instance = this;
		
		EventDelegate.Set(m_Button.onClick, delegate() {
			int count = GlobalModuleBase<ItemModule>.Instance.GetItemCount(m_FeedItemID);
			if(count > 0){
				if(m_GadgetData != null){
					// Status is read before feeding so the growth effect plays only when this feed
					// raises it.
					int iLvOld = m_GadgetData.GetStatus();
					GlobalModuleBase<ItemModule>.Instance.AddItem(m_FeedItemID, -1);
					m_GadgetData.m_FeedValue++;
					m_GadgetData.m_Time = 0;
					GlobalModuleBase<AchievementModule>.Instance.AddCounter(AchievementCounterType.Effort_FeedGadget, 1);
					if(m_GadgetCoutroller != null){
						if(m_GadgetData.GetStatus() > iLvOld){
							FXCoutroller.CreateFX("effect_growup", gameObject);
						}else{
							FXCoutroller.CreateFX("effect_feed", gameObject);
						}
					}
				}
				ResetTime();
			}else{
				// With no items left the buy panel opens and m_Play turns false, so the button
				// stays until SetPlay(true) is called or it is destroyed.
				UIPanel panel = UITool.LoadPanel("Panel_BuyFeedItem", Panel_Main.Instance == null ? null : Panel_Main.Instance.gameObject);
				Panel_BuyFeedItem pn = panel.GetComponent<Panel_BuyFeedItem>();
				if(pn != null){
					pn.ItemID = m_FeedItemID;
				}
				ResetTime();
				m_Play = false;
			}
		});
		m_Progress.gameObject.SetActive(false);
	}
	
	void Update()
	{
		if(m_Play == true)
		{
			// The timer counts up while below m_DisplayTime and destroys the button on reaching
			// it, after 3 seconds by default; each click restarts it through ResetTime.
			if(m_Time < m_DisplayTime){
				m_Time += Time.deltaTime;
				if(m_Time >= m_DisplayTime){
					NGUITools.Destroy(gameObject);
				}
			}
		}
		UpdateCount();
	}
	
	void OnDestroy()
	{
		if(ms_Instance == this)
		{
			ms_Instance = null;
		}
	}
	
	public void ResetTime()
	{
		m_Time = 0;
	}
	
	public void SetData(int feeditem, ItemModule.GadgetData gadget, GadgetAnimateController kGadgetCoutroller)
	{
		m_FeedItemID = feeditem;
		m_GadgetData = gadget;
		m_GadgetCoutroller = kGadgetCoutroller;
		if(m_FeedItemID != 0){
			TorroRix.ITEM_DATA data = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.ITEM_DATA>(m_FeedItemID);
			if(data != null){
				m_Button.normalSprite = data.s_ICON;
			}
		}
	}
	
	void UpdateCount()
	{
		int count = GlobalModuleBase<ItemModule>.Instance.GetItemCount(m_FeedItemID);
		// Redraws only when the item count changed; m_CurCount starts at -1, so the first Update
		// always draws.
		if(m_CurCount == count)
			return;
		m_CurCount = count;
		m_Count.text = count.ToString();
		
		int target = 0;
		// Progress is shown per stage. With thresholds 5 and 12 and a feed value of 7, the second
		// branch shows 7-5=2 out of 12-5=7, as 02/07.
		if( m_GadgetData.m_FeedValue < m_GadgetData.m_ConstEX.m_Const.n_Feed_Count_1)
		{
			count = m_GadgetData.m_FeedValue;
			target = m_GadgetData.m_ConstEX.m_Const.n_Feed_Count_1;
			m_Progress.gameObject.SetActive(true);
		}
		else if( m_GadgetData.m_FeedValue < m_GadgetData.m_ConstEX.m_Const.n_Feed_Count_2)
		{
			count = m_GadgetData.m_FeedValue - m_GadgetData.m_ConstEX.m_Const.n_Feed_Count_1;
			target = m_GadgetData.m_ConstEX.m_Const.n_Feed_Count_2-
				m_GadgetData.m_ConstEX.m_Const.n_Feed_Count_1;
			m_Progress.gameObject.SetActive(true);
		}
		else
		{
			m_Progress.gameObject.SetActive(false);
		}
		m_Progress.fillAmount = (float)count/target;
		m_Label_Feed.text = string.Format("{0:00}/{1:00}", count,target);
	}

	public static void SetPlay(bool b)
	{
		if(ms_Instance != null){
			ms_Instance.m_Play = b;
		}
	}
}
