using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Xunit;

/// <summary>
/// Runs the chapter-1 game through the test project's own start (Game1Start: the Player at AudioGame_01-1 with what
/// SelectSong, SelectChapter or Chapter1 would have set), in a fresh data folder, and reads its `counts` lines.
/// </summary>
public sealed class Game1
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game1-test-" + Guid.NewGuid().ToString("N"));
    public string Output = string.Empty;
    readonly Dictionary<string, object> prefs = new Dictionary<string, object> { ["G_SongCount"] = 5 };

    public Game1() { Directory.CreateDirectory(Data); }

    /// <summary>An own song in a slot, as SelectSong's import saves it: a beat WAV written here (a tone every `period` s).</summary>
    public Game1 Song(int slot, string name, float seconds, float period = 0.5f)
    {
        string path = Path.Combine(Data, name + ".wav");
        Beat(path, seconds, period);
        prefs["SongDate_" + slot + "_SongPath"] = path;
        prefs["SongDate_" + slot + "_SongName"] = name;
        return this;
    }

    /// <summary>A saved pattern for the song in slot 0, difficulty 1 (times, x positions, note types, values).</summary>
    public Game1 Pattern(string times, string positions, string types, string values)
    {
        foreach (var (list, text) in new[] { ("NoteList", times), ("NotePosList", positions), ("NoteTypeList", types), ("NoteValueList", values) })
            prefs[list + "_C1_Song0_ST0_Lv0_Diff1"] = text;
        return this;
    }

    public Game1 Run(string commands, params string[] options)
    {
        File.WriteAllText(Path.Combine(Data, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Game.Tests.dll"));
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(Data);
        foreach (var o in options) start.ArgumentList.Add(o);
        using var p = Process.Start(start);
        var err = p.StandardError.ReadToEndAsync();
        p.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
        p.StandardInput.Close();
        Output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.True(p.ExitCode == 0, Output + err.Result);
        Assert.DoesNotContain("exception in", err.Result);
        return this;
    }

    /// <summary>The n-th `counts` line (from 0; -1 the last) as name → value.</summary>
    public Dictionary<string, string> Counts(int n = -1)
    {
        var lines = Output.Split('\n').Where(l => l.StartsWith("counts: ")).ToList();
        var line = lines[n < 0 ? lines.Count + n : n];
        return line.Substring(8).Trim().Split(' ').Select(w => w.Split('=')).ToDictionary(w => w[0], w => w[1]);
    }

    public int Count(string name, int n = -1) { return int.Parse(Counts(n)[name], CultureInfo.InvariantCulture); }

    public Dictionary<string, object> SavedPrefs()
    {
        return JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path.Combine(Data, "PlayerPrefs.json")))
            .ToDictionary(kv => kv.Key, kv => (object)kv.Value);
    }

    static void Beat(string path, float seconds, float period)
    {
        const int rate = 8000;
        var data = new short[(int)(rate * seconds)];
        for (int i = 0; i < data.Length; i++)
        {
            double t = (double)i / rate, phase = t % period;
            data[i] = phase < 0.15 ? (short)(26000 * Math.Sin(2 * Math.PI * 440 * t) * Math.Exp(-phase * 20)) : (short)0;
        }
        using var w = new BinaryWriter(File.Create(path));
        w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data.Length * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("data")); w.Write(data.Length * 2);
        foreach (var s in data) w.Write(s);
    }
}

/// <summary>
/// Commands at given frames of a run (60 a second), for notes of a saved pattern: a note due at song time T reaches the
/// check line (screen y 180 at 1920x1080) at frame 442 + 60 T; a tap `early` seconds before is aimed where the note is then.
/// </summary>
sealed class Frames
{
    readonly StringBuilder commands = new StringBuilder();
    int frame;

    public static int Due(float songTime) { return 442 + (int)Math.Round(60 * songTime); }

    Frames To(int at)
    {
        if (at - frame - 1 > 0) commands.Append("wait " + ((at - frame - 1) / 60.0).ToString("0.######", CultureInfo.InvariantCulture) + ";");
        frame = at;
        return this;
    }

    static string Y(float early) { return Math.Round(180 + 3.6 * 175 * early).ToString(CultureInfo.InvariantCulture); }

