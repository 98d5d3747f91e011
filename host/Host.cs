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
        { "new_01", new[] { "new_01" } },
        { "new_02", new[] { "new_02" } },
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
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        // Input reaches a level after its objects have started, as in the player's frame.
        Runtime.CallStarts();
        // A path may hold spaces ("UI Root/..."): the longest start of the rest that names an
        // object is the path, and what follows it is the text.
        GameObject target = null;
        string text = "";
        if (words.Length > 1 && words[0] != "wait")
        {
            string rest = words[1];
            for (int end = rest.Length; end > 0 && target == null; end = rest.LastIndexOf(' ', end - 1))
            {
                target = Find(rest.Substring(0, end));
                text = end < rest.Length ? rest.Substring(end + 1) : "";
            }
            if (target == null)
            {
                output.WriteLine("not found: " + rest);
                return true;
            }
        }
        switch (words[0])
        {
            case "quit":
                return false;
            case "show":
                Show(output);
                break;
            case "click":
                Input.PressMouse(Vector3.zero);
                target.SendMessage("OnClick");
                break;
            case "center":
                UICenterOnChild center = target.transform.parent.GetComponentInParent<UICenterOnChild>();
                center.CenterOn(target.transform);
                break;
            case "type":
                UIInput input = target.GetComponent<UIInput>();
                input.text = text;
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

    /// <summary>
    /// An active object by its full path from a root, e.g. "UI Root/Panel_Main/Exit"; "Name[k]"
    /// is the k-th (from 0) of the siblings of that name, as `show` prints it.
    /// </summary>
    public static GameObject Find(string path)
    {
        foreach (GameObject root in Runtime.RootObjects)
        {
            if (path != root.name && !path.StartsWith(root.name + "/"))
            {
                continue;
            }
            Transform t = root.transform;
            string rest = path == root.name ? "" : path.Substring(root.name.Length + 1);
            foreach (string part in rest.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                t = Child(t, part);
                if (t == null)
                {
                    break;
                }
            }
            if (t != null && t.gameObject.activeInHierarchy)
            {
                return t.gameObject;
            }
        }
        return null;
    }

    static Transform Child(Transform parent, string part)
    {
        foreach (Transform child in parent)
        {
            if (ShownName(parent, child) == part)
            {
                return child;
            }
        }
        return null;
    }

    // The name, with "[k]" for the k-th (k > 0) of the active siblings that share it.
    static string ShownName(Transform parent, Transform child)
    {
        int k = 0;
        foreach (Transform other in parent)
        {
            if (other == child)
            {
                break;
            }
            k += other.name == child.name && other.gameObject.activeSelf ? 1 : 0;
        }
        return k == 0 ? child.name : child.name + "[" + k + "]";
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
            if (label.color != Color.white)
            {
                line.Append(string.Format(CultureInfo.InvariantCulture, " color={0:0.##},{1:0.##},{2:0.##}", label.color.r, label.color.g, label.color.b));
            }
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
        UIPlaySound sound = t.GetComponent<UIPlaySound>();
        if (sound != null && !sound.enabled)
        {
            line.Append(" sound=off");
        }
        output.WriteLine(line);
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
            {
                Show(child, path + "/" + ShownName(t, child), output);
            }
        }
    }
}
