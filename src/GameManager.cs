/*
 * Persistent singleton that boots the game. The first instance survives scene loads, streams the
 * common const data and then, through the InitialModule callback, starts each module in a fixed
 * order and loads the start scene. Once initialized, Update ticks every module with a wall-clock
 * delta, forwards Escape to EscapePanel and spawns a touch effect on each new tap or click. Pause,
 * quit and destroy events are counted in PlayerPrefs. A delete-all flag turns every later save
 * into a no-op.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    //-- static --
    static GameManager ms_Instance;
    //-- field --
    [SerializeField]
    private string m_StartScene;
    private string m_MusicName;
    private AudioSource m_Music;
    /// <summary>
    /// Stays false until InitialModule has run, so Update does nothing while const data is still
    /// streaming.
    /// </summary>
    private bool m_Initial = false;
    private bool m_DeleteAllData = false;
    /// <summary>
    /// These three counters track lifecycle events across runs; InitialModule reads them back from
    /// PlayerPrefs, and the matching handlers increment and write them.
    /// </summary>
    private int m_OnDestroy;
    private int m_OnApplicationPause;
    private int m_OnApplicationQuit;

    private List<ModuleBase> m_kModulePool = new List<ModuleBase>();
    public Dictionary<string, GameObject> m_FX_Cache = new Dictionary<string, GameObject>();
    /// <summary>
    /// Holds the start time for the next delta; it is set at construction and not advanced before
    /// initialization, so the first delta covers the whole loading time.
    /// </summary>
    private System.DateTime m_Time = System.DateTime.Now;


    private void Initial()
    {
        DontDestroyOnLoad(transform.gameObject);
        QualitySettings.vSyncCount = 2;
        InitialConstData();
        // ms_Instance is set only after the load coroutine has started, so Instance is still null
        // while InitialConstData runs.
        ms_Instance = this;
    }
    private void InitialConstData()
    {
        Debug.Log("InitialConstData");
        StartCoroutine(ConstDataTool.ReadDataStreaming(
            "pcz/",
            Config.COMMON_DATA_NAMES,
            InitialModule
            )
        );
    }


    private void InitialModule()
    {
        Debug.Log("InitialModule");
        // AddModule starts each module immediately, so Start runs in this listed order, and later
        // Update, Write and End calls iterate in the same order.
        AddModule(GlobalModuleBase<TimeModule>.Instance);
        AddModule(GlobalModuleBase<ItemModule>.Instance);
        AddModule(GlobalModuleBase<MissionModule>.Instance);
        AddModule(GlobalModuleBase<AchievementModule>.Instance);
        AddModule(GlobalModuleBase<AdmobController>.Instance);
        AddModule(GlobalModuleBase<FacebookModule>.Instance);
        AddModule(GlobalModuleBase<BillingModule>.Instance);
        AddModule(GlobalModuleBase<TutorialModule>.Instance);

        if (m_StartScene.Length > 0)
        {
            UITool.LoadLevel(m_StartScene);
        }

        m_Initial = true;

        m_OnDestroy = PlayerPrefs.GetInt("OnDestroy", 0);
        m_OnApplicationPause = PlayerPrefs.GetInt("OnApplicationPause", 0);
        m_OnApplicationQuit = PlayerPrefs.GetInt("OnApplicationQuit", 0);
        Debug.Log("m_OnDestroy:" + m_OnDestroy.ToString() +
            " m_OnApplicationPause:" + m_OnApplicationPause.ToString() + 
            " m_OnApplicationQuit:" + m_OnApplicationQuit.ToString());
    }

    private void AddModule(ModuleBase module)
    {
        module.Start();
        m_kModulePool.Add(module);
    }



    private void Update()
    {
        if (!m_Initial) return;
        if (ms_Instance != this) return;
        System.DateTime kNow = System.DateTime.Now;
        // Uses DateTime.Now instead of Time.deltaTime, and pausing does not reset m_Time, so the
        // first tick after a 30 second pause hands about 30 seconds to every module.
        float kDeltaTime = ((float)(kNow - m_Time).TotalSeconds);
        m_Time = kNow;
        foreach (ModuleBase kM in m_kModulePool)
        {
            kM.Update(kDeltaTime);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            EscapePanel.DoEscAction();
        }
		// A touch takes priority; the mouse button is checked only when touchCount is 0.
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began) {
				TouchScreen ();
			}
		}else if (Input.GetMouseButtonDown (0)) {
			TouchScreen();
		}
    }

	private void TouchScreen()
	{
		if(UICamera.currentCamera == null) return;
		FXCoutroller kCtrl = FXCoutroller.CreateFX( "effect_touch", null );
        if (kCtrl == null) return;
        Vector3 wold = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
        kCtrl.transform.localPosition = kCtrl.transform.worldToLocalMatrix.MultiplyPoint(wold);

	}

    public static GameManager Instance
    {
        get { return ms_Instance; }
    }

    void Awake()
    {
        // Only the first instance initializes; any later copy destroys its own GameObject.
        if (ms_Instance == null)
        {
            Initial();
        }
        else
        {
            Destroy(transform.gameObject);
        }
        m_Music = GetComponent<AudioSource>();

    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Modules are notified on both pause and resume, and the counter also rises on both, so one
    /// pause and resume adds 2; when pausing, Save runs twice.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        foreach (ModuleBase kM in m_kModulePool)
        {
            kM.OnApplicationPause(paused);
        }
        if (paused)
        {
            Instance.Save();
        }
        ++m_OnApplicationPause;
        PlayerPrefs.SetInt("OnApplicationPause", m_OnApplicationPause);
        Instance.Save();
    }

    //for Nexus device has no quit
    void OnApplicationQuit()
    {
        ++m_OnApplicationQuit;
        PlayerPrefs.SetInt("OnApplicationQuit", m_OnApplicationQuit);
        Instance.Save();
    }

    void OnDestroy()
    {
        // A later copy destroys itself in Awake and leaves the first instance's counters alone.
        if (ms_Instance != this) return;
        // Modules end in the order they were started, before the counter is stored.
        foreach (ModuleBase kM in m_kModulePool)
        {
            kM.End();
        }

        m_FX_Cache.Clear();
        ++m_OnDestroy;
        PlayerPrefs.SetInt("OnDestroy", m_OnDestroy);
        Instance.Save();
        // The wipe runs after the counter was stored, so it removes that value too.
        if (m_DeleteAllData)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }


    public void Destory(GameObject obj)
    {
        // Defers NGUITools.Destroy until the end of the current frame.
        StartCoroutine(CoroutineDestory(obj));
    }
    IEnumerator CoroutineDestory(GameObject obj)
    {
        yield return new WaitForEndOfFrame();
        NGUITools.Destroy(obj);
    }

    public void WriteAll()
    {
        // Once deletion is requested, modules are no longer asked to write, so the wiped data is
        // not written back.
        if (m_DeleteAllData)
        {
            return;
        }
        foreach (ModuleBase kM in m_kModulePool)
        {
            kM.Write();
        }
        Instance.Save();
    }


    public void Save()
    {
        if (!m_DeleteAllData)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Repeating the current name does nothing, and an empty name stops playback; a clip loaded
    /// while the AudioSource is disabled is started later by EnableMusic.
    /// </summary>
    public void PlayMusic(string name)
    {
        if (m_MusicName == name)
        {
            return;
        }

        m_MusicName = name;
        if (name.Length > 0)
        {
            m_Music.clip = Resources.Load<AudioClip>("Data/BGM/" + name);
            if (m_Music.enabled)
            {
                m_Music.Play();
            }
        }
        else 
        {
			m_Music.Stop();
		}
	}
	
	public void EnableMusic(bool enable)
	{
		if(m_Music == null)
		{
			return;
		}
		m_Music.enabled = enable;
		// Resumes only if a track name was set and nothing is already playing.
		if( enable && m_MusicName != null && m_MusicName.Length > 0 && !m_Music.isPlaying)
		{
			m_Music.Play();
		}
	}

    public void SetDeleteAllData()
    {
        // Nothing here clears this flag, so for the rest of the run Save and WriteAll do nothing
        // and OnDestroy wipes PlayerPrefs again.
        m_DeleteAllData = true;
        PlayerPrefs.DeleteAll();
    }
}
