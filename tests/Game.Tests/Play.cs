using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the Player as `dotnet run --project Player` does, in a fresh data folder, and types commands into it.</summary>
public sealed class Play
{
    /// <summary>
    /// Each Play gets its own temp folder. Every Run of the same Play uses it, so saved values
    /// carry over from one run to the next.
    /// </summary>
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
        // Stderr is read in the background before stdin is written and stdout drained. Otherwise a
        // full stderr pipe would stall the Player while this side waits on stdout.
        var err = p.StandardError.ReadToEndAsync();
        // Each ';' becomes a line, and a final quit makes the Player end after the last command.
        p.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
        // Closing stdin gives the Player end of input, so it cannot wait for more commands.
        p.StandardInput.Close();
        Output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Log = err.Result;
        // On a failed exit the message carries both the printed output and the error stream.
        Assert.True(p.ExitCode == 0, Output + err.Result);
        Assert.DoesNotContain("exception in", err.Result);
        return this;
    }

    /// <summary>The last printed line that contains the text.</summary>
    public string Last(string text) { return System.Linq.Enumerable.Last(Output.Split('\n'), l => l.Contains(text)).Trim(); }

    JsonElement AllPrefs() { return JsonDocument.Parse(File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json"))).RootElement; }

    public JsonElement Prefs(string key) { return AllPrefs().GetProperty(key); }

    public bool HasPref(string key) { return AllPrefs().TryGetProperty(key, out _); }

    /// <summary>
    /// A song file the test writes: 8 kHz 16-bit mono WAV of that length, a steady 440 Hz tone, or with `beat` a short
    /// fading tone every `beat` seconds (a beat whose spectrum the game's note generation can follow).
    /// </summary>
    public static void Wav(string path, float seconds, float beat = 0)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        const int rate = 8000;
        // For example, 2 seconds gives 16000 samples, which is 32000 data bytes.
        int n = (int)(rate * seconds);
        using var w = new BinaryWriter(File.Create(path));
        // The RIFF size is 36 header bytes plus the data. The two shorts are PCM format 1 and one
        // channel.
        w.Write("RIFF"u8); w.Write(36 + n * 2); w.Write("WAVEfmt "u8); w.Write(16); w.Write((short)1); w.Write((short)1);
        // 16-bit mono makes the byte rate rate * 2 and the block align 2 bytes.
        w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16); w.Write("data"u8); w.Write(n * 2);
        for (int i = 0; i < n; i++)
        {
            double t = (double)i / rate, phase = beat > 0 ? t % beat : 0;
            // With a beat, each one starts a tone fading as exp(-20 * phase) for 0.15 s, then
            // silence. At phase 0.1 the level is e^-2, about 0.135.
            double level = beat <= 0 ? 0.6 : phase < 0.15 ? Math.Exp(-phase * 20) : 0;
            // A peak of 26000 stays inside a short's 32767.
            w.Write((short)(26000 * level * Math.Sin(2 * Math.PI * 440 * t)));
        }
    }

    /// <summary>Changes one saved value between two runs, as a player's other device would.</summary>
    public void SetPref(string key, object value)
    {
        // PlayerPrefs.json must already exist, made by a first Run or by Seeded. Other values are
        // written back as they were read.
        var all = JsonSerializer.Deserialize<System.Collections.Generic.Dictionary<string, object>>(File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")));
        all[key] = value;
        File.WriteAllText(Path.Combine(Data, "PlayerPrefs.json"), JsonSerializer.Serialize(all));
    }
}

/// <summary>Commands typed into an in-process Player (';' between them); a `look` line runs the next look instead.</summary>
sealed class Looks : TextReader
{
    readonly System.Collections.Generic.Queue<string> lines;
    readonly System.Collections.Generic.Queue<Action> looks;
    public Looks(string commands, Action[] looks) { lines = new(commands.Split(';')); this.looks = new(looks); }

    public override string ReadLine()
    {
        // Each look line takes the next action in order. More look lines than actions makes
        // Dequeue throw.
        while (lines.Count > 0 && lines.Peek().Trim() == "look") { lines.Dequeue(); looks.Dequeue()(); }
        // Null tells the reader that the commands are over.
        return lines.Count > 0 ? lines.Dequeue() : null;
    }
}
