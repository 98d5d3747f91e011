/*
 * Holds every UIPlaySound found beside one of these components in a shared static list, so that
 * one call can switch all click sounds, and the music, to the current sound setting. Instances add
 * their sound at Start and take it out on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

// 解決UIPlaysSound無法控制開啟和關閉的問題

public class SoundController : MonoBehaviour
{
    UIPlaySound m_Sound = null;

    static List<UIPlaySound> ms_SoundList = new List<UIPlaySound>();

    void Start()
    {
        InitialSound();
    }

    void OnDestroy()
    {
        if (m_Sound != null)
        {
            for (int index = 0; index < ms_SoundList.Count; ++index)
            {
                if (ms_SoundList[index] == m_Sound)
                {
                    ms_SoundList.RemoveAt(index);
                    // Only the first matching entry is removed.
                    break;
                }
            }
        }
    }

    void InitialSound()
    {
        // 初始化此按鈕的UIPlaysound
        m_Sound = GetComponent<UIPlaySound>();
        if (m_Sound != null)
        {
            // 預設設定
            m_Sound.enabled = TimeModule.Instance.Sound;
            // 加入列表
            ms_SoundList.Add(m_Sound);
        }
    }

    public static void UpdateSound()
    {
        bool Sound = TimeModule.Instance.Sound;
        foreach (UIPlaySound s in ms_SoundList)
        {
            s.enabled = Sound;
        }

        if(GameManager.Instance != null)
        {
            GameManager.Instance.EnableMusic(Sound);
        }
    }
}
