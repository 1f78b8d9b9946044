using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The MIDI editor's groups and assist page (`--scene AudioGame_EditMidi`), on the shipped MidiData00 loaded into the
/// tracks (120 BPM: track 1 at x -80 every 0.5 s, track 2 at x -60 every 1 s, track 3 at x -40 every 0.25 s from 8 s).
/// The runs are in this process, so that the notes can be read after them. At 1920x1080 and time 0 a note at x and
/// t seconds lies at (960 + 3.6 x, 180 + 630 t); a drag on the field from an empty point draws the group's box.
/// </summary>
public class MidiGroupTests : IDisposable
{
    /// <summary>
    /// Undoes the statics that the assist-page test and its cold start change, since all runs share
    /// this process.
    /// </summary>
    public void Dispose() { GameDate.MidiMode = false; GameDate.UseBasicSong = true; GameDate.BPM = 0; StageData.BPM = 100; }

    const string Loaded = "wait 3;click UI/ModeButtons/LoadMidiBtn;wait 1;click UI/UI_LoadMidi/GetMidiTrack;wait 1;click UI/ModeButtons/EditBtn;wait 1;";

    static string At(float x, float t) { return string.Format(CultureInfo.InvariantCulture, "{0} {1}", 960 + 3.6f * x, 180 + 630 * t); }

    /// <summary>A drag from (x1, t1) to (x2, t2): the notes of the tracks and times inside become the group.</summary>
    static string Box(float x1, float t1, float x2, float t2) { return "press " + At(x1, t1) + ";move " + At((x1 + x2) / 2, (t1 + t2) / 2) + ";move " + At(x2, t2) + ";release;wait 0.3;"; }

    static string Edit(string commands, string data = null)
    {
        // A fresh data folder unless the caller has written one of its own.
        data = data ?? Path.Combine(Path.GetTempPath(), "game-midigroup-" + Guid.NewGuid().ToString("N"));
        // The screen is fixed at 1920x1080, because At's mapping holds only there.
        return SelectSongTests.Here(data, Loaded + commands, "--scene", "AudioGame_EditMidi", "--screen", "1920", "1080");
    }

    static Main_MusicGame01_EditMidi Editor { get { return UnityEngine.Object.FindObjectOfType<Main_MusicGame01_EditMidi>(); } }
    static CreationNotes_EditMidi Notes { get { return UnityEngine.Object.FindObjectOfType<CreationNotes_EditMidi>(); } }

    /// <summary>The notes of the pool near x, as "time:ids" (ids of merged notes joined by '/').</summary>
    static string Column(float x)
    {
        // Listed in pool order, with times rounded to 4 places.
        return string.Join(" ", Notes.EditNotePool.Where(n => Math.Abs(n.transform.position.x - x) < 1)
            .Select(n => Math.Round(n.MusicTime, 4).ToString(CultureInfo.InvariantCulture) + ":" + string.Join("/", n.SEID)));
    }

    [Fact]
    public void ABoxedGroupIsDeletedAndAnotherMovesAcrossAndAlongWithItsBox()
    {
        // track 2's note at 1 s chosen (its selection box shows its pitch), then boxed (the selection box goes) and deleted;
        // track 1's notes at 0.5 and 1 s moved one track right and 2000 along (11.43 s)
        string output = Edit("tap " + At(-60, 1) + ";wait 0.3;show;" + Box(-58, 0.9f, -42, 1.1f) + "show;key Delete;wait 0.3;" + Box(-90, 0.4f, -70, 1.2f)
            + "key RightArrow;wait 0.3;key Keypad9;wait 0.3;click UI/ModeButtons/LoadMidiBtn;wait 1;show");
        var shows = output.Split("scene: AudioGame_EditMidi\n");
        Assert.Contains("Edit_SelectionBox/PitchText: G 2", shows[2]);
        Assert.DoesNotContain("Edit_SelectionBox", shows[3]);
        // Track 1 gave its two boxed notes to track 2, which had lost its deleted one.
        Assert.Contains("UI/UI_LoadMidi/Track1/Count: 30", shows[4]);
        Assert.Contains("UI/UI_LoadMidi/Track2/Count: 17", shows[4]);
        Assert.StartsWith("0:51 1.5:56 2:53", Column(-80));
        Assert.StartsWith("0:39 2:39 3:34", Column(-60));
        // 2000 along is 2000 / 5 × 1/35 s = 11.4286 s, so 0.5 and 1 s become 11.9286 and 12.4286.
        Assert.Contains("11:34 11.9286:53 12:39 12.4286:55 13:34", Column(-60));
        Assert.Equal("(-60.0, 0.0, 2140.0)", Editor.UI_SelectionGroups.transform.position.ToString());   // the box went with them
    }

