using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>What the game holds at a point of a run: judgements, combo, notes, stage state, life, the ending played, the result and the song's time.</summary>
public sealed record Look(int PerfectP, int Perfect, int Good, int Bad, int Miss, int Combo, int MaxCombo, int Total,
    GameDate.StageStatus Status, int ReadyEnd, bool Pause, int Life, string End, int Rank, float Complete, float Music)
{
    public static Look Now()
    {
        // the ending the scene's EndFX plays: the full-combo gem's picture (0 full combo, 1 all perfect), or the fail effect
        var fx = UnityEngine.Object.FindObjectOfType<EndFX>();
        string end = fx == null ? "" : fx.FailFX.activeSelf ? "fail"
            : fx.GemFX1.activeSelf ? fx.Gem.GetComponent<Renderer>().material.mainTexture.name : "none";
        return new Look(GameDate.Perfect_P, GameDate.Perfect, GameDate.Good, GameDate.Bad, GameDate.Miss, GameDate.Combo,
            GameDate.MaxCombo, GameDate.NoteTotal, GameDate.StageStatu, GameDate.ReadyEnd, GameDate.Pause, (int)StageData.Life, end,
            GameDate.Rank, GameDate.Complete, UnityEngine.Object.FindObjectOfType<Main_MusicGame01>()?.AudioBG.time ?? 0);
    }
}

/// <summary>
/// Plays the chapter-1 game from the Player's start (Logo → TitleScreen → SelectChapter → …), in this process, in a fresh
/// data folder, so that the test can look at the game's state. Besides the Player's commands a run may hold
/// `@game` (frames go by until the game scene is loaded: the next command runs in its first frame, as after `--scene`),
/// `@tap S [EARLY]` (for S seconds, a tap on each note as it reaches the check line, or EARLY seconds before, where the
/// note is on the screen: what a player watching the notes does) and `#look` (a Look taken there; the Player skips it).
/// </summary>
public sealed class Game1 : TextReader
{
    public const string ToChapters = "wait 8;click UI_GameLogo;wait 4";
    public const string ToSongs = ToChapters + ";click Card_Beat;wait 1;click classicModeBtn;wait 5";
    /// <summary>From SelectSong: the first own song's preview, then Play.</summary>
    public const string PlayOwn = ";click UI_SongFramePic#2;wait 3;click Bnt_PlayBnt;@game";

    public readonly string Data = Path.Combine(Path.GetTempPath(), "game1-test-" + Guid.NewGuid().ToString("N"));
    public string Output = string.Empty;
    public readonly List<Look> Looks = new List<Look>();
    Queue<string> lines = new Queue<string>();
    int waitFrames, tapFrames;
    float early;

    public Game1() { Directory.CreateDirectory(Data); }

    public static string Import(string file) { return ";click UI_SongFramePic#2;wait 1;gui Songs;gui Songs;gui " + file + ";gui OK;wait 2"; }

    /// <summary>A song file in the data folder's Songs folder (see Play.Wav).</summary>
    public Game1 Wav(string name, float seconds, float beat = 0.5f)
    {
        Play.Wav(Path.Combine(Data, "Songs", name + ".wav"), seconds, beat);
        return this;
    }

    /// <summary>Saved values before the start, written by the game's own code as an earlier session would have.</summary>
    public Game1 Saved(Action save)
    {
        if (!File.Exists(Path.Combine(Data, "PlayerPrefs.json"))) Run("wait 1.5");  // the first start makes the player's data
        Application.persistentDataPath = Data;
        PlayerPrefs.Reload();
        save();
        PlayerPrefs.Save();
        return this;
    }

    /// <summary>An own song in the slot, as SelectSong's import saves it (the file: see Wav).</summary>
    public Game1 Song(int slot, string name, float seconds, float beat = 0.5f)
    {
        Wav(name, seconds, beat);
        return Saved(() => { DialogDate.LoadAllDates(); new SongDate().DateInitial(Path.Combine(Data, "Songs", name + ".wav"), name, slot, false); });
    }

