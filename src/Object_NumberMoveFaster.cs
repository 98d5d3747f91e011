/*
 * Tunes a scroll view for fast number spinning by raising momentum and setting braking at start.
 * Each frame it turns centering off while the list is dragged or still moving. It turns centering
 * back on once movement stops, so the list snaps to a child.
 */
using UnityEngine;

public class Object_NumberMoveFaster : MonoBehaviour 
{
	private UIScrollView m_kScrollView;
	private UICenterOnChild m_CenterOnChild;

	[SerializeField]
	private float m_BrakePower = 3.0f;

	//Function
	#region Function

	// Use this for initialization
	void Start () 
	{
		m_kScrollView = GetComponent< UIScrollView >();
		m_CenterOnChild = GetComponentInChildren< UICenterOnChild >();
		
		if(m_kScrollView != null)
		{
			m_kScrollView.momentumAmount = 100.0f;
			m_kScrollView.m_BrakePower = m_BrakePower;
		}
	}
	

	// Update is called once per frame
	void Update () 
	{
		if(null == m_kScrollView || null == m_CenterOnChild)
		{
			return;
		}

		bool dragging = m_kScrollView.isDragging;
		if(dragging || Mathf.Abs(m_kScrollView.currentMomentum.y) > 0.001f)
		{
			if(m_CenterOnChild.enabled)
			{
				m_CenterOnChild.enabled = false;
			}

			SpringPanel spring = m_kScrollView.GetComponent< SpringPanel >();
			// Zero strength stops any spring from pulling the panel while the list still moves.
			spring.strength = 0;
		}
		else
		{
			if(!m_CenterOnChild.enabled)
			{
				m_CenterOnChild.enabled = true;
			}
		}
	}

	#endregion
}
