// The start program: plays the Unity player's part. It boots level "boot", runs frames, and reads
// typed commands (show, click, center, type, escape, wait, quit) from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
    public const float FrameStep = 1f / 30f;

    /// <summary>The layouts of Assets/Prefabs that each level instantiates.</summary>
    public static readonly Dictionary<string, string[]> Levels = new Dictionary<string, string[]>
    {
        { "boot", new[] { "GameManager", "UIRoot" } },
        { "new_01", new[] { "UIRoot" } },
        { "new_02", new[] { "UIRoot" } },
    };

    public static void Main(string[] args)
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null && Run(line, Console.Out))
        {
        }
        Runtime.Quit();
    }

    public static void Boot()
    {
        // The player loads the game's scripts.
        Debug.Log("Scripts: " + typeof(GameManager).Assembly.GetName().Name);
        Runtime.LevelBuilder = BuildLevel;
        Application.LoadLevel("boot");
        Wait(10 * FrameStep);
    }

    static void BuildLevel(string level)
    {
        Debug.Log("LoadLevel " + level);
        foreach (string layout in Levels[level])
        {
            Layout.Build(File.ReadAllText(Path.Combine(Application.dataPath, "Prefabs", layout + ".json")), false);
        }
    }

    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds - FrameStep / 2; t += FrameStep)
        {
            Runtime.Frame(FrameStep);
        }
    }

    /// <summary>Runs one typed command, then a frame; false on quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        if (words.Length > 1 && target == null && words[0] != "wait")
        {
            output.WriteLine("not found: " + words[1]);
            return true;
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "show":
                Show(output);
                break;
            case "click":
                target.SendMessage("OnClick");
                break;
            case "center":
                UICenterOnChild center = target.transform.parent.GetComponentInParent<UICenterOnChild>();
                center.CenterOn(target.transform);
                break;
            case "type":
                UIInput input = target.GetComponent<UIInput>();
                input.text = words.Length > 2 ? words[2] : "";
                input.Submit();
                break;
            case "escape":
                Input.PressKey(KeyCode.Escape);
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return true;
            default:
                output.WriteLine("unknown command: " + words[0]);
                return true;
        }
        Runtime.Frame(FrameStep);
        return true;
    }

    /// <summary>An active object by its full path from a root, e.g. "UI Root/Panel_Main/Exit".</summary>
    public static GameObject Find(string path)
    {
        foreach (GameObject root in Runtime.RootObjects)
        {
            Transform t = path == root.name ? root.transform : path.StartsWith(root.name + "/") ? root.transform.Find(path.Substring(root.name.Length + 1)) : null;
            if (t != null && t.gameObject.activeInHierarchy)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    public static void Show(TextWriter output)
    {
        foreach (GameObject root in Runtime.RootObjects)
        {
            foreach (UIRoot ui in root.GetComponentsInChildren<UIRoot>())
            {
                Show(ui.transform, ui.name, output);
            }
        }
    }

    static void Show(Transform t, string path, TextWriter output)
    {
        var line = new StringBuilder(path);
        UILabel label = t.GetComponent<UILabel>();
        UISprite sprite = t.GetComponent<UISprite>();
        UIButton button = t.GetComponent<UIButton>();
        UIToggle toggle = t.GetComponent<UIToggle>();
        if (label != null)
        {
            line.Append(" label=\"" + label.text.Replace("\n", "\\n") + "\"");
        }
        if (sprite != null && sprite.spriteName != "")
        {
            line.Append(" sprite=" + sprite.spriteName);
        }
        if (button != null)
        {
            line.Append(button.isEnabled ? " button" : " button=disabled");
        }
        if (toggle != null)
        {
            line.Append(toggle.value ? " toggle=on" : " toggle=off");
        }
        output.WriteLine(line);
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
            {
                Show(child, path + "/" + child.name, output);
            }
        }
    }
}
