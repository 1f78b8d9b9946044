/*
 * Keeps the player's per-stage results for three chapters of ten stages each in static lists,
 * built from PlayerPrefs keys. The lists hold clear and S-rank counts per difficulty, an average
 * completion value, the best combo, and a bottle level with its experience.
 * Initial_LoadchapterStats must run first, because it fills the bottle threshold table and appends
 * ten entries to every list. The methods that read or write one stage index those lists and throw
 * if they are empty. Save_MaxCombo, AddBottleExp, CheckBottleLVUp and the Get methods act on the
 * stage chosen by GameDate.chapter and GameDate.Stage, and write changed values back to
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// All members are static and are called on the class itself. The state is shared process-wide and
/// is lost unless it is written to PlayerPrefs.
/// </summary>
public class PlayerResultDate : MonoBehaviour {


    public static int C1RankMaxCombo = 0;
    public static int C2RankMaxCombo = 0;
    public static int C3RankMaxCombo = 0;

    //酒瓶等級與經驗值基本資料=========================
    private static int StageLv_Max = 20;
    /// <summary>
    /// Cumulative experience needed to leave each level. Entry n is the total for going from level
    /// n to n+1: 500, 1200, 2100, 3200 and so on, up to 48000 at index 19. Initial_LoadchapterStats
    /// fills it, or GetBottleMaxExp fills it on demand; until then every entry is zero.
    /// </summary>
    public static int[] BottleExpMax = new int[StageLv_Max];
    //等級
    public static List<int> C1_BottleMaxLV = new List<int>();
    public static List<int> C2_BottleMaxLV = new List<int>();
    public static List<int> C3_BottleMaxLV = new List<int>();
    //等級2
    public static List<int> C1_BottleExp = new List<int>();
    public static List<int> C2_BottleExp = new List<int>();
    public static List<int> C3_BottleExp = new List<int>();


    //================================================
    private static int MaxChapter = 3;

    /// <summary>
    /// For each chapter, the list without a suffix holds a stage's total clears over every song and
    /// all five difficulty indices. The _E, _N, _H and _M lists hold the counts for difficulty
    /// indices 0 to 3; counts for index 4 appear only inside the total.
    /// </summary>
    public static List<int> chapter1_Cleared = new List<int>();
    public static List<int> chapter1_Cleared_E = new List<int>();
    public static List<int> chapter1_Cleared_N = new List<int>();
    public static List<int> chapter1_Cleared_H = new List<int>();
    public static List<int> chapter1_Cleared_M = new List<int>();
    public static List<int> chapter2_Cleared = new List<int>();
    public static List<int> chapter2_Cleared_E = new List<int>();
    public static List<int> chapter2_Cleared_N = new List<int>();
    public static List<int> chapter2_Cleared_H = new List<int>();
    public static List<int> chapter2_Cleared_M = new List<int>();
    public static List<int> chapter3_Cleared = new List<int>();
    public static List<int> chapter3_Cleared_E = new List<int>();
    public static List<int> chapter3_Cleared_N = new List<int>();
    public static List<int> chapter3_Cleared_H = new List<int>();
    public static List<int> chapter3_Cleared_M = new List<int>();


    /// <summary>
    /// Same layout as the cleared lists, but counting ranks of 1 or lower instead of 5 or lower, so
    /// every S-rank entry is also counted as cleared.
    /// </summary>
    public static List<int> chapter1_SRANK = new List<int>();
    public static List<int> chapter1_SRANK_E = new List<int>();
    public static List<int> chapter1_SRANK_N = new List<int>();
    public static List<int> chapter1_SRANK_H = new List<int>();
    public static List<int> chapter1_SRANK_M = new List<int>();
    public static List<int> chapter2_SRANK = new List<int>();
    public static List<int> chapter2_SRANK_E = new List<int>();
    public static List<int> chapter2_SRANK_N = new List<int>();
    public static List<int> chapter2_SRANK_H = new List<int>();
    public static List<int> chapter2_SRANK_M = new List<int>();
    public static List<int> chapter3_SRANK = new List<int>();
    public static List<int> chapter3_SRANK_E = new List<int>();
    public static List<int> chapter3_SRANK_N = new List<int>();
    public static List<int> chapter3_SRANK_H = new List<int>();
    public static List<int> chapter3_SRANK_M = new List<int>();

    /// <summary>
    /// One float per stage: the completion sum for that stage divided by SongTotal * 4.
    /// </summary>
    public static List<float> chapter1_AveComplete = new List<float>();
    public static List<float> chapter2_AveComplete = new List<float>();
    public static List<float> chapter3_AveComplete = new List<float>();


    /// <summary>
    /// Best combo per stage, mirrored from chapter&lt;a&gt;_MaxCombo_&lt;stage&gt; and raised by
    /// Save_MaxCombo.
    /// </summary>
    public static List<int> chapter1_MaxCombo = new List<int>();
    public static List<int> chapter2_MaxCombo = new List<int>();
    public static List<int> chapter3_MaxCombo = new List<int>();


    /// <summary>
    /// Appends ten entries per chapter to each stage list. A second call without clearing the lists
    /// leaves the first load at indices 0–9 and adds the new values after them. Ends by loading
    /// bottle data through Initial_BottleResult.
    /// </summary>
    public static void Initial_LoadchapterStats() {
        //初始載入所有chapter統計資料
        //先做酒瓶經驗值的設定
        for (int i = 0; i < BottleExpMax.Length; i++) {
            if (i == 0)//第一級500
            {
                BottleExpMax[i] = 500;
            }
            else {
                // Each step adds 500 + 200 * i, so index 1 = 500 + 700 = 1200 and index 2 = 1200 +
                // 900 = 2100. In closed form, entry n is (n + 1) * (500 + 100 * n).
                BottleExpMax[i] = BottleExpMax[i - 1] + (500 + 200 * i);
            }
        }

        // Divisor base for the completion average: the count of unlocked basic songs plus
        // GameDate.SongCount.
        int SongTotal = BasicSongLibrary.UnlockTotal + GameDate.SongCount;
        for (int a = 1; a < MaxChapter + 1; a++) {
            // Ten stages per chapter, matching the fixed 10 used by the combo, bottle and reset
            // loops.
            int stageTotal = 10;

            // Stage keys use SongID = stage + (chapter - 1) * 100, so chapter 2 stage 3 reads keys
            // containing _ST103.
            for (int b = 0; b < stageTotal; b++) {
                //每一首歌曲的編號
                int SongID = b + (a - 1) * 100;

                int v_Cleared = 0;//過關數
                int v_Cleared_E = 0;
                int v_Cleared_N = 0;
                int v_Cleared_H = 0;
                int v_Cleared_M = 0;
                // Index 4 counts are kept only for the totals and have no list of their own.
                int v_Cleared_X = 0;

                // The S-rank counters mirror the clear counters with the same difficulty indices.
                int v_SRANK = 0;
                int v_SRANK_E = 0;
                int v_SRANK_N = 0;
                int v_SRANK_H = 0;
                int v_SRANK_M = 0;
                int v_SRANK_X = 0;

                // Float sum of the completion values over every song and difficulty read for this
                // stage.
                float v_AveComplete = 0;

                //將該難易度的所有過關資訊讀入
                //先讀非隱藏歌的遊戲資料
                for (int b1 = 0; b1 < GameDate.SongDates.Count; b1++) {
                    //讀取五個難易度的遊戲資料
                    for (int b2 = 0; b2 < 5; b2++) {
                        // A missing key defaults to 7, which fails both the <= 5 clear test and
                        // the <= 1 S-rank test, so unplayed difficulties add nothing to either
                        // count.
                        int songRank = PlayerPrefs.GetInt("SongDate_" + b1 + "_ST" + SongID + "_Rank_" + b2, 7);
                        if (songRank <= 5) {
                            switch (b2) {
                                case 0:
                                    v_Cleared_E++;
                                    break;
                                case 1:
                                    v_Cleared_N++;
                                    break;
                                case 2:
                                    v_Cleared_H++;
                                    break;
                                case 3:
                                    v_Cleared_M++;
                                    break;
                                case 4:
                                    v_Cleared_X++;
                                    break;
                            }
                        }

                        // This is not an else branch: a rank of 0 or 1 increments both the clear
                        // count and the S-rank count for that difficulty.
                        if (songRank <= 1) {
                            switch (b2) {
                                case 0:
                                    v_SRANK_E++;
                                    break;
                                case 1:
                                    v_SRANK_N++;
                                    break;
                                case 2:
                                    v_SRANK_H++;
                                    break;
                                case 3:
                                    v_SRANK_M++;
                                    break;
                                case 4:
                                    v_SRANK_X++;
                                    break;
                            }

                        }
                        // Completion is summed for every difficulty whether or not it was cleared;
                        // a missing key contributes 0.
                        v_AveComplete += PlayerPrefs.GetFloat("SongDate_" + b1 + "_ST" + SongID + "_CP_" + b2, 0);//取出之前的完成度
                    }
                }

                //再讀隱藏歌的遊戲資料
                for (int b1 = 0; b1 < GameDate.BasicSongDates.Count; b1++) {
                    // Locked basic songs are skipped entirely, so their stored rank and completion
                    // keys add nothing.
                    if (GameDate.BasicSongDates[b1].Unlock) {
                        //讀取五個難易度的遊戲資料
                        for (int b2 = 0; b2 < 5; b2++) {
                            // Basic songs use the BasicSongDate_ prefix with the same suffixes as
                            // the other songs.
                            int songRank = PlayerPrefs.GetInt("BasicSongDate_" + b1 + "_ST" + SongID + "_Rank_" + b2, 7);
                            if (songRank <= 5) {
                                switch (b2) {
                                    case 0:
                                        v_Cleared_E++;
                                        break;
                                    case 1:
                                        v_Cleared_N++;
                                        break;
                                    case 2:
                                        v_Cleared_H++;
                                        break;
                                    case 3:
                                        v_Cleared_M++;
                                        break;
                                    case 4:
                                        v_Cleared_X++;
                                        break;
                                }
                            }

                            if (songRank <= 1) {
                                switch (b2) {
                                    case 0:
                                        v_SRANK_E++;
                                        break;
                                    case 1:
                                        v_SRANK_N++;
                                        break;
                                    case 2:
                                        v_SRANK_H++;
                                        break;
                                    case 3:
                                        v_SRANK_M++;
                                        break;
                                    case 4:
                                        v_SRANK_X++;
                                        break;
                                }
                            }
                            v_AveComplete += PlayerPrefs.GetFloat("BasicSongDate_" + b1 + "_ST" + SongID + "_CP_" + b2, 0);//取出之前的完成度
                        }
                    }
                }


                //之後加總避免numberFormat出錯
                v_Cleared = v_Cleared_E + v_Cleared_N + v_Cleared_H + v_Cleared_M + v_Cleared_X;

                // The totals include difficulty index 4, so a total can exceed the sum of the four
                // per-difficulty lists.
                v_SRANK = v_SRANK_E + v_SRANK_N + v_SRANK_H + v_SRANK_M + v_SRANK_X;
                // Example: with SongTotal = 3 the sum is divided by 12. The divisor is an int but
                // the dividend is a float, so this is float division; a SongTotal of 0 gives
                // infinity or NaN rather than an exception.
                v_AveComplete /= (SongTotal * 4);

                // Appends rather than assigns, so after the stage loop each chapter list is
                // indexed by stage.
                switch (a) {
                    case 1:
                        chapter1_AveComplete.Add(v_AveComplete);
                        chapter1_Cleared.Add(v_Cleared);
                        chapter1_Cleared_E.Add(v_Cleared_E);
                        chapter1_Cleared_N.Add(v_Cleared_N);
                        chapter1_Cleared_H.Add(v_Cleared_H);
                        chapter1_Cleared_M.Add(v_Cleared_M);

                        chapter1_SRANK.Add(v_SRANK);
                        chapter1_SRANK_E.Add(v_SRANK_E);
                        chapter1_SRANK_N.Add(v_SRANK_N);
                        chapter1_SRANK_H.Add(v_SRANK_H);
                        chapter1_SRANK_M.Add(v_SRANK_M);
                        break;
                    case 2:
                        chapter2_AveComplete.Add(v_AveComplete);
                        chapter2_Cleared.Add(v_Cleared);
                        chapter2_Cleared_E.Add(v_Cleared_E);
                        chapter2_Cleared_N.Add(v_Cleared_N);
                        chapter2_Cleared_H.Add(v_Cleared_H);
                        chapter2_Cleared_M.Add(v_Cleared_M);

                        chapter2_SRANK.Add(v_SRANK);
                        chapter2_SRANK_E.Add(v_SRANK_E);
                        chapter2_SRANK_N.Add(v_SRANK_N);
                        chapter2_SRANK_H.Add(v_SRANK_H);
                        chapter2_SRANK_M.Add(v_SRANK_M);
                        break;
                    case 3:
                        chapter3_AveComplete.Add(v_AveComplete);
                        chapter3_Cleared.Add(v_Cleared);
                        chapter3_Cleared_E.Add(v_Cleared_E);
                        chapter3_Cleared_N.Add(v_Cleared_N);
                        chapter3_Cleared_H.Add(v_Cleared_H);
                        chapter3_Cleared_M.Add(v_Cleared_M);

                        chapter3_SRANK.Add(v_SRANK);
                        chapter3_SRANK_E.Add(v_SRANK_E);
                        chapter3_SRANK_N.Add(v_SRANK_N);
                        chapter3_SRANK_H.Add(v_SRANK_H);
                        chapter3_SRANK_M.Add(v_SRANK_M);
                        break;
                }
            }
        }

        //額外載入連擊紀錄
        for (int a = 1; a < MaxChapter + 1; a++) {
            // Combo records are kept one per stage, not per song or difficulty.
            for (int b = 0; b < 10; b++) {
                // Missing combo keys read as 0, and one entry is appended per stage in stage
                // order.
                int MaxCombo = PlayerPrefs.GetInt("chapter" + a + "_MaxCombo_" + b, 0);
                switch (a) {
                    case 1:
                        chapter1_MaxCombo.Add(MaxCombo);
                        break;
                    case 2:
                        chapter2_MaxCombo.Add(MaxCombo);
                        break;
                    case 3:
                        chapter3_MaxCombo.Add(MaxCombo);
                        break;
                }
            }
        }


        // Bottle lists are filled last; the bottle methods below need ten entries per chapter in
        // them.
        Initial_BottleResult();
    }


    /// <summary>
    /// 載入酒瓶等級資料
    /// </summary>
    public static void Initial_BottleResult() {

        //最高等級載入
        for (int i = 0; i < 10; i++) {
            // Level and experience both default to 0 when no key exists. As with the stats, these
            // lists are appended to, not replaced.
            C1_BottleMaxLV.Add(PlayerPrefs.GetInt("chapter1_BottleLv_" + i, 0));
            C2_BottleMaxLV.Add(PlayerPrefs.GetInt("chapter2_BottleLv_" + i, 0));
            C3_BottleMaxLV.Add(PlayerPrefs.GetInt("chapter3_BottleLv_" + i, 0));

            C1_BottleExp.Add(PlayerPrefs.GetInt("chapter1_BottleExp_" + i, 0));
            C2_BottleExp.Add(PlayerPrefs.GetInt("chapter2_BottleExp_" + i, 0));
            C3_BottleExp.Add(PlayerPrefs.GetInt("chapter3_BottleExp_" + i, 0));
        }
    }


    /// <summary>
    /// 載入指定chapter與stage的統計資料(完成度,  過關數與評價)
    /// </summary>
    /// <param name="c"></param>
    /// <param name="st"></param>
    public static void LoadchapterStats(int c, int st) {
        //取得該面的總過關數
        //以歌曲總數為基準
        int SongTotal = BasicSongLibrary.UnlockTotal + GameDate.SongCount;

        //每一首歌曲的編號
        int SongID = st + (c - 1) * 100;

        // Recomputes one stage with the same rules as the initial load, then overwrites index st
        // of that chapter's lists. st must be 0–9 and the lists already filled, or the assignment
        // throws ArgumentOutOfRangeException. A c outside 1–3 computes values but stores nothing,
        // and the combo and bottle lists are never touched.
        int v_Cleared = 0;//過關數
        int v_Cleared_E = 0;
        int v_Cleared_N = 0;
        int v_Cleared_H = 0;
        int v_Cleared_M = 0;
        int v_Cleared_X = 0;

        int v_SRANK = 0;
        int v_SRANK_E = 0;
        int v_SRANK_N = 0;
        int v_SRANK_H = 0;
        int v_SRANK_M = 0;
        int v_SRANK_X = 0;

        float v_AveComplete = 0;

        //將該難易度的所有過關資訊讀入
        //先讀非隱藏歌的遊戲資料
        for (int b1 = 0; b1 < GameDate.SongDates.Count; b1++) {
            //讀取五個難易度的遊戲資料
            for (int b2 = 0; b2 < 5; b2++) {
                // Same key scheme as the initial load: song file index, SongID derived from c and
                // st, then difficulty index.
                int songRank = PlayerPrefs.GetInt("SongDate_" + b1 + "_ST" + SongID + "_Rank_" + b2, 7);
                if (songRank <= 5) {
                    switch (b2) {
                        case 0:
                            v_Cleared_E++;
                            break;
                        case 1:
                            v_Cleared_N++;
                            break;
                        case 2:
                            v_Cleared_H++;
                            break;
                        case 3:
                            v_Cleared_M++;
                            break;
                        case 4:
                            v_Cleared_X++;
                            break;
                    }
                }

                // As before, rank 0 or 1 also counted as a clear above, so the S-rank count never
                // exceeds the clear count for a difficulty.
                if (songRank <= 1) {
                    switch (b2) {
                        case 0:
                            v_SRANK_E++;
                            break;
                        case 1:
                            v_SRANK_N++;
                            break;
                        case 2:
                            v_SRANK_H++;
                            break;
                        case 3:
                            v_SRANK_M++;
                            break;
                        case 4:
                            v_SRANK_X++;
                            break;
                    }

                }

                v_AveComplete += PlayerPrefs.GetFloat("SongDate_" + b1 + "_ST" + SongID + "_CP_" + b2, 0);//取出之前的完成度
            }
        }

        //再讀隱藏歌的遊戲資料
        for (int b1 = 0; b1 < GameDate.BasicSongDates.Count; b1++) {
            // Only unlocked basic songs are read, matching the initial load.
            if (GameDate.BasicSongDates[b1].Unlock) {
                //讀取五個難易度的遊戲資料
                for (int b2 = 0; b2 < 5; b2++) {
                    int songRank = PlayerPrefs.GetInt("BasicSongDate_" + b1 + "_ST" + SongID + "_Rank_" + b2, 7);
                    if (songRank <= 5) {
                        switch (b2) {
                            case 0:
                                v_Cleared_E++;
                                break;
                            case 1:
                                v_Cleared_N++;
                                break;
                            case 2:
                                v_Cleared_H++;
                                break;
                            case 3:
                                v_Cleared_M++;
                                break;
                            case 4:
                                v_Cleared_X++;
                                break;
                        }
                    }

                    if (songRank <= 1) {
                        switch (b2) {
                            case 0:
                                v_SRANK_E++;
                                break;
                            case 1:
                                v_SRANK_N++;
                                break;
                            case 2:
                                v_SRANK_H++;
                                break;
                            case 3:
                                v_SRANK_M++;
                                break;
                            case 4:
                                v_SRANK_X++;
                                break;
                        }
                    }
                    v_AveComplete += PlayerPrefs.GetFloat("BasicSongDate_" + b1 + "_ST" + SongID + "_CP_" + b2, 0);//取出之前的完成度
                }
            }
        }


        //之後加總避免numberFormat出錯
        v_Cleared = v_Cleared_E + v_Cleared_N + v_Cleared_H + v_Cleared_M + v_Cleared_X;

        v_SRANK = v_SRANK_E + v_SRANK_N + v_SRANK_H + v_SRANK_M + v_SRANK_X;
        // Same divisor rule as the initial load: the sum over all songs and five difficulties is
        // divided by SongTotal * 4.
        v_AveComplete /= (SongTotal * 4);

        //把初次統計map資料給本座標底下
        switch (c) {
            // Replaces existing entries in place, so the lists keep their ten-per-chapter size.
            case 1:
                chapter1_AveComplete[st] = v_AveComplete;
                chapter1_Cleared[st] = v_Cleared;
                chapter1_Cleared_E[st] = v_Cleared_E;
                chapter1_Cleared_N[st] = v_Cleared_N;
                chapter1_Cleared_H[st] = v_Cleared_H;
                chapter1_Cleared_M[st] = v_Cleared_M;

                chapter1_SRANK[st] = v_SRANK;
                chapter1_SRANK_E[st] = v_SRANK_E;
                chapter1_SRANK_N[st] = v_SRANK_N;
                chapter1_SRANK_H[st] = v_SRANK_H;
                chapter1_SRANK_M[st] = v_SRANK_M;
                break;
            case 2:
                chapter2_AveComplete[st] = v_AveComplete;
                chapter2_Cleared[st] = v_Cleared;
                chapter2_Cleared_E[st] = v_Cleared_E;
                chapter2_Cleared_N[st] = v_Cleared_N;
                chapter2_Cleared_H[st] = v_Cleared_H;
                chapter2_Cleared_M[st] = v_Cleared_M;

                chapter2_SRANK[st] = v_SRANK;
                chapter2_SRANK_E[st] = v_SRANK_E;
                chapter2_SRANK_N[st] = v_SRANK_N;
                chapter2_SRANK_H[st] = v_SRANK_H;
                chapter2_SRANK_M[st] = v_SRANK_M;
                break;
            case 3:
                chapter3_AveComplete[st] = v_AveComplete;
                chapter3_Cleared[st] = v_Cleared;
                chapter3_Cleared_E[st] = v_Cleared_E;
                chapter3_Cleared_N[st] = v_Cleared_N;
                chapter3_Cleared_H[st] = v_Cleared_H;
                chapter3_Cleared_M[st] = v_Cleared_M;

                chapter3_SRANK[st] = v_SRANK;
                chapter3_SRANK_E[st] = v_SRANK_E;
                chapter3_SRANK_N[st] = v_SRANK_N;
                chapter3_SRANK_H[st] = v_SRANK_H;
                chapter3_SRANK_M[st] = v_SRANK_M;
                break;
        }
    }


    /// <summary>
    /// Recomputes only the completion average of one stage and stores it at index st; the clear and
    /// S-rank lists are left as they are.
    /// </summary>
    public static void LoadSongAveStats(int c, int st) {

        //取得該面的總過關數
        //以歌曲總數為基準
        int SongTotal = BasicSongLibrary.UnlockTotal + GameDate.SongCount;

        //每一首歌曲的編號
        int SongID = st + (c - 1) * 100;

        float v_AveComplete = 0;
        float dou_AveComplete = 0;
        float boSongComplete = 0;
        for (int i = 0; i < GameDate.SongDates.Count; i++) {
            float singleComplete = 0;
            for (int j = 0; j < 5; j++) {
                v_AveComplete += PlayerPrefs.GetFloat("SongDate_" + i + "_ST" + SongID + "_CP_" + j, 0);
                // Accumulates the squared completion of each difficulty alongside the plain sum.
                dou_AveComplete += PlayerPrefs.GetFloat("SongDate_" + i + "_ST" + SongID + "_CP_" + j, 0) * PlayerPrefs.GetFloat("SongDate_" + i + "_ST" + SongID + "_CP_" + j, 0);
                //算出該歌曲所有難度最大的星數
                if (singleComplete < PlayerPrefs.GetFloat("SongDate_" + i + "_ST" + SongID + "_Star_" + j, 0)) {
                    // Keeps the largest _Star_ value over the five difficulties of this song; with
                    // stars 1, 3, 2, 0, 0, singleComplete ends at 3.
                    singleComplete = PlayerPrefs.GetFloat("SongDate_" + i + "_ST" + SongID + "_Star_" + j, 0);
                }
            }
            // Each song contributes one value, its best star count, so boSongComplete is a sum
            // over songs.
            boSongComplete += singleComplete;
        }
        for (int b1 = 0; b1 < GameDate.BasicSongDates.Count; b1++) {
            // Only unlocked basic songs feed the three accumulators.
            if (GameDate.BasicSongDates[b1].Unlock) {
                float singleComplete = 0;
            //讀取五個難易度的遊戲資料
                for (int b2 = 0; b2 < 5; b2++) {
                    v_AveComplete += PlayerPrefs.GetFloat("BasicSongDate_" + b1 + "_ST" + SongID + "_CP_" + b2, 0);//取出之前的完成度
                    dou_AveComplete += PlayerPrefs.GetFloat("BasicSongDate_" + b1 + "_ST" + SongID + "_CP_" + b2, 0) * PlayerPrefs.GetFloat("BasicSongDate_" + b1 + "_ST" + SongID + "_CP_" + b2, 0);
                    //算出該歌曲所有難度最大的星數
                    if (singleComplete < PlayerPrefs.GetFloat("BasicSongDate_" + b1 + "_ST" + SongID + "_Star_" + b2, 0)) {
                        singleComplete = PlayerPrefs.GetFloat("BasicSongDate_" + b1 + "_ST" + SongID + "_Star_" + b2, 0);
                    }
                }
                boSongComplete += singleComplete;
            }
        }

        // Example: a completion sum of 6 with SongTotal 3 gives 6 / 12 = 0.5.
        v_AveComplete /= SongTotal * 4;
        dou_AveComplete /= 400f;
        // Average best star value per song, divided by the same SongTotal used for completion.
        boSongComplete /= SongTotal;
        // As in LoadchapterStats, a c outside 1–3 stores nothing, and st must index an existing
        // entry.
        switch (c) {
            case 1:
                chapter1_AveComplete[st] = v_AveComplete;
                break; 
            case 2:
                chapter2_AveComplete[st] = v_AveComplete;
                break;
            case 3:
                chapter3_AveComplete[st] = v_AveComplete;
                    break;
        }

    }


    /// <summary>
    /// 儲存連擊數 如果有更新則回傳true
    /// </summary>
    public static bool Save_MaxCombo(int MaxComboValue) {
        // The comparison uses the stored PlayerPrefs value, not the in-memory list, for the stage
        // chosen by GameDate.chapter and GameDate.Stage.
        int OldMaxCombo = PlayerPrefs.GetInt("chapter" + GameDate.chapter + "_MaxCombo_" + GameDate.Stage, 0);

        // Strictly greater: an equal combo returns false and writes nothing. Example: stored 120
        // and new 120 gives false; new 121 updates the list and the key, saves to disk, and
        // returns true.
        if (MaxComboValue > OldMaxCombo) {
            switch (GameDate.chapter) {
                case 1:
                    chapter1_MaxCombo[GameDate.Stage] = MaxComboValue;
                    break;
                case 2:
                    chapter2_MaxCombo[GameDate.Stage] = MaxComboValue;
                    break;
                case 3:
                    chapter3_MaxCombo[GameDate.Stage] = MaxComboValue;
                    break;
            }
            // The key is written even when GameDate.chapter is outside 1–3, in which case no list
            // is updated.
            PlayerPrefs.SetInt("chapter" + GameDate.chapter + "_MaxCombo_" + GameDate.Stage, MaxComboValue);
            PlayerPrefs.Save();
            return true;
        }
        else {
            return false;
        }
    }


    /// <summary>
    /// 根據連擊數獲得酒鬼經驗
    /// </summary>
    /// <param name="combo"></param>
    public static int CalBottleExp(int combo, bool EndCombo) {
        // The combo is sorted into tiers at 100, 200, 500, 800 and 1000. Within a tier, a finished
        // run earns a fraction of the combo above the tier floor, with nothing for the first ten
        // above it, while an early exit earns a flat amount. The cast truncates toward zero.
        int BottleExp = 0;

        if (combo >= 1000) {
            if (EndCombo) {
                if (combo >= 1010) {
                    // Example: combo 1100 finished gives (int)(0.45 * 100) = 45; combo 1005
                    // finished gives 0 because it is below 1010.
                    BottleExp = (int)(0.45f * (float)(combo - 1000));//以最大值110做為基準
                }
            }
            else {//如提前離開獲得減半經驗
                // A flat amount however far the combo is above 1000, so combo 1100 gives 150 here
                // against 45 when finished.
                BottleExp = 150;
            }
        }
        else if (combo >= 800) {
            if (EndCombo) {
                if (combo >= 810) {
                    // Example: combo 900 finished gives (int)(0.375 * 100) = 37.
                    BottleExp = (int)(0.375f * (float)(combo - 800));//以最大值110做為基準
                }
            }
            else {//如提前離開獲得減半經驗
                BottleExp = 150;
            }
        }
        else if (combo >= 500) {
            if (EndCombo) {
                if (combo >= 510) {
                    // Example: combo 600 gives (int)(0.3 * 100) = 30, while 509 gives 0.
                    BottleExp = (int)(0.3f * (float)(combo - 500));//以最大值110做為基準
                }
            }
            else {//如提前離開獲得減半經驗
                BottleExp = 100;
            }
        }
        else if (combo >= 200) {
            if (EndCombo) {
                if (combo >= 210) {
                    // Example: combo 300 gives 25, and 210 gives (int)(0.25 * 10) = 2.
                    BottleExp = (int)(0.25f * (float)(combo - 200));//以最大值210做為基準
                }
            }
            else {//如提前離開獲得減半經驗
                BottleExp = 30;
            }
        }
        else if (combo >= 100) {
            if (EndCombo) {
                if (combo >= 110) {
                    // Example: combo 150 gives (int)(0.2 * 50) = 10.
                    BottleExp = (int)(0.2f * (float)(combo - 100));//以最大值210做為基準
                }
            }
            else {//如提前離開獲得減半經驗
                BottleExp = 20;
            }
        }
        else {
            // Below 100 the EndCombo flag is ignored: combo 57 gives (int)5.7 = 5, and any combo
            // under 10 gives 0.
            BottleExp = (int)(0.1f * (float)combo);
        }
        return BottleExp;
    }

    /// <summary>
    /// 增加酒鬼經驗值
    /// </summary>
    /// <param name="AddExp"></param>
    public static void AddBottleExp(int AddExp) {

        // Works on the stage chosen by GameDate.chapter and GameDate.Stage, and the list must
        // already hold that stage. At level StageLv_Max (20), no experience is added or written.
        switch (GameDate.chapter) {
            case 1:
                if (C1_BottleMaxLV[GameDate.Stage] < StageLv_Max) {
                    // Experience accumulates as a lifetime total for the stage, and
                    // CheckBottleLVUp decides leveling later, not this method. Example: 1150 plus
                    // 100 stores 1250.
                    C1_BottleExp[GameDate.Stage] += AddExp;
                    PlayerPrefs.SetInt("chapter" + GameDate.chapter + "_BottleExp_" + GameDate.Stage, C1_BottleExp[GameDate.Stage]);
                }
                break;
            case 2:
                if (C2_BottleMaxLV[GameDate.Stage] < StageLv_Max) {
                    C2_BottleExp[GameDate.Stage] += AddExp;
                    PlayerPrefs.SetInt("chapter" + GameDate.chapter + "_BottleExp_" + GameDate.Stage, C2_BottleExp[GameDate.Stage]);
                }
                break;
            case 3:
                if (C3_BottleMaxLV[GameDate.Stage] < StageLv_Max) {
                    C3_BottleExp[GameDate.Stage] += AddExp;
                    PlayerPrefs.SetInt("chapter" + GameDate.chapter + "_BottleExp_" + GameDate.Stage, C3_BottleExp[GameDate.Stage]);
                }
                break;
        }


        // Saves even when nothing changed, including for a chapter outside 1–3.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 取得BottleExp，回傳 EXP
    /// </summary>
    /// <returns></returns>
    public static int GetBottleExp() {
        // Returns progress inside the current level: the lifetime total minus the threshold of the
        // level below.
        int TempBottleExp = 0;//原始經驗值

        int BottleMaxLv = 0;


        switch (GameDate.chapter) {
            case 1:
                // Clamping to 0–19 keeps both the level and level - 1 inside the 20-entry table,
                // so a level of 20 is treated as 19.
                BottleMaxLv = Mathf.Clamp(C1_BottleMaxLV[GameDate.Stage], 0, StageLv_Max - 1);
                TempBottleExp = C1_BottleExp[GameDate.Stage];
                break;
            case 2:
                BottleMaxLv = Mathf.Clamp(C2_BottleMaxLV[GameDate.Stage], 0, StageLv_Max - 1);
                TempBottleExp = C2_BottleExp[GameDate.Stage];
                break;
            case 3:
                BottleMaxLv = Mathf.Clamp(C3_BottleMaxLV[GameDate.Stage], 0, StageLv_Max - 1);
                TempBottleExp = C3_BottleExp[GameDate.Stage];
                break;
        }


        // Example: level 2 with a total of 1500 returns 1500 - BottleExpMax[1] = 1500 - 1200 =
        // 300, while level 0 returns the total unchanged. If the threshold table is still zero,
        // nothing is subtracted.
        if (BottleMaxLv > 0)
            TempBottleExp -= BottleExpMax[BottleMaxLv - 1];

        return TempBottleExp;
    }

    /// <summary>
    /// 取得BottleMaxExp，回傳 EXP
    /// </summary>
    /// <returns></returns>
    public static int GetBottleMaxExp() {

        // Builds the threshold table on demand with the same formula as Initial_LoadchapterStats,
        // treating a zero first entry as the sign it has not been filled.
        if (BottleExpMax[0] == 0) {
            for (int i = 0; i < BottleExpMax.Length; i++) {
                if (i == 0)//第一級500
                {
                    BottleExpMax[i] = 500;
                }
                else {
                    BottleExpMax[i] = BottleExpMax[i - 1] + (500 + 200 * i);
                }
            }
        }

        // Level 0 needs the first threshold, 500.
        int TempBottleMaxExp = BottleExpMax[0];//原始經驗值

        int BottleMaxLv = 0;
        switch (GameDate.chapter) {
            case 1:
                BottleMaxLv = Mathf.Clamp(C1_BottleMaxLV[GameDate.Stage], 0, StageLv_Max - 1);
                break;
            case 2:
                BottleMaxLv = Mathf.Clamp(C2_BottleMaxLV[GameDate.Stage], 0, StageLv_Max - 1);
                break;
            case 3:
                BottleMaxLv = Mathf.Clamp(C3_BottleMaxLV[GameDate.Stage], 0, StageLv_Max - 1);
                break;
        }

        // For level L from 1 to 19, this is the width of one level, 500 + 200 * L; level 2 gives
        // 2100 - 1200 = 900. With level 0 giving 500, the result is 500 + 200 * L for every
        // clamped level, on the same scale as the progress GetBottleExp returns.
        if (BottleMaxLv > 0)
            TempBottleMaxExp = BottleExpMax[BottleMaxLv] - BottleExpMax[BottleMaxLv - 1];

        return TempBottleMaxExp;
    }


    /// <summary>
    /// 經驗值已達標 進行等級提升，如果提升了則回傳true
    /// </summary>
    public static bool CheckBottleLVUp() {

        // Raises at most one level per call, because it compares the lifetime total only with the
        // current level's threshold. Example: level 1 with a total of 2200 passes BottleExpMax[1]
        // = 1200 and becomes level 2; a further call then compares with 2100 and raises again.
        bool LVUP = false;

        int Bottle_MaxLV = 0;

        switch (GameDate.chapter) {
            case 1:
                Bottle_MaxLV = C1_BottleMaxLV[GameDate.Stage];
                break;
            case 2:
                Bottle_MaxLV = C2_BottleMaxLV[GameDate.Stage];
                break;
            case 3:
                Bottle_MaxLV = C3_BottleMaxLV[GameDate.Stage];
                break;
        }


        if (Bottle_MaxLV < StageLv_Max) {
            // Refreshes the stage's clear, S-rank and completion entries before the level test; it
            // does not change the experience or level read here.
            LoadchapterStats(GameDate.chapter, GameDate.Stage);

            switch (GameDate.chapter) {
                case 1:
                    // Bottle_MaxLV is below 20 at this point, so it is a valid index into the
                    // 20-entry table.
                    if (C1_BottleExp[GameDate.Stage] >= BottleExpMax[Bottle_MaxLV]) {
                        LVUP = true;
                        BottleLVUp(GameDate.chapter, GameDate.Stage);
                    }
                    break;
                case 2:
                    if (C2_BottleExp[GameDate.Stage] >= BottleExpMax[Bottle_MaxLV]) {
                        LVUP = true;
                        BottleLVUp(GameDate.chapter, GameDate.Stage);
                    }
                    break;
                case 3:
                    if (C3_BottleExp[GameDate.Stage] >= BottleExpMax[Bottle_MaxLV]) {
                        LVUP = true;
                        BottleLVUp(GameDate.chapter, GameDate.Stage);
                    }
                    break;
            }
        }
        // Stays false at level 20 or for a chapter outside 1–3.
        return LVUP;
    }

    /// <summary>
    /// 該酒鬼等級+1
    /// </summary>
    /// <param name="vchapter"></param>
    ///   <param name="vStage"></param>
    public static void BottleLVUp(int vchapter, int vStage) {
        // Adds one level, clamped to StageLv_Max, saves the new level under
        // chapter<n>_BottleLv_<stage> and flushes to disk. Experience is left unchanged because it
        // is a running total.
        switch (vchapter) {
            case 1:
                C1_BottleMaxLV[vStage] = Mathf.Clamp(C1_BottleMaxLV[vStage] + 1, 0, StageLv_Max);

                PlayerPrefs.SetInt("chapter" + vchapter + "_BottleLv_" + vStage, C1_BottleMaxLV[vStage]);
                break;
            case 2:
                C2_BottleMaxLV[vStage] = Mathf.Clamp(C2_BottleMaxLV[vStage] + 1, 0, StageLv_Max);
                PlayerPrefs.SetInt("chapter" + vchapter + "_BottleLv_" + vStage, C2_BottleMaxLV[vStage]);
                break;
            case 3:
                C3_BottleMaxLV[vStage] = Mathf.Clamp(C3_BottleMaxLV[vStage] + 1, 0, StageLv_Max);

                PlayerPrefs.SetInt("chapter" + vchapter + "_BottleLv_" + vStage, C3_BottleMaxLV[vStage]);
                break;

        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 重置所有統計與其他資料
    /// </summary>
    public static void ResetPlayerResultDate() {
        //重置過關資料
        for (int a = 1; a < MaxChapter + 1; a++) {
            // Both loops need ten entries in every chapter's bottle and combo lists, so the
            // initial load must already have run.
            for (int b = 0; b < 10; b++) {
                switch (a) {
                    case 1:
                        //重置目前記錄
                        C1_BottleMaxLV[b] = 0;
                        C1_BottleExp[b] = 0;
                        break;
                    case 2:
                        //重置目前記錄
                        C2_BottleMaxLV[b] = 0;
                        C2_BottleExp[b] = 0;
                        break;
                    case 3:
                        //重置目前記錄
                        C3_BottleMaxLV[b] = 0;
                        C3_BottleExp[b] = 0;
                        break;
                }
                // Called once per chapter and stage, after that stage's bottle values are cleared
                // in memory.
                ChallengeDate.RestChallengeDate(a, b);
            }
            // Saved once per chapter, after its ten stages.
            PlayerPrefs.Save();
        }

        //重置連擊紀錄
        for (int a = 1; a < MaxChapter + 1; a++) {
            for (int b = 0; b < 10; b++) {
                switch (a) {
                    case 1:
                        //重置目前記錄
                        chapter1_MaxCombo[b] = 0;
                        break;
                    case 2:
                        //重置目前記錄
                        chapter2_MaxCombo[b] = 0;
                        break;
                    case 3:
                        //重置目前記錄
                        chapter3_MaxCombo[b] = 0;
                        break;
                }
                // Each combo key is set to 0 in PlayerPrefs as well as in memory.
                PlayerPrefs.SetInt("chapter" + a + "_MaxCombo_" + b, 0);
            }
        }
    }
}
