/*
 * Runs the editor scene from the start against a store kept in the test's data directory, and
 * checks its online tools: accounts, upload, search, download and the player's own patterns. Each
 * Edit call is a new run on the same data, so accounts, uploads and the logged-in name carry from
 * one call to the next. Seed and the OnlineTests helpers read and write the store's tables
 * directly, to set rows up before a run or to check what it left. Dispose puts GameDate's chapter
 * and AutoPlay back after each test, since some scripts move the game into chapter 2.
 */
using System;
using System.IO;
using System.Linq;
using System.Globalization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static EditorTests;

/// <summary>The editor's online jobs (account, upload, search, download, my patterns) from the start, on the store
/// beside the player's data (parse-server/).</summary>
public class OnlineEditorTests : IDisposable
{
    public void Dispose() { GameDate.chapter = 1; GameDate.AutoPlay = false; }

    const string Menu = "click UI_Menu;click ";

    /// <summary>
    /// Opens Load, picks the first saved pattern frame and confirms; the closing wait lets the
    /// pattern load before the test's own commands.
    /// </summary>
    const string Load = "click UI_Menu;click UI_Load;wait 1;click UIBnt_PatternList;wait 1;click BtnFrame;click UIPatternList_Game/MessageBox/UIBnt_OK;wait 2;";

    /// <summary>
    /// Up opens the upload dialog; Box is the path prefix shared by that dialog's fields and
    /// buttons.
    /// </summary>
    const string Up = "click UI_Menu;click UI_Upload;wait 1;", Box = "UIParse_SavePattern/MessageBox/";

    /// <summary>The editor from the start with the saved 90-note pattern loaded, then the commands.</summary>
    static string Loaded(string data, string commands) { return Edit(data, Load + commands); }

    [Fact]
    public void UploadOffersAnAccountRefusesOfflineAndReservedNamesThenIsFoundBySearch()
    {
        string data = Imported();
        Pattern(0, 90);
        // With no account yet, the upload dialog offers AutoCreation; the account it creates stays
        // in the store for the later runs on this data.
        string output = Loaded(data, Up + "show;click AutoCreation;wait 3;show");
        Assert.Contains("click: UI/UI_ParseAccountCreation/Obj/AutoCreation", output);
        Assert.Contains("RewardMessageBox/Message: Account created.", output);

        // Reachability is put back in finally, so a run that throws cannot leave later runs
        // offline.
        Application.internetReachability = NetworkReachability.NotReachable;
        try { output = Loaded(data, Up + "show"); }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        Assert.Contains("RewardMessageBox/Message: Network error. Please try again later.", output);

        // a reserved provider name is refused; then the first upload after the log-in goes through (the editor keeps the user)
        output = Loaded(data, Up + "input " + Box + "ProviderField SampleStudio;click " + Box + "Upload;wait 1;show;click RewardMessageBox/UI_BlackFrame;wait 1;"
            + Up + "input " + Box + "ProviderField maker;show;click " + Box + "Upload;wait 2;click MessageBox_Store/MessageBox/UIBnt_OK;wait 3;show;click RewardMessageBox/UI_BlackFrame;wait 1;"
            + "click UI_Menu;click UI_Load;wait 1;click UIBnt_SearchPattern;wait 1;input UISearchPattern/MessageBox/ProviderField maker;click UISearchPattern/MessageBox/ProviderToggle;show;click UISearchPattern/MessageBox/Search;wait 3;show");
        // The refusal comes from the SampleStudio attempt. The later checks cover the maker
        // upload's field values and a search by provider alone that finds it.
        Assert.Contains("RewardMessageBox/Message: This provider name cannot be used.", output);
        Assert.Contains(Box + "ProviderField: [maker]", output);
        Assert.Contains(Box + "NoteCount: 90", output);
        Assert.Contains(Box + "PatternId: New Pattern", output);
        Assert.Contains("RewardMessageBox/Message: Upload complete.", output);
        Assert.Contains("PatternObj_Download(Clone)/Provider: maker", output);
        Assert.Contains("PatternObj_Download(Clone)/SongName: tone", output);
    }

    /// <summary>The saved pattern uploaded from the editor by a new account (provider left as "----").</summary>
    static string Uploaded()
    {
        string data = Imported();
        Pattern(0, 90);
        // Creates the account and uploads in one run, clearing each message box with UI_BlackFrame
        // or OK before the next step.
        Loaded(data, Up + "click AutoCreation;wait 3;click RewardMessageBox/UI_BlackFrame;wait 1;" + Up + "click " + Box + "Upload;wait 2;click MessageBox_Store/MessageBox/UIBnt_OK;wait 3");
        return data;
    }

