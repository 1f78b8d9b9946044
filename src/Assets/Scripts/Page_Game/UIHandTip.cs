/*
 * Plays a brief hand hint on this object. Awake switches off both the Tool_iTweenSet and the
 * MeshRenderer. StartHandTip turns them on after the requested delay, fades the colour after 0.6 s
 * and switches both off again 0.3 s later. HandTips_Stop cancels this at any point and hides the
 * hint.
 */
using UnityEngine;
using System.Collections;

public class UIHandTip : MonoBehaviour
{
    private Tool_iTweenSet tool_iTweenSet;
    private MeshRenderer MyMeshRenderer;

    private void Awake()
    {
        tool_iTweenSet = GetComponent<Tool_iTweenSet>();
        MyMeshRenderer = GetComponent<MeshRenderer>();
        tool_iTweenSet.enabled = false;
        MyMeshRenderer.enabled = false;
    }

    public void ShowHandTips(float Delay)
    {
        StartCoroutine(StartHandTip(Delay));
    }

    /// <summary>
    /// Same as the overload above with no delay.
    /// </summary>
    public void ShowHandTips()
    {
        StartCoroutine(StartHandTip(0f));
    }

    public void HandTips_Stop()
    {
        // Stops every coroutine on this component, not just a hand-tip run.
        StopAllCoroutines();
        tool_iTweenSet.enabled = false;
        MyMeshRenderer.enabled = false;
        // iTween.Stop with no argument stops every running iTween in the scene, not only this
        // object's.
        iTween.Stop();
    }

    //手機感應提示MV
    private IEnumerator StartHandTip(float Delay) 
    {
        yield return new WaitForSeconds(Delay);
        tool_iTweenSet.enabled = true;
        MyMeshRenderer.enabled = true;
        yield return new WaitForSeconds(0.6f);
        // Fades from half-grey at 0.5 alpha to fully transparent over 0.3 s; the following wait
        // matches that time before the hint is hidden.
        tool_iTweenSet.ColorSet(Tool_iTweenSet.Style.To, new Color(0.5f, 0.5f, 0.5f, 0), new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.3f, iTween.LoopType.none, iTween.EaseType.linear);
        yield return new WaitForSeconds(0.3f);

        tool_iTweenSet.enabled = false;
        MyMeshRenderer.enabled = false;
    }
}
