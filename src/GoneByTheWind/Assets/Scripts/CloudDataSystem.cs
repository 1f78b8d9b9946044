/*
 * Connects to a cloud save through SocietySystem, sends synchronize and upload requests to the
 * Google Play backend on Android, and on iPhone reports 0 at once. Downloaded JSON is parsed with
 * LitJson into CloudData and merged into GameDate, DialogDate, MidiSongLib and PlayerPrefs. Most
 * of the merge keeps whichever side is further ahead. Two static fields carry state between calls:
 * isSynchronized holds back uploads until a synchronize has run, and UploadedCloudData keeps the
 * last serialized or downloaded snapshot for ComparisonCloudData. When a merge lowers local
 * values, a snapshot taken during the merge is written to a BackupData file, which InputBackupData
 * can load back into the game.
 */
using System;
using UnityEngine;
using LitJson;

//儲存和讀取資料的類別
using System.IO;

public class CloudDataSystem{
	
	/// <summary>
	/// Set to true by SynchronizeCloudDataToGame(string) and by UploadCloudData_Synchronize after a
	/// sync result of 1 or 3. Nothing in this class sets it back to false, so after the first
	/// success InitialSynchronize stops contacting the cloud.
	/// </summary>
	public static bool isSynchronized = false;
    /// <summary>
    /// Last snapshot compared by ComparisonCloudData. GetCloudDataString replaces it with each
    /// serialized CloudData, and DecodingCloudData replaces it with the downloaded data when called
    /// without isSynchronize. While it is null, ComparisonCloudData reports no difference.
    /// </summary>
    public static CloudData UploadedCloudData;
    //-------------------------
    //獲取連接狀態
    public static bool isConnection
    	{
		get
			{
			// Read-only pass-through, so connection state lives only in SocietySystem.
			return SocietySystem.isConnection;
			}
    	}
	
	//初始化要求連接
    public static void Connection(Action<bool> Callback){
        // Callback is handed straight to SocietySystem, so when and with what it fires is decided
        // there.
        SocietySystem.Connection(Callback);
    }
	
	//初始化和同步呼叫
    public static void ConnectionSynchronize(Action<bool> ConnectionCallback, Action<int> SynchronizeCallback){
        // Only Android and iPhone try to connect. Every other platform reports false and 0 at
        // once, on the calling thread.
        switch(Application.platform){
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                    // The connection result always reaches ConnectionCallback first. A synchronize
                    // starts only on success; a failed connection sends 0 to SynchronizeCallback
                    // instead.
                    SocietySystem.Connection((bool t) => {
                        if(ConnectionCallback != null) ConnectionCallback(t);
                        if(t)
                            InitialSynchronize(SynchronizeCallback);
                        else
                            if(SynchronizeCallback != null) SynchronizeCallback(0);
                    });
                    break;
			default:
				if(ConnectionCallback != null) ConnectionCallback(false);
				if(SynchronizeCallback != null) SynchronizeCallback(0);
				break;
        }
    }
	
	//初始化同步呼叫callback 0:發生錯誤 1:更新 2:上傳 3:無資料
    public static void InitialSynchronize(Action<int> Callback){
        // Once a sync has succeeded, callers get 1 without a cloud round trip. Only the first
        // call, or calls after failed syncs, reach SynchronizeCloudData.
        if(!isSynchronized)
            SynchronizeCloudData(Callback);
		else
			if(Callback != null) Callback(1);
	}

	//同步呼叫callback 0:發生錯誤 1:更新 2:上傳 3:無資料
    public static void SynchronizeCloudData(Action<int> Callback){
        // There is no default case, so on platforms other than Android and iPhone the callback is
        // never invoked.
        switch(Application.platform){
            case RuntimePlatform.Android:
				GPGCloudSynchronize(Callback);
				break;
			case RuntimePlatform.IPhonePlayer:
				iOSCloudSynchronize(Callback);
				break;
		}
	}
   
	//執行同步, callback 0:發生錯誤 1:更新 2:上傳 3:無資料
    private static void GPGCloudSynchronize(Action<int> Callback){
        // The result code comes back through GooglePlayGameBasic. It presumably hands downloaded
        // text to DecodingCloudData or SynchronizeCloudDataToGame, which do the merge.
        GooglePlayGameBasic.Instance.AutoLoadFromCloud(Callback);
    }

    //執行同步, callback 0:發生錯誤 1:更新 2:上傳 3:無資料
    private static void iOSCloudSynchronize(Action<int> Callback){
        // No cloud call is made on this path: the callback gets 0 immediately and a message is
        // logged.
        if(Callback != null) Callback(0);
        Debug.Log("平台錯誤");
    }

