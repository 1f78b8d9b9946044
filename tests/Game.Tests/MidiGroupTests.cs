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
    public void Dispose() { GameDate.MidiMode = false; GameDate.BPM = 0; StageData.BPM = 100; }

    const string Loaded = "wait 3;click UI/ModeButtons/LoadMidiBtn;wait 1;click UI/UI_LoadMidi/GetMidiTrack;wait 1;click UI/ModeButtons/EditBtn;wait 1;";

    static string At(float x, float t) { return string.Format(CultureInfo.InvariantCulture, "{0} {1}", 960 + 3.6f * x, 180 + 630 * t); }

    /// <summary>A drag from (x1, t1) to (x2, t2): the notes of the tracks and times inside become the group.</summary>
    static string Box(float x1, float t1, float x2, float t2) { return "press " + At(x1, t1) + ";move " + At((x1 + x2) / 2, (t1 + t2) / 2) + ";move " + At(x2, t2) + ";release;wait 0.3;"; }

    static string Edit(string commands, string data = null)
    {
        data = data ?? Path.Combine(Path.GetTempPath(), "game-midigroup-" + Guid.NewGuid().ToString("N"));
        return SelectSongTests.Here(data, Loaded + commands, "--scene", "AudioGame_EditMidi", "--screen", "1920", "1080");
    }

    static Main_MusicGame01_EditMidi Editor { get { return UnityEngine.Object.FindObjectOfType<Main_MusicGame01_EditMidi>(); } }
    static CreationNotes_EditMidi Notes { get { return UnityEngine.Object.FindObjectOfType<CreationNotes_EditMidi>(); } }

    /// <summary>The notes of the pool near x, as "time:ids" (ids of merged notes joined by '/').</summary>
    static string Column(float x)
    {
        return string.Join(" ", Notes.EditNotePool.Where(n => Math.Abs(n.transform.position.x - x) < 1)
            .Select(n => Math.Round(n.MusicTime, 4).ToString(CultureInfo.InvariantCulture) + ":" + string.Join("/", n.SEID)));
    }

    static string Dump()
    {
        return string.Join("\n", Notes.EditNotePool.Select(n => n.MyNoteType + " " + n.transform.position.x + " " + Math.Round(n.MusicTime, 4).ToString(CultureInfo.InvariantCulture) + " " + string.Join("/", n.SEID) + " [" + string.Join("/", n.SETime) + "] " + n.transform.parent.name));
    }

    [Fact]
    public void ABoxedGroupIsDeletedAndAnotherMovesAcrossAndAlongWithItsBox()
    {
        // track 2's note at 1 s deleted; track 1's notes at 0.5 and 1 s moved one track right and 2000 along (11.43 s)
        string output = Edit(Box(-58, 0.9f, -42, 1.1f) + "key Delete;wait 0.3;" + Box(-90, 0.4f, -70, 1.2f)
            + "key RightArrow;wait 0.3;key Keypad9;wait 0.3;click UI/ModeButtons/LoadMidiBtn;wait 1;show");
        Assert.Contains("UI/UI_LoadMidi/Track1/Count: 30", output);
        Assert.Contains("UI/UI_LoadMidi/Track2/Count: 17", output);
        Assert.Equal("0:51 1.5:56 2:53", Column(-80).Substring(0, 16));
        Assert.StartsWith("0:39 2:39 3:34", Column(-60));
        Assert.Contains("11:34 11.9286:53 12:39 12.4286:55 13:34", Column(-60));
        Assert.Equal("(-60.0, 0.0, 2140.0)", Editor.UI_SelectionGroups.transform.position.ToString());   // the box went with them
    }

    [Fact]
    public void GSelectsEveryNoteFromTheChosenOneOnAndTheGroupTakesAType()
    {
        Edit("tap " + At(-80, 1) + ";wait 0.3;key G;wait 0.3;click GroupsSetType1;wait 0.3");
        var types = Notes.EditNotePool.Where(n => n.transform.position.x < 200).Select(n => n.MusicTime < 1 ? "before " + n.MyNoteType : "after " + n.MyNoteType);
        Assert.Equal(new[] { "after DragNote", "before Normal" }, types.Distinct().OrderBy(t => t));
        Assert.Equal(77, types.Count(t => t == "after DragNote"));
    }

    [Fact]
    public void MMergesTheGroupIntoItsFirstNoteAndTheButtonMergesNotesOfOneTime()
    {
        Edit(Box(-90, 0.4f, -70, 1.2f) + "key M;wait 0.3;key Escape;wait 0.3;" + Box(-90, -0.1f, -50, 0.1f) + "click GroupsMergeNote_TimeSame;wait 0.3");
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
        Assert.StartsWith("0:51 0.5625:53 1.0625:55 1.5:56", Column(-80));     // 0.557 and 1.057 s: to the next step
        Assert.StartsWith("0:39 0.9375:34 2:39", Column(-60));                // 0.943 s: to the step before
    }

    [Fact]
    public void FSetsTheGroupInPitchOrder()
    {
        // at 0 s notes 51 and 39 (the higher to the right), at 0.5 s note 53 alone
        Edit(Box(-90, -0.1f, -30, 0.6f) + "key F;wait 0.3");
        Assert.Equal("0:51 0.5:53", Column(80));
        Assert.Equal("0:39", Column(60));
        Assert.Equal("Track9", Notes.EditNotePool.First(n => n.SEID.Contains(53)).transform.parent.name);
    }

    [Fact]
    public void XCCopiesTheGroupAndXVPastesIt()
    {
        string output = Edit(Box(-90, 0.4f, -70, 1.2f) + "key X+C;wait 0.3;key X+V;wait 0.3;key X+V;wait 0.3;click UI/ModeButtons/LoadMidiBtn;wait 1;show");
        Assert.Contains("UI/UI_LoadMidi/Track1/Count: 34", output);     // one paste: it empties the copy
        Assert.StartsWith("0:51 0.5:53 0.5:53 1:55 1:55 1.5:56", Column(-80));
    }
}
