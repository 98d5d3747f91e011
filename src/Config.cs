using UnityEngine;

public static class Config
{
    public static string[] COMMON_DATA_NAMES = new string[] { "SG_CONSTDATA", "SG_TEXTDATA" };

    public static string GetDataPath(string dataPathRelativeAssets, string dataName)
    {
        // Builds a path into the streaming assets: on Android the package's assets, for example
        // ("pcz/", "SG_CONSTDATA") gives ".../assets/pcz/SG_CONSTDATA.pcz".
#if UNITY_ANDROID && !UNITY_EDITOR
        return "jar:file://" + Application.dataPath + "!/assets/" + dataPathRelativeAssets + dataName + ".pcz";
#else
        return "file://" + Application.streamingAssetsPath + "/" + dataPathRelativeAssets + dataName + ".pcz";
#endif
    }
}
