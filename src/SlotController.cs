/*
 * Drives one slot reel. At start it spawns one sprite per item name under the centering child,
 * numbers them by index and scrolls the reel to a random offset with centering off. While m_bStop
 * is false, each frame pushes a small downward momentum so the reel keeps spinning. Once it is
 * set, centering turns on and the reel is steered to the item at m_Result.
 */
using UnityEngine;

public class SlotController : MonoBehaviour 
{
	#region Param

	private UIScrollView			m_ScrollView;
	private UICenterOnChild			m_CenterOnChild;
	[SerializeField]
	private UISprite                m_SlotData = null;
	private GameObject[]            m_pSlotItem = null;

	/// <summary>
	/// Set from outside to stop the reel; m_Result must be an index into the four items, 0 to 3.
	/// </summary>
	public bool                     m_bStop = false;
	public int                      m_Result = 0;

	private string[]                m_ItemName = new string[4] { "icon_morale", "icon_coin", "icon_diamond", "icon_gift" };

	#endregion

	// Use this for initialization
	void Start () 
	{
		m_ScrollView = GetComponentInChildren<UIScrollView>();
		m_CenterOnChild = GetComponentInChildren<UICenterOnChild>();

		if(m_CenterOnChild != null && m_SlotData != null)
		{
			//item
			UIWrapContent warp = GetComponentInChildren<UIWrapContent>();

			m_pSlotItem = new GameObject[m_ItemName.Length];
			for(int i = 0; i < m_ItemName.Length; ++i)
			{
				UISprite obj = m_SlotData.Spawn();
				obj.spriteName = m_ItemName[ i ];
				obj.transform.SetParent( m_CenterOnChild.transform , false );
				obj.gameObject.SetActive( true );
	
				//int Value
				Object_Int int_value = obj.GetComponent< Object_Int >();
				if(int_value != null)
				{
					int_value.m_Value = i;
				}

				m_pSlotItem[ i ] = obj.gameObject;
			}

			if(warp != null)
			{
				warp.SortBasedOnScrollMovement();
			}
		
			
			//set current position
			UIPanel panel = m_ScrollView.GetComponent< UIPanel >();
			if(panel != null)
			{
				// Integer Range excludes its maximum, so the offset is 0 to 499. The scroll view
				// and the clip offset move in opposite directions, so the starting item varies.
				int iOffset = Random.Range( 0 , 500);
				Vector3 ScrollVec3 = m_ScrollView.transform.localPosition;
				ScrollVec3.y = -iOffset;
				m_ScrollView.transform.localPosition = ScrollVec3;

				Vector2 vtPanelPos = panel.clipOffset;
				vtPanelPos.y = iOffset;
				panel.clipOffset = vtPanelPos;
			}
			
			m_CenterOnChild.enabled = false;
			m_CenterOnChild.onCenter = OnCenter;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!m_bStop)
		{
			m_ScrollView.currentMomentum = new Vector3(0.0f , -0.06f , 0.0f);
		}
		else
		{
			if(!m_CenterOnChild.enabled)
			{
				m_CenterOnChild.enabled = true;
			}

			// Recenters only while a different item is centered, so the centering move is not
			// restarted every frame.
			if(m_CenterOnChild.centeredObject != m_pSlotItem[ m_Result ].transform)
			{
				m_CenterOnChild.CenterOn(m_pSlotItem[ m_Result ].transform);
			}
		}
	}


	void OnCenter( GameObject obj )
	{
		if(null == obj)
		{
			return;
		}
	}
}
