/*
 * Fills one of today's three daily-achievement slots with its description and a filled or hollow
 * star, as set by the daily panel.
 */
using UnityEngine;


public class DailyAchievementTodayData : MonoBehaviour
{  
    [SerializeField]
    UILabel m_Brief;
    [SerializeField]
    UISprite m_Star;

    // Use this for initialization
    void Start()
    {
    }
    
    public void SetStar(bool b)
    {
        m_Star.spriteName = b ? "star" : "star_hollow";
    }

    public void SetBrief(string text)
    {
        m_Brief.text = text;
    }
}