    [Fact]
    public void SearchBySongNameAndDownloadIntoTheEditorWhichThenRefusesItsUpload()
    {
        string data = Uploaded();
        // The first search uses a one-letter song name and is refused. The second, with two
        // letters, finds the upload; it is downloaded, and an upload of it is then tried.
        string output = Edit(data, "click UI_Menu;click UI_Load;wait 1;click UIBnt_SearchPattern;wait 1;input UISearchPattern/MessageBox/SongNameField t;click UISearchPattern/MessageBox/SongToggle;click UISearchPattern/MessageBox/Search;wait 2;show;click RewardMessageBox/UI_BlackFrame;wait 1;"
            + "click UI_Menu;click UI_Load;wait 1;click UIBnt_SearchPattern;wait 1;input UISearchPattern/MessageBox/SongNameField to;click UISearchPattern/MessageBox/Search;wait 3;show;"
            + "click PatternObj_Download(Clone);click UIPatternList_Download/MessageBox/OK;wait 3;click RewardMessageBox/UI_BlackFrame;wait 1;" + Up + "show");
        Assert.Contains("RewardMessageBox/Message: Enter a name to search for.", output);     // one character is too few
        // The count in the result row is read before the download; the store's row shows 1
        // afterwards.
        Assert.Contains("PatternObj_Download(Clone)/Download: 0", output);
        Assert.Equal(90, Notes.EditNotePool.Count);
        Assert.True(GameDate.Patternisdownload);
        var row = (JObject)OnlineTests.Table(data, "NotePattern").Properties().Single().Value;
        Assert.Equal(1, (int)row["downloadCount"]);
        Assert.Contains("RewardMessageBox/Message: Downloaded patterns cannot be uploaded.", output);
    }

    [Fact]
    public void MyPatternsListSearchAndDelete()
    {
        string data = Uploaded();
        // Lists the account's patterns, deletes the one row and confirms in the store message box,
        // after which the NotePattern table must be empty.
        string output = Edit(data, "click UI_Menu;click UI_Load;wait 1;click UIBnt_MyPattern;wait 1;click UISearchPattern_MyPattern/MessageBox/Search;wait 3;show;"
            + "click PatternObj_MyPattern(Clone)/DelBtn;wait 1;show;click MessageBox_Store/MessageBox/UIBnt_OK;wait 3;show");
        Assert.Contains("PatternObj_MyPattern(Clone)/SongName: tone", output);
        Assert.Empty(OnlineTests.Table(data, "NotePattern").Properties());
    }

    [Fact]
    public void AccountSignsUpAndComesBackAfterARestart()
    {
        string data = Imported();
        const string Tool = "UI_Parse_UserTool/ToolObj/";
        // Registering also logs the new account in, so the button text turns to Log Out and the
        // name is kept in PlayerPrefs.
        string output = Edit(data, "click UI_Menu;click UI_Account;wait 1;input " + Tool + "nameInputField alice;input " + Tool + "pwInputField secret1;click " + Tool + "RegisteredBtn;wait 3;show");
        Assert.Contains(Tool + "LoginText: Log Out", output);
        Assert.Equal("alice", PlayerPrefs.GetString("ParseUser_name"));
        output = Edit(data, "click UI_Menu;click UI_Account;wait 1;show");   // a restart: still logged in as alice
        Assert.Contains(Tool + "nameInputField: [alice]", output);
        Assert.Contains(Tool + "LoginText: Log Out", output);
    }

    /// <summary>What the lines of `show` give for the path's end, in order.</summary>
    static string[] Shown(string output, string path)
    {
        // Keeps the text after each matching line's first ": ", in output order. Example: a line
        // ending "MessageText: Saved." gives "Saved."
        return output.Split('\n').Where(l => l.Contains(path + ": ")).Select(l => l.Substring(l.IndexOf(": ") + 2).Trim()).ToArray();
    }

