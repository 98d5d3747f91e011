/*
 * Exchange screen that trades eight of the selected sticker item plus coins for a gadget. Start
 * builds m_GadgetPool from constant gadgets matching m_SelectStickerID, excluding shop-hidden and
 * owned ones, and sorts it by price. It then shows the sticker stock and the page set by
 * InitialPage, or page 0. SetPage shows one gadget per page at a preview level and rebinds the
 * exchange button to that gadget; the left, right and level-up buttons all call SetPage.
 */
using UnityEngine;
using System.Collections.Generic;
using BBData;
using TorroRix;

public class Panel_PointExchange : MonoBehaviour {

	public System.Action m_OnBuyAction;

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_MoneyLabel;
	[SerializeField]
	UILabel m_BriefLabel;
	[SerializeField]
	UIGrid m_PointGrid;
	[SerializeField]
	ItemIconComponent m_PointIcon;

	[SerializeField]
	UIButton m_Button_L;
	[SerializeField]
	UIButton m_Button_R;
	[SerializeField]
	UIButton m_Button_LevelUp;
	[SerializeField]
	UIButton m_Button_Exchange;


	[SerializeField]
	ItemIconComponent m_GadgetIcon;

	[SerializeField]
	PointExchangeInfo m_Info;

	/// <summary>
	/// Holds constant rows only; its sorted order gives the page index used by SetPage.
	/// </summary>
	List<TorroRix.GADGET> m_GadgetPool = new List<TorroRix.GADGET>();

	void Awake(){
		UITool.InitialPanel(gameObject);
		// Hidden until UpdateSticker has set its item, since it is the template cloned into the
		// grid.
		m_PointIcon.gameObject.SetActive(false);
		EventDelegate.Set( m_Button_L.onClick , delegate (){
			SetPage( m_Page - 1 , 0 );
		});
		EventDelegate.Set( m_Button_R.onClick , delegate (){
			SetPage( m_Page + 1 , 0 );
		});

		EventDelegate.Set( m_Button_LevelUp.onClick , delegate (){
			SetPage( m_Page , m_Level + 1 );
		});

	}

	// Use this for initialization
	void Start () {

		int point = GlobalModuleBase<ItemModule>.Instance.m_SelectStickerID;

		foreach( KeyValuePair<int , ItemModule.GADGET_EX> e in GlobalModuleBase<ItemModule>.Instance.m_GadgetConstPool ){

			if( e.Value.m_Const.n_Sticker != point ){
				continue;
			}
			
			if( e.Value.m_Flag.CheckByBit( (int)ItemModule.GADGET_EX._FLAG._ShopHide ) ){
				continue;
			}
			
			if( GlobalModuleBase<ItemModule>.Instance.m_GadgetPool.ContainsKey( e.Key ) ){
				continue;
			}
			
			m_GadgetPool.Add(e.Value.m_Const);
		}
		m_GadgetPool.Sort((TorroRix.GADGET a , TorroRix.GADGET b)=>{ return a.n_Sticker_Coin.CompareTo(b.n_Sticker_Coin); } );

		UpdateSticker();

		if( m_Page == -1 ){
			m_Page = 0;
		}
		SetPage(m_Page,0);
	}

