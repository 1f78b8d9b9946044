using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>Admin tool (no script loads it): old unused online patterns, searched, exported, duplicated or deleted.</summary>
    [Scene("ParsePatternEdit")]
    static void ParsePatternEdit()
    {
        var main = Add<Main_ParsePatternEdit>("Main_ParsePatternEdit");
        Object.DestroyImmediate(main.ParseInfoObjPrefab);
        main.ParseInfoObjPrefab = (GameObject)Prefabs.Load("ParsePatternEdit/EditParseInfoObj");
        main.OutParseDataDefPath = Application.persistentDataPath + "/";   // the backup folder (an inspector path)
        ToolButtons(main.transform, ("chapterSet", main.chapterSet), ("SearchPatternID", main.SearchPatternID),
            ("SearchSongName", main.SearchSongName), ("SearchDownload", main.SearchDownload), ("OutParseData", main.OutParseData),
            ("InputParseData", main.InputParseData), ("UploadParseData", main.UploadParseData),
            ("UploadParseListData", main.UploadParseListData), ("DelNowParseData", main.DelNowParseData),
            ("DelParseDataList", main.DelParseDataList));
    }

    /// <summary>uGUI buttons under the parent, each named after the method its onClick calls.</summary>
    public static void ToolButtons(Transform parent, params (string name, UnityAction call)[] buttons)
    {
        foreach (var b in buttons) Obj(b.name, parent).AddComponent<Button>().onClick.AddListener(b.call);
    }
}
