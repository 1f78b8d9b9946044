/*
 * Turns screen touches or mouse clicks into judgements on rhythm notes. Each press is raycast into
 * the scene, the nearest note inside the timing window is graded, and the grade updates the shared
 * GameDate counters, the combo and the HP of the note's puzzle grid, then plays a pooled hit
 * effect. Arrow notes are graded in two steps: a press locks the note to a finger and stores a
 * provisional grade, and a later swipe in the arrow's direction confirms it. Release without such
 * a swipe scores Bad. Held touches also move the drag check areas to the finger's world position.
 * Effects come from fixed-size pools built in Start, one per effect family and grade.
 */
using UnityEngine;
using System.Collections;

public class CheckArea_Bnt3 : MonoBehaviour
{
		public GameObject RayCheckCube;
		public float NoteDelayTime;

		/// <summary>
		/// Timing windows in seconds, tested on the signed offset d = HitTime - NoteDelayTime. A
		/// note is a candidate only while -0.33 &lt; d &lt; 0.33. Within that range, |d| &lt; 0.08
		/// is the top Perfect grade, |d| &lt; 0.15 is Perfect, |d| &lt; 0.3 is Good, and anything
		/// else is Bad. The early and late values are kept separate so each side can be tuned
		/// alone.
		/// </summary>
		float PerfectS_EarlyTime = 0.08f;
		float PerfectEarlyTime = 0.15f;
		float GoodEarlyTime = 0.3f;
		float BadEarlyTime = 0.33f;
		float PerfectS_Time = 0.08f;
		float PerfectTime = 0.15f;
		float GoodTime = 0.3f;
		float BadTime = 0.33f;
		/// <summary>
		/// Largest distance, in world units on the XZ plane, between the pressed point and a note's
		/// position for the note to be hit.
		/// </summary>
		public float HitRange = 25;
		public CreationNotes_Grid StageCreationNotes;
	
		public CheckArea_Drag3[] DragCheckArea;
		/// <summary>
		/// Per-finger arrow-note state, indexed by touch fingerId (the mouse uses 0). Fingers with
		/// an id of 10 or more can never lock an arrow note. LockNoteHitResult holds the pending
		/// grade code, 4 for the top Perfect, 3 for Perfect and 2 for Good. LockStartPos holds the
		/// screen position of the press.
		/// </summary>
		Note[] LockNote = new Note[10];
		int[] LockNoteHitResult = new int[10];
		Vector2[] LockStartPos = new Vector2[10];
		Vector2[] LockEndPos = new Vector2[10];
		/// <summary>
		/// A swipe counts only once it has moved more than ArrowCheckDistance screen pixels from
		/// the press. Its direction must then lie within ArrowCheckAng degrees on either side of
		/// the note's ArrowNoteAngle.
		/// </summary>
		float ArrowCheckDistance = 50;
		float ArrowCheckAng = 45;
		float MoveAngle;
	
		public GameObject FXPerfect;
		public GameObject FXGood;
		public GameObject FXBad;
		public GameObject FXMiss;
		/// <summary>
		/// Each effect family has a parent object and one array per grade. Each array has its own
		/// cursor that cycles through it in a ring.
		/// </summary>
		GameObject FXPool;
		GameObject[] FXPerfectPool;
		int FXPerfectID;
		GameObject[] FXGoodPool;
		int FXGoodID;
		GameObject[] FXBadPool;
		int FXBadID;
		GameObject[] FXMissPool;
		int FXMissID;
		/// <summary>
		/// Seconds an effect instance stays active before PlayFX hides it and frees its slot.
		/// </summary>
		float FXPlayTime = 1;
		public bool NoteisRotation = true;
	
		/// <summary>
		/// One timer per drag check area. A timer is reset whenever its area is moved, which limits
		/// each area to one reposition every 0.04 seconds.
		/// </summary>
		float[] DragMoveTimer;
		/// <summary>
		/// In this class only the length of this array is read, and it caps the number of touches
		/// handled per frame at 20.
		/// </summary>
		float[] touchesTimer = new float[20];
		float MinToucheTime = 0.05f;
	
		public GameObject DragFXPerfect;
		public GameObject DragFXGood;
		public GameObject DragFXBad;
		public GameObject DragFXMiss;
		GameObject DragFXPool;
		GameObject[] DragFXPerfectPool;
		int DragFXPerfectID;
		GameObject[] DragFXGoodPool;
		int DragFXGoodID;
		GameObject[] DragFXBadPool;
		int DragFXBadID;
		GameObject[] DragFXMissPool;
		int DragFXMissID;
	
