/*
 * Panel for placing the selected gadget. Start shows only the slot children of m_SlotObjectPool
 * that ItemModule accepts for the selected gadget ID, and wires each one to place the gadget
 * there. A successful placement sets m_Finish, which Update turns into closing the panel after 0.5
 * seconds; a selection reset to 0 elsewhere also finishes it. Closing clears the selection and
 * refreshes Panel_Items.
 */
using UnityEngine;
using BBData;
using TorroRix;

public class Panel_PlaceItem : MonoBehaviour {


	[SerializeField]
	public GameObject m_SlotObjectPool;

	bool m_Finish = false;

	bool m_Destroy = false;

	public bool m_PreLoad = false;

	float m_fTime = 0.0f;

	// Use this for initialization
	void Start () {

		// The close callback clears the selected gadget before destroying the panel.
		UITool.InitialPanel(gameObject,delegate (){
			GlobalModuleBase<ItemModule>.Instance.SetSelectGadget(0);
			UITool.DestroyPanel(gameObject);
		});


		for( int i = 0 ; i < m_SlotObjectPool.transform.childCount ; ++ i ){

			GameObject o = m_SlotObjectPool.transform.GetChild(i).gameObject;

			bool b = GlobalModuleBase<ItemModule>.Instance.CheckGadgetSlot(GlobalModuleBase<ItemModule>.Instance.GetSelectGatgetID()
			                                                               ,o.name);
			o.SetActive(b);

			if( !b ){
				continue;
			}


			UIButton button = o.GetComponent<UIButton>();
			if( button == null ){
				continue;
			}


			EventDelegate.Add( button.onClick , delegate (){
				// Once one placement has succeeded, further clicks are ignored during the closing
				// delay.
				if( m_Finish ){
					Debug.Log("Finish");
					return;
				}
				if ( GlobalModuleBase<ItemModule>.Instance.SetItemToSlot( o.name ) ) {

					Panel_ShowItem.SetDirty();
					Panel_ShowItem item = GetComponent<Panel_ShowItem> ();
					if( item != null ){
						item.UpdateGadget();
					}
					m_Finish = true;
					GlobalModuleBase<AchievementModule>.Instance.AddCounter(AchievementCounterType.Effort_Arrange , 1);
				}
				else{
					Debug.Log("Type Error");
				}
			});

			UISprite sprite = o.GetComponent<UISprite>();
			if( sprite != null ){
				// Depth follows child order, so later slots draw above earlier ones.
				sprite.depth = i + 1;
			}


		}

		if( !m_PreLoad ){
			GlobalModuleBase<TutorialModule>.Instance.CheckOpenTutorial("Panel_Tutorial_PlaceItem");
		}
	}

	void OnDestroy(){
		GlobalModuleBase<ItemModule>.Instance.SetSelectGadget(0);
		if( Panel_Items.Instance != null ){
			Panel_Items.Instance.UpdateUsed();
		}
	}

	// Update is called once per frame
	void Update () {

		// m_Destroy makes DestroyPanel run only once, even though Update keeps running until the
		// object is gone.
		if( m_Finish && !m_Destroy ){
			m_fTime += Time.deltaTime ;
			if( m_fTime >= 0.5f ){
				UITool.DestroyPanel(gameObject);
				m_Destroy = true;
			}

		
		}
		else if( GlobalModuleBase<ItemModule>.Instance.GetSelectGatgetID() == 0 ){
			m_Finish = true;
		}
	}
}
