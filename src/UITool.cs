using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
//======================================================
// * Filename:		UITool.cs
// * Summary:		UI小工具，整理在這裡
//======================================================
public class UITool
{
    //======================================================================
    //   PATH
    //======================================================================

    public delegate void WWWFunction(WWW www);	// func call back

    /// <summary>
    /// One open panel per key. An entry is removed when that panel goes through DestroyPanel.
    /// </summary>
    static Dictionary<string, GameObject> ms_kExclusivePool = new Dictionary<string, GameObject>();

    // return the path of the current platform under streaming asset
    public static string StreamAssetPath
    {
        get { return ms_Path; }
    }

#if UNITY_ANDROID && !UNITY_EDITOR
    static string ms_Path = "jar:file://" + Application.dataPath + "!/assets/";
#else
    static string ms_Path = "file://" + Application.streamingAssetsPath + "/";
#endif

    //======================================================================
    //   Panel 管理相關
    //======================================================================
    public static UIPanel LoadPanel(string sPath, GameObject kParent = null)
    {
        // With no parent given, the panel goes under the UIRoot in the scene.
        UIRoot kRoot = (kParent == null) ? UnityEngine.Object.FindObjectOfType<UIRoot>() : null;
        GameObject parent = (kParent == null) ? (kRoot != null ? kRoot.gameObject : null) : kParent;
        if(parent == null)
        {
            return null;
        }

        // The path is relative to Resources/Data/Panel.
        UIPanel prefab = Resources.Load<UIPanel>("Data/Panel/" + sPath);
        if(prefab == null)
        {
            return null;
        }

        GameObject obj = NGUITools.AddChild(parent, prefab.gameObject);
        if(obj == null)
        {
            return null;
        }

        // Hooks every click sound in the new panel to the player's sound setting.
        InitialSound(obj);

        return obj.GetComponent<UIPanel>();
    }

    // 初始化 Panel
    public static void InitialPanel(GameObject kObj, EventDelegate.Callback kExitEvent = null)
    {
        //  initial exit event
        UIPanel kPanel = kObj.GetComponent<UIPanel>();
        if (kPanel == null)
            return;
        {
            // Only a child named "Exit" that carries a UIButton is wired.
            Transform kBtnExit = kPanel.transform.FindChild("Exit");
            if (kBtnExit != null)
            {
                UIButton btn = kBtnExit.GetComponent<UIButton>();
                if (btn != null)
                {
                    // One callback is shared by the click and the escape handler, so both routes
                    // close the panel the same way. With no event given, the panel is destroyed.
                    EventDelegate.Callback func =
                        (kExitEvent != null) ?
                        kExitEvent :
                        delegate()
                        {
                            DestroyPanel(kPanel.gameObject);
                        };

                    EventDelegate.Add(btn.onClick, func);

                    EscapePanel escapePanel = btn.gameObject.AddComponent<EscapePanel>();
                    if (escapePanel != null)
                    {
                        escapePanel.SetAction(func);
                    }
                }
            }
        }
    }

    public static void InitialSound(GameObject obj)
    {
        // With includeInactive true, sounds on hidden children are covered as well.
        UIPlaySound[] soundList = obj.GetComponentsInChildren<UIPlaySound>(true);
        if (soundList != null)
        {
            foreach (UIPlaySound sound in soundList)
            {
                sound.gameObject.AddComponent<SoundController>();
            }
        }
    }

    public static void SetExclusive(GameObject kPanel, string sKey)
    {
        GameObject kExclusivePanel;
        // Any panel already held under this key is destroyed before the new one takes the key.
        if (ms_kExclusivePool.TryGetValue(sKey, out kExclusivePanel))
        {
            DestroyPanel(kExclusivePanel);
        }

        ms_kExclusivePool[sKey] = kPanel;
    }

    public static bool CheckExclusive(string sKey)
    {
        GameObject kExclusivePanel;
        // A destroyed Unity object compares equal to null, so a panel destroyed elsewhere counts
        // as gone.
        if (ms_kExclusivePool.TryGetValue(sKey, out kExclusivePanel) &&
            kExclusivePanel != null)
        {
            return true;
        }

        return false;
    }

    // 刪除此的panel
    public static void DestroyPanel(GameObject kPanel)
    {
        if (kPanel == null)
            return;
        

        // Detach child
        kPanel.transform.parent = null;

        // Remove from exclusive pool
        foreach (KeyValuePair<string, GameObject> kVal in ms_kExclusivePool)
        {
            // The loop breaks right after Remove because changing a Dictionary while enumerating
            // it invalidates the enumerator.
            if(kVal.Value == kPanel)
            {
                ms_kExclusivePool.Remove(kVal.Key);
                break;
            }
        }

        
        if (GameManager.Instance != null)
        {
            GameManager.Instance.Destory(kPanel);
        }
        else
        {
    	    NGUITools.Destroy(kPanel.gameObject);
        }
        // Runs after the panel is removed, so status icons are refreshed and data is written once
        // the panel is gone.
        NotifyIcon.UpdateAllStatus();
        if (GameManager.Instance != null)
        {
            GameManager.Instance.WriteAll();
        }
    }

