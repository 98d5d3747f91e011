/*
 * Detail popup for one gadget ID. Start combines the gadget's constant data, its text row and the
 * player's owned copy, if any, to fill the name, description, feed-item icons, stage tip and the
 * place/recycle button sprite. m_GadgetID must be set before Start, and OnPlace invokes m_OnPlace
 * before closing the panel.
 */
using UnityEngine;
using TorroRix;
using BBData;


public class Panel_GadgetDetail : MonoBehaviour {

	public System.Action m_OnPlace;
	public int m_GadgetID;

	[SerializeField]
	ItemIconComponent m_GadgetIcon;
	[SerializeField]
	UILabel m_Name;
	[SerializeField]
	UILabel m_Brief;
	[SerializeField]
	UILabel m_Tip;
	[SerializeField]
	UILabel m_TypeLabel;

	[SerializeField]
	UISprite m_Icon;

	[SerializeField]
	UIGrid m_IconGrid;

	[SerializeField]
	UISprite m_Button_Place;

	/// <summary>
	/// Shared parser that splits on semicolons; because it is static, each Start reloads it with
	/// SetText before reading.
	/// </summary>
	static TextArray ms_Paser = new TextArray(null,";");

	void Awake(){
		UITool.InitialPanel(gameObject);
	}

	// Use this for initialization
	void Start () {
		
		ItemModule.GADGET_EX gex = GlobalModuleBase<ItemModule>.Instance.GetConstGadget(m_GadgetID);
		GADGET_TEXT gText = ConstDataManager.Instance.GetRow<GADGET_TEXT> (m_GadgetID);

		if( gText != null){
			m_Name.text = gText.s_Name;
			m_Brief.text = gText.s_Description;
		}

		if( gex != null ){
			// Feed items are read by index until GetFeedItem returns 0, so a zero ID ends the
			// list; IDs with no ITEM_DATA row are skipped.
			for(int i = 0; gex.GetFeedItem(i) != 0 ; ++ i ){
				int itemid = gex.GetFeedItem(i);
				ITEM_DATA item = ConstDataManager.Instance.GetRow<ITEM_DATA>(itemid);
				if( item == null ){
					continue;
				}

				GameObject o = (GameObject) Instantiate( m_Icon.gameObject );
				o.SetActive(true);
				UISprite sprite = o.GetComponent<UISprite>();

				if( sprite != null ){
					sprite.spriteName = item.s_ICON;
				}
				o.transform.SetParent(m_IconGrid.transform,false);
			}
			m_IconGrid.Reposition();
		}

		ItemModule.GadgetData data = GlobalModuleBase<ItemModule>.Instance.GetGadget( m_GadgetID );
		// A gadget that is not owned, or is already placed, gets the recycle sprite; only an
		// owned, unplaced one gets the put sprite.
		if( data == null || data.CheckPlace() ){
			m_Button_Place.spriteName = "storage_recycle";
		}
		else{
			m_Button_Place.spriteName = "storage_put";
		}

		int lv = 0;
		if( data != null ){
			lv = data.GetStatus();
		}

		m_GadgetIcon.SetGarget( m_GadgetID , lv );

		if( gText != null){
			// For an owned gadget that is not alive and at status 3, the tip uses stage 1 instead,
			// while the icon above already received the original lv.
			if( data != null && !data.IsLife() && lv == 3){
				lv = 1;
			}
			ms_Paser.SetText( gText.s_Stage );
			m_Tip.text = UITool.GetUIText(50004, ms_Paser.GetString( 0 , lv , string.Empty ) );
			m_TypeLabel.text = UITool.GetUIText(50003, gText.s_Type );
		}

		GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_GadgetDetail");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnPlace(){
		if( m_OnPlace != null ){
			m_OnPlace();
		}
		UITool.DestroyPanel(gameObject);
	}

}
