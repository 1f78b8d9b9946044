using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The MIDI pattern editor (`--scene AudioGame_EditMidi`) on the shipped MidiData00 (loaded from the track panel): the
/// melody at x -80 every 0.5 s, the bass at x -60 every 1 s, a third track at x -40 from 8 s, and the BPM marker (a hold
/// note at x 200, t 0). At 1920x1080 and time 0 a note at x, t lies at (960 + 3.6 x, 180 + 630 t) on screen, as in the
/// pattern editor. The runs are in this process, so that the notes can be read after them.
/// </summary>
public class MidiEditTests : IDisposable
{
    /// <summary>
    /// The runs share this process, so the run is ended and the statics a test changes (chapter,
    /// difficulty, auto play) go back to their starting values before the next test.
    /// </summary>
    public void Dispose() { SelectSongTests.EndRun(); GameDate.chapter = 1; GameDate.Difficulty = 1; GameDate.AutoPlay = false; }

    /// <summary>
    /// Loads the shipped MIDI data into the tracks from the track panel and comes back to edit
    /// mode, with a second after each step.
    /// </summary>
    const string Loaded = "wait 3;click UI/ModeButtons/LoadMidiBtn;wait 1;click UI/UI_LoadMidi/GetMidiTrack;wait 1;click UI/ModeButtons/EditBtn;wait 1;";
    /// <summary>
    /// Item and Box are prefixes: the menu item's or message-box button's name is appended to them.
    /// </summary>
    const string Menu = "click UI/UIMenu_Edit/UI_Menu;wait 0.5;", Item = "click UI/UIMenu_Edit/UI_Menu/", Box = "click MessageBox_Store/MessageBox/UIBnt_";

    /// <summary>
    /// Looked up anew on every read, so each assert sees the objects left by the latest run.
    /// </summary>
    static CreationNotes_EditMidi Notes { get { return UnityEngine.Object.FindObjectOfType<CreationNotes_EditMidi>(); } }
    static Main_MusicGame01_EditMidi Editor { get { return UnityEngine.Object.FindObjectOfType<Main_MusicGame01_EditMidi>(); } }

    static string Run(string commands, params string[] options)
    {
        // A fresh data folder per run, so prefs and pattern files saved by one test never reach
        // another.
        string data = Path.Combine(Path.GetTempPath(), "game-midiedit-" + Guid.NewGuid().ToString("N"));
        return SelectSongTests.Here(data, commands, new[] { "--scene", "AudioGame_EditMidi" }.Concat(options).ToArray());
    }

    /// <summary>The screen point of the field at x, `t` seconds after time 0.</summary>
    static string At(float x, float t) { return string.Format(CultureInfo.InvariantCulture, "{0} {1}", 960 + 3.6f * x, 180 + 630 * t); }

    /// <summary>The notes at that x and time (rounded to 0.01 s), as type:sound ids (and @angle for an arrow).</summary>
    static string[] NotesAt(float x, float t)
    {
        // Within 0.5 of x and 0.005 s of t, so a note matches only its own track and its time
        // rounded to 0.01 s.
        return Notes.EditNotePool.Where(n => Math.Abs(n.transform.position.x - x) < 0.5f && Math.Abs(n.MusicTime - t) < 0.005f)
            .Select(n => n.MyNoteType + ":" + string.Join("+", n.SEID) + (n.MyNoteType == NoteDate.NoteType.ArrowNote ? "@" + n.ArrowNoteAngle : "")).ToArray();
    }

    /// <summary>
    /// The 12 characters of "UI/UI_time: " are skipped and the next 8 are kept, so "00:02.50 /
    /// 10:00" gives "00:02.50".
    /// </summary>
    static string[] Times(string output) { return output.Split('\n').Where(l => l.StartsWith("UI/UI_time: ")).Select(l => l.Substring(12, 8)).ToArray(); }

