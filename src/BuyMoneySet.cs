/*
 * Shows an item, money or gem shortcut: an icon, the player's count and a button that opens the
 * in-app purchase panel. Type 1 is an item by ID and opens page 1, type 2 is money (page 0) and
 * type 3 is gems (page 2). Start finds the child components, applies Setup and subscribes to the
 * item module's player-info event so the label refreshes; OnDestroy unsubscribes.
 */
using UnityEngine;

public class BuyMoneySet : MonoBehaviour {
	[SerializeField]
	private int m_Type = 1; //1=itemID 2=money 3=gem
	[SerializeField]
	private int m_ID = 10001;
	private ItemIconComponent m_Icon;
	private UIButton m_Button;
	private UILabel m_Label;

	// Use this for initialization
	void Start () 
    {
		m_Icon = GetComponentInChildren<ItemIconComponent>();
		m_Button = GetComponentInChildren<UIButton>();
		m_Label = GetComponentInChildren<UILabel>();

		Setup(m_Type, m_ID);

		GlobalModuleBase<ItemModule>.Instance.m_OnUpdatePlayerInfo += UpdateLabel;
	}

	/// <summary>
	/// If called before Start, the components are still null, so only the fields are stored and the
	/// label is skipped; Start then reapplies Setup with them. Any other type leaves the icon and
	/// button untouched.
	/// </summary>
	public void Setup(int type, int id)
	{
		m_Type = type;
		m_ID = id;
		if(m_Icon != null && m_Button != null)
		{
			switch(m_Type)
			{
			case 1:
                {
							m_Icon.SetItem(m_ID);
							EventDelegate.Set(m_Button.onClick, delegate() {
                                Panel_InAppPurchase.OpenByPage(1);
							});
                }
                break;
                
			case 2:
                {
							m_Icon.SetMoneyIcon();
							EventDelegate.Set(m_Button.onClick, delegate() {
                                Panel_InAppPurchase.OpenByPage(0);
							});
                }
                break;
                
			case 3:
                {
							m_Icon.SetGemIcon();
							EventDelegate.Set(m_Button.onClick, delegate() {
                                Panel_InAppPurchase.OpenByPage(2);
							});
                }
                break;
			}
		}
		
		UpdateLabel();
	}

	void OnDestroy()
	{
		GlobalModuleBase<ItemModule>.Instance.m_OnUpdatePlayerInfo -= UpdateLabel;
	}
	
	void UpdateLabel()
	{
		if(m_Label == null)return;

		int num = 0;
		switch(m_Type)
		{
		case 1:
			num = GlobalModuleBase<ItemModule>.Instance.GetItemCount(m_ID);
			break;
		case 2:
            num = GlobalModuleBase<ItemModule>.Instance.Money;
			break;
		case 3:
            num = GlobalModuleBase<ItemModule>.Instance.Gem;
			break;
		}

		SetLimitNumLabel(m_Label, num, 9999);
	}

	void SetLimitNumLabel(UILabel label, int num, int max_num = 999)
	{
		// For example, 12000 with a max of 9999 shows "9999+", while 9999 shows "9999".
		label.text = num > max_num ? max_num.ToString()+"+" : num.ToString();
	}
}
