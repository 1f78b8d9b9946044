/*
 * Static helpers that move objects laid out for a design resolution so they keep their placement
 * on the current screen. Widths are world units derived from OrigHeight times an aspect ratio, so
 * OrigHeight acts as the full view height. The Left and Right variants keep an object's distance
 * to a side edge, the Center variants scale its offset from a center point, and the Top and Below
 * variants rescale the vertical gap to an edge. Each method writes the position directly and
 * leaves the other axes unchanged.
 */
using UnityEngine;

public class Tool_UIConvert
{
    /// <summary>
    /// 转换居中对象的位置
    /// </summary>
    /// <param name="Obj">目标对象</param>
    /// <param name="OrigHeight">原尺寸高度</param>
    /// <param name="NormWide">设计尺寸宽度</param>
    /// <param name="NormHigh">设计尺寸高度</param>
    public static void PosConvert_Center(GameObject Obj, float OrigHeight, int NormWide, int NormHigh)
    {
        //设计尺寸宽度
        float NormalNewX = (float)OrigHeight * ((float)NormWide / NormHigh);
        //屏幕实际宽度
        float NewNewX = (float)OrigHeight * ((float)Screen.width / Screen.height);

        //居中的X位置赋值
        float NormalCenterX = 0;
        //差值
        float ValueX = ((float)Obj.transform.position.x - NormalCenterX) * (NewNewX / NormalNewX - 1);
        // Scales the distance from x = 0 by screen width over design width. E.g. OrigHeight 10 at
        // 16:9 gives width 17.78 and a 4:3 screen gives 13.33, so x = 6 moves by 6 × (0.75 − 1) =
        // −1.5 to 4.5.
        Obj.transform.position += new Vector3(ValueX, 0, 0);
    }

    /// <summary>
    /// 转换居中对象的位置
    /// </summary>
    /// <param name="BasisPoint">偏移基点</param>
    public static void PosConvert_Center(GameObject Obj, float OrigHeight, float BasisPoint,  int NormWide, int NormHigh)
    {
        //设计尺寸宽度
        float NormalNewX = (float)OrigHeight * ((float)NormWide / NormHigh);
        //屏幕实际宽度
        float NewNewX = (float)OrigHeight * ((float)Screen.width / Screen.height);

        // Same scaling but about BasisPoint instead of 0, so an object at BasisPoint stays put.
        Obj.transform.position += new Vector3(((float)Obj.transform.position.x - BasisPoint) * (NewNewX / NormalNewX - 1), 0, 0);
    }

    /// <summary>
    /// 左侧对齐
    /// </summary>
    public static void PosConvert_Left(GameObject Obj, float OrigHeight, int NormWide, int NormHigh)
    {
        //当前界面
        float NewX = -(float)Screen.width / Screen.height * (float)OrigHeight / 2;
        //设计界面UI左边界
        float NormalNewX = (float)NormWide / NormHigh * (float)OrigHeight;
        //差值
        float ValueX = -NormalNewX / 2 - Obj.transform.position.x;
        //自身的左边界与新界面左边界的距离
        Obj.transform.position = new Vector3(NewX - ValueX, Obj.transform.position.y, Obj.transform.position.z);
    }

    /// <summary>
    /// 左侧对齐
    /// </summary>
    public static void PosConvert_Left_limitRate(GameObject Obj, float OrigHeight, int NormWide, int NormHigh, float limitRate = 2)
    {
        //当前界面
        float NewX = 0;
        // Caps the aspect used for the left edge at limitRate, so on wider screens the object
        // aligns to a limitRate-wide area instead of the true screen edge. Its gap to the design
        // left edge, NormWide / NormHigh × OrigHeight / 2, is kept. E.g. OrigHeight 10, design
        // 16:9 (edge −8.89), object at −7.89: on a 2.4 screen the edge is −10, so x becomes −9.
        if ((float)Screen.width / Screen.height > limitRate)
        {
            NewX = -(limitRate) * (float)OrigHeight / 2;
        }
        else
        {
            NewX= -(float)Screen.width / Screen.height * (float)OrigHeight / 2;
        }

        //设计界面UI左边界
        float NormalNewX = (float)NormWide / NormHigh * (float)OrigHeight;
        //差值
        float ValueX = -NormalNewX / 2 - Obj.transform.position.x;
        //自身的左边界与新界面左边界的距离
        Obj.transform.position = new Vector3(NewX - ValueX, Obj.transform.position.y, Obj.transform.position.z);
    }

    /// <summary>
    /// 左侧对齐
    /// </summary>
    public static void PosConvert_Left(GameObject Obj, float OrigHeight, int NormWide, int NormHigh, float ObjScale)
    {
        //当前界面
        float NewX = -(float)Screen.width / Screen.height * (float)OrigHeight / 2 / ObjScale;
        //设计界面UI左边界
        float NormalNewX = (float)NormWide / NormHigh * (float)OrigHeight;
        //差值
        float ValueX = -NormalNewX / 2 - Obj.transform.position.x;
        //自身的左边界与新界面左边界的距离
        Obj.transform.position = new Vector3(NewX - ValueX, Obj.transform.position.y, Obj.transform.position.z);
    }

