/*
 * Drives one on-screen gadget: Awake finds the Spine animation and sorts the child UITextures into
 * the clickable button and the broken icon, which it moves under a new UIPanel. Update polls the
 * gadget status every frame, and on a change it switches between the broken icon and the
 * animation, flags Panel_ShowItem for refresh and reloads the tap sound. A tap either opens the
 * repair panel for a broken gadget, or records the tap, plays the sound, saves, plays "ani02" and
 * locks the button until the Spine complete callback restores the idle loop. When a button exists,
 * Start's sound update reads the gadget data, so SetGadgetData has to run before Start. The static
 * pool holds every started instance for lookup by gadget ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TorroRix;
using UnityEngine;

/// <summary>
/// 小物件动画
/// </summary>
public class GadgetAnimateController : MonoBehaviour
{
    /// <summary>
    /// Filled in Start and emptied in OnDestroy, so GetGadgetByID only finds controllers that have
    /// already started.
    /// </summary>
    private static List<GadgetAnimateController> ms_InstancePool = new List<GadgetAnimateController>();

    private UIButton m_Button = null;          // 按钮
    private GameObject m_DeadIcon = null;      // 坏掉icon
    private SkeletonAnimation m_Animate = null; // 动画
    private UIPlaySound m_PlaySound = null;     // 声音

    /// <summary>
    /// Last status seen, as the int value of EStatus; UpdateDeadState acts only when the current
    /// status differs from it.
    /// </summary>
    private int m_Status = 0;
    private bool m_Changing = false;            // 正在转换

    private ItemModule.GadgetData m_GadgetData = null;

    private void Awake()
    {
        m_Animate = GetComponentInChildren<SkeletonAnimation>();
        if (m_Animate != null)
        {
            // Order 1 on the "UI" sorting layer draws the Spine mesh above UI-layer renderers with
            // a lower order.
            m_Animate.renderer.sortingOrder = 1;
            m_Animate.renderer.sortingLayerName = "UI";
        }

        UITexture[] textures = GetComponentsInChildren<UITexture>();
        if (textures != null)
        {
            // A texture without a UIButton becomes the broken icon and one with a UIButton becomes
            // the button; if several of either kind exist, the last one found wins.
            foreach (UITexture tex in textures)
            {
                UIButton btn = tex.GetComponent<UIButton>();
                if (btn == null)
                {
                    m_DeadIcon = tex.gameObject;
                }
                else
                {
                    m_Button = btn;
                }
            }
        }

        if (m_Button != null)
        {
            // Set replaces any delegates already on onClick, so TapAnimate becomes the only click
            // handler.
            EventDelegate.Set(m_Button.onClick, new EventDelegate.Callback(TapAnimate));
            m_PlaySound = m_Button.gameObject.AddComponent<UIPlaySound>();
            // With the Custom trigger the sound does not play on its own, so TapAnimate plays it
            // only after the tap has been accepted.
            m_PlaySound.trigger = UIPlaySound.Trigger.Custom;
        }

        if (m_DeadIcon != null)
        {
            // 将坏了的图标换个父节点
            GameObject root = new GameObject("root");
            root.AddComponent<UIPanel>();
            // With worldPositionStays false, the new root and the icon keep their local
            // transforms, so the icon keeps its placement but now sits under its own UIPanel.
            root.transform.SetParent(m_DeadIcon.transform.parent, false);
            m_DeadIcon.transform.SetParent(root.transform, false);
        }
    }

    private void Start()
    {
        m_Animate.state.SetAnimation(0, "ani01", true);
        // Spine raises Complete each time an animation finishes a loop, including the looping
        // "ani02" a tap starts; this handler switches back to "ani01" and is what re-enables the
        // button after a tap.
        m_Animate.state.Complete += delegate(Spine.AnimationState state, int trackIndex, int loopCount)
        {
            m_Animate.state.ClearTrack(0);
            m_Animate.state.SetAnimation(0, "ani01", true);

            if (m_Button != null)
            {
                m_Button.isEnabled = true;
            }
        };

        UpdateSound();

        ms_InstancePool.Add(this);
    }

    private void OnDestroy()
    {
        // Start adds each instance once, so the search stops at the first match.
        for (int i = 0; i < ms_InstancePool.Count; ++i)
        {
            if (ms_InstancePool[i] == this)
            {
                ms_InstancePool.RemoveAt(i);
                break;
            }
        }
    }

    public static GadgetAnimateController GetGadgetByID(int id)
    {
        // Returns the first registered controller whose data carries the ID, or null when none
        // matches.
        foreach (GadgetAnimateController ctl in ms_InstancePool)
        {
            if (ctl.m_GadgetData.m_ID == id)
            {
                return ctl;
            }
        }

        return null;
    }

    private void Update()
    {
        if (!m_Changing)
        {
            UpdateDeadState(false);
        }
    }

    private IEnumerator DelayRemove(GameObject obj)
    {
        yield return new WaitForEndOfFrame();

        NGUITools.Destroy(obj);
    }

    // 更新物件是否坏掉
    private void UpdateDeadState(bool force)
    {
        if (!Check())
        {
            return;
        }

        int status = m_GadgetData.GetStatus();
        // force skips the unchanged-status early return; Update always passes false, so it reacts
        // only to changes.
        if (!force && m_Status == status)
        {
            return;
        }

        switch (status)
        {
            case (int)ItemModule.GadgetData.EStatus.Normal:

                Panel_ShowItem.SetDirty();

                break;
            case (int)ItemModule.GadgetData.EStatus.Gold:

                Panel_ShowItem.SetDirty();

                break;
            case (int)ItemModule.GadgetData.EStatus.Minus:
            case (int)ItemModule.GadgetData.EStatus.Dead:
                {
                    // Moving from Normal or Gold into Minus or Dead only marks the panel dirty;
                    // SetDead runs only when the old status was already Minus or Dead, e.g. Minus
                    // to Dead shows the broken icon and hides the animation, and Dead to Minus
                    // does the reverse.
                    if (m_Status == (int)ItemModule.GadgetData.EStatus.Minus || m_Status == (int)ItemModule.GadgetData.EStatus.Dead)
                    {
                        SetDead(status == (int)ItemModule.GadgetData.EStatus.Dead);
                    }
                    else
                    {
                        Panel_ShowItem.SetDirty();
                    }
                }
                break;
        }

        // record status
        m_Status = status;

        UpdateSound();
    }

    // 更新声音
    private void UpdateSound()
    {
        if (m_PlaySound == null)
        {
            return;
        }

        int status = m_GadgetData.GetStatus();

        // Life gadgets get a suffix: "_i" for Normal, "_g" for Gold, "_m" for any other status;
        // e.g. s_Name "lamp" in Gold loads "Data/Gadget/sound/lamp_g", while non-life gadgets use
        // the bare name.
        string clip_name = m_GadgetData.m_ConstEX.m_Const.s_Name;
        if (m_GadgetData.IsLife())
        {
            if (status == (int)ItemModule.GadgetData.EStatus.Normal)
            {
                clip_name += "_i";
            }
            else if (status == (int)ItemModule.GadgetData.EStatus.Gold)
            {
                clip_name += "_g";
            }
            else
            {
                clip_name += "_m";
            }
        }

        m_PlaySound.audioClip = Resources.Load<AudioClip>("Data/Gadget/sound/" + clip_name);
    }

    /// <summary>
    /// true shows the broken icon and hides the animation; false does the opposite.
    /// </summary>
    public void SetDead(bool b)
    {
        // 更新坏掉图片
        if (m_DeadIcon != null)
        {
            m_DeadIcon.gameObject.SetActive(b);
        }

        // 更新动画
        if (m_Animate != null)
        {
            m_Animate.gameObject.SetActive(!b);
        }
    }

    // 点击播放动画
    private void TapAnimate()
    {
        if (m_GadgetData != null)
        {
            // 如果是坏掉状态就打开维修界面
            if (m_GadgetData.IsDead())
            {
                // A broken gadget opens the repair panel with this data and returns before the
                // tap, the save and the animation.
                UIPanel fix_panel = UITool.LoadPanel("Panel_BuyFixGadget", null);
                if (fix_panel != null)
                {
                    Panel_BuyFixGadget b_fix_gadget = fix_panel.GetComponent<Panel_BuyFixGadget>();
                    if (b_fix_gadget != null)
                    {
                        b_fix_gadget.SetGadget(m_GadgetData);
                    }
                }

                return;
            }

            // The tap is recorded first, then ItemModule writes its data so the change is saved.
            m_GadgetData.Tap();

            if (m_PlaySound != null)
            {
                m_PlaySound.Play();
            }

            GlobalModuleBase<ItemModule>.Instance.Write();
        }

        // play animation
        if (m_Animate != null)
        {
            // Looping "ani02" stays on until the Complete handler from Start swaps back to "ani01"
            // and re-enables the button.
            m_Animate.state.SetAnimation(0, "ani02", true);

            // 不可点击
            if (m_Button != null)
            {
                m_Button.isEnabled = false;
            }

            // 点击后显示feed按钮
            CreateFeedButton(this);
        }
    }

    private bool Check()
    {
        if (m_GadgetData == null || m_GadgetData.m_ConstEX == null)
        {
            return false;
        }

        return true;
    }

    // 设置物品信息
    public void SetGadgetData(ItemModule.GadgetData data)
    {
        m_GadgetData = data;

        // Recording the status here keeps the next Update from treating the initial state as a
        // change; only Dead hides the animation, so Minus still shows it.
        m_Status = m_GadgetData.GetStatus();

        SetDead(m_Status == (int)ItemModule.GadgetData.EStatus.Dead);
    }

    // 创建按钮
    public static void CreateFeedButton(GadgetAnimateController controller)
    {
        // A feed item of 0 means the gadget has no feed button.
        int item = controller.m_GadgetData.m_ConstEX.GetFeedItem(0);
        if (item == 0)
        {
            return;
        }

        // 更新
        FeedButton btn = controller.GetComponentInChildren<FeedButton>();
        if (btn != null)
        {
            btn.ResetTime();
            return;
        }

        // 创建一个新的
        UnityEngine.Object res = Resources.Load("Data/Panel/FeedButton");
        if (res == null)
        {
            return;
        }

        GameObject go = Instantiate(res) as GameObject;
        if (go == null)
        {
            return;
        }

        go.transform.SetParent(controller.transform, false);
        UIButton button = go.GetComponentInChildren<UIButton>();
        if (button != null)
        {
            UITexture texture = controller.m_Button.GetComponentInChildren<UITexture>();
            UISprite sprite = button.GetComponent<UISprite>();
            if (texture != null && sprite != null)
            {
                // 修正位置
                Vector3 pos = controller.m_Button.transform.localPosition;
                // Places the feed button above the gadget button: e.g. texture height 100 and
                // sprite height 40 give (100 + 40) * 0.5 + 30 = 100 units up.
                pos.y += (texture.height + sprite.height) * 0.5f + 30.0f;

                go.transform.localPosition = pos;
            }
        }

        btn = go.GetComponent<FeedButton>();
        if (btn != null)
        {
            btn.SetData(item, controller.m_GadgetData, controller);
        }
    }

    public Vector3 GetCenterPosition()
    {
        if (FXRoot.ms_Instance == null)
        {
            return Vector3.zero;
        }

        // 按钮中心点
        Vector3 vLocalPos = FXRoot.ms_Instance.transform.worldToLocalMatrix.MultiplyPoint(transform.position);
        BoxCollider bc = m_Button.GetComponent<BoxCollider>();
        if (bc != null)
        {
            // Raises the point by half the button collider's height, e.g. size.y 80 adds 40.
            vLocalPos.y += bc.size.y * 0.5f;
        }

        return vLocalPos;
    }
}
