using System;
using System.IO;
using System.Linq;
using game;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// runs the engine's frames for the tests; each test loads its scene afresh
static class Frames
{
    public static void Load(Action build)
    {
        Engine.Reset();
        Engine.Load("Test", build);
    }

    public static void Run(float seconds, float step = 1f / 30)
    {
        // The 1e-4 margin stops float drift from adding a frame: Run(1) gives 30 frames, not 31.
        for (float t = 0; t < seconds - 1e-4f; t += step) Engine.Frame(step);
    }

    // a fresh folder for profiles and PlayerPrefs
    public static void NewData()
    {
        // A new folder for each call keeps profiles and PlayerPrefs from leaking between tests.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }

    // the start, at a scene, as the example runs it
    public static Host Start(string scene, BUILDS_TYPE build = BUILDS_TYPE.STANDART | BUILDS_TYPE.COLLECTION)
    {
        var host = new Host(TextWriter.Null);
        Assert.True(host.Start(scene, build));
        return host;
    }

    public static Host Do(this Host host, params string[] commands)
    {
        foreach (var c in commands) host.Execute(c);
        return host;
    }

    // what the screen shows at the end of a path, or null
    public static string Shown(string path)
    {
        return Host.Screen().Where(p => p.Key == path || p.Key.EndsWith("/" + path)).Select(p => p.Value).FirstOrDefault();
    }

    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
}
