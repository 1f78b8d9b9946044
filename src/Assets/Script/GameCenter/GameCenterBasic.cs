/*
 * Wraps iOS Game Center for the game. Initialize hooks the plugin's events and binds the
 * cloud-save serializer and loader, and most later calls check that the plugin is initialized
 * before acting. Saving turns the game's text into UTF-8 and stores it as one named save. Loading
 * fetches the saved games, reads the first one and hands its text to SynchronizeCloudData. Each
 * asynchronous request keeps its caller's callback in a field, fires it from the plugin's handler
 * and then clears it. Save and load callbacks receive these codes: 0 not connected, 1 success, 3
 * nothing to save or no saves, -1 plugin failure, and -2 or -3 from SynchronizeCloudDataEvent.
 */
#define RELEASE
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameCenterBasic : UnitySingletonG<GameCenterBasic>
{
    /// <summary>
    /// Holds the Initialize caller's callback until OnAuthFinished reports the authentication
    /// result. It is cleared after one call.
    /// </summary>
    System.Action<bool> InitializeEvent;
    /// <summary>
    /// Static, so the IDs of achievements seen at 100 progress are shared by all instances. The
    /// achievement handlers add entries without duplicates.
    /// </summary>
    static List<string> UnlockedAchID = new List<string>();

    /// <summary>
    /// Returns the game state as the text to upload. An empty result makes AutoSavedGames report 3
    /// without saving.
    /// </summary>
    public delegate string CloudDataEvent();
    public CloudDataEvent GetCloudData;
    /// <summary>
    /// Applies downloaded save text to the game and reports whether it worked.
    /// SynchronizeCloudDataEvent maps that to 1 or -2.
    /// </summary>
    public delegate bool LoadCloudDataEvent(string data);
    public LoadCloudDataEvent SynchronizeCloudData;
    
    /// <summary>
    /// When the plugin is already initialized, the callback is answered true at once and nothing is
    /// subscribed again.
    /// </summary>
    public void Initialize(System.Action<bool> callback)
    {
        if (GameCenterManager.IsInitialized == false)
        {
            GameCenterManager.OnAuthFinished += OnAuthFinished;
            GameCenterManager.Init();

            InitializeEvent = callback;
            GameCenterManager.OnAchievementsProgress += OnAchievementsProgress;
            GameCenterManager.OnAchievementsReset += OnAchievementsReset;
            GameCenterManager.OnAchievementsLoaded += OnAchievementsLoaded;

            GameCenterManager.OnScoreSubmitted += OnScoreSubmitted;

            // Binds the default serializer and loader. Because these delegates are public, callers
            // may replace them afterwards.
            GetCloudData = CloudData.GetNowCloudData_Json;
            SynchronizeCloudData = CloudDataSystem.SynchronizeCloudDataToGame;
		}
		else
		{
			if (callback != null)
			{
				callback(true);
			}
		}
    }

    /// <summary>
    /// True once the plugin reports initialization. Unlike the player getters below, it does not
    /// check authentication.
    /// </summary>
    public bool isConnection
    {
        get
        {
            if (GameCenterManager.IsInitialized == false)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Unsubscribes itself so authentication is handled once, logs the outcome and passes success
    /// or failure to the pending Initialize callback.
    /// </summary>
    void OnAuthFinished(SA.Common.Models.Result result)
    {
        GameCenterManager.OnAuthFinished -= OnAuthFinished;
        if (result.IsSucceeded)
        {
            Debug.Log("iOS Player Authed");
        }
        else
        {
            Debug.Log("iOS Player authentication failed");

        }

        if (InitializeEvent != null)
        {
            InitializeEvent(result.IsSucceeded);
            InitializeEvent = null;
        }
    }
    
    /// <summary>
    /// Falls back to an empty string when no serializer is bound, which AutoSavedGames treats as
    /// nothing to save.
    /// </summary>
    string GetCloudDataJson()
    {
        if (GetCloudData != null)
        {
            return GetCloudData();
        }

        return string.Empty;
    }

    /// <summary>
    /// Returns 1 when the loader accepts the data, -2 when it rejects it and -3 when no loader is
    /// bound. The value goes straight to the load callback.
    /// </summary>
    int SynchronizeCloudDataEvent(string data)
    {
        if (SynchronizeCloudData != null)
        {
            if (SynchronizeCloudData(data))
            {
                return 1;
            }
            return -2;
        }

        return -3;
    }

    #region unity method
    /// <summary>
    /// These player getters need both authentication and initialization; otherwise they return an
    /// empty string or null.
    /// </summary>
    public string GetPlayerId()
    {
        if (GameCenterManager.IsPlayerAuthenticated && GameCenterManager.IsInitialized)
        {
            //iOS method
            return GameCenterManager.Player.Id;
        }
        return string.Empty;
    }
    public string GetPlayerName()
    {
        if (GameCenterManager.IsPlayerAuthenticated && GameCenterManager.IsInitialized)
        {
            //iOS method

            return GameCenterManager.Player.DisplayName;
        }
        return string.Empty;
    }
    public string GetPlayerAlias()
    {
        if (GameCenterManager.IsPlayerAuthenticated && GameCenterManager.IsInitialized)
        {
            //iOS method
            return GameCenterManager.Player.Alias;
        }
        return string.Empty;
    }
    public Texture2D GetPlayerBigPhoto()
    {
        if (GameCenterManager.IsPlayerAuthenticated && GameCenterManager.IsInitialized)
        {
            return GameCenterManager.Player.BigPhoto;
        }
        return null;
    }
    public Texture2D GetPlayerSmallPhoto()
    {
        if (GameCenterManager.IsPlayerAuthenticated && GameCenterManager.IsInitialized)
        {
            return GameCenterManager.Player.SmallPhoto;
        }
        return null;
    }

    /// <summary>
    /// Requests the player's identity signature. OnPlayerSignatureRetrieveResult logs the result
    /// and shows it in a native popup.
    /// </summary>
    public void RetrievePlayerSignature()
    {
        GameCenterManager.RetrievePlayerSignature();
        GameCenterManager.OnPlayerSignatureRetrieveResult += OnPlayerSignatureRetrieveResult;
    }

    void OnPlayerSignatureRetrieveResult(GK_PlayerSignatureResult result)
    {
        Debug.Log("OnPlayerSignatureRetrieveResult");

        if (result.IsSucceeded)
        {
            Debug.Log("PublicKeyUrl: " + result.PublicKeyUrl);
            Debug.Log("Signature: " + result.Signature);
            Debug.Log("Salt: " + result.Salt);
            Debug.Log("Timestamp: " + result.Timestamp);

            // The popup text holds the key URL, the signature and the salt on separate lines. The
            // timestamp is only logged.
            string Data = "KeyUrl: " + result.PublicKeyUrl;
            Data += "\n" + result.Signature;
            Data += "\n" + result.Salt;

            IOSNativePopUpManager.showMessage("簽名", Data);
        }
        else
        {
            Debug.Log("Error code: " + result.Error.Code);
            Debug.Log("Error description: " + result.Error.Message);
        }

        // Unsubscribing after each result keeps repeated requests from stacking handlers.
        GameCenterManager.OnPlayerSignatureRetrieveResult -= OnPlayerSignatureRetrieveResult;
    }

    //存檔
    System.Action<int> SaveEndEvent;
    //添加結果回傳事件
    public void AutoSavedGames(System.Action<int> Callback)
    {
        // The callback gets 0 when not connected and 3 when the serializer returns empty text.
        // Otherwise ActionGameSaved reports 1 or -1 later.
        if (isConnection)
        {
            string Data = GetCloudDataJson();

            if (Data.Length > 0)
            {
                // Stored before SaveGame is called, so the result handler can find it even if the
                // plugin answers immediately.
                SaveEndEvent = Callback;
                ISN_GameSaves.ActionGameSaved += ActionGameSaved;
                // The text is stored as UTF-8 bytes under the fixed name AutoSavedGame, so every
                // save uses the same name.
                byte[] d = System.Text.Encoding.UTF8.GetBytes(Data);

                SA.Common.Pattern.Singleton<ISN_GameSaves>.Instance.SaveGame(d, "AutoSavedGame");
            }
            else
            {
                if (Callback != null)
                {
                    Callback(3);
                }
            }
        }
        else
        {
            if (Callback != null)
            {
                Callback(0);
            }
        }
    }
    /// <summary>
    /// Unsubscribes, then reports 1 on success or -1 on failure to the pending save callback and
    /// clears it.
    /// </summary>
    void ActionGameSaved(GK_SaveResult res)
    {
        ISN_GameSaves.ActionGameSaved -= ActionGameSaved;
        if (res.IsSucceeded)
        {

            Debug.Log("Saved");

            if (SaveEndEvent != null)
            {
                SaveEndEvent(1);
                SaveEndEvent = null;
            }
        }
        else
        {

            Debug.Log("Failed: " + res.Error.Message);

            if (SaveEndEvent != null)
            {
                SaveEndEvent(-1);
                SaveEndEvent = null;
            }
        }
    }

    //載入
    System.Action<int> LoadEndEvent;
    //添加結果回傳事件
    public void FetchCloudData_AutoLoad(System.Action<int> callback)
    {
        // Answers 0 at once when not connected. Otherwise the result arrives through
        // ActionSavesFetched and then ActionDataLoaded.
        if (isConnection)
        {
            LoadEndEvent = callback;
            ISN_GameSaves.ActionSavesFetched += ActionSavesFetched;
            SA.Common.Pattern.Singleton<ISN_GameSaves>.Instance.FetchSavedGames();
        }
        else
        {
            if (callback != null)
            {
                callback(0);
            }
        }
    }
    
    /// <summary>
    /// The last fetched save list, kept for Conflitcs, which passes it to conflict resolution.
    /// </summary>
    List<GK_SavedGame> CloudDatas;

    void ActionSavesFetched(GK_FetchResult res)
    {
        ISN_GameSaves.ActionSavesFetched -= ActionSavesFetched;
        if (res.IsSucceeded)
        {
            Debug.Log(res.SavedGames.Count + " saves loaded");

            // Only the first save in the list is loaded. With no saves, the callback receives 3.
            if (res.SavedGames.Count > 0)
            {
                CloudDatas = res.SavedGames;
                LoadCloudData(res.SavedGames[0]);
            }
            else
            {
                if (LoadEndEvent != null)
                {
                    LoadEndEvent(3);
                    LoadEndEvent = null;
                }
            }
        }
        else
        {
            Debug.Log("Failed: " + res.Error.Message);

            if (LoadEndEvent != null)
            {
                LoadEndEvent(-1);
                LoadEndEvent = null;
            }
        }
    }

    /// <summary>
    /// Starts the asynchronous read of one save; its bytes arrive in ActionDataLoaded.
    /// </summary>
    void LoadCloudData(GK_SavedGame CloudData)
    {
        CloudData.ActionDataLoaded += ActionDataLoaded;
        CloudData.LoadData();
    }

    /// <summary>
    /// Decodes the bytes as UTF-8 and lets SynchronizeCloudDataEvent turn the loader's verdict into
    /// the code for the callback. For example, a loader returning false gives -2. A failed read
    /// gives -1.
    /// </summary>
    void ActionDataLoaded(GK_SaveDataLoaded res)
    {
        if (res.IsSucceeded)
        {
            string Data = System.Text.Encoding.UTF8.GetString(res.SavedGame.Data);
            Debug.Log("Data: " + Data);

            if (LoadEndEvent != null)
            {
                LoadEndEvent(SynchronizeCloudDataEvent(Data));
                LoadEndEvent = null;
            }
        }
        else
        {
            Debug.Log("Failed: " + res.Error.Message);

            if (LoadEndEvent != null)
            {
                LoadEndEvent(-1);
                LoadEndEvent = null;
            }
        }
    }

    /// <summary>
    /// Resolves conflicting saves using the first fetched save's data. It needs CloudDatas from an
    /// earlier successful fetch.
    /// </summary>
    void Conflitcs()
    {
        List<GK_SavedGame> deviceSaves = CloudDatas;
        ISN_GameSaves.ActionSavesResolved += ActionSavesResolved;
        string Data = System.Text.Encoding.UTF8.GetString(deviceSaves[0].Data);

        byte[] d = System.Text.Encoding.UTF8.GetBytes(Data);

        SA.Common.Pattern.Singleton<ISN_GameSaves>.Instance.ResolveConflictingSavedGames(deviceSaves, d);
    }

    void ActionSavesResolved(GK_SavesResolveResult res)
    {
        ISN_GameSaves.ActionSavesResolved -= ActionSavesResolved;
        if (res.IsSucceeded)
        {
            Debug.Log("Resolved loaded");
        }
        else
        {
            Debug.Log("Failed: " + res.Error.Message);
        }
    }

    public void ShowLeaderboards()
    {
        if (isConnection)
        {
            GameCenterManager.ShowLeaderboards();
        }
    }

    /// <summary>
    /// IDs of length 0 or 1 are ignored.
    /// </summary>
    public void ShowLeaderboard(string leaderBoardId)
    {
        if (isConnection && leaderBoardId.Length > 1)
        {
            GameCenterManager.ShowLeaderboard(leaderBoardId);
        }
    }

    /// <summary>
    /// Reports the score with context 0 and no result callback. OnScoreSubmitted only answers
    /// callers of the overload below.
    /// </summary>
    public void submitLeaderboards(string leaderBoardId, int hiScore)
    {
        if (isConnection && leaderBoardId.Length > 1)
        {
            GameCenterManager.ReportScore(hiScore, leaderBoardId, 0L);
        }
    }

    System.Action<bool> ReportScoreEnd;

    /// <summary>
    /// Answers false at once when not connected or when the ID is shorter than two characters.
    /// Otherwise OnScoreSubmitted passes on the plugin's success flag.
    /// </summary>
    public void submitLeaderboards(string leaderBoardId, int hiScore, System.Action<bool> callback)
    {
        if (isConnection)
        {
            if (leaderBoardId.Length > 1)
            {
                ReportScoreEnd = callback;
                GameCenterManager.ReportScore(hiScore, leaderBoardId, 0L);
            }
            else
            {
                if (callback != null)
                {
                    callback(false);
                } 
            }
        }
        else
        {
            if (callback != null)
            {
                callback(false);
            } 
        }
    }

    /// <summary>
    /// Subscribed in Initialize. It answers only when a callback is pending and clears that
    /// callback afterwards.
    /// </summary>
    void OnScoreSubmitted(GK_LeaderboardResult result)
    {
        if (ReportScoreEnd != null)
        {
            ReportScoreEnd(result.IsSucceeded);
            ReportScoreEnd = null;
        }
    }

    /// <summary>
    /// Shared by LoadLeaderboardInfo and LoadScore_FRIENDS, so starting one while the other is
    /// pending replaces the earlier callback.
    /// </summary>
    System.Action<GK_Leaderboard> LoadLeaderboardInfoEnd;
    public void LoadLeaderboardInfo(string leaderBoardId, System.Action<GK_Leaderboard> callback)
    {
        LoadLeaderboardInfoEnd = callback;
        GameCenterManager.OnLeadrboardInfoLoaded += OnLeadrboardInfoLoaded;
        GameCenterManager.LoadLeaderboardInfo(leaderBoardId);
    }

    /// <summary>
    /// Passes on the loaded leaderboard on success or null on failure, then clears the callback.
    /// </summary>
    void OnLeadrboardInfoLoaded(GK_LeaderboardResult result)
    {
        GameCenterManager.OnLeadrboardInfoLoaded -= OnLeadrboardInfoLoaded;

        if (result.IsSucceeded)
        {
            if (LoadLeaderboardInfoEnd != null)
            {
                LoadLeaderboardInfoEnd(result.Leaderboard);
                LoadLeaderboardInfoEnd = null;
            }
        }
        else
        {
            if (LoadLeaderboardInfoEnd != null)
            {
                LoadLeaderboardInfoEnd(null);
                LoadLeaderboardInfoEnd = null;
            }
        }
    }
    /// <summary>
    /// Requests friends' all-time scores, passing 1 and DataCount as the range bounds.
    /// </summary>
    public void LoadScore_FRIENDS(string leaderBoardId, System.Action<GK_Leaderboard> callback,int DataCount)
    {
        LoadLeaderboardInfoEnd = callback;
        GameCenterManager.OnScoresListLoaded += OnScoresListLoaded;

            GameCenterManager.LoadScore(leaderBoardId, 1, DataCount ,GK_TimeSpan.ALL_TIME, GK_CollectionType.FRIENDS);
    }

    /// <summary>
    /// Besides answering the callback, shows a native success or failure message.
    /// </summary>
    void OnScoresListLoaded(GK_LeaderboardResult res)
    {
        GameCenterManager.OnScoresListLoaded -= OnScoresListLoaded;
        if (res.IsSucceeded)
        {
            if (LoadLeaderboardInfoEnd != null)
            {
                LoadLeaderboardInfoEnd( res.Leaderboard);
                LoadLeaderboardInfoEnd = null;
            }

            IOSMessage.Create("Success", "Scores loaded");
        }
        else
        {


            if (LoadLeaderboardInfoEnd != null)
            {
                LoadLeaderboardInfoEnd( null);
                LoadLeaderboardInfoEnd = null;
            }

            IOSMessage.Create("Fail", "Failed to load scores");
        }
    }


    /// <summary>
    /// Does a linear search of the cached unlocked IDs by exact string match.
    /// </summary>
    static bool UnlockedAchIDCheck(string InputID)
    {
        foreach (string ID in UnlockedAchID)
        {
            if (InputID == ID)
            {
                return true;
            }
        }

        return false;
    }

    public void ShowAchievements()
    {
        if (isConnection)
        {
            GameCenterManager.ShowAchievements();
        }
    }
    /// <summary>
    /// Submits 100 progress with the third argument true, the same as calling SubmitAchievement
    /// with 100f and true.
    /// </summary>
    public void UnlockAchievement(string AchievementID)
    {
        if (isConnection)
        {
            GameCenterManager.SubmitAchievement(100f, AchievementID, true);
        }
    }
    public void SubmitAchievement(string AchievementID, float percent , bool Clear)
    {
        if (isConnection)
        {
			GameCenterManager.SubmitAchievement(percent, AchievementID, Clear);
        }
    }

	/// <summary>
	/// After a successful load, caches the ID of every achievement at 100 or more progress,
	/// skipping IDs already cached.
	/// </summary>
	void OnAchievementsLoaded(SA.Common.Models.Result result)
	{
		ISN_Logger.Log("OnAchievementsLoaded");
		ISN_Logger.Log(result.IsSucceeded);
		if (result.IsSucceeded)
		{
			ISN_Logger.Log("Achievements were loaded from iOS Game Center");
			foreach(GK_AchievementTemplate ach in GameCenterManager.Achievements) {
				ISN_Logger.Log(ach.Id + ":  " + ach.Progress);

				if (ach.Progress >= 100)
				{
					if (UnlockedAchIDCheck(ach.Id) == false)
					{
						UnlockedAchID.Add(ach.Id);
					}
				}
			}
		}
	}
	/// <summary>
	/// Keeps the cache current as progress reports arrive; an achievement that reaches 100 is added
	/// once.
	/// </summary>
	void OnAchievementsProgress(GK_AchievementProgressResult result)
	{
		if (result.IsSucceeded)
		{
			GK_AchievementTemplate achievement = result.Achievement;

			if (achievement.Progress >= 100)
			{
				if (UnlockedAchIDCheck(achievement.Id) == false)
				{
					UnlockedAchID.Add(achievement.Id);
				}
			}
		}
	}
	/// <summary>
	/// Only asks the plugin to reset. OnAchievementsReset just logs, and the UnlockedAchID cache is
	/// left as it is.
	/// </summary>
	public void ResetAchievements()
	{
		GameCenterManager.ResetAchievements();
	}
	void OnAchievementsReset(SA.Common.Models.Result obj)
	{
		ISN_Logger.Log("All Achievements were reset");
	}
    #endregion
}
