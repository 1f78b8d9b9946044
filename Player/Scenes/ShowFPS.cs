using static Fill;

public static partial class Scenes
{
    /// <summary>ShowFPS (src/Assets/Refer14.cs), which no scene of the source names. Start it with `--scene ShowFPS`.</summary>
    [Scene("ShowFPS")]
    static void ShowFPS()
    {
        Add<ShowFPS>("ShowFPS");
    }
}
