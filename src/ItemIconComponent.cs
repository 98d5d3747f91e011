/*
 * Shows item, gadget or currency icons in the UITexture on the same object, loading them from
 * Resources and scaling each to fit the widget's authored size while keeping its aspect ratio.
 * SetItem and SetGarget turn an ID into a resource path, and every path goes through SetTexture,
 * which loads the texture and then calls FitSize. Awake captures the widget size and texture
 * reference first; without a UITexture every setter does nothing.
 */
using UnityEngine;

/// <summary>
/// 索引图标组件
/// </summary>
public class ItemIconComponent : MonoBehaviour
{
    // texture组件
    private UITexture m_Texture = null;

    // 物品宽高
    private Vector2 m_ItemBorder = new Vector2(100.0f, 100.0f);

    private void Awake()
    {
        m_Texture = gameObject.GetComponent<UITexture>();
        if (m_Texture != null)
        {
            m_ItemBorder.x = m_Texture.width;
            m_ItemBorder.y = m_Texture.height;
        }
    }

    // 根据id设置物品
    public void SetItem(int id)
    {
        if (m_Texture == null)
        {
            return;
        }

        // 获取物品数据
        TorroRix.ITEM_DATA data = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.ITEM_DATA>(id);
        // 错误的物品id
        if (data == null)
        {
            return;
        }

        // 设置图片
        SetTexture("Data/Texture/" + data.s_ICON);
    }

    // 设置索引状态
    public void SetGarget(int id, int status)
    {
        if (m_Texture == null)
        {
            return;
        }

        // 获取倍索引物品配置信息
        ItemModule.GADGET_EX gadget = GlobalModuleBase<ItemModule>.Instance.GetConstGadget(id);
        if(gadget == null)
        {
            return;
        }

        TorroRix.GADGET data = gadget.m_Const;

        string img_name = "Data/Gadget/Icon/";
        // Life gadgets use the suffix "_i" for status 0, "_g" for 1, "_m" for 2 and "_d"
        // otherwise; other gadgets use the bare name for 0 and "_d" for anything else.
        if(gadget.IsLife())
        {
            // 可活动物件
            if(status == 0)
            {
                img_name += data.s_Name + "_i";
            }
            else if(status == 1)
            {
                img_name += data.s_Name + "_g";
            }
            else if(status == 2)
            {
                img_name += data.s_Name + "_m";
            }
            else
            {
                img_name += data.s_Name + "_d";
            }
        }
        else
        {
            if(status == 0)
            {
                img_name += data.s_Name;
            }
            else
            {
                img_name += data.s_Name + "_d";
            }
        }

        SetTexture(img_name);
    }

    public void SetMoneyIcon()
    {
        SetTexture("Data/Texture/icon_coin");
    }

    public void SetGemIcon()
    {
        SetTexture("Data/Texture/icon_diamond");
    }

    public void SetMorale()
    {
        SetTexture("Data/Texture/icon_morale");
    }

    // 设置贴图
    public void SetTexture(string name)
    {

        if (m_Texture == null)
        {
            return;
        }

        // load texture
        UnityEngine.Texture tex = Resources.Load<Texture2D>(name);
        if (tex == null)
        {
            // A missing resource clears the image and leaves the widget size as it was.
            m_Texture.mainTexture = null;
            return;
        }

        m_Texture.mainTexture = tex;

        FitSize();
    }

    // 纹理自适应
    private void FitSize()
    {
        if(m_Texture == null)
        {
            return;
        }

        Texture tex = m_Texture.mainTexture;
        if (tex == null)
        {
            return;
        }

        // E.g. a 100x100 box and a 200x100 texture give rate_x 2 and rate_y 1, so the size becomes
        // 100x50; a 50x100 texture gives 0.5 and 1, so 50x100; smaller textures are scaled up as
        // well.
        float rate_x = tex.width / m_ItemBorder.x;
        float rate_y = tex.height / m_ItemBorder.y;

        // The larger ratio marks the axis that constrains the fit; equal ratios take the else
        // branch.
        if (rate_x > rate_y)
        {
            m_Texture.width = (int)m_ItemBorder.x;
            m_Texture.height = (int)(tex.height / rate_x);
        }
        else
        {
            m_Texture.width = (int)(tex.width / rate_y);
            m_Texture.height = (int)m_ItemBorder.y;
        }
    }
}