		public GameObject ArrowFXPerfect;
		public GameObject ArrowFXGood;
		public GameObject ArrowFXBad;
		public GameObject ArrowFXMiss;
		GameObject ArrowFXPool;
		GameObject[] ArrowFXPerfectPool;
		int ArrowFXPerfectID;
		GameObject[] ArrowFXGoodPool;
		int ArrowFXGoodID;
		GameObject[] ArrowFXBadPool;
		int ArrowFXBadID;
		GameObject[] ArrowFXMissPool;
		int ArrowFXMissID;
	
	
		public bool UseDoubleFX = false;
		public GameObject DoubleFXPerfect;
		public GameObject DoubleFXGood;
		public GameObject DoubleFXBad;
		public GameObject DoubleFXMiss;
		GameObject DoubleFXPool;
		GameObject[] DoubleFXPerfectPool;
		int DoubleFXPerfectID;
		GameObject[] DoubleFXGoodPool;
		int DoubleFXGoodID;
		GameObject[] DoubleFXBadPool;
		int DoubleFXBadID;
		GameObject[] DoubleFXMissPool;
		int DoubleFXMissID;

		/// <summary>
		/// Creates 10 inactive instances of each normal hit effect under a new "BntFXPool" object.
		/// A slot is in use exactly while its instance is active.
		/// </summary>
		void FXPoolInitial ()
		{
				FXPool = new GameObject ("BntFXPool");
		
				FXPerfectPool = new GameObject[10];
				for (int i=0; i<FXPerfectPool.Length; i++) {										
						FXPerfectPool [i] = (GameObject)Instantiate (FXPerfect);
						FXPerfectPool [i].transform.parent = FXPool.transform;
						FXPerfectPool [i].SetActive (false);
				}
				FXGoodPool = new GameObject[10];
				for (int i=0; i<FXGoodPool.Length; i++) {										
						FXGoodPool [i] = (GameObject)Instantiate (FXGood);
						FXGoodPool [i].transform.parent = FXPool.transform;
						FXGoodPool [i].SetActive (false);
				}
				FXBadPool = new GameObject[10];
				for (int i=0; i<FXBadPool.Length; i++) {										
						FXBadPool [i] = (GameObject)Instantiate (FXBad);
						FXBadPool [i].transform.parent = FXPool.transform;
						FXBadPool [i].SetActive (false);
				}
				FXMissPool = new GameObject[10];
				for (int i=0; i<FXMissPool.Length; i++) {										
						FXMissPool [i] = (GameObject)Instantiate (FXMiss);
						FXMissPool [i].transform.parent = FXPool.transform;
						FXMissPool [i].SetActive (false);
				}
		}

		/// <summary>
		/// Same as FXPoolInitial for drag effects, with 8 instances per grade.
		/// </summary>
		void DragFXPoolInitial ()
		{
				DragFXPool = new GameObject ("DragFXPool");
		
				DragFXPerfectPool = new GameObject[8];
				for (int i=0; i<DragFXPerfectPool.Length; i++) {										
						DragFXPerfectPool [i] = (GameObject)Instantiate (DragFXPerfect);
						DragFXPerfectPool [i].transform.parent = DragFXPool.transform;
						DragFXPerfectPool [i].SetActive (false);
				}
				DragFXGoodPool = new GameObject[8];
				for (int i=0; i<DragFXGoodPool.Length; i++) {										
						DragFXGoodPool [i] = (GameObject)Instantiate (DragFXGood);
						DragFXGoodPool [i].transform.parent = DragFXPool.transform;
						DragFXGoodPool [i].SetActive (false);
				}
				DragFXBadPool = new GameObject[8];
				for (int i=0; i<DragFXBadPool.Length; i++) {										
						DragFXBadPool [i] = (GameObject)Instantiate (DragFXBad);
						DragFXBadPool [i].transform.parent = DragFXPool.transform;
						DragFXBadPool [i].SetActive (false);
				}
				DragFXMissPool = new GameObject[8];
				for (int i=0; i<DragFXMissPool.Length; i++) {										
						DragFXMissPool [i] = (GameObject)Instantiate (DragFXMiss);
						DragFXMissPool [i].transform.parent = DragFXPool.transform;
						DragFXMissPool [i].SetActive (false);
				}
		}

		/// <summary>
		/// Same as FXPoolInitial for arrow-note effects, with 4 instances per grade.
		/// </summary>
		void ArrowFXPoolInitial ()
		{
				ArrowFXPool = new GameObject ("ArrowFXPool");
		
				ArrowFXPerfectPool = new GameObject[4];
				for (int i=0; i<ArrowFXPerfectPool.Length; i++) {										
						ArrowFXPerfectPool [i] = (GameObject)Instantiate (ArrowFXPerfect);
						ArrowFXPerfectPool [i].transform.parent = ArrowFXPool.transform;
						ArrowFXPerfectPool [i].SetActive (false);
				}
				ArrowFXGoodPool = new GameObject[4];
				for (int i=0; i<ArrowFXGoodPool.Length; i++) {										
						ArrowFXGoodPool [i] = (GameObject)Instantiate (ArrowFXGood);
						ArrowFXGoodPool [i].transform.parent = ArrowFXPool.transform;
						ArrowFXGoodPool [i].SetActive (false);
				}
				ArrowFXBadPool = new GameObject[4];
				for (int i=0; i<ArrowFXBadPool.Length; i++) {										
						ArrowFXBadPool [i] = (GameObject)Instantiate (ArrowFXBad);
						ArrowFXBadPool [i].transform.parent = ArrowFXPool.transform;
						ArrowFXBadPool [i].SetActive (false);
				}
				ArrowFXMissPool = new GameObject[4];
				for (int i=0; i<ArrowFXMissPool.Length; i++) {										
						ArrowFXMissPool [i] = (GameObject)Instantiate (ArrowFXMiss);
						ArrowFXMissPool [i].transform.parent = ArrowFXPool.transform;
						ArrowFXMissPool [i].SetActive (false);
				}
		}

