using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The staff roll: the roll and the scenery that scroll with the music, the sea, the bottle (which drifts in with its
    /// holder and appears later), the elf and its entry point and effect, which the roll turns on in turn.
    /// </summary>
    [Scene("Staff")]
    static void Staff()
    {
        var main = Obj("Main_Staff").AddComponent<Main_Staff>();
        main.Sea = Obj("Sea", main.transform).AddComponent<MeshRenderer>();
        main.Sea.sharedMaterial = new Material(Shader.Find("Unlit"));
        Fields(main);
        Camera(main.MainCamera, 88f * 9f / 16f);
        Group("BottleRoot", main.transform, SpriteTween(main.Bottle));
        main.Bottle.SetActive(false);
        SpriteTween(main.Sakura);
        Group("ElfIn", main.transform, main.ElfInPoint.transform).SetActive(false);
        main.Elf.SetActive(false);
        main.ElfInFX.SetActive(false);
        main.ENDText.transform.SetParent(main.Staff.transform, false);
    }
}
