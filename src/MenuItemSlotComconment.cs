/*
 * Drives one cell of the gadget menu. SetItem looks up the owned gadget, sets the icon by its
 * status, and shows the used marker and a matching button frame when the gadget is placed. The NEW
 * badge stays hidden once the detail view has been opened. Clicking opens Panel_GadgetDetail and
 * hands it OnPlace as its place callback.
 */
using UnityEngine;

public class MenuItemSlotComconment : MonoBehaviour
{
    int m_ID;

    //Control
    [SerializeField]
    UISprite m_Used;
    [SerializeField]
    ItemIconComponent m_ItemIcon;
    [SerializeField]
    UnityEngine.Vector2 m_ItemBorder;

    [SerializeField]
    UISprite m_NEW;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// When the gadget is not owned, only the id is stored. The click handler and button frame are
    /// wired only when m_Used is assigned.
    /// </summary>
    public void SetItem(int id)
    {
        m_ID = id;
        ItemModule.GadgetData gd = GlobalModuleBase<ItemModule>.Instance.GetGadget(id);
        if (gd == null)
        {
            return;
        }

        if (m_Used != null)
        {
            m_Used.gameObject.SetActive(gd.CheckPlace());
        }
        m_ItemIcon.SetGarget(id, gd.GetStatus());


        if (m_Used != null)
        {
            UIButton btn = gameObject.GetComponentInChildren<UIButton>();
            if (btn != null)
            {
                UISprite sp = btn.GetComponent<UISprite>();
                if (sp != null)
                {
                    sp.spriteName = m_Used.gameObject.activeSelf ? "gadgetbox1" : "gadgetbox2";
                }

                EventDelegate.Add(btn.onClick, () =>
                {
                    if (Panel_Items.Instance == null)
                    {
                        return;
                    }

                    m_NEW.gameObject.SetActive(false);
                    GlobalModuleBase<ItemModule>.Instance.SetGadgetViewDetail(m_ID);

                    UIPanel panel = UITool.LoadPanel("Panel_GadgetDetail", Panel_Items.Instance.gameObject);
                    Panel_GadgetDetail pd = panel.GetComponent<Panel_GadgetDetail>();
                    if (pd == null)
                    {
                        return;
                    }

                    // Clearing first makes this cell the only place handler on the detail panel.
                    pd.m_OnPlace = null;
                    pd.m_OnPlace += new System.Action(OnPlace);

                    pd.m_GadgetID = m_ID;
                });
            }
        }
        m_NEW.gameObject.SetActive(!GlobalModuleBase<ItemModule>.Instance.CheckGadgetViewDetail(m_ID));

        Debug.Log("SetMenuSlot " + name);
    }

    /// <summary>
    /// The used marker stands for the placed state. A placed gadget is unplaced in the module and
    /// the show display is marked for rebuild. Otherwise the gadget becomes the selection that
    /// SetItemToSlot consumes, and the placement panel opens.
    /// </summary>
    void OnPlace()
    {
        if (m_Used.gameObject.activeSelf)
        {
            GlobalModuleBase<ItemModule>.Instance.SetGetget(m_ID, string.Empty);
            Panel_ShowItem.SetDirty();

            UpdateUsed();
        }
        else
        {
            GlobalModuleBase<ItemModule>.Instance.SetSelectGadget(m_ID);
            UITool.LoadPanel("Panel_PlaceItem", null);
            Debug.Log("Click " + name);
        }
    }

    /// <summary>
    /// Re-reads the placed state after it changed elsewhere and updates the marker and button frame
    /// to match.
    /// </summary>
    public void UpdateUsed()
    {
        if (m_Used == null)
        {
            return;
        }

        ItemModule.GadgetData gd;
        if (GlobalModuleBase<ItemModule>.Instance.m_GadgetPool.TryGetValue(m_ID, out gd))
        {
            m_Used.gameObject.SetActive(gd.CheckPlace());
        }

        UIButton btn = gameObject.GetComponentInChildren<UIButton>();
        UISprite sp = btn.GetComponent<UISprite>();
        if (sp != null)
        {
            sp.spriteName = m_Used.gameObject.activeSelf ? "gadgetbox1" : "gadgetbox2";
        }
    }
}
