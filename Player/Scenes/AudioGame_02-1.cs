using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The chapter-2 game (rotating line). Seen from above: the check line turns about the centre on "Origin" (its
    /// Tool_transform turns it RotationValue degrees a second, started by the game); the line lies along Origin's +z,
    /// 110 long (220 through the centre with SpinDoubleLine). Notes appear on the circle where the line will be when
    /// they are due (the note maker reads Origin's angle) and are tapped where they stand: the camera looks straight
    /// down as in chapter 1, a ground box takes the taps' raycasts.
    /// </summary>
    [Scene("AudioGame_02-1")]
    static void AudioGame02()
    {
        var main = Add<Main_MusicGame02>("Main_MusicGame02");
        GameSources(main.gameObject, main.AudioBG, main.NoteAudioBG, main.Preview);
        GameCamera(main.MainCamera, new Vector3(0, 300, 0));
        GameReady(main.UI_Ready, main.UI_ReadyFrame);
        main.AIMode = new CreationNotes.AIType[0];
        main.DragMode = new CreationNotes.DragType[0];
        main.PicBg.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        main.PicBg.transform.SetParent(Obj("BG", main.transform).transform, false); // the background shakes with its parent

        var origin = Game2Line(Obj("Origin", main.transform).AddComponent<Tool_transform>(), main.CheckLine);
        main.OriginPic.SetActive(false);

        var notes = GameNotes(main.AudioBG, main.NoteAudioBG, main.IOSAudioBG, main.IOSNoteAudioBG);
        notes.NoteMoveType = Note.MoveType.Circle;
        notes.OriginPlayer = origin;
        notes.NotePrefab = Prefabs.G2Note("G2_Note", NoteDate.NoteType.Normal, false);
        notes.DoubleNotePrefab = Prefabs.G2Note("G2_DoubleNote", NoteDate.NoteType.Double, true);
        notes.DragNotePrefab = Prefabs.G2Note("G2_DragNote", NoteDate.NoteType.DragNote, false);
        notes.ArrowNotePrefab = Prefabs.G2Note("G2_ArrowNote", NoteDate.NoteType.ArrowNote, false);
        notes.HoldNotePrefab = null; // the circle has no hold notes: Note moves none on it

        var check = GameCheckArea<CheckArea_Bnt2>(new Vector3(0, -5, 0));
        check.DragCheckArea = Colliders(GameDragAreas<CheckArea_Drag2>(check.transform, 2));
        GameCombo();
        var end = GameEndFX(main.CheckLine);
        end.MyFXType = EndFX.FXType.Circle;
        Object.DestroyImmediate(end.OriginPic.gameObject);
        end.OriginPic = main.OriginPic.AddComponent<Tool_iTweenSet>();
        foreach (var go in new[] { end.GemFX1, end.GemFX2, end.Gem, end.FailFX }) go.SetActive(false);
        GamePause();
        Game1Pictures();
        GameBackdrop(main.AudioBG, main.IOSAudioBG);
    }

    /// <summary>
    /// The chapter-2 check line on its origin, which turns (off until the game starts it) from 90 degrees; the line, hidden
    /// until the game shows it, lies along the origin's +z, 110 long.
    /// </summary>
    static Transform Game2Line(Tool_transform turn, GameObject checkLine)
    {
        turn.transform.localEulerAngles = new Vector3(0, 90, 0);
        turn.RotationFlag = true;
        turn.RealTime = true;
        turn.enabled = false;
        checkLine.transform.SetParent(turn.transform, false);
        checkLine.transform.localPosition = new Vector3(0, 0, 55);
        checkLine.transform.localEulerAngles = new Vector3(0, -90, 0);
        checkLine.transform.localScale = new Vector3(110, 10, 10);
        checkLine.AddComponent<Tool_iTweenSet>();
        checkLine.SetActive(false);
        return turn.transform;
    }
}
