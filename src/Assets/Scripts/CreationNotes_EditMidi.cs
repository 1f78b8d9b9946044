/*
 * Keeps a chart editor's note objects in pools. Prefabs are cloned up front into per-type free
 * lists, and each note placed on the chart is taken from one of those lists, positioned from its
 * music time, parented under one of twenty track objects and recorded in EditNotePool. The editing
 * methods add, remove, retype, pair into doubles, snap to a beat grid and shift those notes. Most
 * of them read EditNotePool by neighbour, so they expect it sorted by MusicTime through
 * EditNotePoolSequence. MIDI import rebuilds the chart from StageData.MidiTracks, the export
 * methods collect notes back by track group, and a star rating is computed from note weights and
 * density.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// Awake settles OriginPosition and Start builds the pools and tracks, so the public editing
/// methods expect Start to have run. They all share EditNotePool and the per-type free lists, and a
/// note object is always either idle in a free list or placed in EditNotePool as it moves between
/// them.
/// </summary>
public class CreationNotes_EditMidi : MonoBehaviour
{

    /// <summary>
    /// 原點
    /// </summary>
    public Transform OriginPlayer;
    /// <summary>
    /// Base point for placement. In Down mode Awake overwrites its z, so a note at music time t
    /// sits at z = OriginPosition.z + t * AudioGame_DownSpeed. NoteInitial copies this value into
    /// every pooled note's StartPos.
    /// </summary>
    public Vector3 OriginPosition = new Vector3(0.0f, 0.0f, 0.0f);
    public Vector3 CreationRange = new Vector3(0.0f, 0.0f, 45.0f);

    /// <summary>
    /// Chooses the layout used by NoteInitial and HoldNoteInitial. Down places notes along z by
    /// time and sorts them into tracks. Circle places them at the origin with an angle. Radiation
    /// has no placement branch, so such notes keep their current transform and only receive their
    /// time.
    /// </summary>
    public Note.MoveType NoteMoveType = Note.MoveType.Down;

    /// <summary>
    /// Prefabs cloned into the pools. NotePoolInitial uses Notes without a null check, so it must
    /// be assigned. The other four may be empty at start-up, but InstantiateNote clones them
    /// directly when their pool runs dry, so any note type that is actually created needs its
    /// prefab set.
    /// </summary>
    public GameObject Notes;
    public GameObject DoubleNotes;
    public GameObject DragNotes;
    public GameObject ArrowNotes;
    public GameObject HoldNotes;

    /// <summary>
    /// Free lists of idle note objects, one per type. The Creation methods take index 0 and SubNote
    /// appends at the end, so each list behaves as a queue.
    /// </summary>
    private List<GameObject> NotePool = new List<GameObject>();
    private List<GameObject> DoubleNotePool = new List<GameObject>();
    private List<GameObject> DragNotePool = new List<GameObject>();
    private List<GameObject> HoldNotePool = new List<GameObject>();
    private List<GameObject> ArrowNotePool = new List<GameObject>();

    /// <summary>
    /// Root object that parents the track objects and all idle pooled notes.
    /// </summary>
    private GameObject Pool;
    /// <summary>
    /// Twenty children of Pool, built in NotePoolInitial. TracksSet maps a note's x onto one of
    /// them, and the export methods read tracks 0-10, 11-14 and 15 as three groups.
    /// </summary>
    public List<GameObject> Tracks = new List<GameObject>();
    /// <summary>
    /// Empty sentinel GameObject with no Note component. The add, type-change and MIDI paths start
    /// from it and compare against it to tell whether any case produced a note.
    /// </summary>
    private GameObject FalseNote;

    /// <summary>
    /// Notes currently placed in the chart. The pairing, grid and neighbour-check methods index it
    /// as i-1, i and i+1, so it should be sorted by MusicTime through EditNotePoolSequence after
    /// unsorted additions.
    /// </summary>
    public List<Note> EditNotePool = new List<Note>();

    #region Star
    /// <summary>
    /// Per-type weights summed by the star calculation. NoteTypeList codes map 0 to drag, 1 to
    /// normal, 2 to double, 3 to arrow and 4 to hold. CreationHoldNote also adds HoldNoteWeight to
    /// the GameDate totals whenever a hold is taken.
    /// </summary>
    private float NoteWeight = 1.0f;
    private float DoubleNoteWeight = 0.9f;
    private float DragNoteWeight = 0.50f;
    private float ArrowNoteWeight = 3.0f;
    private float HoldNoteWeight = 3.0f;

    private float MaxRange = 90.0f;
    private float vMaxRange = 90.0f;
    private float MinRange = 35.0f;
    private float MaxRange_Adj = 1.0f;
    #endregion

    #region     //Midi
    /// <summary>
    /// One list per imported MIDI track, holding the GameObjects that AddMidiNote returned, in
    /// source order. An entry is null where a type code fell outside 0 to 4.
    /// </summary>
    public List<List<GameObject>> MidiNotePools = new List<List<GameObject>>();
    #endregion
    private void OnEnable()
    {
    }
    private void OnDisable()
    {
    }

    /// <summary>
    /// Runs before Start, so OriginPosition is final by the time NotePoolInitial stamps it into
    /// each note's StartPos.
    /// </summary>
    private void Awake()
    {
        // Loads the DialogDate data only while its list is still empty, so re-entering the scene
        // does not load it again.
        if (DialogDate.ProcessDates.Count == 0)
        {
            DialogDate.LoadAllDates();
        }
        switch (NoteMoveType)
        {
            case Note.MoveType.Down:
                // Moves the origin back by the background delay converted to distance. For
                // example, BgDelay 2 and DownSpeed 10 give z = -20, so a note at music time 2
                // lands at z 0.
                OriginPosition.z = -GameDate.BgDelay * GameDate.AudioGame_DownSpeed;
                break;

            case Note.MoveType.Circle:
                break;

            case Note.MoveType.Radiation:
                break;
        }
    }

    /// <summary>
    /// Builds the hierarchy and the free lists once, from Start: 20 tracks and 1000 normal notes,
    /// plus 500 double, 500 drag, 50 arrow and 50 hold notes when those prefabs are set. After this
    /// the pools only grow, one object at a time, through InstantiateNote.
    /// </summary>
    private void NotePoolInitial()
    {
        Pool = new GameObject("Pool");

        for (int i = 0; i < 20; i++)
        {
            GameObject GO = new GameObject("Track" + i);
            GO.transform.parent = Pool.transform;
            Tracks.Add(GO);
        }


        FalseNote = new GameObject("FalseNote");

        for (int i = 0; i < 1000; i++)
        {
            NotePool.Add(GameObject.Instantiate(Notes));

            // Index i is valid because each pass appends exactly one element to a list that
            // started empty.
            NoteInitial(NotePool[i]);
        }
        if (DoubleNotes)
        {
            for (int i = 0; i < 500; i++)
            {
                DoubleNotePool.Add(GameObject.Instantiate(DoubleNotes));

                NoteInitial(DoubleNotePool[i]);
            }
        }
        if (DragNotes)
        {
            for (int i = 0; i < 500; i++)
            {
                DragNotePool.Add(GameObject.Instantiate(DragNotes));

                NoteInitial(DragNotePool[i]);
            }
        }
        if (ArrowNotes)
        {
            for (int i = 0; i < 50; i++)
            {
                ArrowNotePool.Add(GameObject.Instantiate(ArrowNotes));

                NoteInitial(ArrowNotePool[i]);
            }
        }
        if (HoldNotes)
        {
            for (int i = 0; i < 50; ++i)
            {
                HoldNotePool.Add(GameObject.Instantiate(HoldNotes));

                NoteInitial(HoldNotePool[i]);
            }
        }
    }
    /// <summary>
    /// Parks a fresh clone. It parents the clone under Pool, records the origin as its start
    /// position and disables its Note script, so the clone does nothing until a Creation method
    /// positions it.
    /// </summary>
    private void NoteInitial(GameObject iNote)
    {
        iNote.transform.parent = Pool.transform;
        iNote.GetComponent<Note>().StartPos = OriginPosition;
        iNote.GetComponent<Note>().enabled = false;
    }
    /// <summary>
    /// Grows one pool by a single clone. Callers use it only when that pool is empty, right before
    /// a Creation method takes index 0, so it never needs to return the object. A type outside the
    /// five cases adds nothing.
    /// </summary>
    private void InstantiateNote(NoteDate.NoteType iNoteType)
    {
        switch (iNoteType)
        {
            case NoteDate.NoteType.Normal:
                GameObject InstantiateNote = GameObject.Instantiate(Notes);

                NotePool.Add(InstantiateNote);

                NoteInitial(InstantiateNote);
                break;

            case NoteDate.NoteType.Double:
                InstantiateNote = GameObject.Instantiate(DoubleNotes);

                DoubleNotePool.Add(InstantiateNote);

                NoteInitial(InstantiateNote);

                break;
            case NoteDate.NoteType.DragNote:
                InstantiateNote = GameObject.Instantiate(DragNotes);

                DragNotePool.Add(InstantiateNote);

                NoteInitial(InstantiateNote);
                break;
            case NoteDate.NoteType.ArrowNote:
                InstantiateNote = GameObject.Instantiate(ArrowNotes);

                ArrowNotePool.Add(InstantiateNote);

                NoteInitial(InstantiateNote);
                break;
            case NoteDate.NoteType.HoldNote:
                InstantiateNote = GameObject.Instantiate(HoldNotes);

                HoldNotePool.Add(InstantiateNote);

                NoteInitial(InstantiateNote);
                break;
        }
    }
    // Use this for initialization
    void Start()
    {
        NotePoolInitial();
    }

    // Update is called once per frame
    void Update()
    {
    }

    #region New EditNote Function
    /// <summary>
    /// 創建一個新的Note，並順便加進EditNotePool
    /// </summary>
    /// <param name="N"></param>
    /// <returns>創建的Note</returns>
    public Note AddNote(NoteDate N)
    {
        // FalseNote stays selected when N.Type matches none of the cases. The method then returns
        // null without touching EditNotePool.
        GameObject NewNote = FalseNote;
        switch (N.Type)
        {
            case NoteDate.NoteType.Normal:
                if (NotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.Normal);
                }
                NewNote = CreationNote(N.Pos.x, N.MusicTime);
                break;

            case NoteDate.NoteType.Double:
                if (DoubleNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.Double);
                }
                NewNote = CreationDoubleNote(N.Pos.x, N.MusicTime);
                break;

            case NoteDate.NoteType.DragNote:
                if (DragNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.DragNote);
                }
                NewNote = CreationDragNote(N.Pos.x, N.MusicTime);
                break;
            case NoteDate.NoteType.ArrowNote:
                if (ArrowNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.ArrowNote);
                }
                // In Circle mode the arrow angle is mirrored about 90 degrees, so NoteValue 30
                // becomes 60. The type-change methods apply the same flip to the stored Angle.
                if (NoteMoveType == Note.MoveType.Circle)
                {
                    NewNote = CreationArrowNote(N.Pos.x, 90.0f - N.NoteValue, N.MusicTime);
                }
                else
                {
                    NewNote = CreationArrowNote(N.Pos.x, N.NoteValue, N.MusicTime);
                }
                break;

            case NoteDate.NoteType.HoldNote:
                if (HoldNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.HoldNote);
                }
                NewNote = CreationHoldNote(N.Pos.x, N.NoteValue, N.MusicTime);
                break;
        }

        // Comparing with the sentinel detects the unmatched-type case. Every matched case first
        // refills an empty pool, so it always yields a real pooled object.
        if (!NewNote.Equals(FalseNote))
        {
            Note ThisNote = NewNote.GetComponent<Note>();
            ThisNote.ID = N.ID;
            // SEID and SETime are cleared and refilled from N, so the reused pooled note carries
            // only N's sound entries.
            ThisNote.SEID.Clear();
            ThisNote.SEID.AddRange(N.SEID);
            ThisNote.SETime.Clear();
            ThisNote.SETime.AddRange(N.SETime);

            // Appended at the end without sorting. Callers that depend on neighbour order must
            // call EditNotePoolSequence afterwards.
            EditNotePool.Add(ThisNote);
            return ThisNote;
        }
        return null;
    }
    /// <summary>
    /// Variant taking raw values. Arrows use NoteValue as given, with no Circle flip, and ID and
    /// the sound lists keep whatever the pooled object already held. Passing Sequence as true
    /// re-sorts EditNotePool at once, which costs a full quadratic pass for every note added.
    /// </summary>
    public Note AddNote(NoteDate.NoteType iNoteType, float Pos, float NoteValue, float MusicTime, bool Sequence)
    {
        GameObject NewNote = FalseNote;
        switch (iNoteType)
        {
            case NoteDate.NoteType.Normal:
                if (NotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.Normal);
                }
                NewNote = CreationNote(Pos, MusicTime);
                break;

            case NoteDate.NoteType.Double:
                if (DoubleNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.Double);
                }
                NewNote = CreationDoubleNote(Pos, MusicTime);
                break;

            case NoteDate.NoteType.DragNote:
                if (DragNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.DragNote);
                }
                NewNote = CreationDragNote(Pos, MusicTime);
                break;
            case NoteDate.NoteType.ArrowNote:
                if (ArrowNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.ArrowNote);
                }
                NewNote = CreationArrowNote(Pos, NoteValue, MusicTime);
                break;

            case NoteDate.NoteType.HoldNote:
                if (HoldNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.HoldNote);
                }
                NewNote = CreationHoldNote(Pos, NoteValue, MusicTime);
                break;
        }

        if(!NewNote.Equals(FalseNote))
        {
            Note ThisNote = NewNote.GetComponent<Note>();
            EditNotePool.Add(ThisNote);

            if(Sequence )
            {
                EditNotePoolSequence();
            }
            return ThisNote;
        }

        // Reached only when iNoteType matched no case, because each case refills an empty pool
        // before taking from it.
        Debug.Log("NOTE不足");
        return null;
    }
    /// <summary>
    /// The counter never advances. Each pass removes EditNotePool[0] through SubNote, so Count
    /// drops by one until the loop condition fails at zero.
    /// </summary>
    public void RemoveALLNote()
    {
        for (int i = 0; i < EditNotePool.Count; )
        {
            SubNote(EditNotePool[0]);
        }
    }
    /// <summary>
    /// 刪除Note，
    /// </summary>
    /// <param name="DelNote"></param>
    public void SubNote(Note DelNote)
    {
        // Null is ignored. The object is queued back on the free list that matches its MyNoteType
        // and then dropped from EditNotePool. It is deactivated only if it was actually found
        // there.
        if (DelNote != null)
        {
            switch (DelNote.MyNoteType)
            {
                case NoteDate.NoteType.Normal:
                    NotePool.Add(DelNote.gameObject);
                    break;

                case NoteDate.NoteType.Double:
                    DoubleNotePool.Add(DelNote.gameObject);
                    break;

                case NoteDate.NoteType.DragNote:
                    DragNotePool.Add(DelNote.gameObject);
                    break;
                case NoteDate.NoteType.ArrowNote:
                    ArrowNotePool.Add(DelNote.gameObject);
                    break;
                case NoteDate.NoteType.HoldNote:
                    HoldNotePool.Add(DelNote.gameObject);
                    break;
            }

            if (EditNotePool.Remove(DelNote))
            {
                DelNote.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 找Note
    /// </summary>
    /// <param name="vNoteDate"></param>
    /// <returns>NULL 沒找到</returns>
    private Note SearchNote(NoteDate vNoteDate)
    {
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            // A candidate must match the time exactly and the whole position, using Unity's
            // Vector3 equality, which tolerates only tiny differences.
            if (vNoteDate.MusicTime == EditNotePool[i].MusicTime && vNoteDate.Pos == EditNotePool[i].transform.position)
            {
                switch (vNoteDate.Type)
                {
                    // Arrow, drag and hold must also match by type. Normal and double count as the
                    // same note, so a search still finds a note after pairing has retyped it.
                    default:
                        if (vNoteDate.Type == EditNotePool[i].MyNoteType)
                        {
                            return EditNotePool[i];
                        }
                        break;

                    case NoteDate.NoteType.Normal:
                    case NoteDate.NoteType.Double:
                        if (EditNotePool[i].MyNoteType == NoteDate.NoteType.Double || EditNotePool[i].MyNoteType == NoteDate.NoteType.Normal)
                        {
                            return EditNotePool[i];
                        }
                        break;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 重新把Editt的池子，做時間排序
    /// </summary>
    public void EditNotePoolSequence()
    {
        // Exchange sort by ascending MusicTime. Each outer pass settles index i by swapping in any
        // later note that is earlier. It is quadratic and does not keep the relative order of
        // notes with equal times.
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            for (int j = i + 1; j < EditNotePool.Count; j++)
            {
                if (EditNotePool[j].MusicTime < EditNotePool[i].MusicTime)
                {
                    Note TempNote = EditNotePool[i];
                    EditNotePool[i] = EditNotePool[j];
                    EditNotePool[j] = TempNote;
                }
            }
        }
    }

    /// <summary>
    /// 用來偵測重曡的Note，並設定成Double或Normal
    /// </summary>
    public void EditNotePoolDoubleNoteSet()
    {
        // DateBase Note EditNotePool
        for (int i = 0; i < EditNotePool.Count - 1; i++)
        {
            // Expects EditNotePool to be sorted. Arrow, drag and hold notes are skipped but still
            // take a slot, so two normal notes with one of those between them are never paired.
            switch (EditNotePool[i].MyNoteType)
            {
                //DateBase Note EditNotePool == Double or Normal
                case NoteDate.NoteType.Double:
                case NoteDate.NoteType.Normal:
                    bool DoubleOrNot = false;
                    if (EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Normal || EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Double)
                    {
                        // Tolerance here is 0.01 s, half of the 0.02 s used by the single-note
                        // checks below. For example, 5.000 and 5.008 pair, and the later note is
                        // snapped to 5.000 with its z recomputed.
                        if (Mathf.Abs(EditNotePool[i + 1].MusicTime - EditNotePool[i].MusicTime) <= 0.01f)
                        {
                            DoubleOrNot = true;

                            if (EditNotePool[i + 1].MusicTime != EditNotePool[i].MusicTime)
                            {
                                EditNotePool[i + 1].MusicTime = EditNotePool[i].MusicTime;
                                EditNotePool[i + 1].transform.position = new Vector3(EditNotePool[i + 1].transform.position.x, EditNotePool[i + 1].transform.position.y, EditNotePool[i + 1].MusicTime * GameDate.AudioGame_DownSpeed);
                            }

                            if (EditNotePool[i].MyNoteType != NoteDate.NoteType.Double)
                            {
                                EditNotePool_TypeChange(i, NoteDate.NoteType.Double);
                            }

                            if (EditNotePool[i + 1].MyNoteType != NoteDate.NoteType.Double)
                            {
                                EditNotePool_TypeChange(i + 1, NoteDate.NoteType.Double);
                            }
                            // Skips the partner so it is not tested again against the following
                            // note. A pair always covers exactly two notes.
                            i++;
                        }
                    }

                    //DateBase DoubleNoteCheck == False
                    if (!DoubleOrNot)
                    {
                        // A double with no partner reverts to normal. The loop stops before the
                        // last index, so the final note is only ever examined as the partner of
                        // the note before it.
                        if (EditNotePool[i].MyNoteType == NoteDate.NoteType.Double)
                        {
                            EditNotePool_TypeChange(i, NoteDate.NoteType.Normal);
                        }
                    }

                    break;
            }
        }
    }
    /// <summary>
    /// Re-checks one note after an edit, using a 0.02 s tolerance against both neighbours. Note i
    /// is snapped to the next note's time first and then to the previous note's, so the previous
    /// note wins when both are close. Each close neighbour becomes a double. Returns the
    /// replacement when note i itself changed type and null otherwise. Callers should use the
    /// return value, because EditNotePool[i] may now hold a different object.
    /// </summary>
    public Note EditNotePoolDoubleNoteCheck(int i)
    {
        Note N = null;
        switch (EditNotePool[i].MyNoteType)
        {
            //DateBase Note EditNotePool == Double or Normal
            case NoteDate.NoteType.Double:
            case NoteDate.NoteType.Normal:
                bool DoubleOrNot = false;

                // Bounds guard, since the last note has no next neighbour.
                if (i < EditNotePool.Count - 1)
                {
                    if (EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Normal || EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Double)
                    {
                        if (Mathf.Abs(EditNotePool[i + 1].MusicTime - EditNotePool[i].MusicTime) <= 0.02f)
                        {
                            DoubleOrNot = true;

                            if (EditNotePool[i + 1].MusicTime != EditNotePool[i].MusicTime)
                            {
                                EditNotePool[i].MusicTime = EditNotePool[i + 1].MusicTime;
                                EditNotePool[i].transform.position = new Vector3(EditNotePool[i].transform.position.x, EditNotePool[i].transform.position.y, EditNotePool[i].MusicTime * GameDate.AudioGame_DownSpeed);
                            }
                            if (EditNotePool[i + 1].MyNoteType != NoteDate.NoteType.Double)
                            {
                                EditNotePool_TypeChange(i + 1, NoteDate.NoteType.Double);
                            }
                        }
                    }
                }
                // Bounds guard, since the first note has no previous neighbour.
                if (i > 0)
                {
                    if (EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.Normal || EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.Double)
                    {

                        if (Mathf.Abs(EditNotePool[i].MusicTime - EditNotePool[i - 1].MusicTime) <= 0.02f)
                        {
                            DoubleOrNot = true;

                            if (EditNotePool[i].MusicTime != EditNotePool[i - 1].MusicTime)
                            {
                                EditNotePool[i].MusicTime = EditNotePool[i - 1].MusicTime;
                                EditNotePool[i].transform.position = new Vector3(EditNotePool[i].transform.position.x, EditNotePool[i].transform.position.y, EditNotePool[i].MusicTime * GameDate.AudioGame_DownSpeed);
                            }

                            if (EditNotePool[i - 1].MyNoteType != NoteDate.NoteType.Double)
                            {
                                EditNotePool_TypeChange(i - 1, NoteDate.NoteType.Double);
                            }
                        }
                    }
                }

                //DateBase DoubleNoteCheck == False
                if (!DoubleOrNot)
                {
                    if (EditNotePool[i].MyNoteType == NoteDate.NoteType.Double)
                    {
                        N = EditNotePool_TypeChange(i, NoteDate.NoteType.Normal);
                    }
                }
                else
                {
                    if (EditNotePool[i].MyNoteType != NoteDate.NoteType.Double)
                    {
                        N = EditNotePool_TypeChange(i, NoteDate.NoteType.Double);
                    }

                }
                break;
        }
        return N;
    }
    /// <summary>
    /// Only demotes. A double with no normal or double neighbour within 0.02 s becomes normal. It
    /// never snaps times or promotes a note, and other types pass through unchanged.
    /// </summary>
    public void EditNotePool_isDoubleNote(int i)
    {
        NoteDate.NoteType ChangeType = EditNotePool[i].MyNoteType;
        switch (ChangeType)
        {
            case NoteDate.NoteType.Double:
                bool Change = false;
                if (i < EditNotePool.Count - 1)
                {
                    if (EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Normal || EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Double)
                    {
                        if (Mathf.Abs(EditNotePool[i + 1].MusicTime - EditNotePool[i].MusicTime) <= 0.02f)
                        {
                            Change = true;
                        }
                    }
                }
                if (i > 0)
                {
                    if (EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.Normal || EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.Double)
                    {
                        if (Mathf.Abs(EditNotePool[i].MusicTime - EditNotePool[i - 1].MusicTime) <= 0.02f)
                        {
                            Change = true;
                        }
                    }
                }
                if (!Change)
                {
                    EditNotePool_TypeChange(i, NoteDate.NoteType.Normal);
                }
                break;
                
        }
    }

    /// <summary>
    /// Replaces the note at index id with a pooled note of ToType at the same x and MusicTime. The
    /// slot is kept, so the sort order does not change. Returns null for an index out of range or
    /// when the note already has that type.
    /// </summary>
    public Note EditNotePool_TypeChange(int id, NoteDate.NoteType ToType)
    {
        if (id >= 0 && id < EditNotePool.Count)
        {
            Note ChangeNote = EditNotePool[id];

            if (ChangeNote.MyNoteType == ToType)
            {
                return null;
            }

            GameObject NewNote = FalseNote;
            switch (ToType)
            {
                case NoteDate.NoteType.Normal:
                    if (NotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Normal);
                    }
                    NewNote = CreationNote(ChangeNote.transform.position.x, ChangeNote.MusicTime);
                    break;

                case NoteDate.NoteType.Double:
                    if (DoubleNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Double);
                    }
                    NewNote = CreationDoubleNote(ChangeNote.transform.position.x, ChangeNote.MusicTime);

                    break;

                case NoteDate.NoteType.DragNote:
                    if (DragNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.DragNote);
                    }
                    NewNote = CreationDragNote(ChangeNote.transform.position.x, ChangeNote.MusicTime);
                    break;

                case NoteDate.NoteType.ArrowNote:
                    if (ArrowNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.ArrowNote);
                    }
                    // Circle mode mirrors the old note's Angle. The other modes point the new
                    // arrow at a fixed 90.
                    if (NoteMoveType == Note.MoveType.Circle)
                    {
                        NewNote = CreationArrowNote(ChangeNote.transform.position.x, 90.0f - ChangeNote.Angle, ChangeNote.MusicTime);
                    }
                    else
                    {
                        NewNote = CreationArrowNote(ChangeNote.transform.position.x, 90.0f, ChangeNote.MusicTime);
                    }
                    break;

                case NoteDate.NoteType.HoldNote:
                    if (HoldNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.HoldNote);
                    }
                    // A hold made by conversion gets a default length of 0.30.
                    NewNote = CreationHoldNote(ChangeNote.transform.position.x, 0.30f, ChangeNote.MusicTime);
                    break;
            }

            if (!NewNote.Equals(FalseNote))
            {
                // The old object is hidden before its slot is overwritten. ID, SEID and SETime are
                // assigned from it directly, rather than cleared and refilled as AddNote(NoteDate)
                // does.
                ChangeNote.gameObject.SetActive(false);
                Note ThisNote = NewNote.GetComponent<Note>();
                ThisNote.ID = ChangeNote.ID;
                ThisNote.SEID = ChangeNote.SEID;
                ThisNote.SETime = ChangeNote.SETime;
                NewNote.SetActive(true);
                EditNotePool[id] = ThisNote;
                return EditNotePool[id];
            }
            else
            {
                Debug.Log("NOTE不足");
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Same conversion, found by reference. IndexOf gives -1 for a note that is not in
    /// EditNotePool, which fails the range test and returns null.
    /// </summary>
    public Note EditNotePool_TypeChange(Note LNote, NoteDate.NoteType ToType)
    {
        int id = EditNotePool.IndexOf(LNote);
        if (id >= 0 && id < EditNotePool.Count)
        {
            Note ChangeNote = EditNotePool[id];

            if (ChangeNote.MyNoteType == ToType)
            {
                return null;
            }

            GameObject NewNote = FalseNote;
            switch (ToType)
            {
                case NoteDate.NoteType.Normal:
                    if (NotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Normal);
                    }
                    NewNote = CreationNote(ChangeNote.transform.position.x, ChangeNote.MusicTime);
                    break;

                case NoteDate.NoteType.Double:
                    if (DoubleNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Double);
                    }
                    NewNote = CreationDoubleNote(ChangeNote.transform.position.x, ChangeNote.MusicTime);

                    break;

                case NoteDate.NoteType.DragNote:
                    if (DragNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.DragNote);
                    }
                    NewNote = CreationDragNote(ChangeNote.transform.position.x, ChangeNote.MusicTime);
                    break;

                case NoteDate.NoteType.ArrowNote:
                    if (ArrowNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.ArrowNote);
                    }
                    if (NoteMoveType == Note.MoveType.Circle)
                    {
                        NewNote = CreationArrowNote(ChangeNote.transform.position.x, 90.0f - ChangeNote.Angle, ChangeNote.MusicTime);
                    }
                    else
                    {
                        NewNote = CreationArrowNote(ChangeNote.transform.position.x, 90.0f, ChangeNote.MusicTime);
                    }
                    break;

                case NoteDate.NoteType.HoldNote:
                    if (HoldNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.HoldNote);
                    }
                    NewNote = CreationHoldNote(ChangeNote.transform.position.x, 0.30f, ChangeNote.MusicTime);
                    break;
            }

            if (!NewNote.Equals(FalseNote))
            {
                ChangeNote.gameObject.SetActive(false);
                Note ThisNote = NewNote.GetComponent<Note>();
                ThisNote.ID = ChangeNote.ID;
                ThisNote.SEID = ChangeNote.SEID;
                ThisNote.SETime = ChangeNote.SETime;
                NewNote.SetActive(true);
                EditNotePool[id] = ThisNote;
                return EditNotePool[id];
            }
            else
            {
                Debug.Log("NOTE不足");
            }
            return null;
        }
        return null;
    }
    #endregion

    /// <summary>
    /// 用來對齊音符的排列
    /// </summary>
    /// <param name="MusicLength"></param>
    /// <param name="GridOffset"></param>
    /// <param name="BPMCheckBeat"></param>
    public void EditNotePool_BPMCheck(float MusicLength, float GridOffset, int BPMCheckBeat)
    {
        // Grid spacing in seconds for BPMCheckBeat subdivisions of a beat. For example, BPM 120
        // and 4 give 60 / 120 / 4 = 0.125 s.
        float GridTime = 60 / GameDate.BPM / BPMCheckBeat;
        float GridRemainder;
        float TempF;
        // Walks the pool in order, so it expects EditNotePool sorted. Every note gets its z
        // recomputed at the end of its pass, whether or not its time changed.
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            bool DoubleCheck = false;
            // Remembers a same-time normal or double pair before note i moves, so the partner can
            // be set to the snapped time below and stay paired.
            if (i < EditNotePool.Count - 1 && EditNotePool[i].MusicTime == EditNotePool[i + 1].MusicTime)
            {
                if (EditNotePool[i].MyNoteType == NoteDate.NoteType.Normal || EditNotePool[i].MyNoteType == NoteDate.NoteType.Double)
                {
                    DoubleCheck = true;
                }
            }
            // Consecutive drag notes are chained: each is placed exactly one grid step after the
            // previous note, whatever its own time. With step 0.125, drags at 1.00, 1.11 and 1.30
            // become 1.00, 1.125 and 1.25.
            if (i > 0 && EditNotePool[i].MyNoteType == NoteDate.NoteType.DragNote && EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.DragNote)
            {
                EditNotePool[i].MusicTime = EditNotePool[i - 1].MusicTime + GridTime;
            }
            else
            {
                // A note already sharing the previous note's time is left alone, because it was
                // moved with its partner during the previous pass.
                if (i > 0 && EditNotePool[i].MusicTime == EditNotePool[i - 1].MusicTime)
                {
                    //Skip
                }
                else
                {
                    TempF = EditNotePool[i].MusicTime - GridOffset;
                    // Remainder of the time past GridOffset within one step. Time 1.30 leaves
                    // 0.05, at most half of 0.125, so the note moves down to 1.25. Time 1.32
                    // leaves 0.07 and moves up by 0.055 to 1.375. C# % keeps the sign of TempF, so
                    // a note before GridOffset gets a negative remainder, takes the first branch
                    // and moves later.
                    GridRemainder = TempF % GridTime;
                    if (GridRemainder != 0)
                    {
                        if (GridRemainder <= GridTime / 2)
                        {
                            // Rounding down is skipped when it would give a negative time, which
                            // leaves the note off the grid.
                            if ((EditNotePool[i].MusicTime - GridRemainder) >= 0)
                            {
                                EditNotePool[i].MusicTime = EditNotePool[i].MusicTime - GridRemainder;
                            }
                        }
                        else
                        {
                            // Rounding up is skipped when it would pass MusicLength, which leaves
                            // the note off the grid.
                            if ((EditNotePool[i].MusicTime + (GridTime - GridRemainder)) <= MusicLength)
                            {
                                EditNotePool[i].MusicTime = EditNotePool[i].MusicTime + (GridTime - GridRemainder);
                            }
                        }
                    }
                }
            }
            if (DoubleCheck)
            {
                // The partner follows the snapped time. Its own pass then takes the same-time
                // skip.
                EditNotePool[i + 1].MusicTime = EditNotePool[i].MusicTime;
            }
            EditNotePool[i].transform.position = OriginPosition + new Vector3(EditNotePool[i].transform.position.x, 0, EditNotePool[i].MusicTime * GameDate.AudioGame_DownSpeed);
        }
    }
    /// <summary>
    /// Single-note version of the grid snap. The rounding is the same, but there is no drag
    /// chaining, no pair handling and no MusicLength limit when rounding up. The position is
    /// rewritten only when the remainder is nonzero.
    /// </summary>
    public void Note_BPMCheck(Note Target, float MusicLength, float GridOffset, int BPMCheckBeat)
    {
        float GridTime = 60 / GameDate.BPM / BPMCheckBeat;
        float GridRemainder;
        float TempF;

        TempF = Target.MusicTime - GridOffset;
        GridRemainder = TempF % GridTime;
        if (GridRemainder != 0)
        {
            if (GridRemainder <= GridTime / 2)
            {
                if ((Target.MusicTime - GridRemainder) >= 0)
                {
                    Target.MusicTime = Target.MusicTime - GridRemainder;
                }
            }
            else
            {
                Target.MusicTime = Target.MusicTime + (GridTime - GridRemainder);
            }
            Target.transform.position = OriginPosition + new Vector3(Target.transform.position.x, 0, Target.MusicTime * GameDate.AudioGame_DownSpeed);
        }
    }

    /// <summary>
    /// Shifts every note's time by Offset seconds and moves it along z to match. Times are not
    /// clamped, so a negative Offset can push early notes below zero.
    /// </summary>
    public void PatternOffset(float Offset)
    {
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            EditNotePool[i].MusicTime += Offset;
            EditNotePool[i].transform.position = OriginPosition + new Vector3(EditNotePool[i].transform.position.x, 0, EditNotePool[i].MusicTime * GameDate.AudioGame_DownSpeed);
        }
    }

    #region Star 計算星等
    /// <summary>
    /// 計算每段時間的音符密度
    /// </summary>
    /// <returns>每兩秒一段的密度值</returns>
    private List<float> NoteDensityCal(List<float> NoteList, List<int> NoteTypeList)
    {
        // Splits the chart into 2-second windows and returns each window's summed note weight
        // divided by 2, that is, weight per second. NoteList must be sorted ascending and aligned
        // index by index with NoteTypeList. Its last entry is taken as the song length, so an
        // empty list throws when indexed.
        List<float> NoteDensity = new List<float>();
        float FinalMusicLength = NoteList[NoteList.Count - 1];
        NoteDensity.Clear();
        int Compare = 2;
        int StartCount = 0;
        int TempInt;
        // The window count is every integer i below length / 2 - 1. A last note at 10 s gives
        // windows ending at 2, 4, 6 and 8 s, so notes after the last full window are not counted.
        for (int i = 0; i < FinalMusicLength / Compare - 1; i++)
        {
            NoteDensity.Add(0);
            TempInt = StartCount;
            // Scanning resumes at StartCount, the first note not yet counted, so each note is
            // added to at most one window.
            for (int j = TempInt; j < NoteList.Count; j++)
            {
                if (NoteList[j] <= ((i + 1) * Compare))
                {
                    switch (NoteTypeList[j])
                    {
                        case 0:
                            NoteDensity[i] = NoteDensity[i] + DragNoteWeight;
                            break;

                        case 1:
                            NoteDensity[i] = NoteDensity[i] + NoteWeight;
                            break;

                        case 2:
                            NoteDensity[i] = NoteDensity[i] + DoubleNoteWeight;
                            break;

                        case 3:
                            NoteDensity[i] = NoteDensity[i] + ArrowNoteWeight;
                            break;

                        case 4:
                            NoteDensity[i] = NoteDensity[i] + HoldNoteWeight;
                            break;
                    }
                    StartCount++;
                }
                else
                {
                    // The first note beyond the window closes it. The division by Compare happens
                    // here, or in the check below when the list runs out.
                    NoteDensity[i] = NoteDensity[i] / Compare;
                    break;
                }
                if (j == NoteList.Count - 1)
                {
                    NoteDensity[i] = NoteDensity[i] / Compare;
                }
            }
        }
        return NoteDensity;
    }
    /// <summary>
    /// Rates the chart in GameDate.NoteList and NoteTypeList and stores the running total and the
    /// result back into GameDate. The base value is total weight per second of song, so 120 normal
    /// notes ending at 100 s give 1.2.
    /// </summary>
    public float StarValueCal()
    {
        List<float> NoteDensity = NoteDensityCal(GameDate.NoteList, GameDate.NoteTypeList);
        float FinalMusicLength = GameDate.NoteList[GameDate.NoteList.Count - 1];
        // Reset first, because CreationHoldNote also adds to NoteTotalPower.
        GameDate.NoteTotalPower = 0;
        for (int i = 0; i < GameDate.NoteTypeList.Count; i++)
        {
            switch (GameDate.NoteTypeList[i])
            {
                case 0:
                    GameDate.NoteTotalPower = GameDate.NoteTotalPower + DragNoteWeight;
                    break;

                case 1:
                    GameDate.NoteTotalPower = GameDate.NoteTotalPower + NoteWeight;
                    break;

                case 2:
                    GameDate.NoteTotalPower = GameDate.NoteTotalPower + DoubleNoteWeight;
                    break;

                case 3:
                    GameDate.NoteTotalPower = GameDate.NoteTotalPower + ArrowNoteWeight;
                    break;

                case 4:
                    GameDate.NoteTotalPower = GameDate.NoteTotalPower + HoldNoteWeight;
                    break;
            }
        }
        GameDate.StarValue = GameDate.NoteTotalPower / FinalMusicLength;

        #region     高頻值計算
        float HighNoteDensity = 0;
        // Sorted ascending so the densest 30 percent of windows can be read from the end. With 11
        // windows the loop takes indices 10, 9 and 8, stopping because it requires i > 7. With
        // fewer than two windows the loop body never runs and HighData stays 0.
        NoteDensity.Sort();
        int HighData = 0;
        for (int i = NoteDensity.Count - 1; i > (NoteDensity.Count - 1) * 0.7f; i--)
        {
            HighData++;
            HighNoteDensity = HighNoteDensity + NoteDensity[i];
        }
        HighNoteDensity = HighNoteDensity / HighData;
        float HighStar = HighNoteDensity - GameDate.StarValue;
        // Only the part of the peak average more than 1.2 above the base value counts, capped at
        // one star. For example, a peak of 3.0 against a base of 1.2 adds 0.6.
        HighStar = Mathf.Clamp(HighStar - 1.2f, 0.0f, 1.0f);

        if (FinalMusicLength < 70)
        {
            // Peaks count half as much in songs shorter than 70 s.
            HighStar = HighStar / 2;
        }
        GameDate.StarValue = GameDate.StarValue + HighStar;
        #endregion

        #region     低頻值計算
        float LowStar = 0.0f;
        if (FinalMusicLength < 120)
        {
            // Short songs lose up to 1.5 stars, computed as (1 - L / 120) * 2. A 90 s song loses
            // 0.5, a 60 s song loses 1.0, and a 30 s song reaches the 1.5 cap.
            LowStar = 1 - (FinalMusicLength / 120);
            LowStar = Mathf.Clamp(LowStar * 2, 0, 1.5f);
            GameDate.StarValue -= LowStar;
        }
        #endregion
        #region     超長歌曲
        if (FinalMusicLength > 180)
        {
            // Songs longer than 180 s gain one star per extra minute, capped at one. A 210 s song
            // gains 0.5.
            LowStar = (FinalMusicLength - 180) / 60;
            LowStar = Mathf.Clamp(LowStar, 0, 1.0f);
            GameDate.StarValue += LowStar;
        }
        #endregion

        // The result is held between 0.5 and 20 stars.
        GameDate.StarValue = Mathf.Clamp(GameDate.StarValue, 0.5f, 20.0f);
        Debug.Log("StarValue:" + GameDate.StarValue);
        return GameDate.StarValue;
    }
    /// <summary>
    /// Same formula on lists the caller supplies, using locals only, so GameDate is left unchanged.
    /// NoteList must be sorted and non-empty, and aligned index by index with NoteTypeList.
    /// </summary>
    public float StarValueCal(List<float> NoteList, List<int> NoteTypeList)
    {
        List<float> NoteDensity = NoteDensityCal(NoteList, NoteTypeList);
        float FinalMusicLength = NoteList[NoteList.Count - 1];
        float NoteTotalPow = 0;
        float StarValue = 0;
        for (int i = 0; i < NoteTypeList.Count; i++)
        {
            switch (NoteTypeList[i])
            {
                case 0:
                    NoteTotalPow = NoteTotalPow + DragNoteWeight;
                    break;

                case 1:
                    NoteTotalPow = NoteTotalPow + NoteWeight;
                    break;

                case 2:
                    NoteTotalPow = NoteTotalPow + DoubleNoteWeight;
                    break;

                case 3:
                    NoteTotalPow = NoteTotalPow + ArrowNoteWeight;
                    break;

                case 4:
                    NoteTotalPow = NoteTotalPow + HoldNoteWeight;
                    break;
            }
        }
        StarValue = NoteTotalPow / FinalMusicLength;

        #region     高頻值計算
        float HighNoteDensity = 0;
        NoteDensity.Sort();
        int HighData = 0;
        for (int i = NoteDensity.Count - 1; i > (NoteDensity.Count - 1) * 0.7f; i--)
        {
            HighData++;
            HighNoteDensity = HighNoteDensity + NoteDensity[i];
        }
        HighNoteDensity = HighNoteDensity / HighData;
        float HighStar = HighNoteDensity - StarValue;
        HighStar = Mathf.Clamp(HighStar - 1.2f, 0.0f, 1.0f);

        if (FinalMusicLength < 70)
        {
            HighStar = HighStar / 2;
        }
        StarValue = StarValue + HighStar;
        #endregion

        #region     低頻值計算
        float LowStar = 0.0f;
        if (FinalMusicLength < 120)
        {
            LowStar = 1 - (FinalMusicLength / 120);
            LowStar = Mathf.Clamp(LowStar * 2, 0, 1.5f);
            StarValue -= LowStar;
        }
        #endregion
        #region     超長歌曲
        if (FinalMusicLength > 180)
        {
            LowStar = (FinalMusicLength - 180) / 60;
            LowStar = Mathf.Clamp(LowStar, 0, 1.0f);
            StarValue += LowStar;
        }
        #endregion

        StarValue = Mathf.Clamp(StarValue, 0.5f, 20.0f);
        Debug.Log("StarValue:" + StarValue);
        return StarValue;
    }
    #endregion


    /// <summary>
    /// Places a note taken from a pool according to NoteMoveType, then passes it MusicTime through
    /// RestNote.
    /// </summary>
    private void NoteInitial(Note NewNote, float Pos_x, int Count, float MusicTime)
    {
        switch (NoteMoveType)
        {
            case Note.MoveType.Circle:
                NewNote.transform.position = OriginPosition;
                // Circle notes start at the origin, facing the player's current yaw plus the
                // rotation speed. One subtraction wraps values above 360, so 350 + 20 = 370
                // becomes 10.
                NewNote.Angle = OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed;
                if (NewNote.Angle > 360.0f)
                {
                    NewNote.Angle = NewNote.Angle - 360.0f;
                }
                NewNote.CircleMode_Pos = Pos_x;
                break;

            case Note.MoveType.Down:
                // Down notes sit at a z proportional to time and are reparented to the track that
                // matches their x, which the export methods read later.
                NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, MusicTime * GameDate.AudioGame_DownSpeed);
                TracksSet(NewNote.gameObject);
                break;
        }

        NewNote.RestNote(MusicTime);
    }

    /// <summary>
    /// Takes the head of the normal free list, activates it and removes it from the list. The list
    /// must not be empty: every caller ensures this by calling InstantiateNote first, and indexing
    /// 0 on an empty list throws.
    /// </summary>
    private GameObject CreationNote(float Pos_x, float MusicTime)
    {
        GameObject NewNote = FalseNote;
        {
            NewNote = NotePool[0];
            NewNote.SetActive(true);
            NotePool.RemoveAt(0);

            NoteInitial(NewNote.GetComponent<Note>(), Pos_x, 1, MusicTime);
        }
        return NewNote;
    }
    /// <summary>
    /// Same take-from-head pattern as CreationNote, for the double free list.
    /// </summary>
    private GameObject CreationDoubleNote(float Pos_x, float MusicTime)
    {
        GameObject NewNote = FalseNote;
        {
            NewNote = DoubleNotePool[0];
            NewNote.SetActive(true);
            DoubleNotePool.RemoveAt(0);

            NoteInitial(NewNote.GetComponent<Note>(), Pos_x, 2, MusicTime);
        }
        return NewNote;
    }
    private GameObject CreationDragNote(float Pos_x, float MusicTime)
    {
        GameObject NewNote = FalseNote;
        {
            NewNote = DragNotePool[0];
            NewNote.SetActive(true);
            DragNotePool.RemoveAt(0);

            NoteInitial(NewNote.GetComponent<Note>(), Pos_x, 0, MusicTime);
        }
        return NewNote;
    }

    /// <summary>
    /// Arrow version of the same pattern. It also sets the arrow angle after placement, so the
    /// angle is applied to the already positioned note.
    /// </summary>
    private GameObject CreationArrowNote(float Pos_x, float ArrowAngle, float MusicTime)
    {
        GameObject NewNote = FalseNote;
        {
            NewNote = ArrowNotePool[0];
            NewNote.SetActive(true);
            ArrowNotePool.RemoveAt(0);

            NoteInitial(NewNote.GetComponent<Note>(), Pos_x, 1, MusicTime);
            NewNote.GetComponent<Note>().ArrowAngleSet(ArrowAngle);
            if (NewNote == FalseNote)
            {
                Debug.Log("游標不足");
            }
        }
        return NewNote;
    }

    /// <summary>
    /// Hold version of the same pattern. It adds HoldNoteWeight to GameDate.NoteTotalPower and
    /// NotePowerList for every hold taken, including holds created by MIDI import and by type
    /// changes.
    /// </summary>
    private GameObject CreationHoldNote(float Pos_x, float HoldTime, float MusicTime)
    {
        GameObject NewNote = FalseNote;
        {
            NewNote = HoldNotePool[0];
            NewNote.SetActive(true);
            HoldNotePool.RemoveAt(0);

            HoldNoteInitial(NewNote.GetComponent<Note>(), Pos_x, 2, HoldTime, MusicTime);
            GameDate.NoteTotalPower = GameDate.NoteTotalPower + HoldNoteWeight;
            GameDate.NotePowerList.Add(HoldNoteWeight);
        }
        return NewNote;
    }
    /// <summary>
    /// Mirrors NoteInitial, with a HoldLengthSet call before placement in both the Circle and Down
    /// modes.
    /// </summary>
    private void HoldNoteInitial(Note NewNote, float Pos_x, int Count, float HoldTime, float MusicTime)
    {
        switch (NoteMoveType)
        {
            case Note.MoveType.Circle:
                NewNote.HoldLengthSet(HoldTime);
                NewNote.transform.position = OriginPosition;
                NewNote.Angle = OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed;
                if (NewNote.Angle > 360.0f)
                {
                    NewNote.Angle = NewNote.Angle - 360.0f;
                }
                NewNote.CircleMode_Pos = Pos_x;
                break;

            case Note.MoveType.Down:
                NewNote.HoldLengthSet(HoldTime);
                NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, MusicTime * GameDate.AudioGame_DownSpeed);
                TracksSet(NewNote.gameObject);
                break;
        }

        NewNote.RestNote(MusicTime);
    }

    #region File
    /// <summary>
    /// 創建檔案
    /// </summary>
    /// <param name="path"></param>
    /// <param name="info"></param>
    private void CreateSongPatternFile(string path, List<string> info)
    {
        // Writes each string on its own line. An existing file is appended to rather than
        // replaced, so a caller that wants a fresh file must delete it first.
        StreamWriter sw;
        FileInfo file = new FileInfo(path);
        if (!file.Exists)
        {
            sw = file.CreateText();
        }
        else
        {
            sw = file.AppendText();
        }

        for (int i = 0; i < info.Count; ++i)
        {
            sw.WriteLine(info[i]);
        }
        sw.Close();
        sw.Dispose();
    }

    /// <summary>
    /// 刪除檔案
    /// </summary>
    /// <param name="path"></param>
    private void DeleteFile(string path)
    {
        // A missing file is simply ignored.
        FileInfo file = new FileInfo(path);
        if (file.Exists)
        {
            file.Delete();
        }
    }

    /// <summary>
    /// Returns every line of the file, or null when the file is missing or cannot be opened. An
    /// empty file gives an empty list, so a caller can tell a missing file from a file with no
    /// lines.
    /// </summary>
    private List<string> LoadFile(string path)
    {
        if (File.Exists(path))
        {
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(path);
            }
            catch (System.Exception)
            {
                return null;
            }
            string line;
            List<string> arrayList = new List<string>();
            while ((line = sr.ReadLine()) != null)
            {
                arrayList.Add(line);
            }
            sr.Close();
            sr.Dispose();
            return arrayList;
        }
        return null;
    }
    /// <summary>
    /// List<float>轉string
    /// </summary>
    /// <param name="InputList"></param>
    /// <returns></returns>
    private string ListFloatToString(List<float> InputList)
    {
        string OutString = string.Empty;
        for (int i = 0; i < InputList.Count; i++)
        {
            // Fixed three decimals, with a comma after every value: [1.5, 2] becomes
            // "1.500,2.000,". StringToListFloat skips the empty field that the final comma leaves.
            OutString = OutString + InputList[i].ToString("0.000") + ",";
        }
        return OutString;
    }
    /// <summary>
    /// string轉List<float> 
    /// </summary>
    /// <param name="InputString"></param>
    /// <returns></returns>
    private List<float> StringToListFloat(string InputString)
    {
        List<float> L = new List<float>();
        if (InputString != string.Empty)
        {
            string[] s = InputString.Split(',');
            if (s != null)
            {

                for (int i = 0; i < s.Length; ++i)
                {
                    // Empty fields, such as the one after a trailing comma, are skipped. A field
                    // that fails to parse is logged with its index and dropped, so the result can
                    // be shorter than the number of fields.
                    if (s[i].Length > 0)
                    {
                        try
                        {
                            L.Add(float.Parse(s[i]));
                        }

                        catch (System.Exception)
                        {
                            Debug.Log("catchBug" + i + ":" + s[i]);
                        }
                    }
                }
            }
            return L;
        }
        else
        {
            return L;
        }
    }
    /// <summary>
    /// List<int>轉string
    /// </summary>
    /// <param name="InputList"></param>
    /// <returns></returns>
    private string ListIntToString(List<int> InputList)
    {
        string OutString = string.Empty;
        for (int i = 0; i < InputList.Count; i++)
        {
            // [3, 7] becomes "3,7,". The empty format string gives the default integer format.
            OutString = OutString + InputList[i].ToString(string.Empty) + ",";
        }
        return OutString;
    }
    /// <summary>
    /// string轉List<int>
    /// </summary>
    /// <param name="InputString"></param>
    /// <returns></returns>
    private List<int> StringToListInt(string InputString)
    {
        List<int> L = new List<int>();
        if (InputString != string.Empty)
        {
            string[] s = InputString.Split(',');
            if (s != null)
            {
                for (int i = 0; i < s.Length; ++i)
                {
                    if (s[i].Length > 0)
                    {
                        try
                        {
                            // Same skip-and-log handling as StringToListFloat, for integers.
                            L.Add(int.Parse(s[i]));
                        }

                        catch (System.Exception)
                        {
                            Debug.Log("catchBug" + i + ":" + s[i]);
                        }
                    }
                }
            }
            return L;
        }
        else
        {
            return L;
        }
    }
    #endregion

    #region Tracks 音符跨軌
    public void TracksSet(GameObject note)
    {
        // Shifts x by 100 and divides it into 20-unit lanes, clamped to the track range. x = 0
        // maps to track 5 and x = 130 to track 11. The int cast truncates toward zero, so every x
        // below -80 lands in track 0, and x beyond the far end goes to the last track.
        float Position_x = note.transform.position.x + 100;
        int F = Mathf.Clamp((int)(Position_x / 20), 0, Tracks.Count - 1);
        note.transform.parent = Tracks[F].transform;
    }
    /// <summary>
    /// Swaps the contents of two tracks. Notes are moved sideways by 20 units for each track of
    /// distance, and then each note's track is worked out again from its new x.
    /// GetComponentsInChildren skips inactive objects by default, so only active notes move.
    /// </summary>
    public void TracksMove(int formId, int toId)
    {
        int Dist = (toId - formId) * 20;

        // The source track's notes are listed before anything moves. The first loop re-parents the
        // destination's notes into the source track, and without this snapshot they would be
        // shifted straight back.
        List<GameObject> LtoF = new List<GameObject>();

        for (int i = 0; i < Tracks[formId].GetComponentsInChildren<Note>().Length; i++)
        {
            LtoF.Add(Tracks[formId].GetComponentsInChildren<Note>()[i].gameObject);
        }
        foreach (Note toNote in Tracks[toId].GetComponentsInChildren<Note>())
        {
            toNote.transform.position -= new Vector3(Dist, 0, 0);
            TracksSet(toNote.gameObject);
        }
        foreach (GameObject note in LtoF)
        {
            note.transform.position += new Vector3(Dist, 0, 0);
            TracksSet(note.gameObject);
        }
    }
    #endregion
    #region     Midi 導入
    /// <summary>
    /// Rebuilds the chart from StageData.MidiTracks after a tempo change. Every stored time is
    /// divided by toBPM / formBPM: going from 120 to 150 gives 1.25, so a note at 2.0 s moves to
    /// 1.6 s. StageData is modified in place, so calling this twice compounds the scaling.
    /// </summary>
    public void InputMidiTrack_ResetBPM(float formBPM, float toBPM)
    {
        if (StageData.MidiTracks != null)
        {
            // Returns every placed note to its free list first, so the import reuses those
            // objects.
            RemoveALLNote();
            MidiNotePools.Clear();
            float BPM = toBPM / formBPM;
            Debug.Log(BPM);
            for (int i = 0; i < StageData.MidiTracks.Count; i++)
            {
                List<GameObject> TempList = new List<GameObject>();
                for (int k = 0; k < StageData.MidiTracks[i].MidiDatas.Count; k++)
                {
                    StageData.MidiTracks[i].MidiDatas[k].time = StageData.MidiTracks[i].MidiDatas[k].time / BPM;
                    // Type 4 entries with Pos 200 also have their NoteValue, used as the hold
                    // length, scaled by the same ratio.
                    if (StageData.MidiTracks[i].MidiDatas[k].Pos == 200 && StageData.MidiTracks[i].MidiDatas[k].Type == 4)
                    {
                        StageData.MidiTracks[i].MidiDatas[k].NoteValue = StageData.MidiTracks[i].MidiDatas[k].NoteValue / BPM;
                    }
                    // Passing false makes AddMidiNote use the rescaled time field instead of
                    // recomputing the time from bar and beat.
                    TempList.Add(AddMidiNote(StageData.MidiTracks[i].MidiDatas[k], false));
                }
                MidiNotePools.Add(TempList);
                Debug.Log("Track" + i + ":" + TempList.Count);
            }
            // Reactivates every placed note, then sorts, because notes were appended track by
            // track rather than by time.
            for (int i = 0; i < EditNotePool.Count; i++)
            {
                EditNotePool[i].gameObject.SetActive(true);
            }
            Debug.Log("AllNote:" + EditNotePool.Count);
            EditNotePoolSequence();
        }
    }
    /// <summary>
    /// Clears the chart and creates one note per MIDI entry, keeping a list per track in
    /// MidiNotePools. timeforBPM chooses between computing times from bar, beat and division and
    /// using each entry's stored time.
    /// </summary>
    public void InputMidiTrack(bool timeforBPM)
    {
        if (StageData.MidiTracks != null)
        {
            RemoveALLNote();
            MidiNotePools.Clear();
            for (int i = 0; i < StageData.MidiTracks.Count; i++)
            {
                List<GameObject> TempList = new List<GameObject>();
                for (int k = 0; k < StageData.MidiTracks[i].MidiDatas.Count; k++)
                {
                    TempList.Add(AddMidiNote(StageData.MidiTracks[i].MidiDatas[k], timeforBPM));
                }
                MidiNotePools.Add(TempList);
                Debug.Log("Track" + i + ":" + TempList.Count);
            }
            for (int i = 0; i < EditNotePool.Count; i++)
            {
                EditNotePool[i].gameObject.SetActive(true);
            }
            Debug.Log("AllNote:" + EditNotePool.Count);
            EditNotePoolSequence();
        }
    }
    /// <summary>
    /// 這是輔助函數請搭配，InputMidiTrack()使用
    /// </summary>
    /// <param name="midiData"></param>
    /// <returns></returns>
    private GameObject AddMidiNote(MidiNoteData midiData, bool timeforBPM)
    {
        float MusicTime;
        if (timeforBPM)
        {
            // Timing always uses track 0's BPM, beatMax, divisionMax and beatMax2, whichever track
            // the entry came from.
            if (StageData.MidiTracks[0].beatMax2.Count <= 1)
            {
                // Elapsed beats times seconds per beat. With beatMax 4, divisionMax 480 and BPM
                // 120, bar 3 beat 2 division 240 gives (8 + 1 + 0.5) * 0.5 = 4.75 s.
                MusicTime = ((midiData.bar - 1) * StageData.MidiTracks[0].beatMax + (midiData.beat - 1) + (((float)midiData.division) / StageData.MidiTracks[0].divisionMax)) * (60 / StageData.MidiTracks[0].BPM);
            }
            else
            {
                // In beatMax2, x is the bar where a segment starts and y is its beats per bar.
                // Notes at or before the start bar of segment 1 use the plain formula.
                if (midiData.bar <= StageData.MidiTracks[0].beatMax2[1].x)
                {
                    MusicTime = ((midiData.bar - 1) * StageData.MidiTracks[0].beatMax + (midiData.beat - 1) + (((float)midiData.division) / StageData.MidiTracks[0].divisionMax)) * (60 / StageData.MidiTracks[0].BPM);
                }
                else
                {
                    // Starts from the beats before segment 1, at beatMax per bar, plus the
                    // position within the bar. It then adds, segment by segment, the bars crossed
                    // times that segment's y. With segments (1,4) and (5,3), bar 7 beat 1 division
                    // 0 gives 16 + 2 * 3 = 22 beats, which is 11 s at BPM 120.
                    MusicTime = (StageData.MidiTracks[0].beatMax2[1].x - 1) * StageData.MidiTracks[0].beatMax + (midiData.beat - 1) + ((float)midiData.division / StageData.MidiTracks[0].divisionMax);
                    for (int i = 1; i < StageData.MidiTracks[0].beatMax2.Count; i++)
                    {
                        if (i + 1 < StageData.MidiTracks[0].beatMax2.Count)
                        {
                            if (midiData.bar <= StageData.MidiTracks[0].beatMax2[i + 1].x)
                            {
                                MusicTime = MusicTime + ((midiData.bar - StageData.MidiTracks[0].beatMax2[i].x) * StageData.MidiTracks[0].beatMax2[i].y);
                                break;
                            }
                            else
                            {
                                MusicTime = MusicTime + ((StageData.MidiTracks[0].beatMax2[i + 1].x - StageData.MidiTracks[0].beatMax2[i].x) * StageData.MidiTracks[0].beatMax2[i].y);
                            }
                        }
                        else
                        {
                            MusicTime = MusicTime + ((midiData.bar - StageData.MidiTracks[0].beatMax2[i].x) * StageData.MidiTracks[0].beatMax2[i].y);
                        }
                    }
                    MusicTime = MusicTime * (60 / StageData.MidiTracks[0].BPM);
                }
            }
        }
        else
        {
            MusicTime = midiData.time;
        }
        GameObject NewNote = FalseNote;

        // Type codes are 0 drag, 1 normal, 2 double, 3 arrow and 4 hold. NoteValue is used as the
        // angle for arrows and the length for holds, with no Circle flip.
        switch (midiData.Type)
        {
            case 0:
                if (DragNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.DragNote);
                }
                NewNote = CreationDragNote(midiData.Pos, MusicTime);
                break;

            case 1:
                if (NotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.Normal);
                }
                NewNote = CreationNote(midiData.Pos, MusicTime);
                break;

            case 2:
                if (DoubleNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.Double);
                }
                NewNote = CreationDoubleNote(midiData.Pos, MusicTime);
                break;
            case 3:
                if (ArrowNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.ArrowNote);
                }
                NewNote = CreationArrowNote(midiData.Pos, midiData.NoteValue, MusicTime);
                break;

            case 4:
                if (HoldNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.HoldNote);
                }
                NewNote = CreationHoldNote(midiData.Pos, midiData.NoteValue, MusicTime);
                break;
        }

        if (!NewNote.Equals(FalseNote))
        {
            Note ThisNote = NewNote.GetComponent<Note>();
            // ID is taken from the first sound entry, so SEID must hold at least one element. SEID
            // and SETime are assigned directly.
            ThisNote.ID = midiData.SEID[0];
            ThisNote.SEID = midiData.SEID;
            ThisNote.SETime = midiData.SETime;
            EditNotePool.Add(ThisNote);
            return NewNote;
        }
        Debug.Log("NOTE不足");
        return null;
    }
    #endregion
    #region     Export
    /// <summary>
    /// Writes the chart to a text file under StreamingAssets. Only active tracks contribute: tracks
    /// 0-10 form the first group, 11-14 the second and 15 the third, and tracks 16-19 are not
    /// exported.
    /// </summary>
    public void ExportTrack(string gameName, int Id, int chapter, int diff)
    {
        #region     抓資料
        List<Note> Track1 = new List<Note>();
        List<Note> Track2 = new List<Note>();
        List<Note> Track3 = new List<Note>();

        for (int i = 0; i < 11; i++)
        {
            if (Tracks[i].activeSelf)
                Track1.AddRange(Tracks[i].GetComponentsInChildren<Note>());
        }
        for (int i = 11; i < 15; i++)
        {
            if (Tracks[i].activeSelf)
                Track2.AddRange(Tracks[i].GetComponentsInChildren<Note>());
        }
        if (Tracks[15].activeSelf)
            Track3.AddRange(Tracks[15].GetComponentsInChildren<Note>());
        #endregion
        #region     沒時間改DateBase，排序 由轎到大
        // Exchange sort of each group by MusicTime, because notes arrive grouped by track rather
        // than ordered by time.
        for (int i = 0; i < Track1.Count; i++)
        {
            for (int j = i; j < Track1.Count; j++)
            {
                if (Track1[i].MusicTime > Track1[j].MusicTime)
                {
                    Note TempNote = Track1[i];
                    Track1[i] = Track1[j];
                    Track1[j] = TempNote;
                }
            }
        }
        for (int i = 0; i < Track2.Count; i++)
        {
            for (int j = i; j < Track2.Count; j++)
            {
                if (Track2[i].MusicTime > Track2[j].MusicTime)
                {
                    Note TempNote = Track2[i];
                    Track2[i] = Track2[j];
                    Track2[j] = TempNote;
                }
            }
        }
        for (int i = 0; i < Track3.Count; i++)
        {
            for (int j = i; j < Track3.Count; j++)
            {
                if (Track3[i].MusicTime > Track3[j].MusicTime)
                {
                    Note TempNote = Track3[i];
                    Track3[i] = Track3[j];
                    Track3[j] = TempNote;
                }
            }
        }
        #endregion
        // The first group needs at least two notes. With fewer, a message is logged and nothing is
        // written.
        if (Track1.Count > 1)
        {
            // Header values come from MIDI track 0, so StageData.MidiTracks must already have been
            // filled.
            string ExportData = MidiTrack.NoteToString(Track1, Track2, Track3, StageData.MidiTracks[0].BPM, StageData.MidiTracks[0].divisionMax, StageData.MidiTracks[0].beatMax, StageData.MidiTracks[0].SongName, StageData.MidiTracks[0].Compose);
            string fileFirstName = string.Empty;

            string ChapterString = string.Empty;
            string DiffString = string.Empty;

            if (gameName.Length > 0)
            {
                fileFirstName = gameName + "_";
            }
            if (chapter > 0)
            {
                ChapterString = "_Ch" + chapter;
            }
            if (diff > 0)
            {
                DiffString = "_D" + diff;
            }
            // With an empty gameName, Id 3, chapter 0 and diff 2 the path is
            // TrackData/TrackData03_D2.txt. With gameName "Abc" and chapter 1 the path is
            // TrackDataAbc_/Abc_TrackData03_Ch1_D2.txt, and that folder is created if needed. A
            // chapter or diff of zero or less is left out of the name.
            string path = Application.streamingAssetsPath + "/TrackData/" + fileFirstName + "TrackData" + Id.ToString("00") + ChapterString + DiffString + ".txt";
            if (gameName.Length > 0)
            {
                path = Application.streamingAssetsPath + "/TrackData" + fileFirstName + "/" + fileFirstName + "TrackData" + Id.ToString("00") + ChapterString + DiffString + ".txt";
                if (!Directory.Exists(Application.streamingAssetsPath + "/TrackData" + fileFirstName))
                {
                    Directory.CreateDirectory(Application.streamingAssetsPath + "/TrackData" + fileFirstName);
                }
            }
            // Deleting first makes CreateSongPatternFile create a fresh file instead of appending
            // to an old export.
            FileInfo file = new FileInfo(path);
            if (file.Exists)
            {
                file.Delete();
            }
            CreateSongPatternFile(path, ExportData);

            Debug.Log("儲存OK");
        }
        else
        {
            Debug.Log("資料不足");
        }
    }

    /// <summary>
    /// 創建檔案
    /// </summary>
    /// <param name="path"></param>
    /// <param name="info"></param>
    private void CreateSongPatternFile(string path, string infos)
    {
        // Writes the whole string as it is, with no added newline, appending if the file already
        // exists.
        StreamWriter sw;
        FileInfo file = new FileInfo(path);
        if (!file.Exists)
        {
            sw = file.CreateText();
        }
        else
        {
            sw = file.AppendText();
        }

        sw.Write(infos);
        sw.Close();
        sw.Dispose();
    }

    /// <summary>
    /// Collects and sorts notes the same way as ExportTrack, but returns them as three MidiNoteData
    /// lists in group order instead of writing a file. All three lists are always present, possibly
    /// empty, and no minimum note count applies.
    /// </summary>
    public List<List<MidiNoteData>> ExportTrackData()
    {
        #region     抓資料
        List<Note> Track1 = new List<Note>();
        List<Note> Track2 = new List<Note>();
        List<Note> Track3 = new List<Note>();

        for (int i = 0; i < 11; i++)
        {
            if (Tracks[i].activeSelf)
                Track1.AddRange(Tracks[i].GetComponentsInChildren<Note>());
        }
        for (int i = 11; i < 15; i++)
        {
            if (Tracks[i].activeSelf)
                Track2.AddRange(Tracks[i].GetComponentsInChildren<Note>());
        }
        if (Tracks[15].activeSelf)
            Track3.AddRange(Tracks[15].GetComponentsInChildren<Note>());
        #endregion
        #region     沒時間改DateBase，排序 由轎到大
        for (int i = 0; i < Track1.Count; i++)
        {
            for (int j = i; j < Track1.Count; j++)
            {
                if (Track1[i].MusicTime > Track1[j].MusicTime)
                {
                    Note TempNote = Track1[i];
                    Track1[i] = Track1[j];
                    Track1[j] = TempNote;
                }
            }
        }
        for (int i = 0; i < Track2.Count; i++)
        {
            for (int j = i; j < Track2.Count; j++)
            {
                if (Track2[i].MusicTime > Track2[j].MusicTime)
                {
                    Note TempNote = Track2[i];
                    Track2[i] = Track2[j];
                    Track2[j] = TempNote;
                }
            }
        }
        for (int i = 0; i < Track3.Count; i++)
        {
            for (int j = i; j < Track3.Count; j++)
            {
                if (Track3[i].MusicTime > Track3[j].MusicTime)
                {
                    Note TempNote = Track3[i];
                    Track3[i] = Track3[j];
                    Track3[j] = TempNote;
                }
            }
        }
        #endregion

        List<List<MidiNoteData>> OutP = new List<List<MidiNoteData>>();
        List<MidiNoteData> newMidiTrack = new List<MidiNoteData>();
        for (int i = 0; i < Track1.Count; ++i)
        {
            MidiNoteData Temp = new MidiNoteData(Track1[i]);
            newMidiTrack.Add(Temp);
        }

        List<MidiNoteData> newMidiTrack2 = new List<MidiNoteData>();
        for (int i = 0; i < Track2.Count; ++i)
        {
            MidiNoteData Temp = new MidiNoteData(Track2[i]);
            newMidiTrack2.Add(Temp);
        }

        List<MidiNoteData> newMidiTrack3 = new List<MidiNoteData>();
        for (int i = 0; i < Track3.Count; ++i)
        {
            MidiNoteData Temp = new MidiNoteData(Track3[i]);
            newMidiTrack3.Add(Temp);
        }
        OutP.Add(newMidiTrack);
        OutP.Add(newMidiTrack2);
        OutP.Add(newMidiTrack3);

        return OutP;
    }
    #endregion
}
