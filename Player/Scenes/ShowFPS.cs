using static Fill;

public static partial class Scenes
{
    /// <summary>ShowFPS (src/Assets/ShowFPS.cs), which no scene of the source names. Start it with `--scene ShowFPS`.</summary>
    [Scene("ShowFPS")]
    static void ShowFPS()
    {
        // The scene holds only this object.
        Add<ShowFPS>("ShowFPS");
    }
}