    /// <summary>A tap on the note due at the song time, `early` seconds before (negative: late), at x = 0.</summary>
    public Frames Tap(float songTime, float early = 0)
    {
        To(Due(songTime) - (int)Math.Round(early * 60));
        commands.Append("tap 960 " + Y(early) + ";counts;");
        frame += 1;
        return this;
    }

    /// <summary>A press at the check line `early` seconds before the note, then a move to the point, then a release.</summary>
    public Frames Flick(float songTime, float early, int toY)
    {
        To(Due(songTime) - (int)Math.Round(early * 60));
        commands.Append("press 960 180;move 960 " + toY + ";release;counts;");
        frame += 2;
        return this;
    }

    /// <summary>A press on the check line from `early` seconds before the note until `after` seconds after it.</summary>
    public Frames Hold(float songTime, float early, float after)
    {
        To(Due(songTime) - (int)Math.Round(early * 60));
        commands.Append("press 960 180;");
        To(Due(songTime) + (int)Math.Round(after * 60));
        commands.Append("release;counts;");
        return this;
    }

    public string Then(string more) { return commands + more; }
}

public class Game1Tests
{
    const string Four = "3,4,5,6,", Zeros = "0,0,0,0,", Normals = "1,1,1,1,";

    [Fact]
    public void OwnSongMakesNotesFromItsSoundAndAutoPlayJudgesThemThrough()
    {
        var slow = new Game1().Song(0, "Slow", 12, 0.5f).Run("wait 8;show;wait 30;counts", "--own", "0", "--auto");
        Assert.Contains("UI_GameTop(Clone)/UI_GameTopObj/UI_SongName: Slow", slow.Output);
        Assert.Matches("UICombo/ComboNumber: #[1-9]", slow.Output);
        Assert.Contains("scene: Result", slow.Output);
        int notes = slow.Count("total");
        Assert.InRange(notes, 12, 60);
        Assert.Equal(notes, slow.Count("P+"));
        Assert.Equal(notes, slow.Count("max"));
        Assert.True(float.Parse(slow.Counts()["readyend"], CultureInfo.InvariantCulture) > 0);
        Assert.True(float.Parse(slow.Counts()["quiet"], CultureInfo.InvariantCulture) > 0);

        var fast = new Game1().Song(0, "Fast", 12, 0.25f).Run("wait 38;counts", "--own", "0", "--auto");
        Assert.True(fast.Count("total") > notes);
    }

    [Fact]
    public void BuiltInSongPlaysItsSavedPatternToThePerfectEnd()
    {
        var play = new Game1().Run("wait 3;counts;wait 12;counts;wait 8", "--basic", "0", "--difficulty", "2", "--auto");
        Assert.Equal(9, play.Count("total", 0));
        Assert.Equal("2", play.Counts(0)["ready"]);
        Assert.Equal(9, play.Count("P+"));
        Assert.Equal("FullComboTexture1", play.Counts()["end"]);
        Assert.Contains("scene: Result", play.Output);
    }

    [Fact]
    public void TapsAreGradedByTheirTiming()
    {
        var taps = new Frames().Tap(3).Tap(4, 0.1f).Tap(5, 0.18f).Tap(6, 0.267f).Tap(7, -0.117f).Then("wait 2;counts");
        var play = new Game1().Song(0, "Beat", 20).Pattern("3,4,5,6,7,8,", "0,0,0,0,0,0,", "1,1,1,1,1,1,", "0,0,0,0,0,0,")
            .Run(taps, "--own", "0", "--pattern");
        var grades = new[] { "P+", "P", "G", "B", "M" };
        string Changed(int n) => grades.Single(g => play.Count(g, n) != (n == 0 ? 0 : play.Count(g, n - 1)));
        Assert.Equal(new[] { "P+", "P", "G", "B", "P", "M" }, Enumerable.Range(0, 6).Select(Changed));
        Assert.Equal(new[] { 1, 2, 3, 0, 1, 0 }, Enumerable.Range(0, 6).Select(n => play.Count("combo", n)));
        Assert.Equal(3, play.Count("max"));
    }

