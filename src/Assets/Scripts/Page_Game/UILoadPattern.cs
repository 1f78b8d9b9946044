/*
 * Opens and closes a menu by scaling it with iTween and toggling the box and a black backdrop. The
 * backdrop and close buttons only call the UIClose delegate, so the owner decides when to call
 * CloseMessageBox. isOpen makes a second close a no-op.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 讀取譜面選單：自製譜面清單、搜尋線上譜面、我的線上譜面
/// (三個選項按鈕在場景中連到編輯器的 OpenPatternListBox / OpenSearchPatternBox / OpenMyPatternBox)
/// </summary>
public class UILoadPattern : MonoBehaviour
{
    public GameObject MessageBox;
    public UIBtn UI_BlackFrame;
    public UIBtn UIBnt_Close;
    public Button UIBnt_PatternList;
    public Button UIBnt_SearchPattern;
    public Button UIBnt_MyPattern;

    /// 關閉選單之時的事件委派
    public delegate void CloseEvent();
    public CloseEvent UIClose;

    private bool isOpen = false;

    void Start()
    {
        UI_BlackFrame.OnBntMouseDown += OnBntMouseDown_Close;
        UIBnt_Close.OnBntMouseDown += OnBntMouseDown_Close;

        // A Y scale of 0.0001 starts the panel flat, and OpenMessageBox scales it up to 1.
        transform.localScale = new Vector3(1, 0.0001f, 1);
        MessageBox.SetActive(false);
        UI_BlackFrame.gameObject.SetActive(false);
    }

    //開啟選單
    public void OpenMessageBox()
    {
        isOpen = true;
        // Stopping the close by name works because it was started by name. Without this, a close
        // in progress would hide the reopened box after 0.4 seconds.
        StopCoroutine("CloseMessageBox_Base");
        MessageBox.SetActive(true);
        UI_BlackFrame.gameObject.SetActive(true);
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, new Vector3(1, 1, 1), 0.5f);
    }

    //關閉選單
    public void CloseMessageBox()
    {
        if (isOpen)
        {
            isOpen = false;
            StartCoroutine("CloseMessageBox_Base");
        }
    }

    IEnumerator CloseMessageBox_Base()
    {
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, new Vector3(1, 0.0001f, 1), 0.4f);
        // The wait matches the 0.4-second shrink tween.
        yield return new WaitForSeconds(0.4f);
        MessageBox.SetActive(false);
        UI_BlackFrame.gameObject.SetActive(false);
    }

    void OnBntMouseDown_Close(int index, GameObject bnt)
    {
        if (isOpen && UIClose != null)
        {
            UIClose();
        }
    }
}
