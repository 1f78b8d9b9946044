/*
 * Turns a music track into rhythm-game notes placed on a hexagonal grid of cells. LateUpdate
 * analyses the note-audio track (Spectrum on most platforms, IOSSpectrum on iPhone) and appends
 * each detected hit's time and count to GameDate.PreviewNoteList and PreviewNoteCountList. Every
 * 30 frames it also retunes the difficulty multiplier Diff. Update reads the game-audio clock plus
 * NoteDelayTime; when that clock passes the entry at GameDate.NoteId, it spawns a single, double,
 * arrow or drag note through ListAddEnemy, or emits timed drag notes through ComboDragNoteSet.
 * Each spawn walks the grid in a pattern limited to cells around the camera, takes an inactive
 * object from a fixed-size ring pool, locks the cell and adds to GameDate's totals, and after a
 * set number of spawns the camera glides to the next of nine points.
 */
#define RELEASE
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//using Debug = UnityEngine.Debug;

public class CreationNotes_Grid : MonoBehaviour
{

    /// <summary>
    /// Master switch read by PreviewMode, IOSMode and CreationMode. While it is false those methods
    /// skip all analysis, so no preview entries are appended and nothing new is queued for
    /// spawning.
    /// </summary>
    public bool CreationEnemyFlag = true;

    #region AudioGameData

    /// <summary>
    /// Its AudioSource time plus NoteDelayTime is the clock Update spawns against, and ElfTipMove
    /// measures the tip's travel time from it. NoteAudioBG is the source analysed for hits in
    /// PreviewMode and DiffSet.
    /// </summary>
    public GameObject AudioBG;		//遊戲音樂
    public GameObject NoteAudioBG;	//譜面音樂
    /// <summary>
    /// Used in place of the two objects above only when UseIOSMode is true and the app runs on
    /// iPhone. The same test is repeated in Update, LateUpdate, ElfTipMove and BasalDiffInit, so
    /// all of them switch together.
    /// </summary>
    public IOSSpectrum IOSAudioBG;
    public IOSSpectrum IOSNoteAudioBG;
    public bool UseIOSMode = true;
    /// <summary>
    /// Game-audio time plus NoteDelayTime, refreshed near the end of each playing Update. Spawn
    /// checks, the time-based pool choice in CheckNotePoolId, Note.RestNote and CloseComboDrag all
    /// read this same value.
    /// </summary>
    private float Playtime;
    /// <summary>
    /// Set once in Awake, before any Update reads it.
    /// </summary>
    private float NoteDelayTime;

    #endregion

    #region NotePoolData

    /// <summary>
    /// World position of cell (0,0). Grid construction adds offsets to it and CalPuzzleGridRange
    /// subtracts it before dividing by GridSize, so both must use the same origin.
    /// </summary>
    public Vector3 OriginPosition = new Vector3(0f, 0f, 0f);

    //NotePool
    private Note.MoveType NoteMoveType = Note.MoveType.Puzzle;
    /// <summary>
    /// Prefab lists for the pools. Notes needs at least one entry because NotePoolInitial
    /// instantiates Notes[0] without a check. A second entry in any list adds a second pool, used
    /// according to CheckNotePoolId or NowNoteSEId. An empty DoubleNotes, DragNotes or ArrowNotes
    /// list switches the matching Use flag off in Start.
    /// </summary>
    public GameObject[] Notes = new GameObject[0];
    public GameObject[] DoubleNotes = new GameObject[0];
    public GameObject[] DragNotes = new GameObject[0];
    public GameObject[] ArrowNotes = new GameObject[0];

    #endregion

    #region NoteCreationData

    /// <summary>
    /// Chooses how CheckNotePoolId alternates between the first and second prefab pools. Normal
    /// goes by note count. Normal_Turn goes by note count, inverted every other TurnNoteTime
    /// period. Turn_Time goes by time alone. Turn flips pools in blocks of NCount_Max + 1 notes.
    /// </summary>
    public enum NoteSEMode
    {
        Normal = 0,
        Normal_Turn = 1,
        Turn_Time = 2,
        Turn = 3,
    }

    /// <summary>
    /// NCount runs 0..NCount_Max and wraps. In Normal mode with 3, NCount values 0, 1 and 2 use the
    /// first pool and 3 uses the second, so one note in every four comes from the second pool.
    /// </summary>
    public int NCount_Max = 3;

    private GameObject Pool;
    /// <summary>
    /// Each pool is a fixed array used as a ring. Its ID field points at the next slot to try,
    /// advances only after that slot is taken, and wraps to 0 at the end. A slot counts as free
    /// only while its object is inactive.
    /// </summary>
    private GameObject[] NotePool;
    private int NotePoolID;
    private GameObject[] NotePool2;
    private int NotePool2ID;
    private GameObject[] DoubleNotePool;
    private int DoubleNotePoolID;
    private GameObject[] DoubleNotePool2;
    private int DoubleNotePool2ID;
    private GameObject[] DragNotePool;
    private int DragNotePoolID;
    private GameObject[] DragNotePool2;
    private int DragNotePoolID2;
    private GameObject[] ArrowNotePool;
    private int ArrowNotePoolID;

    /// <summary>
    /// Empty sentinel object created in NotePoolInitial. Every creation method returns it when no
    /// pooled object was free, and callers compare against it with Equals or == rather than testing
    /// for null.
    /// </summary>
    private GameObject FalseNote;
    private int NCount;

    public NoteSEMode MyNoteSEMode = NoteSEMode.Normal;
    /// <summary>
    /// Length in seconds of each half of the turn cycle: (int)(Playtime / TurnNoteTime) % 2 flips
    /// between even and odd. With 10, a Playtime of 25 gives 2 (even) and 35 gives 3 (odd).
    /// NCountCal sets it to 15 in Normal_Turn mode while TurnNoteTimeInitial is true.
    /// </summary>
    private float TurnNoteTime = 10f;
    private bool TurnNoteTimeInitial = true;
    /// <summary>
    /// Result of the last CheckNotePoolId call. CreationDoubleNote(GameObject) reads it so the
    /// companion half of a double comes from the same pool as the main note. In Turn mode it is
    /// also the state that gets flipped.
    /// </summary>
    private int NotePoolId;
    /// <summary>
    /// ID of the last non-drag note handled by NoteInitial. CreationDragNote uses drag pool A when
    /// it is 0 and pool B otherwise.
    /// </summary>
    private int NowNoteSEId;

    /// <summary>
    /// Minimum rise over OriginalAmplitude that counts as a hit in the Spectrum path.
    /// EventLimit_IOS plays the same role on the IOSSpectrum energy scale, where the thresholds
    /// (30, 40, 20) are far larger.
    /// </summary>
    private float EventLimit = 0.3f;
    private float EventLimit_IOS = 30f;
    /// <summary>
    /// Forced off in Start when DragNotes is empty, so the drag branches never reach a pool that
    /// was not built.
    /// </summary>
    public bool UseDragNote;
    private bool UseDouble = false;
    /// <summary>
    /// Scales the jump sizes that turn a hit into a double (0.2 × DoubleAdjust) or a triple (0.4
    /// ×); on iOS the factors are 20 and 40. Raising it makes multi-count hits rarer.
    /// </summary>
    public float DoubleAdjust = 1f;
    /// <summary>
    /// Minimum seconds between recorded drag entries (DragInterval), regular hits (EventInterval)
    /// and double or triple hits (DoubleInterval). The matching v fields are the running timers:
    /// they grow by Time.deltaTime every analysed frame and are reset to 0 when an entry of that
    /// kind is recorded.
    /// </summary>
    public float DragInterval = 0.05f;
    public float EventInterval = 0.1f;
    public float DoubleInterval = 0.166f;
    /// <summary>
    /// Largest gap between consecutive entries that still counts as part of a drag run, in
    /// CheckNewDragNote, the combo checks and ListAddEnemy.
    /// </summary>
    public float DragNoteMaxInterval = 0.165f;
    private float vDragInterval;
    private float vEventInterval;
    private float vDoubleInterval;
    private float NewAmplitude;
    public bool UseDoubleNote = true;
    public bool UseArrowNote;
    /// <summary>
    /// Percent chance of an arrow instead of a double for a multi-count note when both are enabled.
    /// CheckDoubleNote makes a double when Random.Range(0, 100) &gt; ArrowNoteRate, so with 30 the
    /// rolls 31..99 (69 of 100) give doubles.
    /// </summary>
    public float ArrowNoteRate = 30f;
    /// <summary>
    /// True after a drag note. In ListAddEnemy and AddEnemy it sends the first regular note after a
    /// drag run through the branch that cannot start a new drag. CheckDoubleNote clears it.
    /// </summary>
    private bool LastisDragNote = false;
    public int vDragNoteCount = 0;
    public int vDragNoteSinCount = 0;
    /// <summary>
    /// While true, Update hands spawning to ComboDragNoteSet if UseDragCombo and UseDragNote are
    /// on, and ListAddEnemy treats short gaps as drag continuation. It is cleared by
    /// CloseComboDrag, CheckDoubleNote, ListAddEnemy and _Reset.
    /// </summary>
    private bool DragNoteStatus;
    /// <summary>
    /// Set by CreationDragNote when the drag pool slot was busy. While it is true, ListAddEnemy and
    /// ComboDragNoteSet refuse drag notes, and Update clears it after more than 2 seconds of
    /// unpaused play.
    /// </summary>
    private bool DragNoteReload;
    private float DragNoteReloadTimer = 0f;
    public bool UseDragCombo;
    /// <summary>
    /// Number of drag notes scheduled so far in the current combo. ComboDragNoteSet emits the next
    /// one once Playtime reaches DragStartTime + vDragNote_Combo × 0.1.
    /// </summary>
    private int vDragNote_Combo = 1;
    /// <summary>
    /// Span of the current combo run, taken from preview entries. DragStartTime is the entry at
    /// NoteId when the run was found, and DragEndTime is the last entry still within the gap and
    /// time limits. FullDragNote is true when the run was cut by a gap or by DragNote_MaxTime
    /// rather than by the end of the list, and then no later extension is tried.
    /// </summary>
    private float DragStartTime;
    private float DragEndTime;
    private bool FullDragNote = false;
    /// <summary>
    /// Until note-audio time reaches ReadyEndTime - 20 s (ReadyEndTime - 10 s on iOS), hits are
    /// detected even on quiet audio; after that a loudness gate applies. With 120, the ungated span
    /// is the first 100 seconds.
    /// </summary>
    public float ReadyEndTime = 120f;

    /// <summary>
    /// Set by AddEnemy when a note was placed. CreationMode then resets vEventInterval, so the next
    /// regular hit must wait EventInterval again.
    /// </summary>
    private bool AttackEventFlag = false;

    #endregion

    #region NoteEnemyData

    /// <summary>
    /// Weight that each spawned note adds to GameDate.NoteTotalPower and appends to
    /// GameDate.NotePowerList. Single, double (each half), drag and arrow notes each use their own
    /// weight.
    /// </summary>
    private float NoteWeight = 1f;          // 1
    private float DoubleNoteWeight = 0.95f; // 2*0.95=1.9
    private float DragNoteWeight = 0.5f;
    private float ArrowNoteWeight = 2f;     // 3*2=6

    #endregion

    #region NoteSpectrumData

    private float[] Amplitude;
    /// <summary>
    /// Reference level for hit detection: a hit needs the scaled sample to rise above it by the
    /// event limit. After each sample the reference follows any rise at once. If the sample falls
    /// below half the reference (70% on iOS), the reference drops to the sample; otherwise it is
    /// cut to half (70% on iOS).
    /// </summary>
    private float OriginalAmplitude;

    /// <summary>
    /// Latest analysis values kept for inspection. aveEnergy comes from DiffSet, aveDensity from
    /// the DiffAdjust methods, aveDensity_S and aveSec from the windowed DiffOverAdjust calls, and
    /// aveNote from LateUpdate.
    /// </summary>
    private float aveEnergy;
    private float aveDensity;
    private float aveDensity_S;
    private float aveSec;
    private float aveNote;

    #endregion

    #region NoteDifficultyData

    /// <summary>
    /// Additive correction to the base difficulty, raised or lowered at each checkpoint of
    /// DiffAdjust_Preview or DiffAdjust_IOS to steer recorded hit density into the MinDiff..MaxDiff
    /// band. DiffSet and DiffSet_IOS add it to BasalDiff.
    /// </summary>
    public float DiffAdjust = 0f;
    /// <summary>
    /// Song length divided by 120 s, set in Start when GameDate.SongLength is non-zero. It
    /// stretches the later checkpoint times: a 240-second song gives 2, and the phase-5 checkpoint
    /// becomes clamp(2 × 35, 45, 60) = 60 s.
    /// </summary>
    public float DiffAdjustFrequency = 1f;

    /// <summary>
    /// Multiplier applied to every sample before hit detection, recomputed by DiffSet or
    /// DiffSet_IOS every 30 frames. Larger values produce more hits and larger jumps, so more
    /// doubles and triples.
    /// </summary>
    private float Diff = 1f;
    public float DiffValue = 2f;
    /// <summary>
    /// Per-difficulty list indexed by GameDate.Difficulty, eight entries for 0..7, like the density
    /// and target lists below. Inspector values above zero are kept; entries at zero or below, or
    /// missing, are filled from built-in tables by DiffInit.
    /// </summary>
    public List<float> BasalDiff = new List<float>();

    /// <summary>
    /// Growth of difficulty over the song in DiffSet: TimeWeight = 1 + 0.2 × time / clip length, so
    /// 1.1 halfway through and 1.2 at the end.
    /// </summary>
    private float vTimeDiff = 0.2f;

    /// <summary>
    /// Density band for the last 3 seconds of preview entries. Samples are scaled down when density
    /// is above MaxDensity and up when below MinDensity, which pulls the hit rate toward the band.
    /// </summary>
    private float MinDensity = 1.5f;
    private float MaxDensity = 4f;

    public List<float> BasalMinDensity = new List<float>();
    public List<float> BasalMaxDensity = new List<float>();

    /// <summary>
    /// Target band for the average recorded note value per second. The DiffAdjust methods compare
    /// against it, and DiffRangeSet sets it from the difficulty tables.
    /// </summary>
    private float MinDiff = 2f;
    private float MaxDiff = 4f;

    public List<float> BasalMinDiff = new List<float>();
    public List<float> BasalMaxDiff = new List<float>();

    /// <summary>
    /// Audio time of the next difficulty checkpoint. Each phase sets the next one and advances
    /// GameDate.PreviewPhase.
    /// </summary>
    private float CheckTime = 10f;

    #endregion

    #region DragNoteData

    public enum DragType
    {
        Random = 0,			//隨機
        HoldDrag = 1,		//長按
        MoveDrag_Right = 2,	//右移
        MoveDrag_Left = 3,	//左移
        MoveDrag_LoopRight = 4,	//循環右移
        MoveDrag_LoopLeft = 5,	//循環左移
        SinDrag_Right = 6,	//Sin型拖拉右
        SinDrag_Left = 7,	//Sin型拖拉左
    }

    /// <summary>
    /// Random is replaced by a concrete type on the first SetNewDragNote_Puzzle call and kept from
    /// then on.
    /// </summary>
    public DragType MyDragType = DragType.SinDrag_Left;
    public float DragNoteRange = 55f;
    public int DragNoteCount = 10;
    public int DragNoteSinCount = 5;
    /// <summary>
    /// Number of consecutive preview entries, spaced within DragNoteMaxInterval, that
    /// CheckNewDragNote needs before a non-combo drag starts. The two times below bound a combo
    /// run: it must span at least 0.2 s and is cut at 2 s.
    /// </summary>
    public int DragNote_MinComboCount = 2;
    private float DragNote_MinTime = 0.2f;
    private float DragNote_MaxTime = 2f;

    #endregion

    #region NoteAIData

    /// <summary>
    /// Movement patterns for CalNotePos_Puzzle. Only LoopLineMove, LoopSinMove and Jump move the
    /// position there; the others keep the last note's cell.
    /// </summary>
    public enum AIType
    {
        LoopLineMove = 0,
        LoopSinMove = 1,
        Jump = 2,
        Rebound = 3,
        Random1 = 4,
        Random2 = 5,
        VerticalLine2 = 6,
    }

    public AIType MyAIType = AIType.LoopLineMove;
    public float LineAITimer = 1.5f;
    private float AITimer = 0f;
    public int SinCount = 3;
    private int LineAICount = 0;
    private float AngleOffsetRate = 1f;
    /// <summary>
    /// Row the current diagonal pass of the line and jump patterns started from; each pass that
    /// leaves the range restarts one row above or below it.
    /// </summary>
    public int Round_StartY;
    /// <summary>
    /// Count of finished passes. On odd passes the Jump pattern shifts its restart cell by one, so
    /// its two-cell steps land on the cells the previous pass skipped.
    /// </summary>
    public int Round_AI = 0;
    public int SinRound = 10;
    /// <summary>
    /// -1 means CalNotePos_Puzzle picks a random heading on the next placement; after that it holds
    /// the current heading of the pattern.
    /// </summary>
    public int NoteDirection = -1;
    private int vSinCount = 0;
    private int vSinRound = 0;

    #endregion

    #region Puzzle

    /// <summary>
    /// Prefab for one grid cell. It must carry a PuzzleGrid component, which CreationGrid_Hexagonal
    /// reads right after instantiating.
    /// </summary>
    public GameObject PuzzleGridPrefab;

    /// <summary>
    /// Spacing between cell centres in world x and z. Odd columns sit half a row higher in z, which
    /// is why range checks use CheckY_Max2 as the row limit for odd columns.
    /// </summary>
    private Vector2 GridSize = new Vector2(22f, 25.25f);
    private int GridMax_X = 15;
    private int GridMax_Y = 8;

    private GameObject GridsContainer;
    /// <summary>
    /// Cells indexed [column, row], 15 × 8.
    /// </summary>
    public PuzzleGrid[,] PuzzleGrids;

    #region CameraMove

