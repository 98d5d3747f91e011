// Stand-in for NGUI's scrolling parts (UIScrollView, UIProgressBar, UIScrollBar, SpringPanel,
// UICenterOnChild, UIWrapContent): views move by momentum and springs, wheels centre on a child;
// nothing is drawn. Written from the scripts' calls; not NGUI's code.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public float momentumAmount = 35f;
    public Vector3 currentMomentum = Vector3.zero;
    public bool isDragging;
    // The project's NGUI carried this extra field for the number wheels.
    public float m_BrakePower;

    // Momentum moves the view each frame and dies away while nothing drags it.
    void LateUpdate()
    {
        if (isDragging || currentMomentum == Vector3.zero)
        {
            return;
        }
        transform.localPosition = transform.localPosition + currentMomentum;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = panel.clipOffset - (Vector2)currentMomentum;
        }
        float keep = 1f - 9f * Time.deltaTime;
        currentMomentum = keep > 0 ? currentMomentum * keep : Vector3.zero;
    }

    public void ResetPosition()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = Vector2.zero;
        }
        transform.localPosition = Vector3.zero;
    }

    // Keeps the content's children from scrolling past the view's origin: the scroll offset stays
    // between minus the farthest child and zero, on each axis.
    public void RestrictWithinBounds(bool instant)
    {
        float minX = 0, minY = 0, maxX = 0, maxY = 0;
        foreach (UIGrid grid in GetComponentsInChildren<UIGrid>())
        {
            foreach (Transform t in grid.GetChildList())
            {
                Vector3 p = t.localPosition + grid.transform.localPosition;
                minX = p.x < minX ? p.x : minX;
                maxX = p.x > maxX ? p.x : maxX;
                minY = p.y < minY ? p.y : minY;
                maxY = p.y > maxY ? p.y : maxY;
            }
        }
        Vector3 pos = transform.localPosition;
        pos.x = pos.x > -minX ? -minX : pos.x < -maxX ? -maxX : pos.x;
        pos.y = pos.y > -minY ? -minY : pos.y < -maxY ? -maxY : pos.y;
        if (pos != transform.localPosition)
        {
            SpringPanel.Begin(gameObject, pos, 13f);
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public float value;
}

public class UIScrollBar : UIProgressBar
{
}

/// <summary>Moves its object to the target over a few frames, then calls onFinished.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
        {
            sp = go.AddComponent<SpringPanel>();
        }
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        float k = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
        Vector3 after = before + (target - before) * k;
        Vector3 left = target - after;
        if (left.x * left.x + left.y * left.y + left.z * left.z < 0.01f)
        {
            after = target;
            enabled = false;
        }
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = panel.clipOffset - (Vector2)(after - before);
        }
        if (!enabled && onFinished != null)
        {
            onFinished();
        }
    }
}

/// <summary>Centres its scroll view on a child (what a drag ends in), then calls onCenter.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;
    GameObject mCenteredObject;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    public void CenterOn(Transform target)
    {
        UIScrollView view = GetComponentInParent<UIScrollView>();
        if (view != null)
        {
            // The child's place in the view's frame goes to the view's origin.
            Vector3 offset = target.localPosition + transform.localPosition;
            SpringPanel.Begin(view.gameObject, offset * -1f, 8f);
        }
        mCenteredObject = target.gameObject;
        if (onCenter != null)
        {
            onCenter(mCenteredObject);
        }
    }
}

/// <summary>Lays its children out one itemSize apart, top down, in their current order.</summary>
public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    public void SortBasedOnScrollMovement()
    {
        var list = new System.Collections.Generic.List<Transform>();
        foreach (Transform t in transform)
        {
            list.Add(t);
        }
        // A stable sort: equal places keep their child order.
        list = new System.Collections.Generic.List<Transform>(System.Linq.Enumerable.OrderByDescending(list, t => t.localPosition.y));
        for (int i = 0; i < list.Count; i++)
        {
            list[i].localPosition = new Vector3(0, -i * itemSize, 0);
        }
    }
}
