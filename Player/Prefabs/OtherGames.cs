// Prefabs of the other game scenes (chapters 2, 3 and 0): their notes, made as the chapter-1 notes are.
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>
    /// A note of the rotating line (chapter 2): the chapter-1 note standing still on the circle; its picture plays the
    /// note-in animation (as long as the note's delay), its arrow an animation of its own.
    /// </summary>
    public static GameObject G2Note(string name, NoteDate.NoteType type, bool isDouble)
    {
        return G1Asset(() =>
        {
            var go = G1Note(name, type, isDouble);
            var note = go.GetComponent<Note>();
            note.MyMoveType = global::Note.MoveType.Circle;
            note.NoteRenderer.gameObject.AddComponent<Animation>();
            return go;
        });
    }
}