    /// <summary>A saved pattern of slot 0 at difficulty 1, as a finished game saves it (times, x positions, note types, values).</summary>
    public Game1 Pattern(string times, string positions, string types, string values)
    {
        return Saved(() =>
        {
            foreach (var (list, text) in new[] { ("NoteList", times), ("NotePosList", positions), ("NoteTypeList", types), ("NoteValueList", values) })
                PlayerPrefs.SetString(list + "_C1_Song0_ST0_Lv0_Diff1", text);
        });
    }

    public Game1 Run(string commands, params string[] options)
    {
        End();  // what an earlier run in this process left ends as at a player's exit (its OnDisable lets go of static events)
        lines = new Queue<string>(commands.Split(';').Select(l => l.Trim()));
        Looks.Clear();
        Application.persistentDataPath = Data;
        PlayerPrefs.Reload();
        GameDate.InitialLoad = true;
        var output = new StringWriter();
        var log = new StringWriter();
        Runtime.Log = log;
        try
        {
            Assert.Equal(0, MainThread.Run(() => GamePlayer.Run(new[] { "--data", Data }.Concat(options).ToArray(), this, output)));
            Output = output.ToString();
            Assert.False(log.ToString().Contains("exception in"), log.ToString());
        }
        finally
        {
            End();
            Runtime.Output = Console.Out;
            Runtime.Log = Console.Error;
            Application.platform = RuntimePlatform.WindowsPlayer;
        }
        return this;
    }

    static void End()
    {
        MainThread.Run(() => { foreach (var g in Runtime.LiveObjects()) UnityEngine.Object.DestroyImmediate(g); return 0; });
        Runtime.Reset();
    }

    const string Frame = "wait 0.0166667";

    public override string ReadLine()
    {
        if (waitFrames > 0)
        {
            if (Runtime.ActiveScene != "AudioGame_01-1" && --waitFrames > 0) return Frame;
            waitFrames = 0;
        }
        if (tapFrames > 0) return Tap();
        if (lines.Count == 0) return null;
        string line = lines.Dequeue();
        if (line == "@game") { waitFrames = 60 * 60; return ReadLine(); }
        if (line.StartsWith("@tap "))
        {
            var words = line.Split(' ');
            tapFrames = (int)Math.Round(60 * float.Parse(words[1], CultureInfo.InvariantCulture));
            early = words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0;
            return ReadLine();
        }
        if (line == "#look") Looks.Add(Look.Now());
        return line;
    }

    // a tap (two frames) where the note nearest the check line is, once it is due (less `early`), else a frame's wait
    string Tap()
    {
        var area = UnityEngine.Object.FindObjectOfType<CheckArea_Bnt2>();
        var stage = UnityEngine.Object.FindObjectOfType<StageData>();
        var note = area == null || stage == null ? null : stage.ActiveNoteList
            .Where(n => n.MyStatus == Note.Status.Normal && n.MyNoteType != NoteDate.NoteType.ArrowNote && n.HitTime - area.NoteDelayTime >= -early - 0.03f)
            .OrderByDescending(n => n.HitTime).FirstOrDefault();
        if (note == null || GameDate.Pause) { tapFrames--; return Frame; }
        tapFrames -= 2;
        var at = Camera.main.WorldToScreenPoint(note.transform.position);
        return string.Format(CultureInfo.InvariantCulture, "tap {0:0} {1:0}", at.x, at.y);
    }
}

/// <summary>
/// Commands at given frames after the game scene is loaded (60 a second), for notes of a saved pattern: a note due at song
/// time T reaches the check line (screen y 180 at 1920x1080) at frame 446 + 60 T; a tap `early` seconds before is aimed
/// where the note is then. Each tap or move is followed by a `#look`.
/// </summary>
sealed class Frames
{
    readonly StringBuilder commands = new StringBuilder();
    int frame;

    public static int Due(float songTime) { return 446 + (int)Math.Round(60 * songTime); }

    Frames To(int at)
    {
        if (at - frame - 1 > 0) commands.Append(";wait " + ((at - frame - 1) / 60.0).ToString("0.######", CultureInfo.InvariantCulture));
        frame = at;
        return this;
    }

