using System.IO;
using UnityEngine;

/// <summary>
/// Drives the game inside Boot.Run as the host does: typed commands, and what `show` prints.
/// </summary>
public static class Play
{
    public const string AllTutorials = "Panel_Tutorial_MainStart;Panel_Tutorial_MainClock;Panel_Tutorial_Items;Panel_Tutorial_GadgetDetail;Panel_Tutorial_PlaceItem;Panel_Tutorial_Option;Panel_Tutorial_Gallery;Panel_Tutorial_Achievement;Panel_Tutorial_DailyAchievement;Panel_Tutorial_GoodList";

    /// <summary>
    /// Boots a returning player: tutorials seen, the gadgets as GadgetPool gives them
    /// ("id,place,taps,feed,time;..."), and the given money and gems.
    /// </summary>
    public static void Returning(string gadgetPool = "", int money = 0, int gems = 0)
    {
        Prefs(gadgetPool, money, gems);
        Host.Boot();
    }

    /// <summary>A returning player's saved state in a new prefs file, to add to before Host.Boot.</summary>
    public static void Prefs(string gadgetPool = "", int money = 0, int gems = 0)
    {
        PlayerPrefs.FilePath = Boot.NewPrefs();
        PlayerPrefs.SetString("TutorialLog", AllTutorials);
        PlayerPrefs.SetString("ItemPool", "");
        PlayerPrefs.SetString("GadgetPool", gadgetPool);
        PlayerPrefs.SetInt("Money", money);
        PlayerPrefs.SetInt("Gem", gems);
        PlayerPrefs.Save();
    }

    /// <summary>Runs the commands one by one; what they printed.</summary>
    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
        {
            Host.Run(command, output);
        }
        return output.ToString();
    }

    public static string Show()
    {
        return Do("show");
    }

    public static bool Shown(string path)
    {
        return Host.Find(path) != null;
    }
}
