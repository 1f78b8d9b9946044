using System.Linq;
using System.Reflection;
using UnityEngine;
using static Fill;

public static partial class Scenes
{
    // scenes the chapter-1 game and its results load, until their own issues build them;
    // Result's script is not in the source: it stays empty.
    [EmptyScene("SelectSong")]
    [EmptyScene("Result")]
    [EmptyScene("Chapter1")]
    [EmptyScene("SelectChapter")]
    static void Game1Empty() { }

    /// <summary>
    /// The chapter-1 game. Seen from above: notes fall along z from 150 to the check line at z = -100 (x within ±100);
    /// the screen shows z from -150 to 150 (3.6 pixels a unit at 1920x1080, the line at y = 180);
    /// the camera looks straight down on the field; a ground box under it takes the hit area's raycasts.
    /// The song plays on three sources: AudioBG (heard; MP3Import loads suite songs), NoteAudioBG (its spectrum makes
    /// the notes) and Preview (measures the song's end, played at 3x as SpectrumPreview's time factor shows).
    /// </summary>
    [Scene("AudioGame_01-1")]
    static void AudioGame01()
    {
        var main = Add<Main_MusicGame01>("Main_MusicGame01");
        main.gameObject.AddComponent<AudioSource>();
        main.AudioBG.gameObject.AddComponent<MP3Import>();
        main.NoteAudioBG.gameObject.AddComponent<Spectrum>();
        main.Preview.gameObject.AddComponent<SpectrumPreview>();
        main.Preview.pitch = 3f;
        Game1View(main.MainCamera, main.CheckLine, main.UI_Ready, main.UI_ReadyFrame);
        main.AIMode = new CreationNotes.AIType[0];
        main.DragMode = new CreationNotes.DragType[0];
        Game1Border(main.L_Border, DriftNoteBorder.BorderDirection.Left);
        Game1Border(main.R_Border, DriftNoteBorder.BorderDirection.Right);

        var notes = Add<CreationNotes>("CreationNotes");
        notes.AudioBG = main.AudioBG;
        notes.NoteAudioBG = main.NoteAudioBG;
        notes.IOSAudioBG = main.IOSAudioBG;
        notes.IOSNoteAudioBG = main.IOSNoteAudioBG;
        foreach (var f in new[] { "IOSAudioBG", "IOSNoteAudioBG" }) Object.DestroyImmediate(notes.transform.Find(f).gameObject);
        notes.NotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_Note");
        notes.DoubleNotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_DoubleNote");
        notes.DragNotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_DragNote");
        notes.ArrowNotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_ArrowNote");
        notes.HoldNotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_HoldNote");
        notes.LockStartFX = new GameObject[0];

        Game1Field(main.CheckLine, main.RolePic);

        var middle = Add<DriftNote_MBorderControl>("DriftNote_MBorderControl");
        middle.M_Borders = new Tool_iTweenSet[5];
        for (int i = 0; i < middle.M_Borders.Length; i++)
        {
            var border = Add<DriftNoteBorder>("M_Border" + i, middle.transform);
            border.MyDirection = DriftNoteBorder.BorderDirection.Light;
            border.isMiniBorder = true;
            border.Border.AddComponent<Animation>();
            border.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            border.transform.position = new Vector3(-80 + 40 * i, 0, 40);
            middle.M_Borders[i] = border.gameObject.AddComponent<Tool_iTweenSet>();
        }
        Game1Pictures();
    }

    /// <summary>
    /// The chapter-1 field seen from above (the game scenes of chapter 1 share it): the camera looks straight down on the
    /// field, the check line at z = -100, the "Ready" sign (hidden until shown) with its frame.
    /// </summary>
    static void Game1View(GameObject camera, GameObject checkLine, GameObject ready, Tool_iTweenSet readyFrame)
    {
        var cam = camera.AddComponent<Camera>();
        Camera(cam, 150f);
        cam.transform.position = new Vector3(0, 300, 0);
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        checkLine.transform.position = new Vector3(0, 0, -100);
        checkLine.AddComponent<Tool_iTweenSet>();
        ready.AddComponent<Tool_iTweenSet>();
        ready.SetActive(false);
        readyFrame.transform.SetParent(ready.transform, false);
    }

