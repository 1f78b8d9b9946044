/*
 * Drives the Player out of process through Play, from the title to the chapter selection, and
 * checks the printed scene changes, click paths and show dumps, the analytics in the engine log
 * and the saved PlayerPrefs.json. Seeded writes saved values before the first start, while
 * WithSongs and AddSong put two-second WAV songs into slots. A Play object reused across runs
 * keeps its data folder, so a second Run starts from what the first one saved.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xunit;

public class SelectChapterTests
{
    /// <summary>
    /// Waits out the title, taps the logo and waits for the chapter selection; every test starts
    /// its commands with it.
    /// </summary>
    public const string ToChapters = "wait 8;click UI_GameLogo;wait 4";

    /// <summary>A new player whose saved values are set before the first start.</summary>
    public static Play Seeded(Dictionary<string, object> prefs)
    {
        var play = new Play();
        Directory.CreateDirectory(play.Data);
        // The file exists before the Player first runs, so its very first start already reads
        // these values.
        File.WriteAllText(Path.Combine(play.Data, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
        return play;
    }

    /// <summary>A new player with that many own songs saved (short WAVs in the data folder: the suite plays them).</summary>
    static Play WithSongs(int count)
    {
        // An empty saved file is needed even with no values: AddSong goes through Play.SetPref,
        // which reads PlayerPrefs.json and needs it to exist.
        var play = Seeded(new Dictionary<string, object>());
        for (int i = 0; i < count; i++) AddSong(play, i);
        return play;
    }

    static void AddSong(Play play, int slot)
    {
        string path = Path.Combine(play.Data, "Songs", "song" + slot + ".wav");
        Play.Wav(path, 2);
        // The slot is saved as SongDate_<slot>_SongPath pointing at the new WAV under the data
        // folder's Songs.
        play.SetPref("SongDate_" + slot + "_SongPath", path);
    }

    [Fact]
    public void BeatAndRhythmCardsOpenTheirSongLists()
    {
        var play = new Play().Run(ToChapters + ";click Card_Beat;wait 1;click SpinModeBtn;wait 2");
        Assert.EndsWith("scene: SelectSong", play.Output.Trim());
        Assert.Contains("analytics: InMode Mode=Beat2", play.Log);

        play.Run(ToChapters + ";click Card_Rhythm;wait 2");
        Assert.EndsWith("scene: SelectSong_Midi", play.Output.Trim());
        Assert.Contains("Mode=Rhythm1", play.Log);
    }

    [Fact]
    public void ArrowsSwitchTheCardTheModePanelOpensOn()
    {
        // After one right arrow the Beat card's click opens the mode panel under Card_Story; after
        // going back and two left arrows it opens under Card_Suite.
        var play = new Play().Run(ToChapters + ";click R_Bnt;wait 0.5;click Card_Beat;wait 1;show;click ModeSetBackBtn;wait 1;click L_Bnt;wait 0.5;click L_Bnt;wait 0.5;click Card_Beat;wait 1;show");
        Assert.Contains("click: Main_SelectChapter/Chapters/Card_Story/ModeSetRoot/ModeSet/classicModeBtn", play.Output);
        Assert.Contains("click: Main_SelectChapter/Chapters/Card_Suite/ModeSetRoot/ModeSet/classicModeBtn", play.Output);
    }

    [Fact]
    public void SuiteNeedsFiveSongsThenStartsTheChapterGameWithItsSettings()
    {
        // With four songs the Suite card stays locked and shows no mode button.
        var play = WithSongs(4).Run(ToChapters + ";show;click Card_Suite;wait 1;show");
        Assert.Contains("SuiteModeLockText1: Unlock 5 songs", play.Output);
        Assert.DoesNotContain("classicModeBtn", play.Output);

        AddSong(play, 4);
        // The fifth song is added between runs; the suite count reads 4, then 3 after the press
        // and release, and the speed clicks leave the saved speed level at 4.
        play.Run(ToChapters + ";click SuiteCount1;wait 0.5;show;press 960 540;wait 0.3;release;show;click Speed1;click Speed1;click Speed2;"
            + "click UI_Menu/UI_Menu;click UI_Set;wait 1;click Close_Bnt;wait 1;click Card_Suite;wait 1;click classicModeBtn;wait 2");
        Assert.Contains("SuiteCountText1: 4", play.Output);
        Assert.EndsWith("SuiteCountText1: 3", play.Last("SuiteCountText1: "));
        Assert.Equal(4, play.Prefs("AudioGame_SpeedLv").GetInt32());
        Assert.EndsWith("scene: AudioGame_01-1", play.Output.Trim());
        Assert.Contains("Mode=Suite1", play.Log);
    }

    [Fact]
    public void StoryCardPlaysTheIntroTheFirstTimeThenGoesStraightToTheChapter()
    {
        var play = new Play().Run(ToChapters + ";click Card_Story;wait 2;click UI_SKIP;wait 1");
        Assert.EndsWith("scene: StartVideo\nscene: Chapter1", play.Output.Trim());
        // Seeing the intro saves Chapter1_StartStory as 0, which is why the next run skips the
        // video.
        Assert.Equal(0, play.Prefs("Chapter1_StartStory").GetInt32());

        play.Run(ToChapters + ";click Card_Story;wait 2");
        Assert.EndsWith("scene: SelectChapter\nscene: Chapter1", play.Output.Trim());
    }

    [Fact]
    public void MenuOpensTheStoreAndAchievementsAndGoesBackToTheTitle()
    {
        var play = new Play().Run(ToChapters + ";click UI_Menu/UI_Menu;show;click UI_Store;wait 1");
        // On the default platform the menu has no calibrate button; the Android test below finds
        // one.
        Assert.DoesNotContain("UI_Calibrate", play.Output);
        Assert.EndsWith("scene: AppStore", play.Output.Trim());

        play.Run(ToChapters + ";click UI_Menu/UI_Menu;click UI_Rank;wait 0.5;show;click UIBnt_Close;wait 0.5;click UI_Back;wait 1");
        Assert.Contains("click: Main_SelectChapter/UI_GoogleAchievement/MessageBox/UIBnt_Achievement", play.Output);
        Assert.EndsWith("scene: TitleScreen", play.Output.Trim());
    }

    [Fact]
    public void AndroidMenuShowsAchievementsAndCalibrates()
    {
        var play = new Play().Run(ToChapters + ";click UI_Menu/UI_Menu;click UI_Rank;wait 0.5;click UIBnt_Achievement;click UIBnt_Close;wait 0.5;click UI_Calibrate;wait 1", "--platform", "Android");
        Assert.Contains("achievements: none", play.Output);
        Assert.EndsWith("scene: AudioGame_Calibrate", play.Output.Trim());
    }

    [Fact]
    public void StaffAndIntroButtonsAppearOnceTheirStoriesWereSeen()
    {
        var play = new Play().Run(ToChapters + ";show");
        Assert.DoesNotContain("UI_Staff", play.Output);
        Assert.DoesNotContain("UI_StartVideo", play.Output);

        // Both story flags saved as 0, the value the intro leaves, make the staff and intro
        // buttons appear.
        play = Seeded(new Dictionary<string, object> { ["Chapter1_EndStory"] = 0, ["Chapter1_StartStory"] = 0 });
        play.Run(ToChapters + ";click UI_Staff;wait 1");
        Assert.EndsWith("scene: Staff", play.Output.Trim());
        play.Run(ToChapters + ";click UI_StartVideo;wait 1;click UI_SKIP;wait 1");
        Assert.EndsWith("scene: StartVideo\nscene: SelectChapter", play.Output.Trim());
    }

    [Fact]
    public void EscapeAsksToQuit()
    {
        // Escape, Cancel, Escape again, then OK: the first dialog is dismissed and the second
        // quits.
        var play = new Play().Run(ToChapters + ";key Escape;wait 1;show;click UIBnt_Cancel;wait 1;key Escape;wait 1;click UIBnt_OK;wait 1");
        Assert.Contains("MessageBox_Quit/MessageBox/MessageText: Quit the game?", play.Output);
        Assert.EndsWith("quit", play.Output.Trim());
    }

    [Fact]
    public void CountersShowTheSavedGemsCrystalsAndSongSlots()
    {
        // The short first run makes the player's data, so the counters can then be changed in the
        // file between runs.
        var play = WithSongs(3).Run("wait 1.5");
        play.SetPref("Gem", 123456);
        play.SetPref("Crystal", 42);
        play.Run(ToChapters + ";show");
        // A saved Gem of 123456 shows as 99999, while 42 crystals show as they are.
        Assert.Contains("UI_Gem: X 99999", play.Output);
        Assert.Contains("UI_Crystal: X 42", play.Output);
        Assert.Contains("UI_Slot_G: X 4", play.Output);
    }
}
