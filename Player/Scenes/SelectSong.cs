/*
 * Builds the song selection scene on a Main_SelectSong object: its audio, a file browser limited
 * to mp3 and wav files, the camera, the store and reward boxes, and the background quads. It then
 * loads the song row prefabs, groups the list, library and preview parts under the main object,
 * and hides the parts a script shows later. TimeSetPanel and PatternSetBox finish the two boxes,
 * and Mesh gives a renderer to each quad and switch.
 */
using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    [Scene("SelectSong")]
    static void SelectSong()
    {
        var main = Add<Main_SelectSong>("Main_SelectSong");
        var t = main.transform;
        Object.DestroyImmediate(main.LoadMessage.gameObject); // the scene holds no message: Start takes the shared one
        // Setting the field to a real null after DestroyImmediate means a plain null check no
        // longer sees a destroyed object.
        main.LoadMessage = null;
        main.gameObject.AddComponent<AudioSource>();
        var browser = main.gameObject.AddComponent<FileBrowser>();
        Fields(browser);
        browser.Extension = new[] { "Music", ".mp3", ".wav" };

        // The same value as SelectChapter's camera: 88 * 9 / 16 = 49.5.
        Camera(main.MainCamera.AddComponent<Camera>(), 88f * 9f / 16f);
        // The importer feeds the same AudioBG that TimeSetPanel takes at the end.
        main.AudioBG.gameObject.AddComponent<MP3Import>().audioSource = main.AudioBG;
        StoreBox(main.MessageBox);
        RewardBox(main.MessageReward);

        // Each call makes a new material, so changing one quad's material leaves the others
        // unchanged.
        foreach (var go in new[] { main.PicBg, main.SceBg, main.BlackBg.gameObject, main.BGBelowFrame.gameObject }) Mesh(go);
        // BlackBg is hidden only after it gets its renderer.
        main.BlackBg.gameObject.SetActive(false);

        // the list: song rows made from the prefabs, the store frame after them
        main.SongObjPrefab = new[] { (GameObject)Prefabs.Load("prefab/SelectSong/SongObj") };
        main.BasicSongObjPrefab = (GameObject)Prefabs.Load("prefab/SelectSong/BasicSongObj");
        main.AlbumObjPrefab = (GameObject)Prefabs.Load("prefab/SelectSong/AlbumObj");
        main.LibSongObjPrefab = (GameObject)Prefabs.Load("prefab/SelectSong/LibSongObj");
        Group("StoreFrame", t, main.UI_GoStoreFrame, main.UI_GoStoreInfo).SetActive(false);
        main.SongSlider.gameObject.AddComponent<Tool_iTweenSet>();
        main.SongSlider.gameObject.SetActive(false);
        Add<Text>("Label", main.UI_DelSlot.transform);
        Group("DelSongTipFrame", t, main.DelSongTip).SetActive(false);
        Group("GemFrame", t, main.UI_Gem);
        Group("CrystalFrame", t, main.UI_Crystal);

        // the device library pages (Android)
        Group("AlbumPage", t, main.AlbumPageInfo).SetActive(false);
        // AlbumAdd and Class_Folder get Index 1. AlbumSub and Class_Album keep their own Index.
        main.AlbumAdd.Index = 1;
        main.AlbumAdd.gameObject.SetActive(false);
        main.AlbumSub.gameObject.SetActive(false);
        main.Class_Folder.Index = 1;
        Add<Text>("Label", main.Class_Album.transform);
        Add<Text>("Label", main.Class_Folder.transform);

        // the preview panel: difficulty frames, lock, rank, completion, stars, pattern and time buttons
        Array(main, "SongInfoFrame", 5);
        Array(main, "LockSprite", 2);
        Array(main, "RankSprite", 9);
        main.Lock.AddComponent<Image>();
        main.UI_UnlockInfoTitle.transform.SetParent(main.Lock.transform, false);
        main.UI_UnlockInfo.transform.SetParent(main.Lock.transform, false);
        Group("Complete", t, main.Complete_Num_int, main.Complete_Num_decimal);
        // A CanvasGroup's alpha and interactable settings apply to everything under the frame.
        Group("LengthFrame", t, main.UI_Length).AddComponent<CanvasGroup>();
        main.UI_Point.AddComponent<Tool_iTweenSet>();
        main.UI_Point.SetActive(false);
        main.Bnt_PatternGenerateSet.gameObject.AddComponent<Text>();
        Group("PatternSetFrame", t, main.Bnt_PatternGenerateSet);
        main.Bnt_CreateNewPattern.gameObject.AddComponent<Text>();
        Group("NewPatternFrame", t, main.Bnt_CreateNewPattern);
        main.TimeSetButton.gameObject.AddComponent<Tool_iTweenSet>();
        Group("TimeSetFrame", t, main.TimeSetButton).AddComponent<CanvasGroup>();
        // The On marker sits inside the toggle, so it moves and hides with it.
        main.TimeToggleButtonOn.transform.SetParent(main.TimeToggleButton.transform, false);
        main.SpeedSetBtn_Add.Index = 1;

        TimeSetPanel(main.SongLengthSet, main.AudioBG);
        PatternSetBox(main.PatternGenerateSetBox);
    }

    /// <summary>A mesh with a material of its own, as the scene's quads and icons have.</summary>
    public static MeshRenderer Mesh(GameObject go)
    {
        var r = go.AddComponent<MeshRenderer>();
        // A new material for each object, not one shared by all.
        r.sharedMaterial = new Material(Shader.Find("Unlit"));
        return r;
    }

    /// <summary>SongTimeSet: its panel holds the slider, the points on the time line and the buttons wired in the scene.</summary>
    static void TimeSetPanel(SongTimeSet set, AudioSource audio)
    {
        // The panel's AudioBG is the song's player. The AudioSource added next is a separate
        // source on the panel itself.
        set.AudioBG = audio;
        set.gameObject.AddComponent<AudioSource>();
        Array(set, "PlaySprite", 2);
        var panel = set.SettingGroup.transform;
        // Each part keeps its local position under the panel.
        foreach (Component c in new Component[] { set.SetTime, set.SongTime, set.Point, set.MaxPoint, set.MinPoint, set.SetPoint, set.SetSlider, set.PlayImage })
            c.transform.SetParent(panel, false);
        // MaxPoint sits at half the line's length from the panel's centre. For example, a
        // LineLength of 200 puts it at x = 100.
        set.MaxPoint.localPosition = new Vector3(set.LineLength / 2, 0, 0);
        // The slider's value is ignored here, because TimeSetting reads the slider itself.
        set.SetSlider.onValueChanged.AddListener(v => set.TimeSetting());
        // OK closes with 1 and Cancel with 0; the two differ only in this argument.
        Obj("OK", panel).AddComponent<Button>().onClick.AddListener(() => set.OnClose(1));
        Obj("Cancel", panel).AddComponent<Button>().onClick.AddListener(() => set.OnClose(0));
        set.PlayImage.gameObject.AddComponent<Button>().onClick.AddListener(set.PreviewPlay);
        Obj("PlayFromPoint", panel).AddComponent<Button>().onClick.AddListener(set.ResetPlay);
    }

    /// <summary>UIPatternGenerateSet: the box holds one row per setting (text and button); the switches flip themselves.</summary>
    static void PatternSetBox(UIPatternGenerateSet box)
    {
        box.gameObject.AddComponent<AudioSource>();
        var panel = box.MessageBox.transform;
        Group("Title", panel, box.TitleText);
        Group("Density", panel, box.DensityText, box.DensityLv, box.UIBnt_Density);
        Group("DoubleNote", panel, box.DoubleNoteText, box.UIBnt_DoubleNote);
        Group("SlideNote", panel, box.SlideNoteText, box.UIBnt_SlideNote);
        Group("ArrowNote", panel, box.ArrowNoteText, box.UIBnt_ArrowNote);
        Group("HoldNote", panel, box.HoldNoteText, box.UIBnt_HoldNote);
        Group("SceneMode", panel, box.SceneModeText, box.SceneModeLv, box.UIBnt_SceneModeLv);
        Group("SpinSet", panel, box.SpinSetText, box.UIBnt_SpinSet);
        Group("Buttons", panel, box.UIBnt_Close, box.UIBnt_OK, box.UIBnt_Back);
        // Only the text is hidden. The SceneMode row's level and button stay visible.
        box.SceneModeText.gameObject.SetActive(false);
        foreach (var s in new[] { box.UIBnt_DoubleNote, box.UIBnt_SlideNote, box.UIBnt_ArrowNote, box.UIBnt_HoldNote, box.UIBnt_SpinSet })
        {
            s.ButtonSwitchAuto = true;
            // Each switch's SlideObj gets a renderer with its own material.
            Mesh(s.SlideObj);
        }
    }
}
