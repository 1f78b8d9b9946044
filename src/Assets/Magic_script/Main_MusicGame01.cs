/*
 * Runs one stage of the rhythm game: it configures the CreationNotes generator from GameDate
 * settings, loads the song per platform, plays an intro sequence, and each frame advances
 * PhaseTimer and reacts to GameDate.StageStatu to end the stage and load a result scene. Up to
 * three audio channels run together: AudioBG is the audible song, while in PreviewList mode
 * NoteAudioBG and Preview (or the native iOS players -1, 0 and 1) run alongside, and Preview
 * measures ReadyEndTime and QuietTime when no cached values exist. GameDate.ReadyEnd goes from 0
 * or 1 to 2 and then 3 as end timing is settled. Suite mode chains songs through NextSongPhase
 * instead of ending after one, and pause, resume, retry and quit are coroutines guarded by
 * UI_wait.
 */
#define RELEASE
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Component that sits in the gameplay scene; most public fields are assigned in the inspector,
/// while the private references are found at Awake, so Awake must run before any gameplay method.
/// </summary>
public class Main_MusicGame01 : MonoBehaviour
{
    /// <summary>
    /// Audible song source; its time is the clock used for time-mode fade-out, for queuing the
    /// closing notes and for result timing whenever the native iOS path is not in use.
    /// </summary>
    public AudioSource AudioBG;
    /// <summary>
    /// Second copy of the song, started only in PreviewList mode alongside AudioBG; its Spectrum
    /// component is reset between suite songs and disabled together with it by UnityAudioOff.
    /// </summary>
    public AudioSource NoteAudioBG;
    /// <summary>
    /// Copy of the song used to measure end timing; it is given a clip only when the song's cached
    /// ReadyEndTime or QuietTime is missing, and its SpectrumPreview supplies CalEndTime and
    /// QuietTime once playback stops.
    /// </summary>
    public AudioSource Preview;

    /// <summary>
    /// Native iOS counterparts of the three sources; Awake gives them player IDs -1, 0 and 1, which
    /// IOSFinishPlaying maps back when a native player reports it has finished.
    /// </summary>
    public IOSSpectrum IOSAudioBG;
    public IOSSpectrum IOSNoteAudioBG;
    public IOSSpectrum IOSPreviewBG;

    /// <summary>
    /// One-shot latches: the first marks that the preview has been measured and stopped, the second
    /// that the note audio has been stopped, the third that the main song's fade-out has started.
    /// They are cleared again only between suite songs.
    /// </summary>
    private bool TimeModeEnd1 = false;
    private bool TimeModeEnd2 = false;
    private bool TimeModeEnd3 = false;

    #region AI type select
    /// <summary>
    /// Seconds of unpaused play, added in Update; reset to 0 at retry and at each suite song start,
    /// and compared against ReadyEndTime, the song length and the 60-second LockModeAI steps.
    /// </summary>
    public float PhaseTimer;
    /// <summary>
    /// Generator that this class drives; nearly every setting on it is written from here.
    /// </summary>
    private CreationNotes StageCreationNotes;
    /// <summary>
    /// Number of AI switches done so far; GameAI fires again once Time.time reaches AICount times
    /// AICheckTime.
    /// </summary>
    private int AICount;
    #endregion

    #region Component Get
    public GameObject MainCamera;
    public GameObject RolePic;
    public GameObject CheckLine;
    private UICombo UI_Combo;
    public GameObject L_Border;
    public GameObject R_Border;
    #endregion

    /// <summary>
    /// Pool the AI type is drawn from; when left empty in the inspector, Start fills it with six
    /// default types.
    /// </summary>
    public CreationNotes.AIType[] AIMode;
    /// <summary>
    /// Optional pool of drag types; when empty, GameAI leaves the generator's drag type unchanged.
    /// </summary>
    public CreationNotes.DragType[] DragMode;

    /// <summary>
    /// Overwritten in Awake from GameDate; it is added to the Ready countdown before audio starts
    /// and to the current audio time when the closing notes are queued.
    /// </summary>
    private float NoteDelayTime = 2.5f;
    /// <summary>
    /// Song time at which the end sequence is keyed; end checks begin EndCalLength seconds earlier.
    /// </summary>
    private float ReadyEndTime;
    /// <summary>
    /// Time after which the song is considered silent; ToResult uses it to decide how long to keep
    /// the song playing before leaving.
    /// </summary>
    private float QuietTime;
    /// <summary>
    /// Margin added to the song length before GamePhase forces the end; 6.5 in suite mode, raised
    /// by 4.5 for Event stages, and set to 6.5 or 2 after a retry.
    /// </summary>
    private float PhaseTimerEarlyTime = 6.0f;

    private EndFX EndFX;

    public AudioClip EndSE1;
    public AudioClip EndSE2;
    public AudioClip FailSE;

    public GameObject UI_Ready;
    public Tool_iTweenSet UI_ReadyFrame;
    public AudioClip SE_Click;
    
    /// <summary>
    /// True while a pause or resume transition is running, so screen taps, the pause button and
    /// application pause are ignored until it finishes.
    /// </summary>
    private bool UI_wait = false;
    /// <summary>
    /// Width in seconds of the end window before ReadyEndTime, also passed as a count to
    /// ListAddEnemy when closing notes are added.
    /// </summary>
    private int EndCalLength = 10;

    /// <summary>
    /// Selects the native iOS players over Unity AudioSources; it applies only on iPhone, and the
    /// loaders rewrite it and copy it to the generator.
    /// </summary>
    public bool UseIOSMode = true;
    /// <summary>
    /// Flipped by a tap in the top-right area while paused; no other shown code reads it.
    /// </summary>
    private bool BugMessage = false;

    /// <summary>
    /// Seconds of Time.time between AI type changes in GameAI.
    /// </summary>
    public float AICheckTime = 15;

    #region LockModeAI設定
    /// <summary>
    /// Step counter for LockModeAI; step n is applied once PhaseTimer passes 60 times n seconds.
    /// </summary>
    private int LockModeAICount = 0;
    /// <summary>
    /// Lock tables built by LockModeAILvSet: rows are GameDate.SceneModeLv, columns are LockModeAI
    /// steps.
    /// </summary>
    private bool[,] LockModeAI_ComboLock;
    private float[,] LockModeAI_LockPosTime;
    private Note.LockMode[,] LockModeAI_LockMode;
    #endregion

    //音效已集中到SEPlayerSystem

    private void OnEnable()
    {
        // The gameplay scene always runs outside MIDI mode, so the flag is cleared before anything
        // else subscribes.
        GameDate.MidiMode = false;

        // Native iOS completion callbacks are routed to the IOSSpectrum that owns the player ID.
        IOSAudioPlayerManager.OnFinishPlaying += IOSFinishPlaying;

        // StageData raises these static events; every subscription here has a matching removal in
        // OnDisable so handlers do not outlive this scene object.
        StageData.ComboClear += ComboClear;
        StageData._ComboSet += ComboSet;
        // Hit sounds go straight to the SEPlayerSystem singleton rather than through this class.
        StageData.HitNoteSE += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE;
        StageData.HitNoteSE_Drag += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE_Drag;
        StageData.RetryEvent += RetryEvent;
    }

    /// <summary>
    /// Mirror of OnEnable; removing the same delegates stops the static events from calling into a
    /// destroyed scene.
    /// </summary>
    private void OnDisable()
    {
        IOSAudioPlayerManager.OnFinishPlaying -= IOSFinishPlaying;

        StageData.ComboClear -= ComboClear;
        StageData._ComboSet -= ComboSet;
        StageData.HitNoteSE -= UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE;
        StageData.HitNoteSE_Drag -= UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE_Drag;
        StageData.RetryEvent -= RetryEvent;
    }

