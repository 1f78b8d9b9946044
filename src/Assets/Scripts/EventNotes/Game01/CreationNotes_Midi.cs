/*
 * Spawns rhythm-game notes from pooled GameObjects when the song clock reaches each time in
 * GameDate.NoteList, placing them by move type: falling Down, Circle around the player, or
 * Radiation from the origin. Start loads the chapter's prefabs and fills one pool per note kind.
 * Update advances Playtime, and Check_ListAddEnemy hands each due entry to AddNote, which picks a
 * Creation method; NoteInitial or HoldNoteInitial then positions and resets the note. Each spawn
 * adds its weight to GameDate's power totals and joins StageData's ActiveNoteList. Down mode can
 * also cycle a lock spawn point with particle markers, and pause, resume and retry arrive through
 * StageData events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreationNotes_Midi : MonoBehaviour {
    /// <summary>
    /// Its Y rotation is read in Circle mode to work out the angle at which a new note should
    /// appear.
    /// </summary>
    public Transform OriginPlayer;                  //玩家來源Trans

    /// <summary>
    /// Awake overwrites this by move type before any pooled note reads it; NoteInitial(type) copies
    /// it into each note's StartPos.
    /// </summary>
    private Vector3 OriginPosition = new Vector3(0, 0, 150);        //物件生成位置
    private Vector3 CreationRange = new Vector3(100, 0, 0);         //物件生成範圍

    /// <summary>
    /// Song clock in beat-scaled seconds, compared against the times in GameDate.NoteList;
    /// RetryEvent resets it to zero.
    /// </summary>
    private float Playtime;

    public Note.MoveType NoteMoveType = Note.MoveType.Down;         //MoveType
    /// <summary>
    /// Seconds between a note spawning and reaching the player, set in Awake, or in Start for
    /// Radiation; it also caps how long lock markers stay open.
    /// </summary>
    private float NoteDelayTime;                    //Note出現座標到Player的延遲
    private GameObject NotePrefab;                  //物件
    private GameObject DoubleNotePrefab;
    private GameObject DragNotePrefab;
    private GameObject ArrowNotePrefab;
    private GameObject HoldNotePrefab;
    /// <summary>
    /// Parent object for every pooled note, created in NotePoolInitial.
    /// </summary>
    private GameObject Pool;                        //物件池母節點

    /// <summary>
    /// Each pool ID is a round-robin cursor into its list; it wraps to 0 at the list end and jumps
    /// to the last index when the list grows.
    /// </summary>
    private int NotePoolID;                         //物件池ID
    private int DoubleNotePoolID;
    private int DragNotePoolID;
    private int HoldNotePoolID;
    private int ArrowNotePoolID;
    private List<GameObject> NotePool = new List<GameObject>();                                 //物件池
    private List<GameObject> DoubleNotePool = new List<GameObject>();
    private List<GameObject> DragNotePool = new List<GameObject>();
    private List<GameObject> HoldNotePool = new List<GameObject>();
    private List<GameObject> ArrowNotePool = new List<GameObject>();

    /// <summary>
    /// Empty sentinel object returned when no real note was produced; AddNote compares against it
    /// to tell a real spawn from a failed one.
    /// </summary>
    private GameObject FalseNote;

    #region Note權重
    /// <summary>
    /// Each weight is added to GameDate.NoteTotalPower and appended to NotePowerList once per
    /// spawned note of that kind; a failed spawn appends 0 instead.
    /// </summary>
    private float NoteWeight = 1f;                  //一般Note權重
    private float DoubleNoteWeight = .9f;           //DoubleNote權重
    private float DragNoteWeight = .5f;             //DragNote權重
    private float ArrowNoteWeight = 3f;            //ArrowNote權重
    private float HoldNoteWeight = 3f;             //HoldNote權重
    #endregion

    #region 最大最小值(上下蛋專用)
    /// <summary>
    /// Recomputed by CheckHorAngle as vMaxRange * MaxRange_Adj, so with the defaults it stays
    /// between 67.5 and 90.
    /// </summary>
    private float MaxRange = 90f;                   //Note X最大範圍
    private float vMaxRange = 90f;
    /// <summary>
    /// Circle-mode positions are clamped so their magnitude falls between MinRange and MaxRange,
    /// keeping the original sign.
    /// </summary>
    private float MinRange = 40f;                    //Note X最小範圍
    private float MaxRange_Adj = 1f;
    #endregion

    #region LockPos左右CallBack(上下蛋專用)
    public bool UseLockPos;
    /// <summary>
    /// Toggled or forced on by LockStartPosCal; while true, non-arrow Down notes spawn from
    /// LockStartPos instead of the top edge.
    /// </summary>
    private bool isLockPos = false;                     //是否LockPos
    public Note.LockMode LockMode;

    public bool ComboLockPos = false;
    /// <summary>
    /// Seconds of Playtime-independent frame time between lock-position changes; the timer uses
    /// unscaled Time.deltaTime.
    /// </summary>
    public float LockPosTime = 15f;                     //LockPos左右模式轉換時間
    private float LockPosTimer = 0;                     //LockPos左右模式轉換計時計數

    public GameObject[] LockStartFX;                    //LockPos的粒子特效
    /// <summary>
    /// Slot where the search for a free marker starts; it is left at the last slot used.
    /// </summary>
    private int LockStartFXID;                          //LockPos的粒子特效ID
    /// <summary>
    /// Last lock spawn point. Its X sign decides the side of the next one, and (0,0,0) lets the
    /// first pick come from the whole range.
    /// </summary>
    private Vector3 LockStartPos = new Vector3(0, 0, 0);            //Note LockPos座標
    #endregion

    #region RposRange (上下蛋專用)
    /// <summary>
    /// Index 0 holds the range used on narrow screens, index 1 the range for wide screens;
    /// RposRangeSet blends between them.
    /// </summary>
    public Vector2[] vRposRangeX = new Vector2[2];          //X範圍v
    public Vector2[] vRposRangeY = new Vector2[2];          //Y範圍v
    private Vector2 RposRangeX = new Vector2(-80, 80);      //X範圍
    private Vector2 RposRangeY = new Vector2(10, 80);       //Y範圍
    #endregion

    /// <summary>
    /// Chapter 1 loads style GameDate.NoteStyle for each kind and falls back to style 0, or the C
    /// arrow prefab, when that resource is missing.
    /// </summary>
    void NotePoolInitial() {
        #region NoteDate讀取
        if (GameDate.chapter == 1) {
            if (Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_Note") as GameObject) {
                NotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_Note") as GameObject;
            } else {
                NotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_0_Note") as GameObject;
            }
            if (Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_DoubleNote") as GameObject) {
                DoubleNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_DoubleNote") as GameObject;
            } else {
                DoubleNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_0_DoubleNote") as GameObject;
            }
            if (Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_DragNote") as GameObject) {
                DragNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_DragNote") as GameObject;
            } else {
                DragNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_0_DragNote") as GameObject;
            }
            if (Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_ArrowNote") as GameObject) {
                ArrowNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_ArrowNote") as GameObject;
            } else {
                ArrowNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_C_ArrowNote") as GameObject;
            }
            if (Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_HoldNote") as GameObject) {
                HoldNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_" + GameDate.NoteStyle + "_HoldNote") as GameObject;
            } else {
                HoldNotePrefab = Resources.Load("prefab/Note/Game01/Notes/G1_0_HoldNote") as GameObject;
            }
        } else {
            // Other chapters always use style 1 and load no HoldNote prefab, so HoldNotePrefab
            // stays null, no hold pool is built, and AddNote sends hold entries to CreationNote.
            int NoteStyle = 1;
            if (Resources.Load("prefab/Note/Game02/Notes/G2_" + NoteStyle + "_Note") as GameObject) {
                NotePrefab = Resources.Load("prefab/Note/Game02/Notes/G2_" + NoteStyle + "_Note") as GameObject;
            } else {
                NotePrefab = Resources.Load("prefab/Note/Game02/Notes/G2_0_Note") as GameObject;
            }
            if (Resources.Load("prefab/Note/Game02/Notes/G2_" + NoteStyle + "_DoubleNote") as GameObject) {
                DoubleNotePrefab = Resources.Load("prefab/Note/Game02/Notes/G2_" + NoteStyle + "_DoubleNote") as GameObject;
            } else {
                DoubleNotePrefab = Resources.Load("prefab/Note/Game02/Notes/G2_0_DoubleNote") as GameObject;
            }
            if (Resources.Load("prefab/Note/Game02/Notes/G2_" + NoteStyle + "_DragNote") as GameObject) {
                DragNotePrefab = Resources.Load("prefab/Note/Game02/Notes/G2_" + NoteStyle + "_DragNote") as GameObject;
            } else {
                DragNotePrefab = Resources.Load("prefab/Note/Game02/Notes/G2_0_DragNote") as GameObject;
            }
            if (Resources.Load("prefab/Note/Game02/Notes/G2_" + NoteStyle + "_ArrowNote") as GameObject) {
                ArrowNotePrefab = Resources.Load("prefab/Note/Game02/Notes/G2_" + NoteStyle + "_ArrowNote") as GameObject;
            } else {
                ArrowNotePrefab = Resources.Load("prefab/Note/Game02/Notes/G2_0_ArrowNote") as GameObject;
            }
        }
        #endregion

        Pool = new GameObject("Pool");  //建立母節點
        // FalseNote is never put in a pool, so comparing a returned object against it safely marks
        // a failed spawn.
        FalseNote = new GameObject("FalseNote");

        // The normal pool is filled without a null check, unlike the others, because every other
        // kind falls back to it when its prefab is absent.
        for (int i = 0; i < 70; i++) //Note
            NoteInitial(NoteDate.NoteType.Normal);
        if (DoubleNotePrefab) { //DoubleNote
            for (int i = 0; i < 60; i++)
                NoteInitial(NoteDate.NoteType.Double);
        }
        if (DragNotePrefab) {   //DragNote
            for (int i = 0; i < 70; i++)
                NoteInitial(NoteDate.NoteType.DragNote);
        }
        if (ArrowNotePrefab) {  //ArrowNote
            for (int i = 0; i < 20; i++)
                NoteInitial(NoteDate.NoteType.ArrowNote);
        }
        if (HoldNotePrefab) {   //HoldNote
            for (int i = 0; i < 20; i++)
                NoteInitial(NoteDate.NoteType.HoldNote);
        }
    }

    /// <summary>
    /// Any type without its own case, including Normal, builds a normal note.
    /// </summary>
    void NoteInitial(NoteDate.NoteType type) {
        GameObject NewTrack;
        switch (type) {
            default:
            case NoteDate.NoteType.Normal:
                NewTrack = Instantiate(NotePrefab);
                NotePool.Add(NewTrack);
                break;
            case NoteDate.NoteType.Double:
                NewTrack = Instantiate(DoubleNotePrefab);
                DoubleNotePool.Add(NewTrack);
                break;
            case NoteDate.NoteType.DragNote:
                NewTrack = Instantiate(DragNotePrefab);
                DragNotePool.Add(NewTrack);
                break;
            case NoteDate.NoteType.ArrowNote:
                NewTrack = Instantiate(ArrowNotePrefab);
                ArrowNotePool.Add(NewTrack);
                break;
            case NoteDate.NoteType.HoldNote:
                NewTrack = Instantiate(HoldNotePrefab);
                HoldNotePool.Add(NewTrack);
                break;
        }
        // The instance keeps the OriginPosition that Awake chose, since this runs from Start after
        // Awake.
        NewTrack.transform.parent = Pool.transform; //設為母節點子集
        NewTrack.GetComponent<Note>().StartPos = OriginPosition;
    }

    #region LockPos部分程式

    /// <summary>
    /// Frame-time timer: with LockPosTime 15 the lock state changes every 15 seconds of real play.
    /// </summary>
    void UseLockPosSet() {
        if (UseLockPos) {
            LockPosTimer += Time.deltaTime;
            if (LockPosTimer > LockPosTime) {
                LockPosTimer = 0;
                LockStartPosCal(ComboLockPos);
            }
        }
    }

    //LockPos座標計算與特效點開啟
    void LockStartPosCal(bool ComboLock) {
        // With ComboLock the lock stays on and only the position moves each cycle; otherwise each
        // call alternates between locking and unlocking.
        if (ComboLock)  //bool開關值
            isLockPos = true;
        else
            isLockPos = !isLockPos;
        if (isLockPos) {
            Vector3 TempLockPos;
            // The new point is taken on the opposite X side from the previous one. After x = 30 it
            // is drawn from [RposRangeX.x, -5]; after x = -30 from [5, RposRangeX.y]. The random Y
            // range is written into Z.
            if (LockStartPos.x > 0)
                TempLockPos = new Vector3(Random.Range(RposRangeX.x, -5), 0, Random.Range(RposRangeY.x, RposRangeY.y));
            else if (LockStartPos.x < 0)
                TempLockPos = new Vector3(Random.Range(5, RposRangeX.y), 0, Random.Range(RposRangeY.x, RposRangeY.y));
            else
                TempLockPos = new Vector3(Random.Range(RposRangeX.x, RposRangeX.y), 0, Random.Range(RposRangeY.x, RposRangeY.y));
            // Starting at LockStartFXID, at most three markers are tried with wraparound. The
            // first inactive one is moved and shown; each busy one passed over is scheduled to
            // close.
            if (LockStartFX.Length > 0) {
                int tempID = LockStartFXID;
                for (int i = 0; i < 3; i++) {
                    if (tempID >= LockStartFX.Length)
                        tempID = 0;
                    if (!LockStartFX[tempID].activeSelf) { //若該點沒發生則...
                        LockStartFXID = tempID;
                        LockStartFX[tempID].transform.position = TempLockPos;
                        StartCoroutine(LockStartFXShow(tempID));
                        break;
                    } else
                        StartCoroutine(LockStartFXClose(tempID, Mathf.Clamp(((OriginPosition.z - LockStartPos.z) / GameDate.AudioGame_DownSpeed), 0, NoteDelayTime)));
                    tempID++;
                }
            }
            // Updated only after the marker loop, so the close delays above use the previous
            // point.
            LockStartPos = TempLockPos;
        } else {
            // On unlock, only the marker at LockStartFXID is closed, with the same fall-time
            // delay.
            if (LockStartFX.Length > 0)
                if (LockStartFX[LockStartFXID].activeSelf)
                    StartCoroutine(LockStartFXClose(LockStartFXID, Mathf.Clamp(((OriginPosition.z - LockStartPos.z) / GameDate.AudioGame_DownSpeed), 0, NoteDelayTime)));
        }
    }
    /// <summary>
    /// The marker appears at once, and after half a second its scale starts ping-ponging between
    /// 1.2 and 1.
    /// </summary>
    IEnumerator LockStartFXShow(int Id) {
        LockStartFX[Id].SetActive(true);
        yield return new WaitForSeconds(.5f);
        LockStartFX[Id].GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.FormTo, new Vector3(1.2f, 1.2f, 1.2f), new Vector3(1f, 1f, 1f), 0.25f, iTween.LoopType.pingPong, iTween.EaseType.easeInBack);
    }
    /// <summary>
    /// After the delay, running tweens are stopped, the marker fades to zero alpha and zero scale
    /// over 0.5 s, then it is deactivated so LockStartPosCal can reuse it.
    /// </summary>
    IEnumerator LockStartFXClose(int Id, float lengthenTime) {
        yield return new WaitForSeconds(lengthenTime);
        iTween.Stop(LockStartFX[Id]);
        LockStartFX[Id].GetComponent<Tool_iTweenSet>().ColorTo(Tool_iTweenSet.RendererMode.Mesh, new Color(1f, 1f, 1f, 0), .5f);
        LockStartFX[Id].GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(0f, 0f, 0f), .5f);
        yield return new WaitForSeconds(.5f);
        LockStartFX[Id].SetActive(false);
    }
    /// <summary>
    /// Closes every active marker with no delay.
    /// </summary>
    public void CloseAllLockStartFXClose() {
        for (int i = 0; i < LockStartFX.Length; i++) {
            if (LockStartFX[i].activeSelf)
                StartCoroutine(LockStartFXClose(i, 0));
        }

    }
    #endregion

    #region Spin部分
    /// <summary>
    /// Pauses the tweens on active markers; inactive markers are skipped.
    /// </summary>
    void PauseEvent() {
        for (int i = 0; i < LockStartFX.Length; i++) {
            if (LockStartFX[i].activeSelf)
                iTween.Pause(LockStartFX[i]);
        }
    }

    void ResumeEvent() {
        for (int i = 0; i < LockStartFX.Length; i++) {
            if (LockStartFX[i].activeSelf)
                iTween.Resume(LockStartFX[i]);
        }
    }
    #endregion

    #region RposRange調整設定
    /// <summary>
    /// Picks lock ranges from the screen aspect ratio. Above 1.7 it uses index 1 and at or below
    /// 1.4 index 0. Between them it interpolates: at 1.5, (1.5 - 4/3) / 0.44444445 = 0.375, so the
    /// range is v[0] + 0.375 * (v[1] - v[0]).
    /// </summary>
    void RposRangeSet() {
        float ScreenRate = (float)Screen.width / (float)Screen.height;
        float vScreenRate = 0.44444445f;
        Vector2 vRangeX = vRposRangeX[1] - vRposRangeX[0];
        Vector2 vRangeY = vRposRangeY[1] - vRposRangeY[0];
        if (ScreenRate > 1.7f)
        {
            RposRangeX = vRposRangeX[1];
            RposRangeY = vRposRangeY[1];
        }
        else if (ScreenRate > 1.55f) {
            RposRangeX = vRposRangeX[0] + vRangeX * (ScreenRate - (4f / 3f)) / vScreenRate;
            RposRangeY = vRposRangeY[0] + vRangeY * (ScreenRate - (4f / 3f)) / vScreenRate;
        } else if (ScreenRate > 1.4f) {
            RposRangeX = vRposRangeX[0] + vRangeX * (ScreenRate - (4f / 3f)) / vScreenRate;
            RposRangeY = vRposRangeY[0] + vRangeY * (ScreenRate - (4f / 3f)) / vScreenRate;
        } else {
            RposRangeX = vRposRangeX[0];
            RposRangeY = vRposRangeY[0];
        }
    }
    #endregion

    #region OnEnable & OnDisable & Awake & Start & Update
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps one handler per enable, so a disabled
    /// spawner receives no pause, resume or retry calls.
    /// </summary>
    void OnEnable() {
        StageData.PauseEvent += PauseEvent;
        StageData.ResumeEvent += ResumeEvent;
        StageData.RetryEvent += RetryEvent;
    }

    void OnDisable() {
        StageData.PauseEvent -= PauseEvent;
        StageData.ResumeEvent -= ResumeEvent;
        StageData.RetryEvent -= RetryEvent;
    }

    void Awake() {
        switch (NoteMoveType) {
            case Note.MoveType.Down:
                // Uses the field's initial z of 150 before the reassignment below. With DownSpeed
                // 100 the delay is (150 + 100) / 100 = 2.5 s plus BgDelay.
                NoteDelayTime = ((OriginPosition.z + 100) / GameDate.AudioGame_DownSpeed) + GameDate.BgDelay;
                OriginPosition = new Vector3(0, 0, 150);
                CreationRange = new Vector3(100, 0, 0);
                break;
            case Note.MoveType.Circle:
                NoteDelayTime = 1f + GameDate.BgDelay;
                OriginPosition = new Vector3(0, 0, 0);
                CreationRange = new Vector3(90, 0, 0);
                break;
            // Radiation's delay depends on the note prefab's speed, so it is set in Start after
            // loading.
            case Note.MoveType.Radiation:
                OriginPosition = new Vector3(0, 0, 0);
                CreationRange = new Vector3(0, 0, 50);
                break;
        }
    }
    void Start() {
        // Must run before the Radiation line below, which reads NotePrefab. With SpeedVaule 50 the
        // delay is 100 / 50 = 2 s plus BgDelay.
        NotePoolInitial();
        if (NoteMoveType == Note.MoveType.Radiation)    //Note讀取後
            NoteDelayTime = (100 / NotePrefab.GetComponent<Note>().SpeedVaule) + GameDate.BgDelay;
        // Lock ranges are computed once, so later window resizes do not update them.
        if (UseLockPos)
            RposRangeSet();
    }
    void Update() {
        if (!GameDate.Pause) {
            if (GameDate.StageStatu == GameDate.StageStatus.Playing) {

                // Advances only while unpaused and playing, so spawn timing freezes with the
                // stage; BPMRate scales it against the chart times.
                Playtime += Time.deltaTime * StageData.BPMRate;

                switch (NoteMoveType) {
                    case Note.MoveType.Radiation:
                        break;
                    case Note.MoveType.Down:
                        // Lock cycling runs only in Down mode.
                        UseLockPosSet();
                        break;
                    case Note.MoveType.Circle:
                        break;
                }
                Check_ListAddEnemy(Playtime);
            }
        }
    }
    #endregion

    #region NoteListAddEnemy
    void Check_ListAddEnemy(float vTime) {
        // Recurses while the next entry is due, so every note whose time passed during a long
        // frame spawns in the same frame. It stops once NoteId reaches the end of the list.
        if ((GameDate.NoteId < GameDate.NoteList.Count) && (vTime >= GameDate.NoteList[GameDate.NoteId])) {
            if (NoteMoveType == Note.MoveType.Circle) {
                // Only its side effect on MaxRange is used here. It must run before the clamp so
                // the limit matches the angle at which the note will appear.
                CheckHorAngle();
                float TempPos = MinRange;
                // With MinRange 40 and MaxRange 67.5, a position of 20 becomes 40, 80 becomes
                // 67.5, and -20 becomes -40.
                if (GameDate.NotePosList[GameDate.NoteId] >= 0)
                    TempPos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], MinRange, MaxRange);
                else
                    TempPos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], -MaxRange, -MinRange);

                AddNote(GameDate.NoteTypeList[GameDate.NoteId],
                               TempPos,
                               GameDate.NoteValueList[GameDate.NoteId]);
                // NoteId is incremented only after AddNote, so AddNote's lookups into the SE lists
                // use the entry being spawned.
                GameDate.NoteId++;
            } else {
                AddNote(GameDate.NoteTypeList[GameDate.NoteId],
                               GameDate.NotePosList[GameDate.NoteId],
                               GameDate.NoteValueList[GameDate.NoteId]);
                GameDate.NoteId++;
            }
            Check_ListAddEnemy(vTime);
        }
    }
    #endregion

    //Note新增
    public void AddNote(int NoteType, float Pos, float NoteValue) {
        // Types 0 and 2–4 fall back to a normal note when their prefab is missing. Any type
        // outside 0–4 leaves the FalseNote sentinel.
        GameObject CreationObj = FalseNote;
        switch (NoteType) {
            case 0:
                //若有該NoteObj存在...
                if (DragNotePrefab)
                    CreationObj = CreationDragNote(Pos);
                else
                    CreationObj = CreationNote(Pos);
                break;
            case 1:
                CreationObj = CreationNote(Pos);
                break;
            case 2:
                if (DoubleNotePrefab)
                    CreationObj = CreationDoubleNote(Pos);
                else
                    CreationObj = CreationNote(Pos);
                break;
            case 3:
                if (ArrowNotePrefab)
                    CreationObj = CreationArrowNote(Pos, NoteValue);
                else
                    CreationObj = CreationNote(Pos);
                break;
            case 4:
                if (HoldNotePrefab)
                    CreationObj = CreationHoldNote(Pos, NoteValue);
                else
                    CreationObj = CreationNote(Pos);
                break;
        }
        // A real note is registered and given its sound data from the current NoteId entry. A
        // failed one records zero power and lowers NoteTotal so totals still match the notes
        // spawned.
        if (!CreationObj.Equals(FalseNote)) //若生成的Note不是假Note...
        {
            Note vNote = CreationObj.GetComponent<Note>();
            UnitySingletonG<StageData>.Instance.ActiveNoteList.Add(vNote);  //加入ActiveNoteList
            vNote.ID = GameDate.NoteSEId[GameDate.NoteId][0];               //設定Note之SE音效ID
            vNote.SEID = GameDate.NoteSEId[GameDate.NoteId];                //設定連擊SE音效ID
            vNote.SETime = GameDate.NoteSETime[GameDate.NoteId];
        } else {
            GameDate.NotePowerList.Add(0);
            GameDate.NoteTotal--;
            Debug.Log("NOTE不足，NoteTotal -1");
        }
    }
    /// <summary>
    /// 檢查是否為spin2模式並啟用對應Bool值
    /// </summary>
    public void CheckSpinMode() {
        // Only chapter 2 is checked. The flag is set when any chart position is negative, meaning
        // notes on both sides.
        if (GameDate.chapter == 2) {
            GameDate.SpinDoubleLine = false;
            for (int i = 0; i < GameDate.NotePosList.Count; i++) {
                if (GameDate.NotePosList[i] < 0) {
                    GameDate.SpinDoubleLine = true;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Predicts the player's yaw when a note arrives by adding rotation speed times the circle
    /// delay, wrapping values of 360 and above with modulo.
    /// </summary>
    bool CheckHorAngle() {
        float CalAngle = OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed * GameDate.NoteDelayTime(Note.MoveType.Circle);
        if (CalAngle >= 360f)
            CalAngle = CalAngle % 360f;


        // Near 90 or 270 degrees the full range is allowed, with MaxRange 90.
        if (((CalAngle > 80f) && (CalAngle < 100f)) || ((CalAngle > 260f) && (CalAngle < 280f))) {
            MaxRange_Adj = 1;
            MaxRange = vMaxRange * MaxRange_Adj;
        } else {
            if (((CalAngle > 20f) && (CalAngle < 160f)) || ((CalAngle > 200f) && (CalAngle < 340f))) {
                // Between the full and reduced zones, MaxRange shrinks linearly with distance from
                // the nearest full zone. At 50 degrees the distance is 30, so the factor is 1 -
                // 0.25 * 30 / 55 ≈ 0.864 and MaxRange ≈ 77.7.
                float CalAngle_Adj = 0f;
                if ((CalAngle > 20f) && (CalAngle <= 80f))
                    CalAngle_Adj = 80f - CalAngle;
                else if ((CalAngle < 160f) && (CalAngle >= 100f))
                    CalAngle_Adj = CalAngle - 100f;
                else if ((CalAngle > 200f) && (CalAngle <= 260f))
                    CalAngle_Adj = 260f - CalAngle;
                else if ((CalAngle < 340f) && (CalAngle >= 280f))
                    CalAngle_Adj = CalAngle - 280f;
                CalAngle_Adj = Mathf.Clamp(CalAngle_Adj, 0f, 55f);
                MaxRange_Adj = 1f - .25f * (CalAngle_Adj / 55f);
                MaxRange = vMaxRange * MaxRange_Adj;
            } else {
                // Within 20 degrees of 0 or 180, and at exactly the zone edges, the factor is 0.75
                // and MaxRange is 67.5.
                MaxRange_Adj = .75f;
                MaxRange = vMaxRange * MaxRange_Adj;
            }

        }
        // True within 35 degrees of 90 or 270.
        if (((CalAngle > 55f) && (CalAngle < 125f)) || ((CalAngle > 235f) && (CalAngle < 305f)))
            return true;
        return false;
    }
    #region NoteCreationCode

    /// <summary>
    /// Positions a pooled note for the current move type, then calls RestNote with the current
    /// Playtime.
    /// </summary>
    void NoteInitial(Note NewNote, float Pos_x, int Count) {
        switch (NoteMoveType) {
            case Note.MoveType.Radiation:
                NewNote.transform.position = OriginPosition;
                // In Radiation mode the chart position is used as the travel angle, not as an
                // offset.
                NewNote.Angle = Pos_x;
                break;
            case Note.MoveType.Circle:
                NewNote.transform.position = OriginPosition;
                // Matches the predicted angle in CheckHorAngle, but subtracts 360 only once and
                // only above 360.
                NewNote.Angle = OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed * GameDate.NoteDelayTime(Note.MoveType.Circle);
                if (NewNote.Angle > 360f)
                    NewNote.Angle -= 360f;
                NewNote.CircleMode_Pos = Pos_x;
                break;
            case Note.MoveType.Down:
                // Arrow notes ignore lock mode and always start from the top edge offset by Pos_x.
                if (NewNote.MyNoteType == NoteDate.NoteType.ArrowNote)
                    NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, 0);
                else {
                    if (UseLockPos) {
                        if (isLockPos == true) {
                            NewNote.isLockPos = true;
                            NewNote.transform.position = LockStartPos;
                            NewNote.LockStartPos = LockStartPos;
                            // A locked note starts at the lock point and heads for its lane at z =
                            // -100, moving in the configured LockMode.
                            NewNote.TragetPos = new Vector3(0, 0, -100f) + new Vector3(Pos_x, 0, 0);
                            NewNote.MyLockMode = LockMode;
                        } else {
                            NewNote.isLockPos = false;
                            NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, 0);
                        }
                    } else
                        NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, 0);
                }
                break;
        }
        NewNote.RestNote(Playtime);
    }

    /// <summary>
    /// Uses the slot under the cursor only if it is inactive. Otherwise the pool grows by one, the
    /// cursor moves to the new instance, and the method retries on it. The cursor then passes the
    /// end and wraps to 0.
    /// </summary>
    GameObject CreationNote(float Pos_x) {
        GameObject TempObj = FalseNote;
        if (!NotePool[NotePoolID].activeSelf) {
            TempObj = NotePool[NotePoolID];
            TempObj.SetActive(true);
            NoteInitial(TempObj.GetComponent<Note>(), Pos_x, 1);
            GameDate.NoteTotalPower += NoteWeight;
            GameDate.NotePowerList.Add(NoteWeight);
            NotePoolID++;
            if (NotePoolID >= NotePool.Count)
                NotePoolID = 0;
        }
        if (((Object)TempObj) == ((Object)FalseNote)) {
            NoteInitial(NoteDate.NoteType.Normal);
            NotePoolID = NotePool.Count - 1;   //使用新增的Note
            TempObj = CreationNote(Pos_x);
            Debug.Log("游標不足");
        }
        return TempObj;
    }
    /// <summary>
    /// Same reuse-or-grow rule as CreationNote, for the double pool.
    /// </summary>
    GameObject CreationDoubleNote(float Pos_x) {
        GameObject TempObj = FalseNote;
        if (!DoubleNotePool[DoubleNotePoolID].activeSelf) {
            TempObj = DoubleNotePool[DoubleNotePoolID];
            TempObj.SetActive(true);
            NoteInitial(TempObj.GetComponent<Note>(), Pos_x, 2);
            GameDate.NoteTotalPower += DoubleNoteWeight;
            GameDate.NotePowerList.Add(DoubleNoteWeight);
            DoubleNotePoolID++;
            if (DoubleNotePoolID >= DoubleNotePool.Count)
                DoubleNotePoolID = 0;
        }
        if (((Object)TempObj) == ((Object)FalseNote)) {
            NoteInitial(NoteDate.NoteType.Double);
            DoubleNotePoolID = DoubleNotePool.Count - 1;   //使用新增的Note
            TempObj = CreationDoubleNote(Pos_x);
            Debug.Log("游標不足");
        }
        return TempObj;
    }
    /// <summary>
    /// Same reuse-or-grow rule as CreationNote, for the drag pool.
    /// </summary>
    GameObject CreationDragNote(float Pos_x) {
        GameObject TempObj = FalseNote;
        if (!DragNotePool[DragNotePoolID].activeSelf) {
            TempObj = DragNotePool[DragNotePoolID];
            TempObj.SetActive(true);
            NoteInitial(TempObj.GetComponent<Note>(), Pos_x, 0);
            GameDate.NoteTotalPower += DragNoteWeight;
            GameDate.NotePowerList.Add(DragNoteWeight);
            DragNotePoolID++;
            if (DragNotePoolID >= DragNotePool.Count)
                DragNotePoolID = 0;
        }
        if (((Object)TempObj) == ((Object)FalseNote)) {
            NoteInitial(NoteDate.NoteType.DragNote);
            DragNotePoolID = DragNotePool.Count - 1;   //使用新增的Note
            TempObj = CreationDragNote(Pos_x);
            Debug.Log("游標不足");
        }
        return TempObj;
    }
    GameObject CreationArrowNote(float Pos_x, float ArrowAngle) {
        GameObject TempObj = FalseNote;
        if (!ArrowNotePool[ArrowNotePoolID].activeSelf) {
            TempObj = ArrowNotePool[ArrowNotePoolID];
            TempObj.SetActive(true);
            NoteInitial(TempObj.GetComponent<Note>(), Pos_x, 1);
            // The arrow direction is applied after the common positioning and reset.
            TempObj.GetComponent<Note>().ArrowAngleSet(ArrowAngle);
            GameDate.NoteTotalPower += ArrowNoteWeight;
            GameDate.NotePowerList.Add(ArrowNoteWeight);
            ArrowNotePoolID++;
            if (ArrowNotePoolID >= ArrowNotePool.Count)
                ArrowNotePoolID = 0;
        }
        if (((Object)TempObj) == ((Object)FalseNote)) {
            NoteInitial(NoteDate.NoteType.ArrowNote);
            ArrowNotePoolID = ArrowNotePool.Count - 1;   //使用新增的Note
            TempObj = CreationArrowNote(Pos_x, ArrowAngle);
            Debug.Log("游標不足");
        }
        return TempObj;
    }
    /// <summary>
    /// Same reuse-or-grow rule as CreationNote, but positioning goes through HoldNoteInitial so the
    /// hold length is set.
    /// </summary>
    GameObject CreationHoldNote(float Pos_x, float HoldTime) {
        GameObject TempObj = FalseNote;
        if (!HoldNotePool[HoldNotePoolID].activeSelf) {
            TempObj = HoldNotePool[HoldNotePoolID];
            TempObj.SetActive(true);
            HoldNoteInitial(TempObj.GetComponent<Note>(), Pos_x, 2, HoldTime);
            GameDate.NoteTotalPower += HoldNoteWeight;
            GameDate.NotePowerList.Add(HoldNoteWeight);
            HoldNotePoolID++;
            if (HoldNotePoolID >= HoldNotePool.Count)
                HoldNotePoolID = 0;
        }
        if (((Object)TempObj) == ((Object)FalseNote)) {
            NoteInitial(NoteDate.NoteType.HoldNote);
            HoldNotePoolID = HoldNotePool.Count - 1;   //使用新增的Note
            TempObj = CreationHoldNote(Pos_x, HoldTime);
            Debug.Log("游標不足");
        }
        return TempObj;
    }
    /// <summary>
    /// Sets the hold length before positioning in every mode. Down mode has no lock branch, so hold
    /// notes always start from the top edge.
    /// </summary>
    void HoldNoteInitial(Note NewNote, float Pos_x, int Count, float HoldTime) {
        switch (NoteMoveType) {
            case Note.MoveType.Radiation:
                NewNote.HoldLengthSet(HoldTime);
                NewNote.transform.position = OriginPosition;
                NewNote.Angle = Pos_x;
                break;
            case Note.MoveType.Circle:
                NewNote.HoldLengthSet(HoldTime);
                NewNote.transform.position = OriginPosition;
                NewNote.Angle = OriginPlayer.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed * GameDate.NoteDelayTime(Note.MoveType.Circle);
                if (NewNote.Angle > 360f)
                    NewNote.Angle -= 360f;
                NewNote.CircleMode_Pos = Pos_x;
                break;
            case Note.MoveType.Down:
                NewNote.HoldLengthSet(HoldTime);
                NewNote.transform.position = OriginPosition + new Vector3(Pos_x, 0, 0);
                break;
        }
        NewNote.RestNote(Playtime);
    }
    #endregion
    /// <summary>
    /// Restarts the song clock and the expected note count. NoteDataReset clears the lock state so
    /// the next run starts unlocked.
    /// </summary>
    public void RetryEvent() {
        Playtime = 0;
        GameDate.NoteTotal = GameDate.NoteList.Count;
        NoteDataReset();
    }

    void NoteDataReset() {
        LockPosTimer = 0;           //LockPos左右模式轉換計時計數
        isLockPos = false;          //是否LockPos
        LockStartFXID = 0;          //LockPos的粒子特效ID
    }
}