    [Fact]
    public void TheTimeMovesByTheTimeLineButtonsWheelAndKeys()
    {
        string output = Run(Loaded + "press 1845 896;wait 1;release;show;press 1845 540;move 1845 648;release;show;press 1845 184;wait 1;release;show"
            + ";wheel 0.5;show;wheel -0.5;show;key UpArrow;show;key DownArrow;show;key End;show;key Home;show;key PageUp;show;key PageDown;show"
            + ";click UI_ToEndTime;show;click UI_ToStartTime;show;click UI/ModeButtons/AutoPlayBtn;wait 1;click UI/ModeButtons/AutoPlayBtn;wait 1"
            + ";key PageUp;show;key PageDown;show;key End;show");
        // One entry for each show, in order; 15.75 s is where End and UI_ToEndTime land.
        Assert.Equal(new[] { "00:00.81", "00:03.31", "00:02.50", "00:15.00", "00:02.50", "00:02.67", "00:02.50", "00:15.75", "00:00.00",
            "00:15.75", "00:00.00", "00:15.75", "00:00.00", "00:01.02", "00:00.00", "00:15.75" }, Times(output));
        Assert.Equal(28f, Editor.UI_Point.transform.localPosition.y, 2);   // the point rides the line: -28 at 0, 28 at the end
    }

    [Fact]
    public void NotesMoveUnderTheThreeMoveLocks()
    {
        // the lock starts horizontal; UI_Move turns it vertical, then free; a note lands on the 20-wide tracks
        Run(Loaded + "press " + At(-80, 0.5f) + ";move " + At(0, 0.55f) + ";move " + At(23, 0.6f) + ";release"
            + ";click UI_Move;press " + At(-60, 1) + ";move " + At(-50, 0.95f) + ";move " + At(-17, 0.8f) + ";release"
            + ";click UI_Move;press " + At(-80, 1) + ";move " + At(-40, 1.05f) + ";move " + At(17, 1.1f) + ";release;key RightArrow");
        // Horizontal lock: the note keeps its 0.5 s and x 23 snaps to the track at 20.
        Assert.Equal(new[] { "Normal:53" }, NotesAt(20, 0.5f));
        // Vertical lock: the bass note keeps x -60 and takes the 0.8 s of the last move.
        Assert.Equal(new[] { "Normal:34" }, NotesAt(-60, 0.8f));
        // Free: both follow, x 17 snaps to 20, and RightArrow then moves the picked note one track
        // on to 40.
        Assert.Equal(new[] { "Normal:55" }, NotesAt(40, 1.1f));
        Assert.Empty(NotesAt(-80, 1));
        // Two UI_Move clicks take the lock from horizontal through vertical to free.
        Assert.Equal(Main_MusicGame01_EditMidi.MoveLock.Move, Editor.MyMoveLock);
        // The moves leave the pool sorted by time.
        Assert.Equal(Notes.EditNotePool.OrderBy(n => n.MusicTime).Select(n => n.MusicTime), Notes.EditNotePool.Select(n => n.MusicTime));
    }

    [Fact]
    public void DeleteByKeyOrToolAndUndoBringsTheNotesBack()
    {
        // Delete takes the picked note, the delete tool the tapped one; each undo brings back the last deleted (an arrow at its
        // angle); redo does nothing
        Run(Loaded + "tap " + At(-80, 1) + ";click NoteTypeBtn2;click AddVauleBtn1;click AddVauleBtn1;tap " + At(-80, 0.5f) + ";key Delete;click UI_SubNote"
            + ";tap " + At(-60, 1) + ";tap " + At(-80, 1) + ";tap " + At(-60, 0) + ";click UI_Undo;click UI_Undo;click UI_Redo");
        // Four notes are deleted. The two undos bring back the last two (x -60 at 0, and the arrow
        // at -80, 1 s), so the first two stay gone.
        Assert.Empty(NotesAt(-80, 0.5f));
        Assert.Empty(NotesAt(-60, 1));
        Assert.Equal(new[] { "ArrowNote:55@180" }, NotesAt(-80, 1));
        Assert.Equal(new[] { "Normal:39" }, NotesAt(-60, 0));
        Assert.Equal(79, Notes.EditNotePool.Count);   // 81 loaded
    }

