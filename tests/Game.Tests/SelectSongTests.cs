/*
 * Tests the song selection scene: importing own songs on Windows and Android, preview, difficulty
 * cycling, time trimming, pattern settings, crystal purchases, deleting slots and leaving. Most
 * tests run the Player out of process through Play with --scene SelectSong; those that must read
 * engine objects afterwards, such as Main_SelectSong or GameDate, run it in this process through
 * Here. EndRun, called by Here before each run and by Dispose after each test, destroys what an
 * earlier in-process run left. SelectSongRuleTests calls the song data classes directly on a new
 * data folder set up by Fresh.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The scene is entered with --scene SelectSong after a first start has made the player's data (5 song slots, 200 Crystal);
// once SelectChapter is in the build the same jobs run from the start through SelectChapter → Beat.
public class SelectSongTests : IDisposable
{
    /// <summary>
    /// After each test, what its in-process runs left (for the test to look at) ends as at a player's exit: a later start in
    /// this process only forgets the objects, and a SelectSong left subscribed to the device bridges' static events would
    /// still be called by the next scene that raises them.
    /// </summary>
    public void Dispose() { EndRun(); }

    internal static void EndRun()
    {
        // Only root objects are destroyed because destroying a parent takes its children with it;
        // Runtime.Reset then clears the engine's own state.
        foreach (var go in Runtime.LiveObjects().Where(g => g.transform.parent == null)) UnityEngine.Object.DestroyImmediate(go);
        Runtime.Reset();
    }
    /// <summary>
    /// Waits for the scene, opens the second song frame, where an imported song sits, and waits for
    /// its preview.
    /// </summary>
    const string Preview = "wait 3;click UI_SongFramePic#2;wait 3";
    /// <summary>
    /// Three clicks on the difficulty frame move the preview to Master, which a new song shows as
    /// locked.
    /// </summary>
    const string ToMaster = ";click SongInfoFrame0;click SongInfoFrame0;click SongInfoFrame0";

    /// <summary>
    /// A 1.5-second first run makes the player's data folder and saved values.
    /// </summary>
    static Play Started(params string[] options) { var play = new Play(); play.Run("wait 1.5", options); return play; }

    static Play In(Play play, string commands, params string[] options)
    {
        return play.Run(commands, new[] { "--scene", "SelectSong" }.Concat(options).ToArray());
    }

    /// <summary>The first slot filled through the file browser with Songs/tone.wav of that length.</summary>
    static Play Imported(float seconds)
    {
        var play = Started();
        Play.Wav(Path.Combine(play.Data, "Songs", "tone.wav"), seconds);
        // The gui lines answer the file browser: the Songs entry twice, then tone.wav and OK.
        return In(play, "wait 3;click UI_SongFramePic#2;wait 1;gui Songs;gui Songs;gui tone.wav;gui OK;wait 2");
    }

    /// <summary>A pattern for the first slot at that difficulty, as a finished game saves it.</summary>
    static void Pattern(Play play, int diff)
    {
        // Each of the four lists gets the two-note value "1,2," for chapter 1, song 0, stage 0,
        // level 0 and the given difficulty, which the tests below treat as a saved pattern.
        foreach (var list in new[] { "NoteList", "NotePosList", "NoteTypeList", "NoteValueList" })
            play.SetPref(list + "_C1_Song0_ST0_Lv0_Diff" + diff, "1,2,");
    }

    /// <summary>
    /// Escaping makes the part match literally.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    /// <summary>Runs the Player in this process on a fresh engine, so that the game's state can be read after it.</summary>
    internal static string Here(string data, string commands, params string[] options)
    {
        // Clearing first means this run starts without the objects or static subscriptions of an
        // earlier one.
        EndRun();
        Runtime.QuitRequested = false;
        Application.platform = RuntimePlatform.WindowsPlayer;
        var output = new StringWriter();
        var log = new StringWriter();
        Runtime.Log = log;
        // Commands become lines read from a StringReader, and unlike Play.Run no quit line is
        // added.
        try { GamePlayer.Run(new[] { "--data", data }.Concat(options).ToArray(), new StringReader(commands.Replace(";", "\n")), output); }
        finally { Runtime.Log = Console.Error; Application.platform = RuntimePlatform.WindowsPlayer; }
        Assert.False(log.ToString().Contains("exception in"), log.ToString());
        return output.ToString();
    }

    [Fact]
    public void BuiltInSongsAndSlotsScrollWithTheSlider()
    {
        string data = Started().Data;
        // from the start, after SelectChapter's quality button: its black page closes with SelectSong's load page
        string output = Here(data, SelectChapterTests.ToChapters + ";click UI_Menu/UI_Menu;click UI_Set;wait 1;click PagesBtn1;click ResolutionSet;wait 2;"
            + "click Close_Bnt;wait 1;click Card_Beat;wait 1;click classicModeBtn;wait 5;show;press 900 300;move 900 500;move 900 700;release;wait 3");
        // First Step is listed, Night Drive is not, and five slots read Empty Slot.
        Assert.Contains("Songs/SongObj(Clone)/UI_SongName: First Step", output);
        Assert.DoesNotContain("Night Drive", output);
        Assert.Equal(5, Count(output, ": Empty Slot"));
        // Main_SelectSong can still be read because Here's objects live until the next EndRun; the
        // drag from y 300 to 700 moved the slider above 0.9 and the camera below -75.
        var main = UnityEngine.Object.FindObjectOfType<Main_SelectSong>();
        Assert.True(main.SongSlider.value > 0.9f);
        Assert.True(main.MainCamera.transform.position.y < -75f);
        Assert.False(UILoadPage.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void WindowsFillsASlotThroughTheFileBrowserAndKeepsIt()
    {
        var play = In(Imported(2), "wait 3;show");
        Assert.Contains("UI_SongName#2: tone", play.Output);
        Assert.Contains("UI_Artist#2: <Artist>", play.Output);
        Assert.EndsWith("Songs/tone.wav", play.Prefs("SongDate_0_SongPath").GetString());
        // A new own song saves its unlocked difficulty as 3; buying Master raises it to 4.
        Assert.Equal(3, play.Prefs("SongDate_0_ST0_UnlockDiff").GetInt32());
    }

    [Fact]
    public void AndroidFillsASlotFromTheLibraryAndRefusesSongsOf45SecondsOrLess()
    {
        var play = Started("--platform", "Android");
        // The folders give artist Nina and album Road; a 45-second song is refused because a song
        // must be longer than 45 seconds.
        Play.Wav(Path.Combine(play.Data, "Music", "Nina", "Road", "Nina - Highway.wav"), 50);
        Play.Wav(Path.Combine(play.Data, "Music", "Short", "jingle.wav"), 45);
        string pick = ";click UI_SongFrame;wait 3;click UI_SongFrame";
        In(play, "wait 3;click UI_SongFramePic#2;wait 3;show;click Class_Album;wait 2;click UI_AlbumFrame#2;wait 3" + pick + ";wait 0.5;show;wait 2"
            + ";click UI_Back;wait 2;input SearchSongNameField high;click SearchBtn;wait 3" + pick + ";wait 3", "--platform", "Android");
        Assert.Contains("AlbumObj(Clone)/Album: Road", play.Output);
        Assert.Contains("AlbumObj(Clone)/SongCount#2: 1 songs", play.Output);
        Assert.Contains("MessageText: The song must be longer than 45 seconds.", play.Output);

        In(play, "wait 3;show", "--platform", "Android");
        Assert.Contains("UI_SongName#2: Highway", play.Output);
        Assert.Contains("UI_Artist#2: Nina", play.Output);
        Assert.Contains("UI_Length#2: Length: 00:50", play.Output);
        // One of the five slots is now filled, so four read Empty Slot.
        Assert.Equal(4, Count(play.Output, ": Empty Slot"));
    }

    [Fact]
    public void PreviewCyclesTheDifficultyAndChangesTheSpeed()
    {
        var play = In(Imported(2), Preview + ";show" + ToMaster + ";show;click SongInfoFrame0;show;click SongInfoFrame0;click SpeedSetBtn_Add;show");
        // The output is split at each scene line; chunks 2 to 5 hold the four show dumps in order.
        var shows = play.Output.Split("scene: SelectSong\n");
        Assert.Contains("Main_SelectSong/UI_SongName: tone", shows[2]);
        Assert.DoesNotContain("Lock/", shows[2]);
        Assert.Contains("Lock/UI_UnlockInfoTitle: Master Locked", shows[3]);
        // A fourth click reaches the custom difficulty, which has no pattern yet; a fifth returns
        // to an unlocked one, where the speed add makes 4.
        Assert.Contains("Lock/UI_UnlockInfoTitle: No Custom Pattern", shows[4]);
        Assert.Contains("Bnt_CreateNewPattern: Edit Pattern", shows[4]);
        Assert.DoesNotContain("Lock/", shows[5]);
        Assert.Contains("SpeedText: Speed  4", shows[5]);
    }

    [Fact]
    public void TimeModeTrimsASongOver90Seconds()
    {
        // The time panel caps the 100-second song at 01:30; the slider set to 95 saves 95 and the
        // length reads 01:35. The built-in First Step then shows no time toggle.
        var play = In(Imported(100), Preview + ";click TimeToggleButton;click TimeSetButton;wait 1;show;slide SetSlider 95;click PlayFromPoint;wait 1;show"
            + ";click OK;wait 1;show;click UI_Back;wait 2;click UI_SongFramePic;wait 3;show");
        var shows = play.Output.Split("scene: SelectSong\n");
        Assert.Contains("SetTime: Set Time : 01:30", shows[2]);
        Assert.Contains("SongTime: Now : 01:36", shows[3]);
        Assert.Contains("UI_Length: Length: 01:35", shows[4]);
        Assert.Equal(95f, play.Prefs("SongDate_0_TimeSetValue").GetSingle());
        Assert.Contains("UI_SongName: First Step", shows[5]);
        Assert.DoesNotContain("click: Main_SelectSong/TimeToggleButton", shows[5]);
    }

    [Fact]
    public void PatternSettingsSaveOnOkAndComeBackOnClose()
    {
        string open = ";click Bnt_PatternGenerateSet;wait 1";
        // The first open changes density and slide notes and keeps them with OK; the second
        // changes density but Close drops it, so the third shows LV3 from the saved 2.
        var play = In(Imported(2), Preview + open + ";click UIBnt_Density;click UIBnt_SlideNote;click UIBnt_OK;wait 1" + open + ";click UIBnt_Density;click UIBnt_Close;wait 1" + open + ";show");
        Assert.Contains("Density/DensityLv: LV3", play.Output);
        Assert.Equal(2, play.Prefs("DensityLv1_ST0").GetInt32());
        Assert.Equal(1, play.Prefs("UseSlideNote1_ST0").GetInt32());
    }

    [Fact]
    public void PlayHandsTheSongAndItsSettingsToTheChaptersGame()
    {
        var play = Imported(10);
        Here(play.Data, Preview + ";wait 2", "--scene", "SelectSong");
        var main = UnityEngine.Object.FindObjectOfType<Main_SelectSong>();
        Assert.True(main.AudioBG.time > 3f);
        // The marker rides a 114-unit bar centred on 0: at 4 s of the 10-second song, (4 / 10 -
        // 0.5) * 114 = -11.4.
        Assert.Equal((main.AudioBG.time / 10f - 0.5f) * 114f, main.UI_Point.transform.localPosition.x, 0);

        int speed = GameDate.AudioGame_SpeedLv;
        // One difficulty click makes difficulty 2, and the speed add raises the level by one
        // before Play hands all of it to GameDate.
        string output = Here(play.Data, Preview + ";click SongInfoFrame0;click SpeedSetBtn_Add;click Bnt_PlayBnt;wait 3", "--scene", "SelectSong");
        Assert.EndsWith("scene: AudioGame_01-1", output.Trim());
        Assert.Equal("tone", GameDate.AudioName);
        Assert.EndsWith("Songs/tone.wav", GameDate.AudioPath);
        Assert.False(GameDate.UseBasicSong);
        Assert.Equal(0, GameDate.SongID);
        Assert.Equal(2, GameDate.Difficulty);
        Assert.Equal(10f, GameDate.AudioBGClip.length);
        Assert.Equal(speed + 1, GameDate.AudioGame_SpeedLv);
    }

    [Fact]
    public void MasterUnlocksFor10CrystalAndTooFewChangeNothing()
    {
        var play = Imported(2);
        // Nine crystals are one short of the price of 10: the box shows -10, yet the count and
        // unlock level stay.
        play.SetPref("Crystal", 9);
        string buy = Preview + ToMaster + ";click Bnt_PlayBnt;wait 1;show;click UIBnt_OK;wait 2;show";
        In(play, buy);
        Assert.Contains("MessageBox/PurchaseMessage/PriceCrystal/Price_Crystal: #-10", play.Output);
        Assert.Contains("UI_Crystal: X 9", play.Output);
        Assert.Equal(3, play.Prefs("SongDate_0_ST0_UnlockDiff").GetInt32());

        play.SetPref("Crystal", 200);
        // With 200 the buy takes 10, leaving 190, raises the unlock level to 4, and Play then
        // starts the game.
        In(play, buy + ";click RewardMessageBox/UI_BlackFrame;wait 1;click Bnt_PlayBnt;wait 3");
        Assert.Contains("RewardMessageBox/Message: Master unlocked!", play.Output);
        Assert.Equal(190, play.Prefs("Crystal").GetInt32());
        Assert.Equal(4, play.Prefs("SongDate_0_ST0_UnlockDiff").GetInt32());
        Assert.EndsWith("scene: AudioGame_01-1", play.Output.Trim());
    }

    [Fact]
    public void ANewPatternCosts10CrystalAndTooFewChangeNothing()
    {
        var play = Imported(2);
        // A saved difficulty-1 pattern makes the button read New Pattern; 15 crystals less the
        // price of 10 leave 5.
        Pattern(play, 1);
        play.SetPref("Crystal", 9);
        string renew = Preview + ";show;click Bnt_CreateNewPattern;wait 1;click UIBnt_OK;wait 3";
        In(play, renew);
        Assert.Contains("Bnt_CreateNewPattern: New Pattern", play.Output);
        Assert.DoesNotContain("scene: AudioGame_01-1", play.Output);
        Assert.Equal(9, play.Prefs("Crystal").GetInt32());

        play.SetPref("Crystal", 15);
        In(play, renew);
        Assert.EndsWith("scene: AudioGame_01-1", play.Output.Trim());
        Assert.Equal(5, play.Prefs("Crystal").GetInt32());
    }

    [Fact]
    public void DifficultyFivePlaysTheOwnPatternElseOffersTheEditor()
    {
        var play = Imported(2);
        // ToMaster and one more click reach difficulty five, which plays only a saved pattern and
        // otherwise offers the editor.
        string five = Preview + ToMaster + ";click SongInfoFrame0;click Bnt_PlayBnt;wait 1";
        In(play, five + ";show;click UIBnt_OK;wait 2");
        Assert.Contains("MessageText: There is no pattern yet. Open the editor to make one?", play.Output);
        Assert.EndsWith("scene: AudioGame_Edit", play.Output.Trim());

        Pattern(play, 5);
        In(play, five + ";wait 3");
        Assert.EndsWith("scene: AudioGame_01-1", play.Output.Trim());
    }

    [Fact]
    public void DeleteEmptiesASlot()
    {
        // Deleting a slot with records asks first; after OK the slot reads Empty Slot and its
        // saved path is cleared.
        var play = In(Imported(2), "wait 3;click UI_DelSlot;click UI_SongFramePic#2;wait 1;show;click UIBnt_OK;wait 2;show");
        Assert.Contains("MessageText: This song has records. Delete it anyway?", play.Output);
        Assert.DoesNotContain("GetValue_Number", play.Output);
        Assert.EndsWith("UI_SongName#2: Empty Slot", play.Last("UI_SongName#2"));
        Assert.Equal("", play.Prefs("SongDate_0_SongPath").GetString());
    }

    [Fact]
    public void StoreAndBackLeaveTheScene()
    {
        var play = In(Started(), "wait 3;click UI_GoStoreFrame;wait 2");
        Assert.EndsWith("scene: AppStore", play.Output.Trim());
        // Entered with --scene, Back leads to Chapter1; started from the title, two Backs end at
        // SelectChapter.
        In(play, "wait 3;click UI_Back;wait 2");
        Assert.EndsWith("scene: Chapter1", play.Output.Trim());
    }

    [Fact]
    public void AndroidLeavingAfterASpendUploadsTheCloudSave()
    {
        // from the start: the title signs in and syncs, SelectChapter's Beat opens the songs; Master for 10 Crystal, then Back twice
        var play = new Play();
        Play.Wav(Path.Combine(play.Data, "Music", "Road", "Highway.wav"), 50);
        play.Run("wait 8;click UI_GameLogo;wait 4;click Card_Beat;wait 1;click classicModeBtn;wait 5;click UI_SongFramePic#2;wait 3"
            + ";click UI_AlbumFrame;wait 3;click UI_SongFrame;wait 3;click UI_SongFrame;wait 3;click UI_SongFramePic#2;wait 3" + ToMaster
            + ";click Bnt_PlayBnt;wait 1;click UIBnt_OK;wait 2;click RewardMessageBox/UI_BlackFrame;wait 1;click UI_Back;wait 2;click UI_Back;wait 3", "--platform", "Android");
        Assert.EndsWith("scene: SelectChapter", play.Output.Trim());
        // The cloud save written on leaving holds 190 crystals, the starting 200 less the Master
        // price.
        Assert.Contains("\"Crystal\":190", File.ReadAllText(Path.Combine(play.Data, "cloud", "AutoSavedGame.sav")));
    }
}

/// <summary>The rules under SelectSong's jobs.</summary>
public class SelectSongRuleTests : IDisposable
{
    public void Dispose() { SelectSongTests.EndRun(); }

    static Play Started() { var play = new Play(); play.Run("wait 1.5"); return play; }

    [Fact]
    public void SlotsAreTheGoldAndNormalSlotCounts()
    {
        var play = Started();
        // With N_SongCount 2 the scene shows 7 empty slots.
        play.SetPref("N_SongCount", 2);
        play.Run("wait 3;show", "--scene", "SelectSong");
        Assert.Equal(7, Regex.Matches(play.Output, ": Empty Slot").Count);
    }

    [Fact]
    public void ALockedBuiltInSongBeforeAnUnlockedOneLeavesTheListInOrder()
    {
        var play = Started();
        // Only built-in song 2's unlock flag is saved, so a locked song comes before it; frame #2
        // and its preview both show Spring Rain.
        play.SetPref("BasicSongDate_2_Unlock_", 1);
        string output = SelectSongTests.Here(play.Data, "wait 3;show;click UI_SongFramePic#2;wait 3;show;click UI_Back;wait 2", "--scene", "SelectSong");
        Assert.Contains("UI_SongName#2: Spring Rain", output);
        Assert.Contains("Main_SelectSong/UI_SongName: Spring Rain", output);
        // back at the list, the camera stands at the song's own row (the top), not at the third slot's
        Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<Main_SelectSong>().MainCamera.transform.position.y, 1);
    }

    [Fact]
    public void ANewPatternsTimePanelStartsFromTheChosenDifficultysLength()
    {
        var play = Started();
        Play.Wav(Path.Combine(play.Data, "Songs", "tone.wav"), 100);
        play.Run("wait 3;click UI_SongFramePic#2;wait 1;gui Songs;gui Songs;gui tone.wav;gui OK;wait 2", "--scene", "SelectSong");
        foreach (var list in new[] { "NoteList", "NotePosList", "NoteTypeList", "NoteValueList" })
            play.SetPref(list + "_C1_Song0_ST0_Lv0_Diff2", "1,2,");
        play.SetPref("SongDate_0_ST0_TimeSetValue1", 95);
        // Choosing the difficulty that has the saved pattern and a TimeSetValue1 of 95 makes the
        // new pattern's time panel start at 01:35.
        play.Run("wait 3;click UI_SongFramePic#2;wait 3;click SongInfoFrame0;click UI_Back;wait 2;click UI_SongFramePic#2;wait 3"
            + ";click Bnt_CreateNewPattern;wait 1;click UIBnt_OK;wait 1;click UIBnt_OK;wait 1;show", "--scene", "SelectSong");
        Assert.Contains("SetTime: Set Time : 01:35", play.Output);
    }

    static void Fresh()
    {
        // Each rule test points persistentDataPath at a new empty folder before loading, so saved
        // values from other tests cannot reach it.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-rule-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        DialogDate.LoadAllDates();
        GameDate.chapter = 1;
        GameDate.Stage = 0;
    }

    [Fact]
    public void OwnSongStarsAreKeptApartFromBuiltInSongStars()
    {
        Fresh();
        // The same four arguments under both classes keep separate records: 3 for the built-in
        // song, 2 for the own song.
        BasicSongDate.BasicStarSave(1, 0, 0, 1, 3f);
        new SongDate().DateInitial("song.wav", "song", 0, false);
        SongDate.BasicStarSave(1, 0, 0, 1, 2f);
        Assert.Equal(3f, BasicSongDate.BasicStarLoad(1, 0, 0, 1));
        Assert.Equal(2f, SongDate.BasicStarLoad(1, 0, 0, 1));
    }

    [Fact]
    public void RemovingASongRemovesItsRecordsInEveryChapterAndStage()
    {
        Fresh();
        PlayerPrefs.SetString("NoteList_C3_Song0_ST1_Lv0_Diff2", "1,");
        // Removing song 0's lists also clears chapter 3, stage 1, not just the current chapter 1
        // and stage 0.
        new SongDate().RemoveAllNoteList(0);
        Assert.False(PlayerPrefs.HasKey("NoteList_C3_Song0_ST1_Lv0_Diff2"));

        GameDate.BasicSongDatesInitial();
        PlayerPrefs.SetInt("BasicSongDate_1_ST102_UnlockDiff", 4);
        // A built-in song's removal also clears its stage 102 values.
        GameDate.BasicSongDates[1].SongDateRemove(1);
        Assert.False(PlayerPrefs.HasKey("BasicSongDate_1_ST102_UnlockDiff"));
    }
}