		/// <summary>
		/// Same as FXPoolInitial for double-note effects, with 6 instances per grade.
		/// </summary>
		void DoubleFXPoolInitial ()
		{
				DoubleFXPool = new GameObject ("DoubleFXPool");
		
				DoubleFXPerfectPool = new GameObject[6];
				for (int i=0; i<DoubleFXPerfectPool.Length; i++) {										
						DoubleFXPerfectPool [i] = (GameObject)Instantiate (DoubleFXPerfect);
						DoubleFXPerfectPool [i].transform.parent = DoubleFXPool.transform;
						DoubleFXPerfectPool [i].SetActive (false);
				}
				DoubleFXGoodPool = new GameObject[6];
				for (int i=0; i<DoubleFXGoodPool.Length; i++) {										
						DoubleFXGoodPool [i] = (GameObject)Instantiate (DoubleFXGood);
						DoubleFXGoodPool [i].transform.parent = DoubleFXPool.transform;
						DoubleFXGoodPool [i].SetActive (false);
				}
				DoubleFXBadPool = new GameObject[6];
				for (int i=0; i<DoubleFXBadPool.Length; i++) {										
						DoubleFXBadPool [i] = (GameObject)Instantiate (DoubleFXBad);
						DoubleFXBadPool [i].transform.parent = DoubleFXPool.transform;
						DoubleFXBadPool [i].SetActive (false);
				}
				DoubleFXMissPool = new GameObject[6];
				for (int i=0; i<DoubleFXMissPool.Length; i++) {										
						DoubleFXMissPool [i] = (GameObject)Instantiate (DoubleFXMiss);
						DoubleFXMissPool [i].transform.parent = DoubleFXPool.transform;
						DoubleFXMissPool [i].SetActive (false);
				}
		}

		/// <summary>
		/// The drag hit event is routed to HitFX_Drag only when a drag effect prefab is assigned,
		/// and to the plain HitFX otherwise. OnDisable must make the same choice to remove the same
		/// delegate, so DragFXPerfect must not change while the component is enabled.
		/// </summary>
		void OnEnable ()
		{
				StageData.HitNoteFX += HitFX;
				if (DragFXPerfect != null) {
						StageData.HitNoteFX_Drag += HitFX_Drag;
				} else {
						StageData.HitNoteFX_Drag += HitFX;
				}
				StageData.PuzzleGridStatusSet += GridStatusSet;
		}
	
		void OnDisable ()
		{
				StageData.HitNoteFX -= HitFX;
				if (DragFXPerfect != null) {
						StageData.HitNoteFX_Drag -= HitFX_Drag;
				} else {
						StageData.HitNoteFX_Drag -= HitFX;
				}
				StageData.PuzzleGridStatusSet -= GridStatusSet;
		}
	
		// Use this for initialization
		void Start ()
		{
				// Pools are built only when hit effects are shown. The HitFX methods touch the
				// pools only under the same GameDate.HitFXShow flag.
				if (GameDate.HitFXShow) {
						FXPoolInitial ();
						if (DragFXPerfect != null) {
								DragFXPoolInitial ();
						}
						if (ArrowFXPerfect != null) {
								ArrowFXPoolInitial ();
						}
						if (UseDoubleFX) {
								if (DoubleFXPerfect != null) {
										DoubleFXPoolInitial ();
								}
						}
				}
					
				// Every drag area receives this component's NoteDelayTime so that both judge
				// against the same offset.
				for (int i=0; i<DragCheckArea.Length; i++) {
						DragCheckArea [i].NoteDelayTime = NoteDelayTime;
				}
				DragMoveTimer = new float[DragCheckArea.Length];
				for (int i=0; i<DragMoveTimer.Length; i++) {
						DragMoveTimer [i] = 0;
				}
				for (int i=0; i<LockNote.Length; i++) {
						LockNote [i] = null;
				}
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (!GameDate.Pause) {
						TouchMode ();
				}
		}
	
