/*
 * Plays a short banner announcing the event goal. The text comes from DialogDate label 4,0, with a
 * suffix chosen by GameDate.targetType. Start deactivates the component's own GameObject.
 * ChallengeTargetShow is a coroutine for the caller to start. It fills the text, waits 0.5 s,
 * shows the panel for 2.5 s, fades the title, collapses the panel and hides it, about 3.5 s in
 * all.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIEventTarget : MonoBehaviour
{
    public GameObject UI_EventTargetObj;
    public Tool_iTween Title;
    public Transform BGFrame;
    public Text Target;

    private void Start()
    {
        gameObject.SetActive(false);
    }

    public IEnumerator ChallengeTargetShow() 
    {
        Target.text = DialogDate.GetProcessDates(4, 0);
        switch (GameDate.targetType)
        {
            // None and any type without its own case fall through to plain "Clear".
            default:
                Target.text += "Clear";
                break;
            case GameDate.TargetType.RankS:
                Target.text += "Rank S";
                break;
            case GameDate.TargetType.RankA:
                Target.text += "Rank A";
                break;
            case GameDate.TargetType.RankB:
                Target.text += "Rank B";
                break;
            case GameDate.TargetType.Master:
                Target.text += "Master Clear";
                break;
            case GameDate.TargetType.Hard:
                Target.text += "Hard Clear";
                break;
            case GameDate.TargetType.FullCombo:
                Target.text += "FullCombo";
                break;
            case GameDate.TargetType.Combo:
                Target.text += "Combo " + GameDate.TargetVaule.ToString();
                break;
            case GameDate.TargetType.Perfect:
                Target.text += "Perfect " + GameDate.TargetVaule.ToString();
                break;
            case GameDate.TargetType.ComboPer:
                Target.text += "Combo " + GameDate.TargetVaule.ToString() + "%";
                break;
            case GameDate.TargetType.PerfectPer:
                Target.text += "Perfect " + GameDate.TargetVaule.ToString() + "%";
                break;
        }

        yield return new WaitForSeconds(0.5f);

        UI_EventTargetObj.SetActive(true);

        yield return new WaitForSeconds(2.5f);

        // The fade runs 0.3 s, but the collapse starts 0.2 s in, so the two overlap by 0.1 s.
        Title.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.3f);

        yield return new WaitForSeconds(0.2f);

        // Frame z is moved to -1 only while the panel collapses and is reset to 1 after hiding, so
        // the next run starts from the same layout.
        BGFrame.localPosition = new Vector3(0, 0, -1);
        iTween.ScaleTo(UI_EventTargetObj, new Vector3(1, 0, 1), 0.3f);

        yield return new WaitForSeconds(0.3f);

        UI_EventTargetObj.SetActive(false);

        BGFrame.localPosition = new Vector3(0, 0, 1);
    }
}