    [Fact]
    public void DragArrowAndHoldNotes()
    {
        var moves = new Frames().Hold(3, 0.5f, 0.3f).Flick(4, 0, 300).Flick(5, 0, 60).Tap(6).Then("wait 2;counts");
        var play = new Game1().Song(0, "Beat", 20).Pattern("3,4,5,6,7,", "0,0,0,0,0,", "0,3,3,4,4,", "0,0,0,1,1,")
            .Run(moves, "--own", "0", "--pattern");
        Assert.Equal(1, play.Count("P+", 0));  // the drag note, met by the held finger
        Assert.Equal(2, play.Count("P+", 1));  // the arrow flicked its way (up)
        Assert.Equal(1, play.Count("B", 2));   // the arrow flicked against it
        Assert.Equal(3, play.Count("P+", 3));  // the hold note, judged at its tap
        Assert.Equal(1, play.Count("M"));      // the hold note nobody touched
    }

    [Fact]
    public void PauseThenResumeRetryAndQuit()
    {
        var play = new Game1().Song(0, "Beat", 20).Pattern(Four, Zeros, Normals, Zeros).Run(
            "wait 10.33;tap 960 180;tap 960 1000;wait 1;counts;show;click Bnt_Resume;wait 3;counts;" +
            "click UI_PlayBG;wait 1;click Bnt_Retry;wait 2;counts;wait 6;click UI_PlayBG;wait 1;click Bnt_Quit;wait 2;counts",
            "--own", "0", "--pattern");
        Assert.Equal("True", play.Counts(0)["pause"]);
        Assert.Contains("click: PauseOption/pauseOption/Bnt_Resume", play.Output);
        Assert.Equal("False", play.Counts(1)["pause"]);
        Assert.Equal(1, play.Count("P+", 1));
        Assert.Equal(0, play.Count("P+", 2));
        Assert.Equal("Ready", play.Counts(2)["status"]);
        Assert.Contains("scene: SelectSong", play.Output);
        Assert.Equal(0, play.Count("total"));
    }

    [Fact]
    public void TimeModeCutsTheSongAtItsLength()
    {
        var play = new Game1().Song(0, "Long", 30).Run("wait 25;counts", "--own", "0", "--auto", "--time", "12");
        Assert.Contains("scene: Result", play.Output);
        Assert.True(float.Parse(play.Counts()["last"], CultureInfo.InvariantCulture) <= 12.5f);
        Assert.InRange(play.Count("total"), 10, 60);
    }

    [Theory]
    [InlineData(0f, "FullComboTexture1")]   // every note Perfect: the all-perfect end
    [InlineData(0.18f, "FullComboTexture0")] // one Good: the full-combo end
    [InlineData(-1f, "none")]                // one missed: the plain clear
    public void EndingsPlayTheirEndThenGoToResult(float thirdEarly, string end)
    {
        var taps = new Frames().Tap(3).Tap(4);
        if (thirdEarly >= 0) taps.Tap(5, thirdEarly);
        var play = new Game1().Song(0, "Beat", 20).Pattern(Four, Zeros, Normals, Zeros)
            .Run(taps.Tap(6).Then("wait 1;counts;wait 8"), "--own", "0", "--pattern");
        Assert.Equal(end, play.Counts()["end"]);
        Assert.Equal("End", play.Counts()["status"]);
        Assert.Matches("(?m)^scene: Result$", play.Output);
    }

    [Fact]
    public void SuitePlaysSongsInARowThenResult2AddsTheRewards()
    {
        var suite = "wait 6;show;click StartBG;wait 20;show;click StartBG;wait 23;counts;show;" +
            "click UI_BlackFrame;wait 1;click UI_BlackFrame;wait 1.5;show;click RAdBnt;wait 1;show;click UIBnt_OK;wait 1;click UI_Retry;wait 3";
        // the rewarded-ad button comes 450 s after the start
        var play = new Game1().Song(0, "A", 12, 0.5f).Song(1, "B", 12, 0.4f).Run(suite, "--suite", "2", "--auto", "--menus", "450");
        Assert.Contains("UI_GameTop(Clone)/SuiteBG/SuiteStage: Song No. 1", play.Output);
        Assert.Contains("UI_GameTop(Clone)/StartBG/SuiteSongCount: 2/2", play.Output);
        Assert.Contains("scene: Result2", play.Output);
        int notes = play.Count("total");
        Assert.Contains("Main_Result2/UI_Perfect/Perfect_Number: #" + notes, play.Output);
        Assert.Contains("Main_Result2/ScoreRow/Score: #" + notes * 100, play.Output);
        Assert.Equal("2", play.Counts()["rank"]);    // all hit, but 100 notes or fewer: complete > 90
        var saved = play.SavedPrefs();
        Assert.Equal(4, ((JsonElement)saved["Gem"]).GetInt32());      // 2 a song after the first
        Assert.Equal(4, ((JsonElement)saved["Crystal"]).GetInt32());  // the same, the score being under 100000
        Assert.Contains("click: Main_Result2/UI_Next", play.Output);
        Assert.Contains("MessageText: Watch a short video to get 10 gems?", play.Output);  // the stand-in shows no ad: no gems

        Assert.EndsWith("scene: AudioGame_01-1", play.Output.Trim());
    }

