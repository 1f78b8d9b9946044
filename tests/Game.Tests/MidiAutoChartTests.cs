using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The MIDI editor's auto-charter (`--scene AudioGame_EditMidi`, MidiData00 loaded by the track panel): its buttons
/// (UI/AutoPattern, named after the methods), key I (the AI walk) and key O (a box-selected group). The rule tests run
/// the Player in this process and look at the notes the charter placed.
/// </summary>
public class MidiAutoChartTests
{
    const string Load = "wait 3;click UI/ModeButtons/LoadMidiBtn;click UI/UI_LoadMidi/GetMidiTrack;wait 1";

    /// <summary>The note counts of tracks 0–19 at each `show`, in order.</summary>
    static List<int[]> Counts(string output)
    {
        // The count is the line's last word.
        var all = output.Split('\n').Where(l => l.StartsWith("UI/UI_LoadMidi/Track") && l.Contains("/Count: "))
            .Select(l => int.Parse(l.Substring(l.LastIndexOf(' ') + 1))).ToList();
        // Groups of 20, one for each show; a group cut short at the end is dropped by the integer
        // division.
        return Enumerable.Range(0, all.Count / 20).Select(i => all.Skip(i * 20).Take(20).ToArray()).ToList();
    }

    /// <summary>
    /// Both ends included: Sum(c, 1, 3) = c[1] + c[2] + c[3].
    /// </summary>
    static int Sum(int[] counts, int from, int to) { return counts.Skip(from).Take(to - from + 1).Sum(); }