    [Fact]
    public void AccountLogsInRenamesChangesThePasswordLogsOutAndShowsThePassword()
    {
        string data = Imported();
        const string T = "UI_Parse_UserTool/ToolObj/", Name = "input " + T + "nameInputField ", PW = "input " + T + "pwInputField ", Login = "click " + T + "LoginBtn;wait 0.5;";
        // LoginBtn logs in, logs out when already logged in, and confirms a rename or password
        // change opened by AccountSetBtn or PWSetBtn. So the seven shows read: wrongpw fails;
        // secret1 logs in; renaming to the taken bobby is refused; carol and newpass1 are saved;
        // after a log-out the old secret1 fails and newpass1 logs in.
        string output = Edit(data, "click UI_Menu;click UI_Account;wait 1;"
            + Name + "bobby;" + PW + "bobpass;click " + T + "RegisteredBtn;wait 1;" + Login + Name + "alice;" + PW + "secret1;click " + T + "RegisteredBtn;wait 1;" + Login
            + PW + "wrongpw;" + Login + "show;wait 1;" + PW + "secret1;" + Login + "show;wait 1;"
            + "click " + T + "AccountSetBtn;" + Name + "bobby;" + Login + "show;wait 1;click " + T + "AccountSetBtn;" + Name + "carol;" + Login + "show;wait 1;"
            + "click " + T + "PWSetBtn;" + PW + "newpass1;" + Login + "show;wait 1;" + Login + PW + "secret1;" + Login + "show;wait 1;" + PW + "newpass1;" + Login + "show;wait 1;"
            + "click " + T + "ShowPWToggle;show;click " + T + "ShowPWToggle;show;click " + T + "Close;wait 1");
        string fail = "Login failed. Check your name and password.";
        Assert.Equal(new[] { fail, "Logged in.", "This name is already taken.", "Saved.", "Saved.", fail, "Logged in." }, Shown(output, "MessageText"));
        // ShowPWToggle first shows the typed password, then masks it again.
        Assert.Equal(new[] { "newpass1", "********" }, Shown(output, "pwInputField/Text").TakeLast(2));
        // The rename left two users, bobby and carol; sorting keeps the check free of the table's
        // order.
        Assert.Equal(new[] { "bobby", "carol" }, OnlineTests.Table(data, "_User").Properties().Select(p => (string)p.Value["username"]).OrderBy(n => n));
        Assert.Equal("carol", PlayerPrefs.GetString("ParseUser_name"));
        Assert.Equal(Main_MusicGame01_Edit.Process.Edit, Editor.MyProcess);    // closed, back to editing
    }

    /// <summary>Patterns in the store (id, song, provider, founder's id, downloads), merged into the class's table.</summary>
    static void Seed(string data, string cls, params (string id, string song, string provider, string founder, int downloads)[] rows)
    {
        // Rows are merged into the table as it stands, so rows from earlier uploads stay, and a
        // row whose id is already present is replaced.
        var table = OnlineTests.Table(data, cls);
        // Every row gets the same date, note count and three notes; only id, song, provider,
        // founder and download count differ.
        foreach (var r in rows)
            table[r.id] = OnlineTests.Row(r.id, new DateTime(2026, 1, 1), new
            {
                Provider = r.provider, songName = r.song, NoteCount = 3, SongLength = 50.0, Stars = 2.5, Ratings = 0, downloadCount = r.downloads,
                founder = new { __type = "Pointer", className = "_User", objectId = r.founder },
                NoteTime = new[] { 1.5, 2, 2.5 }, NotePos = new[] { 10, 20, 30 }, NoteType = new[] { 0, 1, 0 }, NoteValue = new[] { 0, 0, 1 },
            });
        OnlineTests.Seed(data, cls, table);
    }

    /// <summary>From the chapter-1 editor back to SelectChapter, then the spin mode's (chapter 2) editor on the same song.</summary>
    const string ToChapter2 = "click UI_Menu;click UI_Quit;wait 1;click MessageBox_Store/MessageBox/UIBnt_OK;wait 3;click UI_Back;wait 2;click UI_Back;wait 3;"
        + "click Card_Beat;wait 1;click SpinModeBtn;wait 3;click UI_SongFramePic#2;wait 3;click SongInfoFrame0;click SongInfoFrame0;click SongInfoFrame0;click SongInfoFrame0;click Bnt_CreateNewPattern;wait 5;";

