using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The end of a normal game: the title and song name, the difficulty icon with its stars, the judgement rows (each
    /// shown in turn), the score, the completion, the rank picture, the Retry / Next buttons (shown when the result is in),
    /// the reward message (bottle and elf pictures for the map's stages), the event stage's result box and the bottle's
    /// challenge box, each opening on its Show call and closed by its skip button.
    /// </summary>
    [Scene("Result")]
    static void Result()
    {
        var main = Add<Main_Result>("Main_Result");
        main.gameObject.AddComponent<AudioSource>();
        Camera(main.Camera_2D, 40f);
        ResultTitle(main);
        Group("CompleteRow", main.transform, main.Complete_Number).SetActive(false);
        ResultRows(main);
        Array(main.vRewardMessage, "C1_BottleSprite", 10);
        Array(main.vRewardMessage, "C1_ElfTexture", 10);

        var e = main.UI_EventResult;
        SkipBox(e.UI_EventResultObj, e.SkipBnt, e.BGFrame, e.TitleBG, e.Title, e.Target, e.Result);
        var a = main.UI_AchievementResult;
        Array(a, "C1_IconTexture", 10);
        Array(a, "BonusTypeSprite", 2);
        a.BottleIcon.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        SkipBox(a.ResultBox, a.SkipBnt, a.Title_Completed.transform, a.Title_NewChallenges.transform, a.BottleIcon.transform,
            a.TargetText, a.BonusText, a.BonusType);
    }

    /// <summary>A message box that its Show call opens: its parts and skip button inside, hidden.</summary>
    static void SkipBox(GameObject box, UIBtn skip, params Component[] parts)
    {
        Under(box, parts);
        Under(box, skip);
        skip.gameObject.AddComponent<BoxCollider>();
        box.SetActive(false);
    }
}
