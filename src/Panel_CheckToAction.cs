/*
 * Shows a prompt with a 300-second countdown asking the player to start the current mission, and
 * previews its model and duration. Start resumes the countdown from m_iActionStartTime, which must
 * be set before Start runs. Entering finishes the mission and loads the exercise level, closing
 * postpones the next check, and timing out lowers morale.
 */
using UnityEngine;
using System;

public class Panel_CheckToAction : MonoBehaviour
{
	[SerializeField]
	private UIButton m_kEnterBtn;
	[SerializeField]
	private UIButton m_kMuteButton;
	[SerializeField]
	private UILabel m_kCountdownLabel;
	[SerializeField]
	private UISprite m_DemoSprite;
	[SerializeField]
	private UILabel m_TotalSec;
	[SerializeField]
	private GameObject m_ActionModelRoot;
	[SerializeField]
	private GameObject m_ModelRoot;
	[SerializeField]
	private UITexture m_ModelTexture;

	private float m_fTime;
	private DayOfWeek m_eWeek;

	public int m_iActionStartTime;

	public static int ms_WaitCheckTime = 300; //seconds
	public static Panel_CheckToAction Instance;
	
	void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}

		UITool.InitialPanel(gameObject, 
		                    delegate
		{
			// Closing postpones the next prompt by the same wait length.
			TimeModule.Instance.m_PreActionDataTime = System.DateTime.Now.AddSeconds(ms_WaitCheckTime);
			UITool.DestroyPanel(gameObject);
		});

		EventDelegate.Set(m_kEnterBtn.onClick, OnEnterAction);
		UpdateMute();
		EventDelegate.Set(m_kMuteButton.onClick, delegate
		                  {
			Panel_ActionControl.ms_Mute = !Panel_ActionControl.ms_Mute;
			UpdateMute();
		});
	}

	void Start()
	{
		// Seconds since midnight: at 10:00:30, current is 36030, and with m_iActionStartTime at
		// 36000 the countdown starts at 30 and shows "04:30".
		int current = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
		float time = current + DateTime.Now.Millisecond * 0.001f;
		m_fTime = time - m_iActionStartTime;

		TorroRix.MISSION data = MissionModule.Instance.GetCurMissionData();
		if(data != null)
		{
			m_TotalSec.text = data.n_Duration.ToString() + " sec";
			Panel_ActionControl.LoadAnimator(data.s_Vedio, m_ActionModelRoot);
			m_ModelRoot.transform.Rotate(new Vector3(0f, data.n_Rotation, 0f));
		}

		UITool.ChangeRenderTextureSize(GetComponentInChildren<Camera>(), m_ModelTexture);
	}

	void OnDestroy()
	{
		if(Instance == this)
		{
			Instance = null;
		}
	}

	void Update()
	{
		m_fTime += Time.deltaTime;
		// If the prompt opens after the wait has already passed, the first Update applies the
		// penalty and closes it.
		if(m_fTime >= ms_WaitCheckTime)
		{
			ItemModule.Instance.Morale -= TorroRix.TorroRixTool.GetValueInt("PUNISH_MORALE", 1);
			UITool.DestroyPanel(gameObject);
		}
		else
		{
			float lefttime = ms_WaitCheckTime - m_fTime;
			int min = (int)(lefttime / 60);
			int sec = (int)lefttime - min * 60;
			m_kCountdownLabel.text = string.Format("{0:00}:{1:00}", min,sec);
		}
	}

	private void OnEnterAction()
	{
		// The mission is counted as finished here, before the exercise level loads.
		MissionModule.Instance.FinishMission();
		TimeModule.Instance.m_PreActionDataTime = System.DateTime.Now.AddSeconds(ms_WaitCheckTime);
		MissionModule.Instance.m_CurMission_Gallery = false;
		TimeModule.m_PauseCheck++;
		UITool.LoadLevel("new_02");
	}

	private void UpdateMute()
	{
		m_kMuteButton.normalSprite = Panel_ActionControl.ms_Mute ? "TV_Voice" : "TV_Mute";
	}

	public DayOfWeek Week
	{
		set
		{
			m_eWeek = value;
		}
	}
}