    static string Y(float early) { return Math.Round(180 + 3.6 * 175 * early).ToString(CultureInfo.InvariantCulture); }

    /// <summary>A tap on the note due at the song time, `early` seconds before (negative: late), at x = 0.</summary>
    public Frames Tap(float songTime, float early = 0)
    {
        To(Due(songTime) - (int)Math.Round(early * 60));
        commands.Append(";tap 960 " + Y(early) + ";#look");
        frame += 1;
        return this;
    }

    /// <summary>A press at the check line `early` seconds before the note, then a move to the point, then a release.</summary>
    public Frames Flick(float songTime, float early, int toY)
    {
        To(Due(songTime) - (int)Math.Round(early * 60));
        commands.Append(";press 960 180;move 960 " + toY + ";release;#look");
        frame += 2;
        return this;
    }

    /// <summary>A press on the check line from `early` seconds before the note until `after` seconds after it.</summary>
    public Frames Hold(float songTime, float early, float after)
    {
        To(Due(songTime) - (int)Math.Round(early * 60));
        commands.Append(";press 960 180");
        To(Due(songTime) + (int)Math.Round(after * 60));
        commands.Append(";release;#look");
        return this;
    }

    public string Then(string more) { return commands + ";" + more; }
}

/// <summary>The chapter-1 game's jobs, each from the Player's start (see Game1).</summary>
public class Game1Tests
{
    const string Four = "3,4,5,6,", Zeros = "0,0,0,0,", Normals = "1,1,1,1,";

    /// <summary>An own song of 20 s in the first slot with a saved pattern for difficulty 1 (what its preview opens on).</summary>
    static Game1 Patterned(string times, string positions, string types, string values)
    {
        return new Game1().Song(0, "Beat", 20).Pattern(times, positions, types, values);
    }

    [Fact]
    public void OwnSongMakesNotesFromItsSoundThatAreJudgedWhenTapped()
    {
        var slow = new Game1().Wav("slow", 12, 0.5f).Run(Game1.ToSongs + Game1.Import("slow.wav") + Game1.PlayOwn + ";@tap 12;show;@tap 20;#look;wait 5");
        Assert.Contains("UI_GameTop(Clone)/UI_GameTopObj/UI_SongName: slow", slow.Output);
        Assert.Matches("UICombo/ComboNumber: #[1-9]", slow.Output);
        Assert.Contains("scene: Result", slow.Output);
        var end = slow.Looks[0];
        Assert.InRange(end.Total, 12, 60);
        Assert.Equal(end.Total, end.PerfectP);
        Assert.Equal(end.Total, end.MaxCombo);
        Assert.True(GameDate.SongDates[0].ReadyEndTime > 0);  // kept in the song's record (Result saves it, see ResultTests)
        Assert.True(GameDate.SongDates[0].QuietTime > 0);

        var fast = new Game1().Wav("fast", 12, 0.25f).Run(Game1.ToSongs + Game1.Import("fast.wav") + Game1.PlayOwn + ";wait 32;#look");
        Assert.True(fast.Looks[0].Total > end.Total);
        Assert.Equal(fast.Looks[0].Total, fast.Looks[0].Miss);  // none tapped
    }

    [Fact]
    public void BuiltInSongPlaysItsSavedPatternToThePerfectEnd()
    {
        var play = new Game1().Run(Game1.ToSongs + ";click UI_SongFramePic;wait 3;click Bnt_PlayBnt;@game;wait 3;#look;@tap 12;#look;wait 8");
        Assert.Equal(new[] { 2.5f, 3.5f, 4.5f, 5.5f, 6.5f }, GameDate.NoteList);  // SongPattern000_C1_S0_1
        Assert.Equal(5, play.Looks[0].Total);
        Assert.Equal(2, play.Looks[0].ReadyEnd);
        Assert.Equal(5, play.Looks[1].PerfectP);
        Assert.Equal("FullComboTexture1", play.Looks[1].End);
        Assert.Contains("scene: Result", play.Output);
    }

