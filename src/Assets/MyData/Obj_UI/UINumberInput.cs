/*
 * Runs a numeric keypad dialog. ShowMessageBox loads a start value and an event ID, and can also
 * set a title, then opens the dialog. Keypad taps edit ValueText as a string, and NumberSet parses
 * that string into NumValue, clamped to MaxValue. OK reports the parsed value and Cancel reports
 * 0, each with the event ID; opening and closing go through showMessageBox, which animates the
 * root's Y scale.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Globalization;

public class UINumberInput : MonoBehaviour {

	public bool				ShowUI;			//主視窗顯示狀態
	public GameObject		MessageBox;		//主視窗
	public Text		TitleText;		//標題
	
	/// <summary>
	/// Kept in step with ValueText by NumberSet after each digit or delete.
	/// </summary>
	public float NumValue;
	public Text		ValueText;

	public UIBtn[] UIBnt_Number;
	public UIBtn UIBnt_OK;
	public UIBtn UIBnt_Cancel;

	public int EventID=-1;
	public float MaxValue = 400;
	/// <summary>
	/// Limit on ValueText length in characters; a decimal point counts toward it.
	/// </summary>
	public int MaxLength = 7;

	public delegate void OnNumberEvent(int index, GameObject bnt,int eventID);
	public OnNumberEvent OnNumber;
	public delegate void MessageResult(int eventID, float InputValue);
	public MessageResult MessageResultOK;
	public MessageResult MessageResultCancel;

	/// <summary>
	/// Only a change of state starts the open or close animation, so setting the same value twice
	/// does nothing.
	/// </summary>
	protected bool showMessageBox{
		get{
			return ShowUI;
		}
		set {
			if(value && !ShowUI){
				OpenMessageBox();
			}
			else if(!value && ShowUI) {
				CloseMessageBox();
			}
			ShowUI = value;
		}
	}

	void Awake(){
		// Flattens the root almost to zero height so the dialog starts hidden until OpenMessageBox
		// scales Y back to 1.
		transform.localScale = new Vector3(1,0.0001f,1);
	}
		
	void Start () {
		for(int i=0;i<UIBnt_Number.Length;i++){
			UIBnt_Number[i].OnBntMouseDown += OnMouseDown_Number;
		}
		UIBnt_OK.OnBntMouseDown += OnMouseDown_ResultOK;
		UIBnt_Cancel.OnBntMouseDown += OnMouseDown_ResultCancel;

		// Narrower screens get a larger box: 1920x1080 (1.78) keeps scale 1, 1280x800 (1.6) gets
		// 1.2, 1440x1080 (1.33) gets 1.5.
		float ScreenRate = (float)Screen.width/(float)Screen.height;
		if( ScreenRate > 1.7f ){
			MessageBox.transform.localScale = new Vector3(1,1,1);
		}
		else if( ScreenRate > 1.55f ){
			MessageBox.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
		}
		else if( ScreenRate > 1.40f ){
			MessageBox.transform.localScale = new Vector3(1.35f,1.35f,1.35f);
		}
		else{
			MessageBox.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
		}
	}

	protected virtual void OpenMessageBox(){
		OpenMessageBox_Base();
	}

	protected virtual void CloseMessageBox(){
		// Started by name so OpenMessageBox_Base can cancel a pending close with StopCoroutine
		// using the same name.
		StartCoroutine( "CloseMessageBox_Base" );
	}

	protected virtual void OpenMessageBox_Base(){
		StopCoroutine("CloseMessageBox_Base");
		MessageBox.SetActive(true);
		iTween.Stop(this.gameObject);
		iTween.ScaleTo(this.gameObject,new Vector3(1f,1,1f),0.5f);
	}

	protected virtual IEnumerator CloseMessageBox_Base(){
		iTween.Stop(this.gameObject);
		iTween.ScaleTo(this.gameObject,new Vector3(1f,0.001f,1f),0.4f);
		yield return new WaitForSeconds(0.4f);
		MessageBox.SetActive(false);
	}

	virtual public void ShowMessageBox(int eventID,string titletext,float StartValue){
		TitleText.text = titletext;
		NumValue = StartValue;
		ValueText.text = StartValue.ToString(CultureInfo.InvariantCulture);
		EventID = eventID;
		showMessageBox = true;
	}
	
	virtual public void ShowMessageBox(int eventID,float StartValue){
		NumValue = StartValue;
		ValueText.text = StartValue.ToString(CultureInfo.InvariantCulture);
		EventID = eventID;
		showMessageBox = true;
	}

	/// <summary>
	/// Index 0-9 types that digit, 10 adds a decimal point unless one is present, and 11 deletes;
	/// OnNumber fires afterwards for any index.
	/// </summary>
	protected virtual void OnMouseDown_Number(int index,GameObject bnt){
		switch( index ){
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
			NumberInput(index);
			break;
		case 10:
			if( ValueText.text.IndexOf(".") == -1 ){
				ValueText.text += ".";
			}
			break;
		case 11:
			DelNumber();
			break;
		}

		if( OnNumber != null ) {
			OnNumber( index,bnt,EventID );
		}
	}
	
	protected virtual void OnMouseDown_ResultOK(int index,GameObject bnt){
		showMessageBox = false;
		// Parses once more after closing so the reported value matches the final text.
		NumberSet();
		if( MessageResultOK != null ) {
			MessageResultOK( EventID,NumValue );
		}
	}
	
	protected virtual void OnMouseDown_ResultCancel(int index,GameObject bnt){
		showMessageBox = false;
		// Cancel discards the entry and reports 0 rather than the start value.
		NumValue = 0;
		ValueText.text = "0";
		if( MessageResultCancel != null ) {
			MessageResultCancel( EventID,NumValue );
		}
	}
	
	/// <summary>
	/// Removing the last remaining character falls back to "0", so "12" becomes "1" and then "0".
	/// </summary>
	private void DelNumber(){
		if( ValueText.text.Length > 1 ){
			ValueText.text = ValueText.text.Substring(0,ValueText.text.Length-1);
		}
		else{
			ValueText.text = "0";
		}
		NumberSet();
	}
	
	/// <summary>
	/// A lone "0" is replaced by a nonzero digit and left as it is by another 0, so "0" then 5
	/// gives "5"; "1" then 2 gives "12". Longer text grows only below MaxLength, so with 7 an
	/// eighth character is refused.
	/// </summary>
	private void NumberInput(int Input){
		if( ValueText.text.Length == 1 ){
			if( ValueText.text == "0" ){
				if( Input != 0 ){
					ValueText.text = Input.ToString();
				}
			}
			else{
				ValueText.text += Input;
			}
		}
		else if( ValueText.text.Length < MaxLength ) {
			ValueText.text += Input;
		}
		NumberSet();
	}
	
	private void NumberSet() {
		NumValue = float.Parse(ValueText.text, CultureInfo.InvariantCulture);
		// With MaxValue 400, typing "450" parses to 450, which is clamped to 400, and the text is
		// rewritten to "400".
		if(NumValue > MaxValue){
			NumValue = MaxValue;
			ValueText.text = NumValue.ToString(CultureInfo.InvariantCulture);
		}
		Debug.Log(NumValue );
	}
}