    public static void LoadLevel(string name)
    {
        Application.LoadLevel(name);
    }


    // == 以下是小工具，總不能全都用if作判斷吧?!
    public static void DestroyChild(Transform tran)
    {
        // Goes backwards so the indices of children not yet visited stay valid.
        for(int i = tran.childCount -1 ; i >= 0; --i)
        {
            Transform child = tran.GetChild(i);
            NGUITools.Destroy(child.gameObject);
        }
    }

    public static string GetUIText(int id)
    {
        // A missing row gives an empty string. The overloads below also replace $V01 to $V04 in
        // order, so "Lv $V01" with "5" becomes "Lv 5".
        var text = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.UI_TEXT>(id);
        if (text == null)
        {
            return string.Empty;
        }
            

        return text.s_TEXT;
    }

    public static string GetUIText(int id, string v1)
    {
        var text = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.UI_TEXT>(id);
        if (text == null)
        {
            return string.Empty;
        }

        return text.s_TEXT.Replace("$V01", v1);
    }

    public static string GetUIText(int id, string v1, string v2)
    {
        var text = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.UI_TEXT>(id);
        if (text == null)
        {
            return string.Empty;
        }

        string str = text.s_TEXT.Replace("$V01", v1);
        return str.Replace("$V02", v2);
    }

    public static string GetUIText(int id, string v1, string v2, string v3)
    {
        var text = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.UI_TEXT>(id);
        if (text == null)
        {
            return string.Empty;
        }

        string str = text.s_TEXT.Replace("$V01", v1);
        str = str.Replace("$V02", v2);
        return str.Replace("$V03", v3);
    }

    public static string GetUIText(int id, string v1, string v2, string v3, string v4)
    {
        var text = TorroRix.ConstDataManager.Instance.GetRow<TorroRix.UI_TEXT>(id);
        if (text == null)
        {
            return string.Empty;
        }

        string str = text.s_TEXT.Replace("$V01", v1);
        str = str.Replace("$V02", v2);
        str = str.Replace("$V03", v3);
        return str.Replace("$V04", v4);
    }

    public static void ChangeRenderTextureSize(Camera camera, UITexture texture)
    {
        if(camera != null && texture != null)
        {
            if (camera.targetTexture != null)
            {
                // The old target is released before it is replaced so its GPU memory is freed.
                camera.targetTexture.Release();
            }

            // Matches the widget's pixel size, with a 24-bit depth buffer.
            camera.targetTexture = new RenderTexture(texture.width, texture.height, 24);
            texture.mainTexture = camera.targetTexture;
        }
    }

    public static void LoadStreamAsserts(MonoBehaviour obj, string name, WWWFunction func)
    {
        // The coroutine runs on obj and stops if obj is disabled or destroyed.
        obj.StartCoroutine(LoadStreamAsserts(name, func));
    }

    static IEnumerator LoadStreamAsserts(string name, WWWFunction func)
    {
        WWW www = new WWW(StreamAssetPath + name);

        // 等待www載入完畢
        yield return www;


        if (func != null)
        {
            func(www);
        }
    }

    public static byte[] StringToBytes(string str)
    {
        // Raw UTF-16 code units, two bytes per char in the machine's byte order. For example, "AB"
        // gives 4 bytes.
        byte[] bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);

        return bytes;
    }

    public static string ByteToString(byte[] bytes)
    {
        char[] chars = new char[bytes.Length / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 0, chars, 0, chars.Length * sizeof(char));

        return new string(chars);
    }

    public static string ByteToString(byte[] bytes, int len)
    {
        // The length is clamped to the array size. A count of 6 bytes yields 3 chars, and so does
        // a count of 7: an odd last byte is left out.
        len = len < bytes.Length ? len : bytes.Length;

        char[] chars = new char[len / sizeof(char)];
        System.Buffer.BlockCopy(bytes, 0, chars, 0, chars.Length * sizeof(char));

        return new string(chars);
    }

    static DateTime m_UnitTimeBase = new DateTime(1970, 1, 1, 0, 0, 0);
    public static long GetCurUnitTimeMilli()
    {
        // A tick is 100 ns, so dividing by 10000 gives milliseconds. One second is 10,000,000
        // ticks, which gives 1000.
        return (DateTime.UtcNow.Ticks - m_UnitTimeBase.Ticks) / 10000;
    }

    public static long DateTimeToUnitTimeMilli(DateTime time)
    {
        return (time.Ticks - m_UnitTimeBase.Ticks) / 10000;
    }

    public static DateTime UnixTimeMilliToDateTime(long unixtime)
    {
        // The reverse of DateTimeToUnitTimeMilli, using the same 1970 base.
        return m_UnitTimeBase.AddMilliseconds(unixtime);
    }

    static System.Random ms_Random = new System.Random((int)DateTime.Now.Ticks);
    public static float GetRandomPercent()
    {
        // The result lies in the range [0, 100).
        return (float)(ms_Random.NextDouble() * 100.0);        
    }

    public static bool CheckRandomPercent(float percent)
    {
        float random = GetRandomPercent();

        // A percent of 0 is never hit, and 100 or more always is. A value of 25 succeeds about one
        // time in four.
        return random < percent;
    }
}
