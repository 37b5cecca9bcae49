using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one global scene, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game in the player, as a new launch, and reads what it shows and logs.</summary>
public static class Game
{
    private static StringWriter logs = new StringWriter();

    public static string PrefsFile { get; private set; }

    /// <summary>Log lines (Debug, vibration, sounds, Android bridge) since the last launch.</summary>
    public static string Logs => logs.ToString();

    /// <summary>A new launch: fresh prefs unless keepPrefs, no game singletons, the player's scene, loading done.</summary>
    public static void Launch(bool keepPrefs = false)
    {
        if (!keepPrefs || PrefsFile == null)
        {
            PrefsFile = Path.Combine(Path.GetTempPath(), "brickgame-test-" + Guid.NewGuid() + ".json");
        }
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
        logs = new StringWriter();
        Console.SetError(logs);
        foreach (Type t in typeof(GameMain).Assembly.GetTypes())
        {
            for (Type b = t.BaseType; b != null; b = b.BaseType)
            {
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                {
                    b.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                }
            }
        }
        Player.Launch();
        Player.Wait(0.5f);
    }

    public static string Show() => Player.Show();
    public static void Click(string name) => Player.Click(name);
    public static void Wait(float seconds) => Player.Wait(seconds);
    public static void Run(string command) => Player.Run(command);

    /// <summary>The text that `show` prints for the named Text, or null.</summary>
    public static string Text(string name)
    {
        foreach (string line in Show().Split('\n'))
        {
            if (line.StartsWith("  " + name + ": "))
            {
                return line.Substring(name.Length + 4);
            }
        }
        return null;
    }
}