    [Fact]
    public void GSelectsEveryNoteFromTheChosenOneOnAndTheGroupTakesAType()
    {
        Edit("tap " + At(-80, 1) + ";wait 0.3;key G;wait 0.3;click GroupsSetType1;wait 0.3");
        // The x below 200 leaves out the BPM marker.
        var types = Notes.EditNotePool.Where(n => n.transform.position.x < 200).Select(n => n.MusicTime < 1 ? "before " + n.MyNoteType : "after " + n.MyNoteType);
        Assert.Equal(new[] { "after DragNote", "before Normal" }, types.Distinct().OrderBy(t => t));
        // 81 loaded, less the marker and the three notes before 1 s (track 1 at 0 and 0.5, track 2
        // at 0), gives 77.
        Assert.Equal(77, types.Count(t => t == "after DragNote"));
    }

    [Fact]
    public void MMergesTheGroupIntoItsFirstNoteAndTheButtonMergesNotesOfOneTime()
    {
        Edit(Box(-90, 0.4f, -70, 1.2f) + "key M;wait 0.3;key Escape;wait 0.3;" + Box(-90, -0.1f, -50, 0.1f) + "click GroupsMergeNote_TimeSame;wait 0.3");
        // M merged 53 and 55 into 53. The button then merged the two notes at 0 s into 51, so
        // track 2 has nothing left at 0.
        Assert.StartsWith("0:51/39 0.5:53/55 1.5:56", Column(-80));
        Assert.Equal(new[] { 0f, 0.5f }, Notes.EditNotePool.First(n => n.SEID.Contains(53)).SETime);   // each sound at its own time
        Assert.StartsWith("1:34 2:39", Column(-60));
    }

    [Fact]
    public void AAlignsTheGroupToTheBeatAndTheButtonTheWholePattern()
    {
        // Keypad7 / Keypad1 move a group 5 along (1/35 s) later / earlier; the grid is an 1/8 beat (0.0625 s) from the offset 0
        string twice = "wait 0.3;key {0};wait 0.3;key {0};wait 0.3;";
        Edit(Box(-90, 0.4f, -70, 1.2f) + string.Format(twice, "Keypad7") + "key A;wait 0.3;key Escape;wait 0.3;"
            + Box(-58, 0.9f, -42, 1.1f) + string.Format(twice, "Keypad1") + "key Escape;wait 0.3;click FastAlignBeat;wait 0.3");
        // Two pushes add 2/35 ≈ 0.057 s. 0.557 is 0.0055 short of 0.5625 (9 steps) but 0.057 past
        // 0.5.
        Assert.StartsWith("0:51 0.5625:53 1.0625:55 1.5:56", Column(-80));     // 0.557 and 1.057 s: to the next step
        // 0.943 is 0.0055 past 0.9375 (15 steps).
        Assert.StartsWith("0:39 0.9375:34 2:39", Column(-60));                // 0.943 s: to the step before
    }

    [Fact]
    public void FSetsTheGroupInPitchOrder()
    {
        // at 0 s notes 51 and 39 (the higher to the right), at 0.5 s note 53 alone
        Edit(Box(-90, -0.1f, -30, 0.6f) + "key F;wait 0.3");
        // The group moved to the field's right: the higher 51 at 80, 39 next to it at 60.
        Assert.Equal("0:51 0.5:53", Column(80));
        Assert.Equal("0:39", Column(60));
        // The note at x 80 now belongs to Track9.
        Assert.Equal("Track9", Notes.EditNotePool.First(n => n.SEID.Contains(53)).transform.parent.name);
    }

