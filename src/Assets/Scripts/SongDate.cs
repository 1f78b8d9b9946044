/*
 * Keeps one song slot's metadata and per-stage results in memory and persists them through Unity
 * PlayerPrefs, under keys that start with "SongDate_" plus the song ID. Per-stage keys use a stage
 * index of stage + (chapter - 1) * 100, with chapter and stage read from GameDate. The DateInitial
 * overloads fill the fields from a path, a name or a track object. They then either wipe and
 * rewrite every key of the slot (SongDateInitialSave) or rewrite only the basic metadata
 * (ResetBasisInfo). SongDateLoad reads a slot back from a text file and PlayerPrefs, falls back to
 * DateReset when no usable path is found, and otherwise loads the current stage through
 * StageDateLoad. Note patterns are stored separately as comma-joined strings keyed by chapter,
 * song, stage and difficulty, and are copied into GameDate's shared lists when loaded.
 */
#define RELEASE
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

using System.IO;
using System.Globalization;

public class SongDate
{
	/// <summary>
	/// Empty means no song in this slot: SongDateLoad only loads the rest of the slot when the path
	/// has more than one character, and otherwise calls DateReset.
	/// </summary>
	public string SongPath = string.Empty;
	/// <summary>
	/// DateReset assigns this same expression again when it clears the slot.
	/// </summary>
	public string SongName = DialogDate.GetProcessDates(0, 42);
	public string Album = string.Empty;
	public string Artist = string.Empty;
	
	/// <summary>
	/// MaxStage and MaxChapter bound the loops in SongDateInitialSave, SongDateRemove and
	/// RemoveAllNoteList. With 3 chapters and 6 stages, those loops cover stage indexes 0-5,
	/// 100-105 and 200-205.
	/// </summary>
	private int MaxStage = 6;
	private int MaxChapter = 3;
	/// <summary>
	/// Each per-difficulty array below has five entries, indexed 0-4 by the Diff arguments of the
	/// save methods. Rank defaults to 7 here, in DateReset and as the load fallback in
	/// StageDateLoad.
	/// </summary>
	public int[] Rank = new int[5]{7,7,7,7,7};
	public float[] CP = new float[5];
	public float[] Star = new float[5];
	/// <summary>
	/// UseTimeMode defaults to 1, both here and when a key is missing in StageDateLoad.
	/// </summary>
	public int[] UseTimeMode = new int[5]{1,1,1,1,1};
	/// <summary>
	/// Per-difficulty time values for the current stage; StageDateLoad falls back to Length when a
	/// stored value is missing.
	/// </summary>
	public float[] StageTimeSetValue = new float[5];

	public float Length;
	/// <summary>
	/// Song-level counterpart of StageTimeSetValue; the track-based DateInitial overloads start it
	/// at Length.
	/// </summary>
	public float TimeSetValue;
	public float ReadyEndTime;
	public float QuietTime;
	public float BPM;
	public float MusicStartPos;
	/// <summary>
	/// Stored per stage. DateInitial sets it to 3 and DateReset sets it to 0, and
	/// SongDateInitialSave copies the value to every stage.
	/// </summary>
	public int UnlockDiff;

	public SongDate()
	{
	}

	/// <summary>
	/// Name-only overload: it never touches Length, ReadyEndTime, QuietTime or TimeSetValue, so
	/// they keep whatever the object held. isReSetPath false resets all progress and rewrites the
	/// whole slot; true rewrites only the metadata keys and keeps stored stage results.
	/// </summary>
	public void DateInitial (string path,string songName, int SongID, bool isReSetPath)
	{

			SongPath = path;
			SongName = songName;
			Album = string.Empty;
			Artist = string.Empty;
			// Unlike the track overloads, this leaves every stage time at 0 rather than at the
			// song length.
			StageTimeSetValue = new float[5];
		if(!isReSetPath)
		{
			UnlockDiff = 3;
			BPM = 0;
			MusicStartPos = 0;

			Rank = new int[5]{7,7,7,7,7};
			CP = new float[5];
			Star = new float[5];
			UseTimeMode = new int[5]{1,1,1,1,1};
			// Writes these defaults to all 18 stage indexes, deletes BPM, start position and
			// per-stage time keys, and removes stored note patterns.
			SongDateInitialSave (SongID);
		}
		else
		{
			// Only the metadata keys are rewritten. The in-memory Rank, CP, Star and UseTimeMode
			// arrays are not reset in this branch.
			ResetBasisInfo(SongID);
		}
	}
	
	/// <summary>
	/// Track overload: copies title, album, artist and duration, then starts the song time value
	/// and all five stage time values at the full duration.
	/// </summary>
	public void DateInitial (string path,MediaPlayerTrack Mytrack, int SongID, bool isReSetPath)
	{
			
			SongPath = path;
			SongName = Mytrack.title;
			Album = Mytrack.album;
			Artist = Mytrack.artist;
			Length = Mytrack.duration;
			ReadyEndTime = 0;
			QuietTime = 0;
			TimeSetValue = Length;
			StageTimeSetValue = new float[5]{Length,Length,Length,Length,Length};

		if(!isReSetPath)
		{
			UnlockDiff = 3;
			BPM = 0;
			MusicStartPos = 0;
			
			Rank = new int[5]{7,7,7,7,7};
			CP = new float[5];
			Star = new float[5];
			UseTimeMode = new int[5]{1,1,1,1,1};
			SongDateInitialSave (SongID);
		}else
		{
			ResetBasisInfo(SongID);
		}
	}
	/// <summary>
	/// Same as the overload above, then syncs the slot picture: a texture is written as a JPG, and
	/// null deletes any earlier picture for this ID.
	/// </summary>
	public void DateInitial (string path,MediaPlayerTrack Mytrack, int SongID,Texture2D photoTex, bool isReSetPath)
	{
		
		SongPath = path;
		SongName = Mytrack.title;
		Album = Mytrack.album;
		Artist = Mytrack.artist;
		Length = Mytrack.duration;
		ReadyEndTime = 0;
		QuietTime = 0;
		TimeSetValue = Length;
		StageTimeSetValue = new float[5]{Length,Length,Length,Length,Length};
		if(!isReSetPath)
		{
			UnlockDiff = 3;
			BPM = 0;
			MusicStartPos = 0;

			Rank = new int[5]{7,7,7,7,7};
			CP = new float[5];
			Star = new float[5];
			UseTimeMode = new int[5]{1,1,1,1,1};
			SongDateInitialSave (SongID);
		}else
		{
			ResetBasisInfo(SongID);
		}

		if(photoTex != null)
		{
			SaveSongPicture(SongID,photoTex);
		}
		else
		{
			DelSongPicture(SongID);
		}
	}

