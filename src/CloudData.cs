/*
 * Captures the player's progress into one object that LitJson turns into JSON for cloud storage,
 * and writes such an object back into local game state. The constructor reads the current values
 * from PlayerPrefs and from the static GameDate, DialogDate and MidiSongLib state.
 * GetNowCloudData_Json serializes a fresh snapshot. GetCloudPlayerData parses JSON back into an
 * instance. ImportToGame applies an instance through ImportToGame_Cover and then
 * StoreDataToGame(true), saves PlayerPrefs and reloads GameDate. Booleans travel as +1/-1, and
 * several fields start at -1 so the overwrite path can skip values that are negative.
 */
#define RELEASE

using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// LitJson maps public fields by name, so renaming or retyping a field changes or breaks its JSON
/// key, and stored cloud JSON would no longer fill it.
/// </summary>
public class CloudData  {
	
	/// <summary>
	/// The constructor fills these from GameDate floats cast to int, so fractions are dropped.
	/// Import writes them back with PlayerPrefs.SetFloat under the same key names.
	/// </summary>
	public int chapter1_Progress = 0;
	public int chapter1_MoveValue = 0;
	
	public int chapter2_Progress = 0;
	public int chapter2_MoveValue = 0;
	
	public int chapter3_Progress = 0;
	public int chapter3_MoveValue = 0;
	
	/// <summary>
	/// One dialog progress value per chapter, copied from DialogDate. On import, each is written
	/// together with its chapter's progress.
	/// </summary>
	public int RoleDialog_Progress1 = 0;
	public int RoleDialog_Progress2 = 0;
	public int RoleDialog_Progress3 = 0;
	
	/// <summary>
	/// The constructor reads it from the key CloudDataSaveCount, using 0 if the key is absent. None
	/// of the import paths in this class write it back.
	/// </summary>
	public int SaveCount = -1;
	/// <summary>
	/// Set to the local DateTime.Now when the constructor runs, so it records when the snapshot was
	/// taken, not when it was uploaded.
	/// </summary>
	public System.DateTime CloudDataTime = System.DateTime.MinValue;
	
	/// <summary>
	/// Story flags are encoded as +1 for true and -1 for false. Import tests only for a value below
	/// 0, so 0 or any positive value becomes true.
	/// </summary>
	public int Chapter1_StartStory = 1;
	public int Chapter1_EndStory = 1;

	public int Chapter2_StartStory = 1;
	public int Chapter2_EndStory = 1;

	public int Chapter3_StartStory = 1;
	public int Chapter3_EndStory = 1;
	
	/// <summary>
	/// Item_Open holds 9 states from chapter1_Item_0..8 and Item_Hide holds 13 from
	/// chapter1_Item_100..112. ChallengeLv holds 6 arrays of 8 stage values. Import applies each
	/// group only when it has at least those counts.
	/// </summary>
	public List<int> chapter1_Item_Open = new List<int>();
	public List<int> chapter1_Item_Hide = new List<int>();
	public List<int[]> chapter1_ChallengeLv = new List<int[]>();
	
	/// <summary>
	/// A value of -1 means no value. The overwrite branch of StoreDataToGame assigns these to
	/// GameDate only when they are 0 or more. The merge branch does not touch them.
	/// </summary>
	public int Crystal = -1;
	public int Gem = -1;

	/// <summary>
	/// The local default is 7. On overwrite, a value below 7 is ignored, so the -1 start value
	/// never lowers the local setting.
	/// </summary>
	public int SpeedMaxLv = -1;

