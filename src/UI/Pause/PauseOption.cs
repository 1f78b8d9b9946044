/*
 * A pause menu singleton. Show rewinds the "UI_In" clip to time 0 at forward speed and shows the
 * panel and its buttons. Close plays the same clip backward from 0.5 s while the buttons fade,
 * then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PauseOption:MonoBehaviour{
	private static PauseOption instance;
	public static PauseOption Instance{
		get{
			// This falls back to a scene search when the property is read before Awake has set the
			// instance.
			if(instance==null){
				instance=FindObjectOfType<PauseOption>();
			}
			return instance;
		}
	}
	public Animation pauseOption;
	public UIBtn Bnt_Resume;
	public UIBtn Bnt_Retry;
	public UIBtn Bnt_Quit;
	
	void Awake(){
		instance=this;
	}
	public void Show(){
		ComSEPlayer.Instance.Play_Click();
		pauseOption["UI_In"].time=0f;
		pauseOption["UI_In"].speed=1f;
		pauseOption.gameObject.SetActive(true);
		Bnt_Resume.gameObject.SetActive(true);
		Bnt_Retry.gameObject.SetActive(true);
		Bnt_Quit.gameObject.SetActive(true);
	}
	public void Close(){
		StartCoroutine(_PauseOptionOff());
	}
	IEnumerator _PauseOptionOff(){
		ComSEPlayer.Instance.Play_Click();
		pauseOption["UI_In"].time=0.5f;
		pauseOption["UI_In"].speed=-1f;
		pauseOption.Play();
		Bnt_Resume.UIFadeOut();
		Bnt_Retry.UIFadeOut();
		Bnt_Quit.UIFadeOut();
		// The wait matches the clip's 0.5 s start time, so the panel is hidden once the reverse
		// play reaches the start.
		yield return new WaitForSeconds(0.5f);
		pauseOption.gameObject.SetActive(false);
	}
	public void RetryClose(){
		// With the collider off, Retry cannot be pressed again, and the grey tint shows it is
		// disabled.
		Bnt_Retry.GetComponent<Collider>().enabled=false;
		Bnt_Retry.GetComponent<Image>().color=new Color(0.4f,0.4f,0.4f,1f);
	}
}
