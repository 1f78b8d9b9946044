/*
 * Runs one MIDI rhythm stage. Awake loads the chosen song's game, background and tempo-rate tracks
 * into the shared GameDate and StageData state, and Start wires the pause menu, the lock-position
 * schedule and the life rules. The UI_In coroutine then moves the stage through Ready into
 * Playing. While playing, Update advances PhaseTimer, scaled by StageData.BPMRate, which paces
 * tempo changes, background MIDI sounds and the lock schedule. Hits arrive through StageData
 * events subscribed in OnEnable, and ComboSet scores them and changes life. Clear or fail states
 * end in the result scene, while pause, resume, retry and quit run as coroutines gated by UI_wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Main_MusicGame01_Midi : MonoBehaviour
{
    /// <summary>
    /// Song position in seconds, scaled by BPMRate. It advances only while the stage is unpaused
    /// and Playing, and Awake and RetryEvent reset it to zero.
    /// </summary>
    public float PhaseTimer = 0f;

    /// <summary>
    /// Index of the next BGMidiDatas entry to schedule. Entries are taken in list order, each only
    /// once PhaseTimer reaches its time, so an entry waits behind every entry listed before it.
    /// </summary>
    int BGMidiId = 0;
    /// <summary>
    /// Index of the next BPMRateDatas entry. Like BGMidiId, it only moves forward, until RetryEvent
    /// resets it.
    /// </summary>
    int BPMRateId = 0;
    List<MidiNoteData> GameMidiDatas;
    List<MidiNoteData> BGMidiDatas;
    /// <summary>
    /// Starts empty so the Count check in AutoPlayMidiBG still works when the selected pattern has
    /// no rate track.
    /// </summary>
    List<MidiNoteData> BPMRateDatas = new List<MidiNoteData>();
    /// <summary>
    /// Seconds of unpaused play between a background event's time being reached and its sound
    /// playing. Awake replaces this default with GameDate.NoteDelayTime, and chapter 2 sets it
    /// again in Start.
    /// </summary>
    float NoteDelayTime = 2.5f;        

    //Note
    CreationNotes_Midi creationNotes;
    /// <summary>
    /// Number of 60-second lock segments already applied. Segment n applies once PhaseTimer exceeds
    /// 60*n.
    /// </summary>
    int LockModeAICount = 0;
    /// <summary>
    /// The three LockModeAI tables are indexed [GameDate.SceneModeLv, column], with five level rows
    /// (0 to 4) and six columns.
    /// </summary>
    bool[,] LockModeAI_ComboLock;
    float[,] LockModeAI_LockPosTime;
    Note.LockMode[,] LockModeAI_LockMode;
    public GameObject MainCamera;
    [HideInInspector]
    public Transform[] CameraPath;
    public GameObject RolePic;
    public GameObject CheckLine;    
    /// <summary>
    /// Default life values, overwritten by LifeSystemSet in Start according to
    /// GameDate.MidiLifeDifficulty.
    /// </summary>
    float AddLife = 1f;
    float SubLife_Miss = 25f;
    float SubLife_Bad = 15f;
    float BonusRate = 1f;
    //UI
    UICombo UI_Combo;
    public GameObject UI_Ready;
    public Tool_iTweenSet UI_ReadyFrame;
    /// <summary>
    /// True while the pause or resume transition runs. Pause toggles and application-pause handling
    /// are ignored while it is set.
    /// </summary>
    bool UI_wait = false;    
    EndFX EndFX;
    public AudioClip EndSE1, EndSE2, FailSE, SE_Click;
    public Tool_transform Origin_Game2;
    CheckArea_Bnt2 Check_Bnt2;
    //Creation Note
    void InputTrack()
    {
        // Song ids outside the library list get a MidiSongDate built from chapter and id instead
        // of indexing the list. Chapter 1 uses MidiSongDates, and every other chapter uses
        // MidiSongDates2.
        MidiSongDate MD;

        if (GameDate.chapter == 1)
        {
            if (GameDate.SongID >= MidiSongLib.MidiSongDates.Count || GameDate.SongID < 0)
            {
                MD = new MidiSongDate(GameDate.chapter, GameDate.SongID);
            }
            else
            {
                MD = MidiSongLib.MidiSongDates[GameDate.SongID];
            }
        } else {
            if (GameDate.SongID >= MidiSongLib.MidiSongDates2.Count || GameDate.SongID < 0)
            {
                MD = new MidiSongDate(GameDate.chapter, GameDate.SongID);
            }
            else
            {
                MD = MidiSongLib.MidiSongDates2[GameDate.SongID];
            }
        }
        //BGMID
        BGMidiDatas = MD.BGMidiDatas[GameDate.MidiPatternId];
        //背景音樂

        GameMidiDatas = MD.GameMidiDatas[GameDate.MidiPatternId];
        // The base score is set from the game track of the selected pattern.
        StageData.BaseScoreSet(GameMidiDatas);

        // The rate track is optional per pattern. When it is null, the empty list stays in place
        // and no tempo changes happen.
        if (MD.BPMRateDatas[GameDate.MidiPatternId] != null)
        {
            BPMRateDatas = MD.BPMRateDatas[GameDate.MidiPatternId];
        }

        // Runs before NoteTotal is taken from GameDate.NoteList below.
        MD.GameMidiToGameDate(GameDate.MidiPatternId);
        GameDate.SongLength = MD.Length;
        GameDate.BPM = MD.BPM;

        GameDate.StarValue = MidiSongLib.GetStarValue(GameDate.SongID, GameDate.MidiPatternId, GameDate.chapter);

        UI_GameTop.Instance.SongSet();
        GameDate.NoteCreationMode = CreationNotes.CreationMode.List;
        GameDate.NoteTotal = (GameDate.NoteList.Count);
        GameDate.ReadyEnd = 2;
    }

    void AutoPlayMidiBG()
    {
        // Applies at most one rate change per call, and only for entries of Type 4. The value is
        // clamped to 0.1..5, so 8 becomes 5 and 0.05 becomes 0.1.
        if (BPMRateId < BPMRateDatas.Count && PhaseTimer >= BPMRateDatas[BPMRateId].time && BPMRateDatas[BPMRateId].Type == 4)
        {
            StageData.BPMRate = Mathf.Clamp(BPMRateDatas[BPMRateId].NoteValue, 0.1f, 5f);
            BPMRateId++;
        }

        //背景音樂遞歸
        if (BGMidiId < BGMidiDatas.Count && PhaseTimer >= BGMidiDatas[BGMidiId].time)
        {
            // Started by name so that StopCoroutine("ReadyPlaySE") in retry, quit and result can
            // cancel every sound still waiting.
            StartCoroutine("ReadyPlaySE", BGMidiDatas[BGMidiId]);
            BGMidiId++;

            // Recursing lets every background event that is already due start in the same frame.
            // For example, three events at 4.0 with PhaseTimer at 4.02 all start now instead of
            // one per frame. Each level of recursion also rechecks the rate track.
            AutoPlayMidiBG();//進去在處理這個判別 以免多個bgmusic待檢查
        }
    }

    IEnumerator ReadyPlaySE(MidiNoteData N)
    {
        // Counts only frames where the stage is unpaused and Playing, so pausing holds the
        // countdown. It adds plain Time.deltaTime, not BPMRate-scaled time. The sound plays on the
        // first frame where T reaches NoteDelayTime, which for 2.5 s at 60 fps is about 150
        // playing frames.
        float T = 0f;
        while (true)
        {
            if (!GameDate.Pause && GameDate.StageStatu == GameDate.StageStatus.Playing)
            {
                yield return new WaitForEndOfFrame();
                T += Time.deltaTime;
                if (T >= NoteDelayTime)
                    break;                
            }
            else
                yield return new WaitForEndOfFrame();
        }
        
        //延遲時間過後進入

        UnitySingletonG<SEPlayerSystem>.Instance.PlayMidiBG(N);
    }

    /// <summary>
    /// Called from Start only when creationNotes.UseLockPos is set, which is also the only case in
    /// which Update calls LockModeAI.
    /// </summary>
    void LockModeAILvSet()
    {
        LockModeAI_ComboLock = new bool[,]
         { {false, false, true, true, false , true   },
            {false, true, false, true, true,   false},
            {false, false, true, true, true, true},
            {false, true, true,  true, false, true},
            {true, true, true, true, true, false}
         };
        LockModeAI_LockPosTime = new float[,]
        { {15.0f, 10.0f, 10.0f, 10.0f, 10.0f, 10.0f },
            {10.0f, 6.0f, 6.0f, 10.0f, 6.0f, 10.0f },
            {10.0f, 10.0f, 6.0f, 10.0f, 6.0f, 10.0f },
            {15.0f, 6.0f, 10.0f, 6.0f, 10.0f, 6.0f },
            {  6.0f, 10.0f, 6.0f,  6.0f, 6.0f, 10.0f }};
        LockModeAI_LockMode = new Note.LockMode[,]
        { {Note.LockMode.Line, Note.LockMode.Line, Note.LockMode.Line, Note.LockMode.Line, Note.LockMode.Line, Note.LockMode.Line },
            {Note.LockMode.Line, Note.LockMode.Line, Note.LockMode.Line, Note.LockMode.Line, Note.LockMode.Line, Note.LockMode.Line },
            {Note.LockMode.Line, Note.LockMode.Bezier, Note.LockMode.Line, Note.LockMode.Bezier, Note.LockMode.Line, Note.LockMode.Bezier },
            {Note.LockMode.Bezier, Note.LockMode.Line, Note.LockMode.Bezier, Note.LockMode.Line, Note.LockMode.Bezier, Note.LockMode.Line },
            {Note.LockMode.Line, Note.LockMode.Bezier, Note.LockMode.Line, Note.LockMode.Bezier, Note.LockMode.Line, Note.LockMode.Bezier }
        };
    }

    /// <summary>
    /// Segments 0 to 3 use table columns 0 to 3, and later segments alternate between column 4
    /// (even count) and column 5 (odd count). For example, PhaseTimer above 240 applies count 4 and
    /// column 4, above 300 applies count 5 and column 5, and above 360 applies count 6 and column 4
    /// again. At most one segment advances per frame.
    /// </summary>
    void LockModeAI()
    {
        // The comparison is strict, so segment 0 applies on the first frame in which PhaseTimer is
        // above zero.
        if (PhaseTimer > 60 * LockModeAICount)
        {
            switch (LockModeAICount)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    creationNotes.ComboLockPos = LockModeAI_ComboLock[GameDate.SceneModeLv, LockModeAICount];
                    creationNotes.LockPosTime = LockModeAI_LockPosTime[GameDate.SceneModeLv, LockModeAICount];
                    creationNotes.LockMode = LockModeAI_LockMode[GameDate.SceneModeLv, LockModeAICount];
                    break;
                default:
                    if (LockModeAICount % 2 == 0)
                    {
                        creationNotes.ComboLockPos = LockModeAI_ComboLock[GameDate.SceneModeLv, 4];
                        creationNotes.LockPosTime = LockModeAI_LockPosTime[GameDate.SceneModeLv, 4];
                        creationNotes.LockMode = LockModeAI_LockMode[GameDate.SceneModeLv, 4];
                    }
                    else
                    {
                        creationNotes.ComboLockPos = LockModeAI_ComboLock[GameDate.SceneModeLv, 5];
                        creationNotes.LockPosTime = LockModeAI_LockPosTime[GameDate.SceneModeLv, 5];
                        creationNotes.LockMode = LockModeAI_LockMode[GameDate.SceneModeLv, 5];
                    }
                    break;
            }
            LockModeAICount++;
        }
    }

    /// <summary>
    /// Hit sounds from both note and MIDI events, plain and drag, all route to
    /// SEPlayerSystem.HitMidiSE. OnDisable removes exactly the handlers added here.
    /// </summary>
    void OnEnable()
    {        
        StageData.ComboClear += ComboClear;
        StageData._ComboSet += this.ComboSet;
        StageData.HitNoteSE += UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitMidiSE += UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;

        StageData.HitNoteSE_Drag += UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitMidiSE_Drag += UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.RetryEvent += this.RetryEvent;        
        StageData.PauseEvent += UnitySingletonG<SEPlayerSystem>.Instance.SEPause;
        StageData.ResumeEvent += UnitySingletonG<SEPlayerSystem>.Instance.SEResume;
    }

    void OnDisable()
    {        
        StageData.ComboClear -= ComboClear;
        StageData._ComboSet -= this.ComboSet;
        StageData.HitNoteSE -= UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitMidiSE -= UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;

        StageData.HitNoteSE_Drag -= UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.HitMidiSE_Drag -= UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE;
        StageData.RetryEvent -= this.RetryEvent;
        StageData.PauseEvent -= UnitySingletonG<SEPlayerSystem>.Instance.SEPause;
        StageData.ResumeEvent -= UnitySingletonG<SEPlayerSystem>.Instance.SEResume;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Sending the app to the background mid-play opens the pause menu, unless a pause or
        // resume transition is already running.
        if (pauseStatus && !GameDate.Pause && GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait)
        {
            GameDate.Pause = true;
            StartCoroutine(Pause());
        }
    }

    void Awake()
    {
        // GameDate is loaded before anything reads chapter, song or pattern from it.
        GameDate.DateInitialLoad();
        GameDate.NowScene = GameDate.SceneType.Game;

        FindObject();
        InputTrack();
        // The note delay depends on the move type: Circle for chapter 2 and Down for every other
        // chapter. CheckArea_Bnt2 receives the same value.
        if (GameDate.chapter == 2)
            NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Circle);
        else
            NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Down);
        FindObjectOfType<CheckArea_Bnt2>().NoteDelayTime = NoteDelayTime;
        PhaseTimer = 0f;
        StageData.Reset();
        UI_GameTop.Instance.TimePointReset();

        UnitySingletonG<SEPlayerSystem>.Instance.AudioClipSet(true);
        UnitySingletonG<StageData>.Instance.initial();
    }

    void FindObject()
    {
        // Check_Bnt2 is looked up only for chapter 2, the only branch of Start that uses it.
        UI_Combo = FindObjectOfType<UICombo>();
        creationNotes = FindObjectOfType<CreationNotes_Midi>();
        EndFX = FindObjectOfType<EndFX>();

        if (GameDate.chapter == 2)
            Check_Bnt2 = FindObjectOfType<CheckArea_Bnt2>();
    }

    void Start()
    {
        // Pause-menu buttons are hooked here because PauseOption.Instance is read after every
        // Awake has run.
        PauseOption.Instance.Bnt_Resume.OnBntMouseDown += this.OnBntMouseDown_Resume;
        PauseOption.Instance.Bnt_Retry.OnBntMouseDown += this.OnBntMouseDown_Retry;
        PauseOption.Instance.Bnt_Quit.OnBntMouseDown += this.OnBntMouseDown_Quit;

        if (creationNotes.UseLockPos)
        {
            LockModeAILvSet();
        }
        LifeSystemSet();
        // In chapter 2 the origin spins on Y at the configured speed. With SpinDoubleLine the
        // check line moves to the origin and is stretched to 220 wide. OriginalScale is set to the
        // same value so that later tweens on that object have 220 as their original scale.
        if (GameDate.chapter == 2)
        {
            creationNotes.CheckSpinMode();
            Origin_Game2.RotationValue = new Vector3(0f, GameDate.AudioGame_RotationSpeed, 0f);
            if (GameDate.SpinDoubleLine)
            {
                CheckLine.transform.localPosition = new Vector3(0f, 0f, 0f);
                CheckLine.transform.localScale = new Vector3(220f, 10f, 10f);
                CheckLine.GetComponent<Tool_iTweenSet>().OriginalScale = new Vector3(220f, 10f, 10f);
            }
            // Recomputed after CheckSpinMode, so Check_Bnt2 gets the delay for the final spin
            // setup.
            NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Circle);
            Check_Bnt2.NoteDelayTime = NoteDelayTime;
        }
        StartCoroutine(UI_In());
    }

    void Update()
    {
        // Nothing advances while paused. GamePhase runs on every unpaused frame, whatever the
        // stage state.
        if (!GameDate.Pause)
        {
            if (GameDate.StageStatu == GameDate.StageStatus.Playing)
            {
                // Scaled by the tempo rate. For example, a 0.016 s frame at BPMRate 1.5 advances
                // the timer by 0.024.
                PhaseTimer = PhaseTimer + Time.deltaTime * StageData.BPMRate;
                if (creationNotes.UseLockPos)
                    LockModeAI();
                AutoPlayMidiBG();
            }
            GamePhase();
        }
    }

    void GamePhase()
    {
        // Each end state switches the status to End at once, so its effects and result transition
        // run only once. Playing, and any state not listed, only updates the time display below.
        switch (GameDate.StageStatu)
        {
            case GameDate.StageStatus.Playing:
                break;
            case GameDate.StageStatus.FullComboClear:
            case GameDate.StageStatus.PerfectClear:
                Debug.Log("FullComboEND");
                // FullComboClear passes 0 to FullComboEndFX, and PerfectClear passes 1.
                if (GameDate.StageStatu == GameDate.StageStatus.FullComboClear)
                    EndFX.FullComboEndFX(0);
                else
                    EndFX.FullComboEndFX(1);


                ComboEnd();
                GameDate.StageStatu = GameDate.StageStatus.End;
                StageData.OnGameEndEvent((int)GameDate.getHighScoreStatus.GOOD);
                // The ToResult argument selects an ending: -3 for a full clear, -1 for a fail and
                // -2 for a plain clear.
                StartCoroutine(ToResult(-3f));
                break;
            case GameDate.StageStatus.Fail:
                GameDate.StageStatu = GameDate.StageStatus.End;
                Debug.Log("FailEND");
                EndFX.FailEndFX();
                StageData.OnGameEndEvent((int)GameDate.getHighScoreStatus.FAIL);
                StartCoroutine(ToResult(-1f));
                break;
            case GameDate.StageStatus.GoodClear:
                GameDate.StageStatu = GameDate.StageStatus.End;
                Debug.Log("GoodEND");
                EndFX.PlayEndFX();
                StageData.OnGameEndEvent((int)GameDate.getHighScoreStatus.OK);
                StartCoroutine(ToResult(-2f));//-2f:summary
                break;
        }
        UI_GameTop.Instance.TimePointUpdate(true);
    }

    void CameraIn()
    {
        MainCamera.transform.position = CameraPath[0].transform.position;
        MainCamera.transform.rotation = CameraPath[0].transform.rotation;

        // Aspect bands: above 1.7 uses path 1 (1920/1080 = 1.78), above 1.55 uses path 2 (16:10 =
        // 1.6), above 1.4 uses path 3 (3:2 = 1.5), and anything else uses path 4 (4:3 = 1.33).
        float Scale = (float)Screen.width / (float)Screen.height;
        if (Scale > 17f / 10f)
        {
            iTween.MoveTo(MainCamera, iTween.Hash("position", CameraPath[1].transform,
                "time", 1.2f, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(MainCamera, iTween.Hash("rotation", CameraPath[1].transform,
                "time", 1.2f, "easetype", iTween.EaseType.easeInSine));
        }
        else if (Scale > 31f / 20f)
        {
            iTween.MoveTo(MainCamera, iTween.Hash("position", CameraPath[2].transform,
                "time", 1.2f, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(MainCamera, iTween.Hash("rotation", CameraPath[2].transform,
                 "time", 1.2f, "easetype", iTween.EaseType.easeInSine));
        }
        else if (Scale > 1.4f)
        {
            iTween.MoveTo(MainCamera, iTween.Hash("position", CameraPath[3].transform,
                "time", 1.2f, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(MainCamera, iTween.Hash("rotation", CameraPath[3].transform,
                 "time", 1.2f, "easetype", iTween.EaseType.easeInSine));
        }
        else
        {
            iTween.MoveTo(MainCamera, iTween.Hash("position", CameraPath[4].transform,
                "time", 1.2f, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(MainCamera, iTween.Hash("rotation", CameraPath[4].transform,
               "time", 1.2f, "easetype", iTween.EaseType.easeInSine));
        }
    }

    void UIInitial()
    {
        UI_GameTop.Instance.ShowInitialSet_Midi();
        UI_GameTop.Instance.PauseEvent = OnPauseEvent;

        // Retry is removed from the pause menu for Event and SuiteMode stages and in ads mode.
        if (GameDate.stageType == GameDate.StageType.Event || GameDate.stageType == GameDate.StageType.SuiteMode || GameDate.isAdsMode)
        {
            PauseOption.Instance.RetryClose();
        }
    }

    /// <summary>
    /// Timeline: 1.9 s of intro, plus 4.5 s more for Event stages to show the challenge target.
    /// Then Ready starts, and 2 s later the stage is unpaused and set to Playing, with the time
    /// display started from NoteDelayTime.
    /// </summary>
    IEnumerator UI_In()
    {
        UIInitial();
        UILoadPage.Instance.CloseLoadPage(1.3f);
        UI_GameTop.Instance.Show();
        yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(0.9f);

        switch (GameDate.stageType)
        {
            case GameDate.StageType.Event:
                UI_GameTop.Instance.ChallengeTargetShow();
                yield return new WaitForSeconds(4.5f);
                break;
        }

        GameDate.StageStatu = GameDate.StageStatus.Ready;
        StartCoroutine(ShowReady());

        CheckLineStart();
        yield return new WaitForSeconds(2f);
        GameDate.Pause = false;
        UI_GameTop.Instance.TimePointStart(NoteDelayTime);
        GameDate.StageStatu = GameDate.StageStatus.Playing;
    }

    /// <summary>
    /// Same intro as UI_In with the camera fly-in added. It stops at ReadyStart, and GameStart
    /// performs the Ready-to-Playing steps that UI_In runs inline.
    /// </summary>
    IEnumerator UI_In2()
    {
        //GameStart        
        UIInitial();
        UILoadPage.Instance.CloseLoadPage(1.3f);
        CameraIn();
        UI_GameTop.Instance.Show();
        yield return new WaitForSeconds(1f);
        yield return new WaitForSeconds(0.9f);

        switch (GameDate.stageType)
        {
            case GameDate.StageType.Event:
                UI_GameTop.Instance.ChallengeTargetShow();
                yield return new WaitForSeconds(4.5f);
                break;
        }

        GameDate.StageStatu = GameDate.StageStatus.ReadyStart;
    }

    IEnumerator GameStart()
    {
        GameDate.StageStatu = GameDate.StageStatus.Ready;
        StartCoroutine(ShowReady());

        CheckLineStart();
        yield return new WaitForSeconds(2f);
        GameDate.Pause = false;
        UI_GameTop.Instance.TimePointStart(NoteDelayTime);
        GameDate.StageStatu = GameDate.StageStatus.Playing;
    }

    /// <summary>
    /// Freezes tweens and animations of the notes on screen. UI_wait blocks a second toggle for 0.7
    /// s.
    /// </summary>
    IEnumerator Pause()
    {
        UI_GameTop.Instance.PlayPause();
        GameDate.Pause = true;
        StageData.OnPauseEvent();
        PauseOption.Instance.Show();
        NotenAnimationStop();
        UI_wait = true;
        yield return new WaitForSeconds(0.7f);
        UI_wait = false;
    }

    /// <summary>
    /// The Ready banner (1.95 s) finishes within the 2.2 s wait. Only then are the stage unpaused,
    /// the resume event raised and note animations restarted.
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
        StageData.OnResumeEvent();
        NotenAnimationPlay();
    }

    /// <summary>
    /// Runs while the stage is still paused from the menu. Notes are cleared behind a black fade,
    /// then the stage replays the Ready sequence before it is set to Playing again.
    /// </summary>
    IEnumerator Retry()
    {
        UI_GameTop.Instance.PlayResume();
        PauseOption.Instance.Close();
        UI_GameTop.Instance.TimePointOut();
        yield return new WaitForSeconds(0.6f);

        UnitySingletonG<SEPlayerSystem>.Instance.ComboSEStop();
        if (creationNotes.UseLockPos)
        {
            creationNotes.CloseAllLockStartFXClose();
        }

        UILoadPage.Instance.BlackPageFadeIn(0.5f);
        yield return new WaitForSeconds(0.8f);

        // Always deletes index 0, so the loop ends only when DelNote(-1) takes each note out of
        // ActiveNoteList.
        while (UnitySingletonG<StageData>.Instance.ActiveNoteList.Count > 0)
        {
            UnitySingletonG<StageData>.Instance.ActiveNoteList[0].DelNote(-1);
        }

        // RetryEvent in this class is registered on StageData.RetryEvent in OnEnable.
        StageData.OnRetryEvent();
        UILoadPage.Instance.BlackPageFadeOut(0.5f);
        yield return new WaitForSeconds(1f);
        UI_GameTop.Instance.TimePointReset();
        switch (GameDate.stageType)
        {
            case GameDate.StageType.Event:
                UI_GameTop.Instance.ChallengeTargetShow();
                yield return new WaitForSeconds(4.5f);
                break;
        }

        StartCoroutine(ShowReady());

        CheckLineStart();
        yield return new WaitForSeconds(2f);
        GameDate.Pause = false;
        GameDate.StageStatu = GameDate.StageStatus.Playing;

    }

    IEnumerator ToSelectSongs()
    {
        // Cancels background sounds still counting down, so none of them play during the scene
        // change.
        StopCoroutine("ReadyPlaySE");
        UnitySingletonG<SEPlayerSystem>.Instance.ComboSEStop();
        if (creationNotes.UseLockPos)
        {
            creationNotes.CloseAllLockStartFXClose();
        }

        PauseOption.Instance.Close();
        UILoadPage.Instance.ShowLoadPage(1f);
        UI_GameTop.Instance.Close();
        yield return new WaitForSeconds(1f);

        // GameDate is reset after the 1 s load-page wait and just before the scene loads.
        GameDate.StageReset();
        SceneManager.LoadScene("SelectSong_Midi");
    }

    IEnumerator ToChapter()
    {
        // Same teardown as ToSelectSongs, but it ends in GameDate.ToChapter instead of loading the
        // song-select scene.
        StopCoroutine("ReadyPlaySE");
        UnitySingletonG<SEPlayerSystem>.Instance.ComboSEStop();
        if (creationNotes.UseLockPos)
        {
            creationNotes.CloseAllLockStartFXClose();
        }

        PauseOption.Instance.Close();
        UILoadPage.Instance.ShowLoadPage(1f);
        UI_GameTop.Instance.Close();
        yield return new WaitForSeconds(1f);

        GameDate.StageReset();
        GameDate.ToChapter();
    }

    /// <summary>
    /// WaitTime is a code, not a duration. -3 plays two end sounds over 3 s, -2 waits 1 s, -1 plays
    /// the fail sound and waits 1.5 s, and any other value adds no wait before the 1 s fade.
    /// </summary>
    IEnumerator ToResult(float WaitTime)//-2f=summary ; -3f = ALL CLEAR
    {
        UI_GameTop.Instance.TimePointOut();
        StopCoroutine("ReadyPlaySE");
        // The final score is recomputed without a hit grade before the display is refreshed.
        StageData.CalScore_MidiMode();
        UI_GameTop.Instance.ScoreUpdate(0);

        Debug.Log("NoteTotal-end" + GameDate.NoteTotal);

        UnitySingletonG<SEPlayerSystem>.Instance.ComboSEStop();
        if (creationNotes.UseLockPos)
        {
            creationNotes.CloseAllLockStartFXClose();
        }
        if (WaitTime == -3f)
        {
            GetComponent<AudioSource>().PlayOneShot(EndSE1);
            yield return new WaitForSeconds(1f);
            GetComponent<AudioSource>().PlayOneShot(EndSE2);
            yield return new WaitForSeconds(2f);
        }
        else if (WaitTime == -2f)
        {
            yield return new WaitForSeconds(1f);
        }
        else if (WaitTime == -1f)
        {
            GetComponent<AudioSource>().PlayOneShot(FailSE);
            yield return new WaitForSeconds(1.5f);
        }

        UILoadPage.Instance.BlackPageFadeIn(1f);
        UI_GameTop.Instance.Close();
        yield return new WaitForSeconds(1f);

        Debug.Log("NotePowerList:" + GameDate.NotePowerList.Count);
        Debug.Log("NoteList:" + GameDate.NoteList.Count);
        Debug.Log("NoteTotal:" + GameDate.NoteTotal);
        SceneManager.LoadScene("Result_Midi");
    }

    IEnumerator ShowReady()
    {
        // Timeline: the banner is held for 1.5 s, fades over 0.3 s, squashes in scale from 0.15 s
        // into the fade, and is hidden 0.45 s after the fade starts, for 1.95 s in total.
        UI_Ready.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        UI_Ready.GetComponent<Tool_iTweenSet>().ColorSet(Tool_iTweenSet.Style.To, new Color(1f, 1f, 1f, 0f), new Color(0.5f, 0.5f, 0.5f, 0.5f), 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);
        yield return new WaitForSeconds(0.15f);
        UI_Ready.GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.To, new Vector3(2.5f, 0.2f, 1f), new Vector3(1f, 1f, 1f), 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);
        UI_ReadyFrame.ColorTo(new Color(0.04f, 0.04f, 0.04f, 0f), 0.2f);

        yield return new WaitForSeconds(0.3f);
        UI_Ready.SetActive(false);
    }
    //切換
    void OnPauseEvent()
    {        
        // Toggles pause only during Playing and only when no transition is running.
        if (GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait)
        {            
            if (!GameDate.Pause)
                StartCoroutine(Pause());
            else
                StartCoroutine(Resume());
        }
    }
    //切換
    void OnBntMouseDown_Pause(int index, GameObject bnt)
    {
        // Same toggle rule as OnPauseEvent, for a button source.
        if (GameDate.StageStatu == GameDate.StageStatus.Playing && !UI_wait)
        {
            if (!GameDate.Pause)
            {
                StartCoroutine(Pause());
            }
            else
            {
                StartCoroutine(Resume());
            }
        }
    }
    //繼續
    void OnBntMouseDown_Resume(int index, GameObject bnt)
    {
        // No state check here, because the resume button exists only inside the pause menu.
        StartCoroutine(Resume());
    }
    //重新開始
    void OnBntMouseDown_Retry(int index, GameObject bnt)
    {
        // Pending background sounds are stopped so they do not sound over the restarted song.
        StopCoroutine("ReadyPlaySE");
        StartCoroutine(Retry());
    }

    void OnBntMouseDown_Quit(int index, GameObject bnt)
    {
        // Event stages quit to the chapter screen, and all others quit to song select. The status
        // is set to End first, so GamePhase and ComboSet no longer treat the stage as Playing.
        if (GameDate.stageType == GameDate.StageType.Event)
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

    void ComboClear()
    {
        // The combo UI is touched only when GameDate.ComboShow is set.
        if (GameDate.ComboShow)
            UI_Combo.ComboClear();
    }

    void ComboEnd()
    {
        if (GameDate.ComboShow == true)
        {
            UI_Combo.ComboEnd();
        }
    }

    void LifeSystemSet()
    {
        // Cases match by value, so 5 keeps its own row even though it is written after default.
        // Default covers 4 and every value not listed. On difficulties 3 and above no Perfect
        // refill happens in ComboSet, and on 5 a single miss costs 1000 life.
        switch (GameDate.MidiLifeDifficulty)
        {
            case 0:
            case 1:
                BonusRate = 1f;
                AddLife = 2f;
                SubLife_Miss = 2f;
                SubLife_Bad = 1f;
                break;
            case 2:
                BonusRate = 1.1f;
                AddLife = 1f;
                SubLife_Miss = 4f;
                SubLife_Bad = 2f;
                break;
            case 3:
                BonusRate = 1.2f;
                AddLife = 0.15f;
                SubLife_Miss = 15f;
                SubLife_Bad = 5f;
                break;
            default:
                BonusRate = 1.3f;
                AddLife = 0f;
                SubLife_Miss = 20f;
                SubLife_Bad = 8f;
                break;
            case 5:
                BonusRate = 1.5f;
                AddLife = 0f;
                SubLife_Miss = 1000f;
                SubLife_Bad = 500f;
                break;
        }
    }

    void ComboSet(int HitGrade)
    {

        // Score is updated for every grade, even after the stage has left Playing.
        StageData.CalScore_MidiMode(HitGrade);
        UI_GameTop.Instance.ScoreUpdate(0);

        //MISS
        if (HitGrade <= 0 && GameDate.StageStatu == GameDate.StageStatus.Playing)
        {
            StageData.Life -= SubLife_Miss;
            //切換場景;
            if (StageData.Life <= 0)
            {
                // Setting End first means later hits in the same frame no longer change life or
                // start a second result transition.
                GameDate.StageStatu = GameDate.StageStatus.End;
                EndFX.FailEndFX();
                StageData.OnGameEndEvent((int)GameDate.getHighScoreStatus.FAIL);
                // This fail path also runs the suite-mode end calculation.
                SuiteModeData.EndSongCalculate();
                iTween.ShakeRotation(MainCamera, new Vector3(0, 0, 3), 1);
                if (RolePic)
                    iTween.ShakeRotation(RolePic, new Vector3(0, 0, 3), 1);
                StartCoroutine(ToResult(-1f));
            }
            else
            {
                if (RolePic)
                    iTween.ShakeRotation(RolePic, new Vector3(0, 0, 1), 0.5f);
            }
            UI_GameTop.Instance.LifeUpdate();
        }
        //GOOD        
        else if (HitGrade == 1 && GameDate.StageStatu == GameDate.StageStatus.Playing)
        {
            // Grade 1 costs SubLife_Bad and uses the same fail handling as a miss.
            StageData.Life -= SubLife_Bad;

            //切換場景
            if (StageData.Life <= 0)
            {
                GameDate.StageStatu = GameDate.StageStatus.End;
                EndFX.FailEndFX();
                StageData.OnGameEndEvent((int)GameDate.getHighScoreStatus.FAIL);
                SuiteModeData.EndSongCalculate();
                iTween.ShakeRotation(MainCamera, new Vector3(0, 0, 3), 1);
                if (RolePic != null)
                    iTween.ShakeRotation(RolePic, new Vector3(0, 0, 3), 1);
                StartCoroutine(ToResult(-1f));
            }
            else
            {
                if (RolePic != null)
                    iTween.ShakeRotation(RolePic, new Vector3(0, 0, 1), 0.5f);
            }
            UI_GameTop.Instance.LifeUpdate();
        }
        //PERFECT
        else if (GameDate.MidiLifeDifficulty < 3 && HitGrade >= 3 && GameDate.StageStatu == GameDate.StageStatus.Playing)
        {
            StageData.Life += AddLife;
            UI_GameTop.Instance.LifeUpdate();
        }

        if (GameDate.ComboShow)
            UI_Combo.ComboSet(HitGrade);
    }

    void HitEvent()
    {
        // Shakes the camera position for 0.3 s.
        iTween.ShakePosition(MainCamera, new Vector3(4f, 4f, 4f), 0.3f);
    }

    void RetryEvent()
    {
        // In chapter 2 the check line is hidden and its parent's Tool_transform is turned off,
        // with the parent set back to Y 90. CheckLineStart turns the line and Origin_Game2 back
        // on.
        if (GameDate.chapter == 2)
        {
            CheckLine.SetActive(false);
            CheckLine.transform.parent.localEulerAngles = new Vector3(0f, 90f, 0f);
            CheckLine.transform.parent.GetComponent<Tool_transform>().enabled = false;
        }

        // Resetting these lets background sounds, tempo changes and the lock schedule replay from
        // the start of the song.
        PhaseTimer = 0f;
        BGMidiId = 0;
        BPMRateId = 0;
        LockModeAICount = 0;

        StageData.Reset();
        GameDate.StageRetry();
        UI_GameTop.Instance.LifeReset();
        UI_GameTop.Instance.ScoreSet(0);
    }

    void CheckLineStart()
    {
        if (GameDate.chapter == 2)
        {
            // The check line and the spinning origin are used only in chapter 2.
            CheckLine.SetActive(true);
            Origin_Game2.enabled = true;
        }
    }

    void NotenAnimationPlay()
    {
        foreach (Note note in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            // Chapter 1 notes only have tweens, on their mesh or their sprite. Other chapters also
            // restart the note's Animation.
            if (GameDate.chapter == 1)
            {
                if (note.MyRendererType == Note.RendererType.Mesh)
                    iTween.Resume(note.NoteRenderer.gameObject);
                else
                    iTween.Resume(note.NoteSprite.gameObject);
                if (note.MyNoteType == NoteDate.NoteType.ArrowNote)
                {
                    note.Arrow.gameObject.GetComponent<Animation>().Play();
                    iTween.Resume(note.Arrow.gameObject);
                }
            }
            else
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

    }

    void NotenAnimationStop()
    {
        foreach (Note note in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            if (GameDate.chapter == 1)
            {
                if (note.MyRendererType == Note.RendererType.Mesh)
                    iTween.Pause(note.NoteRenderer.gameObject);
                else
                    iTween.Pause(note.NoteSprite.gameObject);
                if (note.MyNoteType == NoteDate.NoteType.ArrowNote)
                {
                    Animation arrowAnimation = note.Arrow.gameObject.GetComponent<Animation>();
                    // Animation.Stop rewinds the clip, so its time is saved and restored to let
                    // Play continue from the same point.
                    float savetime = arrowAnimation[arrowAnimation.clip.name].time;
                    arrowAnimation.Stop();
                    arrowAnimation[arrowAnimation.clip.name].time = savetime;
                    iTween.Pause(note.Arrow.gameObject);
                }
            }
            else
            {
                // Chapter 2 notes have a renderer Animation as well, which is frozen with the same
                // save, stop and restore steps.
                Animation noteAnimation = note.NoteRenderer.gameObject.GetComponent<Animation>();
                float savetime = noteAnimation[noteAnimation.clip.name].time;
                noteAnimation.Stop();
                noteAnimation[noteAnimation.clip.name].time = savetime;
                iTween.Pause(note.NoteRenderer.gameObject);
                if (note.MyNoteType == NoteDate.NoteType.ArrowNote)
                {
                    Animation arrowAnimation = note.Arrow.gameObject.GetComponent<Animation>();
                    float time = arrowAnimation[arrowAnimation.clip.name].time;
                    arrowAnimation.Stop();
                    arrowAnimation[arrowAnimation.clip.name].time = time;
                    iTween.Pause(note.Arrow.gameObject);
                }
            }
        }

    }

}
