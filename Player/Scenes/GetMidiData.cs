using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>The MIDI data tool: its two IMGUI buttons and the file browser it opens to pick a MIDI text listing.</summary>
    [Scene("GetMidiData")]
    static void GetMidiData()
    {
        var browser = Obj("FileBrowser").AddComponent<FileBrowser>();
        browser.gameObject.AddComponent<AudioSource>();
        browser.MyFileBrowser = FileBrowser.FileBrowserType.OpenFile;
        browser.Extension = new[] { "Text", ".txt" };
        Fields(browser);
        var tool = Add<Main_GetMidiData>("Main_GetMidiData");
        tool.fileBrowser = browser;
    }
}
