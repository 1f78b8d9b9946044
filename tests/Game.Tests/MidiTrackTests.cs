/*
 * Drives the MIDI edit scene with scripted command strings and checks the printed UI state and the
 * text files the panel writes. Most tests build a script from the shared prefixes and run it
 * through Editor, which copies out and deletes the files named even when the run throws. The tests
 * then assert on Play's output and that captured text. The round-trip test runs the game itself
 * with its own temporary data directory, and afterwards tears the runtime down so later tests
 * start from an empty scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The MIDI editor's track panel (`--scene AudioGame_EditMidi`, LoadMidi mode) and the MIDI data tool's ConvertAllPatterns.
/// Files the tests write into the output's StreamingAssets use ids no shipped file uses (MidiData01/04, TrackData04) and
/// are deleted after.
/// </summary>
public class MidiTrackTests
{
    const string Panel = "wait 3;click UI/ModeButtons/LoadMidiBtn;wait 1;";
    const string Load = Panel + "click UI/UI_LoadMidi/GetMidiTrack;wait 0.5;";
    /// <summary>
    /// Leaves the panel's id at 4 (LoadMidiText reads 原曲:4 after it), so GetMidiTrack and
    /// ExportTrack work on the 04 files.
    /// </summary>
    const string ToId4 = "key KeypadPlus;click UI/UI_LoadMidi/SetPatternIdSub;";
    static readonly string Assets = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    /// <summary>
    /// A one-track listing: BPM, Division, Beat and the song name Song, then bar:beat:tick events.
    /// Converted, E 4 at 2:1:240 gets time 2.25, which matches a 4-beat bar plus 240 of 480 ticks:
    /// 4.5 beats at half a second each.
    /// </summary>
    const string Raw = "BPM 120|Division 480|Beat 4|Song|Me\nTrack 1\nTime | Event\n1:1:0 | Tempo | BPM 120\n"
        + "1:1:0 | On Note | 1 | Note: C 4\n1:2:0 | Off Note | 1 | Note: C 4\n2:1:240 | On Note | 1 | Note: E 4\nEnd | End of track\n";

    static string Asset(string name) { return Path.Combine(Assets, name); }

    /// <summary>Runs the editor; the files named are read into `written` and deleted after, whatever the run did.</summary>
    static Play Editor(string commands, Dictionary<string, string> written = null, params string[] files)
    {
        // Run's result comes back only after the finally block has captured and deleted the files,
        // so a throwing run still leaves no test file behind.
        try { return new Play().Run(commands, "--scene", "AudioGame_EditMidi"); }
        finally
        {
            foreach (var f in files)
            {
                // A file the run never wrote is left out of written, so the later lookup throws
                // and fails the test.
                if (written != null && File.Exists(Asset(f))) written[f] = File.ReadAllText(Asset(f));
                // File.Delete does nothing for a missing file, so every name can be listed whether
                // or not the run created it.
                File.Delete(Asset(f));
            }
        }
    }

    [Fact]
    public void KeypadAndSetPatternIdPickTheMidiDataThatGetMidiTrackLoads()
    {
        File.WriteAllText(Asset("MidiData/MidiData04.txt"), Raw);
        // The first show runs before the load so it captures the id text; the second shows the
        // tracks loaded from Raw.
        var play = Editor(Panel + ToId4 + "show;click UI/UI_LoadMidi/GetMidiTrack;wait 0.5;show", null, "MidiData/MidiData04.txt");
        Assert.Contains("UI/UI_LoadMidi/LoadMidiText: 原曲:4", play.Output);
        Assert.Equal("UI/UI_SongName: Song", play.Last("UI_SongName"));
        Assert.Equal("UI/UI_LoadMidi/Track1/Count: 2", play.Last("Track1/Count"));
        Assert.Equal("UI/UI_LoadMidi/Track15/Count: 1", play.Last("Track15/Count"));
    }

    [Fact]
    public void SourceTrackButtonHidesItsNotes()
    {
        // The script leaves for Edit mode and comes back to LoadMidi, and the counts are read
        // after that: source track 1's notes are gone while track 2 keeps its 16.
        var play = Editor(Load + "click UI/UI_LoadMidi/OnOrgTrackSwitch;click UI/UI_LoadMidi/OrgTracks/OrgTrack1;"
            + "click UI/ModeButtons/EditBtn;wait 1;click UI/ModeButtons/LoadMidiBtn;wait 1;show");
        Assert.Contains("OrgTracks/OrgTrack1/Text: 1:False", play.Output);
        Assert.Contains("OrgTracks/OrgTrack2/Text: 2:True", play.Output);
        Assert.Equal("UI/UI_LoadMidi/Track1/Count: 0", play.Last("Track1/Count"));
        Assert.Equal("UI/UI_LoadMidi/Track2/Count: 16", play.Last("Track2/Count"));
    }

    [Fact]
    public void TrackButtonsHideATrackAndSwapTwo()
    {
        // Track5 ends with 32 notes and Track3 with none, so clicking the two track buttons one
        // after the other moved Track3's notes into Track5.
        var play = Editor(Load + "click UI/UI_LoadMidi/Track2/OnTrackBtn;click UI/UI_LoadMidi/Track3;click UI/UI_LoadMidi/Track5;show");
        Assert.Contains("UI/UI_LoadMidi/Track2/On: False", play.Output);
        Assert.Equal("UI/UI_LoadMidi/Track2/Count: 0", play.Last("Track2/Count"));
        Assert.Equal("UI/UI_LoadMidi/Track3/Count: 0", play.Last("Track3/Count"));
        Assert.Equal("UI/UI_LoadMidi/Track5/Count: 32", play.Last("Track5/Count"));
    }

    [Fact]
    public void ExportWritesTheShownTracksAndInputTrackLoadsATrackDataFile()
    {
        var written = new Dictionary<string, string>();
        // The four SetPatternIdSub clicks step the id from 4 down to 0, so InputTrack then loads
        // the TrackData00_Ch1_D1 file named in the comment below.
        var play = Editor(Load + "click UI/UI_LoadMidi/Track2/OnTrackBtn;" + ToId4 + "click UI/UI_LoadMidi/ExportTrack;"
            + "click UI/UI_LoadMidi/SetPatternIdSub;click UI/UI_LoadMidi/SetPatternIdSub;click UI/UI_LoadMidi/SetPatternIdSub;"
            + "click UI/UI_LoadMidi/SetPatternIdSub;click UI/UI_LoadMidi/InputTrack;wait 0.5;show", written, "TrackData/TrackData04_Ch1_D1.txt");
        string[] lines = written["TrackData/TrackData04_Ch1_D1.txt"].Split('\n');
        // The header keeps BPM, division and beat, with Demo as the song name of the data
        // GetMidiTrack loaded, and each track section starts with a #number line.
        Assert.Equal(new[] { "120|480|4|Demo|Me", "#1" }, lines.Take(2));
        Assert.Equal(32 + 32, lines[2].Split(',').Length);
        Assert.DoesNotContain("|-60|", lines[2]);
        // Track 2 was hidden before the export, so its section is an empty line; track 3 holds the
        // 0|200|4|1|0 entry.
        Assert.Equal(new[] { "#2", "", "#3", "0|200|4|1|0" }, lines.Skip(3).Take(4));
        // the shipped TrackData00_Ch1_D1 (MidiData00 exported) back in its tracks
        Assert.Equal("UI/UI_LoadMidi/Track1/Count: 32", play.Last("Track1/Count"));
        Assert.Equal("UI/UI_LoadMidi/Track2/Count: 0", play.Last("Track2/Count"));
        Assert.Equal("UI/UI_LoadMidi/Track15/Count: 1", play.Last("Track15/Count"));
    }

    [Fact]
    public void ChapterAndPatternIdNameTheExportAndChapter2TurnsHoldsToTaps()
    {
        var written = new Dictionary<string, string>();
        var play = Editor(Load + ToId4 + "click UI/UI_LoadMidi/chapterSet;click UI/UI_LoadMidi/patternIdSet;"
            + "click UI/UI_LoadMidi/C2NoteLimitConvert;click UI/UI_LoadMidi/ExportTrack;wait 0.5;show", written, "TrackData/TrackData04_Ch2_D2.txt");
        Assert.Contains("UI/UI_LoadMidi/chapterText: chapter 2", play.Output);
        Assert.Contains("UI/UI_LoadMidi/patternIdText: 譜面ID:2", play.Output);
        // Against the chapter-1 export's 0|200|4|1|0, C2NoteLimitConvert turns the 4|1 fields into
        // 1|0.
        Assert.EndsWith("#3\n0|200|1|0|0\n", written["TrackData/TrackData04_Ch2_D2.txt"]);
    }

    [Fact]
    public void ConvertAllPatternsConvertsTheMidiDataListingsInPlace()
    {
        string file = Asset("MidiData/MidiData01.txt");
        string shipped = File.ReadAllText(Asset("MidiData/MidiData00.txt"));
        File.WriteAllText(file, Raw);
        string converted;
        try
        {
            // ConvertAllPatterns is reached through the GetMidiData scene's gui command.
            new Play().Run("wait 2;gui ConvertAllPatterns;wait 1", "--scene", "GetMidiData");
            converted = File.ReadAllText(file);
        }
        finally { File.Delete(file); }
        // The converted file drops the field names from the header, puts the tempo at time 0 under
        // #BPM, and lists C 4 at 0 and E 4 at 2.25 under #0.
        Assert.Equal("120|480|4|Song|Me\n#BPM\n0|120|1|1|0\n#0\n0|C 4|1|1|0,2.25|E 4|2|1|240", converted.Trim());
        // The run must leave MidiData00 exactly as it was.
        Assert.Equal(shipped, File.ReadAllText(Asset("MidiData/MidiData00.txt")));
    }

    /// <summary>Export, import, export again gives the same file; InputTrack2 rescales the times from AdjBPM_Form to AdjBPM_To.</summary>
    [Fact]
    public void MidiImportAndExportRoundTrip()
    {
        // The three exports, in order: after the first load, after re-importing that export, and
        // after InputTrack2's rescale.
        string[] files = { "TrackData/TrackData04_Ch1_D1.txt", "TrackData/TrackData04_Ch1_D2.txt", "TrackData/TrackData04_Ch1.txt" };
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        PlayerPrefs.Reload();
        // A snapshot of the count, so the run can be required to raise no new exceptions.
        int errors = Runtime.ExceptionCount;
        string B = "click UI/UI_LoadMidi/";
        // Looks pairs the script with actions; the single action goes with the single look step
        // and sets the rescale from 120 to 240 BPM just before InputTrack2.
        var commands = new Looks(Load + ToId4 + B + "ExportTrack;" + B + "InputTrack;" + B + "patternIdSet;" + B + "ExportTrack;look;"
            + B + "InputTrack2;" + B + "patternIdSet;" + B + "ExportTrack;wait 0.5", new Action[] { () =>
            {
                var main = UnityEngine.Object.FindObjectOfType<Main_MusicGame01_EditMidi>();
                main.AdjBPM_Form = 120;
                main.AdjBPM_To = 240;
            } });
        string[] text;
        try
        {
            Assert.Equal(0, MainThread.Run(() => GamePlayer.Run(new[] { "--data", Application.persistentDataPath, "--scene", "AudioGame_EditMidi" }, commands, new StringWriter())));
            Assert.Equal(errors, Runtime.ExceptionCount);
            text = files.Select(f => File.ReadAllText(Asset(f))).ToArray();
        }
        finally
        {
            foreach (var f in files) File.Delete(Asset(f));
            // Every live object is destroyed on the main thread before the runtime is reset.
            MainThread.Run(() => { foreach (var g in Runtime.LiveObjects()) UnityEngine.Object.DestroyImmediate(g); return 0; });
            Runtime.Reset();
            Runtime.Output = Console.Out;
        }
        Assert.Equal(text[0], text[1]);
        // at twice the BPM each note comes at half its time; the BPM marker's hold (x 200) halves too
        string half = string.Join("\n", text[0].Split('\n').Select((line, i) => i == 0 || line.StartsWith("#") || line == "" ? line
            : string.Join(",", line.Split(',').Select(note =>
            {
                var f = note.Split('|');
                f[0] = (float.Parse(f[0]) / 2).ToString();
                // Only the marker entry's hold field is halved as well. Example: 0|200|4|1|0
                // becomes 0|200|4|0.5|0, and a note at time 2 moves to 1.
                if (f[1] == "200" && f[2] == "4") f[3] = (float.Parse(f[3]) / 2).ToString();
                return string.Join("|", f);
            }))));
        Assert.Equal(half, text[2]);
        Assert.Contains("|200|4|0.5|", text[2]);
    }
}
