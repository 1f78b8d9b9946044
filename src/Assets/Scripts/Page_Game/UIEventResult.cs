/*
 * Shows the end-of-event result panel. ChallengeResultShow and BounsResultShow build the same
 * target and result lines from GameDate and DialogDate, and differ only in the title sprite and
 * colours. Both reset the skip timer, cancel any running hide, restore the scale recorded in Awake
 * and activate the panel. A press on SkipBnt counts only after SkipTime has passed and while the
 * panel is shown. It then runs the OffMessage hide coroutine and passes EventID to the MessageSkip
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIEventResult : MonoBehaviour
{
    public int EventID;
    public GameObject UI_EventResultObj;
    public RectTransform BGFrame;
    public Image Title;
    public Image TitleBG;
    public Text Target;
    public Text Result;

    public UIBtn SkipBnt;

    public Sprite Event_ClearTitle;
    public Sprite Event_FailTitle;
    public Sprite BounsTitle;

    public Color ClearColor;
    public Color FailColor;
    public Color BounsColor;
    public Color FailTitleColor;

    /// <summary>
    /// Update counts SkipTimer up to SkipTime and stops there; each show resets it to 0, so skips
    /// open up about one second after display.
    /// </summary>
    private float SkipTime = 1.0f;
    private float SkipTimer;

    public delegate void MessageEnd(int eventID);
    /// <summary>
    /// Called with EventID when a skip is accepted; it may be left null.
    /// </summary>
    public MessageEnd MessageSkip;

    /// <summary>
    /// Set true by both show methods and false at the start of OffMessage, so a second press during
    /// the hide does nothing.
    /// </summary>
    private bool show = false;

    private Vector3 resultObjScale;

    private void Awake()
    {
        // Recorded before any tween runs; each show puts it back because OffMessage leaves the
        // object flattened.
        resultObjScale = UI_EventResultObj.transform.localScale;
    }

    private void Start()
    {
        // messageSkip matches the button's (int, GameObject) event; the index and button arguments
        // are not used.
        SkipBnt.OnBntMouseDown += messageSkip;
    }

    private void Update()
    {
        if (SkipTimer < SkipTime)
        {
            SkipTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Builds "target" and "result" lines by appending to the DialogDate labels according to
    /// GameDate.targetType; Clear chooses the clear or fail title.
    /// </summary>
    public void ChallengeResultShow(int eventID,bool Clear) 
    {
        show = true;
        SkipTimer = 0;
        // Stops an unfinished OffMessage so its delayed SetActive(false) cannot hide the panel
        // shown now. iTween.Stop cancels the shrink before the scale is restored.
        StopCoroutine("OffMessage");
        iTween.Stop(UI_EventResultObj);
        UI_EventResultObj.transform.localScale = resultObjScale;
        EventID = eventID;

        // Frame z is set to 1 here; OffMessage moves it to -1.
        BGFrame.localPosition = new Vector3(0, -4, 1);
        UI_EventResultObj.SetActive(true);

        Target.text = DialogDate.GetProcessDates(4, 0);
        Result.text = DialogDate.GetProcessDates(4, 1);
        switch (GameDate.targetType) 
        {
            case GameDate.TargetType.None:
                Target.text += "Clear";
                // Rank runs from 0 ("Rank S+") to 6 ("Rank E"), with smaller values better. A
                // value of 5 or less appends Clear, so Rank 6 ("Rank E") appends Fail.
                if (GameDate.Rank <= 5)
                {
                    Result.text += "Clear";
                }
                else 
                {
                    Result.text += "Fail";
                }
                break;
            case GameDate.TargetType.RankS:
            case GameDate.TargetType.RankA:
            case GameDate.TargetType.RankB:
                if (GameDate.targetType == GameDate.TargetType.RankS)
                {
                    Target.text += "Rank S";
                }
                else if (GameDate.targetType == GameDate.TargetType.RankA)
                {
                    Target.text += "Rank A";
                }
                else if (GameDate.targetType == GameDate.TargetType.RankB)
                {
                    Target.text += "Rank B";
                }

                // A Rank outside 0 to 6 matches no case and appends nothing to the result line.
                switch (GameDate.Rank)
                {
                    case 0:
                        Result.text += "Rank S+";
                        break;
                    case 1:
                        Result.text += "Rank S";
                        break;
                    case 2:
                        Result.text += "Rank A";
                        break;
                    case 3:
                        Result.text += "Rank B";
                        break;
                    case 4:
                        Result.text += "Rank C";
                        break;
                    case 5:
                        Result.text += "Rank D";
                        break;
                    case 6:
                        Result.text += "Rank E";
                        break;
                }

                break;
            case GameDate.TargetType.Master:
                Target.text += "Master Clear";
                // Master needs Difficulty 4 or more, and Hard needs 3 or more. A lower difficulty
                // appends DialogDate text 2 instead of Clear or Fail.
                if (GameDate.Difficulty >= 4) 
                {
                    if (GameDate.Rank <= 5)
                    {
                        Result.text += "Clear";
                    }
                    else 
                    {
                        Result.text += "Fail";
                    }
                }
                else 
                {
                    Result.text += DialogDate.GetProcessDates(4, 2);
                }
                break;
            case GameDate.TargetType.Hard:
                Target.text += "Hard Clear";
                if (GameDate.Difficulty >= 3) 
                {
                    if (GameDate.Rank <= 5)
                    {
                        Result.text += "Clear";
                    }
                    else 
                    {
                        Result.text += "Fail";
                    }
                }
                else 
                {
                    Result.text += DialogDate.GetProcessDates(4, 2);
                }
                break;
            case GameDate.TargetType.FullCombo:
                Target.text += "FullCombo";
                // Shows the best combo against the note count, for example "Combo 250 / 300".
                Result.text += "Combo " + GameDate.MaxCombo +" / "+ GameDate.NoteTotal;
                break;
            case GameDate.TargetType.Combo:
                Target.text += "Combo " + GameDate.TargetVaule.ToString();
                Result.text += "Combo " + GameDate.MaxCombo;
                break;
            case GameDate.TargetType.Perfect:
                Target.text += "Perfect " + GameDate.TargetVaule.ToString();
                // Perfect and Perfect_P are added together into one perfect count.
                Result.text += "Perfect " + (GameDate.Perfect + GameDate.Perfect_P);
                break;
            case GameDate.TargetType.ComboPer:
                Target.text += "Combo " + GameDate.TargetVaule.ToString() + "%";
                // The percentage is floored: a MaxCombo of 250 with a NoteTotal of 300 gives
                // 83.33, shown as "Combo 83%". PerfectPer below works the same way on the summed
                // perfects.
                Result.text += "Combo " + Mathf.FloorToInt((GameDate.MaxCombo * 100) / GameDate.NoteTotal).ToString() + "%";
                break;
            case GameDate.TargetType.PerfectPer:
                Target.text += "Perfect " + GameDate.TargetVaule.ToString() + "%";
                Result.text += "Perfect " + Mathf.FloorToInt(((GameDate.Perfect + GameDate.Perfect_P) * 100) / GameDate.NoteTotal).ToString() + "%";
                break;
        }

        // The fail branch also tints Title with FailTitleColor; the clear branch sets only the
        // sprite and background.
        if (Clear) 
        {
            Title.sprite = Event_ClearTitle;
            TitleBG.color = ClearColor;
        }
        else 
        {
            Title.sprite = Event_FailTitle;
            Title.color = FailTitleColor;
            TitleBG.color = FailColor;
        }
    }

    /// <summary>
    /// Builds the same text as ChallengeResultShow. The title is always BounsTitle, with a
    /// ClearColor background on clear and BounsColor otherwise.
    /// </summary>
    public void BounsResultShow(int eventID, bool Clear)
    {
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");
        iTween.Stop(UI_EventResultObj);
        UI_EventResultObj.transform.localScale = resultObjScale;
        EventID = eventID;

        BGFrame.localPosition = new Vector3(0, -4, 1);
        UI_EventResultObj.SetActive(true);

        Target.text = DialogDate.GetProcessDates(4, 0);
        Result.text = DialogDate.GetProcessDates(4, 1);
        switch (GameDate.targetType)
        {
            case GameDate.TargetType.None:
                Target.text += "Clear";
                if (GameDate.Rank <= 5)
                {
                    Result.text += "Clear";
                }
                else
                {
                    Result.text += "Fail";
                }
                break;
            case GameDate.TargetType.RankS:
            case GameDate.TargetType.RankA:
            case GameDate.TargetType.RankB:
                if (GameDate.targetType == GameDate.TargetType.RankS)
                {
                    Target.text += "Rank S";
                }
                else if (GameDate.targetType == GameDate.TargetType.RankA)
                {
                    Target.text += "Rank A";
                }
                else if (GameDate.targetType == GameDate.TargetType.RankB)
                {
                    Target.text += "Rank B";
                }

                switch (GameDate.Rank)
                {
                    case 0:
                        Result.text += "Rank S+";
                        break;
                    case 1:
                        Result.text += "Rank S";
                        break;
                    case 2:
                        Result.text += "Rank A";
                        break;
                    case 3:
                        Result.text += "Rank B";
                        break;
                    case 4:
                        Result.text += "Rank C";
                        break;
                    case 5:
                        Result.text += "Rank D";
                        break;
                    case 6:
                        Result.text += "Rank E";
                        break;
                }
                break;
            case GameDate.TargetType.Master:
                Target.text += "Master Clear";
                if (GameDate.Difficulty >= 4)
                {
                    if (GameDate.Rank <= 5)
                    {
                        Result.text += "Clear";
                    }
                    else
                    {
                        Result.text += "Fail";
                    }
                }
                else
                {
                    Result.text += DialogDate.GetProcessDates(4, 2);
                }
                break;
            case GameDate.TargetType.Hard:
                Target.text += "Hard Clear";
                if (GameDate.Difficulty >= 3)
                {
                    if (GameDate.Rank <= 5)
                    {
                        Result.text += "Clear";
                    }
                    else
                    {
                        Result.text += "Fail";
                    }
                }
                else
                {
                    Result.text += DialogDate.GetProcessDates(4, 2);
                }
                break;
            case GameDate.TargetType.FullCombo:
                Target.text += "FullCombo";
                Result.text += "Combo " + GameDate.MaxCombo + " / " + GameDate.NoteTotal;
                break;
            case GameDate.TargetType.Combo:
                Target.text += "Combo " + GameDate.TargetVaule.ToString();
                Result.text += "Combo " + GameDate.MaxCombo;
                break;
            case GameDate.TargetType.Perfect:
                Target.text += "Perfect " + GameDate.TargetVaule.ToString();
                Result.text += "Perfect " + (GameDate.Perfect + GameDate.Perfect_P);
                break;
            case GameDate.TargetType.ComboPer:
                Target.text += "Combo " + GameDate.TargetVaule.ToString() + "%";
                Result.text += "Combo " + Mathf.FloorToInt((GameDate.MaxCombo * 100) / GameDate.NoteTotal).ToString() + "%";
                break;
            case GameDate.TargetType.PerfectPer:
                Target.text += "Perfect " + GameDate.TargetVaule.ToString() + "%";
                Result.text += "Perfect " + Mathf.FloorToInt(((GameDate.Perfect + GameDate.Perfect_P) * 100) / GameDate.NoteTotal).ToString() + "%";
                break;
        }

        if (Clear)
        {
            Title.sprite = BounsTitle;
            TitleBG.color = ClearColor;
        }
        else
        {
            Title.sprite = BounsTitle;
            TitleBG.color = BounsColor;
        }
    }

    private void messageSkip(int index, GameObject bnt) 
    {
        // Ignores presses made within SkipTime of the show, and any press after a hide has begun.
        if (SkipTimer >= SkipTime && show)
        {
            // Started by name so that both show methods can stop it with
            // StopCoroutine("OffMessage").
            StartCoroutine("OffMessage");
            if (MessageSkip != null) 
            {
                MessageSkip(EventID);
            }
        }
    }

    /// <summary>
    /// Clears show first, then flattens and widens the panel over 0.5 s while the frame moves to z
    /// -1. The panel is deactivated after 0.3 s, before that tween ends.
    /// </summary>
    public IEnumerator OffMessage() 
    {
        show = false;

        iTween.ScaleTo(UI_EventResultObj, new Vector3(2.5f, 0.0001f, 1), 0.5f);

        BGFrame.localPosition = new Vector3(0, -4, -1);

        yield return new WaitForSeconds(0.3f);

        UI_EventResultObj.SetActive(false);
    }
}
