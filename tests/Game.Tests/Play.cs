using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the Player as `dotnet run --project Player` does, in a fresh data folder, and types commands into it.</summary>
public sealed class Play
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public string Output = string.Empty;
    /// <summary>The engine log of the last run (Debug.Log, analytics events).</summary>
    public string Log = string.Empty;

    /// <summary>Runs the Player with the commands (';' separates them) and keeps what it printed.</summary>
    public Play Run(string commands, params string[] options)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(Data);
        foreach (var o in options) start.ArgumentList.Add(o);
        using var p = Process.Start(start);
        var err = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
        p.StandardInput.Close();
        Output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Log = err.Result;
        Assert.True(p.ExitCode == 0, Output + err.Result);
        Assert.DoesNotContain("exception in", err.Result);
        return this;
    }

    /// <summary>The last printed line that contains the text.</summary>
    public string Last(string text) { return System.Linq.Enumerable.Last(Output.Split('\n'), l => l.Contains(text)).Trim(); }

    JsonElement AllPrefs() { return JsonDocument.Parse(File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json"))).RootElement; }

    public JsonElement Prefs(string key) { return AllPrefs().GetProperty(key); }

    public bool HasPref(string key) { return AllPrefs().TryGetProperty(key, out _); }

    /// <summary>Changes one saved value between two runs, as a player's other device would.</summary>
    public void SetPref(string key, object value)
    {
        var all = JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, object>>(File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")));
        all[key] = value;
        File.WriteAllText(Path.Combine(Data, "PlayerPrefs.json"), JsonSerializer.Serialize(all));
    }
}