    [Fact]
    public void TapsAreGradedByTheirTiming()
    {
        var taps = new Frames().Tap(3).Tap(4, 0.1f).Tap(5, 0.18f).Tap(6, 0.267f).Tap(7, -0.117f).Then("wait 2;#look");
        var play = Patterned("3,4,5,6,7,8,", "0,0,0,0,0,0,", "1,1,1,1,1,1,", "0,0,0,0,0,0,").Run(Game1.ToSongs + Game1.PlayOwn + taps);
        var grades = play.Looks.Select(l => new[] { l.PerfectP, l.Perfect, l.Good, l.Bad, l.Miss }).ToList();
        string Changed(int n) => new[] { "P+", "P", "G", "B", "M" }[Enumerable.Range(0, 5).Single(g => grades[n][g] != (n == 0 ? 0 : grades[n - 1][g]))];
        Assert.Equal(new[] { "P+", "P", "G", "B", "P", "M" }, Enumerable.Range(0, 6).Select(Changed));
        Assert.Equal(new[] { 1, 2, 3, 0, 1, 0 }, play.Looks.Select(l => l.Combo));
        Assert.Equal(3, play.Looks[5].MaxCombo);
    }

    [Fact]
    public void DragArrowAndHoldNotes()
    {
        var moves = new Frames().Hold(3, 0.5f, 0.3f).Flick(4, 0, 300).Flick(5, 0, 60).Tap(6).Then("wait 2;#look");
        var play = Patterned("3,4,5,6,7,", "0,0,0,0,0,", "0,3,3,4,4,", "0,0,0,1,1,").Run(Game1.ToSongs + Game1.PlayOwn + moves);
        Assert.Equal(1, play.Looks[0].PerfectP);  // the drag note, met by the held finger
        Assert.Equal(2, play.Looks[1].PerfectP);  // the arrow flicked its way (up)
        Assert.Equal(1, play.Looks[2].Bad);       // the arrow flicked against it
        Assert.Equal(3, play.Looks[3].PerfectP);  // the hold note, judged at its tap
        Assert.Equal(1, play.Looks[4].Miss);      // the hold note nobody touched
    }

    [Fact]
    public void PauseThenResumeRetryAndQuit()
    {
        var play = Patterned(Four, Zeros, Normals, Zeros).Run(Game1.ToSongs + Game1.PlayOwn + new Frames().Tap(3).Then(
            "tap 960 1000;wait 1;#look;show;click Bnt_Resume;wait 3;#look;click UI_PlayBG;wait 1;click Bnt_Retry;wait 2;#look;" +
            "wait 6;click UI_PlayBG;wait 1;click Bnt_Quit;wait 2;#look"));
        Assert.True(play.Looks[1].Pause);
        Assert.Contains("click: PauseOption/pauseOption/Bnt_Resume", play.Output);
        Assert.False(play.Looks[2].Pause);
        Assert.Equal(1, play.Looks[2].PerfectP);
        Assert.Equal(0, play.Looks[3].PerfectP);  // retry: the song again from its start
        Assert.Equal(GameDate.StageStatus.Ready, play.Looks[3].Status);
        Assert.EndsWith("scene: SelectSong", play.Output.Trim());
        Assert.Equal(0, play.Looks[4].Total);
    }

    [Fact]
    public void TimeModeCutsTheSongAtItsLength()
    {
        // a 100 s song cut at the panel's 90 s ends by 100 s after the game starts (uncut it still plays there)
        var play = new Game1().Song(0, "Long", 100, 2f).Run(Game1.ToSongs +
            ";click UI_SongFramePic#2;wait 3;click TimeToggleButton;click TimeSetButton;wait 1;click OK;wait 1;click Bnt_PlayBnt;@game;wait 100;#look");
        Assert.True(GameDate.TimeMode);
        Assert.Equal(90f, GameDate.SongLength);
        Assert.True(GameDate.NoteList.Last() <= 90f);
        Assert.Equal(GameDate.StageStatus.End, play.Looks[0].Status);
    }