    /// <summary>Runs the Player in this process on the editor; each `look` line runs the next look at that moment.</summary>
    static string RunHere(string commands, params Action[] looks)
    {
        string data = Path.Combine(Path.GetTempPath(), "game-autochart-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = data;
        Directory.CreateDirectory(data);
        PlayerPrefs.Reload();
        var output = new StringWriter();
        var log = new StringWriter();
        Runtime.Log = log;
        try
        {
            Assert.Equal(0, MainThread.Run(() => GamePlayer.Run(new[] { "--data", data, "--scene", "AudioGame_EditMidi" },
                new Looks(commands, looks), output)));
            Assert.DoesNotContain("exception in", log.ToString());
        }
        finally
        {
            // Only root objects; their children go with them.
            MainThread.Run(() => { foreach (var g in Runtime.LiveObjects().Where(g => g.transform.parent == null)) UnityEngine.Object.DestroyImmediate(g); return 0; });
            Runtime.Reset();
            Runtime.Log = Console.Error;
            Runtime.Output = Console.Out;
        }
        return output.ToString();
    }

    static Main_MusicGame01_EditMidi Editor { get { return UnityEngine.Object.FindObjectOfType<Main_MusicGame01_EditMidi>(); } }

    /// <summary>The active notes of the tracks, as placed (the speed note, at x 200, left out).</summary>
    static List<Note> Notes()
    {
        var tracks = UnityEngine.Object.FindObjectOfType<CreationNotes_EditMidi>().Tracks;
        // x 200 is track 15 by Track: (200 + 100) / 20.
        return tracks.SelectMany(t => t.GetComponentsInChildren<Note>()).Where(n => n.gameObject.activeSelf && n.transform.position.x != 200).ToList();
    }

    /// <summary>
    /// x -100 is track 0 and x 100 is track 10.
    /// </summary>
    static int Track(Note n) { return Mathf.RoundToInt((n.transform.position.x + 100) / 20); }

    /// <summary>The walk the next run opens with, stepped as key I steps it.</summary>
    static void Walk(Main_MusicGame01_EditMidi e, Main_MusicGame01_EditMidi.AIType walk)
    {
        while (e.NowAITypeText.text != walk.ToString()) e.MyAITypeSet();
    }

    [Fact]
    public void AllTracksSpreadsTheLoadedSongOverTheElevenTracks()
    {
        var play = new Play().Run(Load + ";show;click UI/AutoPattern/AutoPatternInitial;wait 0.5;show", "--scene", "AudioGame_EditMidi");
        var c = Counts(play.Output);
        // Before charting, the loaded song's 80 notes all lie on tracks 1-3.
        Assert.Equal(80, Sum(c[0], 1, 3));
        Assert.Equal(80, Sum(c[1], 0, 10));
        Assert.True(Sum(c[1], 4, 10) > 0);
        Assert.Equal(1, c[1][15]);  // the speed note stays apart
    }

    [Fact]
    public void EachHalfChartsOnlyItsOwnTracks()
    {
        var play = new Play().Run(Load + ";click UI/AutoPattern/AutoPatternInitial;wait 0.5;show;click UI/AutoPattern/AutoPatternl_Left;wait 0.5;show;"
            + "click UI/AutoPattern/AutoPatternl_Right;wait 0.5;show", "--scene", "AudioGame_EditMidi");
        var c = Counts(play.Output);
        // The left half's run leaves tracks 5-10 as they were and keeps the count of 0-4.
        Assert.Equal(c[0].Skip(5).Take(6), c[1].Skip(5).Take(6));
        Assert.Equal(Sum(c[0], 0, 4), Sum(c[1], 0, 4));
        Assert.Equal(c[1].Take(5), c[2].Take(5));
        Assert.Equal(Sum(c[1], 5, 10), Sum(c[2], 5, 10));
    }

    [Fact]
    public void KeyOChartsTheBoxSelectedGroupOnAWalkDownThatCrossesTheMiddle()
    {
        // key I twice: the walk SinSub; the box: tracks 0-1 over the song's first 1.24 s, the three notes of track 1 at
        // 0, 0.5 and 1 s; the walk starts on a track of 5-10 and steps two down a note (to track 0 at least)
        var play = new Play().Run(Load + ";click UI/ModeButtons/EditBtn;wait 1;key I;key I;press 700 960;move 650 600;move 630 175;release;wait 0.2;"
            + "key O;wait 0.2;click UI/ModeButtons/LoadMidiBtn;wait 0.5;show", "--scene", "AudioGame_EditMidi");
        var c = Counts(play.Output)[0];
        Assert.Equal(80, Sum(c, 0, 10));
        Assert.True(c[1] >= 29 && c[2] >= 16 && c[3] >= 32);  // the notes out of the box stay
        Assert.InRange(Sum(c, 5, 10), 0, 2);                    // one at least below the middle
        Assert.Contains("NowAITypeText: SinSub", play.Output);
    }

    [Fact]
    public void ParameterButtonsStepTheirValuesAndMaxNoteThinsChords()
    {
        var play = new Play().Run(Load + ";click UI/AutoPattern/MaxDoubleNoteSet;click UI/AutoPattern/AutoPatternInitial;wait 0.5;show;"
            + "click UI/AutoPattern/HoldBeatSet;click UI/AutoPattern/MinBeatSet;click UI/AutoPattern/useArrowSet;click UI/AutoPattern/ArrowBeatLimitSet;"
            + "click UI/AutoPattern/ArrowBeatSet;click UI/AutoPattern/ArrowRateSet;show", "--scene", "AudioGame_EditMidi");
        Assert.Equal(48, Sum(Counts(play.Output)[0], 0, 10));  // one note at each of the 32 times that held two or three
        Assert.Contains("MaxDoubleNoteSet/MaxDoubleNoteText: MaxNote:1", play.Output);
        Assert.Contains("HoldBeatSet/BeatText: 長壓:1拍", play.Output);
        Assert.Contains("MinBeatSet/MinBeatText: 滑音:1/2 拍", play.Output);
        Assert.Contains("useArrowSet/useArrowNoteText: 箭頭:False", play.Output);
        Assert.Contains("ArrowBeatLimitSet/ArrowBeatLimitText: 箭頭拍限制:\n1.5", play.Output);
        Assert.Contains("ArrowBeatSet/ArrowBeatText: 箭頭:1/4 拍", play.Output);
        Assert.Contains("ArrowRateSet/ArrowRateText: 箭頭: 45%", play.Output);
    }

    [Fact]
    public void KeyIStepsTheAIWalkAndTheButtonToo()
    {
        // One press shows SinAdd; eight more presses show Row2; the button steps once more, to
        // Random.
        var play = new Play().Run(Load + ";key I;wait 0.1;show;key I;key I;key I;key I;key I;key I;key I;key I;wait 0.1;click UI/AutoPattern/MyAITypeSet;show;"
            + "click UI/AutoPattern/MyAITypeSet;show", "--scene", "AudioGame_EditMidi");
        Assert.Equal(new[] { "SinAdd", "Row2", "Random" }, play.Output.Split('\n').Where(l => l.Contains("/NowAITypeText: "))
            .Select(l => l.Substring(l.LastIndexOf(' ') + 1).Trim()));
    }

    /// <summary>
    /// The auto-charter's track bounds: whatever walk it opens with, every note it places sits on a track of the field
    /// (0-10, x = -100 + 20 track), and a half's run keeps its notes in its half (0-4, 5-10) and leaves the other's.
    /// </summary>
    [Fact]
    public void TheAutoChartersNotesStayWithinTheTracksAllowed()
    {
        int runs = 0;
        RunHere(Load + ";look", () =>
        {
            var e = Editor;
            var walks = Enum.GetValues<Main_MusicGame01_EditMidi.AIType>();
            for (int round = 0; round < 4; round++)
                foreach (var walk in walks)
                    foreach (var (run, min, max) in new (Action, int, int)[] { (e.AutoPatternInitial, 0, 10), (e.AutoPatternl_Left, 0, 4), (e.AutoPatternl_Right, 5, 10) })
                    {
                        Walk(e, walk);
                        var before = Notes();
                        // Taken as (time, x) and sorted, so the children's order can't fail the
                        // comparison.
                        var others = before.Where(n => Track(n) < min || Track(n) > max).Select(n => (n.MusicTime, n.transform.position.x)).OrderBy(n => n).ToList();
                        run();
                        var after = Notes();
                        Assert.Equal(before.Count, after.Count);
                        // Every x is exactly -100 + 20 × track, so no note lies between tracks or
                        // off 0-10.
                        Assert.All(after, n => Assert.Equal(-100 + 20 * Track(n), n.transform.position.x));
                        Assert.Equal(others, after.Where(n => Track(n) < min || Track(n) > max).Select(n => (n.MusicTime, n.transform.position.x)).OrderBy(n => n));
                        Assert.Equal(before.Count - others.Count, after.Count(n => Track(n) >= min && Track(n) <= max));
                        runs++;
                    }
        });
        // 4 rounds of 11 walks, each with the three runs.
        Assert.Equal(4 * 11 * 3, runs);
    }

    /// <summary>
    /// The parameters' rules on the freshly loaded song (gaps of 0.5 s in its first 8 s, 0.25 s after; a beat is 0.5 s;
    /// two or three notes at each whole second): as set at the start, then with each parameter stepped.
    /// </summary>
    [Fact]
    public void HoldSlideChordAndArrowParametersRuleTheNoteTypes()
    {
        // Counts the notes as they are at each call, not when the lambda is made.
        Func<NoteDate.NoteType, int> count = t => Notes().Count(n => n.MyNoteType == t);
        RunHere(Load + ";look", () =>
        {
            var e = Editor;
            e.AutoPatternInitial();
            Assert.True(count(NoteDate.NoteType.HoldNote) > 0);   // holds before gaps of 3/4 beat or more
            Assert.Equal(0, count(NoteDate.NoteType.DragNote));   // slides at 1/4 beat: none
            // Chords of three at most, with MaxNote as loaded.
            Assert.Equal(3, Notes().GroupBy(n => n.MusicTime).Max(g => g.Count()));
            e.MinBeatSet();                                        // slides at 1/2 beat: the last 8 s
            e.AutoPatternInitial();
            Assert.True(count(NoteDate.NoteType.DragNote) > 0);
            Assert.All(Notes().Where(n => n.MyNoteType == NoteDate.NoteType.DragNote), n => Assert.True(n.MusicTime >= 8));
        });
        RunHere(Load + ";look", () =>
        {
            var e = Editor;
            e.HoldBeatSet(); e.HoldBeatSet(); e.HoldBeatSet();     // 1.5 beats: no gap is long enough
            e.MaxDoubleNoteSet(); e.MaxDoubleNoteSet();            // at most two notes at once
            e.useArrowSet();
            e.AutoPatternInitial();
            var notes = Notes();
            Assert.Equal(0, count(NoteDate.NoteType.HoldNote));
            Assert.Equal(0, count(NoteDate.NoteType.ArrowNote));
            Assert.Equal(2, notes.GroupBy(n => n.MusicTime).Max(g => g.Count()));
            // 72 of the 80 notes remain when at most two sound at once.
            Assert.Equal(72, notes.Count);
        });
    }
}
