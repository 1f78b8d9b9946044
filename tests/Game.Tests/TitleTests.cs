/*
 * Runs the game from a cold start to check the loading page, platform sign-in, the cloud toggle,
 * the quit prompt and the social links. A second class calls the cloud merge and song save rules
 * directly in this process. Title waits long enough before each click for the title screen to be
 * ready. Android runs create a cloud save file in the play's data folder and then reload it. The
 * rule tests point Unity's data path at a fresh temporary folder before each test.
 */
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

public class TitleTests
{
    const string Title = "wait 8";

    [Fact]
    public void FirstStartLoadsTheDataThenTheTitleComesIn()
    {
        // The show at 1.05 seconds catches the loading page. The show after the title wait finds
        // the version text and the logo click line, and by then the song data prefs exist.
        var play = new Play().Run("wait 1.05;show;" + Title + ";show");
        Assert.Contains("UILoadPage(Clone)/LoadPage/TipText: Loading", play.Output);
        Assert.Contains("Main_TitleScreen/Ver: Ver 2.53", play.Output);
        Assert.Contains("click: Main_TitleScreen/UI_GameLogo", play.Output);
        Assert.True(play.HasPref("BasicSongDate_0_ST0_UnlockDiff"));
        Assert.True(play.HasPref("SongDate_0_SongName"));
    }

    [Fact]
    public void AndroidSignsInAndSyncsTheCloudSaveOnEachStart()
    {
        // A first Android start signs in and writes the cloud save. A second start on the same
        // Play loads that save back. An iPhone start prints no sign-in button at all.
        var play = new Play().Run(Title + ";show", "--platform", "Android");
        Assert.Contains("SignInText: Sign Out", play.Output);
        Assert.True(File.Exists(Path.Combine(play.Data, "cloud", "AutoSavedGame.sav")));
        play.Run("wait 1.1;show", "--platform", "Android");
        Assert.Contains("TipText: Cloud data loaded.", play.Output);

        var ios = new Play().Run(Title + ";show", "--platform", "IPhonePlayer");
        Assert.DoesNotContain("UI_InGoogle", ios.Output);
        Assert.Contains("click: Main_TitleScreen/UI_GameLogo", ios.Output);
    }

    [Fact]
    public void SignInButtonAsksBeforeSigningOutOrIn()
    {
        // OK on the sign-out question signs out, and Cancel on the following sign-in question
        // keeps the player signed out. The text therefore ends as "Sign in", and auto sign-in is
        // stored as -1.
        var play = new Play().Run(Title + ";click UI_InGoogle;wait 1;show;click UIBnt_OK;wait 1;show;click UI_InGoogle;wait 1;show;click UIBnt_Cancel;wait 1;show", "--platform", "Android");
        Assert.Contains("MessageText: Sign out of Google Play Games?", play.Output);
        Assert.Contains("MessageText: Sign in to Google Play Games?", play.Output);
        Assert.DoesNotContain("Price_", play.Output);
        Assert.EndsWith("SignInText: Sign in", play.Last("SignInText"));
        Assert.Equal(-1, play.Prefs("UseAutoSignIn").GetInt32());
    }

    [Fact]
    public void CloudButtonSavesUseCloud()
    {
        // Each run's click flips UseCLOUD: the first stores -1, and the click in the next run
        // stores 1.
        var play = new Play().Run(Title + ";click UI_CLOUD;wait 0.5", "--platform", "Android");
        Assert.Equal(-1, play.Prefs("UseCLOUD").GetInt32());
        play.Run(Title + ";click UI_CLOUD;wait 0.5", "--platform", "Android");
        Assert.Equal(1, play.Prefs("UseCLOUD").GetInt32());
    }

    [Fact]
    public void TappingTheLogoGoesToSelectChapter()
    {
        var play = new Play().Run(Title + ";click UI_GameLogo;wait 3");
        Assert.EndsWith("scene: SelectChapter", play.Output.Trim());
    }

    [Fact]
    public void EscapeAsksToQuitAndCancelReturnsToTheTitle()
    {
        // The first Escape is cancelled and the second confirmed. Exactly one quit line is
        // printed, and it is the last line of output.
        var play = new Play().Run(Title + ";key Escape;wait 1;show;click UIBnt_Cancel;wait 1;key Escape;wait 1;click UIBnt_OK;wait 2");
        Assert.Contains("MessageText: Quit the game?", play.Output);
        Assert.DoesNotContain("GetValue_Number", play.Output);   // a plain box: no store lines
        Assert.EndsWith("quit", play.Output.Trim());
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(play.Output, "^quit$", System.Text.RegularExpressions.RegexOptions.Multiline));
    }

    [Fact]
    public void FacebookAndTwitterOpenTheirPages()
    {
        var play = new Play().Run(Title + ";click UI_FB;click UI_Twitter");
        Assert.Contains("url: https://www.facebook.com/ExampleGamePage\nurl: https://twitter.com/ExampleGamePage", play.Output);
    }
}

