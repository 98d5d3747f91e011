/*
 * Blinks the sprite by toggling its alpha between 1 and 0.
 */
using UnityEngine;

public class FlickerObject : MonoBehaviour {

    [SerializeField]
    private float m_Frequency = 3f;
    private UIBasicSprite m_Pic = null;
    private float m_Time = 0f;
	// Use this for initialization
	void Start () 
    {
        m_Pic = GetComponent<UIBasicSprite>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        m_Time += Time.deltaTime;
        // Doubling makes each whole step of val last half a period, so with frequency 3 the alpha
        // flips every 1/6 second.
        float val = m_Time * m_Frequency * 2;
        int intPart = (int)val;

        if (m_Pic != null)
        {
            m_Pic.alpha =  (intPart & 1) == 0 ? 1 : 0;
        }
	}
}
