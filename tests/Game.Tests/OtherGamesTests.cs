using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The other game scenes: chapter 2 (rotating line), reached from the start through SelectChapter's spin mode; chapter 3
/// (puzzle grid) and chapter 0 (radial turret), which no script loads, started with --scene. The runs after the first
/// test go in this process on the player's song in slot 0 (a beat WAV), so that the tests can read the notes, the line,
/// the tiles and the turret; besides the Player's commands they type `hit`, `drag` and `flick`, which aim at the next
/// due note where it stands (`hit E`: E seconds before it is due), `angle` (the line's) and `counts`.
/// </summary>
public class OtherGamesTests
{
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>A beat WAV: a short tone every `period` seconds, 8 kHz 16-bit mono.</summary>
    static void Beat(string path, float seconds, float period = 0.5f)
    {
        const int rate = 8000;
        using var w = new BinaryWriter(File.Create(path));
        int n = (int)(rate * seconds);
        w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray());
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
        w.Write("data".ToCharArray()); w.Write(n * 2);
        for (int i = 0; i < n; i++)
        {
            double t = (double)i / rate, phase = t % period;
            w.Write(phase < 0.15 ? (short)(26000 * Math.Sin(2 * Math.PI * 440 * t) * Math.Exp(-phase * 20)) : (short)0);
        }
    }

    /// <summary>What the runs saw: the Player's output, and the line's and notes' angles at each aimed tap.</summary>
    sealed class Run
    {
        public string Output = string.Empty;
        public readonly List<(float note, float line)> Angles = new List<(float, float)>();
        public readonly List<float> Line = new List<float>();
        public readonly List<Dictionary<string, string>> Counts = new List<Dictionary<string, string>>();
        public int Count(string name, int n = -1) { return int.Parse(Counts[n < 0 ? Counts.Count + n : n][name]); }
    }

    /// <summary>
    /// Runs a game scene here on a fresh engine and data folder, the player's song in slot 0 chosen as SelectSong
    /// chooses it (`pattern`: its saved pattern for chapter 2), after `set` has set what the menus would.
    /// </summary>
    static Run Game(string scene, string commands, float seconds = 20, string[] pattern = null, Action set = null, int songs = 1)
    {
        foreach (var go in Runtime.LiveObjects().Where(g => g.transform.parent == null)) UnityEngine.Object.DestroyImmediate(go);
        Runtime.Reset();
        Runtime.QuitRequested = false;
        string data = Path.Combine(Path.GetTempPath(), "othergames-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        var prefs = new Dictionary<string, object> { ["G_SongCount"] = 5 };
        for (int i = 0; i < songs; i++)
        {
            Beat(Path.Combine(data, "beat" + i + ".wav"), seconds, 0.5f - 0.1f * i);
            prefs["SongDate_" + i + "_SongPath"] = Path.Combine(data, "beat" + i + ".wav");
            prefs["SongDate_" + i + "_SongName"] = "beat" + i;
        }
        if (pattern != null)
            for (int i = 0; i < 4; i++) prefs[new[] { "NoteList", "NotePosList", "NoteTypeList", "NoteValueList" }[i] + "_C2_Song0_ST0_Lv0_Diff1"] = pattern[i];
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
        Application.persistentDataPath = data;
        PlayerPrefs.Reload();
        GameDate.InitialLoad = true;
        GameDate.DateInitialLoad();
        GameDate.StageReset();
        GameDate.StageRetry();
        GameDate.AutoPlay = GameDate.SpMode = GameDate.MidiMode = GameDate.TimeMode = false;
        GameDate.Stage = 0;
        GameDate.Difficulty = 1;
        GameDate.SpinDoubleLine = true;
        GameDate.UseBasicSong = false;
        GameDate.SongID = 0;
        GameDate.AudioName = GameDate.SongDates[0].SongName;
        GameDate.AudioPath = GameDate.SongDates[0].SongPath;
        GameDate.AudioBGClip = AudioClip.FromFile(GameDate.AudioPath);
        GameDate.SongLength = GameDate.AudioBGClip.length;
        GameDate.NoteCreationMode = pattern != null ? CreationNotes.CreationMode.List : CreationNotes.CreationMode.PreviewList;
        set?.Invoke();
        var run = new Run();
        var output = new StringWriter();
        var log = new StringWriter();
        Runtime.Log = log;
        try
        {
            GamePlayer.Run(new[] { "--data", data, "--scene", scene }, new Aim(commands, run), output);
        }
        finally { Runtime.Log = Console.Error; Application.platform = RuntimePlatform.WindowsPlayer; }
        Assert.False(log.ToString().Contains("exception in"), log.ToString());
        run.Output = output.ToString();
        return run;
    }

    /// <summary>The typed commands, with `hit`, `drag`, `flick` and `counts` answered from the game's state.</summary>
    sealed class Aim : TextReader
    {
        Queue<string> lines;
        readonly Queue<string> next = new Queue<string>();
        readonly Run run;
        public Aim(string commands, Run run) { lines = new Queue<string>(commands.Split(';')); this.run = run; }

        public override string ReadLine()
        {
            while (next.Count == 0)
            {
                if (lines.Count == 0) return null;
                string line = lines.Dequeue().Trim();
                string[] w = line.Split(' ');
                if (line == "counts") run.Counts.Add(new Dictionary<string, string>
                {
                    ["P+"] = GameDate.Perfect_P.ToString(), ["P"] = GameDate.Perfect.ToString(), ["G"] = GameDate.Good.ToString(),
                    ["B"] = GameDate.Bad.ToString(), ["M"] = GameDate.Miss.ToString(), ["total"] = GameDate.NoteTotal.ToString(),
                });
                else if (line == "angle") run.Line.Add(GameObject.Find("Origin").transform.eulerAngles.y);
                else if ((w[0] == "hit" || w[0] == "drag" || w[0] == "flick") && !AimAt(w[0], w.Length > 1 ? F(w[1]) : 0))
                {
                    lines = new Queue<string>(new[] { line }.Concat(lines));  // no note yet: wait for one
                    next.Enqueue("wait 0.1");
                }
                else next.Enqueue(line);
            }
            return next.Dequeue();
        }

        bool AimAt(string how, float early)
        {
            var note = StageData.Instance.ActiveNoteList.Where(n => n.MyStatus == Note.Status.Normal).OrderByDescending(n => n.HitTime).FirstOrDefault();
            if (note == null) return false;
            var b2 = UnityEngine.Object.FindObjectOfType<CheckArea_Bnt2>();
            float delay = b2 != null ? b2.NoteDelayTime : UnityEngine.Object.FindObjectOfType<CheckArea_Bnt3>().NoteDelayTime;
            if (how == "drag") early = 0.3f;
            float wait = delay - note.HitTime - early - 1 / 60f;
            if (wait > 0) next.Enqueue("wait " + wait.ToString("0.#####", CultureInfo.InvariantCulture));
            var at = Camera.main.WorldToScreenPoint(note.transform.position);
            string xy = Mathf.RoundToInt(at.x) + " " + Mathf.RoundToInt(at.y);
            var origin = GameObject.Find("Origin");
            if (origin != null) run.Angles.Add((note.Angle, origin.transform.eulerAngles.y + GameDate.AudioGame_RotationSpeed * (delay - note.HitTime)));
            if (how == "hit") next.Enqueue("tap " + xy);
            if (how == "drag") { next.Enqueue("press " + xy); next.Enqueue("wait 0.5"); next.Enqueue("release"); }
            if (how == "flick")
            {
                float a = note.ArrowNoteAngle * Mathf.Deg2Rad;
                next.Enqueue("press " + xy);
                next.Enqueue("move " + Mathf.RoundToInt(at.x + 100 * Mathf.Sin(a)) + " " + Mathf.RoundToInt(at.y + 100 * Mathf.Cos(a)));
                next.Enqueue("release");
            }
            return true;
        }
    }

    static GameObject Find(string path) { return Runtime.LiveObjects().First(g => Runtime.Matches(g, path)); }

    [Fact]
    public void SpinModeFromTheStartPlaysTheRotatingLineGameThenResult()
    {
        var play = new Play();
        Directory.CreateDirectory(Path.Combine(play.Data, "Songs"));
        Beat(Path.Combine(play.Data, "Songs", "beat.wav"), 20);
        play.Run(SelectChapterTests.ToChapters + ";click Card_Beat;wait 1;click SpinModeBtn;wait 3"
            + ";click UI_SongFramePic#2;wait 1;gui Songs;gui Songs;gui beat.wav;gui OK;wait 3;click UI_SongFramePic#2;wait 3;click Bnt_PlayBnt;wait 10;show;wait 50");
        Assert.Contains("analytics: InMode Mode=Beat2", play.Log);
        Assert.Contains("scene: AudioGame_02-1", play.Output);
        Assert.Contains("UI_GameTop(Clone)/UI_GameTopObj/UI_SongName: beat", play.Output);
        Assert.EndsWith("scene: Result", play.Output.Trim());
    }

    [Fact]
    public void ChapterTwoNotesWaitOnTheCircleWhereTheLineWillBeAndAreTappedDraggedAndFlicked()
    {
        var run = Game("AudioGame_02-1", "wait 8;hit;counts;drag;counts;flick;counts;hit 0.2;counts;wait 1;counts", 20,
            new[] { "3,4,5,6,", "60,-60,60,60,", "1,0,3,1,", "0,0,0,0," });
        Assert.Equal(new[] { 1, 2, 3, 3 }, Enumerable.Range(0, 4).Select(n => run.Count("P+", n)));
        Assert.Equal(1, run.Count("G", 3));     // the tap 0.2 s early
        Assert.Equal(4, run.Count("total"));
        foreach (var (note, turned) in run.Angles)  // each note stands where the turning line is when it is due
            Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(note, turned)), 0f, 1f);
        var origin = Find("Origin").transform;
        var notes = Runtime.LiveObjects().Select(g => g.GetComponent<Note>()).Where(n => n != null && n.CircleMode_Pos < 0).ToList();
        Assert.NotEmpty(notes);                 // the double line's far half: a note behind the centre
        var line = UnityEngine.Object.FindObjectOfType<Main_MusicGame02>().CheckLine.transform;
        Assert.Equal(new Vector3(220, 10, 10), line.GetComponent<Tool_iTweenSet>().OriginalScale);  // the double line spans the circle
        Assert.True(UnityEngine.Object.FindObjectOfType<EndFX>().GemFX1.activeSelf);                // all hit: the full-combo end
        Assert.Equal(Vector3.zero, line.localPosition);
        Assert.Same(origin, line.parent);
    }

    [Fact]
    public void ChapterTwoSingleLineTurnsAtItsSpeedStopsInThePauseAndQuitGoesToTheSongs()
    {
        var run = Game("AudioGame_02-1", "wait 9;angle;wait 1;angle;click UI_PlayBG;wait 0.1;angle;wait 1;angle;click Bnt_Quit;wait 2", 20,
            set: () => GameDate.SpinDoubleLine = false);
        Assert.InRange(Mathf.DeltaAngle(run.Line[0], run.Line[1]), 29.4f, 30.6f);
        Assert.Equal(run.Line[2], run.Line[3]);
        Assert.EndsWith("scene: SelectSong", run.Output.Trim());
    }

    [Fact]
    public void ChapterTwoSuitePlaysTheSongsInARowThenResult2()
    {
        var run = Game("AudioGame_02-1", "wait 6;click StartBG;wait 20;click StartBG;wait 25;show", 12, set: () =>
        {
            GameDate.AutoPlay = true;
            GameDate.stageType = GameDate.StageType.SuiteMode;
            GameDate.BasisMode = true;
            GameDate.CalActiveSongID();
            SuiteModeData.SongMaxCount = 2;
            SuiteModeData.initData();
        }, songs: 2);
        Assert.Equal(2, SuiteModeData.NowId);   // past the second and last song
        Assert.Contains("scene: Result2", run.Output);
        Assert.Contains("Main_Result2/UI_SongName: Suite Mode Ⅱ", run.Output);
    }
}
