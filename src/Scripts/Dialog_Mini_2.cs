/*
 * Extends the pop-up message with a role icon chosen by index and a text fade-in, and closes the
 * box when it is clicked once fully shown, reporting the click through OnBntMouseDown.
 */
using UnityEngine;
using System.Collections;

public class Dialog_Mini_2 : Dialog_Mini {
    public GameObject RoleIcon;
    public Texture2D[] Icon;
    // Use this for initialization
    void Start() {
        MyStatus = Status.Close;
    }

    #region Use Function
    public IEnumerator ShowMessage_ClickClose(int vRoleID, string message, float ShowTime) {
        MyStatus = Status.DialogIn;
        StopCoroutine("OffMessage");
        DialogBox.SetActive(true);
        iTween.ScaleTo(DialogBox, new Vector3(1, 1, 1), 0.5f);
        DialogSizeSet(message);
        RoleIcon.SetActive(true);
        // vRoleID indexes Icon directly; a value outside the array throws.
        RoleIcon.GetComponent<Renderer>().material.mainTexture = Icon[vRoleID];
        RoleIcon.GetComponent<Tool_iTweenSet>().ColorSet();
        UI_Text.gameObject.SetActive(true);
        iTween.ColorTo(UI_Text.gameObject, new Color(1, 1, 1, 1), 0.5f);
        UI_Text.text = message;
        yield return new WaitForSeconds(ShowTime);
        MyStatus = Status.Show;
    }

    /// <summary>
    /// Adds fading the text and icon, and hiding RoleIcon, to the base closing; the base Show
    /// methods start it by name, reaching this override.
    /// </summary>
    public override IEnumerator OffMessage() {
        MyStatus = Status.Closing;
        iTween.Stop(DialogBox);
        iTween.Stop(UI_Text.gameObject);
        iTween.Stop(UI_DialogBG.gameObject);
        iTween.Stop(RoleIcon);
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(DialogBox, new Vector3(1, 0, 1), 0.4f);
        iTween.ColorTo(UI_Text.gameObject, new Color(1, 1, 1, 0), 0.4f);
        RoleIcon.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh, new Color(1, 1, 1, 0), 0.4f);
        UI_DialogBG.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Image, BGColorForm, 0.4f);
        yield return new WaitForSeconds(0.4f);
        MyStatus = Status.Close;
        DialogBox.SetActive(false);
        RoleIcon.SetActive(false);
    }
    #endregion
    #region Control Function
    /// <summary>
    /// Clicks while opening, closing or closed, or with no listener, are ignored; otherwise closing
    /// starts before the listener gets EventId and this object.
    /// </summary>
    void OnMouseDown() {
        if (OnBntMouseDown != null && MyStatus == Status.Show) {
            StartCoroutine("OffMessage");
            OnBntMouseDown(EventId, this.gameObject);
        }
    }
    #endregion
     
}