    //上傳雲端, callback 0:發生錯誤 1:成功
    public static void UploadCloudData(Action<int> Callback, Action<int> Calling){
        // Calling receives 4 before the upload begins, on both platforms. Other platforms fall
        // through and neither callback fires.
        switch(Application.platform){
			case RuntimePlatform.Android:
                if(Calling != null) Calling(4);
				GPGUploadCloudData(Callback);
				break;
			case RuntimePlatform.IPhonePlayer:
                if(Calling != null) Calling(4);
				iOSUploadCloudData(Callback);
				break;
		}
	}
	
	//上傳雲端前的檢查, callback 0:發生錯誤 1:成功 2:更新中 3:上傳中 -2:無法同步
    public static void UploadCloudData_Synchronize(Action<int> Callback = null, Action<int> Calling = null){
        // An upload is only allowed after a successful synchronize. Otherwise it first syncs, so
        // cloud data that is further ahead is merged before local data overwrites it.
        switch(Application.platform){
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                if(isSynchronized)
                    UploadCloudData(Callback, Calling);
                else{
                    // Calling gets 2 before the sync starts; UploadCloudData sends 4 later when
                    // the upload itself begins.
                    if(Calling != null) Calling(2);
                    // Sync results 1 and 3 both count as synchronized and chain into the upload.
                    // Any other result, such as 0 or 2, cancels the upload and reports -2 to
                    // Callback.
                    InitialSynchronize((int t)=>{
                        switch(t){
                            case 3:
         						isSynchronized = true;
                                UploadCloudData(Callback, Calling);
                                break;
                            case 1:
         						isSynchronized = true;
                                UploadCloudData(Callback, Calling);
                                break;
                            default:
                                if(Callback != null) Callback(-2);
                                break;
                        }
                    });
                }
                break;
        }
    } 
	
	//執行上傳, callback 0:發生錯誤 1:成功
    private static void GPGUploadCloudData(Action<int> Callback){
        // GooglePlayGameBasic.AutoSaveToCloud produces the upload result; presumably it serializes
        // with GetCloudDataString, which also refreshes UploadedCloudData.
        GooglePlayGameBasic.Instance.AutoSaveToCloud(Callback);
    }

    //執行上傳, callback 0:發生錯誤 1:成功 
    private static void iOSUploadCloudData(Action<int> Callback){
        // Reports 0 at once and logs, without uploading.
        if(Callback != null) Callback(0);
        Debug.Log("平台錯誤");
    }
	
	//---------------------
	//解析雲端資料轉成遊戲資料
    public static bool SynchronizeCloudDataToGame(string NowData){
        // isSynchronized becomes true even when parsing fails and null comes back. The return
        // value only says whether parsing succeeded: a non-null parse returns true even if the
        // private overload imported nothing.
        CloudData SDate = CloudData.GetCloudPlayerData(NowData);
		isSynchronized = true;
        if(SDate != null){
			SynchronizeCloudDataToGame(SDate);
            return true;
		}
		else
            return false;
    }
	
	//同步雲端資料轉成遊戲資料
    private static bool SynchronizeCloudDataToGame(CloudData DCloudData){
		// The data is imported as a whole only when CheckSynchronize_Good finds no value lower
		// than local; otherwise nothing is written.
		bool OK = true;
		OK = CheckSynchronize_Good(DCloudData);
		if(OK){ 
        	DCloudData.ImportToGame();
		}
		return OK;
    }
	
	//比較雲端上現有的資料. 有變則true
    public static bool ComparisonCloudData(){
		// All fifteen fields are compared without stopping early; any single mismatch makes the
		// result true.
		bool DifferentData = false;
		if(UploadedCloudData != null){
			// Built from current game state by CloudData.CreationCloudData, so it reflects local
			// values at the moment of the call.
			CloudData NowData = CloudData.CreationCloudData();
			//-----------------------
			if(UploadedCloudData.chapter1_Progress != NowData.chapter1_Progress)
				DifferentData = true;
			
			if(UploadedCloudData.chapter2_Progress != NowData.chapter2_Progress)
				DifferentData = true;
			
			if(UploadedCloudData.chapter3_Progress != NowData.chapter3_Progress)
				DifferentData = true;
			
			if (UploadedCloudData.chapter1_MoveValue != NowData.chapter1_MoveValue)
				DifferentData = true;
			
			if (UploadedCloudData.chapter2_MoveValue != NowData.chapter2_MoveValue)
				DifferentData = true;
			
			if (UploadedCloudData.chapter3_MoveValue != NowData.chapter3_MoveValue)
				DifferentData = true;
			
			//-------------
			
			if(UploadedCloudData.RoleDialog_Progress1 != NowData.RoleDialog_Progress1)
				DifferentData = true;
			if(UploadedCloudData.Chapter1_StartStory != NowData.Chapter1_StartStory)
				DifferentData = true;
			if(UploadedCloudData.Chapter1_EndStory != NowData.Chapter1_EndStory)
				DifferentData = true;
			
			if(UploadedCloudData.RoleDialog_Progress2 != NowData.RoleDialog_Progress2)
				DifferentData = true;
			if(UploadedCloudData.Chapter2_StartStory != NowData.Chapter2_StartStory)
				DifferentData = true;
			if(UploadedCloudData.Chapter2_EndStory != NowData.Chapter2_EndStory)
				DifferentData = true;
			
			if(UploadedCloudData.RoleDialog_Progress3 != NowData.RoleDialog_Progress3)
				DifferentData = true;
			if(UploadedCloudData.Chapter3_StartStory != NowData.Chapter3_StartStory)
				DifferentData = true;
			if(UploadedCloudData.Chapter3_EndStory != NowData.Chapter3_EndStory)
				DifferentData = true;
		//---------
		}			
		return DifferentData;
	}
	
