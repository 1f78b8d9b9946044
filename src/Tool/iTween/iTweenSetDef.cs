/*
 * Serializable inspector settings for a Vector3 tween: local or world space, duration, style,
 * easing, loop type, and the Value, Form and To vectors.
 */
using UnityEngine;

/// <summary>
/// iTween的属性，用于monobehaviour类
/// </summary>
[System.Serializable]
public class iTweenSetDef
{
    public bool islocal = true;

    public float Time = 0.5f;
    public Tool_iTween.Style Mode = Tool_iTween.Style.FormTo;
    public iTween.EaseType EaseType = iTween.EaseType.easeInOutSine;
    public iTween.LoopType Looptype;

    public Vector3 Value = new Vector3(0, 0, 0);
    public Vector3 Form = new Vector3(0, 0, 0);
    public Vector3 To = new Vector3(0, 0, 0);
}
