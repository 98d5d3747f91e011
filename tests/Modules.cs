using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the modules once, in GameManager.InitialModule's order, after the shipped data is loaded.
/// ItemModule.Start loads a panel under the scene's UIRoot, so one is created first.
/// </summary>
public static class Modules
{
    public static void Start()
    {
        GameData.Load();
        // A second Start would throw on the duplicate gadget and achievement ids.
        if (GlobalModuleBase<ItemModule>.Instance.m_GadgetConstPool.Count > 0)
        {
            return;
        }
        Runtime.Reset();
        new GameObject("UI Root").AddComponent<UIRoot>();
        GlobalModuleBase<TimeModule>.Instance.Start();
        GlobalModuleBase<ItemModule>.Instance.Start();
        GlobalModuleBase<MissionModule>.Instance.Start();
        GlobalModuleBase<AchievementModule>.Instance.Start();
    }
}
