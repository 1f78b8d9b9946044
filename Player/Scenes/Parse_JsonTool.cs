using static Fill;

public static partial class Scenes
{
    /// <summary>Developer tool (no script loads it): splits the Parse export StreamingAssets/Parse_JsonData/NotePattern.json.</summary>
    [Scene("Parse_JsonTool")]
    static void Parse_JsonTool()
    {
        var main = Add<Main_Parse_JsonTool>("Main_Parse_JsonTool");
        main.DataName = "NotePattern";   // inspector values: the export's name, the number of files to write
        main.OutFileCount = 2;
        ToolButtons(main.transform, ("NewJsonData", main.NewJsonData), ("OutJsonData", main.OutJsonData),
            ("GetStreamingAsset_CutFile", main.GetStreamingAsset_CutFile));
    }
}
