/*
 * A task that, on start, picks an animation record by current morale and instantiates its prefab
 * under the given parent. For one-shot use it also shows a random dialog line on that parent's
 * Panel_Main. Update ends the task once a one-shot animation has finished a loop or when none was
 * created. End hands the instance to the panel for delayed removal. Subclasses change only the
 * record choice, through GetAnimateData, and the looping flag, in their constructors.
 */
using UnityEngine;
using TorroRix;

public class AnimateTextureTask_Action : TaskBase 
{
	#region Param

	private AnimateTexture	m_AnimateTexture;
	private Transform		m_Parent;
	protected bool			m_AnimateLoop = true;

	#endregion

	public AnimateTextureTask_Action( Transform parent )
	{
		m_Parent = parent;

		m_AnimateLoop = false;
		// The task is flagged as looping at the task level, so ending is decided here through
		// SetEnd.
		SetStatus( _STATUS._Loop , true );
	}


	public override void Start()
	{
		base.Start();

		SetAnimateTexture( m_Parent );
	}
	

	public override void Update(float fDelta)
	{
		base.Update(fDelta);

		if(!m_AnimateLoop && m_AnimateTexture == null)
		{
			SetEnd();
			return;
		}

		// LoopCounter rises above zero once the clip has run its full length one time.
		if(!m_AnimateLoop && m_AnimateTexture.LoopCounter > 0)
		{
			SetEnd();
		}
	}


	public virtual AnimationData GetAnimateData()
	{
		//get current power
		int iStatusGreat = TorroRix.TorroRixTool.GetValueInt( "STATUS_GREAT_LIMIT" , 79 );
		int iStatusBad = TorroRix.TorroRixTool.GetValueInt( "STATUS_BAD_LIMIT" , 45 );

		int iAniID = 0;
		// Morale at or above the great limit picks the great ID, strictly above the bad limit the
		// good ID, and otherwise the bad ID. With the defaults 79 and 45, morale 79 is great, 46
		// is good and 45 is bad.
		if(GlobalModuleBase<ItemModule>.Instance.Morale >= iStatusGreat)
		{
			iAniID = TorroRix.TorroRixTool.GetValueInt("STATUS_REACT_GREAT" , 0);
		}
		else if(GlobalModuleBase<ItemModule>.Instance.Morale > iStatusBad)
		{
			iAniID = TorroRix.TorroRixTool.GetValueInt("STATUS_REACT_GOOD" , 0);
		}
		else
		{
			iAniID = TorroRix.TorroRixTool.GetValueInt("STATUS_REACT_BAD" , 0);
		}

		// An ID of zero means no animation is configured for that band, so nothing is shown.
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

	//Private
	#region Private

	private void SetAnimateTexture(Transform parent)
	{
		if(null != m_AnimateTexture)
		{
			// Any earlier instance is destroyed first, so only one animation from this task lives
			// under the parent.
			NGUITools.Destroy(m_AnimateTexture);
			m_AnimateTexture = null;
		}

		AnimationData data = GetAnimateData();
		if(null == data)
		{
			return;
		}

		AnimateTexture pOriginal = Resources.Load< AnimateTexture >("Data/Animate/Prefab/" + data.m_Const.s_ANIMATION);
		if(null == pOriginal)
		{
			return;
		}

		m_AnimateTexture = Object.Instantiate(pOriginal) as AnimateTexture;
		if(null == m_AnimateTexture)
		{
			return;
		}

		m_AnimateTexture.transform.SetParent(parent , false);
		m_AnimateTexture.gameObject.name = data.m_Const.s_ANIMATION;

		//show speak
		if(!m_AnimateLoop && data.m_DailogID != null)
		{
			Panel_Main main = m_Parent.GetComponent< Panel_Main >();
			if(null != main)
			{
				System.Random ran = new System.Random();
				// The upper bound of Next is exclusive, so any index in the dialog array can be
				// picked.
				int index = ran.Next(0,data.m_DailogID.Length);
				TorroRix.CHR_TEXT pdata = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.CHR_TEXT>(data.m_DailogID[index]);
				if(pdata != null)
				{
					main.SetDialog(pdata.s_Dialog);
				}
			}
		}
	}

	#endregion


	public override void End()
	{
		base.End();

		if(m_AnimateTexture != null)
		{
			Panel_Main panelMain = m_Parent.GetComponent< Panel_Main >();
			if(null != panelMain)
			{
				panelMain.DelayRemove(m_AnimateTexture.gameObject);
			}
		}
	}
}
