/*
 * Maps each achievement and leaderboard in the game to the identifier string for the platform the
 * game is running on. Every property is a static getter that reads Application.platform each time
 * it is read. On Android it returns that property's Android identifier string. On any other
 * platform, including iPhone and the editor, it returns a readable name such as "RankANormal".
 * Nothing is cached or stored, so the class holds no state and needs no setup. SocietySystem's
 * achievement and leaderboard methods take such string IDs but pass them to a service only on
 * Android.
 */
using UnityEngine;

/// <summary>
/// All members are static getters with no backing fields, so nothing here needs initialising and an
/// instance adds nothing.
/// </summary>
public class PlayGame_ID {
	public static string achievement_rank_a__normal
	{
		get
		{
			// The platform check runs at read time rather than once, so in the editor these
			// properties give the non-Android names even when the build target is Android.
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_RANK_A__NORMAL_ID>";
			}

			return "RankANormal";
		}
	}
	/// <summary>
	/// Achievements come in difficulty sets spread out of order through the class. Rank_a,
	/// fullcombo and all_perfect each have easy, normal, hard and master properties, so finding all
	/// four of a set means searching by its prefix.
	/// </summary>
	public static string achievement_fullcombo__normal
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_FULLCOMBO__NORMAL_ID>";
			}

			return "FullComboNormal";
		}
	}
	public static string achievement_rank_a__master
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_RANK_A__MASTER_ID>";
			}

			return "RankAMaster";
		}
	}
	public static string achievement_fullcombo__hard
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_FULLCOMBO__HARD_ID>";
			}

			return "FullComboHard";
		}
	}
	public static string achievement_fullcombo__master
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_FULLCOMBO__MASTER_ID>";
			}

			return "FullComboMaster";
		}
	}
	/// <summary>
	/// Leaderboards are grouped by chapter: suite_rank has chapter1 and chapter2, and
	/// max_combo_rank has chapter1, chapter2 and a separate chapter1__v107 entry.
	/// </summary>
	public static string leaderboard_suite_rank__chapter2
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<LEADERBOARD_SUITE_RANK__CHAPTER2_ID>";
			}

			return "SuiteRankChapter2";
		}
	}
	/// <summary>
	/// Count achievements follow one naming rule off Android: the word, an "x" and the count.
	/// Clear_x_20, _200 and _1500 give "Clearx20", "Clearx200" and "Clearx1500", and
	/// fullcombo_x_10, _100 and _1000 give "FullCombox10", "FullCombox100" and "FullCombox1000".
	/// </summary>
	public static string achievement_clear_x_20
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_CLEAR_X_20_ID>";
			}

			return "Clearx20";
		}
	}
	public static string achievement_all_perfect__easy
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_ALL_PERFECT__EASY_ID>";
			}

			return "AllPerfectEasy";
		}
	}
	/// <summary>
	/// Five crown achievements exist, diamond, copper, silver, gold and ruby, each with its own
	/// property and its own fallback name ending in "Crown".
	/// </summary>
	public static string achievement_diamond_crown
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_DIAMOND_CROWN_ID>";
			}

			return "DiamondCrown";
		}
	}
	public static string achievement_copper_crown
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_COPPER_CROWN_ID>";
			}

			return "CopperCrown";
		}
	}
	public static string achievement_clear_x_1500
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_CLEAR_X_1500_ID>";
			}

			return "Clearx1500";
		}
	}
	public static string achievement_all_perfect__normal
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_ALL_PERFECT__NORMAL_ID>";
			}

			return "AllPerfectNormal";
		}
	}
	public static string achievement_rank_a__hard
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_RANK_A__HARD_ID>";
			}

			return "RankAHard";
		}
	}
	public static string achievement_all_perfect__master
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_ALL_PERFECT__MASTER_ID>";
			}

			return "AllPerfectMaster";
		}
	}
	public static string leaderboard_max_combo_rank__chapter1__v107
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<LEADERBOARD_MAX_COMBO_RANK__CHAPTER1__V107_ID>";
			}

			// Unlike every other property in the class, off Android this one returns string.Empty
			// rather than a name.
			return string.Empty;
		}
	}
	/// <summary>
	/// The rhythm mode has three leaderboards, rank, fullcombo_rank and crown_rank, whose fallback
	/// names all start with "RhythmMode".
	/// </summary>
	public static string leaderboard_rhythm_mode__fullcombo_rank
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<LEADERBOARD_RHYTHM_MODE__FULLCOMBO_RANK_ID>";
			}

			return "RhythmModeFullComboRank";
		}
	}
	public static string achievement_fullcombo_x_10
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_FULLCOMBO_X_10_ID>";
			}

			return "FullCombox10";
		}
	}
	public static string achievement_silver_crown
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_SILVER_CROWN_ID>";
			}

			return "SilverCrown";
		}
	}
	public static string leaderboard_max_combo_rank__chapter1
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<LEADERBOARD_MAX_COMBO_RANK__CHAPTER1_ID>";
			}

			return "MaxComboRankChapter1";
		}
	}
	public static string leaderboard_max_combo_rank__chapter2
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<LEADERBOARD_MAX_COMBO_RANK__CHAPTER2_ID>";
			}

			return "MaxComboRankChapter2";
		}
	}
	public static string achievement_rafting_daren
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_RAFTING_DAREN_ID>";
			}

			return "RaftingDaren";
		}
	}
	public static string achievement_fullcombo_x_1000
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_FULLCOMBO_X_1000_ID>";
			}

			return "FullCombox1000";
		}
	}
	public static string achievement_fullcombo_x_100
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_FULLCOMBO_X_100_ID>";
			}

			return "FullCombox100";
		}
	}
	public static string achievement_clear_x_200
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_CLEAR_X_200_ID>";
			}

			return "Clearx200";
		}
	}
	public static string achievement_fullcombo__easy
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_FULLCOMBO__EASY_ID>";
			}

			return "FullComboEasy";
		}
	}
	public static string achievement_all_perfect__hard
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_ALL_PERFECT__HARD_ID>";
			}

			return "AllPerfectHard";
		}
	}
	public static string achievement_maritime_musicians
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_MARITIME_MUSICIANS_ID>";
			}

			return "Maritimemusicians";
		}
	}
	public static string leaderboard_suite_rank__chapter1
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<LEADERBOARD_SUITE_RANK__CHAPTER1_ID>";
			}

			return "SuiteRankChapter1";
		}
	}
	public static string leaderboard_rhythm_mode_rank
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<LEADERBOARD_RHYTHM_MODE_RANK_ID>";
			}

			return "RhythmModeRank";
		}
	}
	public static string achievement_gold_crown
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<ACHIEVEMENT_GOLD_CROWN_ID>";
			}

			return "GoldCrown";
		}
	}
	public static string achievement_rank_a__easy
	{
		get
		{
			if (Application.platform == RuntimePlatform.Android) {
				return "<ACHIEVEMENT_RANK_A__EASY_ID>";
			}

				return "RankAEasy";
		}
	}
	public static string leaderboard_rhythm_mode__crown_rank
	{
		get
		{
			if(Application.platform == RuntimePlatform.Android)
			{
				return "<LEADERBOARD_RHYTHM_MODE__CROWN_RANK_ID>";
			}

			return "RhythmModeCrownRank";
		}
	}
	/// <summary>
	/// A new ID written in the same shape, with an Android identifier first and a readable fallback
	/// last, keeps every property returning a string on all platforms.
	/// </summary>
	public static string achievement_ruby_crown {
		get {
			if (Application.platform == RuntimePlatform.Android) {
				return	"<ACHIEVEMENT_RUBY_CROWN_ID>";			
			}

			return "RubyCrown";
		}
	}

}
