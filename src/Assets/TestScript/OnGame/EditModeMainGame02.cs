/*
 * Spawns pooled note objects around a rotating origin in time with a song, in one of two modes
 * chosen by GameDate.MidiMode. In MIDI mode Playtime advances by scaled frame time, and
 * CreationMidiNote and AutoPlayMidiBG walk three time-sorted MidiNoteData lists by cursor.
 * Otherwise Playtime follows AudioBG.time and Check_ListAddEnemy walks GameDate's parallel note
 * lists. Both paths clamp a position and call AddNote, which picks a pool, takes the slot at that
 * pool's cursor and registers the note in StageData's active list. Start must build the pools
 * before Start_RunGame is called, and in MIDI mode ImportMidiDatas must supply the lists first.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditModeMainGame02 : MonoBehaviour {

    private bool RunGame;
    public AudioSource AudioBG;
    /// <summary>
    /// Spawn point for every note; Awake replaces this default with the object's own position
    /// before Start hands it to the pooled notes.
    /// </summary>
    Vector3 OriginPosition = new Vector3(-2000, 0, 0);
    public GameObject MainScene;
    public Transform Origin;
    /// <summary>
    /// Note positions are clamped to a band on either side of zero, with a magnitude between
    /// MinRange and MaxRange (40 to 90).
    /// </summary>
    private float MaxRange = 90, vMaxRange = 90, MinRange = 40, MaxRange_Adj = 1;
    /// <summary>
    /// Playtime is the song clock that note times are compared with; NoteDelayTime is how long a
    /// note takes to travel, fetched for the Circle move type.
    /// </summary>
    private float Playtime, NoteDelayTime;
    private bool isPoolInitial;
    public GameObject NotePrefab, DoubleNotePrefab, DragNotePrefab, ArrowNotePrefab;
    private GameObject Pool;
    GameObject[] NotePool;
    private int NotePoolID;
    GameObject[] DoubleNotePool;
    private int DoubleNotePoolID;
    GameObject[] DragNotePool;
    private int DragNotePoolID;
    GameObject[] ArrowNotePool;
    private int ArrowNotePoolID;
    /// <summary>
    /// Empty sentinel object returned by the Creation methods when no pool slot is free; AddNote
    /// compares against it instead of against null.
    /// </summary>
    private GameObject FalseNote;
    /// <summary>
    /// Cursors into the three MIDI lists; each points at the next entry not yet handled.
    /// </summary>
    private int GameMidiId, BGMidiId, BPMRateId;
    private List<MidiNoteData> GameMidiDatas, BGMidiDatas, BPMRateDatas;
    public float PhaseTimer = 0;
    /// <summary>
    /// Builds the pools once: 40 normal notes always, and 40 double, 50 drag and 20 arrow notes
    /// only when the matching prefab is assigned. A missing prefab leaves that array null, so later
    /// code checks the prefab before touching an optional pool.
    /// </summary>
    void NotePoolInitial()
    {
        Pool = new GameObject("Pool");
        FalseNote = new GameObject("FalseNote");

        NotePool = new GameObject[40];
        for (int i=0;i< NotePool.Length;i++) {
            NotePool[i] = Instantiate(NotePrefab) as GameObject;
            NoteInitial(NotePool[i]);
        }
        if (DoubleNotePrefab) {
            DoubleNotePool = new GameObject[40];
            for (int i = 0; i < DoubleNotePool.Length; i++) {
                DoubleNotePool[i] = Instantiate(DoubleNotePrefab) as GameObject;
                NoteInitial(DoubleNotePool[i]);
            }
        }
        if (DragNotePrefab) {
            DragNotePool = new GameObject[50];
            for (int i = 0; i < DragNotePool.Length; i++) {
                DragNotePool[i] = Instantiate(DragNotePrefab) as GameObject;
                NoteInitial(DragNotePool[i]);
            }
        }
        if (ArrowNotePrefab) {
            ArrowNotePool = new GameObject[20];
            for (int i = 0; i < ArrowNotePool.Length; i++) {
                ArrowNotePool[i] = Instantiate(ArrowNotePrefab) as GameObject;
                NoteInitial(ArrowNotePool[i]);
            }
        }

    }
    /// <summary>
    /// Parents a pooled note under Pool and gives it OriginPosition as its start position.
    /// </summary>
    void NoteInitial(GameObject iNote) {
        iNote.transform.parent = Pool.transform;
        iNote.GetComponent<Note>().StartPos = OriginPosition;
    }
    /// <summary>
    /// Expects game notes, background sounds and BPM changes at indexes 0, 1 and 2; with fewer than
    /// three lists it only logs, and the fields keep whatever they held before.
    /// </summary>
    public void ImportMidiDatas(List<List<MidiNoteData>> MidiDatasLists) {
        if (MidiDatasLists.Count >= 3) {
            GameMidiDatas = MidiDatasLists[0];
            BGMidiDatas = MidiDatasLists[1];
            BPMRateDatas = MidiDatasLists[2];
        }
        else {
            Debug.Log("MidiDatasLists資料不足");
        }
    }
    /// <summary>
    /// Moves each cursor to the first entry whose time is at or after NowTime, so play can resume
    /// mid-song. For example, times 0.5, 1.0, 2.0 with NowTime 1.0 give index 1; an empty list or a
    /// NowTime past the end gives Count, which stops that list from producing anything.
    /// </summary>
    void MidiIdSet(float NowTime) {
        GameMidiId = 0;
        BGMidiId = 0;
        BPMRateId = 0;
        while (GameMidiId < GameMidiDatas.Count) {
            if (GameMidiDatas[GameMidiId].time >= NowTime) {
                break;
            }
            GameMidiId++;
        }
        while (BGMidiId < BGMidiDatas.Count) {
            if (BGMidiDatas[BGMidiId].time >= NowTime) {
                break;
            }
            BGMidiId++;
        }
        while (BPMRateId < BPMRateDatas.Count) {
            if (BPMRateDatas[BPMRateId].time >= NowTime) {
                break;
            }
            BPMRateId++;
        }
    }
    
    /// <summary>
    /// Spawns the note at the game cursor once Playtime has strictly passed its time. A type 2
    /// entry recurses, so the next entry also spawns this frame if it is due; a run of due type 2
    /// entries all spawn together, while other types spawn one per frame.
    /// </summary>
    void CreationMidiNote() {
        // 生成Note訊息
        if (GameMidiId < GameMidiDatas.Count && Playtime > GameMidiDatas[GameMidiId].time) {
            // Positions keep their sign but are forced into the band: 10 becomes 40, -100 becomes
            // -90, and 0 counts as positive and becomes 40.
            float pos = MinRange;
            if (GameMidiDatas[GameMidiId].Pos >= 0) {
                pos = Mathf.Clamp(GameMidiDatas[GameMidiId].Pos, MinRange, MaxRange);
            }
            else {
                pos = Mathf.Clamp(GameMidiDatas[GameMidiId].Pos, -MaxRange, -MinRange);
            }
            AddNote(GameMidiDatas[GameMidiId].Type, pos, GameMidiDatas[GameMidiId].NoteValue, GameMidiDatas[GameMidiId]);
            if (GameMidiDatas[GameMidiId].Type == 2) {
                GameMidiId++;
                CreationMidiNote();
            }
            else {
                GameMidiId++;
            }
        }
    }
    /// <summary>
    /// Applies due BPM changes and plays due background sounds for the MIDI path.
    /// </summary>
    void AutoPlayMidiBG() {
        // 生成BPM訊息
        if (BPMRateId < BPMRateDatas.Count && Playtime > BPMRateDatas[BPMRateId].time && BPMRateDatas[BPMRateId].Type == 4) {
            // The BPM cursor advances only on a type 4 entry; the new rate is clamped to 0.5 to 2
            // and speeds or slows Playtime in Update.
            StageData.BPMRate = Mathf.Clamp(BPMRateDatas[BPMRateId].NoteValue, 0.5f, 2f);
            BPMRateId++;
        }
        // 生成背景音效訊息
        if (BGMidiId < BGMidiDatas.Count && Playtime > BGMidiDatas[BGMidiId].time + NoteDelayTime* StageData.BPMRate* StageData.PlaySpeed) {
            // Background sounds wait out the note travel time, scaled like Playtime. With
            // NoteDelayTime 2, both rates 1 and an event at time 3, the sound plays once Playtime
            // passes 5. The recursion below plays every event due this frame.
            UnitySingletonG<SEPlayerSystem>.Instance.PlayMidiBG(BGMidiDatas[BGMidiId]);
            BGMidiId++;
            AutoPlayMidiBG();
        }
    }
    /// <summary>
    /// Both branches set the same state. Only outside chapter 2 does the object switch itself off,
    /// which also holds back Start until something reactivates it. The origin spins about y at
    /// AudioGame_RotationSpeed through its Tool_transform.
    /// </summary>
    void Awake () {
        if (GameDate.chapter == 2){
            OriginPosition = transform.position;
            GameDate.SpinDoubleLine = true;
            NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Circle);
            Origin.GetComponent<Tool_transform>().RotationValue = new Vector3(0, GameDate.AudioGame_RotationSpeed, 0);
        }else{
            OriginPosition = transform.position;
            GameDate.SpinDoubleLine = true;
            NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Circle);
            Origin.GetComponent<Tool_transform>().RotationValue = new Vector3(0, GameDate.AudioGame_RotationSpeed, 0);
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Guards pool creation so it runs once; it also switches GameDate.AutoPlay on.
    /// </summary>
    void Start () {
        if (!isPoolInitial) {
            NotePoolInitial();
            isPoolInitial = true;
            GameDate.AutoPlay = true;
        }
	}
    /// <summary>
    /// Coroutine that starts play from NowTime in MIDI mode, or otherwise from AudioBG's current
    /// time after a one-second lead-in.
    /// </summary>
    public System.Collections.IEnumerator Start_RunGame(float NowTime) {
        NoteDelayTime = GameDate.NoteDelayTime(Note.MoveType.Circle);
        if (GameDate.MidiMode) {
            MainScene.SetActive(true);
            RunGame = true;
            GameDate.Pause = false;
            MidiIdSet(NowTime);
            Playtime = NowTime;

            // Turns the origin to where it would face after spinning from 90 degrees for Playtime
            // seconds: speed 30 and Playtime 5 give (90+150)%360 = 240.
            float Angle = (90 + Playtime * GameDate.AudioGame_RotationSpeed) % 360;
            Origin.localEulerAngles = new Vector3(0, Angle, 0);
            Origin.gameObject.SetActive(true);
            Origin.GetComponent<Tool_transform>().enabled = true;
        }
        else {
            MainScene.SetActive(true);
            RunGame = true;
            GameDate.Pause = false;
            float Angle = (90 + AudioBG.time * GameDate.AudioGame_RotationSpeed) % 360;
            Origin.localEulerAngles = new Vector3(0, Angle, 0);
            Origin.gameObject.SetActive(true);
            Origin.GetComponent<Tool_transform>().enabled = true;
            // PhaseTimer starts one second behind the audio, and Update advances it during the
            // wait below, so Playtime reaches AudioBG.time just as the clip starts.
            PhaseTimer = AudioBG.time - 1f;
            yield return new WaitForSeconds(1f);
            AudioBG.Play();
        }
    }
    /// <summary>
    /// Halts play, hides the scene and origin, and removes every active note.
    /// </summary>
    public void StopGame() {
        StopCoroutine("ReadyPlaySE");
        RunGame = false;
        GameDate.Pause = true;
        MainScene.SetActive(false);
        Origin.gameObject.SetActive(false);
        Origin.GetComponent<Tool_transform>().enabled = false;
        // 移除所有物件Note
        while(UnitySingletonG<StageData>.Instance.ActiveNoteList.Count > 0) {
            // DelNote must take the note out of ActiveNoteList, since the loop ends only when the
            // list is empty.
            UnitySingletonG<StageData>.Instance.ActiveNoteList[0].DelNote(-1);
        }
    }
    // Update is called once per frame
    void Update () {
        // In MIDI mode time is synthetic and scaled by BPMRate and PlaySpeed. Otherwise it follows
        // the audio clip, offset by NoteDelayTime so notes spawn that far ahead of their audio
        // time, with PhaseTimer standing in while the clip is not playing.
        if (RunGame) {
            if (GameDate.MidiMode) {
                Playtime += Time.deltaTime * StageData.BPMRate * StageData.PlaySpeed;
                CreationMidiNote();
                AutoPlayMidiBG();
            }
            else {
                if (AudioBG.isPlaying) {
                    Playtime = AudioBG.time + NoteDelayTime;
                }
                else {
                    PhaseTimer += Time.deltaTime;
                    Playtime = PhaseTimer + NoteDelayTime;
                }
                Check_ListAddEnemy(Playtime);
            }
        }
    }
    /// <summary>
    /// Reads GameDate's parallel lists (time, type, position, value) at NoteId. It spawns one due
    /// note per call, or two when the first is type 2 and the next is due too. Unlike the MIDI
    /// path, the time test here is inclusive.
    /// </summary>
    void Check_ListAddEnemy(float vTime){
        if (GameDate.NoteId < GameDate.NoteList.Count) {
            if (vTime >= GameDate.NoteList[GameDate.NoteId]) {
                if (GameDate.NoteTypeList[GameDate.NoteId] == 2) {
                    float pos = MinRange;
                    if (GameDate.NotePosList[GameDate.NoteId] >= 0) {
                        pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], MinRange, MaxRange);
                    }
                    else {
                        pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], -MaxRange, -MinRange);
                    }
                    AddNote(GameDate.NoteTypeList[GameDate.NoteId], pos, GameDate.NoteValueList[GameDate.NoteId]);
                    GameDate.NoteId += 1;
                    if (GameDate.NoteId < GameDate.NoteList.Count) {
                        if (vTime >= GameDate.NoteList[GameDate.NoteId]) {
                            if (GameDate.NotePosList[GameDate.NoteId] >= 0) {
                                pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], MinRange, MaxRange);
                            }
                            else {
                                pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], -MaxRange, -MinRange);
                            }
                            AddNote(GameDate.NoteTypeList[GameDate.NoteId], pos, GameDate.NoteValueList[GameDate.NoteId]);
                            GameDate.NoteId += 1;
                        }
                    }
                }
                else {
                    float pos = MinRange;
                    if (GameDate.NotePosList[GameDate.NoteId] >= 0) {
                        pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], MinRange, MaxRange);
                    }
                    else {
                        pos = Mathf.Clamp(GameDate.NotePosList[GameDate.NoteId], -MaxRange, -MinRange);
                    }
                    AddNote(GameDate.NoteTypeList[GameDate.NoteId], pos, GameDate.NoteValueList[GameDate.NoteId]);
                    GameDate.NoteId += 1;
                }
            }
        }
    }
    /// <summary>
    /// Maps a note type to a pool: 0 is drag, 1 and 4 are normal, 2 is double, and 3 is arrow with
    /// NoteValue as its angle. Each falls back to a normal note when its prefab is missing. Any
    /// other type, or no free slot, leaves the sentinel, and only a real note is added to
    /// ActiveNoteList.
    /// </summary>
    public void AddNote(int NoteType, float Pos, float NoteValue){
        GameObject AddEnemy = FalseNote;
        switch (NoteType) {
            case 0:
                if (DragNotePrefab) {
                    AddEnemy = CreationDragNote(Pos);
                }
                else {
                    AddEnemy = CreationNote(Pos);
                }
                break;
            case 1:
                AddEnemy = CreationNote(Pos);
                break;
            case 2:
                if (DoubleNotePrefab) {
                    AddEnemy = CreationDoubleNote(Pos);
                }
                else {
                    AddEnemy = CreationNote(Pos);
                }
                break;
            case 3:
                if (ArrowNotePrefab) {
                    AddEnemy = CreationArrowNote(Pos, NoteValue);
                }
                else {
                    AddEnemy = CreationNote(Pos);
                }
                break;
            case 4:
                AddEnemy = CreationNote(Pos);
                break;
        }
        if (!(AddEnemy).Equals(FalseNote)) {
            UnitySingletonG<StageData>.Instance.ActiveNoteList.Add(AddEnemy.GetComponent<Note>());
        }
        else {
            Debug.Log("NOTE不足");
        }
    }
    /// <summary>
    /// Uses the same type mapping as the other overload, then copies the MIDI entry's sound lists
    /// onto the note and sets its ID to the first sound ID, or 0 when there is none.
    /// </summary>
    public void AddNote(int NoteType, float Pos, float NoteValue, MidiNoteData N)
    {
        GameObject AddEnemy = FalseNote;

        switch (NoteType)
        {
            case 0:
                if (DragNotePrefab)
                {
                    AddEnemy = CreationDragNote(Pos);
                }
                else
                {
                    AddEnemy = CreationNote(Pos);
                }
                break;
            case 1:
                AddEnemy = CreationNote(Pos);
                break;
            case 2:
                if (DoubleNotePrefab)
                {
                    AddEnemy = CreationDoubleNote(Pos);
                }
                else
                {
                    AddEnemy = CreationNote(Pos);
                }
                break;
            case 3:
                if (ArrowNotePrefab)
                {
                    AddEnemy = CreationArrowNote(Pos, NoteValue);
                }
                else
                {
                    AddEnemy = CreationNote(Pos);
                }
                break;
            case 4:
                AddEnemy = CreationNote(Pos);
                break;
        }
        if (!(AddEnemy).Equals(FalseNote))
        {
            Note N1 = AddEnemy.GetComponent<Note>();

            if (N.SEID.Count > 0)
            {
                N1.SEID = N.SEID;
                N1.SETime = N.SETime;
                N1.ID = N.SEID[0];
            }
            else
            {
                N1.ID = 0;
            }

            UnitySingletonG<StageData>.Instance.ActiveNoteList.Add(N1);
        }
        else
        {
            Debug.Log("NOTE不足");
        }
    }
    /// <summary>
    /// Resets a pooled note at the spawn point. Its angle is where the origin will face after the
    /// travel delay, wrapped once past 360: y 350, speed 30 and delay 2 give 410, stored as 50.
    /// </summary>
    void NoteInitial(Note NewNote,float Pos_x, int Count)
    {
        NewNote.transform.position = OriginPosition;
        NewNote.Angle = Origin.rotation.eulerAngles.y + GameDate.AudioGame_RotationSpeed * GameDate.NoteDelayTime(Note.MoveType.Circle);
        if (NewNote.Angle > 360) {
            NewNote.Angle -= 360;
        }
        NewNote.CircleMode_Pos = Pos_x;
        NewNote.RestNote(Playtime);
    }

    /// <summary>
    /// Each pool is a ring. Only the slot at the cursor is checked, and the cursor advances only
    /// after a successful take, so a note still alive in that slot blocks the pool until it frees.
    /// </summary>
    GameObject CreationNote(float Pos_x)
    {
        GameObject vEnemyGameObject = FalseNote;
        //Sequence
        if (!NotePool[NotePoolID].activeSelf)
        {
            vEnemyGameObject = NotePool[NotePoolID];
            vEnemyGameObject.SetActive(true);
            NoteInitial(vEnemyGameObject.GetComponent<Note>(), Pos_x, 1);
            NotePoolID += 1;
            if (NotePoolID >= NotePool.Length)
            {
                NotePoolID = 0;
            }
        }
        // Falls back to the double pool only when its cursor slot is free, so CreationDoubleNote
        // succeeds and the two methods cannot bounce back and forth.
        if ((vEnemyGameObject) == FalseNote && DoubleNotePrefab && !DoubleNotePool[DoubleNotePoolID].activeSelf) {
            vEnemyGameObject = CreationDoubleNote(Pos_x);
        }
        return vEnemyGameObject;
    }
    GameObject CreationDoubleNote(float Pos_x)
    {
        GameObject vEnemyGameObject = FalseNote;
        //Sequence
        if (!DoubleNotePool[DoubleNotePoolID].activeSelf)
        {
            vEnemyGameObject = DoubleNotePool[DoubleNotePoolID];
            vEnemyGameObject.SetActive(true);
            NoteInitial(vEnemyGameObject.GetComponent<Note>(), Pos_x, 2);
            DoubleNotePoolID += 1;
            if (DoubleNotePoolID >= DoubleNotePool.Length)
            {
                DoubleNotePoolID = 0;
            }
        }
        // CreationNote would try the double pool again only if this cursor slot were free, which
        // the check above just found false.
        if ((vEnemyGameObject) == FalseNote) {
            vEnemyGameObject = CreationNote(Pos_x);
        }
        return vEnemyGameObject;
    }
    GameObject CreationDragNote(float Pos_x)
    {
        GameObject vEnemyGameObject = FalseNote;
        //Sequence
        if (!DragNotePool[DragNotePoolID].activeSelf)
        {
            vEnemyGameObject = DragNotePool[DragNotePoolID];
            vEnemyGameObject.SetActive(true);
            NoteInitial(vEnemyGameObject.GetComponent<Note>(), Pos_x, 0);
            DragNotePoolID += 1;
            if (DragNotePoolID >= DragNotePool.Length)
            {
                DragNotePoolID = 0;
            }
        }
        // Drag notes have no fallback, so a busy slot returns the sentinel.
        return vEnemyGameObject;
    }
    /// <summary>
    /// Same as the two-argument version, but leaves the arrow angle unset.
    /// </summary>
    GameObject CreationArrowNote(float Pos_x)
    {
        GameObject vEnemyGameObject = FalseNote;
        //Sequence
        if (!ArrowNotePool[ArrowNotePoolID].activeSelf)
        {
            vEnemyGameObject = ArrowNotePool[ArrowNotePoolID];
            vEnemyGameObject.SetActive(true);
            NoteInitial(vEnemyGameObject.GetComponent<Note>(), Pos_x, 1);
            ArrowNotePoolID += 1;
            if (ArrowNotePoolID >= ArrowNotePool.Length)
            {
                ArrowNotePoolID = 0;
            }
        }
        if ((vEnemyGameObject) == FalseNote) {
            vEnemyGameObject = CreationNote(Pos_x);
        }
        return vEnemyGameObject;
    }
    GameObject CreationArrowNote(float Pos_x, float ArrowAngle) {
        GameObject vEnemyGameObject = FalseNote;
        //Sequence
        if (!ArrowNotePool[ArrowNotePoolID].activeSelf) {
            vEnemyGameObject = ArrowNotePool[ArrowNotePoolID];
            vEnemyGameObject.SetActive(true);
            NoteInitial(vEnemyGameObject.GetComponent<Note>(), Pos_x, 1);
            // The NoteValue from AddNote arrives here as the arrow's angle.
            vEnemyGameObject.GetComponent<Note>().ArrowAngleSet(ArrowAngle);
            ArrowNotePoolID += 1;
            if (ArrowNotePoolID >= ArrowNotePool.Length) {
                ArrowNotePoolID = 0;
            }
        }
        if ((vEnemyGameObject) == FalseNote) {
            vEnemyGameObject = CreationNote(Pos_x);
        }
        return vEnemyGameObject;
    }
}
