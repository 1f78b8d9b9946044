using System.Linq;
using System.Reflection;
using UnityEngine;
using static Fill;

public static partial class Scenes
{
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
        GameSources(main.gameObject, main.AudioBG, main.NoteAudioBG, main.Preview);
        // The camera is 300 above the field, and orthographic size 150 shows 300 units top to
        // bottom. At 1080 pixels that is 3.6 pixels a unit, so the check line at z = -100 sits 360
        // pixels below the centre: y = 540 - 360 = 180.
        GameCamera(main.MainCamera, new Vector3(0, 300, 0));
        main.CheckLine.transform.position = new Vector3(0, 0, -100);
        main.CheckLine.AddComponent<Tool_iTweenSet>();
        GameReady(main.UI_Ready, main.UI_ReadyFrame);
        // Empty arrays, so the scripts find arrays rather than null.
        main.AIMode = new CreationNotes.AIType[0];
        main.DragMode = new CreationNotes.DragType[0];
        Game1Border(main.L_Border, DriftNoteBorder.BorderDirection.Left);
        Game1Border(main.R_Border, DriftNoteBorder.BorderDirection.Right);

        var notes = GameNotes(main.AudioBG, main.NoteAudioBG, main.IOSAudioBG, main.IOSNoteAudioBG);
        notes.NotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_Note");
        notes.DoubleNotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_DoubleNote");
        notes.DragNotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_DragNote");
        notes.ArrowNotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_ArrowNote");
        notes.HoldNotePrefab = (GameObject)Prefabs.Load("prefab/Note/Game01/Notes/G1_0_HoldNote");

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
            // The five middle borders sit at x = -80, -40, 0, 40, 80, all at z = 40.
            border.transform.position = new Vector3(-80 + 40 * i, 0, 40);
            middle.M_Borders[i] = border.gameObject.AddComponent<Tool_iTweenSet>();
        }
        // This runs after everything else is built, so it reaches every tween tool added above.
        Game1Pictures();
        GameBackdrop(main.AudioBG, main.IOSAudioBG);
    }

    /// <summary>
    /// The chapter-1 field's parts, as the MIDI game has them too: the hit area with its two drag areas, the combo, the
    /// end effects (hidden), the pause and the role picture.
    /// </summary>
    static void Game1Field(GameObject checkLine, GameObject rolePic)
    {
        // The ground box lies at y = -5, below the notes at y = 0.
        var check = GameCheckArea<CheckArea_Bnt2>(new Vector3(0, -5, 25));
        // DragCheckArea takes each drag area's BoxCollider.
        check.DragCheckArea = Colliders(GameDragAreas<CheckArea_Drag2>(check.transform, 2));
        GameCombo();
        var end = GameEndFX(checkLine);
        foreach (var go in new[] { end.GemFX1, end.GemFX2, end.Gem, end.FailFX, end.OriginPic.gameObject }) go.SetActive(false);
        GamePause();
        Game1Role(rolePic);
    }

    /// <summary>The role picture's events and the background switch, with nothing to animate.</summary>
    static void Game1Role(GameObject rolePic)
    {
        var role = Add<RolePicEvent>("RolePicEvent");
        // The role object Add made is replaced by the scene's role picture, which moves under the
        // events object.
        Object.DestroyImmediate(role.RolePic);
        role.RolePic = rolePic;
        rolePic.transform.SetParent(role.transform, false);
        role.BGAnimationObjs = new GameObject[0];
        role.SimplifyObjs = new GameObject[0];
        role.RoleAnimation = new Animation[0];
        role.RoleiTweenSet = new Tool_iTweenSet[0];
        role.ChangeAnimation = new Animation[0];
        var bg = Add<Sce_BGAnimationControl>("Sce_BGAnimationControl");
        bg.BGAnimationObjs = new GameObject[0];
        bg.SimplifyObjs = new GameObject[0];
    }

    /// <summary>
    /// The game scenes' song players: AudioBG (heard; MP3Import loads suite songs), NoteAudioBG (its spectrum makes the
    /// notes) and Preview (measures the song's end, played at 3x as SpectrumPreview's time factor shows); the main
    /// script's own source plays the end sounds.
    /// </summary>
    static void GameSources(GameObject main, AudioSource bg, AudioSource note, AudioSource preview)
    {
        main.AddComponent<AudioSource>();
        bg.gameObject.AddComponent<MP3Import>();
        note.gameObject.AddComponent<Spectrum>();
        preview.gameObject.AddComponent<SpectrumPreview>();
        // Pitch 3 plays the preview at 3x, the time factor SpectrumPreview uses.
        preview.pitch = 3f;
    }

    /// <summary>The camera straight above the field, looking down; the screen shows z from -150 to 150.</summary>
    static Camera GameCamera(GameObject go, Vector3 position)
    {
        var cam = go.AddComponent<Camera>();
        Camera(cam, 150f);
        cam.transform.position = position;
        // Turning 90° about x points the camera's forward along -y, straight down.
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        return cam;
    }

    /// <summary>The "Ready" sign (hidden until the game shows it) and its frame.</summary>
    static void GameReady(GameObject ready, Tool_iTweenSet frame)
    {
        ready.AddComponent<Tool_iTweenSet>();
        ready.SetActive(false);
        frame.transform.SetParent(ready.transform, false);
    }

    /// <summary>The note maker on the main script's song players (the iOS players are not in a Unity build for PC).</summary>
    static CreationNotes GameNotes(AudioSource bg, AudioSource note, IOSSpectrum iosBg, IOSSpectrum iosNote)
    {
        var notes = Add<CreationNotes>("CreationNotes");
        notes.AudioBG = bg;
        notes.NoteAudioBG = note;
        notes.IOSAudioBG = iosBg;
        notes.IOSNoteAudioBG = iosNote;
        // Find returns null for a missing child, and this line then throws.
        foreach (var f in new[] { "IOSAudioBG", "IOSNoteAudioBG" }) Object.DestroyImmediate(notes.transform.Find(f).gameObject);
        notes.LockStartFX = new GameObject[0];
        return notes;
    }

    /// <summary>
    /// The tap area (CheckArea_Bnt2 or _Bnt3): a ground box under the field takes its raycasts; its hit effects are the
    /// particle prefabs its pools clone.
    /// </summary>
    static T GameCheckArea<T>(Vector3 ground) where T : Component
    {
        var check = Add<T>(typeof(T).Name);
        // Reflection, so this throws if T has no public RayCheckCube field.
        var cube = (GameObject)typeof(T).GetField("RayCheckCube").GetValue(check);
        // At 600 by 400 the box spans the field's x range of ±100 and the z range from -150 to
        // 150.
        cube.AddComponent<BoxCollider>().size = new Vector3(600, 2, 400);
        cube.transform.position = ground;
        // Every public GameObject field with "FX" in its name becomes a particle prefab asset the
        // pools can clone. Fields starting with "Double" keep the object Add made.
        foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
            if (f.FieldType == typeof(GameObject) && f.Name.Contains("FX") && !f.Name.StartsWith("Double"))
            {
                Object.DestroyImmediate((GameObject)f.GetValue(check));
                f.SetValue(check, Prefabs.G1HitFX(f.Name));
            }
        return check;
    }

    /// <summary>The drag areas that follow the fingers: trigger boxes, off until a finger holds.</summary>
    static T[] GameDragAreas<T>(Transform parent, int count) where T : Component
    {
        var areas = new T[count];
        for (int i = 0; i < count; i++)
        {
            var area = Obj("DragCheckArea" + i, parent);
            areas[i] = area.AddComponent<T>();
            var box = area.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(20, 20, 20);
            // The box stays off until a finger holds the area.
            box.enabled = false;
        }
        return areas;
    }

    static Collider[] Colliders(Component[] areas) { return System.Array.ConvertAll(areas, a => a.GetComponent<Collider>()); }

    /// <summary>The combo display: its animator starts hidden, the crystal is tweened.</summary>
    static UICombo GameCombo()
    {
        var combo = Add<UICombo>("UICombo");
        combo.ComboAnimator.gameObject.SetActive(false);
        combo.UI_Crystal.gameObject.AddComponent<Tool_iTweenSet>();
        return combo;
    }

    /// <summary>The end effects, on the scene's check line (a scene without one keeps the effects' own); the gem is tweened.</summary>
    static EndFX GameEndFX(GameObject checkLine)
    {
        var end = Add<EndFX>("EndFX");
        // A null check line keeps EndFX's own CheckLine child.
        if (checkLine != null)
        {
            end.CheckLine = checkLine.GetComponent<Tool_iTweenSet>();
            // Find returns null for a missing child, and this line then throws.
            Object.DestroyImmediate(end.transform.Find("CheckLine").gameObject);
        }
        end.Gem.AddComponent<Tool_iTweenSet>();
        return end;
    }

    /// <summary>The pause panel ("UI_In" animation) with its Resume, Retry and Quit buttons, hidden.</summary>
    static PauseOption GamePause()
    {
        var pause = Add<PauseOption>("PauseOption");
        pause.pauseOption.clip = new AnimationClip { name = "UI_In" };
        // The buttons move under the panel, so hiding the panel hides them.
        foreach (var b in new[] { pause.Bnt_Resume, pause.Bnt_Retry, pause.Bnt_Quit })
        {
            b.transform.SetParent(pause.pauseOption.transform, false);
            b.gameObject.AddComponent<BoxCollider>();
            b.OnEnableEvent = UIBtn.EnableEvent.UIFadeIn;
        }
        pause.Bnt_Retry.gameObject.AddComponent<UnityEngine.UI.Image>();
        pause.pauseOption.gameObject.SetActive(false);
        return pause;
    }

    /// <summary>The scene's tweened objects are pictures: each Tool_iTweenSet with nothing to draw gets a mesh and its material.</summary>
    static void Game1Pictures()
    {
        // A mesh renderer is added only where neither a Renderer nor a uGUI Graphic draws the
        // object.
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
        // 400 along z covers the whole visible field, z from -150 to 150.
        box.size = new Vector3(10, 10, 400);
    }
}