    [Fact]
    public void ThePickedNoteChangesTypeAngleAndHoldLengthAndChapterTwoHasNoHolds()
    {
        string plus = "click AddVauleBtn1;", minus = "click AddVauleBtn0;";
        string output = Run(Loaded + "tap " + At(-80, 0.5f) + ";click NoteTypeBtn2;show;" + plus + minus + minus + minus + minus + "show;click NoteTypeBtn3;show;"
            + plus + plus + "show;tap " + At(-60, 1) + ";click NoteTypeBtn1;tap " + At(-80, 1) + ";click NoteTypeBtn0;tap " + At(-60, 0) + ";click NoteTypeBtn2"
            + ";click NoteTypeBtn0;show;click UI/ModeButtons/LoadMidiBtn;wait 1;click UI/UI_LoadMidi/chapterSet;click UI/UI_LoadMidi/C2NoteLimitConvert"
            + ";click UI/ModeButtons/EditBtn;wait 1;tap " + At(-80, 0.5f) + ";show");
        var values = output.Split('\n').Where(l => l.Contains("SpVaule")).Select(l => l.Split(": ")[1]);
        // Arrow steps are 45°: 90 + 45 − 4 × 45 = −45, shown as 315°. Hold steps are 0.1 s: 0.3 +
        // 2 × 0.1 = 0.5.
        Assert.Equal(new[] { "90°", "315°", "0.300s", "0.500s" }, values);
        // The output opens with the scene line and each show repeats it, so shows[1] comes before
        // the first show and shows[n + 1] is the n-th show.
        var shows = output.Split("scene: AudioGame_EditMidi\n");
        Assert.Contains("click: Edit_SelectionBox/NoteObj/NoteTypeBtn3", shows[2]);
        Assert.DoesNotContain("NoteTypeBtn3", shows.Last());                  // chapter 2: no hold button
        Assert.Equal(new[] { "Normal:53" }, NotesAt(-80, 0.5f));                // ... and its holds turned normal
        // The BPM marker's hold becomes a normal note too.
        Assert.Equal(new[] { "Normal:0" }, NotesAt(200, 0));
        Assert.Equal(new[] { "DragNote:34" }, NotesAt(-60, 1));
        Assert.Equal(new[] { "Double:55" }, NotesAt(-80, 1));
        Assert.Equal(new[] { "Normal:39" }, NotesAt(-60, 0));                   // an arrow back to normal
        // Chapter 2 shows its border on the field.
        Assert.True(Editor.UI_Ch2Border.activeSelf);
    }

    [Fact]
    public void SpeedNoteCopyAndSplitOfAMergedNote()
    {
        // S: a speed-change note (a hold at x 200) under the mouse; C: a copy one track right; Q splits a merged note's sounds
        string output = Run(Loaded + "move " + At(200, 0.5f) + ";key S;tap " + At(200, 0.5f) + ";click AddVauleBtn1;click AddVauleBtn1;click AddVauleBtn1"
            + ";click AddVauleBtn1;click AddVauleBtn1;show;tap " + At(-80, 1) + ";key C;press " + At(-58, -0.1f) + ";move " + At(-50, 0.5f) + ";move " + At(-42, 1.05f)
            + ";release;key M;tap " + At(-60, 0) + ";show;key Q;click UI/ModeButtons/AutoPlayBtn;wait 1.5;show");
        Assert.Contains("Edit_SelectionBox/Value/SpVaule: 1.500s", output);
        Assert.Contains("Edit_SelectionBox/PitchText: C 3_G 2_E 4_", output);     // the merged note: its three sounds
        Assert.Equal(new[] { "HoldNote:" }, NotesAt(200, 0.5f));
        Assert.Equal(new[] { "Normal:39" }, NotesAt(-60, 0));
        // Q puts each merged sound back at its own time: the copy's 55 joins the bass's 34 at 1 s.
        Assert.Equal(new[] { "Normal:34", "Normal:55" }, NotesAt(-60, 1).OrderBy(n => n));
        // The copy leaves its source in place.
        Assert.Equal(new[] { "Normal:55" }, NotesAt(-80, 1));
        // the test play runs 0.5 s at rate 1, then at rate 1.5, and hits the 9 notes before 2.02 s
        Assert.Contains("Main_MusicGame01_EditMidi/BPMRate: BPM Rate 1.5", output);
        Assert.Equal("00:02.02", Times(output).Last());
        Assert.Contains("UI/UI_Combo1/ComboNumber: #9", output);

        // a merged note made an arrow at 180°: its copy (C) and the notes split from it (Q) keep the angle
        Run(Loaded + "press " + At(-58, -0.1f) + ";move " + At(-50, 0.5f) + ";move " + At(-42, 1.05f) + ";release;key M;tap " + At(-60, 0)
            + ";click NoteTypeBtn2;click AddVauleBtn1;click AddVauleBtn1;key C;key Q");
        // The copy one track right keeps both merged sounds as well as the angle.
        Assert.Equal(new[] { "ArrowNote:39+34@180" }, NotesAt(-40, 0));
        Assert.Equal(new[] { "ArrowNote:39@180" }, NotesAt(-60, 0));
        Assert.Equal(new[] { "ArrowNote:34@180" }, NotesAt(-60, 1));
    }

