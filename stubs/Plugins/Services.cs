// Stand-ins for the outside services: AdsManager (no ad is ever shown) and Google Play Games (a local player; saved games as files in persistentDataPath/cloud, achievements and leaderboards recorded in cloud/records.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The ads: no ad is ever shown. The rewarded ad answers <see cref="RewardedAnswer"/> (Failed: no ad could be shown) and the interstitial
/// <see cref="InterstitialAnswer"/> (Failed), unless a test's own call sets another answer. The answers stay until set back.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public enum AdsResult { Null, Finished, Skipped, Failed, Closed }

    /// <summary>Test hook: what a rewarded ad answers.</summary>
    public static AdsResult RewardedAnswer = AdsResult.Failed;
    /// <summary>Test hook: what an interstitial ad answers.</summary>
    public static AdsResult InterstitialAnswer = AdsResult.Failed;

    public bool Created { get; private set; }

    void Awake() { DontDestroyOnLoad(gameObject); }

    public void Creation() { Created = true; }
    /// <summary>
    /// The callback runs before this call returns, always with the fixed RewardedAnswer; a real
    /// rewarded ad answers only later, once it has been shown and closed.
    /// </summary>
    public void ShowRewardedAd(Action<AdsResult> callback) { callback?.Invoke(RewardedAnswer); }
    public void ShowInterstitialAd(Action<AdsResult> callback) { callback?.Invoke(InterstitialAnswer); }
}

/// <summary>The cloud beside the player data: saved games as files and the achievements and leaderboards each service recorded.</summary>
public static class CloudFolder
{
    /// <summary>persistentDataPath/cloud.</summary>
    public static string Dir { get { return Path.Combine(Application.persistentDataPath, "cloud"); } }
    /// <summary>Achievements and leaderboards, by service ("GooglePlay", "GameCenter").</summary>
    public static string RecordsFile { get { return Path.Combine(Dir, "records.json"); } }

    public class Record
    {
        /// <summary>Achievement progress in percent (100: unlocked).</summary>
        public Dictionary<string, float> Achievements = new Dictionary<string, float>();
        /// <summary>Steps added to incremental achievements.</summary>
        public Dictionary<string, int> Steps = new Dictionary<string, int>();
        /// <summary>Best score by leaderboard.</summary>
        public Dictionary<string, long> Leaderboards = new Dictionary<string, long>();
    }

    public static string SavePath(string name)
    {
        foreach (char c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
        return Path.Combine(Dir, name + ".sav");
    }
    public static byte[] ReadSave(string name) { string p = SavePath(name); return File.Exists(p) ? File.ReadAllBytes(p) : null; }
    public static void WriteSave(string name, byte[] data) { Directory.CreateDirectory(Dir); File.WriteAllBytes(SavePath(name), data); }
    public static string[] SaveNames()
    {
        return Directory.Exists(Dir) ? Directory.GetFiles(Dir, "*.sav").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray() : new string[0];
    }

    static Dictionary<string, Record> LoadAll()
    {
        return File.Exists(RecordsFile) ? JsonConvert.DeserializeObject<Dictionary<string, Record>>(File.ReadAllText(RecordsFile)) ?? new Dictionary<string, Record>() : new Dictionary<string, Record>();
    }
    public static Record Load(string service) { return LoadAll().TryGetValue(service, out var r) ? r : new Record(); }
    public static void Save(string service, Record record)
    {
        var all = LoadAll();
        all[service] = record;
        Directory.CreateDirectory(Dir);
        File.WriteAllText(RecordsFile, JsonConvert.SerializeObject(all, Formatting.Indented));
    }

    /// <summary>Records an achievement's progress (kept at its best); true when this unlocks it.</summary>
    public static bool Achieve(string service, string id, float percent)
    {
        var r = Load(service);
        r.Achievements.TryGetValue(id, out float was);
        r.Achievements[id] = Math.Max(was, Math.Min(100f, percent));
        Save(service, r);
        return was < 100f && percent >= 100f;
    }
    /// <summary>Records a score (the best is kept) and returns the best.</summary>
    public static long Score(string service, string id, long score)
    {
        var r = Load(service);
        long best = r.Leaderboards.TryGetValue(id, out long b) ? Math.Max(b, score) : score;
        r.Leaderboards[id] = best;
        Save(service, r);
        return best;
    }

    /// <summary>Prints the achievements as the native achievements page would show them.</summary>
    public static void ShowAchievements(string service)
    {
        var a = Load(service).Achievements;
        Runtime.Output.WriteLine("achievements: " + (a.Count == 0 ? "none" : string.Join(", ", a.Select(kv => kv.Key + " " + kv.Value + "%"))));
    }
    /// <summary>Prints the leaderboards (one, or all when id is null) with the player's best scores.</summary>
    public static void ShowLeaderboards(string service, string id)
    {
        var l = Load(service).Leaderboards;
        if (id != null) Runtime.Output.WriteLine("leaderboard " + id + ": " + (l.TryGetValue(id, out long s) ? s.ToString() : "no score"));
        else Runtime.Output.WriteLine("leaderboards: " + (l.Count == 0 ? "none" : string.Join(", ", l.Select(kv => kv.Key + " " + kv.Value))));
    }
}

/// <summary>
/// Google Play Games: signs in a local player (refused only when the device has no network) for the current data folder.
/// The cloud save is the file cloud/AutoSavedGame.sav; loading merges it into the game through the game's CloudDataSystem.
/// </summary>
public class GooglePlayGameBasic
{
    public static GooglePlayGameBasic Instance { get; } = new GooglePlayGameBasic();
    public const string Service = "GooglePlay";
    public const string SaveName = "AutoSavedGame";
    public static string PlayerName = "Local Player";

