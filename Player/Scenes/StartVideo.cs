using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The intro story: seventeen pages (hidden until the story shows them) on a stage that shakes, each with its
    /// picture; the music and light effects, the smoke and the skip icon start hidden where the story turns them on.
    /// </summary>
    [Scene("StartVideo")]
    static void StartVideo()
    {
        var main = Add<Main_StartVideo>("Main_StartVideo");
        main.gameObject.AddComponent<AudioSource>();
        Camera(main.UICamera, 88f * 9f / 16f);
        var tween = main.Dialog.gameObject.AddComponent<Tool_iTweenSet>();
        tween.MyRendererMode = Tool_iTweenSet.RendererMode.NewText;
        main.Dialog.gameObject.SetActive(false);

        Array(main, "Page", 17);
        var stage = Obj("Stage", main.transform);
        var shake = Obj("PageRoot", stage.transform);
        foreach (var page in main.Page)
        {
            page.transform.SetParent(shake.transform, false);
            SpriteTween(Obj("Picture", page.transform));
            page.SetActive(false);
        }
        Array(main, "MusicFX", 6);
        main.MusicFX[4].gameObject.SetActive(false);
        main.MusicFX[5].gameObject.SetActive(false);
        Array(main, "Smoke", 7);
        foreach (var s in main.Smoke) s.SetActive(false);
        SpriteTween(main.InSmoke.gameObject);
        main.LightPointFX.gameObject.SetActive(false);
        main.PageSkipIcon.SetActive(false);
    }
}
