#if DEBUG
#else
#define RELEASE
#endif

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using System.Globalization;

public class CreationNotes_Edit : MonoBehaviour 
{
	public AudioSource AudioBG;
	public Transform OriginPlayer;
	public Vector3 OriginPosition = new Vector3(0, 0, 0);
	public Vector3 CreationRange = new Vector3 (0, 0, 45);
	public Note.MoveType NoteMoveType = Note.MoveType.Down;
	private float Playtime;
	public GameObject[] Notes = new GameObject[0];
    public GameObject[] DoubleNotes = new GameObject[0];
    public GameObject[] DragNotes = new GameObject[0];
    public GameObject[] ArrowNotes = new GameObject[0];
    public GameObject[] HoldNotes = new GameObject[0];
    private GameObject Pool;
	private List<GameObject> NotePool = new List<GameObject>();
    private List<GameObject> DoubleNotePool = new List<GameObject>();
    private List<GameObject> DragNotePool = new List<GameObject>();
    private List<GameObject> HoldNotePool = new List<GameObject>();
    private List<GameObject> ArrowNotePool = new List<GameObject>();
    public List<Note> EditNotePool = new List<Note>();
    private GameObject FalseNote;
    public bool UseDouble = true;

    private float NoteWeight = 1.0f;
    private float DoubleNoteWeight = 0.9f;
    private float DragNoteWeight = 0.5f;
    private float ArrowNoteWeight = 3.0f;
    private float HoldNoteWeight = 3.0f;
    private float MaxRange = 90.0f;
    private float vMaxRange = 90.0f;
    private float MinRange = 35.0f;
    private float MaxRange_Adj = 1.0f;
    private float AutoConvertDouble = 0.03f;

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    // Use this for initialization
    void Awake()
    {
        if (DialogDate.ProcessDates.Count == 0)
        {
            DialogDate.LoadAllDates();
        }
        switch (NoteMoveType)
        {
            case Note.MoveType.Circle:
                break;
            case Note.MoveType.Down:
                break;
            case Note.MoveType.Radiation:
                break;
        }

        if (GameDate.BasicSongDates.Count <= 0)//不為自製
        {
            GameDate.BasicSongDatesInitial();
        }
        if (GameDate.SongDates.Count <= 0)//不為自製
        {
            GameDate.SongDatesInitial();
        }
    }

	private void NotePoolInitial()
	{
		Pool = new GameObject ("Pool");
        FalseNote = new GameObject("FalseNote");
        for (int i = 0; i <1000; i++)
		{
			NotePool.Add (Instantiate (Notes[0]) as GameObject);
			NoteInitial (NotePool[i]);
		}

        if (DoubleNotes.Length > 0)
        {
            for (int i = 0; i < 500; i++)
            {
                DoubleNotePool.Add(Instantiate(DoubleNotes[0]) as GameObject);
                NoteInitial(DoubleNotePool[i]);
            }
        }

        if (DragNotes.Length > 0)
        {
            for (int i = 0; i < 500; i++)
            {
                DragNotePool.Add(Instantiate(DragNotes[0]) as GameObject);
                NoteInitial(DragNotePool[i]);
            }
        }

        if (ArrowNotes.Length > 0)
        {
            for (int i = 0; i < 50; i++)
            {
                ArrowNotePool.Add(Instantiate(ArrowNotes[0]) as GameObject);
                NoteInitial(ArrowNotePool[i]);
            }
        }

        if (HoldNotes.Length > 0)
        {
            for (int i = 0; i < 50; i++)
            {
                HoldNotePool.Add(Instantiate(HoldNotes[0]) as GameObject);
                NoteInitial(HoldNotePool[i]);
            }
        }
	}

	void NoteInitial(GameObject iNote)
	{
		iNote.transform.parent = Pool.transform;
		iNote.GetComponent<Note>().StartPos = OriginPosition;
		iNote.GetComponent<Note>().enabled = false;
	}