	/// <summary>
	/// SongTrack variant of the MediaPlayerTrack overload, reading Songname, Album, Artist and
	/// SongTime instead.
	/// </summary>
	public void DateInitial (string path,SongTrack Mytrack, int SongID, bool isReSetPath)
	{
			
			SongPath = path;
			SongName = Mytrack.Songname;
			Album = Mytrack.Album;
			Artist = Mytrack.Artist;
			Length = Mytrack.SongTime;
			ReadyEndTime = 0;
			QuietTime = 0;
			TimeSetValue = Length;
			StageTimeSetValue = new float[5]{Length,Length,Length,Length,Length};

		if(!isReSetPath)
		{
			UnlockDiff = 3;
			BPM = 0;
			MusicStartPos = 0;
			
			Rank = new int[5]{7,7,7,7,7};
			CP = new float[5];
			Star = new float[5];
			UseTimeMode = new int[5]{1,1,1,1,1};
			SongDateInitialSave (SongID);
		}else
		{
			ResetBasisInfo(SongID);
		}
	}
	
	/// <summary>
	/// SongTrack variant that also saves or deletes the slot picture, as the MediaPlayerTrack
	/// picture overload does.
	/// </summary>
	public void DateInitial (string path,SongTrack Mytrack, int SongID,Texture2D photoTex, bool isReSetPath)
	{
		
			SongPath = path;
			SongName = Mytrack.Songname;
			Album = Mytrack.Album;
			Artist = Mytrack.Artist;
			Length = Mytrack.SongTime;
			ReadyEndTime = 0;
			QuietTime = 0;
			TimeSetValue = Length;
			StageTimeSetValue = new float[5]{Length,Length,Length,Length,Length};
		
		if(!isReSetPath)
		{
			UnlockDiff = 3;
			BPM = 0;
			MusicStartPos = 0;
			
			Rank = new int[5]{7,7,7,7,7};
			CP = new float[5];
			Star = new float[5];
			UseTimeMode = new int[5]{1,1,1,1,1};
			SongDateInitialSave (SongID);
		}else
		{
			ResetBasisInfo(SongID);
		}

		if(photoTex != null)
		{
			SaveSongPicture(SongID,photoTex);
		}
		else
		{
			DelSongPicture(SongID);
		}
	}
	/// <summary>
	/// DeleteFile first removes the text file and the four string keys, then this method writes
	/// them back together with the four time values. Per-stage results, BPM, MusicStartPos and note
	/// patterns stay as stored.
	/// </summary>
	void ResetBasisInfo(int SongID)
	{
		DeleteFile(Application.persistentDataPath, "SongDate_" + SongID, SongID);
		
		PlayerPrefs.SetString("SongDate_" + SongID + "_SongPath", SongPath);
		
		PlayerPrefs.SetString("SongDate_" + SongID + "_SongName", SongName);
		PlayerPrefs.SetString("SongDate_" + SongID + "_Artist",Artist);
		PlayerPrefs.SetString("SongDate_" + SongID + "_Album",Album);


		PlayerPrefs.SetFloat("SongDate_" + SongID + "_Length", Length);
		// These two keys have no underscore between the ID and the name. Every read and write of
		// them in this class uses this exact form, so changing it here alone would orphan the
		// stored values.
		PlayerPrefs.SetFloat("SongDate_" + SongID + "ReadyEndTime",ReadyEndTime);
		PlayerPrefs.SetFloat("SongDate_" + SongID + "QuietTime",QuietTime);
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_TimeSetValue", TimeSetValue);
		
		PlayerPrefs.Save ();
	}
	/// <summary>
	/// The file name pads the ID to at least two digits: ID 7 gives SongPic07.jpg and ID 123 gives
	/// SongPic123.jpg. Any exception returns false.
	/// </summary>
	public bool SaveSongPicture(int SongID,Texture2D photoTex)
	{
		bool isSave = false;
		
		string tempFile = Application.persistentDataPath + "/SongPic" + SongID.ToString("00") + ".jpg";
		
		try{
			// Encoding runs before the old file is deleted, so if encoding throws, the previous
			// picture is left on disk.
			byte[] bytes = photoTex.EncodeToJPG();
			
			if(System.IO.File.Exists(tempFile))
			{
				System.IO.File.Delete(tempFile);
			}
			
			System.IO.File.WriteAllBytes(tempFile,bytes);
			isSave = true;
			
		}catch(System.Exception)
		{
			isSave = false;
			Debug.Log("儲存失敗");
		}

		return isSave;
	}

	/// <summary>
	/// Returns true only when the file existed and was deleted; a missing file also returns false.
	/// </summary>
	public bool DelSongPicture(int SongID)
	{
		bool isDel = false;
		string tempFile = Application.persistentDataPath + "/SongPic" + SongID.ToString("00") + ".jpg";
		
		if(System.IO.File.Exists(tempFile))
		{
			try{
				System.IO.File.Delete(tempFile);
				isDel = true;
			}catch(System.Exception)
			{
				isDel = false;
				Debug.Log("刪除失敗");
			}
			
		}
		return isDel;
	}

