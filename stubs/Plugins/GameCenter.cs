// Stand-in for Stan's Assets Game Center (iOS Native): a local player, saved games as files in persistentDataPath/cloud, leaderboards and achievements recorded in cloud/records.json, native popups printed; answers arrive on the next frame, as native callbacks do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SA.Common.Models;
using UnityEngine;

namespace SA.Common.Models
{
    public class Error
    {
        public int Code { get; private set; }
        public string Message { get; private set; }
        public Error(int code, string message) { Code = code; Message = message; }
    }

    /// <summary>A native call's answer: succeeded unless it holds an error.</summary>
    public class Result
    {
        public Result() { }
        public Result(Error error) { Error = error; }
        public Error Error { get; protected set; }
        public bool HasError { get { return Error != null; } }
        public bool IsSucceeded { get { return Error == null; } }
        public bool IsFailed { get { return Error != null; } }
    }
}

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> where T : class, new()
    {
        static T instance;
        public static T Instance { get { return instance ?? (instance = new T()); } }
    }
}

public enum GK_TimeSpan { TODAY, WEEK, ALL_TIME }
public enum GK_CollectionType { GLOBAL, FRIENDS }

public class GK_Player
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string Alias { get; set; }
    /// <summary>No photo: null.</summary>
    public Texture2D SmallPhoto { get; set; }
    public Texture2D BigPhoto { get; set; }
}

public class GK_AchievementTemplate
{
    public string Id;
    /// <summary>Percent, 100: unlocked.</summary>
    public float Progress;
}

public class GK_Score
{
    public string PlayerId;
    public string LeaderboardId;
    public long LongScore;
    public int Rank;
}

public class GK_Leaderboard
{
    public string Id;
    public List<GK_Score> Scores = new List<GK_Score>();
}

public class GK_AchievementProgressResult : Result
{
    public GK_AchievementTemplate Achievement { get; private set; }
    public GK_AchievementProgressResult(GK_AchievementTemplate achievement) { Achievement = achievement; }
    public GK_AchievementProgressResult(Error error) : base(error) { }
}

public class GK_LeaderboardResult : Result
{
    public GK_Leaderboard Leaderboard { get; private set; }
    public GK_LeaderboardResult(GK_Leaderboard leaderboard) { Leaderboard = leaderboard; }
    public GK_LeaderboardResult(Error error) : base(error) { }
}

public class GK_PlayerSignatureResult : Result
{
    public string PublicKeyUrl { get; private set; } = "";
    public byte[] Signature { get; private set; } = new byte[0];
    public byte[] Salt { get; private set; } = new byte[0];
    public long Timestamp { get; private set; }
    public GK_PlayerSignatureResult(Error error) : base(error) { }
}

/// <summary>A saved game: the file cloud/NAME.sav.</summary>
public class GK_SavedGame
{
    public string Id { get { return Name; } }
    public string Name { get; private set; }
    public string DeviceName { get { return SystemInfo.deviceName; } }
    public DateTime ModificationDate { get; private set; }
    public byte[] Data { get; private set; }
    public bool IsDataLoaded { get { return Data != null; } }

    public event Action<GK_SaveDataLoaded> ActionDataLoaded;

    public GK_SavedGame(string name) { Name = name; ModificationDate = File.Exists(CloudFolder.SavePath(name)) ? File.GetLastWriteTime(CloudFolder.SavePath(name)) : DateTime.Now; }
    internal GK_SavedGame(string name, byte[] data) : this(name) { Data = data; }

    /// <summary>Reads the save's data; ActionDataLoaded answers on the next frame.</summary>
    public void LoadData()
    {
        PluginHost.Later(() =>
        {
            Data = CloudFolder.ReadSave(Name);
            ActionDataLoaded?.Invoke(Data != null ? new GK_SaveDataLoaded(this) : new GK_SaveDataLoaded(new Error(2, "saved game not found: " + Name)));
        });
    }
}

public class GK_SaveResult : Result
{
    public GK_SavedGame SavedGame { get; private set; }
    public GK_SaveResult(GK_SavedGame save) { SavedGame = save; }
    public GK_SaveResult(Error error) : base(error) { }
}

public class GK_FetchResult : Result
{
    public List<GK_SavedGame> SavedGames { get; private set; } = new List<GK_SavedGame>();
    public GK_FetchResult(List<GK_SavedGame> saves) { SavedGames = saves; }
    public GK_FetchResult(Error error) : base(error) { }
}

