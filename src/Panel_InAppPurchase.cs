/*
 * Shop panel with three tabs. Pages 0 and 1 list up to three gem-priced goods from the GOOD_DATA
 * table, of types 2 and 1, and page 2 lists up to three store products from BillingModule bought
 * with real money. SetPage switches the tab's look, clears the grid and marks the list dirty.
 * Update then rebuilds the list, and on page 2 it waits until the product list has arrived.
 * OpenByPage loads the panel and sets the page that Start opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_InAppPurchase : MonoBehaviour
{
	[SerializeField]
	UISprite m_BG = null;
	[SerializeField]
	UIButton m_Exit = null;
	[SerializeField]
	UIButton m_PageBtn1 = null;
	[SerializeField]
	UIButton m_PageBtn2 = null;
	[SerializeField]
	UIButton m_PageBtn3 = null;
	int m_StartPage = 0;
	/// <summary>
	/// Starts at -1 so the first SetPage call from Start is never skipped as the current page.
	/// </summary>
	int m_Page = -1;
	
	[SerializeField]
	GameObject m_ListData1 = null;
	[SerializeField]
	GameObject m_ListData2 = null;
	[SerializeField]
	UIGrid m_Grid = null;
	bool m_DirtyList = false;
	/// <summary>
	/// Parser for a store product's description; UpdateList_InAppPurchase reads its fields 0, 3 and
	/// 4 as icon, count and brief.
	/// </summary>
	static TextArray ms_TextArray = new TextArray(";\n", null);
	/// <summary>
	/// Parser for a product title; only its first field is shown.
	/// </summary>
	static TextArray ms_ParseTitle = new TextArray("()", null);
	void Start()
	{
		m_ListData1.SetActive(false);
		m_ListData2.SetActive(false);
		
		EventDelegate.Set(m_PageBtn1.onClick, delegate() {
			SetPage(0);
		});
		EventDelegate.Set(m_PageBtn2.onClick, delegate() {
			SetPage(1);
		});
		EventDelegate.Set(m_PageBtn3.onClick, delegate() {
			SetPage(2);
		});
		
		EventDelegate.Set(m_Exit.onClick, delegate() {
			UITool.DestroyPanel(gameObject);
		});
		SetPage(m_StartPage);
	}
	
	void Update()
	{
		// Page 2 stays dirty until BillingModule has a product list, so its rows appear on the
		// first frame after the store replies.
		if(m_DirtyList){
			if(m_Page == 0){
				UpdateList_ConstGood(2);
				m_DirtyList = false;
			}else if(m_Page == 1){
				UpdateList_ConstGood(1);
				m_DirtyList = false;
			}else if(m_Page == 2){
				if(GlobalModuleBase<BillingModule>.Instance.m_IAPGoodList != null){
					UpdateList_InAppPurchase();
					m_DirtyList = false;
				}
			}
		}
	}
	
	public void SetPage(int page)
	{
		if(m_Page == page) return;
		m_Page = page;
		UISprite btn1 = m_PageBtn1.GetComponent<UISprite>();
		UISprite btn2 = m_PageBtn2.GetComponent<UISprite>();
		UISprite btn3 = m_PageBtn3.GetComponent<UISprite>();
		if(page == 0){
			m_BG.spriteName = "blue_BG";
			// The selected tab is raised to depth 2 so it draws above the other two.
			btn1.depth = 2;
			btn2.depth = 0;
			btn3.depth = 0;
		}else if(page == 1){
			m_BG.spriteName = "blue_BG";
			btn1.depth = 0;
			btn2.depth = 2;
			btn3.depth = 0;
		}else if(page == 2){
			m_BG.spriteName = "yellow_BG";
			btn1.depth = 0;
			btn2.depth = 0;
			btn3.depth = 2;
			// Products are requested only while no list has arrived; a received list is reused.
			if(GlobalModuleBase<BillingModule>.Instance.m_IAPGoodList == null){
				GlobalModuleBase<BillingModule>.Instance.RequestGoodList();
			}
		}
		// Old rows are removed before the list is marked dirty, so a page switch never mixes the
		// rows of two pages.
		UITool.DestroyChild(m_Grid.transform);
		m_DirtyList = true;
		int adid = 90001;
		if(m_Page == 1){
			adid = 90003;
		}else if(m_Page == 2){
			adid = 90002;
		}
		GlobalModuleBase<FacebookModule>.Instance.SendEvent(adid);
	}
	
	void UpdateList_ConstGood(int type)
	{
		TorroRix.BBDataTable table = TorroRix.ConstDataManager.Instance.GetTable<TorroRix.GOOD_DATA>();
		if(table == null) return;
		List<TorroRix.GOOD_DATA> goodList = new List<TorroRix.GOOD_DATA>();
		foreach(var kvp in table.Rows){
			TorroRix.GOOD_DATA data = kvp.Value as TorroRix.GOOD_DATA;
			if(data == null) continue;
			if(data.n_TYPE == type){
				goodList.Add(data);
			}
			// Stops after three matches, in the order the table enumerates its rows.
			if(goodList.Count >= 3) break;
		}
		foreach(var good in goodList){
			GameObject go = Instantiate(m_ListData2) as GameObject;
			go.SetActive(true);
			TorroRix.GOOD_TEXT text = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.GOOD_TEXT>(good.n_ID);
			if(good.n_TYPE == 1){
				ItemIconComponent icon = go.GetComponentInChildren<ItemIconComponent>();
				if( icon != null )
					icon.SetItem(good.n_ITEM_ID);
			}
			SetIcon(go.transform.Find("Icon"), good.s_IMAGE);
			if(text != null){
				SetLabel(go.transform.Find("Title"), UITool.GetUIText(1009, text.s_Name));
				SetLabel(go.transform.Find("Brief"), UITool.GetUIText(1009, text.s_Description));
			}
			SetLabel(go.transform.Find("Count"), UITool.GetUIText(1009, "X" + good.n_SET_AMOUNT.ToString()));
			SetLabel(go.transform.Find("BuyBtn/BuyLabel"), UITool.GetUIText(1010, "X" + good.n_PRICE_DIAMOND.ToString()));
			bool enableBuy = GlobalModuleBase<ItemModule>.Instance.Gem >= good.n_PRICE_DIAMOND;
			Transform goBtn = go.transform.Find("BuyBtn");
			// Each row's callback captures its own local copy of the good.
			TorroRix.GOOD_DATA good_fix = good;
			SetButton(goBtn, enableBuy, delegate() {
				// Gems are checked again on click, since buying from another row may have spent
				// them after this button was enabled.
				if(GlobalModuleBase<ItemModule>.Instance.Gem < good_fix.n_PRICE_DIAMOND){
					return;
				}
				GlobalModuleBase<ItemModule>.Instance.Gem -= good_fix.n_PRICE_DIAMOND;
				GlobalModuleBase<ItemModule>.Instance.AddGood(good_fix.n_TYPE, good_fix.n_ITEM_ID, good_fix.n_SET_AMOUNT);
				// Disables only this row once the remaining gems can't pay for another; other rows
				// keep their state until the page is rebuilt.
				if(GlobalModuleBase<ItemModule>.Instance.Gem < good_fix.n_PRICE_DIAMOND){
					UIButton btn = goBtn.GetComponent<UIButton>();
					if(btn != null){
						btn.isEnabled = false;
					}
				}
				UIPanel panel = UITool.LoadPanel("Panel_RewardDetail");
				if(panel != null){
					Panel_RewardDetail detail = panel.GetComponent<Panel_RewardDetail>();
					if(detail != null){
						detail.SetInAppPurchase(true);
						detail.AddReward((ItemModule.RewardType)good_fix.n_TYPE, good_fix.n_ITEM_ID, good_fix.n_SET_AMOUNT);
					}
				}
				GlobalModuleBase<FacebookModule>.Instance.SendEvent(90001, good_fix.n_ID);
			});
			go.transform.SetParent(m_Grid.transform, false);
		}
		m_Grid.Reposition();
	}
	
	void UpdateList_InAppPurchase()
	{
		int count = GlobalModuleBase<BillingModule>.Instance.m_IAPGoodList.Length;
		if(count > 3) count = 3; //最多三筆
		for(int i=0; i<count; i++){
			// Declared inside the loop, so each buy callback captures its own product.
			StoreKitProduct good = GlobalModuleBase<BillingModule>.Instance.m_IAPGoodList[i];
			ms_TextArray.SetText(good.localizedDescription);
			GameObject go = Instantiate(m_ListData1) as GameObject;
			go.SetActive(true);
			SetIcon(go.transform.Find("Icon"), ms_TextArray.GetString(0, 0, string.Empty));
			ms_ParseTitle.SetText(good.localizedTitle);
			SetLabel(go.transform.Find("Title"), UITool.GetUIText(1009, ms_ParseTitle.GetString(0, 0, string.Empty)));
			SetLabel(go.transform.Find("Count"), UITool.GetUIText(1009, "X" + ms_TextArray.GetString(3, 0, string.Empty)));
			SetLabel(go.transform.Find("Brief"), UITool.GetUIText(1009, ms_TextArray.GetString(4, 0, string.Empty)));
			SetLabel(go.transform.Find("BuyBtn/BuyLabel"), UITool.GetUIText(1010, good.priceLocale + good.price));
			SetButton(go.transform.Find("BuyBtn"), true, delegate() {
				// Prevents a second purchase until BillingModule's success, failure or cancel
				// handler clears the flag.
				if(BillingModule.ms_Buying){
					return;
				}
				BillingModule.ms_Buying = true;
				StoreBinding.purchaseProduct(good.productIdentifier);
			});
			go.transform.SetParent(m_Grid.transform, false);
		}
		m_Grid.Reposition();
	}
	
	/// <summary>
	/// A missing child or component is skipped, so a row template can leave out any labelled child.
	/// </summary>
	void SetLabel(Transform t, string text)
	{
		if(t == null){
			return;
		}
		UILabel label = t.GetComponent<UILabel>();
		if(label != null){
			label.text = text;
		}
	}
	
	void SetIcon(Transform t, string icon)
	{
		if(t == null)
		{
			return;
		}
		UISprite iconSprite = t.GetComponent<UISprite>();
		if(iconSprite != null)
		{
			iconSprite.spriteName = icon;
		}
	}
	
	void SetButton(Transform t, bool enable, EventDelegate.Callback act)
	{
		if(t == null){
			return;
		}
		UIButton btn = t.GetComponent<UIButton>();
		if(btn != null){
			// Set replaces any earlier click handler rather than adding another.
			EventDelegate.Set(btn.onClick, act);
			btn.isEnabled = enable;
		}
	}
	
	public void SetStartPage(int page)
	{
		m_StartPage = page;
	}
	
	/// <summary>
	/// Start reads m_StartPage, so the page only takes effect if it is set before that Start runs;
	/// a missing panel or component does nothing.
	/// </summary>
	public static void OpenByPage(int page)
	{
		UIPanel panel = UITool.LoadPanel("Panel_InAppPurchase");
		if(panel == null) return;
		
		Panel_InAppPurchase pn = panel.GetComponent<Panel_InAppPurchase>();
		if(pn == null) return;
		
		pn.SetStartPage(page);
	}
}
