/*
 * Drives the chapter map in two ways. ChapterTests writes a player's saved values into a
 * PlayerPrefs.json in a Play data folder, runs a script of wait, show, click, key and gui steps
 * from the Chapter1 scene, and checks the printed output and the saved values that result.
 * ChapterRuleTests calls the chapter's rule classes directly on static state. Fresh must run first
 * in each of those tests, because it moves the save folder and sets GameDate's chapter and stage,
 * and the save keys depend on both.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

/// <summary>
/// The chapter map's jobs, started at the scene Chapter1 (the editor's way in). From the Player's start the map is
/// reached through SelectChapter's story card (card 1: StartVideo the first time, else GameDate.ToChapter()).
/// The map's unlock points are its role-dialog points: 100, 250, 430, 620, 850, the boss at 1050 and the end at 1100;
/// its bottles stand at 0, 150, 330, 520, 720 and (the boss's) 1050; its items at 90 (Gem), 200 (Crystal), 380 (slot),
/// 460 (bottle unlock), 600 (gold slot), 800 (message), with a hidden Gem stone (100) and a Crystal (101) at the start.
/// </summary>
public class ChapterTests
{
    /// <summary>
    /// Arguments for Run that start at the map; tests that need a platform build their own array
    /// instead.
    /// </summary>
    static readonly string[] Map = { "--scene", "Chapter1" };

    /// <summary>A player's saved values before the start (the start story already seen unless given).</summary>
    internal static Play Seeded(params (string Key, object Value)[] prefs)
    {
        var play = new Play();
        // Setting the start story to 0 skips it by default. Later pairs overwrite through the
        // indexer rather than throwing, which is how FirstVisit sets it back to 1.
        var all = new Dictionary<string, object> { ["Chapter1_StartStory"] = 0 };
        foreach (var (k, v) in prefs) all[k] = v;
        // File.WriteAllText does not create folders, so the data folder has to exist first.
        Directory.CreateDirectory(play.Data);
        File.WriteAllText(Path.Combine(play.Data, "PlayerPrefs.json"), JsonSerializer.Serialize(all));
        return play;
    }

    /// <summary>As Seeded, with ten songs of the player's own in the slots (short WAVs in the data folder).</summary>
    static Play WithSongs(params (string Key, object Value)[] prefs)
    {
        var play = Seeded(prefs);
        // Reads back what Seeded wrote so that the seeded values survive; they come back as
        // JsonElement values, and Serialize writes those out again unchanged.
        var all = JsonSerializer.Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(play.Data, "PlayerPrefs.json")));
        // Ten songs is the count the event elves wait for (see EventElvesWaitForTenSongs).
        all["N_SongCount"] = 10;
        for (int i = 0; i < 10; i++)
        {
            string path = Path.Combine(play.Data, "song" + i + ".wav");
            Play.Wav(path, 0.1f);
            all["SongDate_" + i + "_SongPath"] = path;
            all["SongDate_" + i + "_SongName"] = "Song " + i;
        }
        File.WriteAllText(Path.Combine(play.Data, "PlayerPrefs.json"), JsonSerializer.Serialize(all));
        return play;
    }

    /// <summary>What the last `show` printed.</summary>
    static string LastShow(Play play) { return play.Output.Substring(play.Output.LastIndexOf("scene: ")); }

    [Fact]
    public void FirstVisitTellsTheStartStoryAndSkipEndsIt()
    {
        // Starting at 1 makes the story play. After the skip the value is saved back as 0, and the
        // last show has no role message left, only the menu.
        var play = Seeded(("Chapter1_StartStory", 1)).Run("wait 2;show;click UI_BlackFrame;wait 1.5;show;click UI_SKIP;wait 3;show", Map);
        Assert.Contains("RoleMessage: Where are we? Everything is so quiet.", play.Output);
        Assert.Contains("RoleMessage: This island lost its music long ago.", play.Output);
        Assert.Equal(0, play.Prefs("Chapter1_StartStory").GetInt32());
        Assert.DoesNotContain("RoleMessage", LastShow(play));
        Assert.Contains("click: Main_Chapter/UI_Menu/UI_Menu", LastShow(play));
    }

    [Fact]
    public void ProgressMovesTheBottleUnlockingWhatItPassesAndTellsTheRoleDialog()
    {
        // A move value of 160 carries progress from 0 to 160 during the 22-second wait. On the way
        // it passes the Gem item at 90 (Item_0 becomes 1), the dialog point at 100 (RoleDialog 1)
        // and the bottle at 150 (UnlockCount 1), but not the item at 200. The two role messages
        // are then clicked through.
        var play = Seeded(("chapter1_MoveValue", 160f)).Run("wait 22;show;click UI_BlackFrame;wait 1.5;show;click UI_BlackFrame;wait 1.5;show", Map);
        Assert.Contains("RoleMessage: A bottle is glowing over there!", play.Output);
        Assert.Contains("RoleMessage: Another spirit is waking up.", play.Output);
        Assert.DoesNotContain("RoleMessage", LastShow(play));
        Assert.Equal(160f, play.Prefs("chapter1_Progress").GetSingle());
        Assert.Equal(0f, play.Prefs("chapter1_MoveValue").GetSingle());
        Assert.Equal(1, play.Prefs("C1_UnlockCount").GetInt32());
        Assert.Equal(1, play.Prefs("RoleDialog_Progress1").GetInt32());
        Assert.Equal(1, play.Prefs("chapter1_Item_0").GetInt32());
        Assert.False(play.HasPref("chapter1_Item_1"));
    }

    [Fact]
    public void ProgressStopsAtTheEndOfThePathAndKeepsTheRest()
    {
        // Progress stops at 1101, having used only 11 of the 50 (1090 + 11). The other 39 stay as
        // move value. RoleDialog 6 marks the earlier dialogs as already told.
        var play = Seeded(("chapter1_Progress", 1090f), ("chapter1_MoveValue", 50f), ("RoleDialog_Progress1", 6)).Run("wait 1", Map);
        Assert.Equal(1101f, play.Prefs("chapter1_Progress").GetSingle());
        Assert.Equal(39f, play.Prefs("chapter1_MoveValue").GetSingle());
    }

    [Fact]
    public void UnlockedBottleOpensItsInfoFrameLockedOneDoesNot()
    {
        var play = Seeded(("chapter1_Progress", 160f), ("c1_st1ChallengeLv1", 11), ("c1_st1ChallengeLv6", 1), ("N_SongCount", 5),
                ("SongDate_0_SongPath", "own.wav"), ("SongDate_0_ST1_CP_0", 96.5f), ("SongDate_0_ST1_CP_1", 80f))
            .Run("wait 3;click Bottle2/BottleBnt;wait 2;show;click Bottle1/BottleBnt;wait 2;click InfoIcon_Bottle;wait 1;show;"
                + "click InfoIcon_Challenge;wait 1;show;click BottleFrameDialogBnt;wait 1;show;click InfoIcon_Back;wait 1;click InfoIcon_Back;wait 1;show;"
                + "click Bottle1/BottleBnt;wait 2;click InfoIcon_TotalScore;wait 1;show", Map);
        // Skip(2) drops the text before the first "scene: Chapter1" and the piece after it. After
        // that, shows[i] is the i-th show in the script.
        var shows = play.Output.Split("scene: Chapter1").Skip(2).ToArray();
        // At progress 160 Bottle2 is still locked, so clicking it opens no frame.
        Assert.DoesNotContain("click: Main_Chapter/bottleFrameObj/Role/RoleFrame_OK", shows[0]);
        Assert.Contains("StatsInfo1/Description: A bottle holding a music spirit of the waves.", shows[1]);
        // Challenge 1 was seeded at level 11, which prints as Max.
        Assert.Matches(@"ChallengeItem\(Clone\)/LvText(#\d+)?: Max", shows[2]);
        Assert.Matches(@"ChallengeItem\(Clone\)/TargetText(#\d+)?: 100 Pattern\(s\) Cleared\.", shows[2]);
        Assert.Matches(@"ChallengeItem\(Clone\)/TargetText(#\d+)?: \[Normal\+\] Combo over 40 %\.", shows[2]);
        Assert.Matches(@"ChallengeItem\(Clone\)/BonusText(#\d+)?: \+ 10", shows[2]);
        Assert.Matches("Info1_BottleElf1/BottleFrameDialog/DialogBox/UI_Text: .+", shows[3]);
        Assert.DoesNotContain("RoleFrame_OK", shows[4]);
        // (96.5 + 80) / 4 difficulties of 2 songs: the built-in one and the one own song in 5 slots
        Assert.Contains("StatsInfo2/AveComplete_int: #22", shows[5]);
        Assert.Contains("StatsInfo2/AveComplete_dec: #06", shows[5]);
    }

    [Fact]
    public void StartWithTheSpeedSetGoesToSelectSong()
    {
        // The 25-second wait has to cover the whole built-in pattern, because the output must end
        // on the Result scene.
        var play = Seeded(("chapter1_Progress", 160f)).Run(
            "wait 3;click Bottle1/BottleBnt;wait 2;click RoleFrame_OK;wait 1;click R_Bnt;click R_Bnt;click L_Bnt;click UI_Start;wait 3"
            + ";click UI_SongFramePic;wait 3;click Bnt_PlayBnt;wait 25", Map);
        Assert.Contains("scene: SelectSong", play.Output);
        Assert.Equal(4, play.Prefs("AudioGame_SpeedLv").GetInt32());
        // the first built-in song at the bottle's stage (1) plays its shipped pattern to the end
        Assert.Contains("scene: AudioGame_01-1", play.Output);
        Assert.EndsWith("scene: Result", play.Output.Trim());
    }

    [Fact]
    public void EventElfBriefsItsTargetAndOkGoesStraightIntoTheGame()
    {
        // WithSongs is needed here; without ten songs the elf gives no briefing (see the next
        // test).
        var play = WithSongs(("chapter1_Progress", 160f)).Run(
            "wait 3;click EventElfs1;wait 2;show;click UI_Back;wait 1;show;click EventElfs1;wait 2;click UI_OK;wait 1;click UI_Start;wait 4", Map);
        Assert.Matches(@"UI_EventMessage/EventMessageObj/UI_SongName: Song \d", play.Output);
        Assert.Matches(@"UI_EventMessage/EventMessageObj/UI_Traget: Target: (Rank [BAS]|Perfect \d+%|Combo \d+%|FullCombo|Clear)", play.Output);
        // Index 3 is the piece printed by the second show, which comes after UI_Back.
        var back = play.Output.Split("scene: Chapter1")[3];
        Assert.DoesNotContain("UI_EventMessage", back);
        // The run ends in the game scene with no SelectSong on the way.
        Assert.EndsWith("scene: AudioGame_01-1", play.Output.Trim());
    }

    [Fact]
    public void EventElvesWaitForTenSongs()
    {
        // No songs are seeded, so N_SongCount stays below ten and the click does nothing.
        var play = Seeded(("chapter1_Progress", 160f)).Run("wait 3;click EventElfs1;wait 2;show", Map);
        Assert.DoesNotContain("UI_EventMessage", play.Output);
    }

    [Fact]
    public void ReachingTheBossTellsTheBossStoryThenBriefsTheBossEvent()
    {
        // The boss story is clicked through frame by frame, five times, with a show after each
        // frame.
        var frames = string.Concat(Enumerable.Repeat("click UI_BlackFrame;wait 2.5;show;", 5));
        // 1000 + 60 passes the boss point at 1050, and RoleDialog 5 makes the boss dialog the next
        // one to tell. Two targets are printed in total: one briefing follows the story, and
        // clicking Bottle5 gives the second.
        var play = Seeded(("chapter1_Progress", 1000f), ("chapter1_MoveValue", 60f), ("RoleDialog_Progress1", 5))
            .Run("wait 15;show;" + frames + "click UI_Back;wait 1;click Bottle5/BottleBnt;wait 2;show;click UI_OK;wait 1;click UI_Start;wait 24", Map);
        Assert.Contains("RoleMessage: Wait... something is coming.", play.Output);
        Assert.Contains("RoleMessage: Play your best and win the songs back!", play.Output);
        Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(play.Output, "UI_Traget: Target: ").Count);
        Assert.Equal(5, play.Prefs("C1_UnlockCount").GetInt32());
        // no own song: the boss plays the first built-in song's pattern for stage 5 to the end
        Assert.Contains("UI_EventMessage/EventMessageObj/UI_SongName: First Step", play.Output);
        Assert.EndsWith("scene: Result", play.Output.Trim());
    }

    [Fact]
    public void EndOfThePathTellsTheEndStoryThenTheStaffRoll()
    {
        // 1101 is past the end point at 1100. RoleDialog 7 means the boss dialog has already been
        // told, so only the end story remains before the 50-second wait reaches Staff.
        var play = Seeded(("chapter1_Progress", 1101f), ("RoleDialog_Progress1", 7)).Run("wait 4;show;wait 50", Map);
        Assert.Contains("RoleMessage: The storm is over.", play.Output);
        Assert.EndsWith("scene: Staff", play.Output.Trim());
    }

    [Fact]
    public void MapItemsGiveTheirRewardsAndStayUsedAfterARestart()
    {
        // Opens items 0 to 5 as usable (1). After use every item, including the hidden 100 and
        // 101, is expected at 2.
        var open = Enumerable.Range(0, 6).Select(i => ("chapter1_Item_" + i, (object)1)).ToArray();
        // Each item's reward box is closed before the next click. OpenItemObjs0 is clicked twice
        // before its box is closed, and ItemObjs3 is clicked last with no box closed after it.
        var use = string.Concat(new[] { "ItemObjs0", "ItemObjs1", "ItemObjs2", "ItemObjs4", "ItemObjs5", "OpenItemObjs1" }
            .Select(n => "click " + n + ";wait 1.2;show;click RewardMessageBox/UI_BlackFrame;wait 1;"));
        var play = Seeded(open).Run("wait 3;" + use + "click OpenItemObjs0;wait 1.5;click OpenItemObjs0;wait 1.5;click RewardMessageBox/UI_BlackFrame;wait 1;click ItemObjs3;wait 3;show", Map);
        Assert.Contains("Wallet/Gem/UI_Gem: X 8", LastShow(play));
        Assert.Contains("RewardMessage/Reward_Number: #+5", play.Output);
        Assert.DoesNotContain("ElfEXP", play.Output);   // no elf experience beside a Gem, Crystal or slot
        Assert.Contains("Wallet/Crystal/UI_Crystal: X 15", LastShow(play));
        // The two slot items each add one slot: one to the normal song count and one to the gold
        // count.
        Assert.Equal(1, play.Prefs("N_SongCount").GetInt32());
        Assert.Equal(1, play.Prefs("G_SongCount").GetInt32());
        foreach (var id in new[] { 0, 1, 2, 3, 4, 5, 100, 101 }) Assert.Equal(2, play.Prefs("chapter1_Item_" + id).GetInt32());

        // The same Play runs again on the saved data, so the used items (value 2) are no longer
        // placed on the map.
        play.Run("wait 3;show", Map);
        Assert.DoesNotContain("Map/Items/", play.Output);
    }

    [Fact]
    public void MenuOpensTheAchievementsAndSettingsAndLeavesForTheStoreOrBack()
    {
        var play = Seeded().Run("wait 3;click UI_Menu/UI_Menu;wait 0.5;click UI_Rank;wait 1;show;click UIBnt_Close;wait 1;"
            + "click UI_Set;wait 1;show;click Close_Bnt;wait 1;show;click UI_Back;wait 2", Map);
        // As above, shows[i] is the i-th show in the script.
        var shows = play.Output.Split("scene: Chapter1").Skip(2).ToArray();
        Assert.Contains("click: Main_Chapter/UI_GoogleAchievement/MessageBox/UIBnt_Close", shows[0]);
        Assert.Contains("SettingFrame/Close_Bnt", shows[1]);
        Assert.DoesNotContain("SettingFrame", shows[2]);
        Assert.EndsWith("scene: SelectChapter", play.Output.Trim());

        // Each later Run starts from the map again on the same data folder.
        play.Run("wait 3;click UI_Menu/UI_Menu;wait 0.5;click UI_Store;wait 2", Map);
        Assert.EndsWith("scene: AppStore", play.Output.Trim());
        // The calibrate exit is checked with the Android platform arguments.
        play.Run("wait 3;click UI_Menu/UI_Menu;wait 0.5;click UI_Calibrate;wait 2", "--scene", "Chapter1", "--platform", "Android");
        Assert.EndsWith("scene: AudioGame_Calibrate", play.Output.Trim());
    }

    [Fact]
    public void LeavingAfterUsingAnItemUploadsTheCloudSave()
    {
        // Both runs below share these sign-in steps, so the only difference between them is the
        // item use.
        const string signIn = "wait 3;click UI_Menu/UI_Menu;wait 0.5;click UI_Rank;wait 1;click UIBnt_Achievement;wait 1;click UIBnt_Close;wait 1;";
        var android = new[] { "--scene", "Chapter1", "--platform", "Android" };
        var idle = Seeded(("chapter1_Item_0", 1)).Run(signIn + "click UI_Back;wait 3", android);
        // Leaving without having used an item writes no cloud save.
        Assert.False(File.Exists(Path.Combine(idle.Data, "cloud", "AutoSavedGame.sav")));

        var used = Seeded(("chapter1_Item_0", 1)).Run(signIn + "click ItemObjs0;wait 1.5;click RewardMessageBox/UI_BlackFrame;wait 1;click UI_Back;wait 3", android);
        // Using the Gem item (+5) and then leaving puts the new Gem count into the uploaded save.
        Assert.Contains("\"Gem\":5", File.ReadAllText(Path.Combine(used.Data, "cloud", "AutoSavedGame.sav")));
    }

    [Fact]
    public void EscapeInTheEditorOpensTheDebugPanelWhoseButtonsChangeTheSavedData()
    {
        // The gui steps below press the debug panel's buttons by label. Progress ends at 180 (160
        // + 20) and the move value at 5 (0 + 10 - 5). FrameRate drops from 60 to 59 and HitFX
        // toggles from True to False. The run ends on SelectStage, and ParseUser_name is emptied.
        var play = Seeded(("chapter1_Progress", 160f), ("chapter1_Item_0", 2), ("ParseUser_name", "me"))
            .Run("wait 3;key Escape;wait 1;gui 移動進度+20: 160;gui 前進值+10: 0.000;gui 前進值-5: 10.000;gui 劇情對話進度+1:0;"
                + "gui C1事件精靈LVUp+0;gui 增加寶石Gem:0;gui 瓶子等級 Max;gui HitFXShow:True;gui FrameRate-60;gui Save:;wait 0.5;show", "--scene", "Chapter1", "--platform", "WindowsEditor");
        Assert.Contains("scene: SelectStage", play.Output);
        Assert.Contains("gui: [FrameRate-59]", play.Output);
        Assert.Contains("gui: [HitFXShow:False]", play.Output);
        Assert.Contains("Main_SelectStage/TipMessage: AddGem Success", play.Output);
        Assert.Equal(180f, play.Prefs("chapter1_Progress").GetSingle());
        Assert.Equal(5f, play.Prefs("chapter1_MoveValue").GetSingle());
        Assert.Equal(1, play.Prefs("RoleDialog_Progress1").GetInt32());
        Assert.Equal(1, play.Prefs("C1_ElfLv_9").GetInt32());
        Assert.Equal(200, play.Prefs("Gem").GetInt32());
        Assert.Equal(3, play.Prefs("chapter3_BottleLv_9").GetInt32());
        Assert.Equal("", play.Prefs("ParseUser_name").GetString());

        // This run starts at SelectStage and resets the saved data. After going back to the
        // chapter, the first-visit story plays again, because the reset leaves the start story
        // unseen.
        play.Run("wait 1;gui 重置劇情對話;gui 瓶子等級 重置;gui 事件精靈_LV重置t;gui 玩家資料全部重置;wait 0.5;show;gui GO Chapter;wait 2;show", "--scene", "SelectStage");
        Assert.Equal(0f, play.Prefs("chapter1_Progress").GetSingle());
        Assert.Contains("TipMessage: ResetPlayerDate Success", play.Output);
        Assert.Contains("scene: Chapter1", play.Output);
        Assert.Contains("RoleMessage: Where are we? Everything is so quiet.", play.Output);
        Assert.Equal(0, play.Prefs("C1_ElfLv_9").GetInt32());
        Assert.Equal(0, play.Prefs("chapter1_BottleLv_1").GetInt32());
        Assert.False(play.HasPref("chapter1_Item_0"));
    }
}

/// <summary>The rules under the chapter's jobs, run in this process on a fresh data folder.</summary>
public class ChapterRuleTests
{
    /// <summary>
    /// A fresh temp folder per call keeps each test from seeing another's saves. Reload makes
    /// PlayerPrefs read from that folder. Chapter and stage are static, and the save keys are built
    /// from them.
    /// </summary>
    static void Fresh(int stage)
    {
        UnityEngine.Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-rule-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
        UnityEngine.PlayerPrefs.Reload();
        GameDate.chapter = 1;
        GameDate.Stage = stage;
    }

    [Fact]
    public void ChallengeTargetsRiseWithTheirLevelAndLevelUpsAreSaved()
    {
        Fresh(2);
        // The load has to come before setting the challenges, which build their targets from the
        // loaded levels.
        ChallengeDate.LoadChallengeDate();
        ChallengeDate.AllChallengeDateSet();
        // On a fresh save at stage 2, challenge 1 starts at level 1 and challenge 4 is locked at
        // 0.
        Assert.Equal(1, ChallengeDate.ChallengeLv[1]);
        Assert.Equal(0, ChallengeDate.ChallengeLv[4]);
        Assert.Equal(10f, ChallengeDate.TargetValue[1]);
        Assert.Equal(ChallengeDate.BonusType.AddCrystal, ChallengeDate.ChallengeBonus[1]);
        Assert.Equal(10f, ChallengeDate.BonusValue[1]);

        // A level-up is saved under the chapter-1, stage-2 key at once, and it raises the target
        // from 10 to 20 and the bonus from 10 to 15.
        Assert.True(ChallengeDate.ChallengeLvUp(1));
        Assert.Equal(2, UnityEngine.PlayerPrefs.GetInt("c1_st2ChallengeLv1"));
        Assert.Equal(20f, ChallengeDate.TargetValue[1]);
        Assert.Equal(15f, ChallengeDate.BonusValue[1]);
        // A result of exactly 20 meets the target of 20; 19 fails even at difficulty 4.
        Assert.True(ChallengeDate.CheckResult(1, 20, 0));
        Assert.False(ChallengeDate.CheckResult(1, 19, 4));

        // The level is written straight to the save and then reread by ChallengeDateSet. One more
        // level-up, to 11, succeeds; the next fails, and once at the top no result passes, not
        // even 1000.
        UnityEngine.PlayerPrefs.SetInt("c1_st2ChallengeLv1", 10);
        ChallengeDate.ChallengeDateSet(1);
        Assert.True(ChallengeDate.ChallengeLvUp(1));
        Assert.False(ChallengeDate.ChallengeLvUp(1));
        Assert.False(ChallengeDate.CheckResult(1, 1000, 4));

        // percentage challenges ask for a harder difficulty as they rise
        UnityEngine.PlayerPrefs.SetInt("c1_st2ChallengeLv6", 5);
        // At level 5 challenge 6 asks for 40 at difficulty 3. A score of 90 at difficulty 2 is not
        // enough, while 40 at difficulty 3 is.
        ChallengeDate.ChallengeDateSet(6);
        Assert.Equal(40f, ChallengeDate.TargetValue[6]);
        Assert.Equal(3, ChallengeDate.DiffValue[6]);
        Assert.False(ChallengeDate.CheckResult(6, 90, 2));
        Assert.True(ChallengeDate.CheckResult(6, 40, 3));

        // a locked challenge lights up when the one before it is far enough, and unlocks once
        Assert.False(ChallengeDate.CheckNewChallenges(4));
        ChallengeDate.ChallengeLv[3] = 3;
        Assert.True(ChallengeDate.CheckNewChallenges(4));
        Assert.True(ChallengeDate.ChallengeUnlock(4));
        Assert.False(ChallengeDate.ChallengeUnlock(4));
        Assert.Equal(200f, ChallengeDate.TargetValue[4]);
    }

    [Fact]
    public void ElfLevelsRiseWhenTheirExperienceReachesTheThreshold()
    {
        Fresh(3);
        // The elf collections are static and outlive a test, so they are emptied before
        // LoadElfDate fills them from the fresh save.
        ElfLvDate.C1_ElfLv.Clear(); ElfLvDate.C1_ElfExp.Clear(); ElfLvDate.C2_ElfLv.Clear(); ElfLvDate.C2_ElfExp.Clear(); ElfLvDate.C3_ElfLv.Clear(); ElfLvDate.C3_ElfExp.Clear();
        ElfLvDate.LoadElfDate();
        // At stage 3 experience goes to elf 3. 6 is below the first threshold of 10; adding 4
        // reaches it, giving level 1 with experience reset to 0 and saved. The next level needs
        // 20: 19 fails and one more succeeds.
        Assert.False(ElfLvDate.AddElfExp(6));
        Assert.Equal(6, ElfLvDate.GetElfExp(3));
        Assert.True(ElfLvDate.AddElfExp(4));
        Assert.Equal(1, ElfLvDate.GetElfLv(3));
        Assert.Equal(0, ElfLvDate.GetElfExp(3));
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("C1_ElfLv_3"));
        Assert.False(ElfLvDate.AddElfExp(19));
        Assert.True(ElfLvDate.AddElfExp(1));

        // At level 5 even 500 experience raises nothing.
        ElfLvDate.C1_ElfLv[3] = 5;
        Assert.False(ElfLvDate.AddElfExp(500));
        Assert.Equal(5, ElfLvDate.GetElfLv(3));
    }

    [Fact]
    public void BottleExperienceFollowsTheComboAndCountsFromTheLevelReached()
    {
        Fresh(1);
        // The same first argument gives different experience depending on the flag: 205 gives 0 or
        // 30, and 1050 gives 22 or 150.
        Assert.Equal(5, PlayerResultDate.CalBottleExp(50, true));
        Assert.Equal(12, PlayerResultDate.CalBottleExp(250, true));
        Assert.Equal(0, PlayerResultDate.CalBottleExp(205, true));
        Assert.Equal(30, PlayerResultDate.CalBottleExp(205, false));
        Assert.Equal(49, PlayerResultDate.CalBottleExp(1110, true));
        Assert.Equal(22, PlayerResultDate.CalBottleExp(1050, true));
        Assert.Equal(150, PlayerResultDate.CalBottleExp(1050, false));

        // Bottle 1 is seeded at level 1 with 600 experience, against a maximum of 700 at that
        // level.
        UnityEngine.PlayerPrefs.SetInt("chapter1_BottleLv_1", 1);
        UnityEngine.PlayerPrefs.SetInt("chapter1_BottleExp_1", 600);
        // Static bottle collections from earlier tests are emptied so that Initial_BottleResult
        // reads the values seeded above.
        PlayerResultDate.C1_BottleMaxLV.Clear(); PlayerResultDate.C1_BottleExp.Clear();
        PlayerResultDate.C2_BottleMaxLV.Clear(); PlayerResultDate.C2_BottleExp.Clear();
        PlayerResultDate.C3_BottleMaxLV.Clear(); PlayerResultDate.C3_BottleExp.Clear();
        PlayerResultDate.Initial_BottleResult();
        Assert.Equal(700, PlayerResultDate.GetBottleMaxExp());
        // 600 + 150 saves a total of 750, and GetBottleExp reports 250 of it.
        PlayerResultDate.AddBottleExp(150);
        Assert.Equal(750, UnityEngine.PlayerPrefs.GetInt("chapter1_BottleExp_1"));
        Assert.Equal(250, PlayerResultDate.GetBottleExp());
    }

    [Fact]
    public void BottleStatsCountClearsAndSRanksPerDifficultyOverTheUnlockedSongs()
    {
        Fresh(1);
        // The song data is built first, and own songs are cleared so that only built-in songs
        // count; the stats are then initialized before they are loaded.
        MidiSongLib.DataInitialize();
        GameDate.BasicSongDatesInitial();
        GameDate.SongDates.Clear();
        PlayerResultDate.Initial_LoadchapterStats();
        // Song 0 gets a rank at difficulty 0 and at difficulty 2, and song 1 at difficulty 0. Song
        // 1's entry is not counted in any of the totals below.
        UnityEngine.PlayerPrefs.SetInt("BasicSongDate_0_ST1_Rank_0", 1);
        UnityEngine.PlayerPrefs.SetInt("BasicSongDate_0_ST1_Rank_2", 4);
        UnityEngine.PlayerPrefs.SetFloat("BasicSongDate_0_ST1_CP_0", 95f);
        UnityEngine.PlayerPrefs.SetFloat("BasicSongDate_0_ST1_CP_2", 80f);
        UnityEngine.PlayerPrefs.SetInt("BasicSongDate_1_ST1_Rank_0", 1);
        PlayerResultDate.LoadchapterStats(1, 1);
        Assert.Equal(2, PlayerResultDate.chapter1_Cleared[1]);
        Assert.Equal(1, PlayerResultDate.chapter1_Cleared_E[1]);
        Assert.Equal(1, PlayerResultDate.chapter1_Cleared_H[1]);
        Assert.Equal(1, PlayerResultDate.chapter1_SRANK[1]);
        Assert.Equal(1, PlayerResultDate.chapter1_SRANK_E[1]);
        // (95 + 80) / 4 difficulties = 43.75, with the difficulties that have no value counting as
        // 0.
        Assert.Equal(43.75f, PlayerResultDate.chapter1_AveComplete[1]);
    }
}
