/*
 * Shows an achievement popup in one of two forms: a completed challenge with its bonus, or the
 * next challenge's target. Both forms read a row from ChallengeDate for a challenge type and turn
 * its target type, value and difficulty into a localized sentence through GetTargetText. A tap on
 * SkipBnt closes the popup through OffMessage and reports the stored EventID to MessageSkip. The
 * tap counts only once SkipTimer, which each show resets, has reached SkipTime. Start only sets
 * the bottle icon for the current chapter and stage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 成就結算
/// </summary>
public class UIAchievementResult : MonoBehaviour
{
    /// <summary>
    /// Signature of MessageSkip, which receives the EventID given to the last show call.
    /// </summary>
    public delegate void MessageEnd(int eventID);
    public int EventID;

    /// <summary>
    /// Seconds that must pass after a show call before a skip tap is accepted; Update counts
    /// SkipTimer up to this value.
    /// </summary>
    float SkipTime = 1.0f;
    float SkipTimer = 0f;

    public GameObject ResultBox;
    public GameObject Title_Completed;
    public GameObject Title_NewChallenges;
    public GameObject BottleIcon;
    /// <summary>
    /// Icon textures for each chapter, indexed by GameDate.Stage.
    /// </summary>
    public Texture2D[] C1_IconTexture;
    public Texture2D[] C2_IconTexture;
    public Texture2D[] C3_IconTexture;

    public Text TargetText;
    public Text BonusText;
    public Image BonusType;
    public Sprite[] BonusTypeSprite;

    public UIBtn SkipBnt;
    public MessageEnd MessageSkip;

    /// <summary>
    /// True from a show call until OffMessage starts; taps are ignored while it is false.
    /// </summary>
    private bool show;
    // Use this for initialization
    void Start()
    {
        // Subscribes messageSkip to the skip button's mouse-down event.
        SkipBnt.OnBntMouseDown += new UIBtn.OnBtnEvent(messageSkip);

        // Chapter 1 and any unlisted chapter index C1_IconTexture by stage directly. Chapters 2
        // and 3 fall back to C1_IconTexture[0] when their array is null or has no entry for the
        // stage. Example: stage 4 with a 3-entry C2 array shows C1_IconTexture[0].
        switch (GameDate.chapter)
        {
            case 1:
            default:

                BottleIcon.GetComponent<Renderer>().material.mainTexture = C1_IconTexture[GameDate.Stage];
                break;
            case 2:
                if (C2_IconTexture != null)
                {
                    if (GameDate.Stage < C2_IconTexture.Length)
                    {
                        BottleIcon.GetComponent<Renderer>().material.mainTexture = C2_IconTexture[GameDate.Stage];
                    }
                    else
                    {
                        BottleIcon.GetComponent<Renderer>().material.mainTexture = C1_IconTexture[0];
                    }
                }
                else
                {
                    BottleIcon.GetComponent<Renderer>().material.mainTexture = C1_IconTexture[0];
                }
                break;
            case 3:
                if (C3_IconTexture != null)
                {
                    if (GameDate.Stage < C3_IconTexture.Length)
                    {
                        BottleIcon.GetComponent<Renderer>().material.mainTexture = C3_IconTexture[GameDate.Stage];
                    }
                    else
                    {
                        BottleIcon.GetComponent<Renderer>().material.mainTexture = C1_IconTexture[0];
                    }
                }
                else
                {
                    BottleIcon.GetComponent<Renderer>().material.mainTexture = C1_IconTexture[0];
                }
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Counts up only until it reaches SkipTime, then stops growing while the popup stays open.
        if (SkipTimer < SkipTime)
        {
            SkipTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// 顯示成就結算(已完成的內容)
    /// </summary>
    /// <param name="TypeId"></param>
    /// <param name="eventID"></param>
    public void ShowAchievementResult(int TypeId, int eventID)
    {
        // Resets the skip delay and stops a running OffMessage, so a close still in progress
        // cannot hide this new popup. StopCoroutine with a name stops only coroutines started by
        // that name, which is how messageSkip starts OffMessage.
        show = true;

        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        ResultBox.SetActive(true);
        Title_Completed.SetActive(true);
        Title_NewChallenges.SetActive(false);
        BonusText.gameObject.SetActive(true);
        BonusType.gameObject.SetActive(true);

        // The completed level is one below ChallengeLv for this type. The row is read as: [0]
        // target value, [1] bonus type, [2] bonus amount, [3] difficulty passed to GetTargetText.
        object[] temp = ChallengeDate.GetChallengeDate(TypeId, ChallengeDate.ChallengeLv[TypeId] - 1);
        ChallengeDate.TargetType TargetParameter = ChallengeDate.ChallengeTarget[TypeId];
        int TargetValue = (int)temp[0];
        int TargetMask = (int)temp[3];

        // Only AddCrystal and AddGem pick a sprite; any other bonus type leaves the previous
        // sprite in place.
        switch ((ChallengeDate.BonusType)temp[1])
        {
            case ChallengeDate.BonusType.AddCrystal:
                BonusType.sprite = BonusTypeSprite[0];
                break;
            case ChallengeDate.BonusType.AddGem:
                BonusType.sprite = BonusTypeSprite[1];
                break;
        }

        // Example: a bonus amount of 50 shows "+ 50".
        BonusText.text = "+ " + (int)temp[2];


        string MessageContect = GetTargetText(TargetParameter, TargetValue, TargetMask);

        TargetText.text = MessageContect;
    }

    /// <summary>
    /// 顯示成就結算(下一階段的難度)
    /// </summary>
    /// <param name="TypeId"></param>
    /// <param name="eventID"></param>
    public void ShowNewChallenges(int TypeId, int eventID)
    {
        // Same reset as ShowAchievementResult, but the bonus is hidden and the row comes from the
        // current ChallengeLv, which is the next target.
        show = true;

        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        ResultBox.SetActive(true);
        Title_Completed.SetActive(false);
        Title_NewChallenges.SetActive(true);
        BonusText.gameObject.SetActive(false);
        BonusType.gameObject.SetActive(false);

        object[] temp = ChallengeDate.GetChallengeDate(TypeId, ChallengeDate.ChallengeLv[TypeId]);
        ChallengeDate.TargetType TargetParameter = ChallengeDate.ChallengeTarget[TypeId];
        int TargetValue = (int)temp[0];
        int TargetMask = (int)temp[3];

        // The text starts with dialog entry (4, 3), followed by the target sentence.
        string MessageContect = DialogDate.GetProcessDates(4, 3);
        MessageContect += GetTargetText(TargetParameter, TargetValue, TargetMask);

        TargetText.text = MessageContect;
    }

    /// <summary>
    /// Builds the target sentence: Diff 1 to 5 picks a prefix from dialog group 4, entries 4 to 8,
    /// and 0 or any other value uses none. Each target type then adds text in the current language,
    /// with English for languages without a case; an unlisted target type returns only the prefix.
    /// </summary>
    private string GetTargetText(ChallengeDate.TargetType Target, float TargetValue, int Diff)
    {
        string MessageContect = string.Empty;
        switch (Diff)
        {
            case 0:
            default:
                break;
            case 1:
                MessageContect = DialogDate.GetProcessDates(4, 4);
                break;
            case 2:
                MessageContect = DialogDate.GetProcessDates(4, 5);
                break;
            case 3:
                MessageContect = DialogDate.GetProcessDates(4, 6);
                break;
            case 4:
                MessageContect = DialogDate.GetProcessDates(4, 7);
                break;
            case 5:
                MessageContect = DialogDate.GetProcessDates(4, 8);
                break;
        }

        switch (Target)
        {
            // BottleLv assigns the text rather than appending it, so any difficulty prefix is
            // dropped, and it shows one more than the value: 4 reads "Genie Level reaches 5.".
            case ChallengeDate.TargetType.BottleLv:
                switch (GameDate.Language)
                {
                    default:
                        MessageContect = "Genie Level reaches " + (TargetValue + 1) + ".";
                        break;
                    case SystemLanguage.Taiwanese:
                    case SystemLanguage.ChineseTraditional:
                        MessageContect = "精靈等級達到 " + (TargetValue + 1) + "級。";
                        break;
                    case SystemLanguage.ChineseSimplified:
                        MessageContect = "精灵等级达到 " + (TargetValue + 1) + "级。";
                        break;
                    case SystemLanguage.Japanese:
                        MessageContect = "妖精のレベルは" + (TargetValue + 1) + "以上達する。";
                        break;
                }
                break;
            // The remaining types append to the prefix; the value is a float, so a whole number
            // prints without decimals, for example 10 gives "10 Pattern(s) Cleared.".
            case ChallengeDate.TargetType.ClearSongs:
                switch (GameDate.Language)
                {
                    default:
                        MessageContect += TargetValue.ToString() + " Pattern(s) Cleared.";
                        break;
                    case SystemLanguage.Taiwanese:
                    case SystemLanguage.ChineseTraditional:
                        MessageContect += TargetValue.ToString() + "個譜面 Cleared 。";
                        break;
                    case SystemLanguage.ChineseSimplified:
                        MessageContect += TargetValue.ToString() + "个谱面 Cleared 。";
                        break;
                    case SystemLanguage.Japanese:
                        MessageContect += TargetValue + "個の譜面をクリアする。";
                        break;
                }
                break;
            case ChallengeDate.TargetType.FullComboSongs:
                switch (GameDate.Language)
                {
                    default:
                        MessageContect += TargetValue.ToString() + " Full Combo(s).";
                        break;
                    case SystemLanguage.Taiwanese:
                    case SystemLanguage.ChineseTraditional:
                        MessageContect += TargetValue.ToString() + "個譜面 FullCombo。";
                        break;
                    case SystemLanguage.ChineseSimplified:
                        MessageContect += TargetValue.ToString() + "个谱面 FullCombo。";
                        break;
                    case SystemLanguage.Japanese:
                        MessageContect += TargetValue + "個の譜面をFullCombo達成する。";
                        break;
                }
                break;
            case ChallengeDate.TargetType.Perfect:
                switch (GameDate.Language)
                {
                    default:
                        MessageContect += "Perfect over " + TargetValue + " times.";
                        break;
                    case SystemLanguage.Taiwanese:
                    case SystemLanguage.ChineseTraditional:
                        MessageContect += "達成Perfect " + TargetValue + " 以上。";
                        break;
                    case SystemLanguage.ChineseSimplified:
                        MessageContect += "达成Perfect " + TargetValue + " 以上。";
                        break;
                    case SystemLanguage.Japanese:
                        MessageContect += "Perfect " + TargetValue + " 以上を達成する。";
                        break;
                }
                break;
            case ChallengeDate.TargetType.Combo:
                switch (GameDate.Language)
                {
                    default:
                        MessageContect += "Combo over " + TargetValue + " times.";
                        break;
                    case SystemLanguage.Taiwanese:
                    case SystemLanguage.ChineseTraditional:
                        MessageContect += "達成Combo " + TargetValue + " 以上。";
                        break;
                    case SystemLanguage.ChineseSimplified:
                        MessageContect += "达成Combo " + TargetValue + " 以上。";
                        break;
                    case SystemLanguage.Japanese:
                        MessageContect += "Combo " + TargetValue + " 以上を達成する。";
                        break;
                }
                break;
            // The percentage types print the raw value followed by a percent sign, so 80 reads
            // "Perfect over 80 %." in English.
            case ChallengeDate.TargetType.PerfectPer:
                switch (GameDate.Language)
                {
                    default:
                        MessageContect += "Perfect over " + TargetValue + " %.";
                        break;
                    case SystemLanguage.Taiwanese:
                    case SystemLanguage.ChineseTraditional:
                        MessageContect += "達成Perfect " + TargetValue + "% 以上。";
                        break;
                    case SystemLanguage.ChineseSimplified:
                        MessageContect += "达成Perfect " + TargetValue + "% 以上。";
                        break;
                    case SystemLanguage.Japanese:
                        MessageContect += "Perfect " + TargetValue + "% 以上を達成する。";
                        break;
                }
                break;
            case ChallengeDate.TargetType.ComboPer:
                switch (GameDate.Language)
                {
                    default:
                        MessageContect += "Combo over " + TargetValue + " %.";
                        break;
                    case SystemLanguage.Taiwanese:
                    case SystemLanguage.ChineseTraditional:
                        MessageContect += "達成Combo " + TargetValue + "% 以上。";
                        break;
                    case SystemLanguage.ChineseSimplified:
                        MessageContect += "达成Combo " + TargetValue + "% 以上。";
                        break;
                    case SystemLanguage.Japanese:
                        MessageContect += "Combo " + TargetValue + "% 以上を達成する。";
                        break;
                }
                break;
            case ChallengeDate.TargetType.CompletePer:
                switch (GameDate.Language)
                {
                    default:
                        MessageContect += "Complete over " + TargetValue + " %.";
                        break;
                    case SystemLanguage.Taiwanese:
                    case SystemLanguage.ChineseTraditional:
                        MessageContect += "達成Complete " + TargetValue + "% 以上。";
                        break;
                    case SystemLanguage.ChineseSimplified:
                        MessageContect += "达成Complete " + TargetValue + "% 以上。";
                        break;
                    case SystemLanguage.Japanese:
                        MessageContect += "Complete " + TargetValue + "% 以上を達成する。";
                        break;
                }
                break;
        }

        return MessageContect;

    }

    /// <summary>
    /// Ignored until SkipTime has passed since the last show, and also once a close has started.
    /// MessageSkip is called right away, without waiting for the close animation.
    /// </summary>
    private void messageSkip(int index, GameObject bnt)
    {
        if (SkipTimer >= SkipTime && show)
        {

            //關閉視窗
            StartCoroutine("OffMessage");

            if (MessageSkip != null) MessageSkip(EventID);

        }
    }


    /// <summary>
    /// Clears show first so further taps are ignored, then flattens the box vertically with a 0.5 s
    /// scale tween and deactivates it after 0.3 s, before the tween ends.
    /// </summary>
    public IEnumerator OffMessage()
    {
        show = false;
        iTween.ScaleTo(ResultBox, new Vector3(2.5f, 0.0001f, 1.0f), 0.5f);
        yield return new WaitForSeconds(0.3f);
        ResultBox.SetActive(false);
    }
}
