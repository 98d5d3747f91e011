/*
 * Fills one row of a gadget goods list with the gadget's icon, name and sticker price, and with a
 * buy marker that shows only when the player lacks the gadget, holds at least 8 stickers and has
 * enough money. Clicking the row opens Panel_PointExchange under the given parent at the stored
 * page. If the parent carries a Panel_GoodList, that panel's UpdateList is handed to the exchange
 * panel as its buy callback.
 */
using UnityEngine;
using TorroRix;

public class GoodListData : MonoBehaviour
{
    [SerializeField]
    private ItemIconComponent m_Icon = null;
    [SerializeField]
    private UIButton m_Button = null;
    [SerializeField]
    private UISprite m_ShowBuy = null;
    [SerializeField]
    private UILabel m_Name = null;
    [SerializeField]
    private UILabel m_Money = null;

    private ItemModule.GADGET_EX m_GadgetData = null;      // 物品信息
    /// <summary>
    /// Page index passed to the exchange panel's InitialPage when the row is clicked.
    /// </summary>
    private int m_Page = 0;                     // 积分页面

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetGadget(ItemModule.GADGET_EX gadget, int page, GameObject parent)
    {
        m_GadgetData = gadget;
        m_Page = page;

        // 设置图片
        m_Icon.SetGarget(m_GadgetData.m_Const.n_ID, 0);

        ///////////////////////////////////////////////////
        // 可否购买显示

        // 已经拥有这个Gadget
        bool bHaveGadget = (GlobalModuleBase<ItemModule>.Instance.GetGadget(m_GadgetData.m_Const.n_ID) != null);

        // 碎片数量
        int nStiker = GlobalModuleBase<ItemModule>.Instance.GetItemCount(m_GadgetData.m_Const.n_Sticker);

        // 可购买的条件
        bool bShowBuy = (!bHaveGadget && nStiker >= 8 && 
            GlobalModuleBase<ItemModule>.Instance.Money >= m_GadgetData.m_Const.n_Sticker_Coin);

        m_ShowBuy.gameObject.SetActive(bShowBuy);

        ///////////////////////////////////////////////////

        // 物品兑换界面弹出
        EventDelegate.Set(m_Button.onClick, delegate() { 

            UIPanel panel = UITool.LoadPanel("Panel_PointExchange", parent);
            
            Panel_PointExchange exchange = panel.GetComponent<Panel_PointExchange>();
            if(exchange != null)
            {
                exchange.InitialPage(m_Page);

                Panel_GoodList listPanel = parent.GetComponent<Panel_GoodList>();
                if(listPanel != null)
                {
                    exchange.m_OnBuyAction = listPanel.UpdateList;
                }
            }
        });

        // 设置名称
        TorroRix.GADGET_TEXT text = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.GADGET_TEXT>(m_GadgetData.m_Const.n_ID);
        if(text != null)
        {
            m_Name.text = text.s_Name;
        }

        m_Money.text = UITool.GetUIText((int)ItemModule.EUIString.NEED_MONEY, m_GadgetData.m_Const.n_Sticker_Coin.ToString());
    }
}
