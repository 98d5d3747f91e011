// Stand-in for the Facebook SDK (6.x shapes): Init calls back at once, app events are logged with
// their parameters, and login is refused (sign-in is absent here).
using System.Collections.Generic;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text;
    public string Error;
}

public static class FB
{
    public static bool IsLoggedIn
    {
        get { return false; }
    }

    /// <summary>
    /// onHideUnity is never called here, unlike the Facebook SDK, which calls it when its dialogs
    /// hide or show the game.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
    {
        Debug.Log("FB.Init");
        if (onInitComplete != null)
        {
            onInitComplete();
        }
    }

    public static void Login(string scope, FacebookDelegate callback = null)
    {
        Debug.Log("FB.Login " + scope + ": refused");
        if (callback != null)
        {
            callback(new FBResult { Text = "", Error = "login unavailable" });
        }
    }

    public static void Logout()
    {
        Debug.Log("FB.Logout");
    }

    public static class AppEvents
    {
        public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB event " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Describe(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = "USD", Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB purchase " + logPurchase + " " + currency + Describe(parameters));
        }

        static string Describe(Dictionary<string, object> parameters)
        {
            if (parameters == null)
            {
                return "";
            }
            var parts = new List<string>();
            foreach (var pair in parameters)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            return " {" + string.Join(", ", parts) + "}";
        }
    }
}
