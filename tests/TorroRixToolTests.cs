/*
 * Checks that looking up an integer by name returns the first row when a name is duplicated, and
 * the given default when the name is absent, even after a cache has been filled. ResetNameCache
 * uses reflection to clear private static caches on TorroRixTool, so each lookup starts cold. The
 * test swaps a tiny table into the shared ConstDataManager, then restores the common data files
 * afterwards.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using TorroRix;
using UnityEngine;
using Xunit;

public class TorroRixToolTests
{
    /// <summary>
    /// Private static members of TorroRixTool: int members are reset to zero, and the others are
    /// cleared as dictionaries.
    /// </summary>
    static readonly string[] ms_CacheFields = { "IVarMap_Name_Row", "IVarLoopedIndex", "FVarMap_Name_Row", "FVarLoopedIndex" };

    static void ResetNameCache()
    {
        foreach (string name in ms_CacheFields)
        {
            FieldInfo field = typeof(TorroRixTool).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
            if (field.FieldType == typeof(int))
            {
                field.SetValue(null, 0);
            }
            else
            {
                ((IDictionary)field.GetValue(null)).Clear();
            }
        }
    }

    [Fact]
    public void LookupByNameKeepsFirstOfDuplicatesAndMissingGivesDefault()
    {
        GameData.Load();
        // DUP appears in rows 1 and 3, with values 10 and 20.
        string text = "[VARIABLE_INTEGER]\nn_ID\ts_NAME_VARIABLE\tn_VALUE_VARIABLE\n1\tDUP\t10\n2\tOTHER\t5\n3\tDUP\t20\n\n";
        try
        {
            ConstDataManager.Instance.Clear();
            ConstDataManager.Instance.ReadData(Encoding.UTF8.GetBytes(text));
            ResetNameCache();

            // The miss scans the whole table, passing the second DUP row; the later lookup is
            // served from the cache and must still give the first row.
            Assert.Equal(-1, TorroRixTool.GetValueInt("MISSING", -1));
            Assert.Equal(10, TorroRixTool.GetValueInt("DUP"));
        }
        finally
        {
            // Clear the caches before reloading, so no names cached from the test table survive
            // into later tests.
            ResetNameCache();
            ConstDataManager.Instance.Clear();
            foreach (string name in Config.COMMON_DATA_NAMES)
            {
                ConstDataManager.Instance.ReadData(File.ReadAllBytes(Application.dataPath + "/StreamingAssets/pcz/" + name + ".pcz"));
            }
        }
    }
}
