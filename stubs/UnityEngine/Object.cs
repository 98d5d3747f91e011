// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour):
// fake null, component lists, Instantiate as a copy of the serialized fields. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn)
            {
                return xn && yn;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object o)
        {
            return this == (o as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// A null original throws NullReferenceException at comp.gameObject here, unlike Unity,
        /// which throws ArgumentException.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            GameObject source = go != null ? go : comp.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            Runtime.OnInstantiated(copy);
            return go != null ? copy : map[comp];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.layer = source.layer;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                {
                    Transform t = (Transform)c;
                    copy.transform.m_LocalPosition = t.m_LocalPosition;
                    copy.transform.m_LocalRotation = t.m_LocalRotation;
                    copy.transform.m_LocalScale = t.m_LocalScale;
                    map[c] = copy.transform;
                }
                else
                {
                    Component nc = (Component)Activator.CreateInstance(c.GetType());
                    nc.m_GameObject = copy;
                    copy.m_Components.Add(nc);
                    map[c] = nc;
                }
            }
            if (parent != null)
            {
                copy.transform.m_Parent = parent;
                parent.m_Children.Add(copy.transform);
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Stopping at Component leaves Behaviour's private m_Enabled uncopied, so a clone of a
            // disabled behaviour starts enabled, unlike Unity, which copies the enabled state.
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                    {
                        continue;
                    }
                    yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object value;
                if (TryCopy(f.GetValue(from), f.FieldType, map, out value))
                {
                    f.SetValue(to, value);
                }
            }
        }

        // False where Unity would not serialize the value: the copy keeps its initializer.
        static bool TryCopy(object v, Type type, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o;
                if (v != null && map.TryGetValue((Object)v, out o))
                {
                    result = o;
                }
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Namespace == "UnityEngine" && type.IsValueType)
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract && !type.IsArray)
            {
                return false;
            }
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A null list or array stays null here, unlike Unity, whose serializer gives the
                // copy an empty one.
                if (v == null)
                {
                    return true;
                }
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = new List<object>();
                foreach (object item in (IEnumerable)v)
                {
                    object copied;
                    if (!TryCopy(item, elem, map, out copied))
                    {
                        return false;
                    }
                    items.Add(copied);
                }
                IList list = type.IsArray ? (IList)Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                result = list;
                return true;
            }
            if (type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                // A null object of a serializable class stays null, unlike Unity, which gives the
                // copy a new default instance.
                if (v == null)
                {
                    return true;
                }
                result = Activator.CreateInstance(type, true);
                CopyFields(v, result, map);
                return true;
            }
            return false;
        }

        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            Runtime.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
            go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject root in Runtime.RootObjects)
            {
                if (!root.activeSelf)
                {
                    continue;
                }
                if (typeof(T) == typeof(GameObject))
                {
                    return root as T;
                }
                T found = root.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;
        internal bool m_IsAsset;
        Transform m_Transform;

        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (live)
            {
                Runtime.OnCreated(this);
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); }
        }

        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public ParticleEmitter particleEmitter
        {
            get { return GetComponent<ParticleEmitter>(); }
        }

        public void SetActive(bool value)
        {
            m_ActiveSelf = value;
            if (value)
            {
                Runtime.OnActivated(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.m_GameObject = this;
            m_Components.Add(c);
            Runtime.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        internal Component GetComponentOfType(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return m_Components.FindAll(c => c is T && !c.m_Destroyed).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Collect(child.gameObject, includeInactive, list);
            }
        }

        /// <summary>
        /// Inactive objects are searched too, unlike Unity's GetComponentInParent, which by default
        /// only returns components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_Components.ToArray())
            {
                Runtime.Invoke(c, methodName, value);
            }
        }

        public static GameObject Find(string path)
        {
            foreach (GameObject root in Runtime.RootObjects)
            {
                if (root.activeInHierarchy && root.name == path)
                {
                    return root;
                }
                Transform t = root.transform.Find(path);
                if (t != null && t.gameObject.activeInHierarchy)
                {
                    return t.gameObject;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Started;

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            // Only stores the flag here, unlike Unity, which calls OnEnable or OnDisable when it
            // changes on an active object.
            set { m_Enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Runtime.StartCoroutine(this, routine);
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator m_Routine;
        internal MonoBehaviour m_Owner;
        internal int m_Frame;
    }
}
