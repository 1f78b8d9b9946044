/*
 * Tracks eight per-stage challenges, one per TargetType, in static parallel arrays indexed by type
 * 0 to 7. LoadChallengeDate allocates the arrays once and sets each type's target and maximum
 * level. ChallengeDateSet then reads the saved level from PlayerPrefs under a key built from
 * GameDate.chapter, GameDate.Stage and the type, and copies goal, reward and required difficulty
 * from the GetChallengeDate table. Level 0 counts as locked for ChallengeUnlock,
 * CheckNewChallenges and CheckResult, and a level above the maximum always fails CheckResult.
 * ChallengeUnlock and ChallengeLvUp save a new level and refresh that type.
 */
using UnityEngine;

public class ChallengeDate : MonoBehaviour
{
    /// <summary>
    /// Sets the array sizes at first load; the switch tables only cover types 0 to 7.
    /// </summary>
    public static int MaxItem = 8;

    /// <summary>
    /// Saved level per type, kept unclamped, so it can sit one above ChallengeMaxLv.
    /// </summary>
    public static int[] ChallengeLv;
    public static int[] ChallengeMaxLv;

    public static TargetType[] ChallengeTarget;
    /// <summary>
    /// TargetValue, DiffValue, ChallengeBonus and BonusValue are derived from the current level and
    /// are refreshed only by ChallengeDateSet.
    /// </summary>
    public static float[] TargetValue;
    public static int[] DiffValue;

    public static BonusType[] ChallengeBonus;
    public static float[] BonusValue;

    /// <summary>
    /// Declaration order matches the array index, so Combo is index 4.
    /// </summary>
    public enum TargetType
    {
        BottleLv = 0,
        ClearSongs,
        FullComboSongs,
        Perfect,
        Combo,
        PerfectPer,
        ComboPer,
        CompletePer,
    }

    public enum BonusType
    {
        None = 0,
        AddCrystal,
        AddGem,
        Move,
        ElfExp
    }
    
    //LoadChallengeDate
    public static void LoadChallengeDate()
    {
        // Allocation and the first read happen only once. After a chapter or stage change,
        // AllChallengeDateSet re-reads every type.
        if(ChallengeLv == null)
        {
            ChallengeLv = new int[MaxItem];
            ChallengeMaxLv = new int[MaxItem];

            ChallengeTarget = new TargetType[MaxItem];
            TargetValue = new float[MaxItem];
            DiffValue = new int[MaxItem];

            ChallengeBonus = new BonusType[MaxItem];
            BonusValue = new float[MaxItem];

            for(int i = 0;i < MaxItem; i++)
            {
                ChallengeDateInitial(i);
            }
        }
    }

    //Set Challenge Target Type and Max Lv
    static void ChallengeDateInitial(int Type)
    {
        // Each case sets ChallengeMaxLv before calling ChallengeDateSet, which needs it for
        // clamping.
        switch (Type)
        {
            case 0:
                ChallengeTarget[Type] = TargetType.BottleLv;
                ChallengeMaxLv[Type] = 20;
                ChallengeDateSet(Type);
                break;
            case 1:
                ChallengeTarget[Type] = TargetType.ClearSongs;
                ChallengeMaxLv[Type] = 10;
                ChallengeDateSet(Type);
                break;
            case 2:
                ChallengeTarget[Type] = TargetType.FullComboSongs;
                ChallengeMaxLv[Type] = 10;
                ChallengeDateSet(Type);
                break;
            case 3:
                ChallengeTarget[Type] = TargetType.Perfect;
                ChallengeMaxLv[Type] = 10;
                ChallengeDateSet(Type);
                break;
            case 4:
                ChallengeTarget[Type] = TargetType.Combo;
                ChallengeMaxLv[Type] = 10;
                ChallengeDateSet(Type);
                break;
            case 5:
                ChallengeTarget[Type] = TargetType.PerfectPer;
                ChallengeMaxLv[Type] = 12;
                ChallengeDateSet(Type);
                break;
            case 6:
                ChallengeTarget[Type] = TargetType.ComboPer;
                ChallengeMaxLv[Type] = 12;
                ChallengeDateSet(Type);
                break;
            case 7:
                ChallengeTarget[Type] = TargetType.CompletePer;
                ChallengeMaxLv[Type] = 10;
                ChallengeDateSet(Type);
                break;
            default:
                break;
        }
    }

    //set all challenge
    public static void AllChallengeDateSet()
    {
        // The keys include GameDate.chapter and GameDate.Stage, so this reloads all levels for
        // whatever stage is current.
        for (int i = 0; i < MaxItem; i++)
        {
            ChallengeDateSet(i);
        }
    }

