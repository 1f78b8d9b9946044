/*
 * Runs the chapter selection scene. Awake loads the saved data. Start prepares the Android helper
 * and the background music, hooks up every button event and sets up the suite-mode controls, then
 * UI_In fades the screen in. MyProcess is a small state machine that every handler shares: most
 * input is accepted only in Standby, and each transition coroutine first sets wait, so repeated
 * taps are ignored while a fade or tween is running. Clicking a chapter either leaves the scene at
 * once or opens the mode panel. In ModeSet, ModeSet reads the GameDate flags that the chapter
 * click stored and picks the rhythm, suite or song-select scene from them.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main_SelectChapter : MonoBehaviour {
	/// <summary>
	/// Unless the inspector sets another value, MyProcess starts at Ready, the enum's zero value.
	/// No handler accepts Ready, so input is ignored until UI_In switches to Standby.
	/// </summary>
	public enum Process{
		Ready,
		Standby,
		isLoading,
		wait,
		GameSet,
		ModeSet
	}
	public Process MyProcess;
	
	private AudioSource MainBG;
	private AudioSource SEPlayer;
	
	public GameObject MainCamera;
	public UIBtn UI_Staff,UI_StartVideo;
	public Text UI_Gem,UI_Crystal,UI_Slot_G;
	public UIMenu UI_Menu;
	public GameSetting gameSetting;
	public MessageBox_Store MessageBox_Quit;
	public UIGoogleAchievement UI_GoogleAchievement;

	public GameObject[] Chapter;
	public Tool_iTweenSet SwitchBG;
	/// <summary>
	/// Index into Chapter. Swipes and arrow keys clamp it to 0..Length-1, while the on-screen arrow
	/// buttons wrap it around.
	/// </summary>
	private int ChapterID;

	public Text BeatsModeTip,RhythmModeTip;

	public UIBtn L_Bnt,R_Bnt;

	private Tool_iTween ModeSetObj;
	public UIBtn classicModeBtn,SpinModeBtn,ModeSetBackBtn;

	#region 滑動限制
	/// <summary>
	/// Camera x limits. UIInitial sets them, and every drag or inertia step clamps to them.
	/// </summary>
	private float StartBorder,EndBorder;

	/// <summary>
	/// Recent pointer x samples: [0] is the newest and [2] the oldest. Release speed is the current
	/// x minus [2], so it measures motion over the last few frames.
	/// </summary>
	private float[] SlidePoint = new float[3];
	private float StartPoint;

	/// <summary>
	/// Start overwrites this with 100/Screen.height. On a 1080 px tall screen that gives about
	/// 0.0926 world units per dragged pixel, so a drag keeps the same feel at any resolution.
	/// </summary>
	private float ScrollSpeed = 1f;
	/// <summary>
	/// Lerp factor applied once per call, so the camera covers 10% of the remaining distance each
	/// frame.
	/// </summary>
	private float MoveEasing = 0.1f;

	private bool inertia;
	private float inertiaSpeed = 10f;
	/// <summary>
	/// Release speed in pixels (over the SlidePoint window) that must be exceeded before a flick
	/// starts inertial scrolling.
	/// </summary>
	private float inertiaOnLimit = 12f;
	/// <summary>
	/// Margin inside each border. When idle, the camera is eased back to this margin plus 0.5.
	/// </summary>
	private float ScrollTargetLimit = 10f;
	private float ScrollTargetPos;
	#endregion

	private float ScreenRatio = 1f;

	public AudioClip SE_Click,SE_Cancel,SE_Error,SE_InStage,SE_Switch;
	public AudioClip SE_Get;

	private AndroidToolManager AndroidManager;
	private AndroidJavaObject Android_Tool;

	private string ttext="NULL";

	/// <summary>
	/// OnEnable and OnDisable pair the subscription to the static event, so the handler is not left
	/// attached after this component is disabled or destroyed.
	/// </summary>
	void OnEnable()
	{
		AndroidToolManager.OnMessageEvent += OnMessageEvent;
	}
	void OnDisable()
	{
		AndroidToolManager.OnMessageEvent -= OnMessageEvent;
	}
	void OnMessageEvent(string text)
	{
		ttext=text;
	}

	public GameObject ParseInitializeObj;
	/// <summary>
	/// Runs before Start so that GameDate data is loaded before Start reads it. The helper object
	/// is created only when none named ParseInitializeBehaviour is found.
	/// </summary>
	void Awake(){
		GameDate.DateInitialLoad();
		if(!GameObject.Find( "ParseInitializeBehaviour" ))
		{
			GameObject.Instantiate(ParseInitializeObj);
		}
	}

	void Start () {
		GameDate.StageReset();
		// Keeps a stored difficulty within 0..4 before anything reads it.
		GameDate.Difficulty=Mathf.Clamp(GameDate.Difficulty,0,4);
		LanguageSet();

		// On Android an existing AndroidManager object is reused, otherwise one is created with
		// the component attached. Other platforms leave AndroidManager null.
		switch(Application.platform)
		{
			case RuntimePlatform.Android:
				if(!GameObject.Find("AndroidManager"))
				{
					GameObject obj=new GameObject("AndroidManager");
					obj.AddComponent<AndroidToolManager>();
					AndroidManager=obj.GetComponent<AndroidToolManager>();
				}
				else
				{
					AndroidManager=GameObject.Find("AndroidManager").GetComponent<AndroidToolManager>();
				}
			break;
		}
		
		// NowScene is read here, before it is overwritten below, so the music call can tell
		// whether the player came back from song select.
		if(GameDate.NowScene==GameDate.SceneType.ScelectSong){
			MainBG=GameDate.CreationMainBG(true,true,0);
		}else{
			MainBG=GameDate.CreationMainBG(false,true,0);
		}
		
		GameDate.NowScene=GameDate.SceneType.ScelectChapter;
		// Adds the fade overlay that the later CameraFadeFrom and CameraFadeTo calls act on.
		iTween.CameraFadeAdd();
		SEPlayer=GetComponent<AudioSource>();
		UI_Staff.OnBntMouseDown += OnBntMouseDown_Staff;
		UI_StartVideo.OnBntMouseDown += OnBntMouseDown_StartVideo;
		// The staff button shows, and the achievement unlocks, only while Chapter1_EndStory is
		// false.
		if(!DialogDate.Chapter1_EndStory){
			UI_Staff.gameObject.SetActive(true);
			SocietySystem.UnlockAchievement(PlayGame_ID.achievement_rafting_daren);
		}else{
			UI_Staff.gameObject.SetActive(false);
		}

		// If the start-story flag is set, the video button appears only once chapter1_Progress is
		// above 1, and in that case SaveStartStory(1) is also called. If the flag is not set, the
		// button is always shown.
		if(DialogDate.Chapter1_StartStory){
			if(GameDate.chapter1_Progress>1f){
				DialogDate.SaveStartStory(1);
				UI_StartVideo.gameObject.SetActive(true);
			}else{
				UI_StartVideo.gameObject.SetActive(false);
			}
		}else{
			UI_StartVideo.gameObject.SetActive(true);
		}

		// Every Chapter entry needs a UIBtn. Its click index selects the branch in
		// OnBntMouseChick_Chapter.
		for(int i=0;i<Chapter.Length;i++){
			Chapter[i].GetComponent<UIBtn>().OnBntMouseChick += OnBntMouseChick_Chapter;
		}
		// Both arrows share one handler, and index 0 means left.
		L_Bnt.OnBntMouseChick += OnBntMouseChick_SwitchChapter;
		R_Bnt.OnBntMouseChick += OnBntMouseChick_SwitchChapter;
		
		
		UI_Menu.OnMouseDown_Menu += OnMouseDown_Menu;
		UI_Menu.OnMouseDown_Store += OnMouseDown_Store;
		UI_Menu.OnMouseDown_Rank += OnMouseDown_Rank;
		UI_Menu.OnMouseDown_Set += OnMouseDown_Set;
		UI_Menu.OnMouseDown_Calibrate += OnMouseDown_Calibrate;
		UI_Menu.OnMouseDown_Back +=OnMouseDown_Back;
		UI_GoogleAchievement.UIClose += UI_GoogleAchievement_UIClose;
		
		gameSetting.OnCloseEvent += OnMouseDown_CloseSetting;
		// Plain assignment replaces any delegate already on MessageSkip instead of adding to it.
		gameSetting.message_Reward.MessageSkip = MessageSkip_RewardMessage;
		// Cancel and No are both handled the same way, by MessageResultCancel.
		MessageBox_Quit.MessageResultCancel += MessageResultCancel;
		MessageBox_Quit.MessageResultNo += MessageResultCancel;
		MessageBox_Quit.MessageResultOK += MessageResultOK;

		// The mode panel is the Tool_iTween on the classic button's parent. SwitchChapter moves
		// that panel's parent under the current chapter.
		ModeSetObj=classicModeBtn.transform.parent.GetComponent<Tool_iTween>();
		classicModeBtn.OnBntMouseDown += ModeSet;
		SpinModeBtn.OnBntMouseDown += ModeSet;
		// The panel's back button goes through OnMouseDown_Back, which in ModeSet fades the panel
		// out rather than leaving the scene.
		ModeSetBackBtn.OnBntMouseUpAsButton += OnMouseDown_Back;

		//組合模式---------------
		GameDate.CalActiveSongID();
		// Suite controls work only with at least 5 active songs, the same threshold that clicks 10
		// and 11 check. Below it, the controls are hidden.
		if(GameDate.ActiveSongID.Count>=5){
			SuiteModeLockText1.transform.parent.gameObject.SetActive(false);
			SuiteModeLockText2.transform.parent.gameObject.SetActive(false);
			SuiteDiffIcon1.transform.GetComponent<UIBtn>().OnBntMouseDown += this.DiffSet;
			SuiteDiffIcon2.transform.GetComponent<UIBtn>().OnBntMouseDown += this.DiffSet;
			SuiteCountText1.transform.parent.GetComponent<UIBtn>().OnBntMouseDown += SongCountSet;
			SuiteCountText2.transform.parent.GetComponent<UIBtn>().OnBntMouseDown += SongCountSet;
			SuiteCountText1.transform.parent.GetComponent<UIBtn>().OnBntMouseDrag += SongCountSeting;
			SuiteCountText2.transform.parent.GetComponent<UIBtn>().OnBntMouseDrag += SongCountSeting;
			SpeedNumber1.transform.parent.GetComponent<UIBtn>().OnBntMouseDown += SpeedSet;
			SpeedNumber2.transform.parent.GetComponent<UIBtn>().OnBntMouseDown += SpeedSet;

			// Difficulty 1..4 maps to sprites 0..3.
			SuiteDiffIcon1.sprite=DiffSprite[GameDate.Difficulty-1];
			SuiteDiffIcon2.sprite=DiffSprite[GameDate.Difficulty-1];
			// An out-of-range stored count falls back to 3. For example, with 8 active songs a
			// stored 12 becomes 3, and a stored 21 is reset even with 30 songs.
			if(SuiteModeData.SongMaxCount>GameDate.ActiveSongID.Count || SuiteModeData.SongMaxCount>20){
				SuiteModeData.SongMaxCount=3;
			}
			SuiteCountText1.text=SuiteModeData.SongMaxCount.ToString();
			SuiteCountText2.text=SuiteModeData.SongMaxCount.ToString();

			SpeedNumber1.SetNumber(GameDate.AudioGame_SpeedLv);
			SpeedNumber2.SetNumber(GameDate.AudioGame_SpeedLv);
		}else{
			SuiteDiffIcon1.transform.gameObject.SetActive(false);
			SuiteCountText1.transform.parent.gameObject.SetActive(false);
			SpeedNumber1.transform.parent.gameObject.SetActive(false);
			SuiteDiffIcon2.transform.gameObject.SetActive(false);
			SuiteCountText2.transform.parent.gameObject.SetActive(false);
			SpeedNumber2.transform.parent.gameObject.SetActive(false);
		}
		//---------------------

		ScrollSpeed=100f/Screen.height;

		StartCoroutine(UI_In());
	}
	
	/// <summary>
	/// Only on Windows and Android, releasing Escape acts by state: GameSet closes settings,
	/// Standby opens the quit box with event id 0 and disables the menu, and ModeSet backs out of
	/// the mode panel.
	/// </summary>
	void Update () {
		switch(Application.platform)
		{
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.Android:
				if(Input.GetKeyUp(KeyCode.Escape))
				{
					switch(MyProcess)
					{
						case Process.GameSet:
						OnMouseDown_CloseSetting();
						break;
						
						case Process.Standby:
						SEPlayOneShot(SE_Click);
						MyProcess=Process.wait;
						UI_Menu.UseMenu=false;
						MessageBox_Quit.ShowMessageBox(0,DialogDate.GetProcessDates(3,0),DialogDate.GetProcessDates(3,1));
						break;

						case Process.ModeSet:
						OnMouseDown_Back(0,ModeSetBackBtn.gameObject);
						break;
					}
				}
			break;
		}
	}
	/// <summary>
	/// Event 0 is the quit box. Dismissing it restores the menu and Standby, undoing what Update
	/// set.
	/// </summary>
	private void MessageResultCancel(int eventId){
		switch(eventId){
			case 0:
			UI_Menu.UseMenu=true;
			SEPlayOneShot(SE_Cancel);
			MyProcess=Process.Standby;
			break;
		}
	}
	/// <summary>
	/// Event 0 quits after the fade. Event 20 only refreshes the currency and song counters.
	/// </summary>
	private void MessageResultOK(int eventId){
		switch(eventId){
			case 0: //離開遊戲
			SEPlayOneShot(SE_Click);
			StartCoroutine(QuitGame());
			break;
			case 20: //更新UI
			UpdatePlayerUI();
			break;
		}
	}

	private string debugstr3=string.Empty;
	/// <summary>
	/// Turns a save result code into a status string in debugstr3. A code not listed leaves the
	/// previous text in place.
	/// </summary>
	private void SaveCloudDateResult(int R){
		switch(R){
			case 1:
				debugstr3="儲存完成。";
			break;
			case -1:
				debugstr3="目前無任何紀錄。";
			break;

			case -11:
				debugstr3="連線逾時。";
			break;
			
			case -2:
				debugstr3="儲存失敗-2。";
			break;
			case -3:
				debugstr3="儲存失敗-3。";
			break;
			case -4:
				debugstr3="儲存失敗-4。";
			break;
		}
	}
	
	//多語系設定
	public Text SuiteCountIconText1,SuiteCountIconText2;
	public Text SuiteModeLockText1,SuiteModeLockText2;
	public Image SuiteDiffIcon1,SuiteDiffIcon2;
	public Sprite[] DiffSprite;
	public Text SuiteCountText1,SuiteCountText2;
	public UINumber SpeedNumber1,SpeedNumber2;

	/// <summary>
	/// Fills the suite labels and mode tips from DialogDate, looked up by group and index. Start
	/// calls it before the suite controls are set up.
	/// </summary>
	private void LanguageSet(){
		//組合模式
		SuiteCountIconText1.text=DialogDate.GetProcessDates(4,16);
		SuiteCountIconText2.text=DialogDate.GetProcessDates(4,16);
		SuiteModeLockText1.text=DialogDate.GetProcessDates(4,17);
		SuiteModeLockText2.text=DialogDate.GetProcessDates(4,17);

		BeatsModeTip.text=DialogDate.GetProcessDates(0,56);
		RhythmModeTip.text=DialogDate.GetProcessDates(0,57);
	}

	void UIInitial(){
		iTween.CameraFadeFrom(1f,0.5f);
		// Worked example: on 16:9 the ratio is 1.778, so W = 1.53*1.778*9/16 = 1.53 and EndBorder
		// = 240*1.53+20 = 387.2. On 4:3, W = 1.1475 and EndBorder = 295.4. StartBorder stays -20.
		ScreenRatio=(float)Screen.width/(float)Screen.height;
		UpdatePlayerUI();
		//卷軸背景UI量設定
		float Sspeed=20;
		float W=(1.53f*ScreenRatio)*9/16;
		StartBorder=-1*Sspeed;
		EndBorder=240*W+Sspeed;
		// The chapter row's parent is scaled by W, so the content width follows the aspect ratio
		// just as EndBorder does.
		Chapter[0].transform.parent.localScale=new Vector3(W,W,1);
		//調整按鈕大小
		float UIbntRatio=Mathf.Clamp(ScreenRatio*9/16,0.5f,1f);
		UI_Menu.transform.parent.localScale=new Vector3(UIbntRatio,UIbntRatio,1f);
	}

	
	IEnumerator UI_In () {
		UIInitial();
		UILoadPage.Instance.CloseLoadPage(1f);
		// Waits a little longer than the 1 s load-page close before accepting input.
		yield return new WaitForSeconds(1.1f);

		MyProcess=Process.Standby;
		// Seeds the drag history with the current pointer so that a press already held during the
		// fade does not jump the camera. On touch platforms this is done only if a touch exists.
		switch(Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.Android:
				inertia=false;
				if(Input.touchCount>0)	{
					StartPoint=Input.GetTouch(0).position.x;
					SlidePoint[0]=StartPoint;
					SlidePoint[1]=SlidePoint[0];
					SlidePoint[2]=SlidePoint[1];
				}
			break;
			default:
				inertia=false;
				StartPoint=Input.mousePosition.x;
				SlidePoint[0]=StartPoint;
				SlidePoint[1]=SlidePoint[0];
				SlidePoint[2]=SlidePoint[1];
			break;
		}
			
	}
	/// <summary>
	/// Page-snapping drag for the mouse. While the button is held, the camera follows the pointer.
	/// On release, it picks the neighbouring chapter, and otherwise it eases toward the selected
	/// chapter's x.
	/// </summary>
	void MouseControl(){
		if(Input.GetMouseButtonDown(0)){
			StartPoint=Input.mousePosition.x;
			SlidePoint[0]=StartPoint;
			SlidePoint[1]=SlidePoint[0];
			SlidePoint[2]=SlidePoint[1];
		}
		else if(Input.GetMouseButtonUp(0)){
			float distance=Input.mousePosition.x-StartPoint;
			float speed=Input.mousePosition.x-SlidePoint[2];

			// Drag right, to the previous chapter, if the total distance is over a third of the
			// width or the recent flick is over 1/30 of it. On 1920 px wide that means more than
			// 640 px, or more than 64 px across the SlidePoint window.
			if(distance>Screen.width/3 || speed>Screen.width/30){
				ChapterID--;
				if(ChapterID<0){
					ChapterID=0;
				}
			}
			else if(distance<-Screen.width/3 || speed<-Screen.width/30){
				ChapterID++;
				if(ChapterID>Chapter.Length-1){
					ChapterID=Chapter.Length-1;
				}	
			}
		}
		else if(Input.GetMouseButton(0)){
			
			// The camera moves opposite to the pointer's motion since the last sample, so the
			// content appears to follow the pointer.
			float Cx=Mathf.Clamp(MainCamera.transform.position.x-(Input.mousePosition.x-SlidePoint[0])*ScrollSpeed,StartBorder,EndBorder);
			MainCamera.transform.position=new Vector3(Cx,MainCamera.transform.position.y,MainCamera.transform.position.z);
			SlidePoint[2]=SlidePoint[1];
			SlidePoint[1]=SlidePoint[0];
			SlidePoint[0]=Input.mousePosition.x;

		}
		else{
			MainCamera.transform.position=new Vector3(Mathf.Lerp(MainCamera.transform.position.x,Chapter[ChapterID].transform.position.x,MoveEasing),MainCamera.transform.position.y,MainCamera.transform.position.z);
		}


	}
	/// <summary>
	/// Touch version of MouseControl using the first touch. A Stationary phase still shifts the
	/// history, so holding still before lifting lowers the measured flick speed.
	/// </summary>
	void TouchControl(){
		if(Input.touchCount>0){
			if(Input.GetTouch(0).phase==TouchPhase.Began){
				StartPoint=Input.GetTouch(0).position.x;
				SlidePoint[0]=StartPoint;
				SlidePoint[1]=SlidePoint[0];
				SlidePoint[2]=SlidePoint[1];
			}
			else if(Input.GetTouch(0).phase==TouchPhase.Ended){
				float distance=Input.GetTouch(0).position.x-StartPoint;
				float speed=Input.GetTouch(0).position.x-SlidePoint[2];

				if(distance>Screen.width/3 || speed>Screen.width/30){
					ChapterID--;
					if(ChapterID<0){
						ChapterID=0;
					}
				}
				else if(distance<-Screen.width/3 || speed<-Screen.width/30){
					ChapterID++;
					if(ChapterID>Chapter.Length-1){
						ChapterID=Chapter.Length-1;
					}	
				}
				
			}
			else if(Input.GetTouch(0).phase==TouchPhase.Moved || Input.GetTouch(0).phase==TouchPhase.Stationary){
				float Cx=Mathf.Clamp(MainCamera.transform.position.x-(Input.GetTouch(0).position.x-SlidePoint[0])*ScrollSpeed,StartBorder,EndBorder);
				MainCamera.transform.position=new Vector3(Cx,MainCamera.transform.position.y,MainCamera.transform.position.z);
				SlidePoint[2]=SlidePoint[1];
				SlidePoint[1]=SlidePoint[0];
				SlidePoint[0]=Input.GetTouch(0).position.x;
			}
		}
		else{
			MainCamera.transform.position=new Vector3(Mathf.Lerp(MainCamera.transform.position.x,Chapter[ChapterID].transform.position.x,MoveEasing),MainCamera.transform.position.y,MainCamera.transform.position.z);
		}
	}

	/// <summary>
	/// Free scroll with inertia and no snapping to chapters. Here StartPoint holds the previous
	/// frame's x, so each held frame moves the camera by that frame's delta.
	/// </summary>
	void MouseControl2(){
		if(Input.GetMouseButtonDown(0)){
			inertia=false;
			StartPoint=Input.mousePosition.x;
			SlidePoint[0]=StartPoint;
			SlidePoint[1]=SlidePoint[0];
			SlidePoint[2]=SlidePoint[1];
		}
		else if(Input.GetMouseButtonUp(0)){
			float speed=Input.mousePosition.x-SlidePoint[2];
			if(Mathf.Abs(speed)>inertiaOnLimit){	//慣性
				// Example: a 60 px release speed with ScrollSpeed 0.0926 and inertiaSpeed 10 sets
				// a target 55.6 units opposite to the flick. At 12 px or less, the camera just
				// stops where it is.
				ScrollTargetPos=MainCamera.transform.position.x-speed*ScrollSpeed*inertiaSpeed;
			}else{
				ScrollTargetPos=MainCamera.transform.position.x;
			}
			inertia=true;
		}
		else if(Input.GetMouseButton(0)){
			float Cx=Mathf.Clamp(MainCamera.transform.position.x-(Input.mousePosition.x-StartPoint)*ScrollSpeed,StartBorder,EndBorder);
			MainCamera.transform.position=new Vector3(Cx,MainCamera.transform.position.y,MainCamera.transform.position.z);
			SlidePoint[2]=SlidePoint[1];
			SlidePoint[1]=SlidePoint[0];
			SlidePoint[0]=StartPoint;
			StartPoint=Input.mousePosition.x;
		}
		else if(inertia){
			// Inertia eases toward the target and is cancelled once the camera is within half of
			// ScrollTargetLimit (5 units) of a border.
			float Cx=Mathf.Clamp(Mathf.Lerp(MainCamera.transform.position.x,ScrollTargetPos,MoveEasing),StartBorder,EndBorder);
			MainCamera.transform.position=new Vector3(Cx,MainCamera.transform.position.y,MainCamera.transform.position.z);
			if(MainCamera.transform.position.x<StartBorder+ScrollTargetLimit/2){
				inertia=false;
			}
			else if(MainCamera.transform.position.x>EndBorder-ScrollTargetLimit/2){
				inertia=false;
			}
		}
		else{
			// When idle near a border, the camera is eased inward. With StartBorder -20 the rest
			// point is -9.5, and with EndBorder 387.2 it is 376.7.
			if(MainCamera.transform.position.x<StartBorder+ScrollTargetLimit){
				MainCamera.transform.position=new Vector3(Mathf.Lerp(MainCamera.transform.position.x,StartBorder+ScrollTargetLimit+0.5f,MoveEasing),MainCamera.transform.position.y,MainCamera.transform.position.z);
			}
			else if(MainCamera.transform.position.x>EndBorder-ScrollTargetLimit){
				MainCamera.transform.position=new Vector3(Mathf.Lerp(MainCamera.transform.position.x,EndBorder-ScrollTargetLimit-0.5f,MoveEasing),MainCamera.transform.position.y,MainCamera.transform.position.z);
			}
		}

	}
	void TouchControl2(){
		if(Input.touchCount>0){
			if(Input.GetTouch(0).phase==TouchPhase.Began){
				inertia=false;
				StartPoint=Input.GetTouch(0).position.x;
				SlidePoint[0]=StartPoint;
				SlidePoint[1]=SlidePoint[0];
				SlidePoint[2]=SlidePoint[1];
			}
			else if(Input.GetTouch(0).phase==TouchPhase.Ended){
				float speed=Input.GetTouch(0).position.x-SlidePoint[2];
				if(Mathf.Abs(speed)>inertiaOnLimit){	//慣性
					ScrollTargetPos=MainCamera.transform.position.x-speed*ScrollSpeed*inertiaSpeed;
				}else{
					ScrollTargetPos=MainCamera.transform.position.x;
				}
				inertia=true;
			}
			else if(Input.GetTouch(0).phase==TouchPhase.Moved || Input.GetTouch(0).phase==TouchPhase.Stationary){
				// A touch that moves during inertia only stops the inertia and reseeds the history
				// that frame. The drag resumes from the finger's current position on the next
				// frame, with no jump.
				if(inertia){	//慣性衝突
					inertia=false;
					StartPoint=Input.GetTouch(0).position.x;
					SlidePoint[0]=StartPoint;
					SlidePoint[1]=SlidePoint[0];
					SlidePoint[2]=SlidePoint[1];
				}else{
					float DragDistance=(Input.GetTouch(0).position.x-StartPoint)*ScrollSpeed;
					float Cx=Mathf.Clamp(MainCamera.transform.position.x-DragDistance,StartBorder,EndBorder);
					MainCamera.transform.position=new Vector3(Cx,MainCamera.transform.position.y,MainCamera.transform.position.z);
					SlidePoint[2]=SlidePoint[1];
					SlidePoint[1]=SlidePoint[0];
					SlidePoint[0]=StartPoint;
					StartPoint=Input.GetTouch(0).position.x;
				}
			}
		}
		else if(inertia){
			float Cx=Mathf.Clamp(Mathf.Lerp(MainCamera.transform.position.x,ScrollTargetPos,MoveEasing),StartBorder,EndBorder);
			MainCamera.transform.position=new Vector3(Cx,MainCamera.transform.position.y,MainCamera.transform.position.z);
			if(MainCamera.transform.position.x<StartBorder+ScrollTargetLimit/2){
				inertia=false;
			}
			else if(MainCamera.transform.position.x>EndBorder-ScrollTargetLimit/2){
				inertia=false;
			}
		}
		else{
			if(MainCamera.transform.position.x<StartBorder+ScrollTargetLimit){
				MainCamera.transform.position=new Vector3(Mathf.Lerp(MainCamera.transform.position.x,StartBorder+ScrollTargetLimit+0.5f,MoveEasing),MainCamera.transform.position.y,MainCamera.transform.position.z);
			}
			else if(MainCamera.transform.position.x>EndBorder-ScrollTargetLimit){
				MainCamera.transform.position=new Vector3(Mathf.Lerp(MainCamera.transform.position.x,EndBorder-ScrollTargetLimit-0.5f,MoveEasing),MainCamera.transform.position.y,MainCamera.transform.position.z);
			}
		}
	}

	/// <summary>
	/// Arrow keys step ChapterID and clamp it without wrapping. The camera eases toward the
	/// selected chapter on every call.
	/// </summary>
	void KeyControl(){
		if(Input.GetKeyDown(KeyCode.RightArrow)){
			ChapterID++;
			if(ChapterID>Chapter.Length-1){
				ChapterID=Chapter.Length-1;
			}
		}
		else if(Input.GetKeyDown(KeyCode.LeftArrow)){
			ChapterID--;
			if(ChapterID<0){
				ChapterID=0;
			}
		}
		MainCamera.transform.position=new Vector3(Mathf.Lerp(MainCamera.transform.position.x,Chapter[ChapterID].transform.position.x,MoveEasing),MainCamera.transform.position.y,MainCamera.transform.position.z);
	}

	/// <summary>
	/// Records the current scene name before loading the store scene.
	/// </summary>
	IEnumerator ToAppStore(){
		MyProcess=Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1f,0.5f);
		yield return new WaitForSeconds(0.5f);
		GameDate.PreviousScene=SceneManager.GetActiveScene().name;
		SceneManager.LoadScene("AppStore");
	}
	/// <summary>
	/// Lowers the chosen chapter's z by 5 and scales it up as it leaves. Chapter 1 with the
	/// start-story flag goes to StartVideo after a fade, and every other case goes through the load
	/// page and GameDate.ToChapter.
	/// </summary>
	IEnumerator ToChapter(int Id,GameObject ChapterObj){
		GameDate.PreviousRank=10;
		MyProcess=Process.wait;
		GameDate.chapter=Id;

		ChapterObj.transform.position-=new Vector3(0,0,5);
		iTween.ScaleTo(ChapterObj,new Vector3(1.5f,1.5f,1.5f),2f);
		if(GameDate.chapter==1 && DialogDate.Chapter1_StartStory){
			iTween.CameraFadeTo(1f,0.7f);
			yield return new WaitForSeconds(0.7f);
			SceneManager.LoadScene("StartVideo");
		}else{
			UILoadPage.Instance.ShowLoadPage(false,1f);
			yield return new WaitForSeconds(1f);
			GameDate.ToChapter();
		}
	}

	/// <summary>
	/// Sets basic-mode flags and resets the stage. The music fades to 0 over 0.8 s, then after 1 s
	/// its volume is set back to MainBGVolume and it is stopped, so a later replay is not silent.
	/// </summary>
	IEnumerator ToSelectSong(int Id,GameObject ChapterObj){
		GameDate.PreviousRank=10;
		MyProcess=Process.wait;
		GameDate.BasisMode=true; //基礎模式
		GameDate.SpMode=false;
		GameDate.MidiMode=false;
		GameDate.ArrowNoteLv=0; //普通鍵盤
		GameDate.Stage=0;
		GameDate.chapter=Id;
		ChapterObj.transform.position-=new Vector3(0,0,5);
		iTween.ScaleTo(ChapterObj,new Vector3(1.5f,1.5f,1.5f),2f);
		UILoadPage.Instance.ShowLoadPage(1f);
		iTween.AudioTo(MainBG.gameObject,0,1,0.8f);
		yield return new WaitForSeconds(1f);
		MainBG.volume=GameDate.MainBGVolume;
		MainBG.Stop();
		Analytics.CustomEvent("InMode", new Dictionary<string, object> { { "Mode", "Beat" + GameDate.chapter } }); 
		SceneManager.LoadScene("SelectSong");
	}

	/// <summary>
	/// Same flag setup as song select, plus suite data and pattern initialisation. Unlike
	/// ToSelectSong, the music object is destroyed. An Id of 1 loads the first suite scene and any
	/// other Id loads the second.
	/// </summary>
	IEnumerator ToSuiteMode(int Id,GameObject ChapterObj){//組合模式
		GameDate.PreviousRank=10;
		MyProcess=Process.wait;
		GameDate.BasisMode=true; //基礎模式
		GameDate.UseBasicSong=false;
		GameDate.SpMode=false;
		GameDate.MidiMode=false;
		GameDate.ArrowNoteLv=0; //普通鍵盤
		GameDate.stageType=GameDate.StageType.SuiteMode;
		SuiteModeData.initData();
		GameDate.Stage=0;
		GameDate.chapter=Id;
		UIPatternGenerateSet.GenerateInitSet();
		GameDate.SpinDoubleLine=true;
		ChapterObj.transform.position-=new Vector3(0,0,5);
		iTween.ScaleTo(ChapterObj,new Vector3(1.5f,1.5f,1.5f),2f);
		UILoadPage.Instance.ShowLoadPage(1f);
		iTween.AudioTo(MainBG.gameObject,0,1,1f);
		yield return new WaitForSeconds(1f);
		Destroy(MainBG.gameObject);
		if(Id==1){
			Analytics.CustomEvent("InMode", new Dictionary<string, object> { { "Mode", "Suite1" } }); 
			SceneManager.LoadScene("AudioGame_01-1");
		}else{
			Analytics.CustomEvent("InMode", new Dictionary<string, object> { { "Mode", "Suite2" } }); 
			SceneManager.LoadScene("AudioGame_02-1");
		}
	}
	/// <summary>
	/// Same as ToSuiteMode except that chapter is forced to 2 and the second suite scene always
	/// loads, whatever Id is.
	/// </summary>
	IEnumerator ToSuiteMode2(int Id,GameObject ChapterObj){//組合模式CHP.2置換
		GameDate.PreviousRank=10;
		MyProcess=Process.wait;
		GameDate.BasisMode=true; //基礎模式
		GameDate.UseBasicSong=false;
		GameDate.SpMode=false;
		GameDate.MidiMode=false;
		GameDate.ArrowNoteLv=0; //普通鍵盤
		GameDate.stageType=GameDate.StageType.SuiteMode;
		SuiteModeData.initData();
		GameDate.Stage=0;
		GameDate.chapter=2;
		UIPatternGenerateSet.GenerateInitSet();
		GameDate.SpinDoubleLine=true;
		ChapterObj.transform.position-=new Vector3(0,0,5);
		iTween.ScaleTo(ChapterObj,new Vector3(1.5f,1.5f,1.5f),2f);
		UILoadPage.Instance.ShowLoadPage(1f);
		iTween.AudioTo(MainBG.gameObject,0,1,1f);
		yield return new WaitForSeconds(1f);
		Destroy(MainBG.gameObject);

		Analytics.CustomEvent("InMode", new Dictionary<string, object> { { "Mode", "Suite2" } }); 
		SceneManager.LoadScene("AudioGame_02-1");
	}

	/// <summary>
	/// Does not set the mode flags itself. It relies on those already stored by the chapter click,
	/// and it starts from song ID 0.
	/// </summary>
	IEnumerator ToRhythmMode(int Id,GameObject ChapterObj){
		GameDate.PreviousRank=10;
		MyProcess=Process.wait;
		GameDate.ArrowNoteLv=0; //普通鍵盤
		GameDate.Stage=0;
		GameDate.chapter=Id;
		GameDate.SongID=0; //起始歌曲ID	
		ChapterObj.transform.position-=new Vector3(0,0,5);
		iTween.ScaleTo(ChapterObj,new Vector3(1.5f,1.5f,1.5f),2f);
		UILoadPage.Instance.ShowLoadPage(false,1f);
		iTween.AudioTo(MainBG.gameObject,0,1,0.8f);
		yield return new WaitForSeconds(1f);
		MainBG.volume=GameDate.MainBGVolume;
		MainBG.Stop();
		
		Analytics.CustomEvent("InMode", new Dictionary<string, object> { { "Mode", "Rhythm" + GameDate.chapter } }); 
		SceneManager.LoadScene("SelectSong_Midi");
	}
	/// <summary>
	/// Like the other plain exits: a 0.2 s pause, then a 0.5 s camera fade, then the scene load.
	/// </summary>
	IEnumerator ToTitleScreen(){
		MyProcess=Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1f,0.5f);
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("TitleScreen");
	}
	IEnumerator ToStaff(){
		MyProcess=Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1f,0.5f);
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("Staff");
	}
	IEnumerator ToStartVideo(){
		MyProcess=Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1f,0.5f);
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("StartVideo");
	}
	/// <summary>
	/// Destroys the music object before loading calibration, unlike the song-select paths, which
	/// only stop it.
	/// </summary>
	IEnumerator ToCalibrate(){
		GameDate.PreviousRank=10;
		MyProcess=Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1f,0.5f);
		yield return new WaitForSeconds(0.5f);
		Destroy(MainBG.gameObject);
		SceneManager.LoadScene("AudioGame_Calibrate");
	}
	IEnumerator QuitGame(){
		MyProcess=Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1f,0.5f);
		yield return new WaitForSeconds(0.5f);
		Application.Quit();
	}
	
	/// <summary>
	/// Passes the pressed button's index to the next scene through GameDate.Stage.
	/// </summary>
	void OnMouseDown_Store(int index,GameObject btn){
		if(MyProcess==Process.Standby){
			SEPlayOneShot(SE_Click);
			btn.GetComponent<UIBtn>().UIClick(0.2f);
			GameDate.Stage=index;
			StartCoroutine(ToAppStore());
		}
	}
	void OnMouseDown_Menu(int index,GameObject btn){
		if(MyProcess==Process.Standby){
			SEPlayOneShot(SE_Click);
			btn.GetComponent<UIBtn>().UIClick(0.2f);
		}
	}
	
	/// <summary>
	/// Stays in wait until the achievement panel raises UIClose, which restores Standby.
	/// </summary>
	void OnMouseDown_Rank(int index,GameObject btn){
		if(MyProcess==Process.Standby){
			SEPlayOneShot(SE_Click);
			btn.GetComponent<UIBtn>().UIClick(0.2f);
			MyProcess=Process.wait;
			UI_GoogleAchievement.ShowMessageBox();
		}
	}

	void OnMouseDown_Calibrate(int index,GameObject btn){
		if(MyProcess==Process.Standby){
			SEPlayOneShot(SE_Click);
			btn.GetComponent<UIBtn>().UIClick(0.2f);
			StartCoroutine(ToCalibrate());
		}
	}
	/// <summary>
	/// GameSet lets Escape and the settings close event reach OnMouseDown_CloseSetting.
	/// </summary>
	void OnMouseDown_Set(int index,GameObject btn){
		if(MyProcess==Process.Standby){
			SEPlayOneShot(SE_Click);
			btn.GetComponent<UIBtn>().UIClick(0.2f);
			MyProcess=Process.GameSet;
			gameSetting.ShowFrame();
		}
	}
	void OnMouseDown_CloseSetting(){
		if(MyProcess==Process.GameSet){
			SEPlayOneShot(SE_Click);
			StartCoroutine(gameSetting.CloseFrame());
			// Input stays blocked for 0.5 s while the settings frame closes.
			StartCoroutine(Wait_ToProcess(Process.Standby,0.5f));
		}
	}

	/// <summary>
	/// In Standby this returns to the title screen, and in ModeSet it fades the mode panel out.
	/// </summary>
	void OnMouseDown_Back(int index,GameObject btn){
		switch(MyProcess){
			case Process.Standby:
			SEPlayOneShot(SE_Click);
			StartCoroutine(ToTitleScreen());
			break;
			case Process.ModeSet:
			StartCoroutine(ModeSetToStandby());
			break;
		}
	}

	/// <summary>
	/// Index 0 and any unlisted index open the mode panel for normal play. Index 1 enters chapter
	/// 1's story, 2 and 3 do nothing, 6 goes straight to rhythm mode for chapter 1, and 10 and 11
	/// open the panel for suite mode without and with MidiMode, provided at least 5 songs are
	/// active.
	/// </summary>
	void OnBntMouseChick_Chapter(int index,GameObject btn){
		switch(MyProcess){
			case Process.Standby:
			switch(index){
				case 0:
				default:
					GameDate.stageType=GameDate.StageType.Normal;
					GameDate.BasisMode=true;
					GameDate.MidiMode=false;
					GameDate.SpMode=false;
					SEPlayOneShot(SE_Click);
					ModeSetObj.gameObject.SetActive(true);
					// The panel becomes usable only after 0.8 s.
					StartCoroutine(Wait_ToProcess(Process.ModeSet,0.8f));
					break;
				case 1:
					GameDate.stageType=GameDate.StageType.Normal;
					GameDate.BasisMode=false;
					GameDate.MidiMode=false;
					GameDate.SpMode=false;
					SEPlayOneShot(SE_InStage);
					StartCoroutine(ToChapter(1,btn));
					break;
				case 2:
					break;
				case 3:
					break;
				case 10: //組合模式
					if(GameDate.ActiveSongID.Count>=5){
						GameDate.stageType=GameDate.StageType.SuiteMode;
						GameDate.BasisMode=true; //基礎模式
						GameDate.MidiMode=false;
						GameDate.SpMode=false;
						SEPlayOneShot(SE_Click);
						ModeSetObj.gameObject.SetActive(true);
						StartCoroutine(Wait_ToProcess(Process.ModeSet,0.8f));
					}else{
						SEPlayOneShot(SE_Error);
					}
					break;
				case 11: //組合模式
					if(GameDate.ActiveSongID.Count>=5){
						GameDate.stageType=GameDate.StageType.SuiteMode;
						GameDate.BasisMode=true; //基礎模式
						GameDate.MidiMode=true;
						GameDate.SpMode=false;
						SEPlayOneShot(SE_Click);
						ModeSetObj.gameObject.SetActive(true);
						StartCoroutine(Wait_ToProcess(Process.ModeSet,0.8f));
					}else{
						SEPlayOneShot(SE_Error);
					}
					break;

				case 6: //動感模式
					GameDate.stageType=GameDate.StageType.Normal;
					GameDate.BasisMode=true; //基礎模式
					GameDate.MidiMode=true;
					GameDate.SpMode=false;
					SEPlayOneShot(SE_InStage);
					StartCoroutine(ToRhythmMode(1,btn));
				break;
			}
			break;
		}
	}
	/// <summary>
	/// Arrow buttons wrap around. With 3 chapters, left at 0 goes to 2 and right at 2 goes to 0.
	/// </summary>
	void OnBntMouseChick_SwitchChapter(int index,GameObject bnt){
		if(MyProcess==Process.Standby){
			if(index==0){ //左
				ChapterID--;
				if(ChapterID<0){
					ChapterID=Chapter.Length-1;
				}
				StartCoroutine(SwitchChapter(bnt));
			}
			else{ //右
				ChapterID++;
				if(ChapterID>Chapter.Length-1){
					ChapterID=0;
				}
				StartCoroutine(SwitchChapter(bnt));
			}
		}
	}

	void OnBntMouseDown_Staff(int index,GameObject bnt){
		switch(MyProcess){
			case Process.Standby:
				bnt.GetComponent<UIBtn>().UIZoomOut(0.5f);
				SEPlayOneShot(SE_Click);
				GameDate.PreviousScene=SceneManager.GetActiveScene().name;
				StartCoroutine(ToStaff());
			break;
		}
	}

	void OnBntMouseDown_StartVideo(int index,GameObject bnt){
		switch(MyProcess){
			case Process.Standby:
				bnt.GetComponent<UIBtn>().UIZoomOut(0.5f);
				SEPlayOneShot(SE_Click);
				GameDate.PreviousScene=SceneManager.GetActiveScene().name;
				StartCoroutine(ToStartVideo());
			break;
		}
	}
	void UI_GoogleAchievement_UIClose(){
		MyProcess=Process.Standby;
	}

	/// <summary>
	/// Under a 0.15 s cover, the mode panel's parent is moved under the new chapter, centred with
	/// its z kept. The camera then jumps to that chapter's x, and the cover fades out before
	/// Standby returns.
	/// </summary>
	IEnumerator SwitchChapter(GameObject bnt){
		MyProcess=Process.wait;
		SEPlayOneShot(SE_Switch);
		SwitchBG.gameObject.SetActive(true);
		bnt.GetComponent<Tool_iTweenSet>().ScaleSet();
		yield return new WaitForSeconds(0.15f);

		ModeSetObj.transform.parent.SetParent(Chapter[ChapterID].transform);
		ModeSetObj.transform.parent.localPosition=new Vector3(0,0,ModeSetObj.transform.parent.localPosition.z);

		MainCamera.transform.position=new Vector3(Chapter[ChapterID].transform.position.x,MainCamera.transform.position.y,MainCamera.transform.position.z);
		SwitchBG.ColorTo(new Color(0.5f,0.5f,0.5f,0f),0.15f);
		bnt.GetComponent<Tool_iTweenSet>().ScaleTo(false,new Vector3(1f,1f,1f),0.15f);
		yield return new WaitForSeconds(0.15f);
		SwitchBG.gameObject.SetActive(false);
		MyProcess=Process.Standby;
	}

	/// <summary>
	/// Index 1 or more raises the speed level by one and anything lower lowers it. Both displays
	/// show the new value.
	/// </summary>
	void SpeedSet(int index,GameObject btn){
		switch(MyProcess){
			case Process.Standby:
			SEPlayOneShot(SE_Click);
			btn.GetComponent<UIBtn>().UIClick(0.1f);
			
			if(index>=1){
				GameDate.AudioGame_SpeedLv++;
			}else{
				GameDate.AudioGame_SpeedLv--;
			}
			
			SpeedNumber1.SetNumber(GameDate.AudioGame_SpeedLv);
			SpeedNumber2.SetNumber(GameDate.AudioGame_SpeedLv);
			break;
		}
	}

	/// <summary>
	/// Accepted only in ModeSet. The route comes from flags stored earlier: MidiMode leads to
	/// rhythm, otherwise SuiteMode leads to suite, otherwise to song select. The pressed index is
	/// passed on as the Id.
	/// </summary>
	void ModeSet(int index,GameObject btn){
		if(MyProcess==Process.ModeSet){
			switch(index){
				case 1:				//普通模式
					break;
				case 2:				//慣性模式
					break;
				case 3:				//音符模式
					break;
			}

			if(GameDate.MidiMode){
				SEPlayOneShot(SE_InStage);
				StartCoroutine(ToRhythmMode(index, btn));		
			}else{
				if(GameDate.stageType==GameDate.StageType.SuiteMode){
					SEPlayOneShot(SE_InStage);
					StartCoroutine(ToSuiteMode(index, btn));//組合模式
				}else{
					SEPlayOneShot(SE_InStage);
					StartCoroutine(ToSelectSong(index, btn));
				}
			}
		}
	}

	/// <summary>
	/// Fades the panel out over 0.5 s before hiding it and returning to Standby.
	/// </summary>
	IEnumerator ModeSetToStandby(){
		MyProcess=Process.wait;
		SEPlayOneShot(SE_Cancel);
		ModeSetObj.ColorTo(new Color(1,1,1,0),0.5f);
		yield return new WaitForSeconds(0.5f);
		ModeSetObj.gameObject.SetActive(false);
		MyProcess=Process.Standby;
	}

	/// <summary>
	/// Cycles the difficulty 1, 2, 3, 4, back to 1, and updates both icons.
	/// </summary>
	void DiffSet(int index,GameObject btn){
		switch(MyProcess){
			case Process.Standby:
			SEPlayOneShot(SE_Click);
			btn.GetComponent<UIBtn>().UIClick(0.1f);

			GameDate.Difficulty++;
			if(GameDate.Difficulty>4){
				GameDate.Difficulty=1;
			}

			SuiteDiffIcon1.sprite=DiffSprite[GameDate.Difficulty-1];
			SuiteDiffIcon2.sprite=DiffSprite[GameDate.Difficulty-1];
			break;
		}
	}

	/// <summary>
	/// Raises the song count and wraps it to 3 past the limit. With 5 active songs the sequence is
	/// 3, 4, 5, 3. It also stamps ClickSongCountTimer, so a drag right after the press waits 0.2 s
	/// before repeating.
	/// </summary>
	void SongCountSet(int index,GameObject btn){
		switch(MyProcess){
			case Process.Standby:
						ClickSongCountTimer =Time.realtimeSinceStartup;	
			SEPlayOneShot(SE_Click);
			btn.GetComponent<UIBtn>().UIClick(0.1f);

			SuiteModeData.SongMaxCount++;
			if(SuiteModeData.SongMaxCount>GameDate.ActiveSongID.Count || SuiteModeData.SongMaxCount>20){
				SuiteModeData.SongMaxCount=3;
			}
			SuiteCountText1.text=SuiteModeData.SongMaxCount.ToString();
			SuiteCountText2.text=SuiteModeData.SongMaxCount.ToString();
			break;
		}
	}
	float ClickSongCountTimer;
	/// <summary>
	/// While dragging, the count steps at most once per 0.2 s of real time. realtimeSinceStartup
	/// does not depend on timeScale.
	/// </summary>
	void SongCountSeting(int index,GameObject btn){
		switch(MyProcess){
			case Process.Standby:
			if(ClickSongCountTimer+0.2f<Time.realtimeSinceStartup){
				ClickSongCountTimer =Time.realtimeSinceStartup;	
				SEPlayOneShot(SE_Click);
				btn.GetComponent<UIBtn>().UIClick(0.1f);

				SuiteModeData.SongMaxCount++;
				if(SuiteModeData.SongMaxCount>GameDate.ActiveSongID.Count || SuiteModeData.SongMaxCount>20){
					SuiteModeData.SongMaxCount=3;
				}
				SuiteCountText1.text=SuiteModeData.SongMaxCount.ToString();
				SuiteCountText2.text=SuiteModeData.SongMaxCount.ToString();
			}
			break;
		}
	}

	/// <summary>
	/// Values of 100000 or more are shown as 99999. The slot figure is SongCount, refreshed by
	/// CalSongCount, plus BasicSongLibrary.UnlockTotal.
	/// </summary>
	private void UpdatePlayerUI(){
		if(GameDate.Gem<100000){
			UI_Gem.text="X "+GameDate.Gem;
		}else{
			UI_Gem.text="X 99999";
		}

		if(GameDate.Crystal<100000){
			UI_Crystal.text="X "+GameDate.Crystal;
		}else{
			UI_Crystal.text="X 99999";
		}
		GameDate.CalSongCount();
		UI_Slot_G.text="X "+(GameDate.SongCount+BasicSongLibrary.UnlockTotal);
	}
	
	/// <summary>
	/// Event 2 refreshes the counters and plays the reward sound. Every event returns to Standby.
	/// </summary>
	void MessageSkip_RewardMessage(int Event){
		switch(Event){
			case 2:
				UpdatePlayerUI();
				SEPlayOneShot(SE_Get);
				MyProcess=Process.Standby;
			break;
			default:
				MyProcess=Process.Standby;
			break;
		}
	}
	
	/// <summary>
	/// Holds wait for WaitTime seconds so that nothing is accepted mid-transition, then sets the
	/// target state.
	/// </summary>
	IEnumerator Wait_ToProcess(Process ToProcess,float WaitTime){
		MyProcess=Process.wait;
		yield return new WaitForSeconds(WaitTime);
		MyProcess=ToProcess;
	}

	/// <summary>
	/// Setting the clip and calling Play restarts the shared source, so a new effect cuts off any
	/// effect still playing.
	/// </summary>
	void SEPlayOneShot(AudioClip SEClip){
		SEPlayer.clip=SEClip;
		SEPlayer.Play();
	}
}
