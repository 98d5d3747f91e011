/*
 * Shop list of gadgets bought with the sticker stored in ItemModule.m_SelectStickerID. UpdateList
 * rebuilds the scroll grid from the constant gadget pool, keeping entries for that sticker that
 * are neither shop-hidden nor already owned, sorted by coin price. The grid is padded with empty
 * cells up to six, and the left/right buttons scroll it by one cell width. ms_Instance exposes the
 * live panel, and closing it asks Panel_SelectPointType to refresh its counters.
 */
using UnityEngine;
using System.Collections.Generic;
using BBData;
using TorroRix;

public class Panel_GoodList : MonoBehaviour {

	private int m_PointID = 0;

	[SerializeField]
	PointExchangeInfo m_Info;

	[SerializeField]
	UIScrollView m_ScrollView;

	[SerializeField]
	GameObject m_ListData;
	[SerializeField]
	GameObject m_ListData_Empty;
	[SerializeField]
	UIButton m_Button_L;
	[SerializeField]
	UIButton m_Button_R;

	[SerializeField]
	UILabel m_Label_Empty;

	/// <summary>
	/// Set in Start after the first UpdateList, and cleared in OnDestroy only if it still points at
	/// this panel.
	/// </summary>
	public static Panel_GoodList ms_Instance;

	// Use this for initialization
	void Start () {
		m_ListData.SetActive(false);
		m_ListData_Empty.SetActive(false);
		UITool.InitialPanel(gameObject);
		m_PointID = GlobalModuleBase<ItemModule>.Instance.m_SelectStickerID;
		m_Info.SetPointID( m_PointID );
		UpdateList();
		ms_Instance = this;

		GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_GoodList");
	}

	void OnDestroy(){
		if( this == ms_Instance ){
			ms_Instance = null;
		}
		if( Panel_SelectPointType.ms_Instance != null ){
			Panel_SelectPointType.ms_Instance.UpdateData();
		}
	}

	public void UpdateList()
	{
		//清乾淨
		int iCount = 0;
		UIGrid grid = m_ScrollView.GetComponentInChildren<UIGrid>();
		if( grid == null ){
			return ;
		}
		// Old rows are destroyed first so that repeated calls do not stack duplicates.
		UITool.DestroyChild( grid.transform ) ;


		List<ItemModule.GADGET_EX> pool = new List<ItemModule.GADGET_EX>();
		foreach( KeyValuePair<int , ItemModule.GADGET_EX> e in GlobalModuleBase<ItemModule>.Instance.m_GadgetConstPool ){

			if( e.Value.m_Const.n_Sticker != m_PointID ){
				continue;
			}

			if( e.Value.m_Flag.CheckByBit( (int)ItemModule.GADGET_EX._FLAG._ShopHide ) ){
				continue;
			}

			if( GlobalModuleBase<ItemModule>.Instance.m_GadgetPool.ContainsKey( e.Key ) ){
				continue;
			}

			pool.Add(e.Value);
		}

		// Ascending by n_Sticker_Coin, so the cheapest gadget comes first.
		pool.Sort((ItemModule.GADGET_EX a , ItemModule.GADGET_EX b)=>{ return a.m_Const.n_Sticker_Coin.CompareTo(b.m_Const.n_Sticker_Coin); } );

		foreach( ItemModule.GADGET_EX iter in pool  ){
			
			GameObject obj = (GameObject) Instantiate( m_ListData );
			obj.SetActive(true);
			GoodListData script = obj.GetComponent<GoodListData>();
			
			// iCount counts only clones that carry GoodListData.
			if( script == null )
			{
				continue;
			}
			
			obj.transform.SetParent(grid.transform,false);
			
			// iCount passes each row its position in the sorted list.
			script.SetGadget( iter , iCount , gameObject );
			
			iCount ++;
			
		}

		// With three real rows, three empty cells are added; with six or more, none are.
		for( int i = iCount ; i < 6 ; ++ i ){

			GameObject obj = (GameObject) Instantiate( m_ListData_Empty );
			obj.SetActive(true);

			obj.transform.SetParent(grid.transform,false);
		}

		// The empty-state label is shown only when no gadget qualifies.
		m_Label_Empty.gameObject.SetActive(iCount == 0 );

		grid.Reposition();

		m_ScrollView.ResetPosition();


		// A click is ignored while a SpringPanel animation is still running; otherwise the view
		// springs 233 units to the right at strength 25 and is then clamped inside its bounds. Set
		// replaces any earlier handler, so calling UpdateList again does not stack clicks.
		EventDelegate.Set( m_Button_L.onClick , delegate (){
			SpringPanel pan = m_ScrollView.GetComponent<SpringPanel>();
			if( pan != null && pan.enabled ){
				return;
			}
			Vector3 tarPos = m_ScrollView.transform.localPosition + new Vector3(  1 * 233.0f , 0.0f , 0.0f );
			SpringPanel c = SpringPanel.Begin( m_ScrollView.gameObject , tarPos , 25.0f);  
			if( c != null ){
				c.onFinished = delegate (){
					
					m_ScrollView.RestrictWithinBounds(false); 
				};
			}

		});

		EventDelegate.Set( m_Button_R.onClick , delegate (){
			SpringPanel pan = m_ScrollView.GetComponent<SpringPanel>();
			if( pan != null && pan.enabled ){
				return;
			}
			// Mirror of the left button: -233 units scrolls the other way.
			Vector3 tarPos = m_ScrollView.transform.localPosition + new Vector3(  -1 * 233.0f , 0.0f , 0.0f );
			SpringPanel c = SpringPanel.Begin( m_ScrollView.gameObject , tarPos , 25.0f);  
			if( c != null ){
				c.onFinished = delegate (){
					
					m_ScrollView.RestrictWithinBounds(false); 
				};
			}
			
		});

	}

}
