/*
 * Plays normal games to their result screens through Game1 and checks what they show and save.
 * Each test seeds songs or saved values, runs one command string, then reads the Looks taken at
 * each #look step in order, the printed output and PlayerPrefs. The tests cover an own song played
 * with retries, a chapter bottle stage with its rewards, and a failed event stage that must reward
 * nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The end of a normal game (the scene Result), each from the Player's start (see Game1).</summary>
public class ResultTests
{
    /// <summary>The game played to its end, every note tapped (or none), then the result's Look and what it shows.</summary>
    const string Tapped = ";@tap 40;#look;show", Untapped = ";wait 40;#look;show";

    [Fact]
    public void OwnSongsResultShowsItsCountsAndKeepsTheBetterRecord()
    {
        var game = new Game1().Song(0, "Beat", 12);
        const string Retry = ";click UI_Retry;@game";
        // The sequence gives three games and three Looks: first with nothing hit, best with every
        // note hit, worse with nothing hit again. UI_Next then leaves for the song list.
        game.Run(Game1.ToSongs + Game1.PlayOwn + Untapped + Retry + Tapped + Retry + Untapped + ";click UI_Next;wait 3");
        var (first, best, worse) = (game.Looks[0], game.Looks[1], game.Looks[2]);
        Assert.Contains("Main_Result/UI_Perfect/Perfect_Number: #" + best.Total, game.Output);
        Assert.Contains("Main_Result/UI_Combo/Combo_Number: #" + best.Total, game.Output);
        Assert.Contains("Main_Result/CompleteRow/Complete_Number: #100.00%", game.Output);
        Assert.Equal(2, best.Rank);  // all hit, but 100 notes or fewer
        Assert.Equal(6, first.Rank);  // nothing tapped
        Assert.Equal(6, worse.Rank);
        // One game scene is counted per play: the first game and the two retries.
        Assert.Equal(3, game.Output.Split("scene: AudioGame_01-1").Length - 1);
        Assert.EndsWith("scene: SelectSong", game.Output.Trim());
        // The saved rank stays 2 and completion 100 from the tapped game, though the last game
        // ranked 6.
        Assert.Equal(2, PlayerPrefs.GetInt("SongDate_0_ST0_Rank_0"));
        Assert.Equal(100f, PlayerPrefs.GetFloat("SongDate_0_ST0_CP_0"));
        Assert.True(PlayerPrefs.GetFloat("SongDate_0ReadyEndTime") > 0 && PlayerPrefs.GetFloat("SongDate_0QuietTime") > 0);

        game.Run(Game1.ToSongs + ";click UI_SongFramePic#2;wait 3;show");
        Assert.Contains("Main_SelectSong/Complete/Complete_Num_int: #100", game.Output);
    }

    [Fact]
    public void BottleStageMovesTheChapterAndRaisesTheBottleAndItsChallenges()
    {
        // Story seen, progress at 160, challenge 7 at level 1 and item value 3000 are set before
        // the start, so the expected values below are these plus what the game adds.
        var game = new Game1().Song(0, "Beat", 12).Saved(() =>
        {
            PlayerPrefs.SetFloat("chapter1_Progress", 160f);
            PlayerPrefs.SetInt("Chapter1_StartStory", 0);
            PlayerPrefs.SetInt("c1_st1ChallengeLv7", 1);
            PlayerPrefs.SetFloat("chapter1_ItemVaule", 3000f);
            UnityEngine.Random.InitState(1);  // the random items' draw
        });
        game.Run(Game1.ToChapters + ";click Card_Story;wait 3;click Bottle1/BottleBnt;wait 2;click RoleFrame_OK;wait 1;click UI_Start;wait 3"
            + Game1.PlayOwn + Tapped + ";click UI_BlackFrame;wait 1.5;show;click SkipBnt;wait 1.5;click UI_Next;wait 3;click UI_Back;wait 5;show");
        var end = game.Looks[0];
        int exp = end.MaxCombo / 10;  // a tenth of a combo under 100, for a cleared game
        // With a max combo of 37, exp is 3 and the line reads "+3  3 / 500".
        Assert.Contains("vRewardMessage/RewardMessageBox/BottleExp/BottleExp: +" + exp + "  " + exp + " / 500", game.Output);
        Assert.Contains("UI_AchievementResult/ResultBox/TargetText: Complete over 85 %.", game.Output);
        Assert.Contains("UI_AchievementResult/ResultBox/BonusText: + 5", game.Output);
        var map = game.Output.Substring(game.Output.LastIndexOf("scene: Chapter1"));
        Assert.Contains("click: Main_Chapter/Map/Items/RandomItemObjs", map);  // the result's rank and the item value let them out
        Assert.Equal(160f + exp, PlayerPrefs.GetFloat("chapter1_Progress"));  // moved on the new visit
        Assert.Equal(0f, PlayerPrefs.GetFloat("chapter1_MoveValue"));
        Assert.Equal(exp, PlayerPrefs.GetInt("chapter1_BottleExp_1"));
        // The cleared challenge goes from level 1 to 2, and the bonus of 5 lifts Gem from 100 to
        // 105.
        Assert.Equal(2, PlayerPrefs.GetInt("c1_st1ChallengeLv7"));
        Assert.Equal(105, PlayerPrefs.GetInt("Gem"));
        // The item value grows by the game's max combo, for example 3000 + 37 = 3037.
        Assert.Equal(3000f + end.MaxCombo, PlayerPrefs.GetFloat("chapter1_ItemVaule"));
    }

    [Fact]
    public void FailedEventStageShowsItsTargetMissedRaisesNothingAndGoesBackToTheMap()
    {
        // Ten songs are saved while N_SongCount is 5, and the event stage is then played without a
        // single tap.
        var game = new Game1();
        for (int i = 0; i < 10; i++) game.Song(i, "Song " + i, 12);
        game.Saved(() => { PlayerPrefs.SetInt("N_SongCount", 5); PlayerPrefs.SetFloat("chapter1_Progress", 160f); PlayerPrefs.SetInt("Chapter1_StartStory", 0); });
        game.Run(Game1.ToChapters + ";click Card_Story;wait 3;click EventElfs1;wait 2;click UI_OK;wait 1;click UI_Start;@game" + Untapped
            + ";click SkipBnt;wait 1.5;show;click UI_Next;wait 3");
        // The patterns accept any target kind the stage may have, and the matching zero or failed
        // result of an untapped game.
        Assert.Matches(@"UI_EventResultObj/Target: Target: (Rank [BAS]|Perfect \d+%|Combo \d+%|FullCombo|Clear)", game.Output);
        Assert.Matches(@"UI_EventResultObj/Result: Result: (Rank E|Perfect 0%|Combo 0%|Combo 0 / \d+|Fail)", game.Output);
        // Only the output after the last Result scene line is checked, so the reward box and retry
        // button must be absent there.
        var after = game.Output.Substring(game.Output.LastIndexOf("scene: Result"));
        Assert.DoesNotContain("RewardMessageBox", after);
        Assert.DoesNotContain("UI_Retry", after);
        Assert.EndsWith("scene: Chapter1", game.Output.Trim());
        Assert.Equal(6, GameDate.PreviousRank);
        // No elf exp, move value or item value is gained, and Gem stays at 100.
        Assert.Equal(0, Enumerable.Range(0, 10).Sum(i => PlayerPrefs.GetInt("C1_ElfExp_" + i)));
        Assert.Equal(100, PlayerPrefs.GetInt("Gem"));
        Assert.Equal(0f, PlayerPrefs.GetFloat("chapter1_MoveValue") + PlayerPrefs.GetFloat("chapter1_ItemVaule"));
    }
}
