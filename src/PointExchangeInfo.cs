/*
 * Shows the shop's point currency panel for one point ID and wires a button that toggles between
 * point types 10001 and 10002.
 */
using UnityEngine;

public class PointExchangeInfo : MonoBehaviour {

	private int m_PointID;

	[SerializeField]
	private ItemIconComponent m_CurPointIcon2;

	[SerializeField]
	private BuyMoneySet m_BuyPointSet;
	[SerializeField]
	private UIButton m_SwitchButton;

	// Use this for initialization
	void Start () {
	
	}

	public void SetPointID(int id)
	{
		m_PointID = id;
		m_BuyPointSet.Setup(1, m_PointID);
		m_CurPointIcon2.SetItem(m_PointID);
		m_SwitchButton.normalSprite = (m_PointID == 10001) ? "shop_typeswitch_2" : "shop_typeswitch_1";

		EventDelegate.Set(m_SwitchButton.onClick, 
		                  delegate
		                  {
			if(Panel_GoodList.ms_Instance == null || Panel_SelectPointType.ms_Instance == null)
				return;

			UITool.DestroyPanel(Panel_GoodList.ms_Instance.gameObject);
			GlobalModuleBase<ItemModule>.Instance.m_SelectStickerID 
				= GlobalModuleBase<ItemModule>.Instance.m_SelectStickerID == 10001 ? 10002 : 10001;
			UITool.LoadPanel("Panel_GoodList", Panel_SelectPointType.ms_Instance.gameObject);
		});
	}
}
