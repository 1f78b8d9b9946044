/*
 * Turns a GameObject into a clickable button with animated show, hide, highlight and dim effects.
 * Unity mouse callbacks pass through a Close check and per-button cooldown timers, then forward
 * Index and the GameObject to assigned delegates. Animations are iTween tweens that work on scale
 * and on the color of whichever renderer MyRendererType selects. Awake records the starting scale
 * and color, and the animations tween back toward those values. Tweens reach BntColorValueSet,
 * ActiveOff and UIReScale by method name, so renaming any of them silently stops the tween's
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class UIBtn : MonoBehaviour {
	public enum Status{
		Normal,
		Close,
		Over
	}
	/// <summary>
	/// Every callback receives this button's Index and its own GameObject, so one handler can serve
	/// several buttons.
	/// </summary>
	public delegate void OnBtnEvent( int index , GameObject bnt);
	public enum RendererType{GUITexture,MeshRenderer,None,Image,Sprite}

	/// <summary>
	/// While Close, every mouse callback and AutoClick is suppressed; the hide animations set it
	/// and UIIn/UIFadeIn clear it.
	/// </summary>
	public Status MyStatus;
	public bool AutoClick=false;
	public int Index=0;
	
	public RendererType MyRendererType= RendererType.MeshRenderer;
	Vector3 OriginalPos;
	public Vector3 originalPos{get{return OriginalPos;}}
	public Vector3 OriginalScale;
	public Vector3 originalScale{get{return OriginalScale;}}
	/// <summary>
	/// Stays this half-alpha grey when MyRendererType is None, because Awake has no case that
	/// overwrites it.
	/// </summary>
	Color OriginalColor=new Color(0.5f,0.5f,0.5f,0.5f);
	public Color originalColor{get{return OriginalColor;}}

	/// <summary>
	/// Shader color property read and written in the MeshRenderer path.
	/// </summary>
	public string MaterialType="_TintColor";

	public enum EnableEvent{Off,UIIn,UIFadeIn}
	public EnableEvent OnEnableEvent;

	/// <summary>
	/// Cooldown in seconds shared by press and click; at 0 the timers never advance, but 0 &gt;= 0
	/// keeps every press ready.
	/// </summary>
	public float ClickReloadTime=0;
	float vClickReloadTime=0;
	float vDownReloadTime=0;
	
	// Event
	public OnBtnEvent OnBntMouseDown;
	public OnBtnEvent OnBntMouseDrag;
	public OnBtnEvent OnBntMouseUp;
	public OnBtnEvent OnBntMouseUpAsButton;

	public OnBtnEvent OnBntMouseChick;

	public OnBtnEvent OnBntMouseEnter;
	public OnBtnEvent OnBntMouseExit;

	/// <summary>
	/// Each timer grows only while below the cooldown. Example: with ClickReloadTime 0.5, a press
	/// resets the timer to 0, and about 0.5 s of frames later it is ready again.
	/// </summary>
	void Update(){
		if(ClickReloadTime>0){
		if(vClickReloadTime<ClickReloadTime)
				vClickReloadTime+=Time.deltaTime;
		if(vDownReloadTime<ClickReloadTime)
				vDownReloadTime+=Time.deltaTime;
		}		
		}
	/// <summary>
	/// Captures the resting state that UIIn, UIRest and the click rebounds animate back to; the
	/// component named by MyRendererType must be present or this throws.
	/// </summary>
	void Awake () {
		OriginalPos=transform.position;
		OriginalScale=transform.localScale;
		switch(MyRendererType){
		case RendererType.GUITexture:
				OriginalColor=GetComponent<GUITexture>().color;
				break;
		case RendererType.MeshRenderer:
				// Reads the shared material here, while later tweens write Renderer.material,
				// which Unity instantiates per object, so the captured color stays the asset's
				// value.
				OriginalColor=GetComponent<Renderer>().sharedMaterial.GetColor(MaterialType);
				break;
		case RendererType.Image:
				OriginalColor=GetComponent<Image>().color;
				break;
		case RendererType.Sprite:
				OriginalColor=GetComponent<SpriteRenderer>().color;
				break;
		}

	}

	/// <summary>
	/// Lets a button replay its entrance each time it is re-enabled, for example after UIOut or
	/// UIFadeOut switched it off.
	/// </summary>
	void OnEnable(){
		switch(OnEnableEvent){
		case EnableEvent.UIIn:
				UIIn();
				break;
		case EnableEvent.UIFadeIn:
				UIFadeIn();
				break;
			}
		}

	void OnMouseDown(){
		// Readiness is captured before the down callback can reset the timer, so the click-start
		// recording below still runs on the same press.
		bool downReady=vDownReloadTime>=ClickReloadTime;
		if(OnBntMouseDown!=null && MyStatus!=	Status.Close){
			if(vDownReloadTime>=ClickReloadTime){
				vDownReloadTime=0;
				OnBntMouseDown(Index,this.gameObject);
			}
		}
		if(AutoClick && MyStatus!=Status.Close)
				UIClick(0.2f);

		if(OnBntMouseChick!=null && MyStatus!=	Status.Close)
			if(downReady){
				vDownReloadTime=0;
				// Remembers where the press began so OnMouseUpAsButton can reject releases that
				// moved too far.
				Chick_Pos=Input.mousePosition;
			}
	}
	void OnMouseUpAsButton(){
		// Captured for the same reason as downReady: the first branch may zero the timer before
		// the click check runs.
		bool clickReady=vClickReloadTime>=ClickReloadTime;
		if(OnBntMouseUpAsButton!=null && MyStatus!=	Status.Close)
			if(vClickReloadTime>=ClickReloadTime){
				vClickReloadTime=0;
				OnBntMouseUpAsButton(Index,this.gameObject);
			}
		if(OnBntMouseChick!=null && MyStatus!=	Status.Close)
			if(clickReady){
				vClickReloadTime=0;
				// Input.mousePosition is in screen pixels, so a click fires only if the pointer
				// moved less than 20 pixels between press and release.
				if(Vector3.Distance(Chick_Pos,Input.mousePosition)<20)
					if(OnBntMouseChick!=null)
					OnBntMouseChick(Index,this.gameObject);
			}
	}
	void OnMouseEnter(){
		if(OnBntMouseEnter!=null && MyStatus!=	Status.Close)
			OnBntMouseEnter(Index,this.gameObject);
	}
	void OnMouseExit(){
		if(OnBntMouseExit!=null && MyStatus!=	Status.Close)
			OnBntMouseExit(Index,this.gameObject);
	}

	void OnMouseUp(){
		if(OnBntMouseUp!=null && MyStatus!=	Status.Close)
			OnBntMouseUp(Index,this.gameObject);
	}
	void OnMouseOver(){
	}
	void OnMouseDrag(){
		if(OnBntMouseDrag!=null && MyStatus!=	Status.Close)
			OnBntMouseDrag(Index,this.gameObject);
	}
	Vector3 Chick_Pos=new Vector3(0f,0f,0f);

	/// <summary>
	/// Starts 1.5 times wider and flat, then springs to the recorded scale while the color returns
	/// to the recorded one.
	/// </summary>
	public void UIIn(){
		iTween.Stop(this.gameObject);
		MyStatus=Status.Normal;
		transform.localScale=new Vector3(OriginalScale.x*1.5f,0,OriginalScale.z);
		
		iTween.ScaleTo(this.gameObject,iTween.Hash("scale",OriginalScale,"time",0.3f,"easetype",iTween.EaseType.easeOutBack));
		iTweenColorToSet(OriginalColor,0.3f,iTween.LoopType.none,iTween.EaseType.easeOutQuad);
	}
	public void UIOut(){
		MyStatus=Status.Close;
		iTween.Stop(this.gameObject);
		// After the collapse finishes, iTween calls ActiveOff by name on this object, which
		// disables it.
		iTween.ScaleTo(this.gameObject,iTween.Hash("x",OriginalScale.x*1.5f,"y",0,"time",0.3f,"easetype",iTween.EaseType.easeOutBack,"oncompletetarget",this.gameObject,"oncomplete","ActiveOff"));
	}
	public void UIFadeOut(){
		MyStatus=Status.Close;
		iTween.Stop(this.gameObject);
		// Fades alpha to 0 and then disables the object; with MyRendererType None no tween starts,
		// so ActiveOff never runs and the object stays active.
		iTweenColorToSet(0,0.3f,iTween.LoopType.none,iTween.EaseType.easeOutQuad,"ActiveOff");
	}
	public void UIZoomOut(float time){
		MyStatus=Status.Close;
		iTween.Stop(this.gameObject);
		// Doubles the size while fading out over the same duration; the fade's completion disables
		// the object.
		iTween.ScaleTo(this.gameObject,iTween.Hash("x",OriginalScale.x*2f,"y",OriginalScale.y*2f,"time",time,"easetype",iTween.EaseType.easeInQuad));
		iTweenColorToSet(0,time,iTween.LoopType.none,iTween.EaseType.linear,"ActiveOff");
	}
	public void UIFadeIn(){
		iTween.Stop(this.gameObject);
		MyStatus=Status.Normal;
		transform.localScale=OriginalScale;
		// Snaps to a transparent grey first, so the fade always starts invisible even if the
		// object was mid-fade.
		iTweenColorSet(new Color(0.5f,0.5f,0.5f,0f),OriginalColor,0.3f,iTween.LoopType.none,iTween.EaseType.easeOutQuad);
	}

	public void UIOn(){
		UIOn(1.3f);
		}
	public void UIOn(float OnSize){
		StartCoroutine(_UIOn(OnSize));
		}
	/// <summary>
	/// Stops running tweens and waits until the end of the frame before starting new ones, so the
	/// stopped tweens, which are removed by deferred Destroy, are gone first.
	/// </summary>
	IEnumerator _UIOn(float OnSize){
		iTween.Stop(gameObject);
		yield return new WaitForEndOfFrame();
		// Example: with the default OnSize 1.3 and a resting scale of (1,1,1), the button grows to
		// (1.3,1.3,1.3).
		iTween.ScaleTo(gameObject,iTween.Hash("scale",OriginalScale*OnSize,"time",0.3f,"easetype",iTween.EaseType.easeInOutBack));
		iTweenColorToSet(OriginalColor,0.3f,iTween.LoopType.none,iTween.EaseType.easeInOutSine);
	}
	/// <summary>
	/// Same end state as UIOn, applied instantly with no tween.
	/// </summary>
	public void UIOn_NoAction(float OnSize){
		gameObject.transform.localScale=OriginalScale*OnSize;
		BntColorValueSet(OriginalColor);
		}


	public void UIOff(){
		StartCoroutine(_UIOff(0.9f));
		}

	public void UIOff(float OffSize){
		StartCoroutine(_UIOff(OffSize));
	}
	IEnumerator _UIOff(float OffSize){
		iTween.Stop(gameObject);
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject,iTween.Hash("scale",OriginalScale*OffSize,"time",0.3f,"easetype",iTween.EaseType.easeInOutBack));
		// Mesh materials dim to a half-alpha dark grey; the other renderer types use a lighter,
		// opaque grey. None gets no color change.
		switch(MyRendererType){
		case RendererType.MeshRenderer:
				iTweenColorToSet(new Color(0.2f,0.2f,0.2f,0.5f),0.3f,iTween.LoopType.none,iTween.EaseType.easeInOutSine);
				break;
		case RendererType.GUITexture:
		case RendererType.Image:
		case RendererType.Sprite:
				iTweenColorToSet(new Color(0.4f,0.4f,0.4f,1f),0.3f,iTween.LoopType.none,iTween.EaseType.easeInOutSine);
				break;
		}
	}

	/// <summary>
	/// Instant counterpart of UIOff, using the same dim colors.
	/// </summary>
	public void UIOff_NoAction(float OffSize){
		gameObject.transform.localScale=OriginalScale*OffSize;
		switch(MyRendererType){
		case RendererType.MeshRenderer:
  		BntColorValueSet(new Color(0.2f,0.2f,0.2f,0.5f));
			break;
		case RendererType.GUITexture:
		case RendererType.Image:
		case RendererType.Sprite:
  		BntColorValueSet(new Color(0.4f,0.4f,0.4f,1f));
			break;
		}
	}

	public void UIReScale(){
		StartCoroutine(_UIReScale());
	}
	IEnumerator _UIReScale(){
		iTween.Stop(gameObject);
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject,iTween.Hash("scale",OriginalScale,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
	}
	/// <summary>
	/// Restores both scale and color, undoing UIOn or UIOff.
	/// </summary>
	public void UIRest(){
		StartCoroutine(_UIRest());
	}
	public void UIRest_NoAct(){
		gameObject.transform.localScale=OriginalScale;
		BntColorValueSet(OriginalColor);
	}
	IEnumerator _UIRest(){
		iTween.Stop(gameObject);
		yield return new WaitForEndOfFrame();
		iTween.ScaleTo(gameObject,iTween.Hash("scale",OriginalScale,"time",0.3f,"easetype",iTween.EaseType.easeOutQuad));
		iTweenColorToSet(OriginalColor,0.3f,iTween.LoopType.none,iTween.EaseType.easeOutQuad);
	}

	/// <summary>
	/// Bumps to 115% and then, through the oncomplete name, calls UIReScale to ease back to the
	/// recorded scale.
	/// </summary>
	public void UIClick(float time){
		iTween.ScaleTo(gameObject,iTween.Hash("x",OriginalScale.x*1.15f,"y",OriginalScale.y*1.15f,"time",time,"easetype",iTween.EaseType.easeOutBack,"oncomplete","UIReScale"));
	}
	public void UIClick(float time, Vector2 ClickScale){
		iTween.ScaleTo(gameObject,iTween.Hash("x",OriginalScale.x*ClickScale.x,"y",OriginalScale.y*ClickScale.y,"time",time,"easetype",iTween.EaseType.easeOutBack,"oncomplete","UIReScale"));
	}
	public void UIClick2(float time){
		iTween.ScaleTo(gameObject,iTween.Hash("x",OriginalScale.x*1.1f,"y",OriginalScale.y*1.3f,"time",time,"easetype",iTween.EaseType.easeOutBack,"oncomplete","UIReScale"));
	}
	/// <summary>
	/// Squashes to zero height at 1.5 times width, then springs back through UIReScale.
	/// </summary>
	public void UIClick3(float time){
		iTween.ScaleTo(gameObject,iTween.Hash("x",OriginalScale.x*1.5,"y",OriginalScale.y*0f,"time",time,"easetype",iTween.EaseType.easeOutExpo,"oncomplete","UIReScale"));
	}
	public void UIClick(){
		iTween.ScaleTo(gameObject,iTween.Hash("x",OriginalScale.x*1.15f,"y",OriginalScale.y*1.15f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack,"oncomplete","UIReScale"));
	}
	public void UIClick2(){
		iTween.ScaleTo(gameObject,iTween.Hash("x",OriginalScale.x*1.1f,"y",OriginalScale.y*1.3f,"time",0.3f,"easetype",iTween.EaseType.easeOutBack,"oncomplete","UIReScale"));
	}
	/// <summary>
	/// Reached only through iTween oncomplete callbacks that name it.
	/// </summary>
	void ActiveOff(){
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Tweens only alpha toward a, keeping the current RGB, and passes oncomplete so a method can
	/// run when the fade ends.
	/// </summary>
	void iTweenColorToSet(float a,float time,iTween.LoopType loop,iTween.EaseType ease,string oncomplete){
		switch(MyRendererType){
		case RendererType.GUITexture:
				iTween.ColorTo(this.gameObject,iTween.Hash("a",a,"time",time,"looptype",loop,"easetype",ease,"oncompletetarget",this.gameObject,"oncomplete",oncomplete));
				break;
		case RendererType.MeshRenderer:
			Color From_Color=GetComponent<Renderer>().material.GetColor(MaterialType);
			Color To_Color=new Color(From_Color.r,From_Color.g,From_Color.b,a);
			// ValueTo interpolates the color and calls BntColorValueSet each frame, because
			// iTween's ColorTo is not used for the material, Image or sprite paths.
			iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",From_Color,"to",To_Color,"easetype",ease,"time",time,"looptype",loop,"onupdate","BntColorValueSet","oncompletetarget",this.gameObject,"oncomplete",oncomplete));
			break;
		case RendererType.Image:
			From_Color=GetComponent<Image>().color;
			To_Color=new Color(From_Color.r,From_Color.g,From_Color.b,a);
			iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",From_Color,"to",To_Color,"easetype",ease,"time",time,"looptype",loop,"onupdate","BntColorValueSet","oncompletetarget",this.gameObject,"oncomplete",oncomplete));
			break;
		case RendererType.Sprite:
			From_Color=GetComponent<SpriteRenderer>().color;
			To_Color=new Color(From_Color.r,From_Color.g,From_Color.b,a);
			iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",From_Color,"to",To_Color,"easetype",ease,"time",time,"looptype",loop,"onupdate","BntColorValueSet","oncompletetarget",this.gameObject,"oncomplete",oncomplete));
			break;
			}
		}



	/// <summary>
	/// Tweens the whole color from its current value to To_Color, with no completion callback.
	/// </summary>
	void iTweenColorToSet(Color To_Color,float time,iTween.LoopType loop,iTween.EaseType ease){
		switch(MyRendererType){
		case RendererType.GUITexture:
				iTween.ColorTo(this.gameObject,iTween.Hash("Color",To_Color,"time",time,"looptype",loop,"easetype",ease));
				break;
		case RendererType.MeshRenderer:
			Color From_Color=GetComponent<Renderer>().material.GetColor(MaterialType);
			iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",From_Color,"to",To_Color,"easetype",ease,"time",time,"looptype",loop,"onupdate","BntColorValueSet"));
			break;
		case RendererType.Image:
			From_Color=GetComponent<Image>().color;
			iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",From_Color,"to",To_Color,"easetype",ease,"time",time,"looptype",loop,"onupdate","BntColorValueSet"));
			break;
		case RendererType.Sprite:
			From_Color=GetComponent<SpriteRenderer>().color;
			iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",From_Color,"to",To_Color,"easetype",ease,"time",time,"looptype",loop,"onupdate","BntColorValueSet"));
			break;
			}
		}
	/// <summary>
	/// Sets the start color immediately before tweening, so the animation never begins from a stale
	/// color.
	/// </summary>
	void iTweenColorSet(Color From_Color,Color To_Color,float time,iTween.LoopType loop,iTween.EaseType ease){
		switch(MyRendererType){
		case RendererType.GUITexture:
				GetComponent<GUITexture>().color=From_Color;
				iTween.ColorTo(this.gameObject,iTween.Hash("Color",To_Color,"time",time,"looptype",loop,"easetype",ease));
				break;
		case RendererType.MeshRenderer:
				GetComponent<Renderer>().material.SetColor(MaterialType,From_Color);
				iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",From_Color,"to",To_Color,"easetype",ease,"time",time,"looptype",loop,"onupdate","BntColorValueSet"));
				break;
		case RendererType.Image:
				GetComponent<Image>().color=From_Color;
				iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",From_Color,"to",To_Color,"easetype",ease,"time",time,"looptype",loop,"onupdate","BntColorValueSet"));
				break;
		case RendererType.Sprite:
				GetComponent<SpriteRenderer>().color=From_Color;
				iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",From_Color,"to",To_Color,"easetype",ease,"time",time,"looptype",loop,"onupdate","BntColorValueSet"));
				break;
			}
		}

	/// <summary>
	/// Per-frame target of the color tweens and the direct setter for the no-action methods; does
	/// nothing for None.
	/// </summary>
	void BntColorValueSet(Color ColorValue){
		switch(MyRendererType){
		case RendererType.GUITexture:
				GetComponent<GUITexture>().color=ColorValue;
				break;
		case RendererType.MeshRenderer:
				GetComponent<Renderer>().material.SetColor(MaterialType,ColorValue);
				break;
		case RendererType.Image:
				GetComponent<Image>().color=ColorValue;
				break;
		case RendererType.Sprite:
				GetComponent<SpriteRenderer>().color=ColorValue;
				break;
			}
		}

	/// <summary>
	/// Keeps the selected type if its component exists, otherwise falls back in a fixed order to
	/// another renderer type, or to None. GUITexture and None are left unchanged.
	/// </summary>
	void CheckRendererMode(){
		switch(MyRendererType){
		case RendererType.Sprite:
			if(GetComponent<SpriteRenderer>())
					MyRendererType=RendererType.Sprite;
			else if(GetComponent<Renderer>())
					MyRendererType=RendererType.MeshRenderer;
			else if(GetComponent<Image>())
					MyRendererType=RendererType.Image;
			else
					MyRendererType=RendererType.None;
			break;
		case RendererType.MeshRenderer:
			if(GetComponent<Renderer>())
				MyRendererType=RendererType.MeshRenderer;
		else if(GetComponent<SpriteRenderer>())
					MyRendererType=RendererType.Sprite;
		else if(GetComponent<Image>())
					MyRendererType=RendererType.Image;
		else
				MyRendererType=RendererType.None;
				break;
		case RendererType.Image:
			if(GetComponent<Image>())
					MyRendererType=RendererType.Image;
			else if(GetComponent<SpriteRenderer>())
					MyRendererType=RendererType.Sprite;
			else if(GetComponent<Renderer>())
					MyRendererType=RendererType.MeshRenderer;
			else
					MyRendererType=RendererType.None;
				break;
			}

		}
	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so the renderer type
	/// is adjusted to the components actually present.
	/// </summary>
	void Reset() {
		CheckRendererMode();

		}
}
