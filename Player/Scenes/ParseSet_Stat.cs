using static Fill;

public static partial class Scenes
{
    /// <summary>Admin tool (no script loads it): creates the StatFullCombo rows (ids moved with the keypad keys)
    /// and calls the cloud functions.</summary>
    [Scene("ParseSet_Stat")]
    static void ParseSet_Stat()
    {
        var main = Add<Main_ParseSet_Stat>("Main_ParseSet_Stat");
        ToolButtons(main.transform, ("UploadNewDat", main.UploadNewDat), ("ParseTool_getServerTime", main.ParseTool_getServerTime),
            ("ParseTool_markSongPattern", main.ParseTool_markSongPattern), ("ParseTool_setsignin", main.ParseTool_setsignin));
    }
}