	/// <summary>
	/// Twenty slots each. Locally, SEUnlock slots 0-2 default to 1 and the rest to 0, and RSEUnlock
	/// slots all default to 0. Overwrite import never writes SEUnlock slots 0-2 and skips negative
	/// entries.
	/// </summary>
	public int[] SEUnlock = new int[]{ -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
	public int[] RSEUnlock = new int[]{ -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };

	/// <summary>
	/// Read from PlayerPrefs with a default of 0. Overwrite import writes them only when they are
	/// not negative, and merge import writes them only when they are higher than the local value.
	/// </summary>
	public int LifeLv = -1;
	public int LifeLvG = -1;

	/// <summary>
	/// Copied from GameDate. They are applied back to GameDate directly, not through PlayerPrefs.
	/// </summary>
	public int N_SongCount = -1;
	public int G_SongCount = -1;

	/// <summary>
	/// Parallel lists with one entry per MidiSongLib.MidiSongDates element, in library order.
	/// Suffixes 1-4 map to index 0-3 of Rank, HighestScore and HighestFullcombo. Import loops over
	/// chapter1_Rank1.Count and indexes the other lists and MidiSongDates by position, so all of
	/// them need at least that many entries.
	/// </summary>
	public List<int> chapter1_SongUnlock = new List<int>();
	public List<int> chapter1_Rank1 = new List<int>();
	public List<int> chapter1_Score1 = new List<int>();
	public List<int> chapter1_Fullcombo1 = new List<int>();
	public List<int> chapter1_Rank2 = new List<int>();
	public List<int> chapter1_Score2 = new List<int>();
	public List<int> chapter1_Fullcombo2 = new List<int>();
	public List<int> chapter1_Rank3 = new List<int>();
	public List<int> chapter1_Score3 = new List<int>();
	public List<int> chapter1_Fullcombo3 = new List<int>();
	public List<int> chapter1_Rank4 = new List<int>();
	public List<int> chapter1_Score4 = new List<int>();
	public List<int> chapter1_Fullcombo4 = new List<int>();

	/// <summary>
	/// Read from the PlayerPrefs keys ParseUser_name and ParseUser_Password. Import copies them
	/// into PlayerPrefs only when the local key is empty.
	/// </summary>
	public string ParseName = string.Empty;
	public string ParsePw = string.Empty;

	/// <summary>
	/// Fills every field from live local state, so each new instance is a current snapshot.
	/// </summary>
	public CloudData()
	{
		ParseName = PlayerPrefs.GetString("ParseUser_name", string.Empty);
		ParsePw = PlayerPrefs.GetString("ParseUser_Password", string.Empty);

		CloudDataTime = System.DateTime.Now;

		chapter1_Progress = (int)GameDate.chapter1_Progress;
		chapter1_MoveValue = (int)GameDate.chapter1_MoveValue;

		chapter2_Progress = (int)GameDate.chapter2_Progress;
		chapter2_MoveValue = (int)GameDate.chapter2_MoveValue;
		
		chapter3_Progress = (int)GameDate.chapter3_Progress;
		chapter3_MoveValue = (int)GameDate.chapter3_MoveValue;

		RoleDialog_Progress1 = DialogDate.RoleDialog_Progress1;
		RoleDialog_Progress2 = DialogDate.RoleDialog_Progress2;
		RoleDialog_Progress3 = DialogDate.RoleDialog_Progress3;

		if( DialogDate.Chapter1_StartStory ) Chapter1_StartStory = +1;
		else Chapter1_StartStory = -1;
		
		if( DialogDate.Chapter1_EndStory ) Chapter1_EndStory = +1;
		else Chapter1_EndStory = -1;

		if( DialogDate.Chapter2_StartStory ) Chapter2_StartStory = +1;
		else Chapter2_StartStory = -1;
		
		if( DialogDate.Chapter2_EndStory ) Chapter2_EndStory = +1;
		else Chapter2_EndStory = -1;

		if( DialogDate.Chapter3_StartStory ) Chapter3_StartStory = +1;
		else Chapter3_StartStory = -1;

		if( DialogDate.Chapter3_EndStory ) Chapter3_EndStory = +1;
		else Chapter3_EndStory = -1;
		
		
		// Missing item keys read as 0 for the normal items here and as 3 for the hidden items
		// below. The import merge rules treat those two starting states differently.
		for(int i = 0 ; i < 9 ; i++)//一般段落
			chapter1_Item_Open.Add( PlayerPrefs.GetInt( "chapter1_Item_" + i, 0 ) );
		
		for(int i = 100 ; i < 113 ; i++)//隱藏段落
			chapter1_Item_Hide.Add( PlayerPrefs.GetInt( "chapter1_Item_" + i, 3 ) );
		
		// Each challenge array has 8 stages. Keys are built as "c1_st" + section + "ChallengeLv" +
		// stage; for example, section 2, stage 5 reads "c1_st2ChallengeLv5".
		int ben = 8;
		
		for(int i = 0 ; i < 6 ; i++)//段落數
		{
			int[] benenene = new int[ben];
			for(int h = 0 ; h < ben ; h++)//關卡
			{
				//保證第一關永遠都會被輸出
				if( h <= 3){
					// The default of 1 covers stages 0 through 3, so four stages, not only the
					// first, read as 1 when their key is absent.
					benenene[h] = PlayerPrefs.GetInt( "c1_st" + i + "ChallengeLv" + h, 1 );
				}else{
					benenene[h] = PlayerPrefs.GetInt( "c1_st" + i + "ChallengeLv" + h, 0 );
				}
			}
			chapter1_ChallengeLv.Add(benenene);
		}


		Crystal = GameDate.Crystal;
		Gem = GameDate.Gem;

		// A default of 7 matches the threshold that overwrite import uses for this value.
		SpeedMaxLv = PlayerPrefs.GetInt("SpeedMaxLv", 7);
		for(int i = 0 ; i < 20 ; i++)
		{
			if(i < 3){
				SEUnlock[i] = PlayerPrefs.GetInt("SEUnlock" + i, 1);
			}else{
				SEUnlock[i] = PlayerPrefs.GetInt("SEUnlock" + i, 0);
			}
			RSEUnlock[i] = PlayerPrefs.GetInt("RSEUnlock" + i, 0);
		}

		LifeLv = PlayerPrefs.GetInt("LifeLv", 0);
		LifeLvG = PlayerPrefs.GetInt("LifeLvG", 0);

		N_SongCount = GameDate.N_SongCount;
		G_SongCount = GameDate.G_SongCount;

		// Each song adds one entry to every list, which keeps the parallel lists the same length.
		for(int i = 0 ; i < MidiSongLib.MidiSongDates.Count ; i++)
		{
			chapter1_SongUnlock.Add(MidiSongLib.MidiSongDates[i].isUnlock);
			chapter1_Rank1.Add(      MidiSongLib.MidiSongDates[i].Rank[0]);
			chapter1_Score1.Add(     MidiSongLib.MidiSongDates[i].HighestScore[0]);
			chapter1_Fullcombo1.Add( MidiSongLib.MidiSongDates[i].HighestFullcombo[0]);
			chapter1_Rank2.Add(      MidiSongLib.MidiSongDates[i].Rank[1]);
			chapter1_Score2.Add(     MidiSongLib.MidiSongDates[i].HighestScore[1]);
			chapter1_Fullcombo2.Add( MidiSongLib.MidiSongDates[i].HighestFullcombo[1]);
			chapter1_Rank3.Add(      MidiSongLib.MidiSongDates[i].Rank[2]);
			chapter1_Score3.Add(     MidiSongLib.MidiSongDates[i].HighestScore[2]);
			chapter1_Fullcombo3.Add( MidiSongLib.MidiSongDates[i].HighestFullcombo[2]);
			chapter1_Rank4.Add(      MidiSongLib.MidiSongDates[i].Rank[3]);
			chapter1_Score4.Add(     MidiSongLib.MidiSongDates[i].HighestScore[3]);
			chapter1_Fullcombo4.Add( MidiSongLib.MidiSongDates[i].HighestFullcombo[3]);
		}
		
		SaveCount = PlayerPrefs.GetInt("CloudDataSaveCount", 0);
	}
	
	/// <summary>
	/// 製造雲端數據 (會讀 PlayerPrefs 喔)
	/// </summary>
	public static CloudData CreationCloudData()
	{
		// The constructor has already filled every field, so this method reads the same sources a
		// second time. The resulting values match the constructor's, and CloudDataTime is the one
		// set by the constructor.
		CloudData cL = new CloudData();
		cL.ParseName = PlayerPrefs.GetString("ParseUser_name", string.Empty);
		cL.ParsePw = PlayerPrefs.GetString("ParseUser_Password", string.Empty);
		cL.chapter1_Progress = (int)GameDate.chapter1_Progress;
		cL.chapter1_MoveValue = (int)GameDate.chapter1_MoveValue;
		
		cL.chapter2_Progress = (int)GameDate.chapter2_Progress;
		cL.chapter2_MoveValue = (int)GameDate.chapter2_MoveValue;
		
		cL.chapter3_Progress = (int)GameDate.chapter3_Progress;
		cL.chapter3_MoveValue = (int)GameDate.chapter3_MoveValue;
		
		cL.RoleDialog_Progress1 = DialogDate.RoleDialog_Progress1;
		cL.RoleDialog_Progress2 = DialogDate.RoleDialog_Progress2;
		cL.RoleDialog_Progress3 = DialogDate.RoleDialog_Progress3;
		
		if( DialogDate.Chapter1_StartStory ) cL.Chapter1_StartStory = +1;
		else cL.Chapter1_StartStory = -1;
		
		if( DialogDate.Chapter1_EndStory ) cL.Chapter1_EndStory = +1;
		else cL.Chapter1_EndStory = -1;
		
		if( DialogDate.Chapter2_StartStory ) cL.Chapter2_StartStory = +1;
		else cL.Chapter2_StartStory = -1;

		if( DialogDate.Chapter2_EndStory ) cL.Chapter2_EndStory = +1;
		else cL.Chapter2_EndStory = -1;

		if( DialogDate.Chapter3_StartStory ) cL.Chapter3_StartStory = +1;
		else cL.Chapter3_StartStory = -1;
		
		if( DialogDate.Chapter3_EndStory ) cL.Chapter3_EndStory = +1;
		else cL.Chapter3_EndStory = -1;
		
		// The constructor has already filled these lists. Without clearing them, each list would
		// hold two copies, for example 18 normal items instead of 9, and the 6 challenge arrays
		// would become 12.
		cL.chapter1_Item_Open.Clear();
		cL.chapter1_Item_Hide.Clear();
		cL.chapter1_ChallengeLv.Clear();
		cL.chapter1_SongUnlock.Clear();
		cL.chapter1_Rank1.Clear();
		cL.chapter1_Score1.Clear();
		cL.chapter1_Fullcombo1.Clear();
		cL.chapter1_Rank2.Clear();
		cL.chapter1_Score2.Clear();
		cL.chapter1_Fullcombo2.Clear();
		cL.chapter1_Rank3.Clear();
		cL.chapter1_Score3.Clear();
		cL.chapter1_Fullcombo3.Clear();
		cL.chapter1_Rank4.Clear();
		cL.chapter1_Score4.Clear();
		cL.chapter1_Fullcombo4.Clear();
		
		// Same key scheme and defaults as the constructor, so both ways of building a snapshot
		// agree.
		for(int i = 0 ; i < 9 ; i++)//一般段落
			cL.chapter1_Item_Open.Add( PlayerPrefs.GetInt( "chapter1_Item_" + i, 0 ) );
		
		for(int i = 100 ; i < 113 ; i++)//隱藏段落
			cL.chapter1_Item_Hide.Add( PlayerPrefs.GetInt( "chapter1_Item_" + i, 3 ) );
		
		int ben = 8;
		
		for(int i = 0 ; i < 6 ; i++)//段落數
		{
			int[] benenene = new int[ben];
			for(int h = 0 ; h < ben ; h++)//關卡
			{
				//保證第一關永遠都會被輸出
				if( h <= 3){
					benenene[h] = PlayerPrefs.GetInt( "c1_st" + i + "ChallengeLv" + h, 1 );
				}else{
					benenene[h] = PlayerPrefs.GetInt( "c1_st" + i + "ChallengeLv" + h, 0 );
				}
			}
			cL.chapter1_ChallengeLv.Add(benenene);
		}
		
		
		cL.Crystal = GameDate.Crystal;
		cL.Gem = GameDate.Gem;
		
		cL.SpeedMaxLv = PlayerPrefs.GetInt("SpeedMaxLv", 7);
		for(int i = 0 ; i < 20 ; i++)
		{
			if(i < 3){
				cL.SEUnlock[i] = PlayerPrefs.GetInt("SEUnlock" + i, 1);
			}else{
				cL.SEUnlock[i] = PlayerPrefs.GetInt("SEUnlock" + i, 0);
			}
			cL.RSEUnlock[i] = PlayerPrefs.GetInt("RSEUnlock" + i, 0);
		}
		
		cL.LifeLv = PlayerPrefs.GetInt("LifeLv", 0);
		cL.LifeLvG = PlayerPrefs.GetInt("LifeLvG", 0);
		
		cL.N_SongCount = GameDate.N_SongCount;
		cL.G_SongCount = GameDate.G_SongCount;
		
		for(int i = 0 ; i < MidiSongLib.MidiSongDates.Count ; i++)
		{
			cL.chapter1_SongUnlock.Add(MidiSongLib.MidiSongDates[i].isUnlock);
			cL.chapter1_Rank1.Add(      MidiSongLib.MidiSongDates[i].Rank[0]);
			cL.chapter1_Score1.Add(     MidiSongLib.MidiSongDates[i].HighestScore[0]);
			cL.chapter1_Fullcombo1.Add( MidiSongLib.MidiSongDates[i].HighestFullcombo[0]);
			cL.chapter1_Rank2.Add(      MidiSongLib.MidiSongDates[i].Rank[1]);
			cL.chapter1_Score2.Add(     MidiSongLib.MidiSongDates[i].HighestScore[1]);
			cL.chapter1_Fullcombo2.Add( MidiSongLib.MidiSongDates[i].HighestFullcombo[1]);
			cL.chapter1_Rank3.Add(      MidiSongLib.MidiSongDates[i].Rank[2]);
			cL.chapter1_Score3.Add(     MidiSongLib.MidiSongDates[i].HighestScore[2]);
			cL.chapter1_Fullcombo3.Add( MidiSongLib.MidiSongDates[i].HighestFullcombo[2]);
			cL.chapter1_Rank4.Add(      MidiSongLib.MidiSongDates[i].Rank[3]);
			cL.chapter1_Score4.Add(     MidiSongLib.MidiSongDates[i].HighestScore[3]);
			cL.chapter1_Fullcombo4.Add( MidiSongLib.MidiSongDates[i].HighestFullcombo[3]);
		}
		
		// This is the last field read, and the instance is returned without saving anything.
		cL.SaveCount = PlayerPrefs.GetInt("CloudDataSaveCount", 0);
		
		return cL;
	}
	
	/// <summary>
	/// 將雲端數據導入遊戲資料 
	/// </summary>
	public void ImportToGame()
	{
		// The order matters. The overwrite pass writes PlayerPrefs and static state first, Save
		// flushes PlayerPrefs, and DateReload runs last so it sees the values already written.
		ImportToGame_Cover();
		PlayerPrefs.Save();
		GameDate.DateReload();

		Debug.Log("載入雲端數據完成");
	}

	/// <summary>
	/// Merge variant: chapter values are taken only when the cloud is ahead, and item and challenge
	/// values only when they are higher under the rules below.
	/// </summary>
	private void ImportToGame_Basic()
	{
		//防呆
		if( PlayerPrefs.GetString("ParseUser_name", string.Empty).Length == 0 && ParseName != null)
			PlayerPrefs.SetString("ParseUser_name", this.ParseName);
		
		if( PlayerPrefs.GetString("ParseUser_Password", string.Empty).Length == 0 && ParsePw != null)
			PlayerPrefs.SetString("ParseUser_Password", this.ParsePw);

		//章數:1,次數:1
		if(chapter1_Progress + chapter1_MoveValue > GameDate.chapter1_Progress + GameDate.chapter1_MoveValue)
		{
			GameDate.chapter1_Progress = chapter1_Progress;
			GameDate.chapter1_MoveValue = chapter1_MoveValue;

			DialogDate.RoleDialog_Progress1 = RoleDialog_Progress1;

			PlayerPrefs.SetFloat("chapter1_Progress", GameDate.chapter1_Progress);
			PlayerPrefs.SetFloat("chapter1_MoveValue", GameDate.chapter1_MoveValue);

			PlayerPrefs.SetInt("RoleDialog_Progress1", DialogDate.RoleDialog_Progress1);

			// A cloud value of 0 is not below 0, so it is stored as true, the same as +1.
			if(Chapter1_StartStory < 0)
			{
				DialogDate.Chapter1_StartStory = false;
				PlayerPrefs.SetInt("Chapter1_StartStory", 0);
			}
			else
			{
				DialogDate.Chapter1_StartStory = true;
				PlayerPrefs.SetInt("Chapter1_StartStory", 1);
			}

			if(Chapter1_EndStory < 0)
			{
				DialogDate.Chapter1_EndStory = false;
				PlayerPrefs.SetInt("Chapter1_EndStory", 0);
			}
			else
			{
				DialogDate.Chapter1_EndStory = true;
				PlayerPrefs.SetInt("Chapter1_EndStory", 1);
			}
		}

		//章數:2,次數:2
		if(chapter2_Progress + chapter2_MoveValue > GameDate.chapter2_Progress + GameDate.chapter2_MoveValue)
		{
			GameDate.chapter2_Progress = chapter2_Progress;
			GameDate.chapter2_MoveValue = chapter2_MoveValue;
			
			DialogDate.RoleDialog_Progress2 = RoleDialog_Progress2;
			
			PlayerPrefs.SetFloat("chapter2_Progress", GameDate.chapter2_Progress);
			PlayerPrefs.SetFloat("chapter2_MoveValue", GameDate.chapter2_MoveValue);
			
			PlayerPrefs.SetInt("RoleDialog_Progress2", DialogDate.RoleDialog_Progress2);
			
			if(Chapter2_StartStory < 0)
			{
				DialogDate.Chapter2_StartStory = false;
				PlayerPrefs.SetInt("Chapter2_StartStory", 0);
			}
			else
			{
				DialogDate.Chapter2_StartStory = true;
				PlayerPrefs.SetInt("Chapter2_StartStory", 1);
			}
			
			if(Chapter2_EndStory < 0)
			{
				DialogDate.Chapter2_EndStory = false;
				PlayerPrefs.SetInt("Chapter2_EndStory", 0);
			}
			else
			{
				DialogDate.Chapter2_EndStory = true;
				PlayerPrefs.SetInt("Chapter2_EndStory", 1);
			}
		}

		//章數:3,次數:3
		if(chapter3_Progress + chapter3_MoveValue > GameDate.chapter3_Progress + GameDate.chapter3_MoveValue)
		{
			GameDate.chapter3_Progress = chapter3_Progress;
			GameDate.chapter3_MoveValue = chapter3_MoveValue;

			DialogDate.RoleDialog_Progress3 = RoleDialog_Progress3;

			PlayerPrefs.SetFloat("chapter3_Progress", GameDate.chapter3_Progress);
			PlayerPrefs.SetFloat("chapter3_MoveValue", GameDate.chapter3_MoveValue);

			PlayerPrefs.SetInt("RoleDialog_Progress3", DialogDate.RoleDialog_Progress3);

			if(Chapter3_StartStory < 0)
			{
				DialogDate.Chapter3_StartStory = false;
				PlayerPrefs.SetInt("Chapter3_StartStory", 0);
			}
			else
			{
				DialogDate.Chapter3_StartStory = true;
				PlayerPrefs.SetInt("Chapter3_StartStory", 1);
			}
			
			if(Chapter3_EndStory < 0)
			{
				DialogDate.Chapter3_EndStory = false;
				PlayerPrefs.SetInt("Chapter3_EndStory", 0);
			}
			else
			{
				DialogDate.Chapter3_EndStory = true;
				PlayerPrefs.SetInt("Chapter3_EndStory", 1);
			}
		}
		
		// Song results go through the *_safe methods with the difficulty index 0-3. What those
		// methods keep or discard is decided inside MidiSongDates.
		for(int i = 0 ; i < chapter1_Rank1.Count ; i++)
		{
			MidiSongLib.MidiSongDates[i].SaveRank_safe(chapter1_Rank1[i],0);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(chapter1_Score1[i],0);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(chapter1_Fullcombo1[i],0);
			MidiSongLib.MidiSongDates[i].SaveRank_safe(chapter1_Rank2[i],1);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(chapter1_Score2[i],1);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(chapter1_Fullcombo2[i],1);
			MidiSongLib.MidiSongDates[i].SaveRank_safe(chapter1_Rank3[i],2);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(chapter1_Score3[i],2);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(chapter1_Fullcombo3[i],2);
			MidiSongLib.MidiSongDates[i].SaveRank_safe(chapter1_Rank4[i],3);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(chapter1_Score4[i],3);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(chapter1_Fullcombo4[i],3);
		}
		
		if(chapter1_Item_Open.Count >= 9)
		{
			for(int i = 0 ; i < 9 ; i++)
			{
				int benPerfsIn = PlayerPrefs.GetInt("chapter1_Item_" + i, 0);
				int benDateIn = chapter1_Item_Open[i];
				
				// Item state merge. A local 0 takes any larger cloud value. A local 1 only moves
				// to 2. A local 3 takes a cloud 1 or 2; for example, local 3 and cloud 1 gives 1.
				// A local 2, or any other value, is never changed.
				switch(benPerfsIn)
				{
				case 0:
					if(benDateIn > benPerfsIn) PlayerPrefs.SetInt("chapter1_Item_" + i, benDateIn);
					break;
				case 1:
					if(benDateIn == 2) PlayerPrefs.SetInt("chapter1_Item_" + i, benDateIn);
					break;
				case 3:
					if(benDateIn == 2 || benDateIn == 1) PlayerPrefs.SetInt("chapter1_Item_" + i, benDateIn);
					break;
				}
			}
		}
		
		if(chapter1_Item_Hide.Count >= 13)
		{
			for(int i = 0 ; i < 13 ; i++)
			{
				// Hidden items default to 3 when absent, so under the rule above a missing key
				// accepts a cloud 1 or 2.
				int benPerfsIn = PlayerPrefs.GetInt("chapter1_Item_" + (100 + i), 3);
				int benDateIn = chapter1_Item_Hide[i];
				
				switch(benPerfsIn)
				{
				case 0:
					if(benDateIn > benPerfsIn) PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), benDateIn);
					break;
				case 1:
					if(benDateIn == 2) PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), benDateIn);
					break;
				case 3:
					if(benDateIn == 2 || benDateIn == 1) PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), benDateIn);
					break;
				}
			}
		}
		
		if(chapter1_ChallengeLv.Count >= 6)
		{
			int ben = 8;

			for(int i = 0 ; i < 6 ; i++)//段落數
			{
				// A section whose array is shorter than 8 is skipped entirely instead of being
				// partly applied.
				if(chapter1_ChallengeLv[i].Length >= ben)
				{
					for(int h = 0 ; h < ben ; h++)//關卡
					{
						int benDateIn = chapter1_ChallengeLv[i][h];

						//保證第一關永遠都會被輸出
						if( h <= 3){
							// A stage is raised only. For example, a local 2 against a cloud 1
							// stays 2. For stages 0-3 the absent-key baseline is 1, so a cloud 1
							// does not write a key there.
							if(benDateIn > PlayerPrefs.GetInt( "c1_st" + i + "ChallengeLv" + h, 1)){
								PlayerPrefs.SetInt( "c1_st" + i + "ChallengeLv" + h, benDateIn );
							}
						}else{
							if(benDateIn > PlayerPrefs.GetInt( "c1_st" + i + "ChallengeLv" + h, 0)){
								PlayerPrefs.SetInt( "c1_st" + i + "ChallengeLv" + h, benDateIn );
							}
						}
					}
				}
			}
		}
		// Passes true, so this merge path also uses the overwrite branch of StoreDataToGame for
		// upgrades, unlocks and currency.
		StoreDataToGame(true);
	}

	//蓋除
	private void ImportToGame_Cover()
	{
		//防呆
		if( PlayerPrefs.GetString("ParseUser_name", string.Empty).Length == 0 && ParseName != null)
			PlayerPrefs.SetString("ParseUser_name", this.ParseName);
		
		if( PlayerPrefs.GetString("ParseUser_Password", string.Empty).Length == 0 && ParsePw != null)
			PlayerPrefs.SetString("ParseUser_Password", this.ParsePw);

		// Cloud values replace local ones with no comparison, so an import can lower progress. The
		// int values widen back to float when stored.
		GameDate.chapter1_Progress = chapter1_Progress;
		GameDate.chapter1_MoveValue = chapter1_MoveValue;
		
		DialogDate.RoleDialog_Progress1 = RoleDialog_Progress1;
		
		PlayerPrefs.SetFloat("chapter1_Progress", GameDate.chapter1_Progress);
		PlayerPrefs.SetFloat("chapter1_MoveValue", GameDate.chapter1_MoveValue);
		
		PlayerPrefs.SetInt("RoleDialog_Progress1", DialogDate.RoleDialog_Progress1);
		
		// Only a negative flag clears the story. A 0 that was not produced by the constructor
		// still sets it to true.
		if(Chapter1_StartStory < 0)
		{
			DialogDate.Chapter1_StartStory = false;
			PlayerPrefs.SetInt("Chapter1_StartStory", 0);
		}
		else
		{
			DialogDate.Chapter1_StartStory = true;
			PlayerPrefs.SetInt("Chapter1_StartStory", 1);
		}
		
		if(Chapter1_EndStory < 0)
		{
			DialogDate.Chapter1_EndStory = false;
			PlayerPrefs.SetInt("Chapter1_EndStory", 0);
		}
		else
		{
			DialogDate.Chapter1_EndStory = true;
			PlayerPrefs.SetInt("Chapter1_EndStory", 1);
		}
		
		GameDate.chapter2_Progress = chapter2_Progress;
		GameDate.chapter2_MoveValue = chapter2_MoveValue;
		
		DialogDate.RoleDialog_Progress2 = RoleDialog_Progress2;
		
		PlayerPrefs.SetFloat("chapter2_Progress", GameDate.chapter2_Progress);
		PlayerPrefs.SetFloat("chapter2_MoveValue", GameDate.chapter2_MoveValue);
		
		PlayerPrefs.SetInt("RoleDialog_Progress2", DialogDate.RoleDialog_Progress2);
		
		if(Chapter2_StartStory < 0)
		{
			DialogDate.Chapter2_StartStory = false;
			PlayerPrefs.SetInt("Chapter2_StartStory", 0);
		}
		else
		{
			DialogDate.Chapter2_StartStory = true;
			PlayerPrefs.SetInt("Chapter2_StartStory", 1);
		}
		
		if(Chapter2_EndStory < 0)
		{
			DialogDate.Chapter2_EndStory = false;
			PlayerPrefs.SetInt("Chapter2_EndStory", 0);
		}
		else
		{
			DialogDate.Chapter2_EndStory = true;
			PlayerPrefs.SetInt("Chapter2_EndStory", 1);
		}
		
		GameDate.chapter3_Progress = chapter3_Progress;
		GameDate.chapter3_MoveValue = chapter3_MoveValue;
		
		DialogDate.RoleDialog_Progress3 = RoleDialog_Progress3;
		
		PlayerPrefs.SetFloat("chapter3_Progress", GameDate.chapter3_Progress);
		PlayerPrefs.SetFloat("chapter3_MoveValue", GameDate.chapter3_MoveValue);
		
		PlayerPrefs.SetInt("RoleDialog_Progress3", DialogDate.RoleDialog_Progress3);
		
		if(Chapter3_StartStory < 0)
		{
			DialogDate.Chapter3_StartStory = false;
			PlayerPrefs.SetInt("Chapter3_StartStory", 0);
		}
		else
		{
			DialogDate.Chapter3_StartStory = true;
			PlayerPrefs.SetInt("Chapter3_StartStory", 1);
		}
		
		if(Chapter3_EndStory < 0)
		{
			DialogDate.Chapter3_EndStory = false;
			PlayerPrefs.SetInt("Chapter3_EndStory", 0);
		}
		else
		{
			DialogDate.Chapter3_EndStory = true;
			PlayerPrefs.SetInt("Chapter3_EndStory", 1);
		}

		// Per-song results use the same *_safe calls as the merge path.
		for(int i = 0 ; i < chapter1_Rank1.Count ; i++)
		{
			MidiSongLib.MidiSongDates[i].SaveRank_safe(chapter1_Rank1[i],0);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(chapter1_Score1[i],0);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(chapter1_Fullcombo1[i],0);
			MidiSongLib.MidiSongDates[i].SaveRank_safe(chapter1_Rank2[i],1);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(chapter1_Score2[i],1);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(chapter1_Fullcombo2[i],1);
			MidiSongLib.MidiSongDates[i].SaveRank_safe(chapter1_Rank3[i],2);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(chapter1_Score3[i],2);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(chapter1_Fullcombo3[i],2);
			MidiSongLib.MidiSongDates[i].SaveRank_safe(chapter1_Rank4[i],3);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(chapter1_Score4[i],3);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(chapter1_Fullcombo4[i],3);
		}

		// Lists below the expected count are skipped entirely, leaving every local item key
		// unchanged.
		if(chapter1_Item_Open.Count >= 9)
		{
			for(int i = 0 ; i < 9 ; i++)
				PlayerPrefs.SetInt("chapter1_Item_" + i, chapter1_Item_Open[i]);
		}
		
		if(chapter1_Item_Hide.Count >= 13)
		{
			for(int i = 0 ; i < 13 ; i++)
				PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), chapter1_Item_Hide[i]);
		}
		
		// Challenge values are written as they are, with no comparison to local values. The
		// per-section length check below still skips short arrays.
		if(chapter1_ChallengeLv.Count >= 6)
		{
			int ben = 8;
			
			for(int i = 0 ; i < 6 ; i++)//段落數
			{
				if(chapter1_ChallengeLv[i].Length >= ben)
				{
					for(int h = 0 ; h < ben ; h++)//關卡
					{
						PlayerPrefs.SetInt( "c1_st" + i + "ChallengeLv" + h, chapter1_ChallengeLv[i][h] );
					}
				}
			}
		}


		// Upgrades, unlocks, song counts and currency are applied last, in overwrite mode.
		StoreDataToGame(true);  
	}
	//參數名稱:  				型態:(DataType)
	
	//chapter1_Progress 		Float
	//chapter1_MoveValue 		Float
	
	//chapter2_Progress 		Float
	//chapter2_MoveValue 		Float
	
	//chapter3_Progress 		Float
	//chapter3_MoveValue 		Float
	
	//RoleDialog_Progress1 		Int
	//RoleDialog_Progress2 		Int
	//RoleDialog_Progress3 		Int
	
	//Chapter1_StartStory 		(True)Int '1' / (False)Int '0'
	//Chapter1_EndStory 		(True)Int '1' / (False)Int '0'
	
	//Chapter2_StartStory 		(True)Int '1' / (False)Int '0'
	//Chapter2_EndStory 		(True)Int '1' / (False)Int '0'
	
	//Chapter3_StartStory 		(True)Int '1' / (False)Int '0'
	//Chapter3_EndStory 		(True)Int '1' / (False)Int '0'
	
	//Crystal 					水晶
	//Gem 						寶石星
	
	//SpeedMaxLv 				Speed升最大多少等
	//SEUnlock 					每一個SE的解鎖狀態					
	//RSEUnlock					每一個隨機SE的解鎖狀態
	
	//LifeLv 					血上升多少
	//LifeLvG					血上升多少(金色關卡恢復時)
	/// <summary>
	/// 將雲端數據寫入本地遊戲資料
	/// </summary>
	private void StoreDataToGame(bool isCover)
	{
		// Merge mode: each value is written only when the cloud value is higher than the local
		// one, read with the same defaults as the constructor.
		if(!isCover)
		{
			if(SpeedMaxLv > PlayerPrefs.GetInt("SpeedMaxLv", 7)) 
				PlayerPrefs.SetInt("SpeedMaxLv", SpeedMaxLv);

			// The length checks guard against arrays shorter than 20 from JSON, since the loop
			// indexes slots 0-19 of both arrays.
			if(SEUnlock.Length >= 20 && RSEUnlock.Length >= 20)
			{
				for(int i = 0 ; i < 20 ; i++)
				{
					if(i < 3){
						if(SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 1)) 
							PlayerPrefs.SetInt("SEUnlock" + i, SEUnlock[i]);
					}else{
						if(SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 0)) 
							PlayerPrefs.SetInt("SEUnlock" + i, SEUnlock[i]);
					}
					if(RSEUnlock[i] > PlayerPrefs.GetInt("RSEUnlock" + i, 0)) 
						PlayerPrefs.SetInt("RSEUnlock" + i, RSEUnlock[i]);
				}
			}

			if(LifeLv > PlayerPrefs.GetInt("LifeLv", 0)) 
				PlayerPrefs.SetInt("LifeLv", LifeLv);
			
			if(LifeLvG > PlayerPrefs.GetInt("LifeLvG", 0)) 
				PlayerPrefs.SetInt("LifeLvG", LifeLvG);

			if(N_SongCount > GameDate.N_SongCount) 
				GameDate.N_SongCount = N_SongCount;

			if(G_SongCount > GameDate.G_SongCount) 
				GameDate.G_SongCount = G_SongCount;

			for(int i = 0 ; i < chapter1_SongUnlock.Count ; i++)
			{
				// Songs are only unlocked here, never locked.
				if(chapter1_SongUnlock[i] > MidiSongLib.MidiSongDates[i].isUnlock)
					MidiSongLib.MidiSongDates[i].Unlock();
			}
		}
		else//=====================================蓋除(強制)======================================
		{
			// Overwrite mode: values are written when they pass a floor, which is 7 for SpeedMaxLv
			// and 0 for most others, so -1 entries leave local values alone.
			if(SpeedMaxLv >= 7) 
				PlayerPrefs.SetInt("SpeedMaxLv", SpeedMaxLv);

			if(SEUnlock.Length >= 20 && RSEUnlock.Length >= 20)
			{
				for(int i = 0 ; i < 20 ; i++)
				{
					// SEUnlock slots 0-2 are never written in this mode, so their local value
					// stays whatever it was.
					if(i >= 3 && SEUnlock[i] >= 0) 
						PlayerPrefs.SetInt("SEUnlock" + i, SEUnlock[i]);
					if(RSEUnlock[i] >= 0) 
						PlayerPrefs.SetInt("RSEUnlock" + i, RSEUnlock[i]);
				}
			}

			if(LifeLv >= 0) 
				PlayerPrefs.SetInt("LifeLv", LifeLv);
			
			if(LifeLvG >= 0) 
				PlayerPrefs.SetInt("LifeLvG", LifeLvG);

			if(N_SongCount >= 0) 
				GameDate.N_SongCount = N_SongCount;

			if(G_SongCount >= 0) 
				GameDate.G_SongCount = G_SongCount;

			for(int i = 0 ; i < chapter1_SongUnlock.Count ; i++)
			{
				// A larger cloud value unlocks the song, and a cloud 0 locks a locally unlocked
				// song. A negative cloud value, or any value between those cases, changes nothing.
				if(chapter1_SongUnlock[i] > MidiSongLib.MidiSongDates[i].isUnlock)
					MidiSongLib.MidiSongDates[i].Unlock();
				else if (chapter1_SongUnlock[i] == 0 && MidiSongLib.MidiSongDates[i].isUnlock > 0)
					MidiSongLib.MidiSongDates[i].Lock();
			}

			// Crystal and Gem are applied only in overwrite mode, and only when they are 0 or
			// more.
			if(Crystal >= 0)
				GameDate.Crystal = Crystal;
	
			if(Gem >= 0) 
				GameDate.Gem = Gem;
		}
	}

	/// <summary>
	/// Returns null when LitJson throws JsonException on malformed text. Only that exception type
	/// is caught, so any other exception reaches the caller.
	/// </summary>
	public static CloudData GetCloudPlayerData(string JsonText)
	{
		try
		{
			CloudData CloudPlayer = JsonMapper.ToObject<CloudData>(JsonText);
			return CloudPlayer;
		}
		catch(JsonException)
		{
			Debug.Log("格式錯誤");

			return null;
		}
	}

	public static string GetNowCloudData_Json()
	{
		// The constructor gathers the current local state, so the JSON always reflects the moment
		// of the call.
		CloudData cloudData = new CloudData();
		
		// Every public field becomes a JSON member, including the List<int[]> of challenge levels
		// and the ParseName and ParsePw strings.
		string strCloudData = JsonMapper.ToJson(cloudData);
		
		return strCloudData;
	}
}
