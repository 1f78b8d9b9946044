/*
 * Builds the pattern editor's online dialogs under the UI root. Each box's parts are gathered into
 * its message box, and its buttons are wired to handlers on the editor or on the box itself. The
 * box is then closed. The two list boxes swap their row template for a prefab asset built by
 * ListRow. Inside moves a box's siblings into its panel. The account tool gets missing Images and
 * Buttons and a masked password field with a show toggle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The editor's online boxes (closed at the start): upload (save pattern), search, my-pattern search, the two
    /// lists, the account panels. Their OK / close buttons are uGUI buttons wired to the editor's public handlers, as
    /// the inspector had them.
    /// </summary>
    static void EditOnline(Main_MusicGame01_Edit main, Transform ui)
    {
        var save = Add<UIParse_SavePattern>("UIParse_SavePattern", ui);
        Under(save.MessageBox, save.SongNameTitle, save.ProviderTitle, save.NoteCountTitle, save.StarsTitle, save.SongNameField, save.ProviderField,
            save.NoteCount, save.DiffStar, save.PlayerId, save.PatternId);
        ButtonTo("Upload", save.MessageBox.transform, main.OnParseUploadBtn);
        ButtonTo("Close", save.MessageBox.transform, main.OnParseCloseBtn);
        // Hidden only after its Upload and Close buttons are made under the message box's
        // transform, so they open and close with it.
        save.MessageBox.SetActive(false);

        var search = Add<UISearchPattern>("UISearchPattern", ui);
        Under(search.MessageBox, search.Title, search.NameTitle, search.SongNameField, search.SongToggle, search.ProviderTitle, search.ProviderField, search.ProviderToggle);
        ButtonTo("Search", search.MessageBox.transform, main.OnSearchPatternOKBtn);
        ButtonTo("Close", search.MessageBox.transform, main.OnSearchPatternCloseBtn);
        // The lambda drops the toggle's new bool and calls the handler with no arguments.
        search.SongToggle.onValueChanged.AddListener(_ => search.SongToggleSet());
        search.ProviderToggle.onValueChanged.AddListener(_ => search.ProviderToggleSet());
        search.MessageBox.SetActive(false);

        var mine = Add<UISearchPattern_MyPattern>("UISearchPattern_MyPattern", ui);
        Inside(mine.MessageBox);
        ButtonTo("Search", mine.MessageBox.transform, main.OnMyPatternSearchPatternOK);
        ButtonTo("Close", mine.MessageBox.transform, main.OnMyPatternSearchPatternClose);
        mine.SongToggle.onValueChanged.AddListener(_ => mine.SongToggleSet());
        mine.MessageBox.SetActive(false);

        var download = Add<UIPatternList_Download>("UIPatternList_Download", ui);
        // The scene row is destroyed and Item is pointed at a prefab asset instead.
        Object.DestroyImmediate(download.Item);
        download.Item = ListRow<PatternObj_Download>("PatternObj_Download");
        Inside(download.MessageBox);
        ButtonTo("OK", download.MessageBox.transform, main.OnUIPatternListOKBtn);
        ButtonTo("Close", download.MessageBox.transform, main.OnUIPatternListCloseBtn);
        download.MessageBox.SetActive(false);

        var myList = Add<UIPatternList_MyPattern>("UIPatternList_MyPattern", ui);
        Object.DestroyImmediate(myList.Item);
        myList.Item = ListRow<PatternObj_MyPattern>("PatternObj_MyPattern");
        Inside(myList.MessageBox);
        ButtonTo("OK", myList.MessageBox.transform, main.OnUIMyPatternListOKBtn);
        ButtonTo("Close", myList.MessageBox.transform, main.OnUIMyPatternListCloseBtn);
        myList.MessageBox.SetActive(false);

        var creation = Add<UI_ParseAccountCreation>("UI_ParseAccountCreation", ui);
        // The creation panel is taken as the box's first child; GetChild(0) throws if the box has
        // no children.
        var panel = creation.transform.GetChild(0);
        ButtonTo("AutoCreation", panel, creation.OnAutoCreationAccount);
        ButtonTo("Creation", panel, creation.OnCreationAccount);
        panel.gameObject.SetActive(false);

        var user = Add<UI_Parse_UserTool>("UI_Parse_UserTool", ui);
        Inside(user.ToolObj.gameObject);
        // Pairs each UIButton with its handler so the three wirings share one loop.
        foreach (var (b, h) in new (UIButton, System.Action)[] { (user.RegisteredBtn, user.OnSigningUp), (user.AccountSetBtn, user.OnAccountSet), (user.PWSetBtn, user.OnPasswordSet) })
        {
            // The Image is added only when absent, because Unity refuses a second Graphic on one
            // object.
            if (b.GetComponent<Image>() == null) b.gameObject.AddComponent<Image>();
            Wire(b, _ => h());
        }
        // Login gets a plain uGUI Button rather than going through Wire like the other three.
        user.LoginBtn.gameObject.AddComponent<Button>().onClick.AddListener(user.OnLoggingIn);
        ButtonTo("Close", user.ToolObj.transform, user.Close);
        // the password field shows its text through a label, masked until the show toggle is on
        user.pwInputField.textComponent = Obj("Text", user.pwInputField.transform).AddComponent<Text>();
        user.pwInputField.contentType = InputField.ContentType.Password;
        var showPW = Obj("ShowPWToggle", user.ToolObj.transform).AddComponent<Toggle>();
        showPW.isOn = false;
        // The toggle passes itself so the handler can read its isOn.
        showPW.onValueChanged.AddListener(_ => user.OnShowPWToggle(showPW));
        user.ToolObj.gameObject.SetActive(false);
    }

    /// <summary>A row of an online list (a prefab asset): clicked on itself, its mark off at first.</summary>
    static GameObject ListRow<T>(string name) where T : Component
    {
        return Prefabs.Asset(() =>
        {
            var row = Add<T>(name);
            row.gameObject.AddComponent<BoxCollider>();
            ((GameObject)typeof(T).GetField("OnIcon").GetValue(row)).SetActive(false);
            // The as-cast is null for download rows, so only my-pattern rows get a delete button.
            var mine = row as PatternObj_MyPattern;
            if (mine != null) ButtonTo("DelBtn", row.transform, mine.OnDelBtn);
            return row.gameObject;
        });
    }

    /// <summary>The panel holds the other parts of its box (the box shows them when it opens the panel).</summary>
    static void Inside(GameObject panel)
    {
        // The siblings are copied to an array first, because reparenting while enumerating the
        // parent would change the children being walked. SetParent with false keeps their local
        // positions, now relative to the panel. The panel must have a parent.
        foreach (var child in panel.transform.parent.Cast<Transform>().ToArray())
            if (child.gameObject != panel) child.SetParent(panel.transform, false);
    }
}
