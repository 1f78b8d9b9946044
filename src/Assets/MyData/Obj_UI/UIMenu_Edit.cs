/*
 * Manages an editing menu whose save, load, delete, upload, aid, quit and account buttons open and
 * close as a group. Start subscribes to every UIBtn except UI_Account, which is a different button
 * type and only follows the group's visibility. Tapping the menu button just forwards
 * OnMouseDown_Menu; callers toggle the group through SwichMenu or close it through Close, and both
 * share isOpen. Other taps forward to their public delegates while UseMenu is true.
 */
using UnityEngine;
using System.Collections;

public class UIMenu_Edit : MonoBehaviour {
	/// <summary>
	/// Set true when SwichMenu opens the group; Close and SwichMenu both clear it before starting
	/// the close animation.
	/// </summary>
	private bool isOpen;
	public UIBtn			UI_Menu;
	public UIBtn			UI_Save;
	public UIBtn			UI_Load;
	public UIBtn			UI_Del;
	public UIBtn			UI_Upload;
	public UIBtn			UI_Aid;
	/// <summary>
	/// Not subscribed in Start, so it raises no event through this class; it is only shown and
	/// hidden with the group.
	/// </summary>
	public UIButton			UI_Account;
	public UIBtn			UI_Quit;
	public bool UseMenu = true;

	public delegate void OnBntEvent(int index,GameObject bnt);
	public OnBntEvent OnMouseDown_Menu;
	public OnBntEvent OnMouseDown_Save;
	public OnBntEvent OnMouseDown_Load;
	public OnBntEvent OnMouseDown_Del;
	public OnBntEvent OnMouseDown_Upload;
	public OnBntEvent OnMouseDown_Aid;
	public OnBntEvent OnMouseDown_Quit;

	void Start () {
		UI_Menu.OnBntMouseDown += OnBntMouseDown_Menu;
		UI_Save.OnBntMouseDown += OnBntMouseDown_Save;
		UI_Load.OnBntMouseDown += OnBntMouseDown_Load;
		UI_Del.OnBntMouseDown += OnBntMouseDown_Del;
		UI_Upload.OnBntMouseDown += OnBntMouseDown_Upload;
		UI_Aid.OnBntMouseDown += OnBntMouseDown_Aid;
		UI_Quit.OnBntMouseDown += OnBntMouseDown_Quit;
	}

	public void OpenMenu(){
		UI_Save.gameObject.SetActive(true);
		UI_Load.gameObject.SetActive(true);
		UI_Del.gameObject.SetActive(true);
		UI_Upload.gameObject.SetActive(true);
		UI_Aid.gameObject.SetActive(true);
		UI_Quit.gameObject.SetActive(true);
		UI_Account.gameObject.SetActive(true);
	}

	/// <summary>
	/// Does nothing when the group is already closed, so repeated calls do not restart the
	/// animation.
	/// </summary>
	public void Close(){
		if( isOpen == true ){
			isOpen = false;
			StartCoroutine( CloseMenu() );
		}
	}

	/// <summary>
	/// Slides each of the seven buttons to local origin over 0.3 s, waits 0.3 s, then deactivates
	/// them all.
	/// </summary>
	IEnumerator CloseMenu(){
		iTween.MoveTo(UI_Save.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Del.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Load.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Aid.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Upload.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Quit.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Account.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		yield return new WaitForSeconds(0.3f);
		UI_Save.gameObject.SetActive(false);
		UI_Del.gameObject.SetActive(false);
		UI_Aid.gameObject.SetActive(false);
		UI_Load.gameObject.SetActive(false);
		UI_Upload.gameObject.SetActive(false);
		UI_Quit.gameObject.SetActive(false);
		UI_Account.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Always passes 0 as the index and does not toggle the group itself; opening or closing is
	/// left to whoever handles this event, through SwichMenu or Close.
	/// </summary>
	void OnBntMouseDown_Menu(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Menu != null ){
				OnMouseDown_Menu(0,bnt);	
			}
		}
	}
	
	/// <summary>
	/// Opening activates all seven buttons at once, while closing animates them back before hiding
	/// them.
	/// </summary>
	public void SwichMenu(){
		if( isOpen == true ){
			isOpen = false;
			StartCoroutine( CloseMenu() );
		}
		else{
			isOpen = true;
			OpenMenu();
		}
	}
	
	void OnBntMouseDown_Save(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Save != null ){
				OnMouseDown_Save(index,bnt);	
			}
		}
	}

	void OnBntMouseDown_Del(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Del != null ){
				OnMouseDown_Del(index,bnt);	
			}
		}
	}

	void OnBntMouseDown_Aid(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Aid != null ){
				OnMouseDown_Aid(index,bnt);	
			}
		}
	}
	
	void OnBntMouseDown_Load(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Load != null ){
				OnMouseDown_Load(index,bnt);	
			}
		}
	}
	
	void OnBntMouseDown_Upload(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Upload != null ){
				OnMouseDown_Upload(index,bnt);	
			}
		}
	}

	void OnBntMouseDown_Quit(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Quit != null ){
				OnMouseDown_Quit(index,bnt);	
			}
		}
	}
}