    [Fact]
    public void SparseSongPlaysToTheEndOfItsMusic()
    {
        // a 60 s song with a click every 2 s: its notes come from its sound until the end, so the game goes on past the point
        // where it gets ready to end (ReadyEnd 2), and ends on the note of the last click
        var play = new Game1().Song(0, "Sparse", 60, 2f).Run(Game1.ToSongs + Game1.PlayOwn + ";wait 50;#look;wait 20;#look");
        Assert.Equal(GameDate.StageStatus.Playing, play.Looks[0].Status);
        Assert.True(play.Looks[0].ReadyEnd >= 2);
        Assert.Equal(GameDate.StageStatus.End, play.Looks[1].Status);
        Assert.True(GameDate.NoteList.Last() > 57f, "last note " + GameDate.NoteList.Last());
    }

    [Theory]
    [InlineData(0f, "FullComboTexture1")]   // every note Perfect: the all-perfect end
    [InlineData(0.18f, "FullComboTexture0")] // one Good: the full-combo end
    [InlineData(-1f, "none")]                // one missed: the plain clear
    public void EndingsPlayTheirEndThenGoToResult(float thirdEarly, string end)
    {
        var taps = new Frames().Tap(3).Tap(4);
        if (thirdEarly >= 0) taps.Tap(5, thirdEarly);
        var play = Patterned(Four, Zeros, Normals, Zeros).Run(Game1.ToSongs + Game1.PlayOwn + taps.Tap(6).Then("wait 1;#look;wait 8"));
        Assert.Equal(end, play.Looks.Last().End);
        Assert.Equal(GameDate.StageStatus.End, play.Looks.Last().Status);
        Assert.Matches("(?m)^scene: Result$", play.Output);
    }

    /// <summary>Five own songs of that length (the suite's least), then the start to SelectChapter.</summary>
    static Game1 Suite(float seconds)
    {
        var game = new Game1();
        for (int i = 0; i < 5; i++) game.Song(i, "S" + i, seconds);
        return game;
    }

    const string ToSuite = ";click Card_Suite;wait 1;click classicModeBtn;@game";

    static string Repeat(string steps, int n) { return string.Concat(Enumerable.Repeat(steps, n)); }

    [Fact]
    public void SuitePlaysSongsInARowThenResult2AddsTheRewards()
    {
        // the notes are tapped as they come, Start each time it is offered; the rewarded-ad button comes 450 s after the start
        var play = Suite(8).Run(Game1.ToChapters + ";wait 440" + ToSuite + ";@tap 4;show" + Repeat(";click StartBG;#look;@tap 1", 56) +
            ";click UI_BlackFrame;wait 1;click UI_BlackFrame;wait 1.5;#look;show;click RAdBnt;wait 1;show;click UIBnt_OK;wait 1;click UI_Retry;wait 3");
        Assert.Contains("UI_GameTop(Clone)/SuiteBG/SuiteStage: Song No. 1", play.Output);
        Assert.Contains("UI_GameTop(Clone)/StartBG/SuiteSongCount: 1/3", play.Output);
        Assert.Contains("scene: Result2", play.Output);
        var result = play.Looks.Last();
        // each song from its start when StartBG starts it (the import had started it playing)
        var starts = play.Looks.Where((l, i) => l.Status == GameDate.StageStatus.Playing && (i == 0 || play.Looks[i - 1].Status != GameDate.StageStatus.Playing)).ToList();
        Assert.Equal(3, starts.Count);
        Assert.All(starts, l => Assert.InRange(l.Music, 0f, 1f));
        Assert.Equal(result.Total, result.PerfectP);
        Assert.Contains("Main_Result2/UI_Perfect/Perfect_Number: #" + result.Total, play.Output);
        Assert.Contains("Main_Result2/ScoreRow/Score: #" + result.Total * 100, play.Output);
        Assert.Equal(100f, result.Complete);
        Assert.Equal(2, result.Rank);  // all hit, but 100 notes or fewer
        Assert.Equal(100 + 6, PlayerPrefs.GetInt("Gem"));       // 2 a song after the first
        Assert.Equal(200 + 6, PlayerPrefs.GetInt("Crystal"));   // the same, the score being under 100000
        Assert.Contains("MessageText: Watch a short video to get 10 gems?", play.Output);  // the stand-in shows no ad: no gems
        Assert.EndsWith("scene: AudioGame_01-1", play.Output.Trim());
    }

