using static Fill;

public static partial class Scenes
{
    /// <summary>Admin tool (no script loads it, IMGUI): upload reward codes and player rewards, and redeem them.</summary>
    [Scene("ParseSet")]
    static void ParseSet()
    {
        var main = Add<Main_ParseSet>("Main_ParseSet");
        main.TipMessage.gameObject.SetActive(false);
    }
}