    [Fact]
    public void SuiteLosesLifeByMissesUntilItFailsAndNextGoesToTheChapters()
    {
        var play = new Game1().Song(0, "A", 12, 0.5f).Song(1, "B", 12, 0.4f).Run(
            "wait 6;counts;click StartBG" + string.Concat(Enumerable.Repeat(";wait 0.5;counts", 14)) + ";wait 8;counts;show;click UI_Next;wait 3", "--suite", "2");
        var counts = Enumerable.Range(0, 15).Select(n => play.Counts(n)).ToList();
        Assert.Equal("100", counts[0]["life"]);  // notes missed before the song starts cost nothing
        var playing = counts.Where(c => c["status"] == "Playing").ToList();
        int before = int.Parse(playing[0]["M"]);
        foreach (var c in playing)
            Assert.Equal(100 - 25 * (int.Parse(c["M"]) - before), int.Parse(c["life"]));
        var end = counts.First(c => c["status"] == "End");
        Assert.Equal("0", end["life"]);
        Assert.Equal("fail", end["end"]);
        Assert.Contains("scene: Result2", play.Output);
        Assert.Equal("6", play.Counts()["rank"]);
        Assert.False(play.SavedPrefs().ContainsKey("Gem"));  // no reward for the suite's first song
        Assert.EndsWith("scene: SelectChapter", play.Output.Trim());
    }

    [Fact]
    public void EventStageShowsItsTargetAndHasNoRetry()
    {
        var play = new Game1().Song(0, "Beat", 20).Run("wait 6;show;wait 9;click UI_PlayBG;wait 1;click Bnt_Retry;click Bnt_Quit;wait 2",
            "--own", "0", "--event", "Combo", "10");
        Assert.Contains("UI_GameTop(Clone)/UI_EventTarget/Target: Target: Combo 10", play.Output);
        Assert.Contains("nothing to click: Bnt_Retry", play.Output);
        Assert.EndsWith("scene: Chapter1", play.Output.Trim());
    }

    [Fact]
    public void AndroidAndIPhoneLoadTheOwnSongAndMakeItsNotes()
    {
        foreach (var platform in new[] { "Android", "IPhonePlayer" })
        {
            var game = new Game1().Song(0, "A", 12);
            File.Copy(Path.Combine(game.Data, "A.wav"), Path.Combine(game.Data, "Song000.wav"));
            var play = game.Run("wait 40;counts", "--own", "0", "--auto", "--platform", platform);
            Assert.True(play.Count("total") > 10, platform);
            Assert.Equal(play.Count("total"), play.Count("P+"));
        }
    }
}

/// <summary>The rules under the suite's score, in this process.</summary>
public class Game1RuleTests
{
    [Fact]
    public void SuiteScoreGrowsByGradeAndRisesWithTheCombo()
    {
        SuiteModeData.Score = 0;
        GameDate.Combo = 0;
        foreach (var grade in new[] { 4, 3, 2, 1, 0 }) SuiteModeData.CalScore(grade);
        Assert.Equal(100 + 90 + 70 + 40, SuiteModeData.Score);
        GameDate.Combo = 100;
        SuiteModeData.CalScore(4);
        Assert.Equal(2f, SuiteModeData.ScoreRate);
        Assert.Equal(300 + 200, SuiteModeData.Score);
        GameDate.Combo = 1000;
        SuiteModeData.CalScore(3);
        Assert.Equal(500 + 900, SuiteModeData.Score);
        GameDate.Combo = 0;
        SuiteModeData.CalScore(1);
        Assert.Equal(1f, SuiteModeData.ScoreRate);
    }
}
