/*
 * Builds the scene view of every placed gadget, orders their draw depth by height, and shows a
 * timed hungry bubble beside gadgets that are near death. Each instance registers itself in a
 * static list. SetDirty flags all of them, and on its next Update each calls UpdateGadget, which
 * clears and rebuilds everything. Bubbles are destroyed together once m_HungryDailogMaxTime
 * seconds have accumulated while any exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_ShowItem : MonoBehaviour
{
	[SerializeField]
	private GameObject m_HungryDailog;
	/// <summary>
	/// Accumulates only while bubbles exist; reset whenever they are cleared.
	/// </summary>
	private float m_HungryDailogTime;
	private bool m_Dirty;
	
	private List<GameObject> m_HungryDailogPool = new List<GameObject>();
	
	private float m_HungryDailogMaxTime = 3;
	
	[SerializeField]
	private bool m_ClickAction = true;
	private List<Pair<float, GameObject>> m_GadgetSortPool = new List<Pair<float, GameObject>>();
	private static List<Panel_ShowItem> ms_InstancePool = new List<Panel_ShowItem>();


	// Use this for initialization
	private void Start ()
	{
		UpdateGadget();
		
		ms_InstancePool.Add(this);

		if(m_HungryDailog != null)
		{
			// The serialized bubble is a template that stays hidden; only copies of it are shown.
			m_HungryDailog.SetActive(false);
			m_HungryDailogMaxTime = TorroRix.TorroRixTool.GetValueInt("GADGET_HUNGRY_DIALOG_TIME", (int)m_HungryDailogMaxTime);
		}
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// Rebuilding here, not in SetDirty, turns several SetDirty calls in one frame into a
		// single rebuild.
		if(m_Dirty)
		{
			UpdateGadget();
			m_Dirty = false;
		}
		
		if(m_HungryDailogPool.Count > 0)
		{
			m_HungryDailogTime += Time.deltaTime;
			
			if(m_HungryDailogTime >= m_HungryDailogMaxTime)
			{
				foreach(GameObject item in m_HungryDailogPool)
				{
					NGUITools.Destroy(item);
				}
				m_HungryDailogPool.Clear();
				m_HungryDailogTime = 0;
			}
		}
	}
	
	private void OnDestroy()
	{
		// Removes this instance so SetDirty no longer flags it after destruction.
		for(int i = 0; i < ms_InstancePool.Count; i++)
		{
			if(ms_InstancePool[i] == this)
			{
				ms_InstancePool.RemoveAt(i);
			}
		}
	}
	
	private void Clear()
	{
		foreach(var item in m_GadgetSortPool)
		{
			NGUITools.Destroy(item.Second);
		}
		m_GadgetSortPool.Clear();
		// The bubbles go too, so a rebuild shows each once, for a full lifetime.
		foreach(GameObject item in m_HungryDailogPool)
		{
			NGUITools.Destroy(item);
		}
		m_HungryDailogPool.Clear();
		m_HungryDailogTime = 0;
	}
	
	public void UpdateGadget()
	{
		Clear();
		
		// The setting is in minutes; 60 minutes gives 3600 seconds.
		float hungryTime = TorroRix.TorroRixTool.GetValueInt("GADGET_HUNGRY_TIME", 60) * 60;
		
		foreach(var item in GlobalModuleBase<ItemModule>.Instance.m_GadgetPool)
		{
			if(!item.Value.CheckPlace())
				continue;
			
			// Gadgets without a placement, or whose scene object fails to load, are left out.
			GameObject gadgetObject = ItemModule.LoadSceneGadget(item.Key, item.Value.GetStatus());

			if(gadgetObject == null)
				continue;
			
			GameObject gadgetRoot = new GameObject("root");
			if(gadgetRoot == null)
				continue;
			
			gadgetRoot.transform.SetParent(transform, false);
			
			gadgetObject.transform.SetParent(gadgetRoot.transform, false);
			gadgetRoot.transform.localPosition = GlobalModuleBase<ItemModule>.Instance.GetPosBySlot(item.Value.m_Place);
			
			// Keyed by negative height so the sort below puts higher gadgets first.
			m_GadgetSortPool.Add(new Pair<float, GameObject>(-gadgetRoot.transform.localPosition.y, gadgetRoot));
		
			if(!m_ClickAction)
			{
				UIButton button = gadgetObject.GetComponentInChildren<UIButton>();
				if(button != null)
				{
					button.gameObject.SetActive(false);
				}
			}
				
			if(m_HungryDailog != null)
			{
				//check hungry dialog
				if(item.Value.GetLifeStatus() != 2)//hungry
					continue;
				
				if(item.Value.IsDead())
					continue;
				
				// A bubble is shown only when m_Time plus hungryTime is at least the death time in
				// seconds (n_Time_Dead times 60).
				if(item.Value.m_Time + hungryTime < item.Value.m_ConstEX.m_Const.n_Time_Dead * 60)
					continue;
				
				// The bubble is lifted 50 units above the collider's height within the gadget.
				float offset = 50;
				BoxCollider collider = gadgetRoot.GetComponentInChildren<BoxCollider>();
				if(collider != null)
				{
					offset += collider.transform.localPosition.y + collider.center.y;
					if(collider.transform.parent != null)
					{
						offset += collider.transform.parent.localPosition.y;
					}
				}
				GameObject dailogObject = Instantiate(m_HungryDailog) as GameObject;
				dailogObject.SetActive(true);
				dailogObject.transform.SetParent(transform, false);
				m_HungryDailogPool.Add(dailogObject);
				// Gadgets left of centre get the bubble on their right; the others get it on their
				// left with the sprite mirrored.
				if(gadgetRoot.transform.localPosition.x < 0)
				{	
					dailogObject.transform.localPosition = gadgetRoot.transform.localPosition + new Vector3(80, offset, 0);
				}
				else
				{
					dailogObject.transform.localPosition = gadgetRoot.transform.localPosition + new Vector3(-80, offset, 0);
					UISprite sprite = dailogObject.GetComponentInChildren<UISprite>();
					if(sprite != null)
					{
						sprite.flip = UIBasicSprite.Flip.Horizontally;
					}
				}
			}			
		}
		m_GadgetSortPool.Sort((x, y) => x.First.CompareTo(y.First));
		
		UIPanel pannel = GetComponent<UIPanel>();
		
		if(pannel != null)
		{
			// With panel sortingOrder 10 and gadgets at y 100 and y -50, they get 11 and 12, so
			// lower gadgets draw over higher ones.
			int depth = pannel.sortingOrder;
			
			foreach(var item in m_GadgetSortPool)
			{
				depth++;
				
				SkeletonAnimation spine = item.Second.GetComponentInChildren<SkeletonAnimation>();
	
				if(spine != null && spine.renderer != null)
				{
					spine.renderer.sortingOrder = depth;
				}
				
				UIPanel gadgetPannel = item.Second.GetComponentInChildren<UIPanel>();
				if(gadgetPannel != null)
				{
					gadgetPannel.sortingOrder = depth;
				}
			}
		}
	}
	
	static public void SetDirty()
	{
		foreach(var item in ms_InstancePool)
		{
			item.m_Dirty = true;
		}
	}
}
