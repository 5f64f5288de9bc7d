using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts an empty engine world with a data folder of its own.
public abstract class GameTest
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "car-builder-tests", Guid.NewGuid().ToString("N"));

    protected GameTest() { Host.Reset(data); }

    protected static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        return child;
    }

    protected static T Add<T>(GameObject parent, string name) where T : Component, new() { return Child(parent, name).AddComponent<T>(); }

    // Loads a scene made by build, as the engine does, and runs its first frame.
    protected static void Load(Action build, string name = "Level", int index = 1)
    {
        Host.AddScene(name, index, build);
        SceneManager.LoadScene(name);
        Host.Frame();
    }

    protected static string Output(Action action)
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { action(); } finally { Console.SetOut(old); }
        return text.ToString();
    }
}
