/*
 * Shows a speed selector whose left and right buttons step GameDate.AudioGame_SpeedLv by one,
 * redraw it through Speed_Number and play a click sound. ShowSpeedSet activates the panel. The
 * CloseSpeedSet coroutine fades the frame, background, number and buttons over 0.3 s, then
 * deactivates the panel.
 */
using UnityEngine;
using System.Collections;

public class UISpeedSet : MonoBehaviour {
	public GameObject SpeedObj;
	AudioSource SEPlayer;
	public Tool_iTweenSet SpeedFrame;
	public Tool_iTweenSet SpeedBG;
	public UINumber Speed_Number;
	public UIBtn		R_Bnt;
	public UIBtn		L_Bnt;
	public AudioClip 	SE_Cutover;
	
	public delegate void OnBntEvent(int index,GameObject bnt);
	public OnBntEvent OnMouseDown_SpeedBnt;

	void Start () {
		SEPlayer = GetComponent<AudioSource>();
		SpeedObj.SetActive(false);

		R_Bnt.OnBntMouseDown += SpeedBnt;
		L_Bnt.OnBntMouseDown += SpeedBnt;
		
		Speed_Number.SetNumber(GameDate.AudioGame_SpeedLv);
	}
	
	public void ShowSpeedSet(){
		SpeedObj.SetActive(true);
	}

	public IEnumerator CloseSpeedSet(){
		SpeedFrame.ScaleTo(false, new Vector3(1,0,1) , 0.3f);
		SpeedFrame.ColorTo( new Color(0f,0f,0f,0f),0.3f );
		SpeedBG.ColorTo( new Color(0.5f,0.5f,0.5f,0f),0.3f );
		Speed_Number.UIFadeOut(0.3f);
		R_Bnt.GetComponent<Tool_iTweenSet>().ColorTo( new Color(0.5f,0.5f,0.5f,0f),0.3f );
		L_Bnt.GetComponent<Tool_iTweenSet>().ColorTo( new Color(0.5f,0.5f,0.5f,0f),0.3f );
		yield return new WaitForSeconds(0.3f);
		SpeedObj.SetActive(false);
	}
	
	/// <summary>
	/// Listeners are notified before the level changes; index 0 or below steps the level down by
	/// one, and any higher index steps it up.
	/// </summary>
	void SpeedBnt(int index,GameObject bnt){
		if( OnMouseDown_SpeedBnt != null ){
			OnMouseDown_SpeedBnt(index,bnt);	
		}
		SEPlayOneShot(SE_Cutover);
		bnt.GetComponent<UIBtn>().UIClick2(0.2f);
		if( index <= 0 ){
			GameDate.AudioGame_SpeedLv--;
		}
		else{
			GameDate.AudioGame_SpeedLv++;
		}
		Speed_Number.SetNumber(GameDate.AudioGame_SpeedLv);
	}

	/// <summary>
	/// Replaces the clip and restarts playback, so a new tap cuts off the previous sound.
	/// </summary>
	private void SEPlayOneShot(AudioClip SEClip) {
		SEPlayer.clip = SEClip;
		SEPlayer.Play();
	}
}