    //Set Challenge to date
    public static void ChallengeDateSet(int Type)
    {
        int Lv = 0;
        // With no saved key, types 0 to 3 start at level 1 and types 4 to 7 start locked at 0.
        // Chapter 2, stage 3, type 5 uses "c2_st3ChallengeLv5".
        if (Type <= 3)
        {
            ChallengeLv[Type] = PlayerPrefs.GetInt("c" + GameDate.chapter + "_st" + GameDate.Stage + "ChallengeLv" + Type, 1);
        }
        else
        {
            ChallengeLv[Type] = PlayerPrefs.GetInt("c" + GameDate.chapter + "_st" + GameDate.Stage + "ChallengeLv" + Type, 0);
        }
        // Only the table lookup uses the clamped level, so a level of max+1 repeats the last row
        // while ChallengeLv keeps max+1.
        Lv = Mathf.Clamp(ChallengeLv[Type], 0, ChallengeMaxLv[Type]);

        object[] targetObj = GetChallengeDate(Type, Lv);

        // Every table slot holds a boxed int, so these unboxing casts have to be int; the float
        // arrays widen the value afterwards.
        TargetValue[Type] = (int)targetObj[0];
        ChallengeBonus[Type] = (BonusType)targetObj[1];
        BonusValue[Type] = (int)targetObj[2];
        DiffValue[Type] = (int)targetObj[3];
    }

    //return [0]TargetValue, [1]Type, [2]Value, [3]Diff
    public static object[] GetChallengeDate(int Type, int Lv)
    {
        // Slots are goal, bonus type, bonus amount and required difficulty. Lv is clamped again so
        // callers may pass any level.
        object[] targetObj = new object[4];
        Lv = Mathf.Clamp(Lv, 0, ChallengeMaxLv[Type]);

        switch (Type)
        {
            // Level 3 needs bottle level 3 and pays 15 gems.
            case 0:
                targetObj[0] = Lv;
                targetObj[1] = BonusType.AddGem;
                targetObj[2] = Lv * 5;
                targetObj[3] = 0;

                break;
            case 1:
                // Crystals rise by 5 per level up to 30: level 0 pays 5, level 4 pays 25, and
                // level 6 already pays 30.
                targetObj[0] = Lv * 10;
                targetObj[1] = BonusType.AddCrystal;
                targetObj[2] = Mathf.Clamp(5 + Lv * 5, 5, 30);
                targetObj[3] = 0;

                break;
            case 2:
                // Level 0 needs 0 songs yet pays 5 gems, and from level 4 the reward stays at 20.
                targetObj[0] = Lv * 10;
                targetObj[1] = BonusType.AddGem;
                targetObj[2] = Mathf.Clamp(Lv * 5, 5, 20);
                targetObj[3] = 0;

                break;
            case 3:
                // Level 2 needs 400 with no difficulty requirement; case 4 uses the same goal with
                // 15 crystals per level.
                targetObj[0] = Lv * 200;
                targetObj[1] = BonusType.AddCrystal;
                targetObj[2] = Lv * 10;
                targetObj[3] = 0;

                break;
            case 4:
                targetObj[0] = Lv * 200;
                targetObj[1] = BonusType.AddCrystal;
                targetObj[2] = Lv * 15;
                targetObj[3] = 0;

                break;
            case 5:
                // The percentage goal reaches 99 at level 3 (70 + 30, clamped) and stays there.
                // Later levels only raise the difficulty: 2 for levels 4-6, 3 for 7-9 and 4 for
                // 10-12.
                if (Lv <= 3)
                {
                    targetObj[0] = Mathf.Clamp(70 + Lv * 10, 50, 99);
                    targetObj[1] = BonusType.AddGem;
                    targetObj[2] = Lv * 5;
                    targetObj[3] = 0;
                }
                else if (Lv <= 6)
                {
                    targetObj[0] = Mathf.Clamp(70 + Lv * 10, 50, 99);
                    targetObj[1] = BonusType.AddGem;
                    targetObj[2] = Lv * 5;
                    targetObj[3] = 2;
                }
                else if (Lv <= 9)
                {
                    targetObj[0] = Mathf.Clamp(70 + Lv * 10, 50, 99);
                    targetObj[1] = BonusType.AddGem;
                    targetObj[2] = Lv * 5;
                    targetObj[3] = 3;
                }
                else
                {
                    targetObj[0] = Mathf.Clamp(70 + Lv * 10, 50, 99);
                    targetObj[1] = BonusType.AddGem;
                    targetObj[2] = Lv * 5;
                    targetObj[3] = 4;
                }
                break;
            case 6:
                // The goal restarts in each band of four levels. Level 4 needs 100 at difficulty
                // 2, level 5 drops back to 40 at difficulty 3, level 9 to 40 at difficulty 4, and
                // level 0 gives 20.
                if (Lv <= 4)
                {
                    targetObj[0] = 20 + Lv * 20;
                    targetObj[1] = BonusType.AddCrystal;
                    targetObj[2] = Lv * 10;
                    targetObj[3] = 2;
                }
                else if (Lv <= 8)
                {
                    int tmp = Lv - 4;
                    targetObj[0] = 20 + tmp * 20;
                    targetObj[1] = BonusType.AddCrystal;
                    targetObj[2] = Lv * 10;
                    targetObj[3] = 3;
                }
                else
                {
                    int tmp = Lv - 8;
                    targetObj[0] = 20 + tmp * 20;
                    targetObj[1] = BonusType.AddCrystal;
                    targetObj[2] = Lv * 10;
                    targetObj[3] = 4;
                }
                break;
            case 7:
                if (Lv <= 4)
                {
                    // Level 1 gives 85 and level 4 hits the 99 cap. Each later band of two levels
                    // goes 95 then 99, with difficulty 2, 3 and 4.
                    targetObj[0] = Mathf.Clamp(80 + Lv * 5, 50, 99);
                    targetObj[1] = BonusType.AddGem;
                    targetObj[2] = Lv * 5;
                    targetObj[3] = 0;
                }
                else if (Lv <= 6)
                {
                    int tmp = Lv - 4;
                    targetObj[0] = Mathf.Clamp(90 + tmp * 5, 90, 99) ;
                    targetObj[1] = BonusType.AddGem;
                    targetObj[2] = Lv * 5;
                    targetObj[3] = 2;
                }
                else if(Lv <= 8)
                {
                    int tmp = Lv - 6;
                    targetObj[0] = Mathf.Clamp(90 + tmp * 5, 90, 99);
                    targetObj[1] = BonusType.AddGem;
                    targetObj[2] = Lv * 5;
                    targetObj[3] = 3;
                }
                else
                {
                    int tmp = Lv - 8;
                    targetObj[0] = Mathf.Clamp(90 + tmp * 5, 90, 99);
                    targetObj[1] = BonusType.AddGem;
                    targetObj[2] = Lv * 5;
                    targetObj[3] = 4;
                }
                break;
            default:
                break;
        }

