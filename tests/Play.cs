using System;
using System.IO;
using Stubs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine and PlayerPrefs are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene as the player does, with its own PlayerPrefs file.</summary>
public static class Play
{
    public static void Start(int tutorial = 6)
    {
        string prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "Tutorial=" + tutorial);
        Environment.SetEnvironmentVariable("MINER_PREFS", prefs);
        Restart();
    }

    public static void Restart()
    {
        Scene.Build();
        Engine.Load();
    }

    public static T Get<T>(string path)
    {
        return Engine.Find(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<TextMeshPro>(path) != null ? Get<TextMeshPro>(path).text : Get<Text>(path).text;
    }

    public static string Sprite(string path)
    {
        return Get<SpriteRenderer>(path) != null ? Get<SpriteRenderer>(path).sprite.name : Get<Image>(path).sprite.name;
    }

    public static bool Shown(string path)
    {
        return Engine.Find(path) != null;
    }

    public static void Tap(string path)
    {
        Assert.True(Engine.Tap(path), path);
    }

    /// <summary>How many lines of show start with the path.</summary>
    public static int Count(string path)
    {
        return Array.FindAll(Printed(Engine.Show).Split('\n'), line => line.StartsWith(path)).Length;
    }

    /// <summary>What the device stand-ins print while the action runs.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }
}
