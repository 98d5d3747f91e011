// Stand-in for UnityEngine's JNI bridge: AndroidJavaClass/AndroidJavaObject call the Java-side
// stand-ins of stubs/Android (C# classes under the Java class's own name) by reflection. Not Unity's code.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal object m_Target;
        internal Type m_Type;

        internal AndroidJavaObject()
        {
        }

        internal static AndroidJavaObject Wrap(object target)
        {
            return target == null ? null : new AndroidJavaObject { m_Target = target, m_Type = target.GetType() };
        }

        public void Call(string methodName, params object[] args)
        {
            m_Type.InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, m_Target, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            // Searches only this assembly and throws TypeLoadException on an unknown name, unlike
            // Unity, which throws AndroidJavaException.
            m_Type = typeof(AndroidJavaClass).Assembly.GetType(className, true);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object r = m_Type.InvokeMember(methodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, args);
            return (T)(typeof(T) == typeof(AndroidJavaObject) ? Wrap(r) : r);
        }

        public T GetStatic<T>(string fieldName)
        {
            object r = m_Type.InvokeMember(fieldName, BindingFlags.GetField | BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Static, null, null, null);
            return (T)(typeof(T) == typeof(AndroidJavaObject) ? Wrap(r) : r);
        }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }
}
