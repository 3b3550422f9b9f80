using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game afresh for a test, as the host does: an empty data folder, the scenes registered.
public static class TestGame
{
    public static void Start(string scene = null)
    {
        // End what the last test left, with OnDestroy, so static events lose their listeners.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null)
            {
                UnityEngine.Object.Destroy(t.gameObject);
            }
        }
        Engine.Step();
        Engine.Reset();
        RestoreStatics();
        // Key spots, enemies and rooms draw from Random: the same draws each run.
        UnityEngine.Random.InitState(7);
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Engine.DataPath = folder;
        Scenes.RegisterAll();
        if (scene != null)
        {
            SceneManager.LoadScene(scene);
        }
    }

    static Dictionary<FieldInfo, object> statics;

    // A new program starts with the game's static fields as their initialisers set them: put them back.
    static void RestoreStatics()
    {
        if (statics == null)
        {
            statics = new Dictionary<FieldInfo, object>();
            foreach (Type type in typeof(SavedData).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        statics[f] = f.GetValue(null);
                    }
                }
            }
        }
        foreach (var pair in statics)
        {
            pair.Key.SetValue(null, pair.Value);
        }
    }

    public static void Frames(int count)
    {
        Program.Frames(count);
    }

    public static void Seconds(float seconds)
    {
        Program.Frames((int)Math.Ceiling(seconds / Engine.FrameTime));
    }

    // Runs a typed host command (click, press, type…), as a player would.
    public static void Do(string command)
    {
        Program.Run(command);
    }

    // What an action prints to standard output (Debug.Log lines, the host's screen).
    public static string Printed(Action action)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
