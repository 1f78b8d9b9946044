using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The tools that fit a scene to the screen's aspect, which no scene of the source names: CameraIn brings the camera
    /// from CameraPath[0] to the path point for the aspect (1 wider than 1.7, 2 than 1.55, 3 than 1.4, 4 the rest), and
    /// Tool_ScreenRate_OffsetPos moves a panel by its offset for the ratio (16:9, 16:10, 3:2, 4:3, 16:8).
    /// Start it with `--scene ScreenRatio --screen W H`.
    /// </summary>
    [Scene("ScreenRatio")]
    static void ScreenRatio()
    {
        var intro = Add<CameraIn>("CameraIn");
        Camera(intro.MainCamera.AddComponent<Camera>(), 50f);
        Array(intro, "CameraPath", 5);
        for (int i = 0; i < 5; i++)
            intro.CameraPath[i].position = new Vector3(0, 40 - 5 * i, -100 + 10 * i);

        var panel = Add<Tool_ScreenRate_OffsetPos>("Panel");
        panel.OffsetPos = new[] { new Vector3(0, 0, 0), new Vector3(0, -5, 0), new Vector3(0, -10, 0), new Vector3(0, -15, 0), new Vector3(10, 0, 0) };
    }
}