		/// <summary>
		/// Runs the input handling for one unpaused frame. On mobile every touch is handled by
		/// phase. On other platforms the left mouse button acts as finger 0 and uses only the first
		/// drag area.
		/// </summary>
		void TouchMode ()
		{
				DragMoveTimer [0] += Time.deltaTime;
				DragMoveTimer [1] += Time.deltaTime;
				switch (Application.platform) {
				case RuntimePlatform.Android:
				case RuntimePlatform.IPhonePlayer:	
						if (Input.touchCount > 0) {
								// While any finger is down, all drag colliders are switched off
								// first. The loop below then switches one on for each finger that
								// is moving or holding, so areas with no finger behind them stay
								// off.
								for (int i=0; i<DragCheckArea.Length; i++) {
										DragCheckArea [i].GetComponent<Collider> ().enabled = false;
								}							
								int DragMoveCount = 0;
								for (int i=0; i<Input.touchCount && i<touchesTimer.Length; i++) {
										switch (Input.touches [i].phase) {
										case TouchPhase.Began:
												RayCheckNote(Input.touches[i].position,Input.touches[i].fingerId);
												break;
										case TouchPhase.Moved:
										case TouchPhase.Stationary:
												// Drag areas are handed out in turn: the first held
												// finger gets area 0, the next gets area 1, and so
												// on, wrapping back to 0. With two areas and three
												// held fingers, the third finger shares area 0 with
												// the first.
												if (DragCheckArea.Length > 0) {
														DragCheckArea [DragMoveCount].GetComponent<Collider> ().enabled = true;
														if (DragMoveTimer [DragMoveCount] > 0.04f) {
																DragMoveTimer [DragMoveCount] = 0;
																ToRayPoint (Input.touches [i].position, DragCheckArea [DragMoveCount].gameObject);

														}
														DragMoveCount++;
														if (DragMoveCount >= DragCheckArea.Length) {
																DragMoveCount = 0;
														}
												}
												// Only fingers that locked an arrow note are checked
												// for a swipe. While the finger is held the check
												// may only confirm. On release it must also resolve,
												// so a failed swipe becomes Bad.
												if (LockNote.Length > Input.touches [i].fingerId && LockNote [Input.touches [i].fingerId] != null) {
														CheckArrowNoteEnd (Input.touches [i].fingerId, Input.touches [i].position,false);
												}
												break;
										case TouchPhase.Ended:
												if (LockNote.Length > Input.touches [i].fingerId && LockNote [Input.touches [i].fingerId] != null) {
														CheckArrowNoteEnd (Input.touches [i].fingerId, Input.touches [i].position,true);
												}
												break;
										}
								}
						}
						break;
				default: 
						if (Input.GetMouseButtonDown (0)) {	
								RayCheckNote (Input.mousePosition, 0);
								DragCheckArea [0].GetComponent<Collider> ().enabled = true;
						} else if (Input.GetMouseButton (0)) {						
								if (DragMoveTimer [0] > 0.04f) {
										DragMoveTimer [0] = 0;
										ToRayPoint (Input.mousePosition, DragCheckArea [0].gameObject);
								}
								if (LockNote [0] != null) {
										CheckArrowNoteEnd (0, Input.mousePosition,false);
								}
						} else if (Input.GetMouseButtonUp (0)) {
								DragCheckArea [0].GetComponent<Collider> ().enabled = false;
								if (LockNote [0] != null) {
										CheckArrowNoteEnd (0, Input.mousePosition,true);
								}
						}
						break;
				}
		}
	
