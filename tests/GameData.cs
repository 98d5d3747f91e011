using System.IO;
using UnityEngine;
using Xunit;

// The modules are static singletons: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the shipped data once, through ConstDataTool.ReadDataStreaming as GameManager does, with
/// the prefs in a temporary file.
/// </summary>
public static class GameData
{
    static bool ms_Loaded;

    public static void Load()
    {
        if (ms_Loaded)
        {
            return;
        }
        PlayerPrefs.FilePath = Boot.NewPrefs();
        var routine = ConstDataTool.ReadDataStreaming("pcz/", Config.COMMON_DATA_NAMES, () => ms_Loaded = true);
        while (routine.MoveNext())
        {
        }
    }
}
