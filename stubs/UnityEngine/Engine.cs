// Stand-in for UnityEngine's static services: Time, Debug, Application, Screen, SystemInfo,
// QualitySettings, Input, PlayerPrefs (a JSON file outside the repo), WWW (local files only) and
// the attributes the scripts carry. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        static string ms_DataPath;

        /// <summary>The Assets folder: the nearest one above the running program.</summary>
        public static string dataPath
        {
            get
            {
                // Stays null when no folder above has Assets/StreamingAssets, unlike Unity.
                // streamingAssetsPath then throws, since Path.Combine rejects null.
                if (ms_DataPath == null)
                {
                    for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    {
                        if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "StreamingAssets")))
                        {
                            ms_DataPath = Path.Combine(dir.FullName, "Assets");
                            break;
                        }
                    }
                }
                return ms_DataPath;
            }
        }

        /// <summary>The StreamingAssets folder under dataPath.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static int targetFrameRate = 30;

        public static void LoadLevel(string name)
        {
            Runtime.LoadLevel(name);
        }

        /// <summary>
        /// Only logs, unlike Unity, which opens the address in the system's handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // Gives the machine name, unlike Unity's per-device identifier.
            get { return Environment.MachineName; }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    /// <summary>The host presses a key or the mouse button for one frame.</summary>
    public static class Input
    {
        static HashSet<KeyCode> ms_Keys = new HashSet<KeyCode>();
        static bool ms_Mouse;

        public static Vector3 mousePosition;
        public static int touchCount
        {
            // Always 0, unlike Unity on a touch device.
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            return new Touch();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return ms_Keys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && ms_Mouse;
        }

        public static void PressKey(KeyCode key)
        {
            ms_Keys.Add(key);
        }

        public static void PressMouse(Vector3 position)
        {
            mousePosition = position;
            ms_Mouse = true;
        }

        internal static void Clear()
        {
            ms_Keys.Clear();
            ms_Mouse = false;
        }
    }

    /// <summary>
    /// Kept in a JSON file outside the repo: $SG_PREFS, else ~/.sg_prefs.json. Read at start,
    /// written on Save.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store ms_Store;
        static string ms_Path;

        public static string FilePath
        {
            get
            {
                if (ms_Path == null)
                {
                    string env = Environment.GetEnvironmentVariable("SG_PREFS");
                    ms_Path = !string.IsNullOrEmpty(env) ? env : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".sg_prefs.json");
                }
                return ms_Path;
            }
            set
            {
                ms_Path = value;
                ms_Store = null;
            }
        }

        static Store Data
        {
            get
            {
                if (ms_Store == null)
                {
                    var options = new JsonSerializerOptions { IncludeFields = true };
                    ms_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
                }
                return ms_Store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data.strings.Remove(key);
            Data.ints[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data.ints.Remove(key);
            Data.strings[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            Data.ints.Clear();
            Data.strings.Clear();
        }

        public static void Save()
        {
            var options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
        }
    }

    /// <summary>
    /// Reads a local file at once. A player's jar:file://DATA!/assets/REST address reads
    /// DATA/StreamingAssets/REST, where the player packs StreamingAssets.
    /// </summary>
    public class WWW
    {
        public string url;
        public byte[] bytes;
        public string error;

        public WWW(string url)
        {
            this.url = url;
            string path = url;
            if (path.StartsWith("jar:file://"))
            {
                path = path.Substring("jar:file://".Length);
                int bang = path.IndexOf("!/assets/");
                path = Path.Combine(path.Substring(0, bang), "StreamingAssets", path.Substring(bang + "!/assets/".Length));
            }
            else if (path.StartsWith("file://"))
            {
                path = path.Substring("file://".Length);
            }
            if (File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
            }
            else
            {
                bytes = new byte[0];
                error = "file not found: " + path;
            }
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent here never adds the required component, unlike
        /// Unity.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }
}
