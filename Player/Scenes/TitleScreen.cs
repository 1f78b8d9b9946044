/*
 * Builds the title scene: adds the title object with an audio source, sets its camera (size
 * argument 88 × 9 / 16 = 49.5) and message box, nests the sign-in UI under its background, and
 * hides the elf, logo and start button.
 */
using UnityEngine;
using static Fill;

public static partial class Scenes
{
    [Scene("TitleScreen")]
    static void TitleScreen()
    {
        var main = Add<Main_TitleScreen>("Main_TitleScreen");
        main.gameObject.AddComponent<AudioSource>();
        Camera(main.MainCamera, 88f * 9f / 16f);
        StoreBox(main.MessageBox);
        // With worldPositionStays false the child keeps its local position, so it lands relative
        // to its new parent.
        main.UI_InGoogle.transform.SetParent(main.UI_GoogleplayBG.transform, false);
        main.SignInText.transform.SetParent(main.UI_InGoogle.transform, false);
        main.UI_StartBnt.gameObject.AddComponent<Tool_iTweenSet>();
        main.Elf.SetActive(false);
        main.UI_GameLogo.gameObject.SetActive(false);
        main.UI_StartBnt.gameObject.SetActive(false);
    }
}
