/*
 * Drives a pop-up panel that shows either a line of text or one reward layout (gem, crystal, slot,
 * life, score, bottle, elf) and closes it when the player taps. Every Show method runs the same
 * steps. BeginShow bumps a serial and drops any pending close callback, then the skip timer and
 * flags are reset and a running OffMessage is stopped. The panel is then tweened open from its
 * collapsed height, only the widgets for that layout are switched on, and BG's tween is halted and
 * its color reapplied through Tool_iTweenSet. Taps on UI_BlackFrame reach messageSkip, which
 * starts OffMessage once SkipTime has passed and then hands control back either through the
 * one-shot CloseCallback or through the MessageSkip delegate with EventID. The timed ShowMessage
 * overload closes itself after its delay, but only if no newer show has started, which it checks
 * against the serial.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Message_Reward : MonoBehaviour {
    /// <summary>
    /// Signature of the dismissal handler; messageSkip passes it the EventID of the panel being
    /// closed.
    /// </summary>
    public delegate void MessageEnd(int eventID);
    public GameObject BG;
    /// <summary>
    /// BG's scale as read in Start; the Show methods put BG back to this value, so Start must have
    /// run before the first show.
    /// </summary>
    private Vector3 BGOrgScale;
    public GameObject RewardMessageBox;
    public Text Message;
    public GameObject RewardMessage;
    public GameObject Gem;
    public GameObject Crystal;
    public GameObject Slot_G;
    public GameObject Slot_N;
    public GameObject Life;
    public UINumber Reward_Number;
    public Text RewardTip;
    public Image BottleLvUPIcon;
    public Sprite[] C1_BottleSprite;
    public Image ElfIcon;
    public Sprite[] C1_ElfTexture;
    public UINumber ElfEXP_Number;
    public GameObject ElfLvUp;
    public Text ElfMessage;
    public UINumber TotalScore_Number;
    public Text BottleExp;
    public UIBtn UI_BlackFrame;
    /// <summary>
    /// Color BG fades to when the panel closes; alpha 0 makes the fade end fully transparent.
    /// </summary>
    public Color BGColorForm = new Color(0.06f, 0.06f, 0.06f, 0);
    /// <summary>
    /// Id handed to MessageSkip on dismissal; the callback overload of ShowMessage sets it to 0.
    /// </summary>
    public int EventID;
    public MessageEnd MessageSkip;
    /// <summary>
    /// Seconds after a show during which taps are ignored; Update counts SkipTimer up to this
    /// value.
    /// </summary>
    public float SkipTime = 0.3f;
    private float SkipTimer;
    /// <summary>
    /// One-shot action run on dismissal instead of MessageSkip; BeginShow clears it, and
    /// messageSkip clears it after running it.
    /// </summary>
    private System.Action CloseCallback;
    /// <summary>
    /// Incremented by every show so a timed close can tell whether a newer show has replaced its
    /// panel.
    /// </summary>
    private int showSerial;

    #region MessageClass

    /// <summary>
    /// Layout selector for MessageBoxSet; Message picks the text view, and every other value picks
    /// the reward view.
    /// </summary>
    private enum MessageType { Message, Gem, Crystal, Slot_G, Slot_N, BottleLvUP, ElfLvUp, ElfEXP, ElfMessage, TotalScore, AddLife };

    #endregion
    #region UnityEvent

    void Awake() {

        // Starts collapsed vertically, so the first ScaleTo to (1,1,1) in a Show method looks like
        // the panel opening.
        transform.localScale = new Vector3(1, 0.0001f, 1);

    }
    void Start() {

        // Every tap on the black frame goes to messageSkip, which decides whether that tap closes
        // the panel.
        UI_BlackFrame.OnBntMouseDown += messageSkip;

        // Width over height. For example, 1920x1080 gives 1.78, which passes the first test and
        // scales the box to 1.15, while 1024x768 gives 1.33 and keeps scale 1.
        float mWidth = (float)Screen.width / (float)Screen.height;

        if (mWidth > 1.7f) {
            RewardMessageBox.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
        }
        else if (mWidth > 1.55f) {
            RewardMessageBox.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        }
        else if (mWidth > 1.4f) {
            RewardMessageBox.transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        }
        else {
            RewardMessageBox.transform.localScale = new Vector3(1, 1, 1);
        }

        // Captured once because ShowTotalScore stretches BG, and the later shows need the
        // unstretched scale to undo that.
        BGOrgScale = BG.transform.localScale;

    }
    void Update() {

        // Stops counting at SkipTime. Each show resets SkipTimer to 0, so by default messageSkip
        // refuses taps for the first 0.3 s.
        if (SkipTimer < SkipTime)
            SkipTimer += Time.deltaTime;

    }

    #endregion
    #region public function

    /// <summary>
    /// True while the panel is meant to be open; messageSkip only closes it when this is set, and
    /// OffMessage clears it.
    /// </summary>
    bool show = false;
    /// <summary>
    /// Set only by ShowMessage_NoSkip; it blocks tap dismissal, so the panel stays up until
    /// something else starts OffMessage.
    /// </summary>
    private bool NoSkip = false;
    /// <summary>
    /// Opens the text view with the given message; eventID is what MessageSkip receives when the
    /// player dismisses it.
    /// </summary>
    public void ShowMessage(int eventID, string message) {
        // BeginShow must run first because it discards any callback left over from an earlier
        // show.
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        // Cancels a close still waiting to deactivate RewardMessageBox, which would otherwise hide
        // this new panel 0.4 s later. Stopping by name works because OffMessage is always started
        // by name.
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        // Grows from the collapsed scale (set by Awake or by OffMessage) back to full size over
        // half a second.
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(false);
        Message.gameObject.SetActive(true);
        Message.text = message;

        // Halts BG's fade from a previous close before its scale and color are reset, so the old
        // tween cannot overwrite them.
        iTween.Stop(BG);        
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    /// <summary>
    /// Callback variant. The callback is stored after BeginShow because BeginShow clears it. On a
    /// tap it runs in place of MessageSkip, and EventID is 0.
    /// </summary>
    public void ShowMessage(string message, System.Action Callback) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = 0;
        CloseCallback = Callback;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(false);
        Message.gameObject.SetActive(true);
        Message.text = message;

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    /// <summary>
    /// Same text view, but taps never close it; the caller has to start OffMessage to dismiss it.
    /// </summary>
    public void ShowMessage_NoSkip(int eventID, string message) {
        BeginShow();
        NoSkip = true;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(false);
        Message.gameObject.SetActive(true);
        Message.text = message;

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    /// <summary>
    /// Reopens the text view without touching Message.text or EventID, so it shows whatever text
    /// and id the previous call left.
    /// </summary>
    public void ShowMessage() {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(false);
        Message.gameObject.SetActive(true);

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    /// <summary>
    /// Coroutine, so it only runs when passed to StartCoroutine. It shows the text, waits ShowTime
    /// seconds, then closes unless another show has begun.
    /// </summary>
    public IEnumerator ShowMessage(string message, float ShowTime) {
        BeginShow();
        // For example, if serial 5 is captured here and ShowGetGem runs during the wait,
        // showSerial becomes 6, the check below fails, and the gem panel stays up.
        int serial = showSerial;
        NoSkip = false;

        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(false);
        Message.gameObject.SetActive(true);
        Message.text = message;

        iTween.Stop(BG);
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
        yield return new WaitForSeconds(ShowTime);
        if (serial == showSerial)
            StartCoroutine("OffMessage");
    }
    /// <summary>
    /// Reward view with only the gem icon on and GemVaule in Reward_Number. The crystal, slot,
    /// slot_N and life methods below follow the same pattern and differ only in which icon is
    /// switched on.
    /// </summary>
    public void ShowGetGem(int eventID, string GemVaule) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        Gem.SetActive(true);
        Crystal.SetActive(false);
        Slot_G.SetActive(false);
        Slot_N.SetActive(false);
        Life.SetActive(false);

        Reward_Number.gameObject.SetActive(true);
        Reward_Number.SetNumber(GemVaule);

        RewardTip.gameObject.SetActive(false);

        // These widgets are hidden through their parent objects, so the whole group each one sits
        // in is switched off together.
        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    public void ShowGetCrystal(int eventID, string CrystalVaule) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        Gem.SetActive(false);
        Crystal.SetActive(true);
        Slot_G.SetActive(false);
        Slot_N.SetActive(false);
        Life.SetActive(false);

        Reward_Number.gameObject.SetActive(true);
        Reward_Number.SetNumber(CrystalVaule);

        RewardTip.gameObject.SetActive(false);

        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    public void ShowGetSlot(int eventID, string SlotVaule) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        Gem.SetActive(false);
        Crystal.SetActive(false);
        Slot_G.SetActive(true);
        Slot_N.SetActive(false);
        Life.SetActive(false);

        Reward_Number.gameObject.SetActive(true);
        Reward_Number.SetNumber(SlotVaule);

        RewardTip.gameObject.SetActive(false);

        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    public void ShowGetSlot_N(int eventID, string SlotVaule) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        Gem.SetActive(false);
        Crystal.SetActive(false);
        Slot_G.SetActive(false);
        Slot_N.SetActive(true);
        Life.SetActive(false);

        Reward_Number.gameObject.SetActive(true);
        Reward_Number.SetNumber(SlotVaule);

        RewardTip.gameObject.SetActive(false);

        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    public void ShowGetLife(int eventID, string GetVaule) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        Gem.SetActive(false);
        Crystal.SetActive(false);
        Slot_G.SetActive(false);
        Slot_N.SetActive(false);
        Life.SetActive(true);

        Reward_Number.gameObject.SetActive(true);
        Reward_Number.SetNumber(GetVaule);

        RewardTip.gameObject.SetActive(false);

        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    /// <summary>
    /// Score layout: GeneralRewardOff clears the icons and the reward number, and only the score
    /// group is shown.
    /// </summary>
    public void ShowTotalScore(int eventID, string ScoreVaule) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        GeneralRewardOff();

        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(true);
        TotalScore_Number.SetNumber(ScoreVaule);

        iTween.Stop(BG);
        // BG is made 5 units taller than BGOrgScale for this layout; the next non-score show
        // restores the captured scale.
        BG.transform.localScale = BGOrgScale + new Vector3(0, 5, 0);
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    /// <summary>
    /// Bottle layout. The sprite comes from GameDate.Stage only when the chapter is 1; for any
    /// other chapter the icon keeps whatever sprite it last had.
    /// </summary>
    public void ShowBottleLvUp(int eventID) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        GeneralRewardOff();

        ElfIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);
        BottleLvUPIcon.transform.parent.gameObject.SetActive(true);
        switch (GameDate.chapter) {
            case 1:
                // Stage indexes the array directly, so it must be below C1_BottleSprite.Length.
                BottleLvUPIcon.sprite = C1_BottleSprite[GameDate.Stage];
                break;
        }

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    public void ShowBottleExp(int eventID, string ExpVaule) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        GeneralRewardOff();

        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(true);
        // The experience value is written as plain text, with no UINumber formatting.
        BottleExp.text = ExpVaule;

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    /// <summary>
    /// Elf EXP layout. The icon is chosen by Stage when the chapter is 1, and the number shown is
    /// "+" followed by GameDate.BonusVaule.
    /// </summary>
    public void ShowElfEXP(int eventID, string EXPVaule) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        GeneralRewardOff();

        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(true);
        // The icon sits at x -20 in the EXP and level-up layouts and at -30 in the message layout.
        ElfIcon.transform.localPosition = new Vector3(-20, 0, 0);
        switch (GameDate.chapter) {
            case 1:
                ElfIcon.sprite = C1_ElfTexture[GameDate.Stage];
                break;
        }
        ElfLvUp.SetActive(false);
        ElfMessage.gameObject.SetActive(false);
        ElfEXP_Number.transform.parent.gameObject.SetActive(true);
        // For example, a BonusVaule of 15 displays "+15".
        ElfEXP_Number.SetNumber("+" + GameDate.BonusVaule);

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    /// <summary>
    /// Elf level-up layout: the level-up marker is on, and the EXP number and the message text are
    /// off.
    /// </summary>
    public void ShowElfLvUp(int eventID) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        GeneralRewardOff();

        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(true);
        ElfIcon.transform.localPosition = new Vector3(-20, 0, 0);
        switch (GameDate.chapter) {
            case 1:
                ElfIcon.sprite = C1_ElfTexture[GameDate.Stage];
                break;
        }
        ElfLvUp.SetActive(true);
        ElfEXP_Number.transform.parent.gameObject.SetActive(false);
        ElfMessage.gameObject.SetActive(false);

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }
    /// <summary>
    /// Elf message layout. The sprite is picked by ElfID rather than Stage, so the caller chooses
    /// which elf is shown; ElfID must be a valid index into C1_ElfTexture.
    /// </summary>
    public void ShowElfMessage(int eventID, int ElfID, string vElfMessage) {
        BeginShow();
        NoSkip = false;
        show = true;
        SkipTimer = 0;
        StopCoroutine("OffMessage");

        EventID = eventID;
        RewardMessageBox.SetActive(true);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        RewardMessage.SetActive(true);
        Message.gameObject.SetActive(false);

        GeneralRewardOff();

        BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
        TotalScore_Number.transform.parent.gameObject.SetActive(false);
        BottleExp.transform.parent.gameObject.SetActive(false);
        ElfIcon.transform.parent.gameObject.SetActive(true);
        ElfIcon.transform.localPosition = new Vector3(-30, 0, 0);
        switch (GameDate.chapter) {
            case 1:
                ElfIcon.sprite = C1_ElfTexture[ElfID];
                break;
        }
        ElfLvUp.SetActive(false);
        ElfEXP_Number.transform.parent.gameObject.SetActive(false);
        ElfMessage.gameObject.SetActive(true);
        ElfMessage.text = vElfMessage;

        iTween.Stop(BG);
        BG.transform.localScale = BGOrgScale;
        BG.GetComponent<Tool_iTweenSet>().ColorSet();
    }

    #endregion
    #region Function

    /// <summary>
    /// Shared first step of every show.
    /// </summary>
    private void BeginShow() {
        showSerial++;
        // Clearing the callback here ties it to the show that set it, so a later show of another
        // kind will not run it on dismissal.
        CloseCallback = null;
    }

    /// <summary>
    /// Hides the five reward icons, the reward number and the tip. The grouped widgets (bottle,
    /// elf, score, bottle EXP) are left for each caller to set.
    /// </summary>
    private void GeneralRewardOff() {

        Gem.SetActive(false);
        Crystal.SetActive(false);
        Slot_G.SetActive(false);
        Slot_N.SetActive(false);
        Life.SetActive(false);

        Reward_Number.gameObject.SetActive(false);
        RewardTip.gameObject.SetActive(false);
    }

    #endregion
    #region MessageBox

    /// <summary>
    /// Works in two passes: the first switch decides which groups are visible, and the second fills
    /// in the chosen one. For example, with Crystal, pass one turns all four icons off and the
    /// number on, and pass two turns Crystal on and writes Vaule. Message and AddLife match no
    /// case, so only the view toggle above applies to them.
    /// </summary>
    private void MessageBoxSet(MessageType MyMessageType, int ID, string Vaule) {

        if (MyMessageType == MessageType.Message) {

            RewardMessage.SetActive(false);
            Message.gameObject.SetActive(true);
        }
        else {

            RewardMessage.SetActive(true);
            Message.gameObject.SetActive(false);
        }

        switch (MyMessageType) {
            case MessageType.Gem:
            case MessageType.Crystal:
            case MessageType.Slot_G:
            case MessageType.Slot_N:

                // All icons are cleared here so the second switch can turn on exactly one.
                Gem.SetActive(false);
                Crystal.SetActive(false);
                Slot_G.SetActive(false);
                Slot_N.SetActive(false);
                Reward_Number.gameObject.SetActive(true);

                BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
                ElfIcon.transform.parent.gameObject.SetActive(false);
                TotalScore_Number.transform.parent.gameObject.SetActive(false);

                break;

            case MessageType.BottleLvUP:

                Gem.SetActive(false);
                Crystal.SetActive(false);
                Slot_G.SetActive(false);
                Slot_N.SetActive(false);
                Reward_Number.gameObject.SetActive(false);

                BottleLvUPIcon.transform.parent.gameObject.SetActive(true);
                ElfIcon.transform.parent.gameObject.SetActive(false);
                TotalScore_Number.transform.parent.gameObject.SetActive(false);

                break;

            case MessageType.ElfLvUp:
            case MessageType.ElfEXP:
            case MessageType.ElfMessage:

                Gem.SetActive(false);
                Crystal.SetActive(false);
                Slot_G.SetActive(false);
                Slot_N.SetActive(false);
                Reward_Number.gameObject.SetActive(false);

                BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
                ElfIcon.transform.parent.gameObject.SetActive(true);
                TotalScore_Number.transform.parent.gameObject.SetActive(false);

                break;

            case MessageType.TotalScore:

                Gem.SetActive(false);
                Crystal.SetActive(false);
                Slot_G.SetActive(false);
                Slot_N.SetActive(false);
                Reward_Number.gameObject.SetActive(false);

                BottleLvUPIcon.transform.parent.gameObject.SetActive(false);
                ElfIcon.transform.parent.gameObject.SetActive(false);
                TotalScore_Number.transform.parent.gameObject.SetActive(true);

                break;


        }

        switch (MyMessageType) {
            case MessageType.Crystal:
                Crystal.SetActive(true);
                Reward_Number.SetNumber(Vaule);
                break;

            case MessageType.Gem:
                Gem.SetActive(true);
                Reward_Number.SetNumber(Vaule);
                break;
            case MessageType.Slot_G:
                Slot_G.SetActive(true);
                Reward_Number.SetNumber(Vaule);
                break;
            case MessageType.Slot_N:
                Slot_N.SetActive(true);
                Reward_Number.SetNumber(Vaule);
                break;

            case MessageType.BottleLvUP:

                switch (GameDate.chapter) {
                    case 1:
                        BottleLvUPIcon.sprite = C1_BottleSprite[GameDate.Stage];
                        break;
                }

                break;
            case MessageType.ElfLvUp:

                ElfIcon.transform.localPosition = new Vector3(-20, 0, 0);
                switch (GameDate.chapter) {
                    case 1:
                        ElfIcon.sprite = C1_ElfTexture[GameDate.Stage];
                        break;
                }

                ElfLvUp.SetActive(true);
                ElfEXP_Number.transform.parent.gameObject.SetActive(false);
                ElfMessage.gameObject.SetActive(false);
                break;

            case MessageType.ElfEXP:

                ElfIcon.transform.localPosition = new Vector3(-20, 0, 0);
                switch (GameDate.chapter) {
                    case 1:
                        ElfIcon.sprite = C1_ElfTexture[GameDate.Stage];
                        break;
                }

                ElfLvUp.SetActive(false);
                ElfMessage.gameObject.SetActive(false);
                ElfEXP_Number.transform.parent.gameObject.SetActive(true);
                ElfEXP_Number.SetNumber("+" + GameDate.BonusVaule);
                break;

            case MessageType.ElfMessage:

                ElfIcon.transform.localPosition = new Vector3(-30, 0, 0);
                switch (GameDate.chapter) {
                    case 1:
                        // ID picks the sprite here, in the same way ElfID does in ShowElfMessage.
                        ElfIcon.sprite = C1_ElfTexture[ID];
                        break;
                }

                ElfLvUp.SetActive(false);
                ElfEXP_Number.transform.parent.gameObject.SetActive(false);
                ElfMessage.gameObject.SetActive(true);

                ElfMessage.text = Vaule;
                break;

            case MessageType.TotalScore:
                TotalScore_Number.transform.parent.gameObject.SetActive(true);
                TotalScore_Number.SetNumber(Vaule);
                break;
        }

    }

    #endregion
    #region cameraOff

    /// <summary>
    /// Collapses and fades only. show and NoSkip keep their values and RewardMessageBox stays
    /// active, so messageSkip can still accept a tap afterwards.
    /// </summary>
    public void OffMessage2() {

        iTween.ScaleTo(gameObject, new Vector3(1, 0.001f, 1), 0.4f);
        BG.GetComponent<Tool_iTweenSet>().ColorTo(BGColorForm, 0.4f);
    }
    /// <summary>
    /// Started by name so that StopCoroutine("OffMessage") in each show can cancel it.
    /// </summary>
    public IEnumerator OffMessage() {
        // Flags are cleared right away, so taps during the 0.4 s closing animation are ignored.
        NoSkip = false;
        show = false;
        iTween.ScaleTo(gameObject, new Vector3(1, 0.001f, 1), 0.4f);

        BG.GetComponent<Tool_iTweenSet>().ColorTo(BGColorForm, 0.4f);
        // The wait matches the tween length, so the box is deactivated only after it has visibly
        // collapsed.
        yield return new WaitForSeconds(0.4f);
        RewardMessageBox.SetActive(false);
    }

    #endregion
    #region UI

    private void messageSkip(int index, GameObject bnt) {

        // All three conditions must hold: the delay has elapsed, the panel is open, and it was not
        // opened as a no-skip panel.
        if (SkipTimer >= SkipTime && show && !NoSkip) {
            // The close starts before the callback runs, so a show started from the callback stops
            // this close before RewardMessageBox is deactivated.
            StartCoroutine("OffMessage");
            if (CloseCallback != null) {
                CloseCallback.Invoke();
                // Clearing it makes sure this callback runs at most once.
                CloseCallback = null;
            }
            else if (MessageSkip != null) {
                MessageSkip(EventID);
            }
        }

    }

    #endregion
}
