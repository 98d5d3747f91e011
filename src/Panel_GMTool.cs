/*
 * Acts as a debug console panel: text submitted from m_Input is split on spaces, the first token
 * is matched without regard to case, and the following tokens become integer arguments to item,
 * achievement, time, tutorial, billing and game-manager calls. Awake claims the "MainFunc"
 * exclusive slot, which leads an open Panel_ButtonMenu to close itself. A second group of handlers
 * starts FB, logs in and out, and sends fixed analytics events. The FB calls need FB_Init's
 * callback to have set ms_FBInit before FB_Login does anything.
 */
using UnityEngine;

public class Panel_GMTool : MonoBehaviour 
{
	[SerializeField]
	UIInput		m_Input;
	[SerializeField]
	UILabel		m_Text;
	
	void Awake()
	{
		UITool.InitialPanel(gameObject);
		UITool.SetExclusive(gameObject, "MainFunc");
		
	}
	
	// Use this for initialization
	void Start() 
	{
		m_Input.isSelected = true;
	}

	/// <summary>
	/// A shared static parser, so each call to SetText replaces the tokens from the previous
	/// command.
	/// </summary>
	static TextArray ms_Paser = new TextArray(" ");
	
	public void OnSubmit()
	{
		// The input is cleared and reselected afterwards so the next command can be typed straight
		// away.
		DoCheatCode(m_Input.text);
		m_Input.text = string.Empty;
		m_Input.isSelected = true;
	}
	
	void DoCheatCode(string code)
	{
		ms_Paser.SetText(code);
		
		// For example, "AddItem 1001 5" gives "AddItem" here and leads to AddItem(1001, 5). A
		// command with no match does nothing.
		string sCode = ms_Paser.GetString(0);

		if (string.Compare(sCode, "additem", true) == 0)
		{
			int id = ms_Paser.GetInt(1);
			int value = ms_Paser.GetInt(2);

			GlobalModuleBase<ItemModule>.Instance.AddItem(id, value);
		}
		else if (string.Compare(sCode, "addmoney", true) == 0)
		{
			int iValue = ms_Paser.GetInt(1);

			GlobalModuleBase<ItemModule>.Instance.Money += iValue;
		}
        else if (string.Compare(sCode, "addmorale", true) == 0)
        {
            int iValue = ms_Paser.GetInt(1);

            GlobalModuleBase<ItemModule>.Instance.Morale += iValue;
        }
		else if (string.Compare(sCode, "addgem", true) == 0)
		{
			int iValue = ms_Paser.GetInt(1);

			GlobalModuleBase<ItemModule>.Instance.Gem += iValue;
		}
		else if (string.Compare(sCode, "cleargadget", true) == 0)
		{
			GlobalModuleBase<ItemModule>.Instance.m_GadgetPool.Clear();
		}
		else if (string.Compare(sCode, "addgadget", true) == 0)
		{
			GlobalModuleBase<ItemModule>.Instance.AddGadget(ms_Paser.GetInt(1), string.Empty);
		}
		else if (string.Compare(sCode, "resetgadget", true) == 0)
		{
			GlobalModuleBase<ItemModule>.Instance.ResetGadget();
		}
		else if (string.Compare(sCode, "dailyreset", true) == 0)
		{
			GlobalModuleBase<AchievementModule>.Instance.CheatcodeClearDailyLog();
		}
		else if (string.Compare(sCode, "dailypass", true) == 0)
		{
			int iDay = ms_Paser.GetInt(1, 0, 1);
			GlobalModuleBase<AchievementModule>.Instance.CheatcodePassDay(iDay);
		}
		else if (string.Compare(sCode, "clearall", true) == 0)
		{
			if (GameManager.Instance != null)
				GameManager.Instance.SetDeleteAllData();
		}
		else if (string.Compare(sCode, "push", true) == 0)
		{
			int iSecond = ms_Paser.GetInt(1);
			// Schedules a test notification the given number of seconds from now; for example,
			// "push 30" fires it 30 seconds later.
			System.DateTime pTime = System.DateTime.Now.AddSeconds(iSecond);
			GlobalModuleBase<TimeModule>.Instance.Notification_Message("PushTest", pTime, false);
		}
		else if (string.Compare(sCode, "tutorial", true) == 0)
		{
			GlobalModuleBase<TutorialModule>.Instance.ClearTutorialLog();
		}
		else if (string.Compare(sCode, "goodlist", true) == 0)
		{
			GlobalModuleBase<BillingModule>.Instance.RequestGoodList();
		}
		else if (string.Compare(sCode, "buy", true) == 0)
		{
			int id = ms_Paser.GetInt(1);
			// Ids of zero or below are ignored.
			if (id > 0)
			{
				GlobalModuleBase<BillingModule>.Instance.Cheat_Purchase(id);
			}
		}
	}

