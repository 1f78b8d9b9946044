/*
 * Turns taps, mouse clicks and swipes into judgments on rhythm-game notes and plays pooled hit
 * effects for the results. Each Update, unless the game is paused or UseCheckBnt is off, first
 * parks the pooled effects and then reads touches (Android, iOS) or the left mouse button. A new
 * press is raycast from the main camera onto the ground, HitCheck picks the best note in reach and
 * timing, and HitNote grades it as Perfect_P, Perfect, Good or Bad, updating the GameDate counters
 * and combo. Arrow notes are graded on the press but held per finger in LockNote until a swipe in
 * the arrow's direction, or the release, settles them through CheckArrowNoteEnd and HitArrowNote.
 * Held touches also steer the DragCheckArea colliders, whose CheckArea_Drag2 components share this
 * object's NoteDelayTime, and StageData's HitNoteFX events reach the same effect pools.
 */
using UnityEngine;

public class CheckArea_Bnt2 : MonoBehaviour
{
    public GameObject RayCheckCube;

    /// <summary>
    /// When false, Update does nothing at all: effects are not parked and no input is read.
    /// </summary>
    public bool UseCheckBnt = true;

    /// <summary>
    /// Offset subtracted from every note's HitTime before any window test; set it through
    /// NoteDelayTime so the drag colliders get the same value.
    /// </summary>
    private float _NoteDelayTime = 0f;
    /// <summary>
    /// Colliders moved under held touches; Start sizes one throttle timer per entry, the
    /// NoteDelayTime setter expects a CheckArea_Drag2 on each, and the mouse path always uses
    /// element 0, so the array needs at least one entry.
    /// </summary>
    public Collider[] DragCheckArea;

    //Hit明顯判定範圍
    private float PerfectS_EarlyTime = 0.08f;
    /// <summary>
    /// Judgment windows on the offset HitTime minus NoteDelayTime: the EarlyTime values bound the
    /// negative side and the Time values the positive side. The windows nest (0.08 inside 0.125
    /// inside 0.25 inside 0.28), so the tests run from narrowest to widest and the first match
    /// wins. Example: an offset of -0.2 fails the 0.08 and 0.125 tests but passes -0.25, giving
    /// Good.
    /// </summary>
    private float PerfectEarlyTime = 0.125f;
    private float GoodEarlyTime = 0.25f;
    private float BadEarlyTime = 0.28f;
    private float PerfectS_Time = 0.08f;
    private float PerfectTime = 0.125f;
    private float GoodTime = 0.25f;
    private float BadTime = 0.28f;
    /// <summary>
    /// Largest x-z distance, in world units, between the ray hit and a note's position for a tap to
    /// reach that note.
    /// </summary>
    public float HitRange = 32;

	//範圍顯示物件
	public GameObject FXPerfect;
	public GameObject FXGood;
	public GameObject FXBad;
    public GameObject FXMiss;
	/// <summary>
	/// Root object created in FXPoolInitial that parents every normal effect slot; FxStartPos is
	/// local to the pool roots.
	/// </summary>
	private GameObject FXPool;
	/// <summary>
	/// Each pool is a fixed ring of pre-instantiated effects, and its ID field is the next slot to
	/// play, wrapping to 0. With 6 Perfect slots, the seventh Perfect reuses the first slot.
	/// </summary>
	private ParticleSystem[] FXPerfectPool;
	private int FXPerfectID = 0;
	private ParticleSystem[] FXGoodPool;
	private int FXGoodID = 0;
	private ParticleSystem[] FXBadPool;
	private int FXBadID = 0;
	private ParticleSystem[] FXMissPool;
	private int FXMissID = 0;
	private float FXPlayTime = 1;
	/// <summary>
	/// Parking position that FxReset restores on every pooled slot it covers, each frame, before
	/// input is read.
	/// </summary>
	private Vector3 FxStartPos = new Vector3(0, 10000, 0);

	//長條長拖曳打擊
	private float[] DragMoveTimer;

	/// <summary>
	/// Set in Start only when the drag pools are built; FxReset checks it because those arrays stay
	/// null otherwise.
	/// </summary>
	private bool useDragFX = false;
	public GameObject DragFXPerfect;
	public GameObject DragFXGood;
	public GameObject DragFXBad;
    public GameObject DragFXMiss;
	private GameObject DragFXPool;
	private ParticleSystem[] DragFXPerfectPool;
	private int DragFXPerfectID = 0;
	private ParticleSystem[] DragFXGoodPool;
	private int DragFXGoodID = 0;
	private ParticleSystem[] DragFXBadPool;
	private int DragFXBadID = 0;
	private ParticleSystem[] DragFXMissPool;
	private int DragFXMissID = 0;

