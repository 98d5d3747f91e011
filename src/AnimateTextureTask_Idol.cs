/*
 * A looping task variant that picks an idle animation by the same morale bands as the base,
 * reading the idle IDs instead of the reaction IDs.
 */
using UnityEngine;
using TorroRix;

public class AnimateTextureTask_Idol : AnimateTextureTask_Action 
{
	public AnimateTextureTask_Idol( Transform parent ) : base( parent )
	{
		// Set after the base constructor runs, so Update never ends this task and no dialog line
		// is shown when its animation is created.
		m_AnimateLoop = true;
	}


	public override AnimationData GetAnimateData()
	{
		//get current power
		int iStatusGreat = TorroRix.TorroRixTool.GetValueInt( "STATUS_GREAT_LIMIT" , 79 );
		int iStatusBad = TorroRix.TorroRixTool.GetValueInt( "STATUS_BAD_LIMIT" , 45 );

		int iAniID = 0;
		if(GlobalModuleBase<ItemModule>.Instance.Morale >= iStatusGreat)
		{
			iAniID = TorroRix.TorroRixTool.GetValueInt("STATUS_IDLE_GREAT" , 0);
		}
		else if(GlobalModuleBase<ItemModule>.Instance.Morale > iStatusBad)
		{
			iAniID = TorroRix.TorroRixTool.GetValueInt("STATUS_IDLE_GOOD" , 0);
		}
		else
		{
			iAniID = TorroRix.TorroRixTool.GetValueInt("STATUS_IDLE_BAD" , 0);
		}

		if( 0 == iAniID )
		{
			return null;
		}

		AnimationData data;
		if(!GlobalModuleBase<MissionModule>.Instance.m_AnimationDataPool.TryGetValue(iAniID , out data))
		{
			return null;
		}
		return data;
	}
}
