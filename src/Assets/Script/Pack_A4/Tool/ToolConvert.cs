/*
 * Computes a clockwise heading in degrees, 0 to 360, from StartPos toward EndPos, measured from +Y
 * in 2D or from +Z on the XZ plane.
 */
using UnityEngine;

/// <summary>
/// 工具转换类
/// </summary>
public class ToolConvert : MonoBehaviour
{
    /// <summary>
    /// 旋转角度转换
    /// </summary>
    public static float ConvertAngle(Vector2 StartPos,Vector2 EndPos)
    {
        float angle=0;
        angle = Vector2.Angle(new Vector2(0, 1), EndPos - StartPos);
        // Vector2.Angle gives only 0 to 180, so targets with smaller x are mirrored: direction
        // (-1,0) gives 90, then 270.
        if (StartPos.x > EndPos.x)
        {
            angle = 360 - angle;
        }
        return angle;
    }

    /// <summary>
    /// 旋转角度转换 xz平面
    /// </summary>
    public static float ConvertAngle_xz(Vector3 StartPos, Vector3 EndPos)
    {
        float angle = 0;
        angle = Vector3.Angle(new Vector3(0, 0,1), new Vector3(EndPos.x - StartPos.x, 0, EndPos.z - StartPos.z));
        if (StartPos.x > EndPos.x) angle = 360 - angle;
        return angle;
    }
}