    //箭頭音符特殊判斷返回打擊
    private Note[] LockNote = new Note[10];
    /// <summary>
    /// Per-touch slots indexed by fingerId (the mouse uses 0), ten in all: LockNote holds an arrow
    /// note that waits for its swipe, and this array holds the grade earned on its press (4
    /// Perfect_P, 3 Perfect, 2 Good), which HitArrowNote pays out later.
    /// </summary>
    private int[] LockNoteHitResult = new int[10];
    /// <summary>
    /// Screen-space point of the press that locked the arrow note; the swipe is measured from here.
    /// </summary>
    private Vector2[] LockStartPos = new Vector2[10];
    private Vector2[] LockEndPos = new Vector2[10];
    /// <summary>
    /// Minimum swipe length before a direction is judged, in screen pixels, because both the start
    /// and the end points are raw screen positions.
    /// </summary>
    private float ArrowCheckDistance = 50;
    /// <summary>
    /// Half-width in degrees of the accepted direction cone around a note's ArrowNoteAngle.
    /// </summary>
    private float ArrowCheckAng = 45;
    /// <summary>
    /// Swipe bearing in degrees clockwise from screen up, computed in CheckArrowNoteEnd and kept
    /// only as working storage.
    /// </summary>
    private float MoveAngle;

    //箭頭音符特效
    private bool useArrowFX = false;

    //獨立轉向
    public bool NoteisRotation = true;

    /// <summary>
    /// A non-null ArrowFXPerfect makes Start build the arrow pools and makes HitFX route arrow
    /// notes to them.
    /// </summary>
    public GameObject ArrowFXPerfect;
    public GameObject ArrowFXGood;
    public GameObject ArrowFXBad;
    public GameObject ArrowFXMiss;
    private GameObject ArrowFXPool;
    private ParticleSystem[] ArrowFXPerfectPool;
    private int ArrowFXPerfectID = 0;
    private ParticleSystem[] ArrowFXGoodPool;
    private int ArrowFXGoodID = 0;
    private ParticleSystem[] ArrowFXBadPool;
    private int ArrowFXBadID = 0;
    private ParticleSystem[] ArrowFXMissPool;
    private int ArrowFXMissID = 0;

    //Double音符特效
    public bool UseDoubleFX = false;
    /// <summary>
    /// The double pools are built only when UseDoubleFX is on and DoubleFXPerfect is set; otherwise
    /// double notes fall back to the normal pools.
    /// </summary>
    public GameObject DoubleFXPerfect;
    public GameObject DoubleFXGood;
    public GameObject DoubleFXBad;
    public GameObject DoubleFXMiss;
    private GameObject DoubleFXPool;
    private ParticleSystem[] DoubleFXPerfectPool;
    private int DoubleFXPerfectID = 0;
    private ParticleSystem[] DoubleFXGoodPool;
    private int DoubleFXGoodID = 0;
    private ParticleSystem[] DoubleFXBadPool;
    private int DoubleFXBadID = 0;
    private ParticleSystem[] DoubleFXMissPool;
    private int DoubleFXMissID = 0;

    /// <summary>
    /// Setting the delay pushes it to the CheckArea_Drag2 on every drag collider, so tap and drag
    /// judgments use the same offset. GetComponent runs on each set, so a collider without that
    /// component throws here.
    /// </summary>
    public float NoteDelayTime
    {
        get { return _NoteDelayTime; }
        set
        { 
            _NoteDelayTime = value;
            for (int i = 0; i < DragCheckArea.Length; i++)
            {
                DragCheckArea[i].GetComponent<CheckArea_Drag2>().NoteDelayTime = _NoteDelayTime;
            }
        }
    }

    /// <summary>
    /// Parks every slot of the normal Perfect, Good and Bad pools, and of the arrow and drag pools
    /// when those are in use, at FxStartPos. Update calls this before reading input, so an effect
    /// that PlayFX placed on a note stays there only until the next unpaused frame. The early
    /// return covers the case where HitFXShow was off in Start and no pools exist.
    /// </summary>
    private void FxReset()
    {
        if (FXPerfectPool == null)
        {
            return;
        }
		for (int i = 0; i < FXPerfectPool.Length; i++)
		{
			FXPerfectPool[i].transform.localPosition = FxStartPos;
		}
		for (int i = 0; i < FXGoodPool.Length; i++)
		{
			FXGoodPool[i].transform.localPosition = FxStartPos;
		}
        for (int i = 0; i < FXBadPool.Length; i++)
		{
			FXBadPool[i].transform.localPosition = FxStartPos;
		}
        if (useArrowFX)
        {
            for (int i = 0; i < ArrowFXPerfectPool.Length; i++)
            {
                ArrowFXPerfectPool[i].transform.localPosition = FxStartPos;
            }
            for (int i = 0; i < ArrowFXGoodPool.Length; i++)
            {
                ArrowFXGoodPool[i].transform.localPosition = FxStartPos;
            }
            for (int i = 0; i < ArrowFXBadPool.Length; i++)
            {
                ArrowFXBadPool[i].transform.localPosition = FxStartPos;
            }
        }
        if (useDragFX)
        {
            for (int i = 0; i < DragFXPerfectPool.Length; i++)
            {
                DragFXPerfectPool[i].transform.localPosition = FxStartPos;
            }
            for (int i = 0; i < DragFXGoodPool.Length; i++)
            {
                DragFXGoodPool[i].transform.localPosition = FxStartPos;
            }
            for (int i = 0; i < DragFXBadPool.Length; i++)
            {
                DragFXBadPool[i].transform.localPosition = FxStartPos;
            }
        }
    }

