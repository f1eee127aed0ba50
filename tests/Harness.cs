// Test harness: each test starts the program fresh in its own data folder, drives it with the
// commands a user types, and reads the log.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly string folder = Path.Combine(Path.GetTempPath(), "vm-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Log = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Console.SetOut(Log);
    }

    protected static GameManager GM { get { return GameManager.Instance; } }

    /// <summary>Starts the program; with a returning player's prefs it goes straight to the game scene.</summary>
    protected void Launch(bool returning = true, bool tutorialDone = true)
    {
        if (returning) PlayerPrefs.SetInt("UserHasGivenPermission", 1);
        if (tutorialDone) { PlayerPrefs.SetInt("TutorialAmount", 2); PlayerPrefs.SetInt("TutorialFinished", 1); }
        Program.Start();
        if (returning) Run("wait 2");
    }

    protected void Run(params string[] commands)
    {
        foreach (string c in commands) Program.Command(c);
    }

    /// <summary>What `show` prints now.</summary>
    protected string Show()
    {
        int from = Log.GetStringBuilder().Length;
        Run("show");
        return Log.ToString().Substring(from);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        try { Directory.Delete(folder, true); } catch (IOException) { }
    }
}
