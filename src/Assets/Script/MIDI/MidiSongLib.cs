/*
 * Holds the MIDI songs of two chapters as lists of MidiSongDate, plus an unlock table for each
 * chapter that is indexed by song ID. GetDate and GetTableRow map chapter 1 or 2 to its list or
 * table and return null for any other chapter or an out-of-range ID. Each public getter then falls
 * back to a default value instead of throwing. DataInitialize fills the lists and caches the
 * full-combo and high-score totals over both chapters; until it runs, the lists are empty and
 * every getter returns its default.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 動感模式(MIDI)歌曲庫
/// 歌名、作曲、BPM、長度與四個難度的譜面由 Resources/TrackData/TrackDataNN_ChC_DD 讀入 (MidiSongDate)
/// 解鎖方式與價格記在下方歌單
/// </summary>
public static class MidiSongLib
{
    //解鎖方式 (MidiSongObj.UnlockType)
    const int Unlock_Free = 0;          //免費 (暫時解鎖)
    const int Unlock_Gem = 1;           //寶石購買
    const int Unlock_Crystal = 2;       //水晶購買
    const int Unlock_Paid = 3;          //付費購買 ($ 0.99)

    //歌單 {解鎖方式, 價格}, 依歌曲ID排列
    static readonly int[][] SongTable_C1 = new int[][]
    {
        new int[] { Unlock_Free, 0 },       //00 Ode to Joy
        new int[] { Unlock_Gem, 30 },       //01 Minuet in G
    };
    /// <summary>
    /// Rows line up with chapter 2 song IDs, and the table's length decides how many songs
    /// LoadChapter builds for that chapter.
    /// </summary>
    static readonly int[][] SongTable_C2 = new int[][]
    {
        new int[] { Unlock_Crystal, 10 },   //00 Ode to Joy
        new int[] { Unlock_Paid, 1 },       //01 Minuet in G
    };

    public static List<MidiSongDate> MidiSongDates = new List<MidiSongDate>();     //第一章
    public static List<MidiSongDate> MidiSongDates2 = new List<MidiSongDate>();    //第二章

    public static int TotalFullCombo = 0;       //全連擊的譜面數
    public static int TotalHighestScore = 0;    //所有譜面最高分總和

    /// <summary>
    /// 讀入所有歌曲 (譜面與成績)
    /// </summary>
    public static void DataInitialize()
    {
        // Song counts come from the unlock tables' lengths, so a new song needs a table row before
        // it is loaded.
        MidiSongDates = LoadChapter(1, SongTable_C1.Length);
        MidiSongDates2 = LoadChapter(2, SongTable_C2.Length);

        // Totals are computed only after both chapters load, because the Cal methods walk both
        // lists through AllDates.
        TotalFullCombo = CalTotalFullCombo();
        TotalHighestScore = CalTotalHighestScore();
        Debug.Log("MidiSongLib: C1 " + MidiSongDates.Count + " / C2 " + MidiSongDates2.Count);
    }

    static List<MidiSongDate> LoadChapter(int chapter, int count)
    {
        List<MidiSongDate> dates = new List<MidiSongDate>();
        for (int id = 0; id < count; id++)
        {
            dates.Add(new MidiSongDate(chapter, id));
        }
        return dates;
    }

    #region 歌單
    public static int GetLibCount(int chapter)
    {
        List<MidiSongDate> dates = GetDates(chapter);
        if (dates == null)
            return 0;
        return dates.Count;
    }

    /// <summary>
    /// 是否已解鎖 (1:已解鎖 0:未解鎖), 目前章節
    /// </summary>
    public static int GetUnlock(int SongID)
    {
        // The unlock flag, song name and composer read the current GameDate.chapter, while the
        // score getters below take the chapter as an argument.
        MidiSongDate MD = GetDate(SongID, GameDate.chapter);
        if (MD == null)
            return 0;
        return MD.isUnlock;
    }

    public static string GetSongName(int SongID)
    {
        MidiSongDate MD = GetDate(SongID, GameDate.chapter);
        if (MD == null)
            return string.Empty;
        return MD.SongName;
    }

    public static string GetCompose(int SongID)
    {
        MidiSongDate MD = GetDate(SongID, GameDate.chapter);
        if (MD == null)
            return string.Empty;
        return MD.Compose;
    }

    /// <summary>
    /// 解鎖方式 0:免費 1:Gem 2:Crystal 3:付費
    /// </summary>
    public static int GetUnlockType(int SongID)
    {
        int[] row = GetTableRow(SongID, GameDate.chapter);
        if (row == null)
            return Unlock_Paid;     //歌單外的歌不開放
        return row[0];
    }

    /// <summary>
    /// 解鎖價格 (Gem/Crystal 數量)
    /// </summary>
    public static int GetUnlockValue(int SongID)
    {
        int[] row = GetTableRow(SongID, GameDate.chapter);
        // A song outside the table costs 0, while GetUnlockType reports it as paid.
        if (row == null)
            return 0;
        return row[1];
    }
    #endregion

    #region 成績
    /// <summary>
    /// 難度星數 (取到小數一位)
    /// </summary>
    public static float GetStarValue(int SongID, int Pid, int chapter)
    {
        MidiSongDate MD = GetDate(SongID, chapter);
        if (MD == null || Pid < 0 || Pid >= MD.Star.Length)
            return 0;
        // Rounds to one decimal place: a star value of 3.46 becomes 34.6, rounds to 35, then gives
        // 3.5.
        return Mathf.Round(MD.Star[Pid] * 10f) / 10f;
    }

    public static int GetRank(int SongID, int Pid, int chapter)
    {
        MidiSongDate MD = GetDate(SongID, chapter);
        // A missing song or an out-of-range difficulty index yields 8 rather than a stored rank.
        if (MD == null || Pid < 0 || Pid >= MD.Rank.Length)
            return 8;
        return MD.Rank[Pid];
    }

    public static int GetHighestScore(int SongID, int Pid, int chapter)
    {
        MidiSongDate MD = GetDate(SongID, chapter);
        if (MD == null || Pid < 0 || Pid >= MD.HighestScore.Length)
            return 0;
        return MD.HighestScore[Pid];
    }

    /// <summary>
    /// 全連擊時的最高血量難度 (0:未全連擊)
    /// </summary>
    public static int GetHighestFullcombo(int SongID, int Pid, int chapter)
    {
        MidiSongDate MD = GetDate(SongID, chapter);
        if (MD == null || Pid < 0 || Pid >= MD.HighestFullcombo.Length)
            return 0;
        return MD.HighestFullcombo[Pid];
    }

    /// <summary>
    /// 重算全連擊數
    /// </summary>
    /// <returns>數量有增加</returns>
    public static bool UpdateTotalFullCombo()
    {
        int total = CalTotalFullCombo();
        // Only growth returns true, but the cached total is overwritten either way, so a smaller
        // recount is also stored.
        if (total > TotalFullCombo)
        {
            TotalFullCombo = total;
            return true;
        }
        TotalFullCombo = total;
        return false;
    }

    /// <summary>
    /// 重算最高分總和
    /// </summary>
    /// <returns>總分有增加</returns>
    public static bool UpdateTotalHighestScore()
    {
        int total = CalTotalHighestScore();
        if (total > TotalHighestScore)
        {
            TotalHighestScore = total;
            return true;
        }
        TotalHighestScore = total;
        return false;
    }

    static int CalTotalFullCombo()
    {
        int total = 0;
        foreach (MidiSongDate MD in AllDates())
        {
            for (int p = 0; p < MD.HighestFullcombo.Length; p++)
            {
                // Counts charts, not songs: a song with full combos on two difficulties adds 2.
                if (MD.HighestFullcombo[p] > 0)
                    total++;
            }
        }
        return total;
    }

    static int CalTotalHighestScore()
    {
        int total = 0;
        foreach (MidiSongDate MD in AllDates())
        {
            for (int p = 0; p < MD.HighestScore.Length; p++)
            {
                // Every difficulty's score is added, including unplayed charts.
                total += MD.HighestScore[p];
            }
        }
        return total;
    }
    #endregion

    /// <summary>
    /// Yields chapter 1 then chapter 2 lazily, reading the list fields at the moment enumeration
    /// starts.
    /// </summary>
    static IEnumerable<MidiSongDate> AllDates()
    {
        foreach (MidiSongDate MD in MidiSongDates)
            yield return MD;
        foreach (MidiSongDate MD in MidiSongDates2)
            yield return MD;
    }

    static List<MidiSongDate> GetDates(int chapter)
    {
        switch (chapter)
        {
            case 1:
                return MidiSongDates;
            case 2:
                return MidiSongDates2;
            default:
                return null;
        }
    }

    static MidiSongDate GetDate(int SongID, int chapter)
    {
        List<MidiSongDate> dates = GetDates(chapter);
        // A negative or too-large ID returns null, which each caller turns into its default.
        if (dates == null || SongID < 0 || SongID >= dates.Count)
            return null;
        return dates[SongID];
    }

    /// <summary>
    /// Reads only the static unlock tables, so unlock type and price work even before
    /// DataInitialize.
    /// </summary>
    static int[] GetTableRow(int SongID, int chapter)
    {
        int[][] table;
        switch (chapter)
        {
            case 1:
                table = SongTable_C1;
                break;
            case 2:
                table = SongTable_C2;
                break;
            default:
                return null;
        }
        if (SongID < 0 || SongID >= table.Length)
            return null;
        return table[SongID];
    }
}
