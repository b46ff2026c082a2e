using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the host's scene on a fresh data folder; the engine is one world, so tests run one at a time.
public static class Host
{
    /// <summary>
    /// A new folder on each call, so no save carries over from one test to the next.
    /// </summary>
    public static string NewData() => Path.Combine(Path.GetTempPath(), "juice-tests", Guid.NewGuid().ToString("N"));

    public static string Start(string data = null, int seed = 1, string scene = "Game")
    {
        data ??= NewData();
        HostGame.Start(data, seed, scene);
        return data;
    }

    public static string Run(params string[] commands)
    {
        string output = "";
        // One line per command; a command with no output adds only "\n", which callers trim.
        foreach (string c in commands) output += HostGame.Command(c) + "\n";
        return output;
    }

    // The invariant culture with another short date order, as a device's culture may have (the build has no culture data).
    public static CultureInfo ShortDates(string pattern)
    {
        // InvariantCulture is read-only, but the clone can take a new pattern.
        var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.DateTimeFormat.ShortDatePattern = pattern;
        return culture;
    }

    public static SaveManager Save => Global.Singleton.saveManager;
    public static PlayerData Data => Global.Singleton.saveManager.playerData;
}
