/*
 * Drives a pop-out menu of store, rank, set, calibrate and back buttons that one menu button
 * toggles. Start subscribes to each UIBtn's OnBntMouseDown, then picks which buttons can appear
 * for the current platform; when calibrate is hidden, back moves into calibrate's slot. Taps reach
 * the private OnBntMouseDown_ handlers, which forward to the matching public delegate only while
 * UseMenu is true. The menu handler also flips isOpen and runs either OpenMenu or the CloseMenu
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class UIMenu : MonoBehaviour {
	/// <summary>
	/// Records whether the last menu tap opened or closed the menu; it flips at once, before the
	/// close animation has finished.
	/// </summary>
	private bool isOpen;
	public UIBtn UI_Menu;
	public UIBtn UI_Store;
	public UIBtn UI_Rank;
	public UIBtn UI_Set;
	public UIBtn UI_Calibrate;
	public UIBtn UI_Back;
	/// <summary>
	/// When false, every handler returns without forwarding, so all taps are ignored, including the
	/// menu toggle.
	/// </summary>
	public bool UseMenu = true;
	/// <summary>
	/// OpenMenu reads these flags to decide whether rank and calibrate are shown, and calibrate
	/// taps are dropped while CalibrateLock is true.
	/// </summary>
	private bool RankLock;
	private bool CalibrateLock;

	/// <summary>
	/// Signature shared by every forwarded event: a button index and the pressed button's
	/// GameObject.
	/// </summary>
	public delegate void OnBntEvent(int index,GameObject bnt);
	public OnBntEvent OnMouseDown_Menu;
	public OnBntEvent OnMouseDown_Store;
	public OnBntEvent OnMouseDown_Rank;
	public OnBntEvent OnMouseDown_Set;
	public OnBntEvent OnMouseDown_FB;
	public OnBntEvent OnMouseDown_Achievement;
	public OnBntEvent OnMouseDown_Calibrate;
	public OnBntEvent OnMouseDown_Back;

	void Start () {
		UI_Menu.OnBntMouseDown += OnBntMouseDown_Menu;
		UI_Store.OnBntMouseDown += OnBntMouseDown_Store;
		UI_Rank.OnBntMouseDown += OnBntMouseDown_Rank;
		UI_Set.OnBntMouseDown += OnBntMouseDown_Set;
		UI_Calibrate.OnBntMouseDown += OnBntMouseDown_Calibrate;
		UI_Back.OnBntMouseDown += OnBntMouseDown_Back;

		Debug.Log(Application.platform);
		// On Android or in the Windows editor, both rank and calibrate stay available; on any
		// other platform, calibrate is deactivated and its component disabled.
		if( Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.WindowsEditor){
			CalibrateLock = false;
			RankLock = false;
		}
		else{
			CalibrateLock = true;
			UI_Calibrate.gameObject.SetActive(false);
			UI_Calibrate.enabled = false;
			RankLock = false;
			if( RankLock == true ){
				UI_Rank.gameObject.SetActive(false);
				UI_Rank.enabled = false;
				UI_Back.GetComponent<Tool_iTweenSet>().To_Move = UI_Set.GetComponent<Tool_iTweenSet>().To_Move;
				UI_Back.transform.localPosition = UI_Set.transform.localPosition;
				UI_Set.GetComponent<Tool_iTweenSet>().To_Move = UI_Rank.GetComponent<Tool_iTweenSet>().To_Move;
				UI_Set.transform.localPosition = UI_Rank.transform.localPosition;
			}
			else{
				// Back takes calibrate's tween target and current local position, so it fills the
				// slot calibrate would have used.
				UI_Back.GetComponent<Tool_iTweenSet>().To_Move = UI_Calibrate.GetComponent<Tool_iTweenSet>().To_Move;
				UI_Back.transform.localPosition = UI_Calibrate.transform.localPosition;
			}
		}
	}

	/// <summary>
	/// Only activates buttons; rank and calibrate are activated or explicitly deactivated according
	/// to their locks.
	/// </summary>
	public void OpenMenu(){
		UI_Store.gameObject.SetActive(true);
		UI_Set.gameObject.SetActive(true);
		UI_Back.gameObject.SetActive(true);
		if( RankLock == false ){
			UI_Rank.gameObject.SetActive(true);
		}
		else{
			UI_Rank.gameObject.SetActive(false);
		}
		if( CalibrateLock == false ){
			UI_Calibrate.gameObject.SetActive(true);
		}
		else{
			UI_Calibrate.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Must be run with StartCoroutine. It tweens every button to local origin over 0.3 s with
	/// easeInOutSine, waits the same 0.3 s, then deactivates all five, so they collapse into place
	/// before vanishing.
	/// </summary>
	public IEnumerator CloseMenu(){
		iTween.MoveTo(UI_Store.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Rank.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Set.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Calibrate.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		iTween.MoveTo(UI_Back.gameObject,iTween.Hash("position",new Vector3(0f,0f,0f),"easetype",iTween.EaseType.easeInOutSine,"time",0.3f,"islocal",true));
		yield return new WaitForSeconds(0.3f);
		UI_Store.gameObject.SetActive(false);
		UI_Rank.gameObject.SetActive(false);
		UI_Set.gameObject.SetActive(false);
		UI_Calibrate.gameObject.SetActive(false);
		UI_Back.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The incoming index is ignored: listeners get 1 when this tap closes the menu and 0 when it
	/// opens it.
	/// </summary>
	void OnBntMouseDown_Menu(int index,GameObject bnt){
		if( UseMenu == true ){
			if( isOpen == true ){
				isOpen = false;
				StartCoroutine( CloseMenu() );
				if( OnMouseDown_Menu != null ){
					OnMouseDown_Menu(1,bnt);	
				}
			}
			else{
				isOpen = true;
				OpenMenu();
				if( OnMouseDown_Menu != null ){
					OnMouseDown_Menu(0,bnt);	
				}
			}
		}
	}

	void OnBntMouseDown_Store(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Store != null ){
				OnMouseDown_Store(index,bnt);	
			}
		}
	}
	
	void OnBntMouseDown_Rank(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Rank != null ){
				OnMouseDown_Rank(index,bnt);	
			}
		}
	}
	
	void OnBntMouseDown_Set(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Set != null ){
				OnMouseDown_Set(index,bnt);	
			}
		}
	}

	void OnBntMouseDown_Achievement(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Achievement != null ){
				OnMouseDown_Achievement(index,bnt);	
			}
		}
	}

	/// <summary>
	/// Forwarded only when UseMenu is true and CalibrateLock is false, so a hidden calibrate button
	/// raises nothing.
	/// </summary>
	void OnBntMouseDown_Calibrate(int index,GameObject bnt){
		if( UseMenu == true ){
			if( CalibrateLock != true ){
				if( OnMouseDown_Calibrate != null ){
					OnMouseDown_Calibrate(index,bnt);	
				}
			}
		}
	}

	void OnBntMouseDown_Back(int index,GameObject bnt){
		if( UseMenu == true ){
			if( OnMouseDown_Back != null ){
				OnMouseDown_Back(index,bnt);	
			}
		}
	}
}
