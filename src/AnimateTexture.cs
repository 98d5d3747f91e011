/*
 * Plays a flipbook on a sibling UITexture. At wake it expands the serialized name/count pairs into
 * one texture slot per frame. Each frame it maps the total elapsed time onto that array. Textures
 * load from Resources once per distinct name, and repeated names share the loaded asset. Update
 * derives the finished loop count from elapsed time and stops once a positive loop limit is
 * reached. Reset rewinds, pauses and shows the first frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimateTexture : MonoBehaviour 
{
	#region Param

	[SerializeField]
	private float			m_FrameRate = 15;
	[SerializeField]
	private bool			m_Play = true;
	[SerializeField]
	private FrameData[]		m_FrameData;
	[SerializeField]
	private int				m_LoopCount = 0;

	private Texture[]		m_TextureArray;
	private UITexture		m_UITexture;

	private float			m_Time;
	private int				m_LoopCounter;

	#endregion


	private void Awake()
	{
		m_UITexture = GetComponent< UITexture >();

		// Entries with a non-positive Frame add no slots; counts 3, 0 and 2 give a five-slot
		// array.
		int iFrame = 0;
		for(int i = 0; i < m_FrameData.Length; ++i)
		{
			if(m_FrameData[i].Frame <= 0)
			{
				continue;
			}

			iFrame += m_FrameData[i].Frame;
		}

		m_TextureArray = new Texture[ iFrame ];

		Dictionary< string , Texture > texturePool = new Dictionary< string , Texture >();
		int iArrayIndex = 0;

		for(int j = 0; j < m_FrameData.Length; ++j)
		{
			for(int i = 0; i < m_FrameData[j].Frame; ++i)
			{
				// On a pool hit, TryGetValue writes the shared texture straight into the slot; on
				// a miss, the load below fills it.
				if(!texturePool.TryGetValue(m_FrameData[ j ].Name , out m_TextureArray[ iArrayIndex ]))
				{
					m_TextureArray[ iArrayIndex ] = Resources.Load< Texture >("Data/Animate/Texture/" + m_FrameData[ j ].Name);
					texturePool[ m_FrameData[ j ].Name ] = m_TextureArray[ iArrayIndex ];
				}

				iArrayIndex++;
			}
		}
	}


	private void Update()
	{
		if(!m_Play)
		{
			return;
		}

		if(m_LoopCount > 0 && m_LoopCounter >= m_LoopCount)
		{
			return;
		}

		if(null == m_TextureArray || null == m_UITexture)
		{
			return;
		}

		m_Time += Time.deltaTime;

		// One loop lasts frames divided by rate. With 30 frames at 15, a loop is two seconds, so 5
		// seconds elapsed gives fTime 2.5, loop counter 2 and index 0.5*30 = 15.
		float fTotalTime = m_TextureArray.Length/m_FrameRate;
		float fTime = m_Time/fTotalTime;
		m_LoopCounter = (int)fTime;

		if(m_LoopCount > 0 && m_LoopCounter >= m_LoopCount)
		{
			return;
		}

		fTime -= m_LoopCounter;

		int iIndex = (int)(fTime*m_TextureArray.Length);

		m_UITexture.mainTexture = m_TextureArray[ iIndex ];
	}


	public void Play()
	{
		m_Play = true;
		m_LoopCounter = 0;
	}


	public void Reset()
	{
		m_Time = 0.0f;
		m_Play = false;
		m_LoopCounter = 0;
		m_UITexture.mainTexture = m_TextureArray[ 0 ];
	}


	public int LoopCounter
	{
		get
		{
			return m_LoopCounter;
		}
	}
}


[System.Serializable]
public struct FrameData
{
	public string	Name;
	public int		Frame;

	public FrameData(string name , int frame)
	{
		Name = name;
		Frame = frame;
	}

}