    [Fact]
    public void FileMenuExportsClearsAndQuitsOnTheEditorPlatform()
    {
        // a built-in song below difficulty 5 (GameDate's start: song 0, difficulty 1) on the Unity editor: Save, and OK on
        // Quit's question, open the file browser on the pattern file's name; Cancel leaves
        string output = Run(Loaded + Menu + Item + "UI_Save;wait 1;show;gui OK;wait 1;" + Item + "UI_Del;wait 1;show;" + Box + "OK;wait 1"
            + ";click UI/ModeButtons/LoadMidiBtn;wait 1;show;click UI/ModeButtons/EditBtn;wait 1;" + Item + "UI_Quit;wait 1;show;" + Box + "OK;wait 1;show"
            + ";gui OK;wait 1;" + Item + "UI_Quit;wait 1;" + Box + "Cancel;wait 3", "--platform", "WindowsEditor");
        var shows = output.Split("scene: AudioGame_EditMidi\n");
        // The fourth show (shows[5]) is Quit's question. OK on it opens the browser again on the
        // same name.
        Assert.Contains("gui: field: SongPattern000_C1_S0_1.txt", shows[2]);
        Assert.Contains("MessageBox/TitleText: Delete this pattern?", shows[3]);
        Assert.Contains("UI/UI_LoadMidi/Track1/Count: 0", shows[4]);               // all notes cleared
        Assert.Contains("MessageBox/MessageText: Save the pattern before leaving?", shows[5]);
        Assert.Contains("gui: field: SongPattern000_C1_S0_1.txt", shows[6]);
        Assert.EndsWith("scene: SelectSong", output.Trim());
        // The last step, Cancel on Quit's question, still ends in SelectSong.
        Assert.True(StageData.HitNoteSE == null && StageData.HitMidiSE == null && StageData.HitNoteSE_Drag == null, "the editor's sound handlers go with it");

        // difficulty 5 (the player's own pattern): Save only asks, and OK goes back to editing
        GameDate.Difficulty = 5;
        // No Loaded prefix: this run saves without loading the MIDI tracks.
        output = Run("wait 3;" + Menu + Item + "UI_Save;wait 1;show;" + Box + "OK;wait 1;show", "--platform", "WindowsEditor");
        Assert.Contains("MessageBox/MessageText: Save this pattern?", output);
        Assert.DoesNotContain("SaveFileBrowser", output);
        Assert.Equal(Main_MusicGame01_EditMidi.Process.Edit, Editor.MyProcess);

        // off the Unity editor, OK on Quit's question leaves for the songs
        output = Run("wait 3;" + Menu + Item + "UI_Quit;wait 1;" + Box + "OK;wait 3");
        // No --platform option, so this run is off the Unity editor.
        Assert.EndsWith("scene: SelectSong", output.Trim());
    }

    [Fact]
    public void ChapterTwoAutoPlayRunsOnItsOwnStage()
    {
        // P: the chapter-2 stage takes over (the editor's time follows 1.5 s later); its notes play themselves; Return stops
        GameDate.Perfect_P = 0;
        string output = Run("wait 3;click UI/ModeButtons/LoadMidiBtn;wait 1;click UI/UI_LoadMidi/GetMidiTrack;click UI/UI_LoadMidi/chapterSet;wait 1"
            + ";click UI/ModeButtons/EditBtn;wait 1;key P;wait 3;show;key Return;wait 1;show");
        Assert.Equal(2, GameDate.chapter);
        Assert.Equal(new[] { "00:01.52", "00:00.00" }, Times(output));
        Assert.Contains("UI/UI_Combo2/ComboNumber: #6", output);              // the notes before 1.86 s (3 s less the notes' 1.14 s way in)
        // Perfect_P was set to 0 first, so it counts only this run's six auto-played hits,
        // matching the combo.
        Assert.Equal(6, GameDate.Perfect_P);
        Assert.Equal(Main_MusicGame01_EditMidi.Process.Edit, Editor.MyProcess);
        Assert.True(Editor.MainCamera.activeSelf);
        // After Return the editor's camera is back and the chapter-2 stage is hidden, with no
        // notes left active.
        Assert.False(Editor.EditModeGame02.MainScene.activeSelf);
        Assert.Empty(StageData.Instance.ActiveNoteList);
    }
}
