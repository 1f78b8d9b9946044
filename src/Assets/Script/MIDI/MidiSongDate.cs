/*
 * Loads the four per-slot note charts of one song from resources, rates each chart's difficulty,
 * and keeps per-slot best results and an unlock flag in PlayerPrefs. The constructor runs
 * LoadSongDate, then LoadResults, then remaps note positions for chapter 2. The merge and clear
 * methods reshape one slot's game notes, and GameMidiToGameDate then copies them into GameDate's
 * lists. Each stored result is written with two random numbers and a check value from encrypt. On
 * reading, any value whose check does not match falls back to a default.
 */
#define RELEASE
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class MidiSongDate
{
	
	/// <summary>
	/// Highest score that can be stored, and the full-marks mark that ResetRank_safe turns into
	/// rank 0; the 90/80/70/60 percent rank bands are taken from it.
	/// </summary>
	public const int MaxScore = 1000000;
    public int SongID;
    public int chapter = 1;
    public string SongName = string.Empty;
    public string Compose = string.Empty;
	public float Length;
    public float BPM;
    public int beatMax;
    public int divisionMax;
    public int isUnlock;
    /// <summary>
    /// Every per-slot array holds four entries, indexed by Pid 0..3, matching the four charts
    /// loaded in LoadSongDate.
    /// </summary>
    public float[] Star = new float[4];
    public List<MidiNoteData>[] GameMidiDatas = new List<MidiNoteData>[4];
    public List<MidiNoteData>[] BGMidiDatas = new List<MidiNoteData>[4];
    public List<MidiNoteData>[] BPMRateDatas = new List<MidiNoteData>[4];
    /// <summary>
    /// Lower is better: 8 means no result and 0 means full marks, so saves only ever move a rank
    /// down.
    /// </summary>
    public int[] Rank = new int[4];
    public int[] HighestScore = new int[4];
    public int[] HighestCombo = new int[4];
    public int[] HighestFullcombo = new int[4];

	
	
    public MidiSongDate(int _chapter, int _songID)
    {
        chapter = _chapter;
        SongID = _songID;
        LoadSongDate();
        LoadResults();

        // In chapter 2 each note's position magnitude is clamped to 40..100, squeezed into 40..90
        // and given back its sign; for example 100 becomes 40 + 60*5/6 = 90, 70 becomes 65, and
        // -100 becomes -90.
        if (_chapter == 2)
        {
            for (int i = 0; i < GameMidiDatas.Length; ++i)
            {
                for (int j = 0; j < GameMidiDatas[i].Count; ++j)
                {
                    if (GameMidiDatas[i][j].Pos >= 0)
                    {
                        GameMidiDatas[i][j].Pos = Mathf.Clamp(GameMidiDatas[i][j].Pos, 40, 100);
                        GameMidiDatas[i][j].Pos = 40 + (GameMidiDatas[i][j].Pos - 40) * 5 / 6;
                    }
                    else
                    {
                        GameMidiDatas[i][j].Pos = Mathf.Clamp(Mathf.Abs(GameMidiDatas[i][j].Pos), 40, 100);
                        GameMidiDatas[i][j].Pos = -(40 + (GameMidiDatas[i][j].Pos - 40) * 5 / 6);
                    }
                }
            }
        }
    }

	public void LoadSongDate()
	{
		for (int p = 0; p < 4; p++)
		{
			// Slots are requested 1-based (p + 1). Track 0 holds the playable notes, track 1 the
			// background notes and track 2 the BPM rate notes; missing tracks become empty lists,
			// so no slot is left null.
			var tracks = MidiTrack.LoadResourcesTracks(string.Empty,SongID, chapter, p + 1);
			
			if (tracks.Count >= 1)
			{
				// Song metadata comes only from slot 0's first track.
				if (p == 0)
				{
					SongName=tracks [0].SongName;
                    Compose = tracks[0].Compose;
                    Length = tracks[0].Length;
					BPM = tracks [0].BPM;
                    beatMax = tracks[0].beatMax;
                    divisionMax = tracks[0].divisionMax;
				}
				GameMidiDatas [p] = tracks [0].MidiDatas;
				if (tracks.Count >= 2)
					BGMidiDatas [p] = tracks [1].MidiDatas;
				else
					BGMidiDatas [p] = new List<MidiNoteData>();
				if (tracks.Count >= 3)
					BPMRateDatas [p] = tracks [2].MidiDatas;
				else
					BPMRateDatas [p] = new List<MidiNoteData>();

				CalStar (p);
			}
			else
			{
				Star [p] = 0;
				GameMidiDatas [p] = new List<MidiNoteData>();
				BGMidiDatas [p] = new List<MidiNoteData>();
				BPMRateDatas [p] = new List<MidiNoteData>();
			}

		}
	}


	/// <summary>
	/// Difficulty rating for one slot, built from three parts: average note weight per time unit, a
	/// bonus for long charts, and a bonus when the densest stretches rise well above that average.
	/// Empty charts keep their previous Star value.
	/// </summary>
	void CalStar (int Pid)
	{
		if (GameMidiDatas [Pid].Count > 0)
		{
			List<float> Value = new List<float>();
			float Value1 = 0;
			float value1 = 1;
			float value2 = 0.85f;
			float value3 = 0.5f;
			float value4 = 3;
			float value5 = 3;
			// The chart's length is taken as the time of the last note, so the list is expected to
			// be in time order.
			float Leng = GameMidiDatas[Pid][GameMidiDatas [Pid].Count - 1].time;
			for (int i = 0; i < GameMidiDatas [Pid].Count; i++)
			{
				// Weights per note type: 0 counts 0.5, 1 counts 1, 2 counts 0.85, 3 and 4 count 3.
				// Other types add nothing and get no entry in Value.
				switch (GameMidiDatas [Pid][i].Type)
				{
					case 0:
						Value.Add(value3);
						Value1 += value3;
						break;
					case 1:
						Value.Add(value1);
						Value1 += value1;
						break;
					case 2:
						Value.Add(value2);
						Value1 += value2;
						break;
					case 3:
						Value.Add(value4); 
						Value1 += value4;
						break;
					case 4:
						Value.Add(value5); 
						Value1 += value5;
						break;
					default:
						
						
						break;
				}
			}
				
				
				
			// Example: 100 type-1 notes with the last at time 50 give 100 / 50 = 2.0.
			Star [Pid] = Value1 / Leng;
			float addStar = 0;
			// Charts longer than 150 gain up to one extra star, reached at 240; for example a
			// length of 195 adds (195 - 150) / 90 = 0.5.
			if(Leng>150)
			{
				addStar = Leng-150;
				addStar /= 90;
				addStar = Mathf.Clamp(addStar,0,1);
			}
			Star [Pid]+=addStar;
			
			
			List<float> tempValue = new List<float>();
			
			#region Calc
			int tempSpan = 2;
			int Span = 0;
			// Splits the chart into windows 2 time units wide, with Span as a cursor so each note
			// is counted once. A length of 50 gives 24 windows, because the loop runs while i < 50
			// / 2 - 1.
			for (int i = 0; i < Leng / tempSpan - 1; i++)
			{
				tempValue.Add(0);
				for (int j = Span; j < GameMidiDatas [Pid].Count; j++)
				{
					if (GameMidiDatas [Pid][j].time <= (i + 1) * tempSpan && j < Value.Count)
					{
						tempValue [i] += Value [j];
						Span++;
					}
					else
					{
						// The first note past this window's end closes the window: its summed
						// weight becomes a per-unit rate and the cursor stays on that note for the
						// next window.
						tempValue [i] = tempValue [i] / tempSpan;
						break;
					}
					// The final note also closes the window, because the loop then ends without
					// reaching the else branch.
					if (j == GameMidiDatas [Pid].Count - 1)
					{
						tempValue [i] = tempValue [i] / tempSpan;		
					}
					
				}
			}
			
			#endregion
			
			#region count2
			//找出均值
			int maxSpanMid = 0;
			float mid = 0;
			// midValue is the same list as tempValue, so sorting it reorders tempValue as well.
			List<float> midValue = tempValue;
			midValue.Sort();
			
			
			// Averages roughly the top 30 percent of windows. With 24 windows, i runs from 23 down
			// to 17, since 23 * 0.7 = 16.1, which averages 7 windows.
			for (int i = midValue.Count - 1; i > (midValue.Count - 1) * 0.7f; i--)
			{
				maxSpanMid++;
				mid += midValue [i];
			}
			mid /= maxSpanMid;
			float starCombo = mid - Star [Pid];
			
			// Only peaks more than 1.2 above the base rating count, and they add at most 1. For
			// example, a base of 2.0 and a peak mean of 3.7 add 0.5.
			starCombo = Mathf.Clamp(starCombo - 1.2f, 0, 1);

			Star [Pid] += starCombo;
			
			#endregion
				
		}
	}
	    #region 操作区
    /// <summary>
    /// 双音转为双键长度为0的单音
    /// </summary>
    public void GameMidiToDoubleMerge(int Pid)
    {
        // Only notes next to each other with equal time are compared, because the inner loop stops
        // at the first different time. Every later type-2 partner is folded into note i, which
        // then becomes type 1.
        for (int i = 0; i < GameMidiDatas[Pid].Count; i++)
        {
            if (GameMidiDatas[Pid][i].Type == 2)
            {
                int j = i + 1;
                while (j < GameMidiDatas[Pid].Count)
                {
                    if (GameMidiDatas[Pid][j].time == GameMidiDatas[Pid][i].time)
                    {
                        if (GameMidiDatas[Pid][j].Type == 2)
                        {
                            GameMidiDatas[Pid][i].SEID.AddRange(GameMidiDatas[Pid][j].SEID);
                            // After RemoveAt, the next candidate shifts into index j, so j is not
                            // advanced.
                            GameMidiDatas[Pid].RemoveAt(j);
                            GameMidiDatas[Pid][i].Type = 1;
                        }
                        else
                            j++;
                    }
                    else
                        break;
                }
            }
        }
    }


	
	/// <summary>
	/// 双音转为双键不大于2长度的单音
	/// </summary>
	public void GameMidiToDoubleMerge2(int Pid)
	{
		// Of the type-2 notes sharing one time, note i and the first matching partner stay. The
		// third and later ones are removed and their SEIDs are appended to note i, and types are
		// left unchanged. For example, four type-2 notes at one time leave two, with note i
		// carrying three SEID sets.
		for (int i = 0; i < GameMidiDatas[Pid].Count; i++)
		{
			if (GameMidiDatas[Pid][i].Type == 2)
			{
				int l = 1;
				int j = i + 1;
				while (j < GameMidiDatas[Pid].Count)
				{
					if (GameMidiDatas[Pid][j].time == GameMidiDatas[Pid][i].time)
					{
						if (GameMidiDatas[Pid][j].Type == 2)
						{
							l ++;
							if (l > 2)
							{
								GameMidiDatas[Pid][i].SEID.AddRange(GameMidiDatas[Pid][j].SEID);
								GameMidiDatas[Pid].RemoveAt(j);
							}
							else
								j++;
						}
						else
							j++;
					}
					else
						break;
				}
			}
		}
	}		


    /// <summary>
    /// 清除双音
    /// </summary>
    public void GameMidiToSingleTone(int Pid)
    {
        // Collapses every group of notes at the same time into one note that carries all their
        // SEIDs, then turns a surviving type 2 into type 1.
        for (int i = 0; i < GameMidiDatas[Pid].Count; i++)
        {
            int j = i + 1;
            while (j < GameMidiDatas[Pid].Count)
            {
                if (GameMidiDatas[Pid][j].time == GameMidiDatas[Pid][i].time)
                {
                    // A type-0 note is the one kept: i survives unless i is not type 0 and j is.
                    if (GameMidiDatas[Pid][i].Type == 0 || GameMidiDatas[Pid][j].Type != 0)
                    {
                        GameMidiDatas[Pid][i].SEID.AddRange(GameMidiDatas[Pid][j].SEID);
                        GameMidiDatas[Pid].RemoveAt(j);
                    }
                    else
                    {
                        GameMidiDatas[Pid][j].SEID.AddRange(GameMidiDatas[Pid][i].SEID);
                        // Removing i shifts j's note down into index i, and index j now points at
                        // the next note, so the comparison goes on against the surviving note.
                        GameMidiDatas[Pid].RemoveAt(i);
                    }

                }
                else
                    break;
            }
            if (GameMidiDatas[Pid][i].Type == 2)
                GameMidiDatas[Pid][i].Type = 1;
        }
    }

    #region MIDIToDate(演出期间转换置放)（点名）
    /// <summary>
    /// Publishes one slot's notes into GameDate's lists, which are indexed in step: entry k of each
    /// list describes note k. Clearing all six first keeps them the same length.
    /// </summary>
    public void GameMidiToGameDate(int Pid)
    {

        GameDate.NoteList.Clear();
        GameDate.NoteSEId.Clear();
        GameDate.NoteSETime.Clear();
        GameDate.NotePosList.Clear();
        GameDate.NoteTypeList.Clear();
        GameDate.NoteValueList.Clear();

        for (int i = 0; i < GameMidiDatas[Pid].Count; i++)
        {
            GameDate.NoteList.Add(GameMidiDatas[Pid][i].time);
            GameDate.NoteSEId.Add(GameMidiDatas[Pid][i].SEID);
            GameDate.NoteSETime.Add(GameMidiDatas[Pid][i].SETime);
            GameDate.NotePosList.Add(GameMidiDatas[Pid][i].Pos);
            GameDate.NoteTypeList.Add(GameMidiDatas[Pid][i].Type);
            GameDate.NoteValueList.Add(GameMidiDatas[Pid][i].NoteValue);
        }
    }
    #endregion
	#endregion
    /// <summary>
    /// Reloads every slot from resources first, which discards any merges done earlier, then
    /// publishes the chosen slot.
    /// </summary>
    public void InputTrack(int Pid)
    {
        LoadSongDate();
        GameMidiToGameDate(Pid);
    }



    #region 编号包
    /// <summary>
    /// 保存成绩
    /// </summary>
    /// <returns>更新过最佳成绩</returns>
    public bool SaveResults(int rank, float cp, int Score, int Combo, int Pid, int LifeDiff)
    {
        bool updateHeighest = false;
        Debug.Log("SaveResults");
        
		if (rank < Rank[Pid])
        {
            SaveRank(rank, Pid);
            updateHeighest = true;
        }
        if (Score > HighestScore[Pid])
        {
            SaveHighestScore(Score, Pid);
            updateHeighest = true;
        }
        if (Combo > HighestCombo[Pid])
        {
            HighestCombo[Pid] = Combo;
            PlayerPrefs.SetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Pid" + Pid + "_HighestCombo", HighestCombo[Pid]);
        }
        if( rank <= 1 && LifeDiff > HighestFullcombo[Pid] )
        {
            SaveHighestFullcombo_safe(LifeDiff, Pid);
            updateHeighest = true;
        }
        PlayerPrefs.Save();
        return updateHeighest;
    }

    public void LoadResults()
    {
        // Order matters here. Stored ranks are read first, and an unlocked song lowers an unplayed
        // rank 8 to 7. ResetRank_safe then runs after the high score is loaded, so a rank can
        // improve from the score but is never raised.
        isUnlock = _isUnlock;
        for (int i = 0; i < Rank.Length; i++)
        {
            Rank[i] = GetRank(i);
            if (isUnlock == 1)
                SaveRank_safe(7, i);
            HighestScore[i] = GetHighestScore(i);
            HighestCombo[i] = PlayerPrefs.GetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Pid" + i + "_HighestCombo", 0);
            HighestFullcombo[i] = GetHighestFullcombo(i);
            ResetRank_safe(i);
        }
    }




    #region 解锁

    /// <summary>
    /// A stored unlock value counts only if it is positive, both random numbers are non-zero and
    /// the check matches; otherwise it reads as 0. The keys come from encryptNub(type), so each
    /// chapter and song has its own set.
    /// </summary>
    int _isUnlock
    {
        get
        {
            int gameNub = PlayerPrefs.GetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Unlock", 0);
            int gameNub1 = PlayerPrefs.GetInt("Un" + encryptNub(1), 0);
            int gameNub2 = PlayerPrefs.GetInt("Nl" + encryptNub(2), 0);
            int gameNub3 = PlayerPrefs.GetInt("Lo" + encryptNub(3), 0);

            if (gameNub1 != 0 && gameNub2 != 0 && gameNub > 0)
            {
                if (gameNub3 == encrypt(gameNub1, gameNub2, gameNub))
                {
                    return gameNub;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }

        }
        set
        {
            if (value < 0)
                value = 0;
            int LastNub = value;

            // Random.Range with int arguments excludes the maximum, so these values lie in 1..4
            // and 1..999 and are never 0, which the readers require.
            int RandomNub1 = UnityEngine.Random.Range(1, 5);
            int RandomNub2 = UnityEngine.Random.Range(1, 1000);
            int RandomNub3 = encrypt(RandomNub1, RandomNub2, LastNub);

            PlayerPrefs.SetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Unlock", LastNub);
            PlayerPrefs.SetInt("Un" + encryptNub(1), RandomNub1);
            PlayerPrefs.SetInt("Nl" + encryptNub(2), RandomNub2);
            PlayerPrefs.SetInt("Lo" + encryptNub(3), RandomNub3);

        }
    }
    #endregion

    #region Rank
    /// <summary>
    /// 保存等级
    /// </summary>
    /// <param name="Savevalue">要储存的值</param>
    /// <param name="Pid">第几人</param>
    public void SaveRank_safe(int Savevalue, int Pid)
    {
        // Only a lower rank is written; equal or higher values are ignored.
        if (Savevalue >= Rank[Pid])
            return;
        SaveRank(Savevalue, Pid);

    }
    public void SaveRank(int Savevalue, int Pid)
    {
        // Values above 8 are capped at 8, the no-result rank.
        if (Savevalue > 8)
            Savevalue = 8;
        Rank[Pid] = Savevalue;
        int gameNub = Savevalue;

        int RandomNub1 = UnityEngine.Random.Range(1, 5);
        int RandomNub2 = UnityEngine.Random.Range(1, 1000);
        int RandomNub3 = encrypt(RandomNub1, RandomNub2, gameNub);

        PlayerPrefs.SetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Pid" + Pid + "_Rank", gameNub);
        PlayerPrefs.SetInt("Ra" + encryptNub(1, Pid), RandomNub1);
        PlayerPrefs.SetInt("An" + encryptNub(2, Pid), RandomNub2);
        PlayerPrefs.SetInt("Nk" + encryptNub(3, Pid), RandomNub3);
    }


    private int GetRank(int Pid)
    {
        // A missing value defaults to 8, and a failed check also yields 8, the no-result rank.
        int gameNub = PlayerPrefs.GetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Pid" + Pid + "_Rank", 8);
        int gameNub1 = PlayerPrefs.GetInt("Ra" + encryptNub(1, Pid), 0);
        int gameNub2 = PlayerPrefs.GetInt("An" + encryptNub(2, Pid), 0);
        int gameNub3 = PlayerPrefs.GetInt("Nk" + encryptNub(3, Pid), 0);

        if (gameNub1 != 0 && gameNub2 != 0 && gameNub >= 0)
        {
            if (gameNub3 == encrypt(gameNub1, gameNub2, gameNub))
            {
                return gameNub;
            }
            else
            {
                return 8;
            }
        }
        else
        {
            return 8;
        }

    }
    #endregion

    #region Score
    public void SaveHighestScore_safe(int Savevalue, int Pid)
    {
        if (Savevalue <= HighestScore[Pid])
            return;
        SaveHighestScore(Savevalue, Pid);

    }
    public void SaveHighestScore(int Savevalue, int Pid)
    {
        // Scores are clamped to 0..MaxScore before they are stored and checked.
        int clampedSaveValue = Mathf.Clamp(Savevalue, 0, MaxScore);
        HighestScore[Pid] = clampedSaveValue;

        int RandomNub1 = UnityEngine.Random.Range(1, 5);
        int RandomNub2 = UnityEngine.Random.Range(1, 1000);
        int RandomNub3 = encrypt(RandomNub1, RandomNub2, clampedSaveValue);

        PlayerPrefs.SetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Pid" + Pid + "_HighestScore", clampedSaveValue);
        PlayerPrefs.SetInt("Hig" + encryptNub(1, Pid), RandomNub1);
        PlayerPrefs.SetInt("Ghe" + encryptNub(2, Pid), RandomNub2);
        PlayerPrefs.SetInt("Tsc" + encryptNub(3, Pid), RandomNub3);
    }


    private int GetHighestScore(int Pid)
    {
        int gameNub = PlayerPrefs.GetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Pid" + Pid + "_HighestScore", 0);
        int gameNub1 = PlayerPrefs.GetInt("Hig" + encryptNub(1, Pid), 0);
        int gameNub2 = PlayerPrefs.GetInt("Ghe" + encryptNub(2, Pid), 0);
        int gameNub3 = PlayerPrefs.GetInt("Tsc" + encryptNub(3, Pid), 0);

        if (gameNub1 != 0 && gameNub2 != 0 && gameNub >= 0)
        {
            if (gameNub3 == encrypt(gameNub1, gameNub2, gameNub))
            {
                return gameNub;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }

    }
    #endregion

    #region Fullcombo
    public void SaveHighestFullcombo_safe(int Savevalue, int Pid)
    {
        if (Savevalue <= HighestFullcombo[Pid])
            return;
        // The comparison with the current value uses the raw number, and only the stored value is
        // clamped to 0..10.
        int clampedSaveValue = Mathf.Clamp(Savevalue, 0, 10);
        HighestFullcombo[Pid] = clampedSaveValue;

        int RandomNub1 = UnityEngine.Random.Range(1, 5);
        int RandomNub2 = UnityEngine.Random.Range(1, 1000);
        int RandomNub3 = encrypt(RandomNub1, RandomNub2, clampedSaveValue);

        PlayerPrefs.SetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Pid" + Pid + "_HighestFullcombo", clampedSaveValue);
        PlayerPrefs.SetInt("Est" + encryptNub(1, Pid), RandomNub1);
        PlayerPrefs.SetInt("Mbo" + encryptNub(2, Pid), RandomNub2);
        PlayerPrefs.SetInt("Sfu" + encryptNub(3, Pid), RandomNub3);


    }

    private int GetHighestFullcombo(int Pid)
    {
        int gameNub = PlayerPrefs.GetInt("MidiSong_C" + chapter + "_ID" + SongID + "_Pid" + Pid + "_HighestFullcombo", 0);
        int gameNub1 = PlayerPrefs.GetInt("Est" + encryptNub(1, Pid), 0);
        int gameNub2 = PlayerPrefs.GetInt("Mbo" + encryptNub(2, Pid), 0);
        int gameNub3 = PlayerPrefs.GetInt("Sfu" + encryptNub(3, Pid), 0);

        if (gameNub1 != 0 && gameNub2 != 0 && gameNub >= 0)
        {
            if (gameNub3 == encrypt(gameNub1, gameNub2, gameNub))
            {
                return gameNub;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
    }
    #endregion

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="G">读取的数</param>
    /// <returns>加密结果</returns>
    private int encrypt(int A, int B, int G)
    {


        // The formula is chosen by B, which the savers draw from 1..999, so only B values 2 to 5
        // pick their own cases and every other value uses the default. Example: A = 3, B = 10, G =
        // 5 gives 5 - 30 + 647 = 622. Readers recompute this from the stored A, B and G and
        // compare it with the stored check.
        switch (B)
        {
            case 1:
            default:
                return G - A * B + 647;
            case 2:
                return G - B + 28;
            case 3:
                return A * B + G - 316;
            case 4:
                return A * B - G + 142;
            case 5:
                return G * A - B + 592;
        }
    }
    /// <summary>
    /// 编码乱码
    /// </summary>
    private string encryptNub(int type)
    {
        // Builds a key suffix from chapter and SongID with a fixed offset per type, each padded to
        // at least three digits. Example: chapter 1, SongID 5, type 1 gives "_h012_j012".
        string ss = string.Empty;
        int a = chapter;
        int b = SongID;
        switch (type)
        {
            default:
                a += 197;
                b += 33;
                ss = "_a" + b.ToString("000") + "_t" + a.ToString("000");
                break;
            case 1:
                a += 11;
                b += 7;
                ss = "_h" + a.ToString("000") + "_j" + b.ToString("000");
                break;
            case 2:
                a += 63;
                b += 57;
                ss = "_i" + b.ToString("000") + "_v" + a.ToString("000");
                break;
            case 3:
                a += 19;
                b += 27;
                ss = "_k" + a.ToString("000") + "_e" + b.ToString("000");
                break;
            case 4:
                a += 231;
                b += 74;
                ss = "_g" + b.ToString("000") + "_g" + a.ToString("000");
                break;
        }
        return ss;
    }

    private string encryptNub(int type, int Pid)
    {
        string ss = string.Empty;
        int a = chapter;
        int b = SongID;
        // Pid is added so each slot of each song gets its own keys. Example: chapter 1, SongID 5,
        // Pid 0, type 2 gives "_ie051_v057_014".
        int c = Pid;
        switch (type)
        {
            default:
                a += 17;
                b += 31;
                c += 6;
                ss = "_a" + b.ToString("000") + "_t" + a.ToString("000") + "_" + c.ToString("000");
                break;
            case 1:
                a += 21;
                b += 71;
                c += 3;
                ss = "_h" + a.ToString("000") + "_j" + b.ToString("000") + "_" + c.ToString("000");
                break;
            case 2:
                a += 13;
                b += 46;
                c += 57;
                ss = "_ie" + b.ToString("000") + "_v" + c.ToString("000") + "_" + a.ToString("000");
                break;
            case 3:
                a += 19;
                b += 38;
                c += 22;
                ss = "_wk" + c.ToString("000") + "_e" + b.ToString("000") + "_" + a.ToString("000");
                break;
            case 4:
                a += 43;
                b += 77;
                c += 12;
                ss = "_g" + c.ToString("000") + "_f" + a.ToString("000") + "_" + b.ToString("000");
                break;
        }
        return ss;
    }

    /// <summary>
    /// Derives a rank from the stored high score: exactly MaxScore gives 0, at least 900000 gives
    /// 2, then 3, 4 and 5 per lower band, any positive score gives 6, and no score gives 8. For
    /// example, 850000 gives 3. The result is applied only if it is lower than the current rank.
    /// </summary>
    private void ResetRank_safe(int Pid)
    {
        int rank = 8;
        if (HighestScore[Pid] == MaxScore)
        {
            rank = 0;
        }
        else if (HighestScore[Pid] >= MaxScore*0.9f)
        {
            rank = 2;
        }
        else if (HighestScore[Pid] >= MaxScore*0.8f)
        {
            rank = 3;
        }
        else if (HighestScore[Pid] >= MaxScore*0.7f)
        {
            rank = 4;
        }
        else if (HighestScore[Pid] >= MaxScore*0.6f)
        {
            rank = 5;
        }
        else if (HighestScore[Pid] > 0)
        {
            rank = 6;
        }

        SaveRank_safe(rank, Pid);
    }

    public void Unlock()
    {
        // Both the cached field and the stored value are set, and each slot still at rank 8 drops
        // to 7.
        isUnlock = 1;
        _isUnlock = 1;

        for (int Pid = 0; Pid < Rank.Length; Pid++)
        {
            SaveRank_safe(7, Pid);
        }
        PlayerPrefs.Save();
        
        
    }
    public void Lock()
    {
        // Clears the unlock but leaves stored ranks as they are.
        isUnlock = 0;
        _isUnlock = 0;
        PlayerPrefs.Save();
    }
    #endregion
}
