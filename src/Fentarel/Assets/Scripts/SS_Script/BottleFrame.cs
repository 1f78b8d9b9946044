/*
 * Drives a per-bottle info panel: OpenInfoFrame slides the stage's character in from its bottle,
 * fills the stats page from PlayerResultDate for the current chapter and stage, lays out the
 * challenge list and shows the icon row. StatsShowSet switches between three stats pages and
 * enlarges the matching icon. CloseInfoFrame either backs out of a page or closes the whole frame.
 * While the third page is open, ChallengePageControl scrolls the challenge list by touch or mouse
 * with flick inertia. GameDate.Stage indexes every per-bottle array here, so each must hold an
 * entry for every stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BottleFrameObj : MonoBehaviour
{
	/// <summary>
	/// Picks the title texture and description text of the current stage's bottle; both arrays are
	/// indexed by GameDate.Stage.
	/// </summary>
	void BottleInfo1_DescriptionSet () {
		BottleTitle.GetComponent<Renderer>().material.mainTexture = BottleTitleTexture[GameDate.Stage];
		Description.text = Bottle[GameDate.Stage].BottleDescription;
	}

	/// <summary>
	/// True while one of the three stats pages is open; CloseInfoFrame uses it to choose between
	/// closing that page and closing the whole frame.
	/// </summary>
	public bool ShowStats;
	/// <summary>
	/// Current page number: 0 for none, 1 to 3 for the stats pages. StatsShowSet reads it to shrink
	/// the previously enlarged icon before storing the new page.
	/// </summary>
	public int ShowBottleInfo;

	public Camera MainCamera;

	/// <summary>
	/// Scene bottles, one per stage; their world positions are where the character slides from and
	/// back to.
	/// </summary>
	public BottleObj[] Bottle;

	//-UI--↓-------------------------------

	public GameObject IconFrame;	

	public UIBtn InfoIcon_BottleLv;
	public Tool_iTweenSet InfoIcon_BottleLvBG;
	public GameObject BottleLv;

	public UIBtn InfoIcon_Bottle;	
	public UIBtn InfoIcon_TotalScore;
	public UIBtn InfoIcon_Challenge;
	public UIBtn InfoIcon_Back;

	public GameObject Role;
		public UIBtn RoleFrame_OK;
		public GameObject[] Roles;

	public GameObject InfoFrame;
		public GameObject StatsInfo1;
		public GameObject StatsInfo2;
		public GameObject StatsInfo3;
		public GameObject Info1_BottleIcon;
		public Texture2D[] BottleLvTexture;
		public UIBtn InfoFrame_OK;
		public UIBtn InfoFrame_Cancel;
			public GameObject BottleTitle;
			public Texture2D[] BottleTitleTexture;
			public Text Description;
			public GameObject[] Info1_Bottle;
			public GameObject[] Info1_BottleElf;
			public UIBtn BottleFrameDialogBnt;
			public Dialog_Mini BottleFrameDialog;
			public UINumber AveComplete_int;
			public UINumber AveComplete_dec;
			public UINumber MaxCombo;
			public UINumber TotalScore;
			public UINumber[]  Cleared_Number;
			public UINumber[]  SRank_Number;

			public Text BottleLvText;
			public Image TotalScoreBar;

			public Text BonusTitle;
			public Text TargetTitle;

			public GameObject ChallengeItems;
			public GameObject ChallengeItem;
			/// <summary>
			/// Filled by ChallengeItemObjInitial with one instantiated row per challenge, in Id
			/// order.
			/// </summary>
			ChallengeItemObj[] ChallengeItemObjs;
			public Sprite[] BonusTypeSprite;

	//-stats-↓------------------------------

			private float AveComplete_Vaule;
			private float AveLevel_Vaule;
			private int MaxCombo_Vaule;
			private int ChallengeCleared_Vaule;
			private int TotalScore_Vaule;
			private int Cleared;
			private int Cleared_E;
			private int Cleared_N;
			private int Cleared_H;
			private int Cleared_M;
			private int SRank;
			private int SRank_E;
			private int SRank_N;
			private int SRank_H;
			private int SRank_M;

			/// <summary>
			/// Song count used as the denominator of the clear and S-rank totals; StatsSet
			/// recomputes it on each opening, since unlocks can change it after this initializer
			/// runs.
			/// </summary>
			private int vSongCount = BasicSongLibrary.UnlockTotal + GameDate.SongCount;

  //-ScrollControl-↓-------------------------

			private float ChallengeItemHeight = 10;
			/// <summary>
			/// Visible height of the challenge list; rows beyond it (four rows at 10 units each)
			/// need scrolling.
			/// </summary>
			private float ViewHeight = 40;
			/// <summary>
			/// Furthest the list may scroll up, which is the rows' total height minus the view
			/// height, never below 0.
			/// </summary>
			private float ListHeight;
			/// <summary>
			/// Rows shown during the current opening, counting only challenges whose Lv is at least
			/// 1.
			/// </summary>
			private int  ChallengeItemCount;
			private float StartPoint;
			/// <summary>
			/// The last three pointer heights, newest first; SlidePoint[2] holds the height from
			/// three moves earlier and is used to measure flick speed on release.
			/// </summary>
			private float[] SlidePoint = new float[3];
			/// <summary>
			/// True after release while the list eases toward ScrollTargetPos; any new press or
			/// drag clears it.
			/// </summary>
			private bool inertia;
			/// <summary>
			/// Converts pointer movement in pixels to list movement in local units.
			/// </summary>
			private float ScrollSpeed = 0.1f;
			/// <summary>
			/// Fraction of the remaining distance covered on each easing step.
			/// </summary>
			private float MoveEasing = 0.1f;
			private float inertiaSpeed = 5;
			/// <summary>
			/// Minimum pixel movement over the last three moves that counts as a flick and not a
			/// plain release.
			/// </summary>
			private float inertiaOnLimit = 12;
			private float ScrollTargetPos;
			/// <summary>
			/// Distance from either end of the list at which inertia stops, so the edge bounce can
			/// take over.
			/// </summary>
			private float ScrollTargetLimit = 2;

	/// <summary>
	/// Subscribes the character-dialog button, sets the localized titles, builds the challenge rows
	/// and hides the panel, in that order, before the frame is ever opened.
	/// </summary>
	void Start () {	
		BottleFrameDialogBnt.OnBntMouseDown += new UIBtn.OnBtnEvent( OnBntMouseDown_BottleDialog);
		
		LanguageSet();
		ChallengeItemObjInitial();
		UIInitial();		
	
	}

	void LanguageSet(){

		switch (GameDate.Language) {
			// Korean shares the default branch, so it and any unlisted language get the English
			// titles.
			case SystemLanguage.Korean:default:
			TargetTitle.text = "Goal";
			BonusTitle.text = "Bonus";
			break;					
			case SystemLanguage.ChineseTraditional:case SystemLanguage.Chinese:
			TargetTitle.text = "目標";
			BonusTitle.text = "獎勵";
			break;
			case SystemLanguage.ChineseSimplified:
			TargetTitle.text = "目标";
			BonusTitle.text = "奖励";
			break;
			case SystemLanguage.Japanese:
			TargetTitle.text = "目標";
			BonusTitle.text = "報酬";		
			break;
		}
	}
	
	/// <summary>
	/// Fits the layout to the screen aspect ratio and then hides the character, the frame and the
	/// whole icon row until OpenInfoFrame.
	/// </summary>
	void UIInitial(){

		float ScrollSize = (float)Screen.width/(float)Screen.height;
		// Scales the adjustment by how far the aspect falls below 16:9: 4:3 (1.333) gives
		// (1.778-1.333)/0.444 = 1.0, so the icons move down 15 units and the frame grows by 0.3;
		// 16:10 gives 0.4, so down 5.6 and +0.12.
		float ScrollRatioFix = (1.7777778f-ScrollSize)/0.44444445f;
		
		// Above 1.8078 the factor is negative, so the same formula moves the icons up and shrinks
		// the frame; at aspect 2.0 it is -0.5, giving up 7 units and -0.15 scale.
		if(ScrollSize >= 1.8077778f)
			{
				IconFrame.transform.localPosition -= new Vector3(0, 14, 0)*ScrollRatioFix;
				InfoFrame.transform.localScale += new Vector3(0.3f, 0.3f, 0.0f)*ScrollRatioFix;
			}else if(ScrollSize >= 1.7577778f)	//16:9
			{
			}else if(ScrollSize >= 1.58f)		//16:10
			{
				IconFrame.transform.localPosition -= new Vector3(0, 14, 0)*ScrollRatioFix;
				InfoFrame.transform.localScale += new Vector3(0.3f, 0.3f, 0.0f)*ScrollRatioFix;
			}else if(ScrollSize >= 1.48f)			//3:2
			{
				
				IconFrame.transform.localPosition -= new Vector3(0, 14, 0)*ScrollRatioFix;
				InfoFrame.transform.localScale += new Vector3(0.3f, 0.3f, 0.0f)*ScrollRatioFix;
			}else
			{
				IconFrame.transform.localPosition -= new Vector3(0, 15, 0)*ScrollRatioFix;
				InfoFrame.transform.localScale += new Vector3(0.3f, 0.3f, 0.0f)*ScrollRatioFix;
			}
		
		Role.SetActive(false);
		
		InfoFrame.SetActive(false);
		InfoIcon_BottleLv.transform.parent.gameObject.SetActive(false);
		InfoIcon_Bottle.transform.parent.gameObject.SetActive(false);
		InfoIcon_TotalScore.transform.parent.gameObject.SetActive(false);
		InfoIcon_Challenge.transform.parent.gameObject.SetActive(false);
		InfoIcon_Back.transform.parent.gameObject.SetActive(false);
		
	}
	
	/// <summary>
	/// Switches the current stage's character and the three stats pages on and then straight back
	/// off, ending with all of them hidden.
	/// </summary>
	void RoleInfoActiveInit(){
		for(int i=0;i<Roles.Length;i++){
			Roles[GameDate.Stage].SetActive(true);
		}
		
		
		for(int i=0;i<Roles.Length;i++){
			Roles[GameDate.Stage].SetActive(false);
		}
		
		StatsInfo1.SetActive(true);
		StatsInfo2.SetActive(true);
		StatsInfo3.SetActive(true);
		
		StatsInfo1.SetActive(false);
		StatsInfo2.SetActive(false);
		StatsInfo3.SetActive(false);
	}

	/// <summary>
	/// Resets the page state, refreshes challenge data and slides the character in, then fills the
	/// description, demo bottle, dialog anchor, stats and challenge rows before showing the icon
	/// row.
	/// </summary>
	public void OpenInfoFrame(){
		ShowStats = false;
		ShowBottleInfo = 0;


		// Challenge data is refreshed first, so the Lv and Bonus read by ChallengeItemUISet below
		// reflect current progress.
		ChallengeDate.AllChallengeDateSet();

		Roles[GameDate.Stage].SetActive(true);

		Role.transform.localPosition = new Vector3(0, 0, 0);
		Role.SetActive(true);
		// The start point is the bottle's x relative to the camera together with its y, so the
		// character appears to come out of the bottle on screen.
		Vector3 RoleFrom = new Vector3(Bottle[GameDate.Stage].transform.position.x - MainCamera.transform.position.x, Bottle[GameDate.Stage].transform.position.y, Role.transform.position.z);
		iTween.MoveFrom(Role, iTween.Hash("position",RoleFrom,"easetype", iTween.EaseType.easeInOutSine,"time",0.3f));
		
		StatsShowSet(ShowBottleInfo);
		BottleInfo1_DescriptionSet();
		DemoBottleSet();
			// Re-parents the dialog under this stage's elf so it follows that character.
			BottleFrameDialog.transform.parent = Info1_BottleElf[GameDate.Stage].transform;
			BottleFrameDialog.transform.localPosition = new Vector3(0, 0, 0);
		StatsSet();

		// Puts the list back at the top and re-stacks only the unlocked rows, so hidden challenges
		// leave no gaps.
		ChallengeItems.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
		ChallengeItemCount = 0;
		for(int i=0; i<ChallengeItemObjs.Length; i++){
			ChallengeItemUISet(ChallengeItemObjs[i]);

			if(ChallengeItemObjs[i].Lv>=1){
				ChallengeItemObjs[i].gameObject.SetActive(true);
				// Rows stack downward from 19.5 in steps of ChallengeItemHeight: the third visible
				// row sits at 19.5 - 20 = -0.5.
				ChallengeItemObjs[i].GetComponent<RectTransform>().localPosition = new Vector3(0, 19.5f-ChallengeItemHeight*ChallengeItemCount, 0);
				ChallengeItemCount ++ ;
			}else{
				ChallengeItemObjs[i].gameObject.SetActive(false);
			}
		}

		// Mathf.Clamp returns the minimum when the value is below it, so 3 rows give 30-40 = -10
		// and a limit of 0, while 6 rows give 20.
		ListHeight = Mathf.Clamp(ChallengeItemHeight*ChallengeItemCount-ViewHeight, 0, ChallengeItemHeight*ChallengeItemCount-ViewHeight);
		
		inertia = false;
		ScrollTargetPos = 0;
			
		BottleIconUISet();		
		IconRowShow();
	}

	/// <summary>
	/// Coroutine with two exits. With a stats page open it shrinks that page's icon, hides the
	/// pages, fades the OK button and after 0.3 s hides the frame. Otherwise it fades the icon row,
	/// closes any open dialog and sends the character back into the bottle, deactivating it after
	/// 0.5 s.
	/// </summary>
	public IEnumerator CloseInfoFrame(){
		
		if(ShowStats){
			switch (ShowBottleInfo) {
				case 1:
					iTween.ScaleTo(InfoIcon_Bottle.transform.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
					break;
				case 2:
					iTween.ScaleTo(InfoIcon_TotalScore.transform.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
					break;
				case 3:
					iTween.ScaleTo(InfoIcon_Challenge.transform.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
					break;
			}
			ShowBottleInfo = 0;
			StatsInfo1.SetActive(false);
			StatsInfo2.SetActive(false);
			StatsInfo3.SetActive(false);
			
			
			InfoFrame_OK.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh,new Color(0,0,0,0),0.3f);
			
			ShowStats = false;
			
			// Waits for the OK fade to finish before deactivating the frame that holds it.
			yield return new WaitForSeconds(0.3f);
			
			InfoFrame.SetActive(false);
		}else{
			
			// Started by name, so the name must match the coroutine method IconRowClose.
			StartCoroutine("IconRowClose");
			
			if(BottleFrameDialog.MyStatus == Dialog_Mini.Status.Show){
				StartCoroutine(BottleFrameDialog.OffMessage());
			}
			
			Role.GetComponent<Tool_iTweenSet>().ScaleTo (false, new Vector3(0, 0, 1), 0.5f);

			// Same target as the opening slide, so the character shrinks back into its own bottle.
			Vector3 MoveToPos = new Vector3(Bottle[GameDate.Stage].transform.position.x - MainCamera.transform.position.x, Bottle[GameDate.Stage].transform.position.y, Role.transform.position.z);
			iTween.MoveTo(Role, iTween.Hash("position",MoveToPos,"easetype", iTween.EaseType.easeInOutSine,"time",0.5f));
		
			yield return new WaitForSeconds(0.5f);
		
			Role.SetActive(false);
			Roles[GameDate.Stage].SetActive(false);
			Role.transform.localPosition = new Vector3(0, 0, 0);
		}
	}	
	
	/// <summary>
	/// Page 0 hides all pages and the OK button. Pages 1 to 3 shrink the previous page's icon,
	/// enlarge the new one to 1.2, show only that page and open the frame if it was closed.
	/// ShowBottleInfo is updated at the end, so the inner switches still see the old page.
	/// </summary>
	public void StatsShowSet(int InfoPage){
		switch (InfoPage) {
		case 0:
			StatsInfo1.SetActive(false);
			StatsInfo2.SetActive(false);
			StatsInfo3.SetActive(false);
			if(ShowStats){
				
				InfoFrame_OK.gameObject.SetActive(false);
				ShowStats = false;
			}

			break;
		//-----------------------------------------	
		case 1:
			// Reselecting the page already shown leaves its icon untouched at 1.2.
			switch (ShowBottleInfo) {
				case 1:
					break;
				case 2:
					iTween.ScaleTo(InfoIcon_TotalScore.transform.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
					break;
				case 3:
					iTween.ScaleTo(InfoIcon_Challenge.transform.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
					break;
			}
			iTween.ScaleTo(InfoIcon_Bottle.transform.parent.gameObject, new Vector3(1.2f, 1.2f, 1), 0.3f);

			StatsInfo1.SetActive(true);
			StatsInfo2.SetActive(false);
			StatsInfo3.SetActive(false);
			
			if(!ShowStats){
				InfoFrame.SetActive(true);
				InfoFrame_OK.gameObject.SetActive(true);
				ShowStats = true;
			}
			break;
		//------------------------------------------	
		case 2:
			switch (ShowBottleInfo) {
				case 1:
					iTween.ScaleTo(InfoIcon_Bottle.transform.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
					break;
				case 2:
					break;
				case 3:
					iTween.ScaleTo(InfoIcon_Challenge.transform.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
					break;
			}
			iTween.ScaleTo(InfoIcon_TotalScore.transform.parent.gameObject, new Vector3(1.2f, 1.2f, 1), 0.3f);
			
			StatsInfo1.SetActive(false);
			StatsInfo2.SetActive(true);
			StatsInfo3.SetActive(false);
			
			if(!ShowStats){
				InfoFrame.SetActive(true);
				InfoFrame_OK.gameObject.SetActive(true);
				ShowStats = true;

				// Opening the frame directly on this page also cancels any leftover scroll easing.
				inertia = false;
				ScrollTargetPos = 0;
			}
			break;
		//-------------------------------------------
		case 3:
			
			switch (ShowBottleInfo) {
				case 1:
					iTween.ScaleTo(InfoIcon_Bottle.transform.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
					break;
				case 2:
					iTween.ScaleTo(InfoIcon_TotalScore.transform.parent.gameObject, new Vector3(1, 1, 1), 0.3f);
					break;
				case 3:
					break;
			}
			iTween.ScaleTo(InfoIcon_Challenge.transform.parent.gameObject, new Vector3(1.2f, 1.2f, 1), 0.3f);
			
			StatsInfo1.SetActive(false);
			StatsInfo2.SetActive(false);
			StatsInfo3.SetActive(true);
			
			if(!ShowStats){
				InfoFrame.SetActive(true);
				InfoFrame_OK.gameObject.SetActive(true);			
				ShowStats = true;
			}

				
			break;			
		}	
		ShowBottleInfo = InfoPage;
	}		
	
	
	/// <summary>
	/// Index 0 of the bottle's icon textures goes to the stats page and index 3 to the bottle-level
	/// icon.
	/// </summary>
	public void BottleIconUISet(){
		BottleObj ThisBottle = Bottle[GameDate.Stage];
		Info1_BottleIcon.GetComponent<Renderer>().material.mainTexture = ThisBottle.BottleIconTexture[0];
		InfoIcon_BottleLv.GetComponent<Renderer>().material.mainTexture = ThisBottle.BottleIconTexture[3];		
	}
	
	/// <summary>
	/// Hides every demo bottle first, so only the current stage's bottle shows after any earlier
	/// opening.
	/// </summary>
	void DemoBottleSet(){
		for(int i=0; i<Info1_Bottle.Length; i++){
			Info1_Bottle[i].SetActive(false);
		}
		Info1_Bottle[GameDate.Stage].SetActive(true);
	}

	/// <summary>
	/// Toggles the character's speech bubble: a click while it shows hides it, and a click while it
	/// is closed shows a random line.
	/// </summary>
	void OnBntMouseDown_BottleDialog(int index, GameObject bnt){	
		
		if(BottleFrameDialog.MyStatus==Dialog_Mini.Status.Show){
			StartCoroutine(BottleFrameDialog.OffMessage());
		}else{
			// Stage is bounds-checked against the dialog table, and only the Close status may open
			// it, so a click during a transition does nothing.
			if (GameDate.Stage>=0 &&GameDate.Stage<DialogDate.BottleDialogDates.Count &&BottleFrameDialog.MyStatus ==Dialog_Mini.Status.Close) {
				// Random.Range with int arguments excludes the upper bound, so one of entries 0 to
				// 3 is picked; element 1 of the returned list is the text shown.
				List<string> TargtMessage = DialogDate.GetBottleDialogDates(GameDate.Stage,Random.Range(0,4));
				StartCoroutine(BottleFrameDialog.ShowMessage_ClickClose(TargtMessage[1],0.5f));
			}
		}
	}

	/// <summary>
	/// Copies this stage's results from the chapter's arrays into the fields and writes them to the
	/// number displays. A chapter other than 1 to 3 matches no case, so the values from the last
	/// opening remain.
	/// </summary>
	void StatsSet(){

		vSongCount = BasicSongLibrary.UnlockTotal + GameDate.SongCount;

		switch (GameDate.chapter)
		{
			case 1:
				Cleared = PlayerResultDate.chapter1_Cleared[GameDate.Stage];
				Cleared_E = PlayerResultDate.chapter1_Cleared_E[GameDate.Stage];
				Cleared_N = PlayerResultDate.chapter1_Cleared_N[GameDate.Stage];
				Cleared_H = PlayerResultDate.chapter1_Cleared_H[GameDate.Stage];
				Cleared_M = PlayerResultDate.chapter1_Cleared_M[GameDate.Stage];
				SRank = PlayerResultDate.chapter1_SRANK[GameDate.Stage];
				SRank_E = PlayerResultDate.chapter1_SRANK_E[GameDate.Stage];
				SRank_N = PlayerResultDate.chapter1_SRANK_N[GameDate.Stage];
				SRank_H = PlayerResultDate.chapter1_SRANK_H[GameDate.Stage];
				SRank_M = PlayerResultDate.chapter1_SRANK_M[GameDate.Stage];	
				AveComplete_Vaule = PlayerResultDate.chapter1_AveComplete[GameDate.Stage];
				MaxCombo_Vaule = PlayerResultDate.chapter1_MaxCombo[GameDate.Stage];
				break;
			case 2:
				Cleared = PlayerResultDate.chapter2_Cleared[GameDate.Stage];
				Cleared_E = PlayerResultDate.chapter2_Cleared_E[GameDate.Stage];
				Cleared_N = PlayerResultDate.chapter2_Cleared_N[GameDate.Stage];
				Cleared_H = PlayerResultDate.chapter2_Cleared_H[GameDate.Stage];
				Cleared_M = PlayerResultDate.chapter2_Cleared_M[GameDate.Stage];
				SRank = PlayerResultDate.chapter2_SRANK[GameDate.Stage];
				SRank_E = PlayerResultDate.chapter2_SRANK_E[GameDate.Stage];
				SRank_N = PlayerResultDate.chapter2_SRANK_N[GameDate.Stage];
				SRank_H = PlayerResultDate.chapter2_SRANK_H[GameDate.Stage];
				SRank_M = PlayerResultDate.chapter2_SRANK_M[GameDate.Stage];	
				AveComplete_Vaule = PlayerResultDate.chapter2_AveComplete[GameDate.Stage];
				MaxCombo_Vaule = PlayerResultDate.chapter2_MaxCombo[GameDate.Stage];
				break;
			case 3:
				Cleared = PlayerResultDate.chapter3_Cleared[GameDate.Stage];
				Cleared_E = PlayerResultDate.chapter3_Cleared_E[GameDate.Stage];
				Cleared_N = PlayerResultDate.chapter3_Cleared_N[GameDate.Stage];
				Cleared_H = PlayerResultDate.chapter3_Cleared_H[GameDate.Stage];
				Cleared_M = PlayerResultDate.chapter3_Cleared_M[GameDate.Stage];
				SRank = PlayerResultDate.chapter3_SRANK[GameDate.Stage];
				SRank_E = PlayerResultDate.chapter3_SRANK_E[GameDate.Stage];
				SRank_N = PlayerResultDate.chapter3_SRANK_N[GameDate.Stage];
				SRank_H = PlayerResultDate.chapter3_SRANK_H[GameDate.Stage];
				SRank_M = PlayerResultDate.chapter3_SRANK_M[GameDate.Stage];		
				AveComplete_Vaule = PlayerResultDate.chapter3_AveComplete[GameDate.Stage];
				MaxCombo_Vaule = PlayerResultDate.chapter3_MaxCombo[GameDate.Stage];
				break;
		}
		UISet_AveComplete(AveComplete_Vaule);
		MaxCombo.SetNumber(MaxCombo_Vaule.ToString("000"));
		// The total is shown out of four times the song count, one per difficulty counted below;
		// with 12 songs and 30 clears it reads "30/48".
		Cleared_Number[0].SetNumber(Cleared.ToString("00")+"/"+(vSongCount*4).ToString("00"));
		Cleared_Number[1].SetNumber(Cleared_E.ToString("00"));
		Cleared_Number[2].SetNumber(Cleared_N.ToString("00"));
		Cleared_Number[3].SetNumber(Cleared_H.ToString("00"));
		Cleared_Number[4].SetNumber(Cleared_M.ToString("00"));
		SRank_Number[0].SetNumber(SRank.ToString("00")+"/"+((vSongCount)*4).ToString("00"));
		SRank_Number[1].SetNumber(SRank_E.ToString("00"));
		SRank_Number[2].SetNumber(SRank_N.ToString("00"));
		SRank_Number[3].SetNumber(SRank_H.ToString("00"));
		SRank_Number[4].SetNumber(SRank_M.ToString("00"));
		TotalScore.transform.parent.gameObject.SetActive(false);
	}

//--ChallengePageControl--↓---------------------------

	public void ChallengePageControl(){

		// Scrolling runs only while the challenge page (3) is open. The easing advances one step
		// per call, so the caller must call this repeatedly, such as once per frame.
		if(ShowStats && ShowBottleInfo==3){
			
			switch (Application.platform) {
				case RuntimePlatform.Android:
				case RuntimePlatform.IPhonePlayer:
				ChallengePage_TouchControl();
				break;
			default:
				ChallengePage_MouseControl();
				break;
			}
		}

	}

	/// <summary>
	/// Follows only the first touch. A press records its height, a drag moves the list by the
	/// change since the last sample and shifts the history, and a release sets an inertia target.
	/// With no touch, the list eases toward that target or back inside the 0 to ListHeight range.
	/// </summary>
	private void ChallengePage_TouchControl(){
		
		if(Input.touchCount > 0){
			
			// Seeds all three history slots with the press height, so an immediate release
			// measures a speed of 0.
			if (Input.GetTouch(0).phase == TouchPhase.Began){
				inertia = false;
				
				StartPoint = Input.GetTouch(0).position.y;
				SlidePoint[0] = StartPoint;
				SlidePoint[1] = SlidePoint[0];
				SlidePoint[2] = SlidePoint[1];
			}else	
				if (Input.GetTouch(0).phase == TouchPhase.Ended){
				// Speed is taken across the three newest samples, not one frame, to smooth the
				// flick.
				float vFlickSpeed = Input.GetTouch(0).position.y - SlidePoint[2];
				if(Mathf.Abs(vFlickSpeed)>inertiaOnLimit){
					// A flick multiplies its pixel distance by 0.1 × 5: a 40-pixel flick sets the
					// target 20 units further along.
					ScrollTargetPos = ChallengeItems.transform.localPosition.y + (Input.GetTouch(0).position.y - SlidePoint[2])*ScrollSpeed*inertiaSpeed;
				}else{
					ScrollTargetPos = ChallengeItems.transform.localPosition.y;
				}
				
				inertia = true;
			}else	
				if (Input.GetTouch(0).phase == TouchPhase.Moved||Input.GetTouch(0).phase == TouchPhase.Stationary){
				
				// A drag arriving while inertia is running starts a fresh stroke here and does not
				// move the list this call, so the list does not jump.
				if(inertia){
					
					inertia = false;
					
					StartPoint = Input.GetTouch(0).position.y;
					SlidePoint[0] = StartPoint;
					SlidePoint[1] = SlidePoint[0];
					SlidePoint[2] = SlidePoint[1];
				}else{
					ChallengeItems.transform.Translate(new Vector3(0,(Input.GetTouch(0).position.y - StartPoint)*ScrollSpeed,0));
					
					SlidePoint[2] = SlidePoint[1];
					SlidePoint[1] = SlidePoint[0];
					SlidePoint[0] = StartPoint;
					StartPoint = Input.GetTouch(0).position.y;
				}
			}
		}else{
			
			if(inertia){
				ChallengeItems.transform.localPosition = new Vector3(ChallengeItems.transform.localPosition.x, Mathf.Lerp(ChallengeItems.transform.localPosition.y, ScrollTargetPos, MoveEasing), ChallengeItems.transform.localPosition.z);
				
				
				// Inertia stops within 2 units of either end, handing control to the edge easing
				// below.
				if(ChallengeItems.transform.localPosition.y < ScrollTargetLimit){
					inertia = false;
				}else if(ChallengeItems.transform.localPosition.y > ListHeight-ScrollTargetLimit){
					inertia = false;
				}
			}else if(ChallengeItems.transform.localPosition.y < 0){
				// Overscroll past the top eases back toward 0.5, just inside the range, so after
				// settling the list is no longer below 0.
				ChallengeItems.transform.localPosition = new Vector3(ChallengeItems.transform.localPosition.x, Mathf.Lerp(ChallengeItems.transform.localPosition.y, 0.5f, MoveEasing), ChallengeItems.transform.localPosition.z);
			}else if(ChallengeItems.transform.localPosition.y > ListHeight){
				ChallengeItems.transform.localPosition = new Vector3(ChallengeItems.transform.localPosition.x, Mathf.Lerp(ChallengeItems.transform.localPosition.y, ListHeight-0.5f, MoveEasing), ChallengeItems.transform.localPosition.z);
			}
		}
	}
	
	/// <summary>
	/// The mouse counterpart of the touch handler, with the same history, flick and edge rules;
	/// here a new press always starts a stroke, with no inertia check while dragging.
	/// </summary>
	private void ChallengePage_MouseControl(){
		
		if (Input.GetMouseButtonDown(0)){
			
			inertia = false;
			
			StartPoint = Input.mousePosition.y;
			SlidePoint[0] = StartPoint;
			SlidePoint[1] = SlidePoint[0];
			SlidePoint[2] = SlidePoint[1];
			
		}else if(Input.GetMouseButtonUp(0)){
			// Measured against the position three drag samples back, like the touch version.
			float vFlickSpeed = Input.mousePosition.y - SlidePoint[2];
			if(Mathf.Abs(vFlickSpeed)>inertiaOnLimit){
				ScrollTargetPos = ChallengeItems.transform.localPosition.y + (Input.mousePosition.y - SlidePoint[2])*ScrollSpeed*inertiaSpeed;
			}else{
				ScrollTargetPos = ChallengeItems.transform.localPosition.y;
			}
			
			inertia = true;
			
			
		}else if(Input.GetMouseButton(0)){
			// Moves by the change since the previous call, then shifts the history one slot.
			ChallengeItems.transform.Translate(new Vector3(0,(Input.mousePosition.y - StartPoint)*ScrollSpeed,0));
			
			SlidePoint[2] = SlidePoint[1];
			SlidePoint[1] = SlidePoint[0];
			SlidePoint[0] = StartPoint;
			
			StartPoint = Input.mousePosition.y;
		}else{
			if(inertia){
				ChallengeItems.transform.localPosition = new Vector3(ChallengeItems.transform.localPosition.x, Mathf.Lerp(ChallengeItems.transform.localPosition.y, ScrollTargetPos, MoveEasing), ChallengeItems.transform.localPosition.z);
				
				
				if(ChallengeItems.transform.localPosition.y < ScrollTargetLimit){
					inertia = false;
				}else if(ChallengeItems.transform.localPosition.y > ListHeight-ScrollTargetLimit){
					inertia = false;
				}
			}else if(ChallengeItems.transform.localPosition.y < 0){
				ChallengeItems.transform.localPosition = new Vector3(ChallengeItems.transform.localPosition.x, Mathf.Lerp(ChallengeItems.transform.localPosition.y, 0.5f, MoveEasing), ChallengeItems.transform.localPosition.z);
			}else if(ChallengeItems.transform.localPosition.y > ListHeight){
				ChallengeItems.transform.localPosition = new Vector3(ChallengeItems.transform.localPosition.x, Mathf.Lerp(ChallengeItems.transform.localPosition.y, ListHeight-0.5f, MoveEasing), ChallengeItems.transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// Builds one row per challenge once at start. Ids run from 1 to MaxItem-1, so MaxItem 11 gives
	/// ten rows with Ids 1 to 10.
	/// </summary>
	private void ChallengeItemObjInitial(){

		int vChallengeItemCount = ChallengeDate.MaxItem-1;

		ChallengeItemObjs =	new ChallengeItemObj[vChallengeItemCount];
		
		for(int i=0; i<vChallengeItemCount; i++){
			GameObject tObj;
			tObj = Instantiate(ChallengeItem) as GameObject;
			tObj.transform.SetParent(ChallengeItems.transform);
			
			// Same stacking rule as OpenInfoFrame, which later repositions and hides the rows.
			tObj.GetComponent<RectTransform>().localPosition = new Vector3(0, 19.5f-ChallengeItemHeight*i, 0);
			
			ChallengeItemObjs[i] = tObj.GetComponent<ChallengeItemObj>();
			ChallengeItemObjs[i].Id = i+1;
			ChallengeItemUISet(ChallengeItemObjs[i]);
		}
		
		// Provisional limit for all rows; OpenInfoFrame recomputes it from the unlocked rows only.
		ListHeight = Mathf.Clamp(ChallengeItemHeight*vChallengeItemCount-ViewHeight, 0, ChallengeItemHeight*vChallengeItemCount-ViewHeight);
		
	}
	
	/// <summary>
	/// Refreshes a row's data before choosing its icon, since the Bonus read next comes from that
	/// refresh.
	/// </summary>
	private void ChallengeItemUISet(ChallengeItemObj Obj){
		
		Obj.ChallengeDateSet();
		
		// Only the crystal and gem bonuses set a sprite; any other type keeps the current one.
		switch (Obj.Bonus) {
			case ChallengeDate.BonusType.AddCrystal:
				Obj.BonusType.sprite = BonusTypeSprite[0];
				break;
			case ChallengeDate.BonusType.AddGem:
				Obj.BonusType.sprite = BonusTypeSprite[1];
				break;
		}
	}

//-selet Bottle_Desc_Charts_Screen-↓-------------------------------

	
	public void IconRowShow(){
		
		// Activates the parents of the five icons, since UIInitial and IconRowClose hide those
		// parents.
		InfoIcon_BottleLv.transform.parent.gameObject.SetActive(true);
		InfoIcon_Bottle.transform.parent.gameObject.SetActive(true);
		InfoIcon_TotalScore.transform.parent.gameObject.SetActive(true);
		InfoIcon_Challenge.transform.parent.gameObject.SetActive(true);
		InfoIcon_Back.transform.parent.gameObject.SetActive(true);
	}
	/// <summary>
	/// Fades all icon meshes, plus the level display and its background, to clear over 0.4 s, then
	/// deactivates the icon parents.
	/// </summary>
	public IEnumerator IconRowClose(){
		
		InfoIcon_BottleLv.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh,new Color(0,0,0,0), 0.4f);
		BottleLv.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh,new Color(0,0,0,0), 0.4f);
		InfoIcon_BottleLvBG.ColorTo(Tool_iTweenSet.RendererMode.Mesh,new Color(0,0,0,0), 0.4f);
		
		InfoIcon_Bottle.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh,new Color(0,0,0,0), 0.4f);
		InfoIcon_TotalScore.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh,new Color(0,0,0,0), 0.4f);
		InfoIcon_Challenge.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh,new Color(0,0,0,0), 0.4f);
		InfoIcon_Back.GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh,new Color(0,0,0,0), 0.4f);
		
		// Matches the 0.4 s fade, so the icons vanish only once they are transparent.
		yield return new WaitForSeconds(0.4f);
		
		InfoIcon_BottleLv.transform.parent.gameObject.SetActive(false);
		InfoIcon_Bottle.transform.parent.gameObject.SetActive(false);
		InfoIcon_TotalScore.transform.parent.gameObject.SetActive(false);
		InfoIcon_Challenge.transform.parent.gameObject.SetActive(false);
		InfoIcon_Back.transform.parent.gameObject.SetActive(false);
	}

//--UISet--↓---------------------------------

	void UISet_AveComplete(float TargetValue){
		
		// Values at or above 100 are capped and the digits shifted right to fit a third digit;
		// negatives become 0.
		if(TargetValue >= 100){
			TargetValue = 100;
			AveComplete_int.gameObject.transform.localPosition = new Vector3(18, -2.3f, 0);
			AveComplete_dec.gameObject.transform.localPosition = new Vector3(22, -2.3f, 0);
		}else{
			AveComplete_int.gameObject.transform.localPosition = new Vector3(15, -2.3f, 0);
			AveComplete_dec.gameObject.transform.localPosition = new Vector3(19, -2.3f, 0);
			if(TargetValue<0) TargetValue = 0;
		}
		
		// Splits the value into digits: 87.456 gives 87 and "0.46", shown as "87" and "46"; 100
		// gives "100" and "00".
		int int_number = Mathf.FloorToInt(TargetValue);
		string dec_number = (TargetValue - int_number).ToString("0.00");
		
		AveComplete_int.SetNumber(int_number.ToString("00"));
		// Skips the leading "0." of the formatted fraction and keeps the two decimals.
		AveComplete_dec.SetNumber(dec_number.Substring(2,2));
	}
}