	//轉成Json檔儲存在雲端
    public static string GetCloudDataString(){
        // The new object becomes UploadedCloudData before serialization, so every call also resets
        // the baseline for ComparisonCloudData.
        CloudData DCloudData = new CloudData();
        UploadedCloudData = DCloudData;
        string JsonCloudData = JsonMapper.ToJson(DCloudData);
		Debug.Log(JsonCloudData);
        return JsonCloudData;
	}
	
	//讀取雲端資料
    public static bool DecodingCloudData(string DownloadData, bool BackupDataLoad, bool isSynchronize){
        // Only JsonException is caught. Other exceptions thrown while merging, such as list index
        // errors, propagate to the caller.
        try{
            CloudData DCloudData = JsonMapper.ToObject<CloudData>(DownloadData);
            if(isSynchronize){
				bool CloudDataisOld = false;
				// Chapter 1 data counts as old when the cloud's progress plus move value trails
				// local by more than 20. For example, cloud 30+10=40 and local 50+15=65: 40+20=60
				// < 65, so CloudDataisOld is true.
				if(DCloudData.chapter1_Progress + DCloudData.chapter1_MoveValue + 20 
				 < GameDate.chapter1_Progress + GameDate.chapter1_MoveValue)
					CloudDataisOld = true;
				// The basic merge runs before the full merge. Then PlayerPrefs.Save flushes every
				// key written by both, and GameDate.DateReload runs after the flush.
				SynchronizeCloudData_Basic(DCloudData);
				SynchronizeCloudData(DCloudData, BackupDataLoad, CloudDataisOld);
				PlayerPrefs.Save();
				GameDate.DateReload();
			}
			else
				UploadedCloudData = DCloudData;
		}catch(JsonException){
			Debug.Log("格式錯誤");
            return false;
        }
        return true;
	}
	
