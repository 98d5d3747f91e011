/*
 * Remembers which tutorials have been shown, keyed by panel name, in a dictionary used as a set
 * whose values are 0. The set is stored in PlayerPrefs as one semicolon-joined string. Start loads
 * it, CheckOpenTutorial opens a tutorial only if its name is not logged, and AddTutorialLog
 * records one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialModule : GlobalModuleBase<TutorialModule>
{
    Dictionary<string, int> m_TutorialLog = new Dictionary<string, int>();

    public TutorialModule()
    {
    }

    public override void Start()
    {
        Read();
    }

    void Read()
    {
        string text = PlayerPrefs.GetString("TutorialLog");
        if (text.Length == 0)
            return;

        TextArray itemTxt = new TextArray(null, ";");
        itemTxt.SetText(text);
        for (int i = 0; i < itemTxt.GetMaxRow(); ++i)
        {
            m_TutorialLog[itemTxt.GetString(0, i)] = 0;
        }
    }

    /// <summary>
    /// Returns true only when the panel loads and has a Panel_TutorialStep, which receives the name
    /// and the exit callback.
    /// </summary>
    public bool CheckOpenTutorial(string name, Action action = null)
    {
        if (CheckTutorialLog(name))
        {
            return false;
        }

        UIPanel kPanel = UITool.LoadPanel(name);
        if (kPanel == null)
        {
            return false;
        }

        Panel_TutorialStep kTutoria = kPanel.GetComponent<Panel_TutorialStep>();
        if (kTutoria == null)
        {
            return false;
        }

        kTutoria.m_Name = name;
        kTutoria.m_OnExit = action;
        return true;
    }

    public bool CheckTutorialLog(string name)
    {
        return m_TutorialLog.ContainsKey(name);
    }

    public void AddTutorialLog(string name)
    {
        // Adding a name again is harmless, since the whole string is rebuilt and saved
        // immediately.
        m_TutorialLog[name] = 0;
        string text = "";
        foreach (var kVar in m_TutorialLog)
        {
            if (text.Length == 0)
            {
                text = kVar.Key;
            }
            else
            {
                text += ";" + kVar.Key;
            }
        }
        PlayerPrefs.SetString("TutorialLog", text);
        PlayerPrefs.Save();
    }

    public void ClearTutorialLog()
    {
        // Deletes only the saved string, so names already in the dictionary stay logged.
        PlayerPrefs.DeleteKey("TutorialLog");
        PlayerPrefs.Save();
    }
}
