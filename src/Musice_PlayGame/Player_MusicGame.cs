/*
 * Turns the player about its vertical axis every unpaused frame, and the platform and
 * MyControlType choose the input. On Android and iPhone, tilt can set a turn speed or a target
 * angle, and touch can aim by raycast. On other platforms, the player aims with the mouse or turns
 * with the horizontal axis. A button handler runs a coroutine that shows pairs of area objects and
 * later shrinks and hides them; IsAddArea stops runs from overlapping. Three pools of twelve hit
 * effects are built in Start, and StageData hit events, subscribed only while enabled, play one of
 * them.
 */
using UnityEngine;
using System.Collections;

public class Player_MusicGame : MonoBehaviour{
	public enum ControlType{AngSpeed,Ang,mouse,key}
	/// <summary>
	/// OrgAccx holds the last accepted tilt reading, so AccelerationRotate can ignore small jitter.
	/// </summary>
	private float Ang,OrgAng,NewAng,OrgAccx;
	private Vector3 dir=Vector3.zero;
	private float AngSpeed=240f;
	public float MoveSpeed=4f;
	private Vector2 mousePos=new Vector2(0f,0f);	
	public float MoveEasing=6f;
	public ControlType MyControlType=ControlType.mouse;
	
	public GameObject[] AddArea;
	public int AddRange=3;
	public int Duration=1;
	private bool IsAddArea=false;
	
	void Update(){
		if(!GameDate.Pause){
			Control();
		}
	}
	/// <summary>
	/// A press is ignored while paused or while a UseAddArea run is still in progress.
	/// </summary>
	void OnBntMouseUpAsButton_Expand(int index,GameObject bnt){
		if(!GameDate.Pause){
			if(!IsAddArea){
				StartCoroutine(UseAddArea());
			}
		}
	}
	void Control(){
		switch(Application.platform){
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
			switch(MyControlType){
			case ControlType.AngSpeed:
				dir.y=-Input.acceleration.x;
				transform.Rotate(dir*AngSpeed*Time.deltaTime);
				break;
			case ControlType.Ang:
				AccelerationRotate();
				break;
			// On mobile, key falls through to touch aiming, because there is no keyboard axis.
			case ControlType.key:
			case ControlType.mouse:
				RayRotate(Input.mousePosition);
				break;
			}
			break;
		default:
			switch(MyControlType){
			// On desktop, the tilt modes fall back to mouse aiming.
			case ControlType.AngSpeed:
			case ControlType.Ang:
			case ControlType.mouse:
				RayRotate(Input.mousePosition);			
				break;
			case ControlType.key:
				transform.Rotate(new Vector3(0,Input.GetAxis("Horizontal")*-MoveSpeed,0));
				break;
			}
			break;
		}
	}
	/// <summary>
	/// A ray that misses everything within 1000 units leaves the rotation unchanged this frame.
	/// </summary>
	void RayRotate(Vector2 Point){
		Ray ray=Camera.main.ScreenPointToRay(Point);
		RaycastHit hit;
		if(Physics.Raycast(ray,out hit,1000)){			
			mousePos=new Vector2(hit.point.x,hit.point.z);
			// The angle is measured from +z on the XZ plane. Vector2.Angle is unsigned (0..180),
			// so a hit at (-1,0,1) gives 45, which the next step mirrors to 315; a hit at (1,0,1)
			// stays 45.
			Ang=Vector2.Angle(new Vector2(0,1),mousePos);
			
			OrgAng=transform.rotation.eulerAngles.y;
			if(mousePos.x<0){
				Ang=360-Ang;
			}
			// Each frame moves about MoveEasing*deltaTime of the way to the target angle, for
			// example 6*0.016, about 10%. LerpAngle takes the shorter way round 360.
			NewAng=Mathf.LerpAngle(OrgAng,Ang,MoveEasing*Time.deltaTime);
			transform.rotation=Quaternion.Euler(new Vector3(0,NewAng,0));
		}
	}
	void AccelerationRotate(){
		OrgAng=transform.rotation.eulerAngles.y;
		// Tilt changes of 0.1 or less are ignored. Tilt is clamped to ±0.5, so the target runs
		// from 270 (x=-0.5) through 180 (x=0) to 90 (x=0.5).
		if(Mathf.Abs(OrgAccx-Input.acceleration.x)>0.1f){
			OrgAccx=Input.acceleration.x;
			Ang=180-180*Mathf.Clamp(Input.acceleration.x,-0.5f,0.5f);
		}else{
			Ang=180-180*Mathf.Clamp(OrgAccx,-0.5f,0.5f);
		}
		NewAng=Mathf.LerpAngle(OrgAng,Ang,MoveEasing*Time.deltaTime);
		transform.rotation=Quaternion.Euler(new Vector3(0,NewAng,0));
	}
	IEnumerator UseAddArea(){
		IsAddArea=true;
		// Elements 2a and 2a+1 form pair a. At most AddRange pairs are shown, 0.01 s apart.
		for(int a=0;a<AddArea.Length/2;a++){
			if(a>=AddRange){
				break;
			}else{
				AddArea[a*2].SetActive(true);
				AddArea[a*2+1].SetActive(true);
				yield return new WaitForSeconds(0.01f);
			}
		}
		// With 5 pairs and AddRange 3, a starts at 4 and, after the first Duration wait, is
		// clamped to 2. Pairs 2, 1 and 0 then shrink in reverse order.
		for(int a=AddArea.Length/2-1;a>=0;a--){
			yield return new WaitForSeconds(Duration);
			if(a>=AddRange){
				a=AddRange-1;
			}
			// Each object scales to unit size over 0.5 s and is hidden once that wait ends.
			iTween.ScaleTo(AddArea[a*2],iTween.Hash("scale",new Vector3(1,1,1),"time",0.5f,"easetype",iTween.EaseType.easeOutSine));
			iTween.ScaleTo(AddArea[a*2+1],iTween.Hash("scale",new Vector3(1,1,1),"time",0.5f,"easetype",iTween.EaseType.easeOutSine));
			yield return new WaitForSeconds(0.5f);
			AddArea[a*2].SetActive(false);
			AddArea[a*2+1].SetActive(false);
		}
		IsAddArea=false;
	}
	