    /// <summary>
    /// 左侧对齐
    /// </summary>
    public static void PosConvert_Left(GameObject Obj, float Distance, float OrigHeight)
    {
        //当前界面
        float NewX = -(float)Screen.width / Screen.height * (float)OrigHeight / 2;

        //自身的左边界与新界面左边界的距离
        Obj.transform.position = new Vector3(NewX + Distance, Obj.transform.position.y, Obj.transform.position.z);
    }

    /// <summary>
    /// 右侧对齐
    /// </summary>
    public static void PosConvert_Right(GameObject Obj, float OrigHeight, int NormWide, int NormHigh)
    {
        //当前界面
        float NewX = (float)Screen.width / Screen.height * (float)OrigHeight / 2;
        //设计界面UI宽度        
        float NormalNewX = (float)NormWide / NormHigh * (float)OrigHeight;
        //差值
        float ValueX = NormalNewX / 2 - Obj.transform.position.x;
        //自身的右边界与新界面右边界的距离
        Obj.transform.position = new Vector3(NewX - ValueX, Obj.transform.position.y, Obj.transform.position.z);
    }

    /// <summary>
    /// 右侧对齐
    /// </summary>
    public static void PosConvert_Right_limitRate(GameObject Obj, float OrigHeight, int NormWide, int NormHigh, float limitRate = 2)
    {
        //当前界面
        float NewX = 0;
        // Right-edge counterpart: the edge is capped at limitRate × OrigHeight / 2, and the object
        // keeps its design gap inward from it.
        if ((float)Screen.width / Screen.height > limitRate)
        {
            NewX = limitRate * (float)OrigHeight / 2;
        }
        else
        {
            NewX = (float)Screen.width / Screen.height * (float)OrigHeight / 2;
        }

        //设计界面UI宽度
        float NormalNewX = (float)NormWide / NormHigh * (float)OrigHeight;
        //差值
        float ValueX = NormalNewX / 2 - Obj.transform.position.x;
        //自身的右边界与新界面右边界的距离
        Obj.transform.position = new Vector3(NewX - ValueX, Obj.transform.position.y, Obj.transform.position.z);
    }

    /// <summary>
    /// 右侧对齐
    /// </summary>
    public static void PosConvert_Right(GameObject Obj, float OrigHeight, int NormWide, int NormHigh, float ObjScale)
    {
        //当前界面
        float NewX = (float)Screen.width / Screen.height * (float)OrigHeight / 2 / ObjScale;
        //设计界面UI宽度
        float NormalNewX = (float)NormWide / NormHigh * (float)OrigHeight;
        //差值
        float ValueX = NormalNewX / 2 - Obj.transform.position.x;
        //自身的右边界与新界面右边界的距离
        Obj.transform.position = new Vector3(NewX - ValueX, Obj.transform.position.y, Obj.transform.position.z);
    }

    /// <summary>
    /// 右侧对齐
    /// </summary>
    public static void PosConvert_Right(GameObject Obj, float Distance, float OrigHeight)
    {
        //当前界面
        float NewX = (float)Screen.width / Screen.height * (float)OrigHeight / 2;

        //自身的右边界与新界面右边界的距离
        Obj.transform.position = new Vector3(NewX - Distance, Obj.transform.position.y, Obj.transform.position.z);
        // Logs the computed right edge and distance on every call.
        Debug.Log("RightBorder" + NewX);
        Debug.Log("Distance" + Distance);
    }

    /// <summary>
    /// 上侧对齐
    /// </summary>
    public static void PosConvert_Top(GameObject Obj,float OrigSize, float NewSize)
    {
        // OrigSize is the old top edge y and NewSize the new one; the gap below the edge scales by
        // NewSize / OrigSize, so OrigSize must be non-zero. E.g. OrigSize 5, NewSize 6, y = 3: gap
        // 2 becomes 2.4 and y becomes 3.6.
        float Distance = OrigSize - Obj.transform.position.y;

        float TargetX = (float)Distance * (NewSize/OrigSize);

        Obj.transform.position = new Vector3(Obj.transform.position.x, NewSize - TargetX, Obj.transform.position.z);
    }

    /// <summary>
    /// 下侧对齐
    /// </summary>
    public static void PosConvert_Below(GameObject Obj, float OrigSize, float NewSize)
    {
        // Mirrors PosConvert_Top for a bottom edge at −OrigSize. E.g. OrigSize 5, NewSize 6, y =
        // −3: Distance is −2, scaled to −2.4, and y becomes −(6 − 2.4) = −3.6.
        float Distance = -(OrigSize + Obj.transform.position.y);

        float TargetX = (float)Distance * (NewSize / OrigSize);

        Obj.transform.position = new Vector3(Obj.transform.position.x, -(NewSize + TargetX), Obj.transform.position.z);
    }

    /// <summary>
    /// 上侧对齐局部
    /// </summary>
    public static void LocalPosConvert_Top(GameObject Obj, float OrigSize, float NewSize)
    {
        // Same as PosConvert_Top but on localPosition, so the sizes are in the parent's space.
        float Distance = OrigSize - Obj.transform.localPosition.y;

        float TargetX = (float)Distance * NewSize / OrigSize;

        Obj.transform.localPosition = new Vector3(Obj.transform.localPosition.x, NewSize - TargetX, Obj.transform.localPosition.z);
    }
}
