/*
 * A static wrapper over an Android Java notification service: it cancels all notifications,
 * schedules one alarm notification, or requests a device token that is delivered to a named
 * GameObject.
 */
using UnityEngine;

public class NotificationBinding
{
    static AndroidJavaObject _NotificationInstance = null;

    static AndroidJavaObject NotificationInstance
    {
        get
        {
            // The object is fetched lazily from the Java class's static Instance method and then
            // cached; a null result is retried on the next access.
            if (_NotificationInstance == null)
            {
                AndroidJavaClass cls = new AndroidJavaClass("com.blueberry.sg.NotificationService");
                _NotificationInstance = cls.CallStatic<AndroidJavaObject>("Instance");
                if (_NotificationInstance != null)
                    Debug.Log("OK");
                else
                    Debug.Log("Fail");
            }
            return _NotificationInstance;
        }
    }

    static public void CancelAll()
    {
        Debug.Log("CancelAll");
        // Each call goes through the lazy getter, so the first call creates the Java objects.
        NotificationInstance.Call("cancelAll");
    }
    static public void SetAlarmNotification(long when, string alertBody, string category)
    {
        NotificationInstance.Call("setAlarmNotification", when, alertBody, category);
    }
    static public void RequestDeviceToken(string senderID, string gameObject)
    {
        NotificationInstance.Call("requestDeviceToken", senderID, gameObject);
    }
}
