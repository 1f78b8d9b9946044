using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The Bezier movers, which no scene of the source names: BezierMoveV2 on a curve with one control point in the
    /// x/y plane, BezierMoveV3 on a curve with two in space. Start it with `--scene BezierMove`.
    /// </summary>
    [Scene("BezierMove")]
    static void BezierMove()
    {
        var v2 = Add<BezierMoveV2>("BezierMoveV2");
        v2.transform.position = new Vector3(-10, 0, 5);
        v2.StartPoint = new Vector2(-10, 0);
        v2.MiddleSPoint = new Vector2(0, 10);
        v2.EndPoint = new Vector2(10, 0);

        var v3 = Add<BezierMoveV3>("BezierMoveV3");
        v3.TwoMiddlePoint = true;
        v3.StartPoint = Vector3.zero;
        v3.MiddleSPoint = new Vector3(5, 10, 0);
        v3.MiddleEPoint = new Vector3(10, -10, 5);
        v3.EndPoint = new Vector3(15, 0, 10);
        v3.Speed = 0.5f;
    }
}
