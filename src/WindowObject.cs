/*
 * Shows a day or night window sprite by the local clock, checking each frame and changing the
 * sprite only when the period flips.
 */
using UnityEngine;
using System;

public class WindowObject : MonoBehaviour
{
    [SerializeField]
    UISprite m_Window;

    bool m_Day = true;

    void Start()
    {
        UpdateWindow();
	}
    
    void Update()
    {
        bool day = CheckDay();
        if(day != m_Day)
        {
            m_Day = day;
            UpdateWindow();
        }      
    }

    bool CheckDay()
    {
        int h =  DateTime.Now.Hour;

        // Day runs from 6:00 up to, but not including, 18:00.
        if (h >= 6 && h < 18)
        {
            return true;
        }

        return false;
    }

    void UpdateWindow()
    {
        if(m_Window != null)
        {
            m_Window.spriteName = m_Day ? "win_day" : "win_night";
        }
    }
}