	//同步雲端遊戲進度與故事解鎖資料
	private static void SynchronizeCloudData_Basic(CloudData DCloudData){
		// For each chapter, the cloud wins only when its progress plus move value is strictly
		// greater than local. A tie keeps local values, and so does a lower sum. The dialog
		// progress and story flags of that chapter move together with it.
		if(DCloudData.chapter1_Progress + DCloudData.chapter1_MoveValue > GameDate.chapter1_Progress + GameDate.chapter1_MoveValue){
			GameDate.chapter1_Progress = DCloudData.chapter1_Progress;
            GameDate.chapter1_MoveValue = DCloudData.chapter1_MoveValue;     
            DialogDate.RoleDialog_Progress1 = DCloudData.RoleDialog_Progress1;
			PlayerPrefs.SetFloat("chapter1_Progress", GameDate.chapter1_Progress);
			PlayerPrefs.SetFloat("chapter1_MoveValue",GameDate.chapter1_MoveValue);
			PlayerPrefs.SetInt("RoleDialog_Progress1", DialogDate.RoleDialog_Progress1);
			
			// A negative story value in the cloud means false and is stored as 0; zero or any
			// positive value means true and is stored as 1.
			if(DCloudData.Chapter1_StartStory < 0){
				DialogDate.Chapter1_StartStory = false;
				PlayerPrefs.SetInt("Chapter1_StartStory", 0);
			}
			else{
				DialogDate.Chapter1_StartStory = true;
				PlayerPrefs.SetInt("Chapter1_StartStory", 1);
			}
			
			if(DCloudData.Chapter1_EndStory < 0){
				DialogDate.Chapter1_EndStory = false;
				PlayerPrefs.SetInt("Chapter1_EndStory", 0);
			}
			else{
				DialogDate.Chapter1_EndStory = true;
				PlayerPrefs.SetInt("Chapter1_EndStory", 1);
			}
		}
		
		if(DCloudData.chapter2_Progress + DCloudData.chapter2_MoveValue > GameDate.chapter2_Progress + GameDate.chapter2_MoveValue){
			GameDate.chapter2_Progress = DCloudData.chapter2_Progress;
            GameDate.chapter2_MoveValue = DCloudData.chapter2_MoveValue;     
            DialogDate.RoleDialog_Progress2 = DCloudData.RoleDialog_Progress2;
			PlayerPrefs.SetFloat("chapter2_Progress", GameDate.chapter2_Progress);
			PlayerPrefs.SetFloat("chapter2_MoveValue",GameDate.chapter2_MoveValue);
			PlayerPrefs.SetInt("RoleDialog_Progress2", DialogDate.RoleDialog_Progress2);
			
			if(DCloudData.Chapter2_StartStory < 0){
				DialogDate.Chapter2_StartStory = false;
				PlayerPrefs.SetInt("Chapter2_StartStory", 0);
			}
			else{
				DialogDate.Chapter2_StartStory = true;
				PlayerPrefs.SetInt("Chapter2_StartStory", 1);
			}
			
			if(DCloudData.Chapter2_EndStory < 0){
				DialogDate.Chapter2_EndStory = false;
				PlayerPrefs.SetInt("Chapter2_EndStory", 0);
			}
			else{
				DialogDate.Chapter2_EndStory = true;
				PlayerPrefs.SetInt("Chapter2_EndStory", 1);
			}
		}
		
		if(DCloudData.chapter3_Progress + DCloudData.chapter3_MoveValue > GameDate.chapter3_Progress + GameDate.chapter3_MoveValue){
			GameDate.chapter3_Progress = DCloudData.chapter3_Progress;
            GameDate.chapter3_MoveValue = DCloudData.chapter3_MoveValue;     
            DialogDate.RoleDialog_Progress3 = DCloudData.RoleDialog_Progress3;
			PlayerPrefs.SetFloat("chapter3_Progress", GameDate.chapter3_Progress);
			PlayerPrefs.SetFloat("chapter3_MoveValue",GameDate.chapter3_MoveValue);
			PlayerPrefs.SetInt("RoleDialog_Progress3", DialogDate.RoleDialog_Progress3);
			
			if(DCloudData.Chapter3_StartStory < 0){
				DialogDate.Chapter3_StartStory = false;
				PlayerPrefs.SetInt("Chapter3_StartStory", 0);
			}
			else{
				DialogDate.Chapter3_StartStory = true;
				PlayerPrefs.SetInt("Chapter3_StartStory", 1);
			}
			
			if(DCloudData.Chapter3_EndStory < 0){
				DialogDate.Chapter3_EndStory = false;
				PlayerPrefs.SetInt("Chapter3_EndStory", 0);
			}
			else{
				DialogDate.Chapter3_EndStory = true;
				PlayerPrefs.SetInt("Chapter3_EndStory", 1);
			}
		}
		
		// The loop length comes from chapter1_Rank1. Every other rank, score and full-combo list
		// must be at least that long, and so must MidiSongDates; otherwise an index exception
		// escapes. The second argument, 0 to 3, selects which of the four data sets the value goes
		// to.
		for(int i = 0; i < DCloudData.chapter1_Rank1.Count; i++){
			MidiSongLib.MidiSongDates[i].SaveRank_safe(DCloudData.chapter1_Rank1[i], 0);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(DCloudData.chapter1_Score1[i], 0);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(DCloudData.chapter1_Fullcombo1[i], 0);
			
			MidiSongLib.MidiSongDates[i].SaveRank_safe(DCloudData.chapter1_Rank2[i], 1);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(DCloudData.chapter1_Score2[i], 1);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(DCloudData.chapter1_Fullcombo2[i], 1);
			
			MidiSongLib.MidiSongDates[i].SaveRank_safe(DCloudData.chapter1_Rank3[i], 2);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(DCloudData.chapter1_Score3[i], 2);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(DCloudData.chapter1_Fullcombo3[i], 2);
			
			MidiSongLib.MidiSongDates[i].SaveRank_safe(DCloudData.chapter1_Rank4[i], 3);
			MidiSongLib.MidiSongDates[i].SaveHighestScore_safe(DCloudData.chapter1_Score4[i], 3);
			MidiSongLib.MidiSongDates[i].SaveHighestFullcombo_safe(DCloudData.chapter1_Fullcombo4[i], 3);
        }
    }
	