    /// <summary>The providers each search listed, one line per search.</summary>
    static string[] Listed(string output, string row)
    {
        // Cuts the output at each "scene: AudioGame_Edit" line and joins the providers of the
        // row's clones in each piece with commas. Pieces with no such row are dropped, so a search
        // with no hits adds no entry. Example: a piece listing other2 and then Maker2 gives
        // "other2,Maker2".
        return output.Split("scene: AudioGame_Edit\n").Select(s => string.Join(",", s.Split('\n').Where(l => l.Contains(row + "(Clone)/Provider"))
            .Select(l => l.Substring(l.IndexOf(": ") + 2).Trim()))).Where(l => l.Length > 0).ToArray();
    }

    [Fact]
    public void SearchBySongAndProviderTogetherAndEachFormInChapter2()
    {
        string data = Imported();
        // The chapter-1 rows go to NotePattern and the chapter-2 rows to NotePattern2, and only
        // the chapter's own table shows up in its searches.
        Seed(data, "NotePattern", ("C1ToneMake", "tone", "maker", "SomeUser01", 1), ("C1ToneOthr", "tone", "other", "SomeUser01", 2), ("C1MeloMake", "melody", "maker", "SomeUser01", 3));
        Seed(data, "NotePattern2", ("C2ToneMake", "tone", "Maker2", "SomeUser01", 1), ("C2ToneOthr", "tone", "other2", "SomeUser01", 2), ("C2MeloMake", "melody", "maker2", "SomeUser01", 3));
        const string S = "UISearchPattern/MessageBox/", Open = "click UI_Menu;click UI_Load;wait 1;click UIBnt_SearchPattern;wait 1;", Close = "click UIPatternList_Download/MessageBox/Close;wait 1;";
        // Within a chapter each search clicks only the toggles it changes, so the filters set
        // earlier stay on. Traced: in chapter 1, song tone plus provider mak gives maker. In
        // chapter 2, song tone gives other2 and Maker2, and adding provider MAK keeps Maker2, so
        // case does not matter. Turning the song filter off and typing oth leaves other2.
        string output = Edit(data, Open + "click " + S + "SongToggle;click " + S + "ProviderToggle;input " + S + "ProviderField mak;click " + S + "Search;wait 2;show;" + Close + ToChapter2
            + Open + "click " + S + "SongToggle;click " + S + "Search;wait 2;show;" + Close                                             // the song's name ("tone")
            + Open + "click " + S + "ProviderToggle;input " + S + "ProviderField MAK;click " + S + "Search;wait 2;show;" + Close           // and the provider
            + Open + "click " + S + "SongToggle;input " + S + "ProviderField oth;click " + S + "Search;wait 2;show;" + Close);             // the provider alone
        Assert.Equal(new[] { "maker", "other2,Maker2", "Maker2", "other2" }, Listed(output, "PatternObj_Download"));
    }

    [Fact]
    public void MyPatternsSearchFiltersBySongInBothChapters()
    {
        string data = Uploaded();
        // The founder id of the pattern Uploaded stored, so seeded rows carrying it count as the
        // player's own.
        string me = (string)((JObject)OnlineTests.Table(data, "NotePattern").Properties().Single().Value)["founder"]["objectId"];
        Seed(data, "NotePattern", ("C1MeloMine", "melody", "mine1", me, 0), ("C1ToneOthr", "tone", "other", "SomeUser01", 0));
        Seed(data, "NotePattern2", ("C2ToneMine", "tone", "mine2", me, 0), ("C2MeloMine", "melody", "mine2b", me, 0), ("C2MeloOthr", "melody", "other", "SomeUser01", 0));
        const string M = "UISearchPattern_MyPattern/MessageBox/", Open = "click UI_Menu;click UI_Load;wait 1;click UIBnt_MyPattern;wait 1;", Close = "click UIPatternList_MyPattern/MessageBox/Close;wait 1;";
        // Traced: in chapter 1 the song filter (tone) lists only the uploaded "----" row, and
        // turning it off adds mine1 but not the other player's row. In chapter 2, the song name
        // mel keeps mine2b and drops C2ToneMine and the other player's melody.
        string output = Edit(data, Open + "click " + M + "SongToggle;click " + M + "Search;wait 2;show;" + Close                           // the song's name ("tone")
            + Open + "click " + M + "SongToggle;click " + M + "Search;wait 2;show;" + Close + ToChapter2                                     // no filter
            + Open + "click " + M + "SongToggle;input " + M + "SongNameField mel;click " + M + "Search;wait 2;show;" + Close);
        Assert.Equal(new[] { "----", "----,mine1", "mine2b" }, Listed(output, "PatternObj_MyPattern"));
    }
}
