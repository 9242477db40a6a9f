using System;
using System.IO;
using UnityEngine;

// Starts the game's scene as the start program does, with saved values in a fresh folder.
public static class Play
{
    public static void Start(string scene)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
        Scenes.Start(scene);
    }

    public static void Tap(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) throw new InvalidOperationException("no active object named " + name);
        Host.Tap(go);
    }
}