        return targetObj;
    }

    //Challenge level up
    public static bool ChallengeLvUp(int Type)
    {
        // Because the test uses <=, a challenge at its maximum can still advance once to max+1;
        // after that this returns false and CheckResult never passes. A locked type goes from 0 to
        // 1 here.
        if (ChallengeLv[Type] <= ChallengeMaxLv[Type])
        {
            ChallengeLv[Type]++;
            PlayerPrefs.SetInt("c" + GameDate.chapter + "_st" + GameDate.Stage + "ChallengeLv" + Type, ChallengeLv[Type]);
            PlayerPrefs.Save();
            ChallengeDateSet(Type);
            return true;
        }
        return false;
    }

    //Challenge unlock
    public static bool ChallengeUnlock(int Type)
    {
        // Returns true only when the level actually changed from locked to 1.
        if (ChallengeLv[Type] < 1)
        {
            ChallengeLv[Type] = 1;
            PlayerPrefs.SetInt("c" + GameDate.chapter + "_st" + GameDate.Stage + "ChallengeLv" + Type, ChallengeLv[Type]);
            PlayerPrefs.Save();
            ChallengeDateSet(Type);
            return true;
        }
        return false;
    }

    //challenge light up
    public static bool CheckNewChallenges(int Type)
    {
        // Only types 4 to 7 can light up, and only while locked, once a prerequisite passes a
        // threshold. Type 4 needs type 3 above 2, type 6 needs type 4 above 3, type 5 needs type 6
        // above 4, and type 7 needs type 5 above 3, so they open in the order 3, 4, 6, 5, 7.
        if (ChallengeLv[Type] < 1)
        {
            switch (Type)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                //condition 3, crystal
                case 4:
                    if(ChallengeLv[3] > 2)
                    {
                        return true;
                    }
                    break;
                //condition 6, crystal
                case 5:
                    if (ChallengeLv[6] > 4)
                    {
                        return true;
                    }
                    break;
                //condition 4, crystal
                case 6:
                    if (ChallengeLv[4] > 3)
                    {
                        return true;
                    }
                    break;
                //condition 5, gem
                case 7:
                    if (ChallengeLv[5] > 3)
                    {
                        return true;
                    }
                    break;
                default:
                    return false;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    //Challenge LvUp By ChallengeType
    public static void ChallengeLvUp(ChallengeDate.TargetType ChallengeType)
    {
        // Unlisted values do nothing.
        switch (ChallengeType)
        {
            case ChallengeDate.TargetType.BottleLv:
                ChallengeLvUp(0);
                break;
            case ChallengeDate.TargetType.ClearSongs:
                ChallengeLvUp(1);
                break;
            case ChallengeDate.TargetType.FullComboSongs:
                ChallengeLvUp(2);
                break;
            case ChallengeDate.TargetType.Perfect:
                ChallengeLvUp(3);
                break;
            case ChallengeDate.TargetType.Combo:
                ChallengeLvUp(4);
                break;
            case ChallengeDate.TargetType.PerfectPer:
                ChallengeLvUp(5);
                break;
            case ChallengeDate.TargetType.ComboPer:
                ChallengeLvUp(6);
                break;
            case ChallengeDate.TargetType.CompletePer:
                ChallengeLvUp(7);
                break;
            default:
                break;
        }
    }

    //get Challenge my Level
    public static int GetTotalChallengeLv(int c, int st)
    {
        // Reads PlayerPrefs directly, so any chapter and stage can be totalled without loading it.
        // Each type adds its level minus one, clamped to 0..20, so an untouched stage totals 0;
        // levels 3,1,1,1,2,0,0,0 give 2 + 1 = 3.
        int reVal = 0;
        for (int i = 0; i < MaxItem; i++)
        {
            switch (i)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    reVal += Mathf.Clamp(PlayerPrefs.GetInt("c" + c + "_st" + st + "ChallengeLv" + i, 1) - 1,0,20);
                    break;
                default:
                    reVal += Mathf.Clamp(PlayerPrefs.GetInt("c" + c + "_st" + st + "ChallengeLv" + i, 0) - 1, 0, 20);
                    break;
            }
        }
        return reVal;
    }

    // reset setting by indexKey
    public static void RestChallengeDate(int c, int st)
    {
        // Writes the same defaults ChallengeDateSet uses but leaves the in-memory arrays as they
        // were; AllChallengeDateSet re-reads them for the current stage.
        for (int i = 0; i < MaxItem; i++)
        {
            switch (i)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    PlayerPrefs.SetInt("c" + c + "_st" + st + "ChallengeLv" + i, 1);
                    break;
                default:
                    PlayerPrefs.SetInt("c" + c + "_st" + st + "ChallengeLv" + i, 0);
                    break;
            }
        }
        PlayerPrefs.Save();
    }

