// Stand-in for the Unity player's runtime: live objects, engine messages by reflection, coroutines,
// end-of-frame destruction and level loading. The host program drives it frame by frame. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the live root objects, pending destructions and running coroutines in static lists and
    /// steps them each time the host calls Frame: Start, then Update, LateUpdate and coroutines,
    /// and finally end-of-frame coroutines, deferred destructions and any requested level load.
    /// </summary>
    public static class Runtime
    {
        static List<GameObject> ms_Roots = new List<GameObject>();
        static List<Object> ms_PendingDestroy = new List<Object>();
        static List<Coroutine> ms_Coroutines = new List<Coroutine>();
        static Dictionary<string, MethodInfo> ms_Methods = new Dictionary<string, MethodInfo>();
        static string ms_PendingLevel;

        /// <summary>Builds the named level's objects; set by the host (its level table).</summary>
        public static Action<string> LevelBuilder;
        public static string LoadedLevel { get; private set; }
        public static int FrameCount { get; private set; }

        /// <summary>The live objects without a parent (a destroyed one leaves the list).</summary>
        public static GameObject[] RootObjects
        {
            get { return ms_Roots.ToArray(); }
        }

        /// <summary>Forgets every object and coroutine: a fresh player, for tests.</summary>
        public static void Reset()
        {
            ms_Roots.Clear();
            ms_PendingDestroy.Clear();
            ms_Coroutines.Clear();
            ms_PendingLevel = null;
            LoadedLevel = null;
            Input.Clear();
        }

        internal static void OnCreated(GameObject go)
        {
            ms_Roots.Add(go);
        }

        internal static void OnReparented(GameObject go, bool wasRoot)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            if (go.transform.m_Parent == null && !wasRoot)
            {
                ms_Roots.Add(go);
            }
            else if (go.transform.m_Parent != null && wasRoot)
            {
                ms_Roots.Remove(go);
            }
        }

        internal static void OnInstantiated(GameObject copy)
        {
            ms_Roots.Add(copy);
            OnActivated(copy);
        }

        internal static void OnActivated(GameObject go)
        {
            if (go.m_IsAsset || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                Awake(c);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                OnActivated(child.gameObject);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (!c.gameObject.m_IsAsset && c.gameObject.activeInHierarchy)
            {
                Awake(c);
            }
        }

        static void Awake(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed)
            {
                return;
            }
            c.m_Awoken = true;
            Invoke(c, "Awake", null);
        }

        internal static bool Invoke(Component c, string name, object arg)
        {
            Type type = c.GetType();
            string key = type.FullName + "." + name;
            MethodInfo method;
            if (!ms_Methods.TryGetValue(key, out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                ms_Methods[key] = method;
            }
            if (method == null)
            {
                return false;
            }
            object result = method.Invoke(c, method.GetParameters().Length == 1 ? new object[] { arg } : null);
            if (result is IEnumerator && c is MonoBehaviour)
            {
                StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
            }
            return true;
        }

        internal static void Destroy(Object obj)
        {
            if (!ms_PendingDestroy.Contains(obj))
            {
                ms_PendingDestroy.Add(obj);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine();
            co.m_Owner = owner;
            co.m_Routine = routine;
            ms_Coroutines.Add(co);
            Step(co);
            return co;
        }

        // Runs the coroutine to its next yield; false once it has ended.
        static bool Step(Coroutine co)
        {
            co.m_Frame = FrameCount;
            if (co.m_Owner == null || !co.m_Owner.gameObject.activeInHierarchy || !co.m_Routine.MoveNext())
            {
                ms_Coroutines.Remove(co);
                return false;
            }
            return true;
        }

        static IEnumerable<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject root in ms_Roots.ToArray())
            {
                foreach (Behaviour b in root.GetComponentsInChildren<Behaviour>(false))
                {
                    if (b.enabled)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        /// <summary>Start for every live behaviour that has not had it: before a frame's updates and input.</summary>
        public static void CallStarts()
        {
            foreach (Behaviour b in LiveBehaviours())
            {
                if (!b.m_Started && !b.m_Destroyed && b.gameObject.activeInHierarchy && b.enabled)
                {
                    b.m_Started = true;
                    Invoke(b, "Start", null);
                }
            }
        }

        /// <summary>One frame: Start, Update, LateUpdate, coroutines, end of frame.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            // In Unity realtimeSinceStartup follows the real clock; in this stub it grows only by
            // the delta the host passes to Frame.
            Time.realtimeSinceStartup += deltaTime;
            CallStarts();
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.m_Started && !b.m_Destroyed && b.gameObject.activeInHierarchy && b.enabled)
                {
                    Invoke(b, "Update", null);
                }
            }
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b.m_Started && !b.m_Destroyed && b.gameObject.activeInHierarchy && b.enabled)
                {
                    Invoke(b, "LateUpdate", null);
                }
            }
            // Unity resumes coroutines that yield null before LateUpdate, but this stub resumes
            // them after LateUpdate. It also treats every yielded value other than
            // WaitForEndOfFrame as a one-frame wait, including WaitForSeconds and a nested
            // coroutine. Unity instead waits out the given time or until the nested coroutine
            // ends.
            foreach (Coroutine co in ms_Coroutines.ToArray())
            {
                if (co.m_Frame != FrameCount && !(co.m_Routine.Current is WaitForEndOfFrame))
                {
                    Step(co);
                }
            }
            EndOfFrame();
            FrameCount++;
            Input.Clear();
        }

        static void EndOfFrame()
        {
            foreach (Coroutine co in ms_Coroutines.ToArray())
            {
                if (co.m_Routine.Current is WaitForEndOfFrame)
                {
                    Step(co);
                }
            }
            while (ms_PendingDestroy.Count > 0)
            {
                Object[] pending = ms_PendingDestroy.ToArray();
                ms_PendingDestroy.Clear();
                foreach (Object obj in pending)
                {
                    DestroyNow(obj);
                }
            }
            if (ms_PendingLevel != null)
            {
                string level = ms_PendingLevel;
                ms_PendingLevel = null;
                foreach (GameObject root in ms_Roots.ToArray())
                {
                    if (!root.m_DontDestroy)
                    {
                        DestroyNow(root);
                    }
                }
                LoadedLevel = level;
                if (LevelBuilder != null)
                {
                    LevelBuilder(level);
                }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            Component comp = obj as Component;
            if (comp is Transform)
            {
                obj = comp.gameObject;
                comp = null;
            }
            if (comp != null)
            {
                comp.m_Destroyed = true;
                if (comp.m_Awoken)
                {
                    Invoke(comp, "OnDestroy", null);
                }
                comp.gameObject.m_Components.Remove(comp);
                return;
            }
            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Awoken && !(c is Transform))
                {
                    Invoke(c, "OnDestroy", null);
                }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
            if (go.transform.m_Parent != null)
            {
                go.transform.m_Parent.m_Children.Remove(go.transform);
            }
            ms_Roots.Remove(go);
        }

        internal static void LoadLevel(string name)
        {
            ms_PendingLevel = name;
        }

        /// <summary>Sends a message to every live component, e.g. OnApplicationPause.</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (GameObject root in ms_Roots.ToArray())
            {
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                {
                    if (c.m_Awoken && !c.m_Destroyed)
                    {
                        Invoke(c, message, arg);
                    }
                }
            }
        }

        /// <summary>Quits as the player does: OnApplicationQuit, then every object destroyed, then the prefs written.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            foreach (GameObject root in ms_Roots.ToArray())
            {
                DestroyNow(root);
            }
            PlayerPrefs.Save();
        }
    }
}
