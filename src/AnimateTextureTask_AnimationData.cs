/*
 * A one-shot task variant that plays a record supplied by the caller instead of choosing one by
 * morale.
 */
using UnityEngine;

public class AnimateTextureTask_AnimationData : AnimateTextureTask_Action 
{
	//Param
	#region Param
	AnimationData			m_AnimationData;
	#endregion


	//Function
	#region Function

	public AnimateTextureTask_AnimationData( Transform parent , AnimationData data ) : base( parent )
	{
		m_AnimationData = data;
	}


	public override AnimationData GetAnimateData()
	{
		return m_AnimationData;
	}

	#endregion
}
