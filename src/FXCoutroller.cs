/*
 * Spawns a UI particle effect under the FX root and destroys it once its longest particle system
 * duration has elapsed, unless m_Loop is set. CreateFX builds an empty holder object, Load
 * instantiates the prefab under it through a shared cache on GameManager, and Update accumulates
 * time until IsEnd is true.
 */
using UnityEngine;

public class FXCoutroller : MonoBehaviour {

	GameObject m_Root;
	float m_Time;
	float m_MaxTime;
	public bool m_Loop;

	// Use this for initialization
	void Start () 
	{}
	
	// Update is called once per frame
	void Update () 
	{
		m_Time += Time.deltaTime;
		if( IsEnd() )
		{
			NGUITools.Destroy( this.gameObject );
		}
	}

	public bool IsEnd()
	{
		if( m_Loop )
		{
			return false;
		}
		return ( m_Time >= m_MaxTime );
	}

	public void Load( string name ) 
	{
		if( FXRoot.ms_Instance == null ) return;

		GameObject objCache = null;
		// A failed load is cached as well, so later calls for that name skip Resources.Load and
		// stop at the null check.
		if ( !GameManager.Instance.m_FX_Cache.TryGetValue (name, out objCache)) {
			objCache = Resources.Load <GameObject>("Data/FX/UI_Prefab/"+name);
			GameManager.Instance.m_FX_Cache[name] = objCache;
		}
		if (objCache == null) return;
		GameObject kRoot = UnityEngine.Object.Instantiate( objCache )as GameObject;
		kRoot.transform.SetParent( this.transform, false );

		m_Root = kRoot;
		m_Root.layer = FXRoot.ms_Instance.layer;
		this.gameObject.layer = m_Root.layer;

		ParticleSystem[] kParticleSysList = kRoot.GetComponentsInChildren<ParticleSystem>();
		if( kParticleSysList != null )
		{
			foreach( ParticleSystem kP in kParticleSysList )
			{
				kP.gameObject.layer = this.gameObject.layer;
				// m_MaxTime becomes the longest particle duration; with no particle systems it
				// stays 0, and a non-looping effect is destroyed on its first Update.
				if( kP.duration > m_MaxTime )
				{
					m_MaxTime = kP.duration;
				}
			}
		}
	}
	public static FXCoutroller CreateFX( string name, GameObject ref_obj = null )
	{
		if( FXRoot.ms_Instance == null ) return null;

		GameObject kChild = new GameObject ("FX_"+name);
		FXCoutroller kCtrl = kChild.AddComponent<FXCoutroller>();
		kCtrl.Load (name);
		kChild.transform.SetParent (FXRoot.ms_Instance.transform, false);
		if( ref_obj != null)
		{
			// Copies ref_obj's world position; without it the holder keeps its default local
			// position under the root.
			kCtrl.transform.position = ref_obj.transform.position;
		}
		return kCtrl;
	}

	
	public static FXCoutroller CreateFX( string name, Vector3 pos )
	{
		if( FXRoot.ms_Instance == null ) return null;
		
		GameObject kChild = new GameObject ("FX_"+name);
		FXCoutroller kCtrl = kChild.AddComponent<FXCoutroller>();
		kCtrl.Load (name);
		kChild.transform.SetParent (FXRoot.ms_Instance.transform, false);
		// Here the position is local to the FX root, unlike the world position copied in the other
		// overload.
		kCtrl.transform.localPosition = pos;
		return kCtrl;
	}
}
