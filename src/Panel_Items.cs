/*
 * Inventory panel that lists each owned gadget from ItemModule.m_GadgetPool as a slot in a scroll
 * grid. Awake registers the static Instance and wires left/right buttons that scroll 259 units per
 * click. Start fills the grid, pads it with empty slots to at least six and to an even count, then
 * hides the templates. UpdateUsed, called by Panel_PlaceItem when it closes, asks each slot to
 * refresh its used state.
 */
using UnityEngine;
using BBData;
using TorroRix;

public class Panel_Items : MonoBehaviour {

	[SerializeField]
	GameObject m_ItemSlot;

	[SerializeField]
	GameObject m_EmptySlot;

	[SerializeField]
	UIButton m_Button_L;
	[SerializeField]
	UIButton m_Button_R;
	[SerializeField]
	UIScrollView m_ScrollView;

	[SerializeField]
	string[] m_ItemNameArray;

	/// <summary>
	/// Cleared in OnDestroy only when it still refers to this panel, so a newer instance is not
	/// unset.
	/// </summary>
	public static Panel_Items Instance = null;

	void Awake(){
		UITool.InitialPanel(gameObject);
		Instance = this;

		// Clicks are ignored while a spring scroll is running; RestrictWithinBounds on finish
		// pulls the view back if it moved past either end.
		EventDelegate.Set( m_Button_L.onClick , delegate (){
			SpringPanel pan = m_ScrollView.GetComponent<SpringPanel>();
			if( pan != null && pan.enabled ){
				return;
			}
			Vector3 tarPos = m_ScrollView.transform.localPosition + new Vector3(  1 * 259.0f , 0.0f , 0.0f );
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
			Vector3 tarPos = m_ScrollView.transform.localPosition + new Vector3(  -1 * 259.0f , 0.0f , 0.0f );
			SpringPanel c = SpringPanel.Begin( m_ScrollView.gameObject , tarPos , 25.0f);  
			if( c != null ){
				c.onFinished = delegate (){
					
					m_ScrollView.RestrictWithinBounds(false); 
				};
			}
			
		});


	}

	void OnDestroy(){
		if( Instance == this ){
			Instance = null;
		}
	}



	void Start () {

		Debug.Log("Panel_Items Start");
		UIGrid grid = m_ScrollView.GetComponentInChildren<UIGrid>();
		if( grid != null ){

			if( GlobalModuleBase<ItemModule>.Instance.m_GadgetPool.Count == 0 ){
				Debug.Log("Panel_Items Start NoItem");
			}

			// One slot is cloned per owned gadget, keyed by gadget ID.
			foreach( System.Collections.Generic.KeyValuePair<int , ItemModule.GadgetData> iter in GlobalModuleBase<ItemModule>.Instance.m_GadgetPool ){
				GameObject o = (GameObject) Instantiate( m_ItemSlot );
				o.transform.SetParent( grid.transform , false );
				o.gameObject.SetActive(true);
				MenuItemSlotComconment slot = o.GetComponent<MenuItemSlotComconment>();
				if( slot != null ){
					slot.SetItem( iter.Key );
				}
			}

			// Pads from the current child count up to six, e.g. a grid holding four slots gets two
			// empty ones.
			for( int i = grid.transform.childCount ; i < 6 ; ++ i ){
				GameObject o = (GameObject) Instantiate( m_EmptySlot );	
				o.transform.SetParent( grid.transform , false );
				o.gameObject.SetActive(true);
			}

			// An odd child count gets one more empty slot, e.g. 7 becomes 8, so the total is
			// always even.
			if( (grid.transform.childCount & 1) == 1){
				GameObject o = (GameObject) Instantiate( m_EmptySlot );	
				o.transform.SetParent( grid.transform , false );
				o.gameObject.SetActive(true);
			}

			grid.Reposition();
			m_ScrollView.ResetPosition();

			// The templates are hidden after cloning; the clones were activated explicitly, so
			// they stay visible.
			m_ItemSlot.SetActive(false);
			m_EmptySlot.SetActive(false);
		}

		GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_Items");

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateUsed(){
		UIGrid grid = m_ScrollView.GetComponentInChildren<UIGrid>();
		if( grid != null ){
			
			// Children without MenuItemSlotComconment are skipped.
			foreach( Transform t in grid.GetChildList() ){
				MenuItemSlotComconment slot = t.GetComponent<MenuItemSlotComconment>();
				if( slot != null ){
					slot.UpdateUsed();
				}
			}
			
			
		}
	}


}