    public Elf_PuzzleTip ElfTip;
    private Camera MainCamera;
    /// <summary>
    /// True from the moment NoteInitial starts Puzzle_CameraMove until iTween calls
    /// CameraMoveComplete. While it is true, CalPuzzleGridRange limits placement to the side the
    /// camera is heading toward.
    /// </summary>
    private bool CameraMoving = false;
    /// <summary>
    /// Compass octant of the current camera move: 0 is +z, counting clockwise in 45-degree steps,
    /// as labelled in Puzzle_CameraMove.
    /// </summary>
    private int MoveDirection;
    /// <summary>
    /// Index into CameraMovePoint, advanced by 2 modulo 9 per move. Starting at 0, the camera
    /// visits 2, 4, 6, 8, 1, 3, 5, 7 and back to 0.
    /// </summary>
    private int MovePos;
    private float CameraMoveSpeed = 9f;
    /// <summary>
    /// Count of note objects placed while the camera is still, companions included. A move starts
    /// when the counter exceeds CameraMoveReloadCount, so on the 51st note with 50, and the counter
    /// then restarts.
    /// </summary>
    private int CameraMoveReloadCounter = 0;
    private int CameraMoveReloadCount = 50;
    /// <summary>
    /// Nine world-plane targets (x, z) built in PuzzleModeInitialSet. Index 0 is the centre, and
    /// 1..8 go round it clockwise from the top.
    /// </summary>
    private Vector2[] CameraMovePoint;
    private Vector2 CameraMoveRange = new Vector2(133f, 75f);
    private Vector2 CameraMoveAdj = new Vector2(0f, 0f);

    /// <summary>
    /// Screen-dependent size, used here only to derive the camera move range and
    /// PuzzleCreationRange.
    /// </summary>
    private float orthographicSize = 50f;
    private float ScreenRatio;

    #endregion

    #region CreationRange

    /// <summary>
    /// Extent around the camera, in world units, within which cells may be chosen:
    /// (orthographicSize × ScreenRatio, orthographicSize) minus one cell. At 16:9 that is (88.9,
    /// 50) - (22, 25.25) ≈ (66.9, 24.75).
    /// </summary>
    private Vector2 PuzzleCreationRange = new Vector2(22f, 26f);
    /// <summary>
    /// Cell ranges derived from the camera; min values are inclusive, max values exclusive, and the
    /// *_max2 variants are the row limit for odd columns. GridsRange* covers the full view and
    /// MovingGrids* the part toward the camera's heading. Check* holds whichever of the two applies
    /// to the current placement.
    /// </summary>
    private int GridCenterX = 5;
    private int GridCenterY = 5;
    private int GridsRangeX_min = 0;
    private int GridsRangeX_max = 7;
    private int GridsRangeY_min = 0;
    private int GridsRangeY_max = 4;
    private int GridsRangeY_max2 = 4;
    private int MovingGridsX_min = 0;
    private int MovingGridsX_max = 7;
    private int MovingGridsY_min = 0;
    private int MovingGridsY_max = 4;
    private int MovingGridsY_max2 = 4;

    private int CheckX_Min = 0;
    private int CheckX_Max = 7;
    private int CheckY_Min = 0;
    private int CheckY_Max = 4;
    private int CheckY_Max2 = 4;

    /// <summary>
    /// Cell of the last placed note and start point of the next pattern step. The companion half of
    /// a double does not update it.
    /// </summary>
    private Vector2 LastNotePos = new Vector2(0f, 0f);

    #endregion

    #region PuzzlePos

    /// <summary>
    /// Cell chosen for the note being placed. CalNotePos_Puzzle sets it, PuzzleGrids_AdjustCheck
    /// may move it, and NoteInitial reads it to place and lock the note, so these must run in that
    /// order.
    /// </summary>
    private int PuzzleNoteX;
    private int PuzzleNoteY;
    /// <summary>
    /// Cells of placed notes in placement order. ElfTipMove reads it with the same index it uses
    /// for GameDate.NoteList.
    /// </summary>
    private List<Vector2> NotePosList = new List<Vector2>();

    #endregion

    #region ElfTip

    /// <summary>
    /// Index of the next entry in GameDate.NoteList that the tip travels to.
    /// </summary>
    private int ElfMoveId = 0;

    #endregion

    #endregion