	void UpdateSticker(){
		int point = GlobalModuleBase<ItemModule>.Instance.m_SelectStickerID;

		int iCount = GlobalModuleBase<ItemModule>.Instance.GetItemCount( point );
		m_PointIcon.gameObject.SetActive(true);
		m_PointIcon.SetItem( point );
		m_Info.SetPointID(point);
		// The grid shows at most eight icons, matching the eight stickers an exchange costs; with
		// 11 stickers, eight icons appear.
		if( iCount > 8 ){
			iCount = 8;
		}

		// The template is active while cloning so that the clones start active, and it is hidden
		// again afterwards.
		UITool.DestroyChild(m_PointGrid.transform);

		for( int i = 0 ; i < iCount ; ++ i ){
			GameObject obj = (GameObject) Instantiate( m_PointIcon.gameObject );
			obj.transform.SetParent( m_PointGrid.transform , false );
		}
		m_PointGrid.Reposition();
		m_PointIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// -1 means InitialPage was not called; Start then falls back to page 0.
	/// </summary>
	int m_Page = -1;

	int m_Level = 0;

	public void InitialPage(int page){
		m_Page = page;
	}

	
	void SetPage( int iPage , int lv ){

		// Out-of-range pages are ignored, so left on page 0 or right on the last page does
		// nothing, and an empty pool shows nothing.
		if( iPage < 0 || iPage >= m_GadgetPool.Count ){
			return;
		}

		m_Page = iPage;
		m_Level = lv;
		// Repeated level-up clicks cycle the level 0, 1, 2, 0.
		if( m_Level > 2 ){
			m_Level = 0;
		}

		TorroRix.GADGET gadget = m_GadgetPool[m_Page] ;

		int iStickerID = GlobalModuleBase<ItemModule>.Instance.m_SelectStickerID;
		int iCount = GlobalModuleBase<ItemModule>.Instance.GetItemCount( iStickerID );

		m_GadgetIcon.SetGarget( gadget.n_ID , m_Level );

		TorroRix.GADGET_TEXT gadgetText = ConstDataManager.Instance.GetRow<TorroRix.GADGET_TEXT> (gadget.n_ID);
		m_MoneyLabel.text = UITool.GetUIText((int)ItemModule.EUIString.NEED_MONEY , gadget.n_Sticker_Coin.ToString() );
		if( gadgetText != null ){
			m_NameLabel.text = gadgetText.s_Name;
			m_BriefLabel.text = gadgetText.s_Description;
		}



		m_Button_L.gameObject.SetActive( m_Page != 0 );
		m_Button_R.gameObject.SetActive(m_GadgetPool.Count > 0 && m_Page + 1 < m_GadgetPool.Count );
		// The level-up preview button is shown only when n_Tap_Break is 0.
		m_Button_LevelUp.gameObject.SetActive(gadget.n_Tap_Break == 0);
		// Enabled only when the gadget is not owned, at least eight stickers are held and the
		// coins cover the price, e.g. 9 stickers and 500 coins for a 300-coin gadget.
		m_Button_Exchange.isEnabled = !GlobalModuleBase<ItemModule>.Instance.m_GadgetPool.ContainsKey(gadget.n_ID) && iCount >= 8 
										&& GlobalModuleBase<ItemModule>.Instance.Money >= gadget.n_Sticker_Coin;



		EventDelegate.Set( m_Button_Exchange.onClick , delegate (){
			// The count and money are read again at click time, since the enabled state was
			// computed when the page was shown.
			int iCount2 = GlobalModuleBase<ItemModule>.Instance.GetItemCount( iStickerID );
			if( iCount2 >= 8 && GlobalModuleBase<ItemModule>.Instance.Money >= gadget.n_Sticker_Coin ){
				// The exchange consumes exactly eight stickers and the coin price, then grants the
				// gadget; the button is disabled because the gadget is now owned.
				GlobalModuleBase<ItemModule>.Instance.AddItem(iStickerID , -8 );
				GlobalModuleBase<ItemModule>.Instance.Money -= gadget.n_Sticker_Coin;
				GlobalModuleBase<ItemModule>.Instance.AddGadget(gadget.n_ID , string.Empty);
				UpdateSticker();
				m_Button_Exchange.isEnabled = false;
				FXCoutroller.CreateFX("effect_exchange",null);
                NotifyIcon.UpdateAllStatus();
				if( m_OnBuyAction != null ){
					m_OnBuyAction();
				}

				GlobalModuleBase<FacebookModule>.Instance.SendEvent( 90033 , gadget.n_ID );
			}
		});


	}

	// Update is called once per frame
	void Update () {
	
	}
}
