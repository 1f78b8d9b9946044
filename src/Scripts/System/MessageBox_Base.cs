/*
 * Shared open and close logic for OK/No/Cancel dialogs. Setting showMessageBox is the single
 * switch: true runs OpenMessageBox, and false starts the shrink-and-hide coroutine. Each
 * ShowMessageBox overload fills the text, EventID and remark visibility before opening. ResultOK,
 * ResultNo and ResultCancel close the box first, then pass the stored EventID to the matching
 * delegate; they ignore clicks while the box is closed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 訊息選單 (確定/取消) 的共用部分
/// </summary>
public class MessageBox_Base : MonoBehaviour
{
    public delegate void MessageResult(int eventID);
    public MessageResult MessageResultOK;
    public MessageResult MessageResultNo;
    public MessageResult MessageResultCancel;

    public GameObject MessageBox;
    public Text TitleText;
    public Text MessageText;
    public Text Remark;
    public UIBtn UIBnt_OK;
    public UIBtn UIBnt_Cancel;
    public UIBtn UI_BlackFrame;

    public bool ShowRemark = false;
    /// <summary>
    /// Overloads without an eventID keep the previous value, so a reused box passes the last ID it
    /// was given.
    /// </summary>
    public int EventID = 0;

    bool isOpen = false;
    //開啟或關閉選單
    public bool showMessageBox
    {
        get { return isOpen; }
        set
        {
            // isOpen changes before the animation starts, so clicks during the shrink are already
            // ignored.
            isOpen = value;
            if (value)
                OpenMessageBox();
            else
                StartCoroutine("CloseMessageBox_Base");
        }
    }

    protected virtual void OpenMessageBox()
    {
        // Stopping the close by name cancels a shrink in progress, so reopening during it isn't
        // undone 0.3 seconds later.
        StopCoroutine("CloseMessageBox_Base");
        MessageBox.SetActive(true);
        // ShowRemark is read here, which is why every overload sets it before setting
        // showMessageBox.
        Remark.gameObject.SetActive(ShowRemark);
        UI_BlackFrame.gameObject.SetActive(true);
        iTween.Stop(this.gameObject);
        iTween.ScaleTo(this.gameObject, new Vector3(1, 1, 1), 0.5f);
    }

    IEnumerator CloseMessageBox_Base()
    {
        iTween.Stop(this.gameObject);
        iTween.ScaleTo(this.gameObject, new Vector3(1, 0.0001f, 1), 0.3f);
        // The wait matches the 0.3-second shrink tween.
        yield return new WaitForSeconds(0.3f);
        MessageBox.SetActive(false);
        UI_BlackFrame.gameObject.SetActive(false);
    }

    public virtual void ShowMessageBox()
    {
        ShowRemark = false;
        showMessageBox = true;
    }

    public virtual void ShowMessageBox(string titletext, string messagetext)
    {
        TitleText.text = titletext;
        MessageText.text = messagetext;
        ShowRemark = false;
        showMessageBox = true;
    }

    public virtual void ShowMessageBox(int eventID)
    {
        EventID = eventID;
        ShowRemark = false;
        showMessageBox = true;
    }

    public virtual void ShowMessageBox(int eventID, string titletext, string messagetext)
    {
        TitleText.text = titletext;
        MessageText.text = messagetext;
        EventID = eventID;
        ShowRemark = false;
        showMessageBox = true;
    }

    public virtual void ShowMessageBox(int eventID, string titletext, string messagetext, string remark)
    {
        TitleText.text = titletext;
        MessageText.text = messagetext;
        EventID = eventID;
        Remark.text = remark;
        ShowRemark = true;
        showMessageBox = true;
    }

    //確定
    public void ResultOK(int index, GameObject bnt)
    {
        if (!isOpen)
            return;
        // Closing comes before the callback, so a callback that reopens the box cancels this
        // close.
        showMessageBox = false;
        if (MessageResultOK != null)
            MessageResultOK(EventID);
    }

    //否
    public void ResultNo(int index, GameObject bnt)
    {
        if (!isOpen)
            return;
        showMessageBox = false;
        if (MessageResultNo != null)
            MessageResultNo(EventID);
    }

    //取消 (點選外框)
    public void ResultCancel(int index, GameObject bnt)
    {
        if (!isOpen)
            return;
        showMessageBox = false;
        if (MessageResultCancel != null)
            MessageResultCancel(EventID);
    }
}