	#region FB Test
	/// <summary>
	/// Static, so initialization state is shared across panel instances and survives reopening the
	/// panel.
	/// </summary>
	static bool ms_FBInit = false;
	static string ms_FBLoginResult = string.Empty;

	public void FB_Init()
	{
		FB.Init(OnInitComplete, OnHideUnity);
	}

	void OnInitComplete()
	{
		Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		ms_FBInit = true;
	}

	void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game showing? " + isGameShown);
	}

	public void FB_Login()
	{
		// Login is dropped without a message until OnInitComplete has run.
		if (!ms_FBInit)
			return;

		FB.Login("public_profile,email,user_friends", LoginCallback);
	}

	void LoginCallback(FBResult result)
	{
		// The raw response text is stored before the error check, so it is kept whether or not
		// login succeeded.
		ms_FBLoginResult = result.Text;

		if (result.Error != null)
		{
			Debug.Log("Error Response:\n" + result.Error);
		}
		else if (FB.IsLoggedIn)
		{
			Debug.Log("Login OK");
		}
		else
		{
			Debug.Log("Login Failed");
		}
	}

	public void FB_Logout()
	{
		FB.Logout();
	}

	/// <summary>
	/// Logs a purchase with a fixed value and currency and fixed parameters, plus the device's
	/// unique identifier.
	/// </summary>
	public void FB_Event1()
	{
		float value = 100.0f;
		string currency = "TWD";
		System.Collections.Generic.Dictionary<string, object> parameter = new System.Collections.Generic.Dictionary<string, object>();
		parameter.Add("fb_content_type", "範例市100範例區範例路一段1號2樓");
		parameter.Add("fb_description", "王小明");
		parameter.Add("fb_num_items", "0200000001");
		parameter.Add("fb_search_string", SystemInfo.deviceUniqueIdentifier.ToString());

		FB.AppEvents.LogPurchase(value, currency, parameter);
	}

	/// <summary>
	/// Logs an achievement-unlocked event with no numeric value.
	/// </summary>
	public void FB_Event2()
	{
		string eventName = "fb_mobile_achievement_unlocked";

		float? value = null;

		System.Collections.Generic.Dictionary<string, object> parameter = new System.Collections.Generic.Dictionary<string, object>();
		parameter.Add("fb_content_type", "範例市100範例區範例路一段1號B1");
		parameter.Add("fb_description", "李小華");
		parameter.Add("fb_num_items", "0200000002");
		parameter.Add("fb_search_string", SystemInfo.deviceUniqueIdentifier.ToString());
		FB.AppEvents.LogEvent(eventName, value, parameter);
	}

	public void FB_Event3()
	{
		string eventName = "fb_mobile_achievement_unlocked";

		float? value = null;

		System.Collections.Generic.Dictionary<string, object> parameter = new System.Collections.Generic.Dictionary<string, object>();
		parameter.Add("fb_description", "C");

		FB.AppEvents.LogEvent(eventName, value, parameter);
	}
	#endregion
}
