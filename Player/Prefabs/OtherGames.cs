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
        return Asset(() =>
        {
            // G1Note runs inside Asset here, so the note is made as an asset and not in the scene.
            var go = G1Note(name, type, isDouble);
            var note = go.GetComponent<Note>();
            note.MyMoveType = global::Note.MoveType.Circle;
            note.NoteRenderer.gameObject.AddComponent<Animation>();
            return go;
        });
    }

    /// <summary>The chapter-2 notes the MIDI game loads (style 0).</summary>
    [Prefab("prefab/Note/Game02/Notes/G2_0_Note")]
    [Prefab("prefab/Note/Game02/Notes/G2_0_DoubleNote")]
    [Prefab("prefab/Note/Game02/Notes/G2_0_DragNote")]
    [Prefab("prefab/Note/Game02/Notes/G2_0_ArrowNote")]
    static GameObject G2NotePrefab(string path)
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        // Normal is the fallback for a name with none of the other suffixes, e.g. "G2_0_Note". The
        // suffixes don't overlap, so the order of the tests doesn't matter.
        var type = name.EndsWith("DoubleNote") ? NoteDate.NoteType.Double : name.EndsWith("DragNote") ? NoteDate.NoteType.DragNote
            : name.EndsWith("ArrowNote") ? NoteDate.NoteType.ArrowNote : NoteDate.NoteType.Normal;
        // Only the Double note is marked double.
        return G2Note(name, type, type == NoteDate.NoteType.Double);
    }

    /// <summary>
    /// A note of the puzzle grid (chapter 3): the chapter-1 note standing on its tile; its picture plays the note-in
    /// animation, its frame (shown) the note-out one, both tweened.
    /// </summary>
    public static GameObject G3Note(string name, NoteDate.NoteType type, bool isDouble)
    {
        return Asset(() =>
        {
            var go = G1Note(name, type, isDouble);
            var note = go.GetComponent<Note>();
            note.MyMoveType = global::Note.MoveType.Puzzle;
            note.NoteRenderer.gameObject.AddComponent<Animation>();
            // The frame gets its own Animation alongside the picture's.
            note.NoteFrame.gameObject.AddComponent<Animation>();
            note.NoteFrame.gameObject.AddComponent<Tool_iTweenSet>();
            note.NoteFrame.sharedMaterial = new Material(Shader.Find("Unlit"));
            // G1Note hides the frame, so the puzzle note has to turn it back on.
            note.NoteFrame.gameObject.SetActive(true);
            return go;
        });
    }

    /// <summary>A tile of the puzzle grid: its picture (one material per HP step) and its debug label, hidden.</summary>
    public static GameObject G3Tile()
    {
        return Asset(() =>
        {
            var tile = Fill.Add<PuzzleGrid>("PuzzleGrid");
            // The tile starts on the first HP step's material, so HPStatus must hold at least one
            // material.
            tile.GridRenderer.sharedMaterial = tile.HPStatus[0];
            tile.DeBugID.gameObject.SetActive(false);
            return tile.gameObject;
        });
    }

    /// <summary>A note of the radial mode (chapter 0): the chapter-1 note flying out from the centre at 100 a second.</summary>
    public static GameObject G0Note(string name, NoteDate.NoteType type, bool isDouble)
    {
        return Asset(() =>
        {
            var go = G1Note(name, type, isDouble);
            var note = go.GetComponent<Note>();
            note.MyMoveType = global::Note.MoveType.Radiation;
            note.SpeedVaule = 100;
            return go;
        });
    }
}