	//FX
	public GameObject FXPerfect;
	public GameObject FXGood;
	public GameObject FXBad;
	private GameObject FXPool;
	private GameObject[] FXPerfectPool;
	private int FXPerfectID;
	private GameObject[] FXGoodPool;
	private int FXGoodID;
	private GameObject[] FXBadPool;
	private int FXBadID;
	void FXPoolInitial(){
		FXPool=new GameObject("BntFXPool");
		FXPerfectPool=new GameObject[12];
		for(int a=0;a<FXPerfectPool.Length;a++){
			FXPerfectPool[a]=Instantiate(FXPerfect);
			FXPerfectPool[a].transform.parent=FXPool.transform;
			FXPerfectPool[a].SetActive(false);
		}
		FXGoodPool=new GameObject[12];
		for(int a=0;a<FXGoodPool.Length;a++){
			FXGoodPool[a]=Instantiate(FXGood);
			FXGoodPool[a].transform.parent=FXPool.transform;
			FXGoodPool[a].SetActive(false);
		}
		FXBadPool=new GameObject[12];
		for(int a=0;a<FXBadPool.Length;a++){
			FXBadPool[a]=Instantiate(FXBad);
			FXBadPool[a].transform.parent=FXPool.transform;
			FXBadPool[a].SetActive(false);
		}
	}
	
	/// <summary>
	/// The same handler serves both the normal and the drag hit events. Removing it on disable
	/// stops calls into this object while it is inactive.
	/// </summary>
	void OnEnable(){
		StageData.HitNoteFX+=HitFX;
		StageData.HitNoteFX_Drag+=HitFX;
	}
	void OnDisable(){
		StageData.HitNoteFX-=HitFX;
		StageData.HitNoteFX_Drag-=HitFX;
	}
	void Start(){
		FXPoolInitial();
	}
	void HitFX(int FXID,Note HitObj){
		if(GameDate.HitFXShow){
			// FXID of 0 or less plays the Bad effect, 2 or more plays Perfect, and 1 plays Good.
			if(FXID<=0){
				// If the next pooled effect is still playing, this hit shows no effect and the
				// index does not advance.
				if(!FXBadPool[FXBadID].activeSelf){
					StartCoroutine(PlayFX(FXBadPool[FXBadID],HitObj));	
					FXBadID++;
					if(FXBadID>=FXBadPool.Length){
						FXBadID=0;
					}
				}			
			}else if(FXID>=2){
				if(!FXPerfectPool[FXPerfectID].activeSelf){
					StartCoroutine(PlayFX(FXPerfectPool[FXPerfectID],HitObj));
					FXPerfectID++;
					if(FXPerfectID>=FXPerfectPool.Length){
						FXPerfectID=0;
					}
				}
			}else{
				if(!FXGoodPool[FXGoodID].activeSelf){
					StartCoroutine(PlayFX(FXGoodPool[FXGoodID],HitObj));
					FXGoodID++;
					if(FXGoodID>=FXGoodPool.Length){
						FXGoodID=0;
					}
				}
			}
		}
	}
	IEnumerator PlayFX(GameObject FX,Note HitObj){
		// Down effects lie flat at the note. Radiation effects sit 5 units lower and turn with the
		// note's yaw. Other move types keep the effect's previous position.
		switch(HitObj.MyMoveType){
		case Note.MoveType.Down:
			FX.transform.position=HitObj.transform.position;
			FX.transform.rotation=Quaternion.Euler(new Vector3(90,0,0));
			break;
		case Note.MoveType.Radiation:
			FX.transform.position=HitObj.transform.position-new Vector3(0,5,0);
			FX.transform.rotation=Quaternion.Euler(new Vector3(90,HitObj.transform.rotation.eulerAngles.y,0));
			break;
		}
		FX.SetActive(true);
		// The effect object stays active for 0.67 s, and during that time its pool slot counts as
		// busy.
		yield return new WaitForSeconds(0.67f);
		FX.SetActive(false);
	}
}
