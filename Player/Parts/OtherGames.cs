using UnityEngine;

public static partial class Fill
{
    /// <summary>A puzzle tile's materials, one per HP step (100, 75, 50, 25, above 0, cleared).</summary>
    [Parts(typeof(PuzzleGrid))]
    static void G3PuzzleGridParts(Component c)
    {
        Array(c, "HPStatus", 6);
    }

    /// <summary>The chapter-0 camera's path: where it starts, then its place for each screen shape (16:9, 5:3, 3:2, 4:3).</summary>
    [Parts(typeof(Main_MusicGame00))]
    static void G0MainParts(Component c)
    {
        Array(c, "CameraPath", 5);
    }
}
