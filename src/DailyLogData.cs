/*
 * Draws one history row of the daily panel: a date label and three stars. The private SetStar
 * draws each star filled for true and hollow for false.
 */
using UnityEngine;

public class DailyLogData : MonoBehaviour
{
    [SerializeField]
    UILabel m_LabelTime;
    [SerializeField]
    UISprite m_Star1;
    [SerializeField]
    UISprite m_Star2;
    [SerializeField]
    UISprite m_Star3;

    // Use this for initialization
    void Start()
    {
    }

    public void SetTimeLabel(string text)
    {
        m_LabelTime.text = text;
    }

    public void SetStar(bool b1, bool b2, bool b3)
    {
        SetStar(m_Star1, b1);
        SetStar(m_Star2, b2);
        SetStar(m_Star3, b3);
    }

    void SetStar(UISprite sprite, bool b)
    {
        sprite.spriteName = b ? "star" : "star_hollow";
    }
}
