/*
 * Animates this GameObject's position, rotation, scale and color with iTween, and runs a
 * completion step once every started channel has finished. Each channel can be followed by a
 * second stage. Awake caches the starting transform and color, applies the chosen start values,
 * and turns off deactivate-on-finish and the completion event when an enabled channel never ends.
 * Start, or the iTweenSet coroutine on a delay or reset, counts the enabled channels into
 * CompleteWait and launches each one. iTween calls the named oncomplete methods back by string;
 * those either start stage two or decrement CompleteWait in iTweenComplete. Tweens are named Move,
 * Rotate, Scale, Color or Shake, so public calls can stop one channel and leave the others
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The Flag booleans choose which channels run at all. Fields ending in 2 hold each channel's
/// second stage. Only the stage-one flags add to CompleteWait, because a second stage replaces its
/// channel's single final completion rather than adding one.
/// </summary>
public class Tool_iTween : MonoBehaviour
{
	/// <summary>
	/// The first enable is skipped. On later enables during play, OnEnable calls _Reset, which
	/// replays the whole sequence from the configured start values.
	/// </summary>
	public bool UseOnEnable;
	// UseOnEnable為使用OnEnable的效果

	public float DelayTime;
	// DelayTime = 啟動延遲時間。

	public enum RendererMode{Sprite, Mesh, Image, Text, Text3D, None, CanvasGroup};
	/// <summary>
	/// None leaves the object as it is. OriginalValue restores what Awake captured. iTweenForm
	/// snaps to the Form values of the stage-one settings. StartValueSet applies this in Awake and
	/// again in _Reset.
	/// </summary>
	public enum RestStart{None,OriginalValue,iTweenForm};
	/// <summary>
	/// Picks the iTween call per channel. Addition and By map to the Add and By tweens, To and Form
	/// to the To and From tweens. FormTo snaps to Form and then tweens to To, and Shake uses
	/// iTween's shake. SlowShake chains random To targets around the start point; scale treats it
	/// as Shake, and color has no case for either shake style.
	/// </summary>
	public enum Style{Addition, To, Form, FormTo, Shake, By, SlowShake};
	/// <summary>
	/// Governs color, scale and rotation only; position follows RestStartValue_Move so the two can
	/// be set apart.
	/// </summary>
	public RestStart RestStartValue;
	// RestStartValue = 用在Reset前的設定

	public RestStart RestStartValue_Move;
	// RestStartValue_Move = 用在Reset前的Move設定

	public RendererMode MyRendererMode;
	// MyRendererMode = 物件顏色類型。Sprite為精靈,Mesh為Mesh Material。

	private bool InitialEnable = true;
	/// <summary>
	/// Cached in Awake; every method that reads or writes the transform goes through this field, so
	/// none of them may run before Awake.
	/// </summary>
	private Transform Mytransform;
	// Mytransform = 物件自己的Transform

	private Space MySpace = Space.Self;

	public bool MoveFlag; 			// MoveFlag = 物件是否會移動
	public iTweenSetDef MoveSetMode = new iTweenSetDef();	// MoveSetMode = 移動的相關設定
	/// <summary>
	/// Centre for SlowShake move targets. It is captured from the current position when SlowShake
	/// starts, in local or world space by islocal, so every random target stays around that point
	/// instead of drifting from the last one.
	/// </summary>
	private Vector3 ShakeOriginaPos;
	/// <summary>
	/// Captured once in Awake, in the space chosen by the stage-one islocal; StartValueSet puts it
	/// back when RestStartValue_Move is OriginalValue.
	/// </summary>
	private Vector3 OriginalPos;	// 起始位置
	/// <summary>
	/// Settings of the move stage now running. Both MoveSet overloads set it, so MoveAdd, MoveBy
	/// and SlowShakeMove repeat with stage-two values once stage two has begun.
	/// </summary>
	private iTweenSetDef MoveNowSet;


	public bool RotationFlag; 		// RotationFlag = 物件是否會旋轉	
	public iTweenSetDef RotationSetMode = new iTweenSetDef();	// RotationSetMode = 旋轉的相關設定
	/// <summary>
	/// Euler angles that SlowShakeRotate offsets from, captured when a SlowShake rotation starts.
	/// </summary>
	private Vector3 ShakeOriginaRotate;
	/// <summary>
	/// Stored as Euler angles and turned back into a rotation with Quaternion.Euler when restored.
	/// </summary>
	private Vector3 OriginalRotate;	// 起始角度


	public bool ScaleFlag; 			// ScaleFlag = 物件是否會縮放
	public iTweenSetScale ScaleSetMode = new iTweenSetScale();	// ScaleSetMode = 縮放的相關設定
	/// <summary>
	/// Also the base for UseRatio. Ratio settings are multiplied per axis by this Awake-time scale,
	/// so repeated runs do not compound on each other.
	/// </summary>
	private Vector3 OriginalScale; 	// 起始縮放


	public bool ColorFlag; 			// ColorFlag = 物件是否會變色
	public iTweenSetColor ColorSetMode = new iTweenSetColor();	// ColorSetMode = 變更顏色的相關設定
	/// <summary>
	/// Read in Awake after CheckRendererMode, so it comes from the component the mode names. The To
	/// mode restarts from it, and the Form mode returns to it.
	/// </summary>
	private Color OriginalColor;	// 起始顏色

	/// <summary>
	/// Awake clears it whenever an enabled channel never ends. When it is still set, iTweenComplete
	/// deactivates the GameObject after the last channel finishes.
	/// </summary>
	public bool CompleteColse;
	// CompleteColse = 完成後關閉discription : PingPong及Loop設定下無效

	private bool CompleteEventOn;
	/// <summary>
	/// Example: with MoveFlag and ColorFlag on, it starts at 2. Move finishing leaves 1 and
	/// returns; color finishing reaches 0 and runs the completion step. Loop channels driven by
	/// InvokeRepeating never decrement it.
	/// </summary>
	private int CompleteWait;
	// CompleteWait = 尚未完成的動作數, 全部完成後才執行完成步驟
	public UnityEvent CompleteEvent;

	/// <summary>
	/// Stage two starts only from the stage-one completion callback, so it never runs after a stage
	/// one that does not finish.
	/// </summary>
	public bool MoveFlag2;			// Move移動Flag of 第二階段
	public iTweenSetDef MoveSetMode2 = new iTweenSetDef();	// Move移動的相關設定 of 第二階段
	/// <summary>
	/// Set to true just before stage two starts, so the next Moveoncomplete counts as the channel's
	/// final completion. Public MoveSet sets it back to false for a fresh run.
	/// </summary>
	private bool Move2End;

	public bool RotationFlag2; 		// 旋轉Flag of 第二階段	
	public iTweenSetDef RotationSetMode2 = new iTweenSetDef();	// 旋轉的相關設定 of 第二階段
	/// <summary>
	/// Set to true when stage two starts, so the next Rotationoncomplete goes to iTweenComplete;
	/// public RotationSet clears it.
	/// </summary>
	private bool Rotation2End;

	public bool ScaleFlag2; 		// 縮放Flag of 第二階段
	public iTweenSetScale ScaleSetMode2 = new iTweenSetScale();	// 縮放的相關設定 of 第二階段
	/// <summary>
	/// Besides marking stage two as started, it makes _ScalePingPong take its leg count from
	/// ScaleSetMode2 instead of ScaleSetMode.
	/// </summary>
	private bool Scale2End;

	public bool ColorFlag2; 		// 變色Flag of 第二階段
	public iTweenSetColor ColorSetMode2 = new iTweenSetColor();	// 變更顏色的相關設定 of 第二階段
	/// <summary>
	/// Besides marking stage two as started, it makes _ColorPingPong take its leg count from
	/// ColorSetMode2.
	/// </summary>
	private bool Color2End;

//========================================================================================
//			設定
//========================================================================================
	private void MoveSet(iTweenSetDef MoveSetMode){
		// Stage-two entry point, called from Moveoncomplete. The parameter hides the field of the
		// same name. Unlike public MoveSet, it leaves Move2End alone, so the true value set just
		// before survives and the next completion ends the channel.
		MoveNowSet = MoveSetMode;
		// Add and By tweens take a Space, while To and From take islocal; both are derived from
		// the same islocal setting.
		if(MoveSetMode.islocal)
			MySpace = Space.Self;
		else
			MySpace = Space.World;

		switch(MoveSetMode.Mode){
		case Style.Addition:

			// Only none and pingPong go to iTween directly. A loop looptype is handled by repeated
			// calls instead, and any other looptype starts nothing.
			switch(MoveSetMode.Looptype){
			case iTween.LoopType.none:
			case iTween.LoopType.pingPong:
				// The oncomplete value is the name of a method on this class that iTween calls by
				// string, so renaming Moveoncomplete silently breaks the stage chain and the
				// completion count.
				iTween.MoveAdd (gameObject, iTween.Hash("name","Move","amount", MoveSetMode.Value,"looptype", MoveSetMode.Looptype, "easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"space",MySpace,"oncomplete", "Moveoncomplete"));
				break;

			case iTween.LoopType.loop:
				// Calls MoveAdd by name now and then every Time seconds. Each call is a fresh Add
				// with no oncomplete, so this channel never completes and only CancelInvoke stops
				// it.
				InvokeRepeating("MoveAdd",0,MoveSetMode.Time);
				break;

			}
			break;
			
		case Style.By:
			
			switch(MoveSetMode.Looptype){
			case iTween.LoopType.none:
			case iTween.LoopType.pingPong:		
				iTween.MoveBy (gameObject, iTween.Hash("name","Move","amount", MoveSetMode.Value,"looptype", MoveSetMode.Looptype, "easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"space",MySpace,"oncomplete", "Moveoncomplete"));
				break;
				
			case iTween.LoopType.loop:
				InvokeRepeating("MoveBy",0,MoveSetMode.Time);
				break;
				
			}
			break;
			
		case Style.To:
			iTween.MoveTo(gameObject, iTween.Hash("name","Move","position",MoveSetMode.To,"looptype",MoveSetMode.Looptype,"easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"islocal",MoveSetMode.islocal,"oncomplete", "Moveoncomplete"));		
			break;

		case Style.Form:
			iTween.MoveFrom(gameObject, iTween.Hash("name","Move","position",MoveSetMode.Form,"looptype",MoveSetMode.Looptype,"easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"islocal",MoveSetMode.islocal,"oncomplete", "Moveoncomplete"));		
			break;

		case Style.FormTo:
			//先把物件設定定位位置,來決定接下來的移動路徑
			if(MoveSetMode.islocal)
				Mytransform.localPosition = MoveSetMode.Form;			
			else
				Mytransform.position = MoveSetMode.Form;			
			
			// The transform was just snapped to Form, so this MoveTo runs from Form to To; with a
			// pingPong looptype it swings between the two.
			iTween.MoveTo(gameObject, iTween.Hash("name","Move","position",MoveSetMode.To,"looptype",MoveSetMode.Looptype,"easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"islocal",MoveSetMode.islocal,"oncomplete", "Moveoncomplete"));		
			break;
			
		case Style.Shake:
			// Named Shake rather than Move, so StopByName on Move leaves it running; only a
			// whole-object stop such as iTween.Stop in _Reset ends it.
			iTween.ShakePosition(gameObject, iTween.Hash("name","Shake","amount", MoveSetMode.Value,"looptype",MoveSetMode.Looptype, "time", MoveSetMode.Time,"oncomplete", "Moveoncomplete"));
			break;

		// The current position becomes the shake centre before the first random target is picked.
		case Style.SlowShake:
			if(MoveSetMode.islocal)
				ShakeOriginaPos = Mytransform.localPosition;
			else
				ShakeOriginaPos = Mytransform.position;
			
			// SlowShakeMove reads MoveNowSet, which was set at the top of this method, so it uses
			// the stage-two values.
			SlowShakeMove();
			break;
		}
	}

	/// <summary>
	/// Stage-two entry point, called from Rotationoncomplete, and it leaves Rotation2End set. Its
	/// loop helpers, RotateAdd and RotateBy, read the RotationSetMode field, not this parameter.
	/// </summary>
	private void RotationSet(iTweenSetDef RotationSetMode){
		switch(RotationSetMode.Mode){
		case Style.Addition:

			switch(RotationSetMode.Looptype){
			case iTween.LoopType.none:
			case iTween.LoopType.pingPong:
				iTween.RotateAdd (gameObject, iTween.Hash("name","Rotate","amount", RotationSetMode.Value,"looptype", RotationSetMode.Looptype, "easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"oncomplete", "Rotationoncomplete"));
				break;
				
			case iTween.LoopType.loop:
				// Same loop scheme as move: RotateAdd runs by name every Time seconds with no
				// oncomplete, so the channel never reports completion.
				InvokeRepeating("RotateAdd",0,RotationSetMode.Time);
				break;
				
			}
			break;
			
		case Style.By:
			
			switch(RotationSetMode.Looptype){
			case iTween.LoopType.none:
			case iTween.LoopType.pingPong:		
				iTween.RotateBy (gameObject, iTween.Hash("name","Rotate","amount", RotationSetMode.Value,"looptype", RotationSetMode.Looptype, "easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"oncomplete", "Rotationoncomplete"));
				break;
				
			case iTween.LoopType.loop:
				InvokeRepeating("RotateBy",0,RotationSetMode.Time);
				break;
				
			}
			break;
			
		case Style.To:
			iTween.RotateTo(gameObject, iTween.Hash("name","Rotate","rotation", RotationSetMode.To,"looptype",RotationSetMode.Looptype,"easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"islocal",RotationSetMode.islocal,"oncomplete", "Rotationoncomplete"));
			break;
			
		case Style.Form:
			iTween.RotateFrom(gameObject, iTween.Hash("name","Rotate","rotation",RotationSetMode.Form,"looptype",RotationSetMode.Looptype,"easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"islocal",RotationSetMode.islocal,"oncomplete", "Rotationoncomplete"));		
			break;
			
		case Style.FormTo:
			//先把物件設定定位位置,來決定接下來的移動路徑
			if(RotationSetMode.islocal)
				Mytransform.localRotation = Quaternion.Euler(RotationSetMode.Form);
			else
				Mytransform.rotation = Quaternion.Euler(RotationSetMode.Form);
			
			iTween.RotateTo(gameObject, iTween.Hash("name","Rotate","rotation", RotationSetMode.To,"looptype",RotationSetMode.Looptype,"easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"islocal",RotationSetMode.islocal,"oncomplete", "Rotationoncomplete"));				
			break;
			
		case Style.Shake:
			iTween.ShakeRotation(gameObject, iTween.Hash("name","Shake","amount", RotationSetMode.Value,"looptype",RotationSetMode.Looptype, "time", RotationSetMode.Time,"oncomplete", "Rotationoncomplete"));
			break;
			
			
		// The shake centre is taken from the current rotation in the chosen space, so the object
		// wobbles around where it stands now.
		case Style.SlowShake:
			if(RotationSetMode.islocal){	
				ShakeOriginaRotate = Mytransform.localRotation.eulerAngles;
			}
			else{
				ShakeOriginaRotate = Mytransform.rotation.eulerAngles;
			}
			// SlowShakeRotate takes its amount, time and looptype from the RotationSetMode field
			// (stage one), not from this parameter.
			SlowShakeRotate();
			break;
		}
	}

	/// <summary>
	/// Stage-two entry point, called from Scaleoncomplete. Scale has no InvokeRepeating branch, so
	/// a loop looptype goes to iTween as is.
	/// </summary>
	private void ScaleSet(iTweenSetScale ScaleSetMode){
		if(!ScaleSetMode.UseRatio){//不使用比率
			switch(ScaleSetMode.Mode){
			case Style.Addition:
				iTween.ScaleAdd (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleSetMode.Looptype, "easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.By:
				iTween.ScaleBy (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleSetMode.Looptype, "easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.To:
				// A PingPongCount above 1 replaces iTween's looping with _ScalePingPong, which
				// runs exactly that many legs and then reports completion. A count of 0 or 1 uses
				// the iTween looptype.
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(Mytransform.localScale,ScaleSetMode.To,ScaleSetMode.Time,ScaleSetMode.EaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ScaleSetMode.To,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));		
				break;
				
				
			case Style.Form:
				if(ScaleSetMode.PingPongCount>1){
					// The current scale becomes the target before the snap to Form, so the
					// ping-pong runs between Form and where the object stood.
					ScaleSetMode.To = Mytransform.localScale;
					Mytransform.localScale = ScaleSetMode.Form;				
					ScalePingPong(ScaleSetMode.Form,ScaleSetMode.To,ScaleSetMode.Time,ScaleSetMode.EaseType);					
				}
				else{					
					iTween.ScaleFrom(gameObject, iTween.Hash("name","Scale","scale",ScaleSetMode.Form,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));		
				}
				break;
				
			case Style.FormTo:
				//先把物件設定定位位置,來決定接下來的移動路徑				
				Mytransform.localScale = ScaleSetMode.Form;
				
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(ScaleSetMode.Form,ScaleSetMode.To,ScaleSetMode.Time,ScaleSetMode.EaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ScaleSetMode.To,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));				
				break;
				
			case Style.Shake:		
			// SlowShake falls through to the plain ShakeScale call; scale has no random-target
			// variant.
			case Style.SlowShake:
				iTween.ShakeScale(gameObject, iTween.Hash("name","Shake","amount", ScaleSetMode.Value,"looptype",ScaleSetMode.Looptype, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));			
				break;
			}
		}
		else{//使用比率
			// Ratio mode scales each setting per axis by OriginalScale. Example: OriginalScale
			// (2,2,1) and To (1.5,1.5,1) give ToScaleValue (3,3,1).
			Vector3 ChangeValue = new Vector3(ScaleSetMode.Value.x*OriginalScale.x,ScaleSetMode.Value.y*OriginalScale.y,ScaleSetMode.Value.z*OriginalScale.z);
			Vector3 ToScaleValue = new Vector3(ScaleSetMode.To.x*OriginalScale.x,ScaleSetMode.To.y*OriginalScale.y,ScaleSetMode.To.z*OriginalScale.z);
			Vector3 FormScaleValue = new Vector3(ScaleSetMode.Form.x*OriginalScale.x,ScaleSetMode.Form.y*OriginalScale.y,ScaleSetMode.Form.z*OriginalScale.z);

			switch(ScaleSetMode.Mode){
			case Style.Addition:
				// Add and By still pass Value as given; only the shake branch below uses the
				// ratio-scaled ChangeValue.
				iTween.ScaleAdd (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleSetMode.Looptype, "easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.By:
				iTween.ScaleBy (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleSetMode.Looptype, "easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.To:
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(Mytransform.localScale,ToScaleValue,ScaleSetMode.Time,ScaleSetMode.EaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ToScaleValue,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));		
				break;
				
				
			case Style.Form:
				if(ScaleSetMode.PingPongCount>1){
					ToScaleValue = Mytransform.localScale;
					Mytransform.localScale = FormScaleValue;				
					ScalePingPong(FormScaleValue,ToScaleValue,ScaleSetMode.Time,ScaleSetMode.EaseType);					
				}
				else{					
					iTween.ScaleFrom(gameObject, iTween.Hash("name","Scale","scale",FormScaleValue,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));		
				}
				break;
				
			case Style.FormTo:
				//先把物件設定定位位置,來決定接下來的移動路徑				
				Mytransform.localScale = FormScaleValue;
				
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(FormScaleValue,ToScaleValue,ScaleSetMode.Time,ScaleSetMode.EaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ToScaleValue,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));				
				break;
				
			case Style.Shake:		
			case Style.SlowShake:
				iTween.ShakeScale(gameObject, iTween.Hash("name","Shake","amount", ChangeValue,"looptype",ScaleSetMode.Looptype, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));			
				break;
			}
		}
	}

	private void ColorSet(iTweenSetColor ColorSetMode){
		switch(ColorSetMode.Mode){
		// Both styles act like To with the looptype forced to none: reset to OriginalColor, then
		// tween to To.
		case Style.Addition:
		case Style.By:		
			// The color is written first, so the GetColorValue read just after returns
			// OriginalColor as the tween's start.
			ColorValueSet(OriginalColor);
			iTween.ValueTo(gameObject, iTween.Hash("name","Color","from",GetColorValue(),"to", ColorSetMode.To,"looptype",iTween.LoopType.none,"easetype",ColorSetMode.EaseType,"time",ColorSetMode.Time,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));
			break;
			
		case Style.To:
			ColorValueSet(OriginalColor);
			if(ColorSetMode.PingPongCount>1)
				ColorPingPong(GetColorValue(),ColorSetMode.To,ColorSetMode.Time);
			else	
				iTween.ValueTo(gameObject, iTween.Hash("name","Color","from", GetColorValue(),"to", ColorSetMode.To,"looptype",ColorSetMode.Looptype,"easetype",ColorSetMode.EaseType,"time",ColorSetMode.Time,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));
			break;
			
		case Style.Form:
			// The Form style snaps to the Form color and tweens back to the Awake-time color.
			ColorValueSet(ColorSetMode.Form);
			if(ColorSetMode.PingPongCount>1)
				ColorPingPong(ColorSetMode.Form,OriginalColor,ColorSetMode.Time);
			else
				iTween.ValueTo(gameObject, iTween.Hash("name","Color","from", ColorSetMode.Form,"to", OriginalColor,"looptype",ColorSetMode.Looptype,"easetype",ColorSetMode.EaseType,"time",ColorSetMode.Time,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));
			break;
			
		case Style.FormTo:		
			ColorValueSet(ColorSetMode.Form);
			if(ColorSetMode.PingPongCount>1)
				ColorPingPong(ColorSetMode.Form,ColorSetMode.To,ColorSetMode.Time);
			else
				iTween.ValueTo(gameObject, iTween.Hash("name","Color","from", ColorSetMode.Form,"to", ColorSetMode.To,"looptype",ColorSetMode.Looptype,"easetype",ColorSetMode.EaseType,"time",ColorSetMode.Time,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));			
			break;
		}
	}

	/// <summary>
	/// The order matters. The transform is cached first, then the renderer mode is settled, so the
	/// original color is read from the right component. The start values are applied only after all
	/// originals are captured.
	/// </summary>
	private void Awake(){
		// The scale is captured before StartValueSet can snap it to Form, so ratio mode and
		// OriginalValue always refer to the authored scale.
		Mytransform = transform;
		OriginalScale = Mytransform.localScale;

		CheckRendererMode();		
		// Reads the color only after CheckRendererMode, so it is not taken from a component the
		// mode does not match.
		OriginalColor = GetColorValue();

		// Position and rotation are stored in the space set by the stage-one islocal, and
		// StartValueSet restores them in that same space.
		if(MoveSetMode.islocal)
			OriginalPos = Mytransform.localPosition;
		else
			OriginalPos = Mytransform.position;			

		if(RotationSetMode.islocal)
			OriginalRotate = Mytransform.localRotation.eulerAngles;
		else
			OriginalRotate = Mytransform.rotation.eulerAngles;

//		-----RestStartValue-----
		StartValueSet();

//		-----CompleteEvent Check-----
		if(CompleteEvent!=null)
			CompleteEventOn = true;

//		-----CompleteColse Check-----
		if(CompleteColse || CompleteEventOn){
			// Color and scale count as endless when they loop, or when they ping-pong through
			// iTween because PingPongCount is below 2. A count of 2 or more runs the coroutine,
			// which ends on its own. Stage two is checked only when stage one passes.
			if(ColorFlag){
				if(ColorSetMode.Looptype==iTween.LoopType.loop || (ColorSetMode.Looptype==iTween.LoopType.pingPong && ColorSetMode.PingPongCount<2)){
					CompleteColse = false;
					CompleteEventOn = false;
				}else if(ColorFlag2){
					if(ColorSetMode2.Looptype==iTween.LoopType.loop || (ColorSetMode2.Looptype==iTween.LoopType.pingPong && ColorSetMode2.PingPongCount<2)){
						CompleteColse = false;
						CompleteEventOn = false;
					}				
				}
			}				

			if(ScaleFlag){
				if(ScaleSetMode.Looptype==iTween.LoopType.loop || (ScaleSetMode.Looptype==iTween.LoopType.pingPong && ScaleSetMode.PingPongCount<2)){
					CompleteColse = false;
					CompleteEventOn = false;
				}else if(ScaleFlag2){
					if(ScaleSetMode2.Looptype==iTween.LoopType.loop || (ScaleSetMode2.Looptype==iTween.LoopType.pingPong && ScaleSetMode2.PingPongCount<2)){
						CompleteColse = false;
						CompleteEventOn = false;
					}
				}
			}

			// Rotation and move treat any looptype other than none as endless, pingPong included,
			// because they have no counted ping-pong.
			if(RotationFlag){
				if(RotationSetMode.Looptype!=iTween.LoopType.none){
					CompleteColse = false;
					CompleteEventOn = false;
				}else if(RotationFlag2 && RotationSetMode2.Looptype!=iTween.LoopType.none){
					CompleteColse = false;
					CompleteEventOn = false;
				}
			}

			if(MoveFlag){
				if(MoveSetMode.Looptype!=iTween.LoopType.none){
					CompleteColse = false;
					CompleteEventOn = false;
				}else if(MoveFlag2 && MoveSetMode2.Looptype!=iTween.LoopType.none){
					CompleteColse = false;
					CompleteEventOn = false;
				}
			}
		}
	}

	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset. CheckRendererMode
	/// first picks the mode from the attached components, so the defaults fit that target.
	/// </summary>
	private void Reset(){
		CheckRendererMode();
		switch(MyRendererMode){
		case RendererMode.Mesh:
			// Mesh mode gets half-grey, half-alpha defaults, matching the fallback in
			// GetColorValue; every other mode gets opaque white.
			ColorSetMode.Form = new Color(0.5f,0.5f,0.5f,0.5f);
			ColorSetMode.To = new Color(0.5f,0.5f,0.5f,0.5f);
			break;
			
		default:
			ColorSetMode.Form = new Color(1f,1f,1f,1f);
			ColorSetMode.To = new Color(1f,1f,1f,1f);
			break;
		}
	}
	
	/// <summary>
	/// Keeps the current mode when its component is present; otherwise it tries the others in an
	/// order set by the mode and ends at None. None and CanvasGroup have no case and stay as set.
	/// Example: Image on an object with only a UI Text fails Image, SpriteRenderer, TextMesh and
	/// Renderer, then becomes Text.
	/// </summary>
	private void CheckRendererMode(){
		switch(MyRendererMode){
		case RendererMode.Sprite: 	
			// TextMesh is tried before Renderer because a TextMesh object also carries a
			// MeshRenderer, which would otherwise classify it as Mesh.
			if(GetComponent<SpriteRenderer>())
				MyRendererMode = RendererMode.Sprite;
			else if(GetComponent<TextMesh>())
				MyRendererMode  = RendererMode.Text3D;
			else if(GetComponent<Renderer>())
				MyRendererMode = RendererMode.Mesh;
			else if(GetComponent<Image>())
				MyRendererMode = RendererMode.Image;
			else if(GetComponent<Text>())
				MyRendererMode = RendererMode.Text;
			else
				MyRendererMode = RendererMode.None;
			
			break;

		case RendererMode.Mesh: 	
			if(GetComponent<TextMesh>())
				MyRendererMode  = RendererMode.Text3D;
			else if(GetComponent<Renderer>())
				MyRendererMode = RendererMode.Mesh;
			else if(GetComponent<SpriteRenderer>())
				MyRendererMode = RendererMode.Sprite;
			else if(GetComponent<Image>())
				MyRendererMode = RendererMode.Image;
			else if(GetComponent<Text>())
				MyRendererMode = RendererMode.Text;
			else
				MyRendererMode = RendererMode.None;
			
			break;

		case RendererMode.Image:
			if(GetComponent<Image>())
				MyRendererMode = RendererMode.Image;
			else if(GetComponent<SpriteRenderer>())
				MyRendererMode = RendererMode.Sprite;
			else if(GetComponent<TextMesh>())
				MyRendererMode = RendererMode.Text3D;
			else if(GetComponent<Renderer>())
				MyRendererMode = RendererMode.Mesh;
			else if(GetComponent<Text>())
				MyRendererMode = RendererMode.Text;
			else
				MyRendererMode = RendererMode.None;
			
			break;

		case RendererMode.Text:
			if(GetComponent<Text>())
				MyRendererMode = RendererMode.Text;
			else if(GetComponent<SpriteRenderer>())
				MyRendererMode = RendererMode.Sprite;
			else if(GetComponent<TextMesh>())
				MyRendererMode = RendererMode.Text3D;
			else if(GetComponent<Renderer>())
				MyRendererMode = RendererMode.Mesh;
			else if(GetComponent<Image>())
				MyRendererMode = RendererMode.Image;
			else
				MyRendererMode = RendererMode.None;
			
			break;

		case RendererMode.Text3D:	
			if(GetComponent<TextMesh>())
				MyRendererMode  = RendererMode.Text3D;
			else if(GetComponent<Text>())
				MyRendererMode = RendererMode.Text;
			else if(GetComponent<SpriteRenderer>())
				MyRendererMode = RendererMode.Sprite;
			else if(GetComponent<Renderer>())
				MyRendererMode = RendererMode.Mesh;
			else if(GetComponent<Image>())
				MyRendererMode = RendererMode.Image;
			else
				MyRendererMode = RendererMode.None;
			
			break;
		}
	}

	/// <summary>
	/// On the first activation, Unity calls OnEnable before Start. Skipping that call leaves the
	/// first launch to Start, so the sequence does not start twice.
	/// </summary>
	void OnEnable(){
		if(InitialEnable){
			InitialEnable = false;
		}else{
			// Replays only in play mode and only when UseOnEnable is set; otherwise re-enabling
			// leaves any running tweens and counts as they were.
			if(UseOnEnable && Application.isPlaying)
				_Reset();		
		}
	}

	/// <summary>
	/// With no delay, the channels launch directly in Start; with a delay, iTweenSet waits
	/// DelayTime and then does the same work.
	/// </summary>
	private void Start(){
		if(DelayTime>0){
			StartCoroutine("iTweenSet");
		}else{
			// Must be set before any launch, since every channel's final completion decrements it.
			// Example: Move, Scale and Color on give 1+0+1+1 = 3.
			CompleteWait = (MoveFlag?1:0) + (RotationFlag?1:0) + (ScaleFlag?1:0) + (ColorFlag?1:0);
			if(MoveFlag)
				MoveSet();

			if(RotationFlag)
				RotationSet();

			if(ScaleFlag)
				ScaleSet();

			if(ColorFlag)
				ColorSet();
		}
	}

	/// <summary>
	/// Applies the RestStart choices. None does nothing, and each part is touched only when its
	/// channel flag is on, so disabled channels keep whatever the scene set.
	/// </summary>
	private void StartValueSet(){	
		switch(RestStartValue){
		case RestStart.OriginalValue:
			if(ColorFlag)
				ColorValueSet(OriginalColor);	

			if(ScaleFlag)
				Mytransform.localScale = OriginalScale;

			if(RotationFlag){
				if(RotationSetMode.islocal)
					Mytransform.localRotation = Quaternion.Euler(OriginalRotate);
				else
					Mytransform.rotation = Quaternion.Euler(OriginalRotate);
			}
			break;

		// Snaps to the stage-one Form values, so a From or FormTo run starts with no visible jump.
		case RestStart.iTweenForm:	
			if(ColorFlag)
				ColorValueSet(ColorSetMode.Form);

			if(ScaleFlag){
				// In ratio mode, Form is a multiple of OriginalScale; for example, Form
				// (0.5,0.5,0.5) on (2,2,2) gives (1,1,1).
				if(!ScaleSetMode.UseRatio)
					Mytransform.localScale = ScaleSetMode.Form;
				else
					Mytransform.localScale = new Vector3(ScaleSetMode.Form.x*OriginalScale.x,ScaleSetMode.Form.y*OriginalScale.y,ScaleSetMode.Form.z*OriginalScale.z);
			}
			if(RotationFlag){
				if(RotationSetMode.islocal)
					Mytransform.localRotation = Quaternion.Euler(RotationSetMode.Form);
				else
					Mytransform.rotation = Quaternion.Euler(RotationSetMode.Form);
			}
			break;
		}

		// Position has its own setting, so the object can keep its place while color, scale and
		// rotation reset, or the other way round.
		switch(RestStartValue_Move){
		case RestStart.OriginalValue:				
			if(MoveFlag){
				if(MoveSetMode.islocal)
					Mytransform.localPosition = OriginalPos;
				else
					Mytransform.position = OriginalPos;
			}
			break;

		case RestStart.iTweenForm:	
			if(MoveFlag){
				if(MoveSetMode.islocal)
					Mytransform.localPosition = MoveSetMode.Form;	
				else
					Mytransform.position = MoveSetMode.Form;	
			}
			break;
		}
	}

	/// <summary>
	/// Public replay. It stops everything this component started, restores the start values, and
	/// relaunches through the coroutine so DelayTime applies again.
	/// </summary>
	public void _Reset(){
		StopCoroutine("iTweenSet");
		// Also ends running _ScalePingPong and _ColorPingPong coroutines, which iTween.Stop would
		// not reach.
		StopAllCoroutines();
		// Ends the InvokeRepeating calls used by the Addition and By loop modes.
		CancelInvoke();
		// Stops every iTween on the object, including Shake-named ones and tweens started through
		// the public To helpers.
		iTween.Stop(gameObject);

		// Runs after all stops, so no tween in flight overwrites the restored values.
		StartValueSet();//初始化

		// Started by name, so the StopCoroutine("iTweenSet") above can find it on the next reset.
		StartCoroutine("iTweenSet");
	}

	/// <summary>
	/// Delayed or replayed launch. It sets the completion count, waits, then starts each enabled
	/// channel in the same order as Start.
	/// </summary>
	private IEnumerator iTweenSet(){
		// Recounted on every run, so a reset never inherits a count left over from an unfinished
		// earlier run.
		CompleteWait = (MoveFlag?1:0) + (RotationFlag?1:0) + (ScaleFlag?1:0) + (ColorFlag?1:0);
		// Without a delay it still waits until the end of the frame, so the values StartValueSet
		// just wrote are in place before tweens read them.
		if(DelayTime>0)
			yield return new WaitForSeconds(DelayTime);
		else
			yield return new WaitForEndOfFrame();

		if(MoveFlag)
			MoveSet();
		
		if(RotationFlag)
			RotationSet();
		
		if(ScaleFlag)
			ScaleSet();
		
		if(ColorFlag)
			ColorSet();		
	}


//========================================================================================
//			動作一
//========================================================================================
//	--------public Move區--------
	public void MoveSet(){
		// Stage-one entry, also used by Start and iTweenSet. Clearing Move2End lets Moveoncomplete
		// start stage two again on a repeat run. It does not touch CompleteWait.
		Move2End = false;
		MoveNowSet = MoveSetMode;
		
		if(MoveSetMode.islocal)
			MySpace = Space.Self;
		else
			MySpace = Space.World;
		
		switch(MoveSetMode.Mode){
		case Style.Addition:
			
			switch(MoveSetMode.Looptype){
			case iTween.LoopType.none:
			case iTween.LoopType.pingPong:
				iTween.MoveAdd (gameObject, iTween.Hash("name","Move","amount", MoveSetMode.Value,"looptype", MoveSetMode.Looptype, "easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"space",MySpace,"oncomplete", "Moveoncomplete"));
				break;
				
			case iTween.LoopType.loop:
				InvokeRepeating("MoveAdd",0,MoveSetMode.Time);
				break;
				
			}
			break;
			
		case Style.By:
			
			switch(MoveSetMode.Looptype){
			case iTween.LoopType.none:
			case iTween.LoopType.pingPong:		
				iTween.MoveBy (gameObject, iTween.Hash("name","Move","amount", MoveSetMode.Value,"looptype", MoveSetMode.Looptype, "easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"space",MySpace,"oncomplete", "Moveoncomplete"));
				break;
				
			case iTween.LoopType.loop:
				InvokeRepeating("MoveBy",0,MoveSetMode.Time);
				break;
				
			}
			break;
			
		case Style.To:
			iTween.MoveTo(gameObject, iTween.Hash("name","Move","position",MoveSetMode.To,"looptype",MoveSetMode.Looptype,"easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"islocal",MoveSetMode.islocal,"oncomplete", "Moveoncomplete"));		
			break;
			
		case Style.Form:
			iTween.MoveFrom(gameObject, iTween.Hash("name","Move","position",MoveSetMode.Form,"looptype",MoveSetMode.Looptype,"easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"islocal",MoveSetMode.islocal,"oncomplete", "Moveoncomplete"));		
			break;
			
		case Style.FormTo:
			//先把物件設定定位位置,來決定接下來的移動路徑
			if(MoveSetMode.islocal)
				Mytransform.localPosition = MoveSetMode.Form;			
			else
				Mytransform.position = MoveSetMode.Form;			
			
			iTween.MoveTo(gameObject, iTween.Hash("name","Move","position",MoveSetMode.To,"looptype",MoveSetMode.Looptype,"easetype", MoveSetMode.EaseType, "time", MoveSetMode.Time,"islocal",MoveSetMode.islocal,"oncomplete", "Moveoncomplete"));		
			break;
			
		case Style.Shake:
			iTween.ShakePosition(gameObject, iTween.Hash("name","Shake","amount", MoveSetMode.Value,"looptype",MoveSetMode.Looptype, "time", MoveSetMode.Time,"oncomplete", "Moveoncomplete"));
			break;
			
		case Style.SlowShake:
			if(MoveSetMode.islocal)
				ShakeOriginaPos = Mytransform.localPosition;
			else
				ShakeOriginaPos = Mytransform.position;
			
			SlowShakeMove();
			break;
		}
	}
	
	/// <summary>
	/// InvokeRepeating target for the Addition loop. Each call adds Value once more over Time, with
	/// no looptype or oncomplete, so the object keeps advancing.
	/// </summary>
	private void MoveAdd(){//Move的延展設定(只能在loop)
		
		if(MoveNowSet.islocal)
			MySpace = Space.Self;
		else
			MySpace = Space.World;	
		
		iTween.MoveAdd (gameObject, iTween.Hash("name","Move","amount", MoveNowSet.Value, "easetype", MoveNowSet.EaseType, "time", MoveNowSet.Time,"space",MySpace));
	}
	
	/// <summary>
	/// InvokeRepeating target for the By loop; each call applies Value again over Time using
	/// MoveNowSet's ease.
	/// </summary>
	private void MoveBy(){//Move的延展設定(只能在loop)
		iTween.MoveBy (gameObject, iTween.Hash("name","Move","amount", MoveNowSet.Value, "easetype", MoveNowSet.EaseType, "time", MoveNowSet.Time));
	}
	
	/// <summary>
	/// Picks a random point in the unit sphere, scales it per axis by Value and adds it to the
	/// shake centre. Example: Value (2,0,1) with a sample of (0.5,0.3,-0.4) gives an offset of
	/// (1,0,-0.4).
	/// </summary>
	private void SlowShakeMove(){		
		// insideUnitSphere keeps each axis within -1 to 1, so no target lies farther than Value
		// from the centre along any axis.
		Vector3 v3 = Random.insideUnitSphere;
		Vector3 MoveshakeV3 = ShakeOriginaPos+new Vector3(MoveNowSet.Value.x*v3.x,MoveNowSet.Value.y*v3.y,MoveNowSet.Value.z*v3.z);		
		
		// A none looptype makes one leg and then reports completion. Any other looptype names this
		// method as oncomplete, so each leg schedules the next random target until the tween is
		// stopped.
		if(MoveNowSet.Looptype==iTween.LoopType.none)
			iTween.MoveTo(gameObject, iTween.Hash("name","Move","position",MoveshakeV3,"easetype", MoveNowSet.EaseType, "time", MoveNowSet.Time,"islocal",MoveNowSet.islocal,"oncomplete", "Moveoncomplete"));			
		else
			iTween.MoveTo(gameObject, iTween.Hash("name","Move","position",MoveshakeV3,"easetype", MoveNowSet.EaseType, "time", MoveNowSet.Time,"islocal",MoveNowSet.islocal,"oncomplete", "SlowShakeMove"));	
	}

//	--------public To區--------
	public void MoveTo(Vector3 MoveTo,float MoveTime){
		// Direct move using the stage-one ease and islocal. With no oncomplete it neither starts
		// stage two nor changes CompleteWait.
		iTween.MoveTo(gameObject, iTween.Hash("name","Move","position",MoveTo, "easetype", MoveSetMode.EaseType, "time", MoveTime,"islocal",MoveSetMode.islocal));
	}
	
	public void MoveTo(Vector3 MoveTo,float MoveTime,iTween.EaseType EaseType){
		iTween.MoveTo(gameObject, iTween.Hash("name","Move","position",MoveTo,"easetype", EaseType, "time", MoveTime,"islocal",MoveSetMode.islocal));		
	}

	/// <summary>
	/// The first completion with stage two enabled launches stage two and returns. The completion
	/// after that, or the only one when stage two is off, goes to iTweenComplete. Example:
	/// MoveFlag2 on, stage one ends, Move2End becomes true and stage two runs; when stage two ends,
	/// CompleteWait drops by one.
	/// </summary>
	private void Moveoncomplete(){
		if(MoveFlag2 && !Move2End){
			Move2End = true;
			MoveSet(MoveSetMode2);
		}else{
			iTweenComplete();
		}				
	}



//	--------public Rotation區--------
	public void RotationSet(){
		// Stage-one rotation entry. It clears Rotation2End and otherwise takes the same branches
		// as the private overload, using the RotationSetMode field.
		Rotation2End = false;		
		switch(RotationSetMode.Mode){
		case Style.Addition:
			
			switch(RotationSetMode.Looptype){
			case iTween.LoopType.none:
			case iTween.LoopType.pingPong:
				iTween.RotateAdd (gameObject, iTween.Hash("name","Rotate","amount", RotationSetMode.Value,"looptype", RotationSetMode.Looptype, "easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"oncomplete", "Rotationoncomplete"));
				break;
				
			case iTween.LoopType.loop:
				InvokeRepeating("RotateAdd",0,RotationSetMode.Time);
				break;
				
			}
			break;
			
		case Style.By:
			
			switch(RotationSetMode.Looptype){
			case iTween.LoopType.none:
			case iTween.LoopType.pingPong:		
				iTween.RotateBy (gameObject, iTween.Hash("name","Rotate","amount", RotationSetMode.Value,"looptype", RotationSetMode.Looptype, "easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"oncomplete", "Rotationoncomplete"));
				break;
				
			case iTween.LoopType.loop:
				InvokeRepeating("RotateBy",0,RotationSetMode.Time);
				break;
				
			}
			break;
			
		case Style.To:
			iTween.RotateTo(gameObject, iTween.Hash("name","Rotate","rotation", RotationSetMode.To,"looptype",RotationSetMode.Looptype,"easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"islocal",RotationSetMode.islocal,"oncomplete", "Rotationoncomplete"));
			break;
			
		case Style.Form:
			iTween.RotateFrom(gameObject, iTween.Hash("name","Rotate","rotation",RotationSetMode.Form,"looptype",RotationSetMode.Looptype,"easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"islocal",RotationSetMode.islocal,"oncomplete", "Rotationoncomplete"));		
			break;
			
		case Style.FormTo:
			//先把物件設定定位位置,來決定接下來的移動路徑
			if(RotationSetMode.islocal)
				Mytransform.localRotation = Quaternion.Euler(RotationSetMode.Form);
			else
				Mytransform.rotation = Quaternion.Euler(RotationSetMode.Form);
			
			iTween.RotateTo(gameObject, iTween.Hash("name","Rotate","rotation", RotationSetMode.To,"looptype",RotationSetMode.Looptype,"easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"islocal",RotationSetMode.islocal,"oncomplete", "Rotationoncomplete"));				
			break;
			
		case Style.Shake:
			iTween.ShakeRotation(gameObject, iTween.Hash("name","Shake","amount", RotationSetMode.Value,"looptype",RotationSetMode.Looptype, "time", RotationSetMode.Time,"oncomplete", "Rotationoncomplete"));
			break;
			
			
		case Style.SlowShake:
			if(RotationSetMode.islocal){	
				ShakeOriginaRotate = Mytransform.localRotation.eulerAngles;
			}
			else{
				ShakeOriginaRotate = Mytransform.rotation.eulerAngles;
			}
			SlowShakeRotate();
			break;
		}
	}
	
	/// <summary>
	/// InvokeRepeating target for the rotation Addition loop; each call adds Value degrees again
	/// over Time.
	/// </summary>
	private void RotateAdd(){//Rotate的延展設定(只能在loop)
		iTween.RotateAdd (gameObject, iTween.Hash("name","Rotate","amount", RotationSetMode.Value, "easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time));
	}
	
	private void RotateBy(){//Rotate的延展設定(只能在loop)
		iTween.RotateBy (gameObject, iTween.Hash("name","Rotate","amount", RotationSetMode.Value, "easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time));
	}

	/// <summary>
	/// Direct rotation using the stage-one ease and islocal; with no oncomplete it is outside the
	/// completion count.
	/// </summary>
	public void RotateTo(Vector3 To_Rotation,float RotationTime){
		iTween.RotateTo(gameObject, iTween.Hash("name","Rotate","rotation",To_Rotation, "easetype", RotationSetMode.EaseType, "time", RotationTime,"islocal",RotationSetMode.islocal));
	}
	
	public void RotateTo(Vector3 To_Rotation,float RotationTime,iTween.EaseType EaseType){
		iTween.RotateTo(gameObject, iTween.Hash("name","Rotate","rotation",To_Rotation, "easetype", EaseType, "time", RotationTime,"islocal",RotationSetMode.islocal));
	}	

	/// <summary>
	/// Like SlowShakeMove, but it offsets Euler angles and reads the RotationSetMode field.
	/// Example: Value (0,30,0) with a sample y of -0.5 aims 15 degrees below the captured y angle.
	/// </summary>
	private void SlowShakeRotate(){
		Vector3 v3 = Random.insideUnitSphere;		
		Vector3 RotateshakeV3 = ShakeOriginaRotate+new Vector3(RotationSetMode.Value.x*v3.x,RotationSetMode.Value.y*v3.y,RotationSetMode.Value.z*v3.z);

		// On looping legs, the duration is Time times a random 0.5 to 1.0, which makes the wobble
		// irregular; a none looptype makes one full-Time leg and then reports completion.
		if(RotationSetMode.Looptype==iTween.LoopType.none)
			iTween.RotateTo(gameObject, iTween.Hash("name","Rotate","rotation",RotateshakeV3, "easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time,"islocal",RotationSetMode.islocal,"oncomplete", "Rotationoncomplete"));
		else
			iTween.RotateTo(gameObject, iTween.Hash("name","Rotate","rotation",RotateshakeV3, "easetype", RotationSetMode.EaseType, "time", RotationSetMode.Time*Random.Range(0.5f,1.0f),"islocal",RotationSetMode.islocal,"oncomplete", "SlowShakeRotate"));
	}

	/// <summary>
	/// Same two-step rule as Moveoncomplete: the first finish starts stage two when enabled, and
	/// the next one goes to iTweenComplete.
	/// </summary>
	private void Rotationoncomplete(){
		if(RotationFlag2 && !Rotation2End){
			Rotation2End = true;
			RotationSet(RotationSetMode2);
		}else{
			iTweenComplete();
		}
	}


//	--------public Scale區--------
	public void ScaleSet(){
		// Stage-one scale entry. It clears Scale2End, which also makes _ScalePingPong use the
		// stage-one PingPongCount.
		Scale2End = false;
		if(!ScaleSetMode.UseRatio){//不使用比率
			switch(ScaleSetMode.Mode){
			case Style.Addition:
				iTween.ScaleAdd (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleSetMode.Looptype, "easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.By:
				iTween.ScaleBy (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleSetMode.Looptype, "easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.To:
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(Mytransform.localScale,ScaleSetMode.To,ScaleSetMode.Time,ScaleSetMode.EaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ScaleSetMode.To,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));		
				break;
				
				
			case Style.Form:
				if(ScaleSetMode.PingPongCount>1){
					ScaleSetMode.To = Mytransform.localScale;
					Mytransform.localScale = ScaleSetMode.Form;				
					ScalePingPong(ScaleSetMode.Form,ScaleSetMode.To,ScaleSetMode.Time,ScaleSetMode.EaseType);					
				}
				else{					
					iTween.ScaleFrom(gameObject, iTween.Hash("name","Scale","scale",ScaleSetMode.Form,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));		
				}
				break;
				
			case Style.FormTo:
				//先把物件設定定位位置,來決定接下來的移動路徑				
				Mytransform.localScale = ScaleSetMode.Form;
				
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(ScaleSetMode.Form,ScaleSetMode.To,ScaleSetMode.Time,ScaleSetMode.EaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ScaleSetMode.To,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));				
				break;
				
			case Style.Shake:		
			case Style.SlowShake:
				iTween.ShakeScale(gameObject, iTween.Hash("name","Shake","amount", ScaleSetMode.Value,"looptype",ScaleSetMode.Looptype, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));			
				break;
			}
		}
		else{
			Vector3 ChangeValue = new Vector3(ScaleSetMode.Value.x*OriginalScale.x,	ScaleSetMode.Value.y*OriginalScale.y, ScaleSetMode.Value.z*OriginalScale.z);
			Vector3 ToScaleValue = new Vector3(ScaleSetMode.To.x*OriginalScale.x, ScaleSetMode.To.y*OriginalScale.y, ScaleSetMode.To.z*OriginalScale.z);
			Vector3 FormScaleValue = new Vector3(ScaleSetMode.Form.x*OriginalScale.x, ScaleSetMode.Form.y*OriginalScale.y, ScaleSetMode.Form.z*OriginalScale.z);

			switch(ScaleSetMode.Mode){
			case Style.Addition:
				iTween.ScaleAdd (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleSetMode.Looptype, "easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.By:
				iTween.ScaleBy (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleSetMode.Looptype, "easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.To:
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(Mytransform.localScale,ToScaleValue,ScaleSetMode.Time,ScaleSetMode.EaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ToScaleValue,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));		
				break;
				
				
			case Style.Form:
				if(ScaleSetMode.PingPongCount>1){
					ToScaleValue = Mytransform.localScale;
					Mytransform.localScale = FormScaleValue;				
					ScalePingPong(FormScaleValue,ToScaleValue,ScaleSetMode.Time,ScaleSetMode.EaseType);					
				}
				else{					
					iTween.ScaleFrom(gameObject, iTween.Hash("name","Scale","scale",FormScaleValue,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));		
				}
				break;
				
			case Style.FormTo:
				//先把物件設定定位位置,來決定接下來的移動路徑				
				Mytransform.localScale = FormScaleValue;
				
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(FormScaleValue,ToScaleValue,ScaleSetMode.Time,ScaleSetMode.EaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ToScaleValue,"looptype",ScaleSetMode.Looptype,"easetype", ScaleSetMode.EaseType, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));				
				break;
				
			case Style.Shake:		
			case Style.SlowShake:
				iTween.ShakeScale(gameObject, iTween.Hash("name","Shake","amount", ChangeValue,"looptype",ScaleSetMode.Looptype, "time", ScaleSetMode.Time,"oncomplete", "Scaleoncomplete"));			
				break;
			}
		}
	}
	
	/// <summary>
	/// Runs a scale with the mode, targets, time, loop and ease the caller gives. Value, UseRatio
	/// and PingPongCount still come from ScaleSetMode. SlowShake has no case here, so it starts
	/// nothing.
	/// </summary>
	public void ScaleSet(Style ScaleMode,Vector3 To_Scale,Vector3 Form_Scale,float ScaleTime,iTween.LoopType ScaleLooptype,iTween.EaseType ScaleEaseType){
		Scale2End = false;
		
		// Stops the running Scale tween first so two scale tweens do not fight; a Shake-named
		// scale shake keeps running.
		iTween.StopByName(gameObject,"Scale");
		
		if(!ScaleSetMode.UseRatio){//不使用比率		
			switch(ScaleMode){
			case Style.Addition:
				iTween.ScaleAdd (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.By:
				iTween.ScaleBy (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.To:
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(Mytransform.localScale,To_Scale,ScaleTime,ScaleEaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", To_Scale,"looptype",ScaleLooptype,"easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));		
				break;
				
				
			case Style.Form:
				if(ScaleSetMode.PingPongCount>1){
					// For a counted ping-pong, the caller's To_Scale is replaced by the current
					// scale, and the object swings between Form_Scale and where it stood.
					To_Scale = Mytransform.localScale;
					Mytransform.localScale = Form_Scale;				
					ScalePingPong(Form_Scale,To_Scale,ScaleTime,ScaleEaseType);					
				}
				else{					
					iTween.ScaleFrom(gameObject, iTween.Hash("name","Scale","scale",Form_Scale,"looptype",ScaleLooptype,"easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));		
				}
				break;
				
			case Style.FormTo:
				//先把物件設定定位位置,來決定接下來的移動路徑	
				Mytransform.localScale = Form_Scale;
				
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(Form_Scale,To_Scale,ScaleTime,ScaleEaseType);
				else			
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", To_Scale,"looptype",ScaleLooptype,"easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));				
				break;
				
			// Completion goes through Scaleoncomplete, so even a caller-started scale can start
			// stage two or decrement CompleteWait.
			case Style.Shake:					
				iTween.ShakeScale(gameObject, iTween.Hash("name","Shake","amount", ScaleSetMode.Value,"looptype",ScaleLooptype, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));			
				break;
			}
		}
		else{
			Vector3 ChangeValue = new Vector3(ScaleSetMode.Value.x*OriginalScale.x,	ScaleSetMode.Value.y*OriginalScale.y, ScaleSetMode.Value.z*OriginalScale.z);
			Vector3 ToScaleValue = new Vector3(To_Scale.x*OriginalScale.x, To_Scale.y*OriginalScale.y, To_Scale.z*OriginalScale.z);
			Vector3 FormScaleValue = new Vector3(Form_Scale.x*OriginalScale.x, Form_Scale.y*OriginalScale.y, Form_Scale.z*OriginalScale.z);

			switch(ScaleMode){
			case Style.Addition:
				iTween.ScaleAdd (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.By:
				iTween.ScaleBy (gameObject, iTween.Hash("name","Scale","amount", ScaleSetMode.Value,"looptype", ScaleLooptype, "easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));
				break;
				
			case Style.To:
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(Mytransform.localScale,ToScaleValue,ScaleTime,ScaleEaseType);
				else
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ToScaleValue,"looptype",ScaleLooptype,"easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));		
				break;
				
				
			case Style.Form:
				if(ScaleSetMode.PingPongCount>1){
					ToScaleValue = Mytransform.localScale;
					Mytransform.localScale = FormScaleValue;				
					ScalePingPong(FormScaleValue,ToScaleValue,ScaleTime,ScaleEaseType);					
				}
				else{					
					iTween.ScaleFrom(gameObject, iTween.Hash("name","Scale","scale",FormScaleValue,"looptype",ScaleLooptype,"easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));		
				}
				break;
				
			case Style.FormTo:
				//先把物件設定定位位置,來決定接下來的移動路徑	
				Mytransform.localScale = FormScaleValue;
				
				if(ScaleSetMode.PingPongCount>1)
					ScalePingPong(FormScaleValue,ToScaleValue,ScaleTime,ScaleEaseType);
				else			
					iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ToScaleValue,"looptype",ScaleLooptype,"easetype", ScaleEaseType, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));				
				break;
				
			case Style.Shake:					
				iTween.ShakeScale(gameObject, iTween.Hash("name","Shake","amount", ChangeValue,"looptype",ScaleLooptype, "time", ScaleTime,"oncomplete", "Scaleoncomplete"));			
				break;
			}
		}
	}

	/// <summary>
	/// When Scale_isValue is true, To_Scale is an absolute scale; when false, it is a ratio of
	/// OriginalScale. Example: (0.5,0.5,1) on (2,2,2) gives (1,1,2). With no oncomplete,
	/// CompleteWait stays as it is.
	/// </summary>
	public void ScaleTo(bool Scale_isValue,Vector3 To_Scale,float ScaleTime){		
		iTween.StopByName(gameObject,"Scale");
		
		if(Scale_isValue){//直接修改數值
			iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", To_Scale, "easetype", ScaleSetMode.EaseType, "time", ScaleTime));				
		}else{//用目前起始值比率去修改
			// The ratio is applied to the Awake-time scale, not the current one, so calling this
			// twice with the same ratio lands on the same size.
			Vector3 ToScaleValue = new Vector3(To_Scale.x*OriginalScale.x, To_Scale.y*OriginalScale.y, To_Scale.z*OriginalScale.z);
			iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ToScaleValue, "easetype", ScaleSetMode.EaseType, "time", ScaleTime));	
		}
	}
	
	public void ScaleTo(bool Scale_isValue,Vector3 To_Scale,float ScaleTime,iTween.EaseType EaseType){
		iTween.StopByName(gameObject,"Scale");
		
		if(Scale_isValue){//直接修改數值
			iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", To_Scale, "easetype", EaseType, "time", ScaleTime));				
		}else{//用目前起始值比率去修改
			Vector3 ToScaleValue = new Vector3(To_Scale.x*OriginalScale.x, To_Scale.y*OriginalScale.y, To_Scale.z*OriginalScale.z);
			iTween.ScaleTo(gameObject, iTween.Hash("name","Scale","scale", ToScaleValue, "easetype", EaseType, "time", ScaleTime));	
		}
	}

	/// <summary>
	/// Runs the counted ping-pong as a coroutine, so StopAllCoroutines in _Reset can cancel it.
	/// </summary>
	private void ScalePingPong(Vector3 vForm_Scale,Vector3 vTo_Scale,float ScaleTime,iTween.EaseType ScaleEaseType){
		StartCoroutine(_ScalePingPong(vForm_Scale,vTo_Scale,ScaleTime,ScaleEaseType));
	}
	
	/// <summary>
	/// Legs alternate: even legs go to vTo_Scale and odd legs go back to vForm_Scale. Example: a
	/// count of 3 goes to, back, to, then calls Scaleoncomplete after three waits of ScaleTime.
	/// </summary>
	private IEnumerator _ScalePingPong(Vector3 vForm_Scale,Vector3 vTo_Scale,float ScaleTime,iTween.EaseType ScaleEaseType){		
		iTween.StopByName(gameObject,"Scale");
		
		// The count is re-read on every pass; Scale2End decides whether it comes from stage one or
		// stage two.
		for(int a=0;a<(Scale2End?ScaleSetMode2.PingPongCount:ScaleSetMode.PingPongCount);a++){
			if(a%2==0)				
				iTween.ScaleTo(this.gameObject,iTween.Hash("name","Scale","scale",vTo_Scale,"time",ScaleTime,"easetype",ScaleEaseType));
			else
				iTween.ScaleTo(this.gameObject,iTween.Hash("name","Scale","scale",vForm_Scale,"time",ScaleTime,"easetype",ScaleEaseType));
			// Legs are timed by waiting ScaleTime rather than by iTween callbacks; the leg tweens
			// carry no looptype or oncomplete.
			yield return new WaitForSeconds(ScaleTime);
		}
		
		// Reports once, after all legs, which is why Awake treats a PingPongCount of 2 or more as
		// finite.
		Scaleoncomplete();		
	}

	/// <summary>
	/// Same two-step rule as Moveoncomplete, applied to scale with Scale2End.
	/// </summary>
	private void Scaleoncomplete(){
		if(ScaleFlag2 && !Scale2End){
			Scale2End = true;
			ScaleSet(ScaleSetMode2);
		}else{
			iTweenComplete();
		}		
	}



//	--------public Color區--------
	public void ColorSet(){	
		// Stage-one color entry. It clears Color2End, so _ColorPingPong uses the stage-one count,
		// and otherwise follows the same branches as the private overload.
		Color2End = false;
		switch(ColorSetMode.Mode){
		case Style.Addition:
		case Style.By:		
			ColorValueSet(OriginalColor);
			iTween.ValueTo(gameObject, iTween.Hash("name","Color","from",GetColorValue(),"to", ColorSetMode.To,"looptype",iTween.LoopType.none,"easetype",ColorSetMode.EaseType,"time",ColorSetMode.Time,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));
			break;
			
		case Style.To:
			ColorValueSet(OriginalColor);
			if(ColorSetMode.PingPongCount>1)
				ColorPingPong(GetColorValue(),ColorSetMode.To,ColorSetMode.Time);
			else	
				iTween.ValueTo(gameObject, iTween.Hash("name","Color","from", GetColorValue(),"to", ColorSetMode.To,"looptype",ColorSetMode.Looptype,"easetype",ColorSetMode.EaseType,"time",ColorSetMode.Time,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));
			break;
			
		case Style.Form:
			ColorValueSet(ColorSetMode.Form);
			if(ColorSetMode.PingPongCount>1)
				ColorPingPong(ColorSetMode.Form,OriginalColor,ColorSetMode.Time);
			else
				iTween.ValueTo(gameObject, iTween.Hash("name","Color","from", ColorSetMode.Form,"to", OriginalColor,"looptype",ColorSetMode.Looptype,"easetype",ColorSetMode.EaseType,"time",ColorSetMode.Time,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));
			break;
			
		case Style.FormTo:		
			ColorValueSet(ColorSetMode.Form);
			if(ColorSetMode.PingPongCount>1)
				ColorPingPong(ColorSetMode.Form,ColorSetMode.To,ColorSetMode.Time);
			else
				iTween.ValueTo(gameObject, iTween.Hash("name","Color","from", ColorSetMode.Form,"to", ColorSetMode.To,"looptype",ColorSetMode.Looptype,"easetype",ColorSetMode.EaseType,"time",ColorSetMode.Time,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));			
			break;
		}
	}
	
	/// <summary>
	/// Caller-driven color run. It stops the current Color tween and starts from the color showing
	/// now rather than from OriginalColor. PingPongCount is still read from ColorSetMode.
	/// </summary>
	public void ColorSet(Style ColorMode,Color To_Color,Color Form_Color,float ColorTime,iTween.LoopType ColorLooptype,iTween.EaseType ColorEaseType){
		Color2End = false;
		iTween.StopByName(gameObject,"Color");
		
		// Read after the stop, so it is the color the interrupted tween left; Form mode tweens
		// back to it.
		Color OriginalCvalue = GetColorValue();
		
		switch(ColorMode){
		case Style.Addition:
		case Style.By:					 				
			iTween.ValueTo(gameObject, iTween.Hash("name","Color","from",OriginalCvalue,"to", To_Color,"looptype",iTween.LoopType.none,"easetype",ColorEaseType,"time",ColorTime,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));		
			break;
			
		case Style.To:		
			// The To style with a count runs from the current color to To_Color and back as many
			// legs as ColorSetMode.PingPongCount.
			if(ColorSetMode.PingPongCount>1)
				ColorPingPong(OriginalCvalue,To_Color,ColorTime);
			else				
				iTween.ValueTo(gameObject, iTween.Hash("name","Color","from",OriginalCvalue,"to", To_Color,"looptype",ColorLooptype,"easetype",ColorEaseType,"time",ColorTime,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));						
			break;
			
		case Style.Form:
			if(ColorSetMode.PingPongCount>1)
				ColorPingPong(Form_Color,OriginalCvalue,ColorTime);
			else
				iTween.ValueTo(gameObject, iTween.Hash("name","Color","from", Form_Color,"to", OriginalCvalue,"looptype",ColorLooptype,"easetype",ColorEaseType,"time",ColorTime,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));
			break;
			
		case Style.FormTo:		
			if(ColorSetMode.PingPongCount>1)
				ColorPingPong(Form_Color,To_Color,ColorTime);
			else
				iTween.ValueTo(gameObject, iTween.Hash("name","Color","from", Form_Color,"to", To_Color,"looptype",ColorLooptype,"easetype",ColorEaseType,"time",ColorTime,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));			
			break;
		}
	}

	/// <summary>
	/// Linear tween from the current color with no oncomplete, so it neither chains a stage nor
	/// counts toward completion.
	/// </summary>
	public void ColorTo(Color To_Color,float ColorTime){
		iTween.StopByName(gameObject,"Color");
		iTween.ValueTo(gameObject, iTween.Hash("name","Color","from",GetColorValue(),"to", To_Color,"easetype",iTween.EaseType.linear,"time",ColorTime,"onupdate","ColorValueSet"));	
	}
	
	/// <summary>
	/// Changes only the alpha. Example: current (1,0,0,1) with a = 0.3 tweens to (1,0,0,0.3).
	/// Unlike the Color overload, it ends in Coloroncomplete, which can start stage two or
	/// decrement CompleteWait.
	/// </summary>
	public void ColorTo(float a,float ColorTime){
		iTween.StopByName(gameObject,"Color");
		Color tempC = GetColorValue();
		tempC.a = a;	
		iTween.ValueTo(gameObject, iTween.Hash("name","Color","from",GetColorValue(),"to", tempC,"easetype",iTween.EaseType.linear,"time",ColorTime,"onupdate","ColorValueSet","oncomplete", "Coloroncomplete"));
	}
	
	/// <summary>
	/// Does nothing while the object is inactive. Otherwise it fades the alpha to 0 and then
	/// deactivates through CompleteClose, leaving CompleteWait and CompleteEvent alone.
	/// </summary>
	public void ColorOut(float ColorTime){
		if(gameObject.activeSelf){
			iTween.StopByName(gameObject,"Color");
			Color tempC = GetColorValue();
			tempC.a = 0;	
			// The oncomplete names CompleteClose, not Coloroncomplete, so the fade never starts
			// stage two.
			iTween.ValueTo(gameObject, iTween.Hash("name","Color","from",GetColorValue(),"to", tempC,"easetype",iTween.EaseType.linear,"time",ColorTime,"onupdate","ColorValueSet","oncomplete", "CompleteClose"));	
		}
	}	

	/// <summary>
	/// Same two-step rule as Moveoncomplete, applied to color with Color2End.
	/// </summary>
	private void Coloroncomplete(){
		if(ColorFlag2 && !Color2End){
			Color2End = true;
			ColorSet(ColorSetMode2);
		}else{
			iTweenComplete();
		}					
	}

	/// <summary>
	/// Ping-pongs between the Awake-time color and To_Color.
	/// </summary>
	public void ColorPingPong(Color To_Color,float ColorTime){	
		StartCoroutine(_ColorPingPong(OriginalColor,To_Color,ColorTime));
	}

	public void ColorPingPong(Color From_Color,Color To_Color,float ColorTime){	
		StartCoroutine(_ColorPingPong(From_Color,To_Color,ColorTime));		
	}

	/// <summary>
	/// Each leg starts from the color showing now, not from a fixed endpoint, so an interrupted leg
	/// still carries on smoothly. No easetype is passed, so iTween's default ease applies.
	/// </summary>
	private IEnumerator _ColorPingPong(Color From_Color,Color To_Color,float ColorTime){		
		iTween.StopByName(gameObject,"Color");
		
		for(int a=0;a<(Color2End?ColorSetMode2.PingPongCount:ColorSetMode.PingPongCount);a++){
			// Even legs head to To_Color and odd legs to From_Color; the count comes from
			// ColorSetMode2 once Color2End is true.
			if(a%2==0)				
				iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",GetColorValue(),"to",To_Color,"time",ColorTime,"onupdate","ColorValueSet"));
			else
				iTween.ValueTo(this.gameObject,iTween.Hash("name","Color","from",GetColorValue(),"to",From_Color,"time",ColorTime,"onupdate","ColorValueSet"));
			
			yield return new WaitForSeconds(ColorTime);
		}
		
		Coloroncomplete();		
	}

	/// <summary>
	/// Shared end point for every channel's final completion. It runs the completion step only when
	/// it is the last one outstanding.
	/// </summary>
	private void iTweenComplete(){
		// Decrements before comparing, so it reaches zero on the last channel; a count already at
		// zero or below also goes through.
		if(--CompleteWait > 0)
			return;

		// Deactivation happens before the event, so listeners run with the GameObject already
		// inactive.
		if(CompleteColse)
			gameObject.SetActive(false);

		if(CompleteEvent!=null && CompleteEventOn)
			CompleteEvent.Invoke();
	}

	/// <summary>
	/// oncomplete target used only by ColorOut.
	/// </summary>
	private void CompleteClose(){
		gameObject.SetActive(false);
	}

	/// <summary>
	/// iTween's onupdate target for the ValueTo color tweens, called with each interpolated color.
	/// It writes to the component the mode names; CanvasGroup takes only the alpha, and None writes
	/// nothing.
	/// </summary>
	private void ColorValueSet(Color ColorValue){
		switch(MyRendererMode){
		case RendererMode.Sprite:	
			GetComponent<SpriteRenderer>().color = ColorValue;	
			break;
		case RendererMode.Mesh:
			// Uses Renderer.material, which gives this renderer its own material instance, under
			// the property name in ColorSetMode.MaterialType.
			GetComponent<Renderer>().material.SetColor(ColorSetMode.MaterialType,ColorValue);
			break;
		case RendererMode.Image:
			GetComponent<Image>().color = ColorValue;
			break;
		case RendererMode.Text:
			GetComponent<Text>().color = ColorValue;
			break;
		case RendererMode.Text3D:
			GetComponent<TextMesh>().color = ColorValue;
			break;
		case RendererMode.CanvasGroup:
			// A CanvasGroup has no color, so only the alpha is applied.
			GetComponent<CanvasGroup>().alpha = ColorValue.a;
			break;
		}	
	}

	/// <summary>
	/// Reads the current color from the same component ColorValueSet writes, so a tween's starting
	/// point always matches what is shown.
	/// </summary>
	private Color GetColorValue(){
		// Fallback for None: half-grey at half alpha, the same value Reset gives Mesh defaults.
		Color tempC = new Color(0.5f,0.5f,0.5f,0.5f);
		switch(MyRendererMode){
		case RendererMode.Sprite:	
			tempC = GetComponent<SpriteRenderer>().color;	
			break;
		case RendererMode.Mesh:
			tempC = GetComponent<Renderer>().material.GetColor(ColorSetMode.MaterialType);
			break;
		case RendererMode.Image:
			tempC = GetComponent<Image>().color;
			break;
		case RendererMode.Text:
			tempC = GetComponent<Text>().color;
			break;
		case RendererMode.Text3D:
			tempC = GetComponent<TextMesh>().color;
			break;
		case RendererMode.CanvasGroup:
			// Reports opaque white with the group's alpha, so alpha-only tweens start from the
			// real alpha.
			tempC = new Color(1,1,1,GetComponent<CanvasGroup>().alpha);
			break;
		}
		
		return tempC;		
	}
}
