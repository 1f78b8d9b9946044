/*
 * Runs a dialog for adjusting a signed value with add and subtract buttons, plus OK and Cancel. It
 * does not change the value on add or subtract itself. A press raises OnMouseDownValueAdd, and
 * holding the button raises OnMouseValueAdd at a repeat rate; the displayed value changes through
 * ValueToString(float). OK and Cancel close the dialog and report only the event ID, while
 * showMessageBox animates the root's Y scale to open or close it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIValueInput : MonoBehaviour {

	private bool			ShowUI;			//主視窗顯示狀態
	public GameObject		MessageBox;		//主視窗
	public Text		TitleText;		//標題
	public Text		Description;
	
	public float AddValue;
	public Text		ValueText;
	
	public UIBtn UIBnt_Add;
	public UIBtn UIBnt_Sub;
	public UIBtn UIBnt_OK;
	public UIBtn UIBnt_Cancel;
	
	public int EventID=-1;
	/// <summary>
	/// Suffix and numeric format used by ValueToString; float.ToString with a format uses the
	/// current culture's decimal separator.
	/// </summary>
	public string Unit = " s";
	/// <summary>
	/// A held button first repeats after OnHoldInterval seconds, then every OnMouseInterval
	/// seconds.
	/// </summary>
	public float OnMouseInterval = 0.05f;
	public float OnHoldInterval = 0.2f;
	/// <summary>
	/// Slot 0 serves index 0 and slot 1 serves any other index; each slot records whether
	/// auto-repeat has started and when the last event fired.
	/// </summary>
	private bool[] OnHold = new bool[2];
	private float[] OnMouseTimer = new float[2];
	public string UnitString = "0.000";
	
	public delegate void ValueAddEvent(int index, GameObject bnt,int eventID);
	public ValueAddEvent OnMouseDownValueAdd;
	public ValueAddEvent OnMouseValueAdd;
	public delegate void MessageResult(int eventID);
	public MessageResult MessageResultOK;
	public MessageResult MessageResultCancel;
	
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
		transform.localScale = new Vector3(1,0.0001f,1);
	}

	void Start () {
		UIBnt_Add.OnBntMouseDown += OnMouseDown_ValueAdd;
		UIBnt_Sub.OnBntMouseDown += OnMouseDown_ValueAdd;
		UIBnt_Add.OnBntMouseDrag += OnMouse_ValueAdd;
		UIBnt_Sub.OnBntMouseDrag += OnMouse_ValueAdd;
		UIBnt_OK.OnBntMouseDown += OnMouseDown_ResultOK;
		UIBnt_Cancel.OnBntMouseDown += OnMouseDown_ResultCancel;

		float ScreenRate = (float)Screen.width/(float)Screen.height;
		if( ScreenRate > 1.7f ){
			// Same aspect thresholds as the numeric keypad dialog, except that every ratio above
			// 1.55 uses 1.2.
			MessageBox.transform.localScale = new Vector3(1.2f,1.2f,1.2f);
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

	void Update(){
	}
	
	protected virtual void OpenMessageBox(){
		OpenMessageBox_Base();
	}
	
	protected virtual void CloseMessageBox(){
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
	
	/// <summary>
	/// Starts from 0 and hides the description text.
	/// </summary>
	virtual public void ShowMessageBox(int eventID,string titletext){
		TitleText.text = titletext;
		AddValue = 0;
		EventID = eventID;
		Description.gameObject.SetActive(false);
		showMessageBox = true;
		ValueToString();
	}

	virtual public void ShowMessageBox(int eventID,string titletext,float startValue){
		TitleText.text = titletext;
		AddValue = startValue;
		EventID = eventID;
		Description.gameObject.SetActive(false);
		showMessageBox = true;
		ValueToString();
	}

	public void ShowMessageBox(int eventID,string titletext,string description,float startValue) {
		TitleText.text = titletext;
		AddValue = startValue;
		EventID = eventID;
		Description.gameObject.SetActive(true);
		Description.text = description;
		showMessageBox = true;
		ValueToString();
	}

	/// <summary>
	/// With the defaults, 1.5 shows "+ 1.500 s" and -0.25 shows "- 0.250 s"; zero is shown with the
	/// plus sign.
	/// </summary>
	public void ValueToString(){
		if( AddValue >= 0 ){
			ValueText.text = "+ "+AddValue.ToString(UnitString)+Unit;
		}
		else{
			ValueText.text = "- "+Mathf.Abs(AddValue).ToString(UnitString)+Unit;
		}
	}

	public void ValueToString(float SetValue){
		AddValue = SetValue;
		if( AddValue >= 0 ){
			ValueText.text = "+ "+AddValue.ToString(UnitString)+Unit;
		}
		else{
			ValueText.text = "- "+Mathf.Abs(AddValue).ToString(UnitString)+Unit;
		}
	}
	
	/// <summary>
	/// Resets the hold state and timer for the pressed button, but only when a press listener is
	/// attached.
	/// </summary>
	protected virtual void OnMouseDown_ValueAdd(int index,GameObject btn) {
		if( OnMouseDownValueAdd != null ){
			if( index == 0 ){
				OnHold[0] = false;
				OnMouseTimer[0] = Time.realtimeSinceStartup;
			}
			else{
				OnHold[1] = false;
				OnMouseTimer[1] = Time.realtimeSinceStartup;
			}
			OnMouseDownValueAdd( index,btn,EventID );
		}
	}

	/// <summary>
	/// Runs on each OnBntMouseDrag call. For a press at t=10.00 nothing fires until a call after
	/// 10.20, which fires and enters hold; after that, a call fires once more than 0.05 s has
	/// passed since the last one, for example at 10.26 and 10.32.
	/// </summary>
	protected virtual void OnMouse_ValueAdd(int index,GameObject btn) {
		if( OnMouseValueAdd != null ){
			if( index == 0 ){
				if( OnHold[0] == true && OnMouseTimer[0] + OnMouseInterval < Time.realtimeSinceStartup ){
					OnMouseTimer[0] = Time.realtimeSinceStartup;
					OnMouseValueAdd( index,btn,EventID );
				}
				else if( OnHold[0] == false && OnMouseTimer[0] + OnHoldInterval < Time.realtimeSinceStartup ){
					OnHold[0] = true;
					OnMouseTimer[0] = Time.realtimeSinceStartup;
					OnMouseValueAdd( index,btn,EventID );
				}
			}
			else{
				if( OnHold[1] == true && OnMouseTimer[1] + OnMouseInterval < Time.realtimeSinceStartup ){
					OnMouseTimer[1] = Time.realtimeSinceStartup;
					OnMouseValueAdd( index,btn,EventID );
				}
				else if( OnHold[1] == false && OnMouseTimer[1] + OnHoldInterval < Time.realtimeSinceStartup ){
					OnHold[1] = true;
					OnMouseTimer[1] = Time.realtimeSinceStartup;
					OnMouseValueAdd( index,btn,EventID );
				}
			}
		}
	}
	
	/// <summary>
	/// Only the event ID is passed; the chosen value remains in AddValue.
	/// </summary>
	protected virtual void OnMouseDown_ResultOK(int index,GameObject btn){
		showMessageBox = false;
		if( MessageResultOK != null ) {
			MessageResultOK( EventID );
		}
	}
	
	protected virtual void OnMouseDown_ResultCancel(int index,GameObject btn){
		showMessageBox = false;
		if( MessageResultCancel != null ) {
			MessageResultCancel( EventID );
		}
	}
}