	/// <summary>
	/// On iPhone this also deletes the song's wav copy, named with a three-digit ID (ID 5 gives
	/// Song005.wav). iPhone and Android delete the picture, and other platforms leave files alone.
	/// The fields are then cleared and the defaults written through SongDateInitialSave.
	/// </summary>
	public void DateReset(int SongID)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			FileInfo tempFile  = new FileInfo(Application.persistentDataPath + "/Song" + SongID.ToString("000") + ".wav");
			if(tempFile.Exists)
			{
				Debug.Log("DeletePath:" +SongPath);
				tempFile.Delete();
			}
			DelSongPicture(SongID);
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			DelSongPicture(SongID);
		}
		
		SongPath = string.Empty;
		SongName = DialogDate.GetProcessDates(0, 42);
		Artist = string.Empty;
		Album = string.Empty;
		Length = 0;
		ReadyEndTime = 0;
		QuietTime = 0;
		TimeSetValue = 0;
		// Note 0 here, while DateInitial uses 3. StageDateLoad reads stage index 0's value to
		// decide what new stages start with.
		UnlockDiff = 0;
		Rank = new int[5]{7,7,7,7,7};
		CP = new float[5];
		Star = new float[5];
		UseTimeMode = new int[5]{1,1,1,1,1};
		// Length was set to 0 above, so every stage time becomes 0.
		StageTimeSetValue =  new float[5]{Length,Length,Length,Length,Length};
		
		SongDateInitialSave (SongID);
	}
	
	/// <summary>
	/// Stores the value already placed in Rank[Diff], so callers set the array first. For example,
	/// chapter 2 stage 3 gives stage index 103. A Diff outside 0-4 throws from the array access.
	/// </summary>
	public void NewRankSave(int SongID, int Diff)
	{
		int Stage = GameDate.Stage + ((GameDate.chapter - 1) * 100);
		PlayerPrefs.SetInt("SongDate_" + SongID + "_ST" + Stage + "_Rank_" + Diff, Rank[Diff]);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Same stage-index rule as NewRankSave; CP[Diff] must be set before the call.
	/// </summary>
	public void NewCPSave(int SongID, int Diff)
	{
		int Stage = GameDate.Stage + ((GameDate.chapter - 1) * 100);
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_ST" + Stage + "_CP_" + Diff, CP[Diff]);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Same stage-index rule as NewRankSave; Star[Diff] must be set before the call.
	/// </summary>
	public void NewStarSave(int SongID,int Diff)
	{
		int Stage = GameDate.Stage + ((GameDate.chapter - 1) * 100);
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_ST" + Stage + "_Star_" + Diff, Star[Diff]);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Takes chapter and stage as arguments instead of reading GameDate. SongDateInitialSave resets
	/// these keys for difficulty indexes 1-5.
	/// </summary>
	public static void BasicStarSave(int chapter,int Stage,int SongID,int Diff,float StarV)
	{
		int tempstage = Stage + ((chapter - 1) * 100);
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_ST" + tempstage + "_BasicStar_" + Diff, StarV);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Returns 0 when nothing has been stored for that stage and difficulty.
	/// </summary>
	public static float BasicStarLoad(int chapter,int Stage,int SongID,int Diff)
	{
		int tempstage = Stage + ((chapter - 1) * 100);
		return PlayerPrefs.GetFloat("SongDate_" + SongID +"_ST" + tempstage + "_BasicStar_" + Diff,0);
	}

	public void NewUseTimeModeSave(int SongID, int Diff)
	{
		int Stage = GameDate.Stage + ((GameDate.chapter - 1) * 100);
		PlayerPrefs.SetInt("SongDate_" + SongID + "_ST" + Stage + "_UseTimeMode_" + Diff, UseTimeMode[Diff]);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The key has no underscore before the difficulty, as in "_TimeSetValue2". SongDateInitialSave
	/// deletes these keys, after which StageDateLoad falls back to Length.
	/// </summary>
	public void NewTimeSetValueSave(int SongID, float Value,int Diff)
	{
		int Stage = GameDate.Stage + ((GameDate.chapter - 1) * 100);
		StageTimeSetValue[Diff] = Value;
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_ST" + Stage + "_TimeSetValue"+Diff, StageTimeSetValue[Diff]);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// BPM and MusicStartPos are per song, not per stage. SongDateInitialSave deletes both keys,
	/// and SongDateLoad reads them back with a default of 0.
	/// </summary>
	public void BPMSave(int SongID, float bpm)
	{
		BPM = bpm;
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_BPM", BPM);
		PlayerPrefs.Save();
	}
	
	public void MusicStartPosSave(int SongID, float StartPos)
	{
		MusicStartPos = StartPos;
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_MusicStartPos", MusicStartPos);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The presence of this per-stage key marks a stage as initialized for StageDateLoad and
	/// SongDateRemove.
	/// </summary>
	public void UnlockDiffSave(int SongID)
	{
		int Stage = GameDate.Stage + ((GameDate.chapter - 1) * 100);
		PlayerPrefs.SetInt("SongDate_" + SongID + "_ST" + Stage + "_UnlockDiff", UnlockDiff);
		PlayerPrefs.Save();
	}

	public void LengthSave(int SongID)
	{
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_Length", Length);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Write-once: the value is stored only when nothing positive is stored yet and the current
	/// value is positive. Stored 0 and current 2.5 saves 2.5; stored 2.5 and current 3.0 leaves
	/// 2.5. ResetBasisInfo and SongDateInitialSave overwrite the key directly.
	/// </summary>
	public void ReadyEndTimeSave(int SongID)
	{
		float temp = PlayerPrefs.GetFloat("SongDate_" + SongID + "ReadyEndTime", 0);
		if (temp <= 0 && ReadyEndTime > 0) 
		{
			PlayerPrefs.SetFloat("SongDate_" + SongID + "ReadyEndTime", ReadyEndTime);
			PlayerPrefs.Save();
			Debug.Log("ReadyEndTimeSave:"+ReadyEndTime);
		}
	}

	/// <summary>
	/// Same write-once rule as ReadyEndTimeSave, applied to QuietTime.
	/// </summary>
	public void QuietTimeSave(int SongID)
	{
		float temp = PlayerPrefs.GetFloat("SongDate_" + SongID + "QuietTime",0);
		if (temp <= 0 && QuietTime > 0) 
		{
			PlayerPrefs.SetFloat("SongDate_" + SongID + "QuietTime",QuietTime);
			PlayerPrefs.Save();
			Debug.Log("QuietTimeSave:"+QuietTime);
		}
	}
	
	/// <summary>
	/// Song-level value; the per-stage, per-difficulty values go through NewTimeSetValueSave.
	/// </summary>
	public void TimeSetValueSave(int SongID, float Value)
	{
		TimeSetValue = Value;
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_TimeSetValue", TimeSetValue);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Rewrites the whole slot from the current fields. It writes metadata, then copies the Rank,
	/// CP, Star, UseTimeMode and UnlockDiff values to every stage index, and deletes the per-stage
	/// time, BPM and start position keys. It then saves and removes all note patterns for the song.
	/// </summary>
	public void SongDateInitialSave(int SongID)
	{
		DeleteFile(Application.persistentDataPath, "SongDate_" + SongID, SongID);
		
		PlayerPrefs.SetString("SongDate_" + SongID + "_SongPath", SongPath);
		
		PlayerPrefs.SetString("SongDate_" + SongID + "_SongName", SongName);
		PlayerPrefs.SetString("SongDate_" + SongID + "_Artist",Artist);
		PlayerPrefs.SetString("SongDate_" + SongID + "_Album",Album);

		PlayerPrefs.SetFloat("SongDate_" + SongID + "_Length", Length);
		PlayerPrefs.SetFloat("SongDate_" + SongID + "ReadyEndTime",ReadyEndTime);
		PlayerPrefs.SetFloat("SongDate_" + SongID + "QuietTime",QuietTime);
		PlayerPrefs.SetFloat("SongDate_" + SongID + "_TimeSetValue", TimeSetValue);
		
		// i runs over chapters as 0-2, so j + i * 100 matches stage + (chapter - 1) * 100 for
		// chapters 1-3: 3 × 6 = 18 stage indexes, each with five difficulties.
		for (int i = 0; i < MaxChapter; i++)
		{
			for (int j = 0; j < MaxStage; j++)
			{
				int temp = 0;
				temp = j + (i * 100);
				for (int k = 0; k < 5;k++)
				{
					PlayerPrefs.SetInt("SongDate_" + SongID + "_ST" + temp+ "_Rank_" + k, Rank[k]);
					PlayerPrefs.SetFloat("SongDate_" + SongID + "_ST" + temp + "_CP_" + k, CP[k]);
					PlayerPrefs.SetFloat("SongDate_" + SongID + "_ST" + temp + "_Star_" + k, Star[k]);
					PlayerPrefs.SetInt("SongDate_" + SongID + "_ST" + temp + "_UseTimeMode_" + k, UseTimeMode [k]);
					// This key uses k + 1, so indexes 1-5 are reset, while the other keys in this
					// loop use 0-4.
					PlayerPrefs.SetFloat("SongDate_" + SongID + "_ST" + temp + "_BasicStar_" + (k+1)	, 0);
					PlayerPrefs.DeleteKey("SongDate_" + SongID + "_ST" + temp + "_TimeSetValue" + k);
				}

				// Writing UnlockDiff for every stage marks them all as initialized, so
				// StageDateLoad will not run StageDateInitSave for them.
				PlayerPrefs.SetInt("SongDate_" + SongID + "_ST" + temp + "_UnlockDiff", UnlockDiff);
			}
		}
		

		
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_BPM");
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_MusicStartPos");
		PlayerPrefs.Save ();
		// Removes note patterns for chapters 1-3, stages 0-5 and difficulties 1-5.
		RemoveAllNoteList (SongID);

	}

	public void SongDateLoad(int SongID)
	{
		// Cleared first so that a slot with no file and no stored path falls into DateReset below.
		SongPath = string.Empty;
		
		ArrayList tempAL = LoadFile(Application.persistentDataPath, "SongDate_" + SongID);
		if (tempAL != null)
		{
			if (tempAL.Count > 0)
				SongPath = tempAL [0] as string;
			if (tempAL.Count > 1)
				SongName = tempAL [1] as string;
			else
				SongName = string.Empty;
			if (tempAL.Count > 2)
				Artist = tempAL [2] as string;
			else
				Artist = string.Empty;
			if (tempAL.Count > 3)
				Album = tempAL [3] as string;
			else
				Album = string.Empty;
		}
		
		
		// The path needs more than one character, while the name, artist and album below only need
		// to be non-empty.
		if(PlayerPrefs.GetString("SongDate_" + SongID + "_SongPath", string.Empty).Length > 1)
		{
			SongPath = PlayerPrefs.GetString("SongDate_" + SongID + "_SongPath", string.Empty);	
		}
		
		if(PlayerPrefs.GetString("SongDate_" + SongID + "_SongName",string.Empty).Length > 0)
		{
			SongName = PlayerPrefs.GetString("SongDate_" + SongID + "_SongName",string.Empty);	
		}
		if(PlayerPrefs.GetString("SongDate_" + SongID + "_Artist",string.Empty).Length > 0)
		{
			Artist = PlayerPrefs.GetString("SongDate_" + SongID + "_Artist",string.Empty);	
		}
		if(PlayerPrefs.GetString("SongDate_" + SongID + "_Album",string.Empty).Length > 0)
		{
			Album = PlayerPrefs.GetString("SongDate_" + SongID + "_Album",string.Empty);	
		}
		
		// Length is loaded before StageDateLoad, which uses it as the fallback for missing stage
		// times.
		if (SongPath.Length > 1)
		{
			Length = PlayerPrefs.GetFloat("SongDate_" + SongID + "_Length", 0);
			ReadyEndTime = PlayerPrefs.GetFloat("SongDate_" + SongID + "ReadyEndTime",0);
			QuietTime = PlayerPrefs.GetFloat("SongDate_" + SongID + "QuietTime", 0);
			TimeSetValue = PlayerPrefs.GetFloat("SongDate_" + SongID + "_TimeSetValue", 0);
			BPM = PlayerPrefs.GetFloat("SongDate_" + SongID + "_BPM", 0);
			MusicStartPos = PlayerPrefs.GetFloat("SongDate_" + SongID + "_MusicStartPos", 0);
			
			StageDateLoad(SongID);
		}
		else
		{
			// DateReset rewrites every key of the slot, and on iPhone and Android it also deletes
			// the slot's files.
			DateReset(SongID);
		}
	}

	/// <summary>
	/// A missing UnlockDiff key (read as the -1 default) means the current stage was never set up.
	/// It is initialized first, unlocked at 3 if stage index 0 has an UnlockDiff above 0, or at 0
	/// otherwise. The five difficulty entries are then loaded, with Rank 7, UseTimeMode 1 and stage
	/// time Length as defaults.
	/// </summary>
	public void StageDateLoad(int SongID)
	{
		int Stage = GameDate.Stage + ((GameDate.chapter - 1) * 100);

		if(PlayerPrefs.GetInt("SongDate_" + SongID + "_ST" + Stage + "_UnlockDiff", -1) < 0)
		{

			// "_ST0" is stage index 0, which is chapter 1, stage 0.
			if(PlayerPrefs.GetInt("SongDate_" + SongID + "_ST0" + "_UnlockDiff", 0) > 0)
			{
				StageDateInitSave(SongID,3);
			}
			else
			{
				StageDateInitSave(SongID,0);
			}
		}
		
		for (int i = 0; i < 5; i++) 
		{
			Rank [i] = PlayerPrefs.GetInt ("SongDate_" + SongID + "_ST" + Stage + "_Rank_" + i, 7);
			CP[i] = PlayerPrefs.GetFloat ("SongDate_" + SongID + "_ST" + Stage + "_CP_" + i, 0);
			Star[i] = PlayerPrefs.GetFloat ("SongDate_" + SongID + "_ST" + Stage + "_Star_" + i, 0);
			UseTimeMode [i] = PlayerPrefs.GetInt ("SongDate_" + SongID + "_ST" + Stage + "_UseTimeMode_" + i, 1);
			StageTimeSetValue [i] = PlayerPrefs.GetFloat ("SongDate_" + SongID + "_ST" + Stage + "_TimeSetValue"+i, Length);
		}
		// Read after any initialization above, so the fallback of 0 is only used if the key was
		// deleted between the two reads.
		UnlockDiff = PlayerPrefs.GetInt("SongDate_" + SongID + "_ST" + Stage + "_UnlockDiff", 0);

	}

	/// <summary>
	/// Writes default results for the current stage only. Stage times start at the current Length,
	/// so Length must already be loaded. The UseStageLv keys are written here and deleted in
	/// SongDateRemove, and nothing else in this class reads them.
	/// </summary>
	private void  StageDateInitSave(int SongID,int _UnlockDiff)
	{
		int Stage = GameDate.Stage + ((GameDate.chapter - 1) * 100);
		for (int i = 0; i < 5; i++) 
		{
			PlayerPrefs.SetInt ("SongDate_" + SongID + "_ST" +Stage + "_Rank_" + i, 7);
			PlayerPrefs.SetFloat("SongDate_" + SongID + "_ST" + Stage + "_CP_" + i, 0);
			PlayerPrefs.SetFloat ("SongDate_" + SongID + "_ST" + Stage + "_Star_" + i, 0);
			PlayerPrefs.SetInt ("SongDate_" + SongID + "_ST" + Stage + "_UseTimeMode_" + i, 1);
			PlayerPrefs.SetFloat ("SongDate_" + SongID + "_ST" + Stage + "_TimeSetValue"+i, Length);
			PlayerPrefs.SetInt ("SongDate_" + SongID + "_ST" + Stage + "_UseStageLv_"+i, 0);
		}
		
		PlayerPrefs.SetInt("SongDate_" + SongID + "_ST" + Stage + "_UnlockDiff", _UnlockDiff);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Deletes the text file, the metadata keys, the per-stage keys of initialized stages, the
	/// iPhone wav copy (ID padded to three digits) and all note patterns for the song.
	/// </summary>
	public void SongDateRemove(int SongID)
	{
		DeleteFile(Application.persistentDataPath, "SongDate_" + SongID, SongID);
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_SongPath");
		
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_SongName");
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_Artist");
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_Album");
		
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_Length");
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "ReadyEndTime");
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "QuietTime");
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_TimeSetValue");
		
		for (int i = 0; i < MaxChapter; i++)
		{
			for (int j = 0; j < MaxStage; j++)
			{

				int Stage = j + (i * 100);
				// Stages without an UnlockDiff key are skipped, because StageDateInitSave and
				// SongDateInitialSave write that key together with the other per-stage keys.
				if(PlayerPrefs.GetInt("SongDate_" + SongID + "_ST" + Stage + "_UnlockDiff", -1)< 0)
				{
					continue;
				}
				PlayerPrefs.DeleteKey("SongDate_" + SongID + "_ST" + Stage + "_UnlockDiff");
				for (int k = 0; k < 5; k++) 
				{
					PlayerPrefs.DeleteKey ("SongDate_" + SongID + "_ST" + Stage + "_Rank_" + k);
					PlayerPrefs.DeleteKey ("SongDate_" + SongID + "_ST" + Stage + "_CP_" + k);
					PlayerPrefs.DeleteKey ("SongDate_" + SongID + "_ST" + Stage + "_Star_" + k);
					PlayerPrefs.DeleteKey ("SongDate_" + SongID + "_ST" + Stage + "_UseTimeMode_" + k);
					PlayerPrefs.DeleteKey ("SongDate_" + SongID + "_ST" + Stage + "_TimeSetValue"+k);
					PlayerPrefs.DeleteKey ("SongDate_" + SongID + "_ST" + Stage + "_UseStageLv_"+k);
				}
			}
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			FileInfo tempFile = new FileInfo(Application.persistentDataPath + "/Song" + SongID.ToString("000") + ".wav");
			if(tempFile.Exists)
			{
				Debug.Log("DeletePath:" +SongPath);
				tempFile.Delete();
			}
		} 
		RemoveAllNoteList(SongID);
	}







	/// <summary>
	/// Writes each string as its own line to path//name. An existing file is appended to rather
	/// than replaced, so repeated calls add lines.
	/// </summary>
	void CreateFile(string path, string name, string[] info)
	{
		StreamWriter sw;
		FileInfo t = new FileInfo(path + "//" + name);
		if (!t.Exists)
		{
			sw = t.CreateText();
		}
		else
		{
			sw = t.AppendText();
		}
		for (int i = 0; i < info.Length; i++)
		{
			sw.WriteLine(info[i]);
		}
		sw.Close();
		sw.Dispose();
	}
	
	/// <summary>
	/// Single-line form of the method above, with the same append behaviour.
	/// </summary>
	void CreateFile(string path, string name, string info)
	{
		StreamWriter sw;
		FileInfo t = new FileInfo(path + "//" + name);
		if (!t.Exists)
		{
			sw = t.CreateText();
		}
		else
		{
			sw = t.AppendText();
		}
		sw.WriteLine(info);
		sw.Close();
		sw.Dispose();
	}
	
	/// <summary>
	/// Besides the file, this always removes the four string keys, so every caller must write them
	/// again if it wants them kept.
	/// </summary>
	void DeleteFile(string path, string name, int SongID)
	{
		FileInfo tempFile = new FileInfo(path + "//" + name);
		if(tempFile.Exists)
		{
			tempFile.Delete();
		}

		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_SongPath");
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_SongName");
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_Artist");
		PlayerPrefs.DeleteKey("SongDate_" + SongID + "_Album");
	}

	
	/// <summary>
	/// Returns null when the file is missing or cannot be opened; otherwise it returns each line as
	/// a string, in order. An empty file gives an empty list.
	/// </summary>
	ArrayList LoadFile(string path, string name)
	{
		if (File.Exists(path + "//" + name))
		{
			StreamReader sr = null;
			try 
			{
				sr = File.OpenText(path + "//" + name);
			}
			catch(System.Exception) 
			{
				return null;
			}
			
			string inputString;
			ArrayList tempAL = new ArrayList();
			while (true)
			{
				inputString = sr.ReadLine();
				if (inputString == null)
				{
					break;
				}
				else
				{
					tempAL.Add(inputString);
				}
			}
			sr.Close();
			sr.Dispose();
			return tempAL;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Serializes GameDate's four note lists and stores them with the scene mode level, a 1/0
	/// download flag and the pattern ID. The key takes the song from GameDate.SongID, not from an
	/// argument, and uses the raw stage, not the ×100 index. For example, chapter 1, song 4, stage
	/// 2, difficulty 3 gives "NoteList_C1_Song4_ST2_Lv0_Diff3".
	/// </summary>
	public void SaveNoteList(int chapter, int Stage, int Difficulty, int sceneModeLv, bool isdownload,string PatternId)
	{
		string tempNoteList = ListFloatToString(GameDate.NoteList);
		string tempNotePosList = ListFloatToString(GameDate.NotePosList);
		string tempNoteTypeList = ListIntToString(GameDate.NoteTypeList);
		string tempNoteValueList = ListFloatToString(GameDate.NoteValueList);
		PlayerPrefs.SetString("NoteList_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage + "_Lv0" + "_Diff" + Difficulty, tempNoteList);
		PlayerPrefs.SetString("NotePosList_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, tempNotePosList);
		PlayerPrefs.SetString("NoteTypeList_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, tempNoteTypeList);
		PlayerPrefs.SetString("NoteValueList_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, tempNoteValueList);
		PlayerPrefs.SetInt("SceneModeLv_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, sceneModeLv);
		if(isdownload)
		{
			PlayerPrefs.SetInt("isdownload_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, 1);
		}
		else
		{
			PlayerPrefs.SetInt("isdownload_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, 0);
		}
		PlayerPrefs.SetString("PatternId_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, PatternId);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Reads all seven stored values with empty or 0 defaults and hands them to
	/// PatternInputToGameDate. Returns true only when the four lists parse to the same non-zero
	/// count.
	/// </summary>
	public bool LoadNoteList(int chapter, int Stage, int Difficulty)
	{
		bool temp = false;
		string tempNoteList = PlayerPrefs.GetString("NoteList_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, string.Empty);
		string tempNotePosList = PlayerPrefs.GetString("NotePosList_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, string.Empty);
		string tempNoteTypeList = PlayerPrefs.GetString("NoteTypeList_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, string.Empty);
		string tempNoteValueList = PlayerPrefs.GetString("NoteValueList_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, string.Empty);
		int tempModeLv = PlayerPrefs.GetInt("SceneModeLv_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, 0);
		int tempisdownload = PlayerPrefs.GetInt("isdownload_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage+ "_Lv0" + "_Diff" + Difficulty, 0);
		string tempPatternId = PlayerPrefs.GetString("PatternId_C" + chapter + "_Song"+ GameDate.SongID  + "_ST" + Stage  + "_Lv0" + "_Diff" + Difficulty, string.Empty);

		temp = PatternInputToGameDate(tempNoteList, tempNotePosList, tempNoteTypeList, tempNoteValueList, tempModeLv, tempisdownload,tempPatternId);

		return temp;
	}

	/// <summary>
	/// If any string is empty, GameDate is left untouched and false is returned. If all are
	/// present, the lists are replaced first; a count mismatch then clears all four, so GameDate
	/// never keeps lists of unequal length from this method.
	/// </summary>
	bool PatternInputToGameDate(string NoteList_String,string NotePosList_String,string NoteTypeList_String,string NoteValueList_String,int sceneModeLv, int isdownload,string PatternId)
	{
		bool isOK = false;
		if (NoteList_String != string.Empty && NotePosList_String != string.Empty && NoteTypeList_String != string.Empty && NoteValueList_String != string.Empty) 
		{
			GameDate.NoteList = StringToListFloat(NoteList_String);
			GameDate.NotePosList = StringToListFloat(NotePosList_String);
			GameDate.NoteTypeList = StringToListInt(NoteTypeList_String);
			GameDate.NoteValueList = StringToListFloat(NoteValueList_String);
			if (GameDate.NoteList.Count > 0 && GameDate.NoteList.Count == GameDate.NotePosList.Count && GameDate.NoteList.Count == GameDate.NoteTypeList.Count && GameDate.NoteList.Count == GameDate.NoteValueList.Count) 
			{
				GameDate.SceneModeLv = sceneModeLv;
				isOK = true;
				if(isdownload == 0)
				{
					GameDate.Patternisdownload = false;
				}
				else
				{
					GameDate.Patternisdownload = true;
				}
				GameDate.PatternId = PatternId;
			}
			else 
			{
				GameDate.NoteList.Clear ();
				GameDate.NotePosList.Clear ();
				GameDate.NoteTypeList.Clear ();
				GameDate.NoteValueList.Clear ();
				Debug.Log ("NoteList:" + NoteList_String);
				Debug.Log ("NotePosList:" + NotePosList_String);
				Debug.Log ("NoteTypeList:" + NoteTypeList_String);
				Debug.Log ("NoteValueList:" + NoteValueList_String);
				
				Debug.Log ("LoadFailure");
			}
		}
		return isOK;
	}

	/// <summary>
	/// Returns the four parsed lists in the order times, positions, types and values, or an empty
	/// ArrayList when the stored pattern is missing or inconsistent. GameDate is not changed.
	/// </summary>
	public static ArrayList GetPattern(int chapter, int SongID, int stage, int Diff)
	{
		ArrayList allPatternList = new ArrayList();
		string tempNoteList = PlayerPrefs.GetString("NoteList_C" + chapter + "_Song"+ SongID  + "_ST" +stage+ "_Lv0_Diff" + Diff, string.Empty);
		string tempNotePosList = PlayerPrefs.GetString("NotePosList_C" + chapter + "_Song"+ SongID  + "_ST" +stage+ "_Lv0_Diff" + Diff, string.Empty);
		string tempNoteTypeList = PlayerPrefs.GetString("NoteTypeList_C" + chapter + "_Song"+ SongID  + "_ST" +stage+ "_Lv0_Diff" + Diff, string.Empty);
		string tempNoteValueList = PlayerPrefs.GetString("NoteValueList_C" + chapter + "_Song"+ SongID  + "_ST" +stage+ "_Lv0_Diff" + Diff, string.Empty);
		allPatternList = PatternInputTo(tempNoteList, tempNotePosList, tempNoteTypeList, tempNoteValueList);
		return allPatternList;
	}
	
	static ArrayList PatternInputTo(string NoteList_String,string NotePosList_String,string NoteTypeList_String,string NoteValueList_String)
	{
		ArrayList OkPatternList = new ArrayList();
		if (NoteList_String != string.Empty && NotePosList_String != string.Empty && NoteTypeList_String != string.Empty && NoteValueList_String != string.Empty) 
		{
			List<float> tempList = StringToListFloat(NoteList_String);
			List<float> tempPosList = StringToListFloat(NotePosList_String);
			
			List<int> tempTypeList = StringToListInt(NoteTypeList_String);
			List<float> tempValueList = StringToListFloat(NoteValueList_String);
			if (tempList.Count > 0 && tempList.Count == tempPosList.Count && tempList.Count == tempTypeList.Count && tempList.Count == tempValueList.Count) 
			{
				OkPatternList.Add(tempList);
				OkPatternList.Add(tempPosList);
				OkPatternList.Add(tempTypeList);
				OkPatternList.Add(tempValueList);
			}
			else 
			{

				Debug.Log ("NoteList:" + NoteList_String);
				Debug.Log ("NotePosList:" + NotePosList_String);
				Debug.Log ("NoteTypeList:" + NoteTypeList_String);
				Debug.Log ("NoteValueList:" + NoteValueList_String);
			}
		}
		return OkPatternList;
	}

	/// <summary>
	/// Validates the pattern for GameDate's current chapter, song, stage and difficulty without
	/// loading it into GameDate.
	/// </summary>
	public bool CheckNoteList()
	{
		string tempNoteList = PlayerPrefs.GetString("NoteList_C" + GameDate.chapter + "_Song"+ GameDate.SongID   + "_ST" + GameDate.Stage   + "_Lv0" + "_Diff" + GameDate.Difficulty, string.Empty);
		string tempNotePosList = PlayerPrefs.GetString("NotePosList_C" + GameDate.chapter + "_Song"+ GameDate.SongID   + "_ST" + GameDate.Stage   + "_Lv0" + "_Diff" + GameDate.Difficulty, string.Empty);
		string tempNoteTypeList = PlayerPrefs.GetString("NoteTypeList_C" + GameDate.chapter + "_Song"+ GameDate.SongID  + "_ST" + GameDate.Stage  + "_Lv0" + "_Diff" + GameDate.Difficulty, string.Empty);
		string tempNoteValueList = PlayerPrefs.GetString("NoteValueList_C" + GameDate.chapter + "_Song"+ GameDate.SongID  + "_ST" + GameDate.Stage  + "_Lv0" + "_Diff" + GameDate.Difficulty, string.Empty);
		if (tempNoteList != string.Empty && tempNotePosList != string.Empty && tempNoteTypeList != string.Empty && tempNoteValueList != string.Empty) 
		{
			List<float> tempList = StringToListFloat(tempNoteList);
			List<float> tempPosList = StringToListFloat(tempNotePosList);
			List<int> tempTypeList = StringToListInt(tempNoteTypeList);
			List<float> tempValueList = StringToListFloat(tempNoteValueList);
			if (tempList.Count > 0 && tempList.Count == tempPosList.Count && tempList.Count == tempTypeList.Count && tempList.Count == tempValueList.Count) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	/// <summary>
	/// Same check, but with the caller's song and difficulty and GameDate's chapter and stage.
	/// </summary>
	public bool CheckNoteList(int SongID, int Diff)
	{
		string tempNoteList = PlayerPrefs.GetString("NoteList_C" + GameDate.chapter + "_Song"+ SongID   + "_ST" + GameDate.Stage   + "_Lv0" + "_Diff" + Diff, string.Empty);
		string tempNotePosList = PlayerPrefs.GetString("NotePosList_C" + GameDate.chapter + "_Song"+ SongID  + "_ST" + GameDate.Stage  + "_Lv0" + "_Diff" + Diff, string.Empty);
		string tempNoteTypeList = PlayerPrefs.GetString("NoteTypeList_C" + GameDate.chapter + "_Song"+ SongID + "_ST" + GameDate.Stage +"_Lv0" + "_Diff" + Diff, string.Empty);
		string tempNoteValueList = PlayerPrefs.GetString("NoteValueList_C" + GameDate.chapter + "_Song"+ SongID+ "_ST" + GameDate.Stage + "_Lv0" + "_Diff" + Diff, string.Empty);
		if (tempNoteList != string.Empty && tempNotePosList != string.Empty && tempNoteTypeList != string.Empty && tempNoteValueList != string.Empty)
		{
			List<float> tempList = StringToListFloat(tempNoteList);
			List<float> tempPosList = StringToListFloat(tempNotePosList);
			List<int> tempTypeList = StringToListInt(tempNoteTypeList);
			List<float> tempValueList = StringToListFloat(tempNoteValueList);
			if (tempList.Count > 0 && tempList.Count == tempPosList.Count && tempList.Count == tempTypeList.Count && tempList.Count == tempValueList.Count) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}


	/// <summary>
	/// Returns 0 when the pattern is missing or inconsistent, 1 when it is valid with the download
	/// flag 0, and 2 when it is valid and marked as downloaded.
	/// </summary>
	public static int CheckNoteList(int chapter, int SongID, int Stage, int Diff)
	{
		string tempNoteList = PlayerPrefs.GetString("NoteList_C" + chapter + "_Song"+ SongID+ "_ST" + Stage + "_Lv0" + "_Diff" + Diff, string.Empty);
		string tempNotePosList = PlayerPrefs.GetString("NotePosList_C" + chapter + "_Song"+ SongID+ "_ST" + Stage  + "_Lv0" + "_Diff" + Diff, string.Empty);
		string tempNoteTypeList = PlayerPrefs.GetString("NoteTypeList_C" + chapter + "_Song"+ SongID+ "_ST" + Stage  + "_Lv0" + "_Diff" + Diff, string.Empty);
		string tempNoteValueList = PlayerPrefs.GetString("NoteValueList_C" + chapter + "_Song"+ SongID+ "_ST" + Stage  + "_Lv0" + "_Diff" + Diff, string.Empty);
		if (tempNoteList != string.Empty && tempNotePosList != string.Empty && tempNoteTypeList != string.Empty && tempNoteValueList != string.Empty) 
		{
			List<float> tempList = StringToListFloat(tempNoteList);
			List<float> tempPosList = StringToListFloat(tempNotePosList);
			List<int> tempTypeList = StringToListInt(tempNoteTypeList);
			List<float> tempValueList = StringToListFloat(tempNoteValueList);
			if (tempList.Count > 0 && tempList.Count == tempPosList.Count && tempList.Count == tempTypeList.Count && tempList.Count == tempValueList.Count) 
			{

				int tempisdownload = PlayerPrefs.GetInt("isdownload_C" + chapter + "_Song"+ SongID+ "_ST" + Stage+ "_Lv0" + "_Diff" + Diff, 0);
				if(tempisdownload == 0)
				{
					return 1;
				}
				else
				{
					return 2;
				}
			} 
			else
			{
				return 0;
			}
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Deletes only the four list keys for the current GameDate selection. The check methods then
	/// report no pattern, because they look only at these four keys.
	/// </summary>
	public void RemoveNoteList()
	{
		PlayerPrefs.DeleteKey ("NoteList_C" + GameDate.chapter + "_Song"+ GameDate.SongID  + "_ST" + GameDate.Stage  + "_Lv0" + "_Diff" + GameDate.Difficulty);
		PlayerPrefs.DeleteKey ("NotePosList_C" + GameDate.chapter + "_Song"+ GameDate.SongID + "_ST" + GameDate.Stage  + "_Lv0" + "_Diff" + GameDate.Difficulty);
		PlayerPrefs.DeleteKey ("NoteTypeList_C" + GameDate.chapter + "_Song"+ GameDate.SongID + "_ST" + GameDate.Stage  + "_Lv0" + "_Diff" + GameDate.Difficulty);
		PlayerPrefs.DeleteKey ("NoteValueList_C" + GameDate.chapter + "_Song"+ GameDate.SongID  + "_ST" + GameDate.Stage + "_Lv0" + "_Diff" + GameDate.Difficulty);
	}

	/// <summary>
	/// Covers chapters 1-3, stages 0-5 and difficulties 1-5. The four list keys are deleted only
	/// where the NoteList key exists.
	/// </summary>
	public void RemoveAllNoteList(int SongID)
	{
		for (int i = 1; i <= MaxChapter; i++)
		{
			for (int j = 0; j < MaxStage; j++)
			{
				for (int k = 1; k < 6; k++) 
				{
					if(PlayerPrefs.HasKey("NoteList_C" + i + "_Song"+ SongID  + "_ST" + j  + "_Lv" + 0 + "_Diff" + k))
					{
						PlayerPrefs.DeleteKey ("NoteList_C" + i + "_Song"+ SongID  + "_ST" + j  + "_Lv" + 0+ "_Diff" + k);
						PlayerPrefs.DeleteKey ("NotePosList_C" + i + "_Song"+ SongID + "_ST" + j + "_Lv" + 0+ "_Diff" + k);
						PlayerPrefs.DeleteKey ("NoteTypeList_C" + i + "_Song"+ SongID + "_ST" + j + "_Lv" + 0+ "_Diff" + k);
						PlayerPrefs.DeleteKey ("NoteValueList_C" + i + "_Song"+ SongID + "_ST" + j + "_Lv" + 0+ "_Diff" + k);
					}
				}
			}
		}
	}







	/// <summary>
	/// Each value gets three decimals in the invariant culture and a trailing comma: [1.5, 2] gives
	/// "1.500,2.000,". Finer precision is lost, and an empty list gives an empty string, which the
	/// loaders treat as no pattern.
	/// </summary>
	static string ListFloatToString(List<float> InputList)
	{
		string tempOutputString = string.Empty;
		for(int i = 0;i < InputList.Count;i++)
		{
			tempOutputString += InputList [i].ToString ("0.000", CultureInfo.InvariantCulture) + ",";
		}
		return tempOutputString;
	}
	/// <summary>
	/// Splits on commas and skips empty pieces such as the one after the trailing comma.
	/// Unparseable pieces are logged and dropped, so "1.500,x,2.000," gives [1.5, 2.0]. A shorter
	/// list then fails the equal-count checks of the callers.
	/// </summary>
	static List<float> StringToListFloat(string InputString)
	{
		List<float> ReturnList = new List<float>();
		if (InputString != string.Empty) 
		{
			string[] tempSplitString = InputString.Split(new char[] { ',' } );
			if(tempSplitString != null)
			{
				for(int i = 0;i <  tempSplitString.Length;i++)
				{
					if(tempSplitString[i].Length > 0)
					{
						try
						{
							ReturnList.Add(float.Parse(tempSplitString[i], CultureInfo.InvariantCulture));
						}
						catch(System.Exception)
						{
							Debug.Log("catchBug"+i+":" + tempSplitString[i]);
						}
					}
				}
			}
			return ReturnList;
		} 
		else
		{
			return ReturnList;
		}
	}

	/// <summary>
	/// Same trailing-comma format as ListFloatToString: [3, 0, 1] gives "3,0,1,".
	/// </summary>
	static string ListIntToString(List<int> InputList)
	{
		string tempOutputString = string.Empty;
		for(int i = 0;i < InputList.Count;i++)
		{
			tempOutputString += InputList [i].ToString (string.Empty) + ",";
		}
		return tempOutputString;
	}
	
	/// <summary>
	/// Mirror of StringToListFloat for whole numbers. Empty pieces are skipped, and pieces that
	/// fail int.Parse are logged and dropped.
	/// </summary>
	static List<int> StringToListInt(string InputString)
	{
		List<int> ReturnList = new List<int>();
		if (InputString != string.Empty) 
		{
			string[] tempSplitString = InputString.Split(new char[] { ',' } );
			if(tempSplitString != null)
			{
				for(int i = 0;i <  tempSplitString.Length;i++)
				{
					if(tempSplitString[i].Length > 0)
					{
						try
						{
							ReturnList.Add(int.Parse(tempSplitString[i]));
						}
						catch(System.Exception)
						{
							Debug.Log("catchBug"+i+":" + tempSplitString[i]);
						}
					}
				}
			}
			return ReturnList;
		} 
		else
		{
			return ReturnList;
		}
	}
}