	// Use this for initialization
	void Start ()
    {
		NotePoolInitial ();
        if (CreationModeCheck())
        {
            StartCoroutine(InputNoteDate());
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
    }

	public bool CreationModeCheck()
	{
		if (GameDate.SongID < 0)
        {
            GameDate.SongID = 0;
        }
        if (GameDate.UseBasicSong)
        {
            if (GameDate.BasicSongDates[GameDate.SongID].LoadNoteList(GameDate.chapter, GameDate.Stage, GameDate.Difficulty))
            {
                GameDate.NoteTotal = GameDate.NoteList.Count; 
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (GameDate.SongDates[GameDate.SongID].LoadNoteList(GameDate.chapter, GameDate.Stage, GameDate.Difficulty))
            {
                GameDate.NoteTotal = GameDate.NoteList.Count;
                return true;
            }
            else
            {
                return false;
            }
        }
	}

	public IEnumerator InputNoteDate()
	{
		for (int i = 0; i < GameDate.NoteList.Count; i++)
		{
            switch (GameDate.NoteTypeList[i])
            {
                case GameDate.qNormal:
                    AddNote(NoteDate.NoteType.Normal, GameDate.NotePosList[i], GameDate.NoteValueList[i], GameDate.NoteList[i], false, false);
                    break;
                case GameDate.qDoubleNote:
                    AddNote(NoteDate.NoteType.Double, GameDate.NotePosList[i], GameDate.NoteValueList[i], GameDate.NoteList[i], false, false);
                    break;
                case GameDate.qDragNote:
                    AddNote(NoteDate.NoteType.DragNote, GameDate.NotePosList[i], GameDate.NoteValueList[i], GameDate.NoteList[i], false, false);
                    break;
                case GameDate.qArrowNote:
                    AddNote(NoteDate.NoteType.ArrowNote, GameDate.NotePosList[i], GameDate.NoteValueList[i], GameDate.NoteList[i], false, false);
                    break;
                case GameDate.qHoldNote:
                    AddNote(NoteDate.NoteType.HoldNote, GameDate.NotePosList[i], GameDate.NoteValueList[i], GameDate.NoteList[i], false, false);
                    break;
            }
		}
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            EditNotePool[i].gameObject.SetActive(true);

            if (i % 50 == 0)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
	}

    public void RemoveALLNote()
    {
        for (int i = 0; i < EditNotePool.Count; )
        {
            SubNote(EditNotePool[0], false);
        }
    }

	public GameObject AddNote(NoteDate.NoteType iNoteType, float Pos, float NoteValue, float MusicTime, bool Sequence, bool SaveUndo)
	{
		GameObject PushNote = FalseNote;
        switch (iNoteType)
		{
            case NoteDate.NoteType.Normal:
                if (NotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.Normal);
                }
                PushNote = CreationNote(Pos, MusicTime);
                break;
            case NoteDate.NoteType.Double:
                if (DoubleNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.Double);
                }
                PushNote = CreationDoubleNote(Pos, MusicTime);
                break;
            case NoteDate.NoteType.DragNote:
                if (DragNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.DragNote);
                }
                PushNote = CreationDragNote(Pos, MusicTime);
                break;
            case NoteDate.NoteType.ArrowNote:
                if (ArrowNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.ArrowNote);
                }
                PushNote = CreationArrowNote(Pos, NoteValue, MusicTime);
                break;
            case NoteDate.NoteType.HoldNote:
                if (HoldNotePool.Count <= 0)
                {
                    InstantiateNote(NoteDate.NoteType.HoldNote);
                }
                PushNote = CreationHoldNote(Pos, NoteValue, MusicTime);
                break;
		}

        if (!PushNote.Equals(FalseNote))
        {
            Note editNote = PushNote.GetComponent<Note>();
            EditNotePool.Add(editNote);
            if (Sequence)
            {
                EditNotePoolSequence();
            }
            return PushNote;
        }
        else
        {
            Debug.Log("NOTE不足");
            return null;
        }
	}

	public void SubNote(Note DelNote, bool SaveUndo)
	{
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

    private Note SearchNote(NoteDate vNoteDate)
    {
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            if ((vNoteDate.MusicTime == EditNotePool[i].MusicTime) && (vNoteDate.Pos == EditNotePool[i].transform.position))
            {
                switch (vNoteDate.Type)
                {
                    default:
                        {
                            if (vNoteDate.Type == EditNotePool[i].MyNoteType)
                            {
                                return EditNotePool[i];
                            }
                        }
                        break;
                    case NoteDate.NoteType.Normal:
                    case NoteDate.NoteType.Double:
                        {
                            if ((EditNotePool[i].MyNoteType == NoteDate.NoteType.Double) || (EditNotePool[i].MyNoteType == NoteDate.NoteType.Normal))
                            {
                                return EditNotePool[i];
                            }
                        }
                        break;
                }
            }
        }
        return null;
    }
    
    /// <summary>
    /// 當池無NOTE時新增一個進池並起始化
    /// </summary>
    /// <param name="iNoteType">Note類型</param>
	private void InstantiateNote(NoteDate.NoteType iNoteType)
	{
		switch(iNoteType)
		{
            case NoteDate.NoteType.Normal:
                {
                    GameObject eNote = Instantiate(Notes[0]) as GameObject;
                    NotePool.Add(eNote);
                    NoteInitial(eNote);
                }
                break;
            case NoteDate.NoteType.Double:
                {
                    GameObject eNote = Instantiate(DoubleNotes[0]) as GameObject;
                    DoubleNotePool.Add(eNote);
                    NoteInitial(eNote);
                }
                break;
            case NoteDate.NoteType.DragNote:
                {
                    GameObject eNote = Instantiate(DragNotes[0]) as GameObject;
                    DragNotePool.Add(eNote);
                    NoteInitial(eNote);
                }
                break;
            case NoteDate.NoteType.ArrowNote:
                {
                    GameObject eNote = Instantiate(ArrowNotes[0]) as GameObject;
                    ArrowNotePool.Add(eNote);
                    NoteInitial(eNote);
                }
                break;
            case NoteDate.NoteType.HoldNote:
                {
                    GameObject eNote = Instantiate(HoldNotes[0]) as GameObject;
                    HoldNotePool.Add(eNote);
                    NoteInitial(eNote);
                }
                break;
		}
	}
    
    /// <summary>
    /// 根據所有NOTE的MusicTime做由小到大的排序
    /// </summary>
	public void EditNotePoolSequence()
	{
		for (int i = 0; i < EditNotePool.Count; i++)
		{
			for (int p = i + 1; p < EditNotePool.Count; p++)
			{
                if (EditNotePool[p].MusicTime < EditNotePool[i].MusicTime)
				{
					Note editNote = EditNotePool[i];
					EditNotePool[i] = EditNotePool[p];
					EditNotePool[p] = editNote;
				}
			}
		}
	}
    
    /// <summary>
    /// 檢查全部NOTE有無時間相近的狀態做Normal轉換Double
    /// </summary>
    public void EditNotePoolDoubleNoteSet()
    {
        if (UseDouble)
        {
            for (int i = 0; i < EditNotePool.Count - 1; i++)
            {
                switch (EditNotePool[i].MyNoteType)
                {
                    case NoteDate.NoteType.Double:
                    case NoteDate.NoteType.Normal:
                        {
                            bool isDoubleCheck = false;
                            if ((EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Normal) ||
                                (EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Double))
                            {
                                if (Mathf.Abs(EditNotePool[i + 1].MusicTime - EditNotePool[i].MusicTime) <= AutoConvertDouble)
                                {
                                    isDoubleCheck = true;
                                    if (EditNotePool[i + 1].MusicTime != EditNotePool[i].MusicTime)
                                    {
                                        EditNotePool[i + 1].MusicTime = EditNotePool[i].MusicTime;
                                        EditNotePool[i + 1].transform.position = new Vector3(EditNotePool[i + 1].transform.position.x,
                                            EditNotePool[i + 1].transform.position.y, EditNotePool[i + 1].MusicTime * GameDate.AudioGame_DownSpeed);
                                    }
                                    if (EditNotePool[i].MyNoteType != NoteDate.NoteType.Double)
                                    {
                                        EditNotePool_TypeChange(i, NoteDate.NoteType.Double);
                                    }
                                    if (EditNotePool[i + 1].MyNoteType != NoteDate.NoteType.Double)
                                    {
                                        EditNotePool_TypeChange(i + 1, NoteDate.NoteType.Double);
                                    }
                                    i++;
                                }
                            }
                            if (!isDoubleCheck)
                            {
                                if (EditNotePool[i].MyNoteType == NoteDate.NoteType.Double)
                                {
                                    EditNotePool_TypeChange(i, NoteDate.NoteType.Normal);
                                }
                            }
                        }
                        break;
                }
            }
        }
    }

    public Note EditNotePoolDoubleNoteCheck(int i)
    {
        Note retunNote = null;
        if (UseDouble)
        {
            switch (EditNotePool[i].MyNoteType)
            {
                case NoteDate.NoteType.Double:
                case NoteDate.NoteType.Normal:
                    bool isDoubleCheck = false;

                    if (i < EditNotePool.Count - 1)
                    {
                        if ((EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Normal) ||
                            (EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Double))
                        {
                            if (Mathf.Abs(EditNotePool[i + 1].MusicTime - EditNotePool[i].MusicTime) <= AutoConvertDouble)
                            {
                                isDoubleCheck = true;
                                if (EditNotePool[i + 1].MusicTime != EditNotePool[i].MusicTime)
                                {
                                    EditNotePool[i].MusicTime = EditNotePool[i + 1].MusicTime;
                                    EditNotePool[i].transform.position = new Vector3(EditNotePool[i].transform.position.x,
                                        EditNotePool[i].transform.position.y, EditNotePool[i].MusicTime * GameDate.AudioGame_DownSpeed);
                                }
                                if (EditNotePool[i + 1].MyNoteType != NoteDate.NoteType.Double)
                                {
                                    EditNotePool_TypeChange(i + 1, NoteDate.NoteType.Double);
                                }
                            }

                        }
                    }
                    if (i > 0)
                    {
                        if ((EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.Normal) ||
                                (EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.Double))
                        {
                            if (Mathf.Abs(EditNotePool[i].MusicTime - EditNotePool[i - 1].MusicTime) <= AutoConvertDouble)
                            {
                                isDoubleCheck = true;
                                if (EditNotePool[i].MusicTime != EditNotePool[i - 1].MusicTime)
                                {
                                    EditNotePool[i].MusicTime = EditNotePool[i - 1].MusicTime;
                                    EditNotePool[i].transform.position = new Vector3(EditNotePool[i].transform.position.x,
                                        EditNotePool[i].transform.position.y, EditNotePool[i].MusicTime * GameDate.AudioGame_DownSpeed);
                                }
                                if (EditNotePool[i - 1].MyNoteType != NoteDate.NoteType.Double)
                                {
                                    EditNotePool_TypeChange(i - 1, NoteDate.NoteType.Double);
                                }
                            }
                        }
                    }
                    if (!isDoubleCheck)
                    {
                        if (EditNotePool[i].MyNoteType == NoteDate.NoteType.Double)
                        {
                            retunNote = EditNotePool_TypeChange(i, NoteDate.NoteType.Normal);
                        }
                    }
                    else
                    {
                        if (EditNotePool[i].MyNoteType != NoteDate.NoteType.Double)
                        {
                            retunNote = EditNotePool_TypeChange(i, NoteDate.NoteType.Double);
                        }
                    }
                    break;
            }
        }
        return retunNote;
    }

    public void EditNotePool_isDoubleNote(int i)
    {
        NoteDate.NoteType nowType = EditNotePool[i].MyNoteType;
        if (nowType == NoteDate.NoteType.Double)
        {
            bool isDoubleCheck = false;
            if (i < EditNotePool.Count - 1)
            {
                if ((EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Normal) ||
                    (EditNotePool[i + 1].MyNoteType == NoteDate.NoteType.Double))
                {
                    if (Mathf.Abs(EditNotePool[i + 1].MusicTime - EditNotePool[i].MusicTime) <= 0.02f)
                    {
                        isDoubleCheck = true;
                    }
                }
            }
            if (i > 0)
            {
                if ((EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.Normal) ||
                    (EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.Double))
                {
                    if (Mathf.Abs(EditNotePool[i].MusicTime - EditNotePool[i - 1].MusicTime) <= 0.02f)
                    {
                        isDoubleCheck = true;
                    }
                }
            }
            if (!isDoubleCheck)
            {
                EditNotePool_TypeChange(i, NoteDate.NoteType.Normal);
            }
        }
    }

	public Note EditNotePool_TypeChange(int id, NoteDate.NoteType ToType)
	{
		if (id >= 0 && id < EditNotePool.Count)
		{
			Note TargetNote = EditNotePool[id];
			if (TargetNote.MyNoteType == ToType)
			{
				return null;
			}
			GameObject PushNote = FalseNote;
			switch (ToType)
			{
				case NoteDate.NoteType.Normal:
                    if (NotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Normal);
                    }
					PushNote = CreationNote (TargetNote.transform.position.x, TargetNote.MusicTime);
					break;
				case NoteDate.NoteType.Double:
                    if (DoubleNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Double);
                    }
					PushNote = CreationDoubleNote (TargetNote.transform.position.x, TargetNote.MusicTime);
					break;
				case NoteDate.NoteType.DragNote:
                    if (DragNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.DragNote);
                    }
					PushNote = CreationDragNote (TargetNote.transform.position.x, TargetNote.MusicTime);
					break;
				case NoteDate.NoteType.ArrowNote:
                    if (ArrowNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.ArrowNote);
                    }
                    if (NoteMoveType == Note.MoveType.Circle)
                    {
                        PushNote = CreationArrowNote(TargetNote.transform.position.x, 90 - TargetNote.Angle, TargetNote.MusicTime);
                    }
                    else
                    {
                        PushNote = CreationArrowNote(TargetNote.transform.position.x, 90, TargetNote.MusicTime);
                    }
					break;
				case NoteDate.NoteType.HoldNote:
                    if (HoldNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.HoldNote);
                    }
					PushNote = CreationHoldNote (TargetNote.transform.position.x, 0.30f, TargetNote.MusicTime);

					break;
			}
            if (!PushNote.Equals(FalseNote))
            {
                TargetNote.gameObject.SetActive(false);
                PushNote.gameObject.SetActive(true);
                EditNotePool[id] = PushNote.GetComponent<Note>();
                return EditNotePool[id];
            }
            else
            {
                Debug.Log("NOTE不足");
                return null;
            }
        }
		return null;
	}

    public Note EditNotePool_TypeChange(int id, NoteDate.NoteType ToType, float noteValue)
    {
        if (id >= 0 && id < EditNotePool.Count)
        {
            Note TargetNote = EditNotePool[id];
            if (TargetNote.MyNoteType == ToType)
            {
                return null;
            }
            GameObject PushNote = FalseNote;
            switch (ToType)
            {
                case NoteDate.NoteType.Normal:
                    if (NotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Normal);
                    }
                    PushNote = CreationNote(TargetNote.transform.position.x, TargetNote.MusicTime);
                    break;
                case NoteDate.NoteType.Double:
                    if (DoubleNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Double);
                    }
                    PushNote = CreationDoubleNote(TargetNote.transform.position.x, TargetNote.MusicTime);
                    break;
                case NoteDate.NoteType.DragNote:
                    if (DragNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.DragNote);
                    }
                    PushNote = CreationDragNote(TargetNote.transform.position.x, TargetNote.MusicTime);
                    break;
                case NoteDate.NoteType.ArrowNote:
                    if (ArrowNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.ArrowNote);
                    }
                    if (NoteMoveType == Note.MoveType.Circle)
                    {
                        PushNote = CreationArrowNote(TargetNote.transform.position.x, noteValue - TargetNote.Angle, TargetNote.MusicTime);
                    }
                    else
                    {
                        PushNote = CreationArrowNote(TargetNote.transform.position.x, noteValue, TargetNote.MusicTime);
                    }
                    break;
                case NoteDate.NoteType.HoldNote:
                    if (HoldNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.HoldNote);
                    }
                    PushNote = CreationHoldNote(TargetNote.transform.position.x, noteValue, TargetNote.MusicTime);

                    break;
            }
            if (!PushNote.Equals(FalseNote))
            {
                TargetNote.gameObject.SetActive(false);
                PushNote.gameObject.SetActive(true);
                EditNotePool[id] = PushNote.GetComponent<Note>();
                return EditNotePool[id];
            }
            else
            {
                Debug.Log("NOTE不足");
                return null;
            }
        }
        return null;
    }

    public Note EditNotePool_TypeChange(Note LNote, NoteDate.NoteType ToType)
    {
        int id = EditNotePool.IndexOf(LNote);
        if (id >= 0 && id < EditNotePool.Count)
        {
            Note TargetNote = EditNotePool[id];
            if (TargetNote.MyNoteType == ToType)
            {
                return null;
            }
            GameObject PushNote = FalseNote;
            switch (ToType)
            {
                case NoteDate.NoteType.Normal:
                    if (NotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Normal);
                    }
                    PushNote = CreationNote(TargetNote.transform.position.x, TargetNote.MusicTime);
                    break;
                case NoteDate.NoteType.Double:
                    if (DoubleNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.Double);
                    }
                    PushNote = CreationDoubleNote(TargetNote.transform.position.x, TargetNote.MusicTime);
                    break;
                case NoteDate.NoteType.DragNote:
                    if (DragNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.DragNote);
                    }
                    PushNote = CreationDragNote(TargetNote.transform.position.x, TargetNote.MusicTime);
                    break;
                case NoteDate.NoteType.ArrowNote:
                    if (ArrowNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.ArrowNote);
                    }
                    if (NoteMoveType == Note.MoveType.Circle)
                    {
                        PushNote = CreationArrowNote(TargetNote.transform.position.x, 90 - TargetNote.Angle, TargetNote.MusicTime);
                    }
                    else
                    {
                        PushNote = CreationArrowNote(TargetNote.transform.position.x, 90, TargetNote.MusicTime);
                    }
                    break;
                case NoteDate.NoteType.HoldNote:
                    if (HoldNotePool.Count <= 0)
                    {
                        InstantiateNote(NoteDate.NoteType.HoldNote);
                    }
                    PushNote = CreationHoldNote(TargetNote.transform.position.x, 0.30f, TargetNote.MusicTime);

                    break;
            }
            if (!PushNote.Equals(FalseNote))
            {
                TargetNote.gameObject.SetActive(false);
                PushNote.gameObject.SetActive(true);
                EditNotePool[id] = PushNote.GetComponent<Note>();
                return EditNotePool[id];
            }
            else
            {
                Debug.Log("NOTE不足");
                return null;
            }
        }
        return null;
    }
    
    /// <summary>
    /// 修正NOTE的對齊(根據目前剩餘長度情況進行 offset => 對齊 => 再offset => 對齊)
    /// </summary>
    /// <param name="MusicLength">樂曲總長</param>
    /// <param name="GridOffset">鬼影Offset值</param>
    /// <param name="BPMCheckBeat">1 Beat幾格?</param>
    public void EditNotePool_BPMCheck(float MusicLength, float GridOffset, int BPMCheckBeat)
    {
        float Sep;
        if (GameDate.BPM < 150.0f)
        {
            Sep = (60.0f / GameDate.BPM) / (float)(BPMCheckBeat);
        }
        else
        {
            Sep = (60.0f / GameDate.BPM) / 2;
        }
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            bool isDouble = false;
            if ((i < EditNotePool.Count - 1) && (EditNotePool[i].MusicTime == EditNotePool[i + 1].MusicTime))
            {
                if ((EditNotePool[i].MyNoteType == NoteDate.NoteType.Normal) ||
                    (EditNotePool[i].MyNoteType == NoteDate.NoteType.Double))
                {
                    isDouble = true;
                }
            }

            if ((i > 0) && (EditNotePool[i].MyNoteType == NoteDate.NoteType.DragNote) && (EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.DragNote))
            {
                EditNotePool[i].MusicTime = EditNotePool[i - 1].MusicTime + Sep / 2.0f;
            }
            else if ((i == 0) || (EditNotePool[i].MusicTime != EditNotePool[i - 1].MusicTime))
            {
                float IntervalTime = EditNotePool[i].MusicTime - GridOffset;
                float Offset = IntervalTime % Sep;
                float LastMusicTime = 0;
                if (i > 0)
                {
                    LastMusicTime = EditNotePool[i - 1].MusicTime - GridOffset;
                }

                float NextMusicTime = MusicLength;
                if (i < EditNotePool.Count - 1)
                {
                    NextMusicTime = EditNotePool[i + 1].MusicTime - GridOffset;
                }

                if (Offset != 0)
                {
                    bool isRightNearLastNote = false;
                    if (((IntervalTime - LastMusicTime) > Sep / 2.0f) || (i == 0))
                    {
                        isRightNearLastNote = true;
                    }
                    if ((Offset <= Sep / 2.0f) && (isRightNearLastNote))
                    {
                        if ((i == 0) || ((LastMusicTime + Offset + (Sep / 2.0f)) <= IntervalTime))
                        {
                            if ((EditNotePool[i].MusicTime - Offset) >= 0)
                            {
                                EditNotePool[i].MusicTime -= Offset;
                            }
                        }
                        else
                        {
                            float NewOffset = IntervalTime % (Sep / 2.0f);
                            if ((EditNotePool[i].MusicTime - NewOffset) >= 0)
                            {
                                EditNotePool[i].MusicTime -= NewOffset;
                            }
                        }
                    }
                    else if ((i == EditNotePool.Count - 1) || ((NextMusicTime) >= (IntervalTime + Sep / 2.0f + (Sep - Offset))))
                    {
                        if ((EditNotePool[i].MusicTime + (Sep - Offset)) <= MusicLength)
                        {
                            EditNotePool[i].MusicTime += (Sep - Offset);
                        }
                    }
                    else
                    {
                        if ((IntervalTime <= LastMusicTime) && (i > 0) && (EditNotePool[i].MyNoteType != NoteDate.NoteType.Double))
                        {
                            EditNotePool[i].MusicTime = EditNotePool[i - 1].MusicTime + Sep / 2.0f;
                        }
                        else
                        {
                            float NewOffset = IntervalTime % (Sep / 2.0f);
                            if ((EditNotePool[i].MusicTime + ((Sep / 2.0f) - NewOffset)) <= MusicLength)
                            {
                                EditNotePool[i].MusicTime += (Sep / 2.0f) - NewOffset;
                            }
                        }
                    }
                }
            }

            if (isDouble)
            {
                EditNotePool[i + 1].MusicTime = EditNotePool[i].MusicTime;
            }
			EditNotePool[i].transform.position = OriginPosition + new Vector3 (EditNotePool[i].transform.position.x,
				0, EditNotePool[i].MusicTime * GameDate.AudioGame_DownSpeed);
        }
    }
    
    /// <summary>
    /// 只對齊Note的距離
    /// </summary>
    /// <param name="MusicLength">樂曲總長</param>
    /// <param name="GridOffset">鬼影Offset值</param>
    /// <param name="BPMCheckBeat">1 Beat幾格?</param>
    public void EditNotePool_BPMCheck2(float MusicLength, float GridOffset, int BPMCheckBeat)
    {
        float Sep = (60.0f / GameDate.BPM) / (float)(BPMCheckBeat);
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            bool isDouble = false;
            if ((i < EditNotePool.Count - 1) && (EditNotePool[i].MusicTime == EditNotePool[i + 1].MusicTime))
            {
                if ((EditNotePool[i].MyNoteType == NoteDate.NoteType.Normal) ||
                    (EditNotePool[i].MyNoteType == NoteDate.NoteType.Double))
                {
                    isDouble = true;
                }
            }

            if ((i > 0) && (EditNotePool[i].MyNoteType == NoteDate.NoteType.DragNote) && (EditNotePool[i - 1].MyNoteType == NoteDate.NoteType.DragNote))
            {
                EditNotePool[i].MusicTime = EditNotePool[i-1].MusicTime + Sep;
            }
            else if ((i == 0) || (EditNotePool[i].MusicTime != EditNotePool[i - 1].MusicTime))
            {
                float IntervalTime = EditNotePool[i].MusicTime - GridOffset;
                float Offset = IntervalTime % Sep;


                if (Offset != 0)
                {
                    if (Offset <= Sep / 2.0f)
                    {
                        if ((EditNotePool[i].MusicTime - Offset) >= 0)
                        {
                            EditNotePool[i].MusicTime -= Offset;
                        }
                    }
                    else
                    {
                        if ((EditNotePool[i].MusicTime + (Sep - Offset)) <= MusicLength)
                        {
                            EditNotePool[i].MusicTime += (Sep - Offset);
                        }
                    }
                }
            }

            if (isDouble)
            {
                EditNotePool[i + 1].MusicTime = EditNotePool[i].MusicTime;
            }
            EditNotePool[i].transform.position = OriginPosition + new Vector3(EditNotePool[i].transform.position.x,
                0, EditNotePool[i].MusicTime * GameDate.AudioGame_DownSpeed);
        }
    }
    
    /// <summary>
    /// 只對齊某個NOTE的距離
    /// </summary>
    /// <param name="Target">指定Note</param>
    /// <param name="MusicLength">樂曲總長</param>
    /// <param name="GridOffset">鬼影Offset值</param>
    /// <param name="BPMCheckBeat">1 Beat幾格?</param>
    public void Note_BPMCheck(Note Target, float MusicLength, float GridOffset, int BPMCheckBeat)
    {
        float Sep = (60.0f / GameDate.BPM) / (float)(BPMCheckBeat);
        float IntervalTime = Target.MusicTime - GridOffset;
        float Offset = IntervalTime % Sep;
        if (Offset != 0)
        {
            if (Offset <= Sep / 2.0f)
            {
                if ((Target.MusicTime - Offset) >= 0)
                {
                    Target.MusicTime -= Offset;
                }
            }
            else
            {
                Target.MusicTime += (Sep - Offset);
            }
            Target.transform.position = OriginPosition + new Vector3(Target.transform.position.x,
                0, Target.MusicTime * GameDate.AudioGame_DownSpeed);
        }
    }

    /// <summary>
    /// 判定是否儲存OK
    /// </summary>
    public bool CheckSaveOK()
    {
        bool retuenBool = false;
        if ((EditNotePool.Count > 80) && (EditNotePool[EditNotePool.Count - 1].MusicTime > 40))
        {
            retuenBool = true;
        }
        return retuenBool;
    }
    
    /// <summary>
    /// 保存Pattern 到 SongDates
    /// </summary>
    /// <param name="chapter">章節</param>
    /// <param name="Stage">關卡</param>
    /// <param name="Difficulty">難度</param>
    public bool PatternSave(int chapter, int Stage, int Difficulty, int sceneModeLv)
	{
        if (EditNotePool.Count > 0)
        {
            PatternToGameDate();
            PatternSaveToSongDates(chapter, Stage, Difficulty, sceneModeLv);
            return true;
        }
        else
        {
            Debug.Log("無游標");
            return false;
        }
    }
    
    /// <summary>
    /// 從GameDate讀取Pattern
    /// </summary>
    /// <param name="chapter">章節</param>
    /// <param name="Stage">關卡</param>
    /// <param name="Difficulty">快度</param>
    public bool PatternLoad(int chapter, int Stage, int Difficulty)
    {
        bool isSuccsece = false;
        GameDate.NoteList.Clear();
        GameDate.NotePosList.Clear();
        GameDate.NoteTypeList.Clear();
        GameDate.NoteValueList.Clear();

        if (GameDate.UseBasicSong)
        {
            if (GameDate.BasicSongDates[GameDate.SongID].LoadNoteList(chapter, Stage, Difficulty))
            {
                GameDate.NoteTotal = GameDate.NoteList.Count;
                isSuccsece = true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (GameDate.SongDates[GameDate.SongID].LoadNoteList(chapter, Stage, Difficulty))
            {
                GameDate.NoteTotal = GameDate.NoteList.Count;
                isSuccsece = true;
            }
            else
            {
                return false;
            }
        }

        switch (GameDate.chapter)
        {
            case 1:
                {
                    if (GameDate.Stage == 2)
                    {
                        PatternConvert(GameDate.chapter, false, false, true, false);
                    }
                }
                break;
        }

        RemoveALLNote();
        Debug.Log("RemoveNote-OK");
        StartCoroutine(InputNoteDate());
        Debug.Log("InputNoteDate-OK");
        return isSuccsece;
    }
    
    /// <summary>
    /// 直接 Pattern內容 讀取至GameDate
    /// </summary>
    /// <param name="notetime">notetime</param>
    /// <param name="notepos">notepos</param>
    /// <param name="notetype">notetype</param>
    /// <param name="notevalue">notevalue</param>
    public void PatternLoad(List<float> notetime, List<float> notepos, List<int> notetype, List<float> notevalue)
    {
        GameDate.NoteList.Clear();
        GameDate.NotePosList.Clear();
        GameDate.NoteTypeList.Clear();
        GameDate.NoteValueList.Clear();
        GameDate.NoteList = notetime;
        GameDate.NotePosList = notepos;
        GameDate.NoteTypeList = notetype;
        GameDate.NoteValueList = notevalue;
        switch (GameDate.chapter)
        {
            case 1:
                {
                    if (GameDate.Stage == 2)
                    {
                        PatternConvert(GameDate.chapter, false, false, true, false);
                    }
                    else
                    {
                        RemoveALLNote();
                        StartCoroutine(InputNoteDate());
                    }
                }
                break;
            default:
                {
                    RemoveALLNote();
                    StartCoroutine(InputNoteDate());
                }
                break;
        }
    }
    
    /// <summary>
    /// 修改GameDate內容到GameDate.SongDates
    /// </summary>
    /// <param name="chapter">章節</param>
    /// <param name="Stage">關卡</param>
    /// <param name="Difficulty">難度</param>
    public void PatternSaveToSongDates(int chapter, int Stage, int Difficulty, int sceneModeLv)
    {
        if (GameDate.UseBasicSong)
        {
            GameDate.BasicSongDates[GameDate.SongID].SaveNoteList(chapter, Stage, Difficulty, sceneModeLv, GameDate.Patternisdownload, GameDate.PatternId);//儲存Note

            GameDate.BasicSongDates[GameDate.SongID].UseTimeMode[GameDate.Difficulty - 1] = 0;//使用目前速度
            GameDate.BasicSongDates[GameDate.SongID].NewUseTimeModeSave(GameDate.SongID, GameDate.Difficulty - 1);//使用目前速度


            GameDate.BasicSongDates[GameDate.SongID].NewTimeSetValueSave(GameDate.SongID, GameDate.SongLength, GameDate.Difficulty - 1);//儲存目前速度值
        }
        else
        {
            GameDate.SongDates[GameDate.SongID].SaveNoteList(chapter, Stage, Difficulty, sceneModeLv, GameDate.Patternisdownload, GameDate.PatternId);//儲存Note

            GameDate.SongDates[GameDate.SongID].UseTimeMode[GameDate.Difficulty - 1] = 0;//使用目前速度
            GameDate.SongDates[GameDate.SongID].NewUseTimeModeSave(GameDate.SongID, GameDate.Difficulty - 1);//使用目前速度

            GameDate.SongDates[GameDate.SongID].NewTimeSetValueSave(GameDate.SongID, GameDate.SongLength, GameDate.Difficulty - 1);//儲存目前速度值
        }
    }
    
    /// <summary>
    /// 直接將 GameDate內容 轉換指定類型並讀取至編輯器
    /// </summary>
    /// <param name="chapter">章節</param>
    /// <param name="isDragNote">轉換成DragNote?</param>
    /// <param name="isDouble">轉換成Double?</param>
    /// <param name="isArrow">轉換成ArrowNote?</param>
    /// <param name="isHold">轉換成HoldNote?</param>
    public void PatternConvert(int chapter, bool isDragNote, bool isDouble, bool isArrow, bool isHold)
	{
        int TypeCount = GameDate.NoteTypeList.Count;

        for(int i =0; i<GameDate.NoteTypeList.Count; i++)
        {
            switch(GameDate.NoteTypeList[i])
            {
                case GameDate.qNormal:
                    break;
                case GameDate.qDragNote:
                    if (!isDragNote)
                    {
                        GameDate.NoteTypeList[i] = GameDate.qNormal;
                        GameDate.NoteValueList[i] = 0.0f;
                    }
                    break;
                case GameDate.qDoubleNote:
                    if (!isDouble)
                    {
                        if ((i < TypeCount - 1) && (Mathf.Abs(GameDate.NoteList[i+1]- GameDate.NoteList[i]) < 0.02f))
                        {
                            GameDate.NoteList.RemoveAt(i + 1);
                            GameDate.NotePosList.RemoveAt(i + 1);
                            GameDate.NoteTypeList.RemoveAt(i + 1);
                            GameDate.NoteValueList.RemoveAt(i + 1);
                            --TypeCount;
                        }

                        if (isArrow)
                        {
                            GameDate.NoteTypeList[i] = GameDate.qArrowNote;
                            GameDate.NoteValueList[i] = (UnityEngine.Random.Range(0, 8) * 45);
                        }
                        else
                        {
                            GameDate.NoteTypeList[i] = GameDate.qNormal;
                            GameDate.NoteValueList[i] = 0.0f;
                        }
                    }
                    break;
                case GameDate.qArrowNote:
                    if (!isArrow)
                    {
                        bool MakeDouble = false;
                        if (isDouble)
                        {
                            if (i == TypeCount - 1)
                            {
                                MakeDouble = true;
                            }
                            else if((GameDate.NoteList[i + 1]- GameDate.NoteList[i])> 0.1f)
                            {
                                MakeDouble = true;
                            }
                        }
                        if (MakeDouble)
                        {
                            GameDate.NoteTypeList[i] = GameDate.qDoubleNote;
                            GameDate.NoteValueList[i] = 1.0f;
                            GameDate.NoteList.Add(GameDate.NoteList[i]);
                            if (GameDate.NotePosList[i] > 0.0f)
                            {
                                GameDate.NotePosList.Add(GameDate.NotePosList[i] - 90.0f);
                            }
                            else
                            {
                                GameDate.NotePosList.Add(GameDate.NotePosList[i] + 90.0f);
                            }
                            GameDate.NoteTypeList.Add(GameDate.qDoubleNote);
                            GameDate.NoteValueList.Add(1.0f);
                        }
                        else
                        {
                            GameDate.NoteTypeList[i] = GameDate.qNormal;
                            GameDate.NoteValueList[i] = 0.0f;
                        }
                    }
                    break;
                case GameDate.qHoldNote:
                    if (!isHold)
                    {
                        if (isArrow)
                        {
                            GameDate.NoteTypeList[i] = GameDate.qArrowNote;
                            GameDate.NoteValueList[i] = (UnityEngine.Random.Range(0, 8) * 45);
                        }
                        else if (isDragNote)
                        {
                            float times = GameDate.NoteValueList[i] / 0.1f;
                            for (int j = 1; j < times; j++)
                            {
                                GameDate.NoteList.Add(GameDate.NoteList[i] + 0.083f * j);
                                GameDate.NotePosList.Add(GameDate.NotePosList[i]);
                                GameDate.NoteTypeList.Add(GameDate.qDragNote);
                                GameDate.NoteValueList.Add(0.0f);
                            }
                            GameDate.NoteTypeList[i] = GameDate.qNormal;
                            GameDate.NoteValueList[i] = 0.0f;
                        }
                        else
                        {
                            GameDate.NoteTypeList[i] = GameDate.qNormal;
                            GameDate.NoteValueList[i] = 0.0f;
                        }
                    }
                    break;
            }
        }
        GameDateNoteSequence();
        Debug.Log("PatternConvert-OK");
        RemoveALLNote();
        Debug.Log("RemoveNote-OK");
        StartCoroutine(InputNoteDate());
        Debug.Log("InputNoteDate-OK");
    }
    
    /// <summary>
    /// 根據GameDate.NoteList做由小到大排序
    /// </summary>
    private void GameDateNoteSequence()
    {
        for (int i = 0; i < GameDate.NoteList.Count; i++)
        {
            for (int p = i + 1; p < GameDate.NoteList.Count; p++)
            {
                if (GameDate.NoteList[p] < GameDate.NoteList[i])
                {
                    float SaveTime = GameDate.NoteList[i];
                    float SavePos = GameDate.NotePosList[i];
                    int SaveType = GameDate.NoteTypeList[i];
                    float SaveValue = GameDate.NoteValueList[i];

                    GameDate.NoteList[i] = GameDate.NoteList[p];
                    GameDate.NoteList[p] = SaveTime;
                    GameDate.NotePosList[i] = GameDate.NotePosList[p];
                    GameDate.NotePosList[p] = SavePos;
                    GameDate.NoteTypeList[i] = GameDate.NoteTypeList[p];
                    GameDate.NoteTypeList[p] = SaveType;
                    GameDate.NoteValueList[i] = GameDate.NoteValueList[p];
                    GameDate.NoteValueList[p] = SaveValue;
                }
            }
        }
    }
    
    /// <summary>
    /// 根據Note Type合新至GameDate
    /// </summary>
    public void PatternToGameDate()
    {
        EditNotePoolSequence();

        GameDate.NoteList.Clear();
        GameDate.NotePosList.Clear();
        GameDate.NoteTypeList.Clear();
        GameDate.NoteValueList.Clear();
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            GameDate.NoteList.Add(EditNotePool[i].MusicTime);
            GameDate.NotePosList.Add(EditNotePool[i].transform.position.x);
            switch (EditNotePool[i].MyNoteType)
            {
                case NoteDate.NoteType.DragNote:
                    GameDate.NoteTypeList.Add(GameDate.qDragNote);
                    GameDate.NoteValueList.Add(0.0f);
                    break;
                case NoteDate.NoteType.Normal:
                    GameDate.NoteTypeList.Add(GameDate.qNormal);
                    GameDate.NoteValueList.Add(0.0f);
                    break;
                case NoteDate.NoteType.Double:
                    GameDate.NoteTypeList.Add(GameDate.qDoubleNote);
                    GameDate.NoteValueList.Add(1.0f);
                    break;
                case NoteDate.NoteType.ArrowNote:
                    GameDate.NoteTypeList.Add(GameDate.qArrowNote);
                    if (NoteMoveType == Note.MoveType.Circle)
                    {
                        GameDate.NoteValueList.Add(EditNotePool[i].ArrowNoteAngle - EditNotePool[i].Angle);
                    }
                    else
                    {
                        GameDate.NoteValueList.Add(EditNotePool[i].ArrowNoteAngle);
                    }
                    break;
                case NoteDate.NoteType.HoldNote:
                    GameDate.NoteTypeList.Add(GameDate.qHoldNote);
                    GameDate.NoteValueList.Add(EditNotePool[i].HoldLength);
                    break;
            }
        }
    }
    
    /// <summary>
    /// 外匯至指定路徑
    /// </summary>
    /// <param name="path">路徑</param>
    public bool PatternExport(string path)
    {
        if (EditNotePool.Count > 0)
        {
            PatternToGameDate();
            DeleteFile(path);
            List<string> Song = new List<string>();
            Song.Add(ListFloatToString(GameDate.NoteList));
            Song.Add(ListFloatToString(GameDate.NotePosList));
            Song.Add(ListIntToString(GameDate.NoteTypeList));
            Song.Add(ListFloatToString(GameDate.NoteValueList));
            CreateSongPatternFile(path, Song);
            Debug.Log("PatternExport-OK:" + path);
            return true;
        }
        else
        {
            Debug.Log("無游標");
            return false;
        }
    }
    
    /// <summary>
    /// ALL 游標ONSET
    /// </summary>
    /// <param name="Offset">ALL Offset值</param>
    public void PatternOffset(float Offset)
    {
        for (int i = 0; i < EditNotePool.Count; i++)
        {
            EditNotePool[i].MusicTime += Offset;
            EditNotePool[i].transform.position = OriginPosition + new Vector3(EditNotePool[i].transform.position.x, 0, EditNotePool[i].MusicTime * GameDate.AudioGame_DownSpeed);
        }
    }
    
    /// <summary>
    /// 密度計算
    /// </summary>
    /// <param name="NoteList">NoteList</param>
    /// <param name="NoteTypeList">NoteTypeList</param>
    /// <returns>Key:2秒間隔 Value:加權後密度值</returns>
    private List<float> NoteDensityCal(List<float> NoteList, List<int> NoteTypeList)
    {
        List<float> NoteDensity = new List<float>();
        float MusicLength = (NoteList[NoteList.Count - 1]);
        NoteDensity.Clear();
        int Interval = 2;
        int BeginPoint = 0;
        for (int i = 0; i < ((MusicLength / Interval) - 1); i++)
        {
            NoteDensity.Add(0);
            for (int p = BeginPoint; p < NoteList.Count; p++)
            {
                if (NoteList[p] <= (i + 1) * Interval)
                {
                    switch (NoteTypeList[p])
                    {
                        case GameDate.qDragNote:
                            NoteDensity[i] += (DragNoteWeight);
                            break;
                        case GameDate.qNormal:
                            NoteDensity[i] += (NoteWeight);
                            break;
                        case GameDate.qDoubleNote:
                            NoteDensity[i] += (DoubleNoteWeight);
                            break;
                        case GameDate.qArrowNote:
                            NoteDensity[i] += (ArrowNoteWeight);
                            break;
                        case GameDate.qHoldNote:
                            NoteDensity[i] += (HoldNoteWeight);
                            break;
                    }
                    BeginPoint++;
                }
                else
                {
                    NoteDensity[i] = NoteDensity[i] / Interval;
                    break;
                }
                if (p == NoteList.Count - 1)
                {
                    NoteDensity[i] = NoteDensity[i] / Interval;
                }
            }
        }
        return NoteDensity;
    }
    
    /// <summary>
    /// 從 GameDate 拿NOTE資料CAL星星值計算指定NOTE類型密度
    /// </summary>
    /// <returns>除頭尾外最忙碌的密度值 - 平均密度值</returns>
    public float StarValueCal()
    {
        List<float> NoteDensity = NoteDensityCal(GameDate.NoteList, GameDate.NoteTypeList);
        float MusicLength = (GameDate.NoteList[GameDate.NoteList.Count - 1]);
        GameDate.NoteTotalPower = 0.0f;
        for (int i = 0; i < GameDate.NoteTypeList.Count; i++)
        {
            switch (GameDate.NoteTypeList[i])
            {
                case GameDate.qDragNote:
                    GameDate.NoteTotalPower += DragNoteWeight;
                    break;
                case GameDate.qNormal:
                    GameDate.NoteTotalPower += NoteWeight;
                    break;
                case GameDate.qDoubleNote:
                    GameDate.NoteTotalPower += DoubleNoteWeight;
                    break;
                case GameDate.qArrowNote:
                    GameDate.NoteTotalPower += ArrowNoteWeight;
                    break;
                case GameDate.qHoldNote:
                    GameDate.NoteTotalPower += HoldNoteWeight;
                    break;
            }
        }
        GameDate.StarValue = GameDate.NoteTotalPower / MusicLength;

        float HighDensity = 0;
        NoteDensity.Sort();
        int p = 0;
        for (int i = (NoteDensity.Count - 1); i > (NoteDensity.Count - 1) * 0.7f; i--)
        {
            p++;
            HighDensity += NoteDensity[i];
        }
        HighDensity /= p;
        float FinalAdj = HighDensity - GameDate.StarValue;
        FinalAdj = Mathf.Clamp(FinalAdj - 1.2f, 0, 1);
        if (MusicLength < 70.0f)
        {
            FinalAdj /= 2;
        }
        GameDate.StarValue += FinalAdj;
        float TimeADJ = 0;
        if (MusicLength < 120.0f)
        {
            TimeADJ = 1.0f - (MusicLength / 120.0f);
            TimeADJ = Mathf.Clamp(TimeADJ * 2.0f, 0, 1.5f);
            GameDate.StarValue -= TimeADJ;
        }
        if (MusicLength > 180.0f)
        {
            TimeADJ = (MusicLength - 180.0f) / 60.0f;
            TimeADJ = Mathf.Clamp(TimeADJ, 0, 1.0f);
            GameDate.StarValue += TimeADJ;
        }
        GameDate.StarValue = Mathf.Clamp(GameDate.StarValue, 0.5f, 20.0f);
        Debug.Log("StarValue:" + GameDate.StarValue);
        return GameDate.StarValue;
    }
    
    /// <summary>
    /// 指定NoteList,NoteTypeList計算指定NOTE類型密度
    /// </summary>
    /// <returns>除頭尾外最忙碌的密度值 - 平均密度值</returns>
    public float StarValueCal(List<float> NoteList, List<int> NoteTypeList)
    {
        List<float> NoteDensity = NoteDensityCal(NoteList, NoteTypeList);
        float MusicLength = (NoteList[NoteList.Count - 1]);
        float TotalPower = 0.0f;
        float StarValue = 0.0f;
        for (int i = 0; i < NoteTypeList.Count; i++)
        {
            switch (NoteTypeList[i])
            {
                case GameDate.qDragNote:
                    TotalPower += DragNoteWeight;
                    break;
                case GameDate.qNormal:
                    TotalPower += NoteWeight;
                    break;
                case GameDate.qDoubleNote:
                    TotalPower += DoubleNoteWeight;
                    break;
                case GameDate.qArrowNote:
                    TotalPower += ArrowNoteWeight;
                    break;
                case GameDate.qHoldNote:
                    TotalPower += HoldNoteWeight;
                    break;
            }
        }
        StarValue = TotalPower / MusicLength;

        float HighDensity = 0;
        NoteDensity.Sort();
        int p = 0;
        for (int i = (NoteDensity.Count - 1); i > (NoteDensity.Count - 1) * 0.7f; i--)
        {
            p++;
            HighDensity += NoteDensity[i];
        }
        HighDensity /= p;
        float FinalAdj = HighDensity - StarValue;
        FinalAdj = Mathf.Clamp(FinalAdj - 1.2f, 0, 1);
        if (MusicLength < 70.0f)
        {
            FinalAdj /= 2;
        }
        StarValue += FinalAdj;
        float TimeADJ = 0;
        if (MusicLength < 120.0f)
        {
            TimeADJ = 1.0f - (MusicLength / 120.0f);
            TimeADJ = Mathf.Clamp( TimeADJ * 2.0f, 0, 1.5f);
            StarValue -= TimeADJ;
        }
        if (MusicLength > 180.0f)
        {
            TimeADJ = (MusicLength - 180.0f) / 60.0f;
            TimeADJ = Mathf.Clamp(TimeADJ, 0, 1.0f);
            StarValue += TimeADJ;
        }
        StarValue = Mathf.Clamp(StarValue, 0.5f, 20.0f);
        Debug.Log("StarValue:" + StarValue);
        return StarValue;
    }
    
    /// <summary>
    /// 額外Note起始位置設定
    /// </summary>
    /// <param name="NewNote">新的Note</param>
    /// <param name="Pos_x">Note放置的位置</param>
    /// <param name="Count">目前NOTE起始計算到幾次?</param>
    /// <param name="MusicTime">音樂時間</param>
    private void NoteInitial(Note NewNote, float Pos_x, int Count, float MusicTime)
	{
		switch (NoteMoveType)
		{
            case Note.MoveType.Circle:
                NewNote.transform.position = OriginPosition;
                NewNote.Angle = OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed;//Circle專用
                if (NewNote.Angle > 360)
                {
                    NewNote.Angle -= 360.0f;
                }
                NewNote.CircleMode_Pos = Pos_x;
                break;
            case Note.MoveType.Down:
                NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, MusicTime * GameDate.AudioGame_DownSpeed);
                break;
        }
        NewNote.RestNote(MusicTime);
    }
    
    /// <summary>
    /// 抽新NOTE
    /// </summary>
    /// <param name="Pos_x">Note放置的位置</param>
    /// <param name="MusicTime">音樂時間</param>
    private GameObject CreationNote(float Pos_x, float MusicTime)
	{
        GameObject PushNote = FalseNote;
        PushNote = NotePool[0];
        PushNote.SetActive(true);
        NotePool.RemoveAt(0);
        NoteInitial(PushNote.GetComponent<Note>(), Pos_x, 1, MusicTime);

        return PushNote;
    }

    private GameObject CreationDoubleNote(float Pos_x, float MusicTime)
    {
        GameObject PushNote = FalseNote;
        PushNote = DoubleNotePool[0];
        PushNote.SetActive(true);
        DoubleNotePool.RemoveAt(0);
        NoteInitial(PushNote.GetComponent<Note>(), Pos_x, 2, MusicTime);

        return PushNote;
    }

    private GameObject CreationDragNote(float Pos_x, float MusicTime)
    {
        GameObject PushNote = FalseNote;
        PushNote = DragNotePool[0];
        PushNote.SetActive(true);
        DragNotePool.RemoveAt(0);
        NoteInitial(PushNote.GetComponent<Note>(), Pos_x, 0, MusicTime);

        return PushNote;
    }

    private GameObject CreationArrowNote(float Pos_x, float ArrowAngle, float MusicTime)
    {
        GameObject PushNote = FalseNote;
        PushNote = ArrowNotePool[0];
        PushNote.SetActive(true);
        ArrowNotePool.RemoveAt(0);
        NoteInitial(PushNote.GetComponent<Note>(), Pos_x, 1, MusicTime);
        PushNote.GetComponent<Note>().ArrowAngleSet(ArrowAngle);
        if (PushNote == FalseNote)
        {
            Debug.Log("游標不足");
        }
        return PushNote;
    }

    private GameObject CreationHoldNote(float Pos_x, float HoldTime, float MusicTime)
    {
        GameObject PushNote = FalseNote;
        PushNote = HoldNotePool[0];
        PushNote.SetActive(true);
        HoldNotePool.RemoveAt(0);
        HoldNoteInitial(PushNote.GetComponent<Note>(), Pos_x, 2, HoldTime, MusicTime);
        GameDate.NoteTotalPower += HoldNoteWeight;
        GameDate.NotePowerList.Add(HoldNoteWeight);
        return PushNote;
    }
    
    /// <summary>
    /// 額外Hold start =>目前Note固定寫法
    /// </summary>
    /// <param name="NewNote">新的Note</param>
    /// <param name="Pos_x">Note放置的位置</param>
    /// <param name="Count">目前NOTE起始計算到幾次?</param>
    /// <param name="HoldTime">Hold時間</param>
    /// <param name="MusicTime">音樂時間</param>
    private void HoldNoteInitial(Note NewNote, float Pos_x, int Count, float HoldTime, float MusicTime)
    {
        switch (NoteMoveType)
        {
            case Note.MoveType.Circle:
                NewNote.HoldLengthSet(HoldTime);
                NewNote.transform.position = OriginPosition;
                NewNote.Angle = OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed;//Circle專用
                if (NewNote.Angle > 360)
                {
                    NewNote.Angle -= 360.0f;
                }
                NewNote.CircleMode_Pos = Pos_x;
                break;
            case Note.MoveType.Down:
                NewNote.HoldLengthSet(HoldTime);
                NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, MusicTime * GameDate.AudioGame_DownSpeed);
                break;
        }
        NewNote.RestNote(MusicTime);
    }
    
    /// <summary>
    /// 儲存檔外匯
    /// </summary>
    /// <param name="path">路徑</param>
    /// <param name="info">List內容數</param>
    private void CreateSongPatternFile(string path, List<string> info)
    {
        StreamWriter sw;
        FileInfo t = new FileInfo(path);
        if (!t.Exists)
        {
            sw = t.CreateText();
        }
        else
        {
            sw = t.AppendText();
        }
        for (int i = 0; i < info.Count; i++)
        {
            sw.WriteLine(info[i]);
        }
        sw.Close();
        sw.Dispose();
    }
    
    /// <summary>
    /// 刪除檔案外匯
    /// </summary>
    /// <param name="path">路徑</param>
    private void DeleteFile(string path)
    {
        FileInfo t = new FileInfo(path);
        if (t.Exists)
        {
            t.Delete();
        }
    }
    
    /// <summary>
    /// 讀取檔案
    /// </summary>
    /// <param name="path">路徑</param>
    /// <returns>List內容</returns>
    private List<string> LoadFile(string path)
    {
        if (File.Exists(path))
        {
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(path);
            }
            catch (Exception)
            {
                return null;
            }
            string line;
            List<string> info = new List<string>();
            while ((line = sr.ReadLine()) != null)
            {
                info.Add(line);
            }
            sr.Close();
            sr.Dispose();
            return info;
        }
        return null;
    }
    
    /// <summary>
    /// List<float> 轉 String
    /// </summary>
    /// <param name="InputList">List<float></param>
    /// <returns>String</returns>
    private string ListFloatToString(List<float> InputList)
    {
        string s = string.Empty;
        for (int j = 0; j < InputList.Count; j++)
        {
            s += InputList[j].ToString("0.000", CultureInfo.InvariantCulture) + ",";
        }
        return s;
    }
    
    /// <summary>
    /// String 轉 List<float>
    /// </summary>
    /// <param name="InputString">InputString</param>
    /// <returns>List<float></returns>
    private List<float> StringToListFloat(string InputString)
    {
        List<float> List = new List<float>();
        if (InputString != string.Empty)
        {
            string[] InfoTurn = InputString.Split(new Char[] { ',' });
            if (InfoTurn != null)
            {
                for (int InfoCounter = 0; InfoCounter < InfoTurn.Length; InfoCounter++)
                {
                    if (InfoTurn[InfoCounter].Length > 0)
                    {
                        try
                        {
                            List.Add(float.Parse(InfoTurn[InfoCounter], CultureInfo.InvariantCulture));
                        }
                        catch (Exception)
                        {
                            //遇到空格亂碼..
                            Debug.Log("catchBug" + InfoCounter + ":" + InfoTurn[InfoCounter]);
                        }
                    }
                }
            }
            return List;
        }
        return List;
    }
    
    /// <summary>
    /// List<int> 轉 String
    /// </summary>
    /// <param name="InputList">List<int></param>
    /// <returns>String</returns>
    private string ListIntToString(List<int> InputList)
    {
        string s = string.Empty;
        for (int j = 0; j < InputList.Count; j++)
        {
            s += InputList[j].ToString(string.Empty) + ",";
        }
        return s;
    }

    /// <summary>
    /// String 轉 List<int>
    /// </summary>
    /// <param name="InputString">InputString</param>
    /// <returns>List<int></returns>
    private List<int> StringToListInt(string InputString)
    {
        List<int> List = new List<int>();
        if (InputString != string.Empty)
        {
            string[] InfoTurn = InputString.Split(new Char[] { ',' });
            if (InfoTurn != null)
            {
                for (int InfoCounter = 0; InfoCounter < InfoTurn.Length; InfoCounter++)
                {
                    if (InfoTurn[InfoCounter].Length > 0)
                    {
                        try
                        {
                            List.Add(int.Parse(InfoTurn[InfoCounter]));
                        }
                        catch (Exception)
                        {
                            //遇到空格亂碼..
                            Debug.Log("catchBug" + InfoCounter + ":" + InfoTurn[InfoCounter]);
                        }
                    }
                }
            }
            return List;
        }
        return List;
    }   
}