		/// <summary>
		/// Casts from the main camera through the screen point, up to 600 units. The hit is
		/// flattened to (x, z) so that HitCheck can compare it with note positions on the ground
		/// plane. A press that hits nothing is ignored.
		/// </summary>
		void RayCheckNote (Vector2 Point, int touchId)
		{
				Ray ray = Camera.main.ScreenPointToRay (Point);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit, 600)) {;
						
						HitCheck (new Vector2 (hit.point.x, hit.point.z), Point, touchId);
				}
		}
	
		/// <summary>
		/// Moves the given drag area to where the pointer ray meets geometry, with its height
		/// forced to 0. If the ray misses, the area stays where it was.
		/// </summary>
		void ToRayPoint (Vector2 Point, GameObject DragCheckArea)
		{
				Ray ray = Camera.main.ScreenPointToRay (Point);
				RaycastHit hit;
				if (Physics.Raycast (ray, out hit, 600)) {;
						DragCheckArea.transform.position = new Vector3 (hit.point.x, 0, hit.point.z);
				}
		}
	
		/// <summary>
		/// Chooses the Normal-status note nearest to HitPoint among those within HitRange and
		/// inside the candidate timing window. Ties keep the first note found. Arrow notes are
		/// locked to the touch, with the screen point OrgPoint stored as the swipe origin. Every
		/// other note type is graded at once by HitNote.
		/// </summary>
		void HitCheck (Vector2 HitPoint, Vector2 OrgPoint, int touchId)
		{
				Note HitObj = null;
				float HitObjSpace = 0;
				foreach (Note Obj in StageData.Instance.ActiveNoteList) {
						if (Obj.MyStatus == Note.Status.Normal) {
								float ObjSpace = Vector2.Distance (new Vector2 (Obj.transform.position.x, Obj.transform.position.z), HitPoint);
								if (ObjSpace < HitRange && Obj.HitTime - NoteDelayTime < BadTime && Obj.HitTime - NoteDelayTime > -BadEarlyTime) {									
										if (HitObj == null) {
												HitObj = Obj;
												HitObjSpace = ObjSpace;
										} else {
												if (ObjSpace < HitObjSpace) {
														HitObj = Obj;
														HitObjSpace = ObjSpace;
												}
										}
								}
						}
				}			
				if (HitObj != null) {
						if (HitObj.MyNoteType == NoteDate.NoteType.ArrowNote) {
								if (touchId < LockNote.Length) {
										LockNote [touchId] = HitObj;
										LockStartPos [touchId] = OrgPoint;
										CheckArrowNoteStart (HitObj, touchId);
								}
						} else {
								HitNote (HitObj);
						}
				}
		}

		/// <summary>
		/// Variant of HitCheck that ignores distance. Among all Normal notes in the timing window
		/// it prefers the one with the larger HitTime, and it stores HitPoint itself as the arrow
		/// swipe origin.
		/// </summary>
		void AllTouchCheck(Vector2 HitPoint,int touchId)
		{
				Note HitObj = null;
				foreach (Note Obj in StageData.Instance.ActiveNoteList) {
						if (Obj.MyStatus == Note.Status.Normal) {
								if (Obj.HitTime - NoteDelayTime < BadTime && Obj.HitTime - NoteDelayTime > -BadEarlyTime) {									
										if (HitObj == null) {
												HitObj = Obj;
										} else {
												if (Obj.HitTime > HitObj.HitTime) {
														HitObj = Obj;
												}
										}
								}
						}
				}			
				if (HitObj != null) {
						if (HitObj.MyNoteType == NoteDate.NoteType.ArrowNote) {
								if (touchId < LockNote.Length) {
										LockNote [touchId] = HitObj;
										LockStartPos [touchId] = HitPoint;
										CheckArrowNoteStart (HitObj, touchId);
								}
						} else {
								HitNote (HitObj);
						}
				}
		}
	
		/// <summary>
		/// Plays the note's sound, then grades it by the tightest window it falls in. For example,
		/// d = 0.1 fails the 0.08 test and passes the 0.15 test, so the note scores Perfect: it
		/// calls HitFX(2), DelNote(2) and ComboSet(3), and the combo goes up. Bad resets the combo
		/// to 0. The end-of-game check runs only once GameDate.ReadyEnd is above 1.
		/// </summary>
		void HitNote (Note HitObj)
		{
				if (GameDate.MidiMode) {
						StageData.HitMidiSE (HitObj);
				} else {
						StageData.HitNoteSE (HitObj.ID);
				}
				if (HitObj.HitTime - NoteDelayTime < PerfectS_Time && HitObj.HitTime - NoteDelayTime > -PerfectS_EarlyTime) {
						GameDate.Perfect_P++;
						GameDate.Combo++;
						HitFX (3, HitObj);
						HitObj.DelNote (3);
						StageData.ComboSet (4);
				} else if (HitObj.HitTime - NoteDelayTime < PerfectTime && HitObj.HitTime - NoteDelayTime > -PerfectEarlyTime) {
						GameDate.Perfect++;
						GameDate.Combo++;
						HitFX (2, HitObj);
						HitObj.DelNote (2);
						StageData.ComboSet (3);
				} else if (HitObj.HitTime - NoteDelayTime < GoodTime && HitObj.HitTime - NoteDelayTime > -GoodEarlyTime) {
						GameDate.Good++;
						GameDate.Combo++;						
						HitFX (1, HitObj);
						HitObj.DelNote (1);
						StageData.ComboSet (2);
				} else {
						GameDate.Bad++;
						GameDate.Combo = 0;
						HitFX (0, HitObj);
						HitObj.DelNote (0);
						StageData.ComboSet (1);
				}
				if (GameDate.ReadyEnd > 1) {
						GameDate.CheckEndGame ();
				}
		}
	
		/// <summary>
		/// Same window test as HitNote, but for arrow notes. A Good or better grade is not scored
		/// yet: the note is set to DelayDeath so it leaves the Normal pool, and its grade code is
		/// stored for the swipe check. A press that only reaches Bad is scored at once and the lock
		/// is released.
		/// </summary>
		void CheckArrowNoteStart (Note HitObj, int Id)
		{
				if (GameDate.MidiMode) {
						StageData.HitMidiSE (HitObj);
				} else {
						StageData.HitNoteSE (HitObj.ID);
				}
				if (HitObj.HitTime - NoteDelayTime < PerfectS_Time && HitObj.HitTime - NoteDelayTime > -PerfectS_EarlyTime) {
						HitObj.MyStatus = Note.Status.DelayDeath;
						LockNoteHitResult [Id] = 4;
				} else if (HitObj.HitTime - NoteDelayTime < PerfectTime && HitObj.HitTime - NoteDelayTime > -PerfectEarlyTime) {
						HitObj.MyStatus = Note.Status.DelayDeath;
						LockNoteHitResult [Id] = 3;
				} else if (HitObj.HitTime - NoteDelayTime < GoodTime && HitObj.HitTime - NoteDelayTime > -GoodEarlyTime) {
						HitObj.MyStatus = Note.Status.DelayDeath;
						LockNoteHitResult [Id] = 2;
				} else {
						HitArrowNote (Id, 1);
				}
		}

		/// <summary>
		/// The angle is measured clockwise from screen up: Vector2.Angle gives 0 to 180 degrees,
		/// and a swipe to the left is turned into 360 minus that. So right is 90, down is 180 and
		/// left is 270.
		/// </summary>
		void CheckArrowNoteEnd (int Id, Vector2 EndPoint,bool isEnd)
		{
				// If something else has changed the locked note's status since the press, the lock
				// is cleared without scoring.
				if (LockNote [Id].MyStatus == Note.Status.DelayDeath) {
						if (Vector2.Distance (LockStartPos [Id], EndPoint) > ArrowCheckDistance) {
								MoveAngle = Vector2.Angle (new Vector2 (0, 1), EndPoint - LockStartPos [Id]);
								if (LockStartPos [Id].x > EndPoint.x) {
										MoveAngle = 360f - MoveAngle;
								}
								// Handles the wrap at 0/360 degrees. For an arrow at 350, a swipe
								// at 10 becomes 370, which falls inside 350 ± 45 and is accepted.
								// An arrow at 10 with a swipe at 350 becomes -10, which is also
								// accepted.
								if (MoveAngle < 90f && LockNote [Id].ArrowNoteAngle > 270f) {
										MoveAngle += 360f;
								} else if (MoveAngle > 270f && LockNote [Id].ArrowNoteAngle < 90f) {
										MoveAngle -= 360f;
								}

								if (MoveAngle < LockNote [Id].ArrowNoteAngle + ArrowCheckAng && MoveAngle > LockNote [Id].ArrowNoteAngle - ArrowCheckAng) {
										HitArrowNote (Id, LockNoteHitResult [Id]);
								} else {
										// A swipe in the wrong direction, or one still too short,
										// leaves the lock in place so the finger can correct it.
										// Only release turns it into Bad.
										if(isEnd){
												HitArrowNote(Id,1); //Bad
										}
								}
						} else {
								if(isEnd){
										HitArrowNote(Id,1); //Bad
								}
						}
				
				} else {
						LockNote [Id] = null;
						LockNoteHitResult [Id] = 0;
						LockStartPos [Id] = new Vector2 (0, 0);
						LockEndPos [Id] = new Vector2 (0, 0);
				}
		}
	
		/// <summary>
		/// Result codes run from 0 for Miss to 4 for the top Perfect. The effect id passed to HitFX
		/// is one less, and ComboSet receives the code unchanged. Whatever the grade, the finger's
		/// lock slot is cleared afterwards so it can take a new arrow note.
		/// </summary>
		void HitArrowNote (int Id, int Result)
		{
				Note DelNote = LockNote [Id];
				switch (Result) {
				case 0:	//Miss
						GameDate.Miss++;
						GameDate.Combo = 0;
						HitFX (-1, DelNote);
						DelNote.DelNote (0);
						StageData.ComboSet (0);
						break;
				case 1:	//Bad
						GameDate.Bad++;
						GameDate.Combo = 0;
						HitFX (0, DelNote);
						DelNote.DelNote (0);
						StageData.ComboSet (1);
						break;
				case 2:
						GameDate.Good++;
						GameDate.Combo++;						
						HitFX (1, DelNote);
						DelNote.DelNote (1);
						StageData.ComboSet (2);
						break;
				case 3:
						GameDate.Perfect++;
						GameDate.Combo++;
						HitFX (2, DelNote);
						DelNote.DelNote (2);
						StageData.ComboSet (3);
						break;
				case 4:
						GameDate.Perfect_P++;
						GameDate.Combo++;
						HitFX (3, DelNote);
						DelNote.DelNote (3);
						StageData.ComboSet (4);
						break;
				}
				LockNote [Id] = null;
				LockNoteHitResult [Id] = 0;
				LockStartPos [Id] = new Vector2 (0, 0);
				LockEndPos [Id] = new Vector2 (0, 0);
				if (GameDate.ReadyEnd > 1) {
						GameDate.CheckEndGame ();
				}
		}
	
		/// <summary>
		/// Damages the note's puzzle grid according to grade: 60 for the top Perfect, 50 for
		/// Perfect, 30 for Good and 10 for Bad. A Miss (id -1) does no damage. It then shows the
		/// effect, using the arrow pool only for arrow notes and only when arrow effect prefabs are
		/// assigned.
		/// </summary>
		void HitFX (int FXID, Note HitObj)
		{
				switch (FXID) {
				case 3:
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].HPSet (-60);
						break;
				case 2:
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].HPSet (-50);
						break;
				case 1:
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].HPSet (-30);
						break;
				case 0:
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].HPSet (-10);
						break;
				}
				if (GameDate.HitFXShow) {					
						if (HitObj.MyNoteType == NoteDate.NoteType.ArrowNote && ArrowFXPerfect != null) {
								HitFX_Arrow (FXID, HitObj);
						} else {
								HitFX_Normal (FXID, HitObj);
						}
				}
		}
	
		/// <summary>
		/// Ids below 0 choose Miss, 0 chooses Bad, 1 chooses Good, and any higher id chooses
		/// Perfect. Double notes use the double pools only when UseDoubleFX is set.
		/// </summary>
		void HitFX_Normal (int FXID, Note HitObj)
		{
				if (!HitObj.isDoubleNote || !UseDoubleFX) {
						if (FXID < 0) {
								// If the slot under the cursor is still playing, this effect is
								// dropped and the cursor is not advanced. Bursts larger than the
								// pool therefore show fewer effects rather than cutting short ones
								// already playing.
								if (!FXMissPool [FXMissID].activeSelf) {
										StartCoroutine (PlayFX (FXMissPool [FXMissID], HitObj));					
										FXMissID++;
										if (FXMissID >= FXMissPool.Length) {
												FXMissID = 0;
										}
								}
						} else if (FXID == 0) {		
								if (!FXBadPool [FXBadID].activeSelf) {
										StartCoroutine (PlayFX (FXBadPool [FXBadID], HitObj));					
										FXBadID++;
										if (FXBadID >= FXBadPool.Length) {
												FXBadID = 0;
										}
								}
						} else if (FXID == 1) {
								if (!FXGoodPool [FXGoodID].activeSelf) {
										StartCoroutine (PlayFX (FXGoodPool [FXGoodID], HitObj));					
										FXGoodID++;
										if (FXGoodID >= FXGoodPool.Length) {
												FXGoodID = 0;
										}
								}
						} else {
								if (!FXPerfectPool [FXPerfectID].activeSelf) {
										StartCoroutine (PlayFX (FXPerfectPool [FXPerfectID], HitObj));					
										FXPerfectID++;
										if (FXPerfectID >= FXPerfectPool.Length) {
												FXPerfectID = 0;
										}
								}
						}
				} else {
						if (FXID < 0) {
								if (!DoubleFXMissPool [DoubleFXMissID].activeSelf) {
										StartCoroutine (PlayFX (DoubleFXMissPool [DoubleFXMissID], HitObj));					
										DoubleFXMissID++;
										if (DoubleFXMissID >= DoubleFXMissPool.Length) {
												DoubleFXMissID = 0;
										}
								}
						} else if (FXID == 0) {		
								if (!DoubleFXBadPool [DoubleFXBadID].activeSelf) {
										StartCoroutine (PlayFX (DoubleFXBadPool [DoubleFXBadID], HitObj));					
										DoubleFXBadID++;
										if (DoubleFXBadID >= DoubleFXBadPool.Length) {
												DoubleFXBadID = 0;
										}
								}
						} else if (FXID == 1) {
								if (!DoubleFXGoodPool [DoubleFXGoodID].activeSelf) {
										StartCoroutine (PlayFX (DoubleFXGoodPool [DoubleFXGoodID], HitObj));					
										DoubleFXGoodID++;
										if (DoubleFXGoodID >= DoubleFXGoodPool.Length) {
												DoubleFXGoodID = 0;
										}
								}
						} else {
								if (!DoubleFXPerfectPool [DoubleFXPerfectID].activeSelf) {
										StartCoroutine (PlayFX (DoubleFXPerfectPool [DoubleFXPerfectID], HitObj));					
										DoubleFXPerfectID++;
										if (DoubleFXPerfectID >= DoubleFXPerfectPool.Length) {
												DoubleFXPerfectID = 0;
										}
								}
						}
				}
		}
	
		/// <summary>
		/// Same cursor and skip rules as HitFX_Normal, applied to the four-slot arrow pools.
		/// </summary>
		void HitFX_Arrow (int FXID, Note HitObj)
		{
				if (FXID < 0) {
						if (!ArrowFXMissPool [ArrowFXMissID].activeSelf) {
								StartCoroutine (PlayFX (ArrowFXMissPool [ArrowFXMissID], HitObj));					
								ArrowFXMissID++;
								if (ArrowFXMissID >= ArrowFXMissPool.Length) {
										ArrowFXMissID = 0;
								}
						}
				} else if (FXID == 0) {		
						if (!ArrowFXBadPool [ArrowFXBadID].activeSelf) {
								StartCoroutine (PlayFX (ArrowFXBadPool [ArrowFXBadID], HitObj));					
								ArrowFXBadID++;
								if (ArrowFXBadID >= ArrowFXBadPool.Length) {
										ArrowFXBadID = 0;
								}
						}
				} else if (FXID == 1) {
						if (!ArrowFXGoodPool [ArrowFXGoodID].activeSelf) {
								StartCoroutine (PlayFX (ArrowFXGoodPool [ArrowFXGoodID], HitObj));					
								ArrowFXGoodID++;
								if (ArrowFXGoodID >= ArrowFXGoodPool.Length) {
										ArrowFXGoodID = 0;
								}
						}
				} else {
						if (!ArrowFXPerfectPool [ArrowFXPerfectID].activeSelf) {
								StartCoroutine (PlayFX (ArrowFXPerfectPool [ArrowFXPerfectID], HitObj));					
								ArrowFXPerfectID++;
								if (ArrowFXPerfectID >= ArrowFXPerfectPool.Length) {
										ArrowFXPerfectID = 0;
								}
						}
				}
		}
	
		/// <summary>
		/// Handler for the drag hit event when drag prefabs exist. It applies the same grid damage
		/// as HitFX but always uses the drag effect pools.
		/// </summary>
		void HitFX_Drag (int FXID, Note HitObj)
		{
				switch (FXID) {
				case 3:
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].HPSet (-60);
						break;
				case 2:
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].HPSet (-50);
						break;
				case 1:
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].HPSet (-30);
						break;
				case 0:
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].HPSet (-10);
						break;
				}
				if (GameDate.HitFXShow) {				
						if (FXID < 0) {
								if (!DragFXMissPool [DragFXMissID].activeSelf) {
										StartCoroutine (PlayFX (DragFXMissPool [DragFXMissID], HitObj));					
										DragFXMissID++;
										if (DragFXMissID >= DragFXMissPool.Length) {
												DragFXMissID = 0;
										}
								}
						} else if (FXID == 0) {		
								if (!DragFXBadPool [DragFXBadID].activeSelf) {
										StartCoroutine (PlayFX (DragFXBadPool [DragFXBadID], HitObj));					
										DragFXBadID++;
										if (DragFXBadID >= DragFXBadPool.Length) {
												DragFXBadID = 0;
										}
								}
						} else if (FXID == 1) {
								if (!DragFXGoodPool [DragFXGoodID].activeSelf) {
										StartCoroutine (PlayFX (DragFXGoodPool [DragFXGoodID], HitObj));					
										DragFXGoodID++;
										if (DragFXGoodID >= DragFXGoodPool.Length) {
												DragFXGoodID = 0;
										}
								}
						} else {
								if (!DragFXPerfectPool [DragFXPerfectID].activeSelf) {
										StartCoroutine (PlayFX (DragFXPerfectPool [DragFXPerfectID], HitObj));					
										DragFXPerfectID++;
										if (DragFXPerfectID >= DragFXPerfectPool.Length) {
												DragFXPerfectID = 0;
										}
								}
						}
				}
		}
	
		/// <summary>
		/// Places the instance on the note and copies the note's rotation when NoteisRotation is
		/// set. After FXPlayTime seconds it resets the instance's Tool_iTweenSet so it can replay,
		/// and deactivates it, which returns the slot to its pool.
		/// </summary>
		IEnumerator PlayFX (GameObject FX, Note HitObj)
		{
				FX.transform.position = HitObj.transform.position;
				if (NoteisRotation) {
						FX.transform.rotation = HitObj.transform.rotation;
				}
				FX.SetActive (true);
				yield return new WaitForSeconds (FXPlayTime);
				FX.GetComponent<Tool_iTweenSet> ().Reset ();
				FX.SetActive (false);
		}
	
		/// <summary>
		/// Marks the note's puzzle grid Cleared once its HP has dropped to 0 or below, and Normal
		/// otherwise.
		/// </summary>
		void GridStatusSet (Note HitObj)
		{		
				if (StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].HP > 0) {
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].MyStatus = PuzzleGrid.Status.Normal;
				} else {
						StageCreationNotes.PuzzleGrids [HitObj.PuzzleX, HitObj.PuzzleY].MyStatus = PuzzleGrid.Status.Cleared;
				}
		}

		/// <summary>
		/// Applies the same HP rule as GridStatusSet to a given grid, but only after a one-second
		/// wait.
		/// </summary>
		IEnumerator PuzzleGridStatusSet (PuzzleGrid ObjGrid)
		{
				yield return new WaitForSeconds (1.0f);
				if (ObjGrid.HP > 0) {
						ObjGrid.MyStatus = PuzzleGrid.Status.Normal;
				} else {
						ObjGrid.MyStatus = PuzzleGrid.Status.Cleared;
				}
		}
	
}
