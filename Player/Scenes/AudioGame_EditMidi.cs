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

        EditField(main.MainCamera, main.FXCamera, main.EditNoteArea, main.GridlineContainer);
        Object.DestroyImmediate(main.Gridline);
        main.Gridline = Prefabs.EditGridline("Gridline_C1");

        var ui = EditUI(main.Camera_2D);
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
        EditorBoxes(ui);
        MidiGroupTools(main, ui);

        // the chapter-2 test play's stage, as the pattern editor's (its audio source, left null, is filled as its own)
        Object.DestroyImmediate(main.EditModeGame02.gameObject);
        main.EditModeGame02 = CircleStage(null);
        MidiEditNoteParts(main);
    }

    /// <summary>
    /// No note picked at the start (only the code picks one); the hit area whose effects the test play's hits call, as
    /// the pattern editor's.
    /// </summary>
    static void MidiEditNoteParts(Main_MusicGame01_EditMidi main)
    {
        if (main.LockNote != null) { Object.DestroyImmediate(main.LockNote.gameObject); main.LockNote = null; }
        EditCheckArea(main.MainCamera);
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

        var t = EditTools(main.EditTool, main.EditToolBg, main.UI_Move, ui);
        At(main.UI_SubNote, t, 20, 0);
        At(main.UI_Undo, t, 30, 0);
        At(main.UI_Redo, t, 40, 0);

        EditTimeBar(ui, main.UI_Line, main.UI_Point, main.UI_TimeAdd, main.UI_TimeSub, main.UI_ToEndTime, main.UI_ToStartTime, main.UI_time, main.UI_SongName);
        EditMenu(ui);
        EditCombos(ui, main.UI_Combo1, main.UI_Combo2);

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
