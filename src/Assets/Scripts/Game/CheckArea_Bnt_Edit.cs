/*
 * Turns screen touches and mouse clicks in the lower half of the screen into note judgements, and
 * plays the matching particle effects. Update reads input each frame. A press maps the screen x to
 * a lane x and calls HitCheck, which picks one active note and grades it by its timing offset.
 * Arrow and hold notes are parked in per-finger slots (LockNote and the arrays beside it) until a
 * later move or release finishes them. Grades update the GameDate counters and call the StageData
 * combo, sound and effect hooks. Effects come from pre-built particle pools that Start fills and
 * that are reused in rotation.
 */
using UnityEngine;
using System.Collections;

public class CheckArea_Bnt_Edit : MonoBehaviour {

    public GameObject MainCamera;
    /// <summary>
    /// Colliders that follow moving fingers; Update hands them out in turn, one per moving touch,
    /// and DragMoveTimer keeps one timer per entry.
    /// </summary>
    public Collider[] DragCheckArea;
    public bool UseCheckBnt = true;
    public Animation Line;
    public GameObject FXPerfect;
    public GameObject FXGood;
    public GameObject FXBad;
    GameObject FXPool;
    public ParticleSystem[] FXPerfectPool;
    int FXPerfectID;
    public ParticleSystem[] FXGoodPool;
    int FXGoodID;
    public ParticleSystem[] FXBadPool;
    int FXBadID;

    /// <summary>
    /// Timing windows in seconds, applied to the offset HitTime - NoteTime. The *EarlyTime values
    /// bound the negative side and the others bound the positive side; all pairs are currently
    /// symmetric, and BadTime/BadEarlyTime only decide whether a note can be picked at all.
    /// </summary>
    private float PerfectS_EarlyTime = 0.05f;
    private float PerfectEarlyTime = 0.1f;
    private float GoodEarlyTime = 0.25f;
    private float BadEarlyTime = 0.3f;
    private float PerfectS_Time = 0.05f;
    private float PerfectTime = 0.1f;
    private float GoodTime = 0.25f;
    private float BadTime = 0.3f;
    /// <summary>
    /// Half-width of the playfield in world x: the screen's left edge maps to -LineRange and its
    /// right edge to +LineRange.
    /// </summary>
    public float LineRange = 120;
    /// <summary>
    /// Largest world-x gap between a press and a note's position for the note to count as touched.
    /// </summary>
    public float HitRange = 32f;

    private float FXPlayTime = 1f;

    public GameObject[] DragFX;
    GameObject DragFXPool;
    ParticleSystem[] DragFXPerfectPool;
    int DragFXPerfectID;
    ParticleSystem[] DragFXGoodPool;
    int DragFXGoodID;
    ParticleSystem[] DragFXBadPool;
    int DragFXBadID;

    public GameObject[] ArrowFX;
    GameObject ArrowFXPool;
    public ParticleSystem[] ArrowFXPerfectPool;
    int ArrowFXPerfectID;
    public ParticleSystem[] ArrowFXGoodPool;
    int ArrowFXGoodID;
    public ParticleSystem[] ArrowFXBadPool;
    int ArrowFXBadID;

    /// <summary>
    /// Per-finger state, indexed by touch fingerId (slot 0 for the mouse). Fingers with id 10 or
    /// more never lock a note.
    /// </summary>
    private Note[] LockNote = new Note[10];
    /// <summary>
    /// Tier stored when an arrow press is graded: 4, 3 or 2, applied later only if the swipe
    /// direction matches.
    /// </summary>
    private int[] LockNoteHitResult = new int[10];
    private Vector2[] LockStartPos = new Vector2[10];

    private Vector2[] LockEndPos = new Vector2[10];
    /// <summary>
    /// Minimum swipe length in screen pixels before the direction is judged, and the allowed
    /// deviation in degrees either side of the note's arrow angle.
    /// </summary>
    private float ArrowCheckDistance = 50f;
    private float ArrowCheckAng = 45f;

    public GameObject[] DoubleFX;
    GameObject DoubleFXPool;
    ParticleSystem[] DoubleFXPerfectPool;
    int DoubleFXPerfectID;
    ParticleSystem[] DoubleFXGoodPool;
    int DoubleFXGoodID;
    ParticleSystem[] DoubleFXBadPool;
    int DoubleFXBadID;

    /// <summary>
    /// Seconds since each drag collider was last moved, so a collider is repositioned at most once
    /// every 0.04 s.
    /// </summary>
    float[] DragMoveTimer;
    float MoveAngle;

    public bool isAuxiliary;
    public GameObject AuxiliaryUI;