    /// <summary>
    /// Resolves NoteDelayTime before Start and before any Update reads it.
    /// </summary>
    private void Awake()
    {
        switch (NoteMoveType)
        {
            case Note.MoveType.Puzzle:
                break;
            default:
                break;
        }

        // At difficulty 5 GameDate.BgDelay is not added, so notes use only the Puzzle move-type
        // delay.
        if (GameDate.Difficulty == 5)
        {
            NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Puzzle);
        }
        else
        {
            NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Puzzle) + GameDate.BgDelay;
        }
    }

    /// <summary>
    /// Builds every note pool once, as children of a new "Pool" object, and creates the FalseNote
    /// sentinel. Sizes are fixed: 20 and 10 regular, 16 and 10 double, 16 and 16 drag, 6 arrow. A
    /// second pool exists only when its prefab list has a second entry; otherwise it stays null,
    /// and the creation code checks for that.
    /// </summary>
    private void NotePoolInitial()
    {

        Pool = new GameObject("Pool");
        FalseNote = new GameObject("FalseNote");
        NotePool = new GameObject[20];

        for (int i = 0; i < NotePool.Length; i++)
        {
            NotePool[i] = Instantiate(Notes[0]);
            NotePool[i].transform.parent = Pool.transform;
        }

        if (Notes.Length > 1)
        {
            NotePool2 = new GameObject[10];

            for (int i = 0; i < NotePool2.Length; i++)
            {
                NotePool2[i] = Instantiate(Notes[1]);
                NotePool2[i].transform.parent = Pool.transform;
            }
        }

        if (DoubleNotes.Length > 0)
        {
            DoubleNotePool = new GameObject[16];

            for (int i = 0; i < DoubleNotePool.Length; i++)
            {
                DoubleNotePool[i] = Instantiate(DoubleNotes[0]);
                DoubleNotePool[i].transform.parent = Pool.transform;
            }

            if (DoubleNotes.Length > 1)
            {
                DoubleNotePool2 = new GameObject[10];

                for (int i = 0; i < DoubleNotePool2.Length; i++)
                {
                    DoubleNotePool2[i] = Instantiate(DoubleNotes[1]);
                    DoubleNotePool2[i].transform.parent = Pool.transform;
                }
            }
        }

        if (DragNotes.Length > 0)
        {
            DragNotePool = new GameObject[16];

            for (int i = 0; i < DragNotePool.Length; i++)
            {
                DragNotePool[i] = Instantiate(DragNotes[0]);
                DragNotePool[i].transform.parent = Pool.transform;
            }

            if (DragNotes.Length > 1)
            {
                DragNotePool2 = new GameObject[16];

                for (int i = 0; i < DragNotePool2.Length; i++)
                {
                    DragNotePool2[i] = Instantiate(DragNotes[1]);
                    DragNotePool2[i].transform.parent = Pool.transform;
                }
            }
        }

        if (ArrowNotes.Length > 0)
        {
            ArrowNotePool = new GameObject[6];

            for (int i = 0; i < ArrowNotePool.Length; i++)
            {
                ArrowNotePool[i] = Instantiate(ArrowNotes[0]);
                ArrowNotePool[i].transform.parent = Pool.transform;
            }
        }
    }

    void Start()
    {
        // Turning off features whose prefab list is empty keeps later code from indexing pools
        // that NotePoolInitial never created.
        if (DoubleNotes.Length <= 0) UseDoubleNote = false;
        if (DragNotes.Length <= 0) UseDragNote = false;
        if (ArrowNotes.Length <= 0) UseArrowNote = false;

        NotePoolInitial();

        // Starts the regular-hit timer at EventInterval - DragInterval, so the first regular hit
        // needs only DragInterval more seconds (0.05 with the defaults).
        vEventInterval = EventInterval - DragInterval;



        // Left at its inspector value when the song length is unknown (0).
        if (GameDate.SongLength != 0)
        {
            DiffAdjustFrequency = GameDate.SongLength / 120f;
        }

        // Builds the grid, finds the camera and computes the placement ranges that every spawn
        // relies on.
        PuzzleModeInitialSet();
    }

    private void Update()
    {
        // Nothing runs while paused or outside the Playing stage, so the AI timer, the drag pause
        // and spawning all freeze.
        if (GameDate.Pause || GameDate.StageStatu != GameDate.StageStatus.Playing)
            return;

        AITimer += Time.deltaTime;

        // The drag pause set by CreationDragNote lasts just over 2 seconds of unpaused play.
        if (DragNoteReload)
        {
            DragNoteReloadTimer += Time.deltaTime;

            if (DragNoteReloadTimer > 2f)
            {
                DragNoteReload = false;
                DragNoteReloadTimer = 0;
            }
        }

        switch (NoteMoveType)
        {
            case Note.MoveType.Down:
                break;
            case Note.MoveType.Circle:
                break;
            case Note.MoveType.Puzzle:
                PuzzleAISet();
                break;
            default:
                break;
        }

        // Because of the shift by NoteDelayTime, an entry recorded at t spawns when the game audio
        // reaches t - NoteDelayTime. With a 2 s delay, an entry at 10.0 spawns at game-audio time
        // 8.0.
        if (UseIOSMode == true && Application.platform == RuntimePlatform.IPhonePlayer)
            Playtime = IOSAudioBG.CurrentTime + NoteDelayTime;
        else
            Playtime = AudioBG.GetComponent<AudioSource>().time + NoteDelayTime;

        // During a combo drag the timed emitter replaces the list walk entirely. CloseComboDrag
        // later moves NoteId past the entries the combo covered.
        if (UseDragCombo && UseDragNote && DragNoteStatus)
            ComboDragNoteSet(Playtime);
        else
            Check_ListAddEnemy(Playtime);

        // The tip only runs when enabled; PuzzleModeInitialSet hides it otherwise.
        if (GameDate.ShowElfTip)
            ElfTipMove();
    }

    /// <summary>
    /// Runs hit analysis after this frame's Update, on whichever audio backend the platform test
    /// selects. Entries appended here can be spawned from the next Update on.
    /// </summary>
    private void LateUpdate()
    {
        if (UseIOSMode == true && Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (IOSNoteAudioBG.Playing && GameDate.StageStatu == GameDate.StageStatus.Playing)
            {
                // Every 30th frame (about twice a second at 60 fps) the difficulty is retuned. The
                // adjustment runs first, so DiffSet already uses the new DiffAdjust.
                if (Time.frameCount % 30 == 0)
                {
                    DiffAdjust_IOS();
                    DiffSet_IOS();

                    aveNote = GameDate.NoteTotal / IOSAudioBG.CurrentTime;
                }

                // Detection itself runs every frame; only the retune above is throttled.
                IOSMode();
            }

        }
        else if (NoteAudioBG.GetComponent<AudioSource>().isPlaying && GameDate.StageStatu == GameDate.StageStatus.Playing)
        {
            if (Time.frameCount % 30 == 0)
            {
                DiffAdjust_Preview();
                DiffSet();

                aveNote = GameDate.NoteTotal / AudioBG.GetComponent<AudioSource>().time;
            }

            PreviewMode();
        }
    }

    /// <summary>
    /// Live variant of the detection below. It runs the same amplitude test on Spectrum samples
    /// with GameDate.NoteAveDensity densities, but a hit calls AddEnemy with count 3, 2 or 1 at
    /// once instead of recording a preview entry. Samples pass only when louder than a third of the
    /// spectrum's average energy, and no drag entries are made.
    /// </summary>
    private void CreationMode()
    {
        if (CreationEnemyFlag)
        {
            vEventInterval += Time.deltaTime;
            vDoubleInterval += Time.deltaTime;

            AttackEventFlag = false;

            float newAmplitude = NoteAudioBG.GetComponent<Spectrum>().NewAmplitude;

            if (newAmplitude > NoteAudioBG.GetComponent<Spectrum>().AverageEnergy / 3f)
            {

                float aveSum3 = GameDate.NoteAveDensity(NoteAudioBG.GetComponent<AudioSource>().time, 3f);
                float aveSum1 = GameDate.NoteAveDensity(NoteAudioBG.GetComponent<AudioSource>().time, 1f);
                float eventDiff = 1f;

                if (aveSum3 > MaxDensity + 2f)
                {
                    newAmplitude = newAmplitude * 0.6f;
                }
                else if (aveSum3 > MaxDensity)
                {
                    newAmplitude = newAmplitude * 0.8f;
                }
                else if (aveSum3 < MinDensity / 2f && NoteAudioBG.GetComponent<AudioSource>().time > 10f)
                {
                    newAmplitude = newAmplitude * 1.5f;
                }
                else if (aveSum3 < MinDensity && NoteAudioBG.GetComponent<AudioSource>().time > 10f)
                {
                    newAmplitude = newAmplitude * 1.2f;
                }

                if (aveSum1 > MaxDensity + 2f)
                {
                    eventDiff = 2;
                }

                newAmplitude *= Diff;

                if (newAmplitude > OriginalAmplitude)
                {
                    if (newAmplitude - EventLimit > OriginalAmplitude)
                    {
                        if (vEventInterval > EventInterval * eventDiff)
                        {
                            if (newAmplitude - EventLimit - OriginalAmplitude > 0.4f * DoubleAdjust && aveSum1 < MaxDensity + 2f && vDoubleInterval > DoubleInterval)
                            {
                                AddEnemy(3);	//Triple 銅Note
                            }
                            else if (newAmplitude - EventLimit - OriginalAmplitude > 0.2f * DoubleAdjust && aveSum1 < MaxDensity && vDoubleInterval > DoubleInterval)
                            {
                                AddEnemy(2);	//Double 銅Note
                            }
                            else
                            {
                                AddEnemy(1);	//一般Note
                            }
                        }
                    }
                    OriginalAmplitude = newAmplitude;
                }
                else if (newAmplitude < Mathf.Lerp(OriginalAmplitude, 0f, 0.5f))
                {
                    OriginalAmplitude = newAmplitude;
                }
                else
                {
                    OriginalAmplitude = Mathf.Lerp(OriginalAmplitude, 0f, 0.5f);
                }

                // AddEnemy sets AttackEventFlag only when a note was actually placed, so a failed
                // spawn leaves the regular-hit timer running.
                if (AttackEventFlag)
                {
                    vEventInterval = 0f;
                }
            }

        }
    }

    /// <summary>
    /// Detects hits in the note-audio spectrum and appends them to GameDate's preview lists with
    /// count 3 (triple), 2 (double), 1 (single) or 0 (drag). Each frame the sample is scaled by
    /// recent density and Diff, then compared with OriginalAmplitude. A rise of more than
    /// EventLimit is a hit, and the size of the excess picks the count. Regular hits need
    /// EventInterval since the last one; a qualifying rise that comes sooner but after DragInterval
    /// is recorded as a drag entry. Counts 3 and 2 both add 2 to PreviewNoteTotal.
    /// </summary>
    private void PreviewMode()
    {
        if (CreationEnemyFlag)
        {
            // All three timers grow every frame, whether or not a hit is found.
            vDragInterval += Time.deltaTime;
            vEventInterval += Time.deltaTime;
            vDoubleInterval += Time.deltaTime;


            NewAmplitude = NoteAudioBG.GetComponent<Spectrum>().NewAmplitude;

            // Hits are looked for only on samples louder than 0.07, except during the ungated
            // opening span set by ReadyEndTime.
            if (NewAmplitude > 0.07f || NoteAudioBG.GetComponent<AudioSource>().time < ReadyEndTime - 20)
            {
                // Density of preview entries over the last 3 seconds and the last second, as
                // computed by GameDate.PreviewNoteAveDensity.
                float aveSum3 = GameDate.PreviewNoteAveDensity(NoteAudioBG.GetComponent<AudioSource>().time, 3f);
                float aveSum1 = GameDate.PreviewNoteAveDensity(NoteAudioBG.GetComponent<AudioSource>().time, 1f);
                float eventDiff = 1f;

                // With MaxDensity 4 and MinDensity 1.5: a 3-second density of 6.5 scales the
                // sample by 0.6 and 5 by 0.8. After the first 10 s, 0.5 scales it by 1.5 and 1.0
                // by 1.2.
                if (aveSum3 > MaxDensity + 2f)
                {
                    NewAmplitude = NewAmplitude * 0.6f;
                }
                else if (aveSum3 > MaxDensity)
                {
                    NewAmplitude = NewAmplitude * 0.8f;
                }
                else if (aveSum3 < MinDensity / 2f && NoteAudioBG.GetComponent<AudioSource>().time > 10f)
                {
                    NewAmplitude = NewAmplitude * 1.5f;
                }
                else if (aveSum3 < MinDensity && NoteAudioBG.GetComponent<AudioSource>().time > 10f)
                {
                    NewAmplitude = NewAmplitude * 1.2f;
                }

                // When the last second is very dense, the regular-hit spacing doubles, so 0.1 s
                // becomes 0.2 s.
                if (aveSum1 > MaxDensity + 2f)
                {
                    eventDiff = 2;
                }

                // Diff is applied after the density scaling, so both factors multiply: a sample of
                // 0.5 with ×0.8 and Diff 1.5 becomes 0.6.
                NewAmplitude *= Diff;

                if (NewAmplitude > OriginalAmplitude)
                {
                    // Worked case with EventLimit 0.3 and DoubleAdjust 1: reference 0.2 and sample
                    // 0.85 leave an excess of 0.35. That is above 0.2 but not 0.4, so the entry
                    // gets count 2, provided the last second's density is under MaxDensity and
                    // DoubleInterval has passed; otherwise it gets count 1.
                    if (NewAmplitude - EventLimit > OriginalAmplitude)
                    {
                        if (vEventInterval > EventInterval * eventDiff)
                        {
                            // Triples are refused when the last second is over MaxDensity + 2,
                            // doubles already when it is over MaxDensity.
                            if (NewAmplitude - EventLimit - OriginalAmplitude > 0.4f * DoubleAdjust && aveSum1 < MaxDensity + 2f && vDoubleInterval > DoubleInterval)
                            {
                                GameDate.PreviewNoteTotal += 2;
                                GameDate.PreviewNoteTotalValue += 2f;
                                GameDate.PreviewNoteList.Add(NoteAudioBG.GetComponent<AudioSource>().time);
                                GameDate.PreviewNoteCountList.Add(3);
                                vDoubleInterval = 0f;
                                vEventInterval = 0f;
                                vDragInterval = 0f;
                            }
                            else if (NewAmplitude - EventLimit - OriginalAmplitude > 0.2f * DoubleAdjust && aveSum1 < MaxDensity && vDoubleInterval > DoubleInterval)
                            {
                                GameDate.PreviewNoteTotal += 2;
                                GameDate.PreviewNoteTotalValue += 2f;
                                GameDate.PreviewNoteList.Add(NoteAudioBG.GetComponent<AudioSource>().time);
                                GameDate.PreviewNoteCountList.Add(2);
                                vDoubleInterval = 0f;
                                vEventInterval = 0f;
                                vDragInterval = 0f;
                            }
                            else
                            {
                                GameDate.PreviewNoteTotal++;
                                GameDate.PreviewNoteTotalValue += 1f;
                                GameDate.PreviewNoteList.Add(NoteAudioBG.GetComponent<AudioSource>().time);
                                GameDate.PreviewNoteCountList.Add(1);
                                vEventInterval = 0f;
                                vDragInterval = 0f;
                            }
                        }
                        else if (vDragInterval > DragInterval)
                        {
                            GameDate.PreviewNoteTotal++;
                            GameDate.PreviewNoteTotalValue += 0.5f;
                            GameDate.PreviewNoteList.Add(NoteAudioBG.GetComponent<AudioSource>().time);
                            GameDate.PreviewNoteCountList.Add(0);
                            vDragInterval = 0f;
                        }
                    }
                    // The reference follows every rise, so the next hit needs a further climb of
                    // EventLimit above this sample.
                    OriginalAmplitude = NewAmplitude;
                }
                else if (NewAmplitude < Mathf.Lerp(OriginalAmplitude, 0f, 0.5f))
                {
                    OriginalAmplitude = NewAmplitude;
                }
                else
                {
                    OriginalAmplitude = Mathf.Lerp(OriginalAmplitude, 0f, 0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Same detection as PreviewMode, driven by IOSSpectrum energy instead. It uses EventLimit_IOS
    /// and jump bands of 20 and 40 times DoubleAdjust. The reference keeps 70% per frame instead of
    /// 50%, and the ungated opening ends 10 s before ReadyEndTime instead of 20 s.
    /// </summary>
    private void IOSMode()
    {
        if (CreationEnemyFlag)
        {
            vDragInterval += Time.deltaTime;
            vEventInterval += Time.deltaTime;
            vDoubleInterval += Time.deltaTime;


            NewAmplitude = IOSNoteAudioBG.CurrentEnergy;

            // The loudness gate compares the current spectrum energy with the song average minus
            // 15, kept between -40 and -23. An average of -20 gives -35, while -5 gives -23.
            if (IOSNoteAudioBG.CurrentSpectrumEnergy > Mathf.Clamp(IOSNoteAudioBG.AveSpectrumEnergy - 15f, -40f, -23) || IOSNoteAudioBG.CurrentTime < ReadyEndTime - 10)
            {
                float aveSum3 = GameDate.PreviewNoteAveDensity(IOSNoteAudioBG.CurrentTime, 3f);
                float aveSum1 = GameDate.PreviewNoteAveDensity(IOSNoteAudioBG.CurrentTime, 1f);
                float eventDiff = 1f;

                if (aveSum3 > MaxDensity + 2f)
                {
                    NewAmplitude = NewAmplitude * 0.6f;
                }
                else if (aveSum3 > MaxDensity)
                {
                    NewAmplitude = NewAmplitude * 0.8f;
                }
                else if (aveSum3 < MinDensity / 2f && IOSNoteAudioBG.CurrentTime > 10)
                {
                    NewAmplitude = NewAmplitude * 1.5f;
                }
                else if (aveSum3 < MinDensity && IOSNoteAudioBG.CurrentTime > 10)
                {
                    NewAmplitude = NewAmplitude * 1.2f;
                }

                if (aveSum1 > MaxDensity + 2f)
                {
                    eventDiff = 2;
                }

                NewAmplitude *= Diff;

                if (NewAmplitude > OriginalAmplitude)
                {
                    if (NewAmplitude - EventLimit_IOS > OriginalAmplitude)
                    {
                        if (vEventInterval > EventInterval * eventDiff)
                        {
                            if (NewAmplitude - EventLimit_IOS - OriginalAmplitude > 40f * DoubleAdjust && aveSum1 < MaxDensity + 2f && vDoubleInterval > DoubleInterval)
                            {
                                GameDate.PreviewNoteTotal += 2;
                                GameDate.PreviewNoteTotalValue += 2f;
                                GameDate.PreviewNoteList.Add(IOSNoteAudioBG.CurrentTime);
                                GameDate.PreviewNoteCountList.Add(3);
                                vDoubleInterval = 0f;
                                vEventInterval = 0f;
                                vDragInterval = 0f;
                            }
                            else if (NewAmplitude - EventLimit_IOS - OriginalAmplitude > 20f * DoubleAdjust && aveSum1 < MaxDensity && vDoubleInterval > DoubleInterval)
                            {
                                GameDate.PreviewNoteTotal += 2;
                                GameDate.PreviewNoteTotalValue += 2f;
                                GameDate.PreviewNoteList.Add(IOSNoteAudioBG.CurrentTime);
                                GameDate.PreviewNoteCountList.Add(2);
                                vDoubleInterval = 0f;
                                vEventInterval = 0f;
                                vDragInterval = 0f;
                            }
                            else
                            {
                                GameDate.PreviewNoteTotal++;
                                GameDate.PreviewNoteTotalValue += 1f;
                                GameDate.PreviewNoteList.Add(IOSNoteAudioBG.CurrentTime);
                                GameDate.PreviewNoteCountList.Add(1);
                                vEventInterval = 0f;
                                vDragInterval = 0f;
                            }
                        }
                        else if (vDragInterval > DragInterval)
                        {
                            GameDate.PreviewNoteTotal++;
                            GameDate.PreviewNoteTotalValue += 0.5f;
                            GameDate.PreviewNoteList.Add(IOSNoteAudioBG.CurrentTime);
                            GameDate.PreviewNoteCountList.Add(0);
                            vDragInterval = 0f;
                        }
                    }
                    OriginalAmplitude = NewAmplitude;
                }
                else if (NewAmplitude < Mathf.Lerp(OriginalAmplitude, 0f, 0.3f))
                {
                    OriginalAmplitude = NewAmplitude;
                }
                else
                {
                    OriginalAmplitude = Mathf.Lerp(OriginalAmplitude, 0f, 0.3f);
                }
            }
        }
    }

    /// <summary>
    /// Places one note immediately, at the live note-audio time, choosing drag, double/triple,
    /// arrow or single much like ListAddEnemy but without the preview-list look-ahead. On success
    /// it sets AttackEventFlag, counts the note in GameDate and StageData, and adds the companion
    /// for a double. A FalseNote result (pool slot busy) is only logged.
    /// </summary>
    public void AddEnemy(int NoteCount)
    {
        UseDouble = false;

        // Ranges must be refreshed from the camera before any cell is chosen.
        CalPuzzleGridRange();

        GameObject newNote;

        switch (NoteMoveType)
        {
            case Note.MoveType.Down:
                break;
            case Note.MoveType.Circle:
                break;
            case Note.MoveType.Puzzle:
                break;
            default:
                break;
        }

        if (DragNoteStatus && vEventInterval <= DragNoteMaxInterval && UseDragNote)
        {
            CalDragNotePos_Puzzle();
            newNote = CreationDragNote();
            LastisDragNote = true;
        }
        else if (DragNoteStatus && vEventInterval > DragNoteMaxInterval || LastisDragNote && !DragNoteStatus)
        {
            CalNotePos_Puzzle();
            newNote = CheckDoubleNote(NoteCount);
        }
        else
        {
            CalNotePos_Puzzle();

            if (vEventInterval <= DragNoteMaxInterval && UseDragNote)
            {
                CalDragNotePos_Puzzle();
                newNote = SetNewDragNote_Puzzle();

            }
            else
            {
                newNote = CheckDoubleNote(NoteCount);
            }
        }


        // Totals, the note timeline and the active-note list only grow when a pooled object was
        // actually taken.
        if (!newNote.Equals(FalseNote))
        {
            AttackEventFlag = true;
            GameDate.NoteTotal++;
            GameDate.NoteList.Add(NoteAudioBG.GetComponent<AudioSource>().time);
            StageData.Instance.ActiveNoteList.Add(newNote.GetComponent<Note>());

            NCountCal();
        }
        else
        {
            Debug.Log("NOTE不足");
        }

        // The companion is counted separately; vDoubleInterval restarts only when it was created.
        if (UseDouble && !newNote.Equals(FalseNote))
        {
            if (CreationDoubleNote(newNote))
            {
                vDoubleInterval = 0f;
                GameDate.NoteTotal++;
                GameDate.NoteList.Add(NoteAudioBG.GetComponent<AudioSource>().time);
            }
        }
    }

    /// <summary>
    /// Spawns at most one preview entry per frame: the entry at GameDate.NoteId, once Playtime
    /// reaches it. If Playtime jumps past several entries, they spawn on successive frames. The gap
    /// passed on is the time since the previous entry, or the entry's own time for the first one.
    /// The count defaults to 1 when the count list is shorter than the time list.
    /// </summary>
    private void Check_ListAddEnemy(float vTime)
    {
        if (GameDate.NoteId < GameDate.PreviewNoteList.Count && vTime >= GameDate.PreviewNoteList[GameDate.NoteId])
        {
            float vInterval = GameDate.PreviewNoteList[0];

            if (GameDate.NoteId > 0)
            {
                vInterval = GameDate.PreviewNoteList[GameDate.NoteId] - GameDate.PreviewNoteList[GameDate.NoteId - 1];
            }


            int noteCount = 1;

            if (GameDate.NoteId < GameDate.PreviewNoteCountList.Count)
            {
                noteCount = GameDate.PreviewNoteCountList[GameDate.NoteId];
            }

            ListAddEnemy(noteCount, vInterval, vTime);
        }
    }

    /// <summary>
    /// Spawns the note for one preview entry; the vEventInterval parameter is the gap to the
    /// previous entry and hides the timer field of the same name. During an active drag, a short
    /// gap continues the drag, but a gap under 0.05 s ends it with no note. After a long gap or
    /// straight after a drag, a regular note is placed unless the entry is a drag entry (count 0).
    /// Otherwise a short gap may start a new drag if CheckNewDragNote finds a run ahead.
    /// </summary>
    public void ListAddEnemy(int NoteCount, float vEventInterval, float NoteTime)
    {
        UseDouble = false;

        // Ranges must be refreshed from the camera before any cell is chosen.
        CalPuzzleGridRange();

        GameObject newNote;

        switch (NoteMoveType)
        {
            case Note.MoveType.Down:
                break;
            case Note.MoveType.Circle:
                break;
            case Note.MoveType.Puzzle:
                break;
            default:
                break;
        }

        if (DragNoteStatus && vEventInterval <= DragNoteMaxInterval && UseDragNote && !DragNoteReload)
        {
            // Entries closer than 0.05 s cannot be separate drag points, so the drag is dropped
            // and no note is placed for this entry.
            if (vEventInterval < 0.05f)
            {
                newNote = FalseNote;
                LastisDragNote = true;
                DragNoteStatus = false;
            }
            else
            {
                CalDragNotePos_Puzzle();
                newNote = CreationDragNote();
                LastisDragNote = true;
            }
        }
        else if (DragNoteStatus && vEventInterval > DragNoteMaxInterval || LastisDragNote && !DragNoteStatus)
        {
            // Drag entries (count 0) produce nothing here but still use up their list entry.
            if (NoteCount > 0)
            {
                CalNotePos_Puzzle();
                newNote = CheckDoubleNote(NoteCount);
            }
            else
            {
                newNote = FalseNote;
            }
        }
        else
        {
            // The position is computed before deciding on a drag, so the pattern advances either
            // way, and a drag note chosen below is placed at this cell.
            CalNotePos_Puzzle();

            if (vEventInterval <= DragNoteMaxInterval && UseDragNote && !DragNoteReload)
            {
                if (CheckNewDragNote())
                {
                    CalDragNotePos_Puzzle();
                    newNote = SetNewDragNote_Puzzle();
                }
                else
                {
                    newNote = CheckDoubleNote(NoteCount);
                }
            }
            else
            {
                // CheckDoubleNote returns FalseNote for count 0, so a drag entry that cannot start
                // a drag is dropped.
                newNote = CheckDoubleNote(NoteCount);
            }

        }

        if (!newNote.Equals(FalseNote))
        {
            GameDate.NoteTotal++;
            GameDate.NoteList.Add(NoteTime);
            StageData.Instance.ActiveNoteList.Add(newNote.GetComponent<Note>());

            NCountCal();
        }

        // The companion shares the entry's time, which is why ElfTipMove skips equal consecutive
        // timestamps.
        if (UseDouble && !newNote.Equals(FalseNote))
        {
            if (CreationDoubleNote(newNote))
            {
                GameDate.NoteTotal++;
                GameDate.NoteList.Add(NoteTime);
            }
        }

        // While a combo drag runs, NoteId is left alone; CloseComboDrag moves it past the covered
        // entries instead.
        if (!UseDragCombo || !UseDragNote || !DragNoteStatus)
            GameDate.NoteId++;

    }
    #region Puzzle

    /// <summary>
    /// Sets up the puzzle board once: hides the tip if disabled, builds the grid, finds the main
    /// camera and derives ranges and camera targets from the screen shape. MainCamera must be found
    /// before CalPuzzleGridRange runs, because that method reads the camera's position.
    /// </summary>
    private void PuzzleModeInitialSet()
    {
        if (!GameDate.ShowElfTip)
        {
            ElfTip.gameObject.SetActive(false);
        }

        CreationGrid_Hexagonal();

        MainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        ScreenRatio = (float)Screen.width / (float)Screen.height;

        // Tiers by aspect ratio: above 1.7 (16:9), above 1.55 (16:10), above 1.4 (3:2), else
        // (4:3). At 16:9 the move range is about (50 × 1.78 × 1.1, 50 × 1.35) = (97.8, 67.5), with
        // the centre lowered by 7.
        if (ScreenRatio > 1.7f)
        {
            orthographicSize = 50f;
            CameraMoveRange = new Vector2(orthographicSize * ScreenRatio * 1.1f, orthographicSize * 1.35f);
            CameraMoveAdj = new Vector2(0f, -7f);
        }
        else if (ScreenRatio > 1.55f)
        {
            orthographicSize = 54f;
            CameraMoveRange = new Vector2(orthographicSize * ScreenRatio * 1.2f, orthographicSize * 1.3f);
            CameraMoveAdj = new Vector2(0f, -4f);
        }
        else if (ScreenRatio > 1.4f)
        {
            orthographicSize = 56f;
            CameraMoveRange = new Vector2(orthographicSize * ScreenRatio * 1.25f, orthographicSize * 1.25f);
            CameraMoveAdj = new Vector2(0f, -2f);
        }
        else
        {
            orthographicSize = 60f;
            CameraMoveRange = new Vector2(orthographicSize * ScreenRatio * 1.3f, orthographicSize * 1.2f);
            CameraMoveAdj = new Vector2(0f, 0f);
        }

        // At 4:3 this gives (60 × 1.33, 60) - (22, 25.25) ≈ (58, 34.75).
        PuzzleCreationRange = new Vector2(orthographicSize * ScreenRatio, orthographicSize) - GridSize;

        CalPuzzleGridRange();

        // Speed level adds to a base of 9, capped at 14: level 3 gives 12, and level 10 or above
        // gives 14.
        CameraMoveSpeed = Mathf.Clamp(9 + GameDate.AudioGame_SpeedLv, 9, 14);

        // At 16:9 the targets are (0, -7), (0, 67.5), (97.8, 67.5), (97.8, -7), (97.8, -62.5), (0,
        // -62.5), (-97.8, -62.5), (-97.8, -7) and (-97.8, 67.5). The lower row is raised by 5.
        CameraMovePoint = new Vector2[9];
        CameraMovePoint[0] = new Vector2(0, CameraMoveAdj.y);
        CameraMovePoint[1] = new Vector2(0, CameraMoveRange.y);
        CameraMovePoint[2] = new Vector2(CameraMoveRange.x, CameraMoveRange.y);
        CameraMovePoint[3] = new Vector2(CameraMoveRange.x, CameraMoveAdj.y);
        CameraMovePoint[4] = new Vector2(CameraMoveRange.x, -CameraMoveRange.y + 5f);
        CameraMovePoint[5] = new Vector2(0, -CameraMoveRange.y + 5f);
        CameraMovePoint[6] = new Vector2(-CameraMoveRange.x, -CameraMoveRange.y + 5f);
        CameraMovePoint[7] = new Vector2(-CameraMoveRange.x, CameraMoveAdj.y);
        CameraMovePoint[8] = new Vector2(-CameraMoveRange.x, CameraMoveRange.y);

        // The first pattern step starts one row below the camera's centre cell.
        LastNotePos = new Vector2(GridCenterX, GridCenterY - 1);
    }

    /// <summary>
    /// Lays out GridMax_X × GridMax_Y cells on the XZ plane, row by row. Even columns sit at z =
    /// row × 25.25 and odd columns half a row higher, so cell (3, 2) is at (66, 0, 63.125) from
    /// OriginPosition. The parity rules in CalHexPos assume this offset-column layout. Each cell
    /// gets its (x, y) ID and a debug label.
    /// </summary>
    private void CreationGrid_Hexagonal()
    {
        PuzzleGrids = new PuzzleGrid[GridMax_X, GridMax_Y];
        GridsContainer = new GameObject("GridsContainer");

        for (int y = 0; y < PuzzleGrids.GetLongLength(1); y++)
        {
            for (int x = 0; x < PuzzleGrids.GetLongLength(0); x++)
            {
                GameObject newGrid;

                if (x % 2 == 0)
                {
                    newGrid = Instantiate(PuzzleGridPrefab, OriginPosition + new Vector3(GridSize.x * x, 0f, GridSize.y * y), PuzzleGridPrefab.transform.localRotation) as GameObject;
                }
                else
                {
                    newGrid = Instantiate(PuzzleGridPrefab, OriginPosition + new Vector3(GridSize.x * x, 0f, GridSize.y * (y + 0.5f)), PuzzleGridPrefab.transform.localRotation) as GameObject;
                }

                PuzzleGrids[x, y] = newGrid.GetComponent<PuzzleGrid>();
                PuzzleGrids[x, y].GridID = new Vector2(x, y);
                PuzzleGrids[x, y].DeBugID.text = x + "," + y;

                PuzzleGrids[x, y].transform.parent = GridsContainer.transform;
            }
        }
    }

    /// <summary>
    /// Coroutine for one camera move. It clears the debug marker at the current range corner, picks
    /// the next of the nine targets, and works out the move's octant and duration. It then waits
    /// one second and hands the glide to iTween, which calls CameraMoveComplete at the end.
    /// NoteInitial sets CameraMoving before starting it, so placement already uses the
    /// heading-limited range during the wait.
    /// </summary>
    IEnumerator Puzzle_CameraMove()
    {
        // Clears the red marker that DebugText puts on the lower-left corner of the Check range.
        PuzzleGrids[CheckX_Min, CheckY_Min].DeBugID.color = new Color(1, 1, 1, 1);
        PuzzleGrids[CheckX_Min, CheckY_Min].DeBugID.gameObject.SetActive(false);

        // Add 2, then subtract 9 on overflow: 8 becomes 10 and then 1, so all nine points come up
        // once every nine moves.
        MovePos += 2;

        if (MovePos > 8)
        {
            MovePos -= 9;
            MovePos = Mathf.Clamp(MovePos, 0, 8);
        }
        else if (MovePos < 0)
        {
            MovePos += 9;
            MovePos = Mathf.Clamp(MovePos, 0, 8);
        }

        Debug.Log("MovePos:" + MovePos);

        Vector3 MovePoint = new Vector3(CameraMovePoint[MovePos].x, 0, CameraMovePoint[MovePos].y);

        // Vector3.Angle gives 0..180 measured from +z. Mirroring it for targets on the left turns
        // it into a clockwise bearing, so a target to the left-front at 45 degrees becomes 315.
        float MovingAngle = Vector3.Angle(new Vector3(0f, 0f, 1f), MovePoint - MainCamera.transform.position);

        if ((MovePoint - MainCamera.transform.position).x < 0f)
        {
            MovingAngle = 360 - MovingAngle;
        }

        Debug.Log("Angle:" + MovingAngle);

        // Octants are 45 degrees wide and centred on the compass points; a bearing of 100 falls in
        // 68..113 and gives 2.
        if (MovingAngle >= 0f && MovingAngle <= 23f || MovingAngle > 337f)
        {
            MoveDirection = 0; //上
        }
        else if (MovingAngle > 23f && MovingAngle <= 68f)
        {
            MoveDirection = 1; //右上
        }
        else if (MovingAngle > 68f && MovingAngle <= 113f)
        {
            MoveDirection = 2; //右
        }
        else if (MovingAngle > 113f && MovingAngle <= 158f)
        {
            MoveDirection = 3; //右下
        }
        else if (MovingAngle > 158f && MovingAngle <= 203f)
        {
            MoveDirection = 4; //下
        }
        else if (MovingAngle > 203 && MovingAngle <= 248f)
        {
            MoveDirection = 5; //左下
        }
        else if (MovingAngle > 248f && MovingAngle <= 293f)
        {
            MoveDirection = 6; //左
        }
        else if (MovingAngle > 293f && MovingAngle <= 337f)
        {
            MoveDirection = 7; //左上
        }

        Debug.Log("MoveDirection:" + MoveDirection);

        float MoveLength = Vector3.Distance(MainCamera.transform.position, MovePoint);

        Debug.Log("移動距離:" + MoveLength);

        // Duration grows with distance so the speed stays fixed: 120 units at speed 12 takes 10 s.
        float MoveTime = MoveLength / CameraMoveSpeed;

        Debug.Log("MoveTime:" + MoveTime);

        yield return new WaitForSeconds(1f);

        iTween.MoveTo(
            MainCamera.gameObject,
            iTween.Hash(
                "position", MovePoint,		//移動座標
                "time", MoveTime,       //秒數
                "easetype", iTween.EaseType.easeInSine,	//加速類型
                "oncompletetarget", gameObject,		//目標物件
                "oncomplete", "CameraMoveComplete"	//完成方法
            )
        );
    }

    private void CalPuzzleComplete()
    {

    }

    /// <summary>
    /// Called by iTween through the oncomplete name given in Puzzle_CameraMove, so the method name
    /// and that string must match. Clearing CameraMoving returns placement to the full view range.
    /// </summary>
    void CameraMoveComplete()
    {
        Debug.Log("MOVE END");

        CameraMoving = false;
    }

    /// <summary>
    /// Converts the camera's world x and z into cell ranges: the centre cell, the full range within
    /// PuzzleCreationRange of the camera, and a narrower range toward the camera's heading. Check*
    /// receives one of the two depending on CameraMoving. With origin 0 and range (66.9, 24.75), a
    /// camera at (154, 101) gives centre (7, 4), columns 4..10 (max 11), rows 3..5 (max 6) and an
    /// odd-column row limit of 5.
    /// </summary>
    private void CalPuzzleGridRange()
    {
        GridCenterX = Mathf.RoundToInt((MainCamera.transform.position.x - OriginPosition.x) / GridSize.x);
        GridCenterY = Mathf.RoundToInt((MainCamera.transform.position.z - OriginPosition.z) / GridSize.y);

        GridsRangeX_min = Mathf.RoundToInt((MainCamera.transform.position.x - OriginPosition.x - PuzzleCreationRange.x) / GridSize.x);
        GridsRangeX_max = Mathf.RoundToInt((MainCamera.transform.position.x - OriginPosition.x + PuzzleCreationRange.x) / GridSize.x) + 1;
        GridsRangeY_min = Mathf.RoundToInt((MainCamera.transform.position.z - OriginPosition.z - PuzzleCreationRange.y) / GridSize.y);
        GridsRangeY_max = Mathf.RoundToInt((MainCamera.transform.position.z - OriginPosition.z + PuzzleCreationRange.y) / GridSize.y) + 1;

        // Clamping to the array size keeps the search loops inside PuzzleGrids; max values may
        // equal GridMax because they are exclusive.
        GridsRangeX_min = Mathf.Clamp(GridsRangeX_min, 0, GridMax_X);
        GridsRangeX_max = Mathf.Clamp(GridsRangeX_max, 0, GridMax_X);
        GridsRangeY_min = Mathf.Clamp(GridsRangeY_min, 0, GridMax_Y);
        GridsRangeY_max = Mathf.Clamp(GridsRangeY_max, 0, GridMax_Y);

        // Odd columns sit half a row higher, so their row limit is rounded with a 0.3 bias instead
        // of using the even-column formula.
        GridsRangeY_max2 = Mathf.RoundToInt((MainCamera.transform.position.z - OriginPosition.z + PuzzleCreationRange.y) / GridSize.y + 0.3f);

        //****************判斷移動區間****************
        switch (MoveDirection)
        {
            // Each heading cuts the trailing side down to one cell past the centre. Heading up,
            // for example, keeps rows from one below the centre upward; diagonals cut both a row
            // side and a column side.
            case 0:	//上
                MovingGridsX_min = GridsRangeX_min;
                MovingGridsX_max = GridsRangeX_max;
                MovingGridsY_min = Mathf.Clamp(GridCenterY - 1, 0, GridMax_Y);
                MovingGridsY_max = GridsRangeY_max;
                MovingGridsY_max2 = GridsRangeY_max2;
                break;
            case 1:	//右上
                MovingGridsX_min = Mathf.Clamp(GridCenterX - 1, 0, GridMax_X);
                MovingGridsX_max = GridsRangeX_max;
                MovingGridsY_min = Mathf.Clamp(GridCenterY - 1, 0, GridMax_Y);
                MovingGridsY_max = GridsRangeY_max;
                MovingGridsY_max2 = GridsRangeY_max2;
                break;
            case 2:	//右
                MovingGridsX_min = Mathf.Clamp(GridCenterX - 1, 0, GridMax_X);
                MovingGridsX_max = GridsRangeX_max;
                MovingGridsY_min = GridsRangeY_min;
                MovingGridsY_max = GridsRangeY_max;
                MovingGridsY_max2 = GridsRangeY_max2;
                break;
            case 3:	//右下
                MovingGridsX_min = Mathf.Clamp(GridCenterX - 1, 0, GridMax_X);
                MovingGridsX_max = GridsRangeX_max;
                MovingGridsY_min = GridsRangeY_min;
                MovingGridsY_max = Mathf.Clamp(GridCenterY + 1, 0, GridMax_Y);
                MovingGridsY_max2 = Mathf.Clamp(GridCenterY + 1, 0, GridMax_Y);
                break;
            case 4:	//下
                MovingGridsX_min = GridsRangeX_min;
                MovingGridsX_max = GridsRangeX_max;
                MovingGridsY_min = GridsRangeY_min;
                MovingGridsY_max = Mathf.Clamp(GridCenterY + 1, 0, GridMax_Y);
                MovingGridsY_max2 = Mathf.Clamp(GridCenterY + 1, 0, GridMax_Y);
                break;
            case 5:	//左下
                MovingGridsX_min = GridsRangeX_min;
                MovingGridsX_max = Mathf.Clamp(GridCenterX + 1, 0, GridMax_X);
                MovingGridsY_min = GridsRangeY_min;
                MovingGridsY_max = Mathf.Clamp(GridCenterY + 1, 0, GridMax_Y);
                MovingGridsY_max2 = Mathf.Clamp(GridCenterY + 1, 0, GridMax_Y);
                break;
            case 6:	//左
                MovingGridsX_min = GridsRangeX_min;
                MovingGridsX_max = Mathf.Clamp(GridCenterX + 1, 0, GridMax_X);
                MovingGridsY_min = GridsRangeY_min;
                MovingGridsY_max = GridsRangeY_max;
                MovingGridsY_max2 = GridsRangeY_max2;
                break;
            case 7:	//左上
                MovingGridsX_min = GridsRangeX_min;
                MovingGridsX_max = Mathf.Clamp(GridCenterX + 1, 0, GridMax_X);
                MovingGridsY_min = Mathf.Clamp(GridCenterY - 1, 0, GridMax_Y);
                MovingGridsY_max = GridsRangeY_max;
                MovingGridsY_max2 = GridsRangeY_max2;
                break;
        }
        //****************判斷移動區間****************

        if (CameraMoving)
        {
            // While the camera moves, placement is confined to the leading part of the view. Every
            // later bound test reads Check*, so this choice applies to the whole placement.
            CheckX_Min = MovingGridsX_min;
            CheckX_Max = MovingGridsX_max;
            CheckY_Min = MovingGridsY_min;
            CheckY_Max = MovingGridsY_max;
            CheckY_Max2 = MovingGridsY_max2;
        }
        else
        {
            CheckX_Min = GridsRangeX_min;
            CheckX_Max = GridsRangeX_max;
            CheckY_Min = GridsRangeY_min;
            CheckY_Max = GridsRangeY_max;
            CheckY_Max2 = GridsRangeY_max2;
        }

    }

    /// <summary>
    /// Checks the chosen cell against the Check range, only logging when it is outside. Then, if
    /// the cell is already Locked by an earlier note, it searches for another. With AdjustToNormal
    /// true a Cleared cell is also moved off; with false a Cleared cell is accepted as it is.
    /// </summary>
    private void PuzzleGrids_AdjustCheck(bool AdjustToNormal)
    {
        if (PuzzleNoteX % 2 == 0)
        {
            if (PuzzleNoteX < CheckX_Min || PuzzleNoteX >= CheckX_Max)
            {
                Debug.Log("X超出邊界");
            }

            if (PuzzleNoteY < CheckY_Min || PuzzleNoteY >= CheckY_Max)
            {
                Debug.Log("Y超出邊界");
            }
        }
        else
        {
            if (PuzzleNoteX < CheckX_Min || PuzzleNoteX >= CheckX_Max)
            {
                Debug.Log("X超出邊界");
            }

            if (PuzzleNoteY < CheckY_Min || PuzzleNoteY >= CheckY_Max2)
            {
                Debug.Log("Y超出邊界");
            }
        }

        if (AdjustToNormal)
        {
            switch (PuzzleGrids[PuzzleNoteX, PuzzleNoteY].MyStatus)
            {
                case PuzzleGrid.Status.Lock:
                    PuzzleGrids_LockToNormal();
                    break;
                case PuzzleGrid.Status.Cleared:
                    PuzzleGrids_ClearedToNormal();
                    break;
            }
        }
        else
        {
            switch (PuzzleGrids[PuzzleNoteX, PuzzleNoteY].MyStatus)
            {
                case PuzzleGrid.Status.Lock:
                    PuzzleGrids_LockAdjust();
                    break;
                case PuzzleGrid.Status.Cleared:
                    break;
            }
        }
    }

    /// <summary>
    /// Searches rows outward from the note's row in the order Y, Y+1, Y-1, Y+2, Y-2, and so on,
    /// scanning every column of the Check range in each row. The first row holding a Normal cell
    /// ends the search, taking the Normal cell whose column is closest to the note's. Until then,
    /// the Cleared cell with the closest column seen so far is kept as a fallback. If neither is
    /// found, the cell is left as it was.
    /// </summary>
    private void PuzzleGrids_LockToNormal()
    {
        int FoundNormal = 0;
        int NewX = PuzzleNoteX;
        int NewY = PuzzleNoteY;

        bool CheckUp = true;
        bool CheckDown = true;
        int MoveY = PuzzleNoteY;
        int distance = 0;
        int Round = 1;

        while (true)
        {
            // Round flips sign every pass, and distance grows after each negative pass, which
            // produces the alternating row order.
            Round *= -1;

            MoveY = PuzzleNoteY + distance * Round;

            // A row past either limit marks that side done; the loop ends only when both sides are
            // done or a Normal cell has been found.
            if (MoveY >= CheckY_Max)
            {
                CheckUp = false;
            }
            else if (MoveY < CheckY_Min)
            {
                CheckDown = false;
            }
            else
            {
                for (int i = CheckX_Min; i < CheckX_Max; i++)
                {
                    if (i % 2 == 0)
                    {

                    }
                    else
                    {
                        // Odd columns have their own row limit, so rows at or above CheckY_Max2
                        // are skipped for them.
                        if (MoveY >= CheckY_Max2)
                            continue;
                    }

                    if (PuzzleGrids[i, MoveY].MyStatus == PuzzleGrid.Status.Normal)
                    {
                        if (FoundNormal < 2)
                        {
                            FoundNormal = 2;
                            NewY = MoveY;
                            NewX = i;
                        }
                        else if (Mathf.Abs(PuzzleNoteX - i) < Mathf.Abs(PuzzleNoteX - NewX))
                        {
                            FoundNormal = 2;
                            NewY = MoveY;
                            NewX = i;
                        }
                    }
                    else if (FoundNormal < 2 && PuzzleGrids[i, MoveY].MyStatus == PuzzleGrid.Status.Cleared)
                    {
                        if (FoundNormal < 1)
                        {
                            FoundNormal = 1;
                            NewY = MoveY;
                            NewX = i;
                        }
                        else if (Mathf.Abs(PuzzleNoteX - i) < Mathf.Abs(PuzzleNoteX - NewX))
                        {
                            FoundNormal = 1;
                            NewY = MoveY;
                            NewX = i;
                        }
                    }
                }
            }

            if (FoundNormal == 2)
            {
                break;
            }

            if (!CheckUp && !CheckDown)
            {
                break;
            }

            if (Round == -1)
            {
                distance += 1;
            }
        }

        PuzzleNoteX = NewX;
        PuzzleNoteY = NewY;
    }

    /// <summary>
    /// Same outward row search, but looking only for Normal cells. It starts at FoundNormal 1, so
    /// Cleared cells are never taken, and the note keeps its cell when no Normal cell exists in
    /// range.
    /// </summary>
    private void PuzzleGrids_ClearedToNormal()
    {
        int FoundNormal = 1;
        int NewX = PuzzleNoteX;
        int NewY = PuzzleNoteY;

        bool CheckUp = true;
        bool CheckDown = true;
        int MoveY = PuzzleNoteY;
        int distance = 0;
        int Round = 1;

        while (true)
        {
            Round *= -1;

            MoveY = PuzzleNoteY + distance * Round;

            if (MoveY >= CheckY_Max)
            {
                CheckUp = false;
            }
            else if (MoveY < CheckY_Min)
            {
                CheckDown = false;
            }
            else
            {
                for (int i = CheckX_Min; i < CheckX_Max; i++)
                {

                    if (i % 2 == 0)
                    {

                    }
                    else
                    {
                        if (MoveY >= CheckY_Max2)
                            continue;
                    }

                    if (PuzzleGrids[i, MoveY].MyStatus == PuzzleGrid.Status.Normal)
                    {
                        if (FoundNormal < 2)
                        {
                            FoundNormal = 2;
                            NewY = MoveY;
                            NewX = i;
                        }
                        else if (Mathf.Abs(PuzzleNoteX - i) < Mathf.Abs(PuzzleNoteX - NewX))
                        {
                            FoundNormal = 2;
                            NewY = MoveY;
                            NewX = i;
                        }
                    }
                }
            }

            if (FoundNormal == 2)
            {
                break;
            }

            if (!CheckUp && !CheckDown)
            {
                break;
            }

            if (Round == -1)
            {
                distance += 1;
            }
        }

        if (FoundNormal == 2)
        {
            PuzzleNoteX = NewX;
            PuzzleNoteY = NewY;
        }
    }

    /// <summary>
    /// Same search as PuzzleGrids_LockToNormal, except it stops at the first row containing either
    /// a Normal or a Cleared cell. A nearby Cleared cell therefore wins over a Normal cell further
    /// away, though within the stopping row a Normal cell still beats a Cleared one.
    /// </summary>
    private void PuzzleGrids_LockAdjust()
    {
        int FoundNormal = 0;
        int NewX = PuzzleNoteX;
        int NewY = PuzzleNoteY;

        bool CheckUp = true;
        bool CheckDown = true;
        int MoveY = PuzzleNoteY;
        int distance = 0;
        int Round = 1;

        while (true)
        {
            Round *= -1;

            MoveY = PuzzleNoteY + distance * Round;

            if (MoveY >= CheckY_Max)
            {
                CheckUp = false;
            }
            else if (MoveY < CheckY_Min)
            {
                CheckDown = false;
            }
            else
            {
                for (int i = CheckX_Min; i < CheckX_Max; i++)
                {
                    if (i % 2 == 0)
                    {

                    }
                    else
                    {
                        if (MoveY >= CheckY_Max2)
                            continue;
                    }

                    if (PuzzleGrids[i, MoveY].MyStatus == PuzzleGrid.Status.Normal)
                    {
                        if (FoundNormal < 2)
                        {
                            FoundNormal = 2;
                            NewY = MoveY;
                            NewX = i;
                        }
                        else if (Mathf.Abs(PuzzleNoteX - i) < Mathf.Abs(PuzzleNoteX - NewX))
                        {
                            FoundNormal = 2;
                            NewY = MoveY;
                            NewX = i;
                        }
                    }
                    else if (FoundNormal < 2 && PuzzleGrids[i, MoveY].MyStatus == PuzzleGrid.Status.Cleared)
                    {
                        if (FoundNormal < 1)
                        {
                            FoundNormal = 1;
                            NewY = MoveY;
                            NewX = i;
                        }
                        else if (Mathf.Abs(PuzzleNoteX - i) < Mathf.Abs(PuzzleNoteX - NewX))
                        {
                            FoundNormal = 1;
                            NewY = MoveY;
                            NewX = i;
                        }
                    }
                }
            }

            // Stopping at FoundNormal >= 1 is the only difference from PuzzleGrids_LockToNormal.
            if (FoundNormal >= 1)
            {
                break;
            }

            if (!CheckUp && !CheckDown)
            {
                break;
            }

            if (Round == -1)
            {
                distance += 1;
            }
        }

        PuzzleNoteX = NewX;
        PuzzleNoteY = NewY;
    }

    #region AI

    private Vector2 ReturnGrid(Vector2 InputPos, int Direction)
    {
        return InputPos;
    }

    private void PuzzleAISet()
    {

    }

    /// <summary>
    /// Picks the next note's cell by stepping from LastNotePos in the current pattern, stores it in
    /// PuzzleNoteX and PuzzleNoteY, and returns it. LoopLineMove steps to a hex neighbour and Jump
    /// moves two cells at once. When a step leaves the Check range, the walk restarts at the next
    /// line along the same heading, or turns to another heading when no line is left. LoopSinMove
    /// sweeps rows. Other patterns keep the last cell and rely on PuzzleGrids_AdjustCheck to move
    /// off it.
    /// </summary>
    private Vector2 CalNotePos_Puzzle()
    {
        Vector2 NewPos = LastNotePos;

        switch (MyAIType)
        {
            case AIType.LoopLineMove:
            case AIType.Jump:

                // A fresh walk starts on a random hex heading 0..5, with its pass row at the
                // bottom of the range.
                if (NoteDirection == -1)
                {
                    NoteDirection = Random.Range(0, 6);
                    Round_StartY = CheckY_Min;
                }

                if (MyAIType == AIType.LoopLineMove)
                    NewPos = CalHexPos(NewPos, NoteDirection, false);
                else
                    NewPos = CalHexPos2(NewPos, NoteDirection, false);

                if (!CheckPuzzlePos_Hex(NewPos))
                {
                    switch (NoteDirection)
                    {
                        // Heading 0 climbs a column; past the top it moves one column right and
                        // restarts at the bottom, so cells fill column by column. With rows 3..5
                        // (even limit 6), (4, 5) steps to (4, 6), which is outside, and restarts
                        // at (5, 3).
                        case 0:
                            NewPos.x++;

                            if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                NewPos.y = CheckY_Min + 1;
                            else
                                NewPos.y = CheckY_Min;


                            // No column is left: Round_AI counts a finished pass, and the walk
                            // turns downward from the top of the leftmost column.
                            if (!CheckPuzzlePos_Hex(NewPos))
                            {
                                Round_AI++;
                                NoteDirection = 3;
                                NewPos.x = CheckX_Min;

                                if (NewPos.x % 2 == 0)
                                    NewPos.y = CheckY_Max - 1;
                                else
                                    NewPos.y = CheckY_Max2 - 1;

                                if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                    NewPos.y--;

                            }

                            break;
                        // Heading 1 (up-right): each diagonal that leaves the range restarts at
                        // the left edge, one row above the previous start. Once that start is out
                        // of range, the heading becomes 5, starting from the right edge at the
                        // bottom row.
                        case 1:

                            if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                NewPos.x = CheckX_Min + 1;
                            else
                                NewPos.x = CheckX_Min;


                            NewPos.y = Round_StartY + 1;

                            if (!CheckPuzzlePos_Hex(NewPos))
                            {
                                Round_AI++;
                                NoteDirection = 5;

                                if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                    NewPos.x = CheckX_Max - 2;
                                else
                                    NewPos.x = CheckX_Max - 1;


                                NewPos.y = CheckY_Min;
                            }

                            Round_StartY = (int)NewPos.y;

                            break;
                        // Heading 2 (down-right): restarts at the left edge one row below the
                        // previous start. When rows run out it turns to heading 4 from the top of
                        // the right edge, without counting a pass.
                        case 2:

                            if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                NewPos.x = CheckX_Min + 1;
                            else
                                NewPos.x = CheckX_Min;


                            NewPos.y = Round_StartY - 1;

                            if (!CheckPuzzlePos_Hex(NewPos))
                            {
                                NoteDirection = 4;

                                if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                    NewPos.x = CheckX_Max - 2;
                                else
                                    NewPos.x = CheckX_Max - 1;


                                if (NewPos.x % 2 == 0)
                                    NewPos.y = CheckY_Max - 1;
                                else
                                    NewPos.y = CheckY_Max2 - 1;
                            }

                            Round_StartY = (int)NewPos.y;

                            break;
                        // Heading 3 mirrors heading 0: it descends each column from its top
                        // (CheckY_Max2 - 1 for odd columns) and then moves one column right. Past
                        // the last column it turns to heading 0 from the bottom of the left edge.
                        case 3:

                            NewPos.x++;

                            if (NewPos.x % 2 == 0)
                            {
                                NewPos.y = CheckY_Max - 1;
                            }
                            else
                            {

                                if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                    NewPos.y = CheckY_Max2 - 2;
                                else
                                    NewPos.y = CheckY_Max2 - 1;

                            }

                            if (!CheckPuzzlePos_Hex(NewPos))
                            {
                                NoteDirection = 0;
                                NewPos.x = CheckX_Min;

                                if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                    NewPos.y = CheckY_Min + 1;
                                else
                                    NewPos.y = CheckY_Min;
                            }

                            break;
                        // Heading 4 (down-left): restarts at the right edge one row below the
                        // previous start. When rows run out it turns to heading 1 from the bottom
                        // of the left edge.
                        case 4:

                            if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                NewPos.x = CheckX_Max - 2;
                            else
                                NewPos.x = CheckX_Max - 1;


                            NewPos.y = Round_StartY - 1;

                            if (!CheckPuzzlePos_Hex(NewPos))
                            {
                                NoteDirection = 1;

                                if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                    NewPos.x = CheckX_Min + 1;
                                else
                                    NewPos.x = CheckX_Min;


                                NewPos.y = CheckY_Min;
                            }

                            Round_StartY = (int)NewPos.y;

                            break;
                        // Heading 5 (up-left): restarts at the right edge one row above the
                        // previous start. When rows run out it turns to heading 2 from the top of
                        // the left edge.
                        case 5:

                            if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                NewPos.x = CheckX_Max - 2;
                            else
                                NewPos.x = CheckX_Max - 1;


                            NewPos.y = Round_StartY + 1;

                            if (!CheckPuzzlePos_Hex(NewPos))
                            {
                                NoteDirection = 2;

                                if (MyAIType == AIType.Jump && Round_AI % 2 == 1)
                                    NewPos.x = CheckX_Min + 1;
                                else
                                    NewPos.x = CheckX_Min;


                                if (NewPos.x % 2 == 0)
                                    NewPos.y = CheckY_Max - 1;
                                else
                                    NewPos.y = CheckY_Max2 - 1;
                            }

                            Round_StartY = (int)NewPos.y;

                            break;
                    }
                }


                break;
            // LoopSinMove moves one column per note along a row; because odd columns are offset by
            // half a row, the path zigzags. Headings 0 and 1 alternate left and right sweeps, each
            // one row higher and wrapping to the bottom row at the top. Headings 2 and 3 always
            // sweep the same way and switch only when the rows run out.
            case AIType.LoopSinMove:

                if (NoteDirection == -1)
                {
                    // Only headings 0..3 are valid for this pattern.
                    NoteDirection = Random.Range(0, 4);
                }

                switch (NoteDirection)
                {
                    case 0:

                        NewPos.x--;

                        if (!CheckPuzzlePos_Hex(NewPos))
                        {
                            NoteDirection = 1;

                            // The row limit comes from the parity of the column the next sweep
                            // starts in, since odd columns have their own limit.
                            if (CheckX_Min % 2 == 0)
                            {
                                if (NewPos.y + 1 >= CheckY_Max)
                                {
                                    NewPos = new Vector2(CheckX_Min, CheckY_Min);
                                }
                                else
                                {
                                    NewPos = new Vector2(CheckX_Min, NewPos.y + 1);
                                }
                            }
                            else
                            {
                                if (NewPos.y + 1 >= CheckY_Max2)
                                {
                                    NewPos = new Vector2(CheckX_Min, CheckY_Min);
                                }
                                else
                                {
                                    NewPos = new Vector2(CheckX_Min, NewPos.y + 1);
                                }
                            }
                        }

                        break;
                    case 1:

                        NewPos.x++;

                        if (!CheckPuzzlePos_Hex(NewPos))
                        {
                            NoteDirection = 0;

                            if ((CheckX_Max - 1) % 2 == 0)
                            {
                                if (NewPos.y + 1 >= CheckY_Max)
                                {
                                    NewPos = new Vector2(CheckX_Max - 1, CheckY_Min);
                                }
                                else
                                {
                                    NewPos = new Vector2(CheckX_Max - 1, NewPos.y + 1);
                                }
                            }
                            else
                            {
                                if (NewPos.y + 1 >= CheckY_Max2)
                                {
                                    NewPos = new Vector2(CheckX_Max - 1, CheckY_Min);
                                }
                                else
                                {
                                    NewPos = new Vector2(CheckX_Max - 1, NewPos.y + 1);
                                }
                            }
                        }

                        break;
                    case 2:

                        NewPos.x--;

                        if (!CheckPuzzlePos_Hex(NewPos))
                        {

                            if ((CheckX_Max - 1) % 2 == 0)
                            {
                                if (NewPos.y + 1 >= CheckY_Max)
                                {
                                    NoteDirection = 3;
                                    NewPos = new Vector2(CheckX_Min, CheckY_Min);
                                }
                                else
                                {
                                    NewPos = new Vector2(CheckX_Max - 1, NewPos.y + 1);
                                }
                            }
                            else
                            {
                                if (NewPos.y + 1 >= CheckY_Max2)
                                {
                                    NoteDirection = 3;
                                    NewPos = new Vector2(CheckX_Min, CheckY_Min);
                                }
                                else
                                {
                                    NewPos = new Vector2(CheckX_Max - 1, NewPos.y + 1);
                                }
                            }
                        }

                        break;
                    case 3:

                        NewPos.x++;

                        if (!CheckPuzzlePos_Hex(NewPos))
                        {
                            if (CheckX_Min % 2 == 0)
                            {
                                if (NewPos.y + 1 >= CheckY_Max)
                                {
                                    NoteDirection = 2;
                                    NewPos = new Vector2(CheckX_Max - 1, CheckY_Min);

                                }
                                else
                                {
                                    NewPos = new Vector2(CheckX_Min, NewPos.y + 1);
                                }
                            }
                            else
                            {
                                if (NewPos.y + 1 >= CheckY_Max2)
                                {
                                    NoteDirection = 2;
                                    NewPos = new Vector2(CheckX_Max - 1, CheckY_Min);

                                }
                                else
                                {
                                    NewPos = new Vector2(CheckX_Min, NewPos.y + 1);
                                }
                            }
                        }

                        break;
                }

                break;
            case AIType.Rebound:
                break;
            case AIType.Random1:
                break;
            case AIType.Random2:
                break;
            case AIType.VerticalLine2:
                break;
            default:
                break;
        }

        // Pattern positions are whole numbers, so the casts only convert the type.
        PuzzleNoteX = (int)NewPos.x;
        PuzzleNoteY = (int)NewPos.y;

        return NewPos;
    }

    private void CalDoubleNotePos_Puzzle()
    {

    }

    /// <summary>
    /// 設置新的DragNote
    /// </summary>
    private GameObject SetNewDragNote_Puzzle()
    {
        // Starts a non-combo drag: resets the drag step count and, for Random, fixes one of four
        // types for every later drag. HoldDrag also draws its length; Random.Range(7, 12) gives
        // 7..11. The note itself comes from CreationDragNote at the cell CalNotePos_Puzzle chose.
        vDragNoteCount = 0;

        if (MyDragType == DragType.Random)
        {
            switch (Random.Range(0, 4))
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
                case 3:
                default:
                    MyDragType = DragType.SinDrag_Left;
                    break;
            }
        }

        switch (MyDragType)
        {
            case DragType.HoldDrag:
                DragNoteCount = Random.Range(7, 12);
                break;
            case DragType.MoveDrag_LoopRight:
            case DragType.MoveDrag_LoopLeft:
                break;
            case DragType.MoveDrag_Right:
            case DragType.MoveDrag_Left:
                break;
            case DragType.SinDrag_Right:
            case DragType.SinDrag_Left:
                break;
        }

        GameObject newNote = CreationDragNote();

        LastisDragNote = true;

        return newNote;
    }

    private Vector2 CalDragNotePos_Puzzle()
    {
        return new Vector2(0, 0);
    }

    /// <summary>
    /// Neighbour of a cell in the offset-column grid, where odd columns sit half a row higher: 0
    /// up, 1 up-right, 2 down-right, 3 down, 4 down-left, 5 up-left. Side neighbours depend on
    /// parity: up-right of (4, 3) is (5, 3), but of (5, 3) it is (6, 4). Any other direction
    /// returns (-99, -99). AdjRange clamps the result into the Check range.
    /// </summary>
    private Vector2 CalHexPos(Vector2 OrgPos, int Direction, bool AdjRange)
    {
        Vector2 ReturnPos = new Vector2(-99, -99);

        switch (Direction)
        {
            case 0:
                ReturnPos = OrgPos + new Vector2(0f, 1f);
                break;
            case 1:
                if (OrgPos.x % 2 == 0)
                {
                    ReturnPos = OrgPos + new Vector2(1f, 0f);
                }
                else
                {
                    ReturnPos = OrgPos + new Vector2(1f, 1f);
                }
                break;
            case 2:
                if (OrgPos.x % 2 == 0)
                {
                    ReturnPos = OrgPos + new Vector2(1f, -1f);
                }
                else
                {
                    ReturnPos = OrgPos + new Vector2(1f, 0f);
                }
                break;
            case 3:
                ReturnPos = OrgPos + new Vector2(0f, -1f);
                break;
            case 4:
                if (OrgPos.x % 2 == 0)
                {
                    ReturnPos = OrgPos + new Vector2(-1f, -1f);
                }
                else
                {
                    ReturnPos = OrgPos + new Vector2(-1f, 0f);
                }
                break;
            case 5:
                if (OrgPos.x % 2 == 0)
                {
                    ReturnPos = OrgPos + new Vector2(-1f, 0f);
                }
                else
                {
                    ReturnPos = OrgPos + new Vector2(-1f, 1f);
                }
                break;
        }

        if (AdjRange)
            ReturnPos = AdjRangePuzzlePos_Hex(ReturnPos);

        return ReturnPos;
    }

    /// <summary>
    /// Two-column jumps keep the column's parity, so no parity rule is needed. Directions 0 and 3
    /// move two rows, 1, 2, 4 and 5 move two columns and one row, and 6 and 7 move two columns
    /// straight right or left; (4, 3) with 1 gives (6, 4). CreationDoubleNote(GameObject) uses 6
    /// and 7 to set a companion beside the main note.
    /// </summary>
    private Vector2 CalHexPos2(Vector2 OrgPos, int Direction, bool AdjRange)
    {
        Vector2 ReturnPos = new Vector2(-99, -99);

        switch (Direction)
        {
            case 0:
                ReturnPos = OrgPos + new Vector2(0f, 2f);
                break;
            case 1:
                ReturnPos = OrgPos + new Vector2(2f, 1f);
                break;
            case 2:
                ReturnPos = OrgPos + new Vector2(2f, -1f);
                break;
            case 3:
                ReturnPos = OrgPos + new Vector2(0f, -2f);
                break;
            case 4:
                ReturnPos = OrgPos + new Vector2(-2f, -1f);
                break;
            case 5:
                ReturnPos = OrgPos + new Vector2(-2f, 1f);
                break;
            case 6:
                ReturnPos = OrgPos + new Vector2(2f, 0f);
                break;
            case 7:
                ReturnPos = OrgPos + new Vector2(-2f, 0f);
                break;
        }

        if (AdjRange)
            ReturnPos = AdjRangePuzzlePos_Hex(ReturnPos);

        return ReturnPos;
    }

    private Vector2 CheckPuzzlePos_Hex2(Vector2 InputPos)
    {
        Vector2 ReturnAdj = new Vector2(0, 0);

        if (InputPos.x >= CheckX_Max)
        {
            ReturnAdj.x += InputPos.x - CheckX_Max + 1;
        }
        else if (InputPos.x < CheckX_Min)
        {
            ReturnAdj.x += InputPos.x - CheckX_Min;
        }

        if (InputPos.x % 2 == 0)
        {
            if (InputPos.y >= CheckY_Max)
            {
                ReturnAdj.y += InputPos.y - CheckY_Max + 1;
            }
            else if (InputPos.y < CheckY_Min)
            {
                ReturnAdj.y += InputPos.y - CheckY_Min;
            }
        }
        else
        {
            if (InputPos.y >= CheckY_Max2)
            {
                ReturnAdj.y += InputPos.y - CheckY_Max2 + 1;
            }
            else if (InputPos.y < CheckY_Min)
            {
                ReturnAdj.y += InputPos.y - CheckY_Min;
            }
        }

        return ReturnAdj;
    }

    /// <summary>
    /// True when the cell lies in the half-open Check range, using CheckY_Max2 as the row limit for
    /// odd columns.
    /// </summary>
    private bool CheckPuzzlePos_Hex(Vector2 InputPos)
    {
        bool CheckPosAns = true;

        if (InputPos.x >= CheckX_Max || InputPos.x < CheckX_Min)
        {
            CheckPosAns = false;
        }

        if (InputPos.x % 2 == 0)
        {
            if (InputPos.y >= CheckY_Max || InputPos.y < CheckY_Min)
            {
                CheckPosAns = false;
            }
        }
        else
        {
            if (InputPos.y >= CheckY_Max2 || InputPos.y < CheckY_Min)
            {
                CheckPosAns = false;
            }
        }

        return CheckPosAns;
    }


    #endregion

    #region ElfTip

    /// <summary>
    /// Whenever the tip is idle, sends it to the cell of the next recorded note, timed to arrive
    /// when the game audio reaches that note's recorded time. Notes are recorded at Playtime, which
    /// is audio time plus NoteDelayTime, so a fresh note gives a move of about NoteDelayTime; a
    /// note recorded at 12.5 with audio at 11.0 gives 1.5 s. A note already due is reached with a
    /// zero-length move.
    /// </summary>
    private void ElfTipMove()
    {
        if (ElfMoveId < GameDate.NoteList.Count && ElfTip.Moving == false)
        {
            float MoveTime = NoteDelayTime;

            if (UseIOSMode == true && Application.platform == RuntimePlatform.IPhonePlayer)
                MoveTime = GameDate.NoteList[ElfMoveId] - IOSAudioBG.CurrentTime;
            else
                MoveTime = GameDate.NoteList[ElfMoveId] - AudioBG.GetComponent<AudioSource>().time;

            if (MoveTime <= 0f)
            {
                Debug.Log("移動時間異常:" + MoveTime);
                MoveTime = 0f;
            }

            ElfTip.Moving = true;

            ElfTip.MoveTo(PuzzleGrids[(int)NotePosList[ElfMoveId].x, (int)NotePosList[ElfMoveId].y].transform.position, MoveTime);

            // The two halves of a double share a timestamp, so the second is skipped and the tip
            // visits only the first.
            if (ElfMoveId + 1 < GameDate.NoteList.Count)
            {
                if (GameDate.NoteList[ElfMoveId] == GameDate.NoteList[ElfMoveId + 1])
                {
                    ElfMoveId++;
                }
            }

            ElfMoveId++;
        }
    }
    #endregion


    /// <summary>
    /// Clamps a cell into the Check range, using the odd-column row limit when the input column is
    /// odd. With columns 4..10 and rows 3..5, (12, 7) becomes (10, 5).
    /// </summary>
    private Vector2 AdjRangePuzzlePos_Hex(Vector2 InputPos)
    {
        Vector2 RangePos = InputPos;

        RangePos.x = Mathf.Clamp(RangePos.x, CheckX_Min, CheckX_Max - 1);

        if (InputPos.x % 2 == 0)
        {
            RangePos.y = Mathf.Clamp(RangePos.y, CheckY_Min, CheckY_Max - 1);
        }
        else
        {
            RangePos.y = Mathf.Clamp(RangePos.y, CheckY_Min, CheckY_Max2 - 1);
        }

        return RangePos;
    }

    /// <summary>
    /// Decides whether the entry at NoteId can start a drag. In combo mode it defers to
    /// CheckNewComboDragNote. Otherwise it needs each of the next DragNote_MinComboCount - 1 gaps,
    /// counted without a break from NoteId, to lie between 0.05 s and DragNoteMaxInterval. With 2,
    /// entries at 10.00 and 10.10 pass, while 10.00 and 10.20 do not. It returns false when the
    /// list is too short to hold the run.
    /// </summary>
    private bool CheckNewDragNote()
    {
        bool CheckAns = false;

        if (UseDragCombo)
        {
            CheckAns = CheckNewComboDragNote();
        }
        else
        {
            if (GameDate.NoteId + DragNote_MinComboCount <= GameDate.PreviewNoteList.Count)
            {
                int BigGap = 0;

                for (int i = 0; i < DragNote_MinComboCount - 1; i++)
                {
                    float vInterval = GameDate.PreviewNoteList[GameDate.NoteId + i + 1] - GameDate.PreviewNoteList[GameDate.NoteId + i];

                    if (vInterval > DragNoteMaxInterval || vInterval < 0.05f)
                    {
                        break;
                    }
                    else
                    {
                        BigGap++;
                    }
                }

                if (BigGap >= DragNote_MinComboCount - 1)
                {
                    CheckAns = true;
                }
            }
        }

        return CheckAns;
    }

    /// <summary>
    /// Looks ahead from NoteId for a combo run. The list must reach at least DragNote_MinTime past
    /// the start; the run then extends while gaps stay within DragNoteMaxInterval and the span
    /// within DragNote_MaxTime. Entries 5.0, 5.1, 5.2, 5.3, 6.0 give a run ending at 5.3 (span 0.3
    /// ≥ 0.2, so true), with FullDragNote set by the 0.7 gap. On success the combo count restarts
    /// at 1. It reads PreviewNoteList[NoteId], so NoteId must lie within the list, as
    /// Check_ListAddEnemy ensures.
    /// </summary>
    private bool CheckNewComboDragNote()
    {
        FullDragNote = false;

        bool CheckAns = false;

        if (GameDate.PreviewNoteList[GameDate.PreviewNoteList.Count - 1] - GameDate.PreviewNoteList[GameDate.NoteId] >= DragNote_MinTime)
        {
            DragStartTime = GameDate.PreviewNoteList[GameDate.NoteId];

            int BigGap = 0;

            for (int i = 0; i < GameDate.PreviewNoteList.Count - GameDate.NoteId - 1; i++)
            {
                float vInterval = GameDate.PreviewNoteList[GameDate.NoteId + i + 1] - GameDate.PreviewNoteList[GameDate.NoteId + i];

                if (vInterval > DragNoteMaxInterval)
                {
                    FullDragNote = true;
                    break;
                }
                else
                {
                    BigGap++;

                    if (GameDate.PreviewNoteList[GameDate.NoteId + BigGap] - DragStartTime > DragNote_MaxTime)
                    {
                        FullDragNote = true;
                        break;
                    }
                }
            }

            DragEndTime = GameDate.PreviewNoteList[GameDate.NoteId + BigGap];

            if (DragEndTime - DragStartTime >= DragNote_MinTime)
            {
                CheckAns = true;
                vDragNote_Combo = 1;
            }
        }

        return CheckAns;
    }

    /// <summary>
    /// Rescans the run from NoteId, which stays put during a combo, so entries appended by the
    /// analysis since the last check can push DragEndTime later. Returns true only when the end
    /// actually moved; ComboDragNoteSet closes the combo otherwise.
    /// </summary>
    private bool CheckComboDragNote()
    {
        Debug.Log("再次檢查游標長度");
        bool CheckAns = false;

        int BigGap = 0;

        for (int i = 0; i < GameDate.PreviewNoteList.Count - GameDate.NoteId - 1; i++)
        {
            float vInterval = GameDate.PreviewNoteList[GameDate.NoteId + i + 1] - GameDate.PreviewNoteList[GameDate.NoteId + i];

            if (vInterval > DragNoteMaxInterval)
            {
                FullDragNote = true;
                break;
            }
            else
            {
                BigGap++;

                if (GameDate.PreviewNoteList[GameDate.NoteId + BigGap] - DragStartTime > DragNote_MaxTime)
                {
                    FullDragNote = true;
                    break;
                }
            }
        }

        if (DragEndTime < GameDate.PreviewNoteList[GameDate.NoteId + BigGap])
        {
            DragEndTime = GameDate.PreviewNoteList[GameDate.NoteId + BigGap];
            CheckAns = true;
        }
        else
        {
            CheckAns = false;
        }

        return CheckAns;
    }

    /// <summary>
    /// Drives an active combo drag each frame from Update. It closes the combo on a drag pause or
    /// once the run passes DragNote_MaxTime. At or after DragEndTime it either closes the combo or
    /// tries to extend the run. Before that it emits one drag note every 0.1 s after DragStartTime:
    /// a start of 5.0 emits on the first frames reaching 5.1, 5.2 and so on. Each note is recorded
    /// at the current Playtime.
    /// </summary>
    private void ComboDragNoteSet(float vTime)
    {
        //檢查是否已超出範圍或重複
        if ((DragNoteReload || vTime - DragStartTime > DragNote_MaxTime))
        {
            CloseComboDrag();
            return;
        }

        //1.如果此時實際時間已超過游標結束時間
        if (vTime >= DragEndTime)
        {
            //結束游標，或檢查是否有重複或延續NOTE
            if (FullDragNote)
            {
                CloseComboDrag();
            }
            else
            {
                if (!CheckComboDragNote())
                {
                    Debug.Log("游標間隔不足");
                    CloseComboDrag();
                }
            }

        }
        else if (vTime >= DragStartTime + vDragNote_Combo * 0.1f)
        {
            // Ranges are refreshed so each drag note respects the camera's current position.
            CalPuzzleGridRange();

            vDragNote_Combo++;

            GameObject newNote = FalseNote;

            CalDragNotePos_Puzzle();
            newNote = CreationDragNote();

            LastisDragNote = true;

            if (!newNote.Equals(FalseNote))
            {
                GameDate.NoteTotal++;
                GameDate.NoteList.Add(vTime);
                StageData.Instance.ActiveNoteList.Add(newNote.GetComponent<Note>());

                NCountCal();
            }
        }
    }

    /// <summary>
    /// Ends the combo and moves NoteId past every preview entry at or before the current Playtime,
    /// so the list path does not replay entries the combo covered. With NoteId 10, entries 10..14
    /// due and 15 still ahead, NoteId ends at 15.
    /// </summary>
    private void CloseComboDrag()
    {
        DragNoteStatus = false;
        vDragNote_Combo = 1;

        int i = 0;

        for (i = 0; i + GameDate.NoteId < GameDate.PreviewNoteList.Count; i++)
        {
            if (GameDate.PreviewNoteList[(i + GameDate.NoteId)] > Playtime)
            {
                break;
            }
        }

        GameDate.NoteId += i;
    }
    #endregion

    #region NoteCreation

    /// <summary>
    /// Creates the non-drag note for a count. 0 gives FalseNote and 1 a single note. 2 and 3 are
    /// handled alike: a double or an arrow when enabled, otherwise a single. A double sets
    /// UseDouble so the caller adds the companion, and every path that places a note clears the
    /// drag flags. The pool comes from CheckNotePoolId, which changes state in Turn mode, so it is
    /// called at most once here.
    /// </summary>
    private GameObject CheckDoubleNote(int NoteCount)
    {
        GameObject newNote = FalseNote;

        if (NoteCount > 0)
        {
            bool IsOk = false;

            if (NoteCount >= 2)
            {
                if (UseDoubleNote || UseArrowNote)
                {
                    if (UseDoubleNote)
                    {
                        if (Random.Range(0, 100) > ArrowNoteRate || !UseArrowNote)
                        {
                            if (DoubleNotes.Length > 1)
                            {
                                if (CheckNotePoolId() == 0)
                                {
                                    newNote = CreationDoubleNote(true);	//銅時出現Note
                                }
                                else
                                {
                                    newNote = CreationDoubleNote2(true);		//銅時出現Note
                                }
                            }
                            else
                            {
                                newNote = CreationDoubleNote(true);	//銅時出現Note
                            }

                            UseDouble = true;
                            LastisDragNote = false;
                            DragNoteStatus = false;
                            IsOk = true;
                        }
                    }

                    if (!IsOk && UseArrowNote)
                    {
                        newNote = CreationArrowNote();
                        LastisDragNote = false;
                        DragNoteStatus = false;
                        IsOk = true;
                    }
                }
            }

            if (!IsOk)
            {
                if (NotePool2 != null)
                {
                    if (CheckNotePoolId() == 0)
                    {
                        newNote = CreationNote();
                    }
                    else
                    {
                        newNote = CreationNote2();
                    }
                }
                else
                {
                    newNote = CreationNote();
                }

                LastisDragNote = false;
                DragNoteStatus = false;
            }
        }
        return newNote;
    }

    /// <summary>
    /// Advances the note counter after each placed note, wrapping to 0 after NCount_Max. Turn_Time
    /// mode does not count, because its pool choice ignores NCount.
    /// </summary>
    private void NCountCal()
    {
        switch (MyNoteSEMode)
        {
            case NoteSEMode.Normal:
                if (NCount >= NCount_Max)
                {
                    NCount = 0;
                }
                else
                {
                    NCount++;
                }
                break;

            case NoteSEMode.Normal_Turn:
                if (TurnNoteTimeInitial)
                {
                    TurnNoteTime = 15f;
                }
                if (NCount >= NCount_Max)
                {
                    NCount = 0;
                }
                else
                {
                    NCount++;
                }
                break;

            case NoteSEMode.Turn_Time:
                break;

            case NoteSEMode.Turn:
                if (NCount >= NCount_Max)
                {
                    NCount = 0;
                }
                else
                {
                    NCount++;
                }
                break;
        }
    }

    /// <summary>
    /// Returns 0 for the first pool or 1 for the second and remembers it in NotePoolId. Normal uses
    /// the second pool when NCount reaches NCount_Max, and Normal_Turn does the same but inverted
    /// in odd TurnNoteTime periods. Turn_Time uses the first pool in even periods and the second in
    /// odd ones. Turn flips whenever NCount is 0, so with NCount_Max 3 notes come in blocks of four
    /// from alternating pools.
    /// </summary>
    private int CheckNotePoolId()
    {
        switch (MyNoteSEMode)
        {
            case NoteSEMode.Normal:

                if (NCount < NCount_Max)
                {
                    NotePoolId = 0;
                }
                else
                {
                    NotePoolId = 1;
                }
                break;

            case NoteSEMode.Normal_Turn:

                if ((int)(Playtime / TurnNoteTime) % 2 == 0)
                {
                    if (NCount < NCount_Max)
                    {
                        NotePoolId = 0;
                    }
                    else
                    {
                        NotePoolId = 1;
                    }
                }
                else
                {
                    if (NCount < NCount_Max)
                    {
                        NotePoolId = 1;
                    }
                    else
                    {
                        NotePoolId = 0;
                    }
                }
                break;

            case NoteSEMode.Turn_Time:
                if ((int)(Playtime / TurnNoteTime) % 2 == 0)
                {
                    NotePoolId = 0;
                }
                else
                {
                    NotePoolId = 1;
                }
                break;

            case NoteSEMode.Turn:

                if (NCount == 0)
                {
                    if (NotePoolId == 1)
                    {
                        NotePoolId = 0;
                    }
                    else
                    {
                        NotePoolId = 1;
                    }
                }
                break;
        }

        return NotePoolId;
    }

    /// <summary>
    /// Finishes a note just taken from a pool. It records the note's ID for the drag-pool choice,
    /// counts it toward the next camera move and moves the chosen cell off an occupied one. It then
    /// stores the cell on the note, appends it to NotePosList, locks the cell and places the note 5
    /// units above it. RestNote gets the current Playtime last, after the position is set.
    /// </summary>
    private void NoteInitial(Note NewNote)
    {
        switch (NewNote.MyNoteType)
        {
            case NoteDate.NoteType.DragNote:
                break;
            default:
                NowNoteSEId = NewNote.ID;
                break;
        }

        switch (NoteMoveType)
        {
            case Note.MoveType.Down:
                break;
            case Note.MoveType.Circle:
                break;
            case Note.MoveType.Puzzle:
                // After more than CameraMoveReloadCount notes with the camera still, a move
                // starts. CameraMoving is set at once, so ranges computed for later notes already
                // follow the new heading.
                if (CameraMoving == false)
                {
                    CameraMoveReloadCounter++;

                    if (CameraMoveReloadCounter > CameraMoveReloadCount)
                    {
                        StartCoroutine(Puzzle_CameraMove());
                        CameraMoveReloadCounter = 0;
                        CameraMoving = true;
                    }
                }

                if (CameraMoving == false)
                {
                    PuzzleGrids_AdjustCheck(false);
                }
                else
                {
                    PuzzleGrids_AdjustCheck(false);
                }

                NewNote.PuzzleX = PuzzleNoteX;
                NewNote.PuzzleY = PuzzleNoteY;

                NotePosList.Add(new Vector2(PuzzleNoteX, PuzzleNoteY));

                // A locked cell is treated as taken, so PuzzleGrids_AdjustCheck moves later notes
                // away from it while it stays locked.
                PuzzleGrids[PuzzleNoteX, PuzzleNoteY].MyStatus = PuzzleGrid.Status.Lock;

                NewNote.transform.position = PuzzleGrids[PuzzleNoteX, PuzzleNoteY].transform.position + new Vector3(0f, 5f, 0f);
                break;
            default:
                break;
        }

        NewNote.RestNote(Playtime);
    }

    /// <summary>
    /// Takes the slot at NotePoolID only if it is inactive; other slots are not searched. When that
    /// slot is busy it falls back to the second regular pool, or returns FalseNote when there is
    /// none. A taken note updates LastNotePos and adds NoteWeight to GameDate's power totals before
    /// the index advances.
    /// </summary>
    private GameObject CreationNote()
    {
        GameObject newNote = FalseNote;

        if (NotePool[NotePoolID].activeSelf == false)
        {
            newNote = NotePool[NotePoolID];
            newNote.SetActive(true);

            NoteInitial(newNote.GetComponent<Note>());

            LastNotePos = new Vector2(PuzzleNoteX, PuzzleNoteY);

            GameDate.NoteTotalPower += NoteWeight;
            GameDate.NotePowerList.Add(NoteWeight);

            NotePoolID++;
            if (NotePoolID >= NotePool.Length)
            {
                NotePoolID = 0;
            }

        }

        if (newNote == FalseNote)
        {
            if (NotePool2 != null)
            {
                newNote = CreationNote2();
            }
        }

        return newNote;
    }

    /// <summary>
    /// Same as CreationNote for the second regular pool, but with no fallback.
    /// </summary>
    private GameObject CreationNote2()
    {
        GameObject newNote = FalseNote;

        if (NotePool2[NotePool2ID].activeSelf == false)
        {
            newNote = NotePool2[NotePool2ID];
            newNote.SetActive(true);

            NoteInitial(newNote.GetComponent<Note>());

            LastNotePos = new Vector2(PuzzleNoteX, PuzzleNoteY);

            GameDate.NoteTotalPower += NoteWeight;
            GameDate.NotePowerList.Add(NoteWeight);

            NotePool2ID++;
            if (NotePool2ID >= NotePool2.Length)
            {
                NotePool2ID = 0;
            }

        }

        return newNote;
    }

    /// <summary>
    /// Double-note version. SetLastNotePos is false for the companion, so the pattern continues
    /// from the main note's cell. A busy slot falls back to the second double pool when one exists.
    /// </summary>
    private GameObject CreationDoubleNote(bool SetLastNotePos)
    {
        GameObject newNote = FalseNote;

        if (DoubleNotePool[DoubleNotePoolID].activeSelf == false)
        {
            newNote = DoubleNotePool[DoubleNotePoolID];
            newNote.SetActive(true);

            NoteInitial(newNote.GetComponent<Note>());

            if (SetLastNotePos)
            {
                LastNotePos = new Vector2(PuzzleNoteX, PuzzleNoteY);
            }

            GameDate.NoteTotalPower += DoubleNoteWeight;
            GameDate.NotePowerList.Add(DoubleNoteWeight);

            DoubleNotePoolID++;
            if (DoubleNotePoolID >= DoubleNotePool.Length)
            {
                DoubleNotePoolID = 0;
            }

        }

        if (newNote == FalseNote)
        {
            if (DoubleNotePool2 != null)
            {
                newNote = CreationDoubleNote2(SetLastNotePos);
            }
        }

        return newNote;
    }

    private GameObject CreationDoubleNote2(bool SetLastNotePos)
    {
        GameObject newNote = FalseNote;

        if (DoubleNotePool2[DoubleNotePool2ID].activeSelf == false)
        {
            newNote = DoubleNotePool2[DoubleNotePool2ID];
            newNote.SetActive(true);

            NoteInitial(newNote.GetComponent<Note>());

            if (SetLastNotePos)
            {
                LastNotePos = new Vector2(PuzzleNoteX, PuzzleNoteY);
            }

            GameDate.NoteTotalPower += DoubleNoteWeight;
            GameDate.NotePowerList.Add(DoubleNoteWeight);

            DoubleNotePool2ID++;
            if (DoubleNotePool2ID >= DoubleNotePool2.Length)
            {
                DoubleNotePool2ID = 0;
            }

        }

        return newNote;
    }

    /// <summary>
    /// Picks the drag pool from the ID of the last non-drag note (pool A for ID 0) when a second
    /// drag pool exists. A busy slot starts the 2-second drag pause through DragNoteReload.
    /// </summary>
    private GameObject CreationDragNote()
    {
        GameObject newNote = FalseNote;

        if (DragNotePool2 != null)
        {
            if (NowNoteSEId == 0)
            {
                newNote = CreationDragNoteA();
            }
            else
            {
                newNote = CreationDragNoteB();
            }
        }
        else
        {
            newNote = CreationDragNoteA();
        }

        if (newNote == FalseNote)
        {
            DragNoteReload = true;
        }

        return newNote;
    }

    /// <summary>
    /// Drag versions add DragNoteWeight and have no pool fallback.
    /// </summary>
    private GameObject CreationDragNoteA()
    {
        GameObject newNote = FalseNote;

        if (DragNotePool[DragNotePoolID].activeSelf == false)
        {
            newNote = DragNotePool[DragNotePoolID];
            newNote.SetActive(true);

            NoteInitial(newNote.GetComponent<Note>());

            LastNotePos = new Vector2(PuzzleNoteX, PuzzleNoteY);

            GameDate.NoteTotalPower += DragNoteWeight;
            GameDate.NotePowerList.Add(DragNoteWeight);

            DragNotePoolID++;
            if (DragNotePoolID >= DragNotePool.Length)
            {
                DragNotePoolID = 0;
            }
        }

        return newNote;
    }

    private GameObject CreationDragNoteB()
    {
        GameObject newNote = FalseNote;

        if (DragNotePool2[DragNotePoolID2].activeSelf == false)
        {
            newNote = DragNotePool2[DragNotePoolID2];
            newNote.SetActive(true);

            NoteInitial(newNote.GetComponent<Note>());

            LastNotePos = new Vector2(PuzzleNoteX, PuzzleNoteY);

            GameDate.NoteTotalPower += DragNoteWeight;
            GameDate.NotePowerList.Add(DragNoteWeight);

            DragNotePoolID2++;
            if (DragNotePoolID2 >= DragNotePool2.Length)
            {
                DragNotePoolID2 = 0;
            }
        }

        return newNote;
    }

    /// <summary>
    /// Arrow version. A busy slot falls back to a single note, which may itself fall back to the
    /// second regular pool.
    /// </summary>
    private GameObject CreationArrowNote()
    {
        GameObject newNote = FalseNote;

        if (ArrowNotePool[ArrowNotePoolID].activeSelf == false)
        {
            newNote = ArrowNotePool[ArrowNotePoolID];
            newNote.SetActive(true);

            NoteInitial(newNote.GetComponent<Note>());
            LastNotePos = new Vector2(PuzzleNoteX, PuzzleNoteY);

            GameDate.NoteTotalPower += ArrowNoteWeight;
            GameDate.NotePowerList.Add(ArrowNoteWeight);

            ArrowNotePoolID++;
            if (ArrowNotePoolID >= ArrowNotePool.Length)
            {
                ArrowNotePoolID = 0;
            }
        }

        if (newNote == FalseNote)
        {
            newNote = CreationNote();
        }

        return newNote;
    }

    /// <summary>
    /// Places the companion half of a double two columns beside the main note, toward the middle of
    /// the current range, and clamps it into the Check range. It goes left when the main note is
    /// right of the centre column (or, while the camera moves, at or right of the moving range's
    /// midpoint), otherwise right; centre 7 and a main note at 9 put it at 7. It uses the main
    /// note's pool and is added to StageData here, and the caller counts it in GameDate.
    /// </summary>
    private bool CreationDoubleNote(GameObject vNote)
    {
        GameObject newNote = FalseNote;

        Vector2 ConNotePos;

        if (CameraMoving == false)
        {
            if (PuzzleNoteX > GridCenterX)
            {
                ConNotePos = CalHexPos2(new Vector2(PuzzleNoteX, PuzzleNoteY), 7, true);
            }
            else
            {
                ConNotePos = CalHexPos2(new Vector2(PuzzleNoteX, PuzzleNoteY), 6, true);
            }
        }
        else
        {
            if (PuzzleNoteX >= (MovingGridsX_min + MovingGridsX_max) / 2)
            {
                ConNotePos = CalHexPos2(new Vector2(PuzzleNoteX, PuzzleNoteY), 7, true);
            }
            else
            {
                ConNotePos = CalHexPos2(new Vector2(PuzzleNoteX, PuzzleNoteY), 6, true);
            }
        }

        PuzzleNoteX = (int)ConNotePos.x;
        PuzzleNoteY = (int)ConNotePos.y;

        if (NotePoolId == 0 || DoubleNotePool2 == null)
        {
            newNote = CreationDoubleNote(false);
        }
        else
        {
            newNote = CreationDoubleNote2(false);
        }

        if (!newNote.Equals(FalseNote))
        {
            StageData.Instance.ActiveNoteList.Add(newNote.GetComponent<Note>());
            return true;
        }
        else
        {
            Debug.Log("NOTE不足");
            return false;
        }
    }

    #endregion

    #region NoteAudio

    /// <summary>
    /// Fills the base tables and sets MinDiff and MaxDiff. DiffSet and DiffSet_IOS call it while
    /// BasalDiff has fewer than eight entries, so it runs before the first retune.
    /// </summary>
    public void DiffInit()
    {
        BasalDiffInit();
        BasalDensityInit();
        DiffRangeSet();
    }

    /// <summary>
    /// iOS gets its own default table because DiffSet_IOS uses the value directly as the multiplier
    /// of IOSSpectrum energy, while DiffSet divides it by the spectrum energy average.
    /// </summary>
    private void BasalDiffInit()
    {
        float[] BasalDiff2;


        switch (NoteMoveType)
        {
            case Note.MoveType.Down:
            default:
                if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
                {
                    BasalDiff2 = new float[] { 0.55f, 0.55f, 0.75f, 1f, 1.15f, 1.3f, 1.45f, 1.6f };
                }
                else
                {
                    BasalDiff2 = new float[] { 0.175f, 0.175f, 0.225f, 0.3f, 0.35f, 0.4f, 0.45f, 0.5f };
                }

                break;
            case Note.MoveType.Circle:
                if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
                {
                    BasalDiff2 = new float[] { 0.45f, 0.45f, 0.575f, 0.75f, 1f, 1.15f, 1.3f, 1.45f };
                }
                else
                {
                    BasalDiff2 = new float[] { 0.14f, 0.14f, 0.19f, 0.225f, 0.3f, 0.35f, 0.4f, 0.45f };
                }

                break;
            case Note.MoveType.Puzzle:
                if (Application.platform == RuntimePlatform.IPhonePlayer && UseIOSMode)
                {
                    BasalDiff2 = new float[] { 0.45f, 0.45f, 0.575f, 0.75f, 1f, 1.15f, 1.3f, 1.45f };
                }
                else
                {
                    BasalDiff2 = new float[] { 0.14f, 0.14f, 0.19f, 0.225f, 0.3f, 0.35f, 0.4f, 0.45f };
                }

                break;
        }

        // Merge rule shared by all default tables: an inspector entry above zero is kept, one at
        // zero or below is replaced, and missing entries are appended in order.
        for (int i = 0; i < BasalDiff2.Length; i++)
        {
            if (BasalDiff.Count > i)
            {
                if (BasalDiff[i] <= 0)
                {
                    BasalDiff[i] = BasalDiff2[i];
                }
            }
            else
            {
                float tempData = BasalDiff2[i];
                BasalDiff.Add(tempData);
            }
        }

    }

    /// <summary>
    /// Same merge for the min and max density bands, filled from the per-move-type defaults.
    /// </summary>
    private void BasalDensityInit()
    {
        float[] BasalMinDensity2;
        float[] BasalMaxDensity2;

        switch (NoteMoveType)
        {
            case Note.MoveType.Down:
            default:

                BasalMinDensity2 = new float[] { 1.5f, 1.5f, 2.5f, 3.5f, 4f, 4.5f, 4.5f, 4.5f };
                BasalMaxDensity2 = new float[] { 2.7f, 2.7f, 4, 5.5f, 7.5f, 8f, 8f, 8f };

                break;
            case Note.MoveType.Circle:

                BasalMinDensity2 = new float[] { 1.5f, 1.5f, 2.5f, 3f, 3.5f, 4f, 4.5f, 4.5f };
                BasalMaxDensity2 = new float[] { 2.5f, 2.5f, 3.5f, 4.5f, 6f, 7.5f, 8f, 8f };

                break;
            case Note.MoveType.Puzzle:

                BasalMinDensity2 = new float[] { 1.5f, 1.5f, 2.5f, 3f, 3.5f, 4f, 4.5f, 4.5f };
                BasalMaxDensity2 = new float[] { 2.5f, 2.5f, 3.5f, 4.5f, 6f, 7.5f, 8f, 8f };

                break;
        }

        for (int i = 0; i < BasalMinDensity2.Length; i++)
        {
            if (BasalMinDensity.Count > i)
            {
                if (BasalMinDensity[i] <= 0)
                {
                    BasalMinDensity[i] = BasalMinDensity2[i];
                }
            }
            else
            {
                float tempData = BasalMinDensity2[i];
                BasalMinDensity.Add(tempData);
            }

            if (BasalMaxDensity.Count > i)
            {
                if (BasalMaxDensity[i] <= 0)
                {
                    BasalMaxDensity[i] = BasalMaxDensity2[i];
                }
            }
            else
            {
                float tempData = BasalMaxDensity2[i];
                BasalMaxDensity.Add(tempData);
            }
        }

    }

    /// <summary>
    /// Same merge for the MinDiff/MaxDiff target band, then picks this difficulty's pair; every
    /// case reads the same index.
    /// </summary>
    private void DiffRangeSet()
    {
        float[] BasalMinDiff2;
        float[] BasalMaxDiff2;

        switch (NoteMoveType)
        {
            case Note.MoveType.Down:
            default:

                BasalMinDiff2 = new float[] { 1.5f, 1.5f, 2.5f, 3.7f, 4.7f, 5.5f, 5.5f, 5.5f };
                BasalMaxDiff2 = new float[] { 2.7f, 2.7f, 4f, 5f, 6.5f, 7.5f, 7.5f, 7.5f };

                break;
            case Note.MoveType.Circle:

                BasalMinDiff2 = new float[] { 1.5f, 1.5f, 2.5f, 3.5f, 4.0f, 5.0f, 5.5f, 5.5f };
                BasalMaxDiff2 = new float[] { 2.5f, 2.5f, 3.5f, 4.5f, 5.5f, 6.5f, 7.5f, 7.5f };


                break;
            case Note.MoveType.Puzzle:

                BasalMinDiff2 = new float[] { 1.5f, 1.5f, 2.5f, 3.5f, 4.0f, 5.0f, 5.5f, 5.5f };
                BasalMaxDiff2 = new float[] { 2.5f, 2.5f, 3.5f, 4.5f, 5.5f, 6.5f, 7.5f, 7.5f };

                break;
        }

        for (int i = 0; i < BasalMinDiff2.Length; i++)
        {
            if (BasalMinDiff.Count > i)
            {
                if (BasalMinDiff[i] <= 0)
                {
                    BasalMinDiff[i] = BasalMinDiff2[i];
                }
            }
            else
            {
                float tempData = BasalMinDiff2[i];
                BasalMinDiff.Add(tempData);
            }

            if (BasalMaxDiff.Count > i)
            {
                if (BasalMaxDiff[i] <= 0)
                {
                    BasalMaxDiff[i] = BasalMaxDiff2[i];
                }
            }
            else
            {
                float tempData = BasalMaxDiff2[i];
                BasalMaxDiff.Add(tempData);
            }
        }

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
    /// Recomputes Diff for the Spectrum path: base value plus DiffAdjust, divided by the recent
    /// spectrum energy average so that quieter passages get a larger multiplier. After 10 s it is
    /// raised by TimeWeight and by how far recent energy exceeds the song average. DiffValue 0.3
    /// over energy 0.5 gives 0.6; at 60 s of a 200 s clip TimeWeight is 1.06, giving 0.636. A ratio
    /// of 1.5 at that time then multiplies by 1.5 × 1.2, giving about 1.145.
    /// </summary>
    private void DiffSet()
    {
        if (BasalDiff.Count < 8)
        {
            DiffInit();
        }

        float TimeWeight = 1f + vTimeDiff * NoteAudioBG.GetComponent<AudioSource>().time / NoteAudioBG.GetComponent<AudioSource>().clip.length;

        float SpecEnergy = NoteAudioBG.GetComponent<Spectrum>().SpectrumEnergyAverage(3);

        aveEnergy = SpecEnergy;

        switch (GameDate.Difficulty)
        {
            case 0:
            default:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue / SpecEnergy;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty] * TimeWeight;
                break;
            case 1:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue / SpecEnergy;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty] * TimeWeight;
                break;
            case 2:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue / SpecEnergy;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty] * TimeWeight;
                break;
            case 3:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue / SpecEnergy;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty] * TimeWeight;
                break;
            case 4:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue / SpecEnergy;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty] * TimeWeight;
                break;
            case 5:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue / SpecEnergy;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty] * TimeWeight;
                break;
            case 6:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue / SpecEnergy;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty] * TimeWeight;
                break;
            case 7:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue / SpecEnergy;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty] * TimeWeight;
                break;
        }

        // In the first 4 s Diff is capped at 1.5, before the time weight is applied.
        if (NoteAudioBG.GetComponent<AudioSource>().time < 4f && Diff > 1.5f)
        {
            Diff = 1.5f;
        }

        Diff *= TimeWeight;

        float SpectrumDiff = SpecEnergy / NoteAudioBG.GetComponent<Spectrum>().AverageEnergy;

        // When recent energy is louder than average, nothing more is added before 10 s. Up to 40 s
        // the multiplier is at most 1.2; later it lies between 1.2 and 2.4.
        if (SpectrumDiff > 1)
        {
            if (NoteAudioBG.GetComponent<AudioSource>().time < 10)
            {
                return;
            }
            else if (NoteAudioBG.GetComponent<AudioSource>().time < 40f)
            {
                SpectrumDiff = Mathf.Clamp(SpectrumDiff, 1f, 1.2f);
                Diff *= SpectrumDiff;
            }
            else
            {
                SpectrumDiff = Mathf.Clamp(SpectrumDiff, 1f, 2f);
                Diff *= SpectrumDiff * 1.2f;
            }
        }
    }

    //************************IOS************************

    private void DiffSet_IOS()
    {
        // iOS version: Diff is the base value plus DiffAdjust with no energy normalisation, and
        // the density band is not time-weighted. Diff grows by up to 10% over the song (TimeWeight
        // = 1 + 0.1 × time / SongLength).
        if (BasalDiff.Count < 8)
        {
            DiffInit();
        }

        float TimeWeight = 1f + 0.1f * IOSNoteAudioBG.CurrentTime / GameDate.SongLength;

        switch (GameDate.Difficulty)
        {
            case 0:
            default:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty];
                break;
            case 1:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty];
                break;
            case 2:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty];
                break;
            case 3:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty];
                break;
            case 4:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty];
                break;
            case 5:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty];
                break;
            case 6:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty];
                break;
            case 7:
                DiffValue = BasalDiff[GameDate.Difficulty] + DiffAdjust;
                Diff = DiffValue;
                MinDensity = BasalMinDensity[GameDate.Difficulty];
                MaxDensity = BasalMaxDensity[GameDate.Difficulty];
                break;
        }

        Diff *= TimeWeight;
    }

    /// <summary>
    /// Checkpoint controller for the Spectrum path, stepped through GameDate.PreviewPhase.
    /// Checkpoints fall at 7, 14, 20, 25, 30 and 35 s, then at times stretched by
    /// DiffAdjustFrequency, then every 30 s. Each one first pulls DiffAdjust toward zero if density
    /// over a recent window is out of band. It then nudges DiffAdjust by comparing the whole-song
    /// average value per second with MinDiff and MaxDiff, and advances the phase. At most one phase
    /// fires per call.
    /// </summary>
    private void DiffAdjust_Preview()
    {
        float aveSum = GameDate.PreviewNoteTotalValue / NoteAudioBG.GetComponent<AudioSource>().time;

        aveDensity = aveSum;

        switch (GameDate.PreviewPhase)
        {
            case 0:
                // A total value of 5 at 7 s gives an average of about 0.71, which raises
                // DiffAdjust by 0.03 unless MaxDiff is below that.
                if (NoteAudioBG.GetComponent<AudioSource>().time >= 7)
                {
                    if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.02f;
                    }
                    else if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.07f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.05f;
                    }
                    else if (aveSum < 1f)
                    {
                        DiffAdjust += 0.03f;
                    }
                    else if (aveSum < MinDiff - 0.5f)
                    {
                        DiffAdjust += 0.02f;
                    }


                    CheckTime = 14f;
                    GameDate.PreviewPhase++;

                }
                break;
            case 1:
                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {
                    DiffOverAdjust_Preview(5f);

                    if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.07f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.05f;
                    }
                    else if (aveSum < 1f)
                    {
                        DiffAdjust += 0.03f;
                    }

                    CheckTime = 20f;
                    GameDate.PreviewPhase++;

                }
                break;
            case 2:
                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {
                    DiffOverAdjust_Preview(10f);

                    if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.01f;
                    }
                    else if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.05f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.04f;
                    }
                    else if (aveSum < MinDiff - 1f)
                    {
                        DiffAdjust += 0.04f;
                    }
                    else if (aveSum < MinDiff - 0.5f)
                    {
                        DiffAdjust += 0.03f;
                    }
                    else if (aveSum < MinDiff)
                    {
                        DiffAdjust += 0.02f;
                    }

                    CheckTime = 25f;
                    GameDate.PreviewPhase++;
                }

                break;
            case 3:
                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {

                    DiffOverAdjust_Preview(10f);

                    if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.05f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.03f;
                    }
                    else if (aveSum < 1f)
                    {
                        DiffAdjust += 0.01f;
                    }

                    CheckTime = 30f;
                    GameDate.PreviewPhase++;

                }

                break;
            case 4:
                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {
                    DiffOverAdjust_Preview(10f);

                    if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.01f;
                    }
                    else if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.05f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.04f;
                    }
                    else if (aveSum < MinDiff - 1f)
                    {
                        DiffAdjust += 0.04f;
                    }
                    else if (aveSum < MinDiff - 0.5f)
                    {
                        DiffAdjust += 0.03f;
                    }
                    else if (aveSum < MinDiff)
                    {
                        DiffAdjust += 0.02f;
                    }


                    CheckTime = 35f;
                    GameDate.PreviewPhase++;
                }
                break;
            case 5:
                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {

                    DiffOverAdjust_Preview(15f);

                    if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.05f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.03f;
                    }
                    else if (aveSum < 1f)
                    {
                        DiffAdjust += 0.01f;
                    }

                    // With DiffAdjustFrequency 1.5 (a 180 s song) this is clamp(52.5, 45, 60) =
                    // 52.5 s.
                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 35f), 45f, 60f);
                    GameDate.PreviewPhase++;
                }
                break;
            case 6:
                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {

                    DiffOverAdjust_Preview(20f);

                    if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.02f;
                    }
                    else if (aveSum < MinDiff - 0.5f)
                    {
                        DiffAdjust += 0.04f;
                    }
                    else if (aveSum < MinDiff)
                    {
                        DiffAdjust += 0.03f;
                    }
                    else if (aveSum < MinDiff + 0.1f)
                    {
                        DiffAdjust += 0.02f;
                    }

                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 40f), 55f, 75f);
                    GameDate.PreviewPhase++;
                }
                break;
            case 7:
                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {

                    DiffOverAdjust_Preview(20f);

                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 50f), 65f, 90f);
                    GameDate.PreviewPhase++;
                }
                break;
            case 8:
                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {

                    DiffOverAdjust_Preview(30f);

                    if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.01f;
                    }
                    else if (aveSum < MinDiff - 0.3f)
                    {
                        DiffAdjust += 0.05f;
                    }
                    else if (aveSum < MinDiff)
                    {
                        DiffAdjust += 0.04f;
                    }
                    else if (aveSum < MinDiff + 0.1f)
                    {
                        DiffAdjust += 0.03f;
                    }
                    else if (aveSum < MinDiff + 0.2f)
                    {
                        DiffAdjust += 0.02f;
                    }
                    else if (aveSum < MinDiff + 0.3f)
                    {
                        DiffAdjust += 0.01f;
                    }

                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 60f), 80f, 110f);
                    GameDate.PreviewPhase++;
                }
                break;
            case 9:
                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {

                    DiffOverAdjust_Preview();

                    if (aveSum < MinDiff + 0.4f)
                    {
                        DiffAdjust += 0.02f;
                    }

                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 70f), 95f, 140f);
                    GameDate.PreviewPhase++;
                }
                break;
            default:

                if (NoteAudioBG.GetComponent<AudioSource>().time >= CheckTime)
                {
                    DiffOverAdjust_Preview();

                    if (aveSum < MinDiff + 0.4f)
                    {
                        DiffAdjust += 0.02f;
                    }

                    // From phase 10 on, checkpoints repeat 30 s after the last one fired.
                    CheckTime = NoteAudioBG.GetComponent<AudioSource>().time + 30f;
                    GameDate.PreviewPhase++;
                }
                break;
        }
    }

    /// <summary>
    /// Corrects DiffAdjust from the density of the last CalTime seconds. Above the band it shrinks
    /// a positive adjustment: halving it far above MaxDiff + 0.5, stepping or halving above
    /// MaxDiff, clearing small values, and stepping gently within 0.2 below MaxDiff. Below MinDiff
    /// + 0.3 it halves or clears a negative one. Every branch moves DiffAdjust toward zero without
    /// changing its sign; density 4.2 with MaxDiff 3.5 halves 0.3 to 0.15.
    /// </summary>
    private void DiffOverAdjust_Preview(float CalTime)
    {
        float aveSum = GameDate.PreviewNoteAveDensity(NoteAudioBG.GetComponent<AudioSource>().time, CalTime);

        aveDensity_S = aveSum;

        aveSec = CalTime;

        if (aveSum > MaxDiff + 0.5f && DiffAdjust > 0.04f)
        {
            DiffAdjust /= 2f;
        }
        else if (aveSum > MaxDiff && DiffAdjust > 0.04f)
        {
            if (DiffAdjust > 0.2f)
            {
                DiffAdjust -= 0.08f;
            }
            else if (DiffAdjust > 0.1f)
            {
                DiffAdjust -= 0.05f;
            }
            else
            {
                DiffAdjust /= 2f;
            }
        }
        else if (aveSum > MaxDiff && DiffAdjust > 0f)
        {
            DiffAdjust = 0f;
        }
        else if (aveSum > MaxDiff - 0.2f && DiffAdjust > 0f)
        {
            if (DiffAdjust > 0.2f)
            {
                DiffAdjust -= 0.07f;
            }
            else if (DiffAdjust > 0.1f)
            {
                DiffAdjust -= 0.04f;
            }
            else
            {
                DiffAdjust /= 2f;
            }
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < -0.04f)
        {
            DiffAdjust /= 2f;
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < 0f)
        {
            DiffAdjust = 0f;
        }
    }

    /// <summary>
    /// Same ladder, measured on the average over the whole song so far instead of a window.
    /// </summary>
    private void DiffOverAdjust_Preview()
    {
        float aveSum = GameDate.PreviewNoteTotalValue / NoteAudioBG.GetComponent<AudioSource>().time;

        aveDensity = aveSum;

        if (aveSum > MaxDiff + 0.5f && DiffAdjust > 0.04f)
        {
            DiffAdjust /= 2f;
        }
        else if (aveSum > MaxDiff && DiffAdjust > 0.04f)
        {
            if (DiffAdjust > 0.2f)
            {
                DiffAdjust -= 0.08f;
            }
            else if (DiffAdjust > 0.1f)
            {
                DiffAdjust -= 0.05f;
            }
            else
            {
                DiffAdjust /= 2f;
            }
        }
        else if (aveSum > MaxDiff && DiffAdjust > 0f)
        {
            DiffAdjust = 0f;
        }
        else if (aveSum > MaxDiff - 0.2f && DiffAdjust > 0f)
        {
            if (DiffAdjust > 0.2f)
            {
                DiffAdjust -= 0.07f;
            }
            else if (DiffAdjust > 0.1f)
            {
                DiffAdjust -= 0.04f;
            }
            else
            {
                DiffAdjust /= 2f;
            }
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < -0.04f)
        {
            DiffAdjust /= 2f;
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < 0f)
        {
            DiffAdjust = 0f;
        }
    }

    //************************IOS************************

    private void DiffAdjust_IOS()
    {
        // iOS checkpoint controller with the same phases and times as DiffAdjust_Preview. Its
        // steps are larger to suit the IOSSpectrum scale, and it also lowers DiffAdjust just below
        // MaxDiff. From phase 9 on, decreases are made only while DiffAdjust is above -0.12, and
        // the larger one is clamped there.
        float aveSum = GameDate.PreviewNoteTotalValue / IOSNoteAudioBG.CurrentTime;

        aveDensity = aveSum;

        switch (GameDate.PreviewPhase)
        {
            case 0:
                if (IOSNoteAudioBG.CurrentTime >= 7)
                {
                    if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.06f;
                    }
                    else if (aveSum > MaxDiff - 0.02f)
                    {
                        DiffAdjust -= 0.03f;
                    }
                    else if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.2f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.15f;
                    }
                    else if (aveSum < 1f)
                    {
                        DiffAdjust += 0.1f;
                    }
                    else if (aveSum < MinDiff - 0.5f)
                    {
                        DiffAdjust += 0.06f;
                    }


                    CheckTime = 14f;
                    GameDate.PreviewPhase++;

                }
                break;
            case 1:
                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {
                    DiffOverAdjust_IOS(5f);

                    if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.2f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.15f;
                    }
                    else if (aveSum < 1f)
                    {
                        DiffAdjust += 0.1f;
                    }

                    CheckTime = 20f;
                    GameDate.PreviewPhase++;

                }
                break;
            case 2:
                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {
                    DiffOverAdjust_IOS(10f);

                    if (aveSum > MaxDiff + 0.02f)
                    {
                        DiffAdjust -= 0.06f;
                    }
                    else if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.04f;
                    }
                    else if (aveSum > MaxDiff - 0.02f)
                    {
                        DiffAdjust -= 0.03f;
                    }
                    else if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.15f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.12f;
                    }
                    else if (aveSum < MinDiff - 1f)
                    {
                        DiffAdjust += 0.12f;
                    }
                    else if (aveSum < MinDiff - 0.5f)
                    {
                        DiffAdjust += 0.08f;
                    }
                    else if (aveSum < MinDiff)
                    {
                        DiffAdjust += 0.06f;
                    }

                    CheckTime = 25f;
                    GameDate.PreviewPhase++;
                }

                break;
            case 3:
                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {

                    DiffOverAdjust_IOS(10f);

                    if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.15f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.1f;
                    }
                    else if (aveSum < 1f)
                    {
                        DiffAdjust += 0.06f;
                    }

                    CheckTime = 30f;
                    GameDate.PreviewPhase++;

                }

                break;
            case 4:
                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {
                    DiffOverAdjust_IOS(10f);

                    if (aveSum > MaxDiff + 0.02f)
                    {
                        DiffAdjust -= 0.06f;
                    }
                    else if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.04f;
                    }
                    else if (aveSum > MaxDiff - 0.02f)
                    {
                        DiffAdjust -= 0.03f;

                    }
                    else if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.15f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.12f;
                    }
                    else if (aveSum < MinDiff - 1f)
                    {
                        DiffAdjust += 0.12f;
                    }
                    else if (aveSum < MinDiff - 0.5f)
                    {
                        DiffAdjust += 0.08f;
                    }
                    else if (aveSum < MinDiff)
                    {
                        DiffAdjust += 0.06f;
                    }


                    CheckTime = 35f;
                    GameDate.PreviewPhase++;
                }
                break;
            case 5:
                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {

                    DiffOverAdjust_IOS(15f);

                    if (aveSum < 0.2f)
                    {
                        DiffAdjust += 0.12f;
                    }
                    else if (aveSum < 0.5f)
                    {
                        DiffAdjust += 0.1f;
                    }
                    else if (aveSum < 1f)
                    {
                        DiffAdjust += 0.04f;
                    }

                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 35f), 45f, 60f);
                    GameDate.PreviewPhase++;
                }
                break;
            case 6:
                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {

                    DiffOverAdjust_IOS(20f);

                    if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.06f;
                    }
                    else if (aveSum > MaxDiff - 0.02f)
                    {
                        DiffAdjust -= 0.03f;
                    }
                    else if (aveSum < MinDiff - 0.5f)
                    {
                        DiffAdjust += 0.1f;
                    }
                    else if (aveSum < MinDiff)
                    {
                        DiffAdjust += 0.08f;
                    }
                    else if (aveSum < MinDiff + 0.1f)
                    {
                        DiffAdjust += 0.04f;
                    }

                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 40f), 55f, 75f);
                    GameDate.PreviewPhase++;
                }
                break;
            case 7:
                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {

                    DiffOverAdjust_IOS(20f);

                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 50f), 65f, 90f);
                    GameDate.PreviewPhase++;
                }
                break;
            case 8:
                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {

                    DiffOverAdjust_IOS(30f);

                    if (aveSum > MaxDiff + 0.2f)
                    {
                        DiffAdjust -= 0.06f;
                    }
                    else if (aveSum > MaxDiff)
                    {
                        DiffAdjust -= 0.03f;
                    }
                    else if (aveSum < MinDiff - 0.3f)
                    {
                        DiffAdjust += 0.1f;
                    }
                    else if (aveSum < MinDiff)
                    {
                        DiffAdjust += 0.08f;
                    }
                    else if (aveSum < MinDiff + 0.1f)
                    {
                        DiffAdjust += 0.06f;
                    }
                    else if (aveSum < MinDiff + 0.2f)
                    {
                        DiffAdjust += 0.04f;
                    }
                    else if (aveSum < MinDiff + 0.3f)
                    {
                        DiffAdjust += 0.02f;
                    }

                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 60f), 80f, 110f);
                    GameDate.PreviewPhase++;
                }
                break;
            case 9:
                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {

                    DiffOverAdjust_IOS();

                    if (aveSum > MaxDiff + 0.02f && DiffAdjust > -0.12f)
                    {
                        DiffAdjust -= 0.04f;

                        if (DiffAdjust < -0.12f)
                        {
                            DiffAdjust = -0.12f;
                        }

                    }
                    else if (aveSum > MaxDiff && DiffAdjust > -0.12f)
                    {
                        DiffAdjust -= 0.02f;
                    }
                    else
                    {
                        if (aveSum < MinDiff + 0.4f)
                        {
                            DiffAdjust += 0.04f;
                        }
                    }

                    CheckTime = Mathf.Clamp((DiffAdjustFrequency * 70f), 95f, 140f);
                    GameDate.PreviewPhase++;
                }
                break;
            default:

                if (IOSNoteAudioBG.CurrentTime >= CheckTime)
                {
                    DiffOverAdjust_IOS();

                    if (aveSum > MaxDiff + 0.02f && DiffAdjust > -0.12f)
                    {
                        DiffAdjust -= 0.04f;

                        if (DiffAdjust < -0.12f)
                        {
                            DiffAdjust = -0.12f;
                        }

                    }
                    else if (aveSum > MaxDiff && DiffAdjust > -0.12f)
                    {
                        DiffAdjust -= 0.02f;
                    }

                    if (aveSum < MinDiff + 0.4f)
                    {
                        DiffAdjust += 0.04f;
                    }

                    CheckTime = IOSNoteAudioBG.CurrentTime + 30f;
                    GameDate.PreviewPhase++;
                }
                break;
        }
    }

    /// <summary>
    /// iOS version of the windowed correction, with larger thresholds and steps. It also moves
    /// DiffAdjust only toward zero: a negative 0.3 below the band becomes -0.21.
    /// </summary>
    private void DiffOverAdjust_IOS(float CalTime)
    {
        float aveSum = GameDate.PreviewNoteAveDensity(IOSNoteAudioBG.CurrentTime, CalTime);

        aveDensity_S = aveSum;

        aveSec = CalTime;

        if (aveSum > MaxDiff + 0.5f && DiffAdjust > 0.2f)
        {
            DiffAdjust /= 2f;
        }
        else if (aveSum > MaxDiff && DiffAdjust > 0.08f)
        {
            if (DiffAdjust > 0.4f)
            {
                DiffAdjust -= 0.2f;
            }
            else if (DiffAdjust > 0.25f)
            {
                DiffAdjust -= 0.125f;
            }
            else
            {
                DiffAdjust /= 2f;
            }
        }
        else if (aveSum > MaxDiff && DiffAdjust > 0f)
        {
            DiffAdjust = 0f;
        }
        else if (aveSum > MaxDiff - 0.2f && DiffAdjust > 0f)
        {
            if (DiffAdjust > 0.5f)
            {
                DiffAdjust -= 0.15f;
            }
            else if (DiffAdjust > 0.2f)
            {
                DiffAdjust -= 0.1f;
            }
            else
            {
                DiffAdjust /= 2f;
            }
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < -0.2f)
        {
            DiffAdjust *= 0.7f;
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < -0.1f)
        {
            DiffAdjust /= 2f;
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < 0f)
        {
            DiffAdjust = 0f;
        }
    }

    /// <summary>
    /// Whole-song version of the iOS correction, acting on smaller adjustments than the windowed
    /// one.
    /// </summary>
    private void DiffOverAdjust_IOS()
    {
        float aveSum = GameDate.PreviewNoteTotalValue / IOSNoteAudioBG.CurrentTime;

        if (aveSum > MaxDiff + 0.5f && DiffAdjust > 0.2f)
        {
            DiffAdjust /= 2f;
        }
        else if (aveSum > MaxDiff && DiffAdjust > 0.06f)
        {
            if (DiffAdjust > 0.4f)
            {
                DiffAdjust -= 0.2f;
            }
            else if (DiffAdjust > 0.25f)
            {
                DiffAdjust -= 0.125f;
            }
            else
            {
                DiffAdjust /= 2f;
            }
        }
        else if (aveSum > MaxDiff && DiffAdjust > 0f)
        {
            DiffAdjust = 0f;
        }
        else if (aveSum > MaxDiff - 0.2f && DiffAdjust > 0f)
        {
            if (DiffAdjust > 0.5f)
            {
                DiffAdjust -= 0.15f;
            }
            else if (DiffAdjust > 0.2f)
            {
                DiffAdjust -= 0.1f;
            }
            else
            {
                DiffAdjust /= 2f;
            }
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < -0.1f)
        {
            DiffAdjust *= 0.7f;
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < -0.05f)
        {
            DiffAdjust /= 2f;
        }
        else if (aveSum < MinDiff + 0.3f && DiffAdjust < 0f)
        {
            DiffAdjust = 0f;
        }
    }

    #endregion

    #region Reset

    /// <summary>
    /// Returns the placement state to its start for a replay. The pattern restarts at the middle
    /// cell (7, 4) by integer division, drag state is cleared, and the camera coroutine and tween
    /// are stopped. Every cell is reset, and the placed-cell history and tip index are cleared.
    /// GameDate's lists and counters and the pools are not touched here.
    /// </summary>
    public void _Reset()
    {
        LastNotePos = new Vector2(GridMax_X / 2, GridMax_Y / 2);
        LastisDragNote = false;
        DragNoteStatus = false;
        vDragNoteCount = 0;
        vDragNoteSinCount = 0;
        DragNoteReload = false;
        DragNoteReloadTimer = 0f;
        vDragNote_Combo = 0;
        DragStartTime = 0f;
        DragEndTime = 0f;
        FullDragNote = false;

        // Both the pending one-second wait and the running tween are stopped, so CameraMoving can
        // be cleared with the camera left where it is.
        StopAllCoroutines();
        iTween.Stop(MainCamera.gameObject);

        CameraMoving = false;
        CameraMoveReloadCounter = 0;

        foreach (PuzzleGrid mygrid in PuzzleGrids)
        {
            mygrid.RestGrid();
        }

        NotePosList.Clear();

        ElfMoveId = 0;

        //****************DebugTEST****************
        PuzzleGrids[CheckX_Min, CheckY_Min].DeBugID.gameObject.SetActive(false);
        // Undoes the red corner marker, as Puzzle_CameraMove does.
        PuzzleGrids[CheckX_Min, CheckY_Min].DeBugID.color = new Color(1f, 1f, 1f);
        //****************DebugTEST****************

        ElfTip.ElfStartMove();
    }

    private void DebugText()
    {
        CalPuzzleGridRange();
        PuzzleGrids[CheckX_Min, CheckY_Min].DeBugID.gameObject.SetActive(true);
        PuzzleGrids[CheckX_Min, CheckY_Min].DeBugID.color = new Color(1f, 0, 0);
    }
    #endregion
}
