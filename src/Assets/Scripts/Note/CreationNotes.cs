/*
 * Generates rhythm-game notes in one of two ways: it replays a loaded chart, or it analyses the
 * amplitude of a second audio source live and turns rising peaks into timed notes. In live mode,
 * LateUpdate scores the analysis source every frame. It appends hit times and note counts to the
 * GameDate preview lists and retunes a difficulty multiplier every 30 frames. Update then compares
 * Playtime (main track time plus note travel delay) against those lists and spawns notes at
 * positions chosen by pattern state machines for the Down, Circle or Radiation move types. Each
 * note comes from a fixed-size ring pool built in Start and is registered in the StageData active
 * list; in live mode its time, position, type and value are also appended to the GameDate chart
 * lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreationNotes : MonoBehaviour
{
	public AudioSource AudioBG;//音樂本體
	public AudioSource NoteAudioBG;//音樂_敲擊音通用
	/// <summary>
	/// Fetched in Awake from NoteAudioBG. Its NewAmplitude, AverageEnergy and SpectrumEnergyAverage
	/// drive the desktop live analysis and DiffSet, so NoteAudioBG must carry this component.
	/// </summary>
	Spectrum NoteAudioSpectrum;
	/// <summary>
	/// Used in place of AudioBG and NoteAudioBG only when UseIOSMode is on and the player runs on
	/// iPhone. IOSAudioBG supplies the playback clock and IOSNoteAudioBG the analysed energy.
	/// </summary>
	public IOSSpectrum IOSAudioBG;
	public IOSSpectrum IOSNoteAudioBG;
	/// <summary>
	/// Its Y rotation plus the rotation expected during the note delay gives the Circle mode note
	/// angle and the angle CheckHorAngle uses to shrink MaxRange.
	/// </summary>
	public Transform OriginPlayer;
	//----------------------------
	public enum AIType
	{
		/// <summary>
		/// Read by MyAngleSet, MyPosSet and MyCirclePosSet every frame and by CalEnemyPos_x and
		/// CalCirclePos_x per note. Sin and Sin1 to Sin4 are setup states: they fix SinCount and
		/// SinRound and then hand over to Sin_Add or Sin_Min, which alternate to form a zigzag.
		/// </summary>
		Random_3Line, Add, Min, Sin, Sin1, Sin2, Sin3, Sin4, Sin_Add, Sin_Min,
		Random, Random_Small, Random_6Row, Random_5Row, Random_4Row, Loop_4Row, Loop_5Row, Loop_4Row_R, Loop_5Row_R
	}//Enemy的產出原則
	//----------------------------
	public enum CreationMode
	{
		/// <summary>
		/// Update spawns only in PreviewList (notes generated live from the analysis) and List
		/// (notes replayed from GameDate.NoteList). None and EditMode take neither branch, so this
		/// component spawns nothing in those modes.
		/// </summary>
		PreviewList, List, None, EditMode
	}//開始讀取模式
	/// <summary>
	/// CreationModeCheck and CreationModeCheck_SuiteMode overwrite this. Whenever a chart fails to
	/// load, List falls back to PreviewList.
	/// </summary>
	public CreationMode creationMode;//預設讀取模式
	//----------------------------
	Vector3 OriginPosition = new Vector3(0, 0, 150);//Enemy的出生點(area)
	Vector3 CreationRange = new Vector3(100, 0, 0);//Enemy出生的範圍
	/// <summary>
	/// During play this is audio time plus NoteDelayTime. A stamp T is therefore spawned
	/// NoteDelayTime seconds before the music reaches T.
	/// </summary>
	float Playtime;//歌曲現在時間
	float NoteDelayTime;//音符出現時間 
	public Note.MoveType NoteMoveType = Note.MoveType.Down;//Note移動類型
	//---------------------------------------------Note Option--------------------------------------------------
	public GameObject NotePrefab;//物件生成用:Note
	public GameObject DoubleNotePrefab;//物件生成用:DoubleNote
	public GameObject DragNotePrefab;//物件生成用:DragNote
	public GameObject ArrowNotePrefab;//物件生成用:ArrowNote
	public GameObject HoldNotePrefab;//物件生成用:HoldNote
	/// <summary>
	/// Parent object created in NotePoolInitial; every pooled note is reparented under it by
	/// NoteInitial.
	/// </summary>
	GameObject Pool; 
	/// <summary>
	/// Each pool is a ring buffer whose ID is the next slot to try. The Creation methods check only
	/// that one slot's activeSelf, so a still-active slot makes the spawn fail even when other
	/// slots are free.
	/// </summary>
	GameObject[] NotePool;//物件池:Note
	int NotePoolID;//物件池id:Note
	GameObject[] DoubleNotePool;//物件池:DoubleNote
	int DoubleNotePoolID;//物件池id:DoubleNote
	GameObject[] DragNotePool;//物件池:DragNote
	int DragNotePoolID;//物件池id:DragNote
	GameObject[] HoldNotePool;//物件池:HoldNote
	int HoldNotePoolID;//物件池id:HoldNote
	GameObject[] ArrowNotePool;//物件池:ArrowNote
	int ArrowNotePoolID;//物件池id:ArrowNote
	//-----其他物件---------
	GameObject FalseNote;//虛擬NOTE，防止回傳null
	//----------------------
	void NotePoolInitial()//新建該物件，初始化
	{
		// Style override happens only in chapter 1, in MIDI mode or in stage 0 outside SP mode,
		// and only for modes that actually spawn. Otherwise the inspector prefabs are kept.
		if(GameDate.chapter == 1)
		{
			if(GameDate.MidiMode||(GameDate.Stage == 0 && !GameDate.SpMode))
			{
				if(GameDate.NoteCreationMode != CreationMode.EditMode && GameDate.NoteCreationMode != CreationMode.None)
				{
					// Each path is loaded twice, once as an existence test and once for
					// assignment. A missing styled asset keeps the inspector prefab, except
					// ArrowNote, which falls back to the C style asset.
					if(Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_Note") as GameObject)
					{
						NotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_Note") as GameObject;
					}
					if(Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_DoubleNote") as GameObject)
					{
						DoubleNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_DoubleNote") as GameObject;
					}
					if(Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_DragNote") as GameObject)
					{
						DragNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_DragNote") as GameObject;
					}
					if(Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_ArrowNote") as GameObject)
					{
						ArrowNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_ArrowNote") as GameObject;
					}
					else
					{
						ArrowNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_C_ArrowNote") as GameObject;
					}
					if(Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_HoldNote") as GameObject)
					{
						HoldNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_"+GameDate.NoteStyle+"_HoldNote") as GameObject;
					}
				}
			}
		}
		//---------------------
		Pool = new GameObject("Pool");
		// Empty sentinel returned by every Creation method when its pool slot is busy. Callers
		// test Equals(FalseNote) instead of null.
		FalseNote = new GameObject("FalseNote");
		//---------------------
		NotePool = new GameObject[40];
		for(int i=0; i<NotePool.Length; i++)
		{
			NotePool[i] = (GameObject)Instantiate(NotePrefab);
			NoteInitial(NotePool[i]);
		}
		//---------------------
		if(DoubleNotePrefab)
		{
			DoubleNotePool = new GameObject[40];
			for(int i=0; i<DoubleNotePool.Length; i++)
			{
				DoubleNotePool[i] = (GameObject)Instantiate(DoubleNotePrefab);
				NoteInitial(DoubleNotePool[i]);
			}
		}
		//---------------------
		if(DragNotePrefab)
		{
			DragNotePool = new GameObject[100];
			for(int i=0; i<DragNotePool.Length; i++)
			{
				DragNotePool[i] = (GameObject)Instantiate(DragNotePrefab);
				NoteInitial(DragNotePool[i]);
			}
		}
		//---------------------
		if(ArrowNotePrefab)
		{
			ArrowNotePool = new GameObject[20];
			for(int i=0; i<ArrowNotePool.Length; i++)
			{
				ArrowNotePool[i] = (GameObject)Instantiate(ArrowNotePrefab);
				NoteInitial(ArrowNotePool[i]);
			}
		}
		//---------------------
		if(HoldNotePrefab)
		{
			HoldNotePool = new GameObject[20];
			for(int i=0; i<HoldNotePool.Length; i++)
			{
				HoldNotePool[i] = (GameObject)Instantiate(HoldNotePrefab);
				NoteInitial(HoldNotePool[i]);
			}
		}
	}
	/// <summary>
	/// Each pooled object is parked under Pool and told its StartPos. Awake must run first, because
	/// that is where OriginPosition gets its per-move-type value.
	/// </summary>
	void NoteInitial(GameObject iNote)
	{
		iNote.transform.parent = Pool.transform;
		iNote.GetComponent<Note>().StartPos = OriginPosition;
	}
	//-------------------------------------------Event Register------------------------------
	void OnEnable()
	{
		// The handlers pause and resume the iTween animations on lock FX. Unsubscribing in
		// OnDisable keeps the static StageData events from calling a disabled or destroyed
		// component.
		StageData.PauseEvent += PauseEvent;
		StageData.ResumeEvent += ResumeEvent;
	}
	void OnDisable()
	{
		StageData.PauseEvent -= PauseEvent;
		StageData.ResumeEvent -= ResumeEvent;
	}
	//-------------------------------------------Note Creation Method------------------------------
	int NCount;//每輪產出數量，一輪為一組一的生成循環 : ex : 01110-->01 有2個NCount
	public int NCount_Max = 3;//一輪大小
	public bool UseDragNote = false;//是否啟動滑桿產生
	bool UseDouble;//是否可以生成雙押
	public bool UseArrowNote = false;//是否啟動方向鍵產生
	public bool UseHoldNote = false;//是否啟動HOLDNOTE產生
	public bool UseDoubleNote = true;//是否啟動雙押產生
	//-----Note Weight----
	float NoteWeight = 1.0f;
	float DoubleNoteWeight = 0.9f;
	float DragNoteWeight = 0.5f;
	float ArrowNoteWeight = 3.0f;
	float HoldNoteWeight = 3.0f;
	//-----Random Methods----
	//--Move--
	public float MyPos;//範圍的位置_x
	public float DatumPos;//Sin移動基準位置
	public float PosValue = 30.0f;//位置移動速度
	public float PosOffset = 10.0f;//位置偏移量
	float LastPos_x;//上一個Note位置
	bool isSetLastPos;//是否已鎖定上一個Note位置
	float LastCreationTime;//上一個Note產生時刻
	//--Rotate--
	public float MyAngle;//產生自旋圓圈的旋轉度數
	public float DatumAngle;//Sin旋轉基準角度
	public float AngleValue = 30.0f;//角度旋轉速度
	public float AngleOffset = 5.0f;//角度偏移量
	//--Circle--
	float MaxRange = 90.0f;//圓形模式最大範圍
	float vMaxRange = 90.0f;//圓形模式最大範圍基準
	float MinRange = 40.0f;//圓形模式最小範圍
	float MaxRange_Adj = 1.0f;//圓形模式範圍修正比例
	//--AI Timer--
	float AITimer;
	float RowTimer;
	int RowAI_ID;
	//--Lock Position--
	public bool UseLockPos = false;//是否使用LockPos移動方式
	bool isLockPos;//判定Note是否使用LockPos移動
	public Note.LockMode LockMode;//Note的Lock方式
	public bool ComboLockPos = false;//隨機鎖定方式是否套用到連續鎖定
	float LockPosTimer;//鎖定時刻距離計時器
	public float LockPosTime = 15.0f;//鎖定時刻上限
	public GameObject[] LockStartFX;//鎖定演出
	Vector3 LockStartPos = new Vector3(0, 0, 0);//被鎖定位置
	int LockStartFXID;//當前使用演出id
	/// <summary>
	/// Index 0 is the range used on 4:3 screens and index 1 on 16:9. RposRangeSet interpolates
	/// between them, so both arrays need two entries.
	/// </summary>
	public Vector2[] vRposRangeX = new Vector2[2];
	public Vector2[] vRposRangeY = new Vector2[2];
	Vector2 RposRangeX = new Vector2(-80.0f, 80.0f);//隨機鎖定的極限範圍x
	Vector2 RposRangeY = new Vector2(10.0f, 80.0f);//隨機鎖定的極限範圍y
	//---------------------
	float EventLimit = 0.3f;//敲擊限制
	//---------------------
	float EventLimit_IOS = 30.0f;//--IOS敲擊限制
	//-----NoteEvent-------
	public bool UseNoteEvent = false;//敲擊位置事件表現
	int NoteEventId;//事件表現id
	//-----Amplitude-------
	bool AttackEventFlag;//本次是否產生Note
	float[] Amplitude;
	float OriginalAmplitude;//上一次振幅
	float NewAmplitude;//本次振幅
	/// <summary>
	/// Clock for the pre-play phase. _Reset sets it negative, so Playtime starts below zero and
	/// counts up until the stage switches to Playing.
	/// </summary>
	public float PhaseTimer;//準備狀態計時器
	//----------------
	void RposRangeSet()
	{
		// Worked example for a 1.6 ratio: (1.6 − 1.333) / 0.4445 ≈ 0.6, giving range = v[0] + 0.6
		// × (v[1] − v[0]). Ratios above 1.7 take v[1] and ratios at or below 1.4 take v[0]. Both
		// middle branches interpolate the same way.
		float Nowratio = (float)Screen.width / (float)Screen.height;//16/9=1.7777--4/3=1.3333--5/3=1.6666
		float Deltaratio = 16.0f/9.0f-4.0f/3.0f;//16/9-4/3=0.4445
		Vector2 Diff = vRposRangeX[1] - vRposRangeX[0];
		Vector2 Diff2 = vRposRangeY[1] - vRposRangeY[0];
		if(Nowratio > 1.7f)
		{
			RposRangeX = vRposRangeX[1];
			RposRangeY = vRposRangeY[1];
		}
		else if(Nowratio > 1.55f)
		{
			RposRangeX = vRposRangeX[0] + Diff * (Nowratio - 4.0f/3.0f)/Deltaratio;
			RposRangeY = vRposRangeY[0] + Diff2 * (Nowratio - 4.0f/3.0f)/Deltaratio;
		}
		else if(Nowratio > 1.4f)
		{
			RposRangeX = vRposRangeX[0] + Diff * (Nowratio - 4.0f/3.0f)/Deltaratio;
			RposRangeY = vRposRangeY[0] + Diff2 * (Nowratio - 4.0f/3.0f)/Deltaratio;
		}
		else
		{
			RposRangeX = vRposRangeX[0];
			RposRangeY = vRposRangeY[0];
		}
	}
	//-----------------
	void Awake()
	{
		// NoteDelayTime is the lead time between spawning a note and its hit moment. Update adds
		// it to the audio clock, and LockStartPosCal uses it to cap FX close delays.
		SpinDoubleLine = GameDate.SpinDoubleLine;
		NoteAudioSpectrum = NoteAudioBG.GetComponent<Spectrum>();
		switch (NoteMoveType)
		{
		case Note.MoveType.Down:
			OriginPosition = new Vector3(0, 0, 150);
			// Difficulty 5 uses the raw travel time without GameDate.BgDelay; every other
			// difficulty adds that offset.
			if (GameDate.Difficulty == 5) {	NoteDelayTime = GameDate.NoteDelayTime (Note.MoveType.Down); }
			else { NoteDelayTime = GameDate.NoteDelayTime (Note.MoveType.Down) + GameDate.BgDelay; }
			CreationRange = new Vector3 (100, 0, 0);
			break;
		case Note.MoveType.Circle:
			if (GameDate.Difficulty == 5) {	NoteDelayTime = GameDate.NoteDelayTime (Note.MoveType.Circle); }
			else { NoteDelayTime = GameDate.NoteDelayTime (Note.MoveType.Circle) + GameDate.BgDelay; }
			OriginPosition = new Vector3 (0, 0, 0);
			CreationRange = new Vector3 (90, 0, 0);
			break;
		case Note.MoveType.Radiation:
			// Radiation notes cover 100 units at the prefab's SpeedVaule. For example, speed 50
			// gives a 2 second delay before BgDelay. This reads NotePrefab before NotePoolInitial
			// may swap in a styled prefab.
			if (GameDate.Difficulty == 5) {	NoteDelayTime = 100.0f/NotePrefab.GetComponent<Note>().SpeedVaule; }
			else { NoteDelayTime = 100.0f/NotePrefab.GetComponent<Note>().SpeedVaule + GameDate.BgDelay; }
			OriginPosition = new Vector3 (0, 0, 0);
			CreationRange = new Vector3 (0, 0, 50);
			break;
		}
	}
	/// <summary>
	/// Scales the 0.4 and 0.2 rise thresholds that decide between count-3 and count-2 double
	/// candidates. For example, 1.5 raises them to 0.6 and 0.3 and so yields fewer doubles.
	/// </summary>
	public float DoubleAdjust = 1.0f;//雙押判定門檻修正
	public float DragInterval = 0.05f;//滑桿最小間隔
	public float EventInterval = 0.1f;//敲擊最小間隔
	public float DoubleInterval = 0.166f;//雙押最小間隔
	public float DragNoteMaxInterval = 0.14f;//滑桿最大間隔
	void Start()
	{
		// Feature flags are forced off when a prefab is missing. CheckDoubleNote and ListAddEnemy
		// test these flags before touching the optional pools.
		if(DoubleNotePrefab == null)
		{
			UseDoubleNote = false;
		}
		if(DragNotePrefab == null)
		{
			UseDragNote = false;
		}
		if(ArrowNotePrefab == null)
		{
			UseArrowNote = false;
		}
		if(HoldNotePrefab == null)
		{
			UseHoldNote = false;
		}
		//----------
		NotePoolInitial();
		// Starting the event timer at EventInterval − DragInterval (0.1 − 0.05 = 0.05 by default)
		// means only about 0.05 s must pass before the first regular hit is allowed.
		vEventInterval = EventInterval-DragInterval;
		//----------難度控制
		if(GameDate.SongLength != 0)
		{
			// A 120 s song gives frequency 1 and a 240 s song gives 2. DiffAdjust_Preview
			// multiplies this into its later checkpoint times before clamping them.
			DiffAdjustFrequency = GameDate.SongLength/120.0f;
		}
		//------------
		if(UseLockPos)
		{
			// Screen ratio is read only once, here. A resolution change later in the stage leaves
			// the random lock range unchanged.
			RposRangeSet();
		}
	}
	public void CreationModeCheck()//檢測Note生成模式 創譜 or 推ack 及推譜數量控制
	{	
		// Decides whether this stage replays a chart or generates live. A successful LoadNoteList
		// fills the GameDate lists and sets NoteTotal to their length; a failed load switches both
		// the local and the global mode to PreviewList.
		if(creationMode != CreationMode.None)
		{		
			if(GameDate.SongID<0)
			{
				GameDate.SongID = 0;
			}
			//-----------------Basic Mode --------------------
			if(GameDate.UseBasicSong && GameDate.chapter == 1 && GameDate.BasicSongDates.Count > GameDate.SongID && GameDate.BasicSongDates.Count > 0)
			{   
				if(GameDate.BasicSongDates[GameDate.SongID].LoadNoteList(GameDate.chapter, GameDate.Stage, GameDate.Difficulty))
				{
					creationMode = CreationMode.List;
					GameDate.NoteCreationMode = CreationMode.List;
					GameDate.NoteTotal = GameDate.NoteList.Count;
				}
				else
				{
					creationMode = CreationMode.PreviewList;
					GameDate.NoteCreationMode = CreationMode.PreviewList;
				}

			}//-------------------------------------------
			else if(GameDate.NoteCreationMode == CreationMode.List && !GameDate.SpMode)
			{
				if(GameDate.UseBasicSong)
				{
					if(GameDate.BasicSongDates[GameDate.SongID].LoadNoteList(GameDate.chapter, GameDate.Stage, GameDate.Difficulty))
					{
						creationMode = CreationMode.List;
						GameDate.NoteCreationMode = CreationMode.List;
						GameDate.NoteTotal = GameDate.NoteList.Count;
					}
					else
					{
						creationMode = CreationMode.PreviewList;
						GameDate.NoteCreationMode = CreationMode.PreviewList;
					}
				}
				else if(GameDate.SongDates[GameDate.SongID].LoadNoteList(GameDate.chapter, GameDate.Stage, GameDate.Difficulty))
				{
					creationMode = CreationMode.List;
					GameDate.NoteCreationMode = CreationMode.List;
					GameDate.NoteTotal = GameDate.NoteList.Count;
				}
				else
				{
					creationMode = CreationMode.PreviewList;
					GameDate.NoteCreationMode = CreationMode.PreviewList;
				}
			}
			//-------------List Mode---------
			if(creationMode == CreationMode.List)
			{
				GameDate.ReadyEnd = 2;
				//---------Time Mode-----
				if(GameDate.TimeMode)
				{
					// Time mode trims the chart to TimeModeLength. For example, stamps [1, 2, 3,
					// 4, 5] with length 3.5 stop at i = 3, set NoteTotal to 3 and remove the last
					// two entries from all four parallel lists, keeping them index-aligned. If no
					// stamp exceeds the length, nothing is removed.
					int TotalCount = GameDate.NoteList.Count;
					int i = 0;
					for(;i<GameDate.NoteList.Count;i++)
					{
						if(GameDate.NoteList[i] > GameDate.TimeModeLength)
						{
							GameDate.NoteTotal = i;
							break;
						}
					}
					//---------Delete----------
					if(i>0 && i< TotalCount)
					{
						GameDate.NotePosList.RemoveRange(i, TotalCount-i);
						GameDate.NoteTypeList.RemoveRange(i, TotalCount-i);
						GameDate.NoteValueList.RemoveRange(i, TotalCount-i);
						GameDate.NoteList.RemoveRange(i, TotalCount-i);
					}
					Debug.Log("EndNote:"+GameDate.NoteList[GameDate.NoteList.Count-1]);
					Debug.Log("EndNote-1:"+GameDate.NoteList[GameDate.NoteList.Count-2]);
					Debug.Log("TimeLength:"+GameDate.TimeModeLength);
					Debug.Log("NowCount:"+GameDate.NoteList.Count);
					Debug.Log("NoteTotal :"+GameDate.NoteTotal);
					Debug.Log("TotalCount:"+TotalCount);
				}
			}
			// Run after the mode is settled, because spin detection scans the loaded NotePosList
			// only in List mode.
			CheckSpinMode();
		}
	}
	public void CreationModeCheck_SuiteMode(bool PreviewMode)//Suite Mode生成模式獨立檢測
	{
		// For every suite entry after the first, the song state and this component's drag, hold
		// and lock state are reset before the next song's chart loads.
		if(SuiteModeData.NowId > 0)
		{
			GameDate.SongReset();
			NoteDataReset();
		}
		//--------------------
		GameDate.SongID = SuiteModeData.SuiteSequence[SuiteModeData.NowId];
		if((!PreviewMode)	&& GameDate.SongDates[GameDate.SongID].LoadNoteList(GameDate.chapter, GameDate.Stage, GameDate.Difficulty))
		{
			creationMode = CreationMode.List;
			GameDate.NoteCreationMode = CreationMode.List;
			GameDate.NoteTotal = GameDate.NoteList.Count;
		}
		else
		{
			creationMode = CreationMode.PreviewList;
			GameDate.NoteCreationMode = CreationMode.PreviewList;
		}
		//--------------------
		if(creationMode == CreationMode.List)
		{
			GameDate.ReadyEnd = 2;
			//---------Time Mode-----
			if(GameDate.NoteList.Count > 1 && GameDate.NoteList[GameDate.NoteList.Count - 1] > SuiteModeData.MaxLength)
			{
				GameDate.TimeModeLength = SuiteModeData.MaxLength;
				GameDate.TimeMode = true;
			}
			else
			{
				GameDate.TimeMode = false;
			}
			//-----------
			if(GameDate.TimeMode)
			{
				int TotalCount = GameDate.NoteList.Count;
				int i = 0;
				for(;i<GameDate.NoteList.Count;i++)
				{
					if(GameDate.NoteList[i] > GameDate.TimeModeLength)
					{
						GameDate.NoteTotal = i;
						break;
					}
				}
				//---------Delete----------
				if(i>0 && i< TotalCount)
				{
					GameDate.NotePosList.RemoveRange(i, TotalCount-i);
					GameDate.NoteTypeList.RemoveRange(i, TotalCount-i);
					GameDate.NoteValueList.RemoveRange(i, TotalCount-i);
					GameDate.NoteList.RemoveRange(i, TotalCount-i);
				}
				Debug.Log("EndNote:"+GameDate.NoteList[GameDate.NoteList.Count-1]);
				Debug.Log("EndNote-1:"+GameDate.NoteList[GameDate.NoteList.Count-2]);
				Debug.Log("TimeLength:"+GameDate.TimeModeLength);
				Debug.Log("NowCount:"+GameDate.NoteList.Count);
				Debug.Log("NoteTotal :"+GameDate.NoteTotal);
				Debug.Log("TotalCount:"+TotalCount);
			}
		}
	}
	void CheckSpinMode()//檢查是否開啟雙押點位置旋轉紡雙押模式
	{
		// For chapter 2 charts, a negative position means a note on the opposite side of the
		// circle. Any such entry switches on SpinDoubleLine, and the result is published back to
		// GameDate. In PreviewList mode the global setting is taken as is.
		if(GameDate.chapter == 2)
		{
			if(creationMode == CreationMode.List)
			{
				SpinDoubleLine = false;
				for(int i=0; i<GameDate.NotePosList.Count; i++)
				{
					if(GameDate.NotePosList[i] < 0.0f)
					{
						SpinDoubleLine = true;
						break;
					}
				}
				GameDate.SpinDoubleLine = SpinDoubleLine;
			}
			else
			{
				SpinDoubleLine = GameDate.SpinDoubleLine;
			}
		}
	}
	//-------------------------------------------
	void Update()
	{
		if(!GameDate.Pause)
		{
			//---------------Update Playtime-----------
			if(GameDate.StageStatu == GameDate.StageStatus.Playing)//Iphone版無bug(Unity5.3下會有差0.1秒左右的Bug)
			{
				// The Playing clock follows the real audio position. The Unity 5.3 remark above
				// concerns a desktop drift of about 0.1 s that the iPhone path avoids.
				if(UseIOSMode && Application.platform == RuntimePlatform.IPhonePlayer)
				{
					Playtime = IOSAudioBG.CurrentTime + NoteDelayTime;
				}
				else
				{
					Playtime = AudioBG.time + NoteDelayTime;
				}
			}
			else//(準備狀態下的時間計算)
			{
				// Before play, time is counted from PhaseTimer so early notes can be spawned while
				// the track is not yet running.
				PhaseTimer += Time.deltaTime;
				Playtime = PhaseTimer + NoteDelayTime;
			}
			//---------------Update Note Point -------------
			if ((int)creationMode == (int)CreationMode.PreviewList)
			{
				AITimer += Time.deltaTime;
				// DragNoteReload blocks new drags and clears itself 2 s after being set.
				if(DragNoteReload)
				{
					DragNoteReloadTimer += Time.deltaTime;
					if(DragNoteReloadTimer > 2.0f)
					{
						DragNoteReload = false;
						DragNoteReloadTimer = 0.0f;
					}
				}
				//--------------------------------------------
				switch(NoteMoveType)
				{
				case Note.MoveType.Radiation:
					MyAngleSet ();
					break;
				case Note.MoveType.Down:
					MyPosSet ();
					UseLockPosSet();
					break;
				case Note.MoveType.Circle:
					MyCirclePosSet ();
					break;
				}
				//--------------------------------------------
				if(UseDragCombo && UseDragNote && DragNoteStatus)
				{
					ComboDragNoteSet(Playtime);
				}
				else
				{
					Check_PreviewListAddEnemy (Playtime);
				}
				//--------------------
				if(HoldNoteStatus && !FullHoldNote)
				{
					CheckLockHoldNote(Playtime);
				}
				CheckHoldNoteEnd();
			}
			else if ((int)creationMode == (int)CreationMode.List)
			{
				// Chart replay computes no pattern positions because they come from NotePosList;
				// only the lock timer keeps running for Down.
				switch (NoteMoveType)
				{
				case Note.MoveType.Radiation:
					break;
				case Note.MoveType.Down:
					UseLockPosSet();
					break;
				case Note.MoveType.Circle:
					break;
				}
				Check_ListAddEnemy (Playtime);
			}	
			//--------------------
			if(UseNoteEvent)
			{
				// Note events use raw audio time without NoteDelayTime, so they fire when the
				// music reaches a note's stamp rather than when it spawns.
				if(UseIOSMode && Application.platform == RuntimePlatform.IPhonePlayer)
				{
					Check_NoteEvent(IOSAudioBG.CurrentTime);
				}
				else
				{
					Check_NoteEvent(AudioBG.time);
				}
			}
		}
	}
	void LateUpdate()
	{
		// Live analysis runs only while the analysis source is playing and the stage is Ready,
		// ReadyStart or Playing. It runs in LateUpdate, after Update has spawned from the stamps
		// recorded so far.
		if ((int)creationMode == (int)CreationMode.PreviewList)
		{
			if(UseIOSMode && Application.platform == RuntimePlatform.IPhonePlayer)//IOS版本(有些微怪怪的)
			{
				if(IOSNoteAudioBG.Playing)
				{   //------------------------------------
					if(GameDate.StageStatu == GameDate.StageStatus.Playing || (int)GameDate.StageStatu == (int)GameDate.StageStatus.Ready || (int)GameDate.StageStatu == (int)GameDate.StageStatus.ReadyStart)
					{	
						// Difficulty is retuned every 30 frames before the frame's analysis: first
						// the DiffAdjust schedule, then Diff and the density bounds are recomputed
						// from it.
						if(Time.frameCount%30 == 0)
						{
							DiffAdjust_IOS();
							DiffSet_IOS();
						}
						UsePreviewMode_IOS();
					}
				}
			}
			else
			{
				if(NoteAudioBG.isPlaying)
				{   //------------------------------------
					if(GameDate.StageStatu == GameDate.StageStatus.Playing ||(int)GameDate.StageStatu == (int)GameDate.StageStatus.Ready || (int)GameDate.StageStatu == (int)GameDate.StageStatus.ReadyStart)
					{
						if(Time.frameCount%30==0)
						{
							DiffAdjust_Preview();
							DiffSet();
						}
						UsePreviewMode();
					}
				}
			}
		}
	}
	//----------------------------------
	void UseLockPosSet()
	{
		if(UseLockPos)
		{
			// Every LockPosTime seconds (15 by default) the lock state is recalculated. Without
			// ComboLockPos this alternates 15 s locked with 15 s normal.
			LockPosTimer += Time.deltaTime;
			if(LockPosTimer > LockPosTime)
			{
				LockPosTimer = 0.0f;
				LockStartPosCal(ComboLockPos);
			}
		}
	}
	void LockStartPosCal(bool ComboLock)
	{
		// ComboLock keeps the lock on and only picks a new point; otherwise the lock toggles.
		if(ComboLock)
		{
			isLockPos = true;
		}
		else
		{
			isLockPos = !isLockPos;
		}
		//---------
		if(isLockPos)
		{
			
			Vector3 MyLockPos;
			// The new lock point is placed on the side opposite the previous one: a previous x
			// above 0 gives x in [RposRangeX.x, −5], and below 0 gives [5, RposRangeX.y]. Only x =
			// 0, the initial value, draws from the full range.
			if(LockStartPos.x > 0)
			{
				MyLockPos = new Vector3(Random.Range(RposRangeX.x, -5.0f), 0, Random.Range(RposRangeY.x, RposRangeY.y));
			}
			else if(LockStartPos.x < 0)
			{
				MyLockPos = new Vector3(Random.Range(5.0f, RposRangeX.y), 0, Random.Range(RposRangeY.x, RposRangeY.y));
			}
			else
			{
				MyLockPos = new Vector3(Random.Range(RposRangeX.x, RposRangeX.y), 0, Random.Range(RposRangeY.x, RposRangeY.y));
			}
			// Up to three FX slots are tried from the current ID, wrapping at the array end. Each
			// busy slot passed over is scheduled to close before the search moves on; the first
			// inactive one shows the new point.
			if(LockStartFX.Length > 0)//播放演出
			{
				int PoolId = LockStartFXID;
				for(int i=0; i<3; i++)
				{
					if(PoolId >= LockStartFX.Length)
					{
						PoolId = 0;
					}
					if(!LockStartFX[PoolId].activeSelf)
					{
						LockStartFXID = PoolId;
						LockStartFX[PoolId].transform.position = MyLockPos;
						StartCoroutine(LockStartFXShow(PoolId));
						break;
					}
					// Close delay is the time notes need from the spawn z to the previous lock
					// point, capped at NoteDelayTime. For example, origin z 150, lock z 50 and
					// down speed 50 give 2 s. LockStartPos still holds the previous point here
					// because it is updated only after this loop.
					StartCoroutine(LockStartFXClose(PoolId, Mathf.Clamp((OriginPosition.z - LockStartPos.z)/GameDate.AudioGame_DownSpeed, 0.0f, NoteDelayTime)));
					PoolId++;
				}
			}
			LockStartPos = MyLockPos;
		}
		else
		{
			if(LockStartFX.Length > 0)
			{
				// Turning the lock off fades only the slot used by the last lock point, after the
				// same travel delay.
				if(LockStartFX[LockStartFXID].activeSelf)
				{
					StartCoroutine(LockStartFXClose(LockStartFXID, Mathf.Clamp((OriginPosition.z - LockStartPos.z)/GameDate.AudioGame_DownSpeed, 0.0f, NoteDelayTime)));
				}
			}
		}
	}
	IEnumerator LockStartFXShow(int Id)
	{
		// The FX appears, waits 0.5 s, then pulses between scale 1.2 and 1.0 every 0.25 s in
		// ping-pong until closed.
		LockStartFX[Id].SetActive(true);
		yield return new WaitForSeconds(0.5f);
		LockStartFX[Id].GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.FormTo, new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1.0f, 1.0f, 1.0f), 0.25f, iTween.LoopType.pingPong, iTween.EaseType.easeInBack);
	}
	IEnumerator LockStartFXClose(int Id, float lengthenTime)
	{
		// Stops the pulse, fades the mesh alpha and scale to zero over 0.5 s, and deactivates only
		// after the fade, so the slot stays busy until then.
		yield return new WaitForSeconds(lengthenTime);
		iTween.Stop(LockStartFX[Id]);
		LockStartFX[Id].GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh, new Color(1.0f,1.0f,1.0f, 0.0f), 0.5f);
		LockStartFX[Id].GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(0, 0, 0), 0.5f);
		yield return new WaitForSeconds(0.5f);
		LockStartFX[Id].SetActive(false);
	}
	public void CloseAllLockStartFXClose()
	{
		// Zero delay closes every visible lock FX at once; each still needs its 0.5 s fade before
		// it frees its slot.
		for(int i=0; i<LockStartFX.Length; i++)
		{
			if(LockStartFX[i].activeSelf)
			{
				StartCoroutine(LockStartFXClose(i,0.0f));
			}
		}
	}
	//-------Event---------
	void PauseEvent()
	{
		// Only active FX are paused, matching ResumeEvent, so FX shown after a pause are not
		// affected.
		for(int i=0; i<LockStartFX.Length; i++)
		{
			if(LockStartFX[i].activeSelf)
			{
				iTween.Pause(LockStartFX[i]);
			}
		}
	}
	void ResumeEvent()
	{
		for(int i=0; i<LockStartFX.Length; i++)
		{
			if(LockStartFX[i].activeSelf)
			{
				iTween.Resume(LockStartFX[i]);
			}
		}
	}
	//----------------------------------
	public bool SpinDoubleLine = true;//雙押點是否位置旋轉式
	public bool UseIOSMode = true;//IOS Note判定版
	/// <summary>
	/// These accumulate per frame and are reset when a stamp of the matching kind is recorded. They
	/// enforce DoubleInterval, DragInterval and EventInterval between recorded hits.
	/// </summary>
	float vDoubleInterval;//雙押最小間格
	float vDragInterval;//滑桿最小間隔值
	float vEventInterval;//敲擊間隔值
	//---------------------------
	void UseCreationMode()
	{
		// Alternative live path that spawns immediately from the analysis instead of recording
		// stamps. It shares the density scaling and rise thresholds with UsePreviewMode, but calls
		// AddEnemy directly.
		if ((int)creationMode != (int)CreationMode.None)
		{
			//---------
			vEventInterval += Time.deltaTime;
			vDoubleInterval += Time.deltaTime;
			//---------
			AttackEventFlag = false;
			//---------
			NewAmplitude = NoteAudioSpectrum.NewAmplitude;
			//-----
			if(NewAmplitude > NoteAudioSpectrum.AverageEnergy/3)
			{
				// NowDensity (window 3) scales the amplitude to pull note density back between
				// MinDensity and MaxDensity; boosts apply only after the first 10 s. NowDensity2
				// (window 1.0) doubles the event spacing when it exceeds MaxDensity + 2.
				float NowDensity = GameDate.NoteAveDensity(NoteAudioBG.time, 3);
				float NowDensity2 = GameDate.NoteAveDensity (NoteAudioBG.time, 1.0f);
				float DoubleLimit = 1.0f;
				if(NowDensity > MaxDensity +2)
				{
					NewAmplitude = NewAmplitude * 0.6f;
				}
				else if(NowDensity > MaxDensity)
				{
					NewAmplitude = NewAmplitude * 0.8f;
				}
				else if (NowDensity < MinDensity/2 && NoteAudioBG.time > 10.0f)
				{
					NewAmplitude = NewAmplitude * 1.5f;
				}
				else if(NowDensity < MinDensity && NoteAudioBG.time > 10.0f)
				{
					NewAmplitude = NewAmplitude * 1.2f;
				}
				//-------
				if(NowDensity2 > MaxDensity +2)
				{
					DoubleLimit = 2.0f;
				}
				//--------------
				NewAmplitude *= Diff;
				// A hit needs the scaled amplitude to exceed OriginalAmplitude by EventLimit. The
				// size of the excess then selects three, two or one notes.
				if(NewAmplitude > OriginalAmplitude)
				{
					if(NewAmplitude - EventLimit > OriginalAmplitude && vEventInterval > EventInterval*DoubleLimit)
					{
						if(NewAmplitude-EventLimit - OriginalAmplitude>0.4f*DoubleAdjust && NowDensity2 < MaxDensity + 2 && vDoubleInterval > DoubleInterval)
						{	
							AddEnemy(3);
						}
						else if(NewAmplitude-EventLimit - OriginalAmplitude>0.2f*DoubleAdjust && NowDensity2 < MaxDensity && vDoubleInterval > DoubleInterval)
						{	
							AddEnemy(2);
						}
						else
						{
							AddEnemy(1);
						}
					}
					OriginalAmplitude = NewAmplitude;
				}
				else if(NewAmplitude < Mathf.Lerp(OriginalAmplitude, 0.0f, 0.5f))
				{
					OriginalAmplitude = NewAmplitude;
				}
				else
				{
					OriginalAmplitude = Mathf.Lerp(OriginalAmplitude, 0.0f, 0.5f);
				}
				if(AttackEventFlag)
				{
					vEventInterval = 0.0f;
				}
			}
		}
	}
	public void AddEnemy(int NoteCount)
	{
		// Live spawn for one hit. It resets the double and last-position flags, picks a position
		// for the move type, and spawns through CheckDoubleNote or the drag helpers. On success it
		// registers the note and, when a double was chosen, adds the partner unless a hold is
		// active.
		isSetLastPos = false;
		UseDouble = false;
		GameObject NewNote;
		switch (NoteMoveType)
		{
		case Note.MoveType.Radiation:
			NewNote = CheckDoubleNote(NoteCount, 0);
			break;
		case Note.MoveType.Circle:
			float CircleMode_Pos1 = MinRange;
			CircleMode_Pos1 = CalCirclePos_x(NoteCount, 1.0f);
			//---------------------
			NewNote = CheckDoubleNote(NoteCount, CircleMode_Pos1);
			if(!isSetLastPos)
			{
				LastPos_x = CircleMode_Pos1;
			}
			break;
		default:
			float CreationPos_x = 0.0f;
			// While a drag run is active and hits stay within DragNoteMaxInterval, each hit
			// extends the drag along the current drag path.
			if (DragNoteStatus && vEventInterval <= DragNoteMaxInterval && UseDragNote)
			{
				CreationPos_x = CalDragNotePos_x();
				NewNote = CreationDragNote(CreationPos_x);
				LastisDragNote = true;
			}
			else if ((DragNoteStatus && vEventInterval > DragNoteMaxInterval) || (LastisDragNote && !DragNoteStatus))
			{
				CreationPos_x = CalEnemyPos_x(NoteCount);
				// After a drag ends, the next note is forced at least PosOffset + 5 away from the
				// last one. For example, with PosOffset 10 and last x 40, a too-close pick is
				// redrawn from [−100, 25].
				if(Mathf.Abs(LastPos_x - CreationPos_x) <=PosOffset + 5.0f)
				{
					if(LastPos_x >= 0)
					{
						CreationPos_x = Random.Range(-CreationRange.x, LastPos_x -(PosOffset + 5.0f));
					}
					else
					{
						CreationPos_x = Random.Range(LastPos_x +(PosOffset + 5.0f), CreationRange.x);
					}
				}
				NewNote = CheckDoubleNote(NoteCount, CreationPos_x);
			}
			else
			{
				CreationPos_x = CalEnemyPos_x(NoteCount);
				if (vEventInterval <= DragNoteMaxInterval && UseDragNote && Mathf.Abs(LastPos_x - CreationPos_x) <= DragNoteRange && !LastisDragNote)
				{
					CreationPos_x = CalDragNotePos_x();
					NewNote = SetNewDragNote(CreationPos_x);
				}
				else
				{
					NewNote = CheckDoubleNote(NoteCount, CreationPos_x);
				}
			}
			LastPos_x = CreationPos_x;
			break;
		}
		//--------------------------
		if(!NewNote.Equals(FalseNote))
		{
			AttackEventFlag = true;
			LastCreationTime = NoteAudioBG.time;
			UnitySingletonG<StageData>.Instance.ActiveNoteList.Add(NewNote.GetComponent<Note>());//NEW
			NCountCal();
		}
		else
		{
			Debug.Log("NOTE不足");
		}
		//------------------DoubleNote-------
		if(UseDouble)
		{
			if(!NewNote.Equals(FalseNote))
			{
				if (!HoldNoteStatus && CreationDoubleNote(NewNote))
				{
					vDoubleInterval = 0.0f;
				}
			}
		}
	}
	/// <summary>
	/// Desktop live analysis. Each frame it may append one stamp with a count to the preview lists:
	/// 3 or 2 for double candidates (+2 notes), 1 for a single (+1) and 0 for a drag-only stamp
	/// (+0.5 value). Nothing is spawned here; Update consumes the stamps later.
	/// </summary>
	void UsePreviewMode()
	{
		vDragInterval += Time.deltaTime;
		vEventInterval += Time.deltaTime;
		vDoubleInterval += Time.deltaTime;
		NewAmplitude = NoteAudioSpectrum.NewAmplitude;
		// Until ReadyEndTime − 20 s (100 s by default) every frame is analysed. After that, only
		// frames louder than an eighth of the average energy are. Skipped frames leave
		// OriginalAmplitude untouched.
		if(NoteAudioBG.time < ReadyEndTime - 20.0f || NewAmplitude > NoteAudioSpectrum.AverageEnergy/8)//去除前端無物體，圖譜流動性不確定影響
		{
			float NowDensity1 = GameDate.PreviewNoteAveDensity(NoteAudioBG.time, 3);
			float NowDensity2 = GameDate.PreviewNoteAveDensity(NoteAudioBG.time, 1.0f);
			float DoubleLimit = 1.0f;
			// The density checks mirror UseCreationMode, but read GameDate's preview density for
			// the recorded stamps rather than for spawned notes.
			if(NowDensity1 > MaxDensity +2)
			{
				NewAmplitude = NewAmplitude * 0.6f;
			}
			else if(NowDensity1 > MaxDensity)
			{
				NewAmplitude = NewAmplitude * 0.8f;
			}
			else if (NowDensity1 < MinDensity/2 && NoteAudioBG.time > 10.0f)
			{
				NewAmplitude = NewAmplitude * 1.5f;
			}
			else if(NowDensity1 < MinDensity && NoteAudioBG.time > 10.0f)
			{
				NewAmplitude = NewAmplitude * 1.2f;
			}
			//-------
			if(NowDensity2 > MaxDensity +2)
			{
				DoubleLimit = 2.0f;
			}
			//--------------
			NewAmplitude *= Diff;
			// Worked example: OriginalAmplitude 0.4 and scaled amplitude 1.0 give an excess of 1.0
			// − 0.3 − 0.4 = 0.3. This is below 0.4 but above 0.2, so with density below MaxDensity
			// and the double interval elapsed, a count-2 stamp is recorded.
			if (NewAmplitude > OriginalAmplitude)
			{			
				if(NewAmplitude - EventLimit > OriginalAmplitude)
				{
					if(vEventInterval > EventInterval*DoubleLimit)
					{
						if(NewAmplitude-EventLimit - OriginalAmplitude>0.4f*DoubleAdjust && NowDensity2 < MaxDensity + 2 && vDoubleInterval > DoubleInterval)
						{
							GameDate.PreviewNoteTotal += 2;
							GameDate.PreviewNoteTotalValue += 2;
							GameDate.PreviewNoteList.Add(NoteAudioBG.time);
							GameDate.PreviewNoteCountList.Add(3);
							vDoubleInterval = 0.0f;
							vEventInterval = 0.0f;
							vDragInterval = 0.0f;
						}
						else if(NewAmplitude-EventLimit - OriginalAmplitude>0.2f*DoubleAdjust && NowDensity2 < MaxDensity && vDoubleInterval > DoubleInterval)
						{
							GameDate.PreviewNoteTotal += 2;
							GameDate.PreviewNoteTotalValue += 2;
							GameDate.PreviewNoteList.Add(NoteAudioBG.time);
							GameDate.PreviewNoteCountList.Add(2);
							vDoubleInterval = 0.0f;
							vEventInterval = 0.0f;
							vDragInterval = 0.0f;
						}
						else
						{
							GameDate.PreviewNoteTotal ++;
							GameDate.PreviewNoteTotalValue ++;
							GameDate.PreviewNoteList.Add(NoteAudioBG.time);
							GameDate.PreviewNoteCountList.Add(1);
							vDoubleInterval = 0.0f;
							vEventInterval = 0.0f;
							vDragInterval = 0.0f;
						}
					}
					else if(vDragInterval > DragInterval)
					{
						GameDate.PreviewNoteTotal ++;
						GameDate.PreviewNoteTotalValue += 0.5f;
						GameDate.PreviewNoteList.Add(NoteAudioBG.time);
						GameDate.PreviewNoteCountList.Add(0);
						vDragInterval = 0.0f;
					}
				}
				OriginalAmplitude = NewAmplitude;
			}
			else if(NewAmplitude < Mathf.Lerp(OriginalAmplitude, 0.0f, 0.5f))
			{
				OriginalAmplitude = NewAmplitude;
			}
			else
			{
				OriginalAmplitude = Mathf.Lerp(OriginalAmplitude, 0.0f, 0.5f);
			}
		}
	}
	/// <summary>
	/// iOS live analysis on IOSNoteAudioBG energy. It is structured like UsePreviewMode but uses
	/// EventLimit_IOS and rise thresholds of 40 and 20 scaled by DoubleAdjust.
	/// </summary>
	void UsePreviewMode_IOS()
	{
		vDragInterval += Time.deltaTime;
		vEventInterval += Time.deltaTime;
		vDoubleInterval += Time.deltaTime;
		NewAmplitude = IOSNoteAudioBG.CurrentEnergy;
		// The gate requires spectrum energy above the average minus 15, clamped to [−40, −23]. For
		// example, an average of −5 gives a threshold of −23, and −10 gives −25. The first
		// ReadyEndTime − 10 s are always analysed.
		if(IOSNoteAudioBG.CurrentSpectrumEnergy > Mathf.Clamp(IOSNoteAudioBG.AveSpectrumEnergy - 15.0f, -40.0f, -23.0f) || IOSNoteAudioBG.CurrentTime < ReadyEndTime - 10.0f)
		{
			float NowDensity1 = GameDate.PreviewNoteAveDensity(IOSNoteAudioBG.CurrentTime, 3);
			float NowDensity2 = GameDate.PreviewNoteAveDensity(IOSNoteAudioBG.CurrentTime, 1.0f);
			float DoubleLimit = 1.0f;
			if(NowDensity1 > MaxDensity +2)
			{
				NewAmplitude *= 0.6f;
			}
			else if(NowDensity1 > MaxDensity)
			{
				NewAmplitude *= 0.8f;
			}
			else if (NowDensity1 < MinDensity/2 && IOSNoteAudioBG.CurrentTime > 10.0f)
			{
				NewAmplitude *= 1.5f;
			}
			else if(NowDensity1 < MinDensity && IOSNoteAudioBG.CurrentTime > 10.0f)
			{
				NewAmplitude *= 1.2f;
			}
			//-------
			if(NowDensity2 > MaxDensity +2)
			{
				DoubleLimit = 2.0f;
			}
			//--------------
			NewAmplitude *= Diff;
			if (NewAmplitude > OriginalAmplitude)
			{			
				if(NewAmplitude - EventLimit_IOS > OriginalAmplitude)
				{
					if(vEventInterval > EventInterval*DoubleLimit)
					{
						if(NewAmplitude-EventLimit_IOS - OriginalAmplitude>40.0f*DoubleAdjust && NowDensity2 < MaxDensity + 2 && vDoubleInterval > DoubleInterval)
						{	
							GameDate.PreviewNoteTotal += 2;
							GameDate.PreviewNoteTotalValue += 2;
							GameDate.PreviewNoteList.Add(IOSNoteAudioBG.CurrentTime);
							GameDate.PreviewNoteCountList.Add(3);
							vDoubleInterval = 0.0f;
							vEventInterval = 0.0f;
							vDragInterval = 0.0f;
						}
						else if(NewAmplitude-EventLimit_IOS - OriginalAmplitude>20.0f*DoubleAdjust && NowDensity2 < MaxDensity && vDoubleInterval > DoubleInterval)
						{	
							GameDate.PreviewNoteTotal += 2;
							GameDate.PreviewNoteTotalValue += 2;
							GameDate.PreviewNoteList.Add(IOSNoteAudioBG.CurrentTime);
							GameDate.PreviewNoteCountList.Add(2);
							vDoubleInterval = 0.0f;
							vEventInterval = 0.0f;
							vDragInterval = 0.0f;
						}
						else
						{
							GameDate.PreviewNoteTotal ++;
							GameDate.PreviewNoteTotalValue ++;
							GameDate.PreviewNoteList.Add(IOSNoteAudioBG.CurrentTime);
							GameDate.PreviewNoteCountList.Add(1);
							vEventInterval = 0.0f;
							vDragInterval = 0.0f;
						}
					}
					else if(vDragInterval > DragInterval)
					{
						GameDate.PreviewNoteTotal ++;
						GameDate.PreviewNoteTotalValue += 0.5f;
						GameDate.PreviewNoteList.Add(IOSNoteAudioBG.CurrentTime);
						GameDate.PreviewNoteCountList.Add(0);
						vDragInterval = 0.0f;
					}
				}
				OriginalAmplitude = NewAmplitude;
			}
			else if(NewAmplitude < Mathf.Lerp(OriginalAmplitude, 0.0f, 0.3f))
			{
				OriginalAmplitude = NewAmplitude;
			}
			else
			{
				OriginalAmplitude = Mathf.Lerp(OriginalAmplitude, 0.0f, 0.3f);
			}
		}
	}
	//--------------------
	void Check_PreviewListAddEnemy(float vTime)
	{
		// The gap passed on is the time since the previous stamp; for the first stamp it is the
		// stamp's own time. Count falls back to 1 when the count list is shorter than the stamp
		// list.
		if (GameDate.NoteId < GameDate.PreviewNoteList.Count && vTime >= GameDate.PreviewNoteList[GameDate.NoteId])
		{	//--------------------
			float ListIntervalTime = GameDate.PreviewNoteList [0];
			if (GameDate.NoteId > 0) {
				ListIntervalTime = GameDate.PreviewNoteList [GameDate.NoteId] - GameDate.PreviewNoteList [GameDate.NoteId - 1];
			}
			int ListCount = 1;
			if(GameDate.NoteId < GameDate.PreviewNoteCountList.Count)
			{
				ListCount = GameDate.PreviewNoteCountList[GameDate.NoteId];
			}
			ListAddEnemy(ListCount, ListIntervalTime, vTime);
		}
	}
	/// <summary>
	/// Spawns one preview stamp. Here vEventInterval is the parameter, the gap to the previous
	/// stamp, and it shadows the field. A stamp closer than 0.05 s to the last spawn, or a count-0
	/// stamp outside a drag, spawns nothing and is simply consumed.
	/// </summary>
	public void ListAddEnemy(int NoteCount, float vEventInterval, float NoteTime)
	{
		GameObject AddNote = FalseNote;//用來回傳產生那種note
		float NewCirclePos = 0.0f;
		isSetLastPos = false;
		UseDouble = false;
		UseHold = false;
		switch (NoteMoveType)
		{
		case Note.MoveType.Radiation:
			AddNote = CheckDoubleNote(NoteCount, 0);
			break;
		case Note.MoveType.Circle:
			// Circle mode measures the spacing from the last actual spawn, not from the previous
			// stamp. It passes that spacing to CalCirclePos_x, where spacings of 0.15 s or more
			// allow a random side flip.
			float MyIntervalTime = NoteTime - LastCreationTime;
			if (MyIntervalTime < 0.05f)
			{
				DragNoteStatus = false;
			}
			else if (DragNoteStatus && vEventInterval <= DragNoteMaxInterval && UseDragNote && !DragNoteReload)
			{
				// A stamp within 0.05 s of the previous one during a drag ends the drag without
				// spawning, so drag notes never overlap.
				if (vEventInterval < 0.05f)
				{
					LastisDragNote = true;
					DragNoteStatus = false;
				}
				else
				{
					NewCirclePos = CalDragNote_CirclePos_x();
					AddNote = CreationDragNote(NewCirclePos);
					LastisDragNote = true;
				}
			}
			else if ((DragNoteStatus && vEventInterval > DragNoteMaxInterval) || (LastisDragNote && !DragNoteStatus))
			{
				if (NoteCount > 0)
				{
					NewCirclePos = CalCirclePos_x (NoteCount, MyIntervalTime);
					// A new circle note within 20 of the last one is moved away so it lands
					// outside the reach of the previous note. For example, last 60 moves it into
					// [MinRange, 40], and last 45 into [65, MaxRange]; the result is then clamped.
					if(Mathf.Abs(LastPos_x - NewCirclePos) <= 20.0f)
					{	//避免產出單點不到的區域
						if(LastPos_x >= 55.0f)
						{
							NewCirclePos = Random.Range(MinRange, LastPos_x - 20.0f);
						}
						else
						{
							NewCirclePos = Random.Range(LastPos_x + 20.0f, MaxRange);
						}
						NewCirclePos = Mathf.Clamp(NewCirclePos, MinRange, MaxRange);
					}
					AddNote = CheckDoubleNote(NoteCount, NewCirclePos);
				}
				else
				{
					AddNote = FalseNote;
				}
			}
			else
			{
				NewCirclePos = CalCirclePos_x (NoteCount, MyIntervalTime);
				// A new drag starts only when the stamp follows quickly, stays within
				// DragNoteRange of the last note and the previous note was not a drag.
				// CheckNewDragNote must also find enough following stamps.
				if (vEventInterval <= DragNoteMaxInterval && UseDragNote && Mathf.Abs(LastPos_x - NewCirclePos) <= DragNoteRange && !DragNoteReload && !LastisDragNote)
				{
					if(CheckNewDragNote())
					{
						NewCirclePos = CalDragNote_CirclePos_x();
						AddNote = SetNewDragNote_Circle(NewCirclePos);
					}
					else
					{
						AddNote = CheckDoubleNote(NoteCount, NewCirclePos);
					}
				}
				else
				{
					AddNote = CheckDoubleNote(NoteCount, NewCirclePos);
				}
			}
			if(!AddNote.Equals(FalseNote) && !isSetLastPos)
			{
				LastPos_x = NewCirclePos;
			}
			break;
		default:
			float CreationPos_x = 0.0f;
			if(NoteTime - LastCreationTime < 0.05f)
			{
				DragNoteStatus = false;
			}
			else
			{//---------------Drag Status-------
				// Drags continue only while no hold is active, unless HoldStatus_DragClose is
				// false, in which case they may run alongside a hold.
				if (DragNoteStatus && vEventInterval <= DragNoteMaxInterval && UseDragNote && !DragNoteReload && (!HoldStatus_DragClose || !HoldNoteStatus))//持續產生拖曳
				{
					if (vEventInterval < 0.05f)//避免Note重疊
					{
						LastisDragNote = true;
						DragNoteStatus = false;
					}
					else
					{
						CreationPos_x = CalDragNotePos_x();
						AddNote = CreationDragNote(CreationPos_x);
						LastisDragNote = true;
					}
				}
				//-----------------Move Status----
				else if ((DragNoteStatus && vEventInterval > DragNoteMaxInterval)||(LastisDragNote && !DragNoteStatus))//結束拖曳狀態
				{
					if(NoteCount > 0)
					{
						CreationPos_x = CalEnemyPos_x(NoteCount);
						// Same spacing rule as in AddEnemy: at least PosOffset + 5 (15 by default)
						// between consecutive notes when leaving a drag.
						if(Mathf.Abs(LastPos_x - CreationPos_x) <=PosOffset + 5.0f)//避免與上一個Note距離過近
						{
							if(LastPos_x >= 0)
							{
								CreationPos_x = Random.Range(-CreationRange.x, LastPos_x -(PosOffset + 5.0f));
							}
							else
							{
								CreationPos_x = Random.Range(LastPos_x +(PosOffset + 5.0f), CreationRange.x);
							}
						}
						AddNote = CheckDoubleNote(NoteCount, CreationPos_x);
					}
					else
					{
						AddNote = FalseNote;
					}
				}//---------------------Normal Status----
				else
				{
					CreationPos_x = CalEnemyPos_x(NoteCount);//---------------Hold Note---------
					// A hold is tried first for each regular stamp; its length comes from the
					// stamps CheckNewHoldNote finds ahead. When it spawns, UseHold skips the
					// normal and drag paths for this stamp.
					if(!HoldNoteStatus && NoteCount>0 && UseHoldNote && CheckNewHoldNote())
					{
						AddNote = CreationHoldNote(CreationPos_x);
					}//-------------
					if(!UseHold)
					{
						if (NoteTime - LastCreationTime <= DragNoteMaxInterval && UseDragNote && Mathf.Abs(LastPos_x - CreationPos_x) <= DragNoteRange && !DragNoteReload && !LastisDragNote && (!HoldStatus_DragClose || !HoldNoteStatus))//產生新拖曳
						{
							if(CheckNewDragNote())
							{
								CreationPos_x = CalDragNotePos_x();
								AddNote = SetNewDragNote(CreationPos_x);
							}
							else
							{
								AddNote = CheckDoubleNote(NoteCount, CreationPos_x);
							}
						}
						else
						{
							AddNote = CheckDoubleNote(NoteCount, CreationPos_x);
						}
					}
				}
			}
			// LastPos_x moves only when something spawned, so dropped stamps do not shift the
			// spacing and drag logic.
			if(!AddNote.Equals(FalseNote))
			{
				LastPos_x = CreationPos_x;
			}
			break;
		}
		//----------------------
		if(!AddNote.Equals(FalseNote))
		{
			LastCreationTime = NoteTime;
			UnitySingletonG<StageData>.Instance.ActiveNoteList.Add(AddNote.GetComponent<Note>());
			NCountCal();
		}
		//-------------------
		if(UseDouble)
		{
			if(!AddNote.Equals(FalseNote))
			{
				if (!HoldNoteStatus)
				{
					CreationDoubleNote(AddNote);
				}
			}
		}
		//---------IOS--------
		if(!UseDragCombo || !UseDragNote || !DragNoteStatus)
		{
			GameDate.NoteId++;
		}
	}
	void Check_ListAddEnemy(float vTime)
	{
		// Chart replay consumes at most one entry per frame, or two when a double (type 2) is due
		// and the next entry is also due, so both halves of a double spawn in the same frame.
		if (GameDate.NoteId < GameDate.NoteList.Count && vTime >= GameDate.NoteList[GameDate.NoteId])
		{
			if(GameDate.NoteTypeList[GameDate.NoteId] == 2)
			{
				if(NoteMoveType == Note.MoveType.Circle)
				{
					CheckHorAngle();
					float CircleMode_Pos = MinRange;
					if(GameDate.NotePosList[GameDate.NoteId] >= 0)
					{
						// Circle chart positions keep their sign (side) but are clamped into
						// [MinRange, MaxRange]. MaxRange has just been refreshed by CheckHorAngle
						// from the player's current yaw.
						CircleMode_Pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], MinRange, MaxRange);
					}
					else
					{
						CircleMode_Pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], -MaxRange, -MinRange);
					}
					AddNote(GameDate.NoteTypeList[GameDate.NoteId], CircleMode_Pos, GameDate.NoteValueList[GameDate.NoteId]);
					GameDate.NoteId++;
					if (GameDate.NoteId < GameDate.NoteList.Count && vTime >= GameDate.NoteList[GameDate.NoteId])
					{
						if(GameDate.NotePosList[GameDate.NoteId] >= 0)
						{
							CircleMode_Pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], MinRange, MaxRange);
						}
						else
						{
							CircleMode_Pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], -MaxRange, -MinRange);
						}
						AddNote(GameDate.NoteTypeList[GameDate.NoteId], CircleMode_Pos, GameDate.NoteValueList[GameDate.NoteId]);
						GameDate.NoteId++;
					}
				}
				else
				{
					AddNote(GameDate.NoteTypeList[GameDate.NoteId], GameDate.NotePosList[GameDate.NoteId], GameDate.NoteValueList[GameDate.NoteId]);
					GameDate.NoteId++;
					if (GameDate.NoteId < GameDate.NoteList.Count && vTime >= GameDate.NoteList[GameDate.NoteId])
					{
						AddNote(GameDate.NoteTypeList[GameDate.NoteId], GameDate.NotePosList[GameDate.NoteId], GameDate.NoteValueList[GameDate.NoteId]);
						GameDate.NoteId++;
					}
				}
			}
			else
			{
				if(NoteMoveType == Note.MoveType.Circle)
				{
					CheckHorAngle();
					float CircleMode_Pos = MinRange;
					if(GameDate.NotePosList[GameDate.NoteId] >= 0)
					{
						CircleMode_Pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], MinRange, MaxRange);
					}
					else
					{
						CircleMode_Pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], -MaxRange, -MinRange);
					}
					AddNote(GameDate.NoteTypeList[GameDate.NoteId], CircleMode_Pos, GameDate.NoteValueList[GameDate.NoteId]);
					GameDate.NoteId++;
				}
				else
				{
					AddNote(GameDate.NoteTypeList[GameDate.NoteId], GameDate.NotePosList[GameDate.NoteId], GameDate.NoteValueList[GameDate.NoteId]);
					GameDate.NoteId++;
				}
			}
		}
	}
	//-------------------------------------
	public void AddNote(int NoteType, float Pos, float NoteValue)
	{
			// Chart types map to pools: 0 drag, 1 note, 2 double, 3 arrow (NoteValue is the
			// angle), 4 hold (NoteValue is the duration). A type whose prefab is missing becomes a
			// plain note.
			GameObject NewNote = FalseNote;
			switch (NoteType)
			{
			case 0:
				if(DragNotePrefab)
				{
					NewNote = CreationDragNote(Pos);
				}
				else
				{
					NewNote = CreationNote(Pos);
				}
				break;
			case 1:
				NewNote = CreationNote(Pos);
				break;
			case 2:
				if(DoubleNotePrefab)
				{
					NewNote = CreationDoubleNote(Pos);
				}
				else
				{
					NewNote = CreationNote(Pos);
				}
				break;
			case 3:
				if(ArrowNotePrefab)
				{
					NewNote = CreationArrowNote(Pos, NoteValue);
				}
				else
				{
					NewNote = CreationNote(Pos);
				}
				break;
			case 4:
				if(HoldNotePrefab)
				{
					NewNote = CreationHoldNote(Pos, NoteValue);
				}
				else
				{
					NewNote = CreationNote(Pos);
				}
				break;
			}
			if(!NewNote.Equals(FalseNote))
			{
				UnitySingletonG<StageData>.Instance.ActiveNoteList.Add(NewNote.GetComponent<Note>());
			}
			else
			{
				// A failed spawn still appends power 0, so NotePowerList stays one entry per chart
				// note and Check_NoteEvent indexes it in step with NoteList; NoteTotal drops by
				// one to match.
				GameDate.NotePowerList.Add(0.0f);
				GameDate.NoteTotal -= 1;
				Debug.Log("NOTE不足，NoteTotal -1");
			}
	}
	//---------------------オノマトペ--NotePower = 1-------------------------
	void Check_NoteEvent(float vTime)
	{
		// At most one event fires per frame. Power 1 (NoteWeight) fires event 1, 0.9
		// (DoubleNoteWeight) event 2, and 0.7 or less (drags, or failed spawns at 0) event 0.
		// Arrow and hold weights of 3 fire nothing but still advance the cursor.
		if(NoteEventId<GameDate.NoteList.Count && vTime>=GameDate.NoteList[NoteEventId])
		{
			if(GameDate.NotePowerList[NoteEventId] == 1)
			{
				StageData.OnNoteEvent(1);
			}
			else if(GameDate.NotePowerList[NoteEventId] == 0.9f)
			{
				StageData.OnNoteEvent(2);
			}
			else if(GameDate.NotePowerList[NoteEventId] <= 0.7f)
			{
				StageData.OnNoteEvent(0);
			}
			NoteEventId += 1;
		}
	}
	//-----------------AI產出方式
	public AIType MyAIType = AIType.Add;//Normal Note移動方向
	/// <summary>
	/// Random_3Line jumps every LineAITimer seconds, and Loop rows reshuffle every RowAITimer
	/// seconds. RowPos holds the lane order walked by RowAI_ID.
	/// </summary>
	float LineAITimer = 0.5f;
	float RowAITimer = 5.0f;
	List<int> RowPos = new List<int>{0,2,1,3};
	public int RowPos_MaxCount = 4;
	public int SinCount = 3;
	public int SinRound = 10;
	int vSinCount;
	int vSinRound;
	float AngleOffsetRate = 1.0f;
	//--------Move Values-------
	void MyAngleSet()
	{
		// Radiation-mode angle driver. Add and the other unlisted types sweep the angle upward and
		// reverse above 270; Min sweeps down and reverses below 90, which keeps the spread between
		// roughly 90 and 270 degrees.
		switch(MyAIType)
		{
		default:
			if(MyAngle > 270.0f)
			{
				MyAngle -= Time.deltaTime*AngleValue;
				MyAIType = AIType.Min;
			}
			else
			{
				MyAngle += Time.deltaTime*AngleValue; 
			}
			break;
		case AIType.Min:
			if(MyAngle < 90.0f)
			{
				MyAngle += Time.deltaTime*AngleValue;
				MyAIType = AIType.Add;
			}
			MyAngle -= Time.deltaTime*AngleValue;
			break;
		// Random types jitter around DatumAngle by up to a third of CreationRange.z (±16.7 degrees
		// with the Radiation value 50).
		case AIType.Random:
		case AIType.Random_Small:
		case AIType.Random_6Row:
		case AIType.Random_5Row:
		case AIType.Random_4Row:
		case AIType.Loop_4Row:
			MyAngle = DatumAngle + Random.Range(-CreationRange.z/3, CreationRange.z/3);
			break;
		// Sin picks one of Sin1 to Sin4 at random; Random.Range(1, 5) returns 1 to 4.
		case AIType.Sin:
			switch(Random.Range(1,5))
			{
			case 1:
				MyAIType = AIType.Sin1;
				break;
			case 2:
				MyAIType = AIType.Sin2;
				break;
			case 3:
				MyAIType = AIType.Sin3;
				break;
			default:
				MyAIType = AIType.Sin4;
				break;
			}
			break;
		// Sin1 to Sin4 set step counts and step size multipliers, then head up from angles below
		// 180 and down otherwise.
		case AIType.Sin1:
			SinCount = 1;
			vSinCount = 0;
			SinRound = 6;
			vSinRound = 0;
			AngleOffsetRate = 3.0f;
			if(DatumAngle < 180)
			{
				MyAIType = AIType.Sin_Add;
			}
			else
			{
				MyAIType = AIType.Sin_Min;
			}
			break;
		case AIType.Sin2:
			SinCount = 2;
			vSinCount = 0;
			SinRound = 4;
			vSinRound = 0;
			AngleOffsetRate = 2.5f;
			if(DatumAngle < 180)
			{
				MyAIType = AIType.Sin_Add;
			}
			else
			{
				MyAIType = AIType.Sin_Min;
			}
			break;
		case AIType.Sin3:
			SinCount = 4;
			vSinCount = 0;
			SinRound = 3;
			vSinRound = 0;
			AngleOffsetRate = 2.0f;
			if(DatumAngle < 180)
			{
				MyAIType = AIType.Sin_Add;
			}
			else
			{
				MyAIType = AIType.Sin_Min;
			}
			break;
		case AIType.Sin4:
			SinCount = 4;
			vSinCount = 0;
			SinRound = 2;
			vSinRound = 0;
			AngleOffsetRate = 2.0f;
			if(DatumAngle < 180)
			{
				MyAIType = AIType.Sin_Add;
			}
			else
			{
				MyAIType = AIType.Sin_Min;
			}
			break;
		// Each step moves AngleOffset × rate from the datum. With datum 120, offset 5, rate 3 and
		// SinCount 1, the angle goes 135 and then flips down around the new datum to 120, a
		// zigzag. Above 270 it backs off two steps and reverses early.
		case AIType.Sin_Add:
			vSinCount++;
			MyAngle = DatumAngle + vSinCount * AngleOffset * AngleOffsetRate;
			if(MyAngle > 270)
			{
				MyAngle = DatumAngle + (vSinCount-2) * AngleOffset * AngleOffsetRate;
				DatumAngle = MyAngle;
				MyAIType = AIType.Sin_Min;
			}
			if(vSinCount >= SinCount)
			{
				vSinCount = 0;
				DatumAngle = MyAngle;
				MyAIType = AIType.Sin_Min;
			}
			break;
		case AIType.Sin_Min:
			vSinCount++;
			MyAngle = DatumAngle - vSinCount * AngleOffset * AngleOffsetRate;
			if(MyAngle < 90)
			{
				MyAngle = DatumAngle - (vSinCount-2) * AngleOffset * AngleOffsetRate;
				DatumAngle = MyAngle;
				MyAIType = AIType.Sin_Add;
			}
			if(vSinCount >= SinCount)
			{
				vSinCount = 0;
				DatumAngle = MyAngle;
				MyAIType = AIType.Sin_Add;
			}
			break;
		case AIType.Random_3Line:
			// Random_3Line steps one AngleValue every LineAITimer seconds, toward the middle when
			// outside 135 to 225. Inside that band the direction is random: integer
			// Random.Range(−1, 1) gives −1 or 0, and Mathf.Sign maps 0 to +1.
			if(AITimer >= LineAITimer)
			{
				AITimer = 0.0f;
				if(MyAngle > 225)
				{
					MyAngle -= AngleValue;
				}
				else if(MyAngle < 135)
				{
					MyAngle += AngleValue;
				}
				else
				{
					MyAngle += AngleValue*Mathf.Sign(Random.Range(-1, 1));
				}
			}
			break;
		}
	}
	/// <summary>
	/// Down-mode cursor driver, called every frame. It moves or reshuffles MyPos and RowPos, which
	/// CalEnemyPos_x reads when a note spawns; the result is clamped to ±CreationRange.x.
	/// </summary>
	void MyPosSet()
	{
		switch(MyAIType)
		{
		case AIType.Add:
			// Add drifts right at PosValue units per second. For example, at 30 it goes from 0 to
			// 100 in about 3.3 s, then jumps to a random point in the middle half and turns
			// around.
			MyPos += Time.deltaTime*PosValue;
			if(MyPos >= CreationRange.x)
			{
				MyPos = Random.Range(-CreationRange.x/2, CreationRange.x/2);
				MyAIType = AIType.Min;
			}
			break;
		case AIType.Min:
			MyPos -= Time.deltaTime*PosValue;
			if(MyPos <= -CreationRange.x)
			{
				MyPos = Random.Range(-CreationRange.x/2, CreationRange.x/2);
				MyAIType = AIType.Add;
			}
			break;
		case AIType.Random:
		case AIType.Random_Small:
		case AIType.Random_6Row:
		case AIType.Random_5Row:
		case AIType.Random_4Row:
			break;
		case AIType.Sin:
		case AIType.Sin1:
		case AIType.Sin2:
		case AIType.Sin3:
		case AIType.Sin4:
			// The Sin setup chooses a step count and a round count, then starts from a random
			// datum, rising when it is at or left of center and falling otherwise. CalEnemyPos_x
			// performs the actual stepping.
			int Style = 2;
			switch(MyAIType)
			{
			case AIType.Sin:
				Style = Random.Range(1,5);
				break;
			case AIType.Sin1:
				Style = 1;
				break;
			case AIType.Sin2:
				Style = 2;
				break;
			case AIType.Sin3:
				Style = 3;
				break;
			case AIType.Sin4:
				Style = 4;
				break;
			}
			switch(Style)
			{
			case 1:
				SinCount = 1;
				SinRound = 4;
				break;
			case 3:
				SinCount = 3;
				SinRound = 3;
				break;
			case 4:
				SinCount = 4;
				SinRound = 2;
				break;
			default:
				SinCount = 2;
				SinRound = 4;
				break;
			}
			vSinCount = 0;
			vSinRound = 0;
			DatumPos = Random.Range(-CreationRange.x, CreationRange.x);
			MyPos = DatumPos;
			if(MyPos <= 0)
			{
				MyAIType = AIType.Sin_Add;
			}
			else
			{
				MyAIType = AIType.Sin_Min;
			}
			break;
		case AIType.Sin_Add:
		case AIType.Sin_Min:
			break;
		// Random_3Line relocates the cursor every LineAITimer seconds, keeping PosOffset + 5 clear
		// of each edge so the ±15 step in CalEnemyPos_x can stay in range.
		case AIType.Random_3Line:
			if(AITimer >= LineAITimer)
			{
				AITimer = 0.0f;
				MyPos = Random.Range(-CreationRange.x + PosOffset + 5.0f, CreationRange.x - PosOffset - 5.0f);
			}
			break;
		// Every RowAITimer seconds a new lane cycle is drawn: 3 or 4 distinct lanes from 0 to 3
		// (Loop_4Row) or 0 to 4 (Loop_5Row), in random order.
		case AIType.Loop_4Row:
		case AIType.Loop_5Row:
			RowTimer += Time.deltaTime;
			if(RowTimer >= RowAITimer)
			{
				RowTimer = 0.0f;
				RowAI_ID = 0;
				RowPos.Clear();
				List<int> NewRowlist;
				if(MyAIType == AIType.Loop_4Row)
				{
					NewRowlist = new List<int> {0,1,2,3};
					RowPos_MaxCount = Random.Range(3, 5);
				}
				else
				{
					NewRowlist = new List<int> {0,1,2,3,4};
					RowPos_MaxCount = Random.Range(3, 5);
				}
				for(int i=0; i<RowPos_MaxCount; i++)
				{
					if(NewRowlist.Count > 0)
					{
						int ListId = Random.Range(0, NewRowlist.Count);
						RowPos.Add(NewRowlist[ListId]);
						NewRowlist.RemoveAt(ListId);
					}
				}
			}
			break;
		// The R variants allow repeated lanes. If every drawn lane is the same, the first is
		// shifted by 1 to 2 (mod 4) or 1 to 3 (mod 5), so a cycle never sits on one lane.
		case AIType.Loop_4Row_R:
		case AIType.Loop_5Row_R:
			RowTimer += Time.deltaTime;
			if(RowTimer >= RowAITimer)
			{
				RowTimer = 0.0f;
				RowAI_ID = 0;
				RowPos.Clear();
				RowPos_MaxCount = Random.Range(3, 5);
				for(int i=0; i<RowPos_MaxCount; i++)
				{
					if(MyAIType == AIType.Loop_4Row_R)
					{
						RowPos.Add(Random.Range(0, 4));
					}
					else
					{
						RowPos.Add(Random.Range(0, 5));
					}
				}
				bool isSame = true;
				for(int i=0; i<RowPos_MaxCount-1; i++)
				{
					if(RowPos[i] != RowPos[i+1])
					{
						isSame = false;
						break;
					}
				}
				if(isSame)
				{
					if(MyAIType == AIType.Loop_4Row_R)
					{
						RowPos[0] = RowPos[0] + Random.Range(1, 3);
						if(RowPos[0] > 3)
						{
							RowPos[0] = RowPos[0] - 4;
						}
					}
					else
					{
						RowPos[0] = RowPos[0] + Random.Range(1, 4);
						if(RowPos[0] > 4)
						{
							RowPos[0] = RowPos[0] - 5;
						}
					}
				}
			}
			break;
		}
		MyPos = Mathf.Clamp(MyPos, -CreationRange.x, CreationRange.x);
	}
	//----------------------
	public enum DragType
	{
		/// <summary>
		/// Drag path families. HoldDrag stays in place, MoveDrag runs one way, LoopDrag wraps
		/// around at the edge and SinDrag zigzags. The Left and Right variants are chosen from
		/// LastPos_x when a drag starts.
		/// </summary>
		Random, HoldDrag, MoveDrag_Right, MoveDrag_Left,  MoveDrag_LoopRight, MoveDrag_LoopLeft, SinDrag_Right, SinDrag_Left
	}
	public DragType MyDragType = DragType.SinDrag_Left;//Drag移動方向
	/// <summary>
	/// A new drag may only start when the new position is within this distance of the last note.
	/// </summary>
	public float DragNoteRange = 55.0f;//產生Drag Note的檢查範圍
	public int DragNoteCount = 10;
	public int DragNoteSinCount = 5; //slin=1-->sin 1-1-1...
	public int DragNote_MinComboCount = 2;
	/// <summary>
	/// A combo drag must cover at least DragNote_MinTime seconds of stamps and is cut at
	/// DragNote_MaxTime.
	/// </summary>
	float DragNote_MinTime = 0.2f; //產生最小限制
	float DragNote_MaxTime = 2.0f; //產生最大限制
	/// <summary>
	/// Also the reference for the live analysis gates: desktop analyses every frame until
	/// ReadyEndTime − 20 s, iOS until ReadyEndTime − 10 s.
	/// </summary>
	public float ReadyEndTime = 120;
	//--------------------
	UnityEngine.GameObject SetNewDragNote(float Pos_x)
	{
		// Starts a drag run in Down mode. It resets the drag counter, picks a length for the path
		// family and chooses a direction from LastPos_x, then spawns the first drag note.
		vDragNoteCount = 0;
		// A Random drag type is resolved once and written back into MyDragType, so later drags
		// keep that family.
		if(MyDragType == DragType.Random)
		{
			switch(Random.Range(0, 4))
			{
			case 0:
				MyDragType = DragType.HoldDrag;
				break;
			case 1:
				MyDragType = DragType.MoveDrag_LoopLeft;
				break;
			case 2:
				MyDragType = DragType.MoveDrag_Left;
				break;
			default:
				MyDragType = DragType.SinDrag_Left;
				break;
			}
		}
		switch (MyDragType)
		{
		case DragType.HoldDrag:
			DragNoteCount = Random.Range(4,7);
			break;	
		case DragType.MoveDrag_LoopRight:
		case DragType.MoveDrag_LoopLeft:
			DragNoteCount = Random.Range(4,10);
			// With CreationRange.x 100, the run heads right when the last x is in [0, 50) or below
			// −50, and left otherwise, so runs tend to start away from the near edge.
			if(LastPos_x>=0 && LastPos_x < CreationRange.x/2 || LastPos_x < -CreationRange.x/2)
			{
				MyDragType = DragType.MoveDrag_LoopRight;
			}
			else 
			{
				MyDragType = DragType.MoveDrag_LoopLeft;
			}
			break;
		case DragType.MoveDrag_Right:
		case DragType.MoveDrag_Left:
			DragNoteCount = Random.Range(4,10);
			if(LastPos_x>=0 && LastPos_x < CreationRange.x/2 || LastPos_x < -CreationRange.x/2)
			{
				MyDragType = DragType.MoveDrag_Right;
			}
			else 
			{
				MyDragType = DragType.MoveDrag_Left;
			}
			break;
		case DragType.SinDrag_Right:
		case DragType.SinDrag_Left:
			DragNoteCount = Random.Range(7,12);
			DragNoteSinCount = Random.Range(2, 3);
			vDragNoteSinCount = 0;
			if(LastPos_x>=0 && LastPos_x < CreationRange.x/2 || LastPos_x < -CreationRange.x/2)
			{
				MyDragType = DragType.SinDrag_Right;
			}
			else 
			{
				MyDragType = DragType.SinDrag_Left;
			}
			break;
		}
		UnityEngine.GameObject NewNote = CreationDragNote(Pos_x);
		LastisDragNote = true;
		return NewNote;
	}
	/// <summary>
	/// Converts the pattern cursor into this note's x. Row and Sin patterns advance their step only
	/// for real notes (NoteCount &gt; 0), so drag-only stamps do not consume a step.
	/// </summary>
	float CalEnemyPos_x(int NoteCount)
	{
		float Pos_x = 0.0f;
		switch (MyAIType)
		{
		case AIType.Add:
			// Add spreads consecutive notes by NCount × PosOffset. NCount cycles 0 to NCount_Max,
			// so with defaults the offsets are 0, 10, 20, 30. Passing the edge restarts from a
			// random point.
			Pos_x = MyPos + NCount*PosOffset;
			if(Pos_x > CreationRange.x)
			{
				MyPos = Random.Range(-CreationRange.x/2, CreationRange.x/3);
				Pos_x = MyPos;
			}
			break;
		case AIType.Min:
			Pos_x = MyPos - NCount*PosOffset;
			if(Pos_x < -CreationRange.x)
			{
				MyPos = Random.Range(-CreationRange.x/3, CreationRange.x/2);
				Pos_x = MyPos;
			}
			break;
		default:
			// Types without their own case draw from the central two thirds (±66.7).
			Pos_x = Random.Range(-CreationRange.x*2/3, CreationRange.x*2/3);
			MyPos = Pos_x;
			break;
		case AIType.Random:
			Pos_x = Random.Range(-CreationRange.x, CreationRange.x);
			MyPos = Pos_x;
			break;
		case AIType.Random_4Row:
			// Fixed lanes: Random_4Row gives −90, −30, 30, 90; Random_5Row −100 to 100 in steps of
			// 50; Random_6Row −100, −60, −20, 20, 60, 100.
			Pos_x = -90 + 60 * Random.Range(0, 4);
			MyPos = Pos_x;
			break;
		case AIType.Loop_4Row:
		case AIType.Loop_4Row_R:
			// The Loop_4Row types walk RowPos cyclically. Each lane index is clamped to 0 to 3
			// before mapping to −90 + 60 × lane.
			Pos_x = -90 + 60 * Mathf.Clamp(RowPos[RowAI_ID], 0, 3);
			MyPos = Pos_x;
			if(NoteCount > 0)
			{
				RowAI_ID ++;
				if(RowAI_ID >= RowPos.Count)
				{
					RowAI_ID = 0;
				}
			}
			break;
		case AIType.Random_5Row:
			Pos_x = 50 * Random.Range(-2, 3);
			MyPos = Pos_x;
			break;
		case AIType.Loop_5Row:
		case AIType.Loop_5Row_R:
			Pos_x = -100 + 50 * Mathf.Clamp(RowPos[RowAI_ID], 0, 4);
			MyPos = Pos_x;
			if(NoteCount > 0)
			{
				RowAI_ID ++;
				if(RowAI_ID >= RowPos.Count)
				{
					RowAI_ID = 0;
				}
			}
			break;
		case AIType.Random_6Row:
			Pos_x = -100 + 40 * Random.Range(0, 6);
			MyPos = Pos_x;
			break;
		case AIType.Sin:
		case AIType.Sin1:
		case AIType.Sin2:
		case AIType.Sin3:
		case AIType.Sin4:
		case AIType.Sin_Add:
			// Sin_Add steps right by PosOffset + 5 per note from MyPos. When clamping cuts the
			// step, or after SinCount steps, it turns into Sin_Min from the reached point.
			Pos_x = Mathf.Clamp(MyPos + vSinCount * (PosOffset + 5.0f), -CreationRange.x, CreationRange.x);
			if(Pos_x < MyPos + vSinCount * (PosOffset + 5.0f))
			{
				MyPos = Pos_x;
				MyAIType = AIType.Sin_Min;
				vSinCount = 1;
			}
			else if(NoteCount > 0)
			{
				vSinCount ++;
				if (vSinCount > SinCount)
				{
					MyPos = Pos_x;
					MyAIType = AIType.Sin_Min;
					vSinCount = 1;
				}
			}
			break;
		case AIType.Sin_Min:
			Pos_x = Mathf.Clamp(MyPos - vSinCount * (PosOffset + 5.0f), -CreationRange.x, CreationRange.x);
			if(Pos_x > MyPos - vSinCount * (PosOffset + 5.0f))
			{
				MyPos = Pos_x;
				MyAIType = AIType.Sin_Add;
				vSinCount = 1;
			}
			else if(NoteCount > 0)
			{
				vSinCount ++;
				if (vSinCount > SinCount)
				{
					MyPos = Pos_x;
					MyAIType = AIType.Sin_Add;
					vSinCount = 1;
					vSinRound ++;
					if(vSinRound > SinRound)
					{
						vSinCount = 0;
						vSinRound = 0;
						DatumPos = Random.Range(-CreationRange.x, CreationRange.x);
						MyPos = DatumPos;
						if(MyPos <= 0)
						{
							MyAIType = AIType.Sin_Add;
						}
						else
						{
							MyAIType = AIType.Sin_Min;
						}
					}
				}
			}
			break;
		case AIType.Random_3Line:
			// Random_3Line keeps near the cursor, shifting by −15, 0 or +15 per note.
			Pos_x = Mathf.Clamp(MyPos + Random.Range(-1,2) *(PosOffset + 5.0f), -CreationRange.x, CreationRange.x);
			break;
		}
		return Pos_x;
	}
	/// <summary>
	/// Gives the next drag x from LastPos_x, stepping PosOffset × 0.6 (6 by default). It counts
	/// steps and turns the drag off after DragNoteCount notes or, for MoveDrag, before leaving the
	/// range.
	/// </summary>
	float CalDragNotePos_x()
	{
		float Pos_x = 0;
		float offset = PosOffset*0.6f;
		vDragNoteCount++;
		if(vDragNoteCount > DragNoteCount)
		{
			DragNoteStatus = false;
		}
		else
		{
			DragNoteStatus = true;
		}
		switch (MyDragType)
		{
		case DragType.HoldDrag:
			Pos_x = LastPos_x;
			break;
		// Loop variants wrap at the edge: going left past −100 restarts in [0, 100), going right
		// past 100 restarts in [−100, 0).
		case DragType.MoveDrag_LoopLeft:
			Pos_x = LastPos_x + (-offset);
			if(Pos_x < -CreationRange.x)
			{
				Pos_x = Random.Range(0, CreationRange.x);
			}
			break;
		case DragType.MoveDrag_LoopRight:
			Pos_x = LastPos_x + (offset);
			if(Pos_x > CreationRange.x)
			{
				Pos_x = Random.Range(-CreationRange.x, 0);
			}
			break;
		case DragType.MoveDrag_Left:
			Pos_x = LastPos_x + (-offset);
			if(Pos_x - offset < -CreationRange.x)
			{
				DragNoteStatus = false;
			}
			break;
		case DragType.MoveDrag_Right:
			Pos_x = LastPos_x + (offset);
			if(Pos_x + offset >CreationRange.x)
			{
				DragNoteStatus = false;
			}
			break;
		// SinDrag reverses on hitting the edge or after DragNoteSinCount steps, drawing a new step
		// count each time, which gives irregular zigzags.
		case DragType.SinDrag_Left:
			Pos_x = LastPos_x + (-offset);
			if(Pos_x < -CreationRange.x)
			{
				MyDragType = DragType.SinDrag_Right;
				Pos_x = LastPos_x + (offset);
				DragNoteSinCount = Random.Range(1, 3);
				vDragNoteSinCount = 0;
			}
			vDragNoteSinCount++;
			if(vDragNoteSinCount > DragNoteSinCount)
			{
				MyDragType = DragType.SinDrag_Right;
				DragNoteSinCount = Random.Range(1, 3);
				vDragNoteSinCount = 0;
			}
			break;
		default:
			Pos_x = LastPos_x + (offset);
			if(Pos_x > CreationRange.x)
			{
				MyDragType = DragType.SinDrag_Left;
				Pos_x = LastPos_x + (-offset);
				DragNoteSinCount = Random.Range(1, 4);
				vDragNoteSinCount = 0;
			}
			vDragNoteSinCount++;
			if(vDragNoteSinCount > DragNoteSinCount)
			{
				MyDragType = DragType.SinDrag_Left;
				DragNoteSinCount = Random.Range(1, 4);
				vDragNoteSinCount = 0;
			}
			break;
		}
		// With combo drags, ending the run here also closes the combo and advances NoteId.
		if(!DragNoteStatus && UseDragCombo)
		{
			CloseComboDrag();
		}
		return Pos_x;
	}
	//-----------Circle Mode-----------
	void MyCirclePosSet()
	{
		CheckHorAngle();
		switch(MyAIType)
		{
		case AIType.Add:
			MyPos += Time.deltaTime*PosValue;
			if(MyPos > MaxRange)
			{
				MyPos = Random.Range(MinRange, MaxRange);
				MyAIType = AIType.Min;
			}
			break;
		case AIType.Min:
			MyPos -= Time.deltaTime*PosValue;
			if(MyPos < MinRange)
			{
				MyPos = Random.Range(MinRange, MaxRange);
				MyAIType = AIType.Add;
			}
			break;
		case AIType.Random:
		case AIType.Random_Small:
		case AIType.Random_6Row:
		case AIType.Random_5Row:
		case AIType.Random_4Row:
			break;
		case AIType.Sin:
		case AIType.Sin1:
		case AIType.Sin2:
		case AIType.Sin3:
		case AIType.Sin4:
			int Style = 2;
			switch(MyAIType)
			{
			case AIType.Sin:
				Style = Random.Range(1,5);
				break;
			case AIType.Sin1:
				Style = 1;
				break;
			case AIType.Sin2:
				Style = 2;
				break;
			case AIType.Sin3:
				Style = 3;
				break;
			case AIType.Sin4:
				Style = 4;
				break;
			}
			switch(Style)
			{
			case 1:
				SinCount = 1;
				SinRound = 6;
				break;
			case 3:
				SinCount = 3;
				SinRound = 3;
				break;
			case 4:
				SinCount = 4;
				SinRound = 2;
				break;
			default:
				SinCount = 2;
				SinRound = 4;
				break;
			}
			vSinCount = 0;
			vSinRound = 0;
			// The Circle Sin datum is drawn from 40 to 69 (integer range around 55); at or below
			// 55 the pattern climbs, above it falls.
			DatumPos = 55 + Random.Range(-15, 15);
			MyPos = DatumPos;
			if(MyPos <= 55)
			{
				MyAIType = AIType.Sin_Add;
			}
			else
			{
				MyAIType = AIType.Sin_Min;
			}
			break;
		case AIType.Sin_Add:
		case AIType.Sin_Min:
			break;
		case AIType.Random_3Line:
			if(AITimer >= LineAITimer)
			{
				AITimer = 0.0f;
				// Random_3Line relocates the radius every LineAITimer seconds between 50 and the
				// unadjusted maximum vMaxRange; CalCirclePos_x later clamps it.
				MyPos = Random.Range(50.0f, vMaxRange);
			}
			break;
		case AIType.Loop_4Row:
		case AIType.Loop_5Row:
			RowTimer += Time.deltaTime;
			if(RowTimer >= RowAITimer)
			{
				RowTimer = 0.0f;
				RowAI_ID = 0;
				RowPos.Clear();
				// All Circle Loop types use four radius bands, so even Loop_5Row draws from 0 to 3
				// here.
				List<int> NewRowlist = new List<int> {0,1,2,3};
				RowPos_MaxCount = Random.Range(3, 5);
				for(int i=0; i<RowPos_MaxCount; i++)
				{
					if(NewRowlist.Count > 0)
					{
						int ListId = Random.Range(0, NewRowlist.Count);
						RowPos.Add(NewRowlist[ListId]);
						NewRowlist.RemoveAt(ListId);
					}
				}
			}
			break;
		case AIType.Loop_4Row_R:
		case AIType.Loop_5Row_R:
			RowTimer += Time.deltaTime;
			if(RowTimer >= RowAITimer)
			{
				RowTimer = 0.0f;
				RowAI_ID = 0;
				RowPos.Clear();
				RowPos_MaxCount = Random.Range(3, 5);
				for(int i=0; i<RowPos_MaxCount; i++)
				{
					RowPos.Add(Random.Range(0, 4));
				}
				bool isSame = true;
				for(int i=0; i<RowPos_MaxCount-1; i++)
				{
					if(RowPos[i] != RowPos[i+1])
					{
						isSame = false;
						break;
					}
				}
				if(isSame)
				{
					RowPos[0] = RowPos[0] + Random.Range(1, 3);
					if(RowPos[0] > 3)
					{
						RowPos[0] = RowPos[0] - 4;
					}
				}
			}
			break;
		}
	}
	/// <summary>
	/// Circle version of SetNewDragNote with longer runs (7 to 14 notes).
	/// </summary>
	UnityEngine.GameObject SetNewDragNote_Circle(float Pos_x)
	{
		vDragNoteCount = 0;
		if(MyDragType == DragType.Random)
		{
			switch(Random.Range(0, 4))
			{
			case 0:
				MyDragType = DragType.HoldDrag;
				break;
			case 1:
				MyDragType = DragType.MoveDrag_LoopLeft;
				break;
			case 2:
				MyDragType = DragType.MoveDrag_Left;
				break;
			default:
				MyDragType = DragType.SinDrag_Left;
				break;
			}
		}
		switch (MyDragType)
		{
		case DragType.HoldDrag:
			DragNoteCount = Random.Range(7,12);
			break;	
		case DragType.MoveDrag_LoopRight:
		case DragType.MoveDrag_LoopLeft:
			DragNoteCount = Random.Range(10,15);
			// With MinRange 40 and MaxRange 90 the cut points are 65, 77.5 and 52.5. The run heads
			// outward from [65, 77.5) or below 52.5, and inward otherwise.
			if(LastPos_x >= (MaxRange + MinRange)/2 && LastPos_x < (3*MaxRange + MinRange)/4 || LastPos_x < (MaxRange + 3*MinRange)/4)
			{
				MyDragType = DragType.MoveDrag_LoopRight;
			}
			else 
			{
				MyDragType = DragType.MoveDrag_LoopLeft;
			}
			break;
		case DragType.MoveDrag_Right:
		case DragType.MoveDrag_Left:
			DragNoteCount = Random.Range(10,15);
			if(LastPos_x >= (MaxRange + MinRange)/2 && LastPos_x < (3*MaxRange + MinRange)/4 || LastPos_x < (MaxRange + 3*MinRange)/4)
			{
				MyDragType = DragType.MoveDrag_Right;
			}
			else 
			{
				MyDragType = DragType.MoveDrag_Left;
			}
			break;
		case DragType.SinDrag_Right:
		case DragType.SinDrag_Left:
			DragNoteCount = Random.Range(10,15);
			DragNoteSinCount = Random.Range(2, 3);
			vDragNoteSinCount = 0;
			if(LastPos_x >= (MaxRange + MinRange)/2 && LastPos_x < (3*MaxRange + MinRange)/4 || LastPos_x < (MaxRange + 3*MinRange)/4)
			{
				MyDragType = DragType.SinDrag_Right;
			}
			else 
			{
				MyDragType = DragType.SinDrag_Left;
			}
			break;
		}
		UnityEngine.GameObject NewNote = CreationDragNote(Pos_x);
		LastisDragNote = true;
		return NewNote;
	}
	/// <summary>
	/// Converts the cursor to a Circle radius. The sign marks the side: a negative result is
	/// mirrored by the spawn and double-note code.
	/// </summary>
	float CalCirclePos_x(int NoteCount, float timeInterval)
	{
		float Pos_x = 0.0f;
		switch (MyAIType)
		{
		default:
			Pos_x = Mathf.Clamp(MyPos, MinRange, MaxRange);
			break;
		case AIType.Random_Small:
			// Random_Small stays in the middle half: with 40 and 90 that is 65 ± 12.5.
			Pos_x = (MaxRange + MinRange)/2 + Random.Range(-(MaxRange - MinRange)/4, (MaxRange - MinRange)/4);
			MyPos = Pos_x;
			break;
		case AIType.Random:
			Pos_x = Random.Range(MinRange, MaxRange);
			MyPos = Pos_x;
			break;
		case AIType.Random_4Row:
			// Random_4Row gives two radii here, MinRange or MinRange plus up to 40 (40 or 80 at
			// full range).
			Pos_x = MinRange + Mathf.Clamp(MaxRange - MinRange, 0.0f, 40.0f) * Random.Range(0, 2);
			MyPos = Pos_x;
			break;
		case AIType.Random_5Row:
			Pos_x = MinRange + (MaxRange - MinRange)/2 * Random.Range(0, 3);
			MyPos = Pos_x;
			break;
		case AIType.Random_6Row:
			Pos_x = MinRange + (MaxRange - MinRange)/3 * Random.Range(0, 4);
			MyPos = Pos_x;
			break;
		case AIType.Loop_4Row:
		case AIType.Loop_5Row:
		case AIType.Loop_4Row_R:
		case AIType.Loop_5Row_R:
			Pos_x = MinRange + (MaxRange - MinRange)/3 * Mathf.Clamp(RowPos[RowAI_ID], 0, 3);
			MyPos = Pos_x;
			if(NoteCount > 0)
			{
				RowAI_ID ++;
				if(RowAI_ID >= RowPos.Count)
				{
					RowAI_ID = 0;
				}
			}
			break;
		case AIType.Sin:
		case AIType.Sin1:
		case AIType.Sin2:
		case AIType.Sin3:
		case AIType.Sin4:
		case AIType.Sin_Add:
			// Sin climbs from MinRange in (Max − Min) / SinCount steps; with SinCount 2 this gives
			// 40, 65, 90. After SinCount steps it descends the same way.
			Pos_x = Mathf.Clamp(MinRange + vSinCount * (MaxRange - MinRange) / SinCount, MinRange, MaxRange);
			if(NoteCount > 0)
			{
				vSinCount ++;
			}
			if(vSinCount > SinCount)
			{
				MyPos = Pos_x;
				MyAIType = AIType.Sin_Min;
				vSinCount = 1;
			}
			break;
		case AIType.Sin_Min:
			Pos_x = Mathf.Clamp(MaxRange - vSinCount * (MaxRange - MinRange) / SinCount, MinRange, MaxRange);
			if(NoteCount > 0)
			{
				vSinCount ++;
			}
			if(vSinCount > SinCount)
			{
				MyPos = Pos_x;
				MyAIType = AIType.Sin_Add;
				vSinCount = 1;
				vSinRound ++;
			}
			break;
		case AIType.Random_3Line:
			Pos_x = Mathf.Clamp(MyPos, MinRange, MaxRange);
			break;
		}
		//-----雙押點旋轉時隨機反向
		if(SpinDoubleLine && timeInterval >= 0.15f && GameDate.Difficulty > 2 && Random.Range(0, 100) > 50)
		{
			Pos_x = -Pos_x;
		}
		return Pos_x;
	}
	/// <summary>
	/// Circle drag step with a fixed 10 offset. For negative (opposite-side) positions every step
	/// is mirrored, so Left and Right mean the same radial direction on both sides.
	/// </summary>
	float CalDragNote_CirclePos_x()
	{
		float Pos_x = 0;
		float offset = 10.0f;
		vDragNoteCount++;
		if(vDragNoteCount > DragNoteCount)
		{
			DragNoteStatus = false;
		}
		else
		{
			DragNoteStatus = true;
		}
		switch (MyDragType)
		{
		case DragType.HoldDrag:
		default:
			// HoldDrag keeps the last radius, clamped into the current band on its own side.
			if(LastPos_x >= 0)
			{
				Pos_x = Mathf.Clamp(LastPos_x, MinRange, MaxRange);
			}
			else
			{
				Pos_x = Mathf.Clamp(LastPos_x, -MaxRange, -MinRange);
			}
			break;
		// LoopLeft shrinks the radius and, past MinRange, restarts in the outer half; LoopRight
		// grows it and, past MaxRange, restarts in the inner half.
		case DragType.MoveDrag_LoopLeft:
			if(LastPos_x >= 0)
			{
				Pos_x = LastPos_x - offset;
				if(Pos_x < MinRange)
				{
					Pos_x = Random.Range((MinRange + MaxRange)/2, MaxRange);
				}
			}
			else
			{
				Pos_x = LastPos_x + offset;
				if(Pos_x > -MinRange)
				{
					Pos_x = Random.Range(-MaxRange, -(MinRange + MaxRange)/2);
				}
			}
			break;
		case DragType.MoveDrag_LoopRight:
			if(LastPos_x >= 0)
			{
				Pos_x = LastPos_x + offset;
				if(Pos_x > MaxRange)
				{
					Pos_x = Random.Range(MinRange, (MinRange + MaxRange)/2);
				}
			}
			else
			{
				Pos_x = LastPos_x - offset;
				if(Pos_x < -MaxRange)
				{
					Pos_x = Random.Range(-(MinRange + MaxRange)/2, -MinRange);
				}
			}
			break;
		case DragType.MoveDrag_Left:
			if(LastPos_x >= 0)
			{
				Pos_x = LastPos_x - offset;
				if(Pos_x - offset < MinRange)
				{
					MyDragType = DragType.MoveDrag_Right;
				}
			}
			else
			{
				Pos_x = LastPos_x + offset;
				if(Pos_x + offset > -MinRange)
				{
					MyDragType = DragType.MoveDrag_Right;
				}
			}
			break;
		case DragType.MoveDrag_Right:
			if(LastPos_x >= 0)
			{
				Pos_x = LastPos_x + offset;
				if(Pos_x + offset > MaxRange)
				{
					MyDragType = DragType.MoveDrag_Left;
				}
			}
			else
			{
				Pos_x = LastPos_x - offset;
				if(Pos_x - offset < -MaxRange)
				{
					MyDragType = DragType.MoveDrag_Left;
				}
			}
			break;
		case DragType.SinDrag_Left:
			if(LastPos_x >= 0)
			{
				Pos_x = LastPos_x - offset;
				if(Pos_x < MinRange)
				{
					MyDragType = DragType.SinDrag_Right;
					Pos_x = LastPos_x + offset;
					DragNoteSinCount = Random.Range(1, 3);
					vDragNoteSinCount = 0;
				}
				vDragNoteSinCount++;
				if(vDragNoteSinCount > DragNoteSinCount)
				{
					MyDragType = DragType.SinDrag_Right;
					DragNoteSinCount = Random.Range(1, 3);
					vDragNoteSinCount = 0;
				}
			}
			else
			{
				Pos_x = LastPos_x + offset;
				if(Pos_x > -MinRange)
				{
					MyDragType = DragType.SinDrag_Right;
					Pos_x = LastPos_x - offset;
					DragNoteSinCount = Random.Range(1, 3);
					vDragNoteSinCount = 0;
				}
				vDragNoteSinCount++;
				if(vDragNoteSinCount > DragNoteSinCount)
				{
					MyDragType = DragType.SinDrag_Right;
					DragNoteSinCount = Random.Range(1, 3);
					vDragNoteSinCount = 0;
				}
			}
			break;
		case DragType.SinDrag_Right:
			if(LastPos_x >= 0)
			{
				Pos_x = LastPos_x + offset;
				if(Pos_x > MaxRange)
				{
					MyDragType = DragType.SinDrag_Left;
					Pos_x = LastPos_x - offset;
					DragNoteSinCount = Random.Range(1, 4);
					vDragNoteSinCount = 0;
				}
				vDragNoteSinCount++;
				if(vDragNoteSinCount > DragNoteSinCount)
				{
					MyDragType = DragType.SinDrag_Left;
					DragNoteSinCount = Random.Range(1, 4);
					vDragNoteSinCount = 0;
				}
			}
			else
			{
				Pos_x = LastPos_x - offset;
				if(Pos_x < -MaxRange)
				{
					MyDragType = DragType.SinDrag_Left;
					Pos_x = LastPos_x + offset;
					DragNoteSinCount = Random.Range(1, 4);
					vDragNoteSinCount = 0;
				}
				vDragNoteSinCount++;
				if(vDragNoteSinCount > DragNoteSinCount)
				{
					MyDragType = DragType.SinDrag_Left;
					DragNoteSinCount = Random.Range(1, 4);
					vDragNoteSinCount = 0;
				}
			}
			break;
		}
		if(!DragNoteStatus && UseDragCombo)
		{
			CloseComboDrag();
		}
		return Pos_x;
	}
	/// <summary>
	/// Circle range depends on where notes will appear relative to the player. Yaw is projected
	/// forward by the note delay; near 90 or 270 degrees the full range is kept, and the range
	/// shrinks linearly to 75% of vMaxRange with distance from those angles.
	/// </summary>
	bool CheckHorAngle()//依照玩家水平角度修正圓形模式範圍
	{
		// The modulo runs only at 360 or above, so the bands below assume a non-negative sum.
		float HorAngle = OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed * GameDate.NoteDelayTime(Note.MoveType.Circle);
		if(HorAngle >= 360.0f)
		{
			HorAngle %= 360.0f;
		}
		if((HorAngle > 80.0f && HorAngle < 100.0f) || (HorAngle > 260.0f && HorAngle < 280.0f))
		{
			MaxRange_Adj = 1.0f;
			MaxRange = vMaxRange * MaxRange_Adj;
		}
		else if((HorAngle > 20.0f && HorAngle < 160.0f) || (HorAngle > 200.0f && HorAngle < 340.0f))
		{
			float AngleDiff = 0.0f;
			if(HorAngle > 20.0f && HorAngle <= 80.0f)
			{
				AngleDiff = 80.0f - HorAngle;
			}
			else if(HorAngle < 160.0f && HorAngle >= 100.0f)
			{
				AngleDiff = HorAngle - 100.0f;
			}
			else if(HorAngle > 200.0f && HorAngle <= 260.0f)
			{
				AngleDiff = 260.0f - HorAngle;
			}
			else if(HorAngle < 340.0f && HorAngle >= 280.0f)
			{
				AngleDiff = HorAngle - 280.0f;
			}
			AngleDiff = Mathf.Clamp(AngleDiff, 0.0f, 55.0f);
			// Example: a projected yaw of 50 gives AngleDiff 30, adj = 1 − 0.25 × 30 / 55 ≈ 0.864
			// and MaxRange ≈ 77.7. CheckDoubleNote allows doubles only when adj is at least 0.95.
			MaxRange_Adj = 1.0f - 0.25f * (AngleDiff / 55.0f);
			MaxRange = vMaxRange * MaxRange_Adj;
		}
		else
		{
			MaxRange_Adj = 0.75f;
			MaxRange = vMaxRange * MaxRange_Adj;
		}
		// Returns true for projected yaw within 35 degrees of 90 or 270.
		if((HorAngle > 55.0f && HorAngle < 125.0f) || (HorAngle > 235.0f && HorAngle < 305.0f))
		{
			return true;
		}
		return false;
	}
	//--------------------
	public int vDragNoteCount;
	public int vDragNoteSinCount;
	bool DragNoteReload;//暫停回復機制
	float DragNoteReloadTimer;//暫停回復機制
	//---------------------
	bool LastisDragNote;
	bool DragNoteStatus;//滑桿產生觸發
	public bool UseDragCombo = true;//是否延長拖曳長度(避免單點不到)
	int vDragNote_Combo;//連續生成數
	float DragStartTime;//開始時刻
	float DragEndTime;//結束時刻
	bool FullDragNote;//拖動長度是否滿足規定
	/// <summary>
	/// Decides whether enough quick stamps follow NoteId to justify a drag. Without combo drags it
	/// needs DragNote_MinComboCount stamps, each 0.05 to DragNoteMaxInterval seconds after the
	/// previous one.
	/// </summary>
	bool CheckNewDragNote()
	{
		bool NewDrag = false;
		if (UseDragCombo)
		{
			NewDrag = CheckNewComboDragNote();
		}
		else
		{
			if(GameDate.NoteId + DragNote_MinComboCount <= GameDate.PreviewNoteList.Count)
			{
				int NewComboCount = 0;
				float LastComboTime = GameDate.PreviewNoteList[GameDate.NoteId];
				for(int i=0; i<DragNote_MinComboCount - 1 ; i++)
				{
					float NewComboTime = GameDate.PreviewNoteList[GameDate.NoteId + i + 1] - LastComboTime;
					if(NewComboTime > DragNoteMaxInterval || NewComboTime <0.05f)
					{
						break;
					}
					NewComboCount++;
					LastComboTime = GameDate.PreviewNoteList[GameDate.NoteId + i + 1];
				}
				if(NewComboCount >= DragNote_MinComboCount-1)
				{
					NewDrag = true;
				}
			}
		}
		return NewDrag;
	}
	/// <summary>
	/// Measures how long a combo drag can run by scanning stamps from NoteId while each gap is at
	/// most DragNoteMaxInterval and the span stays within DragNote_MaxTime. FullDragNote records
	/// that the scan hit a limit rather than the list end.
	/// </summary>
	bool CheckNewComboDragNote()
	{
		FullDragNote = false;
		bool NewDrag = false;
		if(GameDate.PreviewNoteList[GameDate.PreviewNoteList.Count - 1] - GameDate.PreviewNoteList[GameDate.NoteId] >= DragNote_MinTime)
		{
			DragStartTime = GameDate.PreviewNoteList[GameDate.NoteId];
			int i=0;
			// Example with 0.1 s gaps from 10.0: the scan walks 10.1, 10.2 and onward until a gap
			// above 0.14 or a span over 2.0 s. A run reaching 10.4 gives DragEndTime 10.4 and a
			// 0.4 s span, which is accepted as at least 0.2 s.
			for(int k=0; k<GameDate.PreviewNoteList.Count - GameDate.NoteId - 1; k++)
			{
				float NewComboTime = GameDate.PreviewNoteList[GameDate.NoteId + k + 1] - GameDate.PreviewNoteList[GameDate.NoteId + k];
				if(NewComboTime > DragNoteMaxInterval)
				{
					FullDragNote = true;
					break;
				}
				i++;
				//增長到結束時間
				if(GameDate.PreviewNoteList[GameDate.NoteId + i] - DragStartTime > DragNote_MaxTime)
				{
					FullDragNote = true;
					break;
				}
			}
			DragEndTime = GameDate.PreviewNoteList[GameDate.NoteId + i];
			if(DragEndTime - DragStartTime >= DragNote_MinTime)
			{
				NewDrag = true;
				vDragNote_Combo = 1;
			}
		}
		return NewDrag;
	}
	/// <summary>
	/// Rescans from NoteId when a combo drag reaches its end time without a limit having been hit,
	/// in case the live analysis has appended more stamps since. It returns true only if the end
	/// moved later.
	/// </summary>
	bool CheckComboDragNote()
	{
		Debug.Log("再次檢查游標長度");
		bool UseNewComboTime = false;
		int i=0;
		for(int k=0; k<GameDate.PreviewNoteList.Count - GameDate.NoteId - 1; k++)
		{
			float NewComboTime = GameDate.PreviewNoteList[GameDate.NoteId + k + 1] - GameDate.PreviewNoteList[GameDate.NoteId + k];
			if(NewComboTime > DragNoteMaxInterval)
			{
				FullDragNote = true;
				break;
			}
			i++;
			//增長到結束時間
			if(GameDate.PreviewNoteList[GameDate.NoteId + i] - DragStartTime > DragNote_MaxTime)
			{
				FullDragNote = true;
				break;
			}
		}
		if(DragEndTime < GameDate.PreviewNoteList[GameDate.NoteId + i])
		{
			DragEndTime = GameDate.PreviewNoteList[GameDate.NoteId + i];
			UseNewComboTime = true;
		}
		else
		{
			UseNewComboTime = false;
		}
		return UseNewComboTime;
	}
	/// <summary>
	/// Drives an active combo drag each frame. It closes the drag after DragNote_MaxTime, on
	/// DragNoteReload, or at the end time when no extension is found; otherwise it spawns one drag
	/// note every 0.1 s after DragStartTime.
	/// </summary>
	void ComboDragNoteSet(float vTime)
	{
		if (DragNoteReload || vTime - DragStartTime > DragNote_MaxTime)//暫停回復機制
		{
			CloseComboDrag();
		}
		else if(vTime >= DragEndTime)  
		{   
			if(FullDragNote)  
			{
				CloseComboDrag();
			}
			else //再次檢查Note
			{
				if(!CheckComboDragNote())
				{
					Debug.Log("游標間隔不足");
					CloseComboDrag();
				}
			}
		}
		else if (vTime >= DragStartTime + vDragNote_Combo * 0.1f)  
		{
			vDragNote_Combo ++;
			GameObject NewNote = FalseNote;//用來回傳產生那種note
			float CreationPos_x = 0.0f;
			switch (NoteMoveType)
			{
			case Note.MoveType.Down:
				CreationPos_x = CalDragNotePos_x();
				NewNote = CreationDragNote(CreationPos_x);
				LastisDragNote = true;
				break;
			case Note.MoveType.Circle:
				CreationPos_x = CalDragNote_CirclePos_x();
				NewNote = CreationDragNote(CreationPos_x);
				LastisDragNote = true;
				break;
			}
			if(!NewNote.Equals(FalseNote))
			{
				LastPos_x = CreationPos_x;
				LastCreationTime = vTime;
				UnitySingletonG<StageData>.Instance.ActiveNoteList.Add(NewNote.GetComponent<Note>());
				NCountCal();
			}		
		}
	}
	/// <summary>
	/// Ends a combo drag and skips NoteId past every stamp already due by Playtime, so stamps
	/// covered by the drag are not spawned again as regular notes.
	/// </summary>
	void CloseComboDrag()
	{
		DragNoteStatus = false;
		vDragNote_Combo = 1;
		int i =0;
		for(; i+GameDate.NoteId < GameDate.PreviewNoteList.Count; i++)
		{
			if(GameDate.PreviewNoteList[i + GameDate.NoteId] > Playtime)
			{
				break;
			}
		}
		GameDate.NoteId += i;
	}
	//-----------Hold Note -----------
	float HoldNoteMaxInterval = 0.165f;
	float HoldNote_MinTime = 0.5f;
	float HoldNote_MaxTime = 1.2f;
	bool UseHold;
	bool HoldNoteStatus;//是否開啟Holdnote鎖定範圍
	bool FullHoldNote;//true-->開放dragnote，holdnote,doublenote，false-->關閉dragnote
	public bool HoldStatus_DragClose = false;//true-->開放holdnote時關閉dragnote
	Note LockHoldNote;
	int LockHoldNoteId;
	int HoldStatus_EndID;
	float HoldStartTime;
	float HoldEndTime;
	/// <summary>
	/// While a hold is active, other notes are remapped into this band, which PosLimitCal places on
	/// the far side of the hold.
	/// </summary>
	float PosLimit_Min = -50.0f;
	float PosLimit_Max = 50.0f;
	/// <summary>
	/// Like the combo drag scan, but with hold limits. On success it fixes HoldStartTime,
	/// HoldEndTime and HoldStatus_EndID, which CreationHoldNote and NoteInitial read right after.
	/// Example: stamps every 0.1 s from 10.0 up to 10.6, then 11.0, give a 0.6 s hold.
	/// </summary>
	bool CheckNewHoldNote()
	{
		bool NewHoldStatus = false;
		FullHoldNote = false;
		if(GameDate.PreviewNoteList[GameDate.PreviewNoteList.Count - 1] - GameDate.PreviewNoteList[GameDate.NoteId] >= HoldNote_MinTime)
		{
			HoldStartTime = GameDate.PreviewNoteList[GameDate.NoteId];
			{	//確認時間間隔是否足夠
				int i=0;
				for(int k=0; k<GameDate.PreviewNoteList.Count - GameDate.NoteId - 1; k++)
				{
					float NewComboTime = GameDate.PreviewNoteList[GameDate.NoteId + k + 1] - GameDate.PreviewNoteList[GameDate.NoteId + k];
					if(NewComboTime > HoldNoteMaxInterval)
					{
						FullHoldNote = true;
						break;
					}
					i++;
					//增長到結束時間
					if(GameDate.PreviewNoteList[GameDate.NoteId + i] - HoldStartTime > HoldNote_MaxTime)
					{
						FullHoldNote = true;
						break;
					}
				}
				HoldEndTime = GameDate.PreviewNoteList[GameDate.NoteId + i];
				//再次確認長度（Holdnote不能太短）
				if(HoldEndTime - HoldStartTime >= HoldNote_MinTime)
				{
					NewHoldStatus = true;
					HoldStatus_EndID = GameDate.NoteId + i;
				}
			}
		}
		return NewHoldStatus;
	}
	/// <summary>
	/// Grows the live hold by at most one following stamp per frame. The note and its NoteValueList
	/// entry (LockHoldNoteId) are updated together, and growth stops on a larger gap, after 1.2 s,
	/// or when the note dies.
	/// </summary>
	void CheckLockHoldNote(float vTime)
	{
		if(LockHoldNote.MyStatus == Note.Status.Death)
		{
			FullHoldNote = true;
		}
		else
		{
			if(HoldStatus_EndID + 1 < GameDate.PreviewNoteList.Count)
			{
				float IntervalTime = GameDate.PreviewNoteList[HoldStatus_EndID+1] - GameDate.PreviewNoteList[HoldStatus_EndID];
				if(IntervalTime > HoldNoteMaxInterval)
				{
					FullHoldNote = true;
				}
				else
				{
					HoldStatus_EndID ++;
					HoldEndTime = GameDate.PreviewNoteList[HoldStatus_EndID];
					LockHoldNote.HoldLengthSet(HoldEndTime - HoldStartTime);
					GameDate.NoteValueList[LockHoldNoteId] = HoldEndTime - HoldStartTime;
				}
			}
			if(vTime - HoldStartTime > HoldNote_MaxTime)
			{
				FullHoldNote = true;
			}
		}
	}
	void CheckHoldNoteEnd()
	{
		// The hold lock is kept 0.5 s past the hold end so notes spawned meanwhile stay remapped.
		// It is then cleared and the next regular note is treated as following a drag.
		if(HoldNoteStatus && Playtime > HoldEndTime+0.5f)
		{
			HoldNoteStatus = false;
			LockHoldNote = null;
			LastisDragNote = true;
			DragNoteStatus = false;
		}
	}
	//-----------Arrow Note -----------
	public float ArrowNoteRate = 30.0f;
	//--------------------------
	UnityEngine.GameObject CheckDoubleNote(int NoteCount, float Pos_x)
	{
		// NoteCount 0 (drag-only stamps) yields FalseNote, and 1 yields a plain note. For 2 or
		// more, a double is chosen when doubles are enabled and a 0 to 99 roll beats ArrowNoteRate
		// (69 in 100 at the default 30) or arrows are off; otherwise an arrow, if enabled.
		GameObject NewNote = FalseNote;//用來回傳產生那種note
		if(NoteCount > 0)
		{
			bool DoubleTag = false;
			if(NoteCount >= 2)
			{
				bool CanDouble = false;//是否生成雙押
				bool UseArrow = false; //是否生成方向押
				//-----
				if(NoteMoveType == Note.MoveType.Circle)
				{
					if(UseDoubleNote)
					{
						if(Random.Range(0, 100) > ArrowNoteRate || !UseArrowNote)
						{
							// Circle doubles also need MaxRange_Adj at least 0.95, so they appear
							// only near the favoured player angles. In Down mode an active hold
							// blocks them instead.
							if(MaxRange_Adj >= 0.95f)
							{
								CanDouble = true;
							}
						}
					}
					if (UseArrowNote)
					{
						UseArrow = true;
					}
				}
				else
				{
					if(UseDoubleNote)
					{
						if(Random.Range(0, 100) > ArrowNoteRate || !UseArrowNote)
						{
							if(!HoldNoteStatus)
							{
								CanDouble = true;
							}
						}
					}
					if (UseArrowNote)
					{
						UseArrow = true;
					}
				}
				//-----
				if(CanDouble)
				{
					if(NoteMoveType == Note.MoveType.Circle)
					{
						// In Circle mode the first note of a double pins LastPos_x. Without spin
						// mode it is forced to MinRange so its partner lands in the outer band on
						// the same side.
						if(SpinDoubleLine)
						{
							LastPos_x = Pos_x;//鎖定雙押點
						}
						else
						{
							Pos_x = MinRange;
							LastPos_x = Pos_x;//鎖定雙押點
						}
						isSetLastPos = true;
					}
					NewNote = CreationDoubleNote(Pos_x);
					UseDouble = true;
					LastisDragNote = false;
					DragNoteStatus = false;
					DoubleTag = true;
				}
				else if(UseArrow)
				{
					if(NoteMoveType == Note.MoveType.Circle)
					{
						// Circle arrow radii are capped lower as the range shrinks: 50, 55, 80 or
						// 85 depending on MaxRange_Adj.
						if(MaxRange_Adj < 0.90f)
						{
							Pos_x = Mathf.Clamp(Pos_x, MinRange, 50.0f);
						}
						else if(MaxRange_Adj < 0.95f)
						{
							Pos_x = Mathf.Clamp(Pos_x, MinRange, 55.0f);
						}
						else if(MaxRange_Adj < 1.0f)
						{
							Pos_x = Mathf.Clamp(Pos_x, MinRange, 80.0f);
						}
						else
						{
							Pos_x = Mathf.Clamp(Pos_x, MinRange, 85.0f);
						}
						LastPos_x = Pos_x;
						isSetLastPos = true;
					}
					NewNote = CreationArrowNote(Pos_x);
					LastisDragNote = false;
					DragNoteStatus = false;
					DoubleTag = true;
				}
			}
			if(!DoubleTag)
			{
				NewNote = CreationNote(Pos_x);
				LastisDragNote = false;
				DragNoteStatus = false;
			}
		}
		return NewNote;
	}
	/// <summary>
	/// NCount cycles 0, 1, …, NCount_Max, then back to 0. With the default 3 that is four values,
	/// which drive the Add/Min offsets and the Radiation angle spread.
	/// </summary>
	void NCountCal()
	{   //NCount_Max = 3
		if(NCount >= NCount_Max)
		{
			NCount = 0;
		}
		else
		{
			NCount ++;
		}
	}
	//-----------------------------Initial---------------------------
	void NoteInitial(Note NewNote, float Pos_x, int Count)
	{
		// Places a pooled note for the move type and calls RestNote with the current Playtime,
		// which must already be up to date. Down hold notes read HoldEndTime − HoldStartTime, so
		// CheckNewHoldNote must run before CreationHoldNote.
		switch (NoteMoveType)
		{
		case Note.MoveType.Radiation:
			NewNote.transform.position = OriginPosition;
			if (Count >= 2)
			{
				NewNote.Angle = MyAngle + NCount*AngleOffset;
			}
			else 
			{
				NewNote.Angle = MyAngle;
			}
			break;
		case Note.MoveType.Circle:
			NewNote.transform.position = OriginPosition;
			// The Circle angle is the player's yaw projected forward by the note delay, wrapped
			// once past 360.
			NewNote.Angle = (OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed * GameDate.NoteDelayTime(Note.MoveType.Circle));
			if(NewNote.Angle > 360)
			{	
				NewNote.Angle = NewNote.Angle - 360.0f;
			}
			NewNote.CircleMode_Pos = Pos_x;
			break;
		case Note.MoveType.Down:
			if (NewNote.MyNoteType == NoteDate.NoteType.HoldNote)
			{
				NewNote.HoldLengthSet(HoldEndTime - HoldStartTime);
				NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, 0);
			}
			else if (NewNote.MyNoteType == NoteDate.NoteType.ArrowNote)
			{
				NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, 0);
			}
			else if (UseLockPos)//---------LockPos
			{
				// Locked notes start at the shared lock point and carry a target 100 units behind
				// the origin line, offset by the pattern x.
				if (isLockPos)//-- Lock
				{
					NewNote.isLockPos = true;
					NewNote.transform.position = LockStartPos;
					NewNote.LockStartPos = LockStartPos;
					NewNote.TragetPos = new Vector3(0, 0, -100) + new Vector3(Pos_x, 0, 0);
					NewNote.MyLockMode = LockMode;
				}
				else//-- Normal
				{
					NewNote.isLockPos = false;
					NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, 0);
				}
			}
			else//-------------Normal
			{
				NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, 0);
			}
			break;
		}
		NewNote.RestNote(Playtime);
	}
	/// <summary>
	/// Takes the next Note slot; if that slot is busy and the DoubleNote slot is free, a double
	/// note is used instead. Each fallback fires only when the other slot is free, so the two
	/// methods cannot call each other in a loop.
	/// </summary>
	UnityEngine.GameObject CreationNote(float Pos_x)//Note
	{
		GameObject NewNote = FalseNote;
		// During a hold, the pattern x from ±CreationRange.x is squeezed into the PosLimit band
		// before placement and recording.
		if (!NotePool[NotePoolID].activeSelf)
		{
			//----Hold Note--
			if(HoldNoteStatus)
			{
				Pos_x = PosLimit_Convert(Pos_x);
			}
			NewNote = NotePool[NotePoolID];
			NewNote.SetActive(true);
			NoteInitial (NewNote.GetComponent<Note>(), Pos_x, 1);
			AddNoteList (Pos_x, 1, 0, NoteWeight);
			NotePoolID++;
			//-----
			if (NotePoolID >= NotePool.Length) {
				NotePoolID = 0;
			}
		}
		if(NewNote == FalseNote && DoubleNotePool != null && !DoubleNotePool[DoubleNotePoolID].activeSelf)
		{
			NewNote = CreationDoubleNote(Pos_x);
		}
		return NewNote;
	}
	/// <summary>
	/// The DoubleNote pool must exist here; callers reach it only with UseDoubleNote or a
	/// DoubleNotePrefab check.
	/// </summary>
	UnityEngine.GameObject CreationDoubleNote(float Pos_x)//Double Note
	{	
		GameObject NewNote = FalseNote;
		if (!DoubleNotePool[DoubleNotePoolID].activeSelf)
		{
			if(HoldNoteStatus)
			{
				Pos_x = PosLimit_Convert(Pos_x);
			}
			NewNote = DoubleNotePool[DoubleNotePoolID];
			NewNote.SetActive(true);
			NoteInitial (NewNote.GetComponent<Note>(), Pos_x, 2);
			AddNoteList (Pos_x, 2, 0, DoubleNoteWeight);
			DoubleNotePoolID++;
			//-----
			if (DoubleNotePoolID >= DoubleNotePool.Length) {
				DoubleNotePoolID = 0;
			}
		}
		if(NewNote == FalseNote && !NotePool[NotePoolID].activeSelf)
		{
			NewNote = CreationNote(Pos_x);
		}
		return NewNote;
	}
	/// <summary>
	/// Drag notes have no fallback pool; a busy slot drops the drag.
	/// </summary>
	UnityEngine.GameObject CreationDragNote(float Pos_x)//Drag Note
	{	
		GameObject NewNote = FalseNote;
		if (!DragNotePool[DragNotePoolID].activeSelf)
		{
			if(HoldNoteStatus)
			{
				Pos_x = PosLimit_Convert(Pos_x);
			}
			NewNote = DragNotePool[DragNotePoolID];
			NewNote.SetActive(true);
			NoteInitial (NewNote.GetComponent<Note>(), Pos_x, 0);
			AddNoteList (Pos_x, 0, 0, DragNoteWeight);
			DragNotePoolID++;
			//-----
			if (DragNotePoolID >= DragNotePool.Length) {
				DragNotePoolID = 0;
			}
		}
		return NewNote;
	}
	UnityEngine.GameObject CreationArrowNote(float Pos_x)//Arrow Note
	{
		GameObject NewNote = FalseNote;
		if (!ArrowNotePool[ArrowNotePoolID].activeSelf)
		{
			//----Hold Note--
			if(HoldNoteStatus)
			{
				Pos_x = PosLimit_Convert(Pos_x);
			}
			//--------------
			NewNote = ArrowNotePool[ArrowNotePoolID];
			NewNote.SetActive(true);
			NoteInitial (NewNote.GetComponent<Note>(), Pos_x, 1);
			// In Circle mode the recorded arrow value is relative to the note's angle, so replay
			// can rebuild it against a different player yaw.
			if(NoteMoveType == Note.MoveType.Circle)
			{
				AddNoteList (Pos_x, 3, NewNote.GetComponent<Note>().ArrowNoteAngle - NewNote.GetComponent<Note>().Angle, ArrowNoteWeight);
			}
			else
			{
				AddNoteList (Pos_x, 3, NewNote.GetComponent<Note>().ArrowNoteAngle, ArrowNoteWeight);
			}
			ArrowNotePoolID++;
			//-----
			if (ArrowNotePoolID >= ArrowNotePool.Length) {
				ArrowNotePoolID = 0;
			}
		}
		if(NewNote == FalseNote)
		{
			NewNote = CreationNote(Pos_x);
		}
		return NewNote;
	}
	/// <summary>
	/// Chart version: applies the stored arrow angle before recording, so the recorded value
	/// follows the chart.
	/// </summary>
	UnityEngine.GameObject CreationArrowNote(float Pos_x, float ArrowAngle)//Arrow Note
	{
		GameObject NewNote = FalseNote;
		if (!ArrowNotePool[ArrowNotePoolID].activeSelf)
		{
			//----Hold Note--
			if(HoldNoteStatus)
			{
				Pos_x = PosLimit_Convert(Pos_x);
			}
			//--------------
			NewNote = ArrowNotePool[ArrowNotePoolID];
			NewNote.SetActive(true);
			NoteInitial (NewNote.GetComponent<Note>(), Pos_x, 1);
			NewNote.GetComponent<Note>().ArrowAngleSet(ArrowAngle);
			if(NoteMoveType == Note.MoveType.Circle)
			{
				AddNoteList (Pos_x, 3, NewNote.GetComponent<Note>().ArrowNoteAngle - NewNote.GetComponent<Note>().Angle, ArrowNoteWeight);
			}
			else
			{
				AddNoteList (Pos_x, 3, NewNote.GetComponent<Note>().ArrowNoteAngle, ArrowNoteWeight);
			}
			ArrowNotePoolID++;
			//-----
			if (ArrowNotePoolID >= ArrowNotePool.Length) {
				ArrowNotePoolID = 0;
			}
		}
		if(NewNote == FalseNote)
		{
			NewNote = CreationNote(Pos_x);
		}
		return NewNote;
	}
	//------雙押產生需分別定義Pos
	bool CreationDoubleNote(GameObject vNote)
	{
		// Spawns the partner of a double and registers it. Down mode moves 2 × PosOffset + 10 (30
		// by default) toward the center: x 40 gives 10, and x −20 gives 10. Locked notes use the
		// target x instead of the spawn x.
		GameObject NewNote = FalseNote;
		float IntervalPos = vNote.transform.position.x - OriginPosition.x;
		switch (NoteMoveType)
		{
		case Note.MoveType.Radiation:
			IntervalPos = 0;
			break;
		case Note.MoveType.Circle:
			// Spin mode puts the partner on the opposite side, in the outer band when the first
			// note is inner and vice versa. For example, radius 45 gives a partner between −50 and
			// −MaxRange.
			if(SpinDoubleLine)
			{
				IntervalPos = -vNote.GetComponent<Note>().CircleMode_Pos;
				if(IntervalPos > 0)
				{
					if(Mathf.Abs(IntervalPos) < (MinRange + MaxRange)/2)
					{
						IntervalPos = Random.Range(50.0f, MaxRange);
					}
					else
					{
						IntervalPos = Random.Range(MinRange, (MinRange + MaxRange)/2);
					}
				}
				else
				{
					if(Mathf.Abs(IntervalPos) < (MinRange + MaxRange)/2)
					{
						IntervalPos = -Random.Range(50.0f, MaxRange);
					}
					else
					{
						IntervalPos = -Random.Range(MinRange, (MinRange + MaxRange)/2);
					}
				}
			}
			else
			{
				IntervalPos = Random.Range(MinRange + 50.0f, MaxRange);
			}
			break;
		default:
			if(UseLockPos && isLockPos)
			{
				IntervalPos = vNote.GetComponent<Note>().TragetPos.x;
			}
			if(IntervalPos > 0)
			{
				IntervalPos -= 2*PosOffset + 10.0f;
			}
			else
			{
				IntervalPos += 2*PosOffset + 10.0f;
			}
			break;
		}
		NewNote = CreationDoubleNote(IntervalPos);
		if(!NewNote.Equals(FalseNote))
		{
			UnitySingletonG<StageData>.Instance.ActiveNoteList.Add(NewNote.GetComponent<Note>());
			return true;
		}
		else
		{
			Debug.Log("NOTE不足");
			return false;
		}
	}
	//----Hold------
	UnityEngine.GameObject CreationHoldNote(float Pos_x)
	{
		// Live hold note: an x within ±20 is pushed out to ±20. Its NoteValueList index is
		// remembered for extension, and hold status is switched on, which blocks doubles and (with
		// HoldStatus_DragClose) drags.
		GameObject NewNote = FalseNote;
		if (!HoldNotePool[HoldNotePoolID].activeSelf)
		{
			//----過小
			if (Pos_x > -20 && Pos_x < 20) 
			{
				if (Pos_x < 0) {
					Pos_x = -20;
				} else {
					Pos_x = 20;
				}
			}//--------
			NewNote = HoldNotePool[HoldNotePoolID];
			LockHoldNote = HoldNotePool[HoldNotePoolID].GetComponent<Note>();
			NewNote.SetActive(true);
			NoteInitial (NewNote.GetComponent<Note>(), Pos_x, 2);
			AddNoteList (Pos_x, 4, HoldEndTime - HoldStartTime, HoldNoteWeight);
			// This index is valid because AddNoteList has just appended the value entry. It runs
			// only in PreviewList mode, where that append happens.
			LockHoldNoteId = GameDate.NoteValueList.Count - 1;
			HoldNotePoolID++;
			//-----
			if (HoldNotePoolID >= HoldNotePool.Length) {
				HoldNotePoolID = 0;
			}
			UseHold = true;
			LastisDragNote = true;
			DragNoteStatus = false;
			HoldNoteStatus = true;
			//--------
			PosLimitCal(Pos_x);
		}
		return NewNote;
	}
	/// <summary>
	/// Chart hold note with a fixed duration. It adds its power directly, because HoldNoteInitial
	/// does not record to the chart lists.
	/// </summary>
	UnityEngine.GameObject CreationHoldNote(float Pos_x, float HoldTime)
	{
		GameObject NewNote = FalseNote;
		if (!HoldNotePool[HoldNotePoolID].activeSelf)
		{
			NewNote = HoldNotePool[HoldNotePoolID];
			LockHoldNote = HoldNotePool[HoldNotePoolID].GetComponent<Note>();
			NewNote.SetActive(true);
			HoldNoteInitial (NewNote.GetComponent<Note>(), Pos_x, 2, HoldTime);
			GameDate.NoteTotalPower += HoldNoteWeight;
			GameDate.NotePowerList.Add(HoldNoteWeight);
			HoldNotePoolID++;
			//-----
			if (HoldNotePoolID >= HoldNotePool.Length) {
				HoldNotePoolID = 0;
			}
		}
		return NewNote;
	}
	void HoldNoteInitial(Note NewNote, float Pos_x, int Count, float HoldTime)
	{
		switch (NoteMoveType)
		{
		case Note.MoveType.Radiation:
			NewNote.HoldLengthSet(HoldTime);
			NewNote.transform.position = OriginPosition;
			if (Count >= 2)
			{
				NewNote.Angle = MyAngle + NCount*AngleOffset;
			}
			else 
			{
				NewNote.Angle = MyAngle;
			}
			break;
		case Note.MoveType.Circle:
			NewNote.HoldLengthSet(HoldTime);
			NewNote.transform.position = OriginPosition;
			NewNote.Angle = (OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed * GameDate.NoteDelayTime(Note.MoveType.Circle));
			if(NewNote.Angle > 360)
			{	
				NewNote.Angle = NewNote.Angle - 360.0f;
			}
			NewNote.CircleMode_Pos = Pos_x;
			break;
		case Note.MoveType.Down:
			NewNote.HoldLengthSet(HoldTime);
			NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, 0);
			break;
		}
		NewNote.RestNote(Playtime);
	}
	/// <summary>
	/// Linear map from [−CreationRange.x, CreationRange.x] onto [PosLimit_Min, PosLimit_Max].
	/// Example: hold at −40 sets the band to [−10, 100], so x 0 becomes 110 × 100 / 200 − 10 = 45.
	/// </summary>
	float PosLimit_Convert(float Pos_x)
	{
		float IntervalPos = PosLimit_Max - PosLimit_Min;
		float ConvertPos = IntervalPos * (Pos_x + CreationRange.x)/(CreationRange.x*2) + PosLimit_Min;
		return ConvertPos;
	}
	/// <summary>
	/// The band keeps a 30-unit gap from the hold on its far side. For example, a hold at 40 gives
	/// [−100, 10].
	/// </summary>
	void PosLimitCal(float HoldNotePos_x)
	{
		if(HoldNotePos_x < 0.0f)
		{
			PosLimit_Min = HoldNotePos_x + 30.0f;
			PosLimit_Max = CreationRange.x;
		}
		else
		{
			PosLimit_Min = -CreationRange.x;
			PosLimit_Max = HoldNotePos_x - 30.0f;
		}
	}
	//Add Note List    最後一個為定值
	void AddNoteList(float NewNotePos, int NewNoteType, float NewNoteSPValue, float NotePower)
	{
		// The chart lists grow only in PreviewList mode, where they become the generated chart
		// with Playtime as the stamp. Power is recorded in every mode, once per spawned note.
		if((int)creationMode == (int)CreationMode.PreviewList)
		{
			GameDate.NoteTotal ++;
			GameDate.NoteList.Add(Playtime);
			GameDate.NotePosList.Add(NewNotePos);
			GameDate.NoteTypeList.Add(NewNoteType);
			GameDate.NoteValueList.Add(NewNoteSPValue);
		}
		GameDate.NoteTotalPower += NotePower;
		GameDate.NotePowerList.Add(NotePower);
	}
	//--------Difficulty設定(修正)-----
	public float DiffValue = 2.0f;
	/// <summary>
	/// DiffAdjust is the running correction added to BasalDiff by the Diff schedule. Diff
	/// multiplies the analysed amplitude, so a larger value lets more peaks pass the rise
	/// thresholds.
	/// </summary>
	public float DiffAdjust;//難度修正值
	float Diff = 1.0f;//目前難度係數
	float CheckTime = 10.0f;//下次修正時刻
	/// <summary>
	/// MinDensity and MaxDensity bound the per-frame density scaling in the analysis. MinDiff and
	/// MaxDiff are the targets the DiffAdjust schedule steers the average density toward.
	/// </summary>
	float MaxDensity = 4.0f;
	float MinDensity = 1.5f;
	float MaxDiff = 4.0f;
	float MinDiff = 2.0f;
	/// <summary>
	/// Note間格時間差調控
	/// </summary>
	public List<float> BasalDiff = new List<float>();//基礎簡易度
	/// <summary>
	/// The time factor used by DiffSet grows from 1.0 at the start of the clip to 1 + vTimeDiff
	/// (1.2) at its end.
	/// </summary>
	float vTimeDiff = 0.2f;//時間比例座標差
	public List<float> BasalMinDensity = new List<float>();//基礎簡易度
	public List<float> BasalMaxDensity = new List<float>();//基礎簡易度
	public List<float> BasalMinDiff = new List<float>();//基礎簡易度
	public List<float> BasalMaxDiff = new List<float>();//基礎簡易度
	/// <summary>
	/// Defaults are filled first, then MinDiff and MaxDiff are picked for the current difficulty.
	/// DiffSet and DiffSet_IOS call this when BasalDiff has fewer than eight entries.
	/// </summary>
	public void DiffInit()
	{
		BasalDiffInit();
		BasalDensityInit();
		DiffRangeSet();
	}
	void BasalDiffInit()
	{
		float[] TempBasalDiff;
		switch (NoteMoveType)
		{
		case Note.MoveType.Down:
		default:
			if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
			{
				TempBasalDiff = new float[]{0.55f, 0.55f, 0.75f, 1.0f, 1.15f, 1.3f, 1.45F, 1.6F};
			}
			else
			{
				TempBasalDiff = new float[]{0.175f, 0.175f, 0.225f, 0.30f, 0.35f, 0.4f, 0.45F, 0.5F};
			}
			break;
		case Note.MoveType.Circle:
			if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
			{
				TempBasalDiff = new float[]{0.45f, 0.45f, 0.575f, 0.75f, 1.0f, 1.15f, 1.3f, 1.45f};
			}
			else
			{
				TempBasalDiff = new float[]{0.14f, 0.14f, 0.19f, 0.225f, 0.30f, 0.35f, 0.4f, 0.45F};
			}
			break;
		}
		// Inspector values are kept when positive; zero or negative entries and missing indices
		// take the defaults for difficulties 0 to 7.
		for(int i=0; i<TempBasalDiff.Length; i++)
		{
			if(BasalDiff.Count > i)
			{
				if(BasalDiff[i] <= 0)
				{
					BasalDiff[i] = TempBasalDiff[i];
				}
			}
			else
			{
				float NewBasal = TempBasalDiff[i];
				BasalDiff.Add(NewBasal);
			}
		}
	}
	void BasalDensityInit()
	{
		float[] TempMinDensity;
		float[] TempMaxDensity;
		switch (NoteMoveType)
		{
		case Note.MoveType.Down:
		default:
			TempMinDensity = new float[]{1.5f, 1.5f, 2.5f, 3.5f, 4.0f, 4.5f, 4.5f, 4.5f};
			TempMaxDensity = new float[]{2.7f, 2.7f, 4.0f, 5.5f, 7.5f, 8.0f, 8.0f, 8.0f};
			break;
		case Note.MoveType.Circle:
			TempMinDensity = new float[]{1.5f, 1.5f, 2.5f, 3.00f, 3.5f, 4.0f, 4.5f, 4.5f};
			TempMaxDensity = new float[]{2.5f, 2.5f, 3.5f, 4.5f, 6.0f, 7.5f, 8.0f, 8.0f};
			break;
		}
		for(int i=0; i<TempMinDensity.Length; i++)
		{
			if(BasalMinDensity.Count > i)
			{
				if(BasalMinDensity[i] <= 0)
				{
					BasalMinDensity[i] = TempMinDensity[i];
				}
			}
			else
			{
				float NewBasal = TempMinDensity[i];
				BasalMinDensity.Add(NewBasal);
			}
			if(BasalMaxDensity.Count > i)
			{  
				if(BasalMaxDensity[i] <= 0)
				{
					BasalMaxDensity[i] = TempMaxDensity[i];
				}
			}
			else
			{
				float NewBasal = TempMaxDensity[i];
				BasalMaxDensity.Add(NewBasal);
			}
		}
	}
	void DiffRangeSet()
	{
		float[] TempMinDiff;
		float[] TempMaxDiff;
		switch (NoteMoveType)
		{
		case Note.MoveType.Down:
		default:
			TempMinDiff = new float[]{1.5f, 1.5f, 2.5f, 3.7f, 4.7f, 5.5f, 5.5f, 5.5f};
			TempMaxDiff = new float[]{2.7f, 2.7f, 4.0f, 5.0f, 6.5f, 7.5f, 7.5f, 7.5f};
			break;
		case Note.MoveType.Circle:
			TempMinDiff = new float[]{1.5f, 1.5f, 2.5f, 3.5f, 4.0f, 5.0f, 5.5f, 5.5f};
			TempMaxDiff = new float[]{2.5f, 2.5f, 3.5f, 4.5f, 5.5f, 6.5f, 7.5f, 7.5f};
			break;
		}
		for(int i=0; i<TempMinDiff.Length; i++)
		{
			if(BasalMinDiff.Count > i)
			{
				if(BasalMinDiff[i] <= 0)
				{
					BasalMinDiff[i] = TempMinDiff[i];
				}
			}
			else
			{
				float NewBasal = TempMinDiff[i];
				BasalMinDiff.Add(NewBasal);
			}
			if(BasalMaxDiff.Count > i)
			{  
				if(BasalMaxDiff[i] <= 0)
				{
					BasalMaxDiff[i] = TempMaxDiff[i];
				}
			}
			else
			{
				float NewBasal = TempMaxDiff[i];
				BasalMaxDiff.Add(NewBasal);
			}
		}
		// Every case does the same lookup by GameDate.Difficulty, which must index the eight-entry
		// tables.
		switch (GameDate.Difficulty)
		{
		case 0:
		default:
			MinDiff = BasalMinDiff[GameDate.Difficulty];
			MaxDiff = BasalMaxDiff[GameDate.Difficulty];
			break;
		case 1:
			MinDiff = BasalMinDiff[GameDate.Difficulty];
			MaxDiff = BasalMaxDiff[GameDate.Difficulty];
			break;
		case 2:
			MinDiff = BasalMinDiff[GameDate.Difficulty];
			MaxDiff = BasalMaxDiff[GameDate.Difficulty];
			break;
		case 3:
			MinDiff = BasalMinDiff[GameDate.Difficulty];
			MaxDiff = BasalMaxDiff[GameDate.Difficulty];
			break;
		case 4:
			MinDiff = BasalMinDiff[GameDate.Difficulty];
			MaxDiff = BasalMaxDiff[GameDate.Difficulty];
			break;
		case 5:
			MinDiff = BasalMinDiff[GameDate.Difficulty];
			MaxDiff = BasalMaxDiff[GameDate.Difficulty];
			break;
		case 6:
			MinDiff = BasalMinDiff[GameDate.Difficulty];
			MaxDiff = BasalMaxDiff[GameDate.Difficulty];
			break;
		case 7:
			MinDiff = BasalMinDiff[GameDate.Difficulty];
			MaxDiff = BasalMaxDiff[GameDate.Difficulty];
			break;
		}
	}
	/// <summary>
	/// Desktop difficulty: Diff = (BasalDiff + DiffAdjust) / recent spectrum energy, which evens
	/// out loud and quiet songs, times the time factor, plus a loudness boost. MaxDensity also
	/// grows with song progress.
	/// </summary>
	void DiffSet()
	{
		if(BasalDiff.Count < 8)
		{
			DiffInit();
		}
		// Example halfway through the clip: 1 + 0.2 × 0.5 = 1.1.
		float TimeDiff = 1.0f + vTimeDiff * NoteAudioBG.time/NoteAudioBG.clip.length;
		float NowEnergy = NoteAudioSpectrum.SpectrumEnergyAverage(3);
		switch (GameDate.Difficulty)
		{
		case 0:
		default:
			// Example at difficulty 3 in Down mode: 0.30 + 0.05 adjust, with energy 0.5, gives
			// Diff 0.7, which becomes 0.77 at the halfway factor; MaxDensity becomes 5.5 × 1.1 =
			// 6.05.
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue/NowEnergy;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty]*TimeDiff;
			break;
		case 1:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue/NowEnergy;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty]*TimeDiff;
			break;
		case 2:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue/NowEnergy;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty]*TimeDiff;
			break;
		case 3:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue/NowEnergy;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty]*TimeDiff;
			break;
		case 4:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue/NowEnergy;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty]*TimeDiff;
			break;
		case 5:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue/NowEnergy;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty]*TimeDiff;
			break;
		case 6:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue/NowEnergy;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty]*TimeDiff;
			break;
		case 7:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue/NowEnergy;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty]*TimeDiff;
			break;
		}
		//開始前十秒調整(完成前十秒)
		//-------------
		if (NoteAudioBG.time < 2.0F && Diff > 1.5f)
		{
			// During the first 2 s the multiplier is capped at 1.5 before the time factor applies.
			Diff = 1.5f;
		}
		//----
		Diff *= TimeDiff;
		//------------
		float AddDiff = NowEnergy/NoteAudioSpectrum.AverageEnergy;
		// After 10 s, passages louder than average raise Diff further: by up to 1.2× before 40 s,
		// and by up to 2.4× (2.0 × 1.2) after.
		if(AddDiff > 1.0f && NoteAudioBG.time >= 10.0F)
		{
			if (NoteAudioBG.time < 40.0F)
			{
				AddDiff = Mathf.Clamp (AddDiff, 1.0f, 1.2f);
				Diff *= AddDiff;
			}
			else
			{
				AddDiff = Mathf.Clamp (AddDiff, 1.0f, 2.0f);
				Diff *= AddDiff*1.2f;
			}
		}

	}
	/// <summary>
	/// The iOS variant uses no energy normalisation: Diff is the base plus the adjustment, times 1
	/// + 0.1 × progress through GameDate.SongLength, and the density bounds are not time-scaled.
	/// </summary>
	void DiffSet_IOS()
	{
		if(BasalDiff.Count < 8)
		{
			DiffInit();
		}
		float TimeDiff = 1.0f + 0.1f * (IOSNoteAudioBG.CurrentTime/GameDate.SongLength);
		switch (GameDate.Difficulty)
		{
		case 0:
		default:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty];
			break;
		case 1:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty];
			break;
		case 2:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty];
			break;
		case 3:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty];
			break;
		case 4:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty];
			break;
		case 5:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty];
			break;
		case 6:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty];
			break;
		case 7:
			DiffValue = BasalDiff[GameDate.Difficulty]+DiffAdjust;
			Diff = DiffValue;
			MinDensity = BasalMinDensity[GameDate.Difficulty];
			MaxDensity = BasalMaxDensity[GameDate.Difficulty];
			break;
		}
		Diff *= TimeDiff;
	}
	public float DiffAdjustFrequency = 1.0f;
	//-----
	void DiffAdjust_Preview()
	{
		// vDensity is the weighted preview note value per second since the start. Checkpoints fall
		// at 5, 10, 15, 20, 25, 30 and 35 s; then at DiffAdjustFrequency × 35, 40, 50, 60 and 70
		// s, clamped to set windows; then every 30 s. Early phases raise the adjustment for sparse
		// output.
		float vDensity = GameDate.PreviewNoteTotalValue/NoteAudioBG.time;
		switch(GameDate.PreviewPhase)
		{
		case 0:
			if(NoteAudioBG.time >= 5)
			{
				if(vDensity > MaxDiff)
				{
					DiffAdjust -= 0.02f;
				}
				else if(vDensity < 0.2f)
				{
					DiffAdjust += 0.07f;
				}
				else if(vDensity < 0.5f)
				{
					DiffAdjust += 0.05f;
				}
				else if(vDensity < 1.0f)
				{
					DiffAdjust += 0.03f;
				}
				else if(vDensity < MinDiff - 0.5f)
				{
					DiffAdjust += 0.02f;
				}
				CheckTime = 10.0f;
				GameDate.PreviewPhase ++;
			}
			break;
		case 1:
		case 2:
			if(NoteAudioBG.time >= CheckTime)
			{
				DiffOverAdjust_Preview(5.0f);
				if(vDensity < 0.2f)
				{
					DiffAdjust += 0.07f;
				}
				else if(vDensity < 0.5f)
				{
					DiffAdjust += 0.05f;
				}
				else if(vDensity < 1.0f)
				{
					DiffAdjust += 0.03f;
				}
				CheckTime = 10 + 5 * GameDate.PreviewPhase;
				GameDate.PreviewPhase ++;
			}
			break;
		case 3:
		case 5:
			if(NoteAudioBG.time >= CheckTime)
			{
				DiffOverAdjust_Preview(10.0f);
				if(vDensity > MaxDiff)
				{
					DiffAdjust -= 0.01f;
				}
				else if(vDensity < 0.2f)
				{
					DiffAdjust += 0.05f;
				}
				else if(vDensity < 0.5f)
				{
					DiffAdjust += 0.04f;
				}
				else if(vDensity < MinDiff - 1.0f)
				{
					DiffAdjust += 0.04f;
				}
				else if(vDensity < MinDiff - 0.5f)
				{
					DiffAdjust += 0.03f;
				}
				else if(vDensity < MinDiff)
				{
					DiffAdjust += 0.02f;
				}
				CheckTime = 10 + 5 * GameDate.PreviewPhase;
				GameDate.PreviewPhase ++;
			}
			break;
		case 4:
			if(NoteAudioBG.time >= CheckTime)
			{
				DiffOverAdjust_Preview(10.0f);
				if(vDensity < 0.2f)
				{
					DiffAdjust += 0.05f;
				}
				else if(vDensity < 0.5f)
				{
					DiffAdjust += 0.03f;
				}
				else if(vDensity < 1.0f)
				{
					DiffAdjust += 0.01f;
				}
				CheckTime = 10 + 5 * GameDate.PreviewPhase;
				GameDate.PreviewPhase ++;
			}
			break;
		case 6:
			if(NoteAudioBG.time >= CheckTime)
			{
				DiffOverAdjust_Preview(15.0f);
				if(vDensity < 0.2f)
				{
					DiffAdjust += 0.05f;
				}
				else if(vDensity < 0.5f)
				{
					DiffAdjust += 0.03f;
				}
				else if(vDensity < 1.0f)
				{
					DiffAdjust += 0.01f;
				}
				// With a 120 s song (frequency 1), 35 is clamped up to 45 s; a 240 s song gives
				// 70, clamped down to 60 s.
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*35.0f, 45.0f, 60.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		case 7:
			if(NoteAudioBG.time >= CheckTime)
			{
				DiffOverAdjust_Preview(20.0f);
				if(vDensity > MaxDiff)
				{
					DiffAdjust -= 0.02f;
				}
				else if(vDensity < MinDiff - 0.5f)
				{
					DiffAdjust += 0.04f;
				}
				else if(vDensity < MinDiff)
				{
					DiffAdjust += 0.03f;
				}
				else if(vDensity < MinDiff + 0.1f)
				{
					DiffAdjust += 0.02f;
				}
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*40.0f, 55.0f, 75.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		case 8:
			if(NoteAudioBG.time >= CheckTime)
			{
				DiffOverAdjust_Preview(20.0f);
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*50.0f, 65.0f, 90.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		case 9:
			if(NoteAudioBG.time >= CheckTime)
			{
				DiffOverAdjust_Preview(30.0f);
				if(vDensity > MaxDiff)
				{
					DiffAdjust -= 0.01f;
				}
				else if(vDensity < MinDiff - 0.3f)
				{
					DiffAdjust += 0.05f;
				}
				else if(vDensity < MinDiff)
				{
					DiffAdjust += 0.04f;
				}
				else if(vDensity < MinDiff + 0.1f)
				{
					DiffAdjust += 0.03f;
				}
				else if(vDensity < MinDiff + 0.2f)
				{
					DiffAdjust += 0.02f;
				}
				else if(vDensity < MinDiff + 0.3f)
				{
					DiffAdjust += 0.01f;
				}
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*60.0f, 80.0f, 110.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		case 10:
			if(NoteAudioBG.time >= CheckTime)
			{
				DiffOverAdjust_Preview();
				if(vDensity < MinDiff + 0.4f)
				{
					DiffAdjust += 0.02f;
				}
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*70.0f, 95.0f, 140.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		default:
			if(NoteAudioBG.time >= CheckTime)
			{
				DiffOverAdjust_Preview();
				if(vDensity < MinDiff + 0.4f)
				{
					DiffAdjust += 0.02f;
				}
				// Past phase 10, checks repeat every 30 s of audio time and only nudge upward when
				// the average density is below MinDiff + 0.4.
				CheckTime = NoteAudioBG.time + 30.0f;
				GameDate.PreviewPhase ++;
			}
			break;
		}
	}
	/// <summary>
	/// Pulls DiffAdjust back toward zero based on GameDate's preview density for the given window.
	/// Positive corrections shrink when density nears or exceeds MaxDiff; negative ones shrink or
	/// reset when density is below MinDiff + 0.3. Example: adjust 0.3 with density above MaxDiff
	/// but within 0.5 of it becomes 0.22.
	/// </summary>
	void DiffOverAdjust_Preview(float CalTime)
	{
		float NowDensity = GameDate.PreviewNoteAveDensity(NoteAudioBG.time, CalTime);
		if(NowDensity > MaxDiff + 0.5f && DiffAdjust > 0.04f)
		{
			DiffAdjust /= 2;
		}
		else if(NowDensity > MaxDiff && DiffAdjust > 0.04f)
		{
			if(DiffAdjust > 0.2f)
			{
				DiffAdjust -= 0.08f;
			}
			else if(DiffAdjust > 0.1f)
			{
				DiffAdjust -= 0.05f;
			}
			else
			{
				DiffAdjust /= 2;
			}
		}
		else if(NowDensity > MaxDiff && DiffAdjust > 0.0f)
		{
			DiffAdjust = 0;
		}
		else if(NowDensity > MaxDiff - 0.2f && DiffAdjust > 0.0f)
		{
			if(DiffAdjust > 0.2f)
			{
				DiffAdjust -= 0.07f;
			}
			else if(DiffAdjust > 0.1f)
			{
				DiffAdjust -= 0.04f;
			}
			else
			{
				DiffAdjust /= 2;
			}
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < -0.04f)
		{
			DiffAdjust /= 2;
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < 0.0f)
		{
			DiffAdjust = 0;
		}
	}
	/// <summary>
	/// The same correction rules, measured on the whole-song average instead of a window.
	/// </summary>
	void DiffOverAdjust_Preview()
	{
		float NowDensity = GameDate.PreviewNoteTotalValue/NoteAudioBG.time;
		if(NowDensity > MaxDiff + 0.5f && DiffAdjust > 0.04f)
		{
			DiffAdjust /= 2;
		}
		else if(NowDensity > MaxDiff && DiffAdjust > 0.04f)
		{
			if(DiffAdjust > 0.2f)
			{
				DiffAdjust -= 0.08f;
			}
			else if(DiffAdjust > 0.1f)
			{
				DiffAdjust -= 0.05f;
			}
			else
			{
				DiffAdjust /= 2;
			}
		}
		else if(NowDensity > MaxDiff && DiffAdjust > 0.0f)
		{
			DiffAdjust = 0;
		}
		else if(NowDensity > MaxDiff - 0.2f && DiffAdjust > 0.0f)
		{
			if(DiffAdjust > 0.2f)
			{
				DiffAdjust -= 0.07f;
			}
			else if(DiffAdjust > 0.1f)
			{
				DiffAdjust -= 0.04f;
			}
			else
			{
				DiffAdjust /= 2;
			}
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < -0.04f)
		{
			DiffAdjust /= 2;
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < 0.0f)
		{
			DiffAdjust = 0;
		}
	}
	/// <summary>
	/// The iOS schedule uses the same checkpoint times with larger steps, adds downward steps when
	/// density is at or near MaxDiff, and from phase 10 on stops lowering below −0.12.
	/// </summary>
	void DiffAdjust_IOS()
	{
		float NowDensity = GameDate.PreviewNoteTotalValue/IOSNoteAudioBG.CurrentTime;
		switch(GameDate.PreviewPhase)
		{
		case 0:
			if(IOSNoteAudioBG.CurrentTime >= 5)
			{
				if(NowDensity > MaxDiff)
				{
					DiffAdjust -= 0.06f;
				}
				else if (NowDensity > MaxDiff - 0.02f)
				{
					DiffAdjust -= 0.03f;
				}
				else if(NowDensity < 0.2f)
				{
					DiffAdjust += 0.2f;
				}
				else if(NowDensity < 0.5f)
				{
					DiffAdjust += 0.15f;
				}
				else if(NowDensity < 1.0f)
				{
					DiffAdjust += 0.10f;
				}
				else if(NowDensity < MinDiff - 0.5f)
				{
					DiffAdjust += 0.06f;
				}
				CheckTime = 10.0f;
				GameDate.PreviewPhase ++;
			}
			break;
		case 1:
		case 2:
			if(IOSNoteAudioBG.CurrentTime >= CheckTime)
			{
				DiffOverAdjust_IOS(5.0f);
				if(NowDensity < 0.2f)
				{
					DiffAdjust += 0.2f;
				}
				else if(NowDensity < 0.5f)
				{
					DiffAdjust += 0.15f;
				}
				else if(NowDensity < 1.0f)
				{
					DiffAdjust += 0.10f;
				}
				CheckTime = 10 + 5 * GameDate.PreviewPhase ;
				GameDate.PreviewPhase ++;
			}
			break;
		case 3:
		case 5:
			if(IOSNoteAudioBG.CurrentTime >= CheckTime)
			{
				DiffOverAdjust_IOS(10.0f);
				if(NowDensity > MaxDiff + 0.02f)
				{
					DiffAdjust -= 0.06f;
				}
				else if(NowDensity > MaxDiff)
				{
					DiffAdjust -= 0.04f;
				}
				else if (NowDensity > MaxDiff - 0.02f)
				{
					DiffAdjust -= 0.03f;
				}
				else if(NowDensity < 0.2f)
				{
					DiffAdjust += 0.15f;
				}
				else if(NowDensity < 0.5f)
				{
					DiffAdjust += 0.12f;
				}
				else if(NowDensity < MinDiff - 1.0f)
				{
					DiffAdjust += 0.12f;
				}
				else if(NowDensity < MinDiff - 0.5f)
				{
					DiffAdjust += 0.08f;
				}
				else if(NowDensity < MinDiff)
				{
					DiffAdjust += 0.06f;
				}
				CheckTime = 10 + 5 * GameDate.PreviewPhase ;
				GameDate.PreviewPhase ++;
			}
			break;
		case 4:
			if(IOSNoteAudioBG.CurrentTime >= CheckTime)
			{
				DiffOverAdjust_IOS(10.0f);
				if(NowDensity < 0.2f)
				{
					DiffAdjust += 0.15f;
				}
				else if(NowDensity < 0.5f)
				{
					DiffAdjust += 0.1f;
				}
				else if(NowDensity < 1.0f)
				{
					DiffAdjust += 0.06f;
				}
				CheckTime = 30.0f;
				GameDate.PreviewPhase ++;
			}
			break;
		case 6:
			if(IOSNoteAudioBG.CurrentTime >= CheckTime)
			{
				DiffOverAdjust_IOS(15.0f);
				if(NowDensity < 0.2f)
				{
					DiffAdjust += 0.12f;
				}
				else if(NowDensity < 0.5f)
				{
					DiffAdjust += 0.1f;
				}
				else if(NowDensity < 1.0f)
				{
					DiffAdjust += 0.04f;
				}
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*35.0f, 45.0f, 60.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		case 7:
			if(IOSNoteAudioBG.CurrentTime >= CheckTime)
			{
				DiffOverAdjust_IOS(20.0f);
				if(NowDensity > MaxDiff)
				{
					DiffAdjust -= 0.06f;
				}
				else if (NowDensity > MaxDiff - 0.02f)
				{
					DiffAdjust -= 0.03f;
				}
				else if(NowDensity < MinDiff - 0.5f)
				{
					DiffAdjust += 0.10f;
				}
				else if(NowDensity < MinDiff)
				{
					DiffAdjust += 0.08f;
				}
				else if(NowDensity < MinDiff + 0.1f)
				{
					DiffAdjust += 0.04f;
				}
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*40.0f, 55.0f, 75.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		case 8:
			if(IOSNoteAudioBG.CurrentTime >= CheckTime)
			{
				DiffOverAdjust_IOS(20.0f);
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*50.0f, 65.0f, 90.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		case 9:
			if(IOSNoteAudioBG.CurrentTime >= CheckTime)
			{
				DiffOverAdjust_IOS(30.0f);
				if(NowDensity > MaxDiff + 0.2f)
				{
					DiffAdjust -= 0.06f;
				}
				else if(NowDensity > MaxDiff)
				{
					DiffAdjust -= 0.03f;
				}
				else if(NowDensity < MinDiff - 0.3f)
				{
					DiffAdjust += 0.10f;
				}
				else if(NowDensity < MinDiff)
				{
					DiffAdjust += 0.08f;
				}
				else if(NowDensity < MinDiff + 0.1f)
				{
					DiffAdjust += 0.06f;
				}
				else if(NowDensity < MinDiff + 0.2f)
				{
					DiffAdjust += 0.04f;
				}
				else if(NowDensity < MinDiff + 0.3f)
				{
					DiffAdjust += 0.02f;
				}
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*60.0f, 80.0f, 110.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		case 10:
			if(IOSNoteAudioBG.CurrentTime >= CheckTime)
			{
				DiffOverAdjust_IOS();
				// Example: adjust −0.10 with density above MaxDiff + 0.02 drops to −0.14 and is
				// clamped back to −0.12.
				if(NowDensity > MaxDiff + 0.02f && DiffAdjust > -0.12f)
				{
					DiffAdjust -= 0.04f;
					if(DiffAdjust < -0.12f)
					{
						DiffAdjust = -0.12f;
					}
				}
				else if(NowDensity > MaxDiff && DiffAdjust > -0.12f)
				{
					DiffAdjust -= 0.02f;
				}
				else if(NowDensity < MinDiff + 0.4f)
				{
					DiffAdjust += 0.04f;
				}
				CheckTime = Mathf.Clamp(DiffAdjustFrequency*70.0f, 95.0f, 140.0f);
				GameDate.PreviewPhase ++;
			}
			break;
		default:
			if(IOSNoteAudioBG.CurrentTime >= CheckTime)
			{
				DiffOverAdjust_IOS();
				if(NowDensity > MaxDiff + 0.02f && DiffAdjust > -0.12f)
				{
					DiffAdjust -= 0.04f;
					if(DiffAdjust < -0.12f)
					{
						DiffAdjust = -0.12f;
					}
				}
				else if(NowDensity > MaxDiff && DiffAdjust > -0.12f)
				{
					DiffAdjust -= 0.02f;
				}
				else if(NowDensity < MinDiff + 0.4f)
				{
					DiffAdjust += 0.04f;
				}
				CheckTime = IOSNoteAudioBG.CurrentTime + 30.0f;
				GameDate.PreviewPhase ++;
			}
			break;
		}
	}
	/// <summary>
	/// iOS version of the windowed correction with wider margins. Negative corrections below −0.2
	/// are scaled to 70% rather than halved.
	/// </summary>
	void DiffOverAdjust_IOS(float CalTime)
	{
		float NowDensity = GameDate.PreviewNoteAveDensity(IOSNoteAudioBG.CurrentTime, CalTime);
		if(NowDensity > MaxDiff + 0.5f && DiffAdjust > 0.2f)
		{
			DiffAdjust /= 2;
		}
		else if(NowDensity > MaxDiff && DiffAdjust > 0.08f)
		{
			if(DiffAdjust > 0.4f)
			{
				DiffAdjust -= 0.2f;
			}
			else if(DiffAdjust > 0.25f)
			{
				DiffAdjust -= 0.125f;
			}
			else
			{
				DiffAdjust /= 2;
			}
		}
		else if(NowDensity > MaxDiff && DiffAdjust > 0.0f)
		{
			DiffAdjust = 0;
		}
		else if(NowDensity > MaxDiff - 0.2f && DiffAdjust > 0.0f)
		{
			if(DiffAdjust > 0.5f)
			{
				DiffAdjust -= 0.15f;
			}
			else if(DiffAdjust > 0.2f)
			{
				DiffAdjust -= 0.1f;
			}
			else
			{
				DiffAdjust /= 2;
			}
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < -0.2f)
		{
			DiffAdjust *=0.7f;
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < -0.1f)
		{
			DiffAdjust /= 2;
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < 0.0f)
		{
			DiffAdjust = 0;
		}
	}
	void DiffOverAdjust_IOS()
	{
		float NowDensity = GameDate.PreviewNoteTotalValue/IOSNoteAudioBG.CurrentTime;
		if(NowDensity > MaxDiff + 0.5f && DiffAdjust > 0.2f)
		{
			DiffAdjust /= 2;
		}
		else if(NowDensity > MaxDiff && DiffAdjust > 0.06f)
		{
			if(DiffAdjust > 0.4f)
			{
				DiffAdjust -= 0.2f;
			}
			else if(DiffAdjust > 0.25f)
			{
				DiffAdjust -= 0.125f;
			}
			else
			{
				DiffAdjust /= 2;
			}
		}
		else if(NowDensity > MaxDiff && DiffAdjust > 0.0f)
		{
			DiffAdjust = 0;
		}
		else if(NowDensity > MaxDiff - 0.2f && DiffAdjust > 0.0f)
		{
			if(DiffAdjust > 0.5f)
			{
				DiffAdjust -= 0.15f;
			}
			else if(DiffAdjust > 0.2f)
			{
				DiffAdjust -= 0.1f;
			}
			else
			{
				DiffAdjust /= 2;
			}
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < -0.1f)
		{
			DiffAdjust *=0.7f;
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < -0.05f)
		{
			DiffAdjust /= 2;
		}
		else if(NowDensity < MinDiff + 0.3f && DiffAdjust < 0.0f)
		{
			DiffAdjust = 0;
		}
	}
	//----------
	void NoteDataReset()
	{
		// Clears the pattern, drag and hold state between songs. Pools, pool cursors, DiffAdjust
		// and the MyAIType pattern are kept.
		LastCreationTime = 0;
		NCount = 0;
		RowTimer = 0.0f;
		LockPosTimer = 0.0f;
		isLockPos = false;
		LockStartFXID = 0;
		//-----
		LastisDragNote = false;
		DragNoteStatus = false;
		DragNoteReload = false;
		DragNoteReloadTimer = 0.0f;
		vDragNoteCount = 0;
		vDragNoteSinCount = 0;
		vDragNote_Combo = 0;
		DragStartTime = 0.0f;
		DragEndTime = 0.0f;
		FullDragNote = false;
		//-----
		UseHold = false;
		HoldNoteStatus = false;
		FullHoldNote = false;
		LockHoldNote = null;
		HoldStatus_EndID = 0;
		HoldStartTime = 0.0f;
		HoldEndTime = 0.0f;
	}
	/// <summary>
	/// The pre-play clock starts 6.5 s (event stages) or 2 s before zero in Playtime terms. For
	/// example, a 2 s lead makes Playtime begin at −2 regardless of NoteDelayTime.
	/// </summary>
	public void _Reset()
	{
		if((int)creationMode == (int)CreationMode.List)
		{
			GameDate.NoteTotal = GameDate.NoteList.Count;
		}
		if(GameDate.stageType == GameDate.StageType.Event)
		{
			PhaseTimer = -(6.5f+NoteDelayTime);
		}
		else
		{
			PhaseTimer = -(2.0f+NoteDelayTime);
		}
		NoteDataReset();
	}
	//---------------------SaveData-------------------------
	string ListFloatToString(List<float> InputList)
	{
		// Produces entries like "1.000,2.500," with a trailing comma; the invariant culture keeps
		// '.' as the decimal mark on every locale.
		string OutputString = string.Empty;
		for(int i=0; i<InputList.Count; i++)
		{
			OutputString += InputList[i].ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) + ",";
		}
		return OutputString;
	}
	List<float> StringToListFloat(string InputString)
	{
		List<float> OutputList = new List<float>();
		if(InputString != string.Empty)
		{
			string[] StringArray = InputString.Split(',');
			if(StringArray != null)
			{
				for(int i=0; i<StringArray.Length; i++)
				{
					// Empty pieces, including the one after the trailing comma, are skipped.
					// Unparsable pieces are logged with their index and dropped, so the result can
					// be shorter than the input.
					if(StringArray[i].Length>0)
					{	
						try
						{
							OutputList.Add(float.Parse(StringArray[i], System.Globalization.CultureInfo.InvariantCulture));
						}
						catch(System.FormatException)
						{
							Debug.Log("catchBug"+i+":"+StringArray[i]);
						}
					}
				}
			}
			return OutputList;
		}
		return OutputList;
	}
	string ListIntToString(List<int> InputList)
	{
		string OutputString = string.Empty;
		for(int i=0; i<InputList.Count; i++)
		{
			// An empty format string gives the default integer text.
			OutputString += InputList[i].ToString(string.Empty) + ",";
		}
		return OutputString;
	}
	List<int> StringToListInt(string InputString)
	{
		List<int> OutputList = new List<int>();
		if(InputString != string.Empty)
		{
			string[] StringArray = InputString.Split(',');
			if(StringArray != null)
			{
				for(int i=0; i<StringArray.Length; i++)
				{
					if(StringArray[i].Length>0)
					{	
						try
						{
							// int.Parse uses the current culture, unlike the float reader above;
							// malformed pieces are logged and skipped.
							OutputList.Add(int.Parse(StringArray[i]));
						}
						catch(System.FormatException)
						{
							Debug.Log("catchBug"+i+":"+StringArray[i]);
						}
					}
				}
			}
			return OutputList;
		}
		return OutputList;
	}
}