    //Challenge Check Result
    public static bool CheckResult(int Type, float Result, int Diff)
    {
        bool reBool = false;

        // Locked (0) and finished (above max) challenges always return false.
        if (ChallengeLv[Type] >= 1 && ChallengeLv[Type] <= ChallengeMaxLv[Type])
        {
            switch (Type)
            {
                case 0:
                    // For type 0 the goal equals the level, so this matches TargetValue.
                    if (Result >= ChallengeLv[Type])
                    {
                        reBool = true;
                    }
                    break;
                case 1:
                    // Types 1 and 2 ignore Diff.
                    if (Result >= TargetValue[Type])
                    {
                        reBool = true;
                    }
                    break;
                case 2:
                    if (Result >= TargetValue[Type])
                    {
                        reBool = true;
                    }
                    break;
                case 3:
                    // Types 3 to 7 also need the played difficulty to reach DiffValue. Type 6 at
                    // level 5 needs Result of 40 or more with Diff of at least 3.
                    if (Result >= TargetValue[Type] && Diff >= DiffValue[Type])
                    {
                        reBool = true;
                    }
                    break;
                case 4:
                    if (Result >= TargetValue[Type] && Diff >= DiffValue[Type])
                    {
                        reBool = true;
                    }
                    break;
                case 5:
                    if (Result >= TargetValue[Type] && Diff >= DiffValue[Type])
                    {
                        reBool = true;
                    }
                    break;
                case 6:
                    if (Result >= TargetValue[Type] && Diff >= DiffValue[Type])
                    {
                        reBool = true;
                    }
                    break;
                case 7:
                    if (Result >= TargetValue[Type] && Diff >= DiffValue[Type])
                    {
                        reBool = true;
                    }
                    break;
                default:
                    break;
            }
        }

        return reBool;
    }
}
