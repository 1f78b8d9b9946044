/*
 * String constants used as Game Center achievement and leaderboard IDs. They cover rank,
 * full-combo and all-perfect goals for each difficulty, clear and full-combo count milestones,
 * stage clears, chapter and mode leaderboards, and crown tiers. Because the values are const, they
 * are compiled into each caller, so changing one means rebuilding every user of it.
 */
using UnityEngine;

public class GameCenter_ID
{
	//達成目標0
	public const string achievement_rank_a__easy = "RankAEasy";
	public const string achievement_rank_a__normal = "RankANormal";
	public const string achievement_rank_a__hard = "RankAHard";
	public const string achievement_rank_a__master = "RankAMaster";

	//超Combo0
	public const string achievement_fullcombo__easy = "FullComboEasy";
	public const string achievement_fullcombo__normal = "FullComboNormal";
	public const string achievement_fullcombo__hard = "FullComboHard";
	public const string achievement_fullcombo__master = "FullComboMaster";

	//AP0
	public const string achievement_all_perfect__easy = "AllPerfectEasy";
	public const string achievement_all_perfect__normal = "AllPerfectNormal";
	public const string achievement_all_perfect__hard = "AllPerfectHard";
	public const string achievement_all_perfect__master = "AllPerfectMaster";

	//報告歌曲XX
	public const string achievement_clear_x_20 = "Clearx20";
	/// <summary>
	/// The milestone IDs carry their counts, 20, 200 and 1500, in both the name and the value.
	/// </summary>
	public const string achievement_clear_x_200 = "Clearx200";
	public const string achievement_clear_x_1500 = "Clearx1500";

	//超combo達成XX
	public const string achievement_fullcombo_x_10 = "FullCombox10";
	public const string achievement_fullcombo_x_100 = "FullCombox100";
	public const string achievement_fullcombo_x_1000 = "FullCombox1000";

	//過大關
	public const string achievement_maritime_musicians = "Maritimemusicians";
	public const string achievement_rafting_daren = "RaftingDaren";

	//超紀錄
	public const string leaderboard_max_combo_rank__chapter1 = "MaxComboRankChapter1";
	/// <summary>
	/// Leaderboard IDs like these pass GameCenterBasic's check that an ID is longer than one
	/// character before use.
	/// </summary>
	public const string leaderboard_max_combo_rank__chapter2 = "MaxComboRankChapter2";

	//清空段位紀錄
	public const string leaderboard_suite_rank__chapter1 = "SuiteRankChapter1";
    public const string leaderboard_suite_rank__chapter2 = "SuiteRankChapter2";

	//PlayerRank
	public const string leaderboard_rhythm_mode_rank = "RhythmModeRank";
	public const string leaderboard_rhythm_mode__crown_rank = "RhythmModeCrownRank";
	public const string leaderboard_rhythm_mode__fullcombo_rank = "RhythmModeFullComboRank";

    public const string leaderboard_max_combo_rank__chapter1__v107 = "";

	/// <summary>
	/// The crown achievements have one ID per tier, from copper to diamond, with no difficulty
	/// suffix.
	/// </summary>
	public const string achievement_copper_crown = "CopperCrown";
	public const string achievement_silver_crown = "SilverCrown";
	public const string achievement_gold_crown = "GoldCrown";
	public const string achievement_ruby_crown = "RubyCrown";
	public const string achievement_diamond_crown = "DiamondCrown";
}