    [Fact]
    public void XCCopiesTheGroupAndXVPastesIt()
    {
        string output = Edit("tap " + At(-80, 1) + ";click NoteTypeBtn2;click AddVauleBtn1;click AddVauleBtn1;" + Box(-90, 0.4f, -70, 1.2f)
            + "key X+C;wait 0.3;key X+V;wait 0.3;key X+V;wait 0.3;click UI/ModeButtons/LoadMidiBtn;wait 1;show");
        Assert.Contains("UI/UI_LoadMidi/Track1/Count: 34", output);     // one paste: it empties the copy
        Assert.StartsWith("0:51 0.5:53 0.5:53 1:55 1:55 1.5:56", Column(-80));
        // the arrow set at 180° and its paste
        Assert.Equal(new[] { 180f, 180f }, Notes.EditNotePool.Where(n => n.MyNoteType == NoteDate.NoteType.ArrowNote).Select(n => n.ArrowNoteAngle));
    }

    [Fact]
    public void TheAssistPageSetsBpmGridlinesAlignmentGridOffsetAndShiftsThePattern()
    {
        // a cold start of a player with the first start's five slots (the Player loads the game's data before the scene), the
        // editor on the first slot (as SelectSong leaves it)
        string data = Path.Combine(Path.GetTempPath(), "game-midigroup-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        // G_SongCount of 5 gives the cold start its five song slots.
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"G_SongCount\": 5}");
        GameDate.InitialLoad = true; GameDate.UseBasicSong = false; GameDate.SongID = 0;
        string menu = "click UI/UIMenu_Edit/UI_Menu/UI_Aid;wait 1;";       // the menu, once open, stays open
        string keys = "click UINumberInput/MessageBox/UIBnt_Number", ok = "click UINumberInput/MessageBox/UIBnt_OK;wait 1;", value = "click UIValueInput/MessageBox/UIBnt_";
        string output = Edit("click UI/UIMenu_Edit/UI_Menu;wait 1;" + menu + "show;click UIBnt_BPMSet;wait 1;" + keys + "2;" + keys + "0;" + ok + "show;wait 2;"
            + menu + "click UIBnt_BPMSet;wait 1;" + keys + "1;" + keys + "4;" + keys + "0;" + ok
            + menu + "show;click GridlinesSetBtn1;click UIBnt_GridlinesAlign;show;click UIAidePage/MessageBox/UIBnt_Close;wait 1;"
            + Box(-90, 0.4f, -70, 1.2f) + "key A;wait 0.3;key Escape;wait 0.3;"
            + menu + "click UIBnt_GridlinesAdj;wait 1;" + value + "Add;" + value + "Add;show;" + value + "OK;wait 1;"
            + menu + "click UIBnt_NoteTimeAdj;wait 1;" + value + "Sub;" + value + "Sub;" + value + "OK;wait 1", data);
        var shows = output.Split("scene: AudioGame_EditMidi\n");
        Assert.Contains("MessageBox/BPMText: 120", shows[2]);                          // the MIDI data's BPM
        // The first value keyed in, 20, is refused.
        Assert.Contains("RewardMessageBox/Message: The BPM must be greater than 30.", shows[3]);
        Assert.Contains("MessageBox/BPMText: 140", shows[4]);
        Assert.Contains("MessageBox/BeatText: 1/16 Beat", shows[5]);                    // from 1/8
        // Two Adds of 0.001 s each.
        Assert.Contains("UIValueInput/MessageBox/ValueText: + 0.002 s", shows[6]);
        Assert.Equal(140f, PlayerPrefs.GetFloat("SongDate_0_BPM"));
        // The offset of 0.002 s is saved as the song's start position.
        Assert.Equal(0.002f, PlayerPrefs.GetFloat("SongDate_0_MusicStartPos"), 4);
        Assert.False(Editor.GridlineContainer.activeSelf);
        // 0.5 and 1 s on the 1/16 grid of 140 BPM (60/140/16 s): 0.5089 and 0.9911 s, then the whole pattern 0.002 s earlier
        Assert.StartsWith("-0.002:51 0.5069:53 0.9891:55 1.498:56", Column(-80));
    }

