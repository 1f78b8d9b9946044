using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The MIDI game's result: the title and song name, the difficulty icon (a picture) with its stars, the judgement rows
    /// (each shown in turn), the score, the rank picture, the Retry / Next / rewarded-ad buttons (shown when the result is
    /// in), the reward message and the ad's message box (the store's box, as in Result2).
    /// </summary>
    [Scene("Result_Midi")]
    static void ResultMidi()
    {
        var main = Obj("Main_Result_Midi").AddComponent<Main_Result_Midi>();
        main.UI_DiffIcon = Obj("UI_DiffIcon", main.transform).AddComponent<MeshRenderer>();
        main.UI_DiffIcon.sharedMaterial = new Material(Shader.Find("Unlit"));
        Fields(main);
        main.gameObject.AddComponent<AudioSource>();
        Camera(main.Camera_2D, 40f);
        Array(main, "DiffTextures", 5);
        ResultTitle(main);
        ResultRows(main);
        ResultAd(main);
    }

    /// <summary>What Main_Result and Main_Result_Midi hold alike: the rank picture, the song name, the line and the difficulty group, hidden until shown.</summary>
    static void ResultTitle(dynamic main)
    {
        Array(main, "RankTexture", 7);
        main.UI_Rank.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        main.UI_Rank.SetActive(false);
        main.UI_SongName.gameObject.SetActive(false);
        main.UI_Line.SetActive(false);
        Group("Difficulty", main.transform, main.UI_DiffIcon.transform, main.UI_DiffStar);
        main.UI_DiffIcon.gameObject.SetActive(false);
    }
}
