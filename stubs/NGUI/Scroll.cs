// Stand-in for NGUI's scrolling parts (UIScrollView, UIProgressBar, UIScrollBar, SpringPanel,
// UICenterOnChild, UIWrapContent): they keep their values. Written from the scripts' calls; not NGUI's code.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public float momentumAmount = 35f;
    public Vector3 currentMomentum = Vector3.zero;
    public bool isDragging;
    // The project's NGUI carried this extra field for the number wheels.
    public float m_BrakePower;

    public void ResetPosition()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.clipOffset = Vector2.zero;
        }
        transform.localPosition = Vector3.zero;
    }

    public void RestrictWithinBounds(bool instant)
    {
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public float value;
}

public class UIScrollBar : UIProgressBar
{
}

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
}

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
        mCenteredObject = target.gameObject;
        if (onCenter != null)
        {
            onCenter(mCenteredObject);
        }
    }
}

public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    public void SortBasedOnScrollMovement()
    {
    }
}
