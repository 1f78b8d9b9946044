/*
 * Runs the chart-editing scene as one Unity MonoBehaviour: a Process value gates every input path,
 * dialogs switch it to wait, and their callbacks switch it back to Edit. Update moves the edit
 * cursor NowTime from drags, held buttons, the wheel and keys, and TimeSet turns NowTime into the
 * timeline marker, the clock text and the camera's z position. Selecting, moving, grouping,
 * merging, splitting, deleting with undo, and copy/paste all act on the note pool and tracks owned
 * by the CreationNotes_EditMidi found in Awake, and a change to a note's time is followed by
 * EditNotePoolSequence. Auto-play either walks that pool by index against NowTime (chapter 1) or
 * hands exported track data to EditModeGame02 (chapter 2). An auto-charting pass sorts the active
 * notes by MusicTime and walks them once, rewriting each note's type and track column through
 * shared cursor state (AutoId, LastTrack, DragTrack, vAICount) driven by the AIType and DragType
 * patterns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main_MusicGame01_EditMidi : MonoBehaviour
{

	#region 公用變數
    /// <summary>
    /// Current phase of the scene. Most handlers act only when it is Edit, some also in LoadMidi.
    /// Dialog openers set it to wait so that input is ignored until a dialog callback sets Edit
    /// again.
    /// </summary>
    public Process MyProcess;
    /// <summary>
    /// Update advances NowTime from user input in Edit and LoadMidi, and automatically in AutoPlay.
    /// wait blocks input during fades, mode transitions and open dialogs.
    /// </summary>
    public enum Process
    {
        Ready,
        Edit,
        AutoPlay,
        LoadMidi,
        Set,
        wait
    }

    /// <summary>
    /// Chooses what a press in the note area does. Move selects and drags a note or starts a box
    /// selection. SubNote deletes the pressed note when it is released without moving.
    /// </summary>
    public EditMode MyEditMode;

    public enum EditMode
    {
        Move,
        SubNote,
        Add
    }

	#endregion	

	#region 音符生成變數
    /// <summary>
    /// Found with FindObjectOfType in FindObject. It owns EditNotePool, Tracks and MidiNotePools,
    /// and nearly every edit in this class goes through it. After inserts and time changes this
    /// class calls EditNotePoolSequence, because auto-play and the neighbour checks read
    /// EditNotePool by index.
    /// </summary>
    private CreationNotes_EditMidi creationNotes_Edit;

	#endregion

	#region 兼容管理器,



	#region EditModeMainGame02
    /// <summary>
    /// Chapter-2 player. chapterSet activates it, AutoPlayStartSet feeds it the exported track data
    /// and starts it, and AutoPlayEndSet stops it.
    /// </summary>
    public EditModeMainGame02 EditModeGame02;

	#endregion

	#region FileBrowser
    /// <summary>
    /// Taken from this same GameObject. ExportFile opens it, and both of its results only set the
    /// process back to Edit.
    /// </summary>
    private FileBrowser fileBrowser;

	#endregion

	#region UIMenu_Edit
    private UIMenu_Edit Menu_Edit;

	#endregion

	#region 畫面訊息提示器
    /// <summary>
    /// Shows the BPM-too-low message in NumberInputOK. Its skip event is routed to MessageSkip.
    /// </summary>
    private Message_Reward vRewardMessage;

	#endregion

	#region MessageBox
    /// <summary>
    /// Shared yes/no/cancel box. The event id passed to ShowMessageBox comes back in the callbacks:
    /// 0 is the save prompt, 1 is delete-all and 3 is quit.
    /// </summary>
    private MessageBox_Store MessageBox;

	#endregion

	#region AidePage
    private UIAidePage AidePage;

	#endregion

	#region ValueInput
    /// <summary>
    /// Value dialog shared by two features, told apart by event id: 0 adjusts the gridline offset
    /// and 1 shifts every note's time.
    /// </summary>
    private UIValueInput ValueInputBox;

	#endregion

	#region NumberInput
    /// <summary>
    /// Numeric entry used for the BPM. NumberInputOK treats any result as a BPM, whatever the event
    /// id.
    /// </summary>
    private UINumberInput NumberInputBox;

	#endregion

	#endregion

	#region 遊戲內物件
    /// <summary>
    /// TimeSet moves this camera along z, so the visible part of the chart follows NowTime.
    /// </summary>
    public GameObject MainCamera;
    public Camera FXCamera;
    public Camera Camera_2D;
    /// <summary>
    /// Full-screen fade quad created by iTween.CameraFadeAdd in Start. It is hidden after the
    /// fade-in and shown again before leaving the scene.
    /// </summary>
    private GameObject CameraFadeTexture;

    /// <summary>
    /// Camera position at NowTime 0. Start pulls it back along z by BgDelay * AudioGame_DownSpeed
    /// from the position set in the scene.
    /// </summary>
    public Vector3 CameraStartPos;
	#endregion

	#region UI物件
    public UIBtn EditNoteArea;
    public UICombo UI_Combo1;
    public UICombo UI_Combo2;
    /// <summary>
    /// Border shown only in chapter 2 (see NoteTypeLimit).
    /// </summary>
    public GameObject UI_Ch2Border;

    public UIBtn EditBtn;
    public UIBtn LoadMidiBtn;
    public UIBtn AutoPlayBtn;
    /// <summary>
    /// ModeChangeSet shows sprite 0 on the auto-play button while playing and sprite 2 in the other
    /// modes.
    /// </summary>
    public Sprite[] PlayTexture;

    /// <summary>
    /// Tool strip that slides between Form_Move (Edit and LoadMidi) and To_Move (AutoPlay).
    /// UIInitial overwrites both positions for narrower aspect ratios.
    /// </summary>
    public Tool_iTweenSet EditTool;
    public GameObject EditToolBg;
    public UIBtn UI_Move;
    /// <summary>
    /// Sprite per move lock: index 0 for Move, 1 for Horizontal and 2 for Vertical, matching the
    /// cycle in OnBntMouseDown_Move.
    /// </summary>
    public Sprite[] UI_MoveModeTexture;
    public UIBtn UI_SubNote;
    public UIBtn UI_ToStartTime;
    public UIBtn UI_ToEndTime;
    public UIBtn UI_Undo;
    public UIBtn UI_Redo;
    public Text UI_Speed;
    /// <summary>
    /// Edit cursor time in seconds. Manual changes clamp it with Mathf.Clamp(x, 0, x), which only
    /// bounds it from below at 0.
    /// </summary>
    private float NowTime;
    public Text UI_SongName;

    public Text UI_time;
    /// <summary>
    /// Timeline bar. Pressing its UIBtn starts TimeDrag and releasing it stops the drag.
    /// </summary>
    public GameObject UI_Line;
    public UIBtn UI_TimeAdd;
    public UIBtn UI_TimeSub;
    /// <summary>
    /// Timeline marker. TimeSet places it along local y between UI_PointMinPos and UI_PointMaxPos.
    /// </summary>
    public GameObject UI_Point;

    #endregion

	#region 音效

    private AudioSource Main_SEPlayer;
    public AudioClip SE_Click;
    public AudioClip SE_Back;
    public AudioClip SE_Error;

    #endregion

	#region 自動演奏

    /// <summary>
    /// Index in EditNotePool of the next note auto-play will reach in chapter 1.
    /// </summary>
    private int AutoPlayId;
    private int AutoPlayEndId;
    public Text BPMRate;
    /// <summary>
    /// Auto-play speed multiplier. SpeedSet keeps it in 0.3..2.0 by wrapping and copies it to
    /// StageData.PlaySpeed.
    /// </summary>
    private float PlaySpeed = 1;
    #endregion

	#region Gridlines
    /// <summary>
    /// Timeline length in seconds. It starts at 600 and is replaced by the first track's Length
    /// when a MIDI or exported track set is loaded. TimeSet only draws the marker while it is
    /// positive.
    /// </summary>
    private float MaxTime = 600;
    /// <summary>
    /// Local y of the marker at time 0 and at MaxTime. With the defaults, NowTime 300 of 600 gives
    /// -28 + 56 * 0.5 = 0.
    /// </summary>
    private float UI_PointMinPos = -28;
    private float UI_PointMaxPos = 28;

    /// <summary>
    /// Tempo multiplier for auto-play. It is set from the HoldLength of speed-marker notes (hold
    /// notes at x 200) and reset to 1 at each auto-play start.
    /// </summary>
    private float BPMSpeed = 1;

    /// <summary>
    /// Gridline visibility while auto-playing and while editing. Both are re-applied whenever the
    /// mode changes.
    /// </summary>
    private bool ShowGridline_Play = false;
    private bool ShowGridline_Edit = true;

    /// <summary>
    /// When true, releasing a dragged note or adding a speed note snaps its time through
    /// Note_BPMCheck at 1/BPMCheckBeat of a beat. OnBntMouseDown_Align cycles the pair.
    /// </summary>
    private bool BPMCheck = false;
    private int BPMCheckBeat = 8;

    public GameObject GridlineContainer;
    public GameObject Gridline;
    /// <summary>
    /// Time offset handed to every gridline and to Note_BPMCheck. It changes in steps of 0.001 to
    /// 0.01 through the value dialog with event 0.
    /// </summary>
    public float GridOffset = 0;

    /// <summary>
    /// Pool of gridline objects. GridlinesReset reuses, adds or hides entries instead of destroying
    /// them.
    /// </summary>
    private List<UI_Gridlines> Gridlines = new List<UI_Gridlines>();

    /// <summary>
    /// Net offset applied since the grid-offset dialog opened, so ValueInputCancel can subtract
    /// exactly that amount.
    /// </summary>
    private float TempGridOffset = 0;
    #endregion


	#region 輸入、操作
    private Vector2 DebugPos;
    /// <summary>
    /// Step in seconds for one press of the time buttons, and the base rate while a button is held.
    /// </summary>
    private float TimeAddValue = 0.1f;
    /// <summary>
    /// Multiplier on TimeAddValue while a time button is held: 7 plus up to 40 more from how far
    /// the mouse has moved away from the press point.
    /// </summary>
    private float TimeAddTimer = 0;
    /// <summary>
    /// Mouse y at the last sample. The timeline drag resets it every frame, so each frame adds only
    /// that frame's movement.
    /// </summary>
    private float TimeDragStartPos;
    /// <summary>
    /// Seconds per screen pixel for the timeline drag, set in UIInitial as 50 * DragAdjValue /
    /// Screen.height. On a 1080-pixel screen that is 25 / 1080 ≈ 0.023 s per pixel.
    /// </summary>
    private float TimeDragAdj = 1;
    private bool TimeDrag = false;
    /// <summary>
    /// Direction of a held time button: 1 forward, -1 backward, 0 when none is held.
    /// </summary>
    private int isTimeAdj = 0;
    private float DragAdjValue = 0.5f;

    /// <summary>
    /// Realtime stamp gating repeated arrow and keypad moves. A move runs only once KeyTimer + 0.1
    /// is in the past, so setting it to now + 0.1 gives a 0.2 s repeat, now gives 0.1 s and now -
    /// 0.05 gives 0.05 s.
    /// </summary>
    private float KeyTimer = 0;
    /// <summary>
    /// Number of repeat steps while keypad 8 or 2 is held. It picks an ever larger step and is
    /// reset when either key is released.
    /// </summary>
    private float KeyHoldCount = 0;

    /// <summary>
    /// In SubNote mode, set when the press lands on a note. Dragging more than 30 pixels clears it,
    /// and release deletes the note only while it is still set and the mouse is within 20 pixels of
    /// the press.
    /// </summary>
    private bool ReadyEditNote;
    private Vector2 EditNoteDownPos;

    #region 選取
    /// <summary>
    /// Singly selected note. The paths that select a note clear OnGroups and the paths that build a
    /// group clear this, so keyboard actions try LockNote first and the group second.
    /// </summary>
    public Note LockNote;
    /// <summary>
    /// Offset from the note's centre to the click, in world x and z. NoteMove subtracts it so the
    /// note does not jump to the cursor when grabbed.
    /// </summary>
    private Vector2 LockNoteInterval;
    /// <summary>
    /// In chapter 1 auto-play, the pool note at AutoPlayId that AutoPlayPhase compares with
    /// NowTime.
    /// </summary>
    private Note NowNote;

    /// <summary>
    /// Box-selected notes. Members are tinted by GroupsColorSet, and GroupsCancel restores their
    /// colour before the list is cleared.
    /// </summary>
    public List<Note> NoteGroups = new List<Note>();
    public Edit_SelectionBox SelectionBox;
    public GameObject UI_SelectionGroups;
    private bool OnGroups;
    /// <summary>
    /// World x and z of the two corners of the selection box, taken from raycasts onto the note
    /// plane.
    /// </summary>
    private Vector2 GroupsPos_Start;
    private Vector2 GroupsPos_End;

    /// <summary>
    /// What a drag changes: Move changes x and time, Horizontal only x (the track), Vertical only
    /// time. With Horizontal the release skips re-sorting, since no time changed.
    /// </summary>
    public MoveLock MyMoveLock = MoveLock.Horizontal;
    public enum MoveLock
    {
        Move,
        Horizontal,
        Vertical
    }
    #endregion

    #region 歌曲範圍設定
    /// <summary>
    /// PlayStartTime is NowTime when auto-play starts, and PlayEndTime is NowTime when it stops.
    /// The To-Start/To-End buttons and PageDown/PageUp jump to them.
    /// </summary>
    private float PlayStartTime;
    private float PlayEndTime;
    #endregion

    #endregion

    #region 編輯模式
    /// <summary>
    /// Undo stack. Each entry holds NoteDate snapshots of the notes removed by one action (DelNote
    /// or GroupsDel), and UndoNote re-adds the last entry.
    /// </summary>
    private List<List<NoteDate>> TempNoteLists = new List<List<NoteDate>>();
    /// <summary>
    /// Clipboard of NoteDate snapshots filled by X+C and used by X+V. PasteGroupsNote empties it,
    /// so each copy can be pasted once.
    /// </summary>
    private List<NoteDate> TempGroupsNoteList = new List<NoteDate>();

    #region 群組粘貼
    /// <summary>
    /// Total note-time shift applied while the note time dialog (event 1) is open, so cancelling
    /// can shift everything back.
    /// </summary>
    private float TempPatternOffset;
    #endregion
    #endregion

	#region 自動產生
    #region 值輸入
    /// <summary>
    /// Grows by 0.1 on each repeat event of a held value button and is reset on the first press. It
    /// picks a larger step as the hold continues.
    /// </summary>
    private float OnValueInputTimer;
    #endregion
    #endregion



	#region 引索編輯

    public GameObject UI_LoadMidi;
    public Text LoadMidiText;
    public Button[] OrgTrackBtns;
    public Text[] OrgTrackText;
    /// <summary>
    /// Index of the source song used by MidiTrack loading and by export. Every change clamps it at
    /// 0 from below; the UI steps it by 1 and the keypad by 5.
    /// </summary>
    private int PatternId = 0;
    /// <summary>
    /// Visibility per source MIDI track. OrgTrackSet switches on the first count entries and
    /// TrackReset re-hides the pools of the entries that are off.
    /// </summary>
    private bool[] OrgTrackOn = new bool[30];

    public Text[] TrackOnText;
    public Text[] TrackNoteCountText;
    public Button[] TrackBtns;
    /// <summary>
    /// Visibility per edit track, 20 entries, all on at start. OnTrackBtn toggles an entry and the
    /// matching Tracks object.
    /// </summary>
    private bool[] TrackOn = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
    /// <summary>
    /// First track picked by SwitchTrack, or -1 when no pick is pending. Its button is tinted cyan
    /// while pending.
    /// </summary>
    private int SwitchId = -1;

    public Text chapterText;
    public string ExportGameName = string.Empty;
    public Text patternIdText;
    /// <summary>
    /// Chart slot, separate from PatternId. patternIdSet cycles it through 0, 1, 2, and export and
    /// import pass it along.
    /// </summary>
    private int patternId = 1;
	#endregion

	#region 自動編譜
    /// <summary>
    /// Cursor into AutoPatternList for the auto-charting walk. Helpers that type several notes
    /// advance it themselves and leave it on the last note they handled, because AutoPattern adds
    /// one after every step.
    /// </summary>
    private int AutoId = 0;
    private NoteDate.NoteType PreviousNoteType = NoteDate.NoteType.Normal;

    /// <summary>
    /// BPM pair handed to InputMidiTrack_ResetBPM by InputTrack2.
    /// </summary>
    public float AdjBPM_Form = 140;
    public float AdjBPM_To = 140;

    public Text BeatText;
    /// <summary>
    /// Hold threshold in beats, turned into seconds as Holdbeat = _Holdbeat * 60 / BPM. At 120 BPM
    /// the default 0.75 beats becomes 0.375 s.
    /// </summary>
    private float _Holdbeat = 0.75f;
    private float Holdbeat = 0;
    public Text MinBeatText;
    /// <summary>
    /// Drag threshold in beats. Each value sits just above its labelled fraction, so a gap of
    /// exactly that fraction still counts as ≤ minbeat: at 120 BPM 0.251 beats is 0.1255 s, which
    /// admits a 0.125 s quarter beat.
    /// </summary>
    private float _minbeat = 0.251f;
    private float minbeat = 0;

    public Text MaxDoubleNoteText;
    /// <summary>
    /// Largest chord the auto-charter keeps, 1 to 5. Larger chords are thinned in SetDoubleNote and
    /// the removed notes' sound IDs merged into the kept note.
    /// </summary>
    private int MaxDoubleNote = 5;

    public Text useArrowNoteText;
    private bool useArrowNote = true;
    public Text ArrowBeatLimitText;
    /// <summary>
    /// Arrows are allowed only on notes within 1/12 beat of a multiple of OneBeat * ArrowBeatLimit,
    /// unless the limit is 0.25 or less, which turns that test off.
    /// </summary>
    private float ArrowBeatLimit = 1;
    public Text ArrowBeatText;
    private float _Arrowbeat = 0.5f;
    private float Arrowbeat = 0;
    public Text ArrowRateText;
    /// <summary>
    /// Percent chance of an arrow. ArrowRateH is 1.5 times ArrowRate and is used before longer
    /// gaps; it can pass 100 (ArrowRate 80 gives 120), in which case the roll always succeeds.
    /// </summary>
    private float ArrowRate = 40;
    private float ArrowRateH = 60;

    private bool useHoldNote = true;
    /// <summary>
    /// Base percent chance of a hold note. Before gaps longer than Holdbeat, 20 points are added
    /// per extra Holdbeat of gap.
    /// </summary>
    private int HoldRate = 70;
    /// <summary>
    /// Length given to auto hold notes. Only AutoEditNote recomputes it from the gap; the other
    /// paths that make holds reuse whatever value it holds.
    /// </summary>
    private float HoldNoteLength = 0.5f;

    private List<Note> AutoPatternList = new List<Note>();

    /// <summary>
    /// MusicTime at which the pattern was last re-rolled. In non-group runs a new AIType is drawn
    /// once a note is more than AITime past it.
    /// </summary>
    private float AITimer = 0;
    public bool AutoAIBeat = true;
    public int AIBeat = 32;
    /// <summary>
    /// Seconds per beat, 60 / BPM, refreshed at each auto-charting start.
    /// </summary>
    private float OneBeat = 1;

    /// <summary>
    /// Seconds between pattern re-rolls, OneBeat * AIBeat. At 120 BPM with 32 beats that is 0.5 *
    /// 32 = 16 s.
    /// </summary>
    private float AITime = 14;
    /// <summary>
    /// Run length for the current pattern: notes before a direction change for Sin/Add/Sub/Line,
    /// and the number of rows for Row types.
    /// </summary>
    private int AICount = 3;
    private float LastTime = 0;
    /// <summary>
    /// Track column (0-based) of the last placed note. Patterns step from it, and AutoEdit_PosSet
    /// stores every placement into it.
    /// </summary>
    private int LastTrack;

    private AIType MyAIType;
    public Text NowAITypeText;
    public AIType[] AIModeSet;

    /// <summary>
    /// As applied in AutoEdit_SetTrack: Random draws any track; Line repeats one track for a run;
    /// Add/Sub/Sin/Combo step two tracks at a time and differ in what happens at the range edge or
    /// run end; Row and Row2 cycle a preset track list; RandomRow draws from it at random.
    /// </summary>
    public enum AIType
    {
        Random,
        SinAdd,
        SinSub,
        Add,
        Sub,
        ComboAdd,
        ComboSub,
        Line,
        Row,
        RandomRow,
        Row2
    }

    /// <summary>
    /// Position inside the current run of MyAIType, compared with AICount or used as an index into
    /// RowId.
    /// </summary>
    private int vAICount = 0;

    private DragType MyDragType;

    /// <summary>
    /// Drag chains move one track per note (see AutoEdit_SetDragTrack); Line keeps every drag note
    /// on the chain's starting track.
    /// </summary>
    public enum DragType
    {
        Add,
        Sub,
        Line,
        ComboAdd,
        ComboSub,
        SinAdd,
        SinSub
    }

    public DragType[] DragAIModeSet;
    /// <summary>
    /// MusicTime of the last drag-pattern pick. A new DragType is drawn from DragAIModeSet only
    /// when a chain starts more than 7 s later.
    /// </summary>
    private float DragAITimer = 0;

    /// <summary>
    /// Tracks used by the Row, RandomRow and Row2 patterns, refilled by the AISet methods.
    /// </summary>
    private List<int> RowId = new List<int>();
    /// <summary>
    /// Minimum number of notes in a chain of short positive gaps before CheckDragNote reports a
    /// drag chain.
    /// </summary>
    private int DragMinCount = 2;
    /// <summary>
    /// Track of the drag chain being written, or -1 outside a chain. LastTrackAdj and chord
    /// placement keep other notes away from it.
    /// </summary>
    private int DragTrack = -1;
    /// <summary>
    /// Cap on notes typed as drag in one chain: 15 for the Sin types, 7 otherwise.
    /// </summary>
    private float MaxDragCombo = 7;
    /// <summary>
    /// For Sin drags, the number of steps before the direction flips (DragSinCount) and the steps
    /// taken so far (vDragSinCount).
    /// </summary>
    private int DragSinCount = 5;
    private int vDragSinCount = 0;

    /// <summary>
    /// 0 marks the first note of a chord, which chooses the base track. Otherwise it holds the
    /// chord size, which sets how far each later note is placed from the previous one.
    /// </summary>
    private int DoubleNote_Count = 2;
    /// <summary>
    /// Sound IDs gathered from chord notes that SetDoubleNote is about to thin out.
    /// AutoEdit_TypeSet moves them onto the next typed note when there are at least two.
    /// </summary>
    private List<int> MergeSEId = new List<int>();
    private bool DoubleNote_isRight = true;

    private List<int> LockTracks = new List<int>();
    /// <summary>
    /// Track range the auto-charter writes into. AutoPatternInitial sets 0..10, the Left and Right
    /// variants set 0..4 and 5..10, and TrackMid is their integer midpoint.
    /// </summary>
    public int TrackMin;
    public int TrackMax = 10;
    public int StartTrack;
    public int EndTrack = 10;
    public int TrackMid = 5;

	#endregion

	#region 提示匡文字
    /// <summary>
    /// Dialog strings filled in Awake by LanguageSet. The order of the Add calls there defines the
    /// indexes used by the message boxes.
    /// </summary>
    private List<string> LanguageDate = new List<string>();
	#endregion

	#region Function

    /// <summary>
    /// Shows the fourth note-type button (HoldNote in the selection box handler) and hides the
    /// chapter-2 border in chapter 1, and does the reverse in chapter 2. Other chapter values
    /// change nothing.
    /// </summary>
    private void NoteTypeLimit()
    {
        if (GameDate.chapter == 1)
        {
            SelectionBox.NoteTypeBtn[3].gameObject.SetActive(true);
            UI_Ch2Border.SetActive(false);
        }
        else if (GameDate.chapter == 2)
        {
            SelectionBox.NoteTypeBtn[3].gameObject.SetActive(false);
            UI_Ch2Border.SetActive(true);
        }
    }

    /// <summary>
    /// In chapter 2, converts every hold note in the pool to a normal note through the index
    /// overload of EditNotePool_TypeChange, and logs how many were changed.
    /// </summary>
    public void C2NoteLimitConvert()
    {
        if (GameDate.chapter == 2)
        {
            int count = 0;
            for (int i = 0; i < creationNotes_Edit.EditNotePool.Count; i++)
            {
                if (creationNotes_Edit.EditNotePool[i].MyNoteType == NoteDate.NoteType.HoldNote)
                {
                    creationNotes_Edit.EditNotePool_TypeChange(i, NoteDate.NoteType.Normal);
                    count++;
                }
            }
            Debug.Log("轉換總數: " + count);
        }
        else Debug.Log("目前不是2章");
    }
    #region SEPlayer

    /// <summary>
    /// Sets up the shared sound-effect player and takes this object's AudioSource for UI clicks.
    /// </summary>
    private void SEPlayerInitial()
    {
        UnitySingletonG<SEPlayerSystem>.Instance.AudioClipSet(true);
        Main_SEPlayer = this.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Uses clip plus Play instead of PlayOneShot, so a new UI sound restarts this AudioSource and
    /// cuts off the one before it.
    /// </summary>
    private void SEPlayOneShot(AudioClip SEClip)
    {
        Main_SEPlayer.clip = SEClip;
        Main_SEPlayer.Play();
    }

    #endregion

    #region Gridlines

    /// <summary>
    /// Builds one gridline per beat over songlength seconds, plus one more. At 120 BPM the step is
    /// 0.5 * DownSpeed, so 300 s gives ceil(300 / 0.5) + 1 = 601 lines. At 30 BPM or less the step
    /// falls back to 40 BPM spacing, and below 30 the grid is also hidden and its edit toggle
    /// switched off.
    /// </summary>
    private void GridlinesInit(float songlength)
    {
        float TimeStep;
        if (StageData.BPM > 30)
        {
            TimeStep = 60 / StageData.BPM * GameDate.AudioGame_DownSpeed;
        }
        else
        {
            TimeStep = 40.0f / 60 * GameDate.AudioGame_DownSpeed;
        }
        float Length = songlength * GameDate.AudioGame_DownSpeed;
        int Count = Mathf.CeilToInt(Length / TimeStep) + 1;

        for (int i = 0; i < Count; i++)
        {
            GameObject newGridline = (GameObject)Instantiate(Gridline);
            newGridline.transform.parent = GridlineContainer.transform;
            newGridline.GetComponent<UI_Gridlines>().GridlinesSet(i, GridOffset);
            Gridlines.Add(newGridline.GetComponent<UI_Gridlines>());
        }
        if (StageData.BPM < 30)
        {
            GridlineContainer.SetActive(false);
            ShowGridline_Edit = false;
        }
    }

    /// <summary>
    /// Recomputes the beat count for the current BPM, re-places existing lines, creates only the
    /// missing ones, and hides any extras. Pool objects are never destroyed, so a later reset can
    /// reuse them.
    /// </summary>
    private void GridlinesReset(float songlength)
    {
        float TimeStep = 60 / StageData.BPM * GameDate.AudioGame_DownSpeed;
        float Length = songlength * GameDate.AudioGame_DownSpeed;
        int Count = Mathf.CeilToInt(Length / TimeStep) + 1;

        for (int i = 0; i < Count; i++)
        {
            if (i < Gridlines.Count)
            {
                Gridlines[i].GridlinesSet(i, GridOffset);
                Gridlines[i].gameObject.SetActive(true);
            }
            else
            {
                GameObject newGridline = (GameObject)Instantiate(Gridline);
                newGridline.transform.parent = GridlineContainer.transform;
                newGridline.GetComponent<UI_Gridlines>().GridlinesSet(i, GridOffset);
                Gridlines.Add(newGridline.GetComponent<UI_Gridlines>());
            }
        }
        if (Gridlines.Count > Count)
        {
            for (int i = Count; i < Gridlines.Count; i++)
                Gridlines[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Offsets add up: every gridline is re-placed with the new total GridOffset, so callers pass
    /// only the change.
    /// </summary>
    private void GridlinesOffset(float Add)
    {
        GridOffset += Add;
        for (int i = 0; i < Gridlines.Count; i++)
            Gridlines[i].GridlinesSet(i, GridOffset);
    }

    #endregion


    #region EventSetting

    /// <summary>
    /// Routes combo events to this scene's combo UI, and sends all four hit-sound events to the
    /// shared player's HitMidiSE. OnDisable removes the same handlers so the static events do not
    /// keep this object alive after the scene ends.
    /// </summary>
    private void OnEnable()
    {
        StageData.ComboClear += this.ComboClose;
        StageData._ComboSet += this.ComboSet;

        StageData.HitNoteSE += UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitMidiSE += UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitNoteSE_Drag += UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitMidiSE_Drag += UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
    }

    private void OnDisable()
    {
        StageData.ComboClear -= this.ComboClose;
        StageData._ComboSet -= this.ComboSet;

        StageData.HitNoteSE -= UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitMidiSE -= UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitNoteSE_Drag -= UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitMidiSE_Drag -= UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
    }

    #endregion

    #region Initial
    /// <summary>
    /// Must run first in Awake, because every subscription that follows dereferences these found
    /// objects.
    /// </summary>
    private void FindObject()
    {
        this.fileBrowser = GetComponent<FileBrowser>();
        this.creationNotes_Edit = FindObjectOfType<CreationNotes_EditMidi>();
        this.Menu_Edit = FindObjectOfType<UIMenu_Edit>();
        this.vRewardMessage = FindObjectOfType<Message_Reward>();

        this.MessageBox = FindObjectOfType<MessageBox_Store>();
        this.AidePage = FindObjectOfType<UIAidePage>();
        this.ValueInputBox = FindObjectOfType<UIValueInput>();
        this.NumberInputBox = FindObjectOfType<UINumberInput>();
    }

    /// <summary>
    /// Order matters: FindObject fills the references, LanguageSet fills LanguageDate before any
    /// dialog can use it, the global flags put the shared game state into edit mode, and the UI
    /// events are wired last.
    /// </summary>
    void Awake()
    {
        FindObject();
        LanguageSet();

        GameDate.MidiMode = true;
        GameDate.Patternisdownload = false;

        GameDate.NoteCreationMode = CreationNotes.CreationMode.EditMode;

        GameDate.NowScene = GameDate.SceneType.Game;

        EditBtn.OnBntMouseDown += OnBntMouseDown_Edit;
        LoadMidiBtn.OnBntMouseDown += OnBntMouseDown_LoadMidi;
        // Auto-play reacts on release inside the button, while the other buttons react on press.
        AutoPlayBtn.OnBntMouseUpAsButton += OnBntMouseDown_AutoPlay;


        UI_Move.OnBntMouseDown += OnBntMouseDown_Move;
        UI_SubNote.OnBntMouseDown += OnBntMouseDown_SubNote;
        UI_Undo.OnBntMouseDown += OnBntMouseDown_Undo;
        UI_Redo.OnBntMouseDown += OnBntMouseDown_Redo;
        UI_ToStartTime.OnBntMouseDown += OnBntMouseDown_ToStartTime;
        UI_ToEndTime.OnBntMouseDown += OnBntMouseDown_ToEndTime;

        EditNoteArea.OnBntMouseDown += OnBntMouseDown_EditNoteArea;
        EditNoteArea.OnBntMouseDrag += OnBntMouseDrag_EditNoteArea;
        EditNoteArea.OnBntMouseUp += OnBntMouseUp_EditNoteArea;

        UI_TimeAdd.OnBntMouseDown += OnBntMouseDown_TimeAdd;
        // Both time buttons share one handler, and the index they pass decides the direction (1 or
        // more means forward).
        UI_TimeSub.OnBntMouseDown += OnBntMouseDown_TimeAdd;
        UI_TimeAdd.OnBntMouseUp += OnBntMouseUp_TimeAdd;
        UI_TimeSub.OnBntMouseUp += OnBntMouseUp_TimeAdd;
        UI_Line.GetComponent<UIBtn>().OnBntMouseDown += OnBntMouseDown_TimeSet;
        UI_Line.GetComponent<UIBtn>().OnBntMouseUp += OnBntMouseUp_TimeSet;

        Menu_Edit.OnMouseDown_Menu += OnBntMouseDown_Menu;
        Menu_Edit.OnMouseDown_Save += OnBntMouseDown_Save;
        Menu_Edit.OnMouseDown_Del += OnBntMouseDown_Del;
        Menu_Edit.OnMouseDown_Aid += OnBntMouseDown_Aid;
        Menu_Edit.OnMouseDown_Quit += OnBntMouseDown_Quit;

        SelectionBox.OnMouseDown_NoteType += OnBtnMouseDown_SelectionBox_NoteType;
        SelectionBox.OnMouseDown_AddVaule += OnBtnMouseDown_SelectionBox_AddVaule;
        SelectionBox.OnMouseDrag_AddVaule += OnBtnMouseDrag_SelectionBox_AddVaule;

        AidePage.UIBnt_Close.OnBntMouseDown += OnMouseDown_AidePageClose;
        AidePage.UIBnt_BPMSet.OnBntMouseDown += OnBntMouseDown_BPM;
        AidePage.GridlinesSetBtn1.OnMouseDownEvent += OnBntMouseDown_GridlinesSet1;
        AidePage.UIBnt_GridlinesAlign.OnBntMouseDown += OnBntMouseDown_Align;
        AidePage.UIBnt_GridlinesAdj.OnBntMouseDown += OnBntMouseDown_GridOffset;
        AidePage.UIBnt_NoteTimeAdj.OnBntMouseDown += OnBntMouseDown_NoteTimeAdj;

        vRewardMessage.MessageSkip += MessageSkip;

        MessageBox.MessageResultCancel += MessageBoxCancel;
        MessageBox.MessageResultNo += MessageBoxNo;
        MessageBox.MessageResultOK += MessageBoxOK;

        ValueInputBox.OnMouseDownValueAdd += OnMouseDownValueAdd;
        ValueInputBox.OnMouseValueAdd += OnMouseValueAdd;
        ValueInputBox.MessageResultCancel += ValueInputCancel;
        ValueInputBox.MessageResultOK += ValueInputOK;

        NumberInputBox.OnNumber += OnNumberInput;
        NumberInputBox.MessageResultCancel += NumberInputCancel;
        NumberInputBox.MessageResultOK += NumberInputOK;

        fileBrowser.DialogResultOK += fileDialogResultOK;
        fileBrowser.DialogResultCancel += fileDialogResultCancel;

        SEPlayerInitial();
    }

    void Start()
    {
        // The camera origin is taken before any TimeSet runs, so later positions are relative to
        // the scene's starting placement.
        CameraStartPos = MainCamera.transform.position - new Vector3(0, 0, GameDate.BgDelay * GameDate.AudioGame_DownSpeed);
        CameraFadeTexture = iTween.CameraFadeAdd();
        CameraFadeTexture.GetComponent<GUITexture>().color = new Color(0, 0, 0, 1);

        StartCoroutine(UI_In());
    }

    /// <summary>
    /// Lays the UI out by aspect ratio. Above 1.7 (16:9) the scene layout is kept; 1.55–1.7
    /// (16:10), 1.4–1.55 and narrower (4:3) each move the tool strip, clock and title, and only the
    /// narrowest tier also widens the camera views to size 110.
    /// </summary>
    private void UIInitial()
    {
        // Sets the seconds-per-pixel factor for the timeline drag from the screen height, so the
        // same drag fraction covers the same time on any resolution.
        TimeDragAdj = 50 * DragAdjValue / Screen.height;

        float length = (float)Screen.width / (float)Screen.height;
        if (length > 1.7f)
        {
        }
        else if (length > 1.55f)
        {
            EditBtn.transform.parent.localPosition = new Vector3(-65, 45.5f, 0);
            EditTool.Form_Move = new Vector3(0, 48.5f, 1);
            EditTool.To_Move = new Vector3(0, 75.5f, 1);
            EditTool.transform.localPosition = EditTool.Form_Move;
            UI_time.transform.localPosition = new Vector3(UI_time.transform.localPosition.x, -57, UI_time.transform.localPosition.z);
            UI_SongName.transform.localPosition = new Vector3(UI_SongName.transform.localPosition.x, -62, UI_SongName.transform.localPosition.z);
        }
        else if (length > 1.4f)
        {
            EditBtn.transform.parent.localPosition = new Vector3(-65, 49f, 0);
            EditTool.Form_Move = new Vector3(0, 52.3f, 1);
            EditTool.To_Move = new Vector3(0, 79.3f, 1);
            EditTool.transform.localPosition = EditTool.Form_Move;
            UI_time.transform.localPosition = new Vector3(UI_time.transform.localPosition.x, -61, UI_time.transform.localPosition.z);
            UI_SongName.transform.localPosition = new Vector3(UI_SongName.transform.localPosition.x, -66, UI_SongName.transform.localPosition.z);
        }
        else
        {
            EditBtn.transform.parent.localPosition = new Vector3(-65, 56.5f, 0);
            EditTool.Form_Move = new Vector3(0, 60, 1);
            EditTool.To_Move = new Vector3(0, 87, 1);
            EditTool.transform.localPosition = EditTool.Form_Move;
            UI_time.transform.localPosition = new Vector3(UI_time.transform.localPosition.x, -68, UI_time.transform.localPosition.z);
            UI_SongName.transform.localPosition = new Vector3(UI_SongName.transform.localPosition.x, -73, UI_SongName.transform.localPosition.z);
            MainCamera.GetComponent<Camera>().orthographicSize = 110;
            FXCamera.orthographicSize = 110;
        }

        // The 2D camera's size is scaled inversely with width over height: at 16:9 (≈1.778) it is
        // 88.888885 / 1.778 ≈ 50.
        Camera_2D.orthographicSize = 88.888885f / length;
        
        if (GameDate.AudioName != null && GameDate.AudioName.Length != 0)
        {
            UI_SongName.text = GameDate.AudioName;
        }

        AutoPatternText_InitialSet();
    }

    /// <summary>
    /// Scene entry: lay out the UI, show the Edit layout, then hold the process at wait through the
    /// 0.2 s fade and a further 0.2 s before input opens.
    /// </summary>
    private IEnumerator UI_In()
    {
        UIInitial();

        ModeChange(Process.Edit);
        EditModeSet(EditMode.Move);
        MyProcess = Process.wait;

        // Gives End/PageUp a valid target before any auto-play has set PlayEndTime.
        PlayEndTime = MaxTime;

        // The first gridline build always covers 300 s; loading tracks later rebuilds it for the
        // real length.
        GridlinesInit(300);

        GameDate.Pause = true;
        iTween.CameraFadeTo(0, 0.2f);
        yield return new WaitForSeconds(0.2f);
        CameraFadeTexture.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        MyProcess = Process.Edit;
    }

    #endregion

    #region Update & Input

    /// <summary>
    /// Moves the cursor each frame according to the process. In Edit and LoadMidi the timeline drag
    /// takes priority over a held time button, and in AutoPlay time advances and notes are played.
    /// </summary>
    private void Update()
    {
        KeyInputUpdate();

        switch (MyProcess)
        {
            case Process.Edit:
            case Process.LoadMidi:
                if (TimeDrag)
                {
                    // Moving the mouse up moves forward. The start point is reset every frame, so
                    // each frame applies only that frame's movement.
                    float add = (Input.mousePosition.y - TimeDragStartPos) * TimeDragAdj;
                    NowTime += add;
                    NowTime = Mathf.Clamp(NowTime, 0, NowTime);
                    TimeDragStartPos = Input.mousePosition.y;
                }
                else if (isTimeAdj != 0)
                {
                    float Temp = 0;
                    if (isTimeAdj > 0)
                    {
                        // Dragging upward while holding the forward button speeds it up: on a
                        // 1080-pixel screen, 108 pixels up gives 20, so TimeAddTimer is 27 and
                        // time moves at 0.1 * 27 = 2.7 s per second, up to 4.7 s at the cap of 40.
                        Temp = Mathf.Clamp((Input.mousePosition.y - TimeDragStartPos) * 200 / Screen.height, 0, 40);
                        TimeAddTimer = 7 + Temp;
                        NowTime += TimeAddValue * Time.deltaTime * TimeAddTimer;
                        NowTime = Mathf.Clamp(NowTime, 0, NowTime);
                    }
                    else
                    {
                        // Backward hold uses downward movement with a smaller 150 factor, so the
                        // same distance accelerates it less than forward.
                        Temp = Mathf.Clamp((TimeDragStartPos - Input.mousePosition.y) * 150 / Screen.height, 0, 40);
                        TimeAddTimer = 7 + Temp;
                        NowTime -= TimeAddValue * Time.deltaTime * TimeAddTimer;
                        NowTime = Mathf.Clamp(NowTime, 0, NowTime);
                    }
                }
                TimeSet();
                break;
            case Process.AutoPlay:
                // Auto-play time scales with both the user speed and the tempo factor from the
                // last speed marker passed.
                NowTime += Time.deltaTime * PlaySpeed * BPMSpeed;
                TimeSet();
                AutoPlayPhase();
                break;
            case Process.Set:
                break;
        }
    }

    private void OnGUI()
    {
    }

    #region KeyInput

    /// <summary>
    /// Desktop keyboard and wheel shortcuts. On Android and iOS nothing runs here, so only
    /// on-screen controls work.
    /// </summary>
    private void KeyInputUpdate()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                switch (MyProcess)
                {
                    case Process.LoadMidi:
                    case Process.Edit:
                        // The wheel step is cubed with its sign kept (gap * |gap|²), so small
                        // steps are fine and larger ones jump: 0.1 gives 0.1 s and 0.3 gives 2.7
                        // s.
                        if (Input.GetAxis("Mouse ScrollWheel") != 0)
                        {
                            float gap = Input.GetAxis("Mouse ScrollWheel");
                            NowTime = NowTime + gap * Mathf.Abs(gap) * Mathf.Abs(gap) * 100;
                            NowTime = Mathf.Clamp(NowTime, 0, NowTime);
                        }
                        else if (Input.GetKeyDown(KeyCode.P))
                        {
                            OnBntMouseDown_AutoPlay(0, AutoPlayBtn.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.Space))
                        {
                            OnBntMouseDown_AutoPlay(0, AutoPlayBtn.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.PageDown))
                        {
                            // PageDown jumps to the auto-play start point, PageUp to where the
                            // last auto-play stopped.
                            NowTime = PlayStartTime;
                            TimeSet();
                        }
                        else if (Input.GetKeyDown(KeyCode.PageUp))
                        {
                            NowTime = PlayEndTime;
                            TimeSet();
                        }
                        else if (Input.GetKeyDown(KeyCode.Home))
                        {
                            NowTime = 0;
                            TimeSet();
                        }
                        else if (Input.GetKeyDown(KeyCode.End))
                        {
                            NowTime = MaxTime;
                            TimeSet();
                        }
                        else if (Input.GetKeyDown(KeyCode.Escape))
                        {
                            // Escape drops any selection, and in LoadMidi also returns to Edit.
                            SelectionBox.gameObject.SetActive(false);
                            GroupsCancel();
                            UI_SelectionGroups.SetActive(false);
                            if (MyProcess == Process.LoadMidi)
                                OnBntMouseDown_Edit(0, EditBtn.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.Q))
                        {
                            // Q splits a note that carries several sound IDs into one note per ID
                            // (see SeparateNote), for the locked note or each group member.
                            if (LockNote != null)
                            {
                                SeparateNote(LockNote);
                            }
                            else if (OnGroups)
                            {
                                foreach (Note temp in NoteGroups)
                                {
                                    SeparateNote(temp);
                                }
                            }
                        }
                        else if (Input.GetKeyDown(KeyCode.M))
                        {
                            if (OnGroups)
                            {
                                GroupsMergeNote();
                            }
                        }
                        else if (Input.GetKeyDown(KeyCode.A))
                        {
                            if (OnGroups)
                            {
                                // A snaps the group, or else the locked note, to the
                                // 1/BPMCheckBeat grid, even when snapping on release is switched
                                // off.
                                GroupsFastAlignBeat();
                                Debug.Log("群組游標-自動對齊");
                            }
                            else if (LockNote != null)
                            {
                                creationNotes_Edit.Note_BPMCheck(LockNote, MaxTime, GridOffset, BPMCheckBeat);
                            }
                        }
                        else if (Input.GetKeyDown(KeyCode.O))
                        {
                            if (OnGroups)
                            {                                
                                // O runs the auto-charter over the selected notes only.
                                AutoPatternInitial_Groups();
                            }
                        }
                        else if (Input.GetKeyDown(KeyCode.I))
                        {
                            MyAITypeSet();
                        }
                        else if (MyProcess == Process.Edit && Input.GetKeyDown(KeyCode.S))
                        {
                            // S adds a hold note of length 1 where the mouse points. Dropped in
                            // the x-200 column, it acts as a speed marker during auto-play.
                            Vector2 HitPos = RayCheckPos(Input.mousePosition);
                            if (HitPos.x > -200)
                            {
                                AddSpeedSetNote(HitPos);
                            }
                        }
                        else if (MyProcess == Process.Edit && Input.GetKeyDown(KeyCode.C))
                        {
                            if (LockNote != null)
                            {
                                // C duplicates the locked note one column to the right.
                                CopyNote2(LockNote);
                            }
                        }
                        else if (MyProcess == Process.Edit && Input.GetKeyDown(KeyCode.G))
                        {
                            if (LockNote != null)
                            {
                                // G selects every active note at or after the locked note's time,
                                // in all 20 tracks.
                                GetGroups();
                            }
                        }
                        else if (MyProcess == Process.LoadMidi && Input.GetKeyDown(KeyCode.KeypadPlus))
                        {
                            // Keypad +/- change the source song index by 5, never below 0.
                            PatternId += 5;
                            PatternId = Mathf.Clamp(PatternId, 0, PatternId);
                            LoadMidiText.text = "原曲:" + PatternId;
                        }
                        else if (MyProcess == Process.LoadMidi && Input.GetKeyDown(KeyCode.KeypadMinus))
                        {
                            PatternId -= 5;
                            PatternId = Mathf.Clamp(PatternId, 0, PatternId);
                            LoadMidiText.text = "原曲:" + PatternId;
                        }
                        // This check is outside the if/else chain above, so F works in the same
                        // frame as any earlier key.
                        if (MyProcess == Process.Edit || MyProcess == Process.LoadMidi)
                        {
                            if(Input.GetKeyDown(KeyCode.F))
                            {
                                if (OnGroups)
                                {
                                    GroupsPitchArray();
                                }
                            }
                        }
                        // Delete removes the locked note as one undo entry, or the group as one
                        // entry, and then refreshes the per-track counts.
                        if (Input.GetKeyDown(KeyCode.Delete))
                        {
                            if (MyProcess == Process.Edit || MyProcess == Process.LoadMidi)
                            {
                                if (LockNote != null)
                                {
                                    DelNote(LockNote);
                                }
                                else if (OnGroups)
                                {
                                    GroupsDel();
                                    SetTrackNoteCount();
                                }
                            }
                        }
                        // Held movement keys act at most once per KeyTimer interval. Left and
                        // right move the selection one 20-unit column per step.
                        if (KeyTimer + 0.1f < Time.realtimeSinceStartup)
                        {
                            if (Input.GetKey(KeyCode.LeftArrow))
                            {
                                if (LockNote != null)
                                {
                                    KeyTimer = Time.realtimeSinceStartup + 0.1f;
                                    NoteMove_x(-20);
                                }
                                else if (OnGroups)
                                {
                                    KeyTimer = Time.realtimeSinceStartup + 0.1f;
                                    GroupsMove_x(-20);
                                }
                            }
                            if (Input.GetKey(KeyCode.RightArrow))
                            {
                                if (LockNote != null)
                                {
                                    KeyTimer = Time.realtimeSinceStartup + 0.1f;
                                    NoteMove_x(20);
                                }
                                else if (OnGroups)
                                {
                                    KeyTimer = Time.realtimeSinceStartup + 0.1f;
                                    GroupsMove_x(20);
                                }
                            }
                            // Keypad 8 accelerates while held: steps 1–3 move 0.1 unit, then 1, 3,
                            // 5 and 10 units per step after 3, 5, 10 and 15 steps, and after 20
                            // the repeat interval drops from 0.1 s to 0.05 s.
                            if (Input.GetKey(KeyCode.Keypad8))
                            {
                                if (LockNote != null)
                                {
                                    KeyHoldCount++;
                                    KeyTimer = Time.realtimeSinceStartup;
                                    if (KeyHoldCount > 20)
                                    {
                                        KeyTimer = Time.realtimeSinceStartup - 0.05f;
                                        NoteMove_y(10f);
                                    }
                                    else if (KeyHoldCount > 15)
                                    {
                                        NoteMove_y(10f);
                                    }
                                    else if (KeyHoldCount > 10)
                                    {
                                        NoteMove_y(5f);
                                    }
                                    else if (KeyHoldCount > 5)
                                    {
                                        NoteMove_y(3f);
                                    }
                                    else if (KeyHoldCount > 3)
                                    {
                                        NoteMove_y(1f);
                                    }
                                    else
                                    {
                                        NoteMove_y(0.1f);
                                    }
                                }
                                else if (OnGroups)
                                {
                                    KeyHoldCount++;
                                    KeyTimer = Time.realtimeSinceStartup;
                                    if (KeyHoldCount > 20)
                                    {
                                        KeyTimer = Time.realtimeSinceStartup - 0.05f;
                                        GroupsMove_y(10);
                                    }
                                    else if (KeyHoldCount > 15)
                                    {
                                        GroupsMove_y(10);
                                    }
                                    else if (KeyHoldCount > 10)
                                    {
                                        GroupsMove_y(5);
                                    }
                                    else if (KeyHoldCount > 5)
                                    {
                                        GroupsMove_y(3);
                                    }
                                    else if (KeyHoldCount > 3)
                                    {
                                        GroupsMove_y(1f);
                                    }
                                    else
                                    {
                                        GroupsMove_y(0.1f);
                                    }
                                }
                            }
                            else if (Input.GetKeyDown(KeyCode.Keypad9))
                            {
                                if (LockNote != null)
                                {
                                    KeyTimer = Time.realtimeSinceStartup;
                                    NoteMove_y(2000f);
                                }
                                else if (OnGroups)
                                {
                                    KeyTimer = Time.realtimeSinceStartup;
                                    GroupsMove_y(2000);
                                }
                            }
                            else if (Input.GetKey(KeyCode.Keypad7))
                            {
                                if (LockNote != null)
                                {
                                    KeyTimer = Time.realtimeSinceStartup - 0.05f;
                                    NoteMove_y(5f);
                                }
                                else if (OnGroups)
                                {
                                    KeyTimer = Time.realtimeSinceStartup - 0.05f;
                                    GroupsMove_y(5);
                                }
                            }
                            // Keypad 2, 3 and 1 mirror 8, 9 and 7 and move the selection earlier.
                            if (Input.GetKey(KeyCode.Keypad2))
                            {
                                if (LockNote != null)
                                {
                                    KeyHoldCount++;
                                    KeyTimer = Time.realtimeSinceStartup;
                                    if (KeyHoldCount > 20)
                                    {
                                        KeyTimer = Time.realtimeSinceStartup - 0.05f;
                                        NoteMove_y(-10f);
                                    }
                                    else if (KeyHoldCount > 15)
                                    {
                                        NoteMove_y(-10f);
                                    }
                                    else if (KeyHoldCount > 10)
                                    {
                                        NoteMove_y(-5f);
                                    }
                                    else if (KeyHoldCount > 5)
                                    {
                                        NoteMove_y(-3f);
                                    }
                                    else if (KeyHoldCount > 3)
                                    {
                                        NoteMove_y(-1f);
                                    }
                                    else
                                    {
                                        NoteMove_y(-0.1f);
                                    }
                                }
                                else if (OnGroups)
                                {
                                    KeyHoldCount++;
                                    KeyTimer = Time.realtimeSinceStartup;
                                    if (KeyHoldCount > 20)
                                    {
                                        KeyTimer = Time.realtimeSinceStartup - 0.05f;
                                        GroupsMove_y(-10);
                                    }
                                    else if (KeyHoldCount > 15)
                                    {
                                        GroupsMove_y(-10);
                                    }
                                    else if (KeyHoldCount > 10)
                                    {
                                        GroupsMove_y(-5);
                                    }
                                    else if (KeyHoldCount > 5)
                                    {
                                        GroupsMove_y(-3);
                                    }
                                    else if (KeyHoldCount > 3)
                                    {
                                        GroupsMove_y(-1f);
                                    }
                                    else
                                    {
                                        GroupsMove_y(-0.1f);
                                    }
                                }
                            }
                            else if (Input.GetKeyDown(KeyCode.Keypad3))
                            {
                                if (LockNote != null)
                                {
                                    KeyTimer = Time.realtimeSinceStartup;
                                    NoteMove_y(-2000f);
                                }
                                else if (OnGroups)
                                {
                                    KeyTimer = Time.realtimeSinceStartup;
                                    GroupsMove_y(-2000);
                                }
                            }
                            else if (Input.GetKey(KeyCode.Keypad1))
                            {
                                if (LockNote != null)
                                {
                                    KeyTimer = Time.realtimeSinceStartup - 0.05f;
                                    NoteMove_y(-5f);
                                }
                                else if (OnGroups)
                                {
                                    KeyTimer = Time.realtimeSinceStartup - 0.05f;
                                    GroupsMove_y(-5);
                                }
                            }
                        }
                        // Releasing either accelerating key resets the acceleration.
                        if (Input.GetKeyUp(KeyCode.Keypad8) || Input.GetKeyUp(KeyCode.Keypad2))
                        {
                            KeyHoldCount = 0;
                        }

                        // X+C and X+V use the group clipboard. Copy needs an active group, while
                        // paste re-adds the copied notes at their original places.
                        if (Input.GetKey(KeyCode.X) && Input.GetKeyDown(KeyCode.C))
                        {
                            Debug.Log("CopyGroupsNote");
                            CopyGroupsNote();
                        }
                        if (Input.GetKey(KeyCode.X) && Input.GetKeyDown(KeyCode.V))
                        {
                            Debug.Log("PasteGroupsNote");
                            PasteGroupsNote();
                        }
                        // Arrow up/down step 10 frames' worth on the press frame and 5 frames'
                        // worth on each later held frame; backward is clamped at 0.
                        if (Input.GetKeyDown(KeyCode.UpArrow))
                        {
                            NowTime = NowTime + (Time.deltaTime * 10);
                        }
                        else if (Input.GetKey(KeyCode.UpArrow))
                        {
                            NowTime = NowTime + (Time.deltaTime * 5);
                        }
                        if (Input.GetKeyDown(KeyCode.DownArrow))
                        {
                            NowTime = Mathf.Clamp(NowTime - (Time.deltaTime * 10), 0, NowTime);
                        }
                        else if (Input.GetKey(KeyCode.DownArrow))
                        {
                            NowTime = Mathf.Clamp(NowTime - (Time.deltaTime * 5), 0, NowTime);
                        }
                        break;
                    // In auto-play, P, Return or Space return to Edit.
                    case Process.AutoPlay:
                        if (Input.GetKeyDown(KeyCode.P))
                        {
                            OnBntMouseDown_Edit(0, EditBtn.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.Return))
                        {
                            OnBntMouseDown_Edit(0, EditBtn.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.Space))
                        {
                            OnBntMouseDown_Edit(0, EditBtn.gameObject);
                        }
                        break;
                }
                break;
        }
    }

    #endregion

    #region 輸入
    /// <summary>
    /// Moves time against vertical mouse motion at one fifth of the drag rate, and only when the
    /// timeline drag is not active.
    /// </summary>
    private void TimeMove()
    {
        if (!TimeDrag)
        {
            float add = -(Input.mousePosition.y - TimeDragStartPos) * TimeDragAdj / 5;
            NowTime += add;
            NowTime = Mathf.Clamp(NowTime, 0, NowTime);
            TimeDragStartPos = Input.mousePosition.y;
        }
    }
    #endregion


    /// <summary>
    /// Raycasts the screen point up to 600 units and returns the hit's world (x, z). A miss returns
    /// (-1000, -1000), which every caller rejects by testing x &gt; -200.
    /// </summary>
    private Vector2 RayCheckPos(Vector2 Point)
    {
        Ray ray = Camera.main.ScreenPointToRay(Point);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 600))
        {
            DebugPos = new Vector2(hit.point.x, hit.point.z);
            return new Vector2(hit.point.x, hit.point.z);
        }
        return new Vector2(-1000, -1000);
    }

    /// <summary>
    /// Picks the pool note nearest the hit point, limited to notes within 7 units along z and 20
    /// units overall. On equal distances the earlier pool entry wins, because only a strictly
    /// smaller distance replaces it. Returns null when none qualifies.
    /// </summary>
    private Note CheckHitNote(Vector2 HitPos)
    {
        Note hitNote = null;
        float MinDis = 20;
        int HitId = -1;

        for (int i = 0; i < creationNotes_Edit.EditNotePool.Count; i++)
        {
            if (Mathf.Abs(creationNotes_Edit.EditNotePool[i].transform.position.z - HitPos.y) < 7)
            {
                float dis = Vector2.Distance(new Vector2(creationNotes_Edit.EditNotePool[i].transform.position.x, creationNotes_Edit.EditNotePool[i].transform.position.z), HitPos);
                if (dis < MinDis)
                {
                    MinDis = dis;
                    HitId = i;
                }
            }
        }
        if (HitId >= 0)
        {
            hitNote = creationNotes_Edit.EditNotePool[HitId];
        }
        return hitNote;
    }
    #endregion

    #region 自動演奏方塊進度

    /// <summary>
    /// Chapter 1 only. Consumes every note whose time NowTime has passed, recursing once per note
    /// so that several notes crossed in one frame are all handled. Notes on a hidden track or
    /// already deactivated are skipped without effects.
    /// </summary>
    private void AutoPlayPhase()
    {
        if (GameDate.chapter == 1)
        {
            if (AutoPlayId < creationNotes_Edit.EditNotePool.Count && NowNote != null && NowNote.MusicTime < NowTime)
            {
                if (creationNotes_Edit.EditNotePool[AutoPlayId].transform.parent.gameObject.activeSelf &&
                    creationNotes_Edit.EditNotePool[AutoPlayId].gameObject.activeSelf)
                {
                    // Notes outside the x-200 column are played as hits (combo, sound, effect). A
                    // hold note in that column is a speed marker and sets the tempo factor from
                    // its HoldLength instead.
                    if (NowNote.transform.position.x != 200)
                    {
                        GameDate.Combo++;
                        StageData.ComboSet(4);
                        StageData.HitMidiSE(NowNote);
                        StageData.EditHitNoteFX(3, NowNote);
                    }
                    else if (NowNote.MyNoteType == NoteDate.NoteType.HoldNote)
                    {
                        BPMSpeed = NowNote.HoldLength;
                        BPMRate.text = "BPM Rate " + BPMSpeed;
                        StageData.BPMRate = NowNote.HoldLength;
                    }
                    // Played notes are hidden, and AutoPlayEndSet re-activates the whole pool when
                    // playback stops.
                    creationNotes_Edit.EditNotePool[AutoPlayId].gameObject.SetActive(false);
                }
                AutoPlayId++;
                if (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
                {
                    NowNote = creationNotes_Edit.EditNotePool[AutoPlayId];
                    AutoPlayPhase();
                }
            }
        }
    }

    /// <summary>
    /// Turns NowTime into the marker position, the clock text and the camera z. With MaxTime 600,
    /// NowTime 75.5 shows "01:15.50 / 10:00".
    /// </summary>
    private void TimeSet()
    {
        if (MaxTime > 0)
        {
            float Pos = UI_PointMinPos + (UI_PointMaxPos - UI_PointMinPos) * NowTime / MaxTime;
            UI_Point.transform.localPosition = new Vector3(UI_Point.transform.localPosition.x, Pos, UI_Point.transform.localPosition.z);
            UI_time.text = ((int)NowTime / 60).ToString("00") + ":" + (NowTime % 60).ToString("00.00") + " / " + ((int)MaxTime / 60).ToString("00") + ":" + ((int)MaxTime % 60).ToString("00");
        }
        MainCamera.transform.position = CameraStartPos + new Vector3(0, 0, NowTime * GameDate.AudioGame_DownSpeed);
    }

    #endregion

    #region 模式切換

    /// <summary>
    /// Switches straight to the target state. The coroutine overload below keeps the process at
    /// wait for the given delay so that input is blocked while the tool strip slides.
    /// </summary>
    private void ModeChange(Process ToProcess)
    {
        ModeChangeSet(ToProcess);
        MyProcess = ToProcess;
    }

    private IEnumerator ModeChange(Process ToProcess, float wait)
    {
        // TimeSet runs before the wait so that the camera already matches NowTime when control
        // returns.
        ModeChangeSet(ToProcess);
        TimeSet();
        yield return new WaitForSeconds(wait);
        MyProcess = ToProcess;
    }

    private void ModeChangeSet(Process ToProcess)
    {
        // Input is blocked first. The caller, directly or after the delay, sets the final state.
        MyProcess = Process.wait;

        switch (ToProcess)
        {
            case Process.Edit:
                {
                    EditBtn.UIOn(1);
                    LoadMidiBtn.UIOff();
                    AutoPlayBtn.UIOff();
                    AutoPlayBtn.GetComponent<SpriteRenderer>().sprite = PlayTexture[2];
                    EditTool.MoveTo(EditTool.Form_Move, 0.3f);

                    UI_LoadMidi.SetActive(false);
                    break;
                }
            case Process.AutoPlay:
                {
                    EditBtn.UIOff();
                    LoadMidiBtn.UIOff();
                    AutoPlayBtn.UIOn(1);
                    AutoPlayBtn.GetComponent<SpriteRenderer>().sprite = PlayTexture[0];
                    EditTool.MoveTo(EditTool.To_Move, 0.3f);

                    UI_LoadMidi.SetActive(false);
                    break;
                }
            case Process.LoadMidi:
                {
                    EditBtn.UIOff();
                    LoadMidiBtn.UIOn(1);
                    AutoPlayBtn.UIOff();
                    AutoPlayBtn.GetComponent<SpriteRenderer>().sprite = PlayTexture[2];
                    EditTool.MoveTo(EditTool.Form_Move, 0.3f);

                    UI_LoadMidi.SetActive(true);
                    LoadMidiText.text = "原曲:" + PatternId;
                    SetTrackNoteCount();
                    break;
                }
        }
    }

    /// <summary>
    /// Clears any selection and shows the gridlines again if their edit toggle is on, since
    /// auto-play may have hidden them.
    /// </summary>
    private void EditMoveStartSet()
    {
        SelectionGroupsClear();
        if (ShowGridline_Edit)
        {
            GridlineContainer.SetActive(true);
        }
        else
        {
            GridlineContainer.SetActive(false);
        }
    }

    /// <summary>
    /// Drops the single selection, the group and a pending track pick.
    /// </summary>
    private void SelectionGroupsClear()
    {
        LockNote = null;
        SelectionBox.gameObject.SetActive(false);
        UI_SelectionGroups.SetActive(false);
        GroupsCancel();
        if (SwitchId >= 0)
        {
            TrackBtns[SwitchId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            SwitchId = -1;
        }
    }

    /// <summary>
    /// Chapter 1: reset the tempo factor, then hide every note before NowTime so it is not played,
    /// re-applying each speed marker passed on the way so playback starts at the right tempo.
    /// Afterwards AutoPlayId is the first note at or after NowTime.
    /// </summary>
    private void AutoPlayStartSet()
    {
        if (GameDate.chapter == 1)
        {
            BPMSpeed = 1;
            BPMRate.text = "BPM Rate " + BPMSpeed;
            StageData.BPMRate = 1;

            Menu_Edit.Close();
            PlayStartTime = NowTime;
            if (ShowGridline_Play)
            {
                GridlineContainer.SetActive(true);
            }
            else
            {
                GridlineContainer.SetActive(false);
            }
            GameDate.Combo = 0;

            AutoPlayId = 0;
            while (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
            {
                if (creationNotes_Edit.EditNotePool[AutoPlayId].MusicTime >= NowTime)
                    break;
                creationNotes_Edit.EditNotePool[AutoPlayId].gameObject.SetActive(false);
                if (creationNotes_Edit.EditNotePool[AutoPlayId].transform.position.x == 200 &&
                    creationNotes_Edit.EditNotePool[AutoPlayId].MyNoteType == NoteDate.NoteType.HoldNote)
                {
                    BPMSpeed = creationNotes_Edit.EditNotePool[AutoPlayId].HoldLength;
                    BPMRate.text = "BPM Rate " + BPMSpeed;
                    StageData.BPMRate = creationNotes_Edit.EditNotePool[AutoPlayId].HoldLength;
                }
                AutoPlayId++;
            }
            if (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
            {
                NowNote = creationNotes_Edit.EditNotePool[AutoPlayId];
            }
        }
        else if (GameDate.chapter == 2)
        {
            // Chapter 2 hands the current tracks to EditModeGame02, moves the shared NoteId past
            // note times before NowTime, starts the chapter-2 runner and hides the edit camera.
            BPMSpeed = 1;
            BPMRate.text = "BPM Rate " + BPMSpeed;
            StageData.BPMRate = 1;

            EditModeGame02.ImportMidiDatas(creationNotes_Edit.ExportTrackData());

            Menu_Edit.Close();
            PlayStartTime = NowTime;

            GridlineContainer.SetActive(false);

            GameDate.Combo = 0;

            AutoPlayId = 0;

            GameDate.NoteId = 0;
            while (GameDate.NoteId < GameDate.NoteList.Count)
            {
                if (GameDate.NoteList[GameDate.NoteId] >= NowTime)
                    break;
                GameDate.NoteId++;
            }
            StartCoroutine(EditModeGame02.Start_RunGame(NowTime));

            MainCamera.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Undoes auto-play: re-activates every pool note, then TrackReset hides again the notes of
    /// source tracks switched off. The stop point becomes PlayEndTime and the cursor returns to
    /// where play started.
    /// </summary>
    private void AutoPlayEndSet()
    {
        if (GameDate.chapter == 1)
        {
            for (int i = 0; i < creationNotes_Edit.EditNotePool.Count; i++)
            {
                creationNotes_Edit.EditNotePool[i].gameObject.SetActive(true);
            }
            TrackReset();

            PlayEndTime = NowTime;
            NowTime = PlayStartTime;
            TimeSet();
            ComboClose();
            GridlineContainer.SetActive(true);
        }
        else if (GameDate.chapter == 2)
        {
            EditModeGame02.StopGame();
            PlayEndTime = NowTime;
            NowTime = PlayStartTime;
            TimeSet();
            ComboClose();
            GridlineContainer.SetActive(true);

            MainCamera.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Lights the matching tool button. The selected mode is stored even when no case matches.
    /// </summary>
    private void EditModeSet(EditMode ToEditMode)
    {
        switch (ToEditMode)
        {
            case EditMode.Move:
                {
                    UI_Move.UIOn(1);
                    UI_SubNote.UIOff();
                    break;
                }
            case EditMode.SubNote:
                {
                    UI_Move.UIOff();
                    UI_SubNote.UIOn(1);
                    break;
                }
        }
        MyEditMode = ToEditMode;
    }

    /// <summary>
    /// Blocks input, waits Delay, fades to black over 1 s, resets the stage data and loads the
    /// song-select scene.
    /// </summary>
    private IEnumerator ToSelectSong(float Delay)
    {
        MyProcess = Process.wait;
        yield return new WaitForSeconds(Delay);
        CameraFadeTexture.SetActive(true);
        iTween.CameraFadeTo(1, 1);
        yield return new WaitForSeconds(1f);

        GameDate.Patternisdownload = false;
        GameDate.StageReset();
        SceneManager.LoadScene("SelectSong");
    }
    #endregion

    #region UI

    /// <summary>
    /// A press steps time once by TimeAddValue and records the press height. From then on, Update
    /// keeps moving time while isTimeAdj is non-zero.
    /// </summary>
    private void OnBntMouseDown_TimeAdd(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit || MyProcess == Process.LoadMidi)
        {
            TimeDragStartPos = Input.mousePosition.y;
            TimeAddTimer = 3;
            if (index >= 1)
            {
                isTimeAdj = 1;
                NowTime += TimeAddValue;
                NowTime = Mathf.Clamp(NowTime, 0, NowTime);
                TimeSet();
                UI_TimeAdd.UIClick(0.1f);
            }
            else
            {
                isTimeAdj = -1;
                NowTime -= TimeAddValue;
                NowTime = Mathf.Clamp(NowTime, 0, NowTime);
                TimeSet();
                UI_TimeSub.UIClick(0.1f);
            }
        }
    }

    /// <summary>
    /// Release stops the hold, whichever button it came from.
    /// </summary>
    private void OnBntMouseUp_TimeAdd(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit || MyProcess == Process.LoadMidi)
        {
            TimeDragStartPos = 0;
            TimeAddTimer = 0;
            isTimeAdj = 0;
        }
    }

    /// <summary>
    /// Press on the timeline bar starts the drag handled in Update and highlights the marker.
    /// </summary>
    private void OnBntMouseDown_TimeSet(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit || MyProcess == Process.LoadMidi)
        {
            TimeDragStartPos = Input.mousePosition.y;
            TimeDrag = true;
            UI_Point.GetComponent<UIBtn>().UIOn();
        }
    }

    private void OnBntMouseUp_TimeSet(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit || MyProcess == Process.LoadMidi)
        {
            TimeDragStartPos = 0;
            TimeDrag = false;
            UI_Point.GetComponent<UIBtn>().UIRest();
        }
    }

    /// <summary>
    /// In Move mode a press selects the nearest note, records the grab offset, shows its selection
    /// box, plays its sound and drops any group. The press point always becomes the start of a
    /// possible box selection, even when a note was hit.
    /// </summary>
    private void OnBntMouseDown_EditNoteArea(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            switch (MyEditMode)
            {
                case EditMode.Move:
                    {
                        Vector2 temp = RayCheckPos(Input.mousePosition);
                        if (temp.x > -200)
                        {
                            LockNote = CheckHitNote(temp);
                            if (LockNote != null)
                            {
                                LockNoteInterval = temp - new Vector2(LockNote.transform.position.x, LockNote.transform.position.z);

                                SelectionBox.ShowSelectionBox(LockNote, true);

                                // With the grab offset just recorded, this only applies NoteMove's
                                // clamps and track placement to the note's current position.
                                NoteMove(temp);

                                if (LockNote.SEID.Count > 0)
                                {
                                    UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE(LockNote);
                                }

                                OnGroups = false;
                                GroupsCancel();
                                UI_SelectionGroups.GetComponent<Image>().color = new Color(0, 1, 0, 1);
                                UI_SelectionGroups.SetActive(false);
                            }
                        }
                        GroupsPos_Start = temp;
                        GroupsPos_End = temp;
                    }
                    break;
                case EditMode.SubNote:
                    {
                        // SubNote mode only arms deletion here. The delete happens on release if
                        // the mouse has not moved.
                        Vector2 temp = RayCheckPos(Input.mousePosition);
                        if (temp.x > -200)
                        {
                            LockNote = CheckHitNote(temp);
                            if (LockNote != null)
                            {
                                ReadyEditNote = true;
                                EditNoteDownPos = Input.mousePosition;

                                OnGroups = false;
                                GroupsCancel();
                                UI_SelectionGroups.GetComponent<Image>().color = new Color(0, 1, 0, 1);
                                UI_SelectionGroups.SetActive(false);
                            }
                        }
                        GroupsPos_Start = temp;
                        GroupsPos_End = temp;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Drags move the locked note, or, with no note locked, grow the selection box once the corners
    /// are more than 20 units apart (10 in SubNote mode).
    /// </summary>
    private void OnBntMouseDrag_EditNoteArea(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            switch (MyEditMode)
            {
                case EditMode.Move:
                    {
                        Vector2 temp = RayCheckPos(Input.mousePosition);
                        if (temp.x > -200)
                        {
                            if (LockNote != null)
                            {
                                NoteMove(temp);
                            }
                            else
                            {
                                GroupsPos_End = temp;
                                if (Vector2.Distance(GroupsPos_Start, GroupsPos_End) > 20)
                                {
                                    SetGroupsUI();
                                }
                            }
                        }
                    }
                    break;
                case EditMode.SubNote:
                    {
                        Vector2 temp = RayCheckPos(Input.mousePosition);
                        // Unity's object truth test, so false for a null or destroyed note.
                        if (LockNote)
                        {
                            // A drag past 30 pixels cancels the pending delete and drops the note,
                            // so the gesture becomes a box selection instead.
                            if (ReadyEditNote && Vector2.Distance(EditNoteDownPos, Input.mousePosition) > 30)
                            {
                                ReadyEditNote = false;
                                LockNote = null;
                            }
                        }
                        else
                        {
                            GroupsPos_End = temp;
                            if (Vector2.Distance(GroupsPos_Start, GroupsPos_End) > 10)
                            {
                                SetGroupsUI();
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Release commits the gesture. In Move mode a locked note is settled, otherwise the box
    /// becomes a group through CalGroups; in SubNote mode a short press deletes the note.
    /// </summary>
    private void OnBntMouseUp_EditNoteArea(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            switch (MyEditMode)
            {
                case EditMode.Move:
                    {
                        if (LockNote != null)
                        {
                            // Only locks that can change time need the optional snap and a re-sort
                            // of the pool. The selection box is re-shown if it points at another
                            // note.
                            if (MyMoveLock != MoveLock.Horizontal)
                            {
                                if (BPMCheck)
                                    creationNotes_Edit.Note_BPMCheck(LockNote, MaxTime, GridOffset, BPMCheckBeat);
                                creationNotes_Edit.EditNotePoolSequence();

                                int temp = creationNotes_Edit.EditNotePool.IndexOf(LockNote);
                                if (SelectionBox.LockNote != creationNotes_Edit.EditNotePool[temp])
                                {
                                    SelectionBox.ShowSelectionBox(creationNotes_Edit.EditNotePool[temp], true);
                                }
                            }
                            // Snaps the note's x to the 20-unit column grid, whatever the lock
                            // mode.
                            NoteMove_x(0);
                        }
                        else
                        {
                            CalGroups();
                        }
                    }
                    break;
                case EditMode.SubNote:
                    if (LockNote)
                    {
                        if (ReadyEditNote && Vector2.Distance(EditNoteDownPos, Input.mousePosition) < 20)
                        {
                            DelNote(LockNote);
                        }
                    }
                    else
                    {
                        LockNote = null;
                    }
                    break;
            }
        }
    }

    #region Menu

    /// <summary>
    /// Returns to Edit from AutoPlay or LoadMidi. Pressing it while already in Edit only plays the
    /// click animation.
    /// </summary>
    private void OnBntMouseDown_Edit(int index, GameObject bnt)
    {
        switch (MyProcess)
        {
            case Process.Edit:
                EditBtn.UIClick(0.1f);
                break;
            case Process.AutoPlay:
                AutoPlayEndSet();
                StartCoroutine(ModeChange(Process.Edit, 0.5f));
                EditMoveStartSet();
                break;
            case Process.LoadMidi:
                StartCoroutine(ModeChange(Process.Edit, 0.5f));
                SelectionGroupsClear();
                break;
        }
    }

    private void OnBntMouseDown_AutoPlay(int index, GameObject bnt)
    {
        switch (MyProcess)
        {
            case Process.Edit:
                // The start set-up must run before the mode change, because it reads NowTime and
                // the pool. Chapter 2 keeps input blocked for 1.5 s while its runner starts.
                AutoPlayStartSet();

                SelectionGroupsClear();
                if (GameDate.chapter == 2)
                {
                    StartCoroutine(ModeChange(Process.AutoPlay, 1.5f));
                }
                else
                    ModeChange(Process.AutoPlay);
                
                break;
            case Process.AutoPlay:
                AutoPlayEndSet();
                StartCoroutine(ModeChange(Process.Edit, 0.5f));
                EditMoveStartSet();
                break;
            case Process.LoadMidi:
                AutoPlayStartSet();

                SelectionGroupsClear();
                if (GameDate.chapter == 2)
                {
                    StartCoroutine(ModeChange(Process.AutoPlay, 1.5f));
                }
                else
                    ModeChange(Process.AutoPlay);
                

                
                break;
        }
    }

    /// <summary>
    /// Enters LoadMidi from Edit or AutoPlay, ending playback first when needed.
    /// </summary>
    private void OnBntMouseDown_LoadMidi(int index, GameObject bnt)
    {
        switch (MyProcess)
        {
            case Process.Edit:
                StartCoroutine(ModeChange(Process.LoadMidi, 0.5f));
                SelectionGroupsClear();
                break;
            case Process.AutoPlay:
                AutoPlayEndSet();
                StartCoroutine(ModeChange(Process.LoadMidi, 0.5f));
                EditMoveStartSet();
                break;
            case Process.LoadMidi:
                LoadMidiBtn.UIClick(0.1f);
                break;
        }
    }

    /// <summary>
    /// The first press switches to Move mode. Later presses cycle the lock Move → Horizontal →
    /// Vertical → Move and swap the icon to match.
    /// </summary>
    private void OnBntMouseDown_Move(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            if (MyEditMode != EditMode.Move)
            {
                EditModeSet(EditMode.Move);
                return;
            }
            else
            {
                UI_Move.UIClick(0.1f);
                switch (MyMoveLock)
                {
                    case MoveLock.Move:
                        MyMoveLock = MoveLock.Horizontal;
                        UI_Move.GetComponent<SpriteRenderer>().sprite = UI_MoveModeTexture[1];
                        break;
                    case MoveLock.Horizontal:
                        MyMoveLock = MoveLock.Vertical;
                        UI_Move.GetComponent<SpriteRenderer>().sprite = UI_MoveModeTexture[2];
                        break;
                    case MoveLock.Vertical:
                        MyMoveLock = MoveLock.Move;
                        UI_Move.GetComponent<SpriteRenderer>().sprite = UI_MoveModeTexture[0];
                        break;
                }
            }
        }
    }

    private void OnBntMouseDown_SubNote(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            if (MyEditMode == EditMode.SubNote)
            {
                UI_SubNote.UIClick(0.1f);
            }
            else
            {
                EditModeSet(EditMode.SubNote);
            }
            SelectionBox.gameObject.SetActive(false);
        }
    }

    private void OnBntMouseDown_Undo(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            UI_Undo.UIClick(0.1f);
            UndoNote();
        }
    }

    /// <summary>
    /// Re-adds the notes of the last undo entry, puts each into its track, then re-sorts the pool.
    /// Only deletions are recorded, so moves and type changes cannot be undone here.
    /// </summary>
    private void UndoNote()
    {
        if (TempNoteLists.Count >= 1)
        {
            for (int i = 0; i < TempNoteLists[TempNoteLists.Count - 1].Count; i++)
            {
                creationNotes_Edit.TracksSet(creationNotes_Edit.AddNote(TempNoteLists[TempNoteLists.Count - 1][i]).gameObject);
            }
            TempNoteLists.RemoveAt(TempNoteLists.Count - 1);
            creationNotes_Edit.EditNotePoolSequence();
        }
    }

    private void OnBntMouseDown_Redo(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            UI_Redo.UIClick(0.1f);
        }
    }

    private void OnBntMouseDown_ToStartTime(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit || MyProcess == Process.LoadMidi)
        {
            NowTime = PlayStartTime;
            TimeSet();
            UI_ToStartTime.UIClick(0.1f);
        }
    }

    private void OnBntMouseDown_ToEndTime(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit || MyProcess == Process.LoadMidi)
        {
            NowTime = PlayEndTime;
            TimeSet();
            UI_ToEndTime.UIClick(0.1f);
        }
    }

    /// <summary>
    /// Steps speed by 0.1 with wrap-around: 2.0 + 0.1 exceeds 2.01 and wraps to 0.3, and 0.3 - 0.1
    /// falls below 0.29 and wraps to 2. The slack in the thresholds absorbs rounding from repeated
    /// 0.1 steps.
    /// </summary>
    public void SpeedSet(bool Add)
    {
        if (Add)
        {
            PlaySpeed += 0.1f;
            if ((PlaySpeed) > 2.01f)
            {
                PlaySpeed = 0.3f;
            }
        }
        else
        {
            PlaySpeed -= 0.1f;
            if (PlaySpeed < 0.29f)
            {
                PlaySpeed = 2;
            }
        }
        UI_Speed.text = "Speed:" + PlaySpeed.ToString("0.0");
        StageData.PlaySpeed = PlaySpeed;
    }

    #endregion

    #region FileMenu

    private void OnBntMouseDown_Menu(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            SEPlayOneShot(SE_Click);
            Menu_Edit.SwichMenu();
        }
    }

    private void OnBntMouseDown_Save(int index, GameObject bnt)
    {
        // In the Windows editor, basic songs below difficulty 5 open the file browser directly.
        // Everything else gets message box 0, whose OK goes through MessageBoxOK's default branch
        // and only returns to Edit.
        if (MyProcess == Process.Edit && Application.platform == RuntimePlatform.WindowsEditor && GameDate.Difficulty < 5 && GameDate.UseBasicSong)
        {
            bnt.GetComponent<UIBtn>().UIClick();
            MyProcess = Process.wait;
            ExportFile();
        }
        else if (MyProcess == Process.Edit)
        {
            MyProcess = Process.wait;
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            SEPlayOneShot(SE_Click);
            MessageBox.ShowMessageBox(0, LanguageDate[1], LanguageDate[2], LanguageDate[3]);
        }
    }

    private void OnBntMouseDown_Del(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            MyProcess = Process.wait;

            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            SEPlayOneShot(SE_Click);
            // Event 1 is the delete-all confirmation. Its OK clears every note and the
            // downloaded-pattern state.
            MessageBox.ShowMessageBox(1, LanguageDate[5], LanguageDate[6]);
        }
    }

    private void OnBntMouseDown_Aid(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            MyProcess = Process.wait;

            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            SEPlayOneShot(SE_Click);
            AidePage.ShowMessageBox();
        }
    }

    private void OnBntMouseDown_Quit(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            MyProcess = Process.wait;
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            SEPlayOneShot(SE_Click);
            // Event 3 is the quit prompt. OK exports first under the same editor condition as
            // Save, otherwise leaves; No leaves; Cancel stays.
            MessageBox.ShowMessageBox(3, LanguageDate[1], LanguageDate[4], LanguageDate[3]);
        }
    }

    #endregion

    #region AidePage
    /// <summary>
    /// The BPM can be edited only for songs that are not basic songs, through the number dialog
    /// (event 1).
    /// </summary>
    private void OnBntMouseDown_BPM(int index, GameObject bnt)
    {
        if (GameDate.UseBasicSong == false)
        {
            MyProcess = Process.wait;
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            SEPlayOneShot(SE_Click);
            AidePage.showMessageBox = false;
            NumberInputBox.ShowMessageBox(1, 0);
        }
    }

    /// <summary>
    /// Toggles gridlines while editing. It is ignored at 30 BPM or less, where the grid is hidden.
    /// </summary>
    private void OnBntMouseDown_GridlinesSet1(int index, UISwitchBtn switchBtn)
    {
        if (StageData.BPM > 30)
        {
            SEPlayOneShot(SE_Click);
            switchBtn.ButtonSwitch();
            ShowGridline_Edit = switchBtn.isOn;
            if (ShowGridline_Edit)
            {
                GridlineContainer.SetActive(true);
            }
            else
            {
                GridlineContainer.SetActive(false);
            }
        }
    }

    private void OnBntMouseDown_Align2(int index, UISwitchBtn switchBtn)
    {
        if (StageData.BPM > 30)
        {
            SEPlayOneShot(SE_Click);
            switchBtn.ButtonSwitch();
            BPMCheck = switchBtn.isOn;
        }
    }

    /// <summary>
    /// Cycles the snap resolution 1 → 2 → 4 → 8 → 16 → off, where off sets the beat to 1 and
    /// disables snapping. From the initial 8 (off) the first press gives 16.
    /// </summary>
    private void OnBntMouseDown_Align(int index, GameObject bnt)
    {
        if (StageData.BPM > 10)
        {
            SEPlayOneShot(SE_Click);
            switch (BPMCheckBeat)
            {
                case 1:
                    BPMCheckBeat = 2;
                    BPMCheck = true;
                    break;
                case 2:
                    BPMCheckBeat = 4;
                    BPMCheck = true;
                    break;
                case 4:
                    BPMCheckBeat = 8;
                    BPMCheck = true;
                    break;
                case 8:
                    BPMCheckBeat = 16;
                    BPMCheck = true;
                    break;
                case 16:
                default:
                    BPMCheckBeat = 1;
                    BPMCheck = false;
                    break;
            }
            if (BPMCheck)
                AidePage.BeatText.text = "1/" + BPMCheckBeat + " Beat";
            else
                AidePage.BeatText.text = "OFF";
        }
    }

    /// <summary>
    /// Opens the grid-offset dialog (event 0) with the current offset, resetting the running total
    /// used by Cancel. At 30 BPM or less it just returns to Edit.
    /// </summary>
    private void OnBntMouseDown_GridOffset(int index, GameObject bnt)
    {
        if (StageData.BPM > 30)
        {
            MyProcess = Process.wait;
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            SEPlayOneShot(SE_Click);
            AidePage.showMessageBox = false;
            TempGridOffset = 0;
            ValueInputBox.ShowMessageBox(0, LanguageDate[9], LanguageDate[10], GridOffset);
        }
        else
        {
            MyProcess = Process.Edit;
        }
    }

    /// <summary>
    /// Opens the note time shift dialog (event 1) starting at 0, with the running total cleared.
    /// </summary>
    private void OnBntMouseDown_NoteTimeAdj(int index, GameObject bnt)
    {
        MyProcess = Process.wait;
        bnt.GetComponent<UIBtn>().UIClick(0.1f);
        SEPlayOneShot(SE_Click);
        AidePage.showMessageBox = false;
        TempPatternOffset = 0;
        ValueInputBox.ShowMessageBox(1, LanguageDate[11], 0);
    }

    private void OnMouseDown_AidePageClose(int index, GameObject bnt)
    {
        AidePage.showMessageBox = false;
        SEPlayOneShot(SE_Click);
        MyProcess = Process.Edit;
    }
    #endregion

    #region SelectionBox

    /// <summary>
    /// Replaces the selected note with one of another type. Index 0 toggles Normal and Double, and
    /// any other type also goes to Normal; 1–3 give Drag, Arrow and Hold. The returned note
    /// replaces LockNote, and the box is re-shown on it.
    /// </summary>
    private void OnBtnMouseDown_SelectionBox_NoteType(int index, GameObject bnt)
    {
        if (MyEditMode != EditMode.SubNote)
        {
            SEPlayOneShot(SE_Click);

            Note newNote = null;
            if (MyProcess == Process.Edit)
            {
                switch (index)
                {
                    case 0:
                        if (SelectionBox.LockNote.MyNoteType == NoteDate.NoteType.Normal)
                        {
                            newNote = creationNotes_Edit.EditNotePool_TypeChange(SelectionBox.LockNote, NoteDate.NoteType.Double);
                        }
                        else
                            newNote = creationNotes_Edit.EditNotePool_TypeChange(SelectionBox.LockNote, NoteDate.NoteType.Normal);
                        break;
                    case 1:
                        newNote = creationNotes_Edit.EditNotePool_TypeChange(SelectionBox.LockNote, NoteDate.NoteType.DragNote);
                        break;
                    case 2:
                        newNote = creationNotes_Edit.EditNotePool_TypeChange(SelectionBox.LockNote, NoteDate.NoteType.ArrowNote);
                        break;
                    case 3:
                        newNote = creationNotes_Edit.EditNotePool_TypeChange(SelectionBox.LockNote, NoteDate.NoteType.HoldNote);
                        break;
                }
            }
            if (newNote != null)
            {
                LockNote = newNote;
                SelectionBox.ShowSelectionBox(LockNote, true);
            }
        }
    }

    /// <summary>
    /// Per-note value from the selection box: angle for an arrow, length for a hold. The drag
    /// handler below applies the same change continuously.
    /// </summary>
    private void OnBtnMouseDown_SelectionBox_AddVaule(int index, float Inputvaule, GameObject bnt)
    {
        bnt.GetComponent<UIBtn>().UIClick();
        if (SelectionBox.LockNote)
        {
            if (SelectionBox.LockNote.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                SelectionBox.LockNote.ArrowAngleSet(Inputvaule);
            }
            else if (SelectionBox.LockNote.MyNoteType == NoteDate.NoteType.HoldNote)
            {
                SelectionBox.LockNote.Hold_Length_PicSet(Inputvaule);
            }
        }
    }

    private void OnBtnMouseDrag_SelectionBox_AddVaule(int index, float Inputvaule, GameObject bnt)
    {
        if (SelectionBox.LockNote)
        {
            if (SelectionBox.LockNote.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                SelectionBox.LockNote.ArrowAngleSet(Inputvaule);
            }
            else if (SelectionBox.LockNote.MyNoteType == NoteDate.NoteType.HoldNote)
            {
                SelectionBox.LockNote.Hold_Length_PicSet(Inputvaule);
            }
        }
    }
    #endregion

    #region GroupsSelected

    /// <summary>
    /// Colours are restored before the list is cleared, otherwise old members would stay tinted.
    /// </summary>
    private void GroupsCancel()
    {
        GroupsColorSet(false);
        NoteGroups.Clear();
    }

    /// <summary>
    /// Places the box halfway between the two corners. Its size is four times the world extent, and
    /// resizing is skipped once the scaled height reaches 50000.
    /// </summary>
    private void SetGroupsUI()
    {
        if (OnGroups)
        {
            OnGroups = false;

            UI_SelectionGroups.GetComponent<Image>().color = new Color(0, 1, 0, 1);
        }
        UI_SelectionGroups.SetActive(true);
        Vector2 Pos = (GroupsPos_Start + GroupsPos_End) / 2;
        UI_SelectionGroups.GetComponent<RectTransform>().position = new Vector3(Pos.x, 0, Pos.y);
        float LengthTemp = Mathf.Abs(GroupsPos_End.y - GroupsPos_Start.y) * 4;
        if (LengthTemp < 50000)
            UI_SelectionGroups.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Abs(GroupsPos_End.x - GroupsPos_Start.x), Mathf.Abs(GroupsPos_End.y - GroupsPos_Start.y)) * 4;

    }

    /// <summary>
    /// Turns the drag box into a group. x maps to a track as (int)(x + 100) / 20 clamped to 0..19,
    /// so x 75 gives 175 / 20 = 8; z maps to MusicTime through NotePosToTime. Active notes in those
    /// tracks with times inside the range, ends included, are collected.
    /// </summary>
    private void CalGroups()
    {
        int Min, Max;
        if (GroupsPos_End.x > GroupsPos_Start.x)
        {
            Min = Mathf.Clamp((int)(GroupsPos_Start.x + 100) / 20,
                0, 19);
            Max = Mathf.Clamp((int)(GroupsPos_End.x + 100) / 20,
                0, 19);
        }
        else
        {
            Max = Mathf.Clamp((int)(GroupsPos_Start.x + 100) / 20,
                0, 19);
            Min = Mathf.Clamp((int)(GroupsPos_End.x + 100) / 20,
                0, 19);
        }

        float YMin, YMax;
        if (GroupsPos_End.y > GroupsPos_Start.y)
        {
            YMin = NotePosToTime(GroupsPos_Start.y);
            YMax = NotePosToTime(GroupsPos_End.y);
        }
        else
        {
            YMax = NotePosToTime(GroupsPos_Start.y);
            YMin = NotePosToTime(GroupsPos_End.y);
        }
        GroupsCancel();
        for (int i = Min; i <= Max; i++)
        {
            Note[] temp = creationNotes_Edit.Tracks[i].GetComponentsInChildren<Note>();
            foreach (Note N in temp)
            {
                if (N.gameObject.activeSelf)
                {
                    if (N.MusicTime >= YMin && N.MusicTime <= YMax)
                    {
                        NoteGroups.Add(N);
                    }
                }
            }
        }
        // A non-empty group replaces any single selection and turns the box red; an empty result
        // hides the box.
        if (NoteGroups.Count >= 1)
        {
            OnGroups = true;
            GroupsColorSet(true);

            UI_SelectionGroups.GetComponent<Image>().color = new Color(1, 0, 0, 0.2f);
            SelectionBox.gameObject.SetActive(false);

            LockNote = null;
        }
        else
        {
            OnGroups = false;

            UI_SelectionGroups.GetComponent<Image>().color = new Color(0, 1, 0, 1);
            UI_SelectionGroups.SetActive(false);
        }
    }

    /// <summary>
    /// Exchange sort of the group by MusicTime, ascending. Notes with equal times may swap order,
    /// so later code that needs an order within a chord sorts again.
    /// </summary>
    private void NoteGroupsSequence()
    {
        if (NoteGroups.Count > 1)
        {
            for (int i = 0; i < NoteGroups.Count - 1; i++)
            {
                for (int j = i + 1; j < NoteGroups.Count; j++)
                {
                    if (NoteGroups[j].MusicTime < NoteGroups[i].MusicTime)
                    {
                        Note temp = NoteGroups[i];
                        NoteGroups[i] = NoteGroups[j];
                        NoteGroups[j] = temp;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mesh notes are tinted through the material's _TintColor, sprite notes through their colour:
    /// magenta-purple while selected, neutral otherwise.
    /// </summary>
    private void GroupsColorSet(bool Selecting)
    {
        if (NoteGroups.Count > 0)
        {
            if (Selecting)
            {
                foreach (Note N in NoteGroups)
                {
                    if (N.MyRendererType == Note.RendererType.Mesh)
                    {
                        N.NoteRenderer.material.SetColor("_TintColor", new Color(0.5f, 0, 0.5f, 0.5f));
                    }
                    else
                    {
                        N.NoteSprite.color = new Color(1, 0, 1, 1);
                    }
                }
            }
            else
            {
                foreach (Note N in NoteGroups)
                {
                    if (N.MyRendererType == Note.RendererType.Mesh)
                    {
                        N.NoteRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
                    }
                    else
                    {
                        N.NoteSprite.color = new Color(1, 1, 1, 1);
                    }
                }
            }
        }
    }

    private void NoteMove_x(float add_x)
    {
        NoteMove_x(LockNote, add_x);
    }

    /// <summary>
    /// Changing time changes pool order, so the pool is re-sorted after every vertical step.
    /// </summary>
    private void NoteMove_y(float add_y)
    {
        NoteMove_y(LockNote, add_y);
        creationNotes_Edit.EditNotePoolSequence();
    }

    /// <summary>
    /// Clamps the shift to the range that keeps every member inside x -100..200: LeftMax ends as
    /// the smallest 200 - x and RightMax as the largest -100 - x. With members at -60 and 160, a
    /// +60 request becomes +40. Each note is then snapped to the 20-unit grid, while the box moves
    /// by the unsnapped amount.
    /// </summary>
    private void GroupsMove_x(float add_x)
    {
        float LeftMax = 200;
        float RightMax = -100;
        foreach (Note N in NoteGroups)
        {
            if (LeftMax > 200 - N.transform.position.x)
            {
                LeftMax = 200 - N.transform.position.x;
            }
            if (RightMax < -100 - N.transform.position.x)
            {
                RightMax = -100 - N.transform.position.x;
            }
        }
        add_x = Mathf.Clamp(add_x, RightMax, LeftMax);
        foreach (Note N in NoteGroups)
        {
            float temp = N.transform.position.x + add_x;
            temp = Mathf.Clamp(Mathf.RoundToInt(temp / 20) * 20, -100, 200);
            N.transform.position = new Vector3(temp, N.transform.position.y, N.transform.position.z);

            creationNotes_Edit.TracksSet(N.gameObject);
        }
        UI_SelectionGroups.transform.position += new Vector3(add_x, 0, 0);
    }

    /// <summary>
    /// Shifts each member's time, moves the box with them, and re-sorts the pool once at the end.
    /// </summary>
    private void GroupsMove_y(float add_y)
    {
        foreach (Note N in NoteGroups)
        {
            NoteMove_y(N, add_y);
        }
        UI_SelectionGroups.transform.position += new Vector3(0, 0, add_y);
        creationNotes_Edit.EditNotePoolSequence();
    }

    /// <summary>
    /// Selects forward from the locked note: every active note in tracks 0..19 whose time is at or
    /// after the locked note's time, the locked note included.
    /// </summary>
    private void GetGroups()
    {
        if (LockNote != null)
        {
            int Min = 0;
            int Max = 19;
            float YMin = LockNote.MusicTime;
            GroupsCancel();
            for (int i = Min; i <= Max; i++)
            {
                Note[] temp = creationNotes_Edit.Tracks[i].GetComponentsInChildren<Note>();
                foreach (Note N in temp)
                {
                    if (N.gameObject.activeSelf)
                    {
                        if (N.MusicTime >= YMin)
                        {
                            NoteGroups.Add(N);
                        }
                    }
                }
            }
            if (NoteGroups.Count >= 1)
            {
                OnGroups = true;
                GroupsColorSet(true);

                UI_SelectionGroups.GetComponent<Image>().color = new Color(1, 0, 0, 0.2f);
                SelectionBox.gameObject.SetActive(false);

                LockNote = null;
            }
            else
            {
                OnGroups = false;

                UI_SelectionGroups.GetComponent<Image>().color = new Color(0, 1, 0, 1);
                UI_SelectionGroups.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Snapshots and removes each member, re-checking double-note status at the freed index and at
    /// both neighbours after each removal. All snapshots go into one undo entry, so a single undo
    /// restores the whole group.
    /// </summary>
    private void GroupsDel()
    {
        List<NoteDate> NoteGroupLists = new List<NoteDate>();
        foreach (Note N in NoteGroups)
        {
            NoteDate temp = new NoteDate(N);
            NoteGroupLists.Add(temp);

            int id = creationNotes_Edit.EditNotePool.IndexOf(N);
            creationNotes_Edit.SubNote(N);

            if (id >= 0 && id < creationNotes_Edit.EditNotePool.Count)
                creationNotes_Edit.EditNotePool_isDoubleNote(id);

            if (id > 0)
                creationNotes_Edit.EditNotePool_isDoubleNote(id - 1);

            if (id < creationNotes_Edit.EditNotePool.Count - 1)
                creationNotes_Edit.EditNotePool_isDoubleNote(id + 1);
        }
        OnGroups = false;
        GroupsCancel();
        UI_SelectionGroups.SetActive(false);

        TempNoteLists.Add(NoteGroupLists);
    }

    /// <summary>
    /// Changes every member to the given type (0 Normal, 1 Drag, 2 Arrow, 3 Hold). Type changes
    /// return replacement notes, so the group is rebuilt from them and re-tinted. Neighbours are
    /// re-checked by each note's index taken before its change.
    /// </summary>
    public void GroupsSetType(int type)
    {
        if (OnGroups)
        {
            List<Note> HoldNotes = new List<Note>();
            foreach (Note N in NoteGroups)
            {
                int id = creationNotes_Edit.EditNotePool.IndexOf(N);
                Note temp = null;
                switch (type)
                {
                    case 0:
                        temp = creationNotes_Edit.EditNotePool_TypeChange(N, NoteDate.NoteType.Normal);
                        break;
                    case 1:
                        temp = creationNotes_Edit.EditNotePool_TypeChange(N, NoteDate.NoteType.DragNote);
                        break;
                    case 2:
                        temp = creationNotes_Edit.EditNotePool_TypeChange(N, NoteDate.NoteType.ArrowNote);
                        break;
                    case 3:
                        temp = creationNotes_Edit.EditNotePool_TypeChange(N, NoteDate.NoteType.HoldNote);
                        break;
                }
                if (temp != null)
                {
                    HoldNotes.Add(temp);
                }
                else
                    HoldNotes.Add(N);

                if (id < creationNotes_Edit.EditNotePool.Count - 1)
                {
                    creationNotes_Edit.EditNotePool_isDoubleNote(id + 1);
                }
                if (id > 0)
                {
                    creationNotes_Edit.EditNotePool_isDoubleNote(id - 1);
                }
            }
            GroupsCancel();
            NoteGroups.AddRange(HoldNotes);

            GroupsColorSet(true);
        }
    }

    /// <summary>
    /// Merges the group into its earliest note. Each later note's sound IDs are appended, with its
    /// SETime entries shifted by its time after the first note: a note at 10.25 with SETime [0],
    /// merged into one at 10.0, adds 0.25.
    /// </summary>
    public void GroupsMergeNote()
    {
        if (NoteGroups.Count >= 2)
        {
            NoteGroupsSequence();
            float add = 0;

            // SETime is padded to match SEID on both notes before appending, so IDs and times stay
            // paired by index.
            NoteSETimeReset(NoteGroups[0]);

            for (int i = 0; i < NoteGroups.Count - 1; i++)
            {
                NoteGroups[0].SEID.AddRange(NoteGroups[i + 1].SEID);

                add = NoteGroups[i + 1].MusicTime - NoteGroups[0].MusicTime;

                NoteSETimeReset(NoteGroups[i + 1]);
                for (int j = 0; j < NoteGroups[i + 1].SETime.Count; j++)
                {
                    NoteGroups[i + 1].SETime[j] += add;
                }

                NoteGroups[0].SETime.AddRange(NoteGroups[i + 1].SETime);

                creationNotes_Edit.SubNote(NoteGroups[i + 1]);
                if (NoteGroups[i + 1].MyRendererType == Note.RendererType.Mesh)
                {
                    NoteGroups[i + 1].NoteRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
                }
                else
                {
                    NoteGroups[i + 1].NoteSprite.color = new Color(1, 1, 1, 1);
                }
                // Removing index i + 1 and stepping i back keeps the loop at index 1, which always
                // holds the next unmerged note, until one note is left.
                NoteGroups.RemoveAt(i + 1);
                i--;
            }
        }
    }

    /// <summary>
    /// Pads SETime up to SEID's length by repeating the last time, or 0 when empty: SEID 3 with
    /// SETime [0.1] becomes [0.1, 0.1, 0.1]. Extra times beyond SEID are dropped when SEID is
    /// non-empty.
    /// </summary>
    private void NoteSETimeReset(Note N)
    {
        for (int i = N.SETime.Count; i < N.SEID.Count; i++)
        {
            if (i > 0)
            {
                N.SETime.Add(N.SETime[i - 1]);
            }
            else
                N.SETime.Add(0);
        }
        if (N.SETime.Count > N.SEID.Count && N.SEID.Count >= 1)
        {
            N.SETime.RemoveRange(N.SEID.Count, N.SETime.Count - N.SEID.Count);
            Debug.Log("SETime數量異常，SETime>SEID");
        }
    }

    /// <summary>
    /// Merges only notes with exactly equal MusicTime, one run at a time. Sound IDs are appended
    /// without SETime changes, and removed notes are un-tinted and leave the group.
    /// </summary>
    public void GroupsMergeNote_TimeSame()
    {
        NoteGroupsSequence();
        for (int i = 0; i < NoteGroups.Count - 1; )
        {
            if (NoteGroups[i].MusicTime == NoteGroups[i + 1].MusicTime)
            {
                NoteGroups[i].SEID.AddRange(NoteGroups[i + 1].SEID);

                creationNotes_Edit.SubNote(NoteGroups[i + 1]);
                if (NoteGroups[i + 1].MyRendererType == Note.RendererType.Mesh)
                {
                    NoteGroups[i + 1].NoteRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
                }
                else
                {
                    NoteGroups[i + 1].NoteSprite.color = new Color(1, 1, 1, 1);
                }
                NoteGroups.RemoveAt(i + 1);
            }
            else
                i++;
        }
    }

    /// <summary>
    /// Splits a multi-sound note: for each ID after the first, a copy gets that ID as its only
    /// sound and moves later by the matching SETime offset. The original keeps just its own ID. The
    /// IDs are copied to an array first because each copy's SEID is cleared and refilled.
    /// </summary>
    private void SeparateNote(Note N)
    {
        if (N.SEID.Count > 1)
        {
            int[] temp = new int[N.SEID.Count];
            N.SEID.CopyTo(temp);

            for (int i = 1; i < N.SEID.Count; i++)
            {
                int NowId = N.SEID[i];
                Note newNote = CopyNote(N);

                newNote.SEID.Clear();
                newNote.ID = temp[i];
                newNote.SEID.Add(temp[i]);
                newNote.SETime.Clear();

                if (N.SETime.Count > i)
                {
                    newNote.MusicTime += N.SETime[i];
                    newNote.transform.position += new Vector3(0, 0, N.SETime[i] * GameDate.AudioGame_DownSpeed);
                }
            }

            N.SEID.Clear();
            N.SEID.Add(N.ID);
            N.SETime.Clear();

            creationNotes_Edit.EditNotePoolSequence();
        }
    }

    /// <summary>
    /// Snaps each member to the current beat grid, regardless of the snap-on-release toggle.
    /// </summary>
    public void GroupsFastAlignBeat()
    {
        foreach (Note N in NoteGroups)
        {
            creationNotes_Edit.Note_BPMCheck(N, MaxTime, GridOffset, BPMCheckBeat);
        }
    }

    /// <summary>
    /// Lays the group out by pitch ID. After sorting by time, lone notes go to x 80. For a chord
    /// (equal times), members are ordered by ID descending and placed 80, 60, 40… from the highest
    /// down; IDs 67, 64, 60 land at 80, 60, 40. A member whose ID equals the previous one's goes to
    /// x 100.
    /// </summary>
    public void GroupsPitchArray()
    {
        NoteGroupsSequence();

        for (int i = 0; i < NoteGroups.Count; )
        {
            if (i + 1 < NoteGroups.Count && NoteGroups[i].MusicTime == NoteGroups[i + 1].MusicTime)
            {
                // Counts the further equal-time neighbours, so Sequence.Length is the chord size:
                // three equal notes give StackCount 2 and a length of 3.
                int StackCount = 1;
                for (int j = i + 1; j + 1 < NoteGroups.Count; j++)
                {
                    if (NoteGroups[j].MusicTime == NoteGroups[j + 1].MusicTime)
                    {
                        StackCount++;
                    }
                    else break;
                }

                int[] Sequence = new int[StackCount + 1];
                for (int j = 0; j < Sequence.Length; j++)
                {
                    Sequence[j] = i + j;
                }
                for (int j = 0; j < Sequence.Length - 1; j++)
                {
                    for (int k = j + 1; k < Sequence.Length; k++)
                    {
                        if (NoteGroups[Sequence[j]].ID < NoteGroups[Sequence[k]].ID)
                        {
                            int temp = Sequence[j];
                            Sequence[j] = Sequence[k];
                            Sequence[k] = temp;
                        }
                    }
                }
                for (int j = 0; j < Sequence.Length; j++)
                {
                    int id = Sequence[j];
                    if (j > 0)
                    {
                        if (NoteGroups[id].ID == NoteGroups[Sequence[j - 1]].ID)
                        {
                            NoteGroups[id].transform.position = new Vector3(100, NoteGroups[id].transform.position.y, NoteGroups[id].transform.position.z);
                        }
                        else
                            NoteGroups[id].transform.position = new Vector3(80 - j * 20, NoteGroups[id].transform.position.y, NoteGroups[id].transform.position.z);
                    }
                    else
                        NoteGroups[id].transform.position = new Vector3(80 - j * 20, NoteGroups[id].transform.position.y, NoteGroups[id].transform.position.z);

                    creationNotes_Edit.TracksSet(NoteGroups[id].gameObject);
                }

                i += Sequence.Length;
            }
            else
            {
                NoteGroups[i].transform.position = new Vector3(80, NoteGroups[i].transform.position.y, NoteGroups[i].transform.position.z);
                creationNotes_Edit.TracksSet(NoteGroups[i].gameObject); 
                i++;
            }

        }
    }

    /// <summary>
    /// Snapshots the group into the clipboard. The clipboard is cleared first, so a copy without a
    /// group empties it.
    /// </summary>
    private void CopyGroupsNote()
    {
        TempGroupsNoteList.Clear();
        if (OnGroups)
        {
            Debug.Log("CopyGroupsNote-OK");
            for (int i = 0; i < NoteGroups.Count; i++)
            {
                NoteDate temp = new NoteDate(NoteGroups[i]);
                TempGroupsNoteList.Add(temp);
            }
        }
    }

    /// <summary>
    /// Re-creates each snapshot at its stored place and time, then clears the clipboard.
    /// </summary>
    private void PasteGroupsNote()
    {
        if (TempGroupsNoteList.Count > 0)
        {
            for (int i = 0; i < TempGroupsNoteList.Count; i++)
            {
                creationNotes_Edit.TracksSet(creationNotes_Edit.AddNote(TempGroupsNoteList[i]).gameObject);
            }
            creationNotes_Edit.EditNotePoolSequence();
        }
        TempGroupsNoteList.Clear();
    }
    #endregion

    #region EditModeFunction
    /// <summary>
    /// World z to seconds: (z - origin z) / DownSpeed, clamped at 0 from below. With origin 0 and
    /// DownSpeed 100, z 250 gives 2.5 s.
    /// </summary>
    private float NotePosToTime(float Pos_y)
    {
        float Time = (Pos_y - creationNotes_Edit.OriginPosition.z) / GameDate.AudioGame_DownSpeed;
        return Mathf.Clamp(Time, 0, Time);
    }

    private float TimeToNotePos(float NoteTime)
    {
        float Pos_y = NoteTime * GameDate.AudioGame_DownSpeed + creationNotes_Edit.OriginPosition.z;
        return Pos_y;
    }

    /// <summary>
    /// Applies the grab offset, clamps x to the playfield -100..200 and z at 0 from below, then
    /// changes only what the move lock allows. Time follows z whenever z changes.
    /// </summary>
    private void NoteMove(Vector2 MovePoint)
    {
        MovePoint -= LockNoteInterval;
        MovePoint.x = Mathf.Clamp(MovePoint.x, -100, 200);
        MovePoint.y = Mathf.Clamp(MovePoint.y, 0, MovePoint.y);

        switch (MyMoveLock)
        {
            case MoveLock.Move:
                LockNote.transform.position = new Vector3(MovePoint.x, LockNote.transform.position.y, MovePoint.y);
                LockNote.MusicTime = NotePosToTime(MovePoint.y);
                break;
            case MoveLock.Horizontal:
                LockNote.transform.position = new Vector3(MovePoint.x, LockNote.transform.position.y, LockNote.transform.position.z);
                break;
            case MoveLock.Vertical:
                LockNote.transform.position = new Vector3(LockNote.transform.position.x, LockNote.transform.position.y, MovePoint.y);
                LockNote.MusicTime = NotePosToTime(MovePoint.y);
                break;
        }
        creationNotes_Edit.TracksSet(LockNote.gameObject);
    }

    /// <summary>
    /// Shifts x and snaps to the nearest multiple of 20 in -100..200: x 13 rounds to 20, and -60
    /// plus 20 gives -40. TracksSet is then given the note after the x change.
    /// </summary>
    private void NoteMove_x(Note N, float add_x)
    {
        add_x = N.transform.position.x + add_x;
        add_x = Mathf.Clamp(Mathf.RoundToInt(add_x / 20) * 20, -100, 200);
        N.transform.position = new Vector3(add_x, N.transform.position.y, N.transform.position.z);
        creationNotes_Edit.TracksSet(N.gameObject);
    }

    /// <summary>
    /// Moves along z and recomputes time without re-sorting; callers re-sort afterwards.
    /// </summary>
    private void NoteMove_y(Note N, float add_y)
    {
        add_y = N.transform.position.z + add_y;
        N.transform.position = new Vector3(N.transform.position.x, N.transform.position.y, add_y);
        N.MusicTime = NotePosToTime(add_y);
    }

    /// <summary>
    /// Creates a hold note of length 1 at the clicked time and x, optionally snapped, then runs the
    /// double-note check at its pool index.
    /// </summary>
    private void AddSpeedSetNote(Vector2 HitPos)
    {
        float NoteTime = NotePosToTime(HitPos.y);

        Note touchNote = null;
        touchNote = creationNotes_Edit.AddNote(NoteDate.NoteType.HoldNote, Mathf.Clamp(HitPos.x, -100, 200), 1, NoteTime, true);

        if (touchNote != null)
        {
            if (BPMCheck)
            {
                creationNotes_Edit.Note_BPMCheck(touchNote, MaxTime, GridOffset, BPMCheckBeat);
            }

            int id = creationNotes_Edit.EditNotePool.IndexOf(touchNote);
            creationNotes_Edit.EditNotePoolDoubleNoteCheck(id);
        }
        SelectionBox.gameObject.SetActive(false);
        creationNotes_Edit.TracksSet(touchNote.gameObject);
    }

    /// <summary>
    /// Snapshots the note as a one-note undo entry before removing it, then re-checks double-note
    /// status at its old index and at both neighbours.
    /// </summary>
    private void DelNote(Note LNote)
    {
        if (LNote != null)
        {
            List<NoteDate> tempDates = new List<NoteDate>();

            NoteDate temp = new NoteDate(LNote);
            tempDates.Add(temp);

            TempNoteLists.Add(tempDates);

            int id = creationNotes_Edit.EditNotePool.IndexOf(LNote);
            creationNotes_Edit.SubNote(LNote);

            if (id >= 0 && id < creationNotes_Edit.EditNotePool.Count)
                creationNotes_Edit.EditNotePool_isDoubleNote(id);

            if (id > 0)
                creationNotes_Edit.EditNotePool_isDoubleNote(id - 1);

            if (id < creationNotes_Edit.EditNotePool.Count - 1)
                creationNotes_Edit.EditNotePool_isDoubleNote(id + 1);

            SelectionBox.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Duplicates the note in place through a NoteDate snapshot, puts it into its track and
    /// re-sorts the pool.
    /// </summary>
    private Note CopyNote(Note LNote)
    {
        if (LNote != null)
        {
            NoteDate tempDate = new NoteDate(LNote);
            Note temp;
            temp = creationNotes_Edit.AddNote(tempDate);
            creationNotes_Edit.TracksSet(temp.gameObject);
            creationNotes_Edit.EditNotePoolSequence();
            return temp;
        }
        return null;
    }

    /// <summary>
    /// Like CopyNote but shifted one 20-unit column right, clamped at x 200.
    /// </summary>
    private Note CopyNote2(Note LNote)
    {
        if (LNote != null)
        {
            NoteDate tempDate = new NoteDate(LNote);
            Note temp;
            temp = creationNotes_Edit.AddNote(tempDate);
            NoteMove_x(temp, 20);
            creationNotes_Edit.TracksSet(temp.gameObject);
            creationNotes_Edit.EditNotePoolSequence();
            return temp;
        }
        return null;
    }

    /// <summary>
    /// Records the shift so Cancel can revert it, then shifts every note's time.
    /// </summary>
    private void PatternOffset(float Offset)
    {
        TempPatternOffset += Offset;
        creationNotes_Edit.PatternOffset(Offset);
    }

    public void FastAlignBeat()
    {
        creationNotes_Edit.EditNotePool_BPMCheck(MaxTime, GridOffset, BPMCheckBeat);
    }
    #endregion

    #region MessageSet

    /// <summary>
    /// Event 3 from the reward message leaves the scene; any other event returns to Edit.
    /// </summary>
    private void MessageSkip(int EventID)
    {
        switch (EventID)
        {
            case (3):
                StartCoroutine(ToSelectSong(0));
                break;
            default:
                SEPlayOneShot(SE_Click);
                MyProcess = Process.Edit;
                break;
        }
    }

    private void MessageBoxCancel(int eventID)
    {
        SEPlayOneShot(SE_Back);
        MyProcess = Process.Edit;
    }

    private void MessageBoxNo(int eventID)
    {
        SEPlayOneShot(SE_Back);
        switch (eventID)
        {
            case (3):
                StartCoroutine(ToSelectSong(0));
                break;
            default:
                MyProcess = Process.Edit;
                break;
        }
    }

    /// <summary>
    /// Event 1 clears all notes and the downloaded-pattern state, event 3 quits (exporting first
    /// under the editor condition), event 4 leaves. Any other event returns to Edit.
    /// </summary>
    private void MessageBoxOK(int eventID)
    {
        SEPlayOneShot(SE_Click);
        switch (eventID)
        {
            default:
                MyProcess = Process.Edit;
                break;
            case (1):
                creationNotes_Edit.RemoveALLNote();

                GameDate.Patternisdownload = false;
                GameDate.PatternId = string.Empty;

                MyProcess = Process.Edit;
                break;
            case (3):
                if (Application.platform == RuntimePlatform.WindowsEditor && GameDate.Difficulty < 5 && GameDate.UseBasicSong)
                {
                    ExportFile();
                }
                else
                {
                    StartCoroutine(ToSelectSong(0));
                }
                break;
            case (4):
                StartCoroutine(ToSelectSong(0));
                break;
        }
    }

    /// <summary>
    /// A single press steps the offset by 0.001 in the pressed direction and restarts the
    /// acceleration timer. Event 0 moves the gridlines; event 1 shifts note times and the dialog's
    /// shown value.
    /// </summary>
    private void OnMouseDownValueAdd(int index, GameObject bnt, int eventID)
    {
        SEPlayOneShot(SE_Click);
        bnt.GetComponent<UIBtn>().UIClick(0.1f);
        OnValueInputTimer = 0;
        switch (eventID)
        {
            case (0):
                if (index > 0)
                {
                    TempGridOffset += 0.001f;
                    GridlinesOffset(0.001f);
                    ValueInputBox.ValueToString(GridOffset);
                }
                else
                {
                    TempGridOffset -= 0.001f;
                    GridlinesOffset(-0.001f);
                    ValueInputBox.ValueToString(GridOffset);
                }
                break;
            case (1):
                if (index > 0)
                {
                    PatternOffset(0.001f);
                    ValueInputBox.AddValue += 0.001f;
                    ValueInputBox.ValueToString();
                }
                else
                {
                    PatternOffset(-0.001f);
                    ValueInputBox.AddValue -= 0.001f;
                    ValueInputBox.ValueToString();
                }
                break;
        }
    }

    /// <summary>
    /// Repeats while held, with a step that grows with OnValueInputTimer (0.1 per call): 0.002 for
    /// the first 10 calls, then 0.004, 0.007 and 0.01.
    /// </summary>
    private void OnMouseValueAdd(int index, GameObject bnt, int eventID)
    {
        bnt.GetComponent<UIBtn>().UIClick(0.1f);
        OnValueInputTimer += 0.1f;
        float Add = 0;
        switch (eventID)
        {
            case (0):
                if (OnValueInputTimer < 1)
                {
                    Add = 0.002f;
                }
                else if (OnValueInputTimer < 2)
                {
                    Add = 0.004f;
                }
                else if (OnValueInputTimer < 3)
                {
                    Add = 0.007f;
                }
                else
                {
                    Add = 0.01f;
                }
                if (index <= 0)
                    Add *= -1;

                TempGridOffset += Add;
                GridlinesOffset(Add);
                ValueInputBox.ValueToString(GridOffset);
                break;
            case (1):
                if (OnValueInputTimer < 1)
                {
                    Add = 0.002f;
                }
                else if (OnValueInputTimer < 2)
                {
                    Add = 0.004f;
                }
                else if (OnValueInputTimer < 3)
                {
                    Add = 0.007f;
                }
                else
                {
                    Add = 0.01f;
                }
                if (index <= 0)
                    Add *= -1;

                PatternOffset(Add);
                ValueInputBox.AddValue += Add;
                ValueInputBox.ValueToString();
                break;
        }
    }

    /// <summary>
    /// Reverts the whole change made while the dialog was open. The note case calls the pool
    /// directly so the reversal is not added to TempPatternOffset, which is reset when the dialog
    /// is next opened.
    /// </summary>
    private void ValueInputCancel(int eventID)
    {
        SEPlayOneShot(SE_Back);
        switch (eventID)
        {
            case (0):
                GridlinesOffset(-TempGridOffset);
                ValueInputBox.ValueToString(GridOffset);
                break;
            case (1):
                creationNotes_Edit.PatternOffset(-TempPatternOffset);
                ValueInputBox.AddValue -= TempPatternOffset;
                ValueInputBox.ValueToString();
                break;
        }
        MyProcess = Process.Edit;
    }

    /// <summary>
    /// Event 0 saves the offset into the basic or custom song data for the current SongID. Event 1
    /// keeps the shifted note times as they are.
    /// </summary>
    private void ValueInputOK(int eventID)
    {
        SEPlayOneShot(SE_Click);
        switch (eventID)
        {
            case (0):
                if (GameDate.UseBasicSong)
                    GameDate.BasicSongDates[GameDate.SongID].MusicStartPosSave(GameDate.SongID, GridOffset);
                else
                    GameDate.SongDates[GameDate.SongID].MusicStartPosSave(GameDate.SongID, GridOffset);
                break;
            case (1):
                break;
        }
        MyProcess = Process.Edit;
    }

    private void OnNumberInput(int index, GameObject bnt, int eventID)
    {
        SEPlayOneShot(SE_Click);
        bnt.GetComponent<UIBtn>().UIClick(0.1f);
    }

    private void NumberInputCancel(int eventID, float InputValue)
    {
        SEPlayOneShot(SE_Back);
        MyProcess = Process.Edit;
    }

    /// <summary>
    /// Accepts a BPM above 30: stores it in both state holders, rebuilds gridlines over the song
    /// length, saves it for custom songs, and re-applies the grid toggle. Lower values show message
    /// 7 and change nothing.
    /// </summary>
    private void NumberInputOK(int eventID, float InputValue)
    {
        SEPlayOneShot(SE_Click);
        if (InputValue > 30)
        {
            StageData.BPM = InputValue;
            GameDate.BPM = InputValue;
            AidePage.BPMText.text = GameDate.BPM.ToString();
            GridlinesReset(GameDate.SongLength);
            if (GameDate.UseBasicSong == false)
                GameDate.SongDates[GameDate.SongID].BPMSave(GameDate.SongID, GameDate.BPM);

            ShowGridline_Edit = AidePage.GridlinesSetBtn1.isOn;
            if (ShowGridline_Edit)
            {
                GridlineContainer.SetActive(true);
            }
            else
            {
                GridlineContainer.SetActive(false);
            }
        }
        else
        {
            vRewardMessage.ShowMessage(0, LanguageDate[7]);
        }
        MyProcess = Process.Edit;
    }
    #endregion

    #region NoteStatus
    /// <summary>
    /// Resumes the arrow animations and the iTween motions of every active note.
    /// </summary>
    private void NotenAnimationPlay()
    {
        foreach (Note N in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            if (N.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                N.Arrow.gameObject.GetComponent<Animation>().Play();
                iTween.Resume(N.Arrow.gameObject);
            }
            iTween.Resume(N.NoteRenderer.gameObject);
        }
    }

    private void NotenAnimationStop()
    {
        foreach (Note N in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            if (N.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                // Animation.Stop rewinds the clip, so its time is read first and written back,
                // freezing the arrow where it was.
                float Temp = N.Arrow.gameObject.GetComponent<Animation>()[N.Arrow.gameObject.GetComponent<Animation>().clip.name].time;
                N.Arrow.gameObject.GetComponent<Animation>().Stop();
                N.Arrow.gameObject.GetComponent<Animation>()[N.Arrow.gameObject.GetComponent<Animation>().clip.name].time = Temp;
                iTween.Pause(N.Arrow.gameObject);
            }
            iTween.Pause(N.NoteRenderer.gameObject);
        }
    }

    #endregion

    #region COMBO

    private void ComboClear()
    {
        if (GameDate.chapter == 1)
        {
            UI_Combo1.ComboClear();
        }
        else
            UI_Combo2.ComboClear();
    }

    private void ComboClose()
    {
        if (GameDate.chapter == 1)
        {
            UI_Combo1.ComboColse();
        }
        else
            UI_Combo2.ComboColse();
    }

    private void ComboEnd()
    {
        if (GameDate.chapter == 1)
        {
            UI_Combo1.ComboEnd();
        }
        else
            UI_Combo2.ComboEnd();
    }

    /// <summary>
    /// Combo display is updated only when ComboShow is set. Chapter 1 uses the first combo UI and
    /// every other chapter the second.
    /// </summary>
    private void ComboSet(int HitGrade)
    {
        if (GameDate.ComboShow)
        {
            if (GameDate.chapter == 1)
            {
                UI_Combo1.ComboSet(HitGrade);
            }
            else
                UI_Combo2.ComboSet(HitGrade);
        }
    }
    #endregion

    #region 引索編輯

    /// <summary>
    /// Loads the source MIDI tracks for PatternId and takes BPM, title and length from the first
    /// track. Gridlines cover the length clamped to 600..1800 s, so a 200 s song still gets a 600 s
    /// grid while MaxTime stays 200.
    /// </summary>
    public void GetMidiTrack()
    {
        StageData.MidiTracks = MidiTrack.LoadMidiTracks(PatternId);
        StageData.BPM = StageData.MidiTracks[0].BPM;
        GameDate.BPM = StageData.BPM;
        UI_SongName.text = StageData.MidiTracks[0].SongName;
        PlayStartTime = 0;
        MaxTime = StageData.MidiTracks[0].Length;
        PlayEndTime = MaxTime;
        GridlinesReset(Mathf.Clamp(MaxTime, 600, 1800));

        creationNotes_Edit.InputMidiTrack(true);

        // One toggle button per loaded source track, all on, refreshed after the notes have been
        // imported.
        OrgTrackSet(creationNotes_Edit.MidiNotePools.Count);

        SetTrackNoteCount();
    }

    public void SetPatternId(bool Add)
    {
        if (Add)
        {
            PatternId++;
        }
        else
        {
            PatternId--;
        }
        PatternId = Mathf.Clamp(PatternId, 0, PatternId);
        LoadMidiText.text = "原曲:" + PatternId;
    }

    /// <summary>
    /// Shows and enables the first count source-track buttons and hides the rest of the first 20.
    /// </summary>
    private void OrgTrackSet(int count)
    {
        for (int i = 0; i < count; i++)
        {
            OrgTrackBtns[i].gameObject.SetActive(true);
            OrgTrackOn[i] = true;
            OrgTrackText[i].text = i + ":" + OrgTrackOn[i];
        }
        for (int i = count; i < 20; i++)
        {
            OrgTrackBtns[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles a source track and activates or deactivates every note object in its pool to match.
    /// </summary>
    public void OnOrgTrackBtn(int Id)
    {
        OrgTrackOn[Id] = !OrgTrackOn[Id];
        OrgTrackText[Id].text = Id + ":" + OrgTrackOn[Id];
        if (OrgTrackOn[Id])
        {
            foreach (GameObject G in creationNotes_Edit.MidiNotePools[Id])
            {
                G.SetActive(true);
            }
        }
        else
        {
            foreach (GameObject G in creationNotes_Edit.MidiNotePools[Id])
            {
                G.SetActive(false);
            }
        }
    }

    public void OnOrgTrackSwitch()
    {
        if (OrgTrackBtns[0].transform.parent.gameObject.activeSelf)
        {
            OrgTrackBtns[0].transform.parent.gameObject.SetActive(false);
        }
        else
            OrgTrackBtns[0].transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Re-hides the pools of source tracks that are switched off, after auto-play re-activated
    /// everything.
    /// </summary>
    private void TrackReset()
    {
        for (int i = 0; i < creationNotes_Edit.MidiNotePools.Count; i++)
        {
            if (!OrgTrackOn[i])
            {
                foreach (GameObject G in creationNotes_Edit.MidiNotePools[i])
                {
                    G.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Toggles an edit track by activating or deactivating its whole Tracks object.
    /// </summary>
    public void OnTrackBtn(int Id)
    {
        TrackOn[Id] = !TrackOn[Id];
        TrackOnText[Id].text = TrackOn[Id].ToString();
        if (TrackOn[Id])
        {
            creationNotes_Edit.Tracks[Id].SetActive(true);
        }
        else
        {
            creationNotes_Edit.Tracks[Id].SetActive(false);
        }
    }

    /// <summary>
    /// Two-click track move. The first click tints the button and loads that track's notes into
    /// NoteGroups (without tint) so group keys act on them; the second click hands both ids to
    /// TracksMove, clears the group and refreshes the counts.
    /// </summary>
    public void SwitchTrack(int Id)
    {
        if (SwitchId >= 0)
        {
            TrackBtns[SwitchId].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            creationNotes_Edit.TracksMove(SwitchId, Id);
            SwitchId = -1;
            OnGroups = false;
            NoteGroups.Clear();
            SetTrackNoteCount();
        }
        else
        {
            SwitchId = Id;
            TrackBtns[Id].GetComponent<Image>().color = new Color(0, 1, 1, 0.5f);
            OnGroups = true;
            NoteGroups.Clear();
            NoteGroups.AddRange(creationNotes_Edit.Tracks[SwitchId].GetComponentsInChildren<Note>());
        }
    }

    /// <summary>
    /// Toggles chapter 1 ↔ 2, sending any other value to 1, and enables the chapter-2 player and
    /// the matching note-type buttons.
    /// </summary>
    public void chapterSet()
    {
        if (GameDate.chapter == 1)
        {
            GameDate.chapter += 1;
        }
        else
            GameDate.chapter = 1;

        chapterText.text = "chapter " + GameDate.chapter;

        if (GameDate.chapter == 2)
        {
            EditModeGame02.gameObject.SetActive(true);
        }
        else
            EditModeGame02.gameObject.SetActive(false);

        NoteTypeLimit();
    }

    /// <summary>
    /// Cycles the chart slot 1 → 2 → 0 → 1.
    /// </summary>
    public void patternIdSet()
    {
        patternId += 1;
        if (patternId >= 3)
        {
            patternId = 0;
        }

        patternIdText.text = "譜面ID:" + patternId;
    }

    public void ExportTrack()
    {
        creationNotes_Edit.ExportTrack(ExportGameName, PatternId, GameDate.chapter, patternId);
    }

    /// <summary>
    /// Loads a previously exported track set for the name, song index, chapter and slot, with the
    /// same header handling as GetMidiTrack. InputTrack2 below differs only in importing with a BPM
    /// conversion from AdjBPM_Form to AdjBPM_To.
    /// </summary>
    public void InputTrack()
    {
        StageData.MidiTracks = MidiTrack.LoadStreamingTracks(ExportGameName, PatternId, GameDate.chapter, patternId);
        StageData.BPM = StageData.MidiTracks[0].BPM;
        GameDate.BPM = StageData.BPM;
        UI_SongName.text = StageData.MidiTracks[0].SongName;
        PlayStartTime = 0;
        MaxTime = StageData.MidiTracks[0].Length;
        PlayEndTime = MaxTime;
        GridlinesReset(Mathf.Clamp(MaxTime, 600, 1800));

        creationNotes_Edit.InputMidiTrack(false);

        Debug.Log("Tracks:" + creationNotes_Edit.MidiNotePools.Count);
        OrgTrackSet(creationNotes_Edit.MidiNotePools.Count);

        SetTrackNoteCount();
    }

    public void InputTrack2()
    {
        StageData.MidiTracks = MidiTrack.LoadStreamingTracks(ExportGameName, PatternId, GameDate.chapter, patternId);
        StageData.BPM = StageData.MidiTracks[0].BPM;
        GameDate.BPM = StageData.BPM;
        UI_SongName.text = StageData.MidiTracks[0].SongName;
        PlayStartTime = 0;
        MaxTime = StageData.MidiTracks[0].Length;
        PlayEndTime = MaxTime;
        GridlinesReset(Mathf.Clamp(MaxTime, 600, 1800));

        creationNotes_Edit.InputMidiTrack_ResetBPM(AdjBPM_Form, AdjBPM_To);

        Debug.Log("Tracks:" + creationNotes_Edit.MidiNotePools.Count);
        OrgTrackSet(creationNotes_Edit.MidiNotePools.Count);

        SetTrackNoteCount();
    }

    /// <summary>
    /// Counts active notes in each edit track and writes them to the label of the same index, so
    /// TrackNoteCountText needs at least one entry per track.
    /// </summary>
    private void SetTrackNoteCount()
    {
        for (int i = 0; i < creationNotes_Edit.Tracks.Count; i++)
        {
            int count = 0;
            foreach (Note N in creationNotes_Edit.Tracks[i].GetComponentsInChildren<Note>())
            {
                if (N.gameObject.activeSelf)
                    count++;
            }
            TrackNoteCountText[i].text = count.ToString();
        }
    }

    private void AutoPatternText_InitialSet()
    {
        BeatText.text = "長壓:" + _Holdbeat + "拍";
        MinBeatText.text = "滑音:1/4 拍";
        MaxDoubleNoteText.text = "MaxNote:" + MaxDoubleNote;
        useArrowNoteText.text = "箭頭:" + useArrowNote;
        ArrowBeatLimitText.text = "箭頭拍限制: " + ArrowBeatLimit;
        ArrowRateText.text = "箭頭: " + ArrowRate + "%";
        ArrowBeatText.text = "箭頭:1/2 拍";
        NowAITypeText.text = MyAIType.ToString();
    }

    /// <summary>
    /// Steps the hold threshold by a quarter beat up to 4 beats, then wraps to 0.25.
    /// </summary>
    public void HoldBeatSet()
    {
        _Holdbeat += 0.25f;
        if (_Holdbeat > 4f)
        {
            _Holdbeat = 0.25f;
        }
        BeatText.text = "長壓:" + _Holdbeat + "拍";
    }

    /// <summary>
    /// Cycles the drag threshold 1 → 1/8 → 1/6 → 1/5 → 1/4 → 1/2 → 1 beat, each stored just above
    /// the fraction. The initial 0.251 falls in the &lt; 0.27 branch, so the first press gives 1/2.
    /// </summary>
    public void MinBeatSet()
    {
        if (_minbeat >= 1)
        {
            _minbeat = 0.13f;
            MinBeatText.text = "滑音:1/8 拍";
        }
        else if (_minbeat < 0.14)
        {
            _minbeat = 0.17f;
            MinBeatText.text = "滑音:1/6 拍";
        }
        else if (_minbeat < 0.18)
        {
            _minbeat = 0.21f;
            MinBeatText.text = "滑音:1/5 拍";
        }
        else if (_minbeat < 0.22)
        {
            _minbeat = 0.26f;
            MinBeatText.text = "滑音:1/4 拍";
        }
        else if (_minbeat < 0.27)
        {
            _minbeat = 0.51f;
            MinBeatText.text = "滑音:1/2 拍";
        }
        else
        {
            _minbeat = 1.01f;
            MinBeatText.text = "滑音:1 拍";
        }
    }

    public void MaxDoubleNoteSet()
    {
        MaxDoubleNote += 1;
        if (MaxDoubleNote > 5)
        {
            MaxDoubleNote = 1;
        }
        MaxDoubleNoteText.text = "MaxNote:" + MaxDoubleNote;
    }

    public void useArrowSet()
    {
        useArrowNote = !useArrowNote;
        useArrowNoteText.text = "箭頭:" + useArrowNote;
    }

    /// <summary>
    /// Steps the arrow alignment by half a beat up to 4, then wraps to 0, which like any value ≤
    /// 0.25 turns alignment off.
    /// </summary>
    public void ArrowBeatLimitSet()
    {
        ArrowBeatLimit += 0.5f;
        if (ArrowBeatLimit > 4f)
        {
            ArrowBeatLimit = 0;
        }
        ArrowBeatLimitText.text = "箭頭拍限制:\n" + ArrowBeatLimit;
    }

    /// <summary>
    /// Cycles 2 → 1.5 → 1 → 1/2 → 1/4 → 1/8 → 2 beats. The exact float comparisons hold because
    /// every value is exactly representable.
    /// </summary>
    public void ArrowBeatSet()
    {
        if (_Arrowbeat == 2)
        {
            _Arrowbeat = 1.5f;
            ArrowBeatText.text = "箭頭:1.5拍";
        }
        else if (_Arrowbeat == 1.5f)
        {
            _Arrowbeat = 1f;
            ArrowBeatText.text = "箭頭:1 拍";
        }
        else if (_Arrowbeat == 1)
        {
            _Arrowbeat = 0.5f;
            ArrowBeatText.text = "箭頭:1/2 拍";
        }
        else if (_Arrowbeat == 0.5f)
        {
            _Arrowbeat = 0.25f;
            ArrowBeatText.text = "箭頭:1/4 拍";
        }
        else if (_Arrowbeat == 0.25f)
        {
            _Arrowbeat = 0.125f;
            ArrowBeatText.text = "箭頭:1/8 拍";
        }
        else if (_Arrowbeat == 0.125f)
        {
            _Arrowbeat = 2f;
            ArrowBeatText.text = "箭頭:2 拍";
        }
    }

    /// <summary>
    /// Steps the arrow chance by 5 up to 100, then wraps to 0, keeping the long-gap chance at 1.5
    /// times.
    /// </summary>
    public void ArrowRateSet()
    {
        ArrowRate += 5;
        if (ArrowRate > 100)
        {
            ArrowRate = 0;
        }
        ArrowRateText.text = "箭頭: " + ArrowRate + "%";
        ArrowRateH = ArrowRate * 1.5f;
    }

    /// <summary>
    /// Advances through AIType in declaration order, wrapping from the last member, Row2, back to
    /// Random.
    /// </summary>
    public void MyAITypeSet()
    {
        if (MyAIType == AIType.Row2)
        {
            MyAIType = AIType.Random;
        }
        else
        {
            MyAIType += 1;
        }
        NowAITypeText.text = MyAIType.ToString();
    }

    /// <summary>
    /// Auto-charts tracks 0..10: converts the beat settings to seconds for the current BPM, gathers
    /// the active notes, sorts them by time, and removes exact duplicates (same time and ID) before
    /// the walk.
    /// </summary>
    public void AutoPatternInitial()
    {
        TrackMin = 0;
        TrackMax = 10;
        StartTrack = 0;
        EndTrack = 10;
        TrackMid = (TrackMax + TrackMin) / 2;

        AutoId = 0;
        OneBeat = 60 / StageData.BPM;
        Holdbeat = _Holdbeat * 60 / StageData.BPM;
        Arrowbeat = _Arrowbeat * 60 / StageData.BPM;
        minbeat = _minbeat * 60 / StageData.BPM;

        AutoPatternList.Clear();

        for (int i = 0; i < 11; i++)
        {
            Note[] temp = creationNotes_Edit.Tracks[i].GetComponentsInChildren<Note>();
            for (int j = 0; j < temp.Length; j++)
            {
                if (temp[j].gameObject.activeSelf)
                {
                    AutoPatternList.Add(temp[j]);
                }
            }
        }

        if (AutoPatternList.Count > 0)
        {
            // 時間排序
            for (int i = 0; i < AutoPatternList.Count; i++)
            {
                for (int j = i; j < AutoPatternList.Count; j++)
                {
                    if (AutoPatternList[i].MusicTime > AutoPatternList[j].MusicTime)
                    {
                        Note NoteTemper = AutoPatternList[i];
                        AutoPatternList[i] = AutoPatternList[j];
                        AutoPatternList[j] = NoteTemper;
                    }
                }
            }
            // 清除重複物件
            int DelCount = 0;
            // Each note is compared only with later notes of equal time, stopping at the first
            // different time. The earlier of a duplicate pair is removed, so times [1.0 ID 60, 1.0
            // ID 60, 1.5] keep the second.
            for (int i = 0; i < AutoPatternList.Count; i++)
            {
                for (int j = i + 1; j < AutoPatternList.Count; j++)
                {
                    if (AutoPatternList[i].MusicTime == AutoPatternList[j].MusicTime)
                    {
                        if (AutoPatternList[i].ID == AutoPatternList[j].ID)
                        {
                            DelCount++;
                            creationNotes_Edit.SubNote(AutoPatternList[i]);
                            break;
                        }
                    }
                    else break;
                }
            }
            Debug.Log("DelCount:" + DelCount);
            if (DelCount > 0)
            {
                // Removed notes are recognised by their deactivated GameObject and dropped from
                // the working list.
                for (int i = 0; i < AutoPatternList.Count;)
                {
                    if (!AutoPatternList[i].gameObject.activeSelf)
                    {
                        AutoPatternList.RemoveAt(i);
                        DelCount--;
                    }
                    else
                        i++;
                }
            }
            Debug.Log("DelCount:" + DelCount);
            AutoPattern(false);
        }
    }

    /// <summary>
    /// Restricts auto-charting to tracks 0..4; the Right variant below uses 5..10.
    /// </summary>
    public void AutoPatternl_Left()
    {
        StartTrack = 0;
        EndTrack = 4;
        TrackMin = 0;
        TrackMax = 4;
        AutoPatternInitial_Track();
    }

    public void AutoPatternl_Right()
    {
        StartTrack = 5;
        EndTrack = 10;
        TrackMin = 5;
        TrackMax = 10;
        AutoPatternInitial_Track();
    }

    /// <summary>
    /// Same preparation as AutoPatternInitial but over StartTrack..EndTrack, with the midpoint
    /// derived from TrackMin/TrackMax.
    /// </summary>
    public void AutoPatternInitial_Track()
    {
        TrackMid = (TrackMax + TrackMin) / 2;

        AutoId = 0;
        OneBeat = 60 / StageData.BPM;
        Holdbeat = _Holdbeat * 60 / StageData.BPM;
        Arrowbeat = _Arrowbeat * 60 / StageData.BPM;
        minbeat = _minbeat * 60 / StageData.BPM;

        AutoPatternList.Clear();

        for (int i = StartTrack; i < EndTrack + 1; i++)
        {
            Note[] temp = creationNotes_Edit.Tracks[i].GetComponentsInChildren<Note>();
            for (int j = 0; j < temp.Length; j++)
            {
                if (temp[j].gameObject.activeSelf)
                {
                    AutoPatternList.Add(temp[j]);
                }
            }
        }

        if (AutoPatternList.Count > 0)
        {
            // 時間排序
            for (int i = 0; i < AutoPatternList.Count; i++)
            {
                for (int j = i; j < AutoPatternList.Count; j++)
                {
                    if (AutoPatternList[i].MusicTime > AutoPatternList[j].MusicTime)
                    {
                        Note NoteTemper = AutoPatternList[i];
                        AutoPatternList[i] = AutoPatternList[j];
                        AutoPatternList[j] = NoteTemper;
                    }
                }
            }
            // 清除重複物件
            int DelCount = 0;
            for (int i = 0; i < AutoPatternList.Count; i++)
            {
                for (int j = i + 1; j < AutoPatternList.Count; j++)
                {
                    if (AutoPatternList[i].MusicTime == AutoPatternList[j].MusicTime)
                    {
                        if (AutoPatternList[i].ID == AutoPatternList[j].ID)
                        {
                            DelCount++;
                            creationNotes_Edit.SubNote(AutoPatternList[i]);
                            break;
                        }
                    }
                    else break;
                }
            }
            Debug.Log("DelCount:" + DelCount);
            if (DelCount > 0)
            {
                for (int i = 0; i < AutoPatternList.Count;)
                {
                    if (!AutoPatternList[i].gameObject.activeSelf)
                    {
                        AutoPatternList.RemoveAt(i);
                        DelCount--;
                    }
                    else
                        i++;
                }
            }
            Debug.Log("DelCount:" + DelCount);
            AutoPattern(false);
        }
    }

    /// <summary>
    /// Auto-charts only the selected group, using whatever track range the last run left. Group
    /// runs do not re-roll the pattern; they apply the current MyAIType.
    /// </summary>
    private void AutoPatternInitial_Groups()
    {
        if (OnGroups)
        {
            TrackMid = (TrackMax + TrackMin) / 2;

            AutoId = 0;
            OneBeat = 60 / StageData.BPM;
            Holdbeat = _Holdbeat * 60 / StageData.BPM;
            Arrowbeat = _Arrowbeat * 60 / StageData.BPM;
            minbeat = _minbeat * 60 / StageData.BPM;

            AutoPatternList.Clear();

            for (int i = 0; i < NoteGroups.Count; i++)
            {
                if (NoteGroups[i].gameObject.activeSelf)
                {
                    AutoPatternList.Add(NoteGroups[i]);
                }
            }

            if (AutoPatternList.Count > 0)
            {
                // 時間排序
                for (int i = 0; i < AutoPatternList.Count; i++)
                {
                    for (int j = i; j < AutoPatternList.Count; j++)
                    {
                        if (AutoPatternList[i].MusicTime > AutoPatternList[j].MusicTime)
                        {
                            Note NoteTemper = AutoPatternList[i];
                            AutoPatternList[i] = AutoPatternList[j];
                            AutoPatternList[j] = NoteTemper;
                        }
                    }
                }
                // 清除重複物件
                int DelCount = 0;
                for (int i = 0; i < AutoPatternList.Count; i++)
                {
                    for (int j = i + 1; j < AutoPatternList.Count; j++)
                    {
                        if (AutoPatternList[i].MusicTime == AutoPatternList[j].MusicTime)
                        {
                            if (AutoPatternList[i].ID == AutoPatternList[j].ID)
                            {
                                DelCount++;
                                creationNotes_Edit.SubNote(AutoPatternList[i]);
                                break;
                            }
                        }
                        else break;
                    }
                }
                Debug.Log("DelCount:" + DelCount);
                if (DelCount > 0)
                {
                    for (int i = 0; i < AutoPatternList.Count;)
                    {
                        if (!AutoPatternList[i].gameObject.activeSelf)
                        {
                            AutoPatternList.RemoveAt(i);
                            DelCount--;
                        }
                        else
                            i++;
                    }
                }
                Debug.Log("DelCount:" + DelCount);
                AutoPattern(true);
            }
        }
    }

    
    /// <summary>
    /// Resets the walk state and derives AITime, then types every note in time order: the first and
    /// last notes by their own rules, the rest by AutoEditNote, with a periodic pattern re-roll in
    /// non-group runs.
    /// </summary>
    private void AutoPattern(bool isGroups)
    {
        PreviousNoteType = NoteDate.NoteType.Normal;

        AITimer = 0;
        DragAITimer = 0;

        LastTime = 0;
        LastTrack = 0;
        DragTrack = -1;

        if (!AutoAIBeat)
        {
            AITime = OneBeat * AIBeat;
        }
        else
        {
            // With AutoAIBeat the re-roll period is 32 beats from 120 BPM, 16 from 70, otherwise
            // 8: at 100 BPM that is 0.6 * 16 = 9.6 s.
            if (StageData.BPM >= 120)
            {
                AIBeat = 32;
            }
            else if (StageData.BPM >= 70)
            {
                AIBeat = 16;
            }
            else
            {
                AIBeat = 8;
            }
            AITime = OneBeat * AIBeat;
        }

        RowId.Clear();
        if (isGroups)
            AutoPattern_AISet();

        while (AutoId < AutoPatternList.Count)
        {
            if (AutoId == 0)
            {
                AutoEditNote_StartNote();
            }
            else if (AutoId == AutoPatternList.Count - 1)
            {
                AutoEditNote_EndNote(isGroups);
            }
            else
            {
                // AITimer starts at 0, so the first re-roll happens at the first inner note more
                // than AITime seconds into the song.
                if (!isGroups && AITimer + AITime < AutoPatternList[AutoId].MusicTime)
                {
                    AITimer = AutoPatternList[AutoId].MusicTime;
                    AutoPattern_AISet_Random();
                }
                AutoEditNote();
            }

            AutoId++;
        }
        SetTrackNoteCount();
    }

    /// <summary>
    /// Types the first note by the gap to the next one: 0 starts a chord; a gap of at least
    /// Holdbeat tries a hold, with the chance raised by the extra gap; a gap of at least Arrowbeat
    /// allows an aligned arrow. A note with no successor is rolled for hold, arrow, then normal.
    /// </summary>
    private void AutoEditNote_StartNote()
    {
        if (AutoId + 1 < AutoPatternList.Count)
        {
            float TimeGap = AutoPatternList[AutoId + 1].MusicTime - AutoPatternList[AutoId].MusicTime;
            // Distance from the nearest multiple of OneBeat * ArrowBeatLimit: at 120 BPM with
            // limit 1, time 2.04 gives 0.04, under 0.5 / 12 ≈ 0.042, so it counts as aligned.
            float ArrowTimeGap = AutoPatternList[AutoId].MusicTime % (OneBeat * ArrowBeatLimit);
            if (ArrowTimeGap > OneBeat * ArrowBeatLimit / 2)
                ArrowTimeGap = OneBeat * ArrowBeatLimit - ArrowTimeGap;
            if (TimeGap == 0)
            {
                SetDoubleNote(false);
            }
            else if (TimeGap >= Holdbeat - 0.01f)
            {
                // With Holdbeat 0.375 s, a 0.75 s gap gives 70 + 20 * (0.75 - 0.375) / 0.375 = 90
                // percent.
                if (useHoldNote && (Random.Range(0, 100) < HoldRate + (20 * (TimeGap - Holdbeat) / Holdbeat)))
                {
                    AutoEdit_TypeSet(AutoId, NoteDate.NoteType.HoldNote);
                }
                else
                    if (useArrowNote && Random.Range(0, 100) < ArrowRateH)
                    {
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.ArrowNote);
                    }
                    else
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
            }
            else
            {
                if (TimeGap >= Arrowbeat - 0.01f)
                {
                    if (ArrowBeatLimit <= 0.25f || ArrowTimeGap < OneBeat / 12)
                    {
                        if (useArrowNote && Random.Range(0, 100) < ArrowRate)
                        {
                            AutoEdit_TypeSet(AutoId, NoteDate.NoteType.ArrowNote);
                        }
                        else
                            AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
                    }
                    else
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
                }
                else
                    AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
            }    
        }
        else if (useHoldNote && (Random.Range(0, 100) < HoldRate))
        {
            AutoEdit_TypeSet(AutoId, NoteDate.NoteType.HoldNote);
        }
        else if (useArrowNote && Random.Range(0, 100) < ArrowRateH)
        {
            AutoEdit_TypeSet(AutoId, NoteDate.NoteType.ArrowNote);
        }
        else
            AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
    }

    /// <summary>
    /// Types the last note by the gap to the one before. Gap 0 joins the chord, and the extra
    /// AutoId step makes the loop end. A short gap makes a drag, while longer gaps roll hold or
    /// arrow outside group runs.
    /// </summary>
    private void AutoEditNote_EndNote(bool isGroups)
    {
        float TimeGap = AutoPatternList[AutoId].MusicTime - AutoPatternList[AutoId - 1].MusicTime;
        if (TimeGap == 0)
        {
            AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Double);
            AutoId++;
        }
        else if (TimeGap <= minbeat)
        {
            AutoEdit_TypeSet(AutoId, NoteDate.NoteType.DragNote);
        }
        else
        {
            if (!isGroups && TimeGap > Holdbeat/2)
            {
                if (useHoldNote && (Random.Range(0, 100) < HoldRate))
                {
                    AutoEdit_TypeSet(AutoId, NoteDate.NoteType.HoldNote);
                }
                else
                    if (useArrowNote && Random.Range(0, 100) < ArrowRateH)
                    {
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.ArrowNote);
                    }
                    else
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
            }
            else if (!isGroups && TimeGap > Holdbeat/3)
            {
                if (useHoldNote && (Random.Range(0, 100) < HoldRate))
                {
                    AutoEdit_TypeSet(AutoId, NoteDate.NoteType.HoldNote);
                }
                else
                    if (useArrowNote && Random.Range(0, 100) < ArrowRate)
                    {
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.ArrowNote);
                    }
                    else
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
            }
            else
                AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
        }
    }

    /// <summary>
    /// Types an inner note from both neighbouring gaps. A drag chain wins, then a chord starting
    /// here, then a hold where the next gap reaches Holdbeat, then an aligned arrow, otherwise
    /// normal.
    /// </summary>
    private void AutoEditNote()
    {
        float TimeGap_Pre = AutoPatternList[AutoId].MusicTime - AutoPatternList[AutoId - 1].MusicTime;
        float TimeGap_Lat = AutoPatternList[AutoId + 1].MusicTime - AutoPatternList[AutoId].MusicTime;
        float ArrowTimeGap = AutoPatternList[AutoId].MusicTime % (OneBeat * ArrowBeatLimit);
        if (ArrowTimeGap > OneBeat * ArrowBeatLimit / 2)
            ArrowTimeGap = OneBeat * ArrowBeatLimit - ArrowTimeGap;

        if (TimeGap_Pre <= minbeat && TimeGap_Pre > 0 && TimeGap_Lat <= minbeat && CheckDragNote())
        {
            SetCheckDrag();
        }
        else if (TimeGap_Lat == 0)
        {
            SetDoubleNote(false);
        }
        else if (TimeGap_Pre > minbeat && TimeGap_Lat >= Holdbeat - 0.01f)
        {
            if (useHoldNote && (Random.Range(0, 100) < HoldRate + (20 * (TimeGap_Lat - Holdbeat) / Holdbeat)))
            {
                // The hold ends a little before the next note: over 3 s it loses 0.5, over 0.5 s
                // 0.1, otherwise 0.05, so a 1.2 s gap gives 1.1.
                HoldNoteLength = TimeGap_Lat;
                if (HoldNoteLength > 3)
                {
                    HoldNoteLength -= 0.5f;
                }
                else if (HoldNoteLength > 0.5f)
                {
                    HoldNoteLength -= 0.1f;
                }
                else
                    HoldNoteLength -= 0.05f;
                AutoEdit_TypeSet(AutoId, NoteDate.NoteType.HoldNote);
            }
            else
                if (useArrowNote && Random.Range(0, 100) < ArrowRateH)
            {
                AutoEdit_TypeSet(AutoId, NoteDate.NoteType.ArrowNote);
            }
            else
                AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
        }
        else
        {
            if (TimeGap_Pre > Arrowbeat / 2 && TimeGap_Lat >= Arrowbeat - 0.01f)
            {
                if (ArrowBeatLimit <= 0.25f || ArrowTimeGap < OneBeat / 12)
                {
                    if (useArrowNote && Random.Range(0, 100) < ArrowRate)
                    {
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.ArrowNote);
                    }
                    else
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
                }
                else
                    AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
            }
            else
                AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
        }
    }

    /// <summary>
    /// Counts consecutive positive gaps ≤ minbeat from AutoId, skipping zero gaps (chord members)
    /// without ending the run. With DragMinCount 2, one short positive gap already qualifies.
    /// </summary>
    private bool CheckDragNote()
    {
        int TempID = AutoId;
        bool Check = false;
        int DragCount = 1;
        for (; TempID < AutoPatternList.Count - 1; TempID++)
        {
            float TimeGap_Lat = AutoPatternList[TempID + 1].MusicTime - AutoPatternList[TempID].MusicTime;
            if (TimeGap_Lat <= minbeat)
            {
                if (TimeGap_Lat > 0)
                {
                    DragCount++;
                    if (DragCount >= DragMinCount)
                    {
                        Check = true;
                        break;
                    }
                }
            }
            else break;
        }
        return Check;
    }

    /// <summary>
    /// Writes a drag chain starting at AutoId. It may pick a new DragType, starts the chain on
    /// LastTrack, and types notes as drag while the next gap is short and the cap allows. A chord
    /// inside the chain goes to SetDoubleNote with one fewer note allowed. AutoId is left on the
    /// last note handled.
    /// </summary>
    private void SetCheckDrag()
    {
        // Random.Range with integers excludes the upper bound, so this gives 2 or 3.
        DragSinCount = Random.Range(2, 4);
        vDragSinCount = 0;

        if (DragAITimer + 7 < AutoPatternList[AutoId].MusicTime)
        {
            DragAITimer = AutoPatternList[AutoId].MusicTime;
            MyDragType = DragAIModeSet[Random.Range(0, DragAIModeSet.Length)];
            switch (MyDragType)
            {
                default:
                    MaxDragCombo = 7;
                    break;
                case DragType.SinAdd:
                case DragType.SinSub:
                    MaxDragCombo = 15;
                    break;
            }
        }
        // Plain Add/Sub chains get a fresh random direction every time.
        if (MyDragType == DragType.Add || MyDragType == DragType.Sub)
        {
            int temp = Random.Range(0, 2);
            if (temp == 0) MyDragType = DragType.Sub;
            else MyDragType = DragType.Add;
        }

        int DragCount = 0;
        DragTrack = LastTrack;

        while (AutoId < AutoPatternList.Count - 1)
        {
            float TimeGap_Lat = AutoPatternList[AutoId + 1].MusicTime - AutoPatternList[AutoId].MusicTime;
            float TimeGap_Pre = 10;
            if (AutoId > 0)
            {
                TimeGap_Pre = AutoPatternList[AutoId].MusicTime - AutoPatternList[AutoId - 1].MusicTime;
            }
            if (TimeGap_Lat <= minbeat)
            {
                if (DragCount < MaxDragCombo)
                {
                    if (TimeGap_Lat > 0)
                    {
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.DragNote);
                        AutoId++;
                        DragCount++;
                    }
                    else
                    {
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.DragNote);
                        AutoId++;
                        DragCount++;
                        if (AutoId < AutoPatternList.Count - 1)
                        {
                            TimeGap_Lat = AutoPatternList[AutoId + 1].MusicTime - AutoPatternList[AutoId].MusicTime;
                            if (TimeGap_Lat == 0)
                            {
                                SetDoubleNote(true);
                                AutoId++;
                            }
                            else
                            {
                                AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
                                if (TimeGap_Lat <= minbeat)
                                {
                                    AutoId++;
                                }
                            }  
                        }
                        else
                        {
                            AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
                            AutoId++;
                        }
                    }
                    
                }
                else
                {
                    // At the cap, the current note closes the chain as drag unless the note before
                    // was already drag, in which case it becomes normal.
                    if (PreviousNoteType != NoteDate.NoteType.DragNote)
                    {
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.DragNote);
                    }
                    else
                    {
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
                    }
                    break;
                }
            }
            else
            {
                // Where the next gap is long, the note joins the chain as its tail only if it
                // follows closely after the previous one.
                if (TimeGap_Pre <= minbeat && TimeGap_Pre > 0)
                {
                    AutoEdit_TypeSet(AutoId, NoteDate.NoteType.DragNote);
                }
                break;
            }
        }
        // Clears the drag track so later normal notes are no longer pushed away from it.
        DragTrack = -1;
    }

    /// <summary>
    /// Steps the drag track one column in the current direction. At an edge it reflects one column
    /// inside and flips: with TrackMax 10, SinAdd at 10 goes to 9 and becomes SinSub. Sin types
    /// also flip after DragSinCount + 1 steps and draw a new run length of 1–3 or 1. Line keeps the
    /// track.
    /// </summary>
    private int AutoEdit_SetDragTrack()
    {
        int NowTrack = DragTrack;
        switch (MyDragType)
        {
            case (DragType.SinAdd):
                NowTrack += 1;
                vDragSinCount++;
                if (NowTrack > TrackMax)
                {
                    NowTrack = TrackMax - 1;
                    MyDragType = DragType.SinSub;
                    vDragSinCount = 0;
                    if (Random.Range(0, 2) == 0)
                    {
                        DragSinCount = Random.Range(1, 4);
                    }
                    else
                        DragSinCount = Random.Range(1, 3);
                }
                else if (vDragSinCount > DragSinCount)
                {
                    MyDragType = DragType.SinSub;
                    vDragSinCount = 0;
                    if (Random.Range(0, 2) == 0)
                    {
                        DragSinCount = Random.Range(1, 4);
                    }
                    else
                        DragSinCount = Random.Range(1, 2);
                }
                break;
            case (DragType.SinSub):
                NowTrack -= 1;
                vDragSinCount++;
                if (NowTrack < TrackMin)
                {
                    NowTrack = TrackMin + 1;
                    MyDragType = DragType.SinAdd;
                    vDragSinCount = 0;
                    if (Random.Range(0, 2) == 0)
                    {
                        DragSinCount = Random.Range(1, 4);
                    }
                    else
                        DragSinCount = Random.Range(1, 3);
                }
                else if (vDragSinCount > DragSinCount)
                {
                    MyDragType = DragType.SinAdd;
                    vDragSinCount = 0;
                    if (Random.Range(0, 2) == 0)
                    {
                        DragSinCount = Random.Range(1, 4);
                    }
                    else
                        DragSinCount = Random.Range(1, 2);
                }
                break;
            case (DragType.Add):
            case (DragType.ComboAdd):
                NowTrack += 1;
                if (NowTrack > TrackMax)
                {
                    NowTrack = TrackMax - 1;
                    if (MyDragType == DragType.Add)
                    {
                        MyDragType = DragType.Sub;
                    }
                    else
                        MyDragType = DragType.ComboSub;
                }
                break;
            case (DragType.Sub):
            case (DragType.ComboSub):
                NowTrack -= 1;
                if (NowTrack < TrackMin)
                {
                    NowTrack = TrackMin + 1;
                    if (MyDragType == DragType.Sub)
                    {
                        MyDragType = DragType.Add;
                    }
                    else
                        MyDragType = DragType.ComboAdd;
                }
                break;
            case (DragType.Line):
                break;
        }
        return NowTrack;
    }

    /// <summary>
    /// Same stepping as AutoEdit_SetDragTrack with the range fixed at 0..10.
    /// </summary>
    private int AutoEdit_SetDragTrack_Org()
    {
        int NowTrack = DragTrack;
        switch (MyDragType)
        {
            case (DragType.SinAdd):
                NowTrack += 1;
                vDragSinCount++;
                if (NowTrack > 10)
                {
                    NowTrack = 9;
                    MyDragType = DragType.SinSub;
                    vDragSinCount = 0;
                    if (Random.Range(0, 2) == 0)
                    {
                        DragSinCount = Random.Range(1, 4);
                    }
                    else
                        DragSinCount = Random.Range(1, 3);
                }
                else if (vDragSinCount > DragSinCount)
                {
                    MyDragType = DragType.SinSub;
                    vDragSinCount = 0;
                    if (Random.Range(0, 2) == 0)
                    {
                        DragSinCount = Random.Range(1, 4);
                    }
                    else
                        DragSinCount = Random.Range(1, 2);
                }
                break;
            case (DragType.SinSub):
                NowTrack -= 1;
                vDragSinCount++;
                if (NowTrack < 0)
                {
                    NowTrack = 1;
                    MyDragType = DragType.SinAdd;
                    vDragSinCount = 0;
                    if (Random.Range(0, 2) == 0)
                    {
                        DragSinCount = Random.Range(1, 4);
                    }
                    else
                        DragSinCount = Random.Range(1, 3);
                }
                else if (vDragSinCount > DragSinCount)
                {
                    MyDragType = DragType.SinAdd;
                    vDragSinCount = 0;
                    if (Random.Range(0, 2) == 0)
                    {
                        DragSinCount = Random.Range(1, 4);
                    }
                    else
                        DragSinCount = Random.Range(1, 2);
                }
                break;
            case (DragType.Add):
            case (DragType.ComboAdd):
                NowTrack += 1;
                if (NowTrack > 10)
                {
                    NowTrack = 9;
                    if (MyDragType == DragType.Add)
                    {
                        MyDragType = DragType.Sub;
                    }
                    else
                        MyDragType = DragType.ComboSub;
                }
                break;
            case (DragType.Sub):
            case (DragType.ComboSub):
                NowTrack -= 1;
                if (NowTrack < 0)
                {
                    NowTrack = 1;
                    if (MyDragType == DragType.Sub)
                    {
                        MyDragType = DragType.Add;
                    }
                    else
                        MyDragType = DragType.ComboAdd;
                }
                break;
            case (DragType.Line):
                break;
        }
        return NowTrack;
    }

    /// <summary>
    /// Handles the chord starting at AutoId. Up to MaxNote notes (one fewer inside a drag) are all
    /// typed Double. A larger chord keeps MaxNote notes: the sound IDs of the first (chord size -
    /// MaxNote + 1) notes are merged into the kept first note, and the next notes are deleted
    /// through DelNote, each as its own undo entry.
    /// </summary>
    private void SetDoubleNote(bool Draging)
    {
        int TempID = AutoId;
        int DoubleCount = 1;
        MergeSEId.Clear();
        for (; TempID < AutoPatternList.Count - 1; TempID++)
        {
            float TimeGap_Lat = AutoPatternList[TempID + 1].MusicTime - AutoPatternList[TempID].MusicTime;
            if (TimeGap_Lat == 0)
            {
                DoubleCount++;
            }
            else break;
        }
        if (DoubleCount > 1)
        {
            int MaxNote = MaxDoubleNote;
            if (Draging)
            {
                // Inside a drag chain the chord limit drops by one but never below 1.
                MaxNote = Mathf.Clamp(MaxDoubleNote - 1, 1, MaxDoubleNote);
            }
            if (DoubleCount <= MaxNote)
            {
                DoubleNote_Count = 0;
                AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Double);
                AutoId++;

                DoubleNote_Count = DoubleCount;
                for (int i = 1; i < DoubleCount; i++)
                {
                    AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Double);
                    AutoId++;
                }
                // Leaves AutoId on the chord's last note so AutoPattern's increment lands on the
                // next one.
                AutoId--;
            }
            else
            {
                int DoubleDelCount = 0;
                // A 7-note chord with MaxNote 5 collects the IDs of 3 notes; after the decrement 2
                // notes are deleted and 5 remain. With MaxNote 1 a 3-note chord collects 3 IDs and
                // keeps a single note, typed arrow or normal.
                for (int i = AutoId; i < AutoPatternList.Count && DoubleDelCount < 1 + DoubleCount - MaxNote; i++, DoubleDelCount++)
                {
                    MergeSEId.AddRange(AutoPatternList[i].SEID);
                }
                DoubleNote_Count = 0;
                DoubleDelCount--;

                if (DoubleCount - DoubleDelCount >= 2)
                {
                    AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Double);
                    AutoId++;
                }
                else
                {
                    if (CheckArrowNote(AutoId))
                    {
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.ArrowNote);
                    }
                    else
                        AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Normal);
                    AutoId++;
                }

                DoubleCount = DoubleCount - DoubleDelCount;
                DoubleNote_Count = DoubleCount;

                while (DoubleDelCount > 0)
                {
                    DelNote(AutoPatternList[AutoId]);
                    AutoId++;
                    DoubleDelCount--;
                }
                for (int i = 1; i < DoubleCount; i++)
                {
                    AutoEdit_TypeSet(AutoId, NoteDate.NoteType.Double);
                    AutoId++;
                }

                AutoId--;
            }
        }
    }

    /// <summary>
    /// The arrow test from AutoEditNote without the random roll. The first and last notes never
    /// qualify.
    /// </summary>
    private bool CheckArrowNote(int id)
    {
        bool Check = false;
        if (useArrowNote && id > 0 && id < AutoPatternList.Count - 1)
        {
            float TimeGap_Pre = AutoPatternList[id].MusicTime - AutoPatternList[id - 1].MusicTime;
            float TimeGap_Lat = AutoPatternList[id + 1].MusicTime - AutoPatternList[id].MusicTime;

            float ArrowTimeGap = AutoPatternList[id].MusicTime % (OneBeat * ArrowBeatLimit);
            if (ArrowTimeGap > OneBeat * ArrowBeatLimit / 2)
                ArrowTimeGap = OneBeat * ArrowBeatLimit - ArrowTimeGap;

            if (TimeGap_Pre > Arrowbeat / 2 && TimeGap_Lat >= Arrowbeat - 0.01f)
            {
                if (ArrowBeatLimit <= 0.25f || ArrowTimeGap < OneBeat / 12)
                {
                    Check = true;
                }
            }
        }
        return Check;
    }

    /// <summary>
    /// Replaces the list entry with the note returned by the type change (insert then remove keeps
    /// the index), moves pending merged sound IDs onto it, then places it by type and hands it to
    /// TracksSet.
    /// </summary>
    private void AutoEdit_TypeSet(int id, NoteDate.NoteType noteType)
    {
        Note temp;
        if (AutoPatternList[id].MyNoteType != noteType)
        {
            temp = creationNotes_Edit.EditNotePool_TypeChange(AutoPatternList[id], noteType);
            AutoPatternList.Insert(id, temp);
            AutoPatternList.RemoveAt(id + 1);
        }
        else
            temp = AutoPatternList[id];

        if (MergeSEId.Count >= 2)
        {
            temp.ID = MergeSEId[0];
            temp.SEID.Clear();
            temp.SEID.AddRange(MergeSEId);
            MergeSEId.Clear();
        }
        PreviousNoteType = noteType;

        switch (noteType)
        {
            case (NoteDate.NoteType.Normal):
                AutoEdit_PosSet(temp, AutoEdit_SetTrack());
                break;
            case (NoteDate.NoteType.DragNote):
                DragTrack = AutoEdit_SetDragTrack();
                AutoEdit_PosSet(temp, DragTrack);
                break;
            case (NoteDate.NoteType.Double):
                // A chord's first note takes the pattern's track and sets the direction: rightward
                // when it sits at or left of the midpoint.
                if (DoubleNote_Count == 0)
                {
                    AutoEdit_PosSet(temp, AutoEdit_SetTrack());
                    if (LastTrack <= TrackMid)
                    {
                        DoubleNote_isRight = true;
                    }
                    else
                        DoubleNote_isRight = false;
                }
                else
                {
                    int StepCount = 2;
                    
                    // Spacing shrinks as chords grow. On an 11-track range it is clamp(7 - size,
                    // 1, 4): 4 for 2- and 3-note chords, 3 for 4, 2 for 5. Narrower ranges use the
                    // smaller formulas below, and fewer than 5 tracks use 1.
                    int Adj = TrackMax - TrackMin;
                    if (Adj >= 9)
                    {
                        StepCount = Mathf.Clamp(7 - DoubleNote_Count, 1, 4);
                    }
                    else if (Adj >= 5)
                    {
                        StepCount = Mathf.Clamp(5 - DoubleNote_Count, 1, 3);
                    }
                    else if (Adj >= 4)
                    {
                        StepCount = Mathf.Clamp(4 - DoubleNote_Count, 1, 3);
                    }
                    else
                        StepCount = 1;

                    if (DoubleNote_isRight)
                    {
                        LastTrack += StepCount;
                        if (LastTrack == DragTrack)
                        {
                            LastTrack += 1;
                        }
                    }
                    else
                    {
                        LastTrack -= StepCount;
                        if (LastTrack == DragTrack)
                        {
                            LastTrack -= 1;
                        }
                    }

                    // Wraps around the range: with 0..10, track 12 becomes 1 and -2 becomes 9.
                    if (LastTrack > TrackMax)
                    {
                        LastTrack = TrackMin + (LastTrack - (TrackMax + 1));
                    }
                    else if (LastTrack < TrackMin)
                    {
                        LastTrack = TrackMax - ((TrackMin - 1) - LastTrack);
                    }

                    AutoEdit_PosSet(temp, LastTrack);
                }
                break;
            case (NoteDate.NoteType.ArrowNote):
                AutoEdit_PosSet(temp, AutoEdit_SetTrack());
                temp.ArrowAngleSet(90 * Random.Range(0, 4));
                break;
            case (NoteDate.NoteType.HoldNote):
                AutoEdit_PosSet(temp, AutoEdit_SetTrack());
                temp.Hold_Length_PicSet(HoldNoteLength);
                break;
        }

        LastTime = temp.MusicTime;

        creationNotes_Edit.TracksSet(temp.gameObject);
    }

    /// <summary>
    /// Same as AutoEdit_TypeSet with the range fixed at 0..10, midpoint 5 and wrap by 11.
    /// </summary>
    private void AutoEdit_TypeSet_Org(int id, NoteDate.NoteType noteType)
    {
        Note temp;
        if (AutoPatternList[id].MyNoteType != noteType)
        {
            temp = creationNotes_Edit.EditNotePool_TypeChange(AutoPatternList[id], noteType);
            AutoPatternList.Insert(id, temp);
            AutoPatternList.RemoveAt(id + 1);
        }
        else
            temp = AutoPatternList[id];

        if (MergeSEId.Count >= 2)
        {
            temp.ID = MergeSEId[0];
            temp.SEID.Clear();
            temp.SEID.AddRange(MergeSEId);
            MergeSEId.Clear();
        }
        PreviousNoteType = noteType;

        switch (noteType)
        {
            case (NoteDate.NoteType.Normal):
                AutoEdit_PosSet(temp, AutoEdit_SetTrack());
                break;
            case (NoteDate.NoteType.DragNote):
                DragTrack = AutoEdit_SetDragTrack();
                AutoEdit_PosSet(temp, DragTrack);
                break;
            case (NoteDate.NoteType.Double):
                if (DoubleNote_Count == 0)
                {
                    AutoEdit_PosSet(temp, AutoEdit_SetTrack());
                    if (LastTrack <= 5)
                    {
                        DoubleNote_isRight = true;
                    }
                    else
                        DoubleNote_isRight = false;
                }
                else
                {
                    int Adj = Mathf.Clamp(7 - DoubleNote_Count, 1, 4);
                    if (DoubleNote_isRight)
                    {
                        LastTrack += Adj;
                        if (LastTrack == DragTrack)
                        {
                            LastTrack += 1;
                        }
                    }
                    else
                    {
                        LastTrack -= Adj;
                        if (LastTrack == DragTrack)
                        {
                            LastTrack -= 1;
                        }
                    }

                    if (LastTrack > 10)
                    {
                        LastTrack -= 11;
                    }
                    else if (LastTrack < 0)
                    {
                        LastTrack += 11;
                    }

                    AutoEdit_PosSet(temp, LastTrack);
                }
                break;
            case (NoteDate.NoteType.ArrowNote):
                AutoEdit_PosSet(temp, AutoEdit_SetTrack());
                temp.ArrowAngleSet(90 * Random.Range(0, 4));
                break;
            case (NoteDate.NoteType.HoldNote):
                AutoEdit_PosSet(temp, AutoEdit_SetTrack());
                temp.Hold_Length_PicSet(HoldNoteLength);
                break;
        }

        LastTime = temp.MusicTime;

        creationNotes_Edit.TracksSet(temp.gameObject);
    }

    /// <summary>
    /// Prepares the current MyAIType for a run: sets the run length from the range width
    /// (Random.Range excludes its upper bound, so (3, 5) gives 3 or 4), seeds the Sin start track
    /// in the lower or upper half, and fills RowId for the Row types.
    /// </summary>
    private void AutoPattern_AISet()
    {
        vAICount = 0;

        int TempCount = TrackMax - TrackMin + 1;

        switch (MyAIType)
        {
            case (AIType.Random):
                AICount = 3;
                break;
            case (AIType.Line):
                AICount = 3;
                break;
            case (AIType.SinAdd):
                if (TempCount >= 9)
                {
                    AICount = Random.Range(3, 5);
                }
                else if (TempCount >= 3)
                {
                    AICount = Random.Range(2, 4);
                }
                else
                    AICount = Random.Range(1, 3);
                LastTrack = Random.Range(TrackMin, TrackMid + 1);
                break;
            case (AIType.SinSub):
                if (TempCount >= 9)
                {
                    AICount = Random.Range(3, 5);
                }
                else if (TempCount >= 3)
                {
                    AICount = Random.Range(2, 4);
                }
                else
                    AICount = Random.Range(1, 3);
                LastTrack = Random.Range(TrackMid, TrackMax + 1);
                break;
            case (AIType.Add):
            case (AIType.Sub):
            case (AIType.ComboAdd):
            case (AIType.ComboSub):
                AICount = Random.Range(2, 5);
                // The width test below sets the final run length for these types.
                if (TempCount >= 8)
                {
                    AICount = Random.Range(2, 5);
                }
                else if (TempCount >= 3)
                {
                    AICount = Random.Range(2, 4);
                }
                else
                    AICount = Random.Range(1, 3);
                break;
            case (AIType.Row):
            case (AIType.RandomRow):
                RowId.Clear();
                if (TempCount >= 7)
                {
                    AICount = Random.Range(3, 5);
                }
                else if (TempCount >= 4)
                {
                    AICount = 3;
                }
                else
                    AICount = 2;
                // Row tracks come from every other column of the range, starting at its first or
                // second track, topped up from the other parity when there are too few, and then
                // AICount distinct ones are drawn. With range 5..10 and the even start, the pool
                // is 5, 7, 9.
                List<int> TempList = new List<int>();
                for (int i = TrackMin; i < TrackMax + 1; i++)
                {
                    TempList.Add(i);
                }
                List<int> TempList2 = new List<int>();
                if (Random.value > 0.5f)
                {
                    for (int i = 0; i * 2 < TempList.Count; i++)
                    {
                        TempList2.Add(TempList[i * 2]);
                    }
                    if (TempList2.Count < AICount)
                    {
                        for (int i = 0; i * 2 + 1 < TempList.Count; i++)
                        {
                            if (TempList2.Count < AICount)
                            {
                                TempList2.Add(TempList[i * 2 + 1]);
                            }
                            else
                                break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i * 2 + 1 < TempList.Count; i++)
                    {
                        TempList2.Add(TempList[i * 2 + 1]);
                    }
                    if (TempList2.Count < AICount)
                    {
                        for (int i = 0; i * 2 < TempList.Count; i++)
                        {
                            if (TempList2.Count < AICount)
                            {
                                TempList2.Add(TempList[i * 2]);
                            }
                            else
                                break;
                        }
                    }
                }
                for (int i = 0; i < AICount && TempList2.Count > 0; i++)
                {
                    int RandomTemp = Random.Range(0, TempList2.Count);
                    RowId.Add(TempList2[RandomTemp]);
                    TempList2.RemoveAt(RandomTemp);
                }

                break;
            case (AIType.Row2):
                RowId.Clear();
                if (TempCount >= 7)
                {
                    AICount = Random.Range(3, 5);
                }
                else if (TempCount >= 4)
                {
                    AICount = 3;
                }
                else
                    AICount = 2;
                List<int> TempList3 = new List<int>();
                for(int i=TrackMin;i<TrackMax + 1; i++)
                {
                    TempList3.Add(i);
                }
                // Row2 draws AICount tracks independently, so repeats are possible.
                for (int i = 0; i < AICount; i++)
                {
                    int RandomTemp = TempList3[Random.Range(0, TempList3.Count)];
                    RowId.Add(RandomTemp);
                }

                break;
        }
    }

    /// <summary>
    /// Same as AutoPattern_AISet but first draws MyAIType from AIModeSet, which must be non-empty.
    /// </summary>
    private void AutoPattern_AISet_Random()
    {
        vAICount = 0;

        int TempId = Random.Range(0, AIModeSet.Length);
        MyAIType = AIModeSet[TempId];

        int TempCount = TrackMax - TrackMin + 1;

        switch (MyAIType)
        {
            case (AIType.Random):
                AICount = 3;
                break;
            case (AIType.Line):
                AICount = 3;
                break;
            case (AIType.SinAdd):
                if (TempCount >= 9)
                {
                    AICount = Random.Range(3, 5);
                }
                else if (TempCount >= 3)
                {
                    AICount = Random.Range(2, 4);
                }
                else
                    AICount = Random.Range(1, 3);
                LastTrack = Random.Range(TrackMin, TrackMid + 1);
                break;
            case (AIType.SinSub):
                if (TempCount >= 9)
                {
                    AICount = Random.Range(3, 5);
                }
                else if (TempCount >= 3)
                {
                    AICount = Random.Range(2, 4);
                }
                else
                    AICount = Random.Range(1, 3);
                LastTrack = Random.Range(TrackMid, TrackMax + 1);
                break;
            case (AIType.Add):
            case (AIType.Sub):
            case (AIType.ComboAdd):
            case (AIType.ComboSub):
                AICount = Random.Range(2, 5);
                if (TempCount >= 8)
                {
                    AICount = Random.Range(2, 5);
                }
                else if (TempCount >= 3)
                {
                    AICount = Random.Range(2, 4);
                }
                else
                    AICount = Random.Range(1, 3);
                break;
            case (AIType.Row):
            case (AIType.RandomRow):
                RowId.Clear();
                if(TempCount >= 7)
                {
                    AICount = Random.Range(3, 5);
                }
                else if (TempCount >= 4)
                {
                    AICount = 3;
                }
                else
                AICount = 2;
                List<int> TempList = new List<int>();
                for (int i = TrackMin; i < TrackMax + 1; i++)
                {
                    TempList.Add(i);
                }
                List<int> TempList2 = new List<int>();
                if (Random.value > 0.5f)
                {
                    for (int i = 0; i * 2 < TempList.Count; i++)
                    {
                        TempList2.Add(TempList[i * 2]);
                    }
                    if (TempList2.Count < AICount)
                    {
                        for (int i = 0; i * 2 + 1 < TempList.Count; i++)
                        {
                            if (TempList2.Count < AICount)
                            {
                                TempList2.Add(TempList[i * 2 + 1]);
                            }
                            else
                                break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i * 2 + 1 < TempList.Count; i++)
                    {
                        TempList2.Add(TempList[i * 2 + 1]);
                    }
                    if (TempList2.Count < AICount)
                    {
                        for (int i = 0; i * 2 < TempList.Count; i++)
                        {
                            if (TempList2.Count < AICount)
                            {
                                TempList2.Add(TempList[i * 2]);
                            }
                            else
                                break;
                        }
                    }
                }
                for (int i = 0; i < AICount && TempList2.Count > 0; i++)
                {
                    int RandomTemp = Random.Range(0, TempList2.Count);
                    RowId.Add(TempList2[RandomTemp]);
                    TempList2.RemoveAt(RandomTemp);
                }

                break;

            case (AIType.Row2):
                RowId.Clear();
                if (TempCount >= 7)
                {
                    AICount = Random.Range(3, 5);
                }
                else if (TempCount >= 4)
                {
                    AICount = 3;
                }
                else
                    AICount = 2;
                List<int> TempList3 = new List<int>();
                for (int i = TrackMin; i < TrackMax + 1; i++)
                {
                    TempList3.Add(i);
                }
                for (int i = 0; i < AICount; i++)
                {
                    int RandomTemp = TempList3[Random.Range(0, TempList3.Count)];
                    RowId.Add(RandomTemp);
                }

                break;
        }
    }


    /// <summary>
    /// Earlier setup with the range fixed at 0..10: Sin seeds come from 0..5 or 4..10 and rows from
    /// the even or odd columns.
    /// </summary>
    private void AutoPattern_AISet_Org()
    {
        vAICount = 0;

        int TempId = Random.Range(0, AIModeSet.Length);
        MyAIType = AIModeSet[TempId];

        switch (MyAIType)
        {
            case (AIType.Random):
                AICount = 3;
                break;
            case (AIType.Line):
                AICount = 3;
                break;
            case (AIType.SinAdd):
                AICount = Random.Range(3, 5);
                LastTrack = Random.Range(0, 6);
                break;
            case (AIType.SinSub):
                AICount = Random.Range(3, 5);
                LastTrack = Random.Range(4, 11);
                break;
            case (AIType.Add):
            case (AIType.Sub):
            case (AIType.ComboAdd):
            case (AIType.ComboSub):
                AICount = Random.Range(2, 5);
                break;
            case (AIType.Row):
            case (AIType.RandomRow):
                RowId.Clear();
                AICount = Random.Range(3, 5);
                List<int> TempList = new List<int>();
                if (Random.value > 0.5f)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        TempList.Add(i * 2);
                    }
                }
                else
                {
                    for (int i = 0; i < 5; i++)
                    {
                        TempList.Add(i * 2 + 1);
                    }
                }
                for (int i = 0; i < AICount && TempList.Count > 0; i++)
                {
                    int TempRandom = Random.Range(0, TempList.Count);
                    RowId.Add(TempList[TempRandom]);
                    TempList.RemoveAt(TempRandom);
                }

                break;

            case (AIType.Row2):
                RowId.Clear();
                AICount = Random.Range(3, 5);
                for (int i = 0; i < AICount; i++)
                {
                    int RandomTemp = Random.Range(0, 11);
                    RowId.Add(RandomTemp);
                }

                break;
        }
    }

    /// <summary>
    /// Picks the track for a non-drag note from the current pattern, then applies LastTrackAdj.
    /// Add-type patterns step +2 and Sub-type -2; at the edge Combo restarts from its start half,
    /// Sin reflects from the previous track and flips, and plain Add/Sub re-draw a direction. With
    /// range 0..10, SinAdd at 9 would reach 11, so it goes to 7 and becomes SinSub.
    /// </summary>
    private int AutoEdit_SetTrack()
    {
        int NowTemp = LastTrack;
        switch (MyAIType)
        {
            case (AIType.Random):
                LastTrack = Random.Range(TrackMin, TrackMax + 1);
                break;
            case (AIType.Line):
                // Line draws a new track at the start of each run, moved one step toward the
                // middle if it equals the previous track, then repeats it for AICount notes.
                if (vAICount == 0)
                {
                    LastTrack = Random.Range(TrackMin, TrackMax + 1);
                    if (LastTrack == NowTemp)
                    {
                        if (LastTrack < TrackMid)
                        {
                            LastTrack += 1;
                        }
                        else
                            LastTrack -= 1;
                    }
                }
                vAICount += 1;
                if (vAICount >= AICount)
                {
                    vAICount = 0;
                }
                break;
            case (AIType.SinAdd):
            case (AIType.Add):
            case (AIType.ComboAdd):
                if (vAICount == 0 && MyAIType != AIType.SinAdd)
                {
                    LastTrack = Random.Range(TrackMin, TrackMid + 1);
                }
                else
                {
                    LastTrack += 2;
                }
                vAICount += 1;
                if (LastTrack > TrackMax)
                {
                    vAICount = 1;
                    if (MyAIType == AIType.ComboAdd)
                    {
                        LastTrack = Random.Range(TrackMin, TrackMid + 1);
                    }
                    else if (MyAIType == AIType.SinAdd)
                    {
                        LastTrack = NowTemp - 2;
                        MyAIType = AIType.SinSub;
                    }
                    else
                    {
                        if (Random.value > 0.5f)
                        {
                            MyAIType = AIType.Add;
                            LastTrack = Random.Range(TrackMin, TrackMid + 1);
                        }
                        else
                        {
                            MyAIType = AIType.Sub;
                            LastTrack = Random.Range(TrackMid, TrackMax + 1);
                        }
                    }
                }
                else if (vAICount >= AICount)
                {
                    vAICount = 0;
                    if (MyAIType != AIType.ComboAdd)
                    {
                        if (MyAIType == AIType.SinAdd)
                        {
                            MyAIType = AIType.SinSub;
                        }
                        else if (Random.value > 0.5f)
                        {
                            MyAIType = AIType.Add;
                        }
                        else
                        {
                            MyAIType = AIType.Sub;
                        }
                    }
                }
                break;
            case (AIType.SinSub):
            case (AIType.Sub):
            case (AIType.ComboSub):
                if (vAICount == 0 && MyAIType != AIType.SinSub)
                {
                    LastTrack = Random.Range(TrackMid, TrackMax + 1);
                }
                else
                {
                    LastTrack -= 2;
                }
                vAICount += 1;
                if (LastTrack < TrackMin)
                {
                    vAICount = 1;
                    if (MyAIType == AIType.ComboSub)
                    {
                        LastTrack = Random.Range(TrackMid, TrackMax + 1);
                    }
                    else if (MyAIType == AIType.SinSub)
                    {
                        LastTrack = NowTemp + 2;
                        MyAIType = AIType.SinAdd;
                    }
                    else
                    {
                        if (Random.value > 0.5f)
                        {
                            MyAIType = AIType.Add;
                            LastTrack = Random.Range(TrackMin, TrackMid + 1);
                        }
                        else
                        {
                            MyAIType = AIType.Sub;
                            LastTrack = Random.Range(TrackMid, TrackMax + 1);
                        }
                    }
                }
                else if (vAICount >= AICount)
                {
                    vAICount = 0;
                    if (MyAIType != AIType.ComboSub)
                    {
                        if (MyAIType == AIType.SinSub)
                        {
                            MyAIType = AIType.SinAdd;
                        }
                        else if (Random.value > 0.5f)
                        {
                            MyAIType = AIType.Add;
                        }
                        else
                        {
                            MyAIType = AIType.Sub;
                        }
                    }
                }
                break;
            case (AIType.Row):
            case (AIType.Row2):
                // Row lists are built on first use if the pattern was chosen manually, then
                // cycled; vAICount wraps at both the list size and AICount.
                if (RowId.Count == 0)
                {
                    AutoPattern_AISet();
                }
                if (vAICount >= RowId.Count)
                {
                    vAICount = 0;
                }
                LastTrack = RowId[vAICount];
                vAICount += 1;
                if (vAICount >= AICount)
                {
                    vAICount = 0;
                }
                break;
            case (AIType.RandomRow):
                if (RowId.Count == 0)
                {
                    AutoPattern_AISet();
                }
                LastTrack = RowId[Random.Range(0, RowId.Count)];
                break;
        }
        LastTrackAdj();
        return LastTrack;
    }

    /// <summary>
    /// During a drag chain, pushes a normal note away from DragTrack by a gap that scales with
    /// range width, then wraps once around the range. With 11 tracks and DragTrack 5, track 5 (at
    /// the midpoint) or track 6 both end at 9.
    /// </summary>
    private void LastTrackAdj()
    {
        if (DragTrack >= 0)
        {
            int Adj = TrackMax - TrackMin + 1;
            if (Adj >= 9)
            {
                if (LastTrack == DragTrack)
                {
                    if (LastTrack <= TrackMid)
                    {
                        LastTrack += 4;
                    }
                    else
                        LastTrack -= 4;
                }
                else if (LastTrack == DragTrack + 1)
                {
                    LastTrack += 3;
                }
                else if (LastTrack == DragTrack + 2 || LastTrack == DragTrack + 3)
                {
                    LastTrack += 2;
                }
                else if (LastTrack == DragTrack - 1)
                {
                    LastTrack -= 3;
                }
                else if (LastTrack == DragTrack - 2 || LastTrack == DragTrack - 3)
                {
                    LastTrack -= 2;
                }
            }
            else if (Adj >= 6)
            {
                if (LastTrack == DragTrack)
                {
                    if (LastTrack <= TrackMid)
                    {
                        LastTrack += 3;
                    }
                    else
                        LastTrack -= 3;
                }
                else if (LastTrack == DragTrack + 1)
                {
                    LastTrack += 2;
                }
                else if (LastTrack == DragTrack + 2)
                {
                    LastTrack += 1;
                }
                else if (LastTrack == DragTrack - 1)
                {
                    LastTrack -= 2;
                }
                else if (LastTrack == DragTrack - 2)
                {
                    LastTrack -= 1;
                }
            }
            else if(Adj >= 4)
            {
                if (LastTrack == DragTrack)
                {
                    if (LastTrack <= TrackMid)
                    {
                        LastTrack += 2;
                    }
                    else
                        LastTrack -= 2;
                }
                else if (LastTrack == DragTrack + 1)
                {
                    LastTrack += 1;
                }
                else if (LastTrack == DragTrack - 1)
                {
                    LastTrack -= 1;
                }
            }
            else
            {
                if (LastTrack == DragTrack)
                {
                    if (LastTrack <= TrackMid)
                    {
                        LastTrack += 1;
                    }
                    else
                        LastTrack -= 1;
                }
            }
        }

        // One wrap pass: with range 0..10, 11 becomes 0 and -2 becomes 9.
        if (LastTrack > TrackMax)
        {
            LastTrack = TrackMin + (LastTrack - (TrackMax + 1));
        }
        else if (LastTrack < TrackMin)
        {
            LastTrack = TrackMax - (TrackMin - (LastTrack + 1));
        }
    }

    /// <summary>
    /// Earlier track picker with the range fixed at 0..10, the drag-avoidance offsets of the
    /// 11-track case, and wrap by 11.
    /// </summary>
    private int AutoEdit_SetTrack_Org()
    {
        int NowTemp = LastTrack;
        switch (MyAIType)
        {
            case (AIType.Random):
                LastTrack = Random.Range(0, 11);
                break;
            case (AIType.Line):
                if (vAICount == 0)
                {
                    LastTrack = Random.Range(0, 11);
                    if (LastTrack == NowTemp)
                    {
                        if (LastTrack < 5)
                        {
                            LastTrack += 1;
                        }
                        else
                            LastTrack -= 1;
                    }
                }
                vAICount += 1;
                if (vAICount >= AICount)
                {
                    vAICount = 0;
                }
                break;
            case (AIType.SinAdd):
            case (AIType.Add):
            case (AIType.ComboAdd):
                if (vAICount == 0 && MyAIType != AIType.SinAdd)
                {
                    LastTrack = Random.Range(0, 6);
                }
                else
                {
                    LastTrack += 2;
                }
                vAICount += 1;
                if (LastTrack > 10)
                {
                    vAICount = 1;
                    if (MyAIType == AIType.ComboAdd)
                    {
                        LastTrack = Random.Range(0, 6);
                    }
                    else if (MyAIType == AIType.SinAdd)
                    {
                        LastTrack = NowTemp - 2;
                        MyAIType = AIType.SinSub;
                    }
                    else
                    {
                        if (Random.value > 0.5f)
                        {
                            MyAIType = AIType.Add;
                            LastTrack = Random.Range(0, 6);
                        }
                        else
                        {
                            MyAIType = AIType.Sub;
                            LastTrack = Random.Range(4, 11);
                        }
                    }
                }
                else if (vAICount >= AICount)
                {
                    vAICount = 0;
                    if (MyAIType != AIType.ComboAdd)
                    {
                        if (MyAIType == AIType.SinAdd)
                        {
                            MyAIType = AIType.SinSub;
                        }
                        else if (Random.value > 0.5f)
                        {
                            MyAIType = AIType.Add;
                        }
                        else
                        {
                            MyAIType = AIType.Sub;
                        }
                    }
                }
                break;
            case (AIType.SinSub):
            case (AIType.Sub):
            case (AIType.ComboSub):
                if (vAICount == 0 && MyAIType != AIType.SinSub)
                {
                    LastTrack = Random.Range(4, 11);
                }
                else
                {
                    LastTrack -= 2;
                }
                vAICount += 1;
                if (LastTrack < 0)
                {
                    vAICount = 1;
                    if (MyAIType == AIType.ComboSub)
                    {
                        LastTrack = Random.Range(4, 11);
                    }
                    else if (MyAIType == AIType.SinSub)
                    {
                        LastTrack = NowTemp + 2;
                        MyAIType = AIType.SinAdd;
                    }
                    else
                    {
                        if (Random.value > 0.5f)
                        {
                            MyAIType = AIType.Add;
                            LastTrack = Random.Range(0, 6);
                        }
                        else
                        {
                            MyAIType = AIType.Sub;
                            LastTrack = Random.Range(4, 11);
                        }
                    }
                }
                else if (vAICount >= AICount)
                {
                    vAICount = 0;
                    if (MyAIType != AIType.ComboSub)
                    {
                        if (MyAIType == AIType.SinSub)
                        {
                            MyAIType = AIType.SinAdd;
                        }
                        else if (Random.value > 0.5f)
                        {
                            MyAIType = AIType.Add;
                        }
                        else
                        {
                            MyAIType = AIType.Sub;
                        }
                    }
                }
                break;
            case (AIType.Row):
            case (AIType.Row2):
                LastTrack = RowId[vAICount];
                vAICount += 1;
                if (vAICount >= AICount)
                {
                    vAICount = 0;
                }
                break;
            case (AIType.RandomRow):
                LastTrack = RowId[Random.Range(0, RowId.Count)];
                break;
        }
        if (LastTrack == DragTrack)
        {
            if (LastTrack <= 5)
            {
                LastTrack += 4;
            }
            else
                LastTrack -= 4;
        }
        else if (LastTrack == DragTrack + 1)
        {
            LastTrack += 3;
        }
        else if (LastTrack == DragTrack + 2 || LastTrack == DragTrack + 3)
        {
            LastTrack += 2;
        }
        else if (LastTrack == DragTrack - 1)
        {
            LastTrack -= 3;
        }
        else if (LastTrack == DragTrack - 2 || LastTrack == DragTrack - 3)
        {
            LastTrack -= 2;
        }

        if (LastTrack > 10)
        {
            LastTrack -= 11;
        }
        else if (LastTrack < 0)
        {
            LastTrack += 11;
        }
        return LastTrack;
    }

    /// <summary>
    /// Converts a track column to world x as -100 + 20 * track (0 gives -100, 10 gives 100, 15
    /// gives 200) and records it as LastTrack, so the next chord note steps from here.
    /// </summary>
    private void AutoEdit_PosSet(Note N, int track)
    {
        LastTrack = track;
        float XPos = -100 + 20 * LastTrack;
        N.transform.position = new Vector3(XPos, N.transform.position.y, N.transform.position.z);
    }

    #endregion

    #region Language

    /// <summary>
    /// Loads the dialog data once, then appends the strings in a fixed order. LanguageDate indexes
    /// 0–3 come from group 1, 4–14 from group 6, 15–16 from group 0 and 17–18 from group 6, and the
    /// message boxes rely on this order.
    /// </summary>
    private void LanguageSet()
    {
        if (DialogDate.ProcessDates.Count == 0)
        {
            DialogDate.LoadAllDates();
        }
        LanguageDate.Add(DialogDate.GetProcessDates(1, 0));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 1));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 2));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 3));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 0));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 1));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 2));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 3));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 4));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 5));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 6));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 7));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 8));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 9));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 10));
        LanguageDate.Add(DialogDate.GetProcessDates(0, 38));
        LanguageDate.Add(DialogDate.GetProcessDates(0, 39));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 11));
        LanguageDate.Add(DialogDate.GetProcessDates(6, 12));
    }

    #endregion

    #region SaveAndLoad

    /// <summary>
    /// Opens the file browser in StreamingAssets/SongPattern with a name from song, chapter, stage
    /// and difficulty: SongID 7, chapter 1, stage 2, difficulty 3 gives SongPattern007_C1_S2_3.txt.
    /// </summary>
    private void ExportFile()
    {
        SEPlayOneShot(SE_Click);
        fileBrowser.DirPath = Application.streamingAssetsPath + "/SongPattern/";
        fileBrowser.DefaultSaveFileName = "SongPattern" + GameDate.SongID.ToString("000") + "_C" + GameDate.chapter + "_S" + GameDate.Stage + "_" + GameDate.Difficulty + ".txt";
        fileBrowser.OpenFileBrowser();
    }

    /// <summary>
    /// Both dialog results only re-open input; this class does nothing with the path or file name.
    /// </summary>
    private void fileDialogResultOK(string path, string filename)
    {
        MyProcess = Process.Edit;
    }

    private void fileDialogResultCancel(string path, string filename)
    {
        MyProcess = Process.Edit;
    }
    #endregion

    #endregion

    #endregion
}
