using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The MIDI pattern editor, laid out as the pattern editor (AudioGame_Edit): the note field under the main camera,
    /// the panels under the 2D camera, the MIDI track panel (20 source-track and 20 track buttons, inactive until
    /// LoadMidi), the boxes of the pattern editor, the file browser on the editor's own object, the chapter-2 test play.
    /// </summary>
    [Scene("AudioGame_EditMidi")]
    static void AudioGame_EditMidi()
    {
        var main = Add<Main_MusicGame01_EditMidi>("Main_MusicGame01_EditMidi");
        main.gameObject.AddComponent<AudioSource>();
        var browser = main.gameObject.AddComponent<FileBrowser>();
        browser.MyFileBrowser = FileBrowser.FileBrowserType.SaveFile;
        browser.Extension = new[] { "Text", ".txt" };
        Fields(browser);

        var cam = main.MainCamera.AddComponent<Camera>();
        Camera(cam, 150f);
        cam.transform.position = new Vector3(0, 300, 100);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        main.FXCamera.transform.SetParent(cam.transform, false);
        main.FXCamera.orthographic = true;
        main.FXCamera.depth = -1;
        var area = Obj("EditArea", cam.transform);
        area.transform.localPosition = new Vector3(0, 0, 300);
        main.EditNoteArea.transform.SetParent(area.transform, false);
        main.EditNoteArea.gameObject.AddComponent<BoxCollider>().size = new Vector3(600, 300, 2);
        main.GridlineContainer.transform.SetPositionAndRotation(new Vector3(0, -0.5f, 0), Quaternion.Euler(90, 0, 0));
        Object.DestroyImmediate(main.Gridline);
        main.Gridline = Prefabs.EditGridline("Gridline_C1");

        var ui2d = main.Camera_2D;
        ui2d.orthographic = true;
        ui2d.depth = 1;
        ui2d.transform.position = new Vector3(1000, 0, 1000);
        var ui = Obj("UI").transform;
        ui.position = new Vector3(1000, 0, 1010);
        MidiPanels(main, ui);
        AutoPatternButtons(main, ui);

        var notes = Obj("CreationNotes_EditMidi").AddComponent<CreationNotes_EditMidi>();
        notes.Notes = Prefabs.EditNote(NoteDate.NoteType.Normal);
        notes.DoubleNotes = Prefabs.EditNote(NoteDate.NoteType.Double);
        notes.DragNotes = Prefabs.EditNote(NoteDate.NoteType.DragNote);
        notes.ArrowNotes = Prefabs.EditNote(NoteDate.NoteType.ArrowNote);
        notes.HoldNotes = Prefabs.EditNote(NoteDate.NoteType.HoldNote);
        Fields(notes);

        Object.DestroyImmediate(main.SelectionBox.gameObject);
        main.SelectionBox = Add<Edit_SelectionBox>("Edit_SelectionBox");
        SelectionBox(main.SelectionBox);
        MidiBoxes(ui);
        MidiGroupTools(main, ui);

        // the chapter-2 test play's stage, as the pattern editor's (it plays to its own audio source)
        Object.DestroyImmediate(main.EditModeGame02.gameObject);
        var game = Obj("EditModeMainGame02").AddComponent<EditModeMainGame02>();
        game.AudioBG = game.gameObject.AddComponent<AudioSource>();
        game.NotePrefab = Prefabs.EditCircleNote(NoteDate.NoteType.Normal);
        game.DoubleNotePrefab = Prefabs.EditCircleNote(NoteDate.NoteType.Double);
        game.DragNotePrefab = Prefabs.EditCircleNote(NoteDate.NoteType.DragNote);
        game.ArrowNotePrefab = Prefabs.EditCircleNote(NoteDate.NoteType.ArrowNote);
        Fields(game);
        game.Origin.gameObject.AddComponent<Tool_transform>().enabled = false;
        game.Origin.gameObject.SetActive(false);
        var stage = game.MainScene.AddComponent<Camera>();
        stage.orthographic = true;
        stage.orthographicSize = 150;
        stage.transform.SetPositionAndRotation(new Vector3(0, 300, 0), Quaternion.Euler(90, 0, 0));
        game.MainScene.SetActive(false);
        main.EditModeGame02 = game;
        MidiEditNoteParts(main);
    }

    /// <summary>
    /// No note picked at the start (only the code picks one); the hit areas whose effects the test play's hits call,
    /// as the pattern editor's (chapter 1 on the field, chapter 2 on its stage).
    /// </summary>
    static void MidiEditNoteParts(Main_MusicGame01_EditMidi main)
    {
        if (main.LockNote != null) { Object.DestroyImmediate(main.LockNote.gameObject); main.LockNote = null; }
        if (Object.FindObjectOfType<CheckArea_Bnt_Edit>() == null) EditCheckArea(main.MainCamera);
        if (main.EditModeGame02.GetComponentInChildren<CheckArea_Bnt2>(true) == null) CircleStageFX(main.EditModeGame02);
    }

    /// <summary>The editor's panels: the three mode buttons, the edit tools, the menu, the time bar, the track panel.</summary>
    static void MidiPanels(Main_MusicGame01_EditMidi main, Transform ui)
    {
        var modes = Obj("ModeButtons", ui).transform;
        modes.localPosition = new Vector3(-65, 42, 0);
        At(main.EditBtn, modes, 0, 0, true);
        At(main.LoadMidiBtn, modes, 10, 0, true);
        At(main.AutoPlayBtn, modes, 20, 0, true);
        main.PlayTexture = new Sprite[3];
        main.UI_MoveModeTexture = new Sprite[3];

        var tool = main.EditTool;
        tool.transform.SetParent(ui, false);
        tool.Form_Move = new Vector3(-20, 42, 0);
        tool.To_Move = new Vector3(-20, 75, 0);
        tool.transform.localPosition = tool.Form_Move;
        var t = tool.transform;
        main.EditToolBg.transform.SetParent(t, false);
        At(main.UI_Move, t, 0, 0, true);
        At(main.UI_SubNote, t, 20, 0);
        At(main.UI_Undo, t, 30, 0);
        At(main.UI_Redo, t, 40, 0);

        var bar = Obj("TimeBar", ui).transform;
        bar.localPosition = new Vector3(82, 0, 0);
        main.UI_Line.transform.SetParent(bar, false);
        Btn(main.UI_Line).gameObject.AddComponent<BoxCollider>().size = new Vector3(6, 60, 1);
        main.UI_Point.transform.SetParent(bar, false);
        Btn(main.UI_Point);
        At(main.UI_TimeAdd, bar, 0, 33).Index = 1;
        At(main.UI_TimeSub, bar, 0, -33).Index = 0;
        At(main.UI_ToEndTime, bar, -8, 33);
        At(main.UI_ToStartTime, bar, -8, -33);
        AtText(main.UI_time, ui, 60, -45);
        AtText(main.UI_SongName, ui, -60, -45);

        var menu = Add<UIMenu_Edit>("UIMenu_Edit", ui);
        menu.transform.localPosition = new Vector3(80, 42, 0);
        At(menu.UI_Menu, menu.transform, 0, 0);
        var items = new Component[] { menu.UI_Save, menu.UI_Load, menu.UI_Del, menu.UI_Upload, menu.UI_Aid, menu.UI_Account, menu.UI_Quit };
        for (int i = 0; i < items.Length; i++)
        {
            items[i].transform.SetParent(menu.UI_Menu.transform, false);
            items[i].transform.localPosition = new Vector3(0, -10 * (i + 1), 0);
            if (items[i].GetComponent<Collider>() == null) items[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(8, 8, 1);
            items[i].gameObject.SetActive(false);
        }

        foreach (var combo in new[] { main.UI_Combo1, main.UI_Combo2 })
        {
            combo.transform.SetParent(ui, false);
            combo.ComboAnimator.gameObject.SetActive(false);
            combo.UI_Crystal.gameObject.AddComponent<Tool_iTweenSet>();
        }

        // the track panel: 20 source-track buttons (their row opens with LoadMidi) and 20 track buttons
        main.UI_LoadMidi.transform.SetParent(ui, false);
        var org = Obj("OrgTracks", main.UI_LoadMidi.transform).transform;
        main.OrgTrackBtns = new Button[20];
        main.OrgTrackText = new Text[20];
        main.TrackBtns = new Button[20];
        main.TrackOnText = new Text[20];
        main.TrackNoteCountText = new Text[20];
        for (int i = 0; i < 20; i++)
        {
            main.OrgTrackBtns[i] = Add<Button>("OrgTrack" + i, org);
            main.OrgTrackBtns[i].gameObject.AddComponent<Image>();
            main.OrgTrackText[i] = Add<Text>("Text", main.OrgTrackBtns[i].transform);
            main.TrackBtns[i] = Add<Button>("Track" + i, main.UI_LoadMidi.transform);
            main.TrackBtns[i].gameObject.AddComponent<Image>();
            main.TrackOnText[i] = Add<Text>("On", main.TrackBtns[i].transform);
            main.TrackNoteCountText[i] = Add<Text>("Count", main.TrackBtns[i].transform);
            int k = i;
            main.OrgTrackBtns[i].onClick.AddListener(() => main.OnOrgTrackBtn(k));
            main.TrackBtns[i].onClick.AddListener(() => main.SwitchTrack(k));
            ButtonTo("OnTrackBtn", main.TrackBtns[i].transform, () => main.OnTrackBtn(k));
        }
        ButtonTo("GetMidiTrack", main.UI_LoadMidi.transform, main.GetMidiTrack);
        // the panel's inspector-wired buttons, named after their methods
        var p = main.UI_LoadMidi.transform;
        ButtonTo("SetPatternIdAdd", p, () => main.SetPatternId(true));
        ButtonTo("SetPatternIdSub", p, () => main.SetPatternId(false));
        ButtonTo("OnOrgTrackSwitch", p, main.OnOrgTrackSwitch);
        ButtonTo("chapterSet", p, main.chapterSet);
        ButtonTo("patternIdSet", p, main.patternIdSet);
        ButtonTo("ExportTrack", p, main.ExportTrack);
        ButtonTo("InputTrack", p, main.InputTrack);
        ButtonTo("InputTrack2", p, main.InputTrack2);
        ButtonTo("C2NoteLimitConvert", p, main.C2NoteLimitConvert);
        main.LoadMidiText.transform.SetParent(p, false);
        main.chapterText.transform.SetParent(p, false);
        main.patternIdText.transform.SetParent(p, false);
        org.gameObject.SetActive(false);
        main.UI_LoadMidi.SetActive(false);
    }

    /// <summary>
    /// The auto-charter's panel: a button per inspector-wired method (named after it), each parameter's text on its
    /// button; the AI walks the charter picks from (every walk and every slide walk).
    /// </summary>
    static void AutoPatternButtons(Main_MusicGame01_EditMidi main, Transform ui)
    {
        var panel = Obj("AutoPattern", ui).transform;
        ButtonTo("AutoPatternInitial", panel, main.AutoPatternInitial);
        ButtonTo("AutoPatternl_Left", panel, main.AutoPatternl_Left);
        ButtonTo("AutoPatternl_Right", panel, main.AutoPatternl_Right);
        Under(ButtonTo("HoldBeatSet", panel, main.HoldBeatSet).gameObject, main.BeatText);
        Under(ButtonTo("MinBeatSet", panel, main.MinBeatSet).gameObject, main.MinBeatText);
        Under(ButtonTo("MaxDoubleNoteSet", panel, main.MaxDoubleNoteSet).gameObject, main.MaxDoubleNoteText);
        Under(ButtonTo("useArrowSet", panel, main.useArrowSet).gameObject, main.useArrowNoteText);
        Under(ButtonTo("ArrowBeatLimitSet", panel, main.ArrowBeatLimitSet).gameObject, main.ArrowBeatLimitText);
        Under(ButtonTo("ArrowBeatSet", panel, main.ArrowBeatSet).gameObject, main.ArrowBeatText);
        Under(ButtonTo("ArrowRateSet", panel, main.ArrowRateSet).gameObject, main.ArrowRateText);
        Under(ButtonTo("MyAITypeSet", panel, main.MyAITypeSet).gameObject, main.NowAITypeText);
        main.AIModeSet = (Main_MusicGame01_EditMidi.AIType[])System.Enum.GetValues(typeof(Main_MusicGame01_EditMidi.AIType));
        main.DragAIModeSet = (Main_MusicGame01_EditMidi.DragType[])System.Enum.GetValues(typeof(Main_MusicGame01_EditMidi.DragType));
    }

    /// <summary>The boxes the editor finds: question box, message, assist page, value and number inputs.</summary>
    static void MidiBoxes(Transform ui)
    {
        StoreBox(Add<MessageBox_Store>("MessageBox_Store", ui));
        RewardBox(Add<Message_Reward>("Message_Reward", ui));

        var aide = Add<UIAidePage>("UIAidePage", ui);
        var page = aide.MessageBox.transform;
        Under(aide.MessageBox, aide.TitleText, aide.BPMTitleText, aide.BPMText, aide.GridlinesSet1Text, aide.GridlinesAlignText, aide.BeatText,
            aide.GridlinesAdjText, aide.NoteTimeAdjText);
        At(aide.UIBnt_Close, page, 30, 25);
        At(aide.UIBnt_BPMSet, page, 20, 15);
        aide.GridlinesSetBtn1.transform.SetParent(page, false);
        aide.GridlinesSetBtn1.gameObject.AddComponent<BoxCollider>();
        aide.GridlinesSetBtn1.isOn = true;
        Mesh(aide.GridlinesSetBtn1.SlideObj);
        At(aide.UIBnt_GridlinesAlign, page, 20, -5);
        At(aide.UIBnt_GridlinesAdj, page, 20, -15);
        At(aide.UIBnt_NoteTimeAdj, page, 20, -25);

        var value = Add<UIValueInput>("UIValueInput", ui);
        var vbox = value.MessageBox.transform;
        Under(value.MessageBox, value.TitleText, value.Description, value.ValueText);
        At(value.UIBnt_Sub, vbox, -20, -10).Index = 0;
        At(value.UIBnt_Add, vbox, 20, -10).Index = 1;
        At(value.UIBnt_OK, vbox, 10, -22);
        At(value.UIBnt_Cancel, vbox, -10, -22);
        value.MessageBox.SetActive(false);

        var number = Add<UINumberInput>("UINumberInput", ui);
        var keys = number.MessageBox.transform;
        Under(number.MessageBox, number.TitleText, number.ValueText);
        for (int i = 0; i < 12; i++) At(number.UIBnt_Number[i], keys, (i % 4) * 10 - 15, -(i / 4) * 10);
        At(number.UIBnt_OK, keys, 10, -32);
        At(number.UIBnt_Cancel, keys, -10, -32);
        number.MessageBox.SetActive(false);
    }

    /// <summary>
    /// The box drawn round a group (a uGUI image) and buttons for the group and alignment methods that only the
    /// inspector wires, named after them (GroupsSetType0..3 give the type).
    /// </summary>
    static void MidiGroupTools(Main_MusicGame01_EditMidi main, Transform ui)
    {
        main.UI_SelectionGroups.AddComponent<Image>();
        var tools = Obj("GroupTools", ui).transform;
        for (int i = 0; i < 4; i++)
        {
            int type = i;
            ButtonTo("GroupsSetType" + i, tools, () => main.GroupsSetType(type));
        }
        ButtonTo("GroupsMergeNote_TimeSame", tools, main.GroupsMergeNote_TimeSame);
        ButtonTo("FastAlignBeat", tools, main.FastAlignBeat);
    }
}
