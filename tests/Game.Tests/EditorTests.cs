/*
 * The pattern editor is driven through the Player by command strings: Start, a mode button, then
 * Import or Five. Imported creates a data folder with a generated tone and imports it once, and
 * each Edit call replays the route from the start on that folder before appending its own
 * commands. The scene objects outlive the run, so Notes and Editor can read the editor's state
 * afterwards. EditorRuleTests calls the editor's methods directly on the editor a short Edit run
 * leaves behind. Dispose in both classes resets chapter and AutoPlay.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The pattern editor (AudioGame_Edit), reached from the start: SelectChapter → Beat → classic (chapter 1) or spin
/// (chapter 2) → SelectSong → the player's own song → difficulty 5 → Edit Pattern. The runs are in this process, so
/// that the notes the editor holds can be read after them.
/// On screen (1920x1080, speed level 3): a note at x and `t` seconds after the song's current time lies at
/// (960 + 3.6 x, 180 + 630 t) in the edit mode, 234 pixels higher in the record mode.
/// </summary>
public class EditorTests : IDisposable
{
    /// <summary>Leaves the game's static state as a chapter-1 start has it (the chapter-2 test play sets its own).</summary>
    public void Dispose() { GameDate.chapter = 1; GameDate.AutoPlay = false; }

    /// <summary>
    /// The string ends in "click ", so a mode button name (Classic or Spin) must be appended.
    /// </summary>
    const string Start = "wait 8;click UI_GameLogo;wait 4;click Card_Beat;wait 1;click ";
    /// <summary>
    /// The second song frame is opened and the file dialog is walked through Songs to tone.wav,
    /// then OK.
    /// </summary>
    const string Import = ";wait 3;click UI_SongFramePic#2;wait 1;gui Songs;gui Songs;gui tone.wav;gui OK;wait 2";
    /// <summary>
    /// The four SongInfoFrame0 clicks set the difficulty (Diff5 in Pattern's keys) before
    /// Bnt_CreateNewPattern opens the editor. The trailing ';' lets commands follow directly.
    /// </summary>
    const string Five = ";wait 3;click UI_SongFramePic#2;wait 3;click SongInfoFrame0;click SongInfoFrame0;click SongInfoFrame0;click SongInfoFrame0"
        + ";click Bnt_CreateNewPattern;wait 5;";
    /// <summary>
    /// Spin leads to the chapter-2 editor, Classic to chapter 1.
    /// </summary>
    public const string Classic = "classicModeBtn", Spin = "SpinModeBtn";

    /// <summary>A first start that imports the player's own song (a tone of that length) into the first slot.</summary>
    public static string Imported(float seconds = 50)
    {
        // A new folder per import isolates prefs and saves. The default 50 s length is the end
        // time the timeline tests expect.
        string data = Path.Combine(Path.GetTempPath(), "game-edit-" + Guid.NewGuid().ToString("N"));
        Play.Wav(Path.Combine(data, "Songs", "tone.wav"), seconds);
        SelectSongTests.Here(data, Start + Classic + Import);
        return data;
    }

    /// <summary>The editor from the start on the song in the first slot, then the commands; what the Player printed.</summary>
    public static string Edit(string data, string commands, string mode = Classic, params string[] options)
    {
        // The screen is fixed at 1920x1080 because Tap and the pixel positions in the tests assume
        // that size. Extra options come after it.
        return SelectSongTests.Here(data, Start + mode + Five + commands, new[] { "--screen", "1920", "1080" }.Concat(options).ToArray());
    }

    /// <summary>
    /// Both properties look up the editor's live objects left by the last run and return null if
    /// there are none.
    /// </summary>
    public static CreationNotes_Edit Notes { get { return UnityEngine.Object.FindObjectOfType<CreationNotes_Edit>(); } }
    public static Main_MusicGame01_Edit Editor { get { return UnityEngine.Object.FindObjectOfType<Main_MusicGame01_Edit>(); } }

    /// <summary>A tap on the field at x, `t` seconds after the current time (edit mode).</summary>
    public static string Tap(float x, float t) { return string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", 960 + 3.6f * x, 180 + 630 * t); }

    /// <summary>
    /// The types are joined in pool order, so a whole pattern can be compared as one string, such
    /// as "Normal,DragNote".
    /// </summary>
    public static string Types() { return string.Join(",", Notes.EditNotePool.Select(n => n.MyNoteType)); }

    static float Time(string output, int nth)
    {
        // Only the timeline's lines count, so nth is the nth show that printed the editor's time.
        var lines = output.Split('\n').Where(l => l.StartsWith("UI/UI_time: ")).ToArray();
        // Substring(12) drops the 12-character prefix "UI/UI_time: ", and the text before the
        // first space is split at ':'.
        var t = lines[nth].Substring(12).Split(' ')[0].Split(':');
        // Minutes and seconds are combined, so "1:05.2" gives 65.2. Invariant parsing keeps the
        // dot under any culture.
        return int.Parse(t[0]) * 60 + float.Parse(t[1], CultureInfo.InvariantCulture);
    }

    [Fact]
    public void EditAddsMovesAndDeletesNotes()
    {
        string data = Imported();
        // Before each tap a switch chooses the type: 1 DragNote, 2 ArrowNote, 3 HoldNote, and 0
        // back to Normal, in the order asserted next.
        Edit(data, "click UI_AddNote;" + Tap(0, 0.2f) + ";click UI_NoteTypeSwitch1;" + Tap(20, 0.4f) + ";click UI_NoteTypeSwitch2;" + Tap(40, 0.6f)
            + ";click UI_NoteTypeSwitch3;" + Tap(60, 0.8f) + ";click UI_NoteTypeSwitch0;" + Tap(-30, 1f));
        Assert.Equal("Normal,DragNote,ArrowNote,HoldNote,Normal", Types());

        // free, then horizontal, then vertical moves; delete by the delete tool and by the Delete key
        string drag = "press {0} {1};move {2} {3};release";
        // The drag maps both ends with Tap's formula, so every move is given in field units and
        // seconds.
        Func<float, float, float, float, string> move = (x, t, x2, t2) => string.Format(CultureInfo.InvariantCulture, drag, 960 + 3.6f * x, 180 + 630 * t, 960 + 3.6f * x2, 180 + 630 * t2);
        // the selection box (type buttons 16 above a note, value buttons 14 below) stays by the last note moved: the notes stand apart
        Edit(data, "click UI_AddNote;" + Tap(-80, 0.1f) + ";click UI_NoteTypeSwitch1;" + Tap(-20, 0.5f) + ";click UI_NoteTypeSwitch2;" + Tap(50, 0.8f)
            + ";click UI_NoteTypeSwitch3;" + Tap(90, 1.2f) + ";click UI_Move;" + move(-80, 0.1f, -70, 0.2f)
            + ";click UI_Move;" + move(-20, 0.5f, 10, 0.6f) + ";click UI_Move;" + move(50, 0.8f, 80, 0.9f)
            + ";click UI_SubNote;" + Tap(90, 1.2f) + ";click UI_Move;" + Tap(50, 0.9f) + ";key Delete");
        // The first drag moved freely to (-70, 0.2), the second only sideways (x 10, time 0.5),
        // and the third only in time. UI_SubNote then removes the hold, and the arrow, selected at
        // (50, 0.9), goes with the Delete key.
        Assert.Equal("Normal,DragNote", Types());
        Assert.Equal(new[] { -70f, 10f }, Notes.EditNotePool.Select(n => (float)Math.Round(n.transform.position.x)));
        // Times are rounded to 2 decimals so float drift does not break the comparison.
        Assert.Equal(new[] { 0.2f, 0.5f }, Notes.EditNotePool.Select(n => (float)Math.Round(n.MusicTime, 2)));
    }

    [Fact]
    public void TheSelectionBoxChangesTypeAngleAndLength()
    {
        string data = Imported();
        // the note at (0, 0.6 s): its box's - / + buttons lie 14 below it, 25 to each side
        string minus = "click AddVauleBtn0", plus = "click AddVauleBtn1";
        // The + button lies 25 right of the note and 14 below it in field units: 960 + 3.6·25 =
        // 1050, and 180 + 630·0.6 − 3.6·14 ≈ 508. Holding there for 10 s drives the hold length up
        // to 10.0 s.
        string output = Edit(data, "click UI_AddNote;" + Tap(0, 0.6f) + ";click UI_Move;" + Tap(0, 0.6f) + ";click NoteTypeBtn2;show;" + plus + ";" + plus
            + ";show;" + minus + ";" + minus + ";" + minus + ";" + minus + ";" + minus + ";show;click NoteTypeBtn3;show;" + minus + ";" + minus + ";" + minus
            + ";show;press 1050 508;wait 10;release;show;click NoteTypeBtn1;show");
        // Each show adds at most one SpVaule line, and its text after ": " is kept in order.
        var values = output.Split('\n').Where(l => l.Contains("SpVaule")).Select(l => l.Split(": ")[1]).ToArray();
        // The arrow angle steps by 45° and wraps: 90, two plus gives 180, five minus gives 315.
        // The hold length starts at 0.300 s.
        Assert.Equal(new[] { "90°", "180°", "315°", "0.300s", "0.100s", "10.0s" }, values);
        Assert.Equal("DragNote", Types());
        // The last show, after the switch to DragNote, must list no value line.
        Assert.DoesNotContain("Value/SpVaule", output.Substring(output.LastIndexOf("scene: AudioGame_Edit")));
    }

    [Fact]
    public void TheTimelineMovesByDragButtonsWheelAndKeys()
    {
        string data = Imported();
        // The presses and drags at x 1845 act on the timeline bar, followed by the wheel, the page
        // keys, the jump buttons and a drag on the field. One show follows each step, and Time
        // reads them in order.
        string output = Edit(data, "press 1845 896;wait 1;release;show;press 1845 540;move 1845 648;release;show;press 1845 184;wait 1;release;show"
            + ";wheel 0.5;show;wheel -0.5;show;key PageDown;show;key PageUp;show;click UI_ToEndTime;show;click UI_ToStartTime;show"
            + ";press 960 600;move 960 492;release;show"
            + ";click UI_PlayPitch;show;click UI_PlayPitch;click UI_PlayPitch;click UI_PlayPitch;click UI_PlayPitch;click UI_PlayPitch;click UI_PlayPitch;click UI_PlayPitch;show");
        Assert.Equal(0.8f, Time(output, 0), 1);
        Assert.Equal(5.8f, Time(output, 1), 1);
        Assert.Equal(5.0f, Time(output, 2), 1);
        Assert.Equal(17.5f, Time(output, 3), 1);
        Assert.Equal(5.0f, Time(output, 4), 1);
        // PageDown and UI_ToEndTime both reach 50 s, the tone's length, and PageUp and
        // UI_ToStartTime return to 0.
        Assert.Equal(50f, Time(output, 5), 1);
        Assert.Equal(0f, Time(output, 6), 1);
        Assert.Equal(50f, Time(output, 7), 1);
        Assert.Equal(0f, Time(output, 8), 1);
        Assert.Equal(1f, Time(output, 9), 1);
        // Both pitch values must have been shown at some point during the clicking.
        Assert.Contains("PlayPitch_Value: x 0.3", output);
        Assert.Contains("PlayPitch_Value: x 1.0", output);
    }

    [Fact]
    public void RecordTurnsTapsHoldsSlidesAndFlicksIntoNotes()
    {
        string data = Imported();
        // in the record mode the song plays; a tap is a normal note, a hold a hold note, a slide drag notes, a flick up an arrow (0°)
        Edit(data, "key Return;wait 0.5;tap 960 400;wait 0.5;press 1100 400;wait 0.6;release;wait 0.5;press 800 400;wait 0.1;move 1000 400;wait 0.5;release"
            + ";wait 0.5;press 960 300;move 960 500;release;wait 0.5;key Return;wait 1");
        var pool = Notes.EditNotePool;
        Assert.Equal(NoteDate.NoteType.Normal, pool[0].MyNoteType);
        Assert.Equal(NoteDate.NoteType.HoldNote, pool[1].MyNoteType);
        // The 0.6 s press before release gives the hold's length to 1 decimal.
        Assert.Equal(0.6f, pool[1].HoldLength, 1);
        Assert.Equal(NoteDate.NoteType.Normal, pool[2].MyNoteType);
        // The slide's first note is Normal and every later note up to the flick's arrow is a
        // DragNote. Count > 6 requires at least three of them, and Types() is the failure message.
        Assert.True(pool.Skip(3).Take(pool.Count - 4).All(n => n.MyNoteType == NoteDate.NoteType.DragNote) && pool.Count > 6, Types());
        Assert.Equal(NoteDate.NoteType.ArrowNote, pool.Last().MyNoteType);
        Assert.Equal(0f, pool.Last().ArrowNoteAngle);
        // The second Return left record mode and returned to Edit.
        Assert.Equal(Main_MusicGame01_Edit.Process.Edit, Editor.MyProcess);
    }

    [Fact]
    public void ModesSwitchByButtonsAndKeysAndAutoPlayHitsTheNotes()
    {
        string data = Imported();
        // Return toggles record mode, P plays automatically from the start time, and Space,
        // UI_Record, UI_Edit and UI_AutoPlay follow. Each show is read back in order by Time.
        string output = Edit(data, "click UI_AddNote;" + Tap(0, 0.3f) + ";" + Tap(50, 0.6f) + ";" + Tap(-50, 0.9f)
            + ";key Return;wait 1;show;key Return;wait 1;show;click UI_ToStartTime;key P;wait 1.5;show;key Space;wait 1;show"
            + ";click UI_Record;wait 1;click UI_Edit;wait 1;show;click UI_ToStartTime;click UI_AutoPlay;wait 1;click UI_Edit;wait 1;show");
        Assert.Equal(1f, Time(output, 0), 1);                 // record: the song plays
        Assert.Equal(Time(output, 1), Time(output, 0), 1);    // edit: it stops
        Assert.Equal(1.5f, Time(output, 2), 1);               // autoplay from the start
        // Autoplay hit all three notes, so the combo reaches 3.
        Assert.Contains("UI_Combo1/ComboNumber: #3", output);
        Assert.Equal(1f, Time(output, 4) - Time(output, 3), 1);
        Assert.Equal(Time(output, 3) + 1, Time(output, 5), 1); // the start: where the last record began
        Assert.Equal(Main_MusicGame01_Edit.Process.Edit, Editor.MyProcess);
        // Every note is expected to be active again once editing resumes.
        Assert.True(Notes.EditNotePool.All(n => n.gameObject.activeSelf));
    }

    [Fact]
    public void ChapterTwoTestPlaysThroughItsOwnStageAndJudgesTaps()
    {
        string data = Imported();
        // The counters are zeroed so only this run's judgements are counted.
        GameDate.Perfect = GameDate.Perfect_P = GameDate.Good = GameDate.Bad = 0;
        // P: the chapter-2 stage takes over; its notes appear 1.14 s ahead and play themselves, unless tapped first
        // (the note at 1.2 s turns up at x 50: a tap at screen x 960 + 8 x, 0.07 s early, is a Perfect)
        Edit(data, "click UI_AddNote;" + Tap(60, 0.6f) + ";" + Tap(-60, 0.9f) + ";" + Tap(60, 1.2f) + ";key P;wait 2.13;tap 1357 300;wait 1;show;key P;wait 1", Spin);
        // The two notes left alone are judged automatically as Perfect_P, the tapped one as
        // Perfect, and the combo covers all three.
        Assert.Equal(2, GameDate.Perfect_P);
        Assert.Equal(1, GameDate.Perfect);
        Assert.Equal(3, GameDate.Combo);
        Assert.True(Notes.EditNotePool.All(n => Math.Abs(n.transform.position.x) >= 40), "chapter 2 keeps notes 40-90 from the centre");
        Assert.Equal(Main_MusicGame01_Edit.Process.Edit, Editor.MyProcess);
        // After the second P the editor's own camera is back and the stage holds no active notes.
        Assert.True(Editor.MainCamera.activeSelf);
        Assert.Empty(StageData.Instance.ActiveNoteList);
    }

    /// <summary>A saved pattern of the song in the first slot (or `song`, e.g. BasicSong0) (chapter 1, difficulty 5) at that stage: `count` normal notes 0.5 s apart.</summary>
    public static void Pattern(int stage, int count, string song = "Song0")
    {
        // Times are written with invariant dots and a trailing comma, so for count 90 the list
        // runs "0.500,1.000," up to "45.000,".
        string times = string.Concat(Enumerable.Range(1, count).Select(i => (i * 0.5f).ToString("0.000", CultureInfo.InvariantCulture) + ","));
        string zeros = string.Concat(Enumerable.Repeat("0,", count));
        // Chapter, song, stage, Lv0 and Diff5 form one key suffix shared by the four lists.
        string key = "_C1_" + song + "_ST" + stage + "_Lv0_Diff5";
        PlayerPrefs.SetString("NoteList" + key, times);
        PlayerPrefs.SetString("NotePosList" + key, zeros);
        // Each note gets type 1, the value the export test expects for notes a plain tap adds.
        PlayerPrefs.SetString("NoteTypeList" + key, string.Concat(Enumerable.Repeat("1,", count)));
        PlayerPrefs.SetString("NoteValueList" + key, zeros);
        // Save flushes the lists so the Player's next run reads them.
        PlayerPrefs.Save();
    }

    const string Menu = "click UI_Menu;click ";

    [Fact]
    public void MenuSavesLoadsDeletesAndQuitsAndTheSavedPatternPlaysAfterARestart()
    {
        string data = Imported();
        // The 90-note pattern is stored at stage 1, while the editor saves to stage 0 (see the ST0
        // key below), so loading and saving are separate.
        Pattern(1, 90);
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // a device whose numbers have decimal commas: the lists keep their dots
        try { SavesLoadsDeletesAndQuits(data); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    static void SavesLoadsDeletesAndQuits(string data)
    {
        // The first session saves one note and is refused, loads the stored pattern from the list,
        // then confirms a save.
        string output = Edit(data, "click UI_AddNote;" + Tap(0, 0.3f) + ";" + Menu + "UI_Save;wait 0.5;show;wait 2"
            + ";" + Menu + "UI_Load;wait 1;click UIBnt_PatternList;wait 1;show;click BtnFrame;click UIPatternList_Game/MessageBox/UIBnt_OK;wait 2"
            + ";" + Menu + "UI_Save;wait 1;show;click MessageBox_Store/MessageBox/UIBnt_OK;wait 0.5;show;wait 2");
        Assert.Contains("RewardMessageBox/Message: Too few notes to save.", output);
        Assert.Contains("Items/PatternObj(Clone)/BtnFrame", output);
        Assert.Contains("MessageText: Save this pattern?", output);
        Assert.DoesNotContain("GetValue_Number", output);
        Assert.Contains("RewardMessageBox/Message: Pattern saved.", output);
        Assert.Equal(90, Notes.EditNotePool.Count);
        // Even under de-DE the saved list keeps dots.
        Assert.StartsWith("0.500,1.000,", PlayerPrefs.GetString("NoteList_C1_Song0_ST0_Lv0_Diff5"));
        // After the save, BasicStarLoad with these arguments must give a positive value.
        Assert.True(SongDate.BasicStarLoad(1, 0, 0, 5) > 0);

        // The second session opens the pattern list, opens and closes the aid page, deletes every
        // note, then quits.
        output = Edit(data, Menu + "UI_Load;wait 1;click UIBnt_PatternList;wait 1;show;click UIPatternList_Game/MessageBox/UIBnt_Cancel;wait 1"
            + ";" + Menu + "UI_Aid;wait 1;show;click UIAidePage/MessageBox/UIBnt_Close;wait 1;" + Menu + "UI_Del;wait 1;click MessageBox_Store/MessageBox/UIBnt_OK;wait 1"
            + ";" + Menu + "UI_Quit;wait 1;show;click MessageBox_Store/MessageBox/UIBnt_OK;wait 3");
        Assert.Contains("BtnFrame#2", output);                        // both stages' patterns
        Assert.Contains("UIAidePage/MessageBox/TitleText: Editor Tools", output);
        Assert.Contains("MessageText: Too few notes to save. Leave without saving?", output);   // all 90 deleted
        Assert.DoesNotContain("Price_", output);
        Assert.EndsWith("scene: SelectSong", output.Trim());

        // The last step becomes Bnt_PlayBnt, so the route opens the game scene with the saved
        // pattern instead of the editor.
        output = SelectSongTests.Here(data, Start + Classic + Five.Replace("click Bnt_CreateNewPattern", "click Bnt_PlayBnt"));
        Assert.EndsWith("scene: AudioGame_01-1", output.Trim());

        // the first built-in song's pattern (its 50 s of music hold the last note at 45 s) loaded and saved as well
        Pattern(1, 90, "BasicSong0");
        // The first frame is the built-in song instead of the imported one, and its stage-1
        // pattern is loaded and saved to stage 0.
        output = SelectSongTests.Here(data, Start + Classic + Five.Replace("UI_SongFramePic#2", "UI_SongFramePic") + Menu + "UI_Load;wait 1;click UIBnt_PatternList;wait 1"
            + ";click BtnFrame;click UIPatternList_Game/MessageBox/UIBnt_OK;wait 2;" + Menu + "UI_Save;wait 1;click MessageBox_Store/MessageBox/UIBnt_OK;wait 0.5;show;wait 2");
        Assert.Contains("RewardMessageBox/Message: Pattern saved.", output);
        // 90 notes at 0.5 s spacing put the last one at 45.000.
        Assert.EndsWith("45.000,", PlayerPrefs.GetString("NoteList_C1_BasicSong0_ST0_Lv0_Diff5"));
        Assert.Equal(50f, GameDate.SongLength, 1);   // the song's music: SongLib's length
    }

    [Fact]
    public void TheAssistPageSetsBpmGridlinesAlignmentAndOffsets()
    {
        string data = Imported();
        // These are path prefixes for the aid page, the number keypad and the value box's buttons.
        string aid = Menu + "UI_Aid;wait 1;", keys = "UINumberInput/MessageBox/UIBnt_Number", value = "UIValueInput/MessageBox/UIBnt_";
        // The BPM is entered first as 20 and then as 120, and the offset is raised twice before
        // OK. The note-time offset is held with the pointer, cancelled, and then lowered twice
        // before OK.
        string output = Edit(data, aid + "show;click UIBnt_BPMSet;wait 1;click " + keys + "2;click " + keys + "0;click UINumberInput/MessageBox/UIBnt_OK;wait 0.5;show;wait 2"
            + ";" + aid + "click UIBnt_BPMSet;wait 1;click " + keys + "1;click " + keys + "2;click " + keys + "0;click UINumberInput/MessageBox/UIBnt_OK;wait 1"
            + ";" + aid + "show;click GridlinesSetBtn1;click UIBnt_GridlinesAlign;show;click UIAidePage/MessageBox/UIBnt_Close;wait 1"
            + ";click UI_AddNote;" + Tap(0, 0.3f) + ";" + aid + "click UIBnt_GridlinesAlign;click UIBnt_GridlinesAlign;click UIBnt_GridlinesAlign;show"
            + ";click UIBnt_GridlinesAdj;wait 1;click " + value + "Add;click " + value + "Add;show;click " + value + "OK;wait 1"
            + ";" + aid + "click UIBnt_NoteTimeAdj;wait 1;press 1219 410;wait 1.5;release;show;click " + value + "Cancel;wait 1"
            + ";" + aid + "click UIBnt_NoteTimeAdj;wait 1;click " + value + "Sub;click " + value + "Sub;click " + value + "OK;wait 1");
        // shows[2] is the first show in the command string, and each later index is the next show.
        var shows = output.Split("scene: AudioGame_Edit\n");
        Assert.Contains("MessageBox/BPMText: -----", shows[2]);
        // The error shows the 20 was rejected, because the BPM must exceed 30.
        Assert.Contains("RewardMessageBox/Message: The BPM must be greater than 30.", shows[3]);
        Assert.Contains("MessageBox/BPMText: 120", shows[4]);
        Assert.Contains("MessageBox/BeatText: 1/4 Beat", shows[5]);
        Assert.Contains("MessageBox/BeatText: 1/8 Beat", shows[6]);                // 1/2, off, then 1/8
        Assert.Contains("UIValueInput/MessageBox/ValueText: + 0.002 s", shows[7]);
        Assert.Matches(@"ValueText: \+ 0\.(0[5-9]|1)\d* s", shows[8]);             // held: faster and faster
        // The accepted BPM and the +0.002 grid offset are saved under the prefs of song 0.
        Assert.Equal(120f, PlayerPrefs.GetFloat("SongDate_0_BPM"));
        Assert.Equal(0.002f, PlayerPrefs.GetFloat("SongDate_0_MusicStartPos"), 4);
        Assert.False(Editor.GridlineContainer.activeSelf);
        // the note added at 0.3 s with 1/4-beat alignment (0.125 s) sits at 0.25 s; the held offset was cancelled, the last -0.002 kept
        Assert.Equal(0.248f, Notes.EditNotePool[0].MusicTime, 4);
    }

    [Fact]
    public void TheOnlineMenuItemsOpenTheirBoxes()
    {
        string data = Imported();
        string output = Edit(data, Menu + "UI_Load;wait 1;click UIBnt_SearchPattern;wait 1;show"
            + ";click UISearchPattern/MessageBox/Close;wait 1;" + Menu + "UI_Load;wait 1;click UIBnt_MyPattern;wait 1;show;click UISearchPattern_MyPattern/MessageBox/Close;wait 1"
            + ";" + Menu + "UI_Load;wait 1;click UILoadPattern/MessageBox/UIBnt_Close;wait 1;show;" + Menu + "UI_Upload;wait 1;show");
        var shows = output.Split("scene: AudioGame_Edit\n");
        Assert.Contains("UISearchPattern/MessageBox/SongNameField: [tone]", shows[2]);
        Assert.Contains("click: UI/UISearchPattern_MyPattern/MessageBox/Search", shows[3]);
        Assert.DoesNotContain("UILoadPattern/MessageBox", shows[4]);
        Assert.Contains("click: UI/UI_ParseAccountCreation/Obj/AutoCreation", shows[5]);   // no account yet: make one first
    }

    [Fact]
    public void OnTheEditorsPlayerSaveExportsABuiltInSongsPatternFile()
    {
        // the editor's play button on the scene: the first built-in song, difficulty 1, whose shipped pattern file is overwritten (and put back here)
        GameDate.chapter = 1; GameDate.Stage = 0; GameDate.SongID = 0; GameDate.Difficulty = 1; GameDate.UseBasicSong = true; GameDate.AudioBGClip = null;
        string data = Path.Combine(Path.GetTempPath(), "game-edit-" + Guid.NewGuid().ToString("N"));
        string file = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "SongPattern", "SongPattern000_C1_S0_1.txt");
        var shipped = File.ReadAllBytes(file);
        try
        {
            string output = SelectSongTests.Here(data, "wait 5;" + Menu + "UI_Del;wait 1;click MessageBox_Store/MessageBox/UIBnt_OK;wait 1;click UI_AddNote;" + Tap(0, 0.5f) + ";" + Tap(-90, 1f) + ";" + Menu + "UI_Save;wait 1;show;gui OK;wait 1",
                "--scene", "AudioGame_Edit", "--platform", "WindowsEditor", "--screen", "1920", "1080");
            Assert.Contains("gui: SongPattern000_C1_S0_1.txt", output);
            var lines = File.ReadAllLines(file);
            Assert.Equal(new[] { "0.500,1.000,", "1,1,", "0.000,0.000," }, new[] { lines[0], lines[2], lines[3] });
            Assert.Equal(new[] { 0f, -90f }, lines[1].TrimEnd(',').Split(',').Select(x => (float)Math.Round(float.Parse(x, CultureInfo.InvariantCulture))));
        }
        finally { File.WriteAllBytes(file, shipped); }
    }
}

/// <summary>The rules under the editor's jobs, on a live editor (after a run that stays in it).</summary>
public class EditorRuleTests : IDisposable
{
    public void Dispose() { GameDate.chapter = 1; GameDate.AutoPlay = false; }

    /// <summary>
    /// All tests in the class share one imported folder, created when the static field is first
    /// used.
    /// </summary>
    static readonly string Data = EditorTests.Imported();
    static CreationNotes_Edit Notes { get { return EditorTests.Notes; } }

    /// <summary>
    /// The note is added straight into the editor's pool at that time and x, without any tap.
    /// </summary>
    static Note Add(NoteDate.NoteType type, float time, float x = 0) { return Notes.AddNote(type, x, 0, time, true, false).GetComponent<Note>(); }

    [Fact]
    public void APatternSavesWithMoreThan80NotesAndTheLastAfter40Seconds()
    {
        // A short run is needed first so a live editor exists.
        EditorTests.Edit(Data, "wait 0.1");
        for (int i = 1; i <= 80; i++) Add(NoteDate.NoteType.Normal, i * 0.5f);
        Assert.False(Notes.CheckSaveOK());                       // 80 notes, the last at 40 s
        // The added note lies mid-pattern, so it raises the count but not the last time.
        Add(NoteDate.NoteType.Normal, 20.25f);
        Assert.False(Notes.CheckSaveOK());                       // 81 notes, the last at 40 s
        Add(NoteDate.NoteType.Normal, 40.1f);
        // Removing the first note keeps the count at 81 while the last note moves past 40 s.
        Notes.SubNote(Notes.EditNotePool.First(), false);
        Assert.True(Notes.CheckSaveOK());                        // 81 notes, the last after 40 s
    }

    [Fact]
    public void NotesAlignToTheBeatFromTheGridOffsetAndThePatternShiftsWhole()
    {
        EditorTests.Edit(Data, "wait 0.1");
        GameDate.BPM = 120;                                      // a beat is 0.5 s, a quarter of it 0.125 s
        var a = Add(NoteDate.NoteType.Normal, 0.3f);
        var b = Add(NoteDate.NoteType.Normal, 0.33f, 50);
        var c = Add(NoteDate.NoteType.Normal, 1.3f);
        // A note snaps to the nearest quarter from the offset: 0.3/0.125 = 2.4 gives 0.25, and
        // 0.33/0.125 = 2.64 gives 0.375. With offset 0.01, (1.3 − 0.01)/0.125 = 10.32 gives 1.25 +
        // 0.01 = 1.26.
        Notes.Note_BPMCheck(a, 50, 0, 4);
        Notes.Note_BPMCheck(b, 50, 0, 4);
        Notes.Note_BPMCheck(c, 50, 0.01f, 4);
        Assert.Equal(new[] { 0.25f, 0.375f, 1.26f }, new[] { a, b, c }.Select(n => (float)Math.Round(n.MusicTime, 3)));
        // The note's z is its time times AudioGame_DownSpeed.
        Assert.Equal(0.375f * GameDate.AudioGame_DownSpeed, b.transform.position.z, 2);
        // The offset shifts every note by the same 0.5 s and moves each one's z to match.
        Notes.PatternOffset(0.5f);
        Assert.Equal(new[] { 0.75f, 0.875f, 1.76f }, Notes.EditNotePool.Select(n => (float)Math.Round(n.MusicTime, 3)));
        Assert.Equal(1.76f * GameDate.AudioGame_DownSpeed, c.transform.position.z, 2);
    }

    [Fact]
    public void TypeChangesKeepTimeAndPlaceAndCloseNormalNotesBecomeADouble()
    {
        EditorTests.Edit(Data, "wait 0.1");
        Add(NoteDate.NoteType.Normal, 1f, -60);
        Add(NoteDate.NoteType.Normal, 1.02f, 60);
        Add(NoteDate.NoteType.Normal, 2f, 30);
        // The notes at 1 and 1.02 s are close enough to become a pair, and both take the earlier
        // time. The note at 2 s stays Normal.
        Notes.EditNotePoolDoubleNoteSet();
        Assert.Equal("Double,Double,Normal", EditorTests.Types());
        Assert.Equal(1f, Notes.EditNotePool[1].MusicTime);
        // Changing a note to the type it already has returns null.
        Assert.Null(Notes.EditNotePool_TypeChange(2, NoteDate.NoteType.Normal));
        var hold = Notes.EditNotePool_TypeChange(2, NoteDate.NoteType.HoldNote);
        // A new hold keeps the time and x and starts at 0.3 s long, and a new arrow starts at 90°.
        Assert.Equal((2f, 30f, 0.3f), (hold.MusicTime, hold.transform.position.x, hold.HoldLength));
        var arrow = Notes.EditNotePool_TypeChange(2, NoteDate.NoteType.ArrowNote);
        Assert.Equal((2f, 30f, 90f), (arrow.MusicTime, arrow.transform.position.x, arrow.ArrowNoteAngle));
        // The replaced hold's object is deactivated.
        Assert.False(hold.gameObject.activeSelf);
    }

    [Fact]
    public void AFlickRecordsTheNearestOfEightDirections()
    {
        // right (90°) and down-left (225°); chapter 2 keeps notes 40-90 from the centre
        EditorTests.Edit(Data, "key Return;press 960 400;move 1160 420;release;wait 0.5;press 900 400;move 780 280;release;wait 0.5;press 960 400;release;key Return;wait 1", EditorTests.Spin);
        Assert.Equal(new[] { 90f, 225f }, Notes.EditNotePool.Take(2).Select(n => n.ArrowNoteAngle));
        Assert.Equal(NoteDate.NoteType.Normal, Notes.EditNotePool[2].MyNoteType);
        Assert.Equal(40f, Notes.EditNotePool[2].transform.position.x);
    }

    [Fact]
    public void ArrowAndHoldStartsAreJudgedWithTheSameEarlyBoundsAsTaps()
    {
        EditorTests.Edit(Data, "wait 0.1");
        var check = UnityEngine.Object.FindObjectOfType<CheckArea_Bnt_Edit>();
        // Reflection reaches the private start check and its results array, which is read after
        // each call.
        var start = typeof(CheckArea_Bnt_Edit).GetMethod("CheckArrowNoteStart", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var results = (int[])typeof(CheckArea_Bnt_Edit).GetField("LockNoteHitResult", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(check);
        var note = Add(NoteDate.NoteType.ArrowNote, 1f);
        // Select runs lazily at ToArray, and each step resets the note to Normal and sets its hit
        // time that early before the check.
        var grades = new[] { -0.03f, -0.07f, -0.2f }.Select(early =>
        {
            note.MyStatus = Note.Status.Normal;
            note.HitTime = note.NoteTime + early;
            start.Invoke(check, new object[] { note, 0 });
            return results[0];
        });
        Assert.Equal(new[] { 4, 3, 2 }, grades.ToArray());     // Perfect+, Perfect, Good (they were one grade up)
    }

    [Fact]
    public void FullNotePoolsOfTheChapterTwoPlayRunOutInsteadOfLoopingForever()
    {
        EditorTests.Edit(Data, "wait 0.1", EditorTests.Spin);
        var game = UnityEngine.Object.FindObjectOfType<EditModeMainGame02>();
        // Of 85 adds only 80 become active, since extra adds end once the pools are full.
        for (int i = 0; i < 85; i++) game.AddNote(1, 50, 0);
        Assert.Equal(80, StageData.Instance.ActiveNoteList.Count); // 40 normal, then 40 double notes
        while (StageData.Instance.ActiveNoteList.Count > 0) StageData.Instance.ActiveNoteList[0].DelNote(-1);
    }

    [Fact]
    public void TheAssistPageOffersTheGridFromTheBpmItsHandlersNeed()
    {
        EditorTests.Edit(Data, "wait 0.1");
        // A BPM of 20 leaves the gridline button Close and 31 enables it, matching the rule that
        // the BPM must exceed 30.
        foreach (var (bpm, status) in new[] { (20f, UISwitchBtn.Status.Close), (31f, UISwitchBtn.Status.Normal) })
        {
            PlayerPrefs.SetFloat("SongDate_0_BPM", bpm);
            EditorTests.Edit(Data, "click UI_Menu;click UI_Aid;wait 1");
            Assert.Equal(status, UnityEngine.Object.FindObjectOfType<UIAidePage>().GridlinesSetBtn1.MyStatus);
        }
    }

    [Fact]
    public void TheFileBrowserSavesIntoTheChosenFolder()
    {
        EditorTests.Edit(Data, "wait 0.1");
        var browser = UnityEngine.Object.FindObjectOfType<FileBrowser>();
        browser.DirPath = Data;
        browser.DefaultSaveFileName = "pattern.txt";
        browser.OpenFileBrowser();
        // FilePath joins the chosen folder with the default file name.
        Assert.Equal(Path.Combine(Data, "pattern.txt"), browser.FilePath);
    }
}
