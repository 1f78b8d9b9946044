/*
 * Runs one chapter-2 rhythm-game scene from setup to the result screen. It tunes the note
 * generator from stage and difficulty tables, loads the song onto either Unity AudioSources or
 * native iOS players, plays a timed intro, then drives end-of-song checks every frame until a
 * clear or fail status sends it to a result scene. AudioBG is the heard track, while NoteAudioBG
 * and Preview (or their IOSSpectrum twins) run alongside it, and Preview's CalEndTime supplies the
 * end time ReadyEndTime. Shared state lives in the static GameDate, StageData and SuiteModeData,
 * and suite mode chains songs through NextSongPhase.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main_MusicGame02 : MonoBehaviour
{
    /// <summary>
    /// Heard song track. Whenever the native iOS player is not in use, its time and isPlaying drive
    /// the time bar, the forced end and the result wait.
    /// </summary>
    public AudioSource AudioBG;
    /// <summary>
    /// Second copy of the song, played only in PreviewList mode from the start of the intro.
    /// GamePhase_Advance stops it at the song or time-mode length, and Retry pauses it rather than
    /// rewinding it.
    /// </summary>
    public AudioSource NoteAudioBG;
    /// <summary>
    /// Copy of the song played only when the song has no cached ReadyEndTime or QuietTime; when it
    /// ends, its SpectrumPreview supplies both values.
    /// </summary>
    public AudioSource Preview;
    /// <summary>
    /// Native counterparts of the three AudioSources. Awake gives them player IDs -1, 0 and 1,
    /// which IOSFinishPlaying matches to route finish callbacks.
    /// </summary>
    public IOSSpectrum IOSAudioBG;
    public IOSSpectrum IOSNoteAudioBG;
    public IOSSpectrum IOSPreviewBG;
    /// <summary>
    /// Selects the native iOS backend, and each branch checks it together with the platform. Every
    /// load path except the native ones sets it false, so after loading it is true only on iPhone
    /// with native players.
    /// </summary>
    private bool UseIOSMode = true;

    /// <summary>
    /// One-shot latches: TimeModeEnd1 marks that the preview channel reached its end and
    /// ReadyEndTime was taken, TimeModeEnd2 that the note channel was stopped, and TimeModeEnd3
    /// that the heard track's fade-out started. NextSongPhase clears all three for the next suite
    /// song.
    /// </summary>
    private bool TimeModeEnd1 = false;
    private bool TimeModeEnd2 = false;
    private bool TimeModeEnd3 = false;
    /// <summary>
    /// Default only: Awake replaces it with the circle-note delay from GameDate and hands the same
    /// value to the check area. It is added to intro waits, the forced-end threshold and the start
    /// time passed to ListAddEnemy.
    /// </summary>
    private float NoteDelayTime = 2.5f;

    /// <summary>
    /// Seconds of unpaused play, counted in Update from Time.deltaTime and compared with
    /// ReadyEndTime and the forced-end threshold. Only Retry and the suite starts reset it, so it
    /// also counts intro time once GameDate.Pause is false.
    /// </summary>
    private float PhaseTimer = 0;

    private CreationNotes StageCreationNotes;
    private CheckArea_Bnt2 Check_Bnt;
    /// <summary>
    /// Slack added to the forced-end threshold in GamePhase. The intros raise it by 4.5 for Event
    /// stages, suite starts set it to 6.5, and Retry sets 6.5 for Event stages or 2 otherwise.
    /// </summary>
    private float PhaseTimerEarlyTime = 6f;

    /// <summary>
    /// GameAI picks a new pattern whenever Time.time passes AICount × AICheckTime; with 15 s that
    /// is at 0, 15, 30 s and so on. Time.time counts from application start, so after a scene load
    /// AICount steps once per frame until it catches up, e.g. seven picks when the scene starts at
    /// 100 s.
    /// </summary>
    private int AICount = 0;
    public float AICheckTime = 15f;

    public GameObject PicBg;
    public GameObject CheckLine;
    public GameObject OriginPic;
    private Tool_transform Origin;
    private UICombo UI_Combo;

    public GameObject MainCamera;
    /// <summary>
    /// Pattern pool for GameAI; Start fills seven defaults if it is empty. DragMode is indexed with
    /// the same random index and applied only when that index falls inside it.
    /// </summary>
    public CreationNotes.AIType[] AIMode;
    public CreationNotes.DragType[] DragMode;
    /// <summary>
    /// End-of-song time on PhaseTimer's scale. It comes from the preview analysis, the song's
    /// cached value, the clip or time-mode length minus 3, or the last note time minus 3. GamePhase
    /// begins end checks EndCalLength seconds before it.
    /// </summary>
    private float ReadyEndTime = 0;
    /// <summary>
    /// Time the song falls quiet. ToResult waits from the current audio position up to it (plus 1
    /// for full combos) before leaving the scene.
    /// </summary>
    private float QuietTime = 0;
    /// <summary>
    /// Width in seconds of the end window before ReadyEndTime; it is also the span handed to
    /// ListAddEnemy for closing notes.
    /// </summary>
    private int EndCalLength = 10;
    private EndFX EndFX;
    public AudioClip EndSE1;
    public AudioClip EndSE2;
    public AudioClip FailSE;
    public GameObject UI_Ready;
    public Tool_iTweenSet UI_ReadyFrame;
    public AudioClip SE_Click;

    /// <summary>
    /// True during the Pause and Resume transitions, so taps and app pauses cannot start another
    /// toggle mid-animation.
    /// </summary>
    private bool UI_wait = false;
    /// <summary>
    /// Flipped by a tap in the top sixth and right third of the screen while paused during play.
    /// </summary>
    private bool BugMessage = false;

    private bool EndNote = false;
    /// <summary>
    /// Hooks the static game events to this scene. OnDisable removes the same delegates, which
    /// matters because static events would otherwise keep calling into this object after the scene
    /// is gone.
    /// </summary>
    private void OnEnable()
    {
        GameDate.MidiMode = false;
        IOSAudioPlayerManager.OnFinishPlaying += IOSFinishPlaying;
        StageData.ComboClear += ComboClear;
        StageData._ComboSet += ComboSet;
        // The SE handlers are bound to the SEPlayerSystem singleton instance. OnDisable removes
        // them through that instance, so removal matches only while the singleton is the same
        // object.
        StageData.HitNoteSE += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE;
        StageData.HitNoteSE_Drag += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE_Drag;
        StageData.RetryEvent += RetryEvent;
    }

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
    /// Scene setup that runs before Start. FindObject must come first, because CreationNotes_LvSet
    /// and the creation-mode check write into the CreationNotes it finds.
    /// </summary>
    private void Awake()
    {
        GameDate.chapter = 2;
        GameDate.NowScene = GameDate.SceneType.Game;
        FindObject();
        StageData.Reset();
        CreationNotes_LvSet();

        // Hit sounds are loaded only once and kept in GameDate across scenes; both slots get the
        // same resource.
        if (GameDate.SEClip1 == null)
        {
            GameDate.SEClip1 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
            GameDate.SEClip2 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
        }
        UnitySingletonG<SEPlayerSystem>.Instance.AudioClipSet(false);

        UnitySingletonG<StageData>.Instance.initial();
        UI_GameTop.Instance.TimePointReset();

        // These IDs must match the strings handled in IOSFinishPlaying.
        IOSAudioBG.PlayerID = -1;
        IOSNoteAudioBG.PlayerID = 0;
        IOSPreviewBG.PlayerID = 1;

        // UseIOSMode still holds its initial true here, so the native components stay enabled
        // until UI_In or UI_In_IOS turns one backend off.
        if (!UseIOSMode)
        {
            IOSAudioOff();
        }

        // Suite mode sets up note creation per song. Other stages show the time icon and run the
        // normal mode check once here, before Start's loaders read creationMode.
        if (GameDate.stageType != GameDate.StageType.SuiteMode)
        {
            UI_GameTop.Instance.TimeIconSet();
            StageCreationNotes.CreationModeCheck();
        }
        else
        {
            StageCreationNotes.CreationModeCheck_SuiteMode(true);
        }
        // Spins the check line's parent about Y at the configured speed; CheckLineStart enables
        // the rotator.
        Origin.RotationValue = new Vector3(0, GameDate.AudioGame_RotationSpeed, 0);

        // Two-sided spin layout: the line is centred on its pivot and widened to 220.
        // OriginalScale is updated too, so the line's tweens return to this size rather than the
        // prefab's.
        if (GameDate.SpinDoubleLine == true)
        {
            CheckLine.transform.localPosition = new Vector3(0, 0, 0);
            CheckLine.transform.localScale = new Vector3(220, 10, 10);
            CheckLine.GetComponent<Tool_iTweenSet>().OriginalScale = new Vector3(220, 10, 10);
        }
        NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Circle);
        Check_Bnt.NoteDelayTime = NoteDelayTime;
    }

    /// <summary>
    /// Auto-pauses when the app is backgrounded, but only during play, when not already paused and
    /// not mid-transition. Returning to the app does not unpause; the player must press Resume.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            if (GameDate.Pause == false)
            {
                if (GameDate.StageStatu == GameDate.StageStatus.Playing)
                {
                    if (UI_wait == false)
                    {
                        GameDate.Pause = true;
                        StartCoroutine(Pause());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up the single scene instances by type. Origin is the Tool_transform on CheckLine's
    /// parent, which is the rotator that spins the line.
    /// </summary>
    private void FindObject()
    {
        Check_Bnt = FindObjectOfType<CheckArea_Bnt2>();
        UI_Combo = FindObjectOfType<UICombo>();
        StageCreationNotes = FindObjectOfType<CreationNotes>();
        EndFX = FindObjectOfType<EndFX>();

        Origin = CheckLine.transform.parent.GetComponent<Tool_transform>();
    }

    /// <summary>
    /// Writes note-density settings into the generator from per-stage tables. Rows are
    /// GameDate.Stage (0–5) and columns are GameDate.DensityLv, which must be 0, 1 or 2 and not
    /// negative, since neither index is range-checked below. A stage past the last row falls back
    /// to row 0. For example, Stage 2 at DensityLv 2 gives EventInterval 0.130, DoubleInterval
    /// 0.350 and DoubleAdjust 0.8. GenerateSet calls this again for each suite song after changing
    /// the flags it copies.
    /// </summary>
    private void CreationNotes_LvSet()
    {
        StageCreationNotes.DragInterval = 0.083f;
        StageCreationNotes.DragNoteMaxInterval = 0.14f;
        float[,] EventIntervals = {
            { 0.2f,0.165f,0.130f},
            { 0.2f,0.165f,0.130f},
            { 0.2f,0.165f,0.130f},
            { 0.2f,0.165f,0.130f},
            { 0.2f,0.165f,0.130f},
            { 0.2f,0.165f,0.130f},
        };
        if (GameDate.Stage <= EventIntervals.GetUpperBound(0))
        {
            StageCreationNotes.EventInterval = EventIntervals[GameDate.Stage, GameDate.DensityLv];
        }
        else
        {
            StageCreationNotes.EventInterval = EventIntervals[0, GameDate.DensityLv];
        }

        float[,] DoubleIntervals = {
            { 0.350f,0.200f,0.166f},
            { 0.350f,0.200f,0.166f},
            { 0.350f,0.350f,0.350f},
            { 0.350f,0.200f,0.166f},
            { 0.350f,0.200f,0.166f},
            { 0.350f,0.200f,0.166f},
        };
        if (GameDate.Stage <= DoubleIntervals.GetUpperBound(0))
        {
            StageCreationNotes.DoubleInterval = DoubleIntervals[GameDate.Stage, GameDate.DensityLv];
        }
        else
        {
            StageCreationNotes.DoubleInterval = DoubleIntervals[0, GameDate.DensityLv];
        }

        float[,] DoubleAdjust = {
            { 1,1,0.8f },
            { 1,1,0.8f },
            { 1,1,0.8f},
            { 1,1,0.8f},
            { 1,1,0.8f},
            { 1,1,0.8f},
        };
        // The bound is taken from DoubleIntervals; both tables have six rows, so it equals
        // DoubleAdjust's own bound.
        if (GameDate.Stage <= DoubleIntervals.GetUpperBound(0))
        {
            StageCreationNotes.DoubleAdjust = DoubleAdjust[GameDate.Stage, GameDate.DensityLv];
        }
        else
        {
            StageCreationNotes.DoubleAdjust = DoubleAdjust[0, GameDate.DensityLv];
        }

        // Note-type switches are copied from GameDate, and HoldStatus_DragClose follows the
        // slide-note flag.
        StageCreationNotes.UseDragNote = GameDate.UseSlideNote;
        StageCreationNotes.UseArrowNote = GameDate.UseArrowNote;
        StageCreationNotes.UseDoubleNote = GameDate.UseDoubleNote;
        StageCreationNotes.UseHoldNote = GameDate.UseHoldNote;
        StageCreationNotes.HoldStatus_DragClose = GameDate.UseSlideNote;

        // Difficulties 4 and 5 use arrow level 2; every other value, including out-of-range ones,
        // falls to level 1 through the default label.
        switch (GameDate.Difficulty)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            default:
                GameDate.ArrowNoteLv = 1;
                break;
            case 4:
                GameDate.ArrowNoteLv = 2;
                break;
            case 5:
                GameDate.ArrowNoteLv = 2;
                break;
        }
    }

    /// <summary>
    /// Hooks the pause menu buttons, fills default AI patterns, then starts the loading chain for
    /// the stage type. The chain ends in UI_In, UI_In_IOS or the suite start screen.
    /// </summary>
    private void Start()
    {
        PauseOption.Instance.Bnt_Resume.OnBntMouseDown += OnBntMouseDown_Resume;
        PauseOption.Instance.Bnt_Retry.OnBntMouseDown += OnBntMouseDown_Retry;
        PauseOption.Instance.Bnt_Quit.OnBntMouseDown += OnBntMouseDown_Quit;

        // In the default pool Random_3Line appears twice, so it is drawn with probability 2/7 and
        // each other entry with 1/7.
        if (AIMode.Length == 0)
        {
            AIMode = new CreationNotes.AIType[7];
            AIMode[0] = CreationNotes.AIType.Add;
            AIMode[1] = CreationNotes.AIType.Random_3Line;
            AIMode[2] = CreationNotes.AIType.Random_4Row;
            AIMode[3] = CreationNotes.AIType.Random;
            AIMode[4] = CreationNotes.AIType.Sin1;
            AIMode[5] = CreationNotes.AIType.Sin2;
            AIMode[6] = CreationNotes.AIType.Random_3Line;
        }
        if (GameDate.stageType != GameDate.StageType.SuiteMode)
        {
            AudioInitial();
        }
        else
        {
            AudioInitial_SuiteMode();
        }
    }

    /// <summary>
    /// Per-frame driver. In PreviewList mode GamePhase_Advance runs even while paused, so the
    /// analysis channels keep being watched. PhaseTimer, pattern picks and end checks advance only
    /// while unpaused.
    /// </summary>
    private void Update()
    {
        if (GameDate.Pause == true)
        {
            if (GameDate.StageStatu == GameDate.StageStatus.Playing)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Both bounds use integer division: on a 1920×1080 screen the region is y >
                    // 900 and x > 1280.
                    if (Input.mousePosition.y > Screen.height * 5 / 6)
                    {
                        if (Input.mousePosition.x > Screen.width * 2 / 3)
                        {
                            BugMessage = !BugMessage;
                        }
                    }
                }
            }
        }

        switch (StageCreationNotes.creationMode)
        {
            case CreationNotes.CreationMode.PreviewList:
                GamePhase_Advance();
                break;
            case CreationNotes.CreationMode.List:
                break;
        }

        if (GameDate.Pause == false)
        {
            PhaseTimer += Time.deltaTime;
            // List mode skips GameAI and uses GamePhase_List, which has no forced end and adds no
            // closing notes.
            switch (StageCreationNotes.creationMode)
            {
                case CreationNotes.CreationMode.PreviewList:
                    GameAI();
                    GamePhase();
                    break;
                case CreationNotes.CreationMode.List:
                    GamePhase_List();
                    break;
            }
        }
    }

    /// <summary>
    /// Every AICheckTime seconds, picks a random AIMode entry (and the DragMode entry at the same
    /// index) and sets it as the generator's pattern. Each case copies its own type, and any AIType
    /// not listed maps to Random_3Line through the default label.
    /// </summary>
    private void GameAI()
    {
        if (Time.time >= AICount * AICheckTime)
        {
            AICount += 1;
            // Integer Random.Range excludes the upper bound, so index runs from 0 to Length-1.
            // AIMode must not be empty here, which Start guarantees by filling defaults.
            int index = Random.Range(0, AIMode.Length);
            if (index < DragMode.Length)
            {
                StageCreationNotes.MyDragType = DragMode[index];
            }
            switch (AIMode[index])
            {
                case CreationNotes.AIType.Add:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Add;
                    break;
                case CreationNotes.AIType.Random_3Line:
                default:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Random_3Line;
                    break;
                case CreationNotes.AIType.Min:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Min;
                    break;
                case CreationNotes.AIType.Random:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Random;
                    break;
                case CreationNotes.AIType.Random_Small:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Random_Small;
                    break;
                case CreationNotes.AIType.Sin:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Sin;
                    // Plain Sin also draws SinCount from 1 to 4.
                    StageCreationNotes.SinCount = Random.Range(1, 5);
                    break;
                case CreationNotes.AIType.Sin1:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Sin1;
                    break;
                case CreationNotes.AIType.Sin2:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Sin2;
                    break;
                case CreationNotes.AIType.Sin3:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Sin3;
                    break;
                case CreationNotes.AIType.Sin4:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Sin4;
                    break;
                case CreationNotes.AIType.Random_4Row:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Random_4Row;
                    break;
                case CreationNotes.AIType.Random_5Row:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Random_5Row;
                    break;
                case CreationNotes.AIType.Random_6Row:
                    StageCreationNotes.MyAIType = CreationNotes.AIType.Random_6Row;
                    break;
            }
        }
    }

    /// <summary>
    /// End logic for PreviewList mode. It fades the track out in time mode, enters the end window
    /// before ReadyEndTime, and adds closing notes if none remain there. It forces an end after the
    /// song plus delays, and turns clear and fail statuses into end effects and the result scene.
    /// Each end branch sets status End (or NextSongPhase does), so it runs once.
    /// </summary>
    private void GamePhase()
    {
        // Time mode cuts the song at TimeModeLength. Once the heard track passes it and AllHitNote
        // equals NoteTotal, the volume fades to 0 over 2 s, latched by TimeModeEnd3.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            if (GameDate.TimeMode == true)
            {
                if (IOSAudioBG.CurrentTime >= GameDate.TimeModeLength && TimeModeEnd3 == false)
                {
                    if (GameDate.AllHitNote == GameDate.NoteTotal)
                    {
                        StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0, 2));
                        TimeModeEnd3 = true;
                    }
                }
            }
        }
        else
        {
            if (GameDate.TimeMode == true)
            {
                if (AudioBG.time >= GameDate.TimeModeLength && TimeModeEnd3 == false)
                {
                    if (GameDate.AllHitNote == GameDate.NoteTotal)
                    {
                        // iTween.AudioTo arguments: target volume 0, pitch 1, over 2 seconds.
                        iTween.AudioTo(AudioBG.gameObject, 0, 1, 2);
                        TimeModeEnd3 = true;
                    }
                }
            }
        }

        // End checks start EndCalLength seconds before ReadyEndTime; with ReadyEndTime 120 they
        // begin at PhaseTimer 110.
        if (PhaseTimer >= ReadyEndTime - EndCalLength)
        {
            switch (GameDate.StageStatu)
            {
                case GameDate.StageStatus.Playing:
                    // Forced end once PhaseTimer passes SongLength + NoteDelayTime +
                    // PhaseTimerEarlyTime + 1, e.g. 180 + 2.5 + 6 + 1 = 189.5. It happens only
                    // when AllHitNote equals NoteTotal; otherwise it keeps waiting.
                    if (PhaseTimer >= GameDate.SongLength + NoteDelayTime + PhaseTimerEarlyTime + 1)
                    {
                        if (GameDate.AllHitNote == GameDate.NoteTotal)
                        {
                            print(PhaseTimer + ":" + GameDate.SongLength);
                            print("強制結束");
                            // Suite songs hand over to NextSongPhase instead of ending the stage.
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
                    else
                    {
                        // GameDate.ReadyEnd steps through 0 (preview result pending), 1
                        // (ReadyEndTime known), 2 (end window entered) and 3 (closing notes
                        // handled). The first frame in the window moves 0 or 1 to 2; on a later
                        // frame, once PhaseTimer reaches ReadyEndTime, it moves to 3.
                        if (GameDate.ReadyEnd == 1 || GameDate.ReadyEnd == 0)
                        {
                            GameDate.ReadyEnd = 2;
                        }
                        else
                        {
                            if (GameDate.ReadyEnd == 2 && PhaseTimer >= ReadyEndTime)
                            {
                                // Adds closing notes only if the last entry of NoteList is at or
                                // before ReadyEndTime - EndCalLength + 1. With ReadyEndTime 120, a
                                // last note at 108 qualifies (108 ≤ 111) but one at 115 does not.
                                // NoteList must be non-empty. The start time passed is the heard
                                // track's position plus NoteDelayTime.
                                if (GameDate.NoteList[GameDate.NoteList.Count - 1] <= ReadyEndTime - EndCalLength + 1)
                                {
                                    if (UseIOSMode == true && Application.platform == RuntimePlatform.IPhonePlayer)
                                    {
                                        StageCreationNotes.ListAddEnemy(2, EndCalLength, IOSAudioBG.CurrentTime + NoteDelayTime);
                                    }
                                    else
                                    {
                                        StageCreationNotes.ListAddEnemy(2, EndCalLength, AudioBG.time + NoteDelayTime);
                                    }
                                    print("強制加游標");
                                }
                                GameDate.ReadyEnd = 3;
                            }
                        }
                    }
                    break;
                // Non-suite full combo or perfect: effect 0 for FullComboClear and 1 for
                // PerfectClear, then status End and ToResult(-3) for the two-sound ending.
                case GameDate.StageStatus.FullComboClear:
                case GameDate.StageStatus.PerfectClear:
                    if (GameDate.stageType != GameDate.StageType.SuiteMode)
                    {
                        print("FullComboEND");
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
                // A fail ends the stage even in suite mode, unlike the clear statuses.
                case GameDate.StageStatus.Fail:
                    GameDate.StageStatu = GameDate.StageStatus.End;
                    print("FailEND");
                    EndFX.FailEndFX();
                    StageData.OnGameEndEvent(0);
                    StartCoroutine(ToResult(-1));
                    break;
                case GameDate.StageStatus.GoodClear:
                    if (GameDate.stageType != GameDate.StageType.SuiteMode)
                    {
                        GameDate.StageStatu = GameDate.StageStatus.End;
                        print("GoodEND");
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
        // The time bar advances only while the heard track plays, so it holds during pauses and
        // after the end. On Unity sources a missing clip skips it.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            if (IOSAudioBG.Playing == true)
            {
                UI_GameTop.Instance.TimePointUpdate();
            }
        }
        else
        {
            if (AudioBG.clip != null)
            {
                if (AudioBG.isPlaying == true)
                {
                    UI_GameTop.Instance.TimePointUpdate();
                }
            }
        }
    }

    /// <summary>
    /// List-mode counterpart of GamePhase, with the same time-mode fade and status handling. In
    /// Playing it only moves ReadyEnd to 3 once the end window opens, with no closing notes and no
    /// forced end. Full-combo endings also call ComboEnd.
    /// </summary>
    private void GamePhase_List()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            if (GameDate.TimeMode == true)
            {
                if (IOSAudioBG.CurrentTime >= GameDate.TimeModeLength && TimeModeEnd3 == false)
                {
                    if (GameDate.AllHitNote == GameDate.NoteTotal)
                    {
                        StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0, 2));
                        TimeModeEnd3 = true;
                    }
                }
            }
        }
        else
        {
            if (GameDate.TimeMode == true)
            {
                if (AudioBG.time >= GameDate.TimeModeLength && TimeModeEnd3 == false)
                {
                    if (GameDate.AllHitNote == GameDate.NoteTotal)
                    {
                        iTween.AudioTo(AudioBG.gameObject, 0, 1, 2);
                        TimeModeEnd3 = true;
                    }
                }
            }
        }

        switch (GameDate.StageStatu)
        {
            case GameDate.StageStatus.Playing:
                // Jumps straight to 3, so the intermediate state 2 of GamePhase never appears in
                // List mode.
                if (PhaseTimer >= ReadyEndTime - EndCalLength)
                {
                    if (GameDate.ReadyEnd < 3)
                    {
                        GameDate.ReadyEnd = 3;
                    }
                }
                break;
            case GameDate.StageStatus.FullComboClear:
            case GameDate.StageStatus.PerfectClear:
                if (GameDate.stageType != GameDate.StageType.SuiteMode)
                {
                    print("FullComboEND");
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
            case GameDate.StageStatus.Fail:
                GameDate.StageStatu = GameDate.StageStatus.End;
                print("FailEND");
                EndFX.FailEndFX();
                StageData.OnGameEndEvent(0);
                StartCoroutine(ToResult(-1));
                break;
            case GameDate.StageStatus.GoodClear:
                if (GameDate.stageType != GameDate.StageType.SuiteMode)
                {
                    GameDate.StageStatu = GameDate.StageStatus.End;
                    print("GoodEND");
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
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            if (IOSAudioBG.Playing == true)
            {
                UI_GameTop.Instance.TimePointUpdate();
            }
        }
        else
        {
            if (AudioBG.clip != null)
            {
                if (AudioBG.isPlaying == true)
                {
                    UI_GameTop.Instance.TimePointUpdate();
                }
            }
        }
    }

    /// <summary>
    /// Watches the analysis channels in PreviewList mode on every frame, paused ones included. It
    /// stops NoteAudioBG and Preview once they reach the song or time-mode length. When the preview
    /// finishes, it takes ReadyEndTime (and, outside time mode, QuietTime) from the preview, passes
    /// ReadyEndTime to StageCreationNotes and sets ReadyEnd to 1.
    /// </summary>
    private void GamePhase_Advance()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            if (GameDate.TimeMode == true)
            {
                // The checks are chained with else, so on a frame where the note channel is
                // stopped, the preview is checked only on the next frame.
                if (IOSNoteAudioBG.CurrentTime >= GameDate.TimeModeLength && TimeModeEnd2 == false)
                {
                    TimeModeEnd2 = true;
                    IOSNoteAudioBG.Stop();
                }
                else
                {
                    if (IOSPreviewBG.CurrentTime >= GameDate.TimeModeLength && TimeModeEnd1 == false)
                    {
                        TimeModeEnd1 = true;

                        ReadyEndTime = IOSPreviewBG.CalEndTime();
                        StageCreationNotes.ReadyEndTime = ReadyEndTime;
                        GameDate.ReadyEnd = 1;
                        IOSPreviewBG.Stop();
                    }
                }
            }
            else
            {
                // Natural end of the preview outside time mode. PhaseTimer > 20 keeps the frames
                // before the preview starts, when it is also not playing, from counting as
                // finished; ReadyEnd 0 makes this run once.
                if (IOSPreviewBG.Playing == false && PhaseTimer > 20 && GameDate.ReadyEnd == 0)
                {
                    ReadyEndTime = IOSPreviewBG.CalEndTime();
                    QuietTime = IOSPreviewBG.QuietTime;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    GameDate.ReadyEnd = 1;
                    // Caches the results in the song's data only where no positive value exists.
                    // Later plays of the same song then skip the preview pass and start with
                    // ReadyEnd 1.
                    if (GameDate.UseBasicSong == true)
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
                else
                {
                    // Fallback when the preview is still running at SongLength: take the end time
                    // now and stop it. QuietTime is not updated on this path.
                    if (IOSPreviewBG.CurrentTime >= GameDate.SongLength && TimeModeEnd1 == false)
                    {
                        TimeModeEnd1 = true;

                        ReadyEndTime = IOSPreviewBG.CalEndTime();
                        StageCreationNotes.ReadyEndTime = ReadyEndTime;
                        GameDate.ReadyEnd = 1;
                        IOSPreviewBG.Stop();
                    }
                    else
                    {
                        if (IOSNoteAudioBG.CurrentTime >= GameDate.SongLength && TimeModeEnd2 == false)
                        {
                            TimeModeEnd2 = true;
                            IOSNoteAudioBG.Stop();
                        }
                    }
                }
            }
        }
        else
        {
            if (GameDate.TimeMode == true)
            {
                if (NoteAudioBG.time >= GameDate.TimeModeLength && TimeModeEnd2 == false)
                {
                    TimeModeEnd2 = true;
                    NoteAudioBG.Stop();
                }
                else
                {
                    if (Preview.time >= GameDate.TimeModeLength && TimeModeEnd1 == false)
                    {
                        TimeModeEnd1 = true;

                        ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
                        StageCreationNotes.ReadyEndTime = ReadyEndTime;
                        GameDate.ReadyEnd = 1;
                        Preview.Stop();
                    }
                }
            }
            else
            {
                // Unity-source branch. Unlike the native branch it bounds-checks SongID before
                // writing the cache, so an out-of-range ID just skips caching.
                if (Preview.isPlaying == false && PhaseTimer > 20 && GameDate.ReadyEnd == 0)
                {
                    ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
                    QuietTime = Preview.GetComponent<SpectrumPreview>().QuietTime;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    GameDate.ReadyEnd = 1;
                    if (GameDate.UseBasicSong == true)
                    {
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
                else
                {
                    // Here the note channel is checked before the preview, the reverse of the
                    // native branch; either way only one of them is handled per frame.
                    if (NoteAudioBG.time >= GameDate.SongLength && TimeModeEnd2 == false)
                    {
                        TimeModeEnd2 = true;
                        NoteAudioBG.Stop();
                    }
                    else
                    {
                        if (Preview.time >= GameDate.SongLength && TimeModeEnd1 == false)
                        {
                            TimeModeEnd1 = true;

                            ReadyEndTime = Preview.GetComponent<SpectrumPreview>().CalEndTime();
                            StageCreationNotes.ReadyEndTime = ReadyEndTime;
                            GameDate.ReadyEnd = 1;
                            Preview.Stop();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prepares the suite start screen and applies the note settings for the upcoming song count,
    /// then sets ReadyStart after 0.3 s. The song itself starts later, from OnSuiteStart.
    /// </summary>
    IEnumerator SuiteStartSet()
    {
        UI_GameTop.Instance.SuiteStartSet();
        GenerateSet();

        yield return new WaitForSeconds(0.3f);
        GameDate.StageStatu = GameDate.StageStatus.ReadyStart;
    }

    /// <summary>
    /// Chooses note types by how many suite songs have been reached, with DensityLv always 2. One
    /// song or fewer gets slides only, 2–4 doubles and slides, 5–6 doubles, 7–10 all three, 11–12
    /// doubles and arrows, 13–14 doubles and slides, 15–18 all three, and 19 or more doubles and
    /// arrows. Hold notes are left as they were, and CreationNotes_LvSet then pushes the flags into
    /// the generator.
    /// </summary>
    private void GenerateSet()
    {
        if (SuiteModeData.SongCount <= 1)
        {
            GameDate.DensityLv = 2;
            GameDate.UseDoubleNote = false;
            GameDate.UseSlideNote = true;
            GameDate.UseArrowNote = false;
        }
        else
        {
            if (SuiteModeData.SongCount <= 4)
            {
                GameDate.DensityLv = 2;
                GameDate.UseDoubleNote = true;
                GameDate.UseSlideNote = true;
                GameDate.UseArrowNote = false;
            }
            else
            {
                if (SuiteModeData.SongCount <= 6)
                {
                    GameDate.DensityLv = 2;
                    GameDate.UseDoubleNote = true;
                    GameDate.UseSlideNote = false;
                    GameDate.UseArrowNote = false;
                }
                else
                {
                    if (SuiteModeData.SongCount <= 10)
                    {
                        GameDate.DensityLv = 2;
                        GameDate.UseDoubleNote = true;
                        GameDate.UseSlideNote = true;
                        GameDate.UseArrowNote = true;
                    }
                    else
                    {
                        if (SuiteModeData.SongCount <= 12)
                        {
                            GameDate.DensityLv = 2;
                            GameDate.UseDoubleNote = true;
                            GameDate.UseSlideNote = false;
                            GameDate.UseArrowNote = true;
                        }
                        else
                        {
                            if (SuiteModeData.SongCount <= 14)
                            {
                                GameDate.DensityLv = 2;
                                GameDate.UseDoubleNote = true;
                                GameDate.UseSlideNote = true;
                                GameDate.UseArrowNote = false;
                            }
                            else
                            {
                                if (SuiteModeData.SongCount <= 18)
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
                            }
                        }
                    }
                }
            }
        }
        CreationNotes_LvSet();
    }

    /// <summary>
    /// Sets status Ready, closes the suite start UI and, after 0.5 s, starts the playback
    /// coroutine. The choice between them is made by platform alone, not by UseIOSMode.
    /// </summary>
    IEnumerator SuiteStartUIClose()
    {
        GameDate.StageStatu = GameDate.StageStatus.Ready;

        UI_GameTop.Instance.SuiteUIClose();
        yield return new WaitForSeconds(0.5f);
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            StartCoroutine(SuiteMode_Start_IOS());
        }
        else
        {
            StartCoroutine(SuiteMode_Start());
        }
    }

    /// <summary>
    /// Ends one suite song. Status End comes first, so GamePhase's status switch no longer matches
    /// and this coroutine is not started again. The heard track fades over 3 s unless a fade
    /// already ran, then SuiteModeData decides whether another song follows.
    /// </summary>
    IEnumerator NextSongPhase()
    {
        GameDate.StageStatu = GameDate.StageStatus.End;
        UI_GameTop.Instance.TimePointOut();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (TimeModeEnd3 == false)
            {
                StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0, 3));
                TimeModeEnd3 = true;
            }
        }
        else
        {
            if (TimeModeEnd3 == false)
            {
                iTween.AudioTo(AudioBG.gameObject, 0, 1, 3);
                TimeModeEnd3 = true;
            }
        }
        SuiteModeData.NextSongCalculate();
        if (SuiteModeData.CheckEnd() == false)
        {
            if (GameDate.TimeMode == true)
            {
                yield return new WaitForSeconds(3f);
            }
            else
            {
                yield return new WaitForSeconds(2f);
            }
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

            AICount = 0;
            TimeModeEnd1 = false;
            TimeModeEnd2 = false;
            TimeModeEnd3 = false;
            yield return new WaitForSeconds(0.5f);

            StageCreationNotes.CreationModeCheck_SuiteMode(true);
            AudioInitial_SuiteMode();
        }
        else
        {
            if (SuiteModeData.NoteTotal == SuiteModeData.Perfect_P + SuiteModeData.Perfect)
            {
                EndFX.FullComboEndFX(1);
                ComboEnd();
                StageData.OnGameEndEvent(2);
                StartCoroutine(ToResult(-3));
            }
            else
            {
                if (SuiteModeData.NoteTotal == GameDate.MaxCombo)
                {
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
    }

    /// <summary>
    /// Loads the current suite song's audio. iPhone expects a WAV in persistentDataPath named from
    /// the song ID with three digits (ID 7 gives Song007.wav); other platforms use the SongDates
    /// path. A missing file skips to the next song.
    /// </summary>
    private void AudioInitial_SuiteMode()
    {
        AudioBG.volume = GameDate.BGVolume;
        GameDate.AudioName = GameDate.SongDates[GameDate.SongID].SongName;
        UI_GameTop.Instance.SongSet();
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                if (File.Exists(Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav") == false)
                {
                    print("音檔遺失");
                    GetNextSong();
                }
                else
                {
                    LoadAudio_SuiteMode_IOS();
                }
                break;
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXPlayer:
            default:
                if (File.Exists(GameDate.SongDates[GameDate.SongID].SongPath) == false)
                {
                    print("音檔遺失");
                    GetNextSong();
                }
                else
                {
                    StartCoroutine(LoadAudio_SuiteMode_PC());
                }
                break;
            case RuntimePlatform.Android:
                if (File.Exists(GameDate.SongDates[GameDate.SongID].SongPath) == false)
                {
                    print("音檔遺失");
                    GetNextSong();
                }
                else
                {
                    StartCoroutine(LoadAudio_SuiteMode_Android());
                }
                break;
        }
    }

    /// <summary>
    /// Advances SuiteModeData.NowId by one and reloads, or shows the result as a normal ending when
    /// the suite is over. This method and AudioInitial_SuiteMode call each other while files are
    /// missing.
    /// </summary>
    void GetNextSong()
    {
        SuiteModeData.NowId += 1;
        if (SuiteModeData.CheckEnd() == false)
        {
            StageCreationNotes.CreationModeCheck_SuiteMode(true);
            AudioInitial_SuiteMode();
        }
        else
        {
            StartCoroutine(ToResult(-2));
        }
    }

    /// <summary>
    /// Desktop suite load through MP3Import on AudioBG, with a fixed-update wait before and after
    /// the import. Success means only that no UnityException was thrown; the clip on AudioBG is
    /// then read. Preview gets the clip only when the song lacks a cached ReadyEndTime or
    /// QuietTime, and ReadyEnd is set to match.
    /// </summary>
    IEnumerator LoadAudio_SuiteMode_PC()
    {
        bool loadOK = false;
        yield return new WaitForFixedUpdate();

        print("load_ID:" + GameDate.SongID);
        try
        {
            AudioBG.GetComponent<MP3Import>().StartImport(GameDate.SongDates[GameDate.SongID].SongPath);
            loadOK = true;
        }
        catch (UnityException)
        {
        }
        yield return new WaitForFixedUpdate();

        if (loadOK == true)
        {
            GameDate.AudioBGClip = AudioBG.clip;
            GameDate.SongLength = AudioBG.clip.length;
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                NoteAudioBG.clip = GameDate.AudioBGClip;
                if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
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

            // Unity sources are used from here on, and the generator is told so before DiffInit.
            UseIOSMode = false;
            StageCreationNotes.UseIOSMode = false;
            StageCreationNotes.DiffInit();
            StartCoroutine(UI_In_SuiteMode());
        }
        else
        {
            GetNextSong();
        }
    }

    /// <summary>
    /// Native suite load. The call without an ID loads the heard track at BGVolume. In PreviewList
    /// mode player 0 plays muted as the note channel, and when the song has no cached end data,
    /// player 1 plays muted at rate 2 as the preview; with cached data, ReadyEnd becomes 1 and
    /// player 1 is not loaded.
    /// </summary>
    void LoadAudio_SuiteMode_IOS()
    {
        string vSongPath = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav";
        IOSAudioPlayerManager._InputSongPath(vSongPath);
        IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            IOSAudioPlayerManager._InputSongPath(vSongPath, 0);
            IOSAudioPlayerManager._SetVolume(0, 0);
            if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
            {
                IOSAudioPlayerManager._InputSongPath(vSongPath, 1);
                IOSAudioPlayerManager._SetVolume(0, 1);
                IOSAudioPlayerManager._SetRate(2, 1);
            }
            else
            {
                GameDate.ReadyEnd = 1;
            }
        }
        print("UseIOSMode:true");
        // Song length comes from the native player rather than from a clip.
        GameDate.SongLength = IOSAudioPlayerManager._duration();
        UseIOSMode = true;
        StageCreationNotes.UseIOSMode = UseIOSMode;
        StageCreationNotes.DiffInit();
        StartCoroutine(UI_In_SuiteMode_IOS());
    }

    /// <summary>
    /// Alternative suite load that reads the WAV through WWW into Unity sources instead of the
    /// native players. Any error, an empty download or a null clip skips to the next song.
    /// GetAudioClip(false, true) asks for a 2D streaming clip.
    /// </summary>
    IEnumerator LoadAudio_SuiteMode_IOS2()
    {
        string vSongPath = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav";
        bool LoadingOK = false;

        WWW IOSwww = new WWW("file://" + vSongPath);
        yield return IOSwww;
        if (!string.IsNullOrEmpty(IOSwww.error) || IOSwww.bytesDownloaded <= 0)
        {
            print(IOSwww.error);
            print("音檔異常");
        }
        else
        {
            if (IOSwww.GetAudioClip(false, true) != null)
            {
                LoadingOK = true;
                AudioBG.clip = IOSwww.GetAudioClip(false, true);
                // Yielding a plain object such as a clip only waits one frame.
                yield return AudioBG.clip;
                if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                {
                    NoteAudioBG.clip = IOSwww.GetAudioClip(false, true);
                    yield return NoteAudioBG.clip;
                    if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                    {
                        Preview.clip = IOSwww.GetAudioClip(false, true);
                        yield return Preview.clip;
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
                print("Loading error");
            }
        }

        if (LoadingOK == true)
        {
            GameDate.SongLength = AudioBG.clip.length;

            UseIOSMode = false;
            StageCreationNotes.UseIOSMode = UseIOSMode;
            StageCreationNotes.DiffInit();
            StartCoroutine(UI_In_SuiteMode());
        }
        else
        {
            GetNextSong();
        }
    }

    /// <summary>
    /// Android suite load through WWW from the SongDates path; a failed request or a null clip
    /// skips to the next song and stops. The clip is also kept in GameDate.AudioBGClip, and
    /// SongLength is taken from it before UI_In_SuiteMode may cap it.
    /// </summary>
    IEnumerator LoadAudio_SuiteMode_Android()
    {
        WWW Androidwww = new WWW("file://" + GameDate.SongDates[GameDate.SongID].SongPath);
        yield return Androidwww;
        if (!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0)
        {
            print(Androidwww.error);
            GetNextSong();
            yield break;
        }
        else
        {
            if (Androidwww.GetAudioClip(false, true) != null)
            {
                AudioBG.clip = Androidwww.GetAudioClip(false, true);
                yield return AudioBG.clip;
                GameDate.AudioBGClip = AudioBG.clip;
                GameDate.SongLength = AudioBG.clip.length;
                if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                {
                    NoteAudioBG.clip = Androidwww.GetAudioClip(false, true);
                    yield return NoteAudioBG.clip;
                    if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                    {
                        Preview.clip = Androidwww.GetAudioClip(false, true);
                        yield return Preview.clip;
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
                print("Loading error");
                GetNextSong();
                yield break;
            }
        }
        UseIOSMode = false;
        StageCreationNotes.UseIOSMode = false;
        StageCreationNotes.DiffInit();
        StartCoroutine(UI_In_SuiteMode());
    }

    /// <summary>
    /// Per-song setup for suite play on Unity sources; the first song also disables the native
    /// components and initialises the UI. Songs longer than SuiteModeData.MaxLength are cut to that
    /// length in time mode. Otherwise the end time comes from the clip, the cache or the last note.
    /// Then the analysis channels start, the first song reveals the screen, and SuiteStartSet shows
    /// the start screen.
    /// </summary>
    IEnumerator UI_In_SuiteMode()
    {
        if (SuiteModeData.SongCount == 1)
        {
            IOSAudioOff();
            UIInitial();
        }
        if (GameDate.SongLength > SuiteModeData.MaxLength)
        {
            GameDate.TimeMode = true;
            UI_GameTop.Instance.TimeIconSet();
            GameDate.TimeModeLength = SuiteModeData.MaxLength;
            GameDate.SongLength = GameDate.TimeModeLength;
            // Mathf.Clamp with the value as its own maximum only floors it at 45: a 90 s limit
            // gives 87, and a 40 s limit gives 45.
            ReadyEndTime = Mathf.Clamp(GameDate.SongLength - 3, 45, GameDate.SongLength - 3);
            StageCreationNotes.ReadyEndTime = ReadyEndTime;
            QuietTime = GameDate.SongLength;
        }
        else
        {
            GameDate.SongLength = AudioBG.clip.length;
            GameDate.TimeMode = false;
            UI_GameTop.Instance.TimeIconSet();
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                if (GameDate.ReadyEnd == 0)
                {
                    // No cached data: assume the end comes 3 s before the clip ends, until the
                    // preview pass in GamePhase_Advance replaces it.
                    ReadyEndTime = AudioBG.clip.length - 3;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    QuietTime = AudioBG.clip.length;
                }
                else
                {
                    if (GameDate.ReadyEnd == 1)
                    {
                        // Cached values are kept between 45 s and the clip length; e.g. a cached
                        // 30 becomes 45 on a 200 s clip.
                        ReadyEndTime = Mathf.Clamp(GameDate.SongDates[GameDate.SongID].ReadyEndTime, 45, AudioBG.clip.length);
                        QuietTime = Mathf.Clamp(GameDate.SongDates[GameDate.SongID].QuietTime, 45, AudioBG.clip.length);
                        StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    }
                }

            }
            else
            {
                // List mode ends from the last note: a last note at 150 gives ReadyEndTime 147
                // (never below 45) and QuietTime 151. NoteList must be non-empty.
                ReadyEndTime = GameDate.NoteList[GameDate.NoteList.Count - 1] - 3;
                ReadyEndTime = Mathf.Clamp(ReadyEndTime, 45, ReadyEndTime);
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.NoteList[GameDate.NoteList.Count - 1] + 1;
            }
        }
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            if (GameDate.ReadyEnd == 0)
            {
                Preview.Play();
            }
        }
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            NoteAudioBG.Play();
        }
        // Only the first song closes the loading page; the 1 + 1 + 0.9 s of waiting lets it finish
        // before the top UI shows.
        if (SuiteModeData.SongCount == 1)
        {
            yield return new WaitForSeconds(1);
            UILoadPage.Instance.CloseLoadPage(1.3f);
            yield return new WaitForSeconds(1);
            yield return new WaitForSeconds(0.9f);
            UI_GameTop.Instance.Show();
        }
        StartCoroutine(SuiteStartSet());
    }

    /// <summary>
    /// Starts a suite song after the player presses start. It resets PhaseTimer and sets the
    /// generator's timer to -(6.5 + NoteDelayTime), e.g. -9 for a 2.5 s delay. It shows Ready and
    /// the check line, then after 2 + NoteDelayTime seconds starts the heard track and sets
    /// Playing.
    /// </summary>
    IEnumerator SuiteMode_Start()
    {
        PhaseTimer = 0;
        AudioBG.volume = GameDate.BGVolume;
        PhaseTimerEarlyTime = 6.5f;
        StageCreationNotes.PhaseTimer = -(6.5f + NoteDelayTime);
        GameDate.Pause = false;
        StartCoroutine(ShowReady());
        CheckLineStart();

        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(NoteDelayTime);

        UI_GameTop.Instance.TimePointStart();
        AudioBG.Play();
        GameDate.StageStatu = GameDate.StageStatus.Playing;
    }

    /// <summary>
    /// Native-player twin of UI_In_SuiteMode. The first song disables the Unity sources instead,
    /// and lengths come from IOSAudioPlayerManager._duration rather than from a clip.
    /// </summary>
    IEnumerator UI_In_SuiteMode_IOS()
    {
        if (SuiteModeData.SongCount == 1)
        {
            UnityAudioOff();
            UIInitial();
        }
        if (GameDate.SongLength > SuiteModeData.MaxLength)
        {
            GameDate.TimeMode = true;
            UI_GameTop.Instance.TimeIconSet();
            GameDate.TimeModeLength = SuiteModeData.MaxLength;
            GameDate.SongLength = GameDate.TimeModeLength;
            ReadyEndTime = Mathf.Clamp(GameDate.SongLength - 3, 45, GameDate.SongLength - 3);
            StageCreationNotes.ReadyEndTime = ReadyEndTime;
            QuietTime = GameDate.SongLength;
        }
        else
        {
            GameDate.TimeMode = false;
            UI_GameTop.Instance.TimeIconSet();
            GameDate.SongLength = IOSAudioPlayerManager._duration();
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                if (GameDate.ReadyEnd == 0)
                {
                    ReadyEndTime = IOSAudioPlayerManager._duration() - 3;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    QuietTime = IOSAudioPlayerManager._duration();
                }
                else
                {
                    if (GameDate.ReadyEnd == 1)
                    {
                        ReadyEndTime = Mathf.Clamp(GameDate.SongDates[GameDate.SongID].ReadyEndTime, 45, IOSAudioPlayerManager._duration());
                        QuietTime = Mathf.Clamp(GameDate.SongDates[GameDate.SongID].QuietTime, 45, IOSAudioPlayerManager._duration());
                        StageCreationNotes.ReadyEndTime = ReadyEndTime;
                    }
                }

            }
            else
            {
                ReadyEndTime = GameDate.NoteList[GameDate.NoteList.Count - 1] - 3;
                ReadyEndTime = Mathf.Clamp(ReadyEndTime, 45, ReadyEndTime);
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.NoteList[GameDate.NoteList.Count - 1] + 1;
            }
        }
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            if (GameDate.ReadyEnd == 0)
            {
                IOSPreviewBG.Play();
            }
        }
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            IOSNoteAudioBG.Play();
        }
        if (SuiteModeData.SongCount == 1)
        {
            yield return new WaitForSeconds(1);
            UILoadPage.Instance.CloseLoadPage(1.3f);
            yield return new WaitForSeconds(1);
            yield return new WaitForSeconds(0.9f);
            UI_GameTop.Instance.Show();
        }
        StartCoroutine(SuiteStartSet());
    }

    /// <summary>
    /// Native twin of SuiteMode_Start; it sets the volume through the native manager and starts
    /// IOSAudioBG.
    /// </summary>
    IEnumerator SuiteMode_Start_IOS()
    {
        PhaseTimer = 0;
        IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);
        PhaseTimerEarlyTime = 6.5f;
        StageCreationNotes.PhaseTimer = -(6.5f + NoteDelayTime);
        GameDate.Pause = false;
        StartCoroutine(ShowReady());
        CheckLineStart();

        yield return new WaitForSeconds(2);
        yield return new WaitForSeconds(NoteDelayTime);

        UI_GameTop.Instance.TimePointStart();
        IOSAudioBG.Play();
        GameDate.StageStatu = GameDate.StageStatus.Playing;
    }

    /// <summary>
    /// Handler given to UI_GameTop.SuiteStartEvent in UIInitial; the start button begins each suite
    /// song from here.
    /// </summary>
    private void OnSuiteStart()
    {
        StartCoroutine(SuiteStartUIClose());
    }

    /// <summary>
    /// Non-suite load, branching by platform. Basic songs and desktop use the clip already in
    /// GameDate.AudioBGClip on Unity sources. iPhone custom songs go through LoadAudio_IOS and
    /// Android custom songs through LoadAudio_Android. Where cached end data exists, ReadyEndTime,
    /// QuietTime and ReadyEnd 1 are set now and Preview gets no clip; otherwise Preview gets the
    /// song for analysis.
    /// </summary>
    private void AudioInitial()
    {
        AudioBG.volume = GameDate.BGVolume;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                if (GameDate.UseBasicSong == true)
                {
                    // With no preloaded clip nothing is assigned here, and UI_In quits to song
                    // select if AudioBG still has no clip.
                    if (GameDate.AudioBGClip != null)
                    {
                        AudioBG.clip = GameDate.AudioBGClip;
                        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                        {
                            NoteAudioBG.clip = GameDate.AudioBGClip;
                            if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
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
                    StageCreationNotes.UseIOSMode = UseIOSMode;
                    StageCreationNotes.DiffInit();

                    StartCoroutine(UI_In());
                }
                else
                {
                    // Missing file: UI_In starts first and runs up to its first yield before
                    // UseIOSMode and the generator flags are set below.
                    if (File.Exists(Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav") == false)
                    {
                        StartCoroutine(UI_In());
                        UseIOSMode = false;
                        StageCreationNotes.UseIOSMode = UseIOSMode;
                        StageCreationNotes.DiffInit();

                        print("UseIOSMode:false");
                    }
                    else
                    {
                        StartCoroutine(LoadAudio_IOS());
                    }
                }
                break;
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXPlayer:
            default:
                if (GameDate.AudioBGClip != null)
                {
                    AudioBG.clip = GameDate.AudioBGClip;
                    if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                    {
                        NoteAudioBG.clip = GameDate.AudioBGClip;
                        if (GameDate.UseBasicSong == true)
                        {
                            if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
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
                            if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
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
                UseIOSMode = false;
                StageCreationNotes.UseIOSMode = false;
                StageCreationNotes.DiffInit();

                StartCoroutine(UI_In());
                break;
            case RuntimePlatform.Android:
                if (GameDate.UseBasicSong == true)
                {
                    if (GameDate.AudioBGClip != null)
                    {
                        AudioBG.clip = GameDate.AudioBGClip;
                        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                        {
                            NoteAudioBG.clip = GameDate.AudioBGClip;
                            if (GameDate.BasicSongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.BasicSongDates[GameDate.SongID].QuietTime <= 0)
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
                    StageCreationNotes.DiffInit();

                    StartCoroutine(UI_In());
                }
                else
                {
                    // Android custom songs read GameDate.AudioPath, not the SongDates path used in
                    // suite mode.
                    if (File.Exists(GameDate.AudioPath) == false)
                    {
                        UseIOSMode = false;
                        StageCreationNotes.UseIOSMode = false;
                        StageCreationNotes.DiffInit();
                        StartCoroutine(UI_In());
                        print("擋案不存在");
                    }
                    else
                    {
                        StartCoroutine(LoadAudio_Android());
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Custom-song load on iPhone. With the native backend it wires up the heard, note and preview
    /// players as the suite loader does, or drops to Unity sources when the WAV is missing. Without
    /// the native backend it reads the file through WWW into the three AudioSources. It then tells
    /// the generator which backend is in use and starts the matching intro.
    /// </summary>
    IEnumerator LoadAudio_IOS()
    {
        string vSongPath = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav";
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            if (File.Exists(vSongPath) == false)
            {
                // AudioBG gets no clip on this path, so UI_In quits unless it already had one.
                UseIOSMode = false;
                print("UseIOSMode:false");
            }
            else
            {
                IOSAudioPlayerManager._InputSongPath(vSongPath);
                IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);
                if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                {
                    IOSAudioPlayerManager._InputSongPath(vSongPath, 0);
                    IOSAudioPlayerManager._SetVolume(0, 0);
                    if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                    {
                        IOSAudioPlayerManager._InputSongPath(vSongPath, 1);
                        IOSAudioPlayerManager._SetVolume(0, 1);
                        IOSAudioPlayerManager._SetRate(2, 1);
                    }
                    else
                    {
                        ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
                        QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
                        StageCreationNotes.ReadyEndTime = ReadyEndTime;
                        GameDate.ReadyEnd = 1;
                    }
                }
                print("UseIOSMode:true");
            }
        }
        else
        {
            print("Usewww");
            WWW IOSwww = new WWW("file://" + vSongPath);
            yield return IOSwww;
            if (!string.IsNullOrEmpty(IOSwww.error) || IOSwww.bytesDownloaded <= 0)
            {
                print(IOSwww.error);
            }
            else
            {
                if (IOSwww.GetAudioClip(false, true) != null)
                {
                    AudioBG.clip = IOSwww.GetAudioClip(false, true);
                    // Yielding a plain object such as a clip only waits one frame.
                    yield return AudioBG.clip;
                    if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                    {
                        NoteAudioBG.clip = IOSwww.GetAudioClip(false, true);
                        yield return NoteAudioBG.clip;
                        if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                        {
                            Preview.clip = IOSwww.GetAudioClip(false, true);
                            yield return Preview.clip;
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
                {
                    print("Loading error");
                }
            }
        }
        StageCreationNotes.UseIOSMode = UseIOSMode;
        StageCreationNotes.DiffInit();
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            StartCoroutine(UI_In_IOS());
        }
        else
        {
            StartCoroutine(UI_In());
        }
    }

    /// <summary>
    /// Custom-song load on Android. Each channel gets its clip from its own WWW request on the same
    /// file, with 0.2 s pauses in between. The heard clip is also stored in GameDate.AudioBGClip
    /// through a further GetAudioClip call. Failures only log, and UI_In then quits if AudioBG has
    /// no clip.
    /// </summary>
    IEnumerator LoadAudio_Android()
    {
        WWW Androidwww = new WWW("file://" + GameDate.AudioPath);
        yield return Androidwww;
        if (!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0)
        {
            print(Androidwww.error);
        }
        else
        {
            if (Androidwww.GetAudioClip(false, true) != null)
            {
                AudioBG.clip = Androidwww.GetAudioClip(false, true);
                yield return AudioBG.clip;
                GameDate.AudioBGClip = Androidwww.GetAudioClip(false, true);
                if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
                {
                    WWW Androidwww2 = new WWW("file://" + GameDate.AudioPath);
                    yield return Androidwww2;
                    yield return new WaitForSeconds(0.2f);
                    NoteAudioBG.clip = Androidwww2.GetAudioClip(false, true);
                    yield return NoteAudioBG.clip;
                    if (GameDate.SongDates[GameDate.SongID].ReadyEndTime <= 0 || GameDate.SongDates[GameDate.SongID].QuietTime <= 0)
                    {
                        WWW Androidwww3 = new WWW("file://" + GameDate.AudioPath);
                        yield return Androidwww3;
                        yield return new WaitForSeconds(0.2f);
                        Preview.clip = Androidwww3.GetAudioClip(false, true);
                        yield return Preview.clip;
                    }
                    else
                    {
                        ReadyEndTime = GameDate.SongDates[GameDate.SongID].ReadyEndTime;
                        QuietTime = GameDate.SongDates[GameDate.SongID].QuietTime;
                        StageCreationNotes.ReadyEndTime = ReadyEndTime;
                        GameDate.ReadyEnd = 1;
                        Preview.clip = null;
                    }
                    yield return new WaitForSeconds(0.2f);
                }
                else
                {
                    NoteAudioBG.clip = null;
                    Preview.clip = null;
                }
            }
            else
            {
                print("Loading error");
            }
        }
        UseIOSMode = false;
        StageCreationNotes.UseIOSMode = false;
        StageCreationNotes.DiffInit();
        StartCoroutine(UI_In());
    }

    /// <summary>
    /// One-time screen setup: background picture, song title when one is known, the pause handler
    /// and the suite start handler. Event and suite stages have Retry removed from the pause menu.
    /// </summary>
    private void UIInitial()
    {
        PicBg.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("Texture/Role/Pic_Sce2_RolePicB0");
        if (GameDate.AudioName != null)
        {
            UI_GameTop.Instance.SongSet();
        }
        UI_GameTop.Instance.ShowInitialSet();
        UI_GameTop.Instance.PauseEvent = OnPauseEvent;
        if (GameDate.stageType == GameDate.StageType.Event || GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            PauseOption.Instance.RetryClose();
        }

        if (GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            UI_GameTop.Instance.SuiteStartEvent = OnSuiteStart;
            UI_GameTop.Instance.SuiteInitSet(true);
        }
        else
        {
            UI_GameTop.Instance.SuiteInitSet(false);
        }
    }

    /// <summary>
    /// Intro for non-suite play on Unity sources. It quits at once if AudioBG has no clip, disables
    /// the native components, and sets SongLength, ReadyEndTime and QuietTime. It then starts the
    /// analysis channels, closes the loading page, shows Ready and the check line, and finally
    /// plays the heard track and sets Playing.
    /// </summary>
    IEnumerator UI_In()
    {
        if (AudioBG.clip == null)
        {
            OnBntMouseDown_Quit(0, null);
            yield break;
        }
        IOSAudioOff();
        UIInitial();

        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            if (GameDate.ReadyEnd == 0)
            {
                Preview.Play();
            }
            // Time mode cuts the song at TimeModeLength and ends 3 s before it; e.g. 60 gives
            // ReadyEndTime 57 and QuietTime 60.
            if (GameDate.TimeMode == true)
            {
                GameDate.SongLength = GameDate.TimeModeLength;
                ReadyEndTime = GameDate.SongLength - 3;
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.SongLength;
            }
            else
            {
                GameDate.SongLength = AudioBG.clip.length;
                // With ReadyEnd 1, the cached values set by the loader stay in place.
                if (GameDate.ReadyEnd == 0)
                {
                    ReadyEndTime = GameDate.SongLength - 3;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                }
            }
        }
        else
        {
            if (GameDate.TimeMode == true)
            {
                GameDate.SongLength = GameDate.TimeModeLength;
                ReadyEndTime = GameDate.SongLength - 3;
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.SongLength;
            }
            else
            {
                // List mode ends 3 s before the last note in NoteList, which must be non-empty;
                // QuietTime is 1 s after that note.
                if (GameDate.AudioBGClip != null)
                {
                    GameDate.SongLength = GameDate.AudioBGClip.length;
                }
                else
                {
                    GameDate.SongLength = AudioBG.clip.length;
                }
                ReadyEndTime = GameDate.NoteList[GameDate.NoteList.Count - 1] - 3;
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.NoteList[GameDate.NoteList.Count - 1] + 1;
            }
        }
       
        GameDate.Pause = false;
        float RTime1 = Time.realtimeSinceStartup;

        {
            // EarlyLength is the planned intro length and equals the waits below: 2 + 1 + 0.9 + 2
            // + NoteDelayTime = 5.9 + NoteDelayTime. The Event challenge screen adds 4.5, giving
            // 10.4 + NoteDelayTime. The generator's timer starts at the negative of it.
            float EarlyLength;
            if (GameDate.stageType == GameDate.StageType.Event)
            {
                EarlyLength = 10.4f + NoteDelayTime;
                StageCreationNotes.PhaseTimer = -EarlyLength;
            }
            else
            {
                EarlyLength = 5.9f + NoteDelayTime;
                StageCreationNotes.PhaseTimer = -EarlyLength;
            }
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                NoteAudioBG.Play();
            }

            yield return new WaitForSeconds(2);
            UILoadPage.Instance.CloseLoadPage(1.3f);
            yield return new WaitForSeconds(1);
            yield return new WaitForSeconds(0.9f);
            UI_GameTop.Instance.Show();

            switch (GameDate.stageType)
            {
                case GameDate.StageType.Event:
                    UI_GameTop.Instance.ChallengeTargetShow();
                    yield return new WaitForSeconds(4.5f);
                    // PhaseTimer also runs through this extra wait, so the forced-end threshold in
                    // GamePhase is pushed back by the same 4.5 s.
                    PhaseTimerEarlyTime += 4.5f;
                    break;
            }

            StartCoroutine(ShowReady());
            CheckLineStart();

            yield return new WaitForSeconds(2);
            yield return new WaitForSeconds(NoteDelayTime);

            UI_GameTop.Instance.TimePointStart();
            AudioBG.Play();
            GameDate.StageStatu = GameDate.StageStatus.Playing;

            // Subtracts the amount by which real time elapsed since RTime1 exceeded EarlyLength;
            // e.g. 8.55 s elapsed against a planned 8.4 subtracts 0.15. realtimeSinceStartup is
            // not affected by timeScale.
            StageCreationNotes.PhaseTimer -= Time.realtimeSinceStartup - RTime1 - EarlyLength;
        }
    }

    /// <summary>
    /// Native twin of UI_In. It disables the Unity sources, reads lengths from the native player,
    /// and starts IOSPreviewBG, IOSNoteAudioBG and IOSAudioBG with the same timing. It has no
    /// missing-clip check, and its List-mode end time has no 45 s floor.
    /// </summary>
    IEnumerator UI_In_IOS()
    {
        UnityAudioOff();
        UIInitial();
        if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
        {
            if (GameDate.ReadyEnd == 0)
            {
                IOSPreviewBG.Play();
            }
            if (GameDate.TimeMode == true)
            {
                GameDate.SongLength = GameDate.TimeModeLength;
                ReadyEndTime = GameDate.SongLength - 3;
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.SongLength;
            }
            else
            {
                GameDate.SongLength = IOSAudioPlayerManager._duration();
                if (GameDate.ReadyEnd == 0)
                {
                    ReadyEndTime = GameDate.SongLength - 3;
                    StageCreationNotes.ReadyEndTime = ReadyEndTime;
                }
            }
        }
        else
        {
            if (GameDate.TimeMode == true)
            {
                GameDate.SongLength = GameDate.TimeModeLength;
                ReadyEndTime = GameDate.SongLength - 3;
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.SongLength;
            }
            else
            {
                GameDate.SongLength = IOSAudioPlayerManager._duration();

                ReadyEndTime = GameDate.NoteList[GameDate.NoteList.Count - 1] - 3;
                StageCreationNotes.ReadyEndTime = ReadyEndTime;
                QuietTime = GameDate.NoteList[GameDate.NoteList.Count - 1] + 1;
            }
        }

        GameDate.Pause = false;
        float RTime1 = Time.realtimeSinceStartup;
        {
            float EarlyLength;
            if (GameDate.stageType == GameDate.StageType.Event)
            {
                EarlyLength = 10.4f + NoteDelayTime;
                StageCreationNotes.PhaseTimer = -EarlyLength;
            }
            else
            {
                EarlyLength = 5.9f + NoteDelayTime;
                StageCreationNotes.PhaseTimer = -EarlyLength;
            }
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                IOSNoteAudioBG.Play();
            }

            yield return new WaitForSeconds(2);
            UILoadPage.Instance.CloseLoadPage(1.3f);
            yield return new WaitForSeconds(1);
            yield return new WaitForSeconds(0.9f);
            UI_GameTop.Instance.Show();

            switch (GameDate.stageType)
            {
                case GameDate.StageType.Event:
                    UI_GameTop.Instance.ChallengeTargetShow();
                    yield return new WaitForSeconds(4.5f);
                    PhaseTimerEarlyTime += 4.5f;
                    break;
            }

            StartCoroutine(ShowReady());
            CheckLineStart();

            yield return new WaitForSeconds(2);
            yield return new WaitForSeconds(NoteDelayTime);

            UI_GameTop.Instance.TimePointStart();
            IOSAudioBG.Play();
            GameDate.StageStatu = GameDate.StageStatus.Playing;

            StageCreationNotes.PhaseTimer -= Time.realtimeSinceStartup - RTime1 - EarlyLength;
        }
    }

    /// <summary>
    /// Pauses only the heard track and freezes the active notes. The analysis channels keep
    /// playing, and GamePhase_Advance keeps watching them. UI_wait blocks another toggle for 0.7 s.
    /// </summary>
    IEnumerator Pause()
    {
        UI_GameTop.Instance.PlayPause();
        GameDate.Pause = true;
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            IOSAudioBG.Pause();
        }
        else
        {
            AudioBG.Pause();
        }
        PauseOption.Instance.Show();
        NotenAnimationStop();

        UI_wait = true;
        yield return new WaitForSeconds(0.7f);
        UI_wait = false;
    }

    /// <summary>
    /// Closes the menu, replays Ready after 0.5 s and, 2.2 s later (after ShowReady's 1.95 s),
    /// unpauses and resumes the heard track and note animations. UI_wait covers the whole 2.7 s.
    /// </summary>
    IEnumerator Resume()
    {
        UI_wait = true;
        UI_GameTop.Instance.PlayResume();
        PauseOption.Instance.Close();
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ShowReady());
        yield return new WaitForSeconds(2.2f);
        UI_wait = false;
        GameDate.Pause = false;
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            IOSAudioBG.Play();
        }
        else
        {
            AudioBG.Play();
        }
        NotenAnimationPlay();
    }

    /// <summary>
    /// Restarts the stage in place. It stops the heard track, clears every active note under a
    /// black fade, resets the timers, stage data and generator, then replays a shorter intro and
    /// starts the song again with the same drift correction as UI_In. A running note channel is
    /// paused and later resumed where it was; a stopped one is not restarted.
    /// </summary>
    IEnumerator Retry()
    {
        UI_GameTop.Instance.PlayResume();
        PauseOption.Instance.Close();
        UI_GameTop.Instance.TimePointOut();
        yield return new WaitForSeconds(0.6f);
        if (StageCreationNotes.UseLockPos == true)
        {
            StageCreationNotes.CloseAllLockStartFXClose();
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            IOSAudioBG.Stop();
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                if (IOSNoteAudioBG.isPlaying() == true)
                {
                    IOSNoteAudioBG.Pause();
                }
                else
                {
                    IOSNoteAudioBG.CurrentTime = 0;
                }
            }
        }
        else
        {
            AudioBG.Pause();
            AudioBG.time = 0;
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                if (NoteAudioBG.time > 0)
                {
                    NoteAudioBG.Pause();
                }
            }
        }

        UILoadPage.Instance.BlackPageFadeIn(0.5f);
        yield return new WaitForSeconds(0.6f);
        // DelNote must remove the note from ActiveNoteList, or this loop never ends.
        while (UnitySingletonG<StageData>.Instance.ActiveNoteList.Count > 0)
        {
            UnitySingletonG<StageData>.Instance.ActiveNoteList[0].DelNote();
        }
        PhaseTimer = 0;
        AICount = 0;
        GameDate.StageRetry();

        StageCreationNotes._Reset();
        UILoadPage.Instance.BlackPageFadeOut(0.5f);
        StageData.OnRetryEvent();
        yield return new WaitForSeconds(1);
        UI_GameTop.Instance.TimePointReset();

        GameDate.Pause = false;
        float RTime1 = Time.realtimeSinceStartup;
        float EarlyLength;
        // Event stages show the challenge target again for 4.5 s, and EarlyLength 6.5 +
        // NoteDelayTime matches the 4.5 + 2 + NoteDelayTime of waiting. Other stages wait only 2 +
        // NoteDelayTime.
        switch (GameDate.stageType)
        {
            case GameDate.StageType.Event:
                UI_GameTop.Instance.ChallengeTargetShow();
                yield return new WaitForSeconds(4.5f);
                PhaseTimerEarlyTime = 6.5f;
                EarlyLength = 6.5f + NoteDelayTime;
                StartCoroutine(ShowReady());
                CheckLineStart();

                yield return new WaitForSeconds(2);
                yield return new WaitForSeconds(NoteDelayTime);
                break;
            default:
                PhaseTimerEarlyTime = 2f;
                EarlyLength = 2f + NoteDelayTime;
                StartCoroutine(ShowReady());
                CheckLineStart();

                yield return new WaitForSeconds(2);
                yield return new WaitForSeconds(NoteDelayTime);
                break;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                if (IOSNoteAudioBG.CurrentTime > 0)
                {
                    IOSNoteAudioBG.Play();
                }
            }
            IOSAudioBG.Play();
        }
        else
        {
            if (StageCreationNotes.creationMode == CreationNotes.CreationMode.PreviewList)
            {
                if (NoteAudioBG.time > 0)
                {
                    NoteAudioBG.Play();
                }
            }
            AudioBG.Play();
        }
        GameDate.StageStatu = GameDate.StageStatus.Playing;

        // Same drift correction as UI_In, measured from the moment Pause was cleared above.
        StageCreationNotes.PhaseTimer -= Time.realtimeSinceStartup - RTime1 - EarlyLength;
    }

    /// <summary>
    /// Quit path for normal stages. It stops the generator, fades the music over 1 s behind the
    /// loading page, resets stage data, closes the native players and loads SelectSong.
    /// </summary>
    IEnumerator ToSelectSongs()
    {
        StageCreationNotes.enabled = false;
        PauseOption.Instance.Close();
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            StartCoroutine(IOSAudioPlayerManager.VolumeTo(0, 1));
        }
        else
        {
            iTween.AudioTo(AudioBG.gameObject, 0, 1, 1);
        }
        UILoadPage.Instance.ShowLoadPage(1f);
        UI_GameTop.Instance.Close();
        yield return new WaitForSeconds(1f);
        GameDate.StageReset();
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            IOSAudioPlayerManager._CloseAllAudioPlayer();
        }
        SceneManager.LoadScene("SelectSong");
    }

    /// <summary>
    /// Quit path for Event and suite stages; same sequence, but it leaves through
    /// GameDate.ToChapter.
    /// </summary>
    IEnumerator ToChapter()
    {
        StageCreationNotes.enabled = false;
        PauseOption.Instance.Close();
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            StartCoroutine(IOSAudioPlayerManager.VolumeTo(0, 1, 0));
        }
        else
        {
            iTween.AudioTo(AudioBG.gameObject, 0, 1, 1);
        }
        UILoadPage.Instance.ShowLoadPage(1f);
        UI_GameTop.Instance.Close();
        yield return new WaitForSeconds(1f);
        GameDate.StageReset();
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            IOSAudioPlayerManager._CloseAllAudioPlayer();
        }
        GameDate.ToChapter();
    }

    /// <summary>
    /// Ends the stage and loads the result scene. WaitTime is a code: -3 full combo, -2 normal
    /// clear, -1 fail; any other value is a literal wait clamped to 0–10 s. For the codes, the wait
    /// runs from the current audio position to QuietTime within a short range, while the music
    /// fades out over the wait plus 1 s.
    /// </summary>
    IEnumerator ToResult(float WaitTime)
    {
        UI_GameTop.Instance.TimePointOut();
        StageCreationNotes.enabled = false;

        float AudioTime = 0;
        float TimeMax = 0;
        // AudioTime is the current position, or the full length once the track has stopped. A
        // finished song then gives a negative span, which the clamps lift to their minimum.
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            if (IOSAudioBG.isPlaying() == true)
            {
                AudioTime = IOSAudioBG.CurrentTime;
            }
            else
            {
                AudioTime = IOSAudioPlayerManager._duration();
            }
            TimeMax = IOSAudioPlayerManager._duration();
        }
        else
        {
            if (AudioBG.isPlaying == true)
            {
                AudioTime = AudioBG.time;
            }
            else
            {
                AudioTime = AudioBG.clip.length;
            }
            TimeMax = AudioBG.clip.length;
        }
        if (WaitTime == -3) //FullComboEND
        {
            GetComponent<AudioSource>().PlayOneShot(EndSE1);
            yield return new WaitForSeconds(1f);
            GetComponent<AudioSource>().PlayOneShot(EndSE2);
            // E.g. QuietTime 185, length 190, position 180: 186 - 180 = 6 s, kept within 2–7. The
            // 1 s between the two end sounds comes on top of this.
            WaitTime = Mathf.Clamp(QuietTime + 1, 0, TimeMax) - AudioTime;
            WaitTime = Mathf.Clamp(WaitTime, 2, 7);
        }
        else
        {
            if (WaitTime == -2) //GoodEnd
            {
                WaitTime = Mathf.Clamp(QuietTime, 0, TimeMax) - AudioTime;
                WaitTime = Mathf.Clamp(WaitTime, 1, 7);
            }
            else
            {
                if (WaitTime == -1) //FailEnd
                {
                    GetComponent<AudioSource>().PlayOneShot(FailSE);
                    WaitTime = Mathf.Clamp(QuietTime, 0, TimeMax) - AudioTime;
                    WaitTime = Mathf.Clamp(WaitTime, 1, 7);
                }
                else
                {
                    WaitTime = Mathf.Clamp(WaitTime, 0, 10);
                }
            }
        }
  
        // Mathf.Clamp(w, 2, w) only raises waits below 2 s to 2 in time mode.
        if (GameDate.TimeMode == true)
        {
            WaitTime = Mathf.Clamp(WaitTime, 2, WaitTime);
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            StartCoroutine(IOSAudioPlayerManager.VolumeFadeOut(0, WaitTime + 1));
        }
        else
        {
            // The fade lasts 1 s longer than the wait, covering the 1 s black fade that follows.
            iTween.AudioTo(AudioBG.gameObject, 0, 1, WaitTime + 1);
        }

        yield return new WaitForSeconds(WaitTime);

        UILoadPage.Instance.BlackPageFadeIn(1f);
        UI_GameTop.Instance.Close();
        yield return new WaitForSeconds(1f);
        if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode == true)
        {
            IOSAudioPlayerManager._Stop();
            IOSAudioPlayerManager._CloseAllAudioPlayer();
        }
        // Suite stages use the Result2 scene.
        if (GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            SceneManager.LoadScene("Result2");
        }
        else
        {
            SceneManager.LoadScene("Result");
        }
    }

    /// <summary>
    /// Ready banner: shown for 1.5 s, then faded and squashed out, and hidden after 1.95 s in all.
    /// Every caller waits at least 2 s after starting it.
    /// </summary>
    IEnumerator ShowReady()
    {

        UI_Ready.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        UI_Ready.GetComponent<Tool_iTweenSet>().ColorSet(Tool_iTweenSet.Style.To,
            new Color(1, 1, 1, 0), new Color(0.5f, 0.5f, 0.5f, 0.5f),
            0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);

        yield return new WaitForSeconds(0.15f);
        UI_Ready.GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.To,
            new Vector3(2.5f, 0.2f, 1), new Vector3(1, 1, 1),
            0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);
        UI_ReadyFrame.ColorTo(new Color(0.04f, 0.04f, 0.04f, 0), 0.2f);
        yield return new WaitForSeconds(0.3f);


        UI_Ready.SetActive(false);
    }

    #region Button_events

    /// <summary>
    /// Pause toggle given to UI_GameTop in UIInitial; it acts only during play and outside a
    /// transition.
    /// </summary>
    private void OnPauseEvent()
    {
        if (GameDate.StageStatu == GameDate.StageStatus.Playing)
        {
            if (UI_wait == false)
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
    }

    /// <summary>
    /// Same toggle as OnPauseEvent, with the button callback signature.
    /// </summary>
    void OnBntMouseDown_Pause(int index, GameObject bnt)
    {
        if (GameDate.StageStatu == GameDate.StageStatus.Playing)
        {
            if (UI_wait == false)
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
    }
    /// <summary>
    /// The menu's Resume starts Resume directly, without the Playing and UI_wait checks of the
    /// toggle.
    /// </summary>
    void OnBntMouseDown_Resume(int index, GameObject bnt)
    {
        StartCoroutine(Resume());
    }
    void OnBntMouseDown_Retry(int index, GameObject bnt)
    {
        StartCoroutine(Retry());
    }
    /// <summary>
    /// Status End is set first, so GamePhase's end branches stop matching. Event and suite stages
    /// return to the chapter, others to song select. UI_In also calls this when no clip loaded.
    /// </summary>
    void OnBntMouseDown_Quit(int index, GameObject bnt)
    {
        if (GameDate.stageType == GameDate.StageType.Event ||
            GameDate.stageType == GameDate.StageType.SuiteMode)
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
    /// Shows the check line and starts its parent's rotation; RetryEvent undoes both.
    /// </summary>
    void CheckLineStart()
    {
        CheckLine.SetActive(true);
        Origin.enabled = true;
    }

    /// <summary>
    /// Plays each active note's animation from the time NotenAnimationStop kept, and resumes its
    /// tweens, including the arrow of arrow notes.
    /// </summary>
    void NotenAnimationPlay()
    {
        foreach (Note note in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            note.NoteRenderer.gameObject.GetComponent<Animation>().Play();
            iTween.Resume(note.NoteRenderer.gameObject);
            if (note.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                note.Arrow.gameObject.GetComponent<Animation>().Play();
                iTween.Resume(note.Arrow.gameObject);
            }
        }
    }

    /// <summary>
    /// Freezes notes for a pause. Animation.Stop rewinds the state to 0, so the state's time is
    /// read first and written back after stopping; tweens are held with iTween.Pause.
    /// </summary>
    void NotenAnimationStop()
    {
        foreach (Note note in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            float NowTime = note.NoteRenderer.gameObject.GetComponent<Animation>()[note.NoteRenderer.gameObject.GetComponent<Animation>().clip.name].time;
            note.NoteRenderer.gameObject.GetComponent<Animation>().Stop();
            note.NoteRenderer.gameObject.GetComponent<Animation>()[note.NoteRenderer.gameObject.GetComponent<Animation>().clip.name].time = NowTime;
            iTween.Pause(note.NoteRenderer.gameObject);
            if (note.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                float NowTime2 = note.Arrow.gameObject.GetComponent<Animation>()[note.Arrow.gameObject.GetComponent<Animation>().clip.name].time;
                note.Arrow.gameObject.GetComponent<Animation>().Stop();
                note.Arrow.gameObject.GetComponent<Animation>()[note.Arrow.gameObject.GetComponent<Animation>().clip.name].time = NowTime2;
                iTween.Pause(note.Arrow.gameObject);
            }
        }
    }

    #endregion Button_events

    /// <summary>
    /// Forwards to the combo display only when GameDate.ComboShow is on; otherwise the event is
    /// ignored.
    /// </summary>
    private void ComboClear()
    {
        if (GameDate.ComboShow == true)
        {
            UI_Combo.ComboClear();
        }
        else
        {
        }
    }

    /// <summary>
    /// Called on full-combo endings; same ComboShow gate.
    /// </summary>
    private void ComboEnd()
    {
        if (GameDate.ComboShow == true)
        {
            UI_Combo.ComboEnd();
        }
        else
        {
        }
    }

    /// <summary>
    /// Handles each judged hit. In suite mode it scores the hit and, while playing, costs life:
    /// grade 0 or below takes 25, grade 1 takes 15, and higher grades take nothing. At 0 or less
    /// life the song fails at once; e.g. from 40, a miss leaves 15 and a grade-1 hit then reaches
    /// 0. Other stages only update the combo display.
    /// </summary>
    private void ComboSet(int HitGrade)
    {
        if (GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            SuiteModeData.CalScore(HitGrade);
            UI_GameTop.Instance.ScoreUpdate(1);
            UI_GameTop.Instance.ScoreRateSet();
            if (HitGrade <= 0 && GameDate.StageStatu == GameDate.StageStatus.Playing)
            {
                StageData.Life -= 25;
                if (StageData.Life <= 0)
                {
                    // The status goes straight to End, so GamePhase's Fail branch never starts a
                    // second ending for this one.
                    GameDate.StageStatu = GameDate.StageStatus.End;
                    EndFX.FailEndFX();
                    StageData.OnGameEndEvent(0);
                    SuiteModeData.EndSongCalculate();
                    iTween.ShakeRotation(MainCamera, new Vector3(0, 0, 3f), 1);

                    iTween.ShakeRotation(PicBg.transform.parent.gameObject, new Vector3(0, 3f, 3), 1);
                    StartCoroutine(ToResult(-1));
                }
                else
                {
                    iTween.ShakeRotation(PicBg.transform.parent.gameObject, new Vector3(0, 1f, 1), 0.5f);
                }

                UI_GameTop.Instance.LifeUpdate();
            }
            else
            {
                if (HitGrade == 1 && GameDate.StageStatu == GameDate.StageStatus.Playing)
                {
                    StageData.Life -= 15;
                    if (StageData.Life <= 0)
                    {
                        GameDate.StageStatu = GameDate.StageStatus.End;
                        EndFX.FailEndFX();
                        StageData.OnGameEndEvent(0);
                        SuiteModeData.EndSongCalculate();
                        iTween.ShakeRotation(MainCamera, new Vector3(0, 0, 3f), 1);
                        iTween.ShakeRotation(PicBg.transform.parent.gameObject, new Vector3(0, 0, 3), 1);
                        StartCoroutine(ToResult(-1));
                    }
                    else
                    {
                        iTween.ShakeRotation(PicBg.transform.parent.gameObject, new Vector3(0, 0, 1), 0.5f);
                    }

                    UI_GameTop.Instance.LifeUpdate();
                }
            }
        }

        if (GameDate.ComboShow == true)
        {
            UI_Combo.ComboSet(HitGrade);
        }
    }

    /// <summary>
    /// Routes the native finish callback by player ID string. The IDs are the ones set in Awake,
    /// and any other ID is ignored.
    /// </summary>
    void IOSFinishPlaying(string PlayerID)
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
    /// Disables the native components when Unity sources play the song.
    /// </summary>
    void IOSAudioOff()
    {
        IOSAudioBG.enabled = false;
        IOSNoteAudioBG.enabled = false;
        IOSPreviewBG.enabled = false;
    }

    /// <summary>
    /// Disables the Unity sources and their spectrum components when the native players are used.
    /// </summary>
    void UnityAudioOff()
    {
        AudioBG.enabled = false;
        NoteAudioBG.GetComponent<Spectrum>().enabled = false;
        NoteAudioBG.enabled = false;
        Preview.GetComponent<SpectrumPreview>().enabled = false;
        Preview.enabled = false;
    }

    /// <summary>
    /// Retry handler from StageData: hides the check line, turns its parent back to 90° about Y and
    /// stops the rotator until CheckLineStart runs again, then resets stage data.
    /// </summary>
    void RetryEvent()
    {
        CheckLine.SetActive(false);
        CheckLine.transform.parent.localEulerAngles = new Vector3(0, 90, 0);
        CheckLine.transform.parent.GetComponent<Tool_transform>().enabled = false;

        StageData.Reset();
    }
}
