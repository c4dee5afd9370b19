// The start: does the host's part of the engine and no more. It builds each scene in code when the
// engine loads it (Scenes), runs the frames, and stands in for mouse, keyboard and screen (Host).
using System;
using System.IO;
using game;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string scene = "MainMenu";
        var build = BUILDS_TYPE.STANDART | BUILDS_TYPE.COLLECTION;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--build" && i + 1 < args.Length)
                build = Host.ParseBuild(args[++i]);
            else
                scene = args[i];
        }
        Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".medieval-game");
        var host = new Host(Console.Out);
        if (!host.Start(scene, build)) return 1;
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
            if (!host.Execute(line)) break;
        return 0;
    }
}
