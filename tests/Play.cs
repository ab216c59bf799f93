using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the game as the example does, on a save file of its own, and drives it with the
/// example's commands.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string prefs = Path.GetTempFileName();

    protected Play()
    {
        File.Delete(prefs);
    }

    protected string Launch(string save = null)
    {
        if (save != null) File.WriteAllText(prefs, save);
        // A launch is a new process, whose level is the first.
        LevelManager.CurrentLevel = Level.Tundra;
        return Commands.Launch(prefs);
    }

    /// <summary>A save file holding the given PlayerData, as the game writes it.</summary>
    protected static string Save(string playerData) =>
        System.Text.Json.JsonSerializer.Serialize(new System.Collections.Generic.Dictionary<string, string> { ["PlayerData"] = playerData });

    protected static string Do(params string[] commands)
    {
        string status = null;
        foreach (var command in commands) status = Commands.Run(command);
        return status;
    }

    public void Dispose()
    {
        Assert.Empty(PlayerLoop.Errors);
        File.Delete(prefs);
    }
}
