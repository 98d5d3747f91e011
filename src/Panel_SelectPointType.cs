/*
 * Menu that chooses between the sticker IDs 10001 and 10002. UpdateData counts, per sticker, the
 * gadgets that can be exchanged right now and shows both counts. SelectA and SelectB store the
 * choice in m_SelectStickerID and open Panel_GoodList, which calls UpdateData back through
 * ms_Instance when it closes.
 */
using UnityEngine;
using BBData;
using TorroRix;

public class Panel_SelectPointType : MonoBehaviour {

	[SerializeField]
	UILabel m_CounterL;

	[SerializeField]
	UILabel m_CounterR;



	/// <summary>
	/// Set in Start and cleared in OnDestroy only when it still points at this panel.
	/// </summary>
	public static Panel_SelectPointType ms_Instance;

	void Awake(){
		UITool.InitialPanel(gameObject);
		UITool.SetExclusive(gameObject, "MainFunc");
	}

	// Use this for initialization
	void Start () {
		UpdateData();
		ms_Instance = this;
	}

	void OnDestroy(){
		if( ms_Instance == this ){
			ms_Instance = null;
		}
	}

	public void UpdateData(){
		int counterA = 0;
		int counterB = 0;

		int stickerCountA = GlobalModuleBase<ItemModule>.Instance.GetItemCount( 10001 );
		int stickerCountB = GlobalModuleBase<ItemModule>.Instance.GetItemCount( 10002 );
		int money = GlobalModuleBase<ItemModule>.Instance.Money;
		foreach( System.Collections.Generic.KeyValuePair<int , ItemModule.GADGET_EX> e in GlobalModuleBase<ItemModule>.Instance.m_GadgetConstPool ){


			
			if( e.Value.m_Flag.CheckByBit( (int)ItemModule.GADGET_EX._FLAG._ShopHide ) ){
				continue;
			}
			
			if( GlobalModuleBase<ItemModule>.Instance.m_GadgetPool.ContainsKey( e.Key ) ){
				continue;
			}

			if( money < e.Value.m_Const.n_Sticker_Coin ){
				continue;
			}

			if( e.Value.m_Const.n_Sticker == 10001 && stickerCountA >= 8 ){
				counterA ++;
			}
			else if( e.Value.m_Const.n_Sticker == 10002 && stickerCountB >= 8 ){
				counterB ++;
			}
		}

		m_CounterL.text = UITool.GetUIText( 50005 , counterA.ToString() );
		m_CounterR.text = UITool.GetUIText( 50005 , counterB.ToString() );

	}

	public void SelectA(){
		GlobalModuleBase<ItemModule>.Instance.m_SelectStickerID = 10001;
		UITool.LoadPanel ("Panel_GoodList", gameObject);
	}
	public void SelectB(){
		GlobalModuleBase<ItemModule>.Instance.m_SelectStickerID = 10002;
		UITool.LoadPanel ("Panel_GoodList", gameObject);
	}
}
