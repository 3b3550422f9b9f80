using System;
using System.IO;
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
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Engine.DataPath = folder;
        Scenes.RegisterAll();
        if (scene != null)
        {
            SceneManager.LoadScene(scene);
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
}
