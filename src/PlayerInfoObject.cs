/*
 * Each frame, shows the current time as hours and minutes, plus a countdown to the next alarm
 * after now as reported by the time module.
 */
using System;
using UnityEngine;

public class PlayerInfoObject : MonoBehaviour {

	[SerializeField] private UILabel m_ClockTime;
	[SerializeField] private UILabel m_RemainTime;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        DateTime a_AlarmTime;
        // When no alarm is found, the remaining-time label keeps its last text.
        if(GlobalModuleBase<TimeModule>.Instance.GetNextAlernTimeFromTarget(DateTime.Now, out a_AlarmTime, true))
        {
            TimeSpan a_dif = a_AlarmTime.Subtract(DateTime.Now);
            int a_TotalSec = (int)a_dif.TotalSeconds;
            // Total seconds are split into hours, minutes and seconds. For example, 3725 seconds
            // gives 01:02:05.
            int a_Hours = a_TotalSec / (60 * 60);
            int a_Min = (a_TotalSec - (a_Hours * 60 * 60)) / 60;
            int a_Sec = a_TotalSec - (a_Hours * 60 * 60) - a_Min * 60;
            m_RemainTime.text = string.Format("{0:00}:{1:00}:{2:00}", a_Hours, a_Min, a_Sec);
        }
        m_ClockTime.text = string.Format("{0:00}:{1:00}", DateTime.Now.Hour, DateTime.Now.Minute);
    }

    void OnDestroy()
    {

    }
}
