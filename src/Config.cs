using UnityEngine;

public static class Config
{
    public static string[] COMMON_DATA_NAMES = new string[] { "SG_CONSTDATA", "SG_TEXTDATA" };

    public static string GetDataPath(string dataPathRelativeAssets, string dataName)
    {
        // Builds a path into the Android package's assets. For example, ("pcz/", "SG_CONSTDATA")
        // gives ".../assets/pcz/SG_CONSTDATA.pcz".
        return "jar:file://" + Application.dataPath + "!/assets/" + dataPathRelativeAssets + dataName + ".pcz";
    }
}