public class GK_SaveDataLoaded : Result
{
    public GK_SavedGame SavedGame { get; private set; }
    public GK_SaveDataLoaded(GK_SavedGame save) { SavedGame = save; }
    public GK_SaveDataLoaded(Error error) : base(error) { }
}

public class GK_SavesResolveResult : Result
{
    public List<GK_SavedGame> SavedGames { get; private set; } = new List<GK_SavedGame>();
    public GK_SavesResolveResult(List<GK_SavedGame> saves) { SavedGames = saves; }
    public GK_SavesResolveResult(Error error) : base(error) { }
}

/// <summary>Game Center: signs in a local player for the current data folder (refused only when the device has no network).</summary>
public static class GameCenterManager
{
    public const string Service = "GameCenter";

    public static event Action<Result> OnAuthFinished;
    public static event Action<Result> OnAchievementsLoaded;
    public static event Action<Result> OnAchievementsReset;
    public static event Action<GK_AchievementProgressResult> OnAchievementsProgress;
    public static event Action<GK_LeaderboardResult> OnScoreSubmitted;
    public static event Action<GK_LeaderboardResult> OnLeadrboardInfoLoaded;
    public static event Action<GK_LeaderboardResult> OnScoresListLoaded;
    public static event Action<GK_PlayerSignatureResult> OnPlayerSignatureRetrieveResult;

    static string signedInFor;

    /// <summary>
    /// A fixed local identity with these set values in this stub, unlike Game Center, which reports
    /// the account that signed in.
    /// </summary>
    public static GK_Player Player { get; } = new GK_Player { Id = "G:0000000001", DisplayName = "Local Player", Alias = "LocalPlayer" };
    public static bool IsInitialized { get { return signedInFor != null && signedInFor == Application.persistentDataPath; } }
    public static bool IsPlayerAuthenticated { get { return IsInitialized; } }

    internal static Error NotSignedIn() { return new Error(1, "the local player is not authenticated"); }

    /// <summary>The recorded achievements.</summary>
    public static List<GK_AchievementTemplate> Achievements
    {
        get { return CloudFolder.Load(Service).Achievements.Select(kv => new GK_AchievementTemplate { Id = kv.Key, Progress = kv.Value }).ToList(); }
    }

    /// <summary>Signs in; OnAuthFinished (then OnAchievementsLoaded) answers on the next frame.</summary>
    public static void Init()
    {
        PluginHost.Later(() =>
        {
            // Sign-in succeeds whenever the device has any network and asks nothing of the user in
            // this stub, unlike Game Center, which authenticates a real account. Being signed in
            // is tied to the current persistentDataPath.
            bool ok = Application.internetReachability != NetworkReachability.NotReachable;
            signedInFor = ok ? Application.persistentDataPath : null;
            OnAuthFinished?.Invoke(ok ? new Result() : new Result(new Error(3, "Game Center is not reachable")));
            if (ok) OnAchievementsLoaded?.Invoke(new Result());
        });
    }

    static GK_Leaderboard Board(string id)
    {
        var board = new GK_Leaderboard { Id = id };
        // The board holds at most one score in this stub: the local player's recorded value at
        // rank 1. A Game Center leaderboard instead lists the scores of all its players.
        if (CloudFolder.Load(Service).Leaderboards.TryGetValue(id, out long best))
            board.Scores.Add(new GK_Score { PlayerId = Player.Id, LeaderboardId = id, LongScore = best, Rank = 1 });
        return board;
    }

    public static void ReportScore(long score, string leaderboardId, long context)
    {
        bool ok = IsInitialized;
        if (ok) CloudFolder.Score(Service, leaderboardId, score);
        PluginHost.Later(() => OnScoreSubmitted?.Invoke(ok ? new GK_LeaderboardResult(Board(leaderboardId)) : new GK_LeaderboardResult(NotSignedIn())));
    }
    public static void LoadLeaderboardInfo(string leaderboardId)
    {
        PluginHost.Later(() => OnLeadrboardInfoLoaded?.Invoke(IsInitialized ? new GK_LeaderboardResult(Board(leaderboardId)) : new GK_LeaderboardResult(NotSignedIn())));
    }
    public static void LoadScore(string leaderboardId, int startingIndex, int length, GK_TimeSpan timeSpan, GK_CollectionType collection)
    {
        PluginHost.Later(() =>
        {
            if (!IsInitialized) { OnScoresListLoaded?.Invoke(new GK_LeaderboardResult(NotSignedIn())); return; }
            var board = Board(leaderboardId);
            board.Scores = board.Scores.Where(s => s.Rank >= startingIndex && s.Rank < startingIndex + length).ToList();
            OnScoresListLoaded?.Invoke(new GK_LeaderboardResult(board));
        });
    }

