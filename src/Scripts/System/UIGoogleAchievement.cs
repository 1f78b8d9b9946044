/*
 * A menu that opens by scaling up from a tween and closes by flattening to almost zero height,
 * then hiding itself and its black backdrop. Start subscribes the backdrop and the three buttons
 * to their handlers. isOpen guards every handler, so clicks do nothing while the menu is closed or
 * closing. The achievement and leaderboard buttons go through SocietySystem and sign in first when
 * there is no connection.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 成就/排行榜 選單 (Google Play / Game Center)
/// </summary>
public class UIGoogleAchievement : MonoBehaviour
{
    public GameObject MessageBox;
    public UIBtn UI_BlackFrame;
    public UIBtn UIBnt_Close;
    public UIBtn UIBnt_Achievement;
    public UIBtn UIBnt_Leaderboard;

    /// 關閉選單之時的事件委派
    public delegate void CloseEvent();
    public CloseEvent UIClose;

    /// <summary>
    /// Set only by ShowMessageBox and cleared by the first close click, so a second close click
    /// during the 0.3 s shrink neither restarts the coroutine nor raises UIClose again.
    /// </summary>
    bool isOpen = false;

    void Start()
    {
        UI_BlackFrame.OnBntMouseDown += OnBntMouseDown_Close;
        UIBnt_Close.OnBntMouseDown += OnBntMouseDown_Close;
        UIBnt_Achievement.OnBntMouseDown += OnBntMouseDown_Achievement;
        UIBnt_Leaderboard.OnBntMouseDown += OnBntMouseDown_Leaderboard;
    }

    //開啟選單
    public void ShowMessageBox()
    {
        isOpen = true;
        StopCoroutine("CloseMessageBox");
        MessageBox.SetActive(true);
        UI_BlackFrame.gameObject.SetActive(true);
        iTween.Stop(this.gameObject);
        iTween.ScaleTo(this.gameObject, new Vector3(1, 1, 1), 0.5f);
    }

    IEnumerator CloseMessageBox()
    {
        iTween.Stop(this.gameObject);
        iTween.ScaleTo(this.gameObject, new Vector3(1, 0.0001f, 1), 0.3f);
        yield return new WaitForSeconds(0.3f);
        MessageBox.SetActive(false);
        UI_BlackFrame.gameObject.SetActive(false);
    }

    void OnBntMouseDown_Close(int index, GameObject bnt)
    {
        if (!isOpen)
            return;
        isOpen = false;
        ComSEPlayer.Instance.Play_Click();
        StartCoroutine("CloseMessageBox");
        if (UIClose != null)
            UIClose();
    }

    //成就總覽 (未登入時先登入)
    void OnBntMouseDown_Achievement(int index, GameObject bnt)
    {
        if (!isOpen)
            return;
        ComSEPlayer.Instance.Play_Click();
        if (SocietySystem.isConnection)
        {
            SocietySystem.ShowAchievements();
        }
        else
        {
            // The list is shown only when the callback reports that sign-in succeeded; after a
            // refused sign-in nothing is shown.
            SocietySystem.Connection((bool ok) => { if (ok) SocietySystem.ShowAchievements(); });
        }
    }

    //排行榜 (未登入時先登入)
    void OnBntMouseDown_Leaderboard(int index, GameObject bnt)
    {
        if (!isOpen)
            return;
        ComSEPlayer.Instance.Play_Click();
        if (SocietySystem.isConnection)
        {
            SocietySystem.ShowLeaderboards();
        }
        else
        {
            SocietySystem.Connection((bool ok) => { if (ok) SocietySystem.ShowLeaderboards(); });
        }
    }
}
