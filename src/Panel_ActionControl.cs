/*
 * Runs the timed exercise screen for the current mission. A countdown plays before the animated
 * model appears, then a mm:ss timer runs for the mission's n_Duration seconds and opens the finish
 * panel when it reaches zero. Each frame, Update advances either the pause time, the prepare
 * countdown or the main timer. Exit ends the session, triggered by the timer or by ten presses of
 * the exit button. Awake wires the mute and pause buttons, and LoadAnimator is static and is also
 * used by Panel_CheckToAction.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_ActionControl : MonoBehaviour
{
	public static Panel_ActionControl Instance;
	[SerializeField]
	private UILabel m_kTimeLabel;
	[SerializeField]
	private float ms_fStaticPrepareTime = 5.0f;
	[SerializeField]
	private AudioSource m_kAudio;
	private int m_iAudioState = 0;
	public static bool ms_Mute = false;
	[SerializeField]
	private UIButton m_kMuteButton;
	[SerializeField]
	private UIButton m_kPause;
	[SerializeField]
	private UILabel m_PrepareTimeLabel;
	[SerializeField]
	private UISprite m_PrepareTimeBack;
	[SerializeField]
	private GameObject m_ActionModelRoot;
	[SerializeField]
	private GameObject m_ModelRoot;
	[SerializeField]
	private UITexture m_ModelTexture;
	[SerializeField]
	private UIButton m_Exit;

	private Animator m_Animator;
	private bool m_Pause;
	/// <summary>
	/// Default length in seconds; Start replaces it with the mission's n_Duration.
	/// </summary>
	private float m_fTotalTime = 1800;
	private float m_fPrepareTime;
	private float m_fTime;
	private float m_fPauseTime;
	private int m_ExitCounter;
	private TorroRix.MISSION m_MissionData;

	private static int ms_iNextMissionID = 1;

	void Awake()
	{
		UpdateMute();
		EventDelegate.Add(m_kMuteButton.onClick, SwitchMute);
		EventDelegate.Add(m_kPause.onClick, SwitchPause);

		if(Instance != this)
		{
			Instance = this;
		}
	}
	
	// Use this for initialization
	void Start()
	{
		UITool.InitialSound(gameObject);

		m_MissionData = MissionModule.Instance.GetCurMissionData();
		// Without mission data the model, duration and exit button stay unset, leaving the default
		// 1800-second timer.
		if(m_MissionData == null)
			return;
		
		m_Animator = LoadAnimator(m_MissionData.s_Vedio, m_ActionModelRoot);
		m_ActionModelRoot.SetActive(false);
		m_ModelRoot.transform.Rotate(new Vector3(0f, m_MissionData.n_Rotation, 0f));
		m_fTotalTime = m_MissionData.n_Duration;

		UpdateTimeLabel();

		UITool.ChangeRenderTextureSize(GetComponentInChildren<Camera>(), m_ModelTexture);

		EventDelegate.Set(m_Exit.onClick, 
		                  delegate 
		                  {
			m_ExitCounter++;
			// Exit fires on exactly the tenth press; later presses do nothing more.
			if(m_ExitCounter == 10)
			{
				Exit();
			}
		});
	}

	public static Animator LoadAnimator(string name, GameObject parent)
	{
		if(name == null || name.Length == 0)
			return null;
		
		// The model prefab is fixed and only the animator controller is chosen by name; if that
		// controller is not found, the prefab's own controller stays.
		GameObject prototypeObject = Resources.Load<GameObject>("Data/3D/FBX/MH040_02");
		if(prototypeObject != null)
		{
			GameObject obj = Instantiate(prototypeObject) as GameObject;
			if(obj != null)
			{
				Animator animator = obj.GetComponent<Animator>();
				if(animator != null)
				{
					RuntimeAnimatorController aniController = Resources.Load<RuntimeAnimatorController>("Data/3D/FBX/" + name);
					if(aniController != null)
					{
						animator.runtimeAnimatorController = aniController;
					}
					animator.transform.SetParent(parent.transform, false);
					animator.gameObject.layer = parent.layer;
					// Only direct children get the parent's layer, not deeper descendants.
					foreach(Transform t in animator.transform)
					{
						t.gameObject.layer = parent.layer;
					}
					return animator;
				}
			}
		}
		return null;
	}
	
	void OnDestroy()
	{
		if(Instance == this)
		{
			Instance = null;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if(m_Pause)
		{
			// Returning here freezes both the prepare countdown and the main timer while paused.
			m_fPauseTime += Time.deltaTime;
			return;
		}

		if(m_fPrepareTime < ms_fStaticPrepareTime)
		{
			m_fPrepareTime += Time.deltaTime;

			if(m_fPrepareTime >= ms_fStaticPrepareTime)
			{
				m_ActionModelRoot.SetActive(true);
				m_PrepareTimeLabel.gameObject.SetActive(false);
				m_PrepareTimeBack.gameObject.SetActive(false);
				GameManager.Instance.PlayMusic("bgm_stretch_001");
			}
			else
			{
				// At 2.3 seconds of a 5-second prepare: second is 2, fraction 0.3, label "3",
				// scale 1.15 and alpha 0.7, so each digit grows and fades within its second.
				int second = (int)m_fPrepareTime;
				float fraction = m_fPrepareTime - second;
				m_PrepareTimeLabel.text = ((int)ms_fStaticPrepareTime - second).ToString();
				float scale = fraction * 1.5f + (1 - fraction) * 1;
				m_PrepareTimeLabel.transform.localScale = Vector3.one * scale;
				m_PrepareTimeLabel.alpha = 1 - fraction;
				return;
			}
		}
		
		if(m_fTime >= m_fTotalTime)
			return;
		
		m_fTime += Time.deltaTime;
		UpdateTimeLabel();

		if(m_fTime >= m_fTotalTime)
		{
			Exit();
		}
	}

	private void UpdateTimeLabel()
	{
		float lefttime = m_fTotalTime - m_fTime;
		// With 125.7 seconds left: min is 2, sec is 5, and the label reads "02:05".
		int min = (int)(lefttime / 60);
		int sec = (int)lefttime - min * 60;
		m_kTimeLabel.text = string.Format("{0:00}:{1:00}", min, sec);
	}

	private void Exit()
	{
		// Setting the time to the total makes Update stop at its first timer check, so Exit is not
		// reached again from the timer.
		m_fTime = m_fTotalTime;
		m_ModelRoot.SetActive(false);

		UIPanel panel = UITool.LoadPanel("Panel_FinishMission", null);
		if(panel != null)
		{
			var fm = panel.GetComponent<Panel_FinishMission>();
			if(fm != null)
			{
				fm.m_OnExit = delegate
				{
					UITool.LoadPanel("Panel_GetReward", null);
					UITool.DestroyPanel(gameObject);
				};
			}
		}
		
		GameManager.Instance.PlayMusic("bgm_main_001");
	}
	
	private void SwitchMute()
	{
		TimeModule.Instance.Sound = !TimeModule.Instance.Sound;
		UpdateMute();
	}
	
	private void UpdateMute()
	{
		m_kMuteButton.normalSprite = TimeModule.Instance.Sound ? "TV_Mute" : "TV_Voice";
	}
	
	private void SwitchPause()
	{
		m_Pause = !m_Pause;
		UpdatePause();
		
		// m_fPauseTime restarts on each pause, so the resume event reports only the length of this
		// pause.
		if(m_Pause)
		{
			m_fPauseTime = 0;
			
			string eventText = UITool.GetUIText(90034);
			FB.AppEvents.LogEvent(eventText, null, 
			                      new System.Collections.Generic.Dictionary<string, object>{{"fb_content_id", m_MissionData.n_ID},
				{"MissionTime", (int)m_fTime}});

		}
		else
		{
			string eventText = UITool.GetUIText(90035);
			FB.AppEvents.LogEvent(eventText, null, 
			                      new System.Collections.Generic.Dictionary<string, object>{{"fb_content_id", m_MissionData.n_ID},
				{"MissionTime", (int)m_fTime},{"PauseTime", (int)m_fPauseTime}});
		}
	}
	
	private void UpdatePause()
	{
		m_kPause.normalSprite = m_Pause ? "TV_Play" : "TV_Pause";
		// During the prepare countdown only the button sprite changes; the audio and animator are
		// left alone.
		if(m_fPrepareTime < ms_fStaticPrepareTime)
			return;

		if(m_Pause)
		{
			m_kAudio.Pause();
			if(m_Animator != null)
				m_Animator.enabled = false;
		}
		else
		{
			m_kAudio.Play();
			if(m_Animator != null)
				m_Animator.enabled = true;
		}
	}

	private static void SetNextMission(int id)
	{
		ms_iNextMissionID = id;
	}
}