    /// <summary>
    /// What the chapter-1 game scenes hold beside their main script and note maker: the hit area (a ground box under the
    /// field takes its raycasts; drag areas; hit effects), the combo, the end effects, the pause menu, the role picture
    /// and the background switch.
    /// </summary>
    static void Game1Field(GameObject checkLine, GameObject rolePic)
    {
        var check = Add<CheckArea_Bnt2>("CheckArea_Bnt2");
        var ground = check.RayCheckCube.AddComponent<BoxCollider>();
        ground.size = new Vector3(600, 2, 400);
        check.RayCheckCube.transform.position = new Vector3(0, -5, 25);
        check.DragCheckArea = new Collider[2];
        for (int i = 0; i < check.DragCheckArea.Length; i++)
        {
            var area = Obj("DragCheckArea" + i, check.transform);
            area.AddComponent<CheckArea_Drag2>();
            var box = area.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(20, 20, 20);
            box.enabled = false;
            check.DragCheckArea[i] = box;
        }
        foreach (var f in typeof(CheckArea_Bnt2).GetFields(BindingFlags.Instance | BindingFlags.Public))
            if (f.FieldType == typeof(GameObject) && f.Name.Contains("FX") && !f.Name.StartsWith("Double"))
            {
                Object.DestroyImmediate((GameObject)f.GetValue(check));
                f.SetValue(check, Prefabs.G1HitFX(f.Name));
            }

        var combo = Add<UICombo>("UICombo");
        combo.ComboAnimator.gameObject.SetActive(false);
        combo.UI_Crystal.gameObject.AddComponent<Tool_iTweenSet>();

        var end = Add<EndFX>("EndFX");
        end.CheckLine = checkLine.GetComponent<Tool_iTweenSet>();
        Object.DestroyImmediate(end.transform.Find("CheckLine").gameObject);
        end.Gem.AddComponent<Tool_iTweenSet>();
        foreach (var go in new[] { end.GemFX1, end.GemFX2, end.Gem, end.FailFX, end.OriginPic.gameObject }) go.SetActive(false);

        var pause = Add<PauseOption>("PauseOption");
        pause.pauseOption.clip = new AnimationClip { name = "UI_In" };
        foreach (var b in new[] { pause.Bnt_Resume, pause.Bnt_Retry, pause.Bnt_Quit })
        {
            b.transform.SetParent(pause.pauseOption.transform, false);
            b.gameObject.AddComponent<BoxCollider>();
            b.OnEnableEvent = UIBtn.EnableEvent.UIFadeIn;
        }
        pause.Bnt_Retry.gameObject.AddComponent<UnityEngine.UI.Image>();
        pause.pauseOption.gameObject.SetActive(false);

        var role = Add<RolePicEvent>("RolePicEvent");
        Object.DestroyImmediate(role.RolePic);
        role.RolePic = rolePic;
        rolePic.transform.SetParent(role.transform, false);
        foreach (var f in new[] { "BGAnimationObjs", "SimplifyObjs" }) typeof(RolePicEvent).GetField(f).SetValue(role, new GameObject[0]);
        role.RoleAnimation = new Animation[0];
        role.RoleiTweenSet = new Tool_iTweenSet[0];
        role.ChangeAnimation = new Animation[0];
        var bg = Add<Sce_BGAnimationControl>("Sce_BGAnimationControl");
        bg.BGAnimationObjs = new GameObject[0];
        bg.SimplifyObjs = new GameObject[0];

    }

    /// <summary>The scene's tweened objects are pictures: each Tool_iTweenSet with nothing to draw gets a mesh and its material.</summary>
    static void Game1Pictures()
    {
        foreach (var tween in Runtime.LiveObjects().SelectMany(g => g.GetComponents<Tool_iTweenSet>()))
            if (tween.GetComponent<Renderer>() == null && tween.GetComponent<UnityEngine.UI.Graphic>() == null)
                tween.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
    }

    /// <summary>A side border of the field (drift notes turn at it): its picture, tween tool and trigger box.</summary>
    static void Game1Border(GameObject go, DriftNoteBorder.BorderDirection direction)
    {
        var border = go.AddComponent<DriftNoteBorder>();
        border.MyDirection = direction;
        border.Border = Obj("Border", go.transform);
        go.AddComponent<Tool_iTweenSet>();
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(10, 10, 400);
    }
}
