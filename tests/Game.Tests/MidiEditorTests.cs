/*
 * Runs the Player through Play's command scripts and checks the printed output or a file it
 * leaves. The first two runs drive the MIDI editor scene: its track panel lists empty tracks, Quit
 * then Cancel still ends in SelectSong, and auto play moves the clock until stopping puts it back
 * at 00:00.00. The third writes a MIDI text listing into the run's data folder, walks the
 * GetMidiData file dialog to it and reads the file back.
 */
using System.IO;
using Xunit;

public class MidiEditorTests
{
    [Fact]
    public void EditorStartsInEditModeOpensTheTrackPanelAndQuitsToSelectSong()
    {
        var play = new Play().Run("wait 3;click UI/ModeButtons/LoadMidiBtn;wait 1;show;click UI/ModeButtons/EditBtn;wait 1;"
            + "click UI/UIMenu_Edit/UI_Menu;wait 1;click UI/UIMenu_Edit/UI_Menu/UI_Quit;wait 1;click UI/MessageBox_Store/MessageBox/UIBnt_Cancel;wait 4",
            "--scene", "AudioGame_EditMidi");
        Assert.Contains("UI/UI_LoadMidi/Track19/Count: 0", play.Output);
        Assert.Contains("LoadMidiText: 原曲:0", play.Output);
        Assert.Contains("scene: SelectSong", play.Output);
    }

    [Fact]
    public void AutoPlayRunsTheTimeAndStoppingReturnsToWhereItStarted()
    {
        var play = new Play().Run("wait 3;click UI/ModeButtons/AutoPlayBtn;wait 2;show;click UI/ModeButtons/AutoPlayBtn;wait 1;show",
            "--scene", "AudioGame_EditMidi");
        Assert.Contains("UI/UI_time: 00:02.", play.Output);
        Assert.Equal("UI/UI_time: 00:00.00 / 10:00", play.Last("UI/UI_time:"));
    }

    [Fact]
    public void GetDataAndSaveConvertsTheChosenMidiListingInPlace()
    {
        var play = new Play();
        Directory.CreateDirectory(play.Data);
        string file = Path.Combine(play.Data, "song.txt");
        File.WriteAllText(file, "BPM 120|Division 480|Beat 4|Song|Me\nTrack 1\nTime | Event\n1:1:0 | Tempo | BPM 120\n"
            + "1:1:0 | On Note | 1 | Note: C 4\n1:2:0 | Off Note | 1 | Note: C 4\n2:1:240 | On Note | 1 | Note: E 4\nEnd | End of track\n");
        string dir = Path.GetFileName(play.Data);
        string walk = "";
        foreach (var part in Path.GetDirectoryName(play.Data).Split('/', System.StringSplitOptions.RemoveEmptyEntries))
            walk += "gui " + part + ";wait 0.3;gui " + part + ";wait 0.3;";
        play.Run("wait 2;gui GetData&Save;wait 1;gui /;wait 0.5;" + walk + "gui " + dir + ";wait 0.3;gui " + dir + ";wait 0.5;gui song.txt;wait 0.5;gui OK;wait 1",
            "--scene", "GetMidiData");
        // Only the two On Note events become notes. At 120 BPM a beat is 0.5 s and Division 480
        // gives 480 ticks to a beat, so 2:1:240 is 4 beats plus 240/480 of a beat: 2 s + 0.25 s =
        // 2.25.
        Assert.Equal("120|480|4|Song|Me\n#BPM\n0|120|1|1|0\n#0\n0|C 4|1|1|0,2.25|E 4|2|1|240", File.ReadAllText(file).Replace("\r", "").Trim());
    }
}
