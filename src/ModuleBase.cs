/*
 * Base for game modules. Each constructed module adds itself to a shared static list, and
 * overridable hooks cover start, per-frame update, end, pause and write. GlobalModuleBase adds one
 * eagerly created static instance per type argument.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModuleBase 
{
	#region Pool

	public static List< ModuleBase > ms_kModulePool = new List< ModuleBase > ();

	public ModuleBase()
	{
		ms_kModulePool.Add( this );
	}

	#endregion

	#region Estimation

	public virtual void Start() 
	{

	}


	public virtual void Update(float fDelta) 
	{

	}

	
	public virtual void End() 
	{

	}

	#endregion

	#region Public

	public virtual void OnApplicationPause( bool paused )
	{

	}


	public virtual void Write()
	{
	}

	#endregion
}


public class GlobalModuleBase< T > : ModuleBase where T :  new() 
{
	#region Instance

	/// <summary>
	/// Created during static initialization of each closed generic type, so there is one per T.
	/// </summary>
	private static T ms_Instance = new T();

	public static T Instance 
	{
		get 
		{
			return ms_Instance;
		}
		
	}

	#endregion
}