    [Fact]
    public void SuiteLosesLifeByMissesAndBadsUntilItFailsAndNextGoesToTheChapters()
    {
        var play = Suite(20).Run(Game1.ToChapters + ToSuite + Repeat(";wait 1;click StartBG;#look", 8) + ";wait 5" + Repeat(";@tap 0.5 0.26;#look", 6)
            + Repeat(";wait 0.5;#look", 4) + ";wait 6;#look;click UI_Next;wait 3");
        var playing = play.Looks.Where(l => l.Status == GameDate.StageStatus.Playing).ToList();
        var first = playing[0];
        Assert.True(first.Miss > 0 && first.Life == 100);  // notes missed before the song starts cost nothing
        foreach (var l in playing) Assert.Equal(100 - 25 * (l.Miss - first.Miss) - 15 * (l.Bad - first.Bad), l.Life);
        Assert.True(playing.Last().Bad > first.Bad);
        var end = play.Looks.First(l => l.Status == GameDate.StageStatus.End);
        Assert.Equal(0, end.Life);
        Assert.Equal("fail", end.End);
        Assert.Contains("scene: Result2", play.Output);
        Assert.Equal(6, play.Looks.Last().Rank);
        Assert.Equal(100, PlayerPrefs.GetInt("Gem"));  // no reward for the suite's first song
        Assert.EndsWith("scene: SelectChapter", play.Output.Trim());
    }

    [Fact]
    public void EventStageFromTheMapShowsItsTargetAndHasNoRetry()
    {
        var game = new Game1();
        for (int i = 0; i < 10; i++) game.Song(i, "Song " + i, 20);
        game.Saved(() => { PlayerPrefs.SetInt("N_SongCount", 5); PlayerPrefs.SetFloat("chapter1_Progress", 160f); PlayerPrefs.SetInt("Chapter1_StartStory", 0); });
        game.Run(Game1.ToChapters + ";click Card_Story;wait 3;click EventElfs1;wait 2;click UI_OK;wait 1;click UI_Start;@game;wait 6;show;" +
            "wait 9;click UI_PlayBG;wait 1;click Bnt_Retry;click Bnt_Quit;wait 2");
        Assert.Matches(@"UI_GameTop\(Clone\)/UI_EventTarget/Target: Target: (Rank [BAS]|Perfect \d+%|Combo \d+%|FullCombo|Clear)", game.Output);
        Assert.Contains("nothing to click: Bnt_Retry", game.Output);
        Assert.EndsWith("scene: Chapter1", game.Output.Trim());
    }

    [Fact]
    public void AndroidAndIPhoneLoadTheOwnSongAndMakeItsNotes()
    {
        foreach (var platform in new[] { "Android", "IPhonePlayer" })
        {
            var game = new Game1().Song(0, "A", 12);
            // the iOS import exports the song as SongNNN.wav in the data folder
            File.Copy(Path.Combine(game.Data, "Songs", "A.wav"), Path.Combine(game.Data, "Song000.wav"));
            var end = game.Run(Game1.ToSongs + Game1.PlayOwn + ";@tap 31;#look", "--platform", platform).Looks[0];
            Assert.True(end.Total > 10, platform);
            Assert.Equal(end.Total, end.PerfectP);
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

    [Fact]
    public void ASuiteSongWithAMissIsNoFullComboWhateverTheComboCarriedOver()
    {
        GameDate.Combo = 300;  // the earlier songs', which the next song keeps
        GameDate.SongReset();
        GameDate.NoteCreationMode = CreationNotes.CreationMode.List;
        StageData.Life = 50;
        GameDate.NoteTotal = 100;
        GameDate.Perfect = 99;
        GameDate.Miss = 1;
        GameDate.StageStatu = GameDate.StageStatus.Playing;
        GameDate.CheckEndGame();
        Assert.Equal(GameDate.StageStatus.GoodClear, GameDate.StageStatu);
    }
}