    string signedInFor;

    public bool Authenticated { get { return signedInFor != null && signedInFor == Application.persistentDataPath; } }
    public bool Authenticating { get { return false; } }

    public void Authenticate(Action<bool> callback)
    {
        // Sign-in here answers at once and depends only on network reachability; Google Play Games
        // answers later, after its own sign-in flow.
        bool ok = Application.internetReachability != NetworkReachability.NotReachable;
        signedInFor = ok ? Application.persistentDataPath : null;
        callback?.Invoke(ok);
    }
    public void SignOut() { signedInFor = null; }
    public string GetPlayerName() { return Authenticated ? PlayerName : string.Empty; }

    /// <summary>
    /// Loads the cloud save into the game. Answers 0 not signed in or an error, 3 no save (the game's data becomes the first save), -2 the save cannot be read,
    /// 1 merged (the cloud holds what the game holds), 2 merged and the game's newer data uploaded.
    /// </summary>
    public void AutoLoadFromCloud(Action<int> callback)
    {
        int result;
        if (!Authenticated) result = 0;
        else
        {
            try
            {
                var bytes = CloudFolder.ReadSave(SaveName);
                if (bytes == null) { Upload(); result = 3; }
                else
                {
                    string save = Encoding.UTF8.GetString(bytes);
                    var types = new[] { typeof(string), typeof(bool), typeof(bool) };
                    if (!(bool)GameCode.Call("CloudDataSystem", "DecodingCloudData", types, save, false, true)) result = -2;
                    else
                    {
                        GameCode.Call("CloudDataSystem", "DecodingCloudData", types, save, false, false);
                        if ((bool)GameCode.Call("CloudDataSystem", "ComparisonCloudData", Type.EmptyTypes)) { Upload(); result = 2; }
                        else result = 1;
                    }
                }
            }
            catch (Exception e) { Debug.Log("Google Play cloud load failed: " + e.Message); result = 0; }
        }
        callback?.Invoke(result);
    }

    /// <summary>Saves the game's cloud data. Answers 1 saved, 0 not signed in or an error.</summary>
    public void AutoSaveToCloud(Action<int> callback)
    {
        int result = 0;
        if (Authenticated)
        {
            try { Upload(); result = 1; }
            catch (Exception e) { Debug.Log("Google Play cloud save failed: " + e.Message); }
        }
        callback?.Invoke(result);
    }

    /// <summary>Downloads the cloud save into the game (as AutoLoadFromCloud) and returns its text ("" when none).</summary>
    public string GetCloudData()
    {
        var bytes = Authenticated ? CloudFolder.ReadSave(SaveName) : null;
        AutoLoadFromCloud(null);
        return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes);
    }

    static void Upload()
    {
        string data = (string)GameCode.Call("CloudDataSystem", "GetCloudDataString", Type.EmptyTypes);
        CloudFolder.WriteSave(SaveName, Encoding.UTF8.GetBytes(data));
    }

    public void UnlockAchievement(string id)
    {
        if (Authenticated && CloudFolder.Achieve(Service, id, 100f)) Runtime.Output.WriteLine("achievement: " + id);
    }
    public void UploadIncrementAchievement(string id, int steps)
    {
        if (!Authenticated) return;
        var r = CloudFolder.Load(Service);
        r.Steps[id] = (r.Steps.TryGetValue(id, out int n) ? n : 0) + steps;
        CloudFolder.Save(Service, r);
    }
    public void submitLeaderboards(string id, int score) { submitLeaderboards(id, score, null); }
    public void submitLeaderboards(string id, int score, Action<bool> callback)
    {
        bool ok = Authenticated && !string.IsNullOrEmpty(id);
        if (ok) CloudFolder.Score(Service, id, score);
        callback?.Invoke(ok);
    }
    public void ShowAchievements() { if (Authenticated) CloudFolder.ShowAchievements(Service); }
    public void ShowLeaderboards() { if (Authenticated) CloudFolder.ShowLeaderboards(Service, null); }
    public void ShowLeaderboard(string id) { if (Authenticated) CloudFolder.ShowLeaderboards(Service, id); }
}
