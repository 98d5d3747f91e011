/*
 * Keeps a static stack of live escape panels in Start order, and DoEscAction runs the action of
 * only the most recently started one.
 */
using UnityEngine;
using System.Collections.Generic;

public class EscapePanel : MonoBehaviour 
{
    EventDelegate.Callback m_Action = null;

    static List<EscapePanel> ms_EscList = new List<EscapePanel>();
	
	// Use this for initialization
	void Start () 
    {
        ms_EscList.Add(this);
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void OnDestroy()
    {
        // Removes this panel's entry, scanning from the newest end.
        for (int i = ms_EscList.Count-1; i>=0; --i)
        {
            if (ms_EscList[i] == this)
            {
                ms_EscList.RemoveAt(i);
                break;
            }
        }
    }

    public void SetAction(EventDelegate.Callback action)
    {
        m_Action = action;
    }

    public static void DoEscAction()
    {
        if (ms_EscList.Count == 0)
        {
            return;
        }

        EscapePanel esc = ms_EscList[ms_EscList.Count - 1];
        // A top panel with no action swallows the escape, and older panels are not tried.
        if (esc.m_Action != null)
        {
            esc.m_Action();
        }
    }
}