/// <summary>The rules under the title's jobs, run in this process on a fresh data folder.</summary>
public class TitleRuleTests
{
    /// <summary>
    /// The data path is set before PlayerPrefs.Reload and MidiSongLib.DataInitialize so that both
    /// work on the new, empty folder. The GUID keeps each test's folder separate.
    /// </summary>
    static void Fresh()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-rule-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        PlayerPrefs.Reload();
        MidiSongLib.DataInitialize();
    }

    [Fact]
    public void CloudMergeOnlyMovesForwardAndBacksUpADowngrade()
    {
        Fresh();
        GameDate.chapter1_Progress = 50;
        GameDate.chapter2_Progress = 30;
        PlayerPrefs.SetInt("chapter1_Item_0", 1);
        PlayerPrefs.SetInt("c1_st0ChallengeLv5", 3);
        PlayerPrefs.SetInt("SpeedMaxLv", 9);
        GameDate.Gem = 100;

        // The cloud copy differs from the local data in both directions: chapter progress 80 vs 50
        // and 10 vs 30, item 0 vs 1, and challenge 2 vs 3 at index 5. It also carries a lower
        // SpeedMaxLv and a higher Gem.
        var cloud = new CloudData();
        cloud.chapter1_Progress = 80;
        cloud.chapter2_Progress = 10;
        cloud.chapter1_Item_Open[0] = 0;
        cloud.chapter1_Item_Open[1] = 2;
        // Index [0][5] of chapter1_ChallengeLv corresponds to the c1_st0ChallengeLv5 pref checked
        // below.
        cloud.chapter1_ChallengeLv[0][5] = 2;
        cloud.chapter1_ChallengeLv[0][6] = 4;
        cloud.SaveCount = 5;
        cloud.SpeedMaxLv = 8;
        cloud.Gem = 500;
        Assert.True(CloudDataSystem.DecodingCloudData(JsonMapper.ToJson(cloud), false, true));

        // Progress, items and challenge levels each keep the higher side. Gem takes the cloud's
        // 500, and SpeedMaxLv drops from 9 to 8, with the old 9 kept in the BackupData file.
        Assert.Equal(80, GameDate.chapter1_Progress);
        Assert.Equal(30, GameDate.chapter2_Progress);
        Assert.Equal(1, PlayerPrefs.GetInt("chapter1_Item_0"));
        Assert.Equal(2, PlayerPrefs.GetInt("chapter1_Item_1"));
        Assert.Equal(3, PlayerPrefs.GetInt("c1_st0ChallengeLv5"));
        Assert.Equal(4, PlayerPrefs.GetInt("c1_st0ChallengeLv6"));
        Assert.Equal(500, GameDate.Gem);
        Assert.Equal(8, PlayerPrefs.GetInt("SpeedMaxLv"));
        Assert.Contains("\"SpeedMaxLv\":9", File.ReadAllText(Path.Combine(Application.persistentDataPath, "BackupData")));

        // Text that is not valid JSON makes the decode return false.
        Assert.False(CloudDataSystem.DecodingCloudData("{not json", false, true));
    }

    [Fact]
    public void MidiSongSavesThatWereEditedByHandAreNotTrusted()
    {
        Fresh();
        // A score saved through SaveHighestScore reads back in a fresh instance, with a rank of 2.
        new MidiSongDate(1, 0).SaveHighestScore(900000, 0);
        Assert.Equal(900000, new MidiSongDate(1, 0).HighestScore[0]);
        Assert.Equal(2, new MidiSongDate(1, 0).Rank[0]);

        // Values written straight into the prefs, a score of 1000000 or an unlock flag of 1, read
        // back as 0.
        PlayerPrefs.SetInt("MidiSong_C1_ID0_Pid0_HighestScore", 1000000);
        Assert.Equal(0, new MidiSongDate(1, 0).HighestScore[0]);
        PlayerPrefs.SetInt("MidiSong_C1_ID1_Unlock", 1);
        Assert.Equal(0, new MidiSongDate(1, 1).isUnlock);
    }
}
