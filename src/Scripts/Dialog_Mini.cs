/*
 * Shows a short text message in a pop-up box that scales open, widens its text area to fit the
 * message, and later scales shut while its background fades. Each Show method is a coroutine that
 * sets MyStatus to DialogIn, cancels a pending close, opens the box, resizes the text through
 * DialogSizeSet, and sets Show after ShowTime seconds. They differ afterwards: closing on their
 * own, closing optionally and then calling ToComboMessage, or leaving the close to another caller.
 * Subclasses read MyStatus to decide whether a click may close the box.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class Dialog_Mini : MonoBehaviour {
    /// <summary>
    /// DialogIn while opening and during ShowTime, Show once that wait ends, Closing during
    /// OffMessage, Close once the box is hidden.
    /// </summary>
    public enum Status {
        DialogIn,
        Show,
        Closing,
        Close
    }

    public enum Direction{
        Right,
        Left
    }

    public GameObject DialogBox;
    public Image UI_DialogBG;
    public Text UI_Text;
    public int EventId;
    public delegate void ComboMessageEvent(int vDialogId);
    /// <summary>
    /// Called with the dialog ID at the end of ShowMessage; when null, nothing is told.
    /// </summary>
    public ComboMessageEvent ToComboMessage;
    public delegate void OnBntEvent(int index, GameObject bnt);
    public OnBntEvent OnBntMouseDown;
    public Direction DialogDirection;
    protected bool ComboMessage = false;
    /// <summary>
    /// Colour OffMessage fades the background to; its alpha is 0, so the background ends
    /// transparent.
    /// </summary>
    public Color BGColorForm = new Color(0.06f, 0.06f, 0.06f, 0);

    public Status MyStatus = Status.Close;

    // Use this for initialization
    void Start() {
        MyStatus = Status.Close;
    }

    #region Use Function
    /// <summary>
    /// Must be run with StartCoroutine; after ShowTime seconds it starts OffMessage itself.
    /// </summary>
    public IEnumerator ShowMessage_AutoClose(string message, float ShowTime) {
        
        MyStatus = Status.DialogIn;
        // Stops a close left running from an earlier message so it cannot hide this one midway;
        // the string form matches because OffMessage is started by name in these classes.
        StopCoroutine("OffMessage");
        DialogBox.SetActive(true);
        iTween.ScaleTo(DialogBox, new Vector3(1, 1, 1), 0.5f);
        DialogSizeSet(message);
        UI_Text.gameObject.SetActive(true);
        UI_Text.text = message;
        yield return new WaitForSeconds(ShowTime);
        MyStatus = Status.Show;
        StartCoroutine("OffMessage");
    }

    /// <summary>
    /// With Close true, closing starts after ShowTime and ToComboMessage fires at once; with false,
    /// the box stays open and it fires 0.5 seconds later.
    /// </summary>
    public IEnumerator ShowMessage(int vDialogID, string message, float ShowTime, bool Close) {
        MyStatus = Status.DialogIn;
        StopCoroutine("OffMessage");
        DialogBox.SetActive(true);
        iTween.ScaleTo(DialogBox, new Vector3(1, 1, 1), 0.5f);
        DialogSizeSet(message);
        UI_Text.gameObject.SetActive(true);
        UI_Text.text = message;
        yield return new WaitForSeconds(ShowTime);
        MyStatus = Status.Show;
        if (Close) {
            StartCoroutine("OffMessage");
        } else {
            yield return new WaitForSeconds(0.5f);
        }
        OnComboMessage(vDialogID);
    }

    /// <summary>
    /// Leaves the box open; another caller must start OffMessage.
    /// </summary>
    public IEnumerator ShowMessage_ClickClose(string message, float ShowTime) {
        MyStatus = Status.DialogIn;
        StopCoroutine("OffMessage");
        DialogBox.SetActive(true);
        iTween.ScaleTo(DialogBox, new Vector3(1, 1, 1), 0.5f);
        DialogSizeSet(message);
        UI_Text.gameObject.SetActive(true);
        UI_Text.text = message;
        yield return new WaitForSeconds(ShowTime);
        MyStatus = Status.Show;
    }
    public virtual IEnumerator OffMessage() {
        MyStatus = Status.Closing;
        // Stops running tweens first so the closing tweens do not fight an unfinished opening or
        // resize.
        iTween.Stop(DialogBox);
        iTween.Stop(UI_Text.gameObject);
        iTween.Stop(UI_DialogBG.gameObject);
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(DialogBox, new Vector3(1, 0, 1), 0.4f);
        UI_DialogBG.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Image,BGColorForm, 0.4f);
        yield return new WaitForSeconds(0.4f);
        MyStatus = Status.Close;
        DialogBox.SetActive(false);
    }

    protected void OnComboMessage(int vDialogID) {
        if (ToComboMessage != null) {
            ToComboMessage(vDialogID);
        }
    }
    #endregion
    #region Inner Function
    /// <summary>
    /// Tweens the text width over 0.3 seconds from its current width to a size picked by weighted
    /// length: 'hello' weighs 5, under 17, so it is centred at 400; 20 CJK characters weigh 40,
    /// giving left alignment at 700.
    /// </summary>
    protected void DialogSizeSet(string text) {
        int TextCount = TextLength(text);
        if (TextCount < 17) {
            UI_Text.alignment = TextAnchor.MiddleCenter;
            // iTween calls TextWidthSet by name on this object each step, so renaming that method
            // breaks the resize.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", UI_Text.GetComponent<RectTransform>().sizeDelta.x , "to", 400, "easetype", iTween.EaseType.linear, "time", 0.3f, "onupdate", "TextWidthSet"));
        } else if (TextCount < 30) {
            UI_Text.alignment = TextAnchor.MiddleLeft;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", UI_Text.GetComponent<RectTransform>().sizeDelta.x, "to", 500, "easetype", iTween.EaseType.linear, "time", 0.3f, "onupdate", "TextWidthSet"));
        } else if (TextCount < 40) {
            UI_Text.alignment = TextAnchor.MiddleLeft;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", UI_Text.GetComponent<RectTransform>().sizeDelta.x, "to", 600, "easetype", iTween.EaseType.linear, "time", 0.3f, "onupdate", "TextWidthSet"));
        } else if (TextCount < 48) {
            UI_Text.alignment = TextAnchor.MiddleLeft;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", UI_Text.GetComponent<RectTransform>().sizeDelta.x, "to", 700, "easetype", iTween.EaseType.linear, "time", 0.3f, "onupdate", "TextWidthSet"));
        } else if (TextCount < 52) {
            UI_Text.alignment = TextAnchor.MiddleLeft;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", UI_Text.GetComponent<RectTransform>().sizeDelta.x, "to", 750, "easetype", iTween.EaseType.linear, "time", 0.3f, "onupdate", "TextWidthSet"));
        } else {
            UI_Text.alignment = TextAnchor.MiddleLeft;
            iTween.ValueTo(this.gameObject, iTween.Hash("from", UI_Text.GetComponent<RectTransform>().sizeDelta.x, "to", 800, "easetype", iTween.EaseType.linear, "time", 0.3f, "onupdate", "TextWidthSet"));
        }
    }

    private void DialogBGWidthSet(float V) {
        UI_DialogBG.GetComponent<RectTransform>().sizeDelta = new Vector2(V, UI_DialogBG.GetComponent<RectTransform>().sizeDelta.y);
    }
    private void TextWidthSet(float V) {
        UI_Text.GetComponent<RectTransform>().sizeDelta = new Vector2(V, UI_Text.GetComponent<RectTransform>().sizeDelta.y);
    }
    /// <summary>
    /// 以中文字長度計算文字串的長度
    /// </summary>
    /// <param name="text">字串</param>
    protected int TextLength(string text) {
        // Lowercase ASCII letters, digits and non-word characters count 1; others, including
        // uppercase letters and CJK characters, count 2, so 'ab中' gives 4.
        System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"^[a-z0-9\W]$");
        int value = 0;
        for (int i = 0; i < text.Length; i++) {
            if (rex.IsMatch(text.Substring(i, 1))) {
                value += 1;
            } else {
                value += 2;
            }
        }
        return value;
    }
    #endregion
}
