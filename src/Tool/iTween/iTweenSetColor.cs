/*
 * Serializable inspector settings for a color tween: duration, style, easing, loop type, ping-pong
 * count, start and end colors and the material color property name.
 */
using UnityEngine;

[System.Serializable]
public class iTweenSetColor
{
    public int PingPongCount;
    public float Time = 0.5f;
    public Tool_iTween.Style Mode = Tool_iTween.Style.FormTo;
    public iTween.EaseType EaseType = iTween.EaseType.easeInOutSine;
    public iTween.LoopType Looptype;

    public Color Form = new Color(0.5f,0.5f,0.5f,0.5f);
    public Color To = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public string MaterialType = "_TintColor";
}
