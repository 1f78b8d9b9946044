/*
 * Runs the chapter map scene, where a lead bottle marker travels along a scrolling map, unlocking
 * the bottles, items and story points it passes. Start loads shared game and dialog data,
 * subscribes handlers to bottles, items, menus and dialogs, and sizes the camera borders from the
 * screen ratio. It then starts one entrance coroutine, chosen by chapter and story flags. One
 * Process value, MyProcess, gates most input handlers and every branch of Update. Coroutines set
 * it to wait while they animate and restore Standby or the next state when done. Progress, unlock
 * counts and bottle levels are kept in PlayerPrefs and in static GameDate and DialogDate fields.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Start dereferences every Inspector-assigned reference below without null checks, so each public
/// object, array and clip must be assigned in the scene.
/// </summary>
public class Main_Chapter : MonoBehaviour {
	/// <summary>
	/// Current scene state. Update branches on it, and most handlers return early unless it matches
	/// the state they expect. It starts at Ready, which is the only state OnBntMouseDown_SKIP
	/// accepts; Ready lasts until the start story hands over to UI_In.
	/// </summary>
	public Process MyProcess = Process.Ready;
	/// <summary>
	/// Plays the event song. LoadAudio and LoadAudio_BasicSong assign its clip, and ToEventGame
	/// reads that clip's length unless the native iPhone player holds the song.
	/// </summary>
	public AudioSource AudioBG;

	/// <summary>
	/// Background music source returned by GameDate.CreationMainBG in Start. It is faded to zero
	/// while an event song plays and restored to GameDate.MainBGVolume afterward. Before switching
	/// to the event game, calibration or a chapter reload, its GameObject is destroyed.
	/// </summary>
	private AudioSource MainBG;

	/// <summary>
	/// The AudioSource on this GameObject. SEPlayOneShot swaps its clip on each call, so a new
	/// sound effect cuts off the one still playing.
	/// </summary>
	private AudioSource SEPlayer;
	public GameObject MainCamera;
	public GameObject SceCameras;
	public GameObject BGArea;

	public GameObject UI_Top;
	/// <summary>
	/// Tracks whether the top bar is slid in. BGUI_TopIn and BGUI_TopOut only animate when this
	/// flag changes, so it must stay in step with where the bar actually sits.
	/// </summary>
	private bool UI_TopShow = false;

	public GameObject UI_Below;
	/// <summary>
	/// Same role as UI_TopShow, for the bottom bar. BGUIShow and UI_In set it to true without
	/// animating, because they activate the bar in place.
	/// </summary>
	private bool UI_BelowShow = false;

	public GameObject BottleFrame;

	public GameObject HandTips;
	public GameObject HandTips3;
	private bool Tip2 = true;
	/// <summary>
	/// True until the first bottle info frame has shown the HandTips3 hint. OpenInfoFrame then
	/// clears it, so that hint plays once per scene load.
	/// </summary>
	private bool Tip3 = true;

	/// <summary>
	/// Bottle[0] is the moving marker: its local x, measured from SakuraStartPos, is the chapter
	/// progress. The remaining entries are the stops in map order. The last stop is reached
	/// EndBottle_OffsetPos units before its position.
	/// </summary>
	public BottleObj[] Bottle;
	/// <summary>
	/// Added to the x of the final bottle and the final dialog point, so the last threshold lies 90
	/// units before the object. Update, UnlockCal, UnlockValueCal, SetDialog_Chapter and UI_In all
	/// apply it the same way; change it in one place only and they would disagree.
	/// </summary>
	private float EndBottle_OffsetPos = -90.0f;
	/// <summary>
	/// World position of Bottle[0], captured by UIInitial before anything moves it. UI_In places
	/// the bottle at this point plus Start_ChapterProgress. UnlockCal and SetDialog_Chapter measure
	/// thresholds from its x.
	/// </summary>
	private Vector3 SakuraStartPos;

	/// <summary>
	/// Items along the path, in map order. They are activated one by one as Bottle[0] passes them,
	/// during Update's Move branch and in UnlockCal.
	/// </summary>
	public ChapterItemObj[] ItemObjs;
	public ChapterItemObj[] OpenItemObjs;
	/// <summary>
	/// Repositioned and given rewards by SetRandomItem, or hidden when the chapter's item budget
	/// does not allow them.
	/// </summary>
	public ChapterItemObj[] RandomItemObjs;

	public UIMenu UI_Menu;
	public UIBtn UI_SKIP;

	public UIBtn UI_Start;
	public Tool_iTweenSet UI_StartBG;
	public UIBtn StartBlackFrame;
	public UISpeedSet UI_SpeedSet;
	public Message_Reward UI_RewardMessage;
	public UIGoogleAchievement UI_GoogleAchievement;

	/// <summary>
	/// Indexed like Bottle. EventElfSet gives a song, difficulty and target to entries up to
	/// UnlockCount and disables the colliders of the rest.
	/// </summary>
	public EventElf[] EventElfs;
	public EventElf BossElf;
	/// <summary>
	/// Copied from the tapped elf in OnBntMouseDown_EventElf, before that handler checks the state.
	/// LoadAudio reads it to choose which event message to show, and ToEventGame reads it to choose
	/// the bonus type.
	/// </summary>
	private bool isBossElfEvent = false;
	public EventMessage UI_EventMessage;

	public Text UI_Gem;
	public Text UI_Crystal;
	public Text UI_Slot_G;
	public GameObject UI_ChapterProgress;
	public UINumber CP_Num_int;
	public UINumber CP_Num_decimal;

	/// <summary>
	/// Local x of Bottle[0] when its entrance move starts. Update subtracts it from the bottle's
	/// current x to find how far the bottle has travelled, and from that the remaining distance
	/// shown on the readout.
	/// </summary>
	private float BottleStart_X;
	/// <summary>
	/// Horizontal camera limits, computed by UIInitial from the screen ratio. Drag input clamps the
	/// camera to them. When idle, the camera eases back to stay ScrollTargetLimit inside them.
	/// </summary>
	private float StartBorder;
	private float EndBorder;
	/// <summary>
	/// Fixed vertical camera limits, used by the two-axis controls and by the ending camera pans.
	/// </summary>
	private float StartBorderY = 20.0f;
	private float EndBorderY = 40.0f;

	public ChapterBorder UI_Border;
	public BottleFrameObj bottleFrameObj;

	/// <summary>
	/// Index of the next ItemObjs entry that Update's Move branch checks against Bottle[0].
	/// UnlockCal sets it to the index of the last item already passed.
	/// </summary>
	private int UnlockItemCount;
	/// <summary>
	/// Index of the furthest unlocked bottle. EventElfSet uses it to choose which elves are active,
	/// SceneSwitchSet uses it to choose how many bottles become jump targets, and a value of five
	/// or more turns on lightning and rain.
	/// </summary>
	private int UnlockCount = 0;
	/// <summary>
	/// Progress before this visit's move. ChapterProgress is the progress after it, and MoveValue
	/// is the signed distance Bottle[0] travels on entry. All three are set by ChapterProgressSet.
	/// </summary>
	private float Start_ChapterProgress;
	private float ChapterProgress;
	private float MoveValue;

	/// <summary>
	/// Last pointer position seen by the drag code. SlidePoint keeps the three positions before it,
	/// so the fling speed on release is measured over a few frames instead of the last one alone.
	/// </summary>
	private Vector2 StartPoint = new Vector2(0.0f, 0.0f);
	private Vector2[] SlidePoint = new Vector2[3];
	/// <summary>
	/// World units per screen pixel, reset in Start to 100 / Screen.height. At 1080 pixels tall
	/// that is about 0.0926, so a 100-pixel drag moves the camera about 9.3 units.
	/// </summary>
	private float ScrollSpeed = 1.0f;
	private Vector2 ScrollTargetPos = Vector2.zero;
	/// <summary>
	/// Fraction of the remaining distance covered each frame by the glide and the spring-back. At
	/// 0.07, a gap of 10 units shrinks to 9.3 on the next frame.
	/// </summary>
	private float MoveEasing = 0.07f;
	/// <summary>
	/// A release faster than inertiaOnLimit pixels (measured against SlidePoint[2]) sets a glide
	/// target this many times the drag distance beyond the camera. A slower release sets the target
	/// to the camera's own position.
	/// </summary>
	private float inertiaSpeed = 5.0f;
	private float inertiaOnLimit = 15.0f;
	/// <summary>
	/// Margin kept inside each border. The camera springs back when it is within this distance of a
	/// border, and a glide stops within half of it.
	/// </summary>
	private float ScrollTargetLimit = 2.0f;
	private bool inertia = false;
	private bool inertiaX = false;
	private bool inertiaY = false;

	public AudioClip SE_Click;
	public AudioClip SE_ClickB;
	public AudioClip SE_Cancel;
	public AudioClip SE_UnlockEvent;
	public AudioClip SE_OpenItem;
	public AudioClip SE_GetItem;
	public AudioClip SE_InStage;
	public AudioClip SE_InGame;
	public AudioClip SE_Error;

	//計算曲線
	private Vector2 RandomRange = new Vector2(0.1f, 0.1f);

	private Vector2 BZStartPoint;
	private Vector2 BZMiddleSPoint;
	private Vector2 BZEndPoint;
	private Vector2 CurrentPoint;
	/// <summary>
	/// Curve parameter per second. At 1.5, an item reaches its bottle in about 0.67 s.
	/// </summary>
	private float Speed = 1.5f;
	private float BezierTime;

	private float ScreenRatio;

	private float SPTimer;
	private int SPCount;

	public Transform[] RoleDialogPos;
	/// <summary>
	/// Role dialog in progress and current line index, both -1 when idle. DialogRound is shared by
	/// DialogSystem and RoleDialogSystem, and each of them resets it to -1 when its chain ends.
	/// </summary>
	private int DialogId = -1;
	private int DialogRound = -1;

	/// <summary>
	/// Set in UIInitial from the island's starting y and z, with a fixed x. The second position is
	/// also 40 units lower and is used after clearance.
	/// </summary>
	Vector3 FloatingIslandEndPos;
	Vector3 FloatingIslandEndPos2;

	/// <summary>
	/// Step counter shared by StartStory_RoleDialog and EndBoss_Chapter1Message. Each call plays
	/// the step for the current value and then adds one. The dialog's skip callback makes the next
	/// call.
	/// </summary>
	int StoryId = 0;
	public Dialog_Role Dialog_Role;
	public GameObject FloatingIsland;
	public GameObject Sce_SakuraIsland;
	public CanvasGroup IslandTitle;
	public Text IslandTitleText;
	Message MessageBox;
	public GameObject[] Rock;
	public ParticleSystem RockFX;
	public ParticleSystem SprayFX;
	public AudioClip SE_Hit;
	public AudioClip SE_Hit2;
	public AudioClip SE_ElfIn;
	public AudioClip SE_ElfActive;
	public AudioClip SE_BottleActive;
	public GameObject Elf;
	public GameObject ElfLightPoint;
	public GameObject ElfActiveFX;
	public GameObject SakuraActiveFX1;
	public GameObject SakuraActiveFX2;
	public GameObject SakuraWaves;
	public ParticleSystem[] SakuraWavesFX;
	public ParticleSystem[] FX_Music;
	public Sce_LightningControl LightningControl;
	public ParticleSystem FX_Rain;
	public GameObject FX_Rain2;
	public GameObject Sce6_Sky;
	/// <summary>
	/// Selects which dialog list DialogSystem reads: 1 tips, 2 rank, 3 scene, and any other value
	/// the normal list.
	/// </summary>
	int DialogType = 0;
	public Dialog_Mini []MapBottleDialog;
	public Dialog_Mini FloatingIslandDialog;

	public GameSetting gameSetting;

	MessageBox_Store messageBox;
	/// <summary>
	/// Set when an item with ID zero or above is used or revealed. AutoSaveToCloud uploads only
	/// while it is true.
	/// </summary>
	bool isSaveToCloud = false;

	/// <summary>
	/// Called first in every To… coroutine, so the upload starts before the scene fade begins.
	/// </summary>
	void AutoSaveToCloud()
	{
		if (isSaveToCloud)
		{
			CloudDataSystem.UploadCloudData_Synchronize(null, null);
		}
	}

	private string debugstr;
	private int TestID;
	private bool RFlage;
	private int RoledialogId_test;
	private int dialogId_T;
	private int dialogIdCount;

	public Tool_iTweenSet UI_SceneSwitch;
	public UIBtn SceneSwitch_R;
	public UIBtn SceneSwitch_L;
	public UIBtn SceneSwitch_O;

	/// <summary>
	/// Stores the message in debugstr.
	/// </summary>
	private void DebugEventDate(string M){
		debugstr = M;
	}

	/// <summary>
	/// Runs before Start, so the game data is loaded and MessageBox is cached before any handler or
	/// coroutine needs them.
	/// </summary>
	void Awake(){
		GameDate.DateInitialLoad();
		MessageBox = Message.Instance;
	}

	void Start () {
		// The song list is built only when empty, so data already loaded by an earlier scene is
		// kept.
		if(GameDate.BasicSongDates.Count == 0){
			GameDate.BasicSongDatesInitial();
		}

		// CalActiveSongID fills GameDate.ActiveSongID. EventElfSet and BossElfSet draw songs from
		// that list later in the entrance coroutine.
		GameDate.StageReset();
		GameDate.CalActiveSongID();

		// Adds iTween's full-screen fade overlay. Every later CameraFadeTo call animates this
		// overlay, so it must exist first.
		iTween.CameraFadeAdd();
		if(!UILoadPage.Instance.gameObject.activeSelf){
			UILoadPage.Instance.ShowBlackPage();
		}

		if(DialogDate.DialogDates_Normal.Count == 0){
			DialogDate.LoadAllDates();
		}

		// GameDate.NowScene still holds the previous scene here. It is overwritten on the next
		// line, so this comparison must come first.
		if(GameDate.NowScene == GameDate.SceneType.ScelectSong){
			MainBG = GameDate.CreationMainBG(true, true, 0);
		}else{
			MainBG = GameDate.CreationMainBG(false, true, 0);
		}
		GameDate.NowScene = GameDate.SceneType.Chapter;

		// Subscribes every bottle, item and menu callback once per scene load. The handlers look
		// at MyProcess, not at which object fired, to decide whether to act.
		SEPlayer = GetComponent<AudioSource>();
		for(int i=0; i < Bottle.Length; i++){
			Bottle[i].OnBottleMouseChick += OnBottleMouseChick;
		}
		for(int i=0;i < ItemObjs.Length; i++){
			ItemObjs[i].OnBntMouseUpAsButton += OnBntMouseUpAsButton_ItemObj;
		}
		for(int i=0; i < OpenItemObjs.Length;i++){
			OpenItemObjs[i].OnBntMouseUpAsButton += OnBntMouseUpAsButton_ItemObj;
		}
		for(int i=0; i < RandomItemObjs.Length; i++){
			RandomItemObjs[i].OnBntMouseUpAsButton += OnBntMouseUpAsButton_ItemObj;
		}

		UI_RewardMessage.MessageSkip += MessageSkip_RewardMessage;
		Dialog_Role.MessageSkip += MessageSkip_StoryMessage;

		for(int i=0; i<MapBottleDialog.Length; i++){
			MapBottleDialog[i].ToComboMessage += DialogSystem;
		}
			
		UI_Menu.OnMouseDown_Menu += OnMouseDown_Menu;
		UI_Menu.OnMouseDown_Store += OnMouseDown_Store;
		UI_Menu.OnMouseDown_Rank += OnMouseDown_Rank;
		UI_Menu.OnMouseDown_Set += OnMouseDown_Set;
		UI_Menu.OnMouseDown_Calibrate += OnMouseDown_Calibrate;
		UI_Menu.OnMouseDown_Back += OnMouseDown_Back;
		// The inner menu object is enabled while the menu root stays hidden, so BGUIShow can later
		// reveal the whole menu just by activating the root.
		UI_Menu.UI_Menu.gameObject.SetActive(true);
		UI_Menu.gameObject.SetActive(false);
		UI_GoogleAchievement.UIClose += UI_GoogleAchievement_UIClose;
		UI_SKIP.OnBntMouseDown += OnBntMouseDown_SKIP;
		gameSetting.OnCloseEvent += OnMouseDown_CloseSetting;
			
		UI_EventMessage.OnMouseDown_OK += OnBntMouseDown_EventOK;
		UI_EventMessage.OnMouseDown_Back += OnBntMouseDown_EventBack;

		UI_Start.OnBntMouseDown += OnBntMouseDown_Start;
		StartBlackFrame.OnBntMouseDown += OnBntMouseDown_ReadyStartFrame;

		SceneSwitch_R.OnBntMouseDown += OnSceneSwitch;
		SceneSwitch_L.OnBntMouseDown += OnSceneSwitch;
		SceneSwitch_O.OnBntMouseDown += OnSceneSwitch;

		bottleFrameObj.RoleFrame_OK.OnBntMouseDown += OnBntMouseDown_RoleFrameOK;
		bottleFrameObj.InfoIcon_BottleLv.OnBntMouseDown += OnBntMouseDown_BottleLvSet;
		bottleFrameObj.InfoIcon_Bottle.OnBntMouseDown += OnBntMouseDown_Stats;
		bottleFrameObj.InfoIcon_TotalScore.OnBntMouseDown += OnBntMouseDown_Stats;
		bottleFrameObj.InfoIcon_Challenge.OnBntMouseDown += OnBntMouseDown_Stats;
		bottleFrameObj.InfoIcon_Back.OnBntMouseDown += OnBntMouseDown_Back2;
		bottleFrameObj.InfoFrame_OK.OnBntMouseDown += OnBntMouseDown_InfoFrameSet;
		bottleFrameObj.InfoFrame_Cancel.OnBntMouseDown += OnBntMouseDown_InfoFrameCancel;

		// Makes a drag cover the same fraction of the view whatever the screen height.
		ScrollSpeed = 100f / Screen.height;

		// UnlockValueCal must come before UIInitial, because ChapterProgressSet reads the last
		// entry of the unlock value list it builds.
		UnlockValueCal();
		BottleInfoLoad();
		// Every To… coroutine here sets PreviousRank to 10, so the random items are only rerolled
		// when another scene has lowered it below 9.
		if(GameDate.PreviousRank < 9){
			SetRandomItem();
		}

		// For chapter 1, the first matching case wins: the opening story on a first visit, then
		// the ending once the end flag is set and role dialog progress is past count + 1, then the
		// view after clearance while the end flag is unset, and otherwise the normal entrance.
		if(GameDate.chapter == 1){
			if(DialogDate.Chapter1_StartStory){
				if(!MainBG.isPlaying){
					MainBG.Play();
				}
				UIInitial();
				// Saved before the story plays, so leaving the scene during it does not replay the
				// opening.
				DialogDate.SaveStartStory(1);
				iTween.CameraFadeTo(0.0f, 1.0f);
				UILoadPage.Instance.CloseLoadPage(1.5f);
				StartCoroutine(StartStory_RoleDialog());
			}else if(DialogDate.Chapter1_EndStory && DialogDate.RoleDialog_Progress1 > DialogDate.RoleDialogDates_C1.Count+1){
				UIInitial();
				StartCoroutine(EndStory_Chapter1());
			}else if(!DialogDate.Chapter1_EndStory){
				if(!MainBG.isPlaying){
					MainBG.Play();
				}
				UIInitial();
				StartCoroutine(UI_In_AfterClearance());
			}else{
				if(!MainBG.isPlaying){
					MainBG.Play();
				}
				UIInitial();
				iTween.CameraFadeTo(0.0f, 1.0f);
				UILoadPage.Instance.CloseLoadPage(1.0f);
				StartCoroutine(UI_In());
			}
		}else{
			if(!MainBG.isPlaying){
				MainBG.Play();
			}
			UIInitial();
			iTween.CameraFadeTo(0.0f, 1.0f);
			UILoadPage.Instance.CloseLoadPage(1.0f);
			StartCoroutine(UI_In());
		}
	}

	void Update () {
		// In the editor, Escape jumps straight to SelectStage. On Android, the back key calls the
		// handler for the current state and passes that handler's button, so the button's click
		// animation still plays.
		switch(Application.platform) 
		{ 
		case RuntimePlatform.WindowsEditor: 
			if(Input.GetKeyUp(KeyCode.Escape)) 
			{ 
				SceneManager.LoadScene("SelectStage"); 
			} 
			break; 
		case RuntimePlatform.Android: 
			switch (MyProcess) {
			case Process.GameSet:
				if (Input.GetKeyUp (KeyCode.Escape)) { 
					OnMouseDown_CloseSetting ();
				} 
				break;
			case Process.Event:
				if (Input.GetKeyUp (KeyCode.Escape)) { 
					OnBntMouseDown_EventBack(0, UI_EventMessage.UI_Back.gameObject);
				} 
				break;
			case Process.ReadyStart:
			case Process.ReadyStartEvent:
				if (Input.GetKeyUp (KeyCode.Escape)) { 
					OnBntMouseDown_ReadyStartFrame(0, StartBlackFrame.gameObject);
				} 
				break;
			case Process.BottleInfo:
				if(Input.GetKeyUp(KeyCode.Escape)) 
				{ 
					OnBntMouseDown_Back2(0, bottleFrameObj.InfoIcon_Back.gameObject);
				} 
				break; 
			case Process.Standby:
				if(Input.GetKeyUp(KeyCode.Escape)) 
				{ 
					OnMouseDown_Back(0, UI_Menu.UI_Back.gameObject);
				} 
				break; 
			}
			break; 
		} 

		// Per-frame work that depends on state. Scrolling only runs in Standby, and the entrance
		// bottle tracking only runs in Move.
		switch(MyProcess){
		case Process.BottleInfo:
			bottleFrameObj.ChallengePageControl();
			break;
		case Process.Standby:
			// Only the horizontal control variants are used here, so the camera height does not
			// change while the player browses.
			switch (Application.platform) {
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				TouchControlX ();
				break;
			default:
				MouseControlX ();
				break;
			}
			if(Input.GetMouseButtonDown(0)){
				// A click in the top 50 pixels toggles the top bar, except in the rightmost 200
				// pixels. On a 1920x1080 screen that means y above 1030 and x below 1720.
				if(Input.mousePosition.y > Screen.height-50){
					if(Input.mousePosition.x < Screen.width-200){
						if(UI_TopShow){
							BGUI_TopOut();
						}else{
							BGUI_TopIn();
						}
					}
				}
			}
			break;
		case Process.Move:
			// Checks only the next locked bottle each frame. The final bottle uses the offset
			// threshold and gets no unlock effect here; earlier bottles play UnlockBottle and a
			// sound when UseBottle is set.
			if(UnlockCount+1 < Bottle.Length){
				if(UnlockCount+1 == Bottle.Length-1){
					if(Bottle[0].transform.localPosition.x >= (Bottle[UnlockCount+1].transform.localPosition.x + EndBottle_OffsetPos)){
						UnlockCount++;
						// The saved unlock count only grows, so moving backward never lowers the
						// stored record.
						if(UnlockCount>PlayerPrefs.GetInt("C1_UnlockCount",0)){
							PlayerPrefs.SetInt("C1_UnlockCount",UnlockCount);
						}
					}
				}else{
					if(Bottle[0].transform.localPosition.x >= (Bottle[UnlockCount+1].transform.localPosition.x)){
						UnlockCount++;
						if(UnlockCount>PlayerPrefs.GetInt("C1_UnlockCount",0)){
							PlayerPrefs.SetInt("C1_UnlockCount",UnlockCount);
						}
						if(Bottle[UnlockCount].UseBottle){
							Bottle[UnlockCount].UnlockBottle();
							SEPlayOneShot(SE_UnlockEvent);
						}
					}
				}
			}
			// At most one item is checked per frame. An item that is already open still advances
			// the counter, so later items are not blocked by it.
			if(UnlockItemCount < ItemObjs.Length){
				if(Bottle[0].transform.localPosition.x >= ItemObjs[UnlockItemCount].transform.localPosition.x){
					if(ItemObjs[UnlockItemCount].ItemStatus == ChapterItemObj.Status.Close){
						ItemObjs[UnlockItemCount].ActiveItemObj();
						SEPlayOneShot(SE_UnlockEvent);
					}
					UnlockItemCount++;
				}
			}

			// Remaining travel shown on the readout. For example, with MoveValue 20, BottleStart_X
			// 100 and the bottle now at 108, the readout shows 12.
			float UI_Progress = MoveValue - (Bottle[0].transform.localPosition.x - BottleStart_X);
			// The border widget follows the camera's offset from the start, not the bottle's
			// offset.
			UI_Border.UI_BorderCal(Start_ChapterProgress + (MainCamera.transform.localPosition.x - BottleStart_X));
			if(MoveValue > 0){
				SetChapterProgressNumber(UI_Progress);
			}else{
				SetChapterProgressNumber_Sub(UI_Progress);
			}
			break;
		}
	}

	/// <summary>
	/// Clamps DialogType to 0–3 and dialogId_T to the last index of the matching list. With an
	/// empty list the upper bound is -1, and Mathf.Clamp then returns -1 for any id of zero or
	/// more.
	/// </summary>
	void TestDialogId_Set(){
		DialogType = Mathf.Clamp(DialogType,0,3);
		switch(DialogType){
		case 0:
			dialogIdCount = DialogDate.DialogDates_Normal.Count-1;
			break;
		case 1:
			dialogIdCount = DialogDate.DialogDates_Tips.Count-1;
			break;
		case 2:
			dialogIdCount = DialogDate.DialogDates_Rank.Count-1;
			break;
		case 3:
			dialogIdCount = DialogDate.DialogDates_Scene.Count-1;
			break;
		}
		dialogId_T = Mathf.Clamp(dialogId_T,0,dialogIdCount);
	}

	/// <summary>
	/// Must run before any bottle moves, because it records the start position. It also sets
	/// ChapterProgress through ChapterProgressSet, which the EndBorder values below depend on.
	/// </summary>
	private void UIInitial(){
		SakuraStartPos = Bottle[0].transform.position;
		FloatingIslandEndPos = new Vector3 (1110.0f,FloatingIsland.transform.position.y,FloatingIsland.transform.position.z);
		FloatingIslandEndPos2 = new Vector3 (1050.0f,FloatingIsland.transform.position.y - 40.0f,FloatingIsland.transform.position.z);
		UpdatePlayerUI();
		ChapterProgressSet();

		// vScale stretches the art by the screen ratio over 16:9. WidthDivide is 0 at 16:9 and 1
		// at 4:3. For 4:3, the ratio is 1.333, so vScale is 0.75 times the current scale and
		// WidthDivide is (1.7778 − 1.3333) / 0.4444 = 1.
		ScreenRatio = (float)Screen.width / (float)Screen.height;
		float vMoveValue = 0;
		float vScale = BGArea.transform.localScale.x * ScreenRatio / (16 / 9.0f);
		//1.777778
		float WidthDivide = (1.77777778f - ScreenRatio) / (16f / 9f - 4f / 3f);

		// Ratio buckets, tested from widest to narrowest. Screens wider than 16:9 only scale the
		// bottle frame and widen StartBorder by 20. Narrower screens also move or rescale the HUD.
		if(ScreenRatio >= 1.7977778f){
			Debug.Log("2/1");
			BottleFrame.transform.localScale = new Vector3(vScale , vScale , 1.0f);
			StartBorder = vMoveValue + 20.0f;
			EndBorder = ChapterProgress + 165.0f;
		}else if(ScreenRatio >= 1.7577778f){
			Debug.Log("16/9");
			BGArea.transform.localScale = new Vector3(vScale , vScale , 1.0f);
			BottleFrame.transform.localScale = new Vector3(vScale , vScale , 1.0f);
			StartBorder = vMoveValue;
			EndBorder = ChapterProgress + 145.0f;
		}else if(ScreenRatio >= 1.58f){
			Debug.Log("16/10");
			BGArea.transform.localScale = new Vector3(vScale , vScale , 1.0f);
			BottleFrame.transform.localScale = new Vector3(vScale , vScale , 1.0f);
			// Narrower screens move the top bar up, and the bottom bar and progress readout down,
			// by WidthDivide × 16. At 16:10 the ratio is 1.6, WidthDivide is 0.4 and the offset is
			// 6.4 units. Both ends of the top bar's tween move, and the bar is snapped to its
			// hidden end.
			Tool_UIConvert.PosConvert_Right(UI_Gem.transform.parent.parent.gameObject, 100, 16, 9, vScale);
			UI_Gem.transform.parent.parent.localScale *= ScreenRatio / (16f / 9f);
			UI_SceneSwitch.transform.localScale *= ScreenRatio / (16f / 9f);

			float UIYOffset = WidthDivide * 16;
			UI_Top.GetComponent<Tool_iTweenSet>().To_Move += new Vector3(0, UIYOffset);
			UI_Top.GetComponent<Tool_iTweenSet>().Form_Move += new Vector3(0, UIYOffset);
			UI_Top.transform.localPosition = UI_Top.GetComponent<Tool_iTweenSet>().Form_Move;
			UI_Below.GetComponent<Tool_iTweenSet>().To_Move -= new Vector3(0, UIYOffset);
			UI_ChapterProgress.transform.localPosition -= new Vector3 (0, UIYOffset);
			// Moves the left limit left as the screen narrows. At 16:10 this gives −35 × 0.1778 ≈
			// −6.2.
			StartBorder = vMoveValue - 35f * (1.77777778f - ScreenRatio);
			EndBorder = ChapterProgress + 150.0f;
		}else if(ScreenRatio >= 1.48f){
			Debug.Log("3/2");
			BGArea.transform.localScale = new Vector3(vScale , vScale , 1.0f);
			BottleFrame.transform.localScale = new Vector3(vScale , vScale , 1.0f);
			Tool_UIConvert.PosConvert_Right(UI_Gem.transform.parent.parent.gameObject, 100, 16, 9, vScale);
			UI_Gem.transform.parent.parent.localScale *= ScreenRatio / (16f / 9f);
			UI_SceneSwitch.transform.localScale *= ScreenRatio / (16f / 9f);

			float UIYOffset = WidthDivide * 16;
			UI_Top.GetComponent<Tool_iTweenSet>().To_Move += new Vector3(0, UIYOffset);
			UI_Top.GetComponent<Tool_iTweenSet>().Form_Move += new Vector3(0, UIYOffset);
			UI_Top.transform.localPosition = UI_Top.GetComponent<Tool_iTweenSet>().Form_Move;
			UI_Below.GetComponent<Tool_iTweenSet>().To_Move -= new Vector3(0, UIYOffset);
			UI_ChapterProgress.transform.localPosition -= new Vector3 (0, UIYOffset);
			StartBorder = vMoveValue - 35f * (1.77777778f - ScreenRatio);
			EndBorder = ChapterProgress + 155.0f;
		}else{
			Debug.Log("4/3");
			BGArea.transform.localScale = new Vector3(vScale , vScale , 1.0f);
			BottleFrame.transform.localScale = new Vector3(vScale , vScale , 1.0f);
			Tool_UIConvert.PosConvert_Right(UI_Gem.transform.parent.parent.gameObject, 100, 16, 9, vScale);
			UI_SceneSwitch.transform.localScale *= ScreenRatio / (16f / 9f);

			float UIYOffset = WidthDivide * 16;
			UI_Top.GetComponent<Tool_iTweenSet>().To_Move += new Vector3(0, UIYOffset);
			UI_Top.GetComponent<Tool_iTweenSet>().Form_Move += new Vector3(0, UIYOffset);
			UI_Top.transform.localPosition = UI_Top.GetComponent<Tool_iTweenSet>().Form_Move;
			UI_Below.GetComponent<Tool_iTweenSet>().To_Move -= new Vector3(0, UIYOffset);
			UI_ChapterProgress.transform.localPosition -= new Vector3 (0, UIYOffset);
			StartBorder = vMoveValue - 15.5f;
			EndBorder = ChapterProgress + 160.0f;
		}

		// Mathf.Clamp with EndBorder as its own minimum only caps it from above, at 1195 −
		// StartBorder. For 4:3 that cap is 1210.5.
		EndBorder = Mathf.Clamp(EndBorder,EndBorder,1195.0f - StartBorder);
		// The border widget is given the progress from before this visit's move. Update moves it
		// forward during Move.
		UI_Border.UI_BorderCal(Start_ChapterProgress);
	}

	/// <summary>
	/// Normal entrance. It places the bottle and camera, unlocks what has already been passed, sets
	/// up the elves, animates any pending move, then picks a role dialog, boss sequence or chatter
	/// before handing control to the player.
	/// </summary>
	IEnumerator UI_In(){
		FloatingIsland.transform.position = FloatingIslandEndPos;
		FloatingIsland.SetActive(false);
		// The bottle's offset is clamped to the range from 0 to the final threshold, so stored
		// progress beyond the last stop never places it past that stop.
		Bottle[0].transform.position = SakuraStartPos + new Vector3(Mathf.Clamp(Start_ChapterProgress,0.0f,Bottle[Bottle.Length -1].transform.localPosition.x + EndBottle_OffsetPos),0.0f,0.0f);
		BottleStart_X = Bottle[0].transform.localPosition.x;
		// The camera starts 7 units to the right of the bottle, kept inside the borders minus the
		// spring margin.
		MainCamera.transform.position = new Vector3(Mathf.Clamp(Bottle[0].transform.localPosition.x + 7, StartBorder+ScrollTargetLimit, EndBorder-ScrollTargetLimit),MainCamera.transform.position.y,MainCamera.transform.position.z);
			
		// UnlockCal must come before EventElfSet, which enables elves up to UnlockCount.
		UnlockCal();
		EventElfSet();
		BossElfSet();
		if(UnlockCount >= 5){
			// Random.Range with integer bounds excludes the maximum, so the lightning loop starts
			// after 5 to 9 seconds.
			LightningControl.Invoke("ShowLightningLoop",UnityEngine.Random.Range(5,10));
			FX_Rain2.SetActive(true);
		}
		int RoleDialog = -1;

		yield return new WaitForSeconds(0.5f);
		Bottle[0].ActiveBottle();
		// Any nonzero move, forward or backward, plays the travel animation.
		if(MoveValue > 0.0f || MoveValue < -0.0f){
			// Uses the progress after the move, so a story point reached during this move plays
			// once the bottle arrives.
			RoleDialog = SetDialog_Chapter();
			UI_BelowShow = true;
			UI_Below.SetActive(true);
			yield return new WaitForSeconds(0.3f);
			MyProcess = Process.Move;
			UI_ChapterProgress.SetActive(true);
			if(MoveValue > 0){
				SetChapterProgressNumber(MoveValue);
			}else{
				SetChapterProgressNumber_Sub(MoveValue);
			}

			foreach(ParticleSystem ps in FX_Music){
				ParticleSystem.EmissionModule em = ps.emission;
				em.enabled = true;
			}

			yield return new WaitForSeconds(1.5f);
			// Travel time is |MoveValue| / 4, kept between 0.4 and 3 + |MoveValue| / 12. A move of
			// 20 gives 5, capped to 4.67 s; a move of 1 gives 0.25, raised to 0.4 s.
			float MoveTime = Mathf.Clamp(Mathf.Abs(MoveValue)/4,0.4f,3+Mathf.Abs(MoveValue)/12);
			// iTween calls BottleMoveTo with the interpolated x each frame. Update's Move branch
			// watches the result to unlock bottles and items and to update the readout.
			iTween.ValueTo(gameObject,iTween.Hash("from",Bottle[0].transform.localPosition.x,"to",Bottle[0].transform.localPosition.x + MoveValue,"easetype",iTween.EaseType.easeOutSine,"time",MoveTime,"onupdate","BottleMoveTo"));
			yield return new WaitForSeconds(0.4f);
			// For moves over 15, the camera starts following 2.8 s after the bottle and runs for
			// MoveTime − 2 seconds. A shorter move keeps the camera still and only waits for the
			// bottle.
			if(MoveValue > 15.0f){
				yield return new WaitForSeconds(2.4f);
				float CameraMoveTo = Mathf.Clamp(MainCamera.transform.position.x+MoveValue,StartBorder+ScrollTargetLimit, EndBorder-ScrollTargetLimit);
				iTween.MoveTo(MainCamera,iTween.Hash("x",CameraMoveTo,"easetype",iTween.EaseType.easeOutSine,"time",MoveTime-2));
				yield return new WaitForSeconds(MoveTime-2);
			}else{
				yield return new WaitForSeconds(MoveTime+0.4f);
			}

			if(MoveValue > 0){
				SetChapterProgressNumber(0.0f);
			}else{
				SetChapterProgressNumber_Sub(0.0f);
			}
			foreach(ParticleSystem ps in FX_Music){
				ParticleSystem.EmissionModule em = ps.emission;
				em.enabled = false;
			}
		}
		Debug.Log("RoleDialog"+RoleDialog);
		// No story point was reached. A scene dialog takes priority. Otherwise chatter plays on
		// 60% of forward moves, and on every move over 12.
		if(RoleDialog == -1){
			if(DialogDate.CheckDialogDates_Scene(ChapterProgress,MoveValue)){
				if(DialogDate.UseDialogID.Count > 0){
					DialogType = 3;
					DialogSystem(DialogDate.UseDialogID[0]);
					// After a scene dialog, the stored type is set to 0 or 3 at random, so the
					// next rotation continues from one of those.
					if(UnityEngine.Random.Range(0,2) == 0){
						GameDate.DialogTypeID = 0;
					}else{
						GameDate.DialogTypeID = 3;
					}
				}
			}else if((MoveValue>0 && UnityEngine.Random.Range(0,100)<60) || MoveValue > 12){     
				// A negative stored type picks a random type from 0 to 3. Otherwise the type
				// advances by one and wraps, so 2 becomes 3 and 3 becomes 0.
				if(GameDate.DialogTypeID < 0){
					DialogType = UnityEngine.Random.Range(0,4);
				}else{
					DialogType = GameDate.DialogTypeID + 1;
					if(DialogType > 3){
						DialogType = 0;
					}
				}
				GameDate.DialogTypeID = DialogType;

				DialogDate.CheckUseDialogID(ChapterProgress,DialogType);
				if(DialogDate.UseDialogID.Count > 0){     
					DialogSystem(DialogDate.UseDialogID[UnityEngine.Random.Range(0,DialogDate.UseDialogID.Count)]);
				}
			}
			// Only this branch hands control straight back. The role dialog path returns to
			// Standby when RoleDialogSystem runs out of lines, and the boss path does so in its
			// last step.
			MyProcess = Process.Standby;
			BGUIShow();
			StartCoroutine(StartHandTip());
		}else if(RoleDialog == DialogDate.RoleDialogDates_C1.Count){
			if(GameDate.chapter == 1){
				StartCoroutine(EndBoss_Chapter1Message());
			}
		}else{
			RoleDialogSystem(RoleDialog);
		}

		// Reseeds the drag state so pointer input from during the animation does not fling the
		// camera.
		ControlInitial();

		yield return new WaitForSeconds(0.5f);
		UI_ChapterProgress.SetActive(false);
	}
	/// <summary>
	/// View after the final clearance. The island sits at its lower end position, the marker rests
	/// on the island with its sprite hidden, and the wave and rain effects are off. No move is
	/// animated, and boss elf setup is skipped.
	/// </summary>
	IEnumerator UI_In_AfterClearance(){
		Sce6_Sky.SetActive(false);
		FloatingIsland.transform.position = FloatingIslandEndPos2;
		Bottle[0].transform.position = new Vector3(Sce_SakuraIsland.transform.position.x,Sce_SakuraIsland.transform.position.y,Bottle[0].transform.position.z);

		// Set to the progress value instead of a measured x. This path never enters Move, so
		// Update does not read it.
		BottleStart_X = ChapterProgress;
		MainCamera.transform.position = new Vector3(Mathf.Clamp(Bottle[0].transform.localPosition.x + 7, StartBorder+ScrollTargetLimit, EndBorder-ScrollTargetLimit),MainCamera.transform.position.y,MainCamera.transform.position.z);

		UnlockCal();
		EventElfSet();

		Bottle[0].ActiveBottle();
		Bottle[0].PointFX.transform.position = Sce_SakuraIsland.transform.position + new Vector3(2.0f,0.0f,0.0f);
		Bottle[0].BottlePic.GetComponent<Renderer>().enabled = false;

		SakuraWaves.SetActive(false);
		foreach(ParticleSystem ps in SakuraWavesFX){
			ps.gameObject.SetActive(false);
		}
		FX_Rain.gameObject.SetActive(false);

		UILoadPage.Instance.CloseLoadPage(1.0f);
		yield return new WaitForSeconds(0.5f);
	
		ControlInitial();
		yield return new WaitForSeconds(0.5f);
		MyProcess = Process.Standby;
		BGUIShow();
		StartCoroutine(StartHandTip());
	}
	/// <summary>
	/// Shows the hand hint for 0.6 s, runs a 0.5 s colour tween on it, then hides it 0.3 s into
	/// that tween.
	/// </summary>
	IEnumerator StartHandTip(){
		yield return new WaitForSeconds(0.5f);
		HandTips.SetActive(true);
		yield return new WaitForSeconds(0.6f);
		HandTips.GetComponent<Tool_iTweenSet>().ColorSet(Tool_iTweenSet.Style.To, new Color(0.5f, 0.5f, 0.5f, 0), new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.5f, iTween.LoopType.none, iTween.EaseType.linear);
		yield return new WaitForSeconds(0.3f);
		HandTips.SetActive(false);
	}

	/// <summary>
	/// Drag on both axes with inertia, using the mouse. It shares its state fields with
	/// TouchControl and the horizontal-only variants.
	/// </summary>
	private void MouseControl(){
		{
			if (Input.GetMouseButtonDown(0))
			{
				inertia = false;
				inertiaX = false;
				inertiaY = false;
				// The history is seeded with the press point, so an immediate release measures
				// zero travel and does not fling.
				StartPoint = Input.mousePosition;
				SlidePoint[0] = StartPoint;
				SlidePoint[1] = SlidePoint[0];
				SlidePoint[2] = SlidePoint[1];
			}
			else if (Input.GetMouseButtonUp(0))
			{
				// Travel is measured from SlidePoint[2], the position a few frames earlier. With
				// ScrollSpeed 0.0926, a 60-pixel flick puts the target 60 × 0.0926 × 5 ≈ 27.8
				// units opposite the drag direction.
				float distance = Vector2.Distance(Input.mousePosition,SlidePoint[2]);
				Vector2 dir = new Vector2(Input.mousePosition.x - SlidePoint[2].x,Input.mousePosition.y - SlidePoint[2].y);
				if(Mathf.Abs(distance) > inertiaOnLimit){
					ScrollTargetPos = new Vector2(MainCamera.transform.position.x, MainCamera.transform.position.y) - dir * ScrollSpeed * inertiaSpeed;
				}else{
					ScrollTargetPos = MainCamera.transform.position;
				}
				inertia = true;
				inertiaX = true;
				inertiaY = true;
			}
			else if (Input.GetMouseButton(0))
			{
				// The camera moves opposite to the pointer's movement since the last frame,
				// clamped hard to the borders.
				float ControlPointX = Mathf.Clamp(MainCamera.transform.position.x - (Input.mousePosition.x - StartPoint.x) * ScrollSpeed, StartBorder, EndBorder);
				float ControlPointY = Mathf.Clamp(MainCamera.transform.position.y - (Input.mousePosition.y - StartPoint.y) * ScrollSpeed, StartBorderY, EndBorderY);

				MainCamera.transform.position = new Vector3(ControlPointX,ControlPointY, MainCamera.transform.position.z);
				// Shifts the history one step so SlidePoint[2] stays a few frames behind the
				// pointer.
				SlidePoint[2] = SlidePoint[1];
				SlidePoint[1] = SlidePoint[0];
				SlidePoint[0] = StartPoint;
				StartPoint = Input.mousePosition;
			}else if(inertia){
				// Glides each axis toward the target. An axis stops when within 0.5 of its target,
				// or when it comes within half the spring margin of a border.
				float x = MainCamera.transform.position.x;
				float y = MainCamera.transform.position.y; 
				if(inertiaX){
					x = Mathf.Clamp(Mathf.Lerp(MainCamera.transform.position.x,ScrollTargetPos.x, MoveEasing), StartBorder, EndBorder);
					if(Mathf.Abs(x - ScrollTargetPos.x)<0.5f){
						inertiaX = false;
					}else if(x < (StartBorder + ScrollTargetLimit/2)){
						inertiaX = false;
					}else if(x > (EndBorder - ScrollTargetLimit/2)){
						inertiaX = false;
					}
				}
				if(inertiaY){
					y = Mathf.Clamp(Mathf.Lerp(MainCamera.transform.position.y,ScrollTargetPos.y, MoveEasing), StartBorderY, EndBorderY);
					if(Mathf.Abs(y - ScrollTargetPos.y)<0.5f){
						inertiaY = false;
					}else if(y < (StartBorderY + ScrollTargetLimit/2)){
						inertiaY = false;
					}else if(y > (EndBorderY - ScrollTargetLimit/2)){
						inertiaY = false;
					}
				}

				// Once the horizontal glide has stopped, x eases back until it is at least
				// ScrollTargetLimit inside the borders.
				if(!inertiaX){
					if(x < (StartBorder + ScrollTargetLimit)){
						x = Mathf.Lerp(x, StartBorder + ScrollTargetLimit + 0.5f, MoveEasing);
					}else if(x > (EndBorder - ScrollTargetLimit)){
						x = Mathf.Lerp(x, EndBorder - ScrollTargetLimit - 0.5f, MoveEasing);
					}
				}

				MainCamera.transform.position = new Vector3(x,y, MainCamera.transform.position.z);
				if(!inertiaX && !inertiaY){
					inertia = false;
				}
			}else if(MainCamera.transform.position.x < (StartBorder + ScrollTargetLimit)){
				MainCamera.transform.position = new Vector3(Mathf.Lerp(MainCamera.transform.position.x, StartBorder + ScrollTargetLimit + 0.5f, MoveEasing), MainCamera.transform.position.y, MainCamera.transform.position.z);
			}else if(MainCamera.transform.position.x > (EndBorder - ScrollTargetLimit)){
				MainCamera.transform.position = new Vector3(Mathf.Lerp(MainCamera.transform.position.x, EndBorder - ScrollTargetLimit - 0.5f, MoveEasing), MainCamera.transform.position.y, MainCamera.transform.position.z);
			}
		}    
	}
	/// <summary>
	/// Horizontal-only version of MouseControl, with a single inertia flag; camera y never changes.
	/// Update uses it in Standby on platforms other than Android and iPhone.
	/// </summary>
	private void MouseControlX(){
		{
			if (Input.GetMouseButtonDown(0))
			{
				inertia = false;
				StartPoint = Input.mousePosition;
				SlidePoint[0] = StartPoint;
				SlidePoint[1] = SlidePoint[0];
				SlidePoint[2] = SlidePoint[1];
			}
			else if (Input.GetMouseButtonUp(0))
			{
				// Only horizontal travel counts. A release with more than 15 pixels of x travel
				// since SlidePoint[2] sets a glide target.
				float dirX = Input.mousePosition.x - SlidePoint[2].x;
				if(Mathf.Abs(dirX) > inertiaOnLimit){
					ScrollTargetPos = new Vector2(MainCamera.transform.position.x - dirX * ScrollSpeed * inertiaSpeed, MainCamera.transform.position.y);
				}else{
					ScrollTargetPos = MainCamera.transform.position;
				}
				inertia = true;
			}
			else if (Input.GetMouseButton(0))
			{
				float ControlPoint = Mathf.Clamp(MainCamera.transform.position.x - (Input.mousePosition.x - StartPoint.x) * ScrollSpeed, StartBorder, EndBorder);

				MainCamera.transform.position = new Vector3(ControlPoint, MainCamera.transform.position.y, MainCamera.transform.position.z);
				SlidePoint[2] = SlidePoint[1];
				SlidePoint[1] = SlidePoint[0];
				SlidePoint[0] = StartPoint;
				StartPoint = Input.mousePosition;
			}else if(inertia){
				float x = MainCamera.transform.position.x;
				x = Mathf.Clamp(Mathf.Lerp(MainCamera.transform.position.x,ScrollTargetPos.x, MoveEasing), StartBorder, EndBorder);
				if(Mathf.Abs(x - ScrollTargetPos.x)<0.5f){
					inertia = false;
				}else if(x < (StartBorder + ScrollTargetLimit/2)){
					inertia = false;
				}else if(x > (EndBorder - ScrollTargetLimit/2)){
					inertia = false;
				}
				MainCamera.transform.position = new Vector3(x, MainCamera.transform.position.y, MainCamera.transform.position.z);
			}else if(MainCamera.transform.position.x < (StartBorder + ScrollTargetLimit)){
				MainCamera.transform.position = new Vector3(Mathf.Lerp(MainCamera.transform.position.x, StartBorder + ScrollTargetLimit + 0.5f, MoveEasing), MainCamera.transform.position.y, MainCamera.transform.position.z);
			}else if(MainCamera.transform.position.x > (EndBorder - ScrollTargetLimit)){
				MainCamera.transform.position = new Vector3(Mathf.Lerp(MainCamera.transform.position.x, EndBorder - ScrollTargetLimit - 0.5f, MoveEasing), MainCamera.transform.position.y, MainCamera.transform.position.z);
			}
		}    
	}
	/// <summary>
	/// Touch version of MouseControl that reads only the first touch.
	/// </summary>
	private void TouchControl(){
		{
			if(Input.touchCount > 0){ 
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					inertia = false;
					inertiaX = false;
					inertiaY = false;
					StartPoint = Input.GetTouch(0).position;
					SlidePoint[0] = StartPoint;
					SlidePoint[1] = SlidePoint[0];
					SlidePoint[2] = SlidePoint[1];
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					float distance = Vector2.Distance(Input.GetTouch(0).position,SlidePoint[2]);
					Vector2 dir = new Vector2(Input.GetTouch(0).position.x - SlidePoint[2].x,Input.GetTouch(0).position.y - SlidePoint[2].y);
					if(Mathf.Abs(distance) > inertiaOnLimit){
						ScrollTargetPos = new Vector2(MainCamera.transform.position.x, MainCamera.transform.position.y) - dir * ScrollSpeed * inertiaSpeed;
					}else{
						ScrollTargetPos = MainCamera.transform.position;
					}
					inertia = true;
					inertiaX = true;
					inertiaY = true;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
				{
					// A touch landing during a glide stops it and reseeds the history on that
					// frame, instead of jumping the camera by the gap from a stale StartPoint.
					if(inertia){
						inertia = false;
						StartPoint = Input.GetTouch(0).position;
						SlidePoint[0] = StartPoint;
						SlidePoint[1] = SlidePoint[0];
						SlidePoint[2] = SlidePoint[1];
					}else{
						float ControlPointX = Mathf.Clamp(MainCamera.transform.position.x - (Input.GetTouch(0).position.x - StartPoint.x) * ScrollSpeed, StartBorder, EndBorder);
						float ControlPointY = Mathf.Clamp(MainCamera.transform.position.y - (Input.GetTouch(0).position.y - StartPoint.y) * ScrollSpeed, StartBorderY, EndBorderY);

						MainCamera.transform.position = new Vector3(ControlPointX,ControlPointY, MainCamera.transform.position.z);
						SlidePoint[2] = SlidePoint[1];
						SlidePoint[1] = SlidePoint[0];
						SlidePoint[0] = StartPoint;
						StartPoint = Input.GetTouch(0).position;
					}
				}
			}else if(inertia){
				float x = MainCamera.transform.position.x;
				float y = MainCamera.transform.position.y; 
				if(inertiaX){
					x = Mathf.Clamp(Mathf.Lerp(MainCamera.transform.position.x,ScrollTargetPos.x, MoveEasing), StartBorder, EndBorder);
					if(Mathf.Abs(x - ScrollTargetPos.x)<0.5f){
						inertiaX = false;
					}else if(x < (StartBorder + ScrollTargetLimit/2)){
						inertiaX = false;
					}else if(x > (EndBorder - ScrollTargetLimit/2)){
						inertiaX = false;
					}
				}
				if(inertiaY){
					y = Mathf.Clamp(Mathf.Lerp(MainCamera.transform.position.y,ScrollTargetPos.y, MoveEasing), StartBorderY, EndBorderY);
					if(Mathf.Abs(y - ScrollTargetPos.y)<0.5f){
						inertiaY = false;
					}else if(y < (StartBorderY + ScrollTargetLimit/2)){
						inertiaY = false;
					}else if(y > (EndBorderY - ScrollTargetLimit/2)){
						inertiaY = false;
					}
				}

				if(!inertiaX){
					if(x < (StartBorder + ScrollTargetLimit)){
						x = Mathf.Lerp(x, StartBorder + ScrollTargetLimit + 0.5f, MoveEasing);
					}else if(x > (EndBorder - ScrollTargetLimit)){
						x = Mathf.Lerp(x, EndBorder - ScrollTargetLimit - 0.5f, MoveEasing);
					}
				}

				MainCamera.transform.position = new Vector3(x ,y, MainCamera.transform.position.z);
				if(!inertiaX && !inertiaY){
					inertia = false;
				}
			}else if(MainCamera.transform.position.x < (StartBorder + ScrollTargetLimit)){
				MainCamera.transform.position = new Vector3(Mathf.Lerp(MainCamera.transform.position.x, StartBorder + ScrollTargetLimit + 0.5f, MoveEasing), MainCamera.transform.position.y, MainCamera.transform.position.z);
			}else if(MainCamera.transform.position.x > (EndBorder - ScrollTargetLimit)){
				MainCamera.transform.position = new Vector3(Mathf.Lerp(MainCamera.transform.position.x, EndBorder - ScrollTargetLimit - 0.5f, MoveEasing), MainCamera.transform.position.y, MainCamera.transform.position.z);
			}
		}   
	}
	/// <summary>
	/// Horizontal-only touch control, used by Update in Standby on Android and iPhone.
	/// </summary>
	private void TouchControlX(){
		{
			if(Input.touchCount > 0){ 
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					inertia = false;
					StartPoint = Input.GetTouch(0).position;
					SlidePoint[0] = StartPoint;
					SlidePoint[1] = SlidePoint[0];
					SlidePoint[2] = SlidePoint[1];
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					float dirX = Input.GetTouch(0).position.x - SlidePoint[2].x;
					if(Mathf.Abs(dirX) > inertiaOnLimit){
						ScrollTargetPos = new Vector2(MainCamera.transform.position.x - dirX * ScrollSpeed * inertiaSpeed, MainCamera.transform.position.y);
					}else{
						ScrollTargetPos = MainCamera.transform.position;
					}
					inertia = true;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
				{
					if(inertia){
						inertia = false;
						StartPoint = Input.GetTouch(0).position;
						SlidePoint[0] = StartPoint;
						SlidePoint[1] = SlidePoint[0];
						SlidePoint[2] = SlidePoint[1];
					}else{
						float ControlPoint = Mathf.Clamp(MainCamera.transform.position.x - (Input.GetTouch(0).position.x - StartPoint.x) * ScrollSpeed, StartBorder, EndBorder);

						MainCamera.transform.position = new Vector3(ControlPoint, MainCamera.transform.position.y, MainCamera.transform.position.z);
						SlidePoint[2] = SlidePoint[1];
						SlidePoint[1] = SlidePoint[0];
						SlidePoint[0] = StartPoint;
						StartPoint = Input.GetTouch(0).position;
					}
				}
			}else if(inertia){
				float x = MainCamera.transform.position.x;
				x = Mathf.Clamp(Mathf.Lerp(MainCamera.transform.position.x,ScrollTargetPos.x, MoveEasing), StartBorder, EndBorder);

				if(Mathf.Abs(x - ScrollTargetPos.x)<0.5f){
					inertia = false;
				}else if(x < (StartBorder + ScrollTargetLimit/2)){
					inertia = false;
				}else if(x > (EndBorder - ScrollTargetLimit/2)){
					inertia = false;
				}

				MainCamera.transform.position = new Vector3(x, MainCamera.transform.position.y, MainCamera.transform.position.z);
			}else if(MainCamera.transform.position.x < (StartBorder + ScrollTargetLimit)){
				MainCamera.transform.position = new Vector3(Mathf.Lerp(MainCamera.transform.position.x, StartBorder + ScrollTargetLimit + 0.5f, MoveEasing), MainCamera.transform.position.y, MainCamera.transform.position.z);
			}else if(MainCamera.transform.position.x > (EndBorder - ScrollTargetLimit)){
				MainCamera.transform.position = new Vector3(Mathf.Lerp(MainCamera.transform.position.x, EndBorder - ScrollTargetLimit - 0.5f, MoveEasing), MainCamera.transform.position.y, MainCamera.transform.position.z);
			}
		}   
	}
	/// <summary>
	/// Clears all inertia and seeds the drag history with the current pointer. On mobile the
	/// history is reseeded only while a finger is down; otherwise the next Began phase reseeds it.
	/// </summary>
	private void ControlInitial(){
		switch(Application.platform){
		case RuntimePlatform.Android:
		case RuntimePlatform.IPhonePlayer:
			inertia = false;
			inertiaX = false;
			inertiaY = false;
			if(Input.touchCount > 0){
			StartPoint = Input.GetTouch(0).position;
			SlidePoint[0] = StartPoint;
			SlidePoint[1] = SlidePoint[0];
			SlidePoint[2] = SlidePoint[1];
			}
			break;
		default:
			inertia = false;
			inertiaX = false;
			inertiaY = false;
			StartPoint = Input.mousePosition;
			SlidePoint[0] = StartPoint;
			SlidePoint[1] = SlidePoint[0];
			SlidePoint[2] = SlidePoint[1];
			break;
		}
	}

	/// <summary>
	/// Shared exit pattern: start the cloud upload if needed, set PreviousRank to 10, set wait to
	/// block input, fade out over 0.5 s, then load the target scene.
	/// </summary>
	IEnumerator ToSelectStage(){
		AutoSaveToCloud();
		GameDate.PreviousRank = 10;
		MyProcess = Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1.0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("SelectStage");
	}
	IEnumerator ToAppStore(){
		AutoSaveToCloud();
		GameDate.PreviousRank = 10;
		MyProcess = Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1.0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		// Records this scene's name before leaving, so the store can return to it.
		GameDate.PreviousScene = SceneManager.GetActiveScene().name;
		SceneManager.LoadScene("AppStore");
	}
	IEnumerator ToTitleScreen(){
		AutoSaveToCloud();
		GameDate.PreviousRank = 10;
		MyProcess = Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1.0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("TitleScreen");
	}
	IEnumerator ToSelectChapter(){
		AutoSaveToCloud();
		GameDate.PreviousRank = 10;
		MyProcess = Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1.0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene("SelectChapter");
	}
	/// <summary>
	/// Leaves for song select. Sp mode is turned off, the start UI is closed and the music is faded
	/// over 0.7 s. The volume is then restored after stopping, so the next scene's shared music
	/// starts at normal level. Player settings are saved before the scene loads.
	/// </summary>
	IEnumerator ToSelectSong(){
		AutoSaveToCloud();
		GameDate.PreviousRank = 10;
		MyProcess = Process.wait;
		GameDate.SpMode = false;

		StartCoroutine(UI_SpeedSet.CloseSpeedSet());
		UI_Start.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1, 1, 1, 0), 0.5f);
		iTween.Stop(UI_StartBG.gameObject);
		UI_StartBG.ColorTo(new Color(1, 1, 1, 0), 0.5f);
		UI_Start.transform.parent.GetComponent<Tool_iTweenSet>().ScaleSet();
		yield return new WaitForSeconds(0.3f);
		bottleFrameObj.Role.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1.5f, 1.5f, 1.5f), 0.5f);
		UILoadPage.Instance.ShowLoadPage(false,0.7f);
		iTween.AudioTo(MainBG.gameObject,0.0f,1.0f,0.7f);
		yield return new WaitForSeconds(0.75f);
		MainBG.Stop();
		MainBG.volume = GameDate.MainBGVolume;
		GameDate.SavePlayerSet ();
		SceneManager.LoadScene("SelectSong");
	}

	/// <summary>
	/// Sets up the chosen event stage and leaves for the game.
	/// </summary>
	IEnumerator ToEventGame(){
		AutoSaveToCloud();
		GameDate.PreviousRank = 10;
		MyProcess = Process.wait;

		GameDate.stageType = GameDate.StageType.Event;
		// Boss events start from a bonus value of 1.0. Other elves get a gem bonus based on their
		// StageLv: 1 gives 7, 2 gives 9, 3 to 6 give 12, and anything else gives 5.
		if(isBossElfEvent){
			GameDate.bonusType = GameDate.BonusType.BossEvent;
			GameDate.BonusVaule = 1.0f;
		}else{
			GameDate.bonusType = GameDate.BonusType.AddGem;
			switch(EventElfs[GameDate.Stage].StageLv){
			case 1: 
				GameDate.BonusVaule = 7;
				break;
			case 2: 
				GameDate.BonusVaule = 9;
				break;
			case 3:
			case 4:
			case 5: 
			case 6: 
				GameDate.BonusVaule = 12;
				break;
			default: 
				GameDate.BonusVaule = 5;
				break;
			}
		}
		// Stages 1, 2 and 5 add one. The boss is opened with stage index 5, so its bonus value
		// ends at 2; an elf with StageLv 2 at stage 1 ends at 10.
		switch (GameDate.Stage) {
		case 1: 
			GameDate.BonusVaule += 1;
			break;
		case 2: 
			GameDate.BonusVaule += 1;
			break;
		case 3: 
			break;
		case 4: 
			break;
		case 5: 
			GameDate.BonusVaule += 1; 
			break;
		}

		// Song path and BPM come from the basic list or the imported list, both indexed by SongID.
		if(GameDate.UseBasicSong){
			GameDate.AudioPath = GameDate.BasicSongDates[GameDate.SongID].SongPath;
			GameDate.BPM = GameDate.BasicSongDates[GameDate.SongID].BPM;
		}else{
			GameDate.AudioPath = GameDate.SongDates[GameDate.SongID].SongPath;
			GameDate.BPM = GameDate.SongDates[GameDate.SongID].BPM;
		}

		// The length comes from AudioBG's clip, except for imported songs on iPhone, where the
		// native player holds the song and reports its duration.
		if(Application.platform != RuntimePlatform.IPhonePlayer || GameDate.UseBasicSong){
			GameDate.SongLength = AudioBG.clip.length;
			GameDate.AudioBGClip = AudioBG.clip;
			iTween.AudioTo(AudioBG.gameObject,0.0f,1.0f,0.5f);
		}else{
			GameDate.SongLength = IOSAudioPlayerManager._duration();
			StartCoroutine(IOSAudioPlayerManager.VolumeTo(0.0f,0.5f));
		}

		GameDate.SpMode = true;
		// Songs longer than 150 seconds play in time mode, limited to 150 seconds.
		if(GameDate.SongLength > 150.0f){
			GameDate.TimeMode = true;
			GameDate.TimeModeLength = 150.0f;
		}else{
			GameDate.TimeMode = false;
		}

		StartCoroutine(UI_SpeedSet.CloseSpeedSet());
		yield return new WaitForSeconds(0.3f);
		UI_Start.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1, 1, 1, 0), 0.8f);
		iTween.Stop(UI_StartBG.gameObject);
		UI_StartBG.ColorTo(new Color(1, 1, 1, 0), 0.8f);
		UI_Start.transform.parent.GetComponent<Tool_iTweenSet>().ScaleSet();
		yield return new WaitForSeconds(1f);
		UILoadPage.Instance.ShowLoadPage(false,1.0f);
		yield return new WaitForSeconds(1.5f);
		// Waits for the 1 s load page to cover the screen, then destroys the music object, closes
		// the native player and saves settings before handing off to GameDate.ToGame.
		Destroy (MainBG.gameObject);
		IOSAudioPlayerManager._CloseBasicPlayer();
		GameDate.SavePlayerSet();
		GameDate.ToGame();
	}
	IEnumerator ToCalibrate(){
		AutoSaveToCloud();
		GameDate.PreviousRank = 10;
		MyProcess = Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1.0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		Destroy (MainBG.gameObject);
		SceneManager.LoadScene("AudioGame_Calibrate");
	}
	/// <summary>
	/// Reloads the chapter through GameDate.ToChapter; the SKIP button uses this to cut the opening
	/// story short.
	/// </summary>
	IEnumerator ToChapter(){
		AutoSaveToCloud();
		GameDate.PreviousRank = 10;
		MyProcess = Process.wait;
		yield return new WaitForSeconds(0.2f);
		iTween.CameraFadeTo(1.0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		Destroy (MainBG.gameObject);
		GameDate.ToChapter();
	}

	private void OnMouseDown_Store(int index,GameObject bnt){
		if(MyProcess == Process.Standby){
			SEPlayOneShot(SE_Click);
			bnt.GetComponent<UIBtn>().UIClick(0.2f);
			// The store button's index is stored as the stage before leaving.
			GameDate.Stage = index;
			StartCoroutine(ToAppStore());
		}
	}
	private void OnMouseDown_Menu(int index,GameObject bnt){
		if(MyProcess == Process.Standby){
			SEPlayOneShot(SE_Click);
			bnt.GetComponent<UIBtn>().UIClick(0.2f);
		}
	}
	/// <summary>
	/// Opens the achievements box in the wait state. Only its UIClose callback returns the scene to
	/// Standby.
	/// </summary>
	private void OnMouseDown_Rank(int index,GameObject bnt){
		if(MyProcess == Process.Standby){
			SEPlayOneShot(SE_Click);
			bnt.GetComponent<UIBtn>().UIClick(0.2f);
			MyProcess = Process.wait;
			UI_GoogleAchievement.ShowMessageBox();
		}
	}
	private void OnMouseDown_Calibrate(int index,GameObject bnt){
		if(MyProcess == Process.Standby){
			SEPlayOneShot(SE_Click);
			bnt.GetComponent<UIBtn>().UIClick(0.2f);
			StartCoroutine(ToCalibrate());
		}
	}
	private void OnMouseDown_Set(int index,GameObject bnt){
		if(MyProcess == Process.Standby){
			SEPlayOneShot(SE_Click);
			bnt.GetComponent<UIBtn>().UIClick(0.2f);
			// While in GameSet, only the settings close handler and the Android back key react.
			MyProcess = Process.GameSet;
			gameSetting.ShowFrame ();
		}
	}
	/// <summary>
	/// Unlike the other menu buttons, this one plays no click animation before leaving for chapter
	/// select.
	/// </summary>
	private void OnMouseDown_Back(int index,GameObject bnt){
		if(MyProcess != Process.Standby){
			return;
		}
			
		SEPlayOneShot(SE_Click);
		StartCoroutine(ToSelectChapter());
	}
	/// <summary>
	/// Accepted only in the Ready state, which lasts through the opening story.
	/// </summary>
	void OnBntMouseDown_SKIP(int index, GameObject bnt){
		if(MyProcess != Process.Ready)
		{
			return;
		}

		UI_SKIP.UIClick();
		SEPlayOneShot(SE_Click);
		StartCoroutine(ToChapter());
	}

	/// <summary>
	/// Stays in wait for 0.5 s while the settings frame closes, then returns to Standby.
	/// </summary>
	void OnMouseDown_CloseSetting(){
		if (MyProcess == Process.GameSet) {
			SEPlayOneShot(SE_Click);
			StartCoroutine(gameSetting.CloseFrame());
			StartCoroutine(Wait_ToProcess (Process.Standby, 0.5f));
		}
	}
		
	void UI_GoogleAchievement_UIClose(){
		MyProcess = Process.Standby;
	}
	/// <summary>
	/// Real time of the last camera jump. The two jump methods refuse a new jump within 0.4 s and
	/// 0.42 s of it.
	/// </summary>
	private float SceneSwitch_ReloadTime = 0.0f;
	/// <summary>
	/// Public jump without a state change: 0 centres the camera on the marker, 1 moves to the
	/// previous jump target and 2 to the next, as chosen by CalSceneId.
	/// </summary>
	public void ToBottleScene(int vDirection)
	{
		if(MyProcess == Process.Standby){
			if(Time.realtimeSinceStartup > SceneSwitch_ReloadTime + 0.4f){
				SceneSwitch_ReloadTime = Time.realtimeSinceStartup;
				SEPlayOneShot (SE_Click);

				switch (vDirection) {
				case 0:
					iTween.Stop (MainCamera);
					iTween.MoveTo(MainCamera, iTween.Hash("x", Bottle[0].transform.position.x, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine));
					break;
				case 1:
					iTween.Stop (MainCamera);
					iTween.MoveTo(MainCamera, iTween.Hash("x", SceneCenter[CalSceneId(vDirection)], "time", 0.4f, "easetype", iTween.EaseType.easeOutSine));
					break;
				case 2:
					iTween.Stop (MainCamera);
					iTween.MoveTo(MainCamera, iTween.Hash("x", SceneCenter[CalSceneId(vDirection)], "time", 0.4f, "easetype", iTween.EaseType.easeOutSine));
					break;
				}
			}
		}
	}
	/// <summary>
	/// Button version of ToBottleScene. It holds the SceneSwitch state for 0.4 s, the same length
	/// as the camera tween, so dragging cannot fight the tween. The 0.42 s cooldown keeps a second
	/// press from landing before the state is released.
	/// </summary>
	public void OnSceneSwitch(int vDirection, GameObject Bnt)
	{
		if(MyProcess == Process.Standby){
			if(Time.realtimeSinceStartup > SceneSwitch_ReloadTime + 0.42f){
				SceneSwitch_ReloadTime = Time.realtimeSinceStartup;
				MyProcess = Process.SceneSwitch;
				Invoke("SwitchProcessEnd", 0.4f);

				SEPlayOneShot (SE_Click);
				Bnt.GetComponent<UIBtn>().UIClick(0.3f);

				switch (vDirection) {
				case 0:
					iTween.Stop (MainCamera);
					iTween.MoveTo(MainCamera, iTween.Hash("x", Bottle[0].transform.position.x, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine));
					break;
				case 1:
					iTween.Stop (MainCamera);
					iTween.MoveTo(MainCamera, iTween.Hash("x", SceneCenter[CalSceneId(vDirection)], "time", 0.4f, "easetype", iTween.EaseType.easeOutSine));
					break;
				case 2:
					iTween.Stop (MainCamera);
					iTween.MoveTo(MainCamera, iTween.Hash("x", SceneCenter[CalSceneId(vDirection)], "time", 0.4f, "easetype", iTween.EaseType.easeOutSine));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Invoked when the jump tween ends. It reseeds the drag history so the pointer position during
	/// the jump does not fling the camera.
	/// </summary>
	void SwitchProcessEnd(){
		MyProcess = Process.Standby;
		ControlInitial ();
	}

	/// <summary>
	/// Finds where the camera sits among the sorted centres. Within ±15 of centre i gives i;
	/// between centres i and i+1 gives i + 0.5; before the first gives −0.5. With centres 100, 200
	/// and 300 and the camera at 250, the result is 1.5, so direction 1 floors 1.0 to index 1 and
	/// direction 2 ceils 2.0 to index 2.
	/// </summary>
	private int CalSceneId(int vDirection){
		float vSceneID = 0;
		for (int i = 0; i < SceneCenter.Count; i++) {
			if (MainCamera.transform.position.x >= SceneCenter [i] - 15.0f) {
				vSceneID = i;
				if (MainCamera.transform.position.x <= SceneCenter [i] + 15.0f) {
					break;
				} else {
					vSceneID = i + 0.5f;
				}
			} else {
				vSceneID = i - 0.5f;
				break;
			}
		}

		switch (vDirection) {
		case 1:
			vSceneID -= 0.5f;
			vSceneID = Mathf.FloorToInt (vSceneID);
			break;
		case 2:
			vSceneID += 0.5f;
			vSceneID = Mathf.CeilToInt (vSceneID);
			break;
		}

		// Wraps around both ends. At centre 0, direction 1 gives −1, which becomes the last index.
		if(vSceneID < 0){
			vSceneID = SceneCenter.Count - 1;
		}else if(vSceneID > SceneCenter.Count - 1){
			vSceneID = 0;
		}

		return (int)vSceneID;
	}
	/// <summary>
	/// Jump targets, filled by SceneSwitchSet and read by CalSceneId.
	/// </summary>
	private List<float> SceneCenter = new List<float>();
	/// <summary>
	/// Invoked 0.5 s after BGUIShow. It adds the clamped x of each bottle from 0 to UnlockCount,
	/// sorts them in ascending order, and drops entry UnlockCount when it is less than 20 beyond
	/// the entry before it, so two nearly equal targets do not both remain.
	/// </summary>
	private void SceneSwitchSet(){
		for (int i = 0; i < UnlockCount + 1; i++) {
			SceneCenter.Add (Mathf.Clamp (Bottle [i].transform.position.x, StartBorder + ScrollTargetLimit, EndBorder - ScrollTargetLimit));
		}
		float vTemp = 0;
		for (int i = 0; i < SceneCenter.Count; i++) {
			vTemp = SceneCenter [i];
			for (int j = i + 1; j < SceneCenter.Count; j++) {
				if (SceneCenter [j] < SceneCenter [i]) {
					vTemp = SceneCenter [j];
					SceneCenter [j] = SceneCenter [i];
					SceneCenter [i] = vTemp;
				}
			}
		}

		if(UnlockCount >= 1){
			if(SceneCenter[UnlockCount] < SceneCenter[UnlockCount-1] + 20){
				SceneCenter.RemoveAt (UnlockCount);
			}
		}

		UI_SceneSwitch.gameObject.SetActive(true);
	}

	/// <summary>
	/// Copies the tapped elf's song, difficulty, target and stage into GameDate, picks the stage
	/// icon from the bottle at the same index, then starts loading music. Loading moves the scene
	/// to isLoading.
	/// </summary>
	void OnBntMouseDown_EventElf(int index,EventElf iEventElf){
		isBossElfEvent = iEventElf.isBossEvent;
		if(MyProcess == Process.Standby){
			GameDate.Stage = index;
			// Must run after GameDate.Stage is set, because the note rules it applies depend on
			// the stage.
			EventPatternGenerateSet(iEventElf.StageLv);
			GameDate.Difficulty = iEventElf.Diff;
			GameDate.SongID = iEventElf.SongID;
			if(!iEventElf.isBasicSong){
				GameDate.AudioName = GameDate.SongDates[GameDate.SongID].SongName;
				GameDate.UseBasicSong = false;
			}else{
				GameDate.AudioName = GameDate.BasicSongDates[GameDate.SongID].SongName;
				GameDate.UseBasicSong = true;
			}
			GameDate.targetType = iEventElf.TargetType;
			GameDate.TargetVaule = iEventElf.TargetValue;
			// Uses the fourth icon texture of the bottle at the elf's index.
			UI_EventMessage.StageIcon.GetComponent<Renderer>().material.mainTexture = Bottle[index].BottleIconTexture[3];
			UI_EventMessage.StageIcon.SetActive(true);

			SEPlayOneShot (SE_Click);
			EventMusicPlay (iEventElf);
		}
	}
	void OnBntMouseDown_EventOK(int index, GameObject bnt){
		if(MyProcess == Process.Event){
			SEPlayOneShot(SE_Click);
			bnt.GetComponent<UIBtn>().UIClick(0.2f);
			StartCoroutine(UI_EventMessage.CloseEventMessage ());
			ShowStartUI ();
			// Opens the start UI at once but accepts the start press only after 0.5 s, in
			// ReadyStartEvent.
			StartCoroutine(Wait_ToProcess (Process.ReadyStartEvent, 0.5f));
		}
	}
	void OnBntMouseDown_EventBack(int index, GameObject bnt){
		if(MyProcess == Process.Event){
			BGUI_BelowIn();
			SEPlayOneShot(SE_Cancel);
			bnt.GetComponent<UIBtn>().UIClick(0.2f);
			StartCoroutine(UI_EventMessage.CloseEventMessage ());
			StartCoroutine(EventMusicStop ());
			// Uses the overload that calls ControlInitial by name once Standby is restored.
			StartCoroutine(Wait_ToProcess (Process.Standby, 0.5f,"ControlInitial"));
		}
	}

	/// <summary>
	/// Sets the note rules for an event stage. DensityLv is Lv clamped to 0–2. Most branches then
	/// reset SceneModeLv to 0; chapter 1 stage 2 and chapters other than 1–3 keep Lv. Slide notes
	/// follow whether Lv is even or odd. For example, chapter 1 stage 4 with Lv 2 turns on double,
	/// slide and arrow notes and turns off hold notes.
	/// </summary>
	void EventPatternGenerateSet(int Lv){
		GameDate.DensityLv = Mathf.Clamp(Lv,0,2);
		GameDate.SceneModeLv = Lv;

		switch(GameDate.chapter){
		case 1:
			switch(GameDate.Stage){
			default:
				GameDate.UseDoubleNote = true;
				if(Lv%2 == 0){
					GameDate.UseSlideNote = true;
				}else{
					GameDate.UseSlideNote = false;
				}
				GameDate.UseArrowNote = false;
				GameDate.UseHoldNote = false;
				GameDate.SceneModeLv = 0;
				break;
			case 1:
				GameDate.UseDoubleNote = true;
				if(Lv%2 == 0){
					GameDate.UseSlideNote = false;
				}else{
					GameDate.UseSlideNote = true;
				}
				GameDate.UseArrowNote = false;
				GameDate.UseHoldNote = true;
				GameDate.SceneModeLv = 0;
				break;
			case 2:
				GameDate.UseDoubleNote = false;
				GameDate.UseSlideNote = false;
				GameDate.UseArrowNote = false;
				GameDate.UseHoldNote = false;
				break;
			case 3:
				GameDate.UseDoubleNote = true;
				if(Lv%2 == 0){
					GameDate.UseSlideNote = false;
				}else{
					GameDate.UseSlideNote = true;
				}
				GameDate.UseArrowNote = false;
				GameDate.UseHoldNote = false;
				GameDate.SceneModeLv = 0;
				break;
			case 4:
				GameDate.UseDoubleNote = true;
				if(Lv%2 == 0){
					GameDate.UseSlideNote = true;
				}else{
					GameDate.UseSlideNote = false;
				}
				GameDate.UseArrowNote = true;
				GameDate.UseHoldNote = false;
				GameDate.SceneModeLv = 0;
				break;
			case 5:
				GameDate.UseDoubleNote = true;
				if(Lv%2 == 0){
					GameDate.UseSlideNote = false;
				}else{
					GameDate.UseSlideNote = true;
				}
				if(Lv > 2){
					GameDate.UseArrowNote = true;
				}else{
					GameDate.UseArrowNote = false;
				}
				GameDate.UseHoldNote = false;
				GameDate.SceneModeLv = 0;
				break;
			}
			break;
		case 2:
			switch(GameDate.Stage){
			case 1:
				GameDate.UseDoubleNote = true;
				if(Lv%2 == 0){
					GameDate.UseSlideNote = true;
				}else{
					GameDate.UseSlideNote = false;
				}
				GameDate.UseArrowNote = true;
				GameDate.UseHoldNote = false;
				GameDate.SceneModeLv = 0;
				break;
			default:
				GameDate.UseDoubleNote = true;
				if(Lv%2 == 0){
					GameDate.UseSlideNote = true;
				}else{
					GameDate.UseSlideNote = false;
				}
				GameDate.UseArrowNote = false;
				GameDate.UseHoldNote = false;
				GameDate.SceneModeLv = 0;
				break;
			}
			break;
		case 3:
			GameDate.UseDoubleNote = true;
			GameDate.UseSlideNote = false;
			GameDate.UseArrowNote = false;
			GameDate.UseHoldNote = false;
			GameDate.SceneModeLv = 0;
			break;
		}
	}

	/// <summary>
	/// Fades the background music out over 0.3 s while the event song loads.
	/// </summary>
	void EventMusicPlay(EventElf iEventElf){
		iTween.AudioTo(MainBG.gameObject,0.0f,1.0f,0.3f);
		if(GameDate.UseBasicSong){
			StartCoroutine(LoadAudio_BasicSong (iEventElf));
		}else{
			StartCoroutine(LoadAudio (iEventElf));
		}
	}
	/// <summary>
	/// Fades the event song out, through the native player on iPhone and through AudioBG elsewhere,
	/// and fades the background music back in. After 0.3 s both event players are stopped.
	/// </summary>
	IEnumerator EventMusicStop(){
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0.0f,0.3f));
		}else{
			iTween.AudioTo(AudioBG.gameObject,0.0f,1.0f,0.3f);
		}
		iTween.AudioTo(MainBG.gameObject,GameDate.MainBGVolume,1.0f,0.5f);
		yield return new WaitForSeconds(0.3f);
		IOSAudioPlayerManager._Stop();
		AudioBG.Stop();
	}
	IEnumerator LoadAudio(EventElf iEventElf){
		MyProcess = Process.isLoading;
		MessageBox.ShowMessage ("Loading...");

		yield return new WaitForSeconds (0.5f);
		AudioBG.volume = GameDate.BGVolume;

		bool LoadingOK = false;

		switch (Application.platform) {
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.LinuxPlayer:
			Debug.Log ("file://" + GameDate.SongDates [GameDate.SongID].SongPath);
			if(!File.Exists(GameDate.SongDates [GameDate.SongID].SongPath)){
				LoadingOK = false;
			}else{ 
				yield return new WaitForFixedUpdate();
				AudioBG.GetComponent<MP3Import>().StartImport(GameDate.SongDates [GameDate.SongID].SongPath);
				LoadingOK = true;
			}
			break;
		case RuntimePlatform.IPhonePlayer:
			string vSongPath = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav";
			if(!File.Exists(vSongPath)){
				LoadingOK = false;
			}else{
				IOSAudioPlayerManager._InputSongPath(vSongPath);
				IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);
				IOSAudioPlayerManager._Play();
				LoadingOK = true;
			}
			break;
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsPlayer:
			if(!File.Exists(GameDate.SongDates [GameDate.SongID].SongPath)){
				LoadingOK = false;
			}else{
				yield return new WaitForFixedUpdate();
				AudioBG.GetComponent<MP3Import>().StartImport(GameDate.SongDates [GameDate.SongID].SongPath);
				LoadingOK = true;
			}
			break;
		case RuntimePlatform.Android:
		default: 
			if(!File.Exists(GameDate.SongDates [GameDate.SongID].SongPath)){
				LoadingOK = false;
			}else{
				WWW www = new WWW ("file://" + GameDate.SongDates [GameDate.SongID].SongPath); 
				yield return www;

				// The clip is used only if there is no error, some bytes were read and a clip
				// could be built.
				if (string.IsNullOrEmpty (www.error) && www.bytesDownloaded > 0) {
					if (www.GetAudioClip (false, true) != null) {
						AudioClip tIAudioClip = www.GetAudioClip (false, true);
						AudioBG.clip = tIAudioClip;
						yield return tIAudioClip;
						LoadingOK = true;
						AudioBG.Play ();
					}else{
						LoadingOK = false;
					} 
				} else {
					LoadingOK = false;
				}
			}
			break;
		}
		// On success, the bars slide out and the event message shows, with Event entered after 0.5
		// s. On failure, an error message shows for 2 s, the song's entry is reset, the music
		// fades back in and the scene returns to Standby.
		if (LoadingOK) {
			BGUIOut ();
			MessageBox.OffMessage ();
			yield return new WaitForSeconds (0.4f);
			if (isBossElfEvent) {
				UI_EventMessage.ShowEventMessage_Boss (-1);
			} else {
				UI_EventMessage.ShowEventMessage (iEventElf.StageLv);
			}
			StartCoroutine (Wait_ToProcess (Process.Event, 0.5f));
		} else {
			MessageBox.OffMessage ();
			yield return new WaitForSeconds (0.5f);
			SEPlayOneShot (SE_Error);
			MessageBox.ShowMessage ("Sound file is missing");
			yield return new WaitForSeconds (2.0f);
			GameDate.SongDates [GameDate.SongID].DateReset (GameDate.SongID);
			MessageBox.OffMessage ();
			iTween.AudioTo (MainBG.gameObject, GameDate.MainBGVolume, 1.0f, 0.5f);
			MyProcess = Process.Standby;
		}
	}
	/// <summary>
	/// Loads a basic song from Resources by a three-digit id, for example Audio/Music_012 for
	/// SongID 12. It always continues to the event message, without the failure path LoadAudio has.
	/// </summary>
	IEnumerator LoadAudio_BasicSong(EventElf iEventElf){
		MyProcess = Process.isLoading;
		MessageBox.ShowMessage ("Loading...");
		yield return new WaitForSeconds (0.7f);
		AudioBG.volume = GameDate.BGVolume;

		AudioBG.clip = (AudioClip)Resources.Load ("Audio/Music_" + GameDate.SongID.ToString("000"));
		AudioBG.Play ();
		yield return new WaitForFixedUpdate();

		BGUIOut ();
		MessageBox.OffMessage ();
		yield return new WaitForSeconds (0.4f);
		if(isBossElfEvent){
			UI_EventMessage.ShowEventMessage_Boss(-1);
		}else{
			UI_EventMessage.ShowEventMessage(iEventElf.StageLv);
		}
		StartCoroutine(Wait_ToProcess (Process.Event, 0.5f));
	}

	/// <summary>
	/// Only unlocked bottles react. On chapter 1 after the ending flag is set, the bottle at the
	/// last elf index opens the boss event at stage 5; any other bottle opens its info frame.
	/// </summary>
	void OnBottleMouseChick(int index,BottleObj obj){
		Debug.Log ("HitBottle" + obj.ID);
		if(MyProcess == Process.Standby){
			if(UnlockCount >= index){
				if(index == EventElfs.Length-1 && GameDate.chapter == 1 && DialogDate.Chapter1_EndStory){
					Debug.Log(DialogDate.RoleDialogDates_C1.Count);
					OnBntMouseDown_EventElf(5,BossElf);
				}else{
					SEPlayOneShot(SE_ClickB);
					GameDate.Stage = index;
					StartCoroutine(OpenInfoFrame (obj));
				}
			}
		}
	}
	/// <summary>
	/// An open item is used. A hidden item is only revealed by this tap and needs another tap to
	/// use it. Items with an ID of zero or more mark the data for cloud upload.
	/// </summary>
	void OnBntMouseUpAsButton_ItemObj(ChapterItemObj ItemObj){
		if(MyProcess == Process.Standby){
			if(ItemObj.ItemStatus == ChapterItemObj.Status.Open){
				StartCoroutine(UseItem (ItemObj));
				if(ItemObj.ID >= 0){
					isSaveToCloud = true;
				}
			}else if(ItemObj.ItemStatus == ChapterItemObj.Status.Hide){
				SEPlayOneShot(SE_OpenItem);
				ItemObj.ActiveItemObj();
				if(ItemObj.ID >= 0){
					isSaveToCloud = true;
				}
			}
		}
	}

	void OnBntMouseDown_Back2(int index,GameObject bnt){
		if(MyProcess == Process.BottleInfo){
            bnt.GetComponent<UIBtn>().UIClick(0.2f);
			StartCoroutine(CloseInfoFrame ());
		}
	}
	/// <summary>
	/// In ReadyStart the press is ignored while the stats page is showing. In ReadyStartEvent it
	/// launches the event game.
	/// </summary>
	void OnBntMouseDown_Start(int index,GameObject bnt){
		if(MyProcess == Process.ReadyStart){
			if(!bottleFrameObj.ShowStats){
				SEPlayOneShot(SE_InStage);
				StartCoroutine(ToSelectSong ());
			}
		}else if(MyProcess == Process.ReadyStartEvent){
			SEPlayOneShot(SE_InGame);
			StartCoroutine(ToEventGame());
		}
	}
	/// <summary>
	/// Tapping the dark frame backs out: to the bottle info frame from a normal start, or to the
	/// map from an event start.
	/// </summary>
	void OnBntMouseDown_ReadyStartFrame(int index,GameObject bnt){
		if(MyProcess == Process.ReadyStart){
			SEPlayOneShot(SE_Cancel);
			StartCoroutine(CloseStartUI_ToBottleInfo ());
		}else if(MyProcess == Process.ReadyStartEvent){
			SEPlayOneShot(SE_Cancel);
			StartCoroutine(CloseStartUI_ToStandby ());
		}
	}
	/// <summary>
	/// Hides the frame's icon row and opens the start UI. Start presses are accepted once
	/// ReadyStart is set 0.5 s later.
	/// </summary>
	void OnBntMouseDown_RoleFrameOK(int index,GameObject bnt){
		if(MyProcess == Process.BottleInfo){
			if(!bottleFrameObj.ShowStats){
				SEPlayOneShot(SE_Click);
				StartCoroutine(bottleFrameObj.IconRowClose ());
                ShowStartUI ();
                StartCoroutine(Wait_ToProcess (Process.ReadyStart, 0.5f));
			}
		}
	}
	void OnBntMouseDown_InfoFrameSet(int index,GameObject bnt){
		if(MyProcess == Process.BottleInfo){

		}
	}
	void OnBntMouseDown_BottleLvSet(int index,GameObject bnt){
		if(MyProcess == Process.BottleInfo){

		}
	}
	/// <summary>
	/// Pressing a different info icon switches the stats page to it. Pressing the icon already
	/// shown, while stats are visible, closes them.
	/// </summary>
	void OnBntMouseDown_Stats(int index,GameObject bnt){
		if(MyProcess == Process.BottleInfo){
			if(bottleFrameObj.ShowBottleInfo != index){
				SEPlayOneShot(SE_Click);
				bottleFrameObj.StatsShowSet(index);
			}else if(bottleFrameObj.ShowStats){
				StartCoroutine(CloseInfoFrame ());
			}
		}
	}
	void OnBntMouseDown_InfoFrameCancel(int index,GameObject bnt){
		if(MyProcess == Process.BottleInfo){
			StartCoroutine(CloseInfoFrame ());
		}
	}

	/// <summary>
	/// Input is blocked while the frame opens. The map cameras are then switched off behind the
	/// frame and BottleInfo is set. On the first opening, BottleInfo is set before the hint fades,
	/// so the player can act during it.
	/// </summary>
	IEnumerator OpenInfoFrame(BottleObj obj){
		MyProcess = Process.wait;
		bottleFrameObj.OpenInfoFrame ();

		BGUIOut ();

		if(Tip3){
			yield return new WaitForSeconds(0.3f);
			HandTips3.SetActive(false);
			HandTips3.SetActive(true);
			yield return new WaitForSeconds(0.3f);
			SceCameras.SetActive(false);
			MainCamera.GetComponent<Camera>().enabled = false;
			MyProcess = Process.BottleInfo;
			yield return new WaitForSeconds(0.2f);
			HandTips3.GetComponent<Tool_iTweenSet>().ColorSet(Tool_iTweenSet.Style.To, new Color(0.5f, 0.5f, 0.5f, 0), new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.5f, iTween.LoopType.none, iTween.EaseType.linear);
			yield return new WaitForSeconds(0.5f);
			HandTips3.SetActive(false);
			Tip3 = false;
		}else{
			yield return new WaitForSeconds(0.4f);
			SceCameras.SetActive(false);
			MainCamera.GetComponent<Camera>().enabled = false;
			MyProcess = Process.BottleInfo;
		}
	}
	/// <summary>
	/// With stats open, only the stats close and the frame stays in BottleInfo. Otherwise the whole
	/// frame closes, the map cameras and bottom bar return, and after 0.5 s the scene returns to
	/// Standby with the drag state reseeded.
	/// </summary>
	IEnumerator CloseInfoFrame(){
		if(bottleFrameObj.ShowStats){
			MyProcess = Process.wait;	
			StartCoroutine(bottleFrameObj.CloseInfoFrame ());
			SEPlayOneShot(SE_Cancel);
			yield return new WaitForSeconds (0.3f);
			MyProcess = Process.BottleInfo;
		}else{
			MyProcess = Process.wait;	
			StartCoroutine(bottleFrameObj.CloseInfoFrame ());
			SEPlayOneShot(SE_Cancel);

			BGUI_BelowIn ();

			SceCameras.SetActive(true);
			MainCamera.GetComponent<Camera>().enabled = true;

			yield return new WaitForSeconds (0.5f);
			MyProcess = Process.Standby;
			ControlInitial();
		}
	}

	private void ShowStartUI(){
		UI_Start.transform.parent.gameObject.SetActive (true);
		StartBlackFrame.gameObject.SetActive (true);
		UI_SpeedSet.ShowSpeedSet ();
	}
	/// <summary>
	/// Fades out the start UI and speed settings and restores the frame's icon row. The start
	/// objects are deactivated only after their 0.3 s fades have finished.
	/// </summary>
	IEnumerator CloseStartUI_ToBottleInfo(){
		MyProcess = Process.wait;
		UI_Start.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1, 1, 1, 0), 0.3f);
		iTween.Stop(UI_StartBG.gameObject);
		UI_StartBG.ColorTo(new Color(1, 1, 1, 0), 0.3f);
		StartBlackFrame.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0, 0, 0, 0), 0.3f);
		StartCoroutine(UI_SpeedSet.CloseSpeedSet());
		yield return new WaitForSeconds (0.1f);
		bottleFrameObj.IconRowShow ();
		yield return new WaitForSeconds(0.4f);
		UI_Start.transform.parent.gameObject.SetActive (false);
		StartBlackFrame.gameObject.SetActive (false);
		MyProcess = Process.BottleInfo;
	}
	/// <summary>
	/// Same fade as CloseStartUI_ToBottleInfo, but for an event start. It also stops the event song
	/// and returns to the map.
	/// </summary>
	IEnumerator CloseStartUI_ToStandby(){
		MyProcess = Process.wait;
		StartCoroutine (EventMusicStop ());
		UI_Start.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1, 1, 1, 0), 0.3f);
		iTween.Stop(UI_StartBG.gameObject);
		UI_StartBG.ColorTo(new Color(1, 1, 1, 0), 0.3f);
		StartBlackFrame.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0, 0, 0, 0), 0.3f);
		StartCoroutine(UI_SpeedSet.CloseSpeedSet());
		BGUI_BelowIn ();
		yield return new WaitForSeconds(0.5f);
		ControlInitial();
		MyProcess = Process.Standby;
		UI_Start.transform.parent.gameObject.SetActive (false);
		StartBlackFrame.gameObject.SetActive (false);
	}

	/// <summary>
	/// Loads the average stats for each bottle index of the current chapter.
	/// </summary>
	void UpdateSongStats (){
		for (int i = 0; i < Bottle.Length; i++) {
			PlayerResultDate.LoadSongAveStats (GameDate.chapter, i);
		}
	}
	/// <summary>
	/// Reward items show their message first and add the reward after 0.5 s, then refresh the
	/// counters. The scene stays in wait until the reward message's skip callback restores Standby.
	/// UnlockBottle items fly to the bottle numbered by ItemVaule instead. Message items leave the
	/// state unchanged. The top bar slides in 0.1 s after the reward is applied.
	/// </summary>
	IEnumerator UseItem(ChapterItemObj ItemObj){
		switch(ItemObj.MyItemType){
		case ChapterItemObj.ItemType.AddGem:
			SEPlayOneShot(SE_GetItem);
			ItemObj.UseItemObj();
			MyProcess = Process.wait;
			UI_RewardMessage.ShowGetGem(1,"+"+ItemObj.ItemVaule.ToString());
			yield return new WaitForSeconds(0.5f);
			GameDate.AddGem(ItemObj.ItemVaule);
			UpdatePlayerUI();
			break;
		case ChapterItemObj.ItemType.AddCrystal:
			SEPlayOneShot(SE_GetItem);
			ItemObj.UseItemObj();

			MyProcess = Process.wait;
			UI_RewardMessage.ShowGetCrystal(1,"+"+ItemObj.ItemVaule.ToString());
			yield return new WaitForSeconds(0.5f);
			GameDate.AddCrystal(ItemObj.ItemVaule);
			UpdatePlayerUI();
			break;
		case ChapterItemObj.ItemType.AddSlot_N:
			SEPlayOneShot(SE_GetItem);
			ItemObj.UseItemObj();

			MyProcess = Process.wait;
			UI_RewardMessage.ShowGetSlot_N(1,"+"+ItemObj.ItemVaule.ToString());
			yield return new WaitForSeconds(0.5f);
			GameDate.Add_N_SongCount(ItemObj.ItemVaule,true);
			UpdatePlayerUI();
			break;
		case ChapterItemObj.ItemType.AddSlot_G:
			SEPlayOneShot(SE_GetItem);
			ItemObj.UseItemObj();

			MyProcess = Process.wait;
			UI_RewardMessage.ShowGetSlot(1,"+"+ItemObj.ItemVaule.ToString());
			yield return new WaitForSeconds(0.5f);
			GameDate.G_SongCount += ItemObj.ItemVaule; GameDate.AddSongDate();
			UpdatePlayerUI();
			break;
		case ChapterItemObj.ItemType.UnlockBottle:
			SEPlayOneShot(SE_GetItem);
			MyProcess = Process.wait;
			StartCoroutine(BezierMove(ItemObj,ItemObj.ItemVaule));
			break;
		case ChapterItemObj.ItemType.Message:
			SEPlayOneShot(SE_GetItem);
			ItemObj.UseItemObj();
			break;
		}
        Invoke("BGUI_TopIn", 0.1f);
	}

	/// <summary>
	/// Scatters the random items: x from −50 to 1049, y from 0 to 54, z 82. Each is shown only when
	/// the chapter's item value is over 1200, that value is over 1200 + 300·i, and a 40% roll
	/// passes.
	/// </summary>
	void SetRandomItem(){
		float DateValue = 0.0f;
		float CrystalValue = 0.0f;
		switch(GameDate.chapter){
		case 1:
			DateValue = GameDate.chapter1_ItemVaule;
			CrystalValue = GameDate.chapter1_ItemVaule;
			for (int i = 0; i < RandomItemObjs.Length; i++) {
				RandomItemObjs [i].transform.position = new Vector3 (Random.Range (-50, 1050), Random.Range (0, 55), 82f);
			}
			break;
		case 2:
			DateValue = GameDate.chapter2_ItemVaule;
			CrystalValue = GameDate.chapter2_ItemVaule;
			for (int i = 0; i < RandomItemObjs.Length; i++) {
				RandomItemObjs [i].transform.position = new Vector3 (Random.Range (-50, 1050), Random.Range (0, 55), 82f);
			}
			break;
		case 3:
			DateValue = GameDate.chapter3_ItemVaule;
			CrystalValue = GameDate.chapter3_ItemVaule;
			for (int i = 0; i < RandomItemObjs.Length; i++) {
				RandomItemObjs [i].transform.position = new Vector3 (Random.Range (-50, 1050), Random.Range (0, 55), 82f);
			}
			break;
		}

		for(int i=0; i<RandomItemObjs.Length; i++){
			if(DateValue > (1200.0f) && (CrystalValue > (1200 + i*300)) && (UnityEngine.Random.Range(0,100) >= 60)){
				if(RandomItemObjs[i].MyItemType == ChapterItemObj.ItemType.AddCrystal){
					// Each reward draws from the remaining budget. With a budget of 3000 at i = 0,
					// 3000 / 600 = 5 and Range(1, 5) gives 1–4, clamped to 1–2. A roll of 2 gives
					// 20 crystals and leaves 1800 for later items. CrystalValue is never reduced,
					// so only DateValue shrinks.
					int RValue = (int)DateValue / 600;
					RValue = UnityEngine.Random.Range (1, RValue);
					RValue = Mathf.Clamp (RValue,1,2+i);
					DateValue -= RValue * 600.0f;
					RandomItemObjs [i].ItemVaule = RValue * 10;
					RandomItemObjs[i].gameObject.SetActive (true);
					RandomItemObjs[i].OpenItemObj();
				}else if(RandomItemObjs[i].MyItemType == ChapterItemObj.ItemType.AddGem){
					int RValue = (int)DateValue / 600;
					// The gem draw includes its upper bound and allows up to 3 + i. Each gem costs
					// 600 from the budget.
					RValue = UnityEngine.Random.Range(1, RValue+1);
					RValue = Mathf.Clamp (RValue,1,3+i);
					DateValue -= RValue * 600.0f;
					RandomItemObjs [i].ItemVaule = RValue;
					RandomItemObjs[i].gameObject.SetActive (true);
					RandomItemObjs[i].OpenItemObj();
				}else{
					RandomItemObjs[i].gameObject.SetActive (false);	
				}
			}else{
				RandomItemObjs[i].gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Moves the pending move value into progress and saves both to PlayerPrefs. Chapter 1 never
	/// goes past the final unlock value + 1. With a final value of 1000, progress 990 and 30
	/// pending, MoveValue becomes 11, progress 1001, and 19 stays pending. At or past the final
	/// value, MoveValue is 0.
	/// </summary>
	private void ChapterProgressSet(){
		switch (GameDate.chapter) {
		case 1:
			if (GameDate.chapter1_Progress >= GameDate.chapter1_UnlockValue [GameDate.chapter1_UnlockValue.Count - 1]) {
				MoveValue = 0;
				Start_ChapterProgress = GameDate.chapter1_UnlockValue [GameDate.chapter1_UnlockValue.Count - 1];
				ChapterProgress = GameDate.chapter1_UnlockValue [GameDate.chapter1_UnlockValue.Count - 1];
			} else if(GameDate.chapter1_Progress + GameDate.chapter1_MoveValue > GameDate.chapter1_UnlockValue [GameDate.chapter1_UnlockValue.Count - 1]){
				MoveValue = Mathf.Clamp(GameDate.chapter1_MoveValue, 0, GameDate.chapter1_UnlockValue [GameDate.chapter1_UnlockValue.Count - 1] + 1.0f - GameDate.chapter1_Progress);
				Start_ChapterProgress = GameDate.chapter1_Progress;
				ChapterProgress = Start_ChapterProgress + MoveValue;
				if (MoveValue > 0) {
					GameDate.chapter1_Progress += MoveValue;
					GameDate.chapter1_MoveValue -= MoveValue;

					PlayerPrefs.SetFloat ("chapter1_Progress", GameDate.chapter1_Progress);
					PlayerPrefs.SetFloat ("chapter1_MoveValue", GameDate.chapter1_MoveValue);
					PlayerPrefs.Save ();
				}
			}else{
				MoveValue = GameDate.chapter1_MoveValue;
				Start_ChapterProgress = GameDate.chapter1_Progress;
				ChapterProgress = GameDate.chapter1_Progress + MoveValue;
				// A negative pending value is applied as well, so progress can move backward.
				if (GameDate.chapter1_MoveValue > 0.0f || GameDate.chapter1_MoveValue < 0.0f) {
					GameDate.chapter1_Progress += GameDate.chapter1_MoveValue;
					GameDate.chapter1_MoveValue = 0.0f;

					PlayerPrefs.SetFloat ("chapter1_Progress", GameDate.chapter1_Progress);
					PlayerPrefs.SetFloat ("chapter1_MoveValue", GameDate.chapter1_MoveValue);
					PlayerPrefs.Save ();
				}
			}
			break;
		case 2:
			// Chapters 2 and 3 are applied only when their ProVersion flag is set. Otherwise the
			// progress fields keep their defaults of zero.
			if (GameDate.ProVersion2) {
				MoveValue = GameDate.chapter2_MoveValue;
				Start_ChapterProgress = GameDate.chapter2_Progress;
				ChapterProgress = GameDate.chapter2_Progress + MoveValue;
				if (GameDate.chapter2_MoveValue > 0.0f || GameDate.chapter2_MoveValue < 0.0f) {
					GameDate.chapter2_Progress += GameDate.chapter2_MoveValue;
					GameDate.chapter2_MoveValue = 0.0f;

					PlayerPrefs.SetFloat ("chapter2_Progress", GameDate.chapter2_Progress);
					PlayerPrefs.SetFloat ("chapter2_MoveValue", GameDate.chapter2_MoveValue);
					PlayerPrefs.Save ();
				}
			}
			break;
		case 3:
			if (GameDate.ProVersion3) {
				MoveValue = GameDate.chapter3_MoveValue;
				Start_ChapterProgress = GameDate.chapter3_Progress;
				ChapterProgress = GameDate.chapter3_Progress + MoveValue;
				if (GameDate.chapter3_MoveValue > 0.0f || GameDate.chapter3_MoveValue < 0.0f) {
					GameDate.chapter3_Progress += GameDate.chapter3_MoveValue;
					GameDate.chapter3_MoveValue = 0.0f;

					PlayerPrefs.SetFloat ("chapter3_Progress", GameDate.chapter3_Progress);
					PlayerPrefs.SetFloat ("chapter3_MoveValue", GameDate.chapter3_MoveValue);
					PlayerPrefs.Save ();
				}
			}
			break;
		}
	}
	/// <summary>
	/// Unlocks, without animation, every bottle already passed at Start_ChapterProgress, stopping
	/// at the first bottle not reached; the last bottle uses the offset threshold. Passed items are
	/// activated if closed, and UnlockItemCount ends at the index of the last passed item.
	/// </summary>
	private void UnlockCal(){
		float MoveBottle = SakuraStartPos.x + Start_ChapterProgress;
		for (int i = 1; i < Bottle.Length; i++) {
			if(i >= Bottle.Length-1){
				if (MoveBottle >= Bottle [i].transform.localPosition.x + EndBottle_OffsetPos) {
					UnlockCount = i;
					Bottle [i].ActiveBottle ();
				} else {
					break;
				}
			}else if (MoveBottle >= Bottle [i].transform.localPosition.x) {
				UnlockCount = i;
				Bottle [i].ActiveBottle ();
			}else {
				break;
			}
		}
		// Five or more unlocked bottles hide the border widget.
		if(UnlockCount >= 5){
			UI_Border.gameObject.SetActive(false);
		}
		if(UnlockCount>PlayerPrefs.GetInt("C1_UnlockCount",0)){
			PlayerPrefs.SetInt("C1_UnlockCount",UnlockCount);
		}

		for (int i = 0; i < ItemObjs.Length; i++) {
			if (MoveBottle >= ItemObjs[i].transform.localPosition.x){
				if(ItemObjs[i].ItemStatus == ChapterItemObj.Status.Close){
					ItemObjs[i].ActiveItemObj();
					UnlockItemCount =i;
				}else if(ItemObjs[i].ItemStatus != ChapterItemObj.Status.Close){
					UnlockItemCount =i;
				}
			}else {
				break;
			}
		}
	}
	/// <summary>
	/// Builds each chapter's unlock thresholds once, from the dialog points measured relative to
	/// Bottle[0]; the last point uses the end offset. With a point at x 300 and the bottle at 50
	/// the value is 250; a final point at 1100 gives 1100 − 90 − 50 = 960.
	/// </summary>
	private void UnlockValueCal(){
		switch (GameDate.chapter) {
		case 1:
			if (GameDate.chapter1_UnlockValue.Count == 0) {
				for (int i = 0; i < RoleDialogPos.Length; i++) {
					if(i >= RoleDialogPos.Length-1){
						float LockDate = RoleDialogPos [i].localPosition.x + EndBottle_OffsetPos - Bottle [0].transform.localPosition.x;
						GameDate.chapter1_UnlockValue.Add (LockDate);
						Debug.Log (i + ":" + LockDate);
					}else{
						float LockDate = RoleDialogPos [i].localPosition.x - Bottle [0].transform.localPosition.x;
						GameDate.chapter1_UnlockValue.Add (LockDate);
						Debug.Log (i + ":" + LockDate);
					}
				}
			}
			break;
		case 2:
			if (GameDate.chapter2_UnlockValue.Count == 0) {
				for (int i = 0; i < RoleDialogPos.Length; i++) {
					if(i >= RoleDialogPos.Length-1){
						float LockDate = RoleDialogPos [i].localPosition.x + EndBottle_OffsetPos - Bottle [0].transform.localPosition.x;
						GameDate.chapter2_UnlockValue.Add (LockDate);
					}else{
						float LockDate = RoleDialogPos [i].localPosition.x - Bottle [0].transform.localPosition.x;
						GameDate.chapter2_UnlockValue.Add (LockDate);
					}
				}
			}
			break;
		case 3:
			if (GameDate.chapter3_UnlockValue.Count == 0) {
				for (int i = 0; i < RoleDialogPos.Length; i++) {
					if(i >= RoleDialogPos.Length-1){
						float LockDate = RoleDialogPos [i].localPosition.x + EndBottle_OffsetPos - Bottle [0].transform.localPosition.x;
						GameDate.chapter3_UnlockValue.Add (LockDate);
					}else{
						float LockDate = RoleDialogPos [i].localPosition.x - Bottle [0].transform.localPosition.x;
						GameDate.chapter3_UnlockValue.Add (LockDate);
					}
				}
			}
			break;
		}
	}
	/// <summary>
	/// Reads each used bottle's level from a key built from the chapter and index, for example
	/// chapter1_BottleLv_2. Stats are loaded for every bottle, used or not.
	/// </summary>
	private void BottleInfoLoad(){
		for(int i=0; i<Bottle.Length; i++){
			if(Bottle[i].UseBottle){
				Bottle[i].MaxLV = PlayerPrefs.GetInt("chapter" + GameDate.chapter + "_BottleLv_" + i, 0);
			}
			PlayerResultDate.LoadchapterStats (GameDate.chapter,i);
		}
	}

	/// <summary>
	/// iTween's onupdate target. The parameter hides the MoveValue field, which this method leaves
	/// unchanged.
	/// </summary>
	private void BottleMoveTo(float MoveValue){
		Bottle[0].transform.localPosition = new Vector3(MoveValue,Bottle[0].transform.localPosition.y,Bottle[0].transform.localPosition.z);
	}
	/// <summary>
	/// Shows a value from 0 to 99.99 with a plus sign. The integer part takes two digits and the
	/// fraction is formatted as 0.00 and cut to its two digits: 12.5 shows +12 and 50.
	/// </summary>
	private void SetChapterProgressNumber(float TargetValue){
		if(TargetValue >= 100f){
			TargetValue = 99.99f;
		}else if(TargetValue < 0.0f){
			TargetValue = 0.00f;
		}

		string TargetValue_decimal = (TargetValue - Mathf.FloorToInt (TargetValue)).ToString ("0.00");
		CP_Num_int.SetNumber ("+" + Mathf.FloorToInt (TargetValue).ToString ("00"));
		CP_Num_decimal.SetNumber(TargetValue_decimal.Substring(2,2));
	}
	/// <summary>
	/// Same display for negative moves. It shows the absolute value with a minus sign, so −7.25
	/// shows −07 and 25.
	/// </summary>
	private void SetChapterProgressNumber_Sub(float TargetValue){
		TargetValue = Mathf.Abs (TargetValue);
		if(TargetValue >= 100f){
			TargetValue = 99.99f;
		}else if(TargetValue < 0.0f){
			TargetValue = 0.00f;
		}

		string TargetValue_decimal = (TargetValue - Mathf.FloorToInt (TargetValue)).ToString ("0.00");
		CP_Num_int.SetNumber ("-" + Mathf.FloorToInt (TargetValue).ToString ("00"));
		CP_Num_decimal.SetNumber(TargetValue_decimal.Substring(2,2));
	}
	/// <summary>
	/// Counters are capped at 99999 on screen. The song slot count is recomputed first, then shown
	/// together with the unlocked basic songs.
	/// </summary>
	private void UpdatePlayerUI(){
		if(GameDate.Gem < 100000){
			UI_Gem.text = "X " + GameDate.Gem;
		}else{
			UI_Gem.text = "X " + "99999";
		}
		if(GameDate.Crystal < 100000){
			UI_Crystal.text = "X " + GameDate.Crystal;
		}else{
			UI_Crystal.text = "X " + "99999";
		}
		GameDate.CalSongCount();
		UI_Slot_G.text = "X "+(GameDate.SongCount+BasicSongLibrary.UnlockTotal);
	}

	/// <summary>
	/// Flies the item to its bottle along a quadratic curve. The control point sits at the middle
	/// x, scaled by up to ±10%, and 20 units above the higher end. The last frame snaps to the end
	/// point. Standby returns 0.5 s after the unlock, and the item is hidden 0.8 s later.
	/// </summary>
	IEnumerator BezierMove(ChapterItemObj Obj,int BottleID){
		BezierTime = 0f;
		BZStartPoint = Obj.transform.position;
		BZEndPoint = Bottle [BottleID].transform.position;
		BZMiddleSPoint = new Vector2 (((BZStartPoint.x + BZEndPoint.x)/2), Mathf.Max(BZStartPoint.y,BZEndPoint.y) + 20f);
		iTween.Stop (Obj.gameObject);
		BZMiddleSPoint = new Vector2(BZMiddleSPoint.x * Random.Range(1.0f - RandomRange.x, 1.0f + RandomRange.x),BZMiddleSPoint.y);
		while(BezierTime < 1)
		{
			BezierTime = BezierTime + Time.deltaTime * Speed;
			if (BezierTime < 1)
			{
				CurrentPoint = Bezier2(BZStartPoint, BZMiddleSPoint, BZEndPoint, BezierTime);
				Obj.transform.position = new Vector3(CurrentPoint.x, CurrentPoint.y, Obj.transform.position.z);
				yield return new WaitForEndOfFrame();
			}else{
				Obj.transform.position = new Vector3(BZEndPoint.x,BZEndPoint.y,Obj.transform.position.z);
				break;
			}
		}
		yield return new WaitForSeconds (0.03f);
		Obj.UseItemObj();
		SEPlayOneShot(SE_UnlockEvent);

		yield return new WaitForSeconds(0.5f);
		MyProcess = Process.Standby;
		yield return new WaitForSeconds(0.8f);
		Obj.gameObject.SetActive (false);
	}
	/// <summary>
	/// Quadratic Bézier. At t = 0.5 the weights are 0.25 for the start, 0.5 for the middle and 0.25
	/// for the end.
	/// </summary>
	private Vector2 Bezier2(Vector2 vStartPoint,Vector2 vMiddleSPoint,Vector2 vEndPoint,float t){
		return (1-t)*(1-t)*vStartPoint + 2*t*(1-t)*vMiddleSPoint + t*t*vEndPoint;
	}

	/// <summary>
	/// Called when the reward message closes. Event 2 also refreshes the counters, slides in the
	/// top bar and plays a sound; every event returns the scene to Standby.
	/// </summary>
	void MessageSkip_RewardMessage(int Event){
		switch(Event){
		case 2:
			UpdatePlayerUI();
			BGUI_TopIn();
			MyProcess = Process.Standby;
			SEPlayOneShot(SE_GetItem);
			break;
		default:
			MyProcess = Process.Standby;
			break;
		}
	}
	/// <summary>
	/// Boss lead-in, one step per call through StoryId. Steps 0–4 show messages whose close sends
	/// event 2, which calls this again. Step 3 pans the camera to EndBorder first. Step 4 unlocks
	/// the furthest bottle with lightning and rain. Step 5 restores the UI and opens the boss event
	/// directly.
	/// </summary>
	IEnumerator EndBoss_Chapter1Message(){
		switch(StoryId){
		case 0:
			StartCoroutine (Dialog_Role.ShowStoryMessage_ClickClose (2, 1, DialogDate.GetChapterDialog_Boss (0), 0.6f));
			break;
		case 1:
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (2, 0, DialogDate.GetChapterDialog_Boss (1), 0.6f));
			break;
		case 2:
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (2, 1, DialogDate.GetChapterDialog_Boss (2), 0.6f));
			break;
		case 3:
			iTween.MoveTo(MainCamera,iTween.Hash("position",new Vector3(EndBorder,MainCamera.transform.position.y,MainCamera.transform.position.z),"easetype",iTween.EaseType.easeInSine,"time",1));
			yield return new WaitForSeconds(1);
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (2, 0, DialogDate.GetChapterDialog_Boss (3), 0.6f));
			break;
		case 4:
			Bottle[UnlockCount].UnlockBottle();
			LightningControl.ShowLightning(5);
			FX_Rain2.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (2, 1, DialogDate.GetChapterDialog_Boss (4), 0.6f));
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.5f, 1.0f));
			LightningControl.ShowLightning(4);
			LightningControl.Invoke("ShowLightningLoop",UnityEngine.Random.Range(5,10));
			break;
		case 5:
			StartCoroutine(Dialog_Role.OffMessage());
			BGUIShow();
			yield return new WaitForSeconds(0.4f);
			MyProcess = Process.Standby;
			// Standby is set first because OnBntMouseDown_EventElf only acts in that state.
			OnBntMouseDown_EventElf(5,BossElf);
			break;
		}

		StoryId++;
	}
	/// <summary>
	/// Scripted ending on fixed timers, ending in the Staff scene. The music switches to a
	/// non-looping clip. The sakura island is parented to the marker so it travels with it. The
	/// camera pans between the island and the marker while the dialog steps through nine lines.
	/// </summary>
	IEnumerator EndStory_Chapter1(){
		MainBG.Stop();
		MainBG.clip = (AudioClip)Resources.Load ("Audio/BG_EndScene");
		MainBG.loop = false;
		MainBG.Play();
		UI_Below.SetActive(true);
		UI_Top.SetActive(true);
		UI_Border.gameObject.SetActive(false);

		FloatingIsland.transform.position = FloatingIslandEndPos;
		// Places the marker from bottle 5's world x plus the end offset, added to its start
		// position.
		Bottle[0].transform.position = SakuraStartPos + new Vector3(Bottle[5].transform.position.x + EndBottle_OffsetPos,0.0f,0.0f);
		Vector3 MoveTarget = Sce_SakuraIsland.transform.position - new Vector3(0.0f,10.0f,0.0f);

		Sce_SakuraIsland.transform.parent = Bottle[0].transform;
		Sce_SakuraIsland.transform.localPosition = new Vector3(0.06f,0.0f,0.0f);
		Sce_SakuraIsland.GetComponent<Renderer>().enabled = false;

		MainCamera.transform.position = new Vector3(Mathf.Clamp(Bottle[0].transform.localPosition.x + 7, StartBorder+ScrollTargetLimit, EndBorder-ScrollTargetLimit),MainCamera.transform.position.y,MainCamera.transform.position.z);

		iTween.Stop(Elf.transform.parent.gameObject);
		Elf.transform.parent.localPosition = new Vector3(0.0f,0.5f,-2.0f);
		Elf.transform.parent.GetComponent<Tool_iTweenSet>().MoveValue = new Vector3(0.2f,0.2f,0.0f);
		Elf.transform.parent.GetComponent<Tool_iTweenSet>().MoveSet();
		Sce6_Sky.SetActive(false);

		iTween.CameraFadeTo(0.0f, 3.0f);
		UILoadPage.Instance.CloseLoadPage(3.0f);
		yield return new WaitForSeconds(3.0f);

		ParticleSystem.EmissionModule em = FX_Rain.emission;
		em.enabled = false;
		Dialog_Role.ShowStoryMessage (0, DialogDate.GetChapterDialog_End (0));

		//2
		yield return new WaitForSeconds(2.0f);
		StartCoroutine(Dialog_Role.SwitchStoryMessage (1, DialogDate.GetChapterDialog_End (1)));

		//3
		yield return new WaitForSeconds(2.5f);
		iTween.MoveTo(MainCamera,iTween.Hash("position",new Vector3(FloatingIsland.transform.position.x,EndBorderY,MainCamera.transform.position.z),"easetype",iTween.EaseType.easeInOutSine,"time",3));
		iTween.MoveTo(FloatingIsland,iTween.Hash("position",FloatingIsland.transform.position + new Vector3(0.0f,-10.0f,0.0f),"easetype",iTween.EaseType.easeOutSine,"time",3));

		//4
		yield return new WaitForSeconds(3.0f);
		StartCoroutine(Dialog_Role.SwitchStoryMessage (0, DialogDate.GetChapterDialog_End (2)));

		//5
		yield return new WaitForSeconds(3.0f);
		StartCoroutine(Dialog_Role.SwitchStoryMessage (1, DialogDate.GetChapterDialog_End (3)));
		iTween.MoveTo(MainCamera,iTween.Hash("position",new Vector3(Bottle[0].transform.localPosition.x + 7,StartBorderY,MainCamera.transform.position.z),"easetype",iTween.EaseType.easeInOutSine,"time",3));

		//6
		yield return new WaitForSeconds(3.0f);
		StartCoroutine(Dialog_Role.SwitchStoryMessage (0, DialogDate.GetChapterDialog_End (4)));

		//7
		yield return new WaitForSeconds(3.0f);
		StartCoroutine(Dialog_Role.SwitchStoryMessage (1, DialogDate.GetChapterDialog_End (5)));

		//8
		yield return new WaitForSeconds(3.0f);
		StartCoroutine(Dialog_Role.SwitchStoryMessage (0, DialogDate.GetChapterDialog_End (6)));

		//9
		yield return new WaitForSeconds(3.0f);
		StartCoroutine(Dialog_Role.SwitchStoryMessage (1, DialogDate.GetChapterDialog_End (7)));

		//10
		yield return new WaitForSeconds(3.0f);
		StartCoroutine(Dialog_Role.SwitchStoryMessage (1, DialogDate.GetChapterDialog_End (8)));
		foreach(ParticleSystem ps in FX_Music){
			ParticleSystem.EmissionModule em2 = ps.emission;
			em2.enabled = true;
		}

		//11
		yield return new WaitForSeconds(3.0f);
		StartCoroutine(Dialog_Role.OffMessage());
		SakuraActiveFX1.SetActive(true);
		yield return new WaitForSeconds(1.5f);
		SakuraActiveFX2.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		Sce_SakuraIsland.GetComponent<Renderer>().enabled = true;
		Bottle[0].BottlePic.GetComponent<Renderer>().enabled = false;

		SakuraWaves.transform.parent = Bottle[0].transform.parent.parent;
		foreach(ParticleSystem ps in SakuraWavesFX){
			ps.gameObject.SetActive(false);
		}
		// The final drift runs for 10 s while the camera pans for 8 s. The screen then fades,
		// unused assets are unloaded and memory is collected before the Staff scene loads with
		// this scene recorded as previous.
		iTween.ScaleTo(SakuraWaves.gameObject,new Vector3(0, 0.5f, 1), 0.3f);
		iTween.MoveTo(Bottle[0].gameObject,iTween.Hash("position",MoveTarget,"easetype",iTween.EaseType.easeInOutSine,"time",10));

		//12
		yield return new WaitForSeconds(2.0f);
		iTween.MoveTo(MainCamera,iTween.Hash("position",new Vector3(FloatingIsland.transform.position.x,EndBorderY,MainCamera.transform.position.z),"easetype",iTween.EaseType.easeInOutSine,"time",8));
		yield return new WaitForSeconds(8.0f);
		iTween.CameraFadeTo(1.0f, 0.7f);
		yield return new WaitForSeconds(1.0f);
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
		GameDate.PreviousScene = SceneManager.GetActiveScene().name;
		SceneManager.LoadScene("Staff");
	}

	/// <summary>
	/// Routes the story dialog's close event: 0 continues the current role dialog, 1 advances the
	/// opening story, 2 advances the boss lead-in and 3 does nothing.
	/// </summary>
	void MessageSkip_StoryMessage(int Event){
		switch(Event){
		case 0:
			RoleDialogSystem(DialogId);
			break;
		case 1:
			if(GameDate.chapter == 1){
				StartCoroutine(StartStory_RoleDialog());
			}
			break;
		case 2:
			if(GameDate.chapter == 1){
				StartCoroutine(EndBoss_Chapter1Message());
			}
			break;
		case 3:
			break;
		}
	}
	/// <summary>
	/// Opening story steps 0 to 6, each advanced when its message closes. The step after that
	/// lowers the camera, closes the dialog and SKIP button, and starts UI_In one second later.
	/// </summary>
	IEnumerator StartStory_RoleDialog(){
		switch(StoryId){
		case 0:
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (1, 0, DialogDate.GetChapterDialog_Start (StoryId), 0.6f));
			break;
		case 1:
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (1, 1, DialogDate.GetChapterDialog_Start (StoryId), 0.6f));
			break;
		case 2:
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (1, 0, DialogDate.GetChapterDialog_Start (StoryId), 0.6f));
			break;
		case 3:
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (1, 1, DialogDate.GetChapterDialog_Start (StoryId), 0.6f));
			break;
		case 4:
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (1, 0, DialogDate.GetChapterDialog_Start (StoryId), 0.6f));
			break;
		case 5:
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (1, 1, DialogDate.GetChapterDialog_Start (StoryId), 0.6f));
			break;
		case 6:
			StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (1, 0, DialogDate.GetChapterDialog_Start (StoryId), 0.6f));
			break;
		default:
			iTween.MoveTo(MainCamera,iTween.Hash("y",StartBorderY,"easetype",iTween.EaseType.easeInSine,"time",1));
			StartCoroutine(Dialog_Role.OffMessage());
			UI_SKIP.UIOut();
			yield return new WaitForSeconds(1);
			StartCoroutine(UI_In());
			break;
		}
		StoryId++;
	}
	/// <summary>
	/// Starts from the saved story index and steps past every dialog point the progress has
	/// reached, saving the new index. From index 2 with points up to 3 passed, it returns 3 and
	/// saves 4. Only the last point passed is returned, and −1 means none was reached.
	/// </summary>
	int SetDialog_Chapter(){
		int vStoryCount = -1;
		int vStoryProgress = 0;
		switch (GameDate.chapter) {
		default: 
			vStoryProgress = DialogDate.RoleDialog_Progress1;
			break;
		case 2:
			vStoryProgress = DialogDate.RoleDialog_Progress2;
			break;
		case 3:
			vStoryProgress = DialogDate.RoleDialog_Progress3;
			break;
		}

		bool isSaveData = false;
		while(vStoryProgress <= RoleDialogPos.Length-1){
			if(vStoryProgress == RoleDialogPos.Length-1){
				if(SakuraStartPos.x + ChapterProgress >= RoleDialogPos [vStoryProgress].localPosition.x + EndBottle_OffsetPos){
					vStoryCount = vStoryProgress;
					vStoryProgress++;
					isSaveData = true;
				}else{
					break;
				}
			}else{
				if(SakuraStartPos.x + ChapterProgress >= RoleDialogPos [vStoryProgress].localPosition.x){
					vStoryCount = vStoryProgress;
					vStoryProgress++;
					isSaveData = true;
				}else{
					break;
				}
			}
		}
		if(isSaveData){
			DialogDate.SaveRoleDialog_Progress(vStoryProgress);
		}
		return vStoryCount;
	}

	/// <summary>
	/// Plays one line of map bottle chatter. Each line's fields are a bubble index, a number given
	/// to the bubble and the text. Each bubble's ToComboMessage calls this again. The bubble is
	/// hidden when the next line belongs to another bubble or there is no next line; on the last
	/// line the bubble receives −1 as its id.
	/// </summary>
	void DialogSystem(int vDialogId){
		int DialogCount = 0;
		switch(DialogType){
		default:
			DialogCount = DialogDate.DialogDates_Normal.Count;
			break;
		case 1:
			DialogCount = DialogDate.DialogDates_Tips.Count;
			break;
		case 2:
			DialogCount = DialogDate.DialogDates_Rank.Count;
			break;
		case 3:
			DialogCount = DialogDate.DialogDates_Scene.Count;
			break;
		}

		if(vDialogId >= 0 && vDialogId < DialogCount){
			DialogRound ++;
			List<string> CurrentDate = DialogDate.GetRandomDialogDates (vDialogId, DialogRound, DialogType);
			List<string> NextDate = DialogDate.GetRandomDialogDates (vDialogId, DialogRound + 1, DialogType);
			bool Hide = false;
			if (NextDate == null) {
				vDialogId = -1;
				DialogRound = -1;
				Hide = true;
			} else{
				if (CurrentDate [0] != NextDate [0]) {
					Hide = true;
				}
			}
			StartCoroutine(MapBottleDialog[int.Parse(CurrentDate[0])].ShowMessage(vDialogId,CurrentDate[2],float.Parse(CurrentDate[1]),Hide));
		}else{
			DialogRound = -1;
		}
	}

	/// <summary>
	/// Plays one line of a role dialog. DialogId is stored so the close event can ask for the next
	/// line. With three lines, rounds 0–2 play, and round 2 resets both fields to −1. The next call
	/// then takes the else branch, which closes the dialog and returns to Standby.
	/// </summary>
	private void RoleDialogSystem(int vDialogId){
		DialogId = vDialogId;
		if(vDialogId >= 0 && vDialogId < DialogDate.RoleDialogDates_C1.Count){
			DialogRound ++;
			List<string> CurrentDate = DialogDate.GetRoleDialogDates (vDialogId,DialogRound);
			if((DialogRound + 1) >= DialogDate.RoleDialogDates_C1[vDialogId].Count){
				DialogId = -1;
				DialogRound = -1;
			}

			// The first line opens the dialog; later lines switch its text.
			if (DialogRound == 0) {
				StartCoroutine (Dialog_Role.ShowStoryMessage_ClickClose (0, int.Parse (CurrentDate [0]), CurrentDate [1], 0.5f));
			} else {
				StartCoroutine (Dialog_Role.SwitchStoryMessage_ClickClose (0, int.Parse (CurrentDate [0]), CurrentDate [1], 0.5f));
			}
		}else{
			DialogRound = -1;
			StartCoroutine(Dialog_Role.OffMessage());
			MyProcess = Process.Standby;
			BGUIShow ();
		}
	}

	/// <summary>
	/// Requires at least ten active songs; otherwise every elf is disabled. Elves up to UnlockCount
	/// each draw a random song, which is then removed from the list so no two elves share one. With
	/// vPattern at 2, each gets StageLv 0–1, difficulty 3–4 and TargetType3 goals. The others have
	/// their colliders disabled.
	/// </summary>
	private void EventElfSet(){
		if (GameDate.ActiveSongID.Count >= 10) {
			for (int i = 0; i < EventElfs.Length; i++) {
				if (i <= UnlockCount) {
					EventElfs [i].OnBntMouseDown += OnBntMouseDown_EventElf;
					int RandomValue = UnityEngine.Random.Range (0, GameDate.ActiveSongID.Count);

					int vPattern = 2;
					EventElfs [i].SongID = GameDate.ActiveSongID [RandomValue];
					if(vPattern < 1){
						EventElfs [i].StageLv = 0;
						EventElfs [i].Diff = UnityEngine.Random.Range (2, 5);
						EventElfSet_TargetType1 (EventElfs [i]);
					}else if(vPattern < 2){
						EventElfs [i].StageLv = UnityEngine.Random.Range (0, 2);
						EventElfs [i].Diff = UnityEngine.Random.Range (2, 5);
						EventElfs [i].Diff = Mathf.Clamp (EventElfs [i].Diff - EventElfs [i].StageLv, 1, 4);
						EventElfSet_TargetType2 (EventElfs [i]);
					}else if(vPattern < 3){
						EventElfs [i].StageLv = UnityEngine.Random.Range (0, 2);
						EventElfs [i].Diff = UnityEngine.Random.Range (3, 5);
						EventElfSet_TargetType3 (EventElfs [i]);
					}else if(vPattern < 4){
						EventElfs [i].StageLv = UnityEngine.Random.Range (0, 3);
						EventElfs [i].Diff = UnityEngine.Random.Range (3, 5);
						if(EventElfs [i].StageLv >= 2){
							EventElfs [i].Diff =  Mathf.Clamp (EventElfs [i].Diff - 1, 1, 4);
						}
						EventElfSet_TargetType3 (EventElfs [i]);
					}else{
						EventElfs [i].StageLv = UnityEngine.Random.Range (0, 4);
						switch(EventElfs [i].StageLv){
						case 0:
							EventElfs [i].Diff = 4;
							break;
						case 1:
						case 2:
							EventElfs [i].Diff = UnityEngine.Random.Range (3, 5);
							break;
						case 3:
							EventElfs [i].Diff = UnityEngine.Random.Range (2, 5);
							break;
						}
						EventElfSet_TargetType4 (EventElfs [i]);
					}

					GameDate.ActiveSongID.RemoveAt (RandomValue);
				}else{
					EventElfs [i].GetComponent<Collider> ().enabled = false;
				}
			}
		} else {
			for (int i = 0; i < EventElfs.Length; i++) {
				EventElfs [i].GetComponent<Collider> ().enabled = false;
			}
		}
	}

	/// <summary>
	/// Picks no goal, rank B, rank A, a combo percentage or a perfect percentage. Harder
	/// difficulties get lower percentages. Goals over 10 are then adjusted by song length: +10
	/// under 1.2 minutes and −5 over 2.5 minutes, within 0–100. For difficulty 3, the combo goal is
	/// 30–40, or 40–50 for a one-minute song.
	/// </summary>
	private void EventElfSet_TargetType1(EventElf iEventElf){
		float SongLengthMin = Mathf.Clamp((GameDate.SongDates [iEventElf.SongID].Length / 60.0f), 0.5f, 10.0f);
		int RandomValue = UnityEngine.Random.Range (0, 5);
		switch (iEventElf.Diff){
		case 1:
		default:
			switch(RandomValue){
			case 0:
			default:
				iEventElf.TargetType = GameDate.TargetType.None;
				iEventElf.TargetValue = 0;
				break;
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 2:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 3:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (6, 13) * 5,0,100);
				break;
			case 4:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (10, 17) * 5,0,100);
				break;
			}
			break;
		case 2:
			switch(RandomValue){
			case 0:
			default:
				iEventElf.TargetType = GameDate.TargetType.None;
				iEventElf.TargetValue = 0;
				break;
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 2:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 3:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (6, 11) * 5,0,100);
				break;
			case 4:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (10, 15) * 5,0,100);
				break;
			}
			break;
		case 3:
		case 4:
			switch(RandomValue){
			case 0:
			default:
				iEventElf.TargetType = GameDate.TargetType.None;
				iEventElf.TargetValue = 0;
				break;
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 2:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 3:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (6, 9) * 5,0,100);
				break;
			case 4:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (8, 13) * 5,0,100);
				break;
			}
			break;
		}

		if (SongLengthMin < 1.2f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue + 10,0,100);
		}else if (SongLengthMin > 2.5f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue - 5,0,100);
		}
	}
	/// <summary>
	/// StageLv 0 shifts the roll from 0–5 to 1–6. Length adjustments here also raise any adjusted
	/// goal to at least 30, and songs over 3.5 minutes lose 10.
	/// </summary>
	private void EventElfSet_TargetType2(EventElf iEventElf){
		float SongLengthMin = Mathf.Clamp((GameDate.SongDates [iEventElf.SongID].Length / 60.0f), 0.5f, 10.0f);
		int RandomValue = UnityEngine.Random.Range (0, 6);
		if(iEventElf.StageLv == 0){
			RandomValue ++;
		}
		switch (iEventElf.Diff){
		case 1:
		default:
			switch(RandomValue){
			case 0:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			default:
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 2:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 3:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (8, 15) * 5,0,100);
				break;
			case 4:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (12, 18) * 5,0,100);
				break;
			case 5:
				iEventElf.TargetType = GameDate.TargetType.FullCombo;
				iEventElf.TargetValue = 0;
				break;
			}
			break;
		case 2:
			switch(RandomValue){
			case 0:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			default:
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 2:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 3:
			case 5:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (8, 13) * 5,0,100);
				break;
			case 4:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (12, 17) * 5,0,100);
				break;
			}
			break;
		case 3:
		case 4:
			switch(RandomValue){
			case 0:
				iEventElf.TargetType = GameDate.TargetType.None;
				iEventElf.TargetValue = 0;
				break;
			default:
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 2:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 3:
			case 5:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (7, 11) * 5,0,100);
				break;
			case 4:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (10, 15) * 5,0,100);
				break;
			}
			break;
		}

		if (SongLengthMin < 1.2f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue + 10,30,100);
		}else if (SongLengthMin > 3.5f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue - 10,30,100);
		}else if (SongLengthMin > 2.5f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue - 5,30,100);
		}
	}
	/// <summary>
	/// Used by EventElfSet. At difficulty 3 or 4, StageLv 0 adds 5 to percentage goals. At
	/// difficulty 4, a roll of 2 gives a combo goal of 40–55, or 45–60 at StageLv 0. A three-minute
	/// song then subtracts 5, with the result kept at 30 or above.
	/// </summary>
	private void EventElfSet_TargetType3(EventElf iEventElf){
		float SongLengthMin = Mathf.Clamp((GameDate.SongDates [iEventElf.SongID].Length / 60.0f), 0.5f, 10.0f);
		int RandomValue = UnityEngine.Random.Range (0, 6);
		if(iEventElf.StageLv == 0){
			RandomValue ++;
		}
		switch (iEventElf.Diff){
		case 1:
		default:
			switch(RandomValue){
			case 0:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			default:
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 2:
			case 5:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (14, 19) * 5,0,100);
				break;
			case 3:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (14, 19) * 5,0,100);
				break;
			case 4:
				iEventElf.TargetType = GameDate.TargetType.FullCombo;
				iEventElf.TargetValue = 0;
				break;
			}
			break;
		case 2:
			switch(RandomValue){
			case 0:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			default:
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 2:
			case 5:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (12, 17) * 5,0,100);
				break;
			case 3:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (14, 18) * 5,0,100);
				break;
			case 4:
				iEventElf.TargetType = GameDate.TargetType.FullCombo;
				iEventElf.TargetValue = 0;
				break;
			}
			break;
		case 3:
			switch(RandomValue){
			case 0:
			default:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 1:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 2:
			case 4:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (10, 13) * 5,0,100);
				if(iEventElf.StageLv == 0){
					iEventElf.TargetValue += 5;
				}
				break;
			case 3:
			case 5:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (14, 17) * 5,0,100);
				if(iEventElf.StageLv == 0){
					iEventElf.TargetValue += 5;
				}
				break;
			}
			break;
		case 4:
			switch(RandomValue){
			case 0:
			default:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 1:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 2:
			case 4:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (8, 12) * 5,0,100);
				if(iEventElf.StageLv == 0){
					iEventElf.TargetValue += 5;
				}
				break;
			case 3:
			case 5:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (13, 16) * 5,0,100);
				if(iEventElf.StageLv == 0){
					iEventElf.TargetValue += 5;
				}
				break;
			}
			break;
		}

		if (SongLengthMin < 1.2f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue + 10,30,100);
		}else if (SongLengthMin > 3.5f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue - 10,30,100);
		}else if (SongLengthMin > 2.5f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue - 5,30,100);
		}
	}
	/// <summary>
	/// The roll is 0–4, shifted by 2 at StageLv 0 and by 1 at StageLv 1, so lower stage levels draw
	/// the later, stricter goals more often.
	/// </summary>
	private void EventElfSet_TargetType4(EventElf iEventElf){
		float SongLengthMin = Mathf.Clamp((GameDate.SongDates [iEventElf.SongID].Length / 60.0f), 0.5f, 10.0f);
		int RandomValue = UnityEngine.Random.Range (0, 5);
		if(iEventElf.StageLv == 0){
			RandomValue += 2;
		}
		if(iEventElf.StageLv == 1){
			RandomValue ++;
		}
		switch (iEventElf.Diff){
		case 1:
		default:
			switch(RandomValue){
			case 0:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			default:
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 2:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (15, 19) * 5,0,100);
				if(iEventElf.StageLv == 0){
					iEventElf.TargetValue += 5;
				}
				break;
			case 3:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (15, 19) * 5,0,100);
				break;
			case 4:
				iEventElf.TargetType = GameDate.TargetType.FullCombo;
				iEventElf.TargetValue = 0;
				break;
			case 6:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (17, 20) * 5,0,100);
				break;
			}
			break;
		case 2:
			switch(RandomValue){
			case 0:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			default:
			case 1:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 2:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (12, 17) * 5,0,100);
				if(iEventElf.StageLv <= 0){
					iEventElf.TargetValue += 5;
				}
				break;
			case 3:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (15, 18) * 5,0,100);
				if(iEventElf.StageLv <= 0){
					iEventElf.TargetValue += 5;
				}
				break;
			case 4:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.FullCombo;
				iEventElf.TargetValue = 0;
				break;
			}
			break;
		case 3:
			switch(RandomValue){
			case 0:
			default:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 1:
			case 5:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 2:
			case 4:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (10, 15) * 5,0,100);
				if(iEventElf.StageLv <= 0){
					iEventElf.TargetValue += 5;
				}
				break;
			case 3:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (15, 17) * 5,0,100);
				if(iEventElf.StageLv <= 0){
					iEventElf.TargetValue += 5;
				}
				break;
			}
			break;
		case 4:
			switch(RandomValue){
			case 0:
			default:
				iEventElf.TargetType = GameDate.TargetType.RankB;
				iEventElf.TargetValue = 0;
				break;
			case 1:
			case 5:
				iEventElf.TargetType = GameDate.TargetType.RankA;
				iEventElf.TargetValue = 0;
				break;
			case 2:
			case 4:
				iEventElf.TargetType = GameDate.TargetType.ComboPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (9, 13) * 5,0,100);
				if (iEventElf.StageLv == 0) {
					iEventElf.TargetValue += 10;
				} else if(iEventElf.StageLv == 1){
					iEventElf.TargetValue += 5;
				}
				break;
			case 3:
			case 6:
				iEventElf.TargetType = GameDate.TargetType.PerfectPer;
				iEventElf.TargetValue = Mathf.Clamp(UnityEngine.Random.Range (14, 17) * 5,0,100);
				if(iEventElf.StageLv <= 0){
					iEventElf.TargetValue += 5;
				}
				break;
			}
			break;
		}

		if (SongLengthMin < 1.2f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue + 10,30,100);
		}else if (SongLengthMin > 3.5f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue - 10,30,100);
		}else if (SongLengthMin > 2.5f && iEventElf.TargetValue > 10) {
			iEventElf.TargetValue = Mathf.Clamp(iEventElf.TargetValue - 5,30,100);
		}
	}

	/// <summary>
	/// Picks a random remaining active song without removing it, or basic song 0 when there are
	/// none. Difficulty is 3–4 and one of three goals is chosen, stricter for shorter songs. At
	/// difficulty 3, a 2.5-minute song gets rank S or a combo goal of 70.
	/// </summary>
	private void BossElfSet(){
		float SongLengthMin = 0.0f;
		if(GameDate.ActiveSongID.Count > 0 && GameDate.SongDates.Count > 0){
			BossElf.isBasicSong = false;
			int RandomValue = UnityEngine.Random.Range (0, GameDate.ActiveSongID.Count);
			BossElf.SongID = GameDate.ActiveSongID[RandomValue];
			SongLengthMin = Mathf.Clamp((GameDate.SongDates [BossElf.SongID].Length / 60.0f), 0.5f, 10.0f);
		}else{
			BossElf.isBasicSong = true;
			BossElf.SongID = 0;
			SongLengthMin = Mathf.Clamp((GameDate.BasicSongDates [BossElf.SongID].Length / 60.0f), 0.5f, 10.0f);
		}

		BossElf.StageLv = 0;
		BossElf.Diff = UnityEngine.Random.Range (3, 5);
		int RandomValue2 = 0;
		RandomValue2 = UnityEngine.Random.Range (0, 3);
		switch (BossElf.Diff){
		case 3:
		default:
			switch(RandomValue2){
			case 0:
			default:
				if (SongLengthMin <= 3.0f) {
					BossElf.TargetType = GameDate.TargetType.RankS;
				} else {
					BossElf.TargetType = GameDate.TargetType.RankA;
				}
				BossElf.TargetValue = 0;
				break;
			case 1:
				BossElf.TargetType = GameDate.TargetType.PerfectPer;
				if(SongLengthMin <= 1.0f){
						BossElf.TargetValue = 85;
				}else if(SongLengthMin <= 2.0){
					BossElf.TargetValue = 80;
				}else{
					BossElf.TargetValue = 75;
				}
				break;
			case 2:
				BossElf.TargetType = GameDate.TargetType.ComboPer;
				if(SongLengthMin <= 1.0f){
					BossElf.TargetValue = 90;
				}else if(SongLengthMin <= 1.5){
					BossElf.TargetValue = 85;
				}else if(SongLengthMin <= 2.0){
					BossElf.TargetValue = 80;
				}else{
					BossElf.TargetValue = 70;
				}
				break;
			}
			break;
		case 4:
			switch(RandomValue2){
			case 0:
			default:
				if (SongLengthMin <= 1.5f) {
					BossElf.TargetType = GameDate.TargetType.RankS;
				} else {
					BossElf.TargetType = GameDate.TargetType.RankA;
				}
				BossElf.TargetValue = 0;
				break;
			case 1:
				BossElf.TargetType = GameDate.TargetType.PerfectPer;
				if(SongLengthMin <= 1.0f){
					BossElf.TargetValue = 80;
				}else if(SongLengthMin <= 2.0){
					BossElf.TargetValue = 75;
				}else{
					BossElf.TargetValue = 70;
				}
				break;
			case 2:
				BossElf.TargetType = GameDate.TargetType.ComboPer;
				if(SongLengthMin <= 1.0f){
					BossElf.TargetValue = 85;
				}else if(SongLengthMin <= 1.5){
					BossElf.TargetValue = 80;
				}else if(SongLengthMin <= 2.0){
					BossElf.TargetValue = 70;
				}else{
					BossElf.TargetValue = 65;
				}
				break;
			}
			break;
		}
	}
	/// <summary>
	/// Fades the title in by 0.02 per frame, about 50 frames, holds it for ShowTime seconds, then
	/// fades it out the same way and hides it.
	/// </summary>
	private IEnumerator ShowIslandTitle(string TitleText,float ShowTime){
		IslandTitle.gameObject.SetActive (true);
		IslandTitleText.text = TitleText;
		IslandTitle.alpha = 0.0f;
		for(;;){
			if(IslandTitle.alpha >= 1.0f){
				break;
			}
			IslandTitle.alpha += 0.02f;
			yield return new WaitForEndOfFrame ();
		}

		yield return new WaitForSeconds(ShowTime);

		for(;;){
			if(IslandTitle.alpha <= 0.0f){
				break;
			}
			IslandTitle.alpha -= 0.02f;
			yield return new WaitForEndOfFrame ();
		}
		IslandTitle.gameObject.SetActive (false);
	}

	/// <summary>
	/// Replaces the clip on the shared source instead of layering sounds, so only one effect plays
	/// at a time.
	/// </summary>
	void SEPlayOneShot(AudioClip SEClip){
		SEPlayer.clip = SEClip;
		SEPlayer.Play ();
	}

	/// <summary>
	/// Activates the menu, both bars and the counters, then schedules SceneSwitchSet for 0.5 s
	/// later, when the jump buttons appear.
	/// </summary>
	private void BGUIShow(){
		UI_Menu.gameObject.SetActive(true);
		UI_Top.SetActive(true);
		UI_Gem.transform.parent.gameObject.SetActive(true);
		UI_Crystal.transform.parent.gameObject.SetActive(true);
		UI_Slot_G.transform.parent.gameObject.SetActive(true);

		UI_BelowShow = true;
		UI_Below.SetActive(true);

		Invoke("SceneSwitchSet",0.5f);
	}
	/// <summary>
	/// Slides the top bar 8 units beyond its shown position and the jump buttons to their hidden
	/// position. The bottom bar stays where it is.
	/// </summary>
	private void BGUIOut(){
		if(UI_TopShow){
			UI_TopShow = false;
			iTween.MoveTo(UI_Top,iTween.Hash("position",UI_Top.GetComponent<Tool_iTweenSet>().To_Move + new Vector3(0, 8.0f, 0),"easetype",iTween.EaseType.easeInOutSine,"time",0.4f,"islocal",true));
		}
		UI_SceneSwitch.MoveTo (UI_SceneSwitch.Form_Move, 0.4f);
	}

	/// <summary>
	/// Slides the bottom bar in only if it is hidden, and always returns the jump buttons to view.
	/// </summary>
	private void BGUI_BelowIn(){
		if(!UI_BelowShow){
			UI_BelowShow = true;
			UI_Below.GetComponent<Tool_iTweenSet>().MoveSet();
		}
		UI_SceneSwitch.MoveTo (UI_SceneSwitch.To_Move, 0.4f);
	}
	private void BGUI_BelowOut(){
		if(UI_BelowShow){
			UI_BelowShow = false;
			iTween.MoveTo(UI_Below,iTween.Hash("position",UI_Below.GetComponent<Tool_iTweenSet>().To_Move - new Vector3(0, 8.0f, 0),"easetype",iTween.EaseType.easeInOutSine,"time",0.4f,"islocal",true));
		}
	}

	private void BGUI_TopIn(){
		if(!UI_TopShow){
			UI_TopShow = true;
			UI_Top.GetComponent<Tool_iTweenSet>().MoveSet();
		}
	}
	private void BGUI_TopOut(){
		if(UI_TopShow){
			UI_TopShow = false;
			iTween.MoveTo(UI_Top,iTween.Hash("position",UI_Top.GetComponent<Tool_iTweenSet>().To_Move + new Vector3(0, 8.0f, 0),"easetype",iTween.EaseType.easeInOutSine,"time",0.4f,"islocal",true));
		}
	}

	/// <summary>
	/// Blocks input by holding wait for WaitTime seconds, then sets the target state; handlers
	/// expecting any other state do nothing meanwhile.
	/// </summary>
	IEnumerator Wait_ToProcess(Process ToProcess,float WaitTime){
		MyProcess = Process.wait;
		yield return new WaitForSeconds(WaitTime);
		MyProcess = ToProcess;
	}
	/// <summary>
	/// Same as the other overload, then calls the named method on this component, for example
	/// ControlInitial.
	/// </summary>
	IEnumerator Wait_ToProcess(Process ToProcess,float WaitTime,string oncomplete){
		MyProcess = Process.wait;
		yield return new WaitForSeconds(WaitTime);
		MyProcess = ToProcess;
		Invoke(oncomplete,0);
	}
	/// <summary>
	/// States stored in MyProcess. Ready lasts until the opening story ends, Move while the marker
	/// travels, Standby while the map is free to use, and wait during any animation that must not
	/// be interrupted.
	/// </summary>
	public enum Process{
		Ready = 0,
		Move = 1,
		Standby = 2,
		BottleInfo = 3,
		isLoading = 4,
		wait = 5,
		StartStory = 6,
		EndStory = 7,
		ReadyStart = 8,
		Event = 9,
		ReadyStartEvent = 10,
		SceneSwitch = 11,
		GameSet = 12
	}
}
