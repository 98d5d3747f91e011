// Stand-in for the game's Java notification plugin (com.blueberry.sg.NotificationService) on the
// device: it keeps the scheduled notifications and logs each call; nothing is shown.
using System.Collections.Generic;
using UnityEngine;

namespace com.blueberry.sg
{
    public class NotificationService
    {
        public class Scheduled
        {
            public long when;
            public long repeat;
            public string body;
            public string category;
        }

        static NotificationService ms_Instance = new NotificationService();
        public List<Scheduled> m_Scheduled = new List<Scheduled>();

        public static NotificationService Instance()
        {
            return ms_Instance;
        }

        public void setRepeatAlarmNotification(long when, long repeat, string body, string category)
        {
            m_Scheduled.Add(new Scheduled { when = when, repeat = repeat, body = body, category = category });
            Debug.Log("Notification scheduled: " + UITime(when) + " every " + repeat / 1000 + "s: " + body);
        }

        public void setAlarmNotification(long when, string body, string category)
        {
            setRepeatAlarmNotification(when, 0, body, category);
        }

        public void cancelAll()
        {
            m_Scheduled.Clear();
            Debug.Log("Notifications cancelled");
        }

        public void requestDeviceToken(string senderID, string gameObject)
        {
            Debug.Log("Device token requested for " + senderID);
        }

        static string UITime(long unixMilli)
        {
            return new System.DateTime(1970, 1, 1).AddMilliseconds(unixMilli).ToString("ddd yyyy-MM-dd HH:mm");
        }
    }
}
