using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// Tool_PlatformShow, which no scene of the source names: objects kept on their platforms only (mobile, desktop)
    /// and one on all. Start it with `--scene PlatformShow --platform NAME`.
    /// </summary>
    [Scene("PlatformShow")]
    static void PlatformShow()
    {
        Shown("MobileOnly", false, RuntimePlatform.Android, RuntimePlatform.IPhonePlayer);
        Shown("DesktopOnly", false, RuntimePlatform.WindowsPlayer, RuntimePlatform.WindowsEditor, RuntimePlatform.OSXPlayer, RuntimePlatform.OSXEditor);
        Shown("AllPlatforms", true);
    }

    static void Shown(string name, bool all, params RuntimePlatform[] platforms)
    {
        var tool = Add<Tool_PlatformShow>(name);
        tool.AllShow = all;
        tool.ShowPlatform = platforms;
    }
}