	//將DCloudData的檔案內的資料進行比對, 有則儲存
	private static void SynchronizeCloudData(CloudData DCloudData, bool BackupDataLoad, bool CloudDataisOld){
		// Open items (indices 0 to 8) are merged only when the cloud list has at least 9 entries.
		// Local state 0 takes any larger cloud value, state 1 takes only 2, state 3 takes 1 or 2,
		// and state 2 is never changed. Example: local 3 with cloud 1 is stored as 1.
		if(DCloudData.chapter1_Item_Open.Count >= 9){
			for(int i = 0; i < 9; i++){
				int GI = PlayerPrefs.GetInt("chapter1_Item_" + (i), 0);
				int DI = DCloudData.chapter1_Item_Open[i];
				switch(GI){
					case 0:
						if(DI > GI){ PlayerPrefs.SetInt("chapter1_Item_" + (i), DI);}
						break;
					case 1:
						if(DI == 2){PlayerPrefs.SetInt("chapter1_Item_" + (i), DI); }
						break;
					case 3:
						if(DI == 2 || DI == 1){PlayerPrefs.SetInt("chapter1_Item_" + (i), DI); }
						break;
				}
			}
		}
		
		// Hidden items use keys chapter1_Item_100 to chapter1_Item_112 and default to 3 when
		// unset. The merge rules are the same as for open items.
		if(DCloudData.chapter1_Item_Hide.Count >= 13){
			for(int i = 0; i < 13; i++){
				int GI = PlayerPrefs.GetInt("chapter1_Item_" + (100 + i), 3);
				int DI = DCloudData.chapter1_Item_Hide[i];
				switch(GI){
					case 0:
						if(DI > GI){ PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), DI);}
						break;
					case 1:
						if(DI == 2){PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), DI); }
						break;
					case 3:
						if(DI == 2 || DI == 1){PlayerPrefs.SetInt("chapter1_Item_" + (100 + i), DI); }
						break;
				}
			}
		}
		
		// Challenge levels form six stages of 8 entries. Each entry only ever goes up. Entries 0
		// to 3 compare against a default of 1 and the rest against 0. A stage whose array is
		// shorter than 8 is skipped entirely.
		if(DCloudData.chapter1_ChallengeLv.Count >= 6){
			int Clv = 8;
			for(int i = 0; i < 6; i++){
				if(DCloudData.chapter1_ChallengeLv[i].Length >= Clv){
					for(int j = 0; j < Clv; j++){
						int Lv = DCloudData.chapter1_ChallengeLv[i][j];
						if(j <= 3){
							if(Lv > PlayerPrefs.GetInt("c1_st" + i + "ChallengeLv" + j, 1)){ 
								PlayerPrefs.SetInt("c1_st" + i + "ChallengeLv" + j, Lv);
							}
						}
						else if(Lv > PlayerPrefs.GetInt("c1_st" + i + "ChallengeLv" + j, 0)){ 
							PlayerPrefs.SetInt("c1_st" + i + "ChallengeLv" + j, Lv);
						}
					}
				}
			}
		}

		// Built at this point, after the item and challenge writes but before the branches below,
		// and used as the backup content if a downgrade is found. As a side effect it also
		// replaces UploadedCloudData.
		string GameCloudData = GetCloudDataString();
		// Set by the overwrite branch whenever a cloud value it applies is lower than local. It
		// decides whether a backup file is written at the end.
		bool LocalDataDowngraded = false;
		
		// A SaveCount of -1 takes the raise-only path: each value is taken from the cloud only if
		// it is higher than local, and Crystal and Gem are left untouched.
		if(DCloudData.SaveCount == -1){
			if(DCloudData.SpeedMaxLv > PlayerPrefs.GetInt("SpeedMaxLv", 7))
				PlayerPrefs.SetInt("SpeedMaxLv", DCloudData.SpeedMaxLv);

			if(DCloudData.SEUnlock.Length >= 20 && DCloudData.RSEUnlock.Length >= 20){
				for(int i = 0; i < 20; i++){
					// The first three SEUnlock entries default to 1 and the rest to 0, matching
					// CheckSynchronize_Good and CheckSynchronize_Bad.
					if(i < 3){
						if(DCloudData.SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 1))
	                        PlayerPrefs.SetInt("SEUnlock" + i, DCloudData.SEUnlock[i]);
					}
					else if(DCloudData.SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 0))
	                    PlayerPrefs.SetInt("SEUnlock" + i, DCloudData.SEUnlock[i]);

					if(DCloudData.RSEUnlock[i] > PlayerPrefs.GetInt("RSEUnlock" + i, 0))
						PlayerPrefs.SetInt("RSEUnlock" + i, DCloudData.RSEUnlock[i]);
				}
			}

			if(DCloudData.LifeLv > PlayerPrefs.GetInt("LifeLv", 0))
						PlayerPrefs.SetInt("LifeLv", DCloudData.LifeLv);

			if(DCloudData.LifeLvG > PlayerPrefs.GetInt("LifeLvG", 0))
						PlayerPrefs.SetInt("LifeLvG", DCloudData.LifeLvG);

			if(DCloudData.N_SongCount > GameDate.N_SongCount)
				GameDate.N_SongCount = DCloudData.N_SongCount;

			if(DCloudData.G_SongCount > GameDate.G_SongCount)
				GameDate.G_SongCount = DCloudData.G_SongCount;
			
			// A higher cloud value only unlocks a song; this path never locks one.
			for(int i = 0; i < DCloudData.chapter1_SongUnlock.Count; i++){
			
				if(DCloudData.chapter1_SongUnlock[i] > MidiSongLib.MidiSongDates[i].isUnlock)
					MidiSongLib.MidiSongDates[i].Unlock();
			}
		}
		else if(DCloudData.SaveCount > PlayerPrefs.GetInt("CloudDataSaveCount", 0) && !CloudDataisOld || (BackupDataLoad || CheckSynchronize_Good(DCloudData))){
			
			// Overwriting is skipped when CheckSynchronize_Bad finds no cloud value above local.
			// Otherwise, every cloud value that is zero or positive replaces the local one, even a
			// lower one. Negative values are treated as absent. SpeedMaxLv is applied only above
			// 7, and SEUnlock entries 0 to 2 are not touched here.
			if(!CheckSynchronize_Bad(DCloudData)){  
				// Each lowering comparison is made before the write, because the write would
				// otherwise hide the difference.
				if(DCloudData.SpeedMaxLv > 7){
					if(DCloudData.SpeedMaxLv < PlayerPrefs.GetInt("SpeedMaxLv", 7))
						LocalDataDowngraded = true;//梅帶如果速度檔被舊資料降級,覆蓋倒雲端
					PlayerPrefs.SetInt("SpeedMaxLv", DCloudData.SpeedMaxLv);
				}
				//音效解鎖檔
				if(DCloudData.SEUnlock.Length >= 20 && DCloudData.RSEUnlock.Length >= 20){
					for(int i = 0; i < 20; i++){
						if(i >= 3 && DCloudData.SEUnlock[i] >= 0){
							if(DCloudData.SEUnlock[i] < PlayerPrefs.GetInt("SEUnlock" + i, 0))
								LocalDataDowngraded = true;//梅帶如果速度檔被舊資料降級,覆蓋倒雲端
	                        PlayerPrefs.SetInt("SEUnlock" + i, DCloudData.SEUnlock[i]);
						}

						if(DCloudData.RSEUnlock[i] >= 0){
							if(DCloudData.RSEUnlock[i] < PlayerPrefs.GetInt("RSEUnlock" + i, 0))
								LocalDataDowngraded = true;//梅帶如果速度檔被舊資料降級,覆蓋倒雲端
							PlayerPrefs.SetInt("RSEUnlock" + i, DCloudData.RSEUnlock[i]);
						}
					}
				}
				//生命檔
				if(DCloudData.LifeLv >= 0){
					if(DCloudData.LifeLv < PlayerPrefs.GetInt("LifeLv", 0))
						LocalDataDowngraded = true;//梅帶如果速度檔被舊資料降級,覆蓋倒雲端
					PlayerPrefs.SetInt("LifeLv", DCloudData.LifeLv);
				}
				//大生命檔
				if(DCloudData.LifeLvG >= 0){
					if(DCloudData.LifeLvG < PlayerPrefs.GetInt("LifeLvG", 0))
						LocalDataDowngraded = true;//梅帶如果速度檔被舊資料降級,覆蓋倒雲端
					PlayerPrefs.SetInt("LifeLvG", DCloudData.LifeLvG);
				}
				//小水晶購買次數
				if(DCloudData.N_SongCount >= 0){
					if(DCloudData.N_SongCount < GameDate.N_SongCount)
						LocalDataDowngraded = true;//梅帶如果速度檔被舊資料降級,覆蓋倒雲端
					GameDate.N_SongCount = DCloudData.N_SongCount;
				}
				//大水晶購買次數
				if(DCloudData.G_SongCount >= 0){
					if(DCloudData.G_SongCount < GameDate.G_SongCount)
						LocalDataDowngraded = true;//梅帶如果速度檔被舊資料降級,覆蓋倒雲端
					GameDate.G_SongCount = DCloudData.G_SongCount;
				}
				//歌解鎖檔
				for(int i = 0; i < DCloudData.chapter1_SongUnlock.Count; i++){
					if(DCloudData.chapter1_SongUnlock[i] < MidiSongLib.MidiSongDates[i].isUnlock)
						LocalDataDowngraded = true;//梅帶如果速度檔被舊資料降級,覆蓋倒雲端
					if(DCloudData.chapter1_SongUnlock[i] > MidiSongLib.MidiSongDates[i].isUnlock)
						MidiSongLib.MidiSongDates[i].Unlock();
					else if(DCloudData.chapter1_SongUnlock[i] == 0 && MidiSongLib.MidiSongDates[i].isUnlock > 0)
						MidiSongLib.MidiSongDates[i].Lock();
				}
				//水晶數量
				if(DCloudData.Crystal >= 0)
					GameDate.Crystal = DCloudData.Crystal;
				//鑽石數量
				if(DCloudData.Gem >= 0)
					GameDate.Gem = DCloudData.Gem;
			}
			
			// The stored save count only increases, even when the cloud data was applied with a
			// lower count through the BackupDataLoad or CheckSynchronize_Good conditions.
			if(DCloudData.SaveCount > PlayerPrefs.GetInt("CloudDataSaveCount", 0)){
				 PlayerPrefs.SetInt("CloudDataSaveCount", DCloudData.SaveCount);
				
			}
			
			// The snapshot from before these writes is saved only when something was lowered and
			// the data did not itself come from a backup load, so loading a backup never replaces
			// the backup file.
			if(LocalDataDowngraded && !BackupDataLoad){
				ExportBackupData(GameCloudData);

			}
		}
	}
	
	//同步進度舊與新的比較, 表現好則True
	private static bool CheckSynchronize_Good(CloudData DCloudData){
		// Returns true only when no cloud value is below local. Every check runs, and a missing
		// local key counts as its default: 7 for SpeedMaxLv, 1 for SEUnlock 0 to 2, and 0 for the
		// rest. SE arrays shorter than 20 skip the sound checks.
		bool CheckSynchronizeData = true;
		
		//速度
		if(DCloudData.SpeedMaxLv < PlayerPrefs.GetInt("SpeedMaxLv", 7)){
				CheckSynchronizeData = false;
				}
		//音效
		if(DCloudData.SEUnlock.Length >= 20 && DCloudData.RSEUnlock.Length >= 20){
			for(int i = 0; i < 20; i++){
					if(i < 3){
					if(DCloudData.SEUnlock[i] < PlayerPrefs.GetInt("SEUnlock" + i, 1)){
						CheckSynchronizeData = false;
					}
				}
				else if(DCloudData.SEUnlock[i] < PlayerPrefs.GetInt("SEUnlock" + i, 0)){
							CheckSynchronizeData = false;
							}

				if(DCloudData.RSEUnlock[i] < PlayerPrefs.GetInt("RSEUnlock" + i, 0)){
					CheckSynchronizeData = false;
					}
				}
		}
		//生命
		if(DCloudData.LifeLv < PlayerPrefs.GetInt("LifeLv", 0)){
			CheckSynchronizeData = false;
			}
		//大生命
		if(DCloudData.LifeLvG < PlayerPrefs.GetInt("LifeLvG", 0)){
			CheckSynchronizeData = false;
			}
		//小水晶次數
		if(DCloudData.N_SongCount < GameDate.N_SongCount){
			CheckSynchronizeData = false;
			}
		//大水晶次數
		if(DCloudData.G_SongCount < GameDate.G_SongCount){
			CheckSynchronizeData = false;
			}
		//歌解鎖
		for(int i = 0; i < DCloudData.chapter1_SongUnlock.Count; i++){
			if(DCloudData.chapter1_SongUnlock[i] < MidiSongLib.MidiSongDates[i].isUnlock){
				CheckSynchronizeData = false;
				}
		}
		//水晶
		if(DCloudData.Crystal < GameDate.Crystal){
			CheckSynchronizeData = false;
			}
		//鑽石
		if(DCloudData.Gem < GameDate.Gem){
			CheckSynchronizeData = false;
			}
		
		return CheckSynchronizeData;
	}
	
	//同步進度舊與新的比較, 表現差則true
	private static bool CheckSynchronize_Bad(CloudData DCloudData){
		// Mirror of CheckSynchronize_Good: returns true only when no cloud value is above local.
		// Equal data makes both checks true.
		bool CheckSynchronizeData = true;
		//速度
		if(DCloudData.SpeedMaxLv > PlayerPrefs.GetInt("SpeedMaxLv", 7))
				CheckSynchronizeData = false;
		//音效
		if(DCloudData.SEUnlock.Length >= 20 && DCloudData.RSEUnlock.Length >= 20){
			for(int i = 0; i < 20; i++){
					if(i < 3){
					if(DCloudData.SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 1))
						CheckSynchronizeData = false;
				}
				else if(DCloudData.SEUnlock[i] > PlayerPrefs.GetInt("SEUnlock" + i, 0))
						CheckSynchronizeData = false;

				if(DCloudData.RSEUnlock[i] > PlayerPrefs.GetInt("RSEUnlock" + i, 0))
					CheckSynchronizeData = false;
				}
		}
		//生命
		if(DCloudData.LifeLv > PlayerPrefs.GetInt("LifeLv", 0))
			CheckSynchronizeData = false;
		//大生命
		if(DCloudData.LifeLvG > PlayerPrefs.GetInt("LifeLvG", 0))
			CheckSynchronizeData = false;
		//小水晶次數
		if(DCloudData.N_SongCount > GameDate.N_SongCount)
			CheckSynchronizeData = false;
		//大水晶次數
		if(DCloudData.G_SongCount > GameDate.G_SongCount)
			CheckSynchronizeData = false;
		//歌解鎖
		for(int i = 0; i < DCloudData.chapter1_SongUnlock.Count; i++){
			if(DCloudData.chapter1_SongUnlock[i] > MidiSongLib.MidiSongDates[i].isUnlock)
				CheckSynchronizeData = false;
		}
		//水晶
		if(DCloudData.Crystal > GameDate.Crystal)
			CheckSynchronizeData = false;
		//鑽石
		if(DCloudData.Gem > GameDate.Gem)
			CheckSynchronizeData = false;
		
		return CheckSynchronizeData;
	}
	
	//------------------檔案------------------
	//備份資料
	public static void ExportBackupData(){
		// Any existing file is deleted first, so CreateTextFile writes it from scratch rather than
		// appending to old content.
		string path = Application.persistentDataPath + "/" + "BackupData";
		Debug.Log(path);
		FileInfo t = new FileInfo(path);
		
		if(t.Exists)
			t.Delete();

		//新建file
		CreateTextFile(path, GetCloudDataString());
		Debug.Log("儲存OK");
	}
	
	//備份資料
	public static void ExportBackupData(string CloudDataString){
		// Same as the overload above, but writes a snapshot supplied by the caller.
		// SynchronizeCloudData passes the one taken before its merge writes.
		string path = Application.persistentDataPath + "/" + "BackupData";
		Debug.Log(path);
		FileInfo t = new FileInfo(path);
		
		if(t.Exists)
			t.Delete();

		//新建file
		CreateTextFile(path, CloudDataString);
		Debug.Log("儲存OK");
	}
	
	//新建文件
	private static void CreateTextFile(string path, string infos){
		//建立檔案用的物件
		StreamWriter sw;
		// If the file already exists, the text is appended, not replaced. ExportBackupData deletes
		// the file beforehand to get a clean write.
		FileInfo t = new FileInfo(path);

		//不存在時
		if (!t.Exists)
		  {//建立檔案
		    sw = t.CreateText();
		  }
		else{//附加讀寫
		  sw = t.AppendText();
		}

		sw.Write(infos); //寫訊息

		//關閉
		sw.Close();sw.Dispose();
	}
	
	//讀取資料
	public static bool InputBackupData(){
		//Unity自帶路徑 (任何裝置可用), 讀寫文件,現為備份
		string path = Application.persistentDataPath + "/" + "BackupData";
		Debug.Log(path);

		//判斷文件是否存在
		if (File.Exists(path)){

			// Only IOException from opening the file is caught; a read error later in ReadToEnd
			// would propagate.
			StreamReader sr = null;
			try{//讀文檔
				sr = File.OpenText(path);
			}catch(IOException){
				return false;
			}

			string infos = sr.ReadToEnd();
			sr.Close();
			sr.Dispose();
			// The backup is imported directly with ImportToGame. It skips CheckSynchronize_Good,
			// so it can lower local values.
			try{
				//解析
				CloudData DCloudData = JsonMapper.ToObject<CloudData>(infos);
				//替換進去遊戲
				DCloudData.ImportToGame();
			}catch(JsonException){
				Debug.Log("格式錯誤");
				return false;
			}
			return true;
		}
		else{
			//找不到文檔
			Debug.Log("無資料");
			// A missing file, an open failure and a JSON format error all return false; the caller
			// cannot tell them apart.
			return false;
		}   
	}
	//---------------------------------
}
