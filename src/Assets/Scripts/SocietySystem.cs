/*
 * Routes sign-in, sign-out, leaderboard and achievement requests to the platform's game service,
 * chosen by Application.platform at each call. Android goes to GooglePlayGameBasic for every
 * operation. iPhone goes to GameCenterBasic only for connection state and sign-in, and its other
 * cases are empty. Any other platform reports not connected and answers sign-in with false through
 * the callback. The class keeps no state of its own, so connection status is always read from the
 * service singletons.
 */
using UnityEngine;

public class SocietySystem {
	/// <summary>
	/// 連線中
	/// </summary>
	public static bool isConnectioning {
		get {
			switch (Application.platform) {
			case RuntimePlatform.Android:
				return GooglePlayGameBasic.Instance.Authenticating;
			}

			return false;   
		}
	}
	// 檢查有沒有登入
	public static bool isConnection {
		get {
			switch (Application.platform) {
			case RuntimePlatform.Android:
				return GooglePlayGameBasic.Instance.Authenticated;
			case RuntimePlatform.IPhonePlayer:
				return UnitySingletonG<GameCenterBasic>.Instance.isConnection;
			}

			return false;   
		}
	}


	// 連線
	public static void Connection(System.Action<bool> Callback) {
		switch (Application.platform) {
		case RuntimePlatform.Android:
			// 連線
			GooglePlayGameBasic.Instance.Authenticate(Callback);
			break;
		case RuntimePlatform.IPhonePlayer:
			UnitySingletonG<GameCenterBasic>.Instance.Initialize(Callback);
			break;
		// The callback is null-checked only here; the Android and iPhone branches hand it to their
		// service as given.
		default:
			if(Callback != null)
			{
				Callback(false);
			}
			break;
		}

	}

	// 登出
	public static void LogOut(System.Action Callback) {
		// Every branch runs the callback synchronously, but only Android actually signs out; the
		// iPhone branch leaves GameCenterBasic's state as it was.
		switch (Application.platform) {
		case RuntimePlatform.Android:
			GooglePlayGameBasic.Instance.SignOut();
			if(Callback != null)
			{
				Callback();
			}
			break;
		case RuntimePlatform.IPhonePlayer:
			if(Callback != null)
			{
				Callback();
			}

			break;
		default:
			if(Callback != null)
			{
				Callback();
			}
			break;
		}
	}

	// 顯示 Ranking
	public static void ShowLeaderboards() {
		switch (Application.platform) {
		case RuntimePlatform.Android:
			GooglePlayGameBasic.Instance.ShowLeaderboards();
			break;
		case RuntimePlatform.IPhonePlayer:
			break;
		}
	}

	// 顯示 Ranking 指定的ID
	public static void ShowLeaderboard( string leaderBoardId)
	{
		switch (Application.platform) {
		case RuntimePlatform.Android:
			GooglePlayGameBasic.Instance.ShowLeaderboard(leaderBoardId);
			break;
		case RuntimePlatform.IPhonePlayer:
			break;
		}
	}

	// 上傳 Ranking 分數
	public static void submitLeaderboards(string leaderBoardId, int score)
	{
		switch (Application.platform) {
		case RuntimePlatform.Android:
			GooglePlayGameBasic.Instance.submitLeaderboards(leaderBoardId, score);
			break;
		case RuntimePlatform.IPhonePlayer:
			break;
		}
	}

	// 上傳 Ranking 分數 (含回傳結果)
	public static void submitLeaderboards(string leaderBoardId, int score, System.Action<bool> callback)
	{
		// The callback is passed only to the Android service; on every other platform it is never
		// invoked, so a caller waiting on it will not resume there.
		switch (Application.platform) {
		case RuntimePlatform.Android:
			GooglePlayGameBasic.Instance.submitLeaderboards(leaderBoardId, score, callback);
			break;
		case RuntimePlatform.IPhonePlayer:
			break;
		}
	}


	// 顯示 成就總覽
	public static void ShowAchievements() {
		switch (Application.platform) {
		case RuntimePlatform.Android:
			GooglePlayGameBasic.Instance.ShowAchievements();
			break;
		case RuntimePlatform.IPhonePlayer:
			break;
		}
	}

	// 解鎖 成就
	public static void UnlockAchievement(string AchievementID) {
		switch (Application.platform) {
		case RuntimePlatform.Android:
			GooglePlayGameBasic.Instance.UnlockAchievement(AchievementID);
			break;
		case RuntimePlatform.IPhonePlayer:
			break;
		}
	}

	// 累加 成就進度
	public static void UploadIncrementAchievement(string AchievementID, float Add, float Taget) {
		// The int cast truncates Add toward zero, so 2.9 sends an increment of 2 and 0.7 sends 0.
		switch (Application.platform) {
		case RuntimePlatform.Android:
			GooglePlayGameBasic.Instance.UploadIncrementAchievement(AchievementID, (int)Add);
			break;
		case RuntimePlatform.IPhonePlayer:
			break;
		}
	}



}
