/*
 * Checks the admin scenes and the daily sign-in by running the game through Play with scripted
 * commands. The store is seeded by writing each class as a JSON file under the data folder's
 * parse-server/classes, one object keyed by objectId. The same files are read back afterwards to
 * check what the run left. Table, Seed and Row are internal so other test classes can reuse them.
 * PatternStore builds the two-player store the pattern admin tests share. Assertions look at both
 * the printed output and the files left in the store.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Parse;
using UnityEngine;
using Xunit;

/// <summary>The online admin tools (scenes no script loads, started with --scene) and the daily sign-in, on a store
/// the test seeds by writing its JSON files or by the SDK calls the game makes.</summary>
public class OnlineTests
{
    /// <summary>
    /// ToUniversalTime treats an Unspecified DateTime as local, so seeded dates shift by the
    /// machine's offset; the years-old and current dates used here are far enough apart for that
    /// not to matter.
    /// </summary>
    internal static string Iso(DateTime t) { return t.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'"); }

    internal static JObject Table(string data, string cls)
    {
        string f = Path.Combine(data, "parse-server", "classes", cls + ".json");
        // A missing class file reads as an empty object, so an index lookup on it gives null
        // rather than throwing.
        return File.Exists(f) ? JObject.Parse(File.ReadAllText(f)) : new JObject();
    }

    internal static void Seed(string data, string cls, JObject rows)
    {
        string dir = Path.Combine(data, "parse-server", "classes");
        Directory.CreateDirectory(dir);
        // The whole class file is overwritten, so each call replaces every row of that class.
        File.WriteAllText(Path.Combine(dir, cls + ".json"), rows.ToString());
    }

    internal static JObject Row(string id, DateTime updated, object fields)
    {
        var o = JObject.FromObject(fields);
        // createdAt and updatedAt get the same time; for a user this stands in as when they were
        // last seen.
        o["objectId"] = id; o["createdAt"] = Iso(updated); o["updatedAt"] = Iso(updated);
        return o;
    }

    static JObject User(string id, string name, DateTime seen) { return Row(id, seen, new { username = name }); }

    static JObject Pattern(string id, string song, string founder, int downloads)
    {
        // The founder is written in Parse's pointer form to a _User row, and every pattern gets
        // one fixed old date.
        return Row(id, new DateTime(2019, 2, 1), new
        {
            Provider = "prov", songName = song, NoteCount = 3, SongLength = 95.5, Stars = 2.5, Ratings = 0, downloadCount = downloads,
            founder = new { __type = "Pointer", className = "_User", objectId = founder },
            NoteTime = new[] { 1.5, 2, 2.5 }, NotePos = new[] { 10, 20, 30 }, NoteType = new[] { 0, 1, 0 }, NoteValue = new[] { 0, 0, 1 },
        });
    }

    /// <summary>Two players, one not seen for years; each with patterns in both chapters' classes.</summary>
    static Play PatternStore()
    {
        var play = new Play();
        // OldUser001 was last seen years ago and NewUser001 now; only patterns by the old one
        // count as stale.
        Seed(play.Data, "_User", new JObject { ["OldUser001"] = User("OldUser001", "old", new DateTime(2019, 1, 1)), ["NewUser001"] = User("NewUser001", "new", DateTime.UtcNow) });
        Seed(play.Data, "NotePattern", new JObject
        {
            ["OldUnused1"] = Pattern("OldUnused1", "old song", "OldUser001", 0),
            ["OldUsed001"] = Pattern("OldUsed001", "old song two", "OldUser001", 4),
            ["NewUnused1"] = Pattern("NewUnused1", "new song", "NewUser001", 0),
        });
        Seed(play.Data, "NotePattern2", new JObject
        {
            ["OldC2Song1"] = Pattern("OldC2Song1", "canon", "OldUser001", 0),
            ["OldC2Song2"] = Pattern("OldC2Song2", "minuet", "OldUser001", 0),
        });
        return play;
    }

    [Fact]
    public void PatternAdminFindsOldUnusedPatternsExportsDuplicatesAndDeletesThem()
    {
        // Only OldUnused1 qualifies, having an old founder and 0 downloads: OldUsed001 has 4
        // downloads and NewUnused1's founder is recent.
        var play = PatternStore().Run("wait 0.5;click SearchDownload;wait 1;show;click UploadParseListData;wait 3;click DelParseDataList;wait 2", "--scene", "ParsePatternEdit");
        Assert.Contains("EditParseInfoObj(Clone)/ObjectId: OldUnused1", play.Output);
        Assert.Single(play.Output.Split('\n'), l => l.Contains("/ObjectId: "));
        // The file name pattern, spaces included, is matched exactly as written.
        string backup = Directory.GetFiles(play.Data, " NBBackParse_ *.txt").Single();
        Assert.StartsWith("1{OldUnused1{old song{95.5{3{2.5{0{0{prov{OldUser001{", File.ReadAllText(backup));

        var left = Table(play.Data, "NotePattern");
        Assert.Null(left["OldUnused1"]);
        Assert.NotNull(left["OldUsed001"]);
        Assert.NotNull(left["NewUnused1"]);
        // The duplicate is a new row with its own id that keeps the founder and all three note
        // times; the delete then removes the original.
        var copy = Assert.Single(left.Properties(), p => (string)p.Value["songName"] == "old song").Value;
        Assert.Equal("OldUser001", (string)copy["founder"]["objectId"]);
        Assert.Equal(3, copy["NoteTime"].Count());
    }

    [Fact]
    public void PatternAdminSearchesChapter2BySongNameAndByIdThenDuplicatesAndDeletesOne()
    {
        // chapterSet switches the searches to the NotePattern2 class before searching by song name
        // and then by id.
        var play = PatternStore().Run("wait 0.5;click chapterSet;input InputField_Search canon;click SearchSongName;wait 1;show;"
            + "input InputField_Search OldC2Song2;click SearchPatternID;wait 1;show;click UploadParseData;wait 1;click DelNowParseData;wait 1", "--scene", "ParsePatternEdit");
        Assert.Contains("chapterText: chapter 2", play.Output);
        Assert.Contains("EditParseInfoObj(Clone)/SongName: canon", play.Output);
        Assert.Contains("EditParseInfoObj(Clone)/SongName: minuet", play.Output);
        var c2 = Table(play.Data, "NotePattern2");
        Assert.Null(c2["OldC2Song2"]);
        Assert.NotNull(c2["OldC2Song1"]);
        Assert.Single(c2.Properties(), p => (string)p.Value["songName"] == "minuet");
        // Chapter 1's three rows are untouched.
        Assert.Equal(3, Table(play.Data, "NotePattern").Count);
    }

    [Fact]
    public void RewardToolUploadsCodesAndPlayerRewardsThatRedeemOnce()
    {
        var play = new Play();
        Seed(play.Data, "_User", new JObject { ["Player0001"] = User("Player0001", "p1", DateTime.UtcNow) });
        // The gui commands press IMGUI buttons by their labels; the unknown player id leaves no
        // PlayerReward row.
        play.Run("wait 0.5;gui gem+100:0;gui progress+50;gui Count+1:1;gui 上傳獎勵;wait 1;"
            + "input PlayerIdField Nobody0001;gui 上傳指定獎勵;wait 1;input PlayerIdField Player0001;gui 上傳指定獎勵;wait 1", "--scene", "ParseSet");
        var codes = Table(play.Data, "RewardCode").Properties().ToList();
        Assert.Equal(2, codes.Count);
        Assert.All(codes, c => Assert.Equal(100, (int)c.Value["Gem"]));
        Assert.Equal("Player0001", (string)Assert.Single(Table(play.Data, "PlayerReward").Properties()).Value["PlayerId"]);

        play.Run("wait 0.5;input RewardCodeField " + codes[0].Name + ";gui 一般兌獎;wait 1;gui 一般兌獎;wait 1;"
            + "input PlayerIdField Player0001;gui 指定兌獎;wait 1;gui 指定兌獎;wait 1;show", "--scene", "ParseSet");
        // Gem 200 is 100 from the code plus 100 from the player reward; the repeated redeems add
        // nothing.
        Assert.Equal("gui: Gem:200", play.Last("gui: Gem:"));
        Assert.Equal("gui: MoveValue:100", play.Last("gui: MoveValue:"));
        Assert.True((bool)Table(play.Data, "RewardCode")[codes[0].Name]["Used"]);
        // The second code was never redeemed.
        Assert.False((bool)Table(play.Data, "RewardCode")[codes[1].Name]["Used"]);
    }

    [Fact]
    public void PlayerRewardWhoseUsedMarkCannotBeSavedGrantsNothing()
    {
        var play = new Play();
        var locked = Row("Locked0001", DateTime.UtcNow, new { Used = false, Gem = 100, Crystal = 0, Progress1 = 0, Progress2 = 0, Progress3 = 0, PlayerId = "Player0001" });
        // The ACL grants public read only, so saving Used fails and the reward must grant nothing,
        // leaving Gem at 0.
        locked["ACL"] = new JObject { ["*"] = new JObject { ["read"] = true } };
        Seed(play.Data, "PlayerReward", new JObject { ["Locked0001"] = locked });
        play.Run("wait 0.5;input PlayerIdField Player0001;gui 指定兌獎;wait 1;show", "--scene", "ParseSet");
        Assert.Equal("gui: Gem:0", play.Last("gui: Gem:"));
    }

    [Fact]
    public void StatToolCreatesTheFullComboRowsOfASongOnce()
    {
        // Pressing Upload twice still leaves one row for each of the four PIds.
        var play = new Play().Run("wait 0.5;key KeypadPlus;key KeypadMinus;show;click UploadNewDat;wait 3;click UploadNewDat;wait 3", "--scene", "ParseSet_Stat");
        Assert.Contains("EndText: EndID:1", play.Output);
        var rows = Table(play.Data, "StatFullCombo").Properties().Select(p => p.Value).ToList();
        Assert.Equal(new[] { "S000P0", "S000P1", "S000P2", "S000P3" }, rows.Select(r => (string)r["PId"]).OrderBy(s => s));
        Assert.All(rows, r => { Assert.Equal("Ode to Joy", (string)r["name"]); Assert.Equal(0, (int)r["Count"]); });
    }

    [Fact]
    public void TitleCountsTheSignedInPlayersSignInOnceADay()
    {
        var play = new Play();
        // The data folder is set before signing up so the user lands in the store the game then
        // reads.
        Application.persistentDataPath = play.Data;
        Directory.CreateDirectory(play.Data);
        new ParseUser { Username = "player1", Password = "secret1" }.SignUpAsync().Wait();
        play.Run("wait 8");
        play.Run("wait 8");
        // Two runs of eight seconds each leave signin at 1, not 2.
        Assert.Equal(1, (int)Assert.Single(Table(play.Data, "_User").Properties()).Value["signin"]);
    }

    [Fact]
    public void JsonToolSplitsAParseExportIntoFiles()
    {
        // The JSON tool writes under the test binaries' StreamingAssets, so the finally block
        // deletes the files to keep later runs from seeing them.
        string dir = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Parse_JsonData");
        try
        {
            new Play().Run("wait 0.5;click NewJsonData;wait 1;click OutJsonData;wait 0.5", "--scene", "Parse_JsonTool");
            // Each file must list its patterns in order: 01 has Pattern001 and Pattern002, and 02
            // has Pattern003 and Pattern004.
            foreach (var (n, ids) in new[] { ("01", new[] { "Pattern001", "Pattern002" }), ("02", new[] { "Pattern003", "Pattern004" }) })
            {
                string text = File.ReadAllText(Path.Combine(dir, "NotePattern" + n + ".json"));
                Assert.StartsWith("[\n{", text);
                // each file a JSON list (strict: no comma before its `]`)
                Assert.Equal(ids, System.Text.Json.JsonDocument.Parse(text).RootElement.EnumerateArray().Select(p => p.GetProperty("objectId").GetString()));
            }
        }
        finally
        {
            foreach (var n in new[] { "00", "01", "02" }) File.Delete(Path.Combine(dir, "NotePattern" + n + ".json"));
        }
    }
}
