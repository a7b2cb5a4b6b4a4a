using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's scene, time and PlayerPrefs are global: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh scene; scenes are built with the example's builders.</summary>
public abstract class World
{
    protected World()
    {
        Host.Reset();
        LANRIDORCloud.currentBookId = null;
        LANRIDORCloud.sheetUrlFormat = null;
        CoolTool.cheats = false;
        GBNHZinit.delays.Clear();
        GBNHZshow.Instance.currentRewardType = 0;
        typeof(LANRIDOR.GameManager).GetField("balanceSheet", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>Loads a scene made by the builder and runs its first frame (Start).</summary>
    protected static void Load(Action builder)
    {
        Host.RegisterScene("test", builder);
        Host.LoadScene("test");
        Host.Frame();
    }

    /// <summary>Loads the example's scene of that name ("menu" or "game") and runs its first frame.</summary>
    protected static void LoadExample(string scene)
    {
        Scenes.Register();
        Host.LoadScene(scene);
        Host.Frame();
    }
}
