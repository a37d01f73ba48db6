using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The stand-in keeps one scene and one clock: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts a level as the example program does and reads what the scripts computed.
public static class Game
{
    public static StringWriter Output = new StringWriter();

    public static void Start(int level)
    {
        Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "Data"));
        // Each start clears the scene, the random sequence and the captured console, so one test's
        // objects, draws or prints never reach the next.
        Engine.Reset();
        // A fixed seed makes random placements repeat, which the exact positions and targets
        // checked below rely on.
        UnityEngine.Random.seed = 1;
        Output = new StringWriter();
        Console.SetOut(Output);
        Host.Load(level);
    }

    public static void Frames(int n) { Host.Frames(n); }

    public static void Run(params string[] commands)
    {
        foreach (string c in commands) Host.Execute(c);
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    public static T Get<T>(string name) where T : Component
    {
        return (T)GameObject.Find(name).GetComponent(typeof(T));
    }

    public static bool Shows(string text) { return GUI.Screen.Any(l => l.Contains(text)); }

    public static bool Printed(string text) { return Output.ToString().Contains(text); }
}
