using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The chapter-0 game (radial mode). No script loads it (nothing sets GameDate.chapter to 0 before ToGame): it
    /// starts with --scene. Seen from above: notes fly out from the centre ("Origin", whose colour the game pulses) at
    /// 100 a second, due where they cross the circle of radius 100; the turret ("Player", Player_MusicGame) turns about
    /// the centre to face the aim (a ray on the ground box under the field, or keys or tilt as its control type says)
    /// and carries the hit areas on that circle, Perfect in the middle and Good at each side (CheckArea triggers); the
    /// camera comes down along CameraPath to look straight down on the field.
    /// </summary>
    [Scene("AudioGame_00-1")]
    static void AudioGame00()
    {
        var main = Add<Main_MusicGame00>("Main_MusicGame00");
        GameSources(main.gameObject, main.AudioBG, main.NoteAudioBG, main.Preview);
        var cam = GameCamera(main.MainCamera, new Vector3(0, 600, 0));
        for (int i = 0; i < main.CameraPath.Length; i++)
        {
            main.CameraPath[i].position = new Vector3(0, i == 0 ? 600 : 300, 0);
            main.CameraPath[i].rotation = cam.transform.rotation;
        }
        foreach (var pic in new[] { main.Origin, main.PicBg })
            pic.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
        main.UI_Ready.AddComponent<Tool_iTweenSet>();
        main.UI_Ready.SetActive(false);
        foreach (var go in new[] { main.EndFX1, main.EndFX2, main.Gem, main.FailFX }) go.SetActive(false);
        var ground = Obj("Ground", main.transform).AddComponent<BoxCollider>();
        ground.size = new Vector3(600, 2, 400);
        ground.transform.position = new Vector3(0, -5, 0);

        var notes = GameNotes(main.AudioBG, main.NoteAudioBG, main.IOSAudioBG, main.IOSNoteAudioBG);
        notes.NoteMoveType = Note.MoveType.Radiation;
        notes.NotePrefab = Prefabs.G0Note("G0_Note", NoteDate.NoteType.Normal, false);
        notes.DoubleNotePrefab = Prefabs.G0Note("G0_DoubleNote", NoteDate.NoteType.Double, true);
        notes.DragNotePrefab = notes.ArrowNotePrefab = notes.HoldNotePrefab = null; // the turret takes taps only

        var turret = Add<Player_MusicGame>("Player");
        turret.AddArea = new GameObject[0];
        foreach (var f in new[] { "FXPerfect", "FXGood", "FXBad" })
        {
            var field = typeof(Player_MusicGame).GetField(f);
            Object.DestroyImmediate((GameObject)field.GetValue(turret));
            field.SetValue(turret, Prefabs.G1HitFX(f));
        }
        G0HitArea(turret.transform, "Perfect", CheckArea.Area.Perfect, 0, 12);
        G0HitArea(turret.transform, "GoodL", CheckArea.Area.Good, -14, 16);
        G0HitArea(turret.transform, "GoodR", CheckArea.Area.Good, 14, 16);

        GameCombo();
        GamePause();
        Game1Pictures();
        GameBackdrop(main.AudioBG, main.IOSAudioBG);
    }

    /// <summary>A hit area on the turret's circle: a trigger box with its picture, flash animation and sound.</summary>
    static void G0HitArea(Transform turret, string name, CheckArea.Area area, float x, float width)
    {
        var check = Obj(name, turret).AddComponent<CheckArea>();
        check.MyCheckArea = area;
        check.transform.localPosition = new Vector3(x, 0, 100);
        var box = check.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(width, 20, 6);
        check.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        check.gameObject.AddComponent<Animation>();
        check.gameObject.AddComponent<AudioSource>();
    }
}
