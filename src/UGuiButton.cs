/*
 * Turns pointer events on a UI object into UnityEvent callbacks and drives the button's scale and
 * color animations through iTween. Down and click events are held back by reload timers, and a
 * click also needs a quick, short press. Every event is ignored once a fade-out or zoom-out has
 * set the Close status. Awake records the starting scale and color, and every animation tweens
 * relative to those values. Scale tweens are named "Btnscale" and color tweens "BtnColor", so
 * later effects can stop earlier ones by name. Color changes go to an Image or a Text, as chosen
 * by MyRendererType.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

/// <summary>
/// UGUIボタン
/// </summary>
public class UGuiButton : MonoBehaviour
						,IPointerClickHandler
						,IPointerEnterHandler
						,IPointerExitHandler
						,IPointerDownHandler
						,IPointerUpHandler
						{
	/// <summary>
	/// Close is set by UIFadeOut and UIZoomOut and blocks every pointer callback; only UIFadeIn
	/// sets Normal again.
	/// </summary>
	private enum Status{
		Normal,
		Close,
	}
	private Status MyStatus;

	[System.Serializable]
	public enum EnableEvent{
		Off,		//何もない
		UIFadeIn,	//UIのフェードイン
	}

	[System.Serializable]
	public enum RendererType{
		None,
		Image,
		Text,
	}

	/// <summary>
	/// Chooses which component the color tweens write to; Awake demotes it to None when that
	/// component is missing, and then every color method does nothing.
	/// </summary>
	public RendererType MyRendererType = RendererType.Image;
	/// <summary>
	/// When set, pressing shrinks the button through UIDown and releasing plays a pop through
	/// UIClick2.
	/// </summary>
	public bool AutoClick;
	public int Index;
	/// <summary>
	/// Maximum distance in pixels between press and release for a click; the initial 20 is replaced
	/// in Awake.
	/// </summary>
	private float ClickRange = 20;
	public EnableEvent OnEnableEvent;
	/// <summary>
	/// Minimum seconds between two MouseDownEvent calls, and between two MouseUpAsButtonEvent
	/// calls; each event has its own timer.
	/// </summary>
	public float ClickReloadTime;
	private float ClickReloadTimer;
	private float DownReloadTimer;
	/// <summary>
	/// ClickTimer and ClickStartPos hold the time and mouse position of the latest press, which
	/// OnPointerClick compares against.
	/// </summary>
	private float ClickTimer;
	private Vector2 ClickStartPos = new Vector2(0,0);

	//default
	public Vector3 originalPos{get{return OriginalPos;}}
	private Vector3 OriginalPos;
	public Vector3 originalScale{get{return OriginalScale;}}
	/// <summary>
	/// Baseline that every scale tween multiplies or returns to.
	/// </summary>
	private Vector3 OriginalScale;
	public Color originalColor{get{return OriginalColor;}}
	/// <summary>
	/// White until Awake copies the renderer's color; it stays white if MyRendererType ends up
	/// None.
	/// </summary>
	private Color OriginalColor = new Color(1,1,1,1);
	private Image myImage;
	private Text myText;

	#region event
	public UnityEvent MouseDownEvent;
	public UnityEvent MouseUpAsButtonEvent;
	public UnityEvent MouseUpEvent;
	public UnityEvent MouseEnterEvent;
	public UnityEvent MouseExitEvent;
	#endregion

	#region default_funtions
	/// <summary>
	/// Awake runs before the first OnEnable, so UIFadeIn triggered there already sees the recorded
	/// scale and color.
	/// </summary>
	void Awake(){
		// Integer division: a 1080-pixel screen gives 43, not 43.2.
		ClickRange = Screen.height / 25;
		OriginalPos = transform.position;
		OriginalScale = transform.localScale;
		switch(MyRendererType){
		case RendererType.Image:
			myImage = GetComponent<Image>();
			if(myImage)OriginalColor = myImage.color;
			else MyRendererType = RendererType.None;
			break;
		case RendererType.Text:
			myText = GetComponent<Text>();
			if(myText)OriginalColor = myText.color;
			else MyRendererType = RendererType.None;
			break;
		}
	}

	void OnEnable () {
		switch(OnEnableEvent){
		case EnableEvent.UIFadeIn:
			UIFadeIn();
			break;
		}
	}

	#endregion

	#region Override
	/// <summary>
	/// Raises the pointer down event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerDown (PointerEventData eventData){
		// The reload timer starts at 0, so the first press passes once realtimeSinceStartup
		// exceeds ClickReloadTime. With ClickReloadTime 1, a press at 10.0 fires, and a second
		// press at 10.5 is skipped because 11.0 is not below 10.5.
		if(MouseDownEvent!=null && MyStatus != Status.Close){
			//Button表示中
			if(DownReloadTimer + ClickReloadTime < Time.realtimeSinceStartup){
				//リロードタイムが終了しているもののみ
				DownReloadTimer = Time.realtimeSinceStartup;
				MouseDownEvent.Invoke();
			}
		}
		// Recorded even when the event was blocked, so the click check always refers to the latest
		// press.
		ClickTimer = Time.realtimeSinceStartup;
		ClickStartPos = Input.mousePosition;
		if(AutoClick && MyStatus != Status.Close){
			UIDown();
		}
	}

	/// <summary>
	/// Raises the pointer click event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerClick(PointerEventData eventData){
		// Needs an open button, a release within 0.5 s of the press, an expired click reload and a
		// pointer move shorter than ClickRange. A press at 3.0 allows a click at 3.4 but not at
		// 3.6. realtimeSinceStartup ignores Time.timeScale, so this still works while time is
		// scaled.
		if(MouseUpAsButtonEvent!= null
			&& MyStatus != Status.Close
			&& ClickTimer + 0.5f > (Time.realtimeSinceStartup)
			&& ClickReloadTimer + ClickReloadTime < (Time.realtimeSinceStartup)
			&& Vector2.Distance(ClickStartPos,Input.mousePosition) < ClickRange
	    ){
			ClickReloadTimer = Time.realtimeSinceStartup;
			MouseUpAsButtonEvent.Invoke();
		}
	}

	/// <summary>
	/// Raises the pointer enter event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerEnter (PointerEventData eventData){
		if(MouseEnterEvent!=null && MyStatus != Status.Close){
			//Button表示中
			MouseEnterEvent.Invoke();
		}
	}

	/// <summary>
	/// Raises the pointer exit event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerExit (PointerEventData eventData){
		if(MouseExitEvent!=null && MyStatus != Status.Close){
			//Button表示中
			MouseExitEvent.Invoke();
		}	
	}
	/// <summary>
	/// Raises the pointer up event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerUp (PointerEventData eventData){
		if(MouseUpEvent!=null && MyStatus != Status.Close){
			//Button表示中
			MouseUpEvent.Invoke();
		}
		if(AutoClick && MyStatus != Status.Close){
			// Pops the button to 1.2x width and 1.1x height over 0.15 s; on completion UIReScale2
			// eases it back to OriginalScale.
			UIClick2(0.15f,new Vector2(1.2f,1.1f));
		}
	}
	#endregion
	#region UG_fade
	/// <summary>
	/// UI Fadeout
	/// </summary>
	public void UIFadeOut(){
		// Close is set before the tween so clicks during the fade are ignored. iTween.Stop clears
		// every tween on this object, and the alpha then falls to 0 over 0.3 s before ActiveOff
		// deactivates the object.
		MyStatus = Status.Close;
		iTween.Stop(gameObject);
		iTweenColorToSet(0f,0.3f,iTween.LoopType.none ,iTween.EaseType.easeOutQuad,"ActiveOff");
	}

	/// <summary>
	/// UI ZoominFadeout
	/// </summary>
	public void UIZoomOut(float time){
		MyStatus = Status.Close;
		iTween.Stop(gameObject);
		// Only x and y are doubled, so z keeps its current value. The alpha fades linearly over
		// the same time, then ActiveOff runs.
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"x",OriginalScale.x*2
		                            ,"y",OriginalScale.y*2
		                            ,"time",time
		                            ,"easetype" ,iTween.EaseType.easeInQuad
		                            )
		               );
		iTweenColorToSet(0f,time,iTween.LoopType.none, iTween.EaseType.linear,"ActiveOff");
	}

	/// <summary>
	/// UI表示 FadeIn
	/// </summary>
	public void UIFadeIn(){
		// Resets scale instantly, snaps the color to transparent mid-grey, then tweens to
		// OriginalColor over 0.3 s; this also reopens a closed button.
		iTween.Stop(gameObject);
		MyStatus = Status.Normal;
		transform.localScale = OriginalScale;
		iTweenColorSet(new Color(0.5f,0.5f,0.5f,0),OriginalColor,0.3f,iTween.LoopType.none,iTween.EaseType.easeOutQuad);
	}
	#endregion
	#region UG_scale

	#region UG_effects
	/// <summary>
	/// UI押せること明示UI
	/// </summary>
	void UIDown(){
		// Goes through UIOn, so the press shrink also tweens the color back to OriginalColor over
		// 0.3 s.
		UIOn(0.9f);
	}

	/// <summary>
	/// Stops the running scale tween, waits for the end of the frame, then scales to Size times
	/// OriginalScale over 0.1 s.
	/// </summary>
	IEnumerator _UIDown(float Size){
		iTween.StopByName(gameObject,"Btnscale");
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale*Size
		                            ,"time",0.1f
		                            ,"easetype" ,iTween.EaseType.easeOutBack
		                            )
		               );
	}

	/// <summary>
	/// UIボタン有効状態
	/// </summary>

	public void UIOn(){
		// Default enabled look is 1.3 times OriginalScale.
		UIOn (1.3f);
	}
	public void UIOn(float OnSize){
		// StartCoroutine needs the GameObject to be active, so this must not be called on a hidden
		// button.
		StartCoroutine(_UIOn(OnSize));
	}

	IEnumerator _UIOn(float OnSize){
		iTween.StopByName(gameObject,"Btnscale");
		iTween.StopByName(gameObject,"BtnColor");
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale*OnSize
		                            ,"time",0.3f
		                            ,"easetype" ,iTween.EaseType.easeInOutBack
		                            )
		               );
		iTweenColorToSet(OriginalColor,0.3f,iTween.LoopType.none,iTween.EaseType.easeInOutSine);
	}

	/// <summary>
	/// Applies scale and color at once, with no tween.
	/// </summary>
	public void UIOn_NoAction(float OnSize){
		//即時適用
		this.gameObject.transform.localScale= OriginalScale*OnSize;
		ColorValueSet(OriginalColor);
	}

	/// <summary>
	/// UIボタン無効状態
	/// </summary>
	public void UIOff(){
		// Default disabled look is 0.9 times OriginalScale, dimmed to opaque dark grey.
		StartCoroutine(_UIOff(0.9f));
	}
	public void UIOff(float OffSize){
		StartCoroutine(_UIOff(OffSize));
	}

	IEnumerator _UIOff(float OffSize){
		iTween.StopByName(gameObject,"Btnscale");
		iTween.StopByName(gameObject,"BtnColor");
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale*OffSize
		                            ,"time",0.3f
		                            ,"easetype" ,iTween.EaseType.easeInOutBack
		                            )
		               );
		iTweenColorToSet(new Color(0.4f,0.4f,0.4f,1),0.3f,iTween.LoopType.none,iTween.EaseType.easeInOutSine);
	}

	public void UIOff_NoAction(float OffSize){
		//即時適用
		this.gameObject.transform.localScale= OriginalScale*OffSize;
			// None skips the color, which ColorValueSet would ignore anyway.
			switch(MyRendererType){
			case RendererType.Text:
			case RendererType.Image:
				ColorValueSet(new Color(0.4f,0.4f,0.4f,1));
				break;
			}
	}

	public void UIRest(){
		//UIを元のサイズに戻す
		StartCoroutine(_UIRest());
	}

	public void UIRest_NoAct(){
		//即時適用
		this.gameObject.transform.localScale= OriginalScale;
		ColorValueSet(OriginalColor);
	}

	/// <summary>
	/// Stops both named tweens, then returns scale and color to their originals over 0.3 s.
	/// </summary>
	IEnumerator _UIRest(){
		iTween.StopByName(gameObject,"Btnscale");
		iTween.StopByName(gameObject,"BtnColor");
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale
		                            ,"time",0.3f
		                            ,"easetype",iTween.EaseType.easeOutQuad
		                            )
		               );
		iTweenColorToSet(OriginalColor,0.3f,iTween.LoopType.none,iTween.EaseType.easeOutQuad);
	}
	#endregion

	#region UG_Click
	/// <summary>
	/// クリックされたときのUI時間設定可
	/// </summary>
	public void UIClick(float time){
		// Grows x and y to 1.15 times the original while z stays unchanged. iTween calls the
		// oncomplete method by name on this GameObject, so UIReScale runs when the grow ends.
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"x",OriginalScale.x*1.15f
		                            ,"y",OriginalScale.y*1.15f
		                            ,"time",time
		                            ,"easetype" ,iTween.EaseType.easeOutBack
		                            ,"oncomplete","UIReScale"
		                            )
		               );
	}

	/// <summary>
	/// クリックされたときのUI時間設定可
	/// </summary>
	public void UIClick(float time,Vector2 ClickScale){
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"x",OriginalScale.x*ClickScale.x
		                            ,"y",OriginalScale.y*ClickScale.y
		                            ,"time",time
		                            ,"easetype" ,iTween.EaseType.easeOutBack
		                            ,"oncomplete","UIReScale"
		                            )
		               );
	}

	/// <summary>
	/// クリックされたときのUI時間設定可
	/// </summary>
	public void UIClick(float time,float ClickScale){
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"x",OriginalScale.x*ClickScale
		                            ,"y",OriginalScale.y*ClickScale
		                            ,"time",time
		                            ,"easetype" ,iTween.EaseType.easeOutBack
		                            ,"oncomplete","UIReScale"
		                            )
		               );
	}

	/// <summary>
	/// クリックされたときのUI時間設定可 Sin easeOut
	/// </summary>
	public void UIClick1(float time,float ClickScale){
		// Same pop with easeOutSine; it finishes through UIReScale1, which uses the easeClick1
		// ease type.
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"x",OriginalScale.x*ClickScale
		                            ,"y",OriginalScale.y*ClickScale
		                            ,"time",time
		                            ,"easetype" ,iTween.EaseType.easeOutSine
		                            ,"oncomplete","UIReScale1"
		                            )
		               );
	}

	/// <summary>
	/// クリックされたときのUI時間設定可 Sin easeOut
	/// </summary>
	public void UIClick1(float time,Vector2 ClickScale){
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"x",OriginalScale.x*ClickScale.x
		                            ,"y",OriginalScale.y*ClickScale.y
		                            ,"time",time
		                            ,"easetype" ,iTween.EaseType.easeOutSine
		                            ,"oncomplete","UIReScale1"
		                            )
		               );
	}

	/// <summary>
	/// クリックされたときのUI時間設定可 Sin easeOut
	/// </summary>
	public void UIClick2(float time,float ClickScale){
		// Finishes through UIReScale2 and easeClick2; OnPointerUp uses the Vector2 overload.
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"x",OriginalScale.x*ClickScale
		                            ,"y",OriginalScale.y*ClickScale
		                            ,"time",time
		                            ,"easetype" ,iTween.EaseType.easeOutSine
		                            ,"oncomplete","UIReScale2"
		                            )
		               );
	}

	/// <summary>
	/// クリックされたときのUI時間設定可 Sin easeOut
	/// </summary>
	public void UIClick2(float time,Vector2 ClickScale){
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"x",OriginalScale.x*ClickScale.x
		                            ,"y",OriginalScale.y*ClickScale.y
		                            ,"time",time
		                            ,"easetype" ,iTween.EaseType.easeOutSine
		                            ,"oncomplete","UIReScale2"
		                            )
		               );
	}

	/// <summary>
	/// Stops any "Btnscale" tween, including the one whose completion called this method, then
	/// eases back to OriginalScale over 0.3 s.
	/// </summary>
	public void UIReScale(){
		iTween.StopByName(gameObject,"Btnscale");
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale
		                            ,"time",0.3f
		                            ,"easetype" ,iTween.EaseType.easeOutQuad
		                            )
		               );
	}

	/// <summary>
	/// Same return tween, started after the end of the frame and without stopping the named tween
	/// first.
	/// </summary>
	IEnumerator _UIReScale(){
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale
		                            ,"time",0.3f
		                            ,"easetype" ,iTween.EaseType.easeOutQuad
		                            )
		               );
	}

	/// <summary>
	/// Private methods still work as oncomplete targets because iTween finds them by name.
	/// </summary>
	void UIReScale1(){
		iTween.StopByName(gameObject,"Btnscale");
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale
		                            ,"time",0.3f
		                            ,"easetype" ,iTween.EaseType.easeClick1
		                            )
		               );
	}

	IEnumerator _UIReScale1(){
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale
		                            ,"time",0.3f
		                            ,"easetype" ,iTween.EaseType.easeClick1
		                            )
		               );
	}

	void UIReScale2(){
		iTween.StopByName(gameObject,"Btnscale");
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale
		                            ,"time",0.3f
		                            ,"easetype" ,iTween.EaseType.easeClick2
		                            )
		               );

	}

	IEnumerator _UIReScale2(){
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject
		               ,iTween.Hash("name","Btnscale"
		                            ,"scale",OriginalScale
		                            ,"time",0.3f
		                            ,"easetype" ,iTween.EaseType.easeClick2
		                            )
		               );
	}
	#endregion

	#region UG_change
	/// <summary>
	/// UI透明度変更
	/// </summary>
	void iTweenColorToSet(float a,float time,iTween.LoopType loop,iTween.EaseType ease, string oncomplete){
		switch(MyRendererType){
		case RendererType.Image:
			Color From_Color = GetComponent<Image>().color;
			Color To_Color = new Color(From_Color.r,From_Color.g,From_Color.b,a);
			iTween.ValueTo(gameObject,iTween.Hash(
				"name","BtnColor"
				,"from",From_Color	//ColorA
				,"to",To_Color		//ColorB
				,"easetype",ease
				,"time", time
				,"looptype", loop
				,"onupdate", "ColorValueSet"
				,"oncompletetarget", gameObject
				,"oncomplete",  oncomplete
				));
			break;
		case RendererType.Text:
			// From_Color and To_Color from the Image case share the switch's scope, so they are
			// reassigned here, not redeclared.
			From_Color = GetComponent<Text>().color;
			To_Color = new Color(From_Color.r,From_Color.g,From_Color.b,a);
			iTween.ValueTo(gameObject,iTween.Hash(
				"name","BtnColor"
				,"from",From_Color	//ColorA
				,"to",To_Color		//ColorB
				,"easetype",ease
				,"time", time
				,"looptype", loop
				,"onupdate", "ColorValueSet"
				,"oncompletetarget", gameObject
				,"oncomplete",  oncomplete
				));
			break;
		}
	}

	/// <summary>
	/// Tweens the full color from the current one to To_Color, with no completion callback.
	/// </summary>
	void iTweenColorToSet(Color To_Color,float time,iTween.LoopType loop,iTween.EaseType ease){
		switch(MyRendererType){
		case RendererType.Image:
			Color From_Color = GetComponent<Image>().color;
			iTween.ValueTo(gameObject,iTween.Hash(
				"name","BtnColor"
				,"from",From_Color	//ColorA
				,"to",To_Color		//ColorB
				,"easetype",ease
				,"time", time
				,"looptype", loop
				,"onupdate", "ColorValueSet"
				));
			break;
		case RendererType.Text:
			From_Color = myText.color;
			iTween.ValueTo(gameObject,iTween.Hash(
				"name","BtnColor"
				,"from",From_Color	//ColorA
				,"to",To_Color		//ColorB
				,"easetype",ease
				,"time", time
				,"looptype", loop
				,"onupdate", "ColorValueSet"
				));
			break;
		}
	}

	/// <summary>
	/// Sets the component to From_Color before tweening, so the fade starts from a known color, not
	/// from the current one.
	/// </summary>
	void iTweenColorSet(Color From_Color,Color To_Color,float time,iTween.LoopType loop,iTween.EaseType ease){
		switch(MyRendererType){
		case RendererType.Image:
			GetComponent<Image>().color = From_Color;
			iTween.ValueTo(gameObject,iTween.Hash(
				"name","BtnColor"
				,"from",From_Color	//ColorA
				,"to",To_Color		//ColorB
				,"easetype",ease
				,"time", time
				,"looptype", loop
				,"onupdate", "ColorValueSet"
				));
			break;
		case RendererType.Text:
			myText.color = From_Color;
			iTween.ValueTo(gameObject,iTween.Hash(
				"name","BtnColor"
				,"from",From_Color	//ColorA
				,"to",To_Color		//ColorB
				,"easetype",ease
				,"time", time
				,"looptype", loop
				,"onupdate", "ColorValueSet"
				));
			break;
		}
	}

	/// <summary>
	/// Target of every color tween's onupdate; with None it ignores the value.
	/// </summary>
	void ColorValueSet(Color ColorValue){
		switch(MyRendererType){
		case RendererType.Image:
			myImage.color = ColorValue;
			break;
		case RendererType.Text:
			myText.color = ColorValue;
			break;
		}
	}

	/// <summary>
	/// Called by name at the end of a fade-out; the next activation runs OnEnable again.
	/// </summary>
	void ActiveOff(){
		gameObject.SetActive(false);
	}
	#endregion

	/// <summary>
	/// Keeps the chosen type if its component exists, otherwise switches to the other one,
	/// otherwise None; None is left unchanged. Unity calls Reset in the editor when the component
	/// is added or reset.
	/// </summary>
	void CheckRendererMode(){
		switch(MyRendererType){
		case RendererType.Image:
			if(GetComponent<Image>())MyRendererType = RendererType.Image;
			else if(GetComponent<Text>())MyRendererType = RendererType.Text;
			else MyRendererType = RendererType.None;
			break;
		case RendererType.Text:
			if(GetComponent<Text>())MyRendererType = RendererType.Text;
			else if(GetComponent<Image>())MyRendererType = RendererType.Image;
			else MyRendererType = RendererType.None;
			break;
		}
	}

	void Reset(){
		CheckRendererMode();
	}
}
#endregion
