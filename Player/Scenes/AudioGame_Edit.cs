using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The pattern editor. The note field is seen from above by the main camera (at z 100 + time x speed, so the note of
    /// the song's current time stands 100 below the centre, at y = 180 on a 1920x1080 screen; 3.6 pixels a unit): notes
    /// lie at x -100..100, z = time x speed; the note area (the taps that add, move and delete notes) is a box under
    /// them that moves with the camera; the selection box floats 5 above its note. The panels are seen by the 2D camera
    /// (depth 1, at (1000, 0, 1000), 10.8 pixels a unit): the mode buttons top left, the edit tools beside them, the menu
    /// top right, the time bar on the right (its ± buttons at (82, ±33)), the boxes in the middle. The chapter-2 test
    /// play's stage (its centre at the origin, a camera of its own; the main camera is off during the play) holds the
    /// chapter-2 hit area (CheckArea_Bnt2, taking no taps: the editor's CheckArea_Bnt_Edit judges them), which plays the
    /// hit effects of the notes that play themselves.
    /// </summary>
    [Scene("AudioGame_Edit")]
    static void AudioGame_Edit()
    {
        var main = Add<Main_MusicGame01_Edit>("Main_MusicGame01_Edit");
        main.gameObject.AddComponent<AudioSource>();
        var audio = main.AudioBG;
        audio.clip = (AudioClip)Resources.Load("Audio/Music_000"); // the scene's own song (the first built-in one) when none is handed over

        EditField(main.MainCamera, main.FXCamera, main.EditNoteArea, main.GridlineContainer);
        main.Gridline = new[] { Prefabs.EditGridline("Gridline_C1"), Prefabs.EditGridline("Gridline_C2") };
        main.ParseInitializeObj = (GameObject)Prefabs.Load("prefab/Com/ParseInitializeBehaviour");

        // the panels, before the 2D camera
        var ui = EditUI(main.Camera_2D);
        EditPanels(main, ui);

        var notes = Obj("CreationNotes_Edit").AddComponent<CreationNotes_Edit>();
        notes.AudioBG = audio;
        notes.Notes = new[] { Prefabs.EditNote(NoteDate.NoteType.Normal) };
        notes.DoubleNotes = new[] { Prefabs.EditNote(NoteDate.NoteType.Double) };
        notes.DragNotes = new[] { Prefabs.EditNote(NoteDate.NoteType.DragNote) };
        notes.ArrowNotes = new[] { Prefabs.EditNote(NoteDate.NoteType.ArrowNote) };
        notes.HoldNotes = new[] { Prefabs.EditNote(NoteDate.NoteType.HoldNote) };
        Fields(notes);

        SelectionBox(Add<Edit_SelectionBox>("Edit_SelectionBox"));
        EditBoxes(main, ui, notes);
        EditOnline(main, ui);

        var browser = Obj("FileBrowser").AddComponent<FileBrowser>();
        browser.gameObject.AddComponent<AudioSource>();
        browser.MyFileBrowser = FileBrowser.FileBrowserType.SaveFile;
        browser.Extension = new[] { "Text", ".txt" };
        Fields(browser);

        var hand = Obj("UIHandTip", ui);
        hand.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        hand.AddComponent<Tool_iTweenSet>();
        hand.AddComponent<UIHandTip>();

        EditCheckArea(main.MainCamera);

        CircleStage(main.AudioBG);
    }

    /// <summary>The note field seen from above by the main camera: the effects camera on it, the note area that moves with it, the gridlines under the notes.</summary>
    static void EditField(GameObject mainCamera, Camera fxCamera, UIBtn noteArea, GameObject gridlines)
    {
        var cam = mainCamera.AddComponent<Camera>();
        Camera(cam, 150f);
        cam.transform.position = new Vector3(0, 300, 100);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        fxCamera.transform.SetParent(cam.transform, false);
        fxCamera.orthographic = true;
        fxCamera.depth = -1;
        var area = Obj("EditArea", cam.transform);
        area.transform.localPosition = new Vector3(0, 0, 300);
        noteArea.transform.SetParent(area.transform, false);
        noteArea.gameObject.AddComponent<BoxCollider>().size = new Vector3(600, 300, 2);
        gridlines.transform.SetPositionAndRotation(new Vector3(0, -0.5f, 0), Quaternion.Euler(90, 0, 0));
    }

    /// <summary>The 2D camera and the root of the panels it sees.</summary>
    static Transform EditUI(Camera ui2d)
    {
        ui2d.orthographic = true;
        ui2d.depth = 1;
        ui2d.transform.position = new Vector3(1000, 0, 1000);
        var ui = Obj("UI").transform;
        ui.position = new Vector3(1000, 0, 1010);
        return ui;
    }

    /// <summary>The editor's hit area: the test play's judge and hit effects (it judges only while the game runs).</summary>
    static CheckArea_Bnt_Edit EditCheckArea(GameObject mainCamera)
    {
        var check = Obj("CheckArea_Bnt_Edit").AddComponent<CheckArea_Bnt_Edit>();
        check.MainCamera = mainCamera;
        check.FXPerfect = Prefabs.G1HitFX("FXPerfect");
        check.FXGood = Prefabs.G1HitFX("FXGood");
        check.FXBad = Prefabs.G1HitFX("FXBad");
        check.DragFX = FXSet("DragFX");
        check.ArrowFX = FXSet("ArrowFX");
        check.DoubleFX = FXSet("DoubleFX");
        check.DragCheckArea = new Collider[2];
        for (int i = 0; i < 2; i++)
        {
            var box = Obj("DragCheckArea" + i, check.transform).AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(20, 20, 20);
            box.transform.position = new Vector3(0, -50, 0);
            box.enabled = false;
            check.DragCheckArea[i] = box;
        }
        Fields(check);
        return check;
    }

    static GameObject[] FXSet(string name)
    {
        return new[] { Prefabs.G1HitFX(name + "Perfect"), Prefabs.G1HitFX(name + "Good"), Prefabs.G1HitFX(name + "Bad") };
    }

    /// <summary>A panel button at (x, y) of its parent: a UIBtn and its box, on a sprite when `sprite`.</summary>
    static UIBtn At(UIBtn b, Transform parent, float x, float y, bool sprite = false)
    {
        b.transform.SetParent(parent, false);
        b.transform.localPosition = new Vector3(x, y, 0);
        if (b.GetComponent<Collider>() == null) b.gameObject.AddComponent<BoxCollider>().size = new Vector3(8, 8, 1);
        if (sprite)
        {
            b.MyRendererType = UIBtn.RendererType.Sprite;
            if (b.GetComponent<SpriteRenderer>() == null) b.gameObject.AddComponent<SpriteRenderer>();
        }
        return b;
    }

    static void AtText(Component c, Transform parent, float x, float y)
    {
        c.transform.SetParent(parent, false);
        c.transform.localPosition = new Vector3(x, y, 0);
    }

    /// <summary>The editor's own panels: modes, edit tools, menu, time bar, song name and time, combos, border lines.</summary>
    static void EditPanels(Main_MusicGame01_Edit main, Transform ui)
    {
        var modes = Obj("ModeButtons", ui).transform;
        modes.localPosition = new Vector3(-65, 42, 0);
        At(main.UI_Edit, modes, 0, 0, true);
        At(main.UI_Record, modes, 10, 0, true);
        At(main.UI_AutoPlay, modes, 20, 0, true);
        AtText(main.EditModeTitle, modes, 0, -6);

        var t = EditTools(main.EditTool, main.EditToolBg, main.UI_Move, ui);
        At(main.UI_AddNote, t, 10, 0);
        At(main.UI_SubNote, t, 20, 0);
        var types = Obj("NoteTypes", t).transform;
        types.localPosition = new Vector3(10, -10, 0);
        for (int i = 0; i < 4; i++) At(main.UI_NoteTypeSwitch[i], types, 10 * i - 15, 0, true).Index = i;
        At(main.UI_Undo, t, 30, 0);
        At(main.UI_Redo, t, 40, 0);
        var scene = Obj("SceneModeLv", t).transform;
        scene.localPosition = new Vector3(50, 0, 0);
        At(main.UI_SceneModeLv, scene, 0, 0);
        AtText(main.sceneModeLv_Text, scene, 0, -5);
        AtText(main.sceneMode_Name, scene, 0, 5);
        At(main.UI_PlayPitch, ui, 60, 42);
        AtText(main.PlayPitch_Value, main.UI_PlayPitch.transform, 0, -5);
        AtText(main.PlayPitch_Name, main.UI_PlayPitch.transform, 0, 5);

        EditTimeBar(ui, main.UI_Line, main.UI_Point, main.UI_TimeAdd, main.UI_TimeSub, main.UI_ToEndTime, main.UI_ToStartTime, main.UI_time, main.UI_SongName);
        Wire(EditMenu(ui).UI_Account, b => main.OnShowAccountBox());
        EditCombos(ui, main.UI_Combo1, main.UI_Combo2);
        main.UI_SceneModeLv.transform.parent.gameObject.SetActive(false);
        main.UI_NoteTypeSwitch[0].transform.parent.gameObject.SetActive(false);
    }

    /// <summary>The edit tools' panel (it slides between its two places), its background and the move-lock button.</summary>
    static Transform EditTools(Tool_iTweenSet tool, GameObject background, UIBtn move, Transform ui)
    {
        tool.transform.SetParent(ui, false);
        tool.Form_Move = new Vector3(-20, 42, 0);
        tool.To_Move = new Vector3(-20, 75, 0);
        tool.transform.localPosition = tool.Form_Move;
        var t = tool.transform;
        background.transform.SetParent(t, false);
        At(move, t, 0, 0, true);
        return t;
    }

    /// <summary>The time bar: drag the line, hold + / -, jump to the end or the start; the time and the song's name below.</summary>
    static void EditTimeBar(Transform ui, GameObject line, GameObject point, UIBtn add, UIBtn sub, UIBtn toEnd, UIBtn toStart, Text time, Text songName)
    {
        var bar = Obj("TimeBar", ui).transform;
        bar.localPosition = new Vector3(82, 0, 0);
        line.transform.SetParent(bar, false);
        Btn(line).gameObject.AddComponent<BoxCollider>().size = new Vector3(6, 60, 1);
        point.transform.SetParent(bar, false);
        Btn(point);
        At(add, bar, 0, 33).Index = 1;
        At(sub, bar, 0, -33).Index = 0;
        At(toEnd, bar, -8, 33);
        At(toStart, bar, -8, -33);
        AtText(time, ui, 60, -45);
        AtText(songName, ui, -60, -45);
    }

    /// <summary>The menu: its items open under its button.</summary>
    static UIMenu_Edit EditMenu(Transform ui)
    {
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
        return menu;
    }

    static void EditCombos(Transform ui, params UICombo[] combos)
    {
        foreach (var combo in combos)
        {
            combo.transform.SetParent(ui, false);
            combo.ComboAnimator.gameObject.SetActive(false);
            combo.UI_Crystal.gameObject.AddComponent<Tool_iTweenSet>();
        }
    }

    /// <summary>The selection box: the note-type buttons (sprites) above the note, the value and its - / + buttons below.</summary>
    static void SelectionBox(Edit_SelectionBox box)
    {
        var types = box.NoteObj.transform;
        for (int i = 0; i < 4; i++)
        {
            var b = box.NoteTypeBtn[i];
            b.transform.SetParent(types, false);
            b.transform.localPosition = new Vector3(20 * i - 30, 0, 16);
            b.MyRendererType = UIBtn.RendererType.Sprite;
            b.gameObject.AddComponent<SpriteRenderer>();
            b.gameObject.AddComponent<BoxCollider>().size = new Vector3(16, 2, 8);
        }
        var value = Obj("Value", box.transform).transform;
        value.localPosition = new Vector3(0, 0, -14);
        box.SpVaule.transform.SetParent(value, false);
        for (int i = 0; i < 2; i++)
        {
            var b = box.AddVauleBtn[i];
            b.transform.SetParent(value, false);
            b.transform.localPosition = new Vector3(i == 0 ? -25 : 25, 0, 0);
            b.gameObject.AddComponent<BoxCollider>().size = new Vector3(14, 2, 8);
        }
    }

    /// <summary>
    /// The boxes the editor opens: the question box and the message, the assist page, the value (- / +) and number
    /// (keypad) inputs, the saved-pattern list and the load menu (its three choices wired to the editor as the inspector had them).
    /// </summary>
    static void EditBoxes(Main_MusicGame01_Edit main, Transform ui, CreationNotes_Edit notes)
    {
        EditorBoxes(ui);

        var list = Add<UIPatternList_Game>("UIPatternList_Game", ui);
        Object.DestroyImmediate(list.creationNotes_Edit.gameObject);
        list.creationNotes_Edit = notes;
        Object.DestroyImmediate(list.Item);
        list.Item = Prefabs.EditPatternRow();
        Under(list.MessageBox, list.Title, list.StageTitle, list.DiffTitle, list.StarTitle);
        list.Items.transform.SetParent(list.MessageBox.transform, false);
        At(list.UIBnt_OK, list.MessageBox.transform, 10, -30);
        At(list.UIBnt_Cancel, list.MessageBox.transform, -10, -30);
        list.MessageBox.SetActive(false);

        var load = Add<UILoadPattern>("UILoadPattern", ui);
        var lbox = load.MessageBox.transform;
        Under(load.MessageBox, load.UIBnt_Close);
        load.UIBnt_Close.gameObject.AddComponent<BoxCollider>();
        load.UI_BlackFrame.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 100, 1);
        load.UI_BlackFrame.transform.localPosition = new Vector3(0, 0, 5);
        foreach (var (b, open) in new (Button, UnityEngine.Events.UnityAction)[] {
            (load.UIBnt_PatternList, main.OpenPatternListBox), (load.UIBnt_SearchPattern, main.OpenSearchPatternBox), (load.UIBnt_MyPattern, main.OpenMyPatternBox) })
        {
            b.transform.SetParent(lbox, false);
            b.onClick.AddListener(open);
        }
    }

    /// <summary>The boxes both editors find: question box, message, assist page, value and number inputs.</summary>
    static void EditorBoxes(Transform ui)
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

    /// <summary>The chapter-2 test play's stage (inactive until the play): its camera, the turning line's centre and the notes' hit effects.</summary>
    static EditModeMainGame02 CircleStage(AudioSource audio)
    {
        var game = Obj("EditModeMainGame02").AddComponent<EditModeMainGame02>();
        game.AudioBG = audio;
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

        // its hit area (taking no taps) plays the hit effects of the notes that play themselves
        var fx = Obj("CheckArea_Bnt2", game.MainScene.transform).AddComponent<CheckArea_Bnt2>();
        fx.UseCheckBnt = false;
        fx.DragCheckArea = new Collider[0];
        foreach (var f in typeof(CheckArea_Bnt2).GetFields())
            if (f.FieldType == typeof(GameObject) && f.Name.Contains("FX") && !f.Name.StartsWith("Double")) f.SetValue(fx, Prefabs.G1HitFX(f.Name));
        Fields(fx);
        game.MainScene.SetActive(false);
        return game;
    }
}