    /// <summary>
    /// First throws when no note of that id lies within 0.001 s, so a wrong id or time fails the
    /// test at once.
    /// </summary>
    static Note Id(int id, float time) { return Notes.EditNotePool.First(n => n.ID == id && Math.Abs(n.MusicTime - time) < 0.001f); }

    [Fact]
    public void GroupOperationsKeepTheGroupsSpacingAndEachMergedSoundsTime()
    {
        // two notes 20 apart pushed left twice: the second push stops at the field's edge (-100), the spacing kept
        Edit(Box(-90, -0.1f, -50, 0.1f) + "key LeftArrow;wait 0.3;key LeftArrow;wait 0.3;key Escape;wait 0.3");
        // The two notes start at -80 and -60. The first push takes them to -100 and -80, and the
        // second does not move them.
        Assert.Equal("0:51", Column(-100));
        Assert.StartsWith("0:39 ", Column(-80));

        // a merge pads a note's sound times to its sounds (or cuts them), then adds each later note's at its distance
        Note a = Id(53, 0.5f), b = Id(55, 1), c = Id(56, 1.5f);
        a.SETime.AddRange(new[] { 0f, 0.3f });
        b.SEID.Add(62);
        Editor.NoteGroups.Clear();
        Editor.NoteGroups.AddRange(new[] { c, a, b });
        Editor.GroupsMergeNote();
        // a's three sound times are cut to its one sound (0). b's single time is padded to its two
        // sounds, and both are set at b's distance, 0.5. c is added at 1. The result is ordered by
        // time, not by the order in the group.
        Assert.Equal(new[] { 53, 55, 62, 56 }, a.SEID);
        Assert.Equal(new[] { 0f, 0.5f, 0.5f, 1f }, a.SETime);
        Assert.False(b.gameObject.activeSelf || c.gameObject.activeSelf);

        // in pitch order a second note of the same pitch and time goes to the far right (100)
        var twin = Notes.AddNote(new NoteDate(Id(34, 1)));
        Editor.NoteGroups.Clear();
        Editor.NoteGroups.AddRange(new[] { Id(34, 1), twin, Id(39, 2) });
        Editor.GroupsPitchArray();
        Assert.Equal(new[] { 80f, 100f, 80f }, Editor.NoteGroups.Select(n => n.transform.position.x));
    }

    [Fact]
    public void BeatAlignmentTakesTheNearestStepFromTheGridOffsetAndSpacesDragChainsByAStep()
    {
        Edit("wait 0.1");
        // 120 BPM, 1/8 beat: steps of 0.0625 s from the offset 0.01 s
        Editor.GridOffset = 0.01f;
        Note a = Id(53, 0.5f), b = Id(55, 1);
        a.MusicTime = 0.53f;                                   // 0.02 past 0.51: back
        b.MusicTime = 1.05f;                                   // 0.04 past 1.01: on to 1.0725
        Editor.NoteGroups.Clear();
        Editor.NoteGroups.AddRange(new[] { a, b });
        Editor.GroupsFastAlignBeat();
        Assert.Equal(new[] { 0.51f, 1.0725f }, new[] { a.MusicTime, b.MusicTime }.Select(t => (float)Math.Round(t, 4)));
        // A note's z is its time times GameDate.AudioGame_DownSpeed.
        Assert.Equal(1.0725f * GameDate.AudioGame_DownSpeed, b.transform.position.z, 2);

        // the whole pattern, from the offset 0: a drag note after a drag note lies one step after it
        Editor.GridOffset = 0;
        Notes.EditNotePool_TypeChange(Id(56, 1.5f), NoteDate.NoteType.DragNote);
        Notes.EditNotePool_TypeChange(Id(53, 2), NoteDate.NoteType.DragNote);
        Editor.FastAlignBeat();
        // 0.51 goes to 0.5 (8 steps) and 1.0725 to 1.0625 (17 steps). The drag note at 2 s goes to
        // 1.5625, one step after the drag note at 1.5.
        Assert.StartsWith("0:51 0.5:53 1.0625:55 1.5:56 1.5625:53 2.5:55", Column(-80));
    }
}
