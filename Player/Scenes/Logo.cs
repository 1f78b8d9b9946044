/*
 * Builds the Logo scene: Main_Logo, a PopUP child holding its title and message, and an OK button
 * calling PopUPMessageOK.
 */
using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    [Scene("Logo")]
    static void Logo()
    {
        var main = Add<Main_Logo>("Main_Logo");
        var popup = Obj("PopUP", main.transform, false);
        // Passing false keeps each part's local position, rotation and scale rather than its world
        // placement.
        main.PopUPTitle.transform.SetParent(popup.transform, false);
        main.PopUPMessage.transform.SetParent(popup.transform, false);
        Obj("OK", popup.transform).AddComponent<Button>().onClick.AddListener(main.PopUPMessageOK);
    }
}
