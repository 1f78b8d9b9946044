/*
 * Keeps an elf level and experience value for each of ten stages in three chapters, held in static
 * lists and mirrored to PlayerPrefs under keys made of the chapter prefix, "ElfLv_" or "ElfExp_",
 * and the stage index. LoadElfDate must run before the other methods, which index into the lists
 * it fills; each further call appends ten more entries to every list. AddElfExp credits the stage
 * given by GameDate.chapter and GameDate.Stage, compares the total with ElfExpMax and calls
 * AddElfLv to raise the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElfLvDate : MonoBehaviour {

	/// <summary>
	/// ElfExpMax[n] is the experience needed to leave level n, so levels 0 to 4 can rise and level
	/// 5 or above never does.
	/// </summary>
	public static int[] ElfExpMax = { 10, 20, 30, 40, 50 };

	public static List<int> C1_ElfLv = new List<int>();
	public static List<int> C1_ElfExp = new List<int>();
	public static List<int> C2_ElfLv = new List<int>();
	public static List<int> C2_ElfExp = new List<int>();
	public static List<int> C3_ElfLv = new List<int>();
	public static List<int> C3_ElfExp = new List<int>();

	public static void LoadElfDate() {

		int iExp = 0;
		int iLv = 0;

		// Keys that were never written read as 0, so on first run every stage starts at level 0
		// with no experience.
		for (int i = 0; i < 10; i++) {
			iLv = PlayerPrefs.GetInt("C1_ElfLv_" + i, 0);
			ElfLvDate.C1_ElfLv.Add(iLv);
			iLv = PlayerPrefs.GetInt("C2_ElfLv_" + i, 0);
			ElfLvDate.C2_ElfLv.Add(iLv);
			iLv = PlayerPrefs.GetInt("C3_ElfLv_" + i, 0);
			ElfLvDate.C3_ElfLv.Add(iLv);

			iExp = PlayerPrefs.GetInt("C1_ElfExp_" + i, 0);
			ElfLvDate.C1_ElfExp.Add(iExp);
			iExp = PlayerPrefs.GetInt("C2_ElfExp_" + i, 0);
			ElfLvDate.C2_ElfExp.Add(iExp);
			iExp = PlayerPrefs.GetInt("C3_ElfExp_" + i, 0);
			ElfLvDate.C3_ElfExp.Add(iExp);

		}

	}

	/// <summary>
	/// Writes all sixty values in memory and in PlayerPrefs, then saves once; it needs the lists to
	/// already hold ten entries each.
	/// </summary>
	public static void RestElfDate() {

		for (int i = 0; i < 10; i++) {
			C1_ElfLv[i] = 0;
			PlayerPrefs.SetInt("C1_ElfLv_" + i, C1_ElfLv[i]);
			C2_ElfLv[i] = 0;
			PlayerPrefs.SetInt("C2_ElfLv_" + i, C2_ElfLv[i]);
			C3_ElfLv[i] = 0;
			PlayerPrefs.SetInt("C3_ElfLv_" + i, C3_ElfLv[i]);

			C1_ElfExp[i] = 0;
			PlayerPrefs.SetInt("C1_ElfExp_" + i, C1_ElfExp[i]);
			C2_ElfExp[i] = 0;
			PlayerPrefs.SetInt("C2_ElfExp_" + i, C2_ElfExp[i]);
			C3_ElfExp[i] = 0;
			PlayerPrefs.SetInt("C3_ElfExp_" + i, C3_ElfExp[i]);

		}

		PlayerPrefs.Save();

	}

	/// <summary>
	/// Adds experience to the current stage and raises the level when the threshold is reached.
	/// </summary>
	/// <param name="Exp"></param>
	public static bool AddElfExp(int Exp) {

		int iAddPoint = 0;
		bool isLvUp = false;

		// A chapter outside 1 to 3 adds nothing and leaves iAddPoint at 0, which is below every
		// threshold, so no level is gained.
		switch (GameDate.chapter) {

			case 1:
				C1_ElfExp[GameDate.Stage] += Exp;
				PlayerPrefs.SetInt("C1_ElfExp_" + GameDate.Stage, C1_ElfExp[GameDate.Stage]);
				iAddPoint = C1_ElfExp[GameDate.Stage];
				break;
			case 2:
				C2_ElfExp[GameDate.Stage] += Exp;
				PlayerPrefs.SetInt("C2_ElfExp_" + GameDate.Stage, C2_ElfExp[GameDate.Stage]);
				iAddPoint = C2_ElfExp[GameDate.Stage];
				break;
			case 3:
				C3_ElfExp[GameDate.Stage] += Exp;
				PlayerPrefs.SetInt("C3_ElfExp_" + GameDate.Stage, C3_ElfExp[GameDate.Stage]);
				iAddPoint = C3_ElfExp[GameDate.Stage];
				break;
		}

		int iLv = GetElfLv(GameDate.Stage);
		// Example: level 1 with 15 experience plus 5 gives 20, which reaches ElfExpMax[1] = 20, so
		// AddElfLv sets level 2 and experience 0, and any surplus is dropped. When there is no
		// level-up below the cap, the new value is set in PlayerPrefs without calling Save.
		if (iLv < ElfExpMax.Length) {
			if (iAddPoint >= ElfExpMax[iLv]) {
				isLvUp = true;
				AddElfLv();
			}
		}
		else {
			PlayerPrefs.Save();
		}
		
		return isLvUp;

	}

	/// <summary>
	/// Raises the level of the current stage and resets its experience.
	/// </summary>
	public static void AddElfLv() {

		switch (GameDate.chapter) {
			case 1:
				C1_ElfLv[GameDate.Stage] += 1;
				PlayerPrefs.SetInt("C1_ElfLv_" + GameDate.Stage, C1_ElfLv[GameDate.Stage]);
				C1_ElfExp[GameDate.Stage] = 0;
				PlayerPrefs.SetInt("C1_ElfExp_" + GameDate.Stage, C1_ElfExp[GameDate.Stage]);
				break;
			case 2:
				C2_ElfLv[GameDate.Stage] += 1;
				PlayerPrefs.SetInt("C2_ElfLv_" + GameDate.Stage, C2_ElfLv[GameDate.Stage]);
				C2_ElfExp[GameDate.Stage] = 0;
				PlayerPrefs.SetInt("C2_ElfExp_" + GameDate.Stage, C2_ElfExp[GameDate.Stage]);
				break;
			case 3:
				C3_ElfLv[GameDate.Stage] += 1;
				PlayerPrefs.SetInt("C3_ElfLv_" + GameDate.Stage, C3_ElfLv[GameDate.Stage]);
				C3_ElfExp[GameDate.Stage] = 0;
				PlayerPrefs.SetInt("C3_ElfExp_" + GameDate.Stage, C3_ElfExp[GameDate.Stage]);
				break;
		}

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns the level of the given stage in the current chapter.
	/// </summary>
	/// <returns>The Elf lv.</returns>
	/// <param name="vStage">Stage index.</param>
	public static int GetElfLv(int vStage) {

		// The default case shares the chapter 1 branch, so any chapter other than 2 or 3 reads
		// chapter 1; vStage must be from 0 to 9.
		switch (GameDate.chapter) {

			case 1:
			default:
				return C1_ElfLv[vStage];
			case 2:
				return C2_ElfLv[vStage];
			case 3:
				return C3_ElfLv[vStage];
		}
	}

	/// <summary>
	/// Returns the experience of the given stage in the current chapter.
	/// </summary>
	/// <returns>The Elf exp.</returns>
	/// <param name="vStage">Stage index.</param>
	public static int GetElfExp(int vStage) {

		switch (GameDate.chapter) {

			case 1:
			default:
				return C1_ElfExp[vStage];
			case 2:
				return C2_ElfExp[vStage];
			case 3:
				return C3_ElfExp[vStage];
		}
	}
}
