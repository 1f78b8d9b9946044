// Prefabs of the pattern editor (AudioGame_Edit) that its inspector fields point at: the edited notes, the
// chapter-2 test play's notes, a beat line of the grid and a row of the saved-pattern list.
using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Prefabs
{
    /// <summary>
    /// An edited note: the chapter-1 note without its collision parts (the editor finds notes by their distance to the
    /// pointer; the pointer's taps go to the note area under them).
    /// </summary>
    public static GameObject EditNote(NoteDate.NoteType type)
    {
        return Asset(() =>
        {
            // The double flag follows the type, so only the Double note is marked double.
            var go = G1Note("EditNote_" + type, type, type == NoteDate.NoteType.Double);
            // DestroyImmediate is used because Destroy would remove the parts only at the end of
            // the frame, after the prefab has been returned with them.
            Object.DestroyImmediate(go.GetComponent<Rigidbody>());
            Object.DestroyImmediate(go.GetComponent<BoxCollider>());
            return go;
        });
    }

    /// <summary>A note of the chapter-2 test play: the chapter-1 note turned about the centre (its picture fades in by an animation).</summary>
    public static GameObject EditCircleNote(NoteDate.NoteType type)
    {
        return Asset(() =>
        {
            var note = G1Note("CircleNote_" + type, type, type == NoteDate.NoteType.Double).GetComponent<Note>();
            note.MyMoveType = global::Note.MoveType.Circle;
            // The clip is empty and carries only its name.
            note.NoteRenderer.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "NoteIn" };
            return note.gameObject;
        });
    }

    /// <summary>A beat line of the grid: the line's picture and its "bar : beat" label.</summary>
    public static GameObject EditGridline(string name)
    {
        return Asset(() =>
        {
            var line = Add<UI_Gridlines>(name);
            // The line's picture is drawn by a mesh renderer on the Gridlines object.
            line.Gridlines.AddComponent<MeshRenderer>();
            return line.gameObject;
        });
    }

    /// <summary>A row of the saved-pattern list: the frame button (tapped as a click), the stage and difficulty icons, stars, the chosen mark.</summary>
    public static GameObject EditPatternRow()
    {
        return Asset(() =>
        {
            var row = Add<PatternObj>("PatternObj");
            row.BtnFrame.gameObject.AddComponent<BoxCollider>();
            // The chosen mark stays off until a row is chosen.
            row.OnIcon.SetActive(false);
            return row.gameObject;
        });
    }
}
