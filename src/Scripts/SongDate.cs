/*
 * Stores and loads one song's data, per-stage play records and note charts, using Unity
 * PlayerPrefs as the only store. Song metadata comes from the static BasicSongLibrary arrays. Most
 * per-stage keys are scoped by GameDate's current chapter and stage, folded into one number TStage
 * = Stage + (chapter - 1) * 100. So GameDate.chapter and GameDate.Stage must already be set when
 * SongDateLoad, StageDateLoad or any New...Save method runs. Note charts move between GameDate's
 * four parallel lists and comma-joined strings, either in PlayerPrefs or in text files under
 * StreamingAssets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one song's loaded state. The five-slot arrays are indexed by difficulty 0 to 4 and
/// describe the stage that was current when StageDateLoad last ran.
/// </summary>
public class BasicSongDate
{
    public string SongPath = string.Empty;
    public string SongName = string.Empty;
    public string Artist = string.Empty;
    /// <summary>
    /// MaxStage and MaxChapter only bound the sweep loops in SongDateRemove and RemoveAllNoteList.
    /// </summary>
    private int MaxStage = 6;
    private int MaxChapter = 4;

    public float Length;
    public float TimeSetValue;
    public float ReadyEndTime;
    public float QuietTime;
    public float BPM;
    public float MusicStartPos;

    /// <summary>
    /// Rank defaults to 7 for every difficulty, matching the default that StageDateLoad and
    /// StageDateInitSave use for missing rank keys.
    /// </summary>
    public int[] Rank = new int[] { 7, 7, 7, 7, 7 };
    public float[] CP = new float[5];
    public float[] Star = new float[5];
    public int UnlockDiff;
    /// <summary>
    /// UseTimeMode defaults to 1 per difficulty, the same value StageDateInitSave writes.
    /// </summary>
    public int[] UseTimeMode = new int[] { 1, 1, 1, 1, 1 };
    /// <summary>
    /// StageTimeSetValue is filled by StageDateLoad, with the song Length as the default for each
    /// difficulty.
    /// </summary>
    public float[] StageTimeSetValue = new float[5];
    public bool Unlock;

    /// <summary>
    /// Saves Rank[Diff] for the current chapter and stage. Diff must be 0 to 4 or the array index
    /// throws. Example: SongID 5, chapter 2, stage 3, Diff 2 writes key
    /// "BasicSongDate_5_ST103_Rank_2".
    /// </summary>
    public void NewRankSave(int SongID,int Diff)
    {
        // Chapter 1 maps to 0 to 99, chapter 2 to 100 to 199, and so on. Stage 3 of chapter 2
        // gives 3 + 100 = 103.
        int TStage = GameDate.Stage + (GameDate.chapter - 1) * 100;
        PlayerPrefs.SetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_Rank_" + Diff, Rank[Diff]);
        PlayerPrefs.Save();
    }
    public void NewCPSave(int SongID,int Diff)
    {
        int TStage = GameDate.Stage + (GameDate.chapter - 1) * 100;
        PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_CP_" + Diff, CP[Diff]);
        PlayerPrefs.Save();
    }

    public void NewStarSave(int SongID, int Diff)
    {
        int TStage = GameDate.Stage + (GameDate.chapter - 1) * 100;
        PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_Star_" + Diff, Star[Diff]);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Takes chapter and stage as arguments instead of reading GameDate. Its "_BasicStar_" key is
    /// separate from the "_Star_" key written by NewStarSave.
    /// </summary>
    public static void BasicStarSave(int chapter,int Stage,int SongID, int Diff,float StarV)
    {
        int TStage = Stage + (chapter - 1) * 100;
        PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_BasicStar_" + Diff, StarV);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Returns 0 when nothing was saved for that chapter, stage, song and difficulty.
    /// </summary>
    public static float BasicStarLoad(int chapter, int Stage, int SongID, int Diff)
    {
        int TStage = Stage + (chapter - 1) * 100;
        return PlayerPrefs.GetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_BasicStar_" + Diff, 0);
    }
    public void NewUseTimeModeSave(int SongID, int Diff)
    {
        int TStage = GameDate.Stage + (GameDate.chapter - 1) * 100;
        PlayerPrefs.SetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_UseTimeMode_" + Diff, UseTimeMode[Diff]);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Updates StageTimeSetValue[Diff] before persisting it. The key has no separator before Diff,
    /// for example "BasicSongDate_5_ST103_TimeSetValue2". StageDateLoad reads this exact form, and
    /// it differs from the song-wide "_TimeSetValue" key.
    /// </summary>
    public void NewTimeSetValueSave(int SongID, float Value, int Diff)
    {
        int TStage = GameDate.Stage + (GameDate.chapter - 1) * 100;
        this.StageTimeSetValue[Diff] = Value;
        PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_TimeSetValue" + Diff,this.StageTimeSetValue[Diff]);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Uses a song-wide key with no stage part. In SongDateLoad only the fallback branch reads this
    /// key; the in-range branch takes the position from BasicSongLibrary.
    /// </summary>
    public void MusicStartPosSave(int SongID, float StartPos)
    {
        this.MusicStartPos = StartPos;
        PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_MusicStartPos", MusicStartPos);
        PlayerPrefs.Save();
    }

    public void UnlockDiffSave(int SongID)
    {
        int TStage = GameDate.Stage + (GameDate.chapter - 1) * 100;
        PlayerPrefs.SetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_UnlockDiff", UnlockDiff);
        PlayerPrefs.Save();
    }

    public void LengthSave(int SongID)
    {
        PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_Length", Length);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Writes only when no positive value is stored yet (a missing key reads as 0) and the
    /// in-memory value is positive. The first positive value sticks and later calls leave it alone.
    /// The key has no underscore before "ReadyEndTime", matching the key SongDateLoad reads.
    /// </summary>
    public void ReadyEndTimeSave(int SongID)
    {
        if (PlayerPrefs.GetFloat("BasicSongDate_" + SongID + "ReadyEndTime",0) <= 0 && this.ReadyEndTime > 0)
        {
            PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "ReadyEndTime", ReadyEndTime);
            PlayerPrefs.Save();
            Debug.Log("ReadyEndTimeSave:"+ReadyEndTime);
        }
    }
    /// <summary>
    /// Uses the same write-once rule as ReadyEndTimeSave. The stored value changes only while it is
    /// still 0 or negative.
    /// </summary>
    public void QuietTimeSave(int SongID) 
    {
        if (PlayerPrefs.GetFloat("BasicSongDate_" + SongID + "QuietTime", 0) <= 0 && this.QuietTime > 0)
        {
            PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "QuietTime", QuietTime);
            PlayerPrefs.Save();
            Debug.Log("QuietTimeSave:"+QuietTime);
        }
    }
    /// <summary>
    /// Sets the song-wide TimeSetValue that SongDateLoad reads back. When nothing is stored,
    /// SongDateLoad falls back to Length.
    /// </summary>
    public void TimeSetValueSave(int SongID, float Value)
    {
        this.TimeSetValue = Value;
        PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_TimeSetValue", TimeSetValue);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Fills every field from BasicSongLibrary and PlayerPrefs, then loads the current stage's
    /// records. Length is assigned before the TimeSetValue read and before StageDateLoad because
    /// both use it as their default.
    /// </summary>
    public void SongDateLoad(int SongID)
    {
        // Any SongID at or above the library count takes the fallback branch below.
        if (SongID < BasicSongLibrary.SongName.Count)
        {
            // The ID is zero-padded to three digits, so SongID 7 gives "Audio/Music_007".
            this.SongPath = "Audio/Music_" + SongID.ToString("000");
            this.SongName = BasicSongLibrary.SongName[SongID];
            this.Artist = BasicSongLibrary.SongArtist[SongID];
            this.Length = BasicSongLibrary.SongLength[SongID];
            this.ReadyEndTime = PlayerPrefs.GetFloat("BasicSongDate_" + SongID + "ReadyEndTime",0);
            this.QuietTime = PlayerPrefs.GetFloat("BasicSongDate_" + SongID + "QuietTime", 0);
            this.TimeSetValue = PlayerPrefs.GetFloat("BasicSongDate_" + SongID + "_TimeSetValue", this.Length);
            Unlock = BasicSongLibrary.SongUnlock[SongID];
            BPM = BasicSongLibrary.SongBPM[SongID];
            MusicStartPos = BasicSongLibrary.MusicStartPos[SongID];

            //讀取紀錄
            StageDateLoad(SongID);
        }
        else
        {
            // Falls back to song 0's data but forces Unlock to false. Unlike the branch above, it
            // reads MusicStartPos from PlayerPrefs.
            Debug.Log("SongID超出範圍!!");
            Unlock = false;
            SongPath = "Audio/Music_000";
            SongName = BasicSongLibrary.SongName[0];
            Artist = BasicSongLibrary.SongArtist[0];
            Length = BasicSongLibrary.SongLength[0];
            this.ReadyEndTime = PlayerPrefs.GetFloat("BasicSongDate_" + 0 + "ReadyEndTime", 0);
            this.QuietTime = PlayerPrefs.GetFloat("BasicSongDate_" + 0 + "QuietTime", 0);
            this.TimeSetValue = PlayerPrefs.GetFloat("BasicSongDate_" + 0 + "_TimeSetValue", this.Length);
            BPM = BasicSongLibrary.SongBPM[0];
            MusicStartPos = PlayerPrefs.GetFloat("BasicSongDate_" + 0 + "_MusicStartPos",0);
            StageDateLoad(0);
        }
    }

    /// <summary>
    /// Loads the five difficulty slots and UnlockDiff for the current chapter and stage. Length
    /// should already be set, since StageTimeSetValue defaults to it.
    /// </summary>
    public void StageDateLoad(int SongID)
    {
        int TStage = GameDate.Stage + (GameDate.chapter - 1) * 100;

        // -1 is the "never initialised" marker, because a missing key returns the given default.
        // The first visit to a stage therefore writes a full default set with UnlockDiff 3 before
        // reading.
        if (PlayerPrefs.GetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_UnlockDiff", -1) < 0)
        {//沒這關的資料
            StageDateInitSave(SongID,3);
        }
        for (int i = 0; i < 5; i++)
        {
            Rank[i] = PlayerPrefs.GetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_Rank_" + i, 7);
            CP[i] = PlayerPrefs.GetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_CP_" + i, 0);
            Star[i] = PlayerPrefs.GetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_Star_" + i, 0);
            UseTimeMode[i] = PlayerPrefs.GetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_UseTimeMode_" + i, 1);
            // No separator before the index, the same key form as NewTimeSetValueSave.
            StageTimeSetValue[i] = PlayerPrefs.GetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_TimeSetValue" + i, Length);
        }
        // After the initialisation above the key always exists, so the default of 0 here applies
        // only if the write failed.
        UnlockDiff = PlayerPrefs.GetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_UnlockDiff", 0);
    }

    /// <summary>
    /// Writes default records for all five difficulties of the current stage, plus the given
    /// UnlockDiff. The values match the read defaults in StageDateLoad, so a fresh stage loads the
    /// same either way.
    /// </summary>
    private void StageDateInitSave(int SongID, int _UnlockDiff)
    {
        int TStage = GameDate.Stage + (GameDate.chapter - 1) * 100;
        for (int i = 0; i < 5; i++)
        {
            PlayerPrefs.SetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_Rank_" + i, 7);
            PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_CP_" + i, 0);
            PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_Star_" + i, 0);
            PlayerPrefs.SetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_UseTimeMode_" + i, 1);
            PlayerPrefs.SetFloat("BasicSongDate_" + SongID + "_ST" + TStage + "_TimeSetValue" + i, Length);
            // The "_UseStageLv_" keys are written here and deleted in SongDateRemove but never
            // read in this class.
            PlayerPrefs.SetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_UseStageLv_" + i, 0);
        }
        PlayerPrefs.SetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_UnlockDiff", _UnlockDiff);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Wipes a song's stored data across all chapters and stages, then its saved note charts. Song
    /// 0 gets unlock value 2 and every other song gets 0, both through
    /// BasicSongLibrary.SongLibUnlockSet.
    /// </summary>
    public void SongDateRemove(int SongID)
    {
        if(SongID != 0)
        {//0是初始歌曲
            BasicSongLibrary.SongLibUnlockSet(SongID, 0);
        }
        else
        {//重設
            BasicSongLibrary.SongLibUnlockSet(SongID, 2);
        }

        PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "_Length");
        PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "ReadyEndTime");
        PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "QuietTime");
        PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "_TimeSetValue");
        // c is chapter - 1 in the TStage formula. So c 0 to 3 with s 0 to 5 covers chapters 1 to
        // 4, stages 0 to 5. For example, c = 1 and s = 3 gives 103, the same value chapter 2 stage
        // 3 produces elsewhere.
        for (int c = 0; c < MaxChapter; c++)
        {
            for (int s = 0; s < MaxStage; s++)
            {
                int TStage = s + c * 100;
                // Stages never initialised by StageDateInitSave have no UnlockDiff key and are
                // skipped without touching their other keys.
                if (PlayerPrefs.GetInt("BasicSongDate_" + SongID + "_ST" + TStage + "_UnlockDiff", -1) < 0)
                {//沒這關的資料
                    continue;
                }
                PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "_ST" + TStage + "_UnlockDiff");
                for (int i = 0; i < 5; i++)
                {
                    PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "_ST" + TStage + "_Rank_" + i);
                    PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "_ST" + TStage + "_CP_" + i);
                    PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "_ST" + TStage + "_Star_" + i);
                    PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "_ST" + TStage + "_UseTimeMode_" + i);
                    PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "_ST" + TStage + "_TimeSetValue" + i);
                    PlayerPrefs.DeleteKey("BasicSongDate_" + SongID + "_ST" + TStage + "_UseStageLv_" + i);
                }
            }
        }
        // Also clears the chart keys for difficulties 1 to 5 through the same chapter and stage
        // bounds.
        RemoveAllNoteList(SongID);
    }

    //--NoteData--Start
    public void SaveNoteList(int chapter, int Stage, int Difficulty,int sceneModeLv, bool isdownload, string PatternId)
    {
        // Reads the chart from GameDate's four parallel lists rather than from parameters. Floats
        // are written with three decimals, so 1.23456 is stored as "1.235".
        string Note_String = ListFloatToString(GameDate.NoteList);
        string NotePos_String = ListFloatToString(GameDate.NotePosList);
        string NoteType_String = ListIntToString(GameDate.NoteTypeList);
        string NoteValue_String = ListFloatToString(GameDate.NoteValueList);
        // Keys use GameDate.SongID, the raw Stage (not TStage) and a fixed "_Lv0". Example:
        // chapter 1, song 5, stage 2, difficulty 3 gives "NoteList_C1_BasicSong5_ST2_Lv0_Diff3".
        PlayerPrefs.SetString("NoteList_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, Note_String);
        PlayerPrefs.SetString("NotePosList_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, NotePos_String);
        PlayerPrefs.SetString("NoteTypeList_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, NoteType_String);
        PlayerPrefs.SetString("NoteValueList_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, NoteValue_String);
        PlayerPrefs.SetInt("SceneModeLv_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, sceneModeLv);

        // The flag is stored as 1 or 0. LoadNoteList_O reads it back as an int and
        // PatternInputToGameDate turns any nonzero value into true.
        if (isdownload)
        {
            PlayerPrefs.SetInt("isdownload_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, 1);
        }
        else
        {
            PlayerPrefs.SetInt("isdownload_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, 0);
        }

        PlayerPrefs.SetString("PatternId_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, PatternId);
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Picks the chart source. The bundled StreamingAssets file is used only when GameDate.chapter
    /// (not the chapter argument) is 1, UseBasicSong is set and Diff is below 5. Every other case,
    /// including custom difficulty 5, reads PlayerPrefs keys written by SaveNoteList.
    /// </summary>
    public bool LoadNoteList(int chapter, int stage, int Diff)
    {
        if (GameDate.chapter == 1 && GameDate.UseBasicSong && Diff < 5)
        {
            return LoadPattern(chapter, stage, Diff);
        }
        else
        {
            return LoadNoteList_O(chapter, stage, Diff);
        }
    }
    /// <summary>
    /// Reads the seven keys SaveNoteList writes, using the same key shapes. A missing list reads as
    /// empty, so PatternInputToGameDate returns false and leaves GameDate's lists as they were.
    /// </summary>
    private bool LoadNoteList_O(int chapter,int Stage,int Difficulty)
    {
        bool OK = false;
        string NoteList_String = PlayerPrefs.GetString("NoteList_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, string.Empty);
        string NotePosList_String = PlayerPrefs.GetString("NotePosList_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, string.Empty);
        string NoteTypeList_String = PlayerPrefs.GetString("NoteTypeList_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, string.Empty);
        string NoteValueList_String = PlayerPrefs.GetString("NoteValueList_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, string.Empty);
        int sceneModeLv = PlayerPrefs.GetInt("SceneModeLv_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, 0);

        int isdownload = PlayerPrefs.GetInt("isdownload_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, 0);
        string PatternId = PlayerPrefs.GetString("PatternId_C" + chapter + "_BasicSong" + GameDate.SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Difficulty, string.Empty);

        OK = PatternInputToGameDate(NoteList_String, NotePosList_String, NoteTypeList_String, NoteValueList_String, sceneModeLv, isdownload, PatternId);

        return OK;
    }
    /// <summary>
    /// Loads a chart file whose first four newline-separated lines are the note, position, type and
    /// value lists. Returns false when the file text is empty, has fewer than four lines or fails
    /// validation.
    /// </summary>
    private bool LoadPattern(int chapter, int stage, int Diff)
    {
        bool OK = false;

        // SongID 5, chapter 1, stage 2, Diff 3 gives ".../SongPattern/SongPattern005_C1_S2_3.txt".
        string F = Application.streamingAssetsPath + "/SongPattern/SongPattern" + GameDate.SongID.ToString("000") + "_C" + chapter + "_S" + stage + "_" + Diff + ".txt";
        Debug.Log("F:" + F);
        string FileText = string.Empty;
        // A path containing "://" is URL-style and is read through WWW; a plain file path is read
        // directly with File.ReadAllText.
        if (F.Contains("://"))
        {
            WWW www = new WWW(F);
            // Polls until the request completes, so the caller gets the text synchronously.
            while (!www.isDone)
            {
            }
            if (string.IsNullOrEmpty(www.error))
            {
                FileText = www.text;
            }
            else
            {
                Debug.Log(www.error);
            }
            www.Dispose();
        }
        else
        {
            FileText = System.IO.File.ReadAllText(F);
        }

        if (FileText != string.Empty)
        {
            // Splits on '\n' only. Lines beyond the fourth are ignored.
            string[] SplitText = FileText.Split("\n"[0]);

            if (SplitText.Length >= 4)
            {
                int isdownload = 0;

                // Chapter 1 stages 2 and 3 map Diff 3 to 1 and Diff 4 and up to 2. Every other
                // chapter, stage or difficulty keeps 0. The leading zeros in 001 and 002 do not
                // change the values.
                if (chapter == 1)
                {
                    switch (stage)
                    {
                        case 2:
                            if (Diff == 3) { isdownload = 001; }//Hard
                            else if (Diff >= 4) { isdownload = 002; }//Expert
                            break;
                        case 3:
                            if (Diff == 3) { isdownload = 001; }//Hard
                            else if (Diff >= 4) { isdownload = 002; }//Expert
                            break;
                    }
                }

                OK = PatternInputToGameDate(SplitText[0], SplitText[1], SplitText[2], SplitText[3], isdownload, 0, string.Empty);
            }

        }
        return OK;
    }
    /// <summary>
    /// Parses the four strings straight into GameDate's lists. It returns true only if all four
    /// strings are non-empty and the parsed lists have the same nonzero count. Example:
    /// "1.000,2.000," parses to 2 notes, so the other three must also give 2.
    /// </summary>
    private bool PatternInputToGameDate(string NoteList_String, string NotePosList_String, string NoteTypeList_String, string NoteValueList_String,int sceneModeLv,int isdownload, string PatternId)
    {
        bool OK = false;
        if (NoteList_String != string.Empty &&
        NotePosList_String != string.Empty &&
        NoteTypeList_String != string.Empty &&
        NoteValueList_String != string.Empty)
        {
            // GameDate's lists are replaced before validation, so on a count mismatch they are
            // cleared below, not restored to their earlier contents.
            GameDate.NoteList = StringToListFloat(NoteList_String);
            GameDate.NotePosList = StringToListFloat(NotePosList_String);
            GameDate.NoteTypeList = StringToListInt(NoteTypeList_String);
            GameDate.NoteValueList = StringToListFloat(NoteValueList_String);


            if (GameDate.NoteList.Count > 0 &&
                GameDate.NoteList.Count == GameDate.NotePosList.Count &&
                GameDate.NoteList.Count == GameDate.NoteTypeList.Count &&
                GameDate.NoteList.Count == GameDate.NoteValueList.Count)
            {
                OK = true;
                GameDate.SceneModeLv = sceneModeLv;

                // SceneModeLv, Patternisdownload and PatternId are set only on success. On failure
                // they keep their previous values.
                if (isdownload == 0) { GameDate.Patternisdownload = false; } else { GameDate.Patternisdownload = true; }
                GameDate.PatternId = PatternId;
            }
            else
            {
                // Clearing leaves GameDate with an empty chart rather than four lists of different
                // lengths.
                GameDate.NoteList.Clear();
                GameDate.NotePosList.Clear();
                GameDate.NoteTypeList.Clear();
                GameDate.NoteValueList.Clear();
                Debug.Log("NoteList:" + NoteList_String);
                Debug.Log("NotePosList:" + NotePosList_String);
                Debug.Log("NoteTypeList:" + NoteTypeList_String);
                Debug.Log("NoteValueList:" + NoteValueList_String);
            }
        }
        return OK;
    }
    /// <summary>
    /// Returns a chart without touching GameDate. The result is an ArrayList of four lists in the
    /// order note, position, type, value, or an empty ArrayList on any failure. Unlike
    /// LoadNoteList, it tests the chapter argument and ignores UseBasicSong.
    /// </summary>
    public static ArrayList GetPattern(int chapter, int SongID, int stage, int Diff)
    {
        ArrayList arrayList = new ArrayList();

        // Chapter 1 with difficulty 0 to 4 reads the bundled file, using the same path format and
        // fetch logic as LoadPattern.
        if (chapter == 1 && Diff < 5)
        {
            string F = Application.streamingAssetsPath + "/SongPattern/SongPattern" + SongID.ToString("000") + "_C" + chapter + "_S" + stage + "_" + Diff + ".txt";
            Debug.Log("F:" + F);
            string FileText = string.Empty;
            if (F.Contains("://"))
            {
                Debug.Log("www");
                WWW www = new WWW(F);
                while (!www.isDone)
                {
                }
                if (string.IsNullOrEmpty(www.error))
                {
                    FileText = www.text;
                }
                else
                {
                    Debug.Log(www.error);
                }
                www.Dispose();
            }
            else
            {
                FileText = System.IO.File.ReadAllText(F);
            }

            if (FileText != string.Empty)
            {
                string[] SplitText = FileText.Split("\n"[0]);
                Debug.Log("Length" + SplitText.Length);
                if (SplitText.Length >= 4)
                {
                    arrayList = PatternInputTo(SplitText[0], SplitText[1], SplitText[2], SplitText[3]);
                }
            }
        }
        else
        {
            // Other cases read the PlayerPrefs keys that SaveNoteList writes for the given
            // chapter, song, stage and difficulty.
            string NoteList_String = PlayerPrefs.GetString("NoteList_C" + chapter + "_BasicSong" + SongID + "_ST" + stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);
            string NotePosList_String = PlayerPrefs.GetString("NotePosList_C" + chapter + "_BasicSong" + SongID + "_ST" + stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);
            string NoteTypeList_String = PlayerPrefs.GetString("NoteTypeList_C" + chapter + "_BasicSong" + SongID + "_ST" + stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);
            string NoteValueList_String = PlayerPrefs.GetString("NoteValueList_C" + chapter + "_BasicSong" + SongID + "_ST" + stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);

            arrayList = PatternInputTo(NoteList_String, NotePosList_String, NoteTypeList_String, NoteValueList_String);
        }

        return arrayList;
    }
    /// <summary>
    /// Applies the same non-empty and equal-count checks as PatternInputToGameDate but only builds
    /// a local result. Callers can test Count == 4 for success.
    /// </summary>
    private static ArrayList PatternInputTo(string NoteList_String, string NotePosList_String, string NoteTypeList_String, string NoteValueList_String)
    {
        ArrayList arrayList = new ArrayList();
        if (NoteList_String != string.Empty &&
        NotePosList_String != string.Empty &&
        NoteTypeList_String != string.Empty &&
        NoteValueList_String != string.Empty)
        {
            List<float> NoteList = StringToListFloat(NoteList_String);
            List<float> NotePosList = StringToListFloat(NotePosList_String);
            List<int> NoteTypeList = StringToListInt(NoteTypeList_String);
            List<float> NoteValueList = StringToListFloat(NoteValueList_String);


            if (NoteList.Count > 0 &&
                NoteList.Count == NotePosList.Count &&
                NoteList.Count == NoteTypeList.Count &&
                NoteList.Count == NoteValueList.Count)
            {
                arrayList.Add(NoteList);
                arrayList.Add(NotePosList);
                arrayList.Add(NoteTypeList);
                arrayList.Add(NoteValueList);
            }
            else
            {
                Debug.Log("NoteList:" + NoteList_String);
                Debug.Log("NotePosList:" + NotePosList_String);
                Debug.Log("NoteTypeList:" + NoteTypeList_String);
                Debug.Log("NoteValueList:" + NoteValueList_String);
            }
        }

        return arrayList;
    }
    /// <summary>
    /// 回傳false主線不下載
    /// </summary>
    public bool CheckNoteList()
    {
        // Checks the current GameDate selection. It returns true only for custom difficulty 5 with
        // a stored chart whose four lists parse to the same nonzero count. Every other difficulty
        // returns false without reading anything.
        if(GameDate.Difficulty == 5)
        {//自訂難度
            string NoteList_String = PlayerPrefs.GetString("NoteList_C" + GameDate.chapter + "_BasicSong" + GameDate.SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + GameDate.Difficulty, string.Empty);
            string NotePosList_String = PlayerPrefs.GetString("NotePosList_C" + GameDate.chapter + "_BasicSong" + GameDate.SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + GameDate.Difficulty, string.Empty);
            string NoteTypeList_String = PlayerPrefs.GetString("NoteTypeList_C" + GameDate.chapter + "_BasicSong" + GameDate.SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + GameDate.Difficulty, string.Empty);
            string NoteValueList_String = PlayerPrefs.GetString("NoteValueList_C" + GameDate.chapter + "_BasicSong" + GameDate.SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + GameDate.Difficulty, string.Empty);

            if (NoteList_String != string.Empty &&
            NotePosList_String != string.Empty &&
            NoteTypeList_String != string.Empty &&
            NoteValueList_String != string.Empty)
            {
                List<float> NoteList = StringToListFloat(NoteList_String);
                List<float> NotePosList = StringToListFloat(NotePosList_String);
                List<int> NoteTypeList = StringToListInt(NoteTypeList_String);
                List<float> NoteValueList = StringToListFloat(NoteValueList_String);


                if (NoteList.Count > 0 &&
                    NoteList.Count == NotePosList.Count &&
                    NoteList.Count == NoteTypeList.Count &&
                    NoteList.Count == NoteValueList.Count)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 回傳false需要下載
    /// </summary>
    public bool CheckNoteList(int SongID,int Diff)
    {
        // Same test as the parameterless overload, but with the given song and difficulty. Chapter
        // and stage still come from GameDate.
        if (Diff == 5)
        {//自訂難度
            string NoteList_String = PlayerPrefs.GetString("NoteList_C" + GameDate.chapter + "_BasicSong" + SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);
            string NotePosList_String = PlayerPrefs.GetString("NotePosList_C" + GameDate.chapter + "_BasicSong" + SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);
            string NoteTypeList_String = PlayerPrefs.GetString("NoteTypeList_C" + GameDate.chapter + "_BasicSong" + SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);
            string NoteValueList_String = PlayerPrefs.GetString("NoteValueList_C" + GameDate.chapter + "_BasicSong" + SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);

            if (NoteList_String != string.Empty &&
            NotePosList_String != string.Empty &&
            NoteTypeList_String != string.Empty &&
            NoteValueList_String != string.Empty)
            {
                List<float> NoteList = StringToListFloat(NoteList_String);
                List<float> NotePosList = StringToListFloat(NotePosList_String);
                List<int> NoteTypeList = StringToListInt(NoteTypeList_String);
                List<float> NoteValueList = StringToListFloat(NoteValueList_String);


                if (NoteList.Count > 0 &&
                    NoteList.Count == NotePosList.Count &&
                    NoteList.Count == NoteTypeList.Count &&
                    NoteList.Count == NoteValueList.Count)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 回傳false需要下載
    /// </summary>
    public static bool CheckNoteList(int chapter,int SongID,int Stage, int Diff)
    {
        // Static form with every key part passed in, so it does not depend on GameDate. Diff 5 is
        // the only value that can return true.
        if (Diff == 5)
        {//自訂難度
            string NoteList_String = PlayerPrefs.GetString("NoteList_C" + chapter + "_BasicSong" + SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);
            string NotePosList_String = PlayerPrefs.GetString("NotePosList_C" + chapter + "_BasicSong" + SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);
            string NoteTypeList_String = PlayerPrefs.GetString("NoteTypeList_C" + chapter + "_BasicSong" + SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);
            string NoteValueList_String = PlayerPrefs.GetString("NoteValueList_C" + chapter + "_BasicSong" + SongID + "_ST" + Stage + "_Lv" + 0 + "_Diff" + Diff, string.Empty);

            if (NoteList_String != string.Empty &&
            NotePosList_String != string.Empty &&
            NoteTypeList_String != string.Empty &&
            NoteValueList_String != string.Empty)
            {
                List<float> NoteList = StringToListFloat(NoteList_String);
                List<float> NotePosList = StringToListFloat(NotePosList_String);
                List<int> NoteTypeList = StringToListInt(NoteTypeList_String);
                List<float> NoteValueList = StringToListFloat(NoteValueList_String);


                if (NoteList.Count > 0 &&
                    NoteList.Count == NotePosList.Count &&
                    NoteList.Count == NoteTypeList.Count &&
                    NoteList.Count == NoteValueList.Count)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Deletes the four list keys for the current GameDate chapter, song, stage and difficulty. The
    /// mode, download and pattern ID keys are kept.
    /// </summary>
    public void RemoveNoteList()
    {
        PlayerPrefs.DeleteKey("NoteList_C" + GameDate.chapter + "_BasicSong" + GameDate.SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + GameDate.Difficulty);
        PlayerPrefs.DeleteKey("NotePosList_C" + GameDate.chapter + "_BasicSong" + GameDate.SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + GameDate.Difficulty);
        PlayerPrefs.DeleteKey("NoteTypeList_C" + GameDate.chapter + "_BasicSong" + GameDate.SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + GameDate.Difficulty);
        PlayerPrefs.DeleteKey("NoteValueList_C" + GameDate.chapter + "_BasicSong" + GameDate.SongID + "_ST" + GameDate.Stage + "_Lv" + 0 + "_Diff" + GameDate.Difficulty);
    }
    /// <summary>
    /// Sweeps chapter indexes 0 to 3 and stages 0 to 5 using the raw chapter and stage numbers of
    /// the chart keys, not TStage.
    /// </summary>
    public void RemoveAllNoteList(int SongID)
    {
        for (int c = 0; c < MaxChapter; c++)
        {
            for (int s = 0; s < MaxStage; s++)
            {
                // Difficulty 0 is never visited, so its charts survive. Difficulty 5 (custom) is
                // included.
                for (int diff = 1; diff < 6; diff++)
                {//不刪除全亮
                    // Only the NoteList key is tested. When it is absent, the other three keys for
                    // that slot are not deleted.
                    if (PlayerPrefs.HasKey("NoteList_C" + c + "_BasicSong" + SongID + "_ST" + s + "_Lv" + 0 + "_Diff" + diff))
                    {
                        PlayerPrefs.DeleteKey("NoteList_C" + c + "_BasicSong" + SongID + "_ST" + s + "_Lv" + 0 + "_Diff" + diff);
                        PlayerPrefs.DeleteKey("NotePosList_C" + c + "_BasicSong" + SongID + "_ST" + s + "_Lv" + 0 + "_Diff" + diff);
                        PlayerPrefs.DeleteKey("NoteTypeList_C" + c + "_BasicSong" + SongID + "_ST" + s + "_Lv" + 0 + "_Diff" + diff);
                        PlayerPrefs.DeleteKey("NoteValueList_C" + c + "_BasicSong" + SongID + "_ST" + s + "_Lv" + 0 + "_Diff" + diff);
                    }
                }
            }
        }
    }
    //--NoteData--End

    private string ListFloatToString(List<float> InputList)
    {
        // Each value gets a trailing comma, so [1.5, 2] becomes "1.500,2.000,". The empty last
        // piece is skipped by StringToListFloat.
        string OutputString = string.Empty;
        for (int a = 0; a < InputList.Count; a++)
        {
            // Invariant culture keeps the decimal point as '.', so it never collides with the ','
            // separator.
            OutputString += InputList[a].ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + ",";
        }
        return OutputString;
    }
    /// <summary>
    /// Returns an empty list for an empty string. Otherwise it parses each comma-separated piece
    /// with invariant culture.
    /// </summary>
    private static List<float> StringToListFloat(string InputString)
    {
        List<float> OutputList = new List<float>();
        if (InputString != string.Empty)
        {
            string[] TempString = InputString.Split(","[0]);
            if (TempString != null)
            {
                for (int i = 0; i < TempString.Length; i++)
                {
                    // Skips the empty piece after the trailing comma and any ",," gaps.
                    if (TempString[i].Length > 0)
                    {
                        try
                        {
                            // A piece that fails to parse is logged and dropped. The list can then
                            // come out shorter than its siblings, which the callers' equal-count
                            // checks reject.
                            OutputList.Add(float.Parse(TempString[i], System.Globalization.CultureInfo.InvariantCulture));
                        }
                        catch (Exception)
                        {
                            Debug.Log("catchBug" + i + ":" + TempString[i]);
                        }
                    }
                }
            }
            return OutputList;
        }
        else
        {
            return OutputList;
        }
    }

    /// <summary>
    /// Formats each int with the general format and a trailing comma, so [3, 0] becomes "3,0,".
    /// </summary>
    private static string ListIntToString(List<int> InputList)
    {
        string OutputString = string.Empty;
        for (int a = 0; a < InputList.Count; a++)
        {
            OutputString += InputList[a].ToString(string.Empty) + ",";
        }
        return OutputString;
    }
    /// <summary>
    /// Mirrors StringToListFloat for ints. Empty pieces are skipped and pieces that fail to parse
    /// are logged and left out.
    /// </summary>
    private static List<int> StringToListInt(string InputString)
    {
        List<int> OutputList = new List<int>();
        if (InputString != string.Empty)
        {
            string[] TempString = InputString.Split(","[0]);
            if (TempString != null)
            {
                for (int i = 0; i < TempString.Length; i++)
                {
                    if (TempString[i].Length > 0)
                    {
                        try
                        {
                            // int.Parse is called without a culture argument, unlike the
                            // invariant-culture float parse above.
                            OutputList.Add(int.Parse(TempString[i]));
                        }
                        catch (Exception)
                        {
                            Debug.Log("catchBug" + i + ":" + TempString[i]);
                        }
                    }
                }
            }
            return OutputList;
        }
        else
        {
            return OutputList;
        }
    }
}
