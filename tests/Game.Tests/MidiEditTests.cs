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
    public void Dispose() { SelectSongTests.EndRun(); GameDate.chapter = 1; GameDate.Difficulty = 1; GameDate.AutoPlay = false; }

    const string Loaded = "wait 3;click UI/ModeButtons/LoadMidiBtn;wait 1;click UI/UI_LoadMidi/GetMidiTrack;wait 1;click UI/ModeButtons/EditBtn;wait 1;";
    const string Menu = "click UI/UIMenu_Edit/UI_Menu;wait 0.5;", Item = "click UI/UIMenu_Edit/UI_Menu/", Box = "click MessageBox_Store/MessageBox/UIBnt_";

    static CreationNotes_EditMidi Notes { get { return UnityEngine.Object.FindObjectOfType<CreationNotes_EditMidi>(); } }
    static Main_MusicGame01_EditMidi Editor { get { return UnityEngine.Object.FindObjectOfType<Main_MusicGame01_EditMidi>(); } }

    static string Run(string commands, params string[] options)
    {
        string data = Path.Combine(Path.GetTempPath(), "game-midiedit-" + Guid.NewGuid().ToString("N"));
        return SelectSongTests.Here(data, commands, new[] { "--scene", "AudioGame_EditMidi" }.Concat(options).ToArray());
    }

    /// <summary>The screen point of the field at x, `t` seconds after time 0.</summary>
    static string At(float x, float t) { return string.Format(CultureInfo.InvariantCulture, "{0} {1}", 960 + 3.6f * x, 180 + 630 * t); }

    /// <summary>The notes at that x and time (rounded to 0.01 s), as type:sound ids.</summary>
    static string[] NotesAt(float x, float t)
    {
        return Notes.EditNotePool.Where(n => Math.Abs(n.transform.position.x - x) < 0.5f && Math.Abs(n.MusicTime - t) < 0.005f)
            .Select(n => n.MyNoteType + ":" + string.Join("+", n.SEID)).ToArray();
    }

    static string[] Times(string output) { return output.Split('\n').Where(l => l.StartsWith("UI/UI_time: ")).Select(l => l.Substring(12, 8)).ToArray(); }

    [Fact]
    public void TheTimeMovesByTheTimeLineButtonsWheelAndKeys()
    {
        string output = Run(Loaded + "press 1845 896;wait 1;release;show;press 1845 540;move 1845 648;release;show;press 1845 184;wait 1;release;show"
            + ";wheel 0.5;show;wheel -0.5;show;key UpArrow;show;key DownArrow;show;key End;show;key Home;show;key PageUp;show;key PageDown;show"
            + ";click UI_ToEndTime;show;click UI_ToStartTime;show;click UI/ModeButtons/AutoPlayBtn;wait 1;click UI/ModeButtons/AutoPlayBtn;wait 1"
            + ";key PageUp;show;key PageDown;show;key End;show");
        Assert.Equal(new[] { "00:00.81", "00:03.31", "00:02.50", "00:15.00", "00:02.50", "00:02.67", "00:02.50", "00:15.75", "00:00.00",
            "00:15.75", "00:00.00", "00:15.75", "00:00.00", "00:01.02", "00:00.00", "00:15.75" }, Times(output));
        Assert.Equal(28f, Editor.UI_Point.transform.localPosition.y, 2);   // the point rides the line: -28 at 0, 28 at the end
    }
}
