/*
 * Builds a song catalogue from a comma-separated text resource into static parallel lists, where
 * one index refers to the same song in every list. LoadSongLibrary() reads the resource and passes
 * its lines to the overload. The overload clears earlier contents, splits each non-empty line into
 * fields and lets AddSongLibrary append one entry per valid row, then recounts UnlockTotal. Unlock
 * flags come from PlayerPrefs; SongLibUnlockSet writes them back under the same key and mirrors
 * the flag into GameDate.BasicSongDates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class BasicSongLibrary : MonoBehaviour {

    /// <summary>
    /// Number of true entries in SongUnlock, recomputed by UnlockTotalCal after each load and each
    /// unlock change; it reads 1 until the first load.
    /// </summary>
    public static int UnlockTotal = 1;
    // true=can play / false=locked
    public static List<bool> SongUnlock = new List<bool>();

    // name
    public static List<string> SongName = new List<string>();
    // artist
    public static List<string> SongArtist = new List<string>();
    //長度 songLength
    public static List<float> SongLength = new List<float>();
    // bpm
    public static List<float> SongBPM = new List<float>();
    //時間 StartPos
    public static List<float> MusicStartPos = new List<float>();

    //Load SongLibrary
    public static void LoadSongLibrary()
    {
        string path = "Data/SongLib";
        TextAsset txt = (TextAsset)Resources.Load(path);

        string[] lines;
        // A missing or empty resource gives an empty array, so the library ends up empty with
        // UnlockTotal 0. Lines keep any trailing '\r'; in a parsed numeric field float.TryParse
        // accepts it as trailing white space.
        if (txt && txt.text.Length > 0)
        {
            lines = txt.text.Split('\n');
        }
        else
        {
            lines = new string[] { };
        }

        LoadSongLibrary(lines);
    }

    //Load SongLibrary
    public static void LoadSongLibrary(string[] SLib)
    {
        // AddSongLibrary grows all lists together, so SongUnlock alone shows whether anything is
        // loaded; clearing keeps a reload from appending duplicates.
        if (SongUnlock.Count > 0)
        {
            SongUnlock.Clear();
            SongName.Clear();
            SongArtist.Clear();
            SongLength.Clear();

            SongBPM.Clear();
            MusicStartPos.Clear();
        }

        for (int i = 0; i < SLib.Length; i++)
        {
            // Blank lines are skipped here; remark rows are filtered later in AddSongLibrary.
            if (SLib[i].Length > 0)
            {
                AddSongLibrary(ParsingStrings(SLib[i]));
            }
        }

        UnlockTotalCal();
    }

    //將字串分割存入list
    static List<string> ParsingStrings(string InputStr)
    {
        // Takes characters one at a time from the front of tmpStr; each comma closes the current
        // field, and the text after the last comma becomes the final field. Example: "#,a,,1"
        // gives ["#", "a", "", "1"], while "a,b," gives ["a", "b"] with no trailing empty field.
        // Quotes get no special treatment.
        List<string> reStr = new List<string>();
        if (InputStr.Length > 0)
        {
            string tmpStr = InputStr;

            for (int i = 0; i < InputStr.Length; i++)
            {
                if (tmpStr.Length > 0)
                {
                    string s = string.Empty;
                    for (int j = 0; j < InputStr.Length; j++)
                    {
                        if (tmpStr.Length > 0)
                        {
                            string p = tmpStr.Substring(0, 1);
                            tmpStr = tmpStr.Remove(0, 1);
                            if (p != ",")
                            {
                                s += p;
                            }
                            else
                            {
                                reStr.Add(s.Length > 0 ? s : string.Empty);
                                break;
                            }
                        }
                        else
                        {
                            reStr.Add(s.Length > 0 ? s : string.Empty);
                            break;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
        }

        return reStr;
    }

    //add each song to Library
    static void AddSongLibrary(List<string> InputStrs)
    {
        // # : remark
        if (InputStrs[0] != "#" && InputStrs.Count >= 6)
        {
            // Fields 1 to 5 are name, artist, length, BPM and start position; field 0 only marks
            // remark rows, and fields past the sixth are ignored.
            SongName.Add(InputStrs[1]);
            SongArtist.Add(InputStrs[2]);

            float f;
            // The invariant culture fixes '.' as the decimal point. A value that fails to parse is
            // stored as 0, so the lists stay the same length.
            bool hasVal = float.TryParse(InputStrs[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f);
            if (hasVal) {
                SongLength.Add(f);
            } else {
                SongLength.Add(0);
            }

            // bpm
            hasVal = float.TryParse(InputStrs[4], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f);
            if (hasVal) {
                SongBPM.Add(f);
            }
            else {
                SongBPM.Add(0f);
            }

            // StartPos
            hasVal = float.TryParse(InputStrs[5], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f);
            if (hasVal) {
                MusicStartPos.Add(f);
            }
            else {
                MusicStartPos.Add(0f);
            }

            #region BasicSrt旁邊 GetSongUnlesk
            //解鎖
            if (SongName.Count == 1) {
                // The first song in the file is always playable and ignores any saved flag.
                SongUnlock.Add(true);
            }
            else if (SongName.Count > 1)
            {
                // SongName.Count - 1 is the zero-based index of the song just added, matching the
                // SongID used by SongLibUnlockSet. For example, the third song reads
                // "BasicSongDate_2_Unlock_", and a missing key counts as locked.
                if (PlayerPrefs.GetInt("BasicSongDate_" + (SongName.Count - 1) + "_Unlock_", 0) > 0)
                {
                    SongUnlock.Add(true);
                }
                else
                {
                    SongUnlock.Add(false);
                }
            }
            #endregion
        }
    }

    //set a song unlock or lock
    public static void SongLibUnlockSet(int SongID, int UnlockVaule)
    {
        // SongID indexes both SongUnlock and GameDate.BasicSongDates. Any positive value unlocks
        // and zero or less locks, and the raw value is what gets saved.
        if (UnlockVaule > 0)
        {
            SongUnlock[SongID] = true;
        }
        else
        {
            SongUnlock[SongID] = false;
        }

        PlayerPrefs.SetInt("BasicSongDate_" + SongID + "_Unlock_", UnlockVaule);
        GameDate.BasicSongDates[SongID].Unlock = SongUnlock[SongID];
        PlayerPrefs.Save();
        UnlockTotalCal();
    }

    //calculation the unlocked total
    public static void UnlockTotalCal()
    {
        UnlockTotal = 0;
        foreach (var b in SongUnlock)
        {
            if (b)
            {
                UnlockTotal++;
            }
        }
    }
}
