/*
 * Builds an hour and minute picker for the day-time entry selected by m_eType. Start fetches that
 * entry and spawns 24 hour items and 60 minute items, stacked downward. It then scrolls each wheel
 * so the stored value is in view and hooks the centering callbacks. When a wheel centers on an
 * item, the callback copies that item's number into the entry and stamps the time module with the
 * current time.
 */
using UnityEngine;

public class Object_SetTime : MonoBehaviour 
{
	/// <summary>
	/// Holds the entry returned by the time module; the centering callbacks write hour and minute
	/// into this field.
	/// </summary>
	TimeModule.DayTimeData m_kDayTimeData;

	[SerializeField]
	private GameObject m_kNumberObj;

	[SerializeField]
	private UIWrapContent m_kAMPM_Root;

	[SerializeField]
	private UIWrapContent m_kHourRoot;

	[SerializeField]
	private UIWrapContent m_kMinRoot;

	[SerializeField]
	private UILabel m_kTitle;

	[SerializeField]
	private Type m_eType = Type.WorkStart;
	public enum Type
	{
		WorkStart = 0,
		WorkEnd,
		RestStart,
		RestEnd,
	}

	/// <summary>
	/// Title text IDs are indexed by the enum value, so their order must match Type.
	/// </summary>
	private static int[] ms_TitleID =
	{
		10001,
		10002,
		10003,
		10004,
	};


	// Use this for initialization
	void Start () 
	{
		m_kDayTimeData = GlobalModuleBase<TimeModule>.Instance.GetDayTime( (int)m_eType );
		m_kTitle.text = UITool.GetUIText( ms_TitleID[ (int)m_eType ] );

		Vector3 kOffset = Vector3.zero;
		for(int i = 0; i <= 23; ++i)
		{
			// Items sit one row height apart going down, so item i is at y = -43*i.
			kOffset.y = -i * ms_fNumberHeight;
			
			GameObject kObj = m_kNumberObj.Spawn();
			kObj.SetActive(true);
			SetNumberObj(kObj , string.Format("{0:00}", i) , i);
			kObj.transform.SetParent( m_kHourRoot.gameObject.transform );
			kObj.transform.localScale = Vector3.one;
			kObj.transform.localPosition = kOffset;
		}


		for(int i = 0; i <= 59; ++i)
		{
			kOffset.y = -i * ms_fNumberHeight;
			
			GameObject kObj = m_kNumberObj.Spawn();
			kObj.SetActive(true);
			SetNumberObj(kObj , string.Format("{0:00}", i) , i);
			kObj.transform.SetParent( m_kMinRoot.gameObject.transform );
			kObj.transform.localScale = Vector3.one;
			kObj.transform.localPosition = kOffset;
		}

		InitialNumberRoot( m_kHourRoot.gameObject , m_kDayTimeData.m_iHour , OnCenterHour);
		InitialNumberRoot( m_kMinRoot.gameObject , m_kDayTimeData.m_iMin , OnCenterMin);
	}
	

	// Update is called once per frame
	void Update () 
	{
	}

	private static float ms_fNumberHeight = 43.0f;
	private static void InitialNumberRoot(GameObject kObj , int iValue , UICenterOnChild.OnCenterCallback pEvent)
	{
		UIPanel kPanel = kObj.GetComponentInParent< UIPanel >();
		if(kPanel != null)
		{
			Vector2 kClipOffset = kPanel.clipOffset;
			// For value 8, the clip offset y becomes -344 and the panel moves to +344. The two
			// shifts cancel, keeping the clip window fixed on screen while item 8 slides into it.
			kClipOffset.y = - ms_fNumberHeight * iValue;
			kPanel.clipOffset = kClipOffset;

			Vector3 kPos = kPanel.gameObject.transform.localPosition;
			kPos.y = - kClipOffset.y;
			kPanel.gameObject.transform.localPosition = kPos;
		}

		//UIWrapContent
		UIWrapContent kWrapContent= kObj.GetComponent<UIWrapContent>();
		if(kWrapContent != null)
		{
			// The wrap item size must equal the spacing used when spawning; otherwise wrapped
			// items land off the row grid.
			kWrapContent.itemSize = (int)(ms_fNumberHeight);
		}

		//UICenterOnChild
		UICenterOnChild kCenterOnChild = kObj.GetComponent<UICenterOnChild>();
		if(kCenterOnChild)
		{
			kCenterOnChild.onCenter = pEvent;
		}
	}

	private void OnCenterHour(GameObject kObj)
	{
		Object_Int kInt = kObj.GetComponent< Object_Int >();
		if(kInt != null)
		{
			// Object_Int carries the number assigned in SetNumberObj.
			m_kDayTimeData.m_iHour = kInt.m_Value;

			GlobalModuleBase<TimeModule>.Instance.m_PreActionDataTime = System.DateTime.Now;
		}

	}

	private void OnCenterMin(GameObject kObj)
	{
		Object_Int kInt = kObj.GetComponent< Object_Int >();
		if(kInt != null)
		{
			m_kDayTimeData.m_iMin = kInt.m_Value;
			
			GlobalModuleBase<TimeModule>.Instance.m_PreActionDataTime = System.DateTime.Now;
		}
		
	}

	#region Set

	private void SetNumberObj(GameObject kObj ,string sText , int iValue)
	{
		UILabel kLabel = kObj.GetComponentInChildren< UILabel >();
		if(kLabel != null)
		{
			kLabel.text = sText;
		}
		
		Object_Int kInt = kObj.GetComponent< Object_Int >();
		if(kInt != null)
		{
			kInt.m_Value = iValue;
		}
	}
	#endregion
}
