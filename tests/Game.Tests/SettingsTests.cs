/*
 * Drives the game through scripted clicks, inputs and waits to check the settings screen: volume
 * steps, hit-sound and note-style choices, toggles, resolution, reward codes, the privacy link,
 * and account sign-up and login. Each test starts from OpenSettings. Values are checked both in
 * the printed UI lines and in the saved prefs. Closing the screen, or a later Run on the same
 * Play, must therefore carry the changes over.
 */
using System.IO;
using System.Linq;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// Each test appends its own steps after this prefix, separated by ';'. The prefix reuses the
    /// chapter-select route and then opens the settings page from the menu.
    /// </summary>
    const string OpenSettings = SelectChapterTests.ToChapters + ";click UI_Menu/UI_Menu;click UI_Set;wait 1";

    /// <summary>
    /// Joins n copies of one command with ';', so Times(3, "click X") gives "click X;click X;click
    /// X". Callers add the separators around the result themselves.
    /// </summary>
    static string Times(int n, string command) { return string.Join(";", Enumerable.Repeat(command, n)); }

    [Fact]
    public void VolumesStepByTenPercentWithinTheirBoundsAndClosingSavesThem()
    {
        // BG goes R then L and reads 90%, and SE goes R twice to 100%. Eleven BG L steps from 90
        // reach 0 after nine and stay there. Three SE L steps give 70, and eight more reach 0
        // after seven. One SE R then leaves 10% before Close.
        var play = new Play().Run(OpenSettings + ";click BGVolumeR;click BGVolumeL;click SEVolumeR;click SEVolumeR;show;" + Times(11, "click BGVolumeL") + ";"
            + Times(3, "click SEVolumeL") + ";show;" + Times(8, "click SEVolumeL") + ";show;click SEVolumeR;click Close_Bnt;wait 1");
        Assert.Contains("BGVolume: 90%", play.Output);
        Assert.Contains("SEVolume: 100%", play.Output);
        Assert.Contains("SEVolume: 70%", play.Output);
        Assert.EndsWith("SEVolume: 0%", play.Last("/SEVolume: "));
        // Closing stores the percentages as fractions: BG 0% becomes 0, and SE 10% becomes 0.1
        // under HitSEVolume. The comparison uses three decimals because repeated tenth steps need
        // not land exactly.
        Assert.Equal(0f, play.Prefs("BGVolume").GetSingle());
        Assert.Equal(0.1f, play.Prefs("HitSEVolume").GetSingle(), 3);

        // A second Run on the same Play reopens settings and must read the saved values back.
        play.Run(OpenSettings + ";show");
        Assert.Contains("BGVolume: 0%", play.Output);
        Assert.Contains("SEVolume: 10%", play.Output);
    }

    [Fact]
    public void HitSoundsNoteStylesAndTogglesAreChosenWithinWhatIsUnlocked()
    {
        // SE1R twice and SE2L once pick the sounds shown. On page 1, NoteStyleR is pressed twice
        // with no unlock count set, and four toggles are switched off. The resolution slider is
        // set to 0.3 and applied before closing.
        var play = new Play().Run(OpenSettings + ";click SE1R;click SE1R;click SE2L;show;click PagesBtn1;click NoteStyleR;click NoteStyleR;"
            + "click AnimationOff;click FXOff;click HitFXOff;click AutoRotationOff;slide ScreenResolutionSlider 0.3;click ResolutionSet;wait 2;click Close_Bnt;wait 1");
        Assert.Contains("SE1Text: Clap 1", play.Output);
        Assert.Contains("SE2Text: Piano 2", play.Output);
        Assert.Equal(2, play.Prefs("SEClip1_ID").GetInt32());
        Assert.Equal(5, play.Prefs("SEClip2_ID").GetInt32());
        Assert.Equal(0, play.Prefs("NoteStyle").GetInt32());
        foreach (var key in new[] { "ShowBGAnimation", "HitParticleFXShow", "HitFXShow", "ScreenAutoRotate" })
            Assert.Equal(0, play.Prefs(key).GetInt32());
        Assert.Equal(0.3f, play.Prefs("ResolutionQuality").GetSingle(), 3);

        // Raising C1_UnlockCount to 2 lets three NoteStyleR presses reach style 3, so the
        // reachable style follows that pref.
        play.SetPref("C1_UnlockCount", 2);
        play.Run(OpenSettings + ";click PagesBtn1;" + Times(3, "click NoteStyleR") + ";click Close_Bnt;wait 1");
        Assert.Equal(3, play.Prefs("NoteStyle").GetInt32());
    }

    [Fact]
    public void RewardCodesAreCheckedAndAGoodOneAddsItsRewards()
    {
        var play = new Play();
        // Reward codes come from a JSON file under parse-server/classes in the play's data folder,
        // keyed by objectId. The file must exist before the first Run.
        Directory.CreateDirectory(Path.Combine(play.Data, "parse-server", "classes"));
        File.WriteAllText(Path.Combine(play.Data, "parse-server", "classes", "RewardCode.json"),
            "{\"GOOD1\":{\"objectId\":\"GOOD1\",\"Gem\":50,\"Crystal\":7,\"Progress1\":2.5,\"Used\":false},"
            + "\"USED1\":{\"objectId\":\"USED1\",\"Gem\":50,\"Used\":true}}");
        // Each redemption opens page 2, types the code, confirms, prints the message, and then
        // taps the black frame to close the box so the next Redeem starts from the settings page.
        string Redeem(string code) { return OpenSettings + ";click PagesBtn2;input RewardCode_InputField " + code + ";click RewardCodeOK;wait 1;show;click RewardMessageBox/UI_BlackFrame;wait 1"; }

        // Both of these codes are absent from the file and give the same invalid message.
        play.Run(Redeem("abc"));
        Assert.Contains("RewardMessageBox/Message: Invalid code.", play.Output);
        play.Run(Redeem("WRONG"));
        Assert.Contains("RewardMessageBox/Message: Invalid code.", play.Output);
        play.Run(Redeem("USED1"));
        Assert.Contains("RewardMessageBox/Message: This code has already been used.", play.Output);
        // GOOD1 adds to the first-run balances of 100 Gem and 200 Crystal: 100 + 50 = 150 and 200
        // + 7 = 207. Its Progress1 of 2.5 is stored as chapter1_MoveValue.
        play.Run(Redeem("GOOD1") + ";show");
        Assert.Contains("RewardMessageBox/Message: Code redeemed!", play.Output);
        Assert.EndsWith("UI_Gem: X 150", play.Last("UI_Gem"));
        Assert.EndsWith("UI_Crystal: X 207", play.Last("UI_Crystal"));
        Assert.Equal(2.5f, play.Prefs("chapter1_MoveValue").GetSingle());
        // Redeeming GOOD1 a second time is refused, so a successful redemption marks the code as
        // used.
        play.Run(Redeem("GOOD1"));
        Assert.Contains("This code has already been used.", play.Output);
    }

    [Fact]
    public void PrivacyLinkAndParseAccount()
    {
        // Registers player1, logs out, and logs back in. It then changes the name to player2 and
        // the password to pass2, logs out, and logs in with the new pair, toggling ShowPassword
        // between two shows.
        var play = new Play().Run(OpenSettings + ";click PagesBtn3;click PrivacyPolicy;click PagesBtn4;input nameInputField player1;input pwInputField pass1;"
            + "click RegisteredBtn;wait 1.5;show;click LoginBtn;wait 1.5;show;input nameInputField player1;input pwInputField pass1;click LoginBtn;wait 0.1;show;wait 1.5;"
            + "click AccountSetBtn;input nameInputField player2;click LoginBtn;wait 1.5;click PWSetBtn;input pwInputField pass2;click LoginBtn;wait 1.5;"
            + "click LoginBtn;wait 1.5;input nameInputField player2;input pwInputField pass2;click ShowPassword;show;click ShowPassword;show;click LoginBtn;wait 0.1;show");
        Assert.Contains("url: https://privacy.example/privacy-policy.html", play.Output);
        var password = play.Output.Split('\n').Where(l => l.Contains("pwInputField/Text: ")).Select(l => l.Split(": ")[1]).ToList();
        Assert.Equal(new[] { "pass2", "*****" }, password.Skip(password.IndexOf("pass2")).Take(2));   // shown, then hidden again
        var login = play.Output.Split('\n').Where(l => l.Contains("LoginText:")).ToArray();
        // Each show prints one LoginText, so the six values follow the six shows in order: after
        // register, after logout, just after login, twice while logged out with the password
        // toggled, and after the last login.
        Assert.Equal(new[] { "Log Out", "Log In", "Log Out", "Log In", "Log In", "Log Out" }, login.Select(l => l.Substring(l.IndexOf(": ") + 2).Trim()));
        Assert.Equal(2, play.Output.Split('\n').Count(l => l.Contains("MessageText: Logged in.")));
        // The renamed account, not the first name, is what ends up in the user class file.
        Assert.Contains("\"username\": \"player2\"", File.ReadAllText(Path.Combine(play.Data, "parse-server", "classes", "_User.json")));
    }
}
