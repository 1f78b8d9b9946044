/*
 * Fills one challenge row in the UI from the static ChallengeDate tables for a given Id, then
 * builds its localized goal text. ChallengeDateSet copies the target, bonus, difficulty and level
 * for Id into fields and switches the row between a max-level look and a numbered look. It then
 * calls GetTargetText, which reads the Diff, Target and TargetValue fields it just set. Id and the
 * UI references must be assigned before ChallengeDateSet runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeItemObj : MonoBehaviour 
{
	public ChallengeDate.TargetType Target = ChallengeDate.TargetType.Perfect;
	public ChallengeDate.BonusType  Bonus  = ChallengeDate.BonusType.AddCrystal; 

	public int Id;
	public int Lv;
	public Image LvIcon;
	public Text  LvText;
	public Text  TargetText;
	public Image BonusType;
	public Text  BonusText;
	public Tool_iTweenSet ItemBG;
	public GameObject ClearIcon;
	
	public float TargetValue;
	public float BonusValue;
	public int   Diff;

	public Color ClearColor;
	public Color NormalColor;

    /// <summary>
    /// Every ChallengeDate array is indexed by Id, so Id must be in range for all of them; the
    /// fields are refreshed here before GetTargetText reads them.
    /// </summary>
    public void ChallengeDateSet()
	{
		Target = ChallengeDate.ChallengeTarget[Id];
		TargetValue = ChallengeDate.TargetValue[Id];

		Bonus = ChallengeDate.ChallengeBonus[Id];
		BonusValue = ChallengeDate.BonusValue[Id];

		Diff = ChallengeDate.DiffValue[Id];

		Lv = ChallengeDate.ChallengeLv[Id];
		// The test is strictly greater: with a max level of 3, Lv 3 still shows "3", and only Lv 4
		// switches to the Max look, with the clear colour as the background's To_Color and the
		// clear icon shown.
		if (Lv > ChallengeDate.ChallengeMaxLv[Id])
		{
			LvText.fontSize = 25;
			LvText.color = new Color32(230,110,40,220);
			LvText.text = "Max";
			ItemBG.To_Color = ClearColor;
			ClearIcon.SetActive(true);
		}
		else
		{
			// At or below the max level, the row shows the level number in larger type with the
			// normal colour and hides the clear icon.
			LvText.fontSize = 40;
			LvText.color = new Color32(255,255,255,220);
			LvText.text = Lv.ToString();
			ItemBG.To_Color = NormalColor;
			ClearIcon.SetActive(false);
		}

		// Float concatenation, so a BonusValue of 5 shows as "+ 5" and 2.5 as "+ 2.5".
		BonusText.text = "+ "+ BonusValue.ToString();

		TargetText.text = GetTargetText();
	}

	/// <summary>
	/// Builds the text in two steps: a difficulty prefix from DialogDate chosen by Diff, then a
	/// sentence for Target in the current GameDate.Language, with English as the fallback for any
	/// language not listed.
	/// </summary>
	string GetTargetText()
	{
		string HardLv = string.Empty;
		// Diff 1 to 5 maps to entries 4 to 8 of DialogDate.GetProcessDates; Diff 0 or any other
		// value leaves the prefix empty.
		switch(Diff)
		{
		case 0:
			break;
		case 1:
			HardLv = DialogDate.GetProcessDates(SF_DateClass.ClassID.兩者,4);
			break;
		case 2:
			HardLv = DialogDate.GetProcessDates(SF_DateClass.ClassID.兩者,5);
			break;
		case 3:
			HardLv = DialogDate.GetProcessDates(SF_DateClass.ClassID.兩者,6);
			break;
		case 4:
			HardLv = DialogDate.GetProcessDates(SF_DateClass.ClassID.兩者,7);
			break;
		case 5:
			HardLv = DialogDate.GetProcessDates(SF_DateClass.ClassID.兩者,8);
			break;
		}

		// A Target not listed here returns only the prefix; for the listed types, traditional
		// Chinese and the generic Chinese setting share one string.
		switch(Target)
		{
		case ChallengeDate.TargetType.BottleLv:
			switch(GameDate.Language)
			{
			default:
				// The shown level is one above the stored value, so a TargetValue of 4 reads
				// "Genie Level reaches 5."
				HardLv = ("Genie Level reaches "+ (TargetValue +1) +".");
				break;
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese:
				HardLv = ("精靈等級達到 "+ (TargetValue +1) +"級。");
				break;
			case SystemLanguage.ChineseSimplified:
				HardLv = ("精灵等级达到 "+ (TargetValue +1) +"级。");
				break;
			case SystemLanguage.Japanese:
				HardLv = ("妖精のレベルは"+ (TargetValue +1) +"以上達する。");
				break;
			}
			break;
		case ChallengeDate.TargetType.ClearSongs:
			switch(GameDate.Language)
			{
			default:
				// Concatenating the float gives "3" for 3 and "12.5" for 12.5; the Per cases below
				// use the same value as a percentage.
				HardLv += (""+ TargetValue +" Pattern(s) Cleared.");
				break;
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese:
				HardLv += (""+ TargetValue +"個譜面 Cleared 。");
				break;
			case SystemLanguage.ChineseSimplified:
				HardLv += (""+ TargetValue +"个谱面 Cleared 。");
				break;
			case SystemLanguage.Japanese:
				HardLv += (""+ TargetValue +"個の譜面をクリアする。");
				break;
			}
			break;
		case ChallengeDate.TargetType.FullComboSongs:
			switch(GameDate.Language)
			{
			default:
				HardLv += (""+ TargetValue +" Full Combo(s).");
				break;
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese:
				HardLv += (""+ TargetValue +"個譜面 FullCombo。");
				break;
			case SystemLanguage.ChineseSimplified:
				HardLv += (""+ TargetValue +"个谱面 FullCombo。");
				break;
			case SystemLanguage.Japanese:
				HardLv += (""+ TargetValue +"個の譜面をFullCombo達成する。");
				break;
			}
			break;
		case ChallengeDate.TargetType.Perfect:
			switch(GameDate.Language)
			{
			default:
				HardLv += ("Perfect over "+ TargetValue +" times.");
				break;
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese:
				HardLv += ("達成Perfect "+ TargetValue +" 以上。");
				break;
			case SystemLanguage.ChineseSimplified:
				HardLv += ("达成Perfect "+ TargetValue +" 以上。");
				break;
			case SystemLanguage.Japanese:
				HardLv += ("Perfect "+ TargetValue +" 以上を達成する。");
				break;
			}
			break;
		case ChallengeDate.TargetType.Combo:
			switch(GameDate.Language)
			{
			default:
				HardLv += ("Combo over "+ TargetValue +" times.");
				break;
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese:
				HardLv += ("達成Combo "+ TargetValue +" 以上。");
				break;
			case SystemLanguage.ChineseSimplified:
				HardLv += ("达成Combo "+ TargetValue +" 以上。");
				break;
			case SystemLanguage.Japanese:
				HardLv += ("Combo "+ TargetValue +" 以上を達成する。");
				break;
			}
			break;
		case ChallengeDate.TargetType.PerfectPer:
			switch(GameDate.Language)
			{
			default:
				HardLv += ("Perfect over "+ TargetValue +" %.");
				break;
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese:
				HardLv += ("達成Perfect "+ TargetValue +"% 以上。");
				break;
			case SystemLanguage.ChineseSimplified:
				HardLv += ("达成Perfect "+ TargetValue +"% 以上。");
				break;
			case SystemLanguage.Japanese:
				HardLv += ("Perfect "+ TargetValue +"% 以上を達成する。");
				break;
			}
			break;
		case ChallengeDate.TargetType.ComboPer:
			switch(GameDate.Language)
			{
			default:
				HardLv += ("Combo over "+ TargetValue +" %.");
				break;
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese:
				HardLv += ("達成Combo "+ TargetValue +"% 以上。");
				break;
			case SystemLanguage.ChineseSimplified:
				HardLv += ("达成Combo "+ TargetValue +"% 以上。");
				break;
			case SystemLanguage.Japanese:
				HardLv += ("Combo "+ TargetValue +"% 以上を達成する。");
				break;
			}
			break;
		case ChallengeDate.TargetType.CompletePer:
			switch(GameDate.Language)
			{
			default:
				HardLv += ("Complete over "+ TargetValue +" %.");
				break;
			case SystemLanguage.ChineseTraditional:
			case SystemLanguage.Chinese:
				HardLv += ("達成Complete "+ TargetValue +"% 以上。");
				break;
			case SystemLanguage.ChineseSimplified:
				HardLv += ("达成Complete "+ TargetValue +"% 以上。");
				break;
			case SystemLanguage.Japanese:
				HardLv += ("Complete "+ TargetValue +"% 以上を達成する。");
				break;
			}
			break;
		}

		return HardLv;
	}
}