	/// <summary>
	/// Builds the normal effect pools under a new BntFXPool object: 6 Perfect slots and 4 each for
	/// Good, Bad and Miss. Each slot is a prefab copy whose root ParticleSystem is the one PlayFX
	/// drives, so each prefab needs that component on its root.
	/// </summary>
	void FXPoolInitial()
	{
		FXPool = new GameObject("BntFXPool");

		FXPerfectPool = new ParticleSystem[6];
		for (int i = 0; i < FXPerfectPool.Length; i++)
		{
			FXPerfectPool[i] = Instantiate(FXPerfect).GetComponent<ParticleSystem>();
			FXPerfectPool[i].transform.parent = FXPool.transform;

			// When hit particles are turned off, child objects named exactly Particle are
			// deactivated, so only the other parts of the effect still show.
			if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = FXPerfectPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
		}
		FXGoodPool = new ParticleSystem[4];
		for (int i = 0; i < FXGoodPool.Length; i++)
		{
			FXGoodPool[i] = Instantiate(FXGood).GetComponent<ParticleSystem>();
			FXGoodPool[i].transform.parent = FXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = FXGoodPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        FXBadPool = new ParticleSystem[4];
		for (int i = 0; i < FXBadPool.Length; i++)
		{
			FXBadPool[i] = Instantiate(FXBad).GetComponent<ParticleSystem>();
			FXBadPool[i].transform.parent = FXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = FXBadPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        FXMissPool = new ParticleSystem[4];
        for (int i = 0; i < FXMissPool.Length; i++)
        {
            FXMissPool[i] = Instantiate(FXMiss).GetComponent<ParticleSystem>();
            FXMissPool[i].transform.parent = FXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = FXMissPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the drag pools the same way as FXPoolInitial, with 6 Perfect, 4 Good, 4 Bad and 2
    /// Miss slots under DragFXPool.
    /// </summary>
    void DragFXPoolInitial()
    {
        DragFXPool = new GameObject("DragFXPool");

        DragFXPerfectPool = new ParticleSystem[6];
        for (int i = 0; i < DragFXPerfectPool.Length; i++)
        {
            DragFXPerfectPool[i] = Instantiate(DragFXPerfect).GetComponent<ParticleSystem>();
            DragFXPerfectPool[i].transform.parent = DragFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = DragFXPerfectPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        DragFXGoodPool = new ParticleSystem[4];
        for (int i = 0; i < DragFXGoodPool.Length; i++)
        {
            DragFXGoodPool[i] = Instantiate(DragFXGood).GetComponent<ParticleSystem>();
            DragFXGoodPool[i].transform.parent = DragFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = DragFXGoodPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        DragFXBadPool = new ParticleSystem[4];
        for (int i = 0; i < DragFXBadPool.Length; i++)
        {
            DragFXBadPool[i] = Instantiate(DragFXBad).GetComponent<ParticleSystem>();
            DragFXBadPool[i].transform.parent = DragFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = DragFXBadPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        DragFXMissPool = new ParticleSystem[2];
        for (int i = 0; i < DragFXMissPool.Length; i++)
        {
            DragFXMissPool[i] = Instantiate(DragFXMiss).GetComponent<ParticleSystem>();
            DragFXMissPool[i].transform.parent = DragFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = DragFXMissPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The arrow pools keep 2 slots per grade, so a third arrow result of the same grade reuses the
    /// first slot.
    /// </summary>
    void ArrowFXPoolInitial()
    {
        ArrowFXPool = new GameObject("ArrowFXPool");

        ArrowFXPerfectPool = new ParticleSystem[2];
        for (int i = 0; i < ArrowFXPerfectPool.Length; i++)
        {
            ArrowFXPerfectPool[i] = Instantiate(ArrowFXPerfect).GetComponent<ParticleSystem>();
            ArrowFXPerfectPool[i].transform.parent = ArrowFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = ArrowFXPerfectPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        ArrowFXGoodPool = new ParticleSystem[2];
        for (int i = 0; i < ArrowFXGoodPool.Length; i++)
        {
            ArrowFXGoodPool[i] = Instantiate(ArrowFXGood).GetComponent<ParticleSystem>();
            ArrowFXGoodPool[i].transform.parent = ArrowFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = ArrowFXGoodPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        ArrowFXBadPool = new ParticleSystem[2];
        for (int i = 0; i < ArrowFXBadPool.Length; i++)
        {
            ArrowFXBadPool[i] = Instantiate(ArrowFXBad).GetComponent<ParticleSystem>();
            ArrowFXBadPool[i].transform.parent = ArrowFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = ArrowFXBadPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        ArrowFXMissPool = new ParticleSystem[2];
        for (int i = 0; i < ArrowFXMissPool.Length; i++)
        {
            ArrowFXMissPool[i] = Instantiate(ArrowFXMiss).GetComponent<ParticleSystem>();
            ArrowFXMissPool[i].transform.parent = ArrowFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = ArrowFXMissPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The double pools keep 4 slots per grade under DoubleFXPool, built with the same particle
    /// filtering as the other pools.
    /// </summary>
    void DoubleFXPoolInitial()
    {
        DoubleFXPool = new GameObject("DoubleFXPool");

        DoubleFXPerfectPool = new ParticleSystem[4];
        for (int i = 0; i < DoubleFXPerfectPool.Length; i++)
        {
            DoubleFXPerfectPool[i] = Instantiate(DoubleFXPerfect).GetComponent<ParticleSystem>();
            DoubleFXPerfectPool[i].transform.parent = DoubleFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = DoubleFXPerfectPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        DoubleFXGoodPool = new ParticleSystem[4];
        for (int i = 0; i < DoubleFXGoodPool.Length; i++)
        {
            DoubleFXGoodPool[i] = Instantiate(DoubleFXGood).GetComponent<ParticleSystem>();
            DoubleFXGoodPool[i].transform.parent = DoubleFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = DoubleFXGoodPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        DoubleFXBadPool = new ParticleSystem[4];
        for (int i = 0; i < DoubleFXBadPool.Length; i++)
        {
            DoubleFXBadPool[i] = Instantiate(DoubleFXBad).GetComponent<ParticleSystem>();
            DoubleFXBadPool[i].transform.parent = DoubleFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = DoubleFXBadPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
        DoubleFXMissPool = new ParticleSystem[4];
        for (int i = 0; i < DoubleFXMissPool.Length; i++)
        {
            DoubleFXMissPool[i] = Instantiate(DoubleFXMiss).GetComponent<ParticleSystem>();
            DoubleFXMissPool[i].transform.parent = DoubleFXPool.transform;

            if (GameDate.HitParticleFXShow == false)
            {
                ParticleSystem[] ChildPS = DoubleFXMissPool[i].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < ChildPS.Length; j++)
                {
                    if (ChildPS[j].name == "Particle")
                    {
                        ChildPS[j].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// HitNoteFX always goes to HitFX. HitNoteFX_Drag goes to HitFX_Drag when drag prefabs exist,
    /// and otherwise falls back to HitFX so drag results still show the normal effects.
    /// </summary>
    private void OnEnable()
    {
        StageData.HitNoteFX += HitFX;
        if (DragFXPerfect != null)
        {
            StageData.HitNoteFX_Drag += HitFX_Drag;
        }
        else
        {
            StageData.HitNoteFX_Drag += HitFX;
        }
    }
    /// <summary>
    /// Repeats the DragFXPerfect test so the handler removed is the one OnEnable added, as long as
    /// that field is not reassigned while the component is enabled.
    /// </summary>
    private void OnDisable()
    {
        StageData.HitNoteFX -= HitFX;
        if (DragFXPerfect != null)
        {
            StageData.HitNoteFX_Drag -= HitFX_Drag;
        }
        else
        {
            StageData.HitNoteFX_Drag -= HitFX;
        }
    }
    /// <summary>
    /// Pools are built only when GameDate.HitFXShow is on at start, and the useDragFX and
    /// useArrowFX flags record which optional pools exist for FxReset. Start also sizes one
    /// throttle timer per drag collider and clears all ten arrow slots.
    /// </summary>
    void Start()
    {
        if (GameDate.HitFXShow)
        {
            FXPoolInitial();
            if (DragFXPerfect != null) 
            { 
                useDragFX = true;
                DragFXPoolInitial();
            }
            if (ArrowFXPerfect != null) 
            { 
                useArrowFX = true;
                ArrowFXPoolInitial();
            }
            if (UseDoubleFX && DoubleFXPerfect != null)
            {
                DoubleFXPoolInitial();
            }
        }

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
    /// Everything is skipped while paused, so throttle timers, drag collider positions and locked
    /// arrow notes all stay as they are until play resumes.
    /// </summary>
    private void Update()
    {
        if (!GameDate.Pause && UseCheckBnt)
        {
            FxReset();
            TouchMode();
        }
    }

    /// <summary>
    /// Ages every drag throttle timer, then dispatches input by platform. Android and iOS read
    /// every touch; any other platform reads only the left mouse button, as touch slot 0.
    /// </summary>
    void TouchMode()
    {
        for (int i = 0; i < DragMoveTimer.Length; i++)
        {
            DragMoveTimer[i] += Time.deltaTime;
        }
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                // When there is at least one touch, all drag colliders are switched off first and
                // then re-enabled one per held touch below. In such a frame a collider is active
                // only if a held touch claimed it.
                if (Input.touches.Length > 0)
                {
                    for (int i = 0; i < DragCheckArea.Length; i++)
                    {
                        DragCheckArea[i].enabled = false;
                    }

                    // DragID hands out colliders round robin in touch order. With 2 colliders and
                    // 3 held touches, the third touch shares collider 0 with the first; the first
                    // touch moves it, because moving resets that collider's timer to 0, so the
                    // third touch finds it below the limit.
                    int DragID = 0;
                    for (int i = 0; i < Input.touches.Length; i++)
                    {
                        switch (Input.touches[i].phase)
                        {
                            case TouchPhase.Began:
                                // A new touch judges a tap at its screen point, and its fingerId
                                // selects the arrow slot.
                                RayCheckNote(Input.touches[i].position, Input.touches[i].fingerId);
                                break;
                            case TouchPhase.Stationary:
                            case TouchPhase.Moved:
                                if (DragCheckArea.Length > 0)
                                {
                                    // The collider is enabled before the throttle check, so a
                                    // collider under a held touch is active every frame even when
                                    // it is not moved.
                                    DragCheckArea[DragID].enabled = true;
                                    // Throttle: each collider is moved at most once per 0.03 s of
                                    // accumulated frame time.
                                    if (DragMoveTimer[DragID] > 0.03f)
                                    {
                                        DragMoveTimer[DragID] = 0.0f;
                                        ToRayPoint(Input.touches[i].position, DragCheckArea[DragID].transform);
                                    }
                                    DragID++;
                                    if (DragID >= DragCheckArea.Length)
                                    {
                                        DragID = 0;
                                    }
                                }
                                // The length test keeps fingerId inside the ten arrow slots, so
                                // higher ids never hold arrow notes.
                                if (LockNote.Length > Input.touches[i].fingerId)
                                {
                                    if(LockNote[Input.touches[i].fingerId] != null)
                                    {
                                        // While the finger is still down, the swipe can succeed
                                        // but cannot fail, because isEnd is false.
                                        CheckArrowNoteEnd(Input.touches[i].fingerId, Input.touches[i].position, false);
                                    }
                                }
                                break;
                            case TouchPhase.Ended:
                                if (LockNote.Length > Input.touches[i].fingerId)
                                {
                                    if (LockNote[Input.touches[i].fingerId] != null)
                                    {
                                        // On release, a locked arrow note is scored if the swipe
                                        // qualifies and is otherwise scored Bad.
                                        CheckArrowNoteEnd(Input.touches[i].fingerId, Input.touches[i].position, true);
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                break;
            default:
                // The mouse path mirrors a single touch in slot 0 with a 0.02 s throttle. Collider
                // 0 is enabled on press and disabled on release, instead of being switched off
                // each frame as on the touch path.
                if (Input.GetMouseButtonDown(0))
                {
                    RayCheckNote(Input.mousePosition, 0);
                    DragCheckArea[0].enabled = true;
                }
                else if (Input.GetMouseButton(0))
                {
                    if (DragMoveTimer[0] > 0.02f)
                    {
                        DragMoveTimer[0] = 0.0f;
                        ToRayPoint(Input.mousePosition, DragCheckArea[0].transform);
                    }
                    if (LockNote[0] != null)
                    {
                        CheckArrowNoteEnd(0, Input.mousePosition, false);
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    DragCheckArea[0].enabled = false;
                    if (LockNote[0] != null)
                    {
                        CheckArrowNoteEnd(0, Input.mousePosition, true);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Casts from the main camera through the screen point for up to 600 units, and a press that
    /// hits no collider is ignored. The hit's x and z become the ground-plane point for HitCheck,
    /// and the raw screen point is kept for tracking arrow swipes.
    /// </summary>
    void RayCheckNote(Vector2 Point, int touchId)
    {
        Ray ray;
        ray = Camera.main.ScreenPointToRay(Point);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 600))
        {
            HitCheck(new Vector2(hit.point.x, hit.point.z), Point, touchId);
        }
    }

    /// <summary>
    /// Moves a drag collider to where the ray hits, flattened to y = 0; when nothing is hit, the
    /// collider keeps its last position.
    /// </summary>
    void ToRayPoint(Vector2 Point, Transform DragArea)
    {
        Ray ray;
        ray = Camera.main.ScreenPointToRay(Point);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 600))
        {
            DragArea.position = new Vector3(hit.point.x,0,hit.point.z);
        }
    }

    /// <summary>
    /// Picks one note for a tap from the ActiveNoteList entries in Normal status that lie within
    /// HitRange on the x-z plane and whose offset is inside the Bad window. Among those it favours
    /// the larger HitTime: a candidate at least 0.01 above the current pick replaces it, and one
    /// within 0.01 replaces it only when it is nearer. Example: A with HitTime 0.05 at distance 10,
    /// then B with 0.055 at distance 5, gives B; a later C with 0.2 then gives C, whatever its
    /// distance.
    /// </summary>
    void HitCheck(Vector2 HitPoint, Vector2 OrgPoint, int touchId)
    {
        Note RetNote = null;
        float dis = 0;

        for (int i = 0; i < StageData.Instance.ActiveNoteList.Count; i++)
        {
            if (StageData.Instance.ActiveNoteList[i].MyStatus == Note.Status.Normal)
            {
                float NoteDis = Vector2.Distance(new Vector2(StageData.Instance.ActiveNoteList[i].transform.position.x, StageData.Instance.ActiveNoteList[i].transform.position.z), HitPoint);
                // Both bounds are strict, so an offset of exactly 0.28 or -0.28 is rejected.
                if (NoteDis < HitRange && (StageData.Instance.ActiveNoteList[i].HitTime - NoteDelayTime) < BadTime && (StageData.Instance.ActiveNoteList[i].HitTime - NoteDelayTime) > -BadEarlyTime)
                {
                    if (RetNote == null)
                    {
                        RetNote = StageData.Instance.ActiveNoteList[i];
                        dis = NoteDis;
                    }
                    else if (StageData.Instance.ActiveNoteList[i].HitTime - RetNote.HitTime >= 0.01f)
                    {
                        RetNote = StageData.Instance.ActiveNoteList[i];
                        dis = NoteDis;
                    }
                    else
                    {
                        if (Mathf.Abs(StageData.Instance.ActiveNoteList[i].HitTime - RetNote.HitTime) < 0.01f)
                        {
                            if (NoteDis < dis)
                            {
                                RetNote = StageData.Instance.ActiveNoteList[i];
                                dis = NoteDis;
                            }
                        }
                    }
                }
            }
        }

        if (RetNote != null)
        {
            // An arrow note is not finished on the press. It is locked to this touch slot with its
            // screen start point and graded now, but scored only after the swipe; a fingerId of 10
            // or more leaves the arrow note in place.
            if (RetNote.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                if (touchId < LockNote.Length)
                {
                    LockNote[touchId] = RetNote;
                    LockStartPos[touchId] = OrgPoint;
                    CheckArrowNoteStart(RetNote, touchId);
                }
            }
            else
            {
                HitNote(RetNote);
            }
        }
    }

    void AllTouchCheck(Vector2 HitPoint, int touchId)
    {
        Note RetNote = null;
        foreach(Note _note in StageData.Instance.ActiveNoteList)
        {
            if(_note.MyStatus == Note.Status.Normal)
            {
                if (_note.HitTime - NoteDelayTime < BadTime && _note.HitTime - NoteDelayTime > -BadEarlyTime)
                {
                    if (RetNote == null)
                    {
                        RetNote = _note;
                    }
                    else if (_note.HitTime > RetNote.HitTime)
                    {
                        RetNote = _note;
                    }
                }
            }
        }
        if (RetNote != null)
        {
            if (RetNote.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                if (touchId < LockNote.Length)
                {
                    LockNote[touchId] = RetNote;
                    LockStartPos[touchId] = HitPoint;
                    CheckArrowNoteStart(RetNote, touchId);
                }
            }
            else
            {
                HitNote(RetNote);
            }
        }
    }

    /// <summary>
    /// Plays the hit sound, by MIDI or by note ID, grades the note by its offset and books the
    /// result. Each grade raises its GameDate counter, plays effect 3, 2, 1 or 0, passes that same
    /// number to DelNote and one more to ComboSet. Example: an offset of 0.1 is outside the 0.08
    /// window but inside 0.125, giving Perfect, HitFX(2), DelNote(2) and ComboSet(3).
    /// </summary>
    void HitNote(Note HitObj)
    {
        if(GameDate.MidiMode)
        {
            StageData.HitMidiSE(HitObj);
        }
        else
        {
            StageData.HitNoteSE(HitObj.ID);
        }

        if ((HitObj.HitTime - NoteDelayTime) < PerfectS_Time && (HitObj.HitTime - NoteDelayTime) > -PerfectS_EarlyTime)
        {
            GameDate.Perfect_P++;
            GameDate.Combo++;
            HitFX(3, HitObj);

            HitObj.DelNote(3); 
            StageData.ComboSet(4);
        }
        else if ((HitObj.HitTime - NoteDelayTime) < PerfectTime && (HitObj.HitTime - NoteDelayTime) > -PerfectEarlyTime)
        {
            GameDate.Perfect++;
            GameDate.Combo++;
            HitFX(2, HitObj);

            HitObj.DelNote(2);
            StageData.ComboSet(3);
        }
        else if ((HitObj.HitTime - NoteDelayTime) < GoodTime && (HitObj.HitTime - NoteDelayTime) > -GoodEarlyTime)
        {
            GameDate.Good++;
            GameDate.Combo++;
            HitFX(1, HitObj);

            HitObj.DelNote(1);
            StageData.ComboSet(2);
        }
        else
        {
            // Everything outside the Good window lands here. HitCheck only passes notes inside the
            // 0.28 window, so from a tap this is the band between 0.25 and 0.28 on either side.
            GameDate.Bad++;
            GameDate.Combo = 0;
            HitFX(0, HitObj);

            HitObj.DelNote(0);
            StageData.ComboSet(1);
        }

        // The end-of-game check runs after the counters change, so it sees this note's result.
        if(GameDate.ReadyEnd > 1)
        {
            GameDate.CheckEndGame();
        }
    }

    /// <summary>
    /// Grades the press of an arrow note with the same windows as HitNote, but stores the grade in
    /// LockNoteHitResult shifted up by one (4, 3, 2). It also marks the note DelayDeath, which
    /// CheckArrowNoteEnd reads as still waiting for its swipe. A press outside the Good window is
    /// scored Bad at once, which also frees the slot; the hit sound plays on the press in every
    /// case.
    /// </summary>
    void CheckArrowNoteStart(Note HitObj, int Id)
    {
        if(GameDate.MidiMode)
        {
            StageData.HitMidiSE(HitObj);
        }
        else
        {
            StageData.HitNoteSE(HitObj.ID);
        }

        if ((HitObj.HitTime - NoteDelayTime) < PerfectS_Time && (HitObj.HitTime - NoteDelayTime) > -PerfectS_EarlyTime)
        {
            HitObj.MyStatus = Note.Status.DelayDeath;
            LockNoteHitResult[Id] = 4;
        }
        else if ((HitObj.HitTime - NoteDelayTime) < PerfectTime && (HitObj.HitTime - NoteDelayTime) > -PerfectEarlyTime)
        {
            HitObj.MyStatus = Note.Status.DelayDeath;
            LockNoteHitResult[Id] = 3;
        }
        else if ((HitObj.HitTime - NoteDelayTime) < GoodTime && (HitObj.HitTime - NoteDelayTime) > -GoodEarlyTime)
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
    /// Settles a locked arrow note from the current pointer position. The swipe counts only once it
    /// is longer than ArrowCheckDistance and its direction lies within ArrowCheckAng of the note's
    /// ArrowNoteAngle, and then the stored press grade is paid out. Until then nothing happens
    /// while the pointer is down, and on release the note becomes Bad. If the note has left
    /// DelayDeath by other means, the slot is only cleared and nothing is scored.
    /// </summary>
    void CheckArrowNoteEnd(int Id, Vector2 EndPoint, bool isEnd)
    {
        if (LockNote[Id].MyStatus == Note.Status.DelayDeath)
        {
            //滑動距離
            if (Vector2.Distance(LockStartPos[Id], EndPoint) > ArrowCheckDistance)
            {
                // Vector2.Angle gives the unsigned angle from screen up, 0 to 180, and mirroring
                // it for leftward swipes turns it into a clockwise bearing from 0 to 360. Example:
                // a swipe to the right gives 90, a swipe to the left gives 90 mirrored to 270, and
                // a swipe straight down gives 180.
                MoveAngle = Vector2.Angle(new Vector2(0,1), EndPoint-LockStartPos[Id]);
                if (LockStartPos[Id].x > EndPoint.x)
                {
                    MoveAngle = 360 - MoveAngle;
                }

                // Unwraps across 0/360 so the comparison below still works near up. Example: an
                // arrow at 350 with a swipe at 10 gives 370, inside 305 to 395; an arrow at 10
                // with a swipe at 340 gives -20, inside -35 to 55.
                if (MoveAngle < 90 && LockNote[Id].ArrowNoteAngle > 270)
                {
                    MoveAngle += 360;
                }
                else if (MoveAngle > 270 && LockNote[Id].ArrowNoteAngle < 90)
                {
                    MoveAngle -= 360;
                }

                // The bounds are strict: with ArrowCheckAng at 45, an arrow at 90 accepts bearings
                // above 45 and below 135.
                if (MoveAngle < LockNote[Id].ArrowNoteAngle + ArrowCheckAng && MoveAngle > LockNote[Id].ArrowNoteAngle - ArrowCheckAng)
                {
                    HitArrowNote(Id,LockNoteHitResult[Id]);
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
                if (isEnd)
                {
                    HitArrowNote(Id, 1);
                }
            }

        }
        else
        {
            // The note left DelayDeath elsewhere, so the slot is freed without touching any
            // counter.
            LockNote[Id] = null;
            LockNoteHitResult[Id] = 0;
            LockStartPos[Id] = new Vector2(0, 0);
            LockEndPos[Id] = new Vector2(0, 0);
        }
    }

    /// <summary>
    /// Books a result code for the note in slot Id and frees the slot. Codes 4, 3 and 2 map to
    /// Perfect_P, Perfect and Good with effects 3, 2 and 1. Code 1 is Bad and code 0 is Miss; both
    /// use effect 0 and DelNote(0) and zero the combo, and the code itself goes to ComboSet. Any
    /// other code books nothing but still clears the slot.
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

        // The slot is cleared after booking, so TouchMode no longer finds this note in the slot
        // and cannot settle it a second time.
        LockNote[Id] = null;
        LockNoteHitResult[Id] = 0;
        LockStartPos[Id] = new Vector2(0, 0);
        LockEndPos[Id] = new Vector2(0, 0);

        if (GameDate.ReadyEnd > 1)
        {
            GameDate.CheckEndGame();
        }
    }

    /// <summary>
    /// Entry point for all judgment effects, whether raised here or through StageData.HitNoteFX. A
    /// negative FXID means Miss, 0 Bad, 1 Good, and anything above 1 Perfect. Nothing plays when
    /// HitFXShow is off, which matches Start never having built the pools.
    /// </summary>
    void HitFX(int FXID, Note HitObj)
    {
        if (GameDate.HitFXShow)
        {
            if(HitObj.MyNoteType == NoteDate.NoteType.ArrowNote && ArrowFXPerfect != null)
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
    /// Double notes use the double pools only when UseDoubleFX is on and those pools were built;
    /// otherwise they share the normal pools. Each branch plays the current ring slot and advances
    /// its cursor, wrapping at the pool length.
    /// </summary>
    void HitFX_Normal(int FXID, Note HitObj)
    {
        if (!HitObj.isDoubleNote || !UseDoubleFX || DoubleFXPerfectPool == null)
        {
            if (FXID < 0)
            {
                PlayFX(FXMissPool[FXMissID], HitObj);
                FXMissID++;
                if (FXMissID >= FXMissPool.Length)
                {
                    FXMissID = 0;
                }
            }
            else if (FXID == 0)
            {
                PlayFX(FXBadPool[FXBadID], HitObj);
                FXBadID++;
                if (FXBadID >= FXBadPool.Length)
                {
                    FXBadID = 0;
                }
            }
            else if (FXID == 1)
            {
                PlayFX(FXGoodPool[FXGoodID], HitObj);
                FXGoodID++;
                if (FXGoodID >= FXGoodPool.Length)
                {
                    FXGoodID = 0;
                }
            }
            else
            {
                PlayFX(FXPerfectPool[FXPerfectID], HitObj);
                FXPerfectID++;
                if (FXPerfectID >= FXPerfectPool.Length)
                {
                    FXPerfectID = 0;
                }
            }
        }
        else
        {
            if (FXID < 0)
            {
                PlayFX(DoubleFXMissPool[DoubleFXMissID], HitObj);
                DoubleFXMissID++;
                if (DoubleFXMissID >= DoubleFXMissPool.Length)
                {
                    DoubleFXMissID = 0;
                }
            }
            else if (FXID == 0)
            {
                PlayFX(DoubleFXBadPool[DoubleFXBadID], HitObj);
                DoubleFXBadID++;
                if (DoubleFXBadID >= DoubleFXBadPool.Length)
                {
                    DoubleFXBadID = 0;
                }
            }
            else if (FXID == 1)
            {
                PlayFX(DoubleFXGoodPool[DoubleFXGoodID], HitObj);
                DoubleFXGoodID++;
                if (DoubleFXGoodID >= DoubleFXGoodPool.Length)
                {
                    DoubleFXGoodID = 0;
                }
            }
            else
            {
                PlayFX(DoubleFXPerfectPool[DoubleFXPerfectID], HitObj);
                DoubleFXPerfectID++;
                if (DoubleFXPerfectID >= DoubleFXPerfectPool.Length)
                {
                    DoubleFXPerfectID = 0;
                }
            }
            
        }
    }

    /// <summary>
    /// Rotates through the arrow pools by the same FXID grading as the normal pools.
    /// </summary>
    void HitFX_Arrow(int FXID, Note HitObj)
    {
        if (FXID < 0)
        {
            PlayFX(ArrowFXMissPool[ArrowFXMissID], HitObj);
            ArrowFXMissID++;
            if (ArrowFXMissID >= ArrowFXMissPool.Length)
            {
                ArrowFXMissID = 0;
            }
        }
        else if (FXID == 0)
        {
            PlayFX(ArrowFXBadPool[ArrowFXBadID], HitObj);
            ArrowFXBadID++;
            if (ArrowFXBadID >= ArrowFXBadPool.Length)
            {
                ArrowFXBadID = 0;
            }
        }
        else if (FXID == 1)
        {
            PlayFX(ArrowFXGoodPool[ArrowFXGoodID], HitObj);
            ArrowFXGoodID++;
            if (ArrowFXGoodID >= ArrowFXGoodPool.Length)
            {
                ArrowFXGoodID = 0;
            }
        }
        else
        {
            PlayFX(ArrowFXPerfectPool[ArrowFXPerfectID], HitObj);
            ArrowFXPerfectID++;
            if (ArrowFXPerfectID >= ArrowFXPerfectPool.Length)
            {
                ArrowFXPerfectID = 0;
            }
        }
    }

	/// <summary>
	/// Handles StageData.HitNoteFX_Drag when drag prefabs exist. It uses the same FXID grading as
	/// HitFX and checks HitFXShow itself because it is reached only through that event.
	/// </summary>
	void HitFX_Drag(int FXID, Note HitObj)
	{
		if (GameDate.HitFXShow)
		{
			if (FXID < 0)
			{
				PlayFX(DragFXMissPool[DragFXMissID], HitObj);
				DragFXMissID++;
				if (DragFXMissID >= DragFXMissPool.Length)
				{
					DragFXMissID = 0;
				}
			}
            else if (FXID == 0)
			{
				PlayFX(DragFXBadPool[DragFXBadID], HitObj);
				DragFXBadID++;
				if (DragFXBadID >= DragFXBadPool.Length)
				{
					DragFXBadID = 0;
				}
			}
			else if (FXID == 1)
			{
				PlayFX(DragFXGoodPool[DragFXGoodID], HitObj);
				DragFXGoodID++;
				if (DragFXGoodID >= DragFXGoodPool.Length)
				{
					DragFXGoodID = 0;
				}
			}
			else
			{
				PlayFX(DragFXPerfectPool[DragFXPerfectID], HitObj);
				DragFXPerfectID++;
				if (DragFXPerfectID >= DragFXPerfectPool.Length)
				{
					DragFXPerfectID = 0;
				}
			}
		}
	}

	/// <summary>
	/// Moves the pooled effect onto the note, copies the note's rotation when NoteisRotation is
	/// set, and plays it. The next unpaused FxReset moves the normal, arrow and drag slots back to
	/// FxStartPos.
	/// </summary>
	void PlayFX(ParticleSystem FX, Note HitObj)
	{
		FX.transform.position = HitObj.transform.position;
        if (NoteisRotation)
        {
            FX.transform.rotation = HitObj.transform.rotation;
        }
		FX.Play();
	}
}
