using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>The effect timing test: a button per test and EXIT, wired to MainFXTest as the scene's buttons were.</summary>
    [Scene("MainFXTest")]
    static void MainFXTest()
    {
        var main = Add<MainFXTest>("MainFXTest");
        main.FXPrefab.AddComponent<ParticleSystem>();
        main.FXPrefab2.AddComponent<ParticleSystem>();
        Obj("SEtest0").AddComponent<Button>().onClick.AddListener(main._SEtest0);
        Obj("SEtest1").AddComponent<Button>().onClick.AddListener(main._SEtest1);
        Obj("SEtest2").AddComponent<Button>().onClick.AddListener(main._SEtest2);
        Obj("SEtest3").AddComponent<Button>().onClick.AddListener(main._SEtest3);
        Obj("EXIT").AddComponent<Button>().onClick.AddListener(main.EXIT);
    }

    // the scene MainFXTest's EXIT loads; its script is not in the source
    [EmptyScene("Rate_MoveTest")]
    static void RateMoveTest() { }
}
