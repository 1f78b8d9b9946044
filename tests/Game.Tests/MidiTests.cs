/*
 * Plays the Rhythm mode end to end in this process, from the logo through song list, purchase,
 * play, pause, life and result, and checks what the game prints, logs, saves and holds in its live
 * objects. Run points the data path and PlayerPrefs at the test's own folder, runs GamePlayer on
 * the main thread with the command script, and hands each `look` line the next callback;
 * afterwards it destroys the root objects and puts shared statics back. Seed writes saved values
 * before a run, and Taps builds a timed tap script from a resource pattern.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The Rhythm (MIDI) mode from the Player's start (Logo → TitleScreen → SelectChapter → Rhythm). The Player runs in this
/// process (its start and command loop) so that the test can look at the game while it runs: a typed line `look` runs
/// the test's next look at that moment.
/// </summary>
public class MidiTests
{
    /// <summary>
    /// Waits are in seconds: the logo's wait, the logo click, then the Rhythm card, which leads to
    /// the chapter-1 song list.
    /// </summary>
    const string ToSongs = "wait 8;click UI_GameLogo;wait 4;click Card_Rhythm;wait 4";
    /// <summary>
    /// A new folder name for each test instance, so runs in one test share saved data while other
    /// tests do not.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "game-midi-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The engine log of the latest run, kept here because Run sends the runtime's log back to the
    /// console at its end.
    /// </summary>
    string log = string.Empty;

    /// <summary>A player who has started before (the logo's first-start gifts are past), with these saved values.</summary>
    MidiTests Seed(Dictionary<string, object> prefs)
    {
        // This key is added to the caller's dictionary too; the whole dictionary then replaces any
        // PlayerPrefs.json already in the folder.
        prefs["PlayerDateInitial"] = 1;
        Directory.CreateDirectory(data);
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
        // Returning this lets FiveOwnSongs end with Seed and a test chain the call.
        return this;
    }

    /// <summary>Starts the Player on this player's data with the commands; each `look` line runs the next look.</summary>
    string Run(string commands, params Action[] looks) { return Run(commands, new string[0], looks); }

    string Run(string commands, string[] options, params Action[] looks)
    {
        // The data path must be set before PlayerPrefs.Reload, or the reload would not read the
        // PlayerPrefs.json that Seed wrote here.
        Application.persistentDataPath = data;
        Directory.CreateDirectory(data);
        PlayerPrefs.Reload();
        GameDate.InitialLoad = true;
        // The count before the run; any engine exception during the run raises it and fails the
        // assertion below, with the engine log as its message.
        int errors = Runtime.ExceptionCount;
        // the sound player starts afresh, as at a player's start (an earlier run in this process may have left it)
        MainThread.Run(() => { UnityEngine.Object.DestroyImmediate(UnitySingletonG<SEPlayerSystem>.Instance.gameObject); return 0; });
        // Output collects what the command loop prints (`show`, scene changes, click results); the
        // engine log collects runtime lines such as the analytics ones.
        var output = new StringWriter();
        var engineLog = new StringWriter();
        Runtime.Log = engineLog;
        // The options follow the data folder, for example a platform or a starting scene.
        var args = new List<string> { "--data", data };
        args.AddRange(options);
        try
        {
            // GamePlayer returns 0 when the script ends without error; Looks pairs each `look` in
            // the commands with the next callback, in order.
            Assert.Equal(0, MainThread.Run(() => GamePlayer.Run(args.ToArray(), new Looks(commands, looks), output)));
            Assert.True(errors == Runtime.ExceptionCount, engineLog.ToString());
        }
        finally
        {
            // the run's objects end as at a player's exit (their OnDisable lets go of the static events)
            MainThread.Run(() => { foreach (var g in Runtime.LiveObjects().Where(g => g.transform.parent == null)) UnityEngine.Object.DestroyImmediate(g); return 0; });
            // The resets below sit in finally so that a failed run still leaves the platform, the
            // ad answer and the shared mode and chapter as the next run expects.
            Runtime.Reset();
            Runtime.Log = Console.Error;
            Runtime.Output = Console.Out;
            Application.platform = RuntimePlatform.WindowsPlayer;
            // The ad test sets this to Finished inside a look; putting it back keeps later runs
            // from getting a finished ad.
            AdsManager.RewardedAnswer = AdsManager.AdsResult.Failed;
            // the mode and chapter the Rhythm card set go back to a new player's, for the tests that start past the menus
            GameDate.MidiMode = false;
            GameDate.chapter = 1;
            // Saved before returning, as the log writer is no longer the runtime's after the reset
            // above.
            log = engineLog.ToString();
        }
        return output.ToString();
    }

    /// <summary>
    /// First throws when no live object matches the path, so a look on an absent object fails the
    /// run.
    /// </summary>
    static GameObject Find(string path) { return Runtime.LiveObjects().First(g => Runtime.Matches(g, path)); }
    static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    static string Text(string path) { return Find(path).GetComponent<Text>().text; }
    int Pref(string key) { return PlayerPrefs.GetInt(key); }

    /// <summary>The texts `show` printed for objects of that name, in order.</summary>
    static IEnumerable<string> Shown(string output, string name)
    {
        // A `show` line such as "MainKey/SpeedText: 4" gives "4": the text after the first ": " on
        // each line whose path ends in that name.
        return output.Split('\n').Where(l => l.Contains("/" + name + ": ")).Select(l => l.Substring(l.IndexOf(": ") + 2).Trim());
    }

    /// <summary>The piano keys the sound player's sources hold (the last sound each played).</summary>
    static string[] Keys()
    {
        // Sources that never played have no clip and are skipped, so a silent sound player gives
        // an empty array.
        return UnitySingletonG<SEPlayerSystem>.Instance.GetComponentsInChildren<AudioSource>()
            .Where(s => s.clip != null).Select(s => s.clip.name).ToArray();
    }

    /// <summary>
    /// Taps on each note of the song's pattern (chapter 1, song id, pattern 1-4) as it meets the check line, from the
    /// frame of Play's click: the game starts 2.5 s after the click, plays 3.9 s later, and a note at song time T meets
    /// the line the notes' fall time (1.43 s at speed 3) after T; a note at x is tapped at screen x 960 + 3.6 x. A `look`
    /// comes before the note numbered lookAfter.
    /// </summary>
    static string Taps(int song, int pattern, int lookAfter = -1)
    {
        // Chapter 1 is fixed here; the first track's MidiDatas hold each note's time and x
        // position.
        var notes = MidiTrack.LoadResourcesTracks(string.Empty, song, 1, pattern)[0].MidiDatas;
        var commands = new StringBuilder();
        int frame = 0;
        foreach (var n in notes)
        {
            // With lookAfter -1 no index matches and no look is added.
            if (notes.IndexOf(n) == lookAfter) commands.Append(";look");
            // 7.83 s is 2.5 + 3.9 + 1.43 from the click to a note at time 0 reaching the line,
            // counted in 60 frames a second; a note at 0.5 s gives (7.83 + 0.5) × 60 = 499.8, so
            // frame 500.
            int at = (int)Math.Round((7.83 + n.time) * 60);
            // The wait fills the frames since the previous tap; when two notes fall on the same or
            // the next frame no wait is added and the taps follow each other directly.
            if (at - frame - 1 > 0) commands.Append(";wait " + ((at - frame - 1) / 60.0).ToString("0.######", CultureInfo.InvariantCulture));
            // Screen y 180 is the check line; a note at x -80 is tapped at 960 - 288 = 672.
            commands.Append(";tap " + Math.Round(960 + 3.6 * n.Pos) + " 180");
            // The tap is counted as one frame, so the next wait starts after it.
            frame = at + 1;
        }
        return commands.ToString();
    }

    [Fact]
    public void SongsAreListedByPagesAndAChosenSongsPreviewPlaysAfterTwoSeconds()
    {
        // The looks, in order: two seconds after choosing Song0 no key has sounded; 1.4 s later
        // the preview has played C 2, E 3 and G 3; 2 s later E 4 is among them; after 45 s on
        // Song1 the BPM rate is 0.9.
        string output = Run(ToSongs + ";show;click PageNext;click Song0;wait 2;look;wait 1.4;look;wait 2;look;click Song1;wait 45;look;"
            + "click UI_Back;wait 1;show;click UI_Back;wait 2",
            () => Assert.Empty(Keys()),
            () => Assert.Equal(new[] { "C 2", "E 3", "G 3" }, Keys().Distinct().OrderBy(k => k)),
            () => Assert.Contains("E 4", Keys()),
            () => Assert.Equal(0.9f, StageData.BPMRate));
        Assert.Contains("SongRow0/Song0/UI_SongName: Ode to Joy", output);
        Assert.Contains("SongRow1/Song1/UI_SongName: Minuet in G", output);
        Assert.DoesNotContain("SongRow2", output);
        Assert.Contains("Pages/PageText: 1 / 1", output);
        // Only the output from the last SelectSong_Midi scene line on is searched.
        Assert.DoesNotContain("Song0/UI_Compose", output.Substring(output.LastIndexOf("scene: SelectSong_Midi")));
        // The first Back leaves the song view, the second the Rhythm list for SelectChapter.
        Assert.EndsWith("scene: SelectChapter", output.Trim());
    }

    [Fact]
    public void DifficultyLifeSpeedNoteStyleAndOptionsAreSetInTheSongInfo()
    {
        var patterns = new List<int>();
        var styles = new List<int>();
        Action pattern = () => patterns.Add(GameDate.MidiPatternId);
        Action style = () => styles.Add(Array.FindIndex(Find<Main_SelectSong_Midi>().NoteStyles, n => n.activeSelf));
        float optionsY = 0;
        // Each DiffImage click is read by a look, giving pattern ids 1, 3, 2 and 0. Four LifeDiffR
        // clicks show 5 (+50%), a fifth shows 1 (+0%), and LifeDiffL goes back to 5; one SpeedR
        // shows 4 and saves it.
        string output = Run(ToSongs + ";click Song0;wait 1;click DiffImage;look;click DiffImage;look;click DiffImage;look;click DiffImage;look;"
            + "click LifeDiffR;click LifeDiffR;click LifeDiffR;click LifeDiffR;show;click LifeDiffR;show;click LifeDiffL;show;click SpeedR;show;"
            + "click NoteStyleR;look;click NoteStyleR;look;click NoteStyleL;look;click OptionBtn;wait 1;look;click OptionOKBtn;wait 1;look",
            pattern, pattern, pattern, pattern, style, style, style, () => optionsY = Find("MainKey").transform.localPosition.y,
            () => Assert.Equal(0, Find("MainKey").transform.localPosition.y, 1));
        Assert.Equal(new[] { 1, 3, 2, 0 }, patterns);
        Assert.Equal(new[] { "5", "1", "5" }, Shown(output, "LifeDiffText").Take(3));
        Assert.Equal(new[] { "+50%", "+0%", "+50%" }, Shown(output, "ScoreRate").Take(3));
        Assert.Equal("4", Shown(output, "SpeedText").Last());
        Assert.Equal(4, Pref("AudioGame_SpeedLv"));
        // NoteStyleR twice then NoteStyleL: style 1, back to 0, then 1 again.
        Assert.Equal(new[] { 1, 0, 1 }, styles);
        // The main panel sits at -1000 while the options are open and returns to 0 after OK.
        Assert.Equal(-1000, optionsY, 1);
    }

    static Main_SelectSong_Midi Menu() { return Find<Main_SelectSong_Midi>(); }
    static bool Locked(int row) { return Menu().MidiSongObjs[row].LockIcon.activeSelf; }
    static string LastSound() { return Menu().GetComponent<AudioSource>().lastOneShot.name; }

    [Fact]
    public void ALockedSongIsBoughtWithGemsOnlyWhenThePlayerHasEnoughAndTheAdShowsNone()
    {
        const string Buy = ToSongs + ";click Song1;wait 1;click StartBtn;wait 1;show;click UIBnt_OK;wait 1;look";
        // With 20 gems and a price of 30 the purchase fails: the error sound, the song still
        // locked, no unlock key, and nothing of the game scene.
        Seed(new Dictionary<string, object> { ["Gem"] = 20 });
        string output = Run(Buy + ";click AdsActiveBtn;wait 3;look", () =>
        {
            Assert.Equal("SE_Error", LastSound());
            Assert.True(Locked(1));
        }, () => Assert.False(GameDate.isAdsMode));
        Assert.Contains("MessageBox/PriceGem/Price_Gem: #-30", output);
        Assert.Contains("MessageBox/MessageText: Minuet in G", output);
        Assert.DoesNotContain("AudioGame_Midi", output);
        Assert.Equal(20, Pref("Gem"));
        Assert.False(PlayerPrefs.HasKey("MidiSong_C1_ID1_Unlock"));

        // Set between runs on the same folder; the next run buys: 50 - 30 = 20 gems left, shown as
        // "X 20", with the item sound.
        PlayerPrefs.SetInt("Gem", 50);
        PlayerPrefs.Save();
        Run(Buy, () =>
        {
            Assert.Equal("SE_GetItem", LastSound());
            Assert.False(Locked(1));
            Assert.Equal("X 20", Text("UI_Gem"));
        });
        Assert.Equal(20, Pref("Gem"));

        // A third start on the same folder finds the song unlocked and Start goes straight into
        // the game.
        output = Run(ToSongs + ";click Song1;wait 1;look;click StartBtn;wait 3", () =>
        {
            Assert.False(Locked(1));
            Assert.False(Menu().UnlockText.activeSelf);
        });
        Assert.EndsWith("scene: AudioGame_Midi", output.Trim());
    }

    /// <summary>SelectChapter's Rhythm card of kind 11 (it opens with five own songs), then spin: the chapter-2 songs.</summary>
    const string ToChapter2 = "wait 8;click UI_GameLogo;wait 4;click Card_Rhythm2;wait 1;click SpinModeBtn;wait 4";

    /// <summary>A player with five own songs in the slots, and these saved values.</summary>
    MidiTests FiveOwnSongs(Dictionary<string, object> prefs)
    {
        // Five slots, each with a song path, so SelectChapter's own-songs card has songs to open
        // with.
        prefs["G_SongCount"] = 5;
        for (int i = 0; i < 5; i++) prefs["SongDate_" + i + "_SongPath"] = "/music/" + i + ".mp3";
        return Seed(prefs);
    }

    [Fact]
    public void InChapterTwoACrystalSongIsBoughtForThatChapterAndThePaidSongStaysLocked()
    {
        // 15 crystals buy Song0 for 10, leaving 5; Song1 is priced in money, and OK on it only
        // plays the error sound while it stays locked.
        FiveOwnSongs(new Dictionary<string, object> { ["Crystal"] = 15 });
        string output = Run(ToChapter2 + ";click Song0;wait 1;click StartBtn;wait 1;show;click UIBnt_OK;wait 1;click Song1;wait 1;click StartBtn;wait 1;show;click UIBnt_OK;wait 1;look",
            () =>
            {
                Assert.Equal("SE_Error", LastSound());
                Assert.False(Locked(0));
                Assert.True(Locked(1));
            });
        Assert.Contains("MessageBox/PriceCrystal/Price_Crystal: #-10", output);
        Assert.Contains("MessageBox/PriceText: $ 0.99", output);
        Assert.Equal(5, Pref("Crystal"));
        Assert.Equal(1, Pref("MidiSong_C2_ID0_Unlock"));
        // The unlock is kept under chapter 2's key alone.
        Assert.False(PlayerPrefs.HasKey("MidiSong_C1_ID0_Unlock"));

        // A later start on the same folder finds Song0 still open and Song1 still locked.
        Run(ToChapter2 + ";look", () =>
        {
            Assert.False(Locked(0));
            Assert.True(Locked(1));
        });
    }

    [Fact]
    public void TheChapterTwoCardPlaysAMidiSongOnTheTurningLineToTheResult()
    {
        Note note = null;
        Vector3 at = Vector3.zero;
        FiveOwnSongs(new Dictionary<string, object> { ["Crystal"] = 10 });
        // Ten crystals pay for Song0; Start is clicked again after the purchase to play it, and
        // the 60 s wait reaches the result.
        string output = Run(ToChapter2 + ";click Song0;wait 1;click StartBtn;wait 1;click UIBnt_OK;wait 1;click StartBtn;wait 9.5;look;wait 0.2;look;wait 60", () =>
        {
            // the newest note stands on the circle, at its distance from the centre, and the check line turns on the origin
            note = StageData.Instance.ActiveNoteList.OrderBy(n => n.HitTime).First();
            at = note.transform.position;
            Assert.Equal(Note.MoveType.Circle, note.MyMoveType);
            Assert.Equal(Mathf.Abs(note.CircleMode_Pos), new Vector2(at.x, at.z).magnitude, 1);
            Assert.Same(Find<Main_MusicGame01_Midi>().Origin_Game2.transform, Find<Main_MusicGame01_Midi>().CheckLine.transform.parent);
        }, () => Assert.Equal(at, note.transform.position));
        // Read from the engine log Run kept, not from the printed output.
        Assert.Contains("analytics: InMode Mode=Rhythm2", log);
        Assert.EndsWith("scene: AudioGame_Midi\nscene: Result_Midi", output.Trim());
    }

    static Dictionary<string, object> TwoOwnSongs()
    {
        return new Dictionary<string, object> { ["Gem"] = 100, ["G_SongCount"] = 2, ["SongDate_0_SongPath"] = "/music/a.mp3", ["SongDate_1_SongPath"] = "/music/b.mp3" };
    }

    [Fact]
    public void APerfectPlayIsScoredRewardedAndItsBestIsSavedUploadedAndGuarded()
    {
        // Resource pattern 2 is the one the game plays after one DiffImage click, MidiPatternId 1,
        // whose scores are saved under the Pid1 keys below.
        var pattern = MidiTrack.LoadResourcesTracks(string.Empty, 0, 1, 2)[0].MidiDatas;
        Seed(TwoOwnSongs());
        // The look comes before the eleventh note's tap, so ten notes have been hit by then;
        // Android is the platform of this run.
        string output = Run(ToSongs + ";click Song0;wait 1;click DiffImage;click StartBtn" + Taps(0, 2, 10) + ";wait 8;show;click UI_BlackFrame;wait 1.5;click UI_Next;wait 3;show",
            new[] { "--platform", "Android" }, () =>
            {
                Assert.Equal(pattern.Select(n => n.time), GameDate.NoteList);
                Assert.Equal(10, GameDate.Perfect_P + GameDate.Perfect);
                Assert.Equal(8, Keys().Length);
                Assert.Equal(1f, StageData.BPMRate);
            });
        Assert.Contains("scene: AudioGame_Midi", output);
        Assert.Contains("UI_Perfect/Perfect_Number: #32", output);
        Assert.Contains("ScoreRow/Score: #1000000", output);
        // A full-combo play gives a reward of 1, so 100 gems become 101.
        Assert.Contains("Reward_Number: #+1", output);
        Assert.Contains("analytics: MidiFullCombo SongId=0, PatternId=1", log);
        Assert.Contains("UI_Gem: X 101", output);
        // The last scene line, after UI_Next from the result, is the song list.
        Assert.EndsWith("scene: SelectSong_Midi", output.Trim().Split('\n').Last(l => l.StartsWith("scene: ")));
        Assert.Equal(1000000, Pref("MidiSong_C1_ID0_Pid1_HighestScore"));
        Assert.Equal(0, Pref("MidiSong_C1_ID0_Pid1_Rank"));
        Assert.Equal(1, Pref("MidiSong_C1_ID0_Pid1_HighestFullcombo"));
        // The cloud save file in the data folder keeps the score under the pattern's number 2.
        Assert.Contains("\"chapter1_Score2\":[1000000,0]", File.ReadAllText(Path.Combine(data, "cloud", "AutoSavedGame.sav")));

        const string Info = ToSongs + ";click Song0;wait 1;click DiffImage;show";
        Assert.Contains("MainKey/SongInfo_Score: 1000000", Run(Info));
        // With the stored best changed by hand outside the game, the song info shows no score at
        // all.
        PlayerPrefs.SetInt("MidiSong_C1_ID0_Pid1_HighestScore", 999999);
        PlayerPrefs.Save();
        Assert.DoesNotContain("SongInfo_Score", Run(Info));
    }

    [Fact]
    public void TheGamePausesResumesRetriesAndQuitsToTheSongList()
    {
        float timer = 0;
        Func<float> phase = () => Find<Main_MusicGame01_Midi>().PhaseTimer;
        // The looks, in order: paused with the pause options shown and the phase timer noted; 2 s
        // later the timer has not moved; after Resume it has run on; after Retry it is 0 with no
        // misses and note id 0.
        string output = Run(ToSongs + ";click Song0;wait 1;click StartBtn;wait 12;click UI_PlayBG;wait 1;look;wait 2;look;click Bnt_Resume;wait 3;look;"
            + "click UI_PlayBG;wait 1;click Bnt_Retry;wait 2;look;wait 6;click UI_PlayBG;wait 1;click Bnt_Quit;wait 2",
            () => { Assert.True(GameDate.Pause); Assert.True(Find("pauseOption").activeSelf); timer = phase(); },
            () => Assert.Equal(timer, phase()),
            () => { Assert.False(GameDate.Pause); Assert.True(phase() > timer); },
            () => { Assert.Equal(0, phase()); Assert.Equal(0, GameDate.Miss); Assert.Equal(0, GameDate.NoteId); });
        Assert.EndsWith("scene: AudioGame_Midi\nscene: SelectSong_Midi", output.Trim());
    }

    [Fact]
    public void LifeFallsByTheLifeDifficultyAndAnEmptyLifeEndsInTheResult()
    {
        // No taps are sent, so the notes pass unhit for 16 seconds.
        const string Play = ";click StartBtn;wait 16;look";
        Run(ToSongs + ";click Song0;wait 1" + Play, () =>
        {
            Assert.True(GameDate.Miss > 1);
            // At the first life difficulty each miss takes 2 life.
            Assert.Equal(StageData.MaxLife - 2 * GameDate.Miss, StageData.Life);
            Assert.Equal(GameDate.StageStatus.Playing, GameDate.StageStatu);
        });

        // Four LifeDiffR clicks set life difficulty 5, where the life runs out within the 16 s;
        // the rank is 6, and Retry from the result starts the game again.
        string output = Run(ToSongs + ";click Song0;wait 1;click LifeDiffR;click LifeDiffR;click LifeDiffR;click LifeDiffR" + Play + ";wait 3;click UI_Retry;wait 4", () =>
        {
            Assert.True(StageData.Life <= 0);
            Assert.Equal(6, GameDate.Rank);
            Assert.Equal("RankTexture6", Find("UI_Rank").GetComponent<Renderer>().material.mainTexture.name);
        });
        Assert.EndsWith("scene: AudioGame_Midi\nscene: Result_Midi\nscene: AudioGame_Midi", output.Trim());
    }

    [Fact]
    public void AnAdPlaysALockedSongOnceWithoutRetryAndLeavesItLocked()
    {
        // The first look sets the ad's answer to Finished before the ad button is clicked; the
        // song then plays by its name, Retry on the pause menu cannot be clicked, and Quit returns
        // to the list.
        string output = Run(ToSongs + ";click Song1;wait 1;look;click AdsActiveBtn;wait 6;show;wait 9;click UI_PlayBG;wait 1;click Bnt_Retry;click Bnt_Quit;wait 2;look",
            () => AdsManager.RewardedAnswer = AdsManager.AdsResult.Finished,
            () => { Assert.False(GameDate.isAdsMode); Assert.True(Locked(1)); });
        Assert.Contains("UI_GameTopObj/UI_SongName: Minuet in G", output);
        Assert.Contains("nothing to click: Bnt_Retry", output);
        Assert.EndsWith("scene: SelectSong_Midi", output.Trim());
        Assert.False(PlayerPrefs.HasKey("MidiSong_C1_ID1_Unlock"));
    }

    /// <summary>
    /// The result of a play as the MIDI game leaves it (100 s song of 2 stars, 20 notes, the player has two own songs):
    /// the rank and the reward shown.
    /// </summary>
    (int rank, string reward) Result(int score, int life, bool allPerfect = false)
    {
        int rank = -1;
        // The run starts in Result_Midi: the first look, before its wait, sets the state a play
        // leaves; the second, after 4 s, reads the rank the result worked out.
        string output = Run("look;wait 4;show;look", new[] { "--scene", "Result_Midi" }, () =>
        {
            GameDate.DateInitialLoad();
            MidiSongLib.DataInitialize();
            GameDate.StageReset();
            GameDate.SongCount = 2;
            GameDate.chapter = 1;
            GameDate.SongID = 0;
            GameDate.MidiPatternId = 1;
            GameDate.MidiLifeDifficulty = life;
            GameDate.SongLength = 100;
            GameDate.StarValue = 2;
            GameDate.NoteList = Enumerable.Range(0, 20).Select(n => (float)n).ToList();
            GameDate.NoteTotal = 20;
            // 5 perfect and 15 good make the 20 notes, with a best combo of 5; with allPerfect all
            // 20 are perfect in one combo.
            GameDate.Perfect_P = allPerfect ? 20 : 5;
            GameDate.Good = allPerfect ? 0 : 15;
            GameDate.MaxCombo = allPerfect ? 20 : 5;
            StageData.Score = score;
        }, () => rank = GameDate.Rank);
        // Null when the result showed no reward number.
        return (rank, Shown(output, "Reward_Number").LastOrDefault());
    }

    [Fact]
    public void ResultRankComesFromTheScoreAndTheLifeDifficultyRaisesTheReward()
    {
        // 950000 gives rank 2 and 850000 rank 3; the same 850000 at life difficulty 5 raises the
        // reward from 5 to 7. 650000 gives rank 5, 100000 rank 6 with no reward, and an
        // all-perfect 1000000 rank 0.
        Assert.Equal((2, "#+1"), Result(950000, 1));
        Assert.Equal((3, "#+5"), Result(850000, 1));
        Assert.Equal((3, "#+7"), Result(850000, 5));
        Assert.Equal((5, "#+2"), Result(650000, 3));
        Assert.Equal((6, null), Result(100000, 1));
        Assert.Equal((0, "#+8"), Result(1000000, 5, true));
    }

    [Fact]
    public void EachChapterKeepsItsOwnSongUnlock()
    {
        // No Player run: the song data is read and written through PlayerPrefs in the test's
        // folder alone.
        Application.persistentDataPath = data;
        Directory.CreateDirectory(data);
        PlayerPrefs.Reload();
        new MidiSongDate(1, 0).Unlock();
        new MidiSongDate(2, 0).Unlock();
        // Locking chapter 2's song 0 after its unlock leaves chapter 1's song 0 unlocked.
        new MidiSongDate(2, 0).Lock();
        Assert.Equal(1, new MidiSongDate(1, 0).isUnlock);
        Assert.Equal(0, new MidiSongDate(2, 0).isUnlock);
    }
}
