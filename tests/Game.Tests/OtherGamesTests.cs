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
/// (puzzle grid) and chapter 0 (radial turret), which no script loads, started with --scene (on built-in song 0 from a cold start). The runs after the first
/// test go in this process on the player's song in slot 0 (a beat WAV), so that the tests can read the notes, the line,
/// the tiles and the turret; besides the Player's commands they type `hit`, `drag` and `flick`, which aim at the next
/// due note where it stands (`hit E`: E seconds before it is due), `angle` (the line's), `turret` (its angle), `tile`
/// (the aimed note's tile's HP and the elf tip's distance from it), `call` (the test's own step) and `counts`.
/// </summary>
public class OtherGamesTests
{
    /// <summary>
    /// Invariant culture, so "0.2" parses the same under any system locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>A beat WAV: a short tone every `period` seconds, 8 kHz 16-bit mono.</summary>
    static void Beat(string path, float seconds, float period = 0.5f)
    {
        // 8000 samples a second at 2 bytes each; 20 s gives 160000 samples and 320000 data bytes.
        const int rate = 8000;
        using var w = new BinaryWriter(File.Create(path));
        int n = (int)(rate * seconds);
        // The RIFF size is the 36 header bytes after it plus the data: 320036 for 20 s.
        w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray());
        // fmt chunk: size 16, PCM, one channel, the sample rate, byte rate 16000, block align 2,
        // 16 bits.
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
        w.Write("data".ToCharArray()); w.Write(n * 2);
        for (int i = 0; i < n; i++)
        {
            double t = (double)i / rate, phase = t % period;
            // Each beat is a 440 Hz tone for the first 0.15 s of the period, fading by e^(-20 t)
            // to about 5% at its end; 26000 stays under the 16-bit limit.
            w.Write(phase < 0.15 ? (short)(26000 * Math.Sin(2 * Math.PI * 440 * t) * Math.Exp(-phase * 20)) : (short)0);
        }
    }

    /// <summary>What the runs saw: the Player's output, and the line's and notes' angles at each aimed tap.</summary>
    sealed class Run
    {
        public string Output = string.Empty;
        public readonly List<(float note, float line)> Angles = new List<(float, float)>();
        public readonly List<float> Line = new List<float>(), Elf = new List<float>();
        public readonly List<Dictionary<string, string>> Counts = new List<Dictionary<string, string>>();
        /// <summary>
        /// A negative n counts from the end: -1 is the latest `counts`.
        /// </summary>
        public int Count(string name, int n = -1) { return int.Parse(Counts[n < 0 ? Counts.Count + n : n][name]); }
    }

    /// <summary>
    /// Runs a game scene here on a fresh engine and data folder, the player's song in slot 0 chosen as SelectSong
    /// chooses it (`pattern`: its saved pattern for chapter 2), after `set` has set what the menus would.
    /// </summary>
    static Run Game(string scene, string commands, float seconds = 20, string[] pattern = null, Action set = null, int songs = 1, Action call = null)
    {
        // Objects and state from the previous run in this process would otherwise carry into the
        // new scene.
        foreach (var go in Runtime.LiveObjects().Where(g => g.transform.parent == null)) UnityEngine.Object.DestroyImmediate(go);
        Runtime.Reset();
        Runtime.QuitRequested = false;
        string data = Path.Combine(Path.GetTempPath(), "othergames-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        var prefs = new Dictionary<string, object> { ["G_SongCount"] = 5 };
        for (int i = 0; i < songs; i++)
        {
            // Song i beats every 0.5 - 0.1 i seconds: song 0 every 0.5 s and song 1 every 0.4 s,
            // so suite songs differ.
            Beat(Path.Combine(data, "beat" + i + ".wav"), seconds, 0.5f - 0.1f * i);
            prefs["SongDate_" + i + "_SongPath"] = Path.Combine(data, "beat" + i + ".wav");
            prefs["SongDate_" + i + "_SongName"] = "beat" + i;
        }
        if (pattern != null)
            for (int i = 0; i < 4; i++) prefs[new[] { "NoteList", "NotePosList", "NoteTypeList", "NoteValueList" }[i] + "_C2_Song0_ST0_Lv0_Diff1"] = pattern[i];
        // The prefs are written before Reload so the game reads this run's songs.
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
        // A saved pattern plays as a list; otherwise the notes are made from the song, as in the
        // preview.
        GameDate.NoteCreationMode = pattern != null ? CreationNotes.CreationMode.List : CreationNotes.CreationMode.PreviewList;
        // Runs after the defaults, so a test's settings win.
        set?.Invoke();
        var run = new Run();
        var output = new StringWriter();
        var log = new StringWriter();
        Runtime.Log = log;
        try
        {
            GamePlayer.Run(new[] { "--data", data, "--scene", scene }, new Aim(commands, run, call), output);
        }
        finally { Runtime.Log = Console.Error; Application.platform = RuntimePlatform.WindowsPlayer; }
        // Any exception the engine logged fails the test, with the log as its message.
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
        readonly Action call;
        Note aimed;
        readonly Dictionary<Note, float> dues = new Dictionary<Note, float>();
        public Aim(string commands, Run run, Action call) { lines = new Queue<string>(commands.Split(';')); this.run = run; this.call = call; }

        public override string ReadLine()
        {
            // Commands answered here give no line, so the loop goes on until one line for the
            // Player is queued.
            while (next.Count == 0)
            {
                // Null tells the Player the commands are done.
                if (lines.Count == 0) return null;
                string line = lines.Dequeue().Trim();
                string[] w = line.Split(' ');
                if (line == "counts") run.Counts.Add(new Dictionary<string, string>
                {
                    ["P+"] = GameDate.Perfect_P.ToString(), ["P"] = GameDate.Perfect.ToString(), ["G"] = GameDate.Good.ToString(),
                    ["B"] = GameDate.Bad.ToString(), ["M"] = GameDate.Miss.ToString(), ["total"] = GameDate.NoteTotal.ToString(),
                });
                else if (line == "angle") run.Line.Add(GameObject.Find("Origin").transform.eulerAngles.y);
                else if (line == "turret") run.Line.Add(GameObject.Find("Player").transform.eulerAngles.y);
                else if (line == "call") call();
                else if (line == "tile")  // the aimed note's tile: its HP, and how far the elf tip is from it
                {
                    var grid = UnityEngine.Object.FindObjectOfType<CreationNotes_Grid>();
                    run.Line.Add(grid.PuzzleGrids[aimed.PuzzleX, aimed.PuzzleY].HP);
                    var elf = grid.ElfTip.transform.position;
                    // `dues` keeps each aimed note's due time, so a partner aimed earlier is still
                    // found.
                    float when = dues[aimed];  // the note and a double's partner, tapped or not
                    var due = StageData.Instance.ActiveNoteList.Where(n => Mathf.Abs(n.HitTime - aimed.HitTime) < 0.05f)
                        .Concat(dues.Where(d => Mathf.Abs(d.Value - when) < 0.05f).Select(d => d.Key));
                    run.Elf.Add(due.Select(n => grid.PuzzleGrids[n.PuzzleX, n.PuzzleY].transform.position)
                        .Min(t => Vector2.Distance(new Vector2(elf.x, elf.z), new Vector2(t.x, t.z))));
                }
                else if ((w[0] == "hit" || w[0] == "drag" || w[0] == "flick") && !AimAt(w[0], w.Length > 1 ? F(w[1]) : 0))
                {
                    // Puts the same command back first and waits 0.1 s, retrying until a note is
                    // out.
                    lines = new Queue<string>(new[] { line }.Concat(lines));  // no note yet: wait for one
                    next.Enqueue("wait 0.1");
                }
                else next.Enqueue(line);
            }
            return next.Dequeue();
        }

        bool AimAt(string how, float early)
        {
            // The Normal note with the largest HitTime is the next one due: it is due in delay -
            // HitTime seconds.
            var note = StageData.Instance.ActiveNoteList.Where(n => n.MyStatus == Note.Status.Normal).OrderByDescending(n => n.HitTime).FirstOrDefault();
            if (note == null) return false;
            aimed = note;
            var b2 = UnityEngine.Object.FindObjectOfType<CheckArea_Bnt2>();
            float delay = b2 != null ? b2.NoteDelayTime : UnityEngine.Object.FindObjectOfType<CheckArea_Bnt3>().NoteDelayTime;
            // A drag always presses 0.3 s early and holds for 0.5 s.
            if (how == "drag") early = 0.3f;
            // The absolute time at which the note is due.
            dues[note] = Time.time + delay - note.HitTime;
            // Example: delay 2, HitTime 1.5 and early 0.2 give a wait of 0.3 s less one frame.
            float wait = delay - note.HitTime - early - Runtime.FrameTime;
            // Already due or late: no wait, and the input goes at once.
            if (wait > 0) next.Enqueue("wait " + wait.ToString("0.#####", CultureInfo.InvariantCulture));
            var at = Camera.main.WorldToScreenPoint(note.transform.position);
            string xy = Mathf.RoundToInt(at.x) + " " + Mathf.RoundToInt(at.y);
            var origin = GameObject.Find("Origin");
            // The line's angle at the due time: its angle now plus its turning speed times the
            // time left.
            if (origin != null) run.Angles.Add((note.Angle, origin.transform.eulerAngles.y + GameDate.AudioGame_RotationSpeed * (delay - note.HitTime)));
            if (how == "hit") next.Enqueue("tap " + xy);
            if (how == "drag") { next.Enqueue("press " + xy); next.Enqueue("wait 0.5"); next.Enqueue("release"); }
            if (how == "flick")
            {
                float a = note.ArrowNoteAngle * Mathf.Deg2Rad;
                next.Enqueue("press " + xy);
                // 100 pixels along the arrow, sin for x and cos for y, so 0° points up the screen.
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

        // the first built-in song: its notes come from its music (a click track) to its end
        var builtIn = new Play().Run(SelectChapterTests.ToChapters + ";click Card_Beat;wait 1;click SpinModeBtn;wait 3;click UI_SongFramePic;wait 3;click Bnt_PlayBnt;wait 10;show;wait 60");
        Assert.Contains("UI_GameTop(Clone)/UI_GameTopObj/UI_SongName: First Step", builtIn.Output);
        Assert.EndsWith("scene: Result", builtIn.Output.Trim());
    }

    [Fact]
    public void ChaptersThreeAndZeroPlayASongFromTheirSceneStart()
    {
        // a cold start: the game's data loaded and built-in song 0 chosen before the scene loads, as on a user's path
        foreach (var scene in new[] { "AudioGame_03-1", "AudioGame_00-1" })
        {
            var play = new Play().Run("wait 10;show;wait 60", "--scene", scene);
            Assert.Contains("UI_GameTop(Clone)/UI_GameTopObj/UI_SongName: First Step", play.Output);
            Assert.EndsWith("scene: Result", play.Output.Trim());
        }
    }

    [Fact]
    public void ChapterTwoNotesWaitOnTheCircleWhereTheLineWillBeAndAreTappedDraggedAndFlicked()
    {
        var run = Game("AudioGame_02-1", "wait 8;hit;counts;drag;counts;flick;counts;hit 0.2;counts;wait 1;counts", 20,
            new[] { "3,4,5,6,", "60,-60,60,60,", "1,0,3,1,", "0,0,0,0," });
        // Perfect+ after each step: the hit, the drag and the flick add one each, and the early
        // tap adds none.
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
        // One second apart, the line turns about 30° at its speed, give or take 0.6°.
        Assert.InRange(Mathf.DeltaAngle(run.Line[0], run.Line[1]), 29.4f, 30.6f);
        // While paused, the line does not turn.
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

    [Fact]
    public void ChapterThreeNotesLandOnTheGridTheElfShowsTheNextAndTapsWearTheTiles()
    {
        var run = Game("AudioGame_03-1", "wait 12;hit;tile;counts;hit -0.1;tile;counts;hit 0.2;tile;counts;wait 40", 30,
            set: () => UnityEngine.Random.InitState(1));   // one grid layout (a far jump can leave the elf a step behind)
        // From a tap on time, one 0.1 s late and one 0.2 s early.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { run.Count("P+", 0), run.Count("P", 1), run.Count("G", 2) });
        Assert.Equal(new[] { 40f, 50f, 70f }, run.Line);            // Perfect+ takes 60 HP, Perfect 50, Good 30
        Assert.InRange(run.Elf[0], 0f, 5f);                         // the elf tip is on the tile when its note is due
        Assert.EndsWith("scene: Result", run.Output.Trim());
    }

    [Fact]
    public void PuzzleTileShowsItsHpAndClearsAtZero()
    {
        Game("AudioGame_03-1", "wait 8", 20);
        var grid = UnityEngine.Object.FindObjectOfType<CreationNotes_Grid>();
        var tile = grid.PuzzleGrids[2, 6];
        var note = Runtime.LiveObjects().Select(g => g.GetComponent<Note>()).First(n => n != null && !n.gameObject.activeSelf);
        note.PuzzleX = 2;
        note.PuzzleY = 6;
        tile.MyStatus = PuzzleGrid.Status.Lock;
        tile.HPSet(-60);
        Assert.Same(tile.HPStatus[3], tile.GridRenderer.material);  // 40 HP: the 25-50 look
        StageData.PuzzleGridStatusSet(note);
        Assert.Equal(PuzzleGrid.Status.Normal, tile.MyStatus);
        tile.HPSet(-50);
        // 40 - 50 stops at 0, not -10.
        Assert.Equal(0, tile.HP);
        Assert.Same(tile.HPStatus[5], tile.GridRenderer.material);
        StageData.PuzzleGridStatusSet(note);
        Assert.Equal(PuzzleGrid.Status.Cleared, tile.MyStatus);
        tile.RestGrid();
        // RestGrid restores the full 100.
        Assert.Equal(100, tile.HP);
    }

    [Fact]
    public void ChapterZeroTurretCatchesTheNotesItFacesWithTheirHitEffects()
    {
        var away = Game("AudioGame_00-1", "move 960 1000;wait 30;counts", 20);  // aimed up: the notes fly down
        // Facing away, no note is caught and every note is a miss.
        Assert.Equal(0, away.Count("P+") + away.Count("G"));
        Assert.Equal(away.Count("total"), away.Count("M"));

        var facing = Game("AudioGame_00-1", "move 760 200;wait 12;counts;move 1160 200;wait 30;counts", 20,
            set: () => UnityEngine.Random.InitState(1));  // down-left, then down-right, on one layout of the notes
        Assert.True(facing.Count("P+") > 0 && facing.Count("G") > 0);
        Assert.Contains("scene: Result", facing.Output);

        var turret = Game("AudioGame_00-1", "wait 8", 20);
        var notes = Runtime.LiveObjects().Select(g => g.GetComponent<Note>()).Where(n => n != null && !n.gameObject.activeSelf).Take(2).ToArray();
        int Shown(string fx) { return Runtime.LiveObjects().Count(g => g.name == fx && g.activeSelf); }
        int perfect = Shown("FXPerfect(Clone)"), good = Shown("FXGood(Clone)");
        foreach (var (area, note) in new[] { ("Player/Perfect", notes[0]), ("Player/GoodL", notes[1]) })
        {
            note.gameObject.SetActive(true);
            note.MyStatus = Note.Status.Normal;
            // Sent straight to each area, so the effect count does not depend on where the notes
            // fly.
            Find(area).SendMessage("OnTriggerEnter", note.GetComponent<Collider>());
        }
        Assert.Equal(perfect + 1, Shown("FXPerfect(Clone)"));
        Assert.Equal(good + 1, Shown("FXGood(Clone)"));
    }

    [Fact]
    public void TurretTurnsByKeysAndByTilt()
    {
        var keys = Game("AudioGame_00-1", "wait 8;call;turret;key RightArrow;turret;key LeftArrow;key LeftArrow;turret", 20,
            call: () => UnityEngine.Object.FindObjectOfType<Player_MusicGame>().MyControlType = Player_MusicGame.ControlType.key);
        // One RightArrow turns -4°, and two LeftArrow presses turn +8°.
        Assert.Equal(-4f, Mathf.DeltaAngle(keys.Line[0], keys.Line[1]), 3);
        Assert.Equal(8f, Mathf.DeltaAngle(keys.Line[1], keys.Line[2]), 3);

        var tilt = Game("AudioGame_00-1", "wait 8;call;wait 2;turret", 20, set: () => Application.platform = RuntimePlatform.Android, call: () =>
        {
            UnityEngine.Object.FindObjectOfType<Player_MusicGame>().MyControlType = Player_MusicGame.ControlType.Ang;
            Input.acceleration = new Vector3(0.25f, 0, -1);
        });
        // Reset for the tests that follow in this process.
        Input.acceleration = new Vector3(0, 0, -1);
        Assert.Equal(135f, tilt.Line[0], 0);   // tipped right by a quarter: 180 - 180 x 0.25
    }

    [Fact]
    public void SpectrumTerrainsRiseWithTheHeardSongInTheChapterOneGame()
    {
        Game("AudioGame_01-1", "wait 10", 20);
        Assert.Same(UnityEngine.Object.FindObjectOfType<Main_MusicGame01>().AudioBG.gameObject, GameObject.FindGameObjectWithTag("AudioBG"));
        foreach (var name in new[] { "TerrainSpectrum", "TerrainSpectrum1new", "TerrainSpectrum2" })
            Assert.Contains(Find("Backdrop/" + name).GetComponent<MeshFilter>().mesh.vertices, v => v.y > 0.01f);
    }

    [Fact]
    public void SceneBoxesGrowWithTheSpectrumInTheChapterTwoGame()
    {
        float tallest = 0;
        // The tallest box over ten samples taken 0.1 s apart.
        void Measure() { tallest = Mathf.Max(tallest, Find("Backdrop/SceneBox01").transform.Cast<Transform>().Max(b => b.localScale.y)); }
        Game("AudioGame_02-1", "wait 9" + string.Concat(Enumerable.Repeat(";call;wait 0.1", 10)), 20, call: Measure);
        // 30 boxes sit under SceneBox01.
        Assert.Equal(30, Find("Backdrop/SceneBox01").transform.childCount);
        Assert.True(tallest > 21f, "tallest " + tallest);   // the box is 20 high before the song raises it
    }

    [Fact]
    public void LoopsCarryTheirStripsAndStartThemOverInTheChapterThreeGame()
    {
        var at = new List<(float z, float x)>();
        void Where() { at.Add((Find("Backdrop/TerrainLoop").transform.position.z, Find("Backdrop/TextureLoop").transform.position.x)); }
        Game("AudioGame_03-1", "wait 1;call;wait 2.5;call;wait 2;call", 20, call: Where);
        Assert.Equal(80f, at[0].z, 0);          // TerrainLoop: 2 a frame along -z from 200
        Assert.True(at[1].z > at[0].z);         // past -200: back at the start
        Assert.Equal(180f, at[0].x, 0);         // TextureLoop: 120 a second along -x from 300
        Assert.True(at[2].x > at[0].x);         // past -300: back at the start
    }
}
