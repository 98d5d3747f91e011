using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using UnityEngine;

/// <summary>
/// A new process of the game: the game, the stand-ins, the host and these tests loaded afresh in
/// their own load context, so every static starts at its first value. Run(type, method, args)
/// calls a static method of these tests in it; Fresh boots the host there.
/// </summary>
public class Boot : AssemblyLoadContext
{
    static readonly string[] ms_Own = { "SG", "Stubs", "Host", "SG.Tests" };

    Boot() : base(true)
    {
    }

    protected override Assembly Load(AssemblyName name)
    {
        return Array.IndexOf(ms_Own, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    public static string NewPrefs()
    {
        return Path.Combine(Path.GetTempPath(), "sg_prefs_" + Guid.NewGuid().ToString("N") + ".json");
    }

    public static void Run(Type type, string method, params object[] args)
    {
        var context = new Boot();
        try
        {
            Type inner = context.LoadFromAssemblyPath(type.Assembly.Location).GetType(type.FullName);
            inner.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            context.Unload();
        }
    }

    /// <summary>Inside Run: boots the host with the prefs in that file.</summary>
    public static void Fresh(string prefsFile)
    {
        PlayerPrefs.FilePath = prefsFile;
        Host.Boot();
    }
}
