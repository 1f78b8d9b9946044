/*
 * Drives a settings panel that opens by growing its own GameObject's height with iTween and closes
 * by flattening it and then hiding MessageBox. Callers go through ShowMessageBox, which writes the
 * BPM text and then sets the showMessageBox property. The property opens or closes only when the
 * value changes. Opening also runs LockSet, which enables or greys out the BPM and gridline
 * controls from the current GameDate values. Start collapses the panel, picks the MessageBox scale
 * from the screen aspect ratio and fills the labels through DialogDate.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIAidePage : MonoBehaviour
{
    /// <summary>
    /// Acts only on a change: true while hidden opens, false while shown closes, and a repeated
    /// value just reassigns the flag. ShowUI is written after the call, so OpenMessageBox and
    /// CloseMessageBox still see the old state.
    /// </summary>
    public bool showMessageBox
    {
        get { return ShowUI; }
        set
        {
            if (value && !ShowUI)
            {
                OpenMessageBox();
            }
            else if (!value && ShowUI)
            {
                CloseMessageBox();
            }
            ShowUI = value;
        }
    }

    /// <summary>
    /// Backing flag for showMessageBox; it starts false, so the first true opens the panel.
    /// </summary>
    private bool ShowUI;
    public GameObject MessageBox;
    public UIBtn UIBnt_Close;
    public Text TitleText;
    public Text BPMTitleText;
    public Text BPMText;
    public UIBtn UIBnt_BPMSet;
    public Text GridlinesSet1Text;
    public UISwitchBtn GridlinesSetBtn1;
    public Text GridlinesAlignText;
    public Text BeatText;
    public UIBtn UIBnt_GridlinesAlign;
    public Text GridlinesAdjText;
    public UIBtn UIBnt_GridlinesAdj;
    public Text NoteTimeAdjText;
    public UIBtn UIBnt_NoteTimeAdj;

    private void Awake()
    {

    }

    private void LanguageSet()
    {
        // Loads the DialogDate texts on demand if nothing is loaded yet, so the labels can be
        // filled even when no other page has loaded them.
        if (DialogDate.ProcessDates.Count == 0) 
        {
            DialogDate.LoadAllDates();
        }
        TitleText.text = DialogDate.GetProcessDates(7, 0);
        BPMTitleText.text = DialogDate.GetProcessDates(7, 1);
        GridlinesSet1Text.text = DialogDate.GetProcessDates(7, 2);
        GridlinesAlignText.text = DialogDate.GetProcessDates(7, 4);
        GridlinesAdjText.text = DialogDate.GetProcessDates(7, 5);
        NoteTimeAdjText.text = DialogDate.GetProcessDates(7, 6);
    }

    private void Start () 
    {
        // Starts almost flat rather than at zero height, so the ScaleTo in OpenMessageBox_Base
        // grows the panel back to full height.
        transform.localScale = new Vector3(1, 0.0001f, 1);
        MessageBox.SetActive(false);

        // The float casts avoid integer division. For example, 1920x1080 gives 1.78 and a scale of
        // 1.2, while 1024x768 gives 1.33 and a scale of 1.5, so narrower screens get a larger box.
        float Scx = (float)Screen.width / (float)Screen.height;
        if (Scx > 1.7f)
        {
            MessageBox.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
        else if (Scx > 1.55f)
        {
            MessageBox.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }
        else if (Scx > 1.4f)
        {
            MessageBox.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
        }
        else
        {
            MessageBox.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }

        LanguageSet();
    }

    private void OpenMessageBox()
    {
        OpenMessageBox_Base();
    }
    private void CloseMessageBox()
    {
        // Started by name so that OpenMessageBox_Base can stop it with the same string.
        StartCoroutine("CloseMessageBox_Base");
    }

    private void OpenMessageBox_Base()
    {
        // Cancels a pending close so its delayed SetActive(false) cannot hide a box that has just
        // been reopened. iTween.Stop then drops any running shrink before the grow starts.
        StopCoroutine("CloseMessageBox_Base");
        MessageBox.SetActive(true);
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
        LockSet();
    }
    /// <summary>
    /// Flattens the panel over 0.4 s and waits the same 0.4 s before hiding MessageBox.
    /// </summary>
    private IEnumerator CloseMessageBox_Base() 
    {
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, new Vector3(1, 0.001f, 1), 0.4f);
        yield return new WaitForSeconds(0.4f);
        MessageBox.SetActive(false);
    }

    public void ShowMessageBox() 
    {
        // A BPM of 40 or less is shown as dashes instead of a number.
        if (GameDate.BPM > 40f)
        {
            BPMText.text = GameDate.BPM.ToString();
        }
        else
        {
            BPMText.text = "-----";
        }
        // Going through the property means an already open panel is not reopened, but its BPM text
        // is still refreshed.
        showMessageBox = true;
    }

    private void LockSet()
    {
        // The BPM set button is turned off whenever GameDate.UseBasicSong is set.
        if (GameDate.UseBasicSong)
        {
            UIBnt_BPMSet.UIOff_NoAction(1.0f);
        }
        else
        {
            UIBnt_BPMSet.UIOn_NoAction(1.0f);
        }

        // This check uses 30, not the 40 in ShowMessageBox, so a BPM of 35 enables the gridline
        // controls while BPMText shows dashes.
        if (GameDate.BPM > 30f)
        {
            Color Wtb = new Color(1f, 1f, 1f, 0.87f);

            GridlinesSet1Text.color = Wtb;
            GridlinesAlignText.color = Wtb;
            GridlinesAdjText.color = Wtb;

            GridlinesSetBtn1.UIOn();
            UIBnt_GridlinesAlign.UIOn();
            UIBnt_GridlinesAdj.UIOn_NoAction(1.0f);

            BeatText.color = new Color(0, 0, 0, 0.75f);
        }
        else
        {
            Color Gtb = new Color(0.5f, 0.5f, 0.5f, 0.5f);

            GridlinesSet1Text.color = Gtb;
            GridlinesAlignText.color = Gtb;
            GridlinesAdjText.color = Gtb;

            GridlinesSetBtn1.UIOff();
            UIBnt_GridlinesAlign.UIOff_NoAction(0.95f);
            UIBnt_GridlinesAdj.UIOff_NoAction(1.0f);

            BeatText.color = new Color(0, 0, 0, 0.7f);
        }
    }
}
