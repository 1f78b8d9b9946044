/*
 * Checks the store rules behind the online features through the game's Tool_Parse calls, run in
 * this process. Each test first calls Fresh, which gives it a new data folder, marks the network
 * as reachable and reloads prefs. Answer turns Tool_Parse's callback style into a plain return by
 * pumping frames on the main thread. SignUp and Upload seed the store straight through the Parse
 * SDK, blocking on Wait. The tests rely on SignUp leaving the new user signed in: GetMyPattern1
 * only returns Ben's pattern because ben signed up last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>The store's rules under the online jobs, through the game's Tool_Parse calls, run in this process on the
/// engine's main thread in a fresh data folder.</summary>
public class OnlineRuleTests
{
    /// <summary>
    /// Every test reaches the same singleton instance through this property, so only Fresh
    /// separates one test's setup from the next.
    /// </summary>
    static Tool_Parse Tool { get { return UnitySingletonG<Tool_Parse>.Instance; } }

    static void Fresh()
    {
        // A Guid-named folder per call means no file written by an earlier test is visible.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-rule-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        // Reachable is the default here; the first test switches to NotReachable to reach the -2
        // answers.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Reload comes after the folder changes, so prefs are read from the new location.
        PlayerPrefs.Reload();
    }

    /// <summary>Runs a call that answers through its callback, frame by frame, and returns the answer.</summary>
    static T Answer<T>(Action<Action<T>> call)
    {
        return MainThread.Run(() =>
        {
            T got = default(T);
            bool done = false;
            call(r => { got = r; done = true; });
            // The 600-frame cap makes a callback that never fires fail at Assert.True instead of
            // hanging the run.
            for (int i = 0; i < 600 && !done; i++) Runtime.Frame();
            Assert.True(done);
            return got;
        });
    }

    static ParseUser SignUp(string name)
    {
        // The password is derived from the name, e.g. "anna" gives "pwanna".
        var u = new ParseUser { Username = name, Password = "pw" + name };
        u.SignUpAsync().Wait();
        return u;
    }

    /// <summary>A pattern saved as the editor uploads it.</summary>
    static string Upload(string cls, string song, string provider, ParseUser founder, int downloads)
    {
        // These fields feed the search results: NoteCount 2 comes back as "2", SongLength 95.5 as
        // Length 95, Stars 2.5 as "2.5", Ratings 0 as "0.0" and downloadCount as a string.
        var p = new ParseObject(cls)
        {
            ["songName"] = song, ["Provider"] = provider, ["founder"] = founder, ["NoteTime"] = new List<float> { 1f, 2f },
            ["NoteCount"] = 2, ["SongLength"] = 95.5f, ["Stars"] = 2.5f, ["downloadCount"] = downloads, ["Ratings"] = 0,
        };
        p.SaveAsync().Wait();
        return p.ObjectId;
    }

    [Fact]
    public void AccountsNeedAFreeNameAndTheRightPasswordAndAConnection()
    {
        Fresh();
        // The status is -1 before any sign-in, 1 while signed in and 0 after LogOut.
        Assert.Equal(-1, Tool.CheckUserStatus);
        Assert.Equal(1, Answer<int>(r => Tool.SigningUp("anna", "pw11", r)));
        Assert.Equal(1, Tool.CheckUserStatus);
        Tool.LogOut();
        Assert.Equal(0, Tool.CheckUserStatus);
        // Reusing a taken name and a wrong password both answer 0.
        Assert.Equal(0, Answer<int>(r => Tool.SigningUp("anna", "other", r)));
        Assert.Equal(0, Answer<int>(r => Tool.LoggingIn("anna", "wrong", r)));

        Assert.Equal(1, Answer<int>(r => Tool.SigningUp("ben", "pw22", r)));
        // Renaming to a name another account holds answers -1.
        Assert.Equal(-1, Answer<int>(r => Tool.SetName("anna", r)));
        Assert.Equal(1, Answer<int>(r => Tool.SetName("benny", r)));
        Assert.Equal(1, Answer<int>(r => Tool.SetPassword("pw33", r)));
        Tool.LogOut();
        // The old password is rejected after SetPassword, yet auto login still returns 1 and
        // restores the renamed user.
        Assert.Equal(0, Answer<int>(r => Tool.LoggingIn("benny", "pw22", r)));
        Assert.Equal(1, Answer<int>(r => Tool.LoggingIn_Auto(r)));
        Assert.Equal("benny", ParseUser.CurrentUser.Username);

        // Without a connection both calls answer -2, even though "pw33" is the right password.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.Equal(-2, Answer<int>(r => Tool.LoggingIn("benny", "pw33", r)));
        Assert.Equal(-2, Answer<int>(r => Tool.SigningUp("carl", "pw44", r)));
    }

    [Fact]
    public void SearchesMatchSongProviderOrBothPerChapterAndMyPatternsAreTheFoundersOwn()
    {
        Fresh();
        var anna = SignUp("anna");
        Upload("NotePattern", "ode to joy", "Anna", anna, 1);
        Upload("NotePattern", "canon", "Anna", anna, 5);
        var ben = SignUp("ben");
        Upload("NotePattern", "ode to joy", "Ben", ben, 3);
        Upload("NotePattern2", "ode to joy", "Ben", ben, 0);

        // Ben's row (3 downloads) comes before Anna's (1), and the NotePattern2 row stays out of
        // chapter 1 results.
        var byName = Answer<List<Parse_PatternInfo>>(r => Tool.SearchPattern1("ode", r));
        Assert.Equal(new[] { "Ben", "Anna" }, byName.Select(p => p.Provider));
        Assert.Equal(("2", 95, "2.5", "0.0", "3"), (byName[0].NoteCount, byName[0].Length, byName[0].DiffStar, byName[0].Ratings, byName[0].Download));
        // Matching "anna" finds provider "Anna", and canon (5 downloads) precedes ode to joy (1).
        Assert.Equal(new[] { "canon", "ode to joy" }, Answer<List<Parse_PatternInfo>>(r => Tool.SearchPattern1_Provider("anna", r)).Select(p => p.SongName));
        Assert.Equal("Anna", Assert.Single(Answer<List<Parse_PatternInfo>>(r => Tool.SearchPattern1_SP("ode", "anna", r))).Provider);
        // The chapter 2 class holds only Ben's single row.
        Assert.Single(Answer<List<Parse_PatternInfo>>(r => Tool.SearchPattern2("ode", r)));
        Assert.Empty(Answer<List<Parse_PatternInfo>>(r => Tool.SearchPattern2_Provider("anna", r)));
        Assert.Single(Answer<List<Parse_PatternInfo>>(r => Tool.SearchPattern2_SP("joy", "ben", r)));

        // Only the signed-in founder's patterns are returned, here ben's.
        Assert.Equal("Ben", Assert.Single(Answer<List<Parse_PatternInfo>>(r => Tool.GetMyPattern1(r))).Provider);
        // Upper-case "ODE" still matches "ode to joy".
        Assert.Single(Answer<List<Parse_PatternInfo>>(r => Tool.GetMyPattern2_Search("ODE", r)));
        Assert.Empty(Answer<List<Parse_PatternInfo>>(r => Tool.GetMyPattern1_Search("canon", r)));
        Tool.LogOut();
        // When no one is signed in the answer is null rather than an empty list.
        Assert.Null(Answer<List<Parse_PatternInfo>>(r => Tool.GetMyPattern2(r)));
    }

    [Fact]
    public void EachDownloadAddsOneToTheStoredCount()
    {
        Fresh();
        string id = Upload("NotePattern", "ode to joy", "Anna", SignUp("anna"), 0);
        SignUp("ben");
        var first = Answer<ParseObject>(r => Tool.getNotePattern(id, r));
        var second = Answer<ParseObject>(r => Tool.getNotePattern(id, r));
        // Each fetched copy is incremented and saved separately; the stored count of 2 shows the
        // two saves add up rather than overwrite.
        foreach (var p in new[] { first, second }) { p.Increment("downloadCount", 1); p.SaveAsync().Wait(); }
        Assert.Equal("2", Assert.Single(Answer<List<Parse_PatternInfo>>(r => Tool.SearchPattern1("ode", r))).Download);
        // The id exists only in NotePattern, so the chapter 2 lookup finds nothing.
        Assert.Null(Answer<ParseObject>(r => Tool.getNotePattern2(id, r)));
    }

    [Fact]
    public void RewardCodesRedeemOnceAndUnknownCodesFail()
    {
        Fresh();
        var code = new ParseObject("RewardCode") { ["Used"] = false, ["Gem"] = 100, ["Crystal"] = 5, ["Progress1"] = 50f, ["Progress2"] = 0f, ["Progress3"] = 0f };
        code.SaveAsync().Wait();
        Func<string, string> redeem = id => Answer<string>(r => Tool.callfunction("GetRewardCode", new Dictionary<string, object> { { "RewardId", id } }, r));
        Assert.Equal("failed", redeem("NoSuchCode"));
        // The answer joins Gem, Crystal and Progress1 to Progress3 with newlines, so 50f shows as
        // "50".
        Assert.Equal("100\n5\n50\n0\n0", redeem(code.ObjectId));
        Assert.Equal("used", redeem(code.ObjectId));
    }

    [Fact]
    public void CloudSignInCountsOnceADayForTheSignedInPlayer()
    {
        Fresh();
        // Without a signed-in user the call answers "failed".
        Assert.Equal("failed", Answer<string>(r => UnitySingletonG<DalrovioParseTool>.Instance.setsignin(r)));
        SignUp("anna");
        Assert.Equal("1", Answer<string>(r => UnitySingletonG<DalrovioParseTool>.Instance.setsignin(r)));
        // A second call on the same day still answers "1".
        Assert.Equal("1", Answer<string>(r => UnitySingletonG<DalrovioParseTool>.Instance.setsignin(r)));
    }

    [Fact]
    public void BackupRowKeepsBracesInTheSongNameAndProvider()
    {
        Fresh();
        var info = new Parse_PatternInfo { ObjectId = "Pattern001", SongName = "a{b", NoteCount = "2", Length = 60, DiffStar = "1.5", Ratings = "0.0", Download = "4", Provider = "x{y" };
        var data = new Parse_PatternData(info, 2) { founderId = "User000001" };
        data.NoteTime.AddRange(new[] { 1f, 2f }); data.NotePos.AddRange(new[] { 10f, 20f }); data.NoteType.AddRange(new[] { 0, 1 }); data.NoteValue.AddRange(new[] { 0f, 0f });
        // Round trip through Tostring and a split on _SplitChar: names containing '{' must come
        // back whole, with Download "4" as 4 and Length 60 as 60f.
        var back = new Parse_PatternData(data.Tostring().Split(Parse_PatternData._SplitChar), true);
        Assert.Equal(("a{b", "x{y", "User000001", 4, 60f), (back.SongName, back.Provider, back.founderId, back.downloadCount, back.SongLength));
        Assert.Equal(new[] { 1f, 2f }, back.NoteTime);
    }
}
