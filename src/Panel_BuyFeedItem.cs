/*
 * Confirmation popup for buying one feed item pack with money. ItemID must be assigned before
 * Start runs, because Start reads the ITEM_DATA row once to wire the buttons and fill in the
 * price, amount and icon.
 */
using UnityEngine;

public class Panel_BuyFeedItem : MonoBehaviour
{
    //Forward
    [SerializeField]
    UILabel m_ItemNum;
    [SerializeField]
    UILabel m_MoneyNum;
    [SerializeField]
    UISprite m_ItemIcon;

    [SerializeField]
    UIButton m_YES;
    [SerializeField]
    UIButton m_BG;

    int m_ItemID;

    void Start()
    {
        TorroRix.ITEM_DATA itemdata = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.ITEM_DATA>(m_ItemID);
        // Without a row, Start returns before any button is wired, so even the background click
        // does not close the panel.
        if (itemdata == null)
        {
            return;
        }

        if (GlobalModuleBase<ItemModule>.Instance.Money >= itemdata.n_PRICE)
        {
            EventDelegate.Set(m_YES.onClick, new EventDelegate.Callback(() =>
                {
                    // Money is checked again at click time. Each purchase subtracts n_PRICE and
                    // adds n_SET_AMOUNT items, and the button disables once the remaining money
                    // cannot cover another pack.
                    if (GlobalModuleBase<ItemModule>.Instance.Money >= itemdata.n_PRICE)
                    {
                        GlobalModuleBase<ItemModule>.Instance.Money -= itemdata.n_PRICE;
                        GlobalModuleBase<ItemModule>.Instance.AddItem(m_ItemID, itemdata.n_SET_AMOUNT);

                        FXCoutroller.CreateFX("effect_buyitem", m_ItemIcon.gameObject);

                        if (GlobalModuleBase<ItemModule>.Instance.Money < itemdata.n_PRICE)
                        {
                            m_YES.SetState(UIButtonColor.State.Disabled, true);
                            m_YES.isEnabled = false;
                        }

                        GlobalModuleBase<FacebookModule>.Instance.SendEvent(FBEventType.CEI01_BUY_MATERIAL, itemdata.n_ID);
                    }
                }));
        }
        else
        {
            m_YES.SetState(UIButtonColor.State.Disabled, true);
            m_YES.isEnabled = false;
        }

        EventDelegate.Set(m_BG.onClick, new EventDelegate.Callback(() =>
            {
                UITool.DestroyPanel(gameObject);
            }));

        UpdateData();

        // The same event type is sent when the popup opens as on each purchase.
        GlobalModuleBase<FacebookModule>.Instance.SendEvent(FBEventType.CEI01_BUY_MATERIAL, itemdata.n_ID);
    }

    void Update()
    {
    }

    /// <summary>
    /// Re-enables the feed button however the panel is closed.
    /// </summary>
    void OnDestroy()
    {
        FeedButton.SetPlay(true);
    }

    void UpdateData()
    {
        var item = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.ITEM_DATA>(m_ItemID);
        if (item == null)
        {
            return;
        }

        m_ItemIcon.spriteName = item.s_ICON;
        m_ItemNum.text = "X" + item.n_SET_AMOUNT.ToString();
        m_MoneyNum.text = "X" + item.n_PRICE.ToString();
    }

    public int ItemID
    {
        set
        {
            m_ItemID = value;
        }
    }
}
