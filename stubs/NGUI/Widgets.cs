// Stand-in for NGUI's widgets (UIRect, UIWidget, UISprite, UILabel, UITexture, UIPanel, UIRoot,
// UICamera, UIButton, UIToggle, UIGrid, UIInput, UIPlaySound, RealTime, NGUITools): buttons and
// toggles answer the OnClick message, grids lay out their children; nothing is drawn. Written from
// the scripts' calls; not NGUI's code.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public float alpha = 1f;
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
}

public class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both,
    }

    public Flip flip = Flip.Nothing;
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public string spriteName = "";
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIPanel : UIRect
{
    public Vector2 clipOffset;
    public int sortingOrder;
}

public class UIRoot : MonoBehaviour
{
}

/// <summary>The camera of the UI events: the last UI camera to wake.</summary>
public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    void Awake()
    {
        currentCamera = GetComponent<Camera>();
    }
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State
    {
        Normal,
        Hover,
        Pressed,
        Disabled,
    }

    public State state = State.Normal;

    /// <summary>
    /// Only records the state: instant is ignored and no colour changes, unlike NGUI, which tweens
    /// the target widget's colour.
    /// </summary>
    public void SetState(State state, bool instant)
    {
        this.state = state;
    }
}

public class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>Runs onClick on the OnClick message while enabled.</summary>
public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool isEnabled = true;

    /// <summary>The sprite of the button's UISprite.</summary>
    public string normalSprite
    {
        get
        {
            UISprite sprite = GetComponent<UISprite>();
            return sprite != null ? sprite.spriteName : "";
        }
        set
        {
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }

    void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

/// <summary>
/// A value set goes through the validator; turning one on turns off the others of its group, and
/// the one that is on stays on unless optionCanBeNone.
/// </summary>
public class UIToggle : UIWidgetContainer
{
    public delegate bool Validate(bool choice);

    public int group;
    public bool optionCanBeNone;
    public Validate validator;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public bool startsActive;
    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value || optionCanBeNone)
            {
                Set(value);
            }
        }
    }

    void Start()
    {
        if (!mStarted)
        {
            mStarted = true;
            mIsActive = startsActive;
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }

    public void Set(bool state)
    {
        if (validator != null && !validator(state))
        {
            return;
        }
        if (!mStarted)
        {
            mStarted = true;
            mIsActive = startsActive;
        }
        if (state && group != 0)
        {
            foreach (UIToggle other in FindObjectsOfGroup(group))
            {
                if (other != this)
                {
                    other.Set(false);
                }
            }
        }
        if (mIsActive != state)
        {
            mIsActive = state;
            EventDelegate.Execute(onChange);
        }
    }

    static List<UIToggle> FindObjectsOfGroup(int group)
    {
        var list = new List<UIToggle>();
        foreach (GameObject root in Runtime.RootObjects)
        {
            foreach (UIToggle t in root.GetComponentsInChildren<UIToggle>(true))
            {
                if (t.group == group)
                {
                    list.Add(t);
                }
            }
        }
        return list;
    }
}

/// <summary>Lays out its active children in rows (Horizontal) or columns (Vertical), maxPerLine to a line.</summary>
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
        {
            if (!hideInactive || t.gameObject.activeSelf)
            {
                list.Add(t);
            }
        }
        return list;
    }

    public void AddChild(Transform t)
    {
        t.SetParent(transform, false);
        Reposition();
    }

    public void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            int x = arrangement == Arrangement.Horizontal ? along : across;
            int y = arrangement == Arrangement.Horizontal ? across : along;
            list[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, 0);
        }
    }
}

public class UIInput : UIWidgetContainer
{
    public string text = "";
    public bool isSelected;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    public void Submit()
    {
        EventDelegate.Execute(onSubmit);
    }
}

public class UIPlaySound : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        Custom,
    }

    public AudioClip audioClip;
    public Trigger trigger = Trigger.OnClick;
    public bool played;

    void OnClick()
    {
        if (trigger == Trigger.OnClick && enabled)
        {
            Play();
        }
    }

    public void Play()
    {
        // Only flags whether a clip is set and nothing plays, unlike NGUI, which plays the clip.
        played = audioClip != null;
    }
}

public static class RealTime
{
    public static float deltaTime
    {
        // Returns Time.deltaTime, unlike NGUI's RealTime, which measures real time regardless of
        // Time.timeScale.
        get { return Time.deltaTime; }
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        // With worldPositionStays false, the prefab's local position, rotation and scale carry
        // over, unlike NGUI, which resets them to zero, identity and one.
        go.transform.SetParent(parent.transform, false);
        go.layer = parent.layer;
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        Object.Destroy(obj);
    }
}