    /// <summary>Records an achievement's progress (its best is kept); a first completion with notify shows the banner (printed).</summary>
    public static void SubmitAchievement(float percent, string achievementId, bool notify)
    {
        bool ok = IsInitialized;
        if (ok && CloudFolder.Achieve(Service, achievementId, percent) && notify) Runtime.Output.WriteLine("achievement: " + achievementId);
        PluginHost.Later(() => OnAchievementsProgress?.Invoke(ok
            ? new GK_AchievementProgressResult(Achievements.FirstOrDefault(a => a.Id == achievementId))
            : new GK_AchievementProgressResult(NotSignedIn())));
    }
    public static void ResetAchievements()
    {
        if (IsInitialized)
        {
            var r = CloudFolder.Load(Service);
            r.Achievements.Clear();
            CloudFolder.Save(Service, r);
        }
        PluginHost.Later(() => OnAchievementsReset?.Invoke(IsInitialized ? new Result() : new Result(NotSignedIn())));
    }

    /// <summary>There is no Apple identity server: answers failed on the next frame.</summary>
    public static void RetrievePlayerSignature()
    {
        PluginHost.Later(() => OnPlayerSignatureRetrieveResult?.Invoke(new GK_PlayerSignatureResult(new Error(4, "no identity verification signature without Game Center's server"))));
    }

    public static void ShowAchievements() { if (IsInitialized) CloudFolder.ShowAchievements(Service); }
    public static void ShowLeaderboards() { if (IsInitialized) CloudFolder.ShowLeaderboards(Service, null); }
    public static void ShowLeaderboard(string leaderboardId) { if (IsInitialized) CloudFolder.ShowLeaderboards(Service, leaderboardId); }
}

/// <summary>Game Center saved games: files in the cloud folder (the same as Google Play's). Answers arrive on the next frame.</summary>
public class ISN_GameSaves : SA.Common.Pattern.Singleton<ISN_GameSaves>
{
    public static event Action<GK_SaveResult> ActionGameSaved;
    public static event Action<GK_FetchResult> ActionSavesFetched;
    public static event Action<GK_SavesResolveResult> ActionSavesResolved;

    public void SaveGame(byte[] data, string name)
    {
        PluginHost.Later(() =>
        {
            if (!GameCenterManager.IsInitialized) { ActionGameSaved?.Invoke(new GK_SaveResult(GameCenterManager.NotSignedIn())); return; }
            CloudFolder.WriteSave(name, data);
            ActionGameSaved?.Invoke(new GK_SaveResult(new GK_SavedGame(name, data)));
        });
    }

    public void FetchSavedGames()
    {
        PluginHost.Later(() =>
        {
            if (!GameCenterManager.IsInitialized) { ActionSavesFetched?.Invoke(new GK_FetchResult(GameCenterManager.NotSignedIn())); return; }
            ActionSavesFetched?.Invoke(new GK_FetchResult(CloudFolder.SaveNames().Select(n => new GK_SavedGame(n, CloudFolder.ReadSave(n))).ToList()));
        });
    }

    /// <summary>Writes the data over every conflicting save; answers with the saves left (one each name).</summary>
    public void ResolveConflictingSavedGames(List<GK_SavedGame> conflicts, byte[] data)
    {
        PluginHost.Later(() =>
        {
            if (!GameCenterManager.IsInitialized) { ActionSavesResolved?.Invoke(new GK_SavesResolveResult(GameCenterManager.NotSignedIn())); return; }
            var saves = conflicts.Select(c => c.Name).Distinct().Select(n => { CloudFolder.WriteSave(n, data); return new GK_SavedGame(n, data); }).ToList();
            ActionSavesResolved?.Invoke(new GK_SavesResolveResult(saves));
        });
    }
}

public static class ISN_Logger
{
    public static void Log(object message) { Debug.Log("ISN: " + message); }
}

/// <summary>Native popups: printed to the Player's output as "popup: TITLE: MESSAGE".</summary>
public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message) { Runtime.Output.WriteLine("popup: " + title + ": " + message); }
}

/// <summary>A native message with one OK button: printed, and answered OK at once (OnComplete runs as soon as it is subscribed).</summary>
public class IOSMessage
{
    public string Title { get; private set; }
    public string Message { get; private set; }

    public event Action OnComplete { add { value?.Invoke(); } remove { } }

    public static IOSMessage Create(string title, string message)
    {
        IOSNativePopUpManager.showMessage(title, message);
        return new IOSMessage { Title = title, Message = message };
    }
}