    /// <summary>
    /// Builds 12 Perfect, 6 Good and 6 Bad effect instances under one parent object. When
    /// HitParticleFXShow is off the instances are still created but deactivated, so the pool
    /// indices used by HitFX_Normal stay valid.
    /// </summary>
    void FXPoolInitial()
    {
        FXPool = new GameObject("BntFXPool");
        FXPerfectPool = new ParticleSystem[12];
        for (int i = 0; i < FXPerfectPool.Length; i++)
        {
            FXPerfectPool[i] = Instantiate(FXPerfect).GetComponent<ParticleSystem>();
            FXPerfectPool[i].transform.parent = FXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                FXPerfectPool[i].gameObject.SetActive(false);
            }
        }
        FXGoodPool = new ParticleSystem[6];
        for (int i = 0; i < FXGoodPool.Length; i++)
        {
            FXGoodPool[i] = Instantiate(FXGood).GetComponent<ParticleSystem>();
            FXGoodPool[i].transform.parent = FXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                FXGoodPool[i].gameObject.SetActive(false);
            }
        }
        FXBadPool = new ParticleSystem[6];
        for (int i = 0; i < FXBadPool.Length; i++)
        {
            FXBadPool[i] = Instantiate(FXBad).GetComponent<ParticleSystem>();
            FXBadPool[i].transform.parent = FXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                FXBadPool[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Same layout as FXPoolInitial for drag effects, using DragFX entries 0, 1 and 2 for Perfect,
    /// Good and Bad, with 12, 5 and 5 instances.
    /// </summary>
    void DragFXPoolInitial()
    {
        DragFXPool = new GameObject("DragFXPool");
        DragFXPerfectPool = new ParticleSystem[12];
        for (int i = 0; i < DragFXPerfectPool.Length; i++)
        {
            DragFXPerfectPool[i] = Instantiate(DragFX[0]).GetComponent<ParticleSystem>();
            DragFXPerfectPool[i].transform.parent = DragFXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                DragFXPerfectPool[i].gameObject.SetActive(false);
            }
        }
        DragFXGoodPool = new ParticleSystem[5];
        for (int i = 0; i < DragFXGoodPool.Length; i++)
        {
            DragFXGoodPool[i] = Instantiate(DragFX[1]).GetComponent<ParticleSystem>();
            DragFXGoodPool[i].transform.parent = DragFXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                DragFXGoodPool[i].gameObject.SetActive(false);
            }
        }
        DragFXBadPool = new ParticleSystem[5];
        for (int i = 0; i < DragFXBadPool.Length; i++)
        {
            DragFXBadPool[i] = Instantiate(DragFX[2]).GetComponent<ParticleSystem>();
            DragFXBadPool[i].transform.parent = DragFXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                DragFXBadPool[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Arrow effect pools from ArrowFX entries 0 to 2 (Perfect, Good, Bad), with 10, 4 and 4
    /// instances.
    /// </summary>
    void ArrowFXPoolInitial()
    {
        ArrowFXPool = new GameObject("ArrowFXPool");
        ArrowFXPerfectPool = new ParticleSystem[10];
        for (int i = 0; i < ArrowFXPerfectPool.Length; i++)
        {
            ArrowFXPerfectPool[i] = Instantiate(ArrowFX[0]).GetComponent<ParticleSystem>();
            ArrowFXPerfectPool[i].transform.parent = ArrowFXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                ArrowFXPerfectPool[i].gameObject.SetActive(false);
            }
        }
        ArrowFXGoodPool = new ParticleSystem[4];
        for (int i = 0; i < ArrowFXGoodPool.Length; i++)
        {
            ArrowFXGoodPool[i] = Instantiate(ArrowFX[1]).GetComponent<ParticleSystem>();
            ArrowFXGoodPool[i].transform.parent = ArrowFXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                ArrowFXGoodPool[i].gameObject.SetActive(false);
            }
        }
        ArrowFXBadPool = new ParticleSystem[4];
        for (int i = 0; i < ArrowFXBadPool.Length; i++)
        {
            ArrowFXBadPool[i] = Instantiate(ArrowFX[2]).GetComponent<ParticleSystem>();
            ArrowFXBadPool[i].transform.parent = ArrowFXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                ArrowFXBadPool[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Pools for double-note effects from DoubleFX entries 0 to 2 (Perfect, Good, Bad), with 10, 5
    /// and 5 instances.
    /// </summary>
    void DoubleFXPoolInitial()
    {
        DoubleFXPool = new GameObject("DoubleFXPool");
        DoubleFXPerfectPool = new ParticleSystem[10];
        for (int i = 0; i < DoubleFXPerfectPool.Length; i++)
        {
            DoubleFXPerfectPool[i] = Instantiate(DoubleFX[0]).GetComponent<ParticleSystem>();
            DoubleFXPerfectPool[i].transform.parent = DoubleFXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                DoubleFXPerfectPool[i].gameObject.SetActive(false);
            }
        }
        DoubleFXGoodPool = new ParticleSystem[5];
        for (int i = 0; i < DoubleFXGoodPool.Length; i++)
        {
            DoubleFXGoodPool[i] = Instantiate(DoubleFX[1]).GetComponent<ParticleSystem>();
            DoubleFXGoodPool[i].transform.parent = DoubleFXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                DoubleFXGoodPool[i].gameObject.SetActive(false);
            }
        }
        DoubleFXBadPool = new ParticleSystem[5];
        for (int i = 0; i < DoubleFXBadPool.Length; i++)
        {
            DoubleFXBadPool[i] = Instantiate(DoubleFX[2]).GetComponent<ParticleSystem>();
            DoubleFXBadPool[i].transform.parent = DoubleFXPool.transform;
            if (!GameDate.HitParticleFXShow)
            {
                DoubleFXBadPool[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The drag hook goes to HitFX_Drag only when DragFX has at least three prefabs; with fewer,
    /// drag events use the normal effects.
    /// </summary>
    void OnEnable()
    {	
		StageData.EditHitNoteFX += HitFX;
        if (DragFX != null)
        {
            if (DragFX.Length >= 3)
            {
		        StageData.EditHitNoteFX_Drag += HitFX_Drag;
            }
            else
            {
                StageData.EditHitNoteFX_Drag += HitFX;
            }
        }
        else
        {
            StageData.EditHitNoteFX_Drag += HitFX;
        }
    }

    /// <summary>
    /// Mirrors the condition in OnEnable so the same handler is removed. This relies on DragFX
    /// keeping the same length while the component is enabled.
    /// </summary>
    void OnDisable()
    {
		StageData.EditHitNoteFX -= HitFX;
        if (DragFX != null)
        {
            if (DragFX.Length >= 3)
            {
		        StageData.EditHitNoteFX_Drag -= HitFX_Drag;
            }
            else
            {
                StageData.EditHitNoteFX_Drag -= HitFX;
            }
        }
        else
        {
            StageData.EditHitNoteFX_Drag -= HitFX;
        }        
    }

	/// <summary>
	/// Must run before the first Update, because Update indexes DragMoveTimer.
	/// </summary>
	void Start ()
    {
        // Without an AuxiliaryUI object the auxiliary flag is forced off, whatever the inspector
        // says.
        if (!AuxiliaryUI)
        {
            isAuxiliary = false;
        }

        //創建粒子流
        if (GameDate.HitFXShow)
        {
            // Pools are only built when HitFXShow is on. HitFX and HitFX_Drag check the same flag
            // before touching a pool.
            FXPoolInitial();
            if (DragFX != null)
            {
                if (DragFX.Length >= 3)
                {
                    DragFXPoolInitial();
                }
            }
            if (ArrowFX != null)
            {
                if (ArrowFX.Length >= 3)
                {
                    ArrowFXPoolInitial();
                }
            }
            if (DoubleFX != null)
            {
                if (DoubleFX.Length >= 3)
                {
                    DoubleFXPoolInitial();
                }
            }
        }
        // One timer per drag collider, all starting at zero, so the first drag update on each
        // collider waits at least 0.04 s.
        DragMoveTimer = new float[DragCheckArea.Length];
        for (int i = 0; i < DragMoveTimer.Length; i++)
        {
            DragMoveTimer[i] = 0;
        }
        for (int i = 0; i < LockNote.Length; i++)
        {
            LockNote[i] = null;
        }
	}
    /// <summary>
    /// While GameDate.Pause is set nothing runs, and the drag timers do not advance either.
    /// </summary>
    void Update()
    {
        if (!GameDate.Pause)
        {
            if (UseCheckBnt)
            {
                for (int i = 0; i < DragMoveTimer.Length; i++)
                {
                    DragMoveTimer[i] += Time.deltaTime;
                }

                // Android and iOS read multi-touch. Every other platform, including the editor,
                // reads mouse button 0 as finger 0.
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                    case RuntimePlatform.IPhonePlayer:
                        if (Input.touches.Length > 0)
                        {
                            // All drag colliders are switched off each frame that has touches;
                            // each moving or stationary touch below re-enables one. In a frame
                            // with no touches this block is skipped and the colliders keep their
                            // last state.
                            for (int i = 0; i < DragCheckArea.Length; i++)
                            {
                                DragCheckArea[i].enabled = false;
                            }
                            int DragStep = 0;
                            foreach (Touch touch in Input.touches)
                            {
                                // Screen y starts at the bottom, so this keeps touches in the
                                // lower half. An Ended touch is handled wherever it is, so a
                                // finger that drifts upward still finishes its locked note.
                                if (touch.position.y < Screen.height / 2 || touch.phase == TouchPhase.Ended)
                                {
                                    switch (touch.phase)
                                    {
                                        case TouchPhase.Began:
                                            VerCheckNote(touch.position, touch.fingerId);
                                            break;
                                        case TouchPhase.Moved:
                                        case TouchPhase.Stationary:
                                            if (DragCheckArea.Length > 0)
                                            {
                                                // DragStep hands colliders out in order and wraps.
                                                // For example, with 2 colliders and 3 moving
                                                // fingers, the third finger reuses collider 0 and
                                                // moves it to its own position.
                                                DragCheckArea[DragStep].enabled = true;
                                                if (DragMoveTimer[DragStep] > 0.04f)
                                                {
                                                    DragMoveTimer[DragStep] = 0;
                                                    ToVerPoint(touch.position, DragCheckArea[DragStep].transform);
                                                }

                                                DragStep++;
                                                if (DragStep >= DragCheckArea.Length)
                                                {
                                                    DragStep = 0;
                                                }
                                            }
                                            // Only fingers whose id fits in the 10 lock slots can
                                            // carry an arrow or hold note. While the finger is
                                            // down, isEnd is false, so an arrow can still succeed
                                            // and a hold keeps running.
                                            if (LockNote.Length > touch.fingerId)
                                            {
                                                if (LockNote[touch.fingerId] != null)
                                                {
                                                    switch (LockNote[touch.fingerId].MyNoteType)
                                                    {
                                                        case NoteDate.NoteType.ArrowNote:
                                                            CheckArrowNoteEnd(touch.fingerId, touch.position, false);
                                                            break;
                                                        case NoteDate.NoteType.HoldNote:
                                                            CheckHoldNoteEnd(touch.fingerId, touch.position, false);
                                                            break;
                                                    }
                                                }

                                            }
                                            break;
                                        case TouchPhase.Ended:
                                            // On release isEnd is true: an arrow swipe that has
                                            // not matched by now becomes Bad, and a running hold
                                            // is finished.
                                            if (LockNote.Length > touch.fingerId)
                                            {
                                                if (LockNote[touch.fingerId] != null)
                                                {
                                                    switch (LockNote[touch.fingerId].MyNoteType)
                                                    {
                                                        case NoteDate.NoteType.ArrowNote:
                                                            CheckArrowNoteEnd(touch.fingerId, touch.position, true);
                                                            break;
                                                        case NoteDate.NoteType.HoldNote:
                                                            CheckHoldNoteEnd(touch.fingerId, touch.position, true);
                                                            break;
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        // Mouse press in the lower half: judge at the cursor and enable drag
                        // collider 0.
                        if (Input.GetMouseButtonDown(0) && Input.mousePosition.y < Screen.height / 2)
                        {
                            VerCheckNote(Input.mousePosition, 0);
                            DragCheckArea[0].enabled = true;
                        }
                        else if (Input.GetMouseButton(0) && Input.mousePosition.y < Screen.height / 2)
                        {
                            if (DragCheckArea.Length > 0)
                            {
                                if (DragMoveTimer[0] > 0.04f)
                                {
                                    DragMoveTimer[0] = 0;
                                    ToVerPoint(Input.mousePosition, DragCheckArea[0].transform);
                                }
                            }
                            if (LockNote[0] != null)
                            {
                                switch (LockNote[0].MyNoteType)
                                {
                                    case NoteDate.NoteType.ArrowNote:
                                        CheckArrowNoteEnd(0, Input.mousePosition, false);
                                        break;
                                    case NoteDate.NoteType.HoldNote:
                                        CheckHoldNoteEnd(0, Input.mousePosition, false);
                                        break;
                                }
                            }
                        }
                        else if (Input.GetMouseButtonUp(0))
                        {
                            if (DragCheckArea.Length > 0)
                            {
                                DragCheckArea[0].enabled = false;
                            }
                            if (LockNote[0] != null)
                            {
                                switch (LockNote[0].MyNoteType)
                                {
                                    case NoteDate.NoteType.ArrowNote:
                                        CheckArrowNoteEnd(0, Input.mousePosition, true);
                                        break;
                                    case NoteDate.NoteType.HoldNote:
                                        CheckHoldNoteEnd(0, Input.mousePosition, true);
                                        break;
                                }
                            }
                        }
                        break;
                }

            }
        }
    }
    /// <summary>
    /// Gets the hit x from a physics raycast through the screen point, up to 1000 units, instead of
    /// the linear mapping in VerCheckNote. If nothing is hit, no judgement happens.
    /// </summary>
    void RayCheckNote(Vector2 Point, int touchId)
    {
        Ray ray = Camera.main.ScreenPointToRay(Point);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 1000))
        {
            HitCheck(hit.point.x, Point, touchId);
        }
    }
    void VerCheckNote(Vector2 Point, int touchId)
    {
        // Linear map from pixels to lane x. With a screen width of 1080, x = 810 gives (810 - 540)
        // / 540 × 120 = 60. Screen.width / 2 is integer division, but Point.x is a float, so the
        // quotient is still fractional.
        float xPoint = ((Point.x - Screen.width / 2) / (Screen.width / 2)) * LineRange;

        HitCheck(xPoint, Point, touchId);
    }
    /// <summary>
    /// Moves the drag collider to the x of a raycast hit; the collider's y and z are unchanged.
    /// </summary>
    void ToRayPoint(Vector2 Point, Transform DragArea)
    {
        Ray ray = Camera.main.ScreenPointToRay(Point);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit, 1000))
        {
            DragArea.position = new Vector3(hit.point.x, DragArea.position.y, DragArea.position.z);
        }
    }
    /// <summary>
    /// Same screen-to-lane mapping as VerCheckNote, applied to the drag collider's x. The
    /// collider's y and z stay as they are.
    /// </summary>
    void ToVerPoint(Vector2 Point, Transform DragArea)
    {
        float xPoint = ((Point.x - Screen.width / 2) / (Screen.width / 2)) * LineRange;

        DragArea.position = new Vector3(xPoint, DragArea.position.y, DragArea.position.z);
    }
    /// <summary>
    /// Picks at most one note per press. A note qualifies only if its status is Normal, it is
    /// within HitRange of HitPoint, and its offset lies strictly between -0.3 and 0.3 s. Of the
    /// qualifying notes, the first one becomes the choice. A later one replaces it if its HitTime
    /// is at least 0.01 s greater, or if the two HitTimes differ by less than 0.01 s and the new
    /// note is closer in x. A note whose HitTime is 0.01 s or more smaller never replaces the
    /// choice.
    /// </summary>
    void HitCheck(float HitPoint, Vector2 OrgPoint, int touchId)
    {
        Note HitCheckNote = null;
        float HitCheckDistance = 0;

        foreach(Note note in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            if (note.MyStatus == Note.Status.Normal)
            {
                float NoteDistance = Mathf.Abs(note.transform.position.x - HitPoint);
                if (NoteDistance < HitRange && note.HitTime - note.NoteTime < BadTime && note.HitTime - note.NoteTime > -BadEarlyTime)
                {
                    if (HitCheckNote == null)
                    {
                        //判定Note是空的，先塞入判定
                        HitCheckNote = note;
                        HitCheckDistance = NoteDistance;
                    }
                    else
                    {
                        //與目前判定對象有不同的判定時間
                        if (note.HitTime - HitCheckNote.HitTime >= 0.01f)
                        {
                            HitCheckNote = note;
                            HitCheckDistance = NoteDistance;
                        }
                        else
                        {
                            //判定時間差異過小，判斷距離
                            if (Mathf.Abs(note.HitTime - HitCheckNote.HitTime) < 0.01f && NoteDistance < HitCheckDistance)
                            {
                                HitCheckNote = note;
                                HitCheckDistance = NoteDistance;
                            }
                        }
                    }
                }
            }
        }
        if (HitCheckNote != null)
        {
            // Arrow and hold notes are stored in the finger's slot before their start check runs.
            // The start checks and their follow-ups read the note back from LockNote[touchId].
            if (HitCheckNote.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                // A finger id of 10 or more skips the arrow or hold note entirely: it is neither
                // locked nor graded.
                if (touchId < LockNote.Length)
                {
                    LockNote[touchId] = HitCheckNote;
                    LockStartPos[touchId] = OrgPoint;

                    //ArrowNote
                    CheckArrowNoteStart(HitCheckNote, touchId);
                }
            }
            else if (HitCheckNote.MyNoteType == NoteDate.NoteType.HoldNote)
            {
                if (touchId < LockNote.Length)
                {
                    LockNote[touchId] = HitCheckNote;

                    //HoldNote
                    CheckHoldNoteStart(HitCheckNote, touchId);
                }
            }
            else
            {
                // Every other note type is graded and removed at once.
                HitNote(HitCheckNote);
            }
        }
    }
    /// <summary>
    /// Plays the hit sound, then grades the press timing. For example, an offset of 0.07 fails the
    /// 0.05 test and passes the 0.1 test, so tier 3 is stored. An offset outside the Good window is
    /// scored Bad at once and the slot is cleared. Otherwise the note becomes DelayDeath, which
    /// marks it as waiting for a swipe.
    /// </summary>
    void CheckArrowNoteStart(Note HitObj, int Id)
    {
        if (GameDate.MidiMode)
        {
            StageData.HitMidiSE(HitObj);
        }
        else
        {
            StageData.HitNoteSE(HitObj.ID);
        }

        if (HitObj.HitTime - HitObj.NoteTime < PerfectS_Time && HitObj.HitTime - HitObj.NoteTime > -PerfectS_EarlyTime)
        {
            HitObj.MyStatus = Note.Status.DelayDeath;
            LockNoteHitResult[Id] = 4;
        }
        else if (HitObj.HitTime - HitObj.NoteTime < PerfectTime && HitObj.HitTime - HitObj.NoteTime > -PerfectEarlyTime)
        {
            HitObj.MyStatus = Note.Status.DelayDeath;
            LockNoteHitResult[Id] = 3;
        }
        else if (HitObj.HitTime - HitObj.NoteTime < GoodTime && HitObj.HitTime - HitObj.NoteTime > -GoodEarlyTime)
        {
            HitObj.MyStatus = Note.Status.DelayDeath;
            LockNoteHitResult[Id] = 2;
        }
        else
        {
            HitArrowNote(Id, 1);
        }
    }
    /// <summary>
    /// Runs on each move or release of the finger holding an arrow note. If the note is no longer
    /// DelayDeath, the slot is simply released without scoring. Swipes of 50 px or less are ignored
    /// until release, which then scores Bad.
    /// </summary>
    void CheckArrowNoteEnd(int Id, Vector2 EndPoint, bool isEnd)
    {
        if (LockNote[Id].MyStatus == Note.Status.DelayDeath)
        {
            if (Vector2.Distance(LockStartPos[Id], EndPoint) > ArrowCheckDistance)
            {
                // Vector2.Angle is unsigned (0 to 180) from straight up, so leftward swipes are
                // mirrored into 180 to 360. This gives a clockwise angle: right = 90, down = 180,
                // left = 270. A swipe of (-100, 0) measures 90 and becomes 270.
                MoveAngle = Vector2.Angle(new Vector2(0, 1), EndPoint - LockStartPos[Id]);
                if (LockStartPos[Id].x > EndPoint.x)
                {
                    MoveAngle = 360 - MoveAngle;
                }
                // Shifts by a full turn across the 0/360 seam. For an arrow at 350 and a swipe at
                // 10, the swipe becomes 370, which falls inside 350 ± 45.
                if (MoveAngle < 90 && LockNote[Id].ArrowNoteAngle > 270)
                {
                    MoveAngle += 360;
                }
                else if (MoveAngle > 270 && LockNote[Id].ArrowNoteAngle < 90)
                {
                    MoveAngle -= 360;
                }

                // A matching direction awards the tier stored at press time, even before release.
                // A wrong direction only fails on release, so the player can correct the swipe
                // while the finger is still down.
                if (MoveAngle < LockNote[Id].ArrowNoteAngle + ArrowCheckAng && MoveAngle > LockNote[Id].ArrowNoteAngle - ArrowCheckAng)
                {
                    HitArrowNote(Id, LockNoteHitResult[Id]);
                }
                else if (isEnd)
                {
                    HitArrowNote(Id, 1);
                }
            }
            else
            {
                if (isEnd)
                {
                    HitArrowNote(Id, 1);
                }
            }
        }
        else
        {
            LockNote[Id] = null;
            LockNoteHitResult[Id] = 0;
            LockStartPos[Id] = new Vector2(0, 0);
            LockEndPos[Id] = new Vector2(0, 0);
        }
    }
    /// <summary>
    /// Result codes: 0 Miss, 1 Bad, 2 Good, 3 Perfect, 4 the top tier. The effect and DelNote
    /// argument is the code minus one, and code 0 also uses 0. ComboSet gets the code itself. Bad
    /// and Miss reset the combo; the others increase it.
    /// </summary>
    void HitArrowNote(int Id, int Result)
    {
        Note HitObj = LockNote[Id];
        switch (Result)
        {
            case 0:
                GameDate.Miss++;
                GameDate.Combo = 0;
                HitFX(0, HitObj);
                HitObj.DelNote(0);
                StageData.ComboSet(0);
                break;
            case 1:
                GameDate.Bad++;
                GameDate.Combo = 0;
                HitFX(0, HitObj);
                HitObj.DelNote(0);
                StageData.ComboSet(1);
                break;
            case 2:
                GameDate.Good++;
                GameDate.Combo++;
                HitFX(1, HitObj);
                HitObj.DelNote(1);
                StageData.ComboSet(2);
                break;
            case 3:
                GameDate.Perfect++;
                GameDate.Combo++;
                HitFX(2, HitObj);
                HitObj.DelNote(2);
                StageData.ComboSet(3);
                break;
            case 4:
                GameDate.Perfect_P++;
                GameDate.Combo++;
                HitFX(3, HitObj);
                HitObj.DelNote(3);
                StageData.ComboSet(4);
                break;
        }

        // Always frees the finger slot, so the next press on this finger can lock a new note.
        LockNote[Id] = null;
        LockNoteHitResult[Id] = 0;
        LockStartPos[Id] = new Vector2(0, 0);
        LockEndPos[Id] = new Vector2(0, 0);

        // Once ReadyEnd is above 1, each graded note asks GameDate whether the stage can end.
        if (GameDate.ReadyEnd > 1)
        {
            GameDate.CheckEndGame();
        }
    }
    /// <summary>
    /// Plays the hit sound and starts the hold on the note. Inside the Good window, all three tiers
    /// show effect 2 and set DelayDeath, which keeps the hold running until release. Outside it,
    /// the hold is checked at once through this class's HitHoldNote, and the slot is freed.
    /// </summary>
    void CheckHoldNoteStart(Note HitObj, int Id)
    {
        if (GameDate.MidiMode)
        {
            StageData.HitMidiSE(HitObj);
        }
        else
        {
            StageData.HitNoteSE(HitObj.ID);
        }

        if (HitObj.HitTime - HitObj.NoteTime < PerfectS_Time && HitObj.HitTime - HitObj.NoteTime > -PerfectS_EarlyTime)
        {
            HitObj.HitHoldNote();
            StageData.HitNoteFX(2, HitObj);
            HitObj.MyStatus = Note.Status.DelayDeath;
        }
        else if (HitObj.HitTime - HitObj.NoteTime < PerfectTime && HitObj.HitTime - HitObj.NoteTime > -PerfectEarlyTime)
        {
            HitObj.HitHoldNote();
            StageData.HitNoteFX(2, HitObj);
            HitObj.MyStatus = Note.Status.DelayDeath;
        }
        else if (HitObj.HitTime - HitObj.NoteTime < GoodTime && HitObj.HitTime - HitObj.NoteTime > -GoodEarlyTime)
        {
            HitObj.HitHoldNote();
            StageData.HitNoteFX(2, HitObj);
            HitObj.MyStatus = Note.Status.DelayDeath;
        }
        else
        {
            HitObj.HitHoldNote();
            HitHoldNote(Id);
        }
    }
    /// <summary>
    /// While the hold is DelayDeath, only a release ends it. If the note's status changed some
    /// other way, the slot is just released.
    /// </summary>
    void CheckHoldNoteEnd(int Id, Vector2 EndPoint, bool isEnd)
    {
        if (LockNote[Id].MyStatus == Note.Status.DelayDeath)
        {
            if (isEnd)
            {
                HitHoldNote(Id);
            }
        }
        else
        {
            LockNote[Id] = null;
        }      
    }
    /// <summary>
    /// Leaves the final result to the note's CheckHoldNote, then frees the finger slot.
    /// </summary>
    void HitHoldNote(int Id)
    {
        Note HitObj = LockNote[Id];
        HitObj.CheckHoldNote();

        LockNote[Id] = null;
    }
    /// <summary>
    /// Restarting with Stop then Play replays the line animation from its start even if it is
    /// already running.
    /// </summary>
    void HitNote(Note HitObj)
    {
        Line.Stop();
        Line.Play();

        if (GameDate.MidiMode)
        {
            StageData.HitMidiSE(HitObj);
        }
        else
        {
            StageData.HitNoteSE(HitObj.ID);
        }

        // Same thresholds as CheckArrowNoteStart, applied at once. Any offset outside the Good
        // window counts as Bad. A press can only reach here with an offset under 0.3 s, because of
        // HitCheck.
        if (HitObj.HitTime - HitObj.NoteTime < PerfectS_Time && HitObj.HitTime - HitObj.NoteTime > -PerfectS_EarlyTime)
        {
            GameDate.Perfect_P++;
            GameDate.Combo++;
            HitFX(3, HitObj);
            HitObj.DelNote(3);    
            StageData.ComboSet(4);       
        }
        else if (HitObj.HitTime - HitObj.NoteTime < PerfectTime && HitObj.HitTime - HitObj.NoteTime > -PerfectEarlyTime)
        {
            GameDate.Perfect++;
            GameDate.Combo++;
            HitFX(2, HitObj);
            HitObj.DelNote(2);
            StageData.ComboSet(3);
        }
        else if (HitObj.HitTime - HitObj.NoteTime < GoodTime && HitObj.HitTime - HitObj.NoteTime > -GoodEarlyTime)
        {
            GameDate.Good++;
            GameDate.Combo++;
            HitFX(1, HitObj);
            HitObj.DelNote(1);
            StageData.ComboSet(2);
        }
        else
        {
            GameDate.Bad++;
            GameDate.Combo = 0;
            HitFX(0, HitObj);
            HitObj.DelNote(0);
            StageData.ComboSet(1);
        }

        if (GameDate.ReadyEnd > 1)
        {
            GameDate.CheckEndGame();
        }
        
    }
    /// <summary>
    /// Effect ids: 0 Bad, 1 Good, 2 Perfect, 3 top tier. Arrow notes use the arrow pools only when
    /// ArrowFX has at least three prefabs; otherwise they fall back to the normal effects.
    /// </summary>
    void HitFX(int FXID, Note HitObj)
    {
        if (GameDate.HitFXShow)
        {
            if (HitObj.MyNoteType == NoteDate.NoteType.ArrowNote && ArrowFX.Length >= 3)
            {
                HitFX_Arrow(FXID, HitObj);
            }
            else
            {
                HitFX_Normal(FXID, HitObj);
            }
        } 
    }
    /// <summary>
    /// Double notes use their own pools when DoubleFX has at least three prefabs. Ids 2 and 3 both
    /// draw from the Perfect pool, and ids of 0 or less use the Bad pool.
    /// </summary>
    void HitFX_Normal(int FXID, Note HitObj)
    {
        if (HitObj.isDoubleNote && DoubleFX.Length >= 3)
        {
            //當有雙押一般按鈕，且設定有做雙押特效時
            if (FXID <= 0)
            {
                StartCoroutine(PlayFX(DoubleFXBadPool[DoubleFXBadID], HitObj, FXID));

                DoubleFXBadID++;		//粒子流id計數器
                if (DoubleFXBadID >= DoubleFXBadPool.Length)
                {
                    DoubleFXBadID = 0;
                }
            }
            else if (FXID == 1)
            {
                StartCoroutine(PlayFX(DoubleFXGoodPool[DoubleFXGoodID], HitObj, FXID));

                DoubleFXGoodID++;		//粒子流id計數器
                if (DoubleFXGoodID >= DoubleFXGoodPool.Length)
                {
                    DoubleFXGoodID = 0;
                }
            }
            else
            {
                StartCoroutine(PlayFX(DoubleFXPerfectPool[DoubleFXPerfectID], HitObj, FXID));

                DoubleFXPerfectID++;		//粒子流id計數器
                if (DoubleFXPerfectID >= DoubleFXPerfectPool.Length)
                {
                    DoubleFXPerfectID = 0;
                }
            }
        }
        else
        {
            // Each pool is used in rotation: the index moves forward and wraps to 0. After 12
            // Perfect effects, the thirteenth reuses the first instance.
            if (FXID <= 0)
            {
                StartCoroutine(PlayFX(FXBadPool[FXBadID], HitObj, FXID));

                FXBadID++;		//粒子流id計數器
                if (FXBadID >= FXBadPool.Length)
                {
                    FXBadID = 0;
                }
            }
            else if (FXID == 1)
            {
                StartCoroutine(PlayFX(FXGoodPool[FXGoodID], HitObj, FXID));

                FXGoodID++;		//粒子流id計數器
                if (FXGoodID >= FXGoodPool.Length)
                {
                    FXGoodID = 0;
                }
            }
            else
            {
                StartCoroutine(PlayFX(FXPerfectPool[FXPerfectID], HitObj, FXID));

                FXPerfectID++;		//粒子流id計數器
                if (FXPerfectID >= FXPerfectPool.Length)
                {
                    FXPerfectID = 0;
                }
            }
        }
    }

    /// <summary>
    /// Same rotation as HitFX_Normal over the arrow pools, which only exist when ArrowFX has at
    /// least three prefabs.
    /// </summary>
    void HitFX_Arrow(int FXID, Note HitObj)
    {
        if (FXID <= 0)
        {
            StartCoroutine(PlayFX(ArrowFXBadPool[ArrowFXBadID], HitObj, FXID));

            ArrowFXBadID++;		//粒子流id計數器
            if (ArrowFXBadID >= ArrowFXBadPool.Length)
            {
                ArrowFXBadID = 0;
            }
        }
        else if (FXID == 1)
        {
            StartCoroutine(PlayFX(ArrowFXGoodPool[ArrowFXGoodID], HitObj, FXID));

            ArrowFXGoodID++;		//粒子流id計數器
            if (ArrowFXGoodID >= ArrowFXGoodPool.Length)
            {
                ArrowFXGoodID = 0;
            }
        }
        else
        {
            StartCoroutine(PlayFX(ArrowFXPerfectPool[ArrowFXPerfectID], HitObj, FXID));

            ArrowFXPerfectID++;		//粒子流id計數器
            if (ArrowFXPerfectID >= ArrowFXPerfectPool.Length)
            {
                ArrowFXPerfectID = 0;
            }
        }
    }
    /// <summary>
    /// Registered by OnEnable only when DragFX has at least three prefabs, which matches the
    /// condition Start uses to build the drag pools.
    /// </summary>
    void HitFX_Drag(int FXID, Note HitObj)
    {
        if (GameDate.HitFXShow)
        {
            if (FXID <= 0)
            {
                StartCoroutine(PlayFX(DragFXBadPool[DragFXBadID], HitObj, FXID));

                DragFXBadID++;		//粒子流id計數器
                if (DragFXBadID >= DragFXBadPool.Length)
                {
                    DragFXBadID = 0;
                }
            }
            else if (FXID == 1)
            {
                StartCoroutine(PlayFX(DragFXGoodPool[DragFXGoodID], HitObj, FXID));

                DragFXGoodID++;		//粒子流id計數器
                if (DragFXGoodID >= DragFXGoodPool.Length)
                {
                    DragFXGoodID = 0;
                }
            }
            else
            {
                StartCoroutine(PlayFX(DragFXPerfectPool[DragFXPerfectID], HitObj, FXID));

                DragFXPerfectID++;		//粒子流id計數器
                if (DragFXPerfectID >= DragFXPerfectPool.Length)
                {
                    DragFXPerfectID = 0;
                }
            }
        }
    }
    /// <summary>
    /// Places the effect at the note's x and z but at the judgement line's height, then parents it
    /// to MainCamera. Reparenting keeps the world position just set, and after that the effect
    /// moves with the camera. Ending the coroutine after one frame does not stop the particles.
    /// </summary>
    IEnumerator PlayFX(ParticleSystem FX, Note HitObj, int FXID)
    {
        FX.transform.position = new Vector3(HitObj.transform.position.x, Line.transform.position.y, HitObj.transform.position.z);
        FX.transform.parent = MainCamera.transform;
        FX.Play();
        yield return new WaitForEndOfFrame();
    }
}