    /// <summary>
    /// Pauses automatically when the app is sent to the background, but only during active play
    /// with no transition running and only when not already paused.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Pause is set before the coroutine starts so a second background event in the same frame
        // cannot start another pause.
        if (pauseStatus == true && GameDate.Pause == false && GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait)
        {
            GameDate.Pause = true;
            StartCoroutine(Pause());
        }
    }

    /// <summary>
    /// Order matters: FindObject must run before CreationNotes_LvSet, which writes to the
    /// generator, and NoteDelayTime must be known before CheckArea_Bnt2 is given it.
    /// </summary>
    private void Awake()
    {
        GameDate.NowScene = GameDate.SceneType.Game;

        // Finds UICombo, CreationNotes and EndFX in the scene; later code uses them without null
        // checks.
        FindObject();

        // The delay is taken for the Down move type, and CheckArea_Bnt2 receives the same value so
        // its timing matches.
        NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Down);
        FindObjectOfType<CheckArea_Bnt2>().NoteDelayTime = NoteDelayTime;

        // StageData statics are cleared before the singleton instance is initialised below.
        StageData.Reset();

        CreationNotes_LvSet();

        // The hit sound clips are loaded once and kept on GameDate; both slots get the same
        // resource.
        if (GameDate.SEClip1 == null)
        {
            GameDate.SEClip1 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
            GameDate.SEClip2 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
        }

        UnitySingletonG<SEPlayerSystem>.Instance.AudioClipSet(false);

        UnitySingletonG<StageData>.Instance.initial();

        UI_GameTop.Instance.TimePointReset();

        // These IDs are the strings IOSFinishPlaying switches on, and the suite loader addresses
        // players 0 and 1 the same way.
        IOSAudioBG.PlayerID = -1;
        IOSNoteAudioBG.PlayerID = 0;
        IOSPreviewBG.PlayerID = 1;

        // When native audio is off, the IOSSpectrum components are disabled so only Unity sources
        // drive the stage.
        if (!UseIOSMode)
        {
            IOSAudioOff();
        }
    }

    /// <summary>
    /// Looks up the scene's single combo UI, note generator and end-effect object; if one is
    /// missing, later calls on it fail.
    /// </summary>
    private void FindObject()
    {
        UI_Combo = FindObjectOfType<UICombo>();
        StageCreationNotes = FindObjectOfType<CreationNotes>(); //獲得CreationNotes腳本
        EndFX = FindObjectOfType<EndFX>();
    }

    /// <summary>
    /// Copies density settings to the generator. Each table has a row per GameDate.Stage and a
    /// column per GameDate.DensityLv; a stage past the last row falls back to row 0, and DensityLv
    /// is used without a range check, so it must be 0, 1 or 2.
    /// </summary>
    private void CreationNotes_LvSet()
    {
        #region note出現
        // Drag timing is fixed and does not depend on stage or density.
        StageCreationNotes.DragInterval = 0.083f;
        StageCreationNotes.DragNoteMaxInterval = 0.14f;

        // Example: Stage 1 with DensityLv 2 gives EventInterval 0.13; Stage 9 is past the last
        // row, so row 0 is used and gives 0.10.
        float[,] WestEventInterval = new float[6, 3] { //每首歌難度
            {0.20f, 0.15f, 0.10f},//城市
            {0.20f, 0.165f, 0.13f},//西部--------------->淺-20w-0.25f 深-25w-0.2f
            {0.20f, 0.165f, 0.13f},//校園----->淺-20w-0.25f 深-25w-27/110= 0.25f
            {0.20f, 0.165f, 0.13f},//草原--->using
            {0.20f, 0.15f, 0.10f},
            {0.20f, 0.15f, 0.10f}};
        // GetUpperBound(0) is 5 for six rows, so stages 0 to 5 use their own row.
        if (GameDate.Stage <= WestEventInterval.GetUpperBound(0))
        {
            StageCreationNotes.EventInterval = WestEventInterval[GameDate.Stage, GameDate.DensityLv];
        }
        else
        {
            StageCreationNotes.EventInterval = WestEventInterval[0, GameDate.DensityLv];
        }

        // Same lookup for DoubleInterval; row 2 holds 0.35 at every density.
        float[,] WestDoubleInterval = new float[6, 3] { //每首歌難度
            { 0.35f, 0.20f, 0.166f}, //城市
            { 0.35f, 0.20f, 0.166f}, //西部
            { 0.35f, 0.35f, 0.35f}, //校園
            { 0.35f, 0.20f, 0.166f},//草原
            { 0.35f, 0.20f, 0.166f},
            { 0.35f, 0.20f, 0.166f}};

        if (GameDate.Stage <= WestDoubleInterval.GetUpperBound(0))
        {
            StageCreationNotes.DoubleInterval = WestDoubleInterval[GameDate.Stage, GameDate.DensityLv];
        }
        else
        {
            StageCreationNotes.DoubleInterval = WestDoubleInterval[0, GameDate.DensityLv];
        }

        // DoubleAdjust uses the same row and column rules; for example Stage 4 at DensityLv 2
        // gives 0.5.
        float[,] DoubleAdjust = new float[6, 3] { //每首歌難度
            { 1.0f, 1.0f, 0.8f}, //城市
            { 1.0f, 1.0f, 0.8f}, //西部
            { 1f, 1f, 1f}, //校園
            { 1, 0.85f, 0.7f}, //草原
            { 0.90f, 0.7f, 0.5f},
            { 1f, 0.80f, 0.6f}};

        if (GameDate.Stage <= WestDoubleInterval.GetUpperBound(0))
        {
            StageCreationNotes.DoubleAdjust = DoubleAdjust[GameDate.Stage, GameDate.DensityLv];
        }
        else
        {
            StageCreationNotes.DoubleAdjust = DoubleAdjust[0, GameDate.DensityLv];
        }

        // Note kinds come from GameDate; GenerateSet rewrites these flags for each suite song
        // before calling this method again.
        StageCreationNotes.UseDragNote = GameDate.UseSlideNote;
        StageCreationNotes.UseArrowNote = GameDate.UseArrowNote;
        StageCreationNotes.UseDoubleNote = GameDate.UseDoubleNote;
        StageCreationNotes.UseHoldNote = GameDate.UseHoldNote;

        // Hold behaviour on drags follows the slide-note setting.
        StageCreationNotes.HoldStatus_DragClose = GameDate.UseSlideNote;
        #endregion

        // Difficulty maps to ArrowNoteLv: 0 to 2 and any unknown value give 1, 3 gives 2, and 4
        // and 5 give 4.
        switch (GameDate.Difficulty)
        {
            case 0://easy
            case 1://normal
            case 2://hard
            default:
                GameDate.ArrowNoteLv = 1;
                break;
            case 3://drrem
                GameDate.ArrowNoteLv = 2;
                break;
            case 4://ex1
                GameDate.ArrowNoteLv = 4;
                break;
            case 5://ex2
                GameDate.ArrowNoteLv = 4;
                break;
        }
    }

    #region List
    /// <summary>
    /// Start runs after every Awake, so PauseOption.Instance and the generator settings exist when
    /// the buttons are wired and creation starts.
    /// </summary>
    private void Start()
    {
        // Buttons subscribe without ever unsubscribing in the shown code; each handler starts a
        // coroutine on this object.
        PauseOption.Instance.Bnt_Resume.OnBntMouseDown += OnBntMouseDown_Resume;
        PauseOption.Instance.Bnt_Retry.OnBntMouseDown += OnBntMouseDown_Retry;
        PauseOption.Instance.Bnt_Quit.OnBntMouseDown += OnBntMouseDown_Quit;

        // The default pool is used only when the inspector array is empty.
        if (AIMode.Length == 0)
        {
            AIMode = new CreationNotes.AIType[6];
            AIMode[0] = CreationNotes.AIType.Add;
            AIMode[1] = CreationNotes.AIType.Random_3Line;
            AIMode[2] = CreationNotes.AIType.Min;
            AIMode[3] = CreationNotes.AIType.Random_5Row;
            AIMode[4] = CreationNotes.AIType.Sin1;
            AIMode[5] = CreationNotes.AIType.Sin2;

        }

        // The lock tables must exist before Update calls LockModeAI.
        if (StageCreationNotes.UseLockPos)
        {
            LockModeAILvSet();
        }

        // Normal stages choose creation mode and load audio immediately; suite mode prepares the
        // first suite song and loads it with the suite loaders.
        if (GameDate.stageType != GameDate.StageType.SuiteMode)
        {
            UI_GameTop.Instance.TimeIconSet();

            StageCreationNotes.CreationModeCheck();

            AudioInitial();
        }
        else
        {
            StageCreationNotes.CreationModeCheck_SuiteMode(true);

            AudioInitial_SuiteMode();
        }

    }

    /// <summary>
    /// Handles the pause tap, the preview measurement and, while unpaused, the timer and the
    /// per-mode phase logic.
    /// </summary>
    private void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            // A tap counts as the pause area when it lies in the top sixth of the screen; on a
            // 1920-pixel-high screen that is y above 1600.
            if (Input.mousePosition.y > (Screen.height * 5) / 6 && GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait)//按下暫停
            {
                if (GameDate.Pause == false)
                {
                    StartCoroutine(Pause());
                }
                else
                {
                    // While paused, a tap in the right third of the top strip toggles BugMessage
                    // instead of resuming.
                    if (Input.mousePosition.x > (Screen.width * 2) / 3)
                    {
                        BugMessage = !BugMessage;
                    }
                    else
                    {
                        StartCoroutine(Resume());
                    }
                }
            }
        }



        #region 預覽模式判斷
        // Preview measurement runs every frame in PreviewList mode, outside the pause check, so it
        // continues while paused.
        switch (StageCreationNotes.creationMode)
        {
            case CreationNotes.CreationMode.PreviewList:
                GamePhase_Advance();
                break;
            case CreationNotes.CreationMode.List:
                break;
        }
        #endregion

        #region 依遊戲階段執行

        // Everything below is frozen while paused, including PhaseTimer, so end checks and lock
        // steps wait too.
        if (GameDate.Pause == false)
            {
            #region 生成計時計數
            // PhaseTimer counts unpaused gameplay seconds for the end and lock checks.
            PhaseTimer = PhaseTimer + Time.deltaTime;//PhaseTimer 生成結束判定啟動計數器
            #endregion

            // PreviewList mode also drives the random AI; List mode only applies lock settings and
            // checks the end.
            switch (StageCreationNotes.creationMode)
            {
                case CreationNotes.CreationMode.PreviewList:
                    GameAI();
                    if (StageCreationNotes.UseLockPos)
                    {
                        LockModeAI();
                    }
                    GamePhase();
                    break;
                case CreationNotes.CreationMode.List:
                    if (StageCreationNotes.UseLockPos)
                    {
                        LockModeAI();
                    }
                    GamePhase_List();
                    break;
            }
        }
        #endregion

    }

    /// <summary>
    /// Switches the generator to a random AI type every AICheckTime seconds of Time.time, which
    /// counts from application start. With AICheckTime 15, the first call fires at once and later
    /// ones at 15, 30 and so on; if Time.time is already past several steps, it fires on successive
    /// frames until AICount catches up.
    /// </summary>
    private void GameAI()
    {
        if (Time.time >= AICount * AICheckTime)//AI
        {
            AICount++;
            // Random.Range with integers excludes the upper bound, so any index of DragMode can be
            // picked.
            if (DragMode.Length > 0)
                StageCreationNotes.MyDragType = DragMode[Random.Range(0, DragMode.Length)];

            // AIMode must not be empty here; Start refills it only when it was empty at start.
            int i = Random.Range(0, AIMode.Length);
            // The three Sin variants all become plain Sin with a random SinCount of 1 to 4; any
            // other type is used as drawn.
            switch (AIMode[i])
            {
                case CreationNotes.AIType.Sin:
                case CreationNotes.AIType.Sin_Add:
                case CreationNotes.AIType.Sin_Min:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Sin;
                    StageCreationNotes.SinCount = Random.Range(1, 5);
                    break;
                default:
                    StageCreationNotes.MyAIType = AIMode[i];
                    break;
            }
        }
    }

    //--------------------LockModeAI設定區
    private void LockModeAILvSet()
    {
        // Rows are GameDate.SceneModeLv 0 to 4 and columns are LockModeAI steps 0 to 5, so
        // SceneModeLv must stay within 0 to 4.
        LockModeAI_ComboLock = new bool[5, 6] {  //LockModeAI諧鎖點組合
            {false, false, true, true, false, true},//城市
            {false, true, false, true, true, false},//西部--------------->淺-20w-0.25f 深-25w-0.2f
            {false, false, true, true, true, true},//校園----->淺-20w-0.25f 深-25w-27/110= 0.25f
            {false, true, true, true, false, true},//草原--->using
            {true, true, true, true, true, false}};

        // Lock position times for the same row and step layout, in the units the generator's
        // LockPosTime expects.
        LockModeAI_LockPosTime = new float[5, 6] {  //LockModeAI每首歌諧鎖點出現時間
            {15,10,10,10,10,10}, //城市
            {10,6,6,10,6,10}, //西部
            {10,10,6,10,6,10}, //校園
            {15,6,10,6,10,6},//草原
            {6,10,6,6,6,10}};

        // Line or Bezier lock mode per scene level and step.
        LockModeAI_LockMode = new Note.LockMode[5, 6] {  //鎖定模式
            {Note.LockMode.Line,Note.LockMode.Line,Note.LockMode.Line,Note.LockMode.Line,Note.LockMode.Line,Note.LockMode.Line}, //城市
            {Note.LockMode.Line,Note.LockMode.Line,Note.LockMode.Line,Note.LockMode.Line,Note.LockMode.Line,Note.LockMode.Line}, //西部
            {Note.LockMode.Line,Note.LockMode.Bezier,Note.LockMode.Line,Note.LockMode.Bezier,Note.LockMode.Line,Note.LockMode.Bezier}, //校園
            {Note.LockMode.Bezier,Note.LockMode.Line,Note.LockMode.Bezier,Note.LockMode.Line,Note.LockMode.Bezier,Note.LockMode.Line},//草原
            {Note.LockMode.Line,Note.LockMode.Bezier,Note.LockMode.Line,Note.LockMode.Bezier,Note.LockMode.Line,Note.LockMode.Bezier}};
    }
    /// <summary>
    /// Every 60 seconds of PhaseTimer, pushes the next combo lock, lock time and lock mode to the
    /// generator. Steps 0 to 3 use columns 0 to 3; after that, even steps use column 4 and odd
    /// steps column 5. Example: past 240 s step 4 uses column 4, past 300 s step 5 uses column 5,
    /// and past 360 s step 6 returns to column 4.
    /// </summary>
    private void LockModeAI()
    {
        // Step 0 needs PhaseTimer above 0, which is true on the first unpaused frame after a reset
        // because Update adds deltaTime first.
        if (PhaseTimer > 60 * LockModeAICount)//LockModeAI
        {
            switch (LockModeAICount)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    StageCreationNotes.ComboLockPos = LockModeAI_ComboLock[GameDate.SceneModeLv, LockModeAICount];
                    StageCreationNotes.LockPosTime = LockModeAI_LockPosTime[GameDate.SceneModeLv, LockModeAICount];
                    StageCreationNotes.LockMode = LockModeAI_LockMode[GameDate.SceneModeLv, LockModeAICount];
                    break;
                // From step 4 on, the table is not indexed by the step, so it can run for any song
                // length.
                default:
                    if (LockModeAICount % 2 == 0)
                    {
                        StageCreationNotes.ComboLockPos = LockModeAI_ComboLock[GameDate.SceneModeLv, 4];
                        StageCreationNotes.LockPosTime = LockModeAI_LockPosTime[GameDate.SceneModeLv, 4];
                        StageCreationNotes.LockMode = LockModeAI_LockMode[GameDate.SceneModeLv, 4];
                    }
                    else
                    {
                        StageCreationNotes.ComboLockPos = LockModeAI_ComboLock[GameDate.SceneModeLv, 5];
                        StageCreationNotes.LockPosTime = LockModeAI_LockPosTime[GameDate.SceneModeLv, 5];
                        StageCreationNotes.LockMode = LockModeAI_LockMode[GameDate.SceneModeLv, 5];
                    }
                    break;
            }
            // Incrementing after the apply makes each 60-second threshold fire exactly once.
            LockModeAICount++;
        }
    }

    /// <summary>
    /// PreviewList end logic: fades a time-mode song, opens an end window EndCalLength seconds
    /// before ReadyEndTime, settles ReadyEnd and possibly queues closing notes, turns clear or fail
    /// statuses into results, and updates the song time display.
    /// </summary>
    private void GamePhase()
    {
        #region 音樂開始判定
        // A time-mode song is cut at TimeModeLength but faded only once every note is resolved;
        // TimeModeEnd3 keeps the fade from restarting each frame.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            if (GameDate.TimeMode == true && IOSAudioBG.CurrentTime >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal)
            {
                StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0, 2.0f));
                TimeModeEnd3 = true;
            }

        }
        else
        {
            if (GameDate.TimeMode == true && AudioBG.time >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal)
            {
                iTween.AudioTo(AudioBG.gameObject, 0, 1, 2);
                TimeModeEnd3 = true;
            }
        }

        #endregion

        #region 生成階段判斷
        // With ReadyEndTime 180 and EndCalLength 10, these checks begin when PhaseTimer reaches
        // 170.
        if (PhaseTimer >= (ReadyEndTime - EndCalLength))//音樂結束判定->Note基準時間開始生成Note
        {
            switch (GameDate.StageStatu)
            {
                //遊玩中
                case GameDate.StageStatus.Playing:
                    // Hard end when PhaseTimer passes SongLength plus NoteDelayTime plus
                    // PhaseTimerEarlyTime plus 1, for example 200 + 2.5 + 6 + 1 = 209.5, and only
                    // once all notes have been resolved.
                    if (PhaseTimer >= (GameDate.SongLength + NoteDelayTime + PhaseTimerEarlyTime + 1))
                    {
                        // Outside suite mode it ends as a good clear; in suite mode it moves to
                        // the next song instead.
                        if (GameDate.AllHitNote == GameDate.NoteTotal)
                        {
                            Debug.Log(PhaseTimer + ":" + GameDate.SongLength);
                            Debug.Log("強制結束");
                            if (GameDate.stageType != GameDate.StageType.SuiteMode)
                            {
                                GameDate.StageStatu = GameDate.StageStatus.End;
                                EndFX.PlayEndFX();
                                StageData.OnGameEndEvent(1);
                                StartCoroutine(ToResult(-2));
                            }
                            else
                            {
                                StartCoroutine(NextSongPhase());
                            }
                        }
                    }
                    else if (GameDate.ReadyEnd == 1 || GameDate.ReadyEnd == 0)
                    {
                        GameDate.ReadyEnd = 2;
                    }
                    else if (GameDate.ReadyEnd == 2 && PhaseTimer >= ReadyEndTime)
                    {
                        // Example: ReadyEndTime 180 and EndCalLength 10 give a limit of 171; a
                        // last note at 170 adds the closing notes, one at 175 does not. NoteList
                        // must hold at least one entry.
                        if (GameDate.NoteList[GameDate.NoteList.Count - 1] <= (ReadyEndTime - EndCalLength + 1))
                        {
                            if (UseIOSMode && Application.platform == RuntimePlatform.IPhonePlayer)
                            {
                                StageCreationNotes.ListAddEnemy(2, EndCalLength, IOSAudioBG.CurrentTime + NoteDelayTime);
                            }
                            else
                            {
                                StageCreationNotes.ListAddEnemy(2, EndCalLength, AudioBG.time + NoteDelayTime);
                            }
                            Debug.Log("強制加游標");
                            GameDate.ReadyEnd = 3;
                        }
                        else
                        {
                            GameDate.ReadyEnd = 3;
                        }
                    }
                    break;
                //完全連擊
                case GameDate.StageStatus.FullComboClear:
                case GameDate.StageStatus.PerfectClear:
                    if (GameDate.stageType != GameDate.StageType.SuiteMode)
                    {
                        Debug.Log("FullComboEND");

                        // FullComboEndFX gets 0 for a full combo and 1 for a perfect clear.
                        if (GameDate.StageStatu == GameDate.StageStatus.FullComboClear)
                        {
                            EndFX.FullComboEndFX(0);
                        }
                        else
                        {
                            EndFX.FullComboEndFX(1);
                        }

                        GameDate.StageStatu = GameDate.StageStatus.End;
                        StageData.OnGameEndEvent(2);
                        StartCoroutine(ToResult(-3));
                    }
                    else
                    {
                        StartCoroutine(NextSongPhase());
                    }
                    break;
                //失敗
                case GameDate.StageStatus.Fail:
                    GameDate.StageStatu = GameDate.StageStatus.End;
                    Debug.Log("FailEND");

                    EndFX.FailEndFX();

                    StageData.OnGameEndEvent(0);
                    StartCoroutine(ToResult(-1));
                    break;
                //良
                case GameDate.StageStatus.GoodClear:
                    if (GameDate.stageType != GameDate.StageType.SuiteMode)
                    {
                        GameDate.StageStatu = GameDate.StageStatus.End;
                        Debug.Log("GoodEND");

                        EndFX.PlayEndFX();

                        StageData.OnGameEndEvent(1);
                        StartCoroutine(ToResult(-2));
                    }
                    else
                    {
                        StartCoroutine(NextSongPhase());
                    }
                    break;
            }
        }

        #endregion


        #region 更新顯示歌曲時間點
        // The song time display is updated only while the main song is actually playing.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            if (IOSAudioBG.Playing)
            {
                UI_GameTop.Instance.TimePointUpdate(false); //100202 Play 開始才顯示	
            }
        }
        else
        {
            if (AudioBG.clip != null && AudioBG.isPlaying == true)
            {
                UI_GameTop.Instance.TimePointUpdate(false); //100202 Play 開始才顯示	
            }
        }
        #endregion
    }

    /// <summary>
    /// List-mode counterpart of GamePhase: status cases are checked on every frame, not only inside
    /// the end window, and ReadyEnd jumps straight to 3 once the window is reached, so no closing
    /// notes are queued.
    /// </summary>
    private void GamePhase_List()
    {
        #region 音樂開始判定

        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            if (GameDate.TimeMode == true && IOSAudioBG.CurrentTime >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal)
            {
                StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0, 2.0f));
                TimeModeEnd3 = true;
            }

        }
        else
        {
            if (GameDate.TimeMode == true && AudioBG.time >= GameDate.TimeModeLength && !TimeModeEnd3 && GameDate.AllHitNote == GameDate.NoteTotal)
            {
                iTween.AudioTo(AudioBG.gameObject, 0, 1, 2);
                TimeModeEnd3 = true;
            }
        }

        #endregion

        #region 生成階段判斷
        // Fail, clear and suite transitions follow the same rules as in GamePhase.
        switch (GameDate.StageStatu)
        {
            //遊玩中
            case GameDate.StageStatus.Playing:
                // Once PhaseTimer reaches the window, ReadyEnd is forced to 3 a single time.
                if (PhaseTimer >= (ReadyEndTime - EndCalLength) && GameDate.ReadyEnd < 3)
                {
                    GameDate.ReadyEnd = 3;
                }
                break;
            //完全連擊
            case GameDate.StageStatus.FullComboClear:
            // This path also calls ComboEnd before switching to the result.
            case GameDate.StageStatus.PerfectClear:
                if (GameDate.stageType != GameDate.StageType.SuiteMode)
                {
                    Debug.Log("FullComboEND");

                    if (GameDate.StageStatu == GameDate.StageStatus.FullComboClear)
                    {
                        EndFX.FullComboEndFX(0);
                    }
                    else
                    {
                        EndFX.FullComboEndFX(1);
                    }
                    ComboEnd();
                    GameDate.StageStatu = GameDate.StageStatus.End;
                    StageData.OnGameEndEvent(2);
                    StartCoroutine(ToResult(-3));
                }
                else
                {
                    StartCoroutine(NextSongPhase());
                }
                break;
            //失敗
            case GameDate.StageStatus.Fail:
                GameDate.StageStatu = GameDate.StageStatus.End;
                Debug.Log("FailEND");

                EndFX.FailEndFX();

                StageData.OnGameEndEvent(0);
                StartCoroutine(ToResult(-1));
                break;
            //良
            case GameDate.StageStatus.GoodClear:
                if (GameDate.stageType != GameDate.StageType.SuiteMode)
                {
                    GameDate.StageStatu = GameDate.StageStatus.End;
                    Debug.Log("GoodEND");

                    EndFX.PlayEndFX();

                    StageData.OnGameEndEvent(1);
                    StartCoroutine(ToResult(-2));
                }
                else
                {
                    StartCoroutine(NextSongPhase());
                }
                break;
        }
        #endregion

        #region 更新顯示歌曲時間點
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            if (IOSAudioBG.Playing)
            {
                UI_GameTop.Instance.TimePointUpdate(false); //100202 Play 開始才顯示	
            }
        }
        else
        {
            if (AudioBG.clip != null && AudioBG.isPlaying == true)
            {
                UI_GameTop.Instance.TimePointUpdate(false); //100202 Play 開始才顯示	
            }
        }
        #endregion
    }

    /// <summary>
    /// Settles end timing in PreviewList mode by watching the preview and note players. When the
    /// preview finishes or passes its limit, ReadyEndTime comes from the preview's analysis, goes
    /// to the generator, and ReadyEnd becomes 1; the TimeModeEnd latches stop each player once. The
    /// branches are chained with else-if, so at most one event is handled per frame.
    /// </summary>
    private void GamePhase_Advance()
    {
        //試聽音時間判斷


        #region 切換至遊戲音樂

        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            //試聽音超過副歌區時
            if (GameDate.TimeMode == true)
            {
                // In time mode the note player is stopped at TimeModeLength; the preview is
                // measured and stopped on a later frame.
                if (IOSNoteAudioBG.CurrentTime >= GameDate.TimeModeLength && TimeModeEnd2 == false)
                {
                    TimeModeEnd2 = true;
                    IOSNoteAudioBG.Stop();
                }
                else if (IOSPreviewBG.CurrentTime >= GameDate.TimeModeLength && TimeModeEnd1 == false)
                {
                    // The latch is set first so measuring and stopping happen once.
                    TimeModeEnd1 = true;
                    ReadyEndTime = IOSPreviewBG.CalEndTime();
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    GameDate.ReadyEnd = 1;
                    IOSPreviewBG.Stop();
                }
            }
            else
            {
                // Preview finished on its own: after at least 20 s of PhaseTimer, with no end
                // timing yet, read the measured values.
                if ((IOSPreviewBG.Playing == false) && PhaseTimer > 20f && GameDate.ReadyEnd == 0)
                {
                    ReadyEndTime = IOSPreviewBG.CalEndTime();
                    QuietTime = IOSPreviewBG.QuietTime;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    GameDate.ReadyEnd = 1;
                    // Measured values are saved to the song entry only when its cached value is 0
                    // or below, so the first measurement is the one kept.
                    if (GameDate.UseBasicSong)
                    {
                        if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0)
                        {
                            GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
                        }
                        if (GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
                        {
                            GameDate.BasicSongDates[GameDate.SongID].QuietTime = IOSPreviewBG.QuietTime;
                        }
                    }
                    else
                    {
                        if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0)
                        {
                            GameDate.SongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
                        }
                        if (GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                        {
                            GameDate.SongDates[GameDate.SongID].QuietTime = IOSPreviewBG.QuietTime;
                        }
                    }
                }
                else if (IOSPreviewBG.CurrentTime >= GameDate.SongLength && TimeModeEnd1 == false)
                {
                    // The preview reached the song length without finishing; it is measured and
                    // stopped once.
                    TimeModeEnd1 = true;
                    ReadyEndTime = IOSPreviewBG.CalEndTime();
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    GameDate.ReadyEnd = 1;
                    IOSPreviewBG.Stop();
                }
                else if (IOSNoteAudioBG.CurrentTime >= GameDate.SongLength && TimeModeEnd2 == false)
                {
                    // The note player is stopped once it reaches the song length.
                    TimeModeEnd2 = true;
                    IOSNoteAudioBG.Stop();
                }
            }
        }
        else
        {
            //試聽音超過副歌區時
            if (GameDate.TimeMode == true)
            {
                // Unity-source branch with the same order: note audio cut first, then the preview
                // is measured on a later frame.
                if (NoteAudioBG.time >= GameDate.TimeModeLength && TimeModeEnd2 == false)
                {
                    TimeModeEnd2 = true;
                    NoteAudioBG.Stop();
                }
                else if (Preview.time >= GameDate.TimeModeLength && TimeModeEnd1 == false)
                {
                    // Measured ReadyEndTime is read from the SpectrumPreview on the Preview
                    // object.
                    TimeModeEnd1 = true;
                    ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    GameDate.ReadyEnd = 1;
                    Preview.Stop();
                }

            }
            else
            {
                // Same 20-second, ReadyEnd 0 guard as the native branch, with the analysis read
                // from SpectrumPreview.
                if (Preview.isPlaying == false && PhaseTimer > 20f && GameDate.ReadyEnd == 0)
                {
                    ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
                    QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    GameDate.ReadyEnd = 1;
                    if (GameDate.UseBasicSong)
                    {
                        // The cache is written only when SongID is a valid index into
                        // BasicSongDates.
                        if (GameDate.BasicSongDates.Count > GameDate.SongID && GameDate.SongID >= 0)
                        {
                            if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0)
                            {
                                GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
                            }
                            if (GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
                            {
                                GameDate.BasicSongDates[GameDate.SongID].QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
                            }
                        }
                    }
                    else
                    {
                        // Same bounds and positive-value rules for the user song list.
                        if (GameDate.SongDates.Count > GameDate.SongID && GameDate.SongID >= 0)
                        {
                            if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0)
                            {
                                GameDate.SongDates[GameDate.SongID].ReadyEndTime = ReadyEndTime;
                            }
                            if (GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                            {
                                GameDate.SongDates[GameDate.SongID].QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
                            }
                        }
                    }
                }
                else if (NoteAudioBG.time >= GameDate.SongLength && TimeModeEnd2 == false)
                {
                    TimeModeEnd2 = true;
                    NoteAudioBG.Stop();
                }
                else if (Preview.time >= GameDate.SongLength && TimeModeEnd1 == false)
                {
                    TimeModeEnd1 = true;
                    ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    GameDate.ReadyEnd = 1;
                    Preview.Stop();
                }
            }

        }
        #endregion
    }

    /// <summary>
    /// Applies the next suite song's settings, then after 0.3 s sets the status to ReadyStart.
    /// </summary>
    private IEnumerator SuiteStartSet() //生成不同難度的問題
    {
        UI_GameTop.Instance.SuiteStartSet();
        GenerateSet();
        yield return new WaitForSeconds(0.3f);
        GameDate.StageStatu = GameDate.StageStatus.ReadyStart;
    }

    /// <summary>
    /// Chooses note kinds from how many suite songs have been played: DensityLv is always 2, and
    /// double, slide and arrow notes switch on or off by bucket. Example: SongCount 8 falls in 7 to
    /// 10, so all three are on; SongCount 5 gives double notes only. UseHoldNote is left unchanged.
    /// </summary>
    private void GenerateSet()
    {
        // Buckets are tested in ascending order, so each count matches only the first bound it is
        // under; anything above 18 uses the last block.
        if (SuiteModeData.SongCount <= 1)//1
        {
            GameDate.DensityLv = 2;
            GameDate.UseDoubleNote = false;
            GameDate.UseSlideNote = true;
            GameDate.UseArrowNote = false;
        }
        else if (SuiteModeData.SongCount <= 4)//2~4
        {
            GameDate.DensityLv = 2;
            GameDate.UseDoubleNote = true;
            GameDate.UseSlideNote = true;
            GameDate.UseArrowNote = false;
        }
        else if (SuiteModeData.SongCount <= 6)//5~6
        {
            GameDate.DensityLv = 2;
            GameDate.UseDoubleNote = true;
            GameDate.UseSlideNote = false;
            GameDate.UseArrowNote = false;
        }
        else if (SuiteModeData.SongCount <= 10)//7~10
        {
            GameDate.DensityLv = 2;
            GameDate.UseDoubleNote = true;
            GameDate.UseSlideNote = true;
            GameDate.UseArrowNote = true;
        }
        else if (SuiteModeData.SongCount <= 12)//11~12
        {
            GameDate.DensityLv = 2;
            GameDate.UseDoubleNote = true;
            GameDate.UseSlideNote = false;
            GameDate.UseArrowNote = true;
        }
        else if (SuiteModeData.SongCount <= 14)//13~14
        {
            GameDate.DensityLv = 2;
            GameDate.UseDoubleNote = true;
            GameDate.UseSlideNote = true;
            GameDate.UseArrowNote = false;
        }
        else if (SuiteModeData.SongCount <= 18)//15~18
        {
            GameDate.DensityLv = 2;
            GameDate.UseDoubleNote = true;
            GameDate.UseSlideNote = true;
            GameDate.UseArrowNote = true;
        }
        else
        {
            GameDate.DensityLv = 2;
            GameDate.UseDoubleNote = true;
            GameDate.UseSlideNote = false;
            GameDate.UseArrowNote = true;
        }

        // The generator's intervals and note flags are rebuilt from the new GameDate values.
        CreationNotes_LvSet();
    }

    /// <summary>
    /// Runs when the suite start UI is dismissed: sets Ready, closes the suite UI and after 0.5 s
    /// starts the countdown for the current platform.
    /// </summary>
    private IEnumerator SuiteStartUIClose()
    {
        GameDate.StageStatu = GameDate.StageStatus.Ready;
        UI_GameTop.Instance.SuiteUIClose();
        yield return new WaitForSeconds(0.5f);

        // The choice depends only on the platform, not on UseIOSMode.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                StartCoroutine(SuiteMode_Start_IOS());
                break;
            default:
                StartCoroutine(SuiteMode_Start());
                break;
        }
    }

    /// <summary>
    /// Ends the current suite song and either loads the next one or shows the suite result. Setting
    /// End first means GamePhase matches no case on later frames, so this coroutine is not started
    /// again.
    /// </summary>
    private IEnumerator NextSongPhase()
    {
        GameDate.StageStatu = GameDate.StageStatus.End;
        UI_GameTop.Instance.TimePointOut();
        // The fade-out starts only if no fade has begun, using the native manager on iPhone and
        // iTween on the AudioSource elsewhere.
        if (Application.platform == RuntimePlatform.IPhonePlayer && !TimeModeEnd3)
        {
            StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0, 3f));
            TimeModeEnd3 = true;
        }
        else
        {
            if (!TimeModeEnd3)
            {
                iTween.AudioTo(AudioBG.gameObject,
                               0, 1, 3);
                TimeModeEnd3 = true;
            }
        }

        // NextSongCalculate runs before CheckEnd, so CheckEnd already sees the finished song
        // counted.
        SuiteModeData.NextSongCalculate();
        if (SuiteModeData.CheckEnd() == false)
        {
            // A short wait lets the fade play: 3 s in time mode, 2 s otherwise.
            if (GameDate.TimeMode)
            {
                yield return new WaitForSeconds(3);
            }
            else
            {
                yield return new WaitForSeconds(2);
            }

            // All players are stopped and their spectrum data reset so the next song starts clean;
            // on iPhone the native players are also closed.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                IOSAudioBG.Stop();
                IOSNoteAudioBG.Stop();
                IOSPreviewBG.Stop();
                IOSAudioPlayerManager._CloseAllAudioPlayer();
                IOSAudioBG.InitialData();
                IOSNoteAudioBG.InitialData();
                IOSPreviewBG.InitialData();
            }
            else
            {
                AudioBG.Stop();
                NoteAudioBG.Stop();
                Preview.Stop();
                NoteAudioBG.GetComponent<Spectrum>().InitialData();
                Preview.GetComponent<SpectrumPreview>().InitialData();
            }
            UI_GameTop.Instance.TimePointReset();
            // Counters and latches are reset here, but PhaseTimer is reset later in the suite
            // start coroutine.
            LockModeAICount = 0;
            AICount = 0;
            TimeModeEnd1 = false;
            TimeModeEnd2 = false;
            TimeModeEnd3 = false;
            yield return new WaitForSeconds(0.5f);
            // After 0.5 s, creation settings are prepared for the next song before its audio is
            // loaded.
            StageCreationNotes.CreationModeCheck_SuiteMode(true);

            AudioInitial_SuiteMode();
        }
        else
        {
            // Final suite rating: if every note was perfect, it plays the perfect clear effect; if
            // the max combo equals NoteTotal, the full combo effect; anything else is a good
            // clear. Both clear paths use result code -3.
            if (SuiteModeData.NoteTotal == SuiteModeData.Perfect_P + SuiteModeData.Perfect)
            {
                EndFX.FullComboEndFX(1);
                ComboEnd();
                StageData.OnGameEndEvent(2);
                StartCoroutine(ToResult(-3));
            }
            else if (SuiteModeData.NoteTotal == GameDate.MaxCombo)
            {
                // Full combo without all perfects uses effect index 0.
                EndFX.FullComboEndFX(0);
                ComboEnd();
                StageData.OnGameEndEvent(2);
                StartCoroutine(ToResult(-3));
            }
            else
            {
                EndFX.PlayEndFX();
                StageData.OnGameEndEvent(1);
                StartCoroutine(ToResult(-2));
            }
        }
    }



    /// <summary>
    /// Starts loading the current suite song; a missing file skips to the next song through
    /// GetNextSong.
    /// </summary>
    private void AudioInitial_SuiteMode()
    {
        AudioBG.volume = GameDate.BGVolume;
        // AudioName is taken from SongDates even though only AudioBG's volume is set here.
        GameDate.AudioName = GameDate.SongDates[GameDate.SongID].SongName;

        UI_GameTop.Instance.SongSet();

        // The Android case follows default in the source, but switch labels are matched exactly,
        // so Android still gets its own loader.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                // iOS songs live in persistent storage as Song plus a three-digit ID, so SongID 7
                // gives Song007.wav.
                if (File.Exists(Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav"))
                {
                    LoadAudio_SuiteMode_IOS();
                }
                else
                {
                    Debug.Log("音檔遺失");
                    GetNextSong();
                }
                break;
            case RuntimePlatform.WindowsPlayer:
            default:
                if (File.Exists(GameDate.SongDates[GameDate.SongID].SongPath))
                {
                    StartCoroutine(LoadAudio_SuiteMode_PC());
                }
                else
                {
                    Debug.Log("音檔遺失");
                    GetNextSong();
                }
                break;
            case RuntimePlatform.Android:
                if (File.Exists(GameDate.SongDates[GameDate.SongID].SongPath))
                {
                    StartCoroutine(LoadAudio_SuiteMode_Android());
                }
                else
                {
                    Debug.Log("音檔遺失");
                    GetNextSong();
                }
                break;
        }
    }

    /// <summary>
    /// Skips to the next suite song after a load failure. It calls AudioInitial_SuiteMode, which
    /// can call back here, so missing songs are skipped one after another until a file exists or
    /// the list ends with a good result.
    /// </summary>
    private void GetNextSong()
    {
        // NowId is advanced directly, without the NextSongCalculate bookkeeping used after a
        // finished song.
        SuiteModeData.NowId++;
        if (SuiteModeData.CheckEnd() == false)
        {
            StageCreationNotes.CreationModeCheck_SuiteMode(true);

            AudioInitial_SuiteMode();
        }
        else
        {
            // A suite that runs out of songs this way ends with the good-clear wait rules.
            StartCoroutine(ToResult(-2));//良								
        }
    }

    /// <summary>
    /// Loads a suite song on desktop through MP3Import into AudioBG, then sets up the other two
    /// sources and continues to UI_In_SuiteMode.
    /// </summary>
    private IEnumerator LoadAudio_SuiteMode_PC()
    {
        // loadOK only records that StartImport did not throw a UnityException; other exception
        // types are not caught.
        bool loadOK = false;

        // A fixed-update wait before and after the import gives MP3Import a step to work.
        yield return new WaitForFixedUpdate();
        Debug.Log("load_ID:" + GameDate.SongID);
        try
        {
            AudioBG.GetComponent<MP3Import>().StartImport(GameDate.SongDates[GameDate.SongID].SongPath);
            loadOK = true;
        }
        catch (UnityException)
        {
        }

        yield return new WaitForFixedUpdate();
        if (loadOK)
        {
            // Reads AudioBG.clip after the import, so it relies on MP3Import having assigned the
            // clip.
            GameDate.AudioBGClip = AudioBG.clip;
            GameDate.SongLength = AudioBG.clip.length;

            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                NoteAudioBG.clip = GameDate.AudioBGClip;

                // When both cached times are positive, no preview is needed and ReadyEnd starts at
                // 1; otherwise Preview gets the clip and ReadyEnd is 0 so GamePhase_Advance
                // measures it.
                if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                    GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                {
                    Preview.clip = GameDate.AudioBGClip;
                    GameDate.ReadyEnd = 0;
                }
                else
                {
                    GameDate.ReadyEnd = 1;
                    Preview.clip = null;
                }
            }
            else
            {
                NoteAudioBG.clip = null;
                Preview.clip = null;
            }


            // Desktop suite songs always play through Unity sources, and the generator is told the
            // same.
            UseIOSMode = false;
            StageCreationNotes.UseIOSMode = false;

            StageCreationNotes.DiffInit();//取得SuiteMode speed

            StartCoroutine(UI_In_SuiteMode());


        }
        else
        {
            // A failed import skips the song.
            GetNextSong();
        }
    }

    /// <summary>
    /// Sets up the native players for a suite song without yielding: the main player gets the song
    /// at BGVolume, player 0 gets a silent copy in PreviewList mode, and player 1 gets a silent
    /// copy only when the cached times are missing.
    /// </summary>
    private void LoadAudio_SuiteMode_IOS()
    {
        // Same file-name pattern as the existence check in AudioInitial_SuiteMode.
        string vSongPath = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav";
        IOSAudioPlayerManager._InputSongPath(vSongPath);
        IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);//(音量值)


        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            // The note player is muted; it runs only to drive its IOSSpectrum.
            IOSAudioPlayerManager._InputSongPath(vSongPath, 0);
            IOSAudioPlayerManager._SetVolume(0, 0);

            if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                    GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
            {
                IOSAudioPlayerManager._InputSongPath(vSongPath, 1);
                IOSAudioPlayerManager._SetVolume(0, 1);
                // Rate 2 is set on player 1, the preview player.
                IOSAudioPlayerManager._SetRate(2, 1);
            }
            else
            {
                // With cached times present, the preview player is never loaded and ReadyEnd
                // starts at 1.
                GameDate.ReadyEnd = 1;
            }
        }

        Debug.Log("UseIOSMode:true");
        // The native duration becomes SongLength before UI_In_SuiteMode_IOS checks it against the
        // suite limit.
        GameDate.SongLength = IOSAudioPlayerManager._duration();

        UseIOSMode = true;
        StageCreationNotes.UseIOSMode = UseIOSMode;

        StageCreationNotes.DiffInit();//取得SuiteMode speed

        StartCoroutine(UI_In_SuiteMode_IOS());
    }

    /// <summary>
    /// Loads the iOS suite song into Unity AudioSources with WWW instead of the native players,
    /// then continues like the desktop loader.
    /// </summary>
    private IEnumerator LoadAudio_SuiteMode_IOS2()
    {
        string vSongPath = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav";
        bool LoadingOK = false;

        // The persistent file is read through a file URL.
        WWW IOSwww = new WWW("file://" + vSongPath);
        yield return IOSwww;
        // An error, or zero bytes read, counts as a failure and leads to GetNextSong below.
        if (!string.IsNullOrEmpty(IOSwww.error) || IOSwww.bytesDownloaded <= 0)
        {

            Debug.Log(IOSwww.error);
            Debug.Log("音檔異常");
        }
        else if (IOSwww.GetAudioClip(false, true) != null)
        {
            LoadingOK = true;
            // Each GetAudioClip call (not 3D, streamed) gives a separate clip, so the three
            // sources can play independently.
            AudioClip audioclip = IOSwww.GetAudioClip(false, true);
            AudioBG.clip = audioclip;
            // Yielding the clip only waits one frame before the next source is set up.
            yield return audioclip;

            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                audioclip = IOSwww.GetAudioClip(false, true);
                NoteAudioBG.clip = audioclip;
                yield return audioclip;
                if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                    GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                {
                    audioclip = IOSwww.GetAudioClip(false, true);
                    Preview.clip = audioclip;
                    yield return audioclip;
                    GameDate.ReadyEnd = 0;
                }
                else
                {
                    GameDate.ReadyEnd = 1;
                    Preview.clip = null;
                }
            }
            else
            {
                NoteAudioBG.clip = null;
                Preview.clip = null;
            }


        }
        else
            Debug.Log("Loading error");

        // SongLength comes from the main clip, and Unity playback is selected for the rest of the
        // song.
        if (LoadingOK)
        {
            GameDate.SongLength = AudioBG.clip.length;

            UseIOSMode = false;
            StageCreationNotes.UseIOSMode = UseIOSMode;

            StageCreationNotes.DiffInit();//取得SuiteMode speed

            StartCoroutine(UI_In_SuiteMode());
        }
        else
        {
            GetNextSong();
        }
    }

    /// <summary>
    /// Android suite loader: reads the song file through WWW into up to three AudioSources,
    /// skipping to the next song on any failure.
    /// </summary>
    private IEnumerator LoadAudio_SuiteMode_Android()
    {
        string url_AudioBG = "file://" + GameDate.SongDates[GameDate.SongID].SongPath;
        WWW Androidwww = new WWW(url_AudioBG);
        yield return Androidwww;
        // yield break after GetNextSong keeps the tail of this coroutine from running for a song
        // that did not load.
        if (!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0)
        {
            Debug.Log(Androidwww.error);
            GetNextSong();
            yield break;
        }
        else if (Androidwww.GetAudioClip(false, true) != null)
        {
            // The main clip is stored on GameDate so other code can reuse it.
            AudioClip audioclip = Androidwww.GetAudioClip(false, true);
            AudioBG.clip = audioclip;
            yield return audioclip;
            GameDate.AudioBGClip = AudioBG.clip;
            GameDate.SongLength = AudioBG.clip.length;


            // Same preview rule as the other loaders: the preview gets a clip only when a cached
            // time is missing, and ReadyEnd starts at 0 or 1 to match.
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                audioclip = Androidwww.GetAudioClip(false, true);
                NoteAudioBG.clip = audioclip;
                yield return audioclip;
                if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                    GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                {
                    audioclip = Androidwww.GetAudioClip(false, true);
                    Preview.clip = audioclip;
                    yield return audioclip;
                    GameDate.ReadyEnd = 0;
                }
                else
                {
                    GameDate.ReadyEnd = 1;
                    Preview.clip = null;
                }
            }
            else
            {
                NoteAudioBG.clip = null;
                Preview.clip = null;
            }
        }
        else
        {
            Debug.Log("Loading error");
            GetNextSong();
            yield break;
        }

        // Android suite songs always use Unity sources.
        UseIOSMode = false;
        StageCreationNotes.UseIOSMode = false;

        StageCreationNotes.DiffInit();//取得SuiteMode speed

        StartCoroutine(UI_In_SuiteMode());
    }

    /// <summary>
    /// Prepares a loaded suite song: the first song also turns off native audio and sets up the UI;
    /// then the song length is checked against the suite limit, ReadyEndTime and QuietTime are set,
    /// the helper players start, and SuiteStartSet follows.
    /// </summary>
    private IEnumerator UI_In_SuiteMode()
    {
        // Only the first song of a suite sets up the UI; later songs reuse it.
        if (SuiteModeData.SongCount == 1)
        {
            IOSAudioOff();
            UIInitial();
        }

        //超過240秒
        if (GameDate.SongLength > SuiteModeData.MaxLength)
        {
            // A song longer than MaxLength plays in time mode and is cut at MaxLength. Example: a
            // 300 s song with MaxLength 240 gets SongLength 240 and ReadyEndTime 237.
            GameDate.TimeMode = true;
            UI_GameTop.Instance.TimeIconSet();
            GameDate.TimeModeLength = SuiteModeData.MaxLength;
            GameDate.SongLength = GameDate.TimeModeLength;
            // The clamp keeps ReadyEndTime at SongLength minus 3 when that is 45 or more.
            ReadyEndTime = Mathf.Clamp((GameDate.SongLength - 3), 45f, GameDate.SongLength - 3);
            StageCreationNotes.ReadyEndTime = ReadyEndTime;
            QuietTime = GameDate.SongLength;
        }
        else
        {
            // Without the limit, the full clip length is used again, undoing any cut from a
            // previous song.
            GameDate.SongLength = AudioBG.clip.length;
            GameDate.TimeMode = false;
            UI_GameTop.Instance.TimeIconSet();

            // PreviewList mode uses a placeholder until measurement finishes, or the cached
            // values.
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                //結束讀條
                if (GameDate.ReadyEnd == 0)
                {
                    // Placeholder end 3 s before the clip ends; GamePhase_Advance replaces it once
                    // the preview is measured.
                    ReadyEndTime = AudioBG.clip.length - 3;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    QuietTime = AudioBG.clip.length;
                }
                else if (GameDate.ReadyEnd == 1)
                {
                    // Cached values are clamped to between 45 s and the clip length; a cached 30
                    // on a 200 s clip becomes 45.
                    ReadyEndTime = Mathf.Clamp(GameDate.SongDates[GameDate.SongID].ReadyEndTime, 45f, AudioBG.clip.length);
                    QuietTime = Mathf.Clamp(GameDate.SongDates[GameDate.SongID].QuietTime, 45f, AudioBG.clip.length);
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                }
            }
            else
            {
                // List mode keys the end to the last listed note: a last note at 150 gives
                // ReadyEndTime 147 and QuietTime 151. The clamp raises anything under 45 to 45,
                // and NoteList must not be empty.
                ReadyEndTime = GameDate.NoteList[GameDate.NoteList.Count - 1] - 3;
                ReadyEndTime = Mathf.Clamp(ReadyEndTime, 45f, ReadyEndTime);
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.NoteList[GameDate.NoteList.Count - 1] + 1;
            }
        }

        // The preview plays only when measurement is still needed.
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList && GameDate.ReadyEnd == 0)
        {
            Preview.Play();
        }
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            NoteAudioBG.Play();
        }

        // Only the first suite song waits through the load page closing, matching the normal UI_In
        // timing.
        if (SuiteModeData.SongCount == 1)
        {
            yield return new WaitForSeconds(1.0f);
            UILoadPage.Instance.CloseLoadPage(1.3f);//100208 讀取畫面關閉
            yield return new WaitForSeconds(1.0f);
            yield return new WaitForSeconds(0.9f);
            UI_GameTop.Instance.Show(); //100208 遊戲主畫面顯示
        }
        // Later songs go straight to SuiteStartSet, which sets ReadyStart for the start UI.
        StartCoroutine(SuiteStartSet());


    }

    /// <summary>
    /// Countdown for a suite song on Unity audio: resets PhaseTimer, sets a 6.5 s early margin,
    /// starts the generator's timer below zero, and plays AudioBG after the 2 s Ready display plus
    /// NoteDelayTime.
    /// </summary>
    private IEnumerator SuiteMode_Start()
    {
        PhaseTimer = 0;
        AudioBG.volume = GameDate.BGVolume;
        PhaseTimerEarlyTime = 6.5f;
        // With NoteDelayTime 2.5 the generator starts at -9.0.
        StageCreationNotes.PhaseTimer = -(6.5f + NoteDelayTime);
        GameDate.Pause = false;
        StartCoroutine(ShowReady());
        // The Ready animation takes about 2 s, so this wait covers it before the extra
        // NoteDelayTime.
        yield return new WaitForSeconds(2);//含Ready顯示時間
        yield return new WaitForSeconds(NoteDelayTime);
        UI_GameTop.Instance.TimePointStart(0.0f);//顯示歌曲時間點
        // The status becomes Playing only after the audio starts, so the end checks cannot act
        // during the countdown.
        AudioBG.Play();
        GameDate.StageStatu = GameDate.StageStatus.Playing;
    }

    /// <summary>
    /// Native iOS version of UI_In_SuiteMode: it turns off the Unity sources, reads durations from
    /// the native manager and starts the native preview and note players.
    /// </summary>
    private IEnumerator UI_In_SuiteMode_IOS()
    {
        // Only the first suite song disables the Unity sources and sets up the UI.
        if (SuiteModeData.SongCount == 1)
        {
            UnityAudioOff();
            UIInitial();
        }


        //超過240秒
        if (GameDate.SongLength > SuiteModeData.MaxLength)
        {
            // Same time-mode cut as the Unity version, keyed to SuiteModeData.MaxLength.
            GameDate.TimeMode = true;
            UI_GameTop.Instance.TimeIconSet();
            GameDate.TimeModeLength = SuiteModeData.MaxLength;
            GameDate.SongLength = GameDate.TimeModeLength;
            ReadyEndTime = Mathf.Clamp((GameDate.SongLength - 3), 45f, GameDate.SongLength - 3);
            StageCreationNotes.ReadyEndTime = ReadyEndTime;
            QuietTime = GameDate.SongLength;
        }
        else
        {
            // The native duration becomes SongLength when the song is within the limit.
            GameDate.TimeMode = false;
            UI_GameTop.Instance.TimeIconSet();
            GameDate.SongLength = IOSAudioPlayerManager._duration();

            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                //結束讀條
                if (GameDate.ReadyEnd == 0)
                {
                    // Placeholder end 3 s before the native duration until the preview is
                    // measured.
                    ReadyEndTime = IOSAudioPlayerManager._duration() - 3;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    QuietTime = IOSAudioPlayerManager._duration();
                }
                else if (GameDate.ReadyEnd == 1)
                {
                    // Cached values are clamped to between 45 s and the native duration.
                    ReadyEndTime = Mathf.Clamp(GameDate.SongDates[GameDate.SongID].ReadyEndTime, 45, IOSAudioPlayerManager._duration());
                    QuietTime = Mathf.Clamp(GameDate.SongDates[GameDate.SongID].QuietTime, 45, IOSAudioPlayerManager._duration());
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                }
            }
            else
            {
                // List mode keys the end to the last note, at least 45 s, as in the Unity version.
                ReadyEndTime = GameDate.NoteList[GameDate.NoteList.Count - 1] - 3;
                ReadyEndTime = Mathf.Clamp(ReadyEndTime, 45f, ReadyEndTime);
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.NoteList[GameDate.NoteList.Count - 1] + 1;
            }
        }

        // The native preview plays only while ReadyEnd is 0.
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList && GameDate.ReadyEnd == 0)
        {
            IOSPreviewBG.Play();
        }
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            IOSNoteAudioBG.Play();
        }

        // The first song waits for the load page before showing the main UI.
        if (SuiteModeData.SongCount == 1)
        {
            yield return new WaitForSeconds(1.0f);
            UILoadPage.Instance.CloseLoadPage(1.3f);//100208 讀取畫面關閉
            yield return new WaitForSeconds(1.0f);
            yield return new WaitForSeconds(0.9f);
            UI_GameTop.Instance.Show(); //100208 遊戲主畫面顯示			
        }
        StartCoroutine(SuiteStartSet());


    }

    /// <summary>
    /// Native iOS countdown for a suite song; same timing as SuiteMode_Start, with volume and
    /// playback going through the native player.
    /// </summary>
    private IEnumerator SuiteMode_Start_IOS()
    {
        PhaseTimer = 0;
        IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);
        PhaseTimerEarlyTime = 6.5f;
        // The generator's timer starts at -(6.5 + NoteDelayTime), the same offset as the Unity
        // countdown.
        StageCreationNotes.PhaseTimer = -(6.5f + NoteDelayTime);
        GameDate.Pause = false;
        StartCoroutine(ShowReady());
        yield return new WaitForSeconds(2);//含Ready顯示時間
        yield return new WaitForSeconds(NoteDelayTime);
        UI_GameTop.Instance.TimePointStart(0.0f);//顯示歌曲時間點
        IOSAudioBG.Play();
        GameDate.StageStatu = GameDate.StageStatus.Playing;
    }

    /// <summary>
    /// Assigned to UI_GameTop.SuiteStartEvent in UIInitial; it runs when the player starts the
    /// suite song from the UI.
    /// </summary>
    private void OnSuiteStart()
    {
        StartCoroutine(SuiteStartUIClose());
    }

    #region SBG data initial
    /// <summary>
    /// Loads audio for a normal stage and continues to UI_In or UI_In_IOS. A preloaded
    /// GameDate.AudioBGClip is used when present; otherwise iOS loads the persistent file natively
    /// and Android reads GameDate.AudioPath. If no clip ends up on AudioBG, UI_In quits the stage.
    /// </summary>
    private void AudioInitial()
    {
        AudioBG.volume = GameDate.BGVolume;

        // Each branch sets UseIOSMode, tells the generator, and calls DiffInit before UI_In starts
        // its countdown.
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                // Built-in songs on iOS always use the preloaded Unity clip, never the native
                // players.
                if (GameDate.UseBasicSong)
                {
                    // With cached end timing, ReadyEndTime and QuietTime are set now, so UI_In
                    // does not overwrite them and the preview stays without a clip.
                    if (GameDate.AudioBGClip != null)
                    {
                        AudioBG.clip = GameDate.AudioBGClip;

                        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                        {
                            NoteAudioBG.clip = GameDate.AudioBGClip;
                            if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                                GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
                            {
                                Preview.clip = GameDate.AudioBGClip;
                            }
                            else
                            {
                                ReadyEndTime = GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime;
                                QuietTime = GameDate.BasicSongDates[GameDate.SongID].QuietTime;
                                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                                GameDate.ReadyEnd = 1;
                                Preview.clip = null;
                            }
                        }
                        else
                        {
                            NoteAudioBG.clip = null;
                            Preview.clip = null;
                        }

                    }
                    // If AudioBGClip was null, AudioBG keeps whatever clip it had, and UI_In
                    // checks for that.
                    UseIOSMode = false;
                    StageCreationNotes.UseIOSMode = UseIOSMode;
                    StageCreationNotes.DiffInit();//取得SuiteMode speed
                    StartCoroutine(UI_In());
                }
                else
                {
                    // A downloaded song is played natively only if its persistent file exists.
                    if (File.Exists(Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav"))
                    {
                        StartCoroutine(LoadAudio_IOS());
                    }
                    else
                    {
                        // Without the file, UI_In starts on Unity audio; if AudioBG has no clip,
                        // it quits the stage.
                        StartCoroutine(UI_In());
                        UseIOSMode = false;
                        StageCreationNotes.UseIOSMode = UseIOSMode;
                        StageCreationNotes.DiffInit();//取得SuiteMode speed
                        Debug.Log("UseIOSMode:false");
                    }
                }
                break;
            case RuntimePlatform.WindowsPlayer:
            default:
                // Desktop and other platforms rely only on the preloaded clip; the cache is read
                // from BasicSongDates or SongDates depending on the song source.
                if (GameDate.AudioBGClip != null)
                {
                    AudioBG.clip = GameDate.AudioBGClip;
                    if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                    {
                        NoteAudioBG.clip = GameDate.AudioBGClip;
                        if (GameDate.UseBasicSong)
                        {
                            if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                                GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
                            {
                                Preview.clip = GameDate.AudioBGClip;
                            }
                            else
                            {
                                ReadyEndTime = GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime;
                                QuietTime = GameDate.BasicSongDates[GameDate.SongID].QuietTime;
                                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                                GameDate.ReadyEnd = 1;
                                Preview.clip = null;
                            }
                        }
                        else
                        {
                            if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                                GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                            {
                                Preview.clip = GameDate.AudioBGClip;
                            }
                            else
                            {
                                ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
                                QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
                                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                                GameDate.ReadyEnd = 1;
                                Preview.clip = null;
                            }
                        }


                    }
                    else
                    {
                        NoteAudioBG.clip = null;
                        Preview.clip = null;
                    }

                }

                // Non-iOS platforms always use Unity sources.
                UseIOSMode = false;
                StageCreationNotes.UseIOSMode = false;
                StageCreationNotes.DiffInit();//取得SuiteMode speed

                StartCoroutine(UI_In());
                break;
            case RuntimePlatform.Android:
                // Android built-in songs use the preloaded clip, as on iOS.
                if (GameDate.UseBasicSong)
                {
                    if (GameDate.AudioBGClip != null)
                    {
                        AudioBG.clip = GameDate.AudioBGClip;

                        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                        {
                            NoteAudioBG.clip = GameDate.AudioBGClip;
                            if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                                GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
                            {
                                Preview.clip = GameDate.AudioBGClip;
                            }
                            else
                            {
                                ReadyEndTime = GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime;
                                QuietTime = GameDate.BasicSongDates[GameDate.SongID].QuietTime;
                                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                                GameDate.ReadyEnd = 1;
                                Preview.clip = null;
                            }
                        }
                        else
                        {
                            NoteAudioBG.clip = null;
                            Preview.clip = null;
                        }

                    }
                    UseIOSMode = false;
                    StageCreationNotes.UseIOSMode = false;
                    StageCreationNotes.DiffInit();//取得SuiteMode speed

                    StartCoroutine(UI_In());
                }
                else
                {
                    // Android user songs are read from GameDate.AudioPath.
                    if (File.Exists(GameDate.AudioPath))
                    {
                        StartCoroutine(LoadAudio_Android());
                    }
                    else
                    {
                        // A missing file still proceeds to UI_In, which quits when AudioBG has no
                        // clip.
                        UseIOSMode = false;
                        StageCreationNotes.UseIOSMode = false;
                        StageCreationNotes.DiffInit();//取得SuiteMode speed
                        StartCoroutine(UI_In());
                        Debug.Log("擋案不存在");

                    }
                }
                break;
        }
    }

    private IEnumerator LoadAudio_IOS()
    {
        // Same persistent-file naming as the other iOS loaders.
        string vSongPath = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav";

        // The native branch never yields, so in that case the coroutine runs to the end in the
        // same frame.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)//IOS播放器
        {
            if (!File.Exists(vSongPath))
            {
                // If the file has vanished, native mode is turned off, and UI_In then finds no
                // clip and quits.
                UseIOSMode = false;
                Debug.Log("UseIOSMode:false");
            }
            else
            {
                // Main native player loaded at BGVolume; players 0 and 1 follow in PreviewList
                // mode.
                IOSAudioPlayerManager._InputSongPath(vSongPath);
                IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);//(音量值)


                if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                {


                    // The note player is loaded muted.
                    IOSAudioPlayerManager._InputSongPath(vSongPath, 0);
                    IOSAudioPlayerManager._SetVolume(0, 0);

                    // The preview player is loaded only when a cached time is missing; otherwise
                    // the cached values are taken and ReadyEnd starts at 1.
                    if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                        GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                    {
                        IOSAudioPlayerManager._InputSongPath(vSongPath, 1);
                        IOSAudioPlayerManager._SetVolume(0, 1);
                        IOSAudioPlayerManager._SetRate(2, 1);
                    }
                    else
                    {
                        // Cached end timing is copied into the fields and the generator, so
                        // UI_In_IOS keeps it.
                        ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
                        QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
                        StageCreationNotes.ReadyEndTime = ReadyEndTime;
                        GameDate.ReadyEnd = 1;
                    }
                }
                Debug.Log("UseIOSMode:true");
            }
        }
        else
        {
            // Fallback path through WWW when native mode is off.
            Debug.Log("Usewww");
            // The file is read through a file URL.
            WWW IOSwww = new WWW("file://" + vSongPath);
            yield return IOSwww;
            if (!string.IsNullOrEmpty(IOSwww.error) || IOSwww.bytesDownloaded <= 0)
            {
                Debug.Log(IOSwww.error);
            }
            else if (IOSwww.GetAudioClip(false, true) != null)
            {
                AudioClip audioclip = IOSwww.GetAudioClip(false, true);
                AudioBG.clip = audioclip;
                yield return audioclip;

                if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                {
                    audioclip = IOSwww.GetAudioClip(false, true);
                    NoteAudioBG.clip = audioclip;
                    yield return audioclip;
                    if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                        GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                    {
                        audioclip = IOSwww.GetAudioClip(false, true);
                        Preview.clip = audioclip;
                        yield return audioclip;
                    }
                    else
                    {
                        ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
                        QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
                        StageCreationNotes.ReadyEndTime = ReadyEndTime;
                        GameDate.ReadyEnd = 1;
                        Preview.clip = null;
                    }

                }
                else
                {
                    NoteAudioBG.clip = null;
                    Preview.clip = null;
                }
            }
            else
                Debug.Log("Loading error");
        }
        // The generator is told which path was chosen before DiffInit runs.
        StageCreationNotes.UseIOSMode = UseIOSMode;
        StageCreationNotes.DiffInit();//取得SuiteMode speed


        // UI_In_IOS runs only when the native path is still active.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)//IOS播放器
            StartCoroutine(UI_In_IOS());
        else
            StartCoroutine(UI_In());
    }

    private IEnumerator LoadAudio_Android()
    {
        // The song path is read through a file URL.
        string url_AudioBG = "file://" + GameDate.AudioPath;
        WWW Androidwww = new WWW(url_AudioBG);
        yield return Androidwww;
        // An error, or zero bytes read, skips clip setup entirely.
        if (!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0)
        {
            Debug.Log(Androidwww.error);
        }
        else if (Androidwww.GetAudioClip(false, true) != null)
        {
            // The main clip goes to AudioBG and also becomes GameDate.AudioBGClip for later reuse.
            AudioClip audioclip = Androidwww.GetAudioClip(false, true);
            AudioBG.clip = audioclip;
            yield return audioclip;

            GameDate.AudioBGClip = Androidwww.GetAudioClip(false, true);
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                // A separate WWW request gives the note source its own clip.
                string url_AudioBG2 = "file://" + GameDate.AudioPath;
                WWW Androidwww2 = new WWW(url_AudioBG2);
                yield return Androidwww2;

                // A 0.2 s wait separates the second request from reading its clip.
                yield return new WaitForSeconds(0.2f);
                audioclip = Androidwww2.GetAudioClip(false, true);
                NoteAudioBG.clip = audioclip;
                yield return audioclip;
                // The preview gets a third request only when cached timing is missing; otherwise
                // cached values are taken and ReadyEnd starts at 1.
                if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 ||
                                    GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                {
                    string url_AudioBG3 = "file://" + GameDate.AudioPath;
                    WWW Androidwww3 = new WWW(url_AudioBG3);
                    yield return Androidwww3;
                    yield return new WaitForSeconds(0.2f);
                    audioclip = Androidwww3.GetAudioClip(false, true);
                    Preview.clip = audioclip;
                    yield return audioclip;
                }
                else
                {
                    ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
                    QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    GameDate.ReadyEnd = 1;
                    Preview.clip = null;
                }
                // A final 0.2 s wait follows the PreviewList setup.
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                NoteAudioBG.clip = null;
                Preview.clip = null;
            }
        }
        else
            Debug.Log("Loading error");

        // Android normal stages always use Unity sources.
        UseIOSMode = false;
        StageCreationNotes.UseIOSMode = false;
        StageCreationNotes.DiffInit();//取得SuiteMode speed

        StartCoroutine(UI_In());
    }
    #endregion

    /// <summary>
    /// Sets up the main gameplay UI: song name if known, pause callback, suite hooks, and hides
    /// Retry for Event and suite stages.
    /// </summary>
    private void UIInitial()
    {

        // SongSet is skipped when no song name has been set.
        if (GameDate.AudioName != null)
        {
            UI_GameTop.Instance.SongSet();
        }
        UI_GameTop.Instance.ShowInitialSet(); //100208 遊戲主畫面初始化設定
        // Assignment replaces any previous pause handler rather than adding one.
        UI_GameTop.Instance.PauseEvent = OnPauseEvent;


        // Only suite mode connects the start event that launches each song's countdown.
        if (GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            UI_GameTop.Instance.SuiteStartEvent = OnSuiteStart;
            UI_GameTop.Instance.SuiteInitSet(true);
        }
        else
        {
            UI_GameTop.Instance.SuiteInitSet(false);
        }


        // Event and suite stages cannot be retried from the pause menu.
        if (GameDate.stageType == GameDate.StageType.Event || GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            PauseOption.Instance.RetryClose();
        }
    }

    /// <summary>
    /// Normal-stage intro on Unity audio: quits when no clip loaded, sets up UI, settles SongLength
    /// and end timing, starts the helper players, waits for the load page, runs the Ready
    /// countdown, then plays AudioBG and sets Playing.
    /// </summary>
    private IEnumerator UI_In()//一般模式的UI_In
    {
        // A missing clip sends the player back through the quit path rather than starting a silent
        // stage.
        if (AudioBG.clip == null)
        {
            OnBntMouseDown_Quit(0, null);
            yield break;
        }
        // Native players are disabled so only Unity sources run.
        IOSAudioOff();

        UIInitial();

        // In PreviewList mode a cached end time set by the loader is kept; the placeholder is
        // written only while ReadyEnd is 0.
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            //結束讀條
            if (GameDate.ReadyEnd == 0)
            {
                Preview.Play();
            }

            //超過240秒
            if (GameDate.TimeMode == true)
            {
                // Time mode cuts the song at TimeModeLength, and ReadyEndTime is SongLength minus
                // 3.
                GameDate.SongLength = GameDate.TimeModeLength;
                ReadyEndTime = Mathf.Clamp((GameDate.SongLength - 3), 45f, (GameDate.SongLength - 3));
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.SongLength;
            }
            else
            {
                // Without time mode, SongLength is the full clip length.
                GameDate.SongLength = AudioBG.clip.length;
                // Placeholder end 3 s before the clip ends until the preview is measured.
                if (GameDate.ReadyEnd == 0)
                {
                    ReadyEndTime = Mathf.Clamp((GameDate.SongLength - 3), 45f, (GameDate.SongLength - 3));
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                }
            }
        }
        else
        {
            if (GameDate.TimeMode == true)
            {
                // List mode in time mode uses the cut length as well.
                GameDate.SongLength = GameDate.TimeModeLength;
                ReadyEndTime = Mathf.Clamp((GameDate.SongLength - 3), 45f, (GameDate.SongLength - 3));
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.SongLength;
            }
            else
            {
                GameDate.SongLength = AudioBG.clip.length;//初始化完才讀
                // List mode keys the end to the last note minus 3, at least 45, and QuietTime to
                // the last note plus 1.
                ReadyEndTime = GameDate.NoteList[GameDate.NoteList.Count - 1] - 3;
                ReadyEndTime = Mathf.Clamp(ReadyEndTime, 45f, ReadyEndTime);
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.NoteList[GameDate.NoteList.Count - 1] + 1;
            }

        }

        // Unpausing here lets Update start PhaseTimer during the intro; later end checks compare
        // it against the song length plus PhaseTimerEarlyTime.
        GameDate.Pause = false;

        // Event stages start the generator 4.5 s further below zero, matching the extra 4.5 s
        // challenge display below. Example with NoteDelayTime 2.5: -12.9 for Event, -8.4
        // otherwise.
        if (GameDate.stageType == GameDate.StageType.Event)
        {
            StageCreationNotes.PhaseTimer = -(10.4f + NoteDelayTime);
        }
        else
        {
            StageCreationNotes.PhaseTimer = -(5.9f + NoteDelayTime);
        }
        
        // The note copy starts now, before the intro waits, while AudioBG waits for the countdown.
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            NoteAudioBG.Play();
        }

        // Load page timing: 2 s, then a 1.3 s close with 1.9 s of waits before the main UI
        // appears.
        yield return new WaitForSeconds(2.0f);
        UILoadPage.Instance.CloseLoadPage(1.3f);//100208 讀取畫面關閉
        yield return new WaitForSeconds(1.0f);

        yield return new WaitForSeconds(0.9f);
        UI_GameTop.Instance.Show(); //100208 遊戲主畫面顯示

        // Only Event stages add a step here.
        switch (GameDate.stageType)
        {
            case GameDate.StageType.BasicMode:

                break;
            case GameDate.StageType.Event:
                UI_GameTop.Instance.ChallengeTargetShow(); //100208 遊戲主畫面顯示
                // The 4.5 s challenge display also extends the hard-end margin by the same 4.5 s.
                yield return new WaitForSeconds(4.5f);
                PhaseTimerEarlyTime = PhaseTimerEarlyTime + 4.5f;
                break;
            case GameDate.StageType.SuiteMode:

                break;
        }
        // The Ready animation takes about 2 s, then NoteDelayTime passes before the song starts.
        StartCoroutine(ShowReady());
        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(NoteDelayTime);
        UI_GameTop.Instance.TimePointStart(0.0f); //100202 顯示歌曲時間點
        // Playing is set after the song starts so end checks never act on a silent stage.
        AudioBG.Play();
        GameDate.StageStatu = GameDate.StageStatus.Playing;
    }

    /// <summary>
    /// Native iOS version of UI_In with the same timing; Unity sources are switched off and lengths
    /// come from the native duration.
    /// </summary>
    private IEnumerator UI_In_IOS()
    {

        // Unity sources and their spectrum components are disabled so only the native players run.
        UnityAudioOff();

        UIInitial();

        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            //結束讀條
            if (GameDate.ReadyEnd == 0)
            {
                IOSPreviewBG.Play();
            }

            //超過240秒
            if (GameDate.TimeMode == true)
            {
                GameDate.SongLength = GameDate.TimeModeLength;
                ReadyEndTime = Mathf.Clamp((GameDate.SongLength - 3), 45, (GameDate.SongLength - 3));
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.SongLength;
            }
            else
            {
                // The native duration replaces the clip length.
                GameDate.SongLength = IOSAudioPlayerManager._duration();
                if (GameDate.ReadyEnd == 0)
                {
                    ReadyEndTime = Mathf.Clamp((GameDate.SongLength - 3), 45, (GameDate.SongLength - 3));
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                }
            }
        }
        else
        {
            if (GameDate.TimeMode == true)
            {
                GameDate.SongLength = GameDate.TimeModeLength;
                ReadyEndTime = Mathf.Clamp((GameDate.SongLength - 3), 45, (GameDate.SongLength - 3));
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.SongLength;
            }
            else
            {
                GameDate.SongLength = IOSAudioPlayerManager._duration();//初始化完才讀
                ReadyEndTime = GameDate.NoteList[GameDate.NoteList.Count - 1] - 3;
                ReadyEndTime = Mathf.Clamp(ReadyEndTime, 45, ReadyEndTime);
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.NoteList[GameDate.NoteList.Count - 1] + 1;
            }

        }

        // Same generator offsets as UI_In: -(10.4 + NoteDelayTime) for Event, -(5.9 +
        // NoteDelayTime) otherwise.
        GameDate.Pause = false;
        if (GameDate.stageType == GameDate.StageType.Event)
        {
            StageCreationNotes.PhaseTimer = -(10.4f + NoteDelayTime);
        }
        else
        {
            StageCreationNotes.PhaseTimer = -(5.9f + NoteDelayTime);
        }
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            IOSNoteAudioBG.Play();
        }

        yield return new WaitForSeconds(2.0f);
        UILoadPage.Instance.CloseLoadPage(1.3f);//100208 讀取畫面關閉
        yield return new WaitForSeconds(1.0f);

        yield return new WaitForSeconds(0.9f);
        UI_GameTop.Instance.Show(); //100208 遊戲主畫面顯示

        switch (GameDate.stageType)
        {
            case GameDate.StageType.BasicMode:

                break;
            case GameDate.StageType.Event:
                UI_GameTop.Instance.ChallengeTargetShow(); //100208 遊戲主畫面顯示
                yield return new WaitForSeconds(4.5f);
                PhaseTimerEarlyTime = PhaseTimerEarlyTime + 4.5f;
                break;
            case GameDate.StageType.SuiteMode:

                break;
        }
        StartCoroutine(ShowReady());
        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(NoteDelayTime);
        UI_GameTop.Instance.TimePointStart(0.0f); //100202 顯示歌曲時間點
        IOSAudioBG.Play();
        GameDate.StageStatu = GameDate.StageStatus.Playing;
    }

    #region Button_Method

    /// <summary>
    /// Pauses play: raises the StageData pause event, freezes the borders, pauses the main song,
    /// opens the pause menu and stops note tweens, then blocks toggling for 0.7 s.
    /// </summary>
    private IEnumerator Pause()
    {
        // Only the main song is paused here; the note and preview players are left alone.
        UI_GameTop.Instance.PlayPause();
        GameDate.Pause = true;

        StageData.OnPauseEvent();
        BorderMove_Pause();

        // The native player is paused only on iPhone with native mode on.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
            IOSAudioBG.Pause();
        else
            AudioBG.Pause();


        // Note tweens are paused so notes on screen stay still while the game is paused.
        PauseOption.Instance.Show();
        NotenAnimationStop();
        // UI_wait stays true for 0.7 s so a second tap cannot resume at once.
        UI_wait = true;
        yield return new WaitForSeconds(0.7f);
        UI_wait = false;
    }
    /// <summary>
    /// Resumes after a countdown: closes the menu, waits 0.5 s, runs the Ready animation and after
    /// 2.2 s unpauses and restarts the song, borders and note tweens.
    /// </summary>
    private IEnumerator Resume()
    {
        // UI_wait is set first so a pause toggle cannot run during the countdown.
        UI_wait = true;
        UI_GameTop.Instance.PlayResume();
        PauseOption.Instance.Close();
        // Pause stays true through these waits, so PhaseTimer and the phase logic stay frozen.
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ShowReady());
        yield return new WaitForSeconds(2.2f);
        UI_wait = false;
        // Unpausing comes before the StageData resume event and audio restart, in the same frame.
        GameDate.Pause = false;

        StageData.OnResumeEvent();
        BorderMove_Resume();

        // The same player that Pause paused is restarted.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
            IOSAudioBG.Play();
        else
            AudioBG.Play();

        // Arrow note animations are restarted as well as the tweens.
        NotenAnimationPlay();
    }

    /// <summary>
    /// Restarts the current stage: stops and rewinds audio, fades to black, removes every active
    /// note, resets counters, GameDate and the generator, fades back, runs the Ready countdown and
    /// plays again.
    /// </summary>
    private IEnumerator Retry()
    {
        UI_GameTop.Instance.PlayResume();
        PauseOption.Instance.Close();
        UI_GameTop.Instance.TimePointOut();
        yield return new WaitForSeconds(0.6f);

        // Lock start effects are closed before the notes are removed.
        if (StageCreationNotes.UseLockPos)
        {
            StageCreationNotes.CloseAllLockStartFXClose();
        }
        // On the native path the main song is stopped; the note player is paused if playing or
        // rewound if not.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            IOSAudioBG.Stop();
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                // A note player that is still running is paused here and resumed after the
                // countdown.
                if (IOSNoteAudioBG.isPlaying())
                {
                    IOSNoteAudioBG.Pause();
                }
                else
                    IOSNoteAudioBG.CurrentTime = 0;
            }

        }
        else
        {
            // The Unity song is paused and rewound to 0; the note copy is paused only if it has
            // advanced.
            AudioBG.Pause();
            AudioBG.time = 0; //回到黎明
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                if (NoteAudioBG.time > 0)
                    NoteAudioBG.Pause();
        }

        // The black fade hides the note removal and reset below.
        UILoadPage.Instance.BlackPageFadeIn(0.5f);//100208 讀取畫面關閉

        yield return new WaitForSeconds(0.6f);



        // Always removes the first entry, so it relies on each DelNote call removing that note
        // from ActiveNoteList; if it did not, this loop would never end.
        while (UnitySingletonG<StageData>.Instance.ActiveNoteList.Count > 0)
        {
            UnitySingletonG<StageData>.Instance.ActiveNoteList[0].DelNote(-1);
        }
        // Counters restart from zero so AI and lock steps repeat from the start of the song.
        LockModeAICount = 0;
        PhaseTimer = 0;
        AICount = 0;

        // StageRetry returns GameDate to its ready status, and _Reset restores the generator's
        // creation settings.
        GameDate.StageRetry();//GameDate.GameStatus 設定回 ready
        StageCreationNotes._Reset();//回復生成設定

        // Borders restart through their own Rest coroutines.
        BorderMove_Retry();

        UILoadPage.Instance.BlackPageFadeOut(0.5f);//100210 讀取畫面開啟
        // Other listeners are told about the retry; this class's own RetryEvent handler resets
        // StageData.
        StageData.OnRetryEvent();
        yield return new WaitForSeconds(1.0f);

        UI_GameTop.Instance.TimePointReset(); //100202 顯示歌曲時間點
        GameDate.Pause = false;

        // Event stages show the challenge again and restore PhaseTimerEarlyTime to 6.5; other
        // stages drop it to 2.
        switch (GameDate.stageType)
        {
            case GameDate.StageType.Event:
                UI_GameTop.Instance.ChallengeTargetShow(); //100208 遊戲主畫面顯示
                yield return new WaitForSeconds(4.5f);
                // Event stages wait 4.5 s for the challenge display before the countdown.
                PhaseTimerEarlyTime = 6.5f;//縮回來
                break;
            case GameDate.StageType.BasicMode:
            case GameDate.StageType.SuiteMode:
            default:
                // Basic and suite stages go straight to the countdown with a 2 s margin.
                PhaseTimerEarlyTime = 2f;
                break;
        }
        StartCoroutine(ShowReady());
        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(NoteDelayTime);

        // The note copy resumes only if it had advanced; the main song then starts from its
        // rewound position.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                if (IOSNoteAudioBG.CurrentTime > 0)
                    IOSNoteAudioBG.Play();
            IOSAudioBG.Play();

        }
        else
        {
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                if (NoteAudioBG.time > 0)
                    NoteAudioBG.Play();
            AudioBG.Play();
        }

        // Playing is set last so end checks resume only once audio is running again.
        GameDate.StageStatu = GameDate.StageStatus.Playing;
    }

    /// <summary>
    /// Leaves to song selection: stops the generator and lock effects, fades audio over 1 s while
    /// the load page appears, resets the stage and closes native players before loading the scene.
    /// </summary>
    private IEnumerator ToSelectSongs()
    {
        // Disabling the generator stops note creation during the fade.
        StageCreationNotes.enabled = false;
        if (StageCreationNotes.UseLockPos)
        {
            StageCreationNotes.CloseAllLockStartFXClose();
        }
        PauseOption.Instance.Close();
        // The fade-out uses the native manager on iPhone with native mode on, and iTween on
        // AudioBG otherwise.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
            StartCoroutine(IOSAudioPlayerManager.VolumeTo(0.0f, 1.0f));
        else
            iTween.AudioTo(AudioBG.gameObject, 0, 1, 1);
        UILoadPage.Instance.ShowLoadPage(1.0f);//100208 讀取畫面關閉
        UI_GameTop.Instance.Close(); //100208 遊戲主畫面關閉
        yield return new WaitForSeconds(1.0f);
        // StageReset runs after the fade and before the scene change.
        GameDate.StageReset();
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            IOSAudioPlayerManager._CloseAllAudioPlayer();
        }

        // Loads the SelectSong scene by name.
        SceneManager.LoadScene("SelectSong");
    }

    /// <summary>
    /// Same exit sequence as ToSelectSongs, used for Event and suite stages, but it hands off to
    /// GameDate.ToChapter instead of loading a scene here.
    /// </summary>
    private IEnumerator ToChapter()
    {
        StageCreationNotes.enabled = false;
        if (StageCreationNotes.UseLockPos)
        {
            StageCreationNotes.CloseAllLockStartFXClose();
        }
        PauseOption.Instance.Close();
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
            StartCoroutine(IOSAudioPlayerManager.VolumeTo(0.0f, 1.0f));
        else
            iTween.AudioTo(AudioBG.gameObject, 0, 1, 1);
        UILoadPage.Instance.ShowLoadPage(1.0f);//100208 讀取畫面關閉
        UI_GameTop.Instance.Close(); //100208 遊戲主畫面關閉
        yield return new WaitForSeconds(1.0f);
        GameDate.StageReset();
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            IOSAudioPlayerManager._CloseAllAudioPlayer();
        }
        // The scene change is left to GameDate.
        GameDate.ToChapter();
    }
    /// <summary>
    /// Plays end sounds, keeps the song running for a computed time, fades to black and loads the
    /// result scene. Negative WaitTime values select a rule: -3 full combo, -2 good, -1 fail; any
    /// other value is a wait in seconds clamped to 0 to 10.
    /// </summary>
    private IEnumerator ToResult(float WaitTime)
    {
        UI_GameTop.Instance.TimePointOut(); //隱藏歌曲時間點
        // The generator stops at once so no notes appear during the ending.
        StageCreationNotes.enabled = false;
        Debug.Log("NoteTotal-end" + GameDate.NoteTotal);
        if (StageCreationNotes.UseLockPos)
        {
            StageCreationNotes.CloseAllLockStartFXClose();
        }

        // AudioTime is the current song position, or the full duration if the song has already
        // stopped; TimeMax is the full duration.
        float AudioTime;
        float TimeMax;
        // The native player's position and duration are used when it is the one playing.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            if (IOSAudioBG.isPlaying())
                AudioTime = IOSAudioBG.CurrentTime;
            else
                AudioTime = IOSAudioPlayerManager._duration();

            TimeMax = IOSAudioPlayerManager._duration();
        }
        else
        {
            if (AudioBG.isPlaying)
                AudioTime = AudioBG.time;
            else
                AudioTime = AudioBG.clip.length;

            TimeMax = AudioBG.clip.length;
        }

        // Full combo plays two end sounds 1 s apart, then waits until one second past QuietTime,
        // limited to 2 to 7 s.
        if (WaitTime == -3)//完全連擊
        {
            GetComponent<AudioSource>().PlayOneShot(EndSE1);
            yield return new WaitForSeconds(1);
            GetComponent<AudioSource>().PlayOneShot(EndSE2);

            // Example: QuietTime 185, AudioTime 180 and TimeMax 200 give 186 minus 180, which is 6
            // s.
            WaitTime = Mathf.Clamp(QuietTime + 1, 0, TimeMax) - AudioTime;
            WaitTime = Mathf.Clamp(WaitTime, 2f, 7f);
        }
        else if (WaitTime == -2)//良
        {
            // A good clear waits until QuietTime, limited to 1 to 7 s; with QuietTime 185 and
            // AudioTime 180 that is 5 s.
            WaitTime = Mathf.Clamp(QuietTime, 0, TimeMax) - AudioTime;
            WaitTime = Mathf.Clamp(WaitTime, 1f, 7f);
        }
        else if (WaitTime == -1)//失敗
        {
            GetComponent<AudioSource>().PlayOneShot(FailSE);
            // A fail waits toward QuietTime but only 1.5 to 3 s.
            WaitTime = Mathf.Clamp(QuietTime, 0, TimeMax) - AudioTime;
            WaitTime = Mathf.Clamp(WaitTime, 1.5f, 3f);
        }
        else
        {
            // A direct wait is limited to 0 to 10 s.
            WaitTime = Mathf.Clamp(WaitTime, 0, 10f);
        }

        // Time mode always waits at least 2 s, with no upper limit added.
        if (GameDate.TimeMode)
        {
            WaitTime = Mathf.Clamp(WaitTime, 2, WaitTime);
        }


        // The fade lasts WaitTime plus 1 s, so it ends about when the black fade below finishes.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
            StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0, WaitTime + 1));
        else
            iTween.AudioTo(AudioBG.gameObject, 0, 1, WaitTime + 1);
        // The song keeps playing, fading, for WaitTime.
        yield return new WaitForSeconds(WaitTime);

        UILoadPage.Instance.BlackPageFadeIn(1.0f);//100208 讀取畫面關閉
        UI_GameTop.Instance.Close(); //100208 遊戲主畫面關閉
        yield return new WaitForSeconds(1.0f);
        Debug.Log("NotePowerList:" + GameDate.NotePowerList.Count);
        Debug.Log("NoteList:" + GameDate.NoteList.Count);
        Debug.Log("NoteTotal:" + GameDate.NoteTotal);
        // The native players are stopped and closed before the scene changes.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
        {
            IOSAudioPlayerManager._Stop();
            IOSAudioPlayerManager._CloseAllAudioPlayer();
        }
        // Suite stages go to Result2, all others to Result.
        if (GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            SceneManager.LoadScene("Result2");
        }
        else
        {
            SceneManager.LoadScene("Result");
        }

    }

    #endregion

    #region UI顯示

    /// <summary>
    /// Shows the Ready banner for 1.5 s, fades it and shrinks it to a thin bar, fades the frame,
    /// and hides it after about 1.95 s in all; callers wait 2 s or more after starting it.
    /// </summary>
    private IEnumerator ShowReady()
    {
        UI_Ready.SetActive(true);
        // The banner stays fully visible for 1.5 s.
        yield return new WaitForSeconds(1.5f);
        UI_Ready.GetComponent<Tool_iTweenSet>().ColorSet(
                Tool_iTweenSet.Style.To,
                new Color(1, 1, 1, 0),
                new Color(0.5f, 0.5f, 0.5f, 0.5f),
                0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);
        yield return new WaitForSeconds(0.15f);
        // The scale tween starts 0.15 s after the colour fade.
        UI_Ready.GetComponent<Tool_iTweenSet>().ScaleSet(
                Tool_iTweenSet.Style.To,
                new Vector3(2.5f, 0.2f, 1),
                Vector3.one,
                0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);
        // The frame fades to transparent over 0.2 s at the same time.
        UI_ReadyFrame.ColorTo(new Color(0.04f, 0.04f, 0.04f, 0), 0.2f);
        yield return new WaitForSeconds(0.3f);
        // Hiding the banner ends the sequence, so it can be shown again later.
        UI_Ready.SetActive(false);

    }

    #endregion

    #region Event
    /// <summary>
    /// Pause button callback from UI_GameTop; it uses the same guards as the screen tap and toggles
    /// between pause and resume.
    /// </summary>
    private void OnPauseEvent()
    {
        if (GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait)
        {
            if (GameDate.Pause == false)
            {
                StartCoroutine(Pause());
            }
            else
            {
                StartCoroutine(Resume());
            }
        }
    }

    /// <summary>
    /// Pause menu Resume button; it runs the same countdown as a tap resume.
    /// </summary>
    private void OnBntMouseDown_Resume(int index, GameObject bnt)
    {
        StartCoroutine(Resume());
    }
    /// <summary>
    /// Pause menu Retry button; UIInitial hides it for Event and suite stages.
    /// </summary>
    private void OnBntMouseDown_Retry(int index, GameObject bnt)
    {
        StartCoroutine(Retry());
    }
    /// <summary>
    /// Quit from the pause menu or from UI_In when no clip loaded. Setting End first keeps the
    /// phase logic from starting a result while the exit runs.
    /// </summary>
    private void OnBntMouseDown_Quit(int index, GameObject bnt)
    {
        // Event and suite stages return to the chapter; other stages go to song selection.
        if (GameDate.stageType == GameDate.StageType.Event || GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            GameDate.StageStatu = GameDate.StageStatus.End;
            StartCoroutine(ToChapter());
        }
        else
        {
            GameDate.StageStatu = GameDate.StageStatus.End;
            StartCoroutine(ToSelectSongs());
        }
    }


    /// <summary>
    /// Restarts the motion of every active note: arrow notes get their Animation played and arrow
    /// tween resumed, and each note's mesh or sprite tween resumes depending on its renderer type.
    /// </summary>
    private void NotenAnimationPlay()
    {
        foreach (Note i in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            // NotenAnimationStop pauses only the arrow tween, so the Animation is played again
            // here.
            if (i.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                i.Arrow.gameObject.GetComponent<Animation>().Play();
                iTween.Resume(i.Arrow.gameObject);
            }

            // Mesh-rendered notes tween their NoteRenderer object; others tween their NoteSprite.
            if (i.MyRendererType == Note.RendererType.Mesh)
            {
                iTween.Resume(i.NoteRenderer.gameObject);
            }
            else
            {
                iTween.Resume(i.NoteSprite.gameObject);
            }
        }
    }
    /// <summary>
    /// Pauses the iTween motion of every active note; the arrow Animation component itself is left
    /// running.
    /// </summary>
    private void NotenAnimationStop()
    {
        foreach (Note i in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            if (i.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                iTween.Pause(i.Arrow.gameObject);
            }

            if (i.MyRendererType == Note.RendererType.Mesh)
            {
                iTween.Pause(i.NoteRenderer.gameObject);
            }
            else
            {
                iTween.Pause(i.NoteSprite.gameObject);
            }
        }
    }

    /// <summary>
    /// Handler for StageData.ComboClear; the combo UI is reset only when GameDate.ComboShow is on.
    /// </summary>
    private void ComboClear()
    {
        if (GameDate.ComboShow)
        {
            UI_Combo.ComboClear();
        }
        else
        {

        }
    }

    /// <summary>
    /// Ends the combo display at a full-combo finish, again only when ComboShow is on.
    /// </summary>
    private void ComboEnd()
    {
        if (GameDate.ComboShow)
        {
            UI_Combo.ComboEnd();
        }
        else
        {

        }
    }

    /// <summary>
    /// Handler for StageData._ComboSet. In suite mode it updates the score and takes life on poor
    /// hits: a grade of 0 or below costs 25 and a grade of 1 costs 15, with other grades free.
    /// Reaching 0 life fails the song, and the combo display is updated for every grade.
    /// </summary>
    private void ComboSet(int HitGrade)
    {

        // Score and score rate update for every hit in suite mode, even after the stage has ended.
        if (GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            SuiteModeData.CalScore(HitGrade);
            UI_GameTop.Instance.ScoreUpdate(1);
            UI_GameTop.Instance.ScoreRateSet();
            // Life is taken only while Playing, so hits after the end cost nothing. Example: from
            // 100 life, four grade-0 hits reach 0 and fail the song.
            if (HitGrade <= 0 && GameDate.StageStatu == GameDate.StageStatus.Playing)
            {
                // At 0 or below the stage ends as a fail: end status, fail effect, suite song
                // bookkeeping, a camera and character shake, and result code -1.
                StageData.Life = StageData.Life - 25;
                if (StageData.Life <= 0)
                {
                    GameDate.StageStatu = GameDate.StageStatus.End;
                    EndFX.FailEndFX();
                    StageData.OnGameEndEvent(0);
                    SuiteModeData.EndSongCalculate();
                    iTween.ShakeRotation(MainCamera, new Vector3(0.0f, 0, 3), 1);
                    iTween.ShakeRotation(RolePic, new Vector3(0.0f, 0, 3), 1);
                    StartCoroutine(ToResult(-1));
                }
                else
                {
                    iTween.ShakeRotation(RolePic, new Vector3(0.0f, 0, 1), 0.5f);
                }
                UI_GameTop.Instance.LifeUpdate();
            }
            else if (HitGrade == 1 && GameDate.StageStatu == GameDate.StageStatus.Playing)
            {
                // A grade 1 hit costs 15; from 100 life, seven of them leave -5 and fail the song.
                StageData.Life = StageData.Life - 15;
                if (StageData.Life <= 0)
                {
                    GameDate.StageStatu = GameDate.StageStatus.End;
                    EndFX.FailEndFX();
                    StageData.OnGameEndEvent(0);
                    SuiteModeData.EndSongCalculate();
                    iTween.ShakeRotation(MainCamera, new Vector3(0.0f, 0, 3), 1);
                    iTween.ShakeRotation(RolePic, new Vector3(0.0f, 0, 3), 1);
                    StartCoroutine(ToResult(-1));
                }
                else
                {
                    iTween.ShakeRotation(RolePic, new Vector3(0.0f, 0, 1), 0.5f);
                }
                UI_GameTop.Instance.LifeUpdate();
            }
        }

        // The combo counter updates in every stage type when ComboShow is on.
        if (GameDate.ComboShow)
        {
            UI_Combo.ComboSet(HitGrade);
        }
    }

    /// <summary>
    /// Shakes the main camera by up to 4 units on each axis for 0.3 s.
    /// </summary>
    private void HitEvent()
    {
        iTween.ShakePosition(MainCamera, new Vector3(4, 4, 4), 0.3f);
    }

    /// <summary>
    /// Handler for StageData.RetryEvent; it resets the StageData statics.
    /// </summary>
    private void RetryEvent()
    {
        StageData.Reset();
    }

    #endregion

    #region IOS_method

    /// <summary>
    /// Routes the native completion callback to the matching IOSSpectrum using the IDs set in
    /// Awake; any other ID is ignored.
    /// </summary>
    private void IOSFinishPlaying(string PlayerID)
    {
        switch (PlayerID)
        {
            case "-1":
                IOSAudioBG.CompletePlay();
                break;
            case "0":
                IOSNoteAudioBG.CompletePlay();
                break;
            case "1":
                IOSPreviewBG.CompletePlay();
                break;
        }
    }

    /// <summary>
    /// Disables the three IOSSpectrum behaviours when play goes through Unity sources.
    /// </summary>
    private void IOSAudioOff()
    {
        IOSAudioBG.enabled = false;
        IOSNoteAudioBG.enabled = false;
        IOSPreviewBG.enabled = false;
    }
    /// <summary>
    /// Disables the Unity sources and their Spectrum and SpectrumPreview behaviours when play goes
    /// through the native players.
    /// </summary>
    private void UnityAudioOff()
    {
        AudioBG.enabled = false;
        NoteAudioBG.GetComponent<Spectrum>().enabled = false;
        NoteAudioBG.enabled = false;
        Preview.GetComponent<SpectrumPreview>().enabled = false;
        Preview.enabled = false;
    }
    #endregion


    #region 邊界速度控制

    /// <summary>
    /// Pauses the tweens on both side borders; nothing happens unless both are assigned.
    /// </summary>
    private void BorderMove_Pause()
    {
        if (L_Border != null && R_Border != null)
        {
            iTween.Pause(L_Border);
            iTween.Pause(R_Border);
        }
    }

    /// <summary>
    /// Resumes the border tweens under the same rule that both must be assigned.
    /// </summary>
    private void BorderMove_Resume()
    {
        if (L_Border != null && R_Border != null)
        {
            iTween.Resume(L_Border);
            iTween.Resume(R_Border);
        }
    }

    /// <summary>
    /// Runs each border's DriftNoteBorder.Rest coroutine on this object; both borders must be
    /// assigned and carry that component.
    /// </summary>
    private void BorderMove_Retry()
    {
        if (L_Border != null && R_Border != null)
        {
            StartCoroutine(L_Border.GetComponent<DriftNoteBorder>().Rest());
            StartCoroutine(R_Border.GetComponent<DriftNoteBorder>().Rest());
        }
    }


    #endregion
    #endregion
}
