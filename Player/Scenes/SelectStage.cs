// The developer's panel (Main_SelectStage), reached from the chapter map with Escape in the editor: IMGUI buttons and a tip text.
using static Fill;

public static partial class Scenes
{
    [Scene("SelectStage")]
    static void SelectStage()
    {
        var main = Add<Main_SelectStage>("Main_SelectStage");
        main.TipMessage.gameObject.SetActive(false);
    }
}
