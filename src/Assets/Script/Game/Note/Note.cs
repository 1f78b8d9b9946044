using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each instance is configured through its public fields (move type, renderer type, note type, lock
/// and drift options); HitTime is the note's own clock and NoteTime the moment it should be hit,
/// and many branches below compare the two. MyStatus gates all per-frame work: only Normal and
/// DelayDeath notes move or get judged, so a note stays idle in its default Ready status until
/// RestNote runs.
/// </summary>
public class Note : MonoBehaviour
{
    /// <summary>
    /// Selects whether the note shows through NoteRenderer (Mesh) or NoteSprite (Sprite); every
    /// show, hide and tween of the body below branches on this value.
    /// </summary>
    public enum RendererType { Mesh, Sprite }

    //type move note
    public enum MoveType { Radiation,   //radiation
        Down,                           //close to player     
        Circle,                         //circle mode
        Puzzle                          //puzzle mode
    };

    //lock this note pos to target pos by move
    public enum LockMode { Line, Bezier };

    //mode if this note is Drift
    public enum DriftType { Right, Random, Turn };

    //the enum for note status
    public enum Status { Normal, Death, Ready, DelayDeath };

    //the ID for this note
    public int ID;
    //the MusicTime for this note should hit       
    public float MusicTime;

    //is double note
    public bool isDoubleNote;

    //the Move mode for this note
    public MoveType MyMoveType;

    //the Renderer type for this note's SE
    public RendererType MyRendererType;

    //the Note Type for this note(drag,arrow,hold.....)
    public NoteDate.NoteType MyNoteType = NoteDate.NoteType.Normal;

    //is move to a target pos
    public bool isLockPos;
    //the lock move mode for if isLockPos on
    public LockMode MyLockMode;
    //lock can show the SE
    bool NoteShow;
    //bezier move time
    float BezierTime;

    //is speed time for if Down Mode
    public bool isSpeedChange;

    //is Drift move for if Down Mode
    public bool isDrift;
    //the mode for if isDrift on
    public DriftType MyDriftType;
    //the max XZ drift distance for if is Drift on
    public Vector3 DriftMove;
    //this note drift distance Lv
    public int DriftMoveLv;
    //the Drift move  transit
    Vector3[] _DriftMove = new Vector3[4];

    //the SE
    public List<int> SEID = new List<int>();

    //the SE0 don't show the Particle if SE == 0 don't show the Particle
    public List<float> SETime = new List<float>();

    //the note's orginal angle
    public float Angle;

    //the move angle for this note
    Vector3 Direction;

    //circle mode distance for from center
    public float CircleMode_Pos = 35;
    //the StartPos of this note
    public Vector3 StartPos = new Vector3(0, 0, 150);
    //the LockModePos for isLockPos == true
    public Vector3 LockStartPos = new Vector3(0, 0, 150);
    //the MovePos for isLockPos == true
    public Vector3 TragetPos = new Vector3(0, 0, -100);

    //the speed for this Note (down move)
    public float SpeedVaule;
    /// <summary>
    /// Fraction of the 250-unit path (z 150 down to -100) that SpeedChangeCal reaches at 60% of
    /// NoteTime: 150 - 250 * 0.65 = -12.5, the point where both halves of the curve meet.
    /// </summary>
    const float ChangePos = 0.65f;
    //the value of SpeedChange transit button
    float SpeedChangeValue = 180;

    /// <summary>
    /// note controller button
    /// </summary>
    //the arrow note angele type    
    public float ArrowNoteAngle;
    //the arrow to note's angle
    public Transform Arrow;
    //the arrow to note's angle
    Vector3 ArrowOrgPos;
    //is right(>90) drift note
    public bool Drift_Right = true;
    //the hold note line
    public Transform HoldLine;
    //the hold note fx
    public ParticleSystem HoldFX;
    //the max length for this hold note
    public float HoldLine_MaxLength;
    //hold Note is Hit
    bool isHoldHit;
    //hold Note Length
    public float HoldLength;
    //hold Note holding timer
    public float HoldTimer;
    //hold Note Hit holding timer
    public float HoldLength_Hit;
    //hold Note hit timer
    float HitStartTime;

    //the orginal note time
    public float NoteTime = 1;
    //the date for note dalaytime
    float NoteTime_L = 1;
    /// <summary>
    /// Wait before a Line-locked note starts moving and becomes visible, set in RestNote_Down as
    /// NoteTime minus NoteTime_L; while HitTime is below it DownMove_LockPosL leaves the note where
    /// it is.
    /// </summary>
    float NoteTime_D = 0;
    //the hit time for this note
    public float HitTime;
    //the live time for this note 
    public float LifeTime { get { return this.HitTime; } set { this.HitTime = value; } }
    //return the hit Timing
    public float CheckTime { get { return (this.HitTime - this.NoteTime); } }

    //the good people judge duration
    public float GoodTime = 0.2f;
    //the perfect people judge duration
    public float PerfectTime = 0.1f;
    //the good people judge duration
    public float PerfectSTime = 0.05f;

    //rotation for if isRotation == true,or if the note is Circle Mode
    public bool NoteisRotation = true;

    //the renderer for this note
    public MeshRenderer NoteRenderer;
    /// <summary>
    /// Sprite counterpart of NoteRenderer, read only when MyRendererType is Sprite.
    /// </summary>
    public SpriteRenderer NoteSprite;

    //the animator for note (puzzle, circle)
    Animation NoteAnimation;
    //the collider for note (puzzle, circle)
    Collider NoteCollider;
    //the frame for if the note is Puzzle Type
    public MeshRenderer NoteFrame;
    //the XY for if the note is in Puzzle Mode
    public int PuzzleX = 0;
    //the XY for if the note is in Puzzle Mode
    public int PuzzleY = 0;
    
    //down move for easy mode
    float NowDownMove;
    /// <summary>
    /// Previous frame's z step in DownMove and DownMove_HoldNote; RestNote zeroes it, the approach
    /// phase uses it to limit a step that would overshoot the judgement line, and after NoteTime it
    /// grows by 1.2 each frame.
    /// </summary>
    float LastDownMove;

    //this note's status
    public Status MyStatus = Status.Ready;

    //the trans for this note
    Transform MyTransform;

    //the line Type Note Rotation value
    public Vector3 LineTypeRotation = new Vector3(90, 0, 0);
    /// <summary>
    /// Stores the hold duration and derives the tail's full scale from the current fall speed: with
    /// AudioGame_DownSpeed 100 and a 1.65 hold, 100 * 1.65 / 33 = 5. Only the cached length
    /// changes; Hold_Length_PicSet and RestNote_Down apply it to HoldLine.
    /// </summary>
    public void HoldLengthSet(float TimeLength)
    {
        this.HoldLength = TimeLength;
        this.HoldLine_MaxLength = GameDate.AudioGame_DownSpeed * this.HoldLength / 33f;
    }

    /// <summary>
    /// Same as HoldLengthSet but also stretches HoldLine's y scale to the new length at once,
    /// keeping its x and z scale.
    /// </summary>
    public void Hold_Length_PicSet(float TimeLength)
    {
        HoldLengthSet(TimeLength);
        this.HoldLine.localScale = new Vector3(this.HoldLine.localScale.x, this.HoldLine_MaxLength, this.HoldLine.localScale.z);
    }

    /// <summary>
    /// Runs every frame for falling hold notes. Once HitTime passes NoteTime the tail shrinks with
    /// HoldTimer, which advances by deltaTime scaled by StageData.BPMRate, while HoldLength_Hit
    /// grows with the same scaled time only while the note is held; CheckHoldNote later compares
    /// both against HoldLength.
    /// </summary>
    void HoldLineUpdate()
    {

        if (this.HitTime > NoteTime)
        {
            if(this.HoldLength > 0)
            {
                // Tail scale is proportional to the time left: max 5, HoldLength 2 and HoldTimer
                // 0.5 give 5 * 1.5 / 2 = 3.75. The clamp pins it to 0 once HoldTimer exceeds
                // HoldLength, and the guard above skips the division when HoldLength is 0.
                float newLength = HoldLine_MaxLength * Mathf.Clamp((this.HoldLength - HoldTimer), 0, this.HoldLength) / this.HoldLength;
                this.HoldLine.localScale = new Vector3(this.HoldLine.localScale.x, newLength, this.HoldLine.localScale.z);
            }
            // HoldTimer reaching HoldLength is what lets AutoPlay finish a pressed hold, so this
            // counter keeps running after the press.
            this.HoldTimer += Time.deltaTime * StageData.BPMRate;
        }
        if (this.isHoldHit)
        {
            // Counts only time spent held; CheckHoldNoteforTime divides it by HoldLength.
            this.HoldLength_Hit += Time.deltaTime * StageData.BPMRate;            
        }
    }

    /// <summary>
    /// Marks the press on a hold note: turns on HoldFX emission, replaces any tween on the visible
    /// body with a 0.07 s ping-pong pulse between scale 1.05 and 0.95, and records HitStartTime so
    /// CheckHoldNoteforPoint can grade how early or late the press was. It neither scores nor
    /// removes the note; that waits for CheckHoldNote.
    /// </summary>
    public void HitHoldNote()
    {
        this.isHoldHit = true;
        // EmissionModule is a struct view onto the particle system, so setting enabled on this
        // copy still changes HoldFX.
        ParticleSystem.EmissionModule emission = this.HoldFX.emission;
        emission.enabled = true;
        if (this.MyRendererType == RendererType.Mesh)
        {
            // iTween.Stop clears every tween on the body so only the new pulse drives its scale.
            iTween.Stop(this.NoteRenderer.gameObject);
            this.NoteRenderer.GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.FormTo, new Vector3(1.05f, 1.05f, 1.05f), new Vector3(0.95f, 0.95f, 0.95f), 0.07f, iTween.LoopType.pingPong, iTween.EaseType.easeInOutSine);
        }
        else
        {
            iTween.Stop(this.NoteSprite.gameObject);
            this.NoteSprite.GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.FormTo, new Vector3(1.05f, 1.05f, 1.05f), new Vector3(0.95f, 0.95f, 0.95f), 0.07f, iTween.LoopType.pingPong, iTween.EaseType.easeInOutSine);
        }
        // The press moment on the note's own clock, directly comparable with NoteTime.
        this.HitStartTime = this.HitTime;
    }

    /// <summary>
    /// Final grading of a hold note; AutoPlay calls it once the Good window has passed without a
    /// press, or once a pressed hold's HoldTimer has covered HoldLength. An unpressed note is a
    /// Miss; otherwise the held fraction HoldLength_Hit / HoldLength is graded by
    /// CheckHoldNoteforTime with a leniency rate chosen by length, and short holds can also be
    /// lifted by how accurately they were pressed. Each grade bumps its GameDate counter, updates
    /// the combo and calls DelNote, HitNoteFX and ComboSet with matching codes.
    /// </summary>
    public void CheckHoldNote()
    {
        if (!this.isHoldHit)
        {
            // The miss path passes -1 to DelNote and HitNoteFX and 0 to ComboSet; DelNote_Def
            // treats any FXID of 0 or less as a miss for hold notes.
            DelNote(-1);
            GameDate.Miss++;
            GameDate.Combo = 0;
            StageData.HitNoteFX(-1, this);
            StageData.ComboSet(0);
        }
        else
        {
            // Grade scale used below: 3 Perfect_P, 2 Perfect, 1 Good, 0 Bad; ComboSet receives the
            // grade plus one.
            int chack = 0;
            if(this.HoldLength >= 1)
            {
                // Holds of length 1 or more use the full thresholds: over 80%, 70% or 30% held.
                chack = CheckHoldNoteforTime(1);
            }
            else if(this.HoldLength < 0.45f)
            {
                // Holds shorter than 0.45 halve every threshold and also consult press accuracy.
                // Example: HoldLength 0.4 with 0.15 held is 37.5%, above 35% but not 40%, so chack
                // is 2; a press within PerfectTime of NoteTime then raises it to 3, the clamp
                // keeping the result between 2 and 3.
                chack = CheckHoldNoteforTime(0.5f);
                int check2 = CheckHoldNoteforPoint();
                if(chack < 1)
                {
                    // A short hold released too early still earns Good if the press itself landed
                    // within GoodTime.
                    if (check2 >= 1)
                    {
                        chack = 1;
                    }
                }
                else if(chack >= 1)
                {
                    if (check2 >= 2)
                    {
                        chack = Mathf.Clamp(chack + 1, 2, 3);
                    }
                }
            }
            else
            {
                // Holds from 0.45 up to 1 scale the thresholds by 0.9, giving 72%, 63% and 27%
                // held.
                chack = CheckHoldNoteforTime(0.9f);
            }

            if (chack >= 3)
            {
                DelNote(3);
                GameDate.Perfect_P++;
                GameDate.Combo++;
                StageData.HitNoteFX(3, this);
                StageData.ComboSet(4);
            }
            else if (chack == 2)
            {
                DelNote(2);
                GameDate.Perfect++;
                GameDate.Combo++;
                StageData.HitNoteFX(2, this);
                StageData.ComboSet(3);
            }
            else if (chack == 1)
            {
                DelNote(1);
                GameDate.Good++;
                GameDate.Combo++;
                StageData.HitNoteFX(1, this);
                StageData.ComboSet(2);
            }
            else
            {
                // A pressed hold that fell short of every threshold counts as Bad and breaks the
                // combo, unlike the grades above that extend it.
                DelNote(0);
                GameDate.Bad++;
                GameDate.Combo = 0;
                StageData.HitNoteFX(0, this);
                StageData.ComboSet(1);
            }
        }

        // Every scoring path here ends with this check once GameDate.ReadyEnd exceeds 1, leaving
        // GameDate to decide whether the stage is over.
        if (GameDate.ReadyEnd > 1)
        {
            GameDate.CheckEndGame();
        }
    }

    /// <summary>
    /// Maps the held fraction to a grade with thresholds scaled by rate; comparisons are strict, so
    /// exactly 80% of the scaled value is not enough for 3. With rate 1, 0.75 held of a 1-length
    /// hold gives 2. If HoldLength is 0 the float division yields infinity (graded 3) when
    /// something was held, or NaN (graded 0, since every comparison with NaN is false) when nothing
    /// was.
    /// </summary>
    int CheckHoldNoteforTime(float rate)
    {
        if (this.HoldLength_Hit / this.HoldLength > 0.8f * rate)
        {
            return 3;
        }
        else if (this.HoldLength_Hit / this.HoldLength > 0.7f * rate)
        {
            return 2;
        }
        else if (this.HoldLength_Hit / this.HoldLength > 0.3f * rate)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Grades only the moment of the press, taken from HitStartTime: within PerfectTime on either
    /// side of NoteTime (bounds included) gives 2, within GoodTime gives 1, else 0. A press at 1.08
    /// for NoteTime 1.0 gives 2 with the default 0.1 window.
    /// </summary>
    int CheckHoldNoteforPoint()
    {
        if (Mathf.Abs(this.HitStartTime - this.NoteTime) <= this.PerfectTime)
		{
            return 2;
		}
		else if (Mathf.Abs(this.HitStartTime - this.NoteTime) <= this.GoodTime)
		{			
            return 1;
		}
        else
		{
            return 0;
		}
    }

    /// <summary>
    /// Caches the Transform so per-frame code reads MyTransform; it must run before anything
    /// touches MyTransform, hence its place at the start of Awake.
    /// </summary>
    void OptimizationSet()
    {
        this.MyTransform = this.transform;
    }

    void Awake()
    {
        this.OptimizationSet();
        // The note starts hidden; with the object inactive, Unity defers Start, and with it
        // NoteInitSet, until the object is first activated.
        this.MyTransform.gameObject.SetActive(false);

        //Move
        switch (MyMoveType)
        {
            // Only Circle and Puzzle notes play an in-animation and toggle a collider, so only
            // they look these up; other move types leave NoteAnimation and NoteCollider null.
            case MoveType.Circle:
            case MoveType.Puzzle:
                if (this.MyRendererType == RendererType.Mesh)
                {
                    this.NoteAnimation = NoteRenderer.GetComponent<Animation>();
                }
                else
                {
                    this.NoteAnimation = NoteSprite.GetComponent<Animation>();
                }                
                // The collider is optional; every later use checks NoteCollider before touching
                // it.
                if (this.GetComponent<Collider>())
                {
                    this.NoteCollider = this.GetComponent<Collider>();
                }
                break;
        }

        //load arrow orginal pos
        if (this.MyNoteType == NoteDate.NoteType.ArrowNote)
        {
            // Remembered so each reset can put the arrow back after a hit effect has moved it with
            // iTween.MoveAdd.
            this.ArrowOrgPos = this.Arrow.localPosition;
        }
    }

    void Start()
    {
        this.NoteInitSet();
    }

    /// <summary>
    /// Derives NoteTime, the time from reset until the note should be hit, for each move type,
    /// always adding GameDate.SEDelay, and fills the drift table used by the falling movers.
    /// Radiation notes take 100 / SpeedVaule: a speed of 50 gives 2 s plus the delay. Circle and
    /// Puzzle take their time from GameDate.NoteDelayTime and tune their in-animations to match;
    /// Down notes also pick up the global fall speed and face along LineTypeRotation.
    /// </summary>
    void NoteInitSet()
    {
        switch (MyMoveType)
        {
            case MoveType.Radiation:
                // Euler(90, Angle, 0) tips the note flat and turns it to heading Angle, so its
                // local up points outward along the XZ plane; Update's Translate along Vector3.up
                // then moves it along that heading.
                this.MyTransform.rotation = Quaternion.Euler(new Vector3(90, this.Angle, 0));
                this.NoteTime = 100f / this.SpeedVaule + GameDate.SEDelay;
                break;
            case MoveType.Circle:
                this.NoteTime = GameDate.NoteDelayTime(MoveType.Circle) + GameDate.SEDelay;

                // Playback speed 1 / delay stretches the clip so a one-second clip lasts exactly
                // the delay; a 0.8 delay gives speed 1.25.
                NoteAnimation[NoteAnimation.clip.name].speed = 1f / (GameDate.NoteDelayTime(MoveType.Circle)); //note in       
                break;
            case MoveType.Puzzle:
                this.NoteTime = GameDate.NoteDelayTime(MoveType.Puzzle) + GameDate.SEDelay;

                this.NoteAnimation[NoteAnimation.clip.name].speed = GameDate.AudioGame_PuzzleSpeed; //note in
                this.NoteAnimation.GetComponent<Tool_iTweenSet>().ColorTime = GameDate.NoteDelayTime(MoveType.Puzzle);

                // Drag notes skip the frame setup; the other note types get the same puzzle speed
                // and delay on their frame.
                if (this.MyNoteType != NoteDate.NoteType.DragNote)
                {
                    //load the note frame 
                    this.NoteFrame.GetComponent<Animation>()[this.NoteFrame.GetComponent<Animation>().clip.name].speed = GameDate.AudioGame_PuzzleSpeed; //note out            
                    this.NoteFrame.GetComponent<Tool_iTweenSet>().ColorTime = GameDate.NoteDelayTime(MoveType.Puzzle);
                }
                break;
            case MoveType.Down:
                // Down notes ignore any speed set on the object and use the global fall speed;
                // RestNote_Down rereads it on each reset.
                this.SpeedVaule = GameDate.AudioGame_DownSpeed;
                this.NoteTime = GameDate.NoteDelayTime(MoveType.Down) + GameDate.SEDelay;

                //set the note Direction
                this.Direction = new Vector3(0, 0, -1);
                this.MyTransform.rotation = Quaternion.Euler(this.LineTypeRotation);
                break;
        }

        //set the drift vaule
        switch (GameDate.SceneModeLv)
        {
            // The drift table holds DriftMove scaled by 1, 1.5, 2 and 2.5 for levels 0 to 3 and is
            // the same in every case; only the chosen level depends on SceneModeLv. Any other
            // SceneModeLv leaves the table as zero vectors and DriftMoveLv unchanged, so drifting
            // then adds nothing.
            case 0:
                this._DriftMove[0] = this.DriftMove;
                this._DriftMove[1] = this.DriftMove * 1.5f;
                this._DriftMove[2] = this.DriftMove * 2f;
                this._DriftMove[3] = this.DriftMove * 2.5f;

                DriftMoveLv = 0;
                break;
            case 1:
                this._DriftMove[0] = this.DriftMove;
                this._DriftMove[1] = this.DriftMove * 1.5f;
                this._DriftMove[2] = this.DriftMove * 2f;
                this._DriftMove[3] = this.DriftMove * 2.5f;

                DriftMoveLv = 1;
                break;
            case 2:
                this._DriftMove[0] = this.DriftMove;
                this._DriftMove[1] = this.DriftMove * 1.5f;
                this._DriftMove[2] = this.DriftMove * 2f;
                this._DriftMove[3] = this.DriftMove * 2.5f;

                // Range(0, 100) on ints returns 0 to 99, so values below 60 give a 60% chance of
                // level 1 and 40% of level 0.
                int LvR = UnityEngine.Random.Range(0, 100);
                if(LvR < 60)
                {
                    DriftMoveLv = 1;
                }
                else
                {
                    DriftMoveLv = 0;
                }

                break;
            case 3:
                this._DriftMove[0] = this.DriftMove;
                this._DriftMove[1] = this.DriftMove * 1.5f;
                this._DriftMove[2] = this.DriftMove * 2f;
                this._DriftMove[3] = this.DriftMove * 2.5f;

                // Scene level 3: 30% level 2, 30% level 1, 40% level 0.
                LvR = UnityEngine.Random.Range(0, 100);
                if (LvR < 30)
                {
                    DriftMoveLv = 2;
                }
                else if (LvR < 60)
                {
                    DriftMoveLv = 1;
                }
                else
                {
                    DriftMoveLv = 0;
                }
                break;
            case 4:
                this._DriftMove[0] = this.DriftMove;
                this._DriftMove[1] = this.DriftMove * 1.5f;
                this._DriftMove[2] = this.DriftMove * 2f;
                this._DriftMove[3] = this.DriftMove * 2.5f;

                // Scene level 4: 30% level 3 (2.5 times DriftMove), 30% level 2, 40% level 0;
                // level 1 is never picked here.
                LvR = UnityEngine.Random.Range(0, 100);
                if (LvR < 30)
                {
                    DriftMoveLv = 3;
                }
                else if (LvR < 60)
                {
                    DriftMoveLv = 2;
                }
                else
                {
                    DriftMoveLv = 0;
                }
                break;
        }



    }
    /// <summary>
    /// Re-arms the note for a new pass: Status.Normal lets Update move and judge it, HitTime
    /// restarts at 0 so the hit is due NoteTime seconds later, and LastDownMove is cleared so
    /// DownMove's step limiting starts fresh. The per-mode reset then restores rotation,
    /// visibility, arrow angle and hold state.
    /// </summary>
    public void RestNote(float musicTime)
    {
        this.MyStatus = Status.Normal;

        this.HitTime = 0;
        this.HitStartTime = 0;
        this.MusicTime = musicTime;
        this.LastDownMove = 0;

        switch (this.MyMoveType)
        {
            case MoveType.Radiation:
                this.RestNote_Radiation();
                break;
            case MoveType.Down:
                this.RestNote_Down();
                break;
            case MoveType.Circle:
                this.RestNote_Circle();
                break;
            case MoveType.Puzzle:
                this.RestNote_Puzzle();
                break;
        }
    }

    /// <summary>
    /// Only the heading is restored; the same rotation sets the direction of the outward Translate
    /// in Update.
    /// </summary>
    void RestNote_Radiation()
    {
        this.MyTransform.rotation = Quaternion.Euler(new Vector3(90, this.Angle, 0));
    }

    /// <summary>
    /// Reset for falling notes. isDrift is checked first, so a note flagged for both drift and lock
    /// skips the lock setup here. Drift picks a side and rerolls the drift level (the table itself
    /// was built once in NoteInitSet); Line lock computes its travel and wait times and hides the
    /// note; Bezier lock builds its curve and shows the note. Hold and arrow notes are then reset
    /// in the switch at the end.
    /// </summary>
    void RestNote_Down()
    {
        this.SpeedVaule = GameDate.AudioGame_DownSpeed;

        //rotation
        this.MyTransform.rotation = Quaternion.Euler(this.LineTypeRotation);

        if (this.isDrift)
        {
            // DriftType.Random has no case, so Drift_Right keeps its last value for such notes.
            switch (this.MyDriftType)
            {
                case DriftType.Right:
                    this.Drift_Right = true;
                    break;
                case DriftType.Turn:
                    // Turn alternates side every 10 s of real time since startup: 25.7 s casts to
                    // 25, 25 / 10 = 2, even, so right; 35 s gives 3, odd, so left.
                    if ((int)Time.realtimeSinceStartup / 10 % 2 == 0)
                    {
                        this.Drift_Right = true;
                    }
                    else
                    {
                        this.Drift_Right = false;
                    }
                    break;
            }
            // load drift lv
            switch (GameDate.SceneModeLv)
            {
                // Same level odds as NoteInitSet, rolled again on each reset so every pass of a
                // drifting note can drift a different distance.
                case 0:
                    DriftMoveLv = 0;
                    break;
                case 1:
                    DriftMoveLv = 1;
                    break;
                case 2:
                    int LvR = UnityEngine.Random.Range(0, 100);
                    if (LvR < 60)
                    {
                        DriftMoveLv = 1;
                    }
                    else
                    {
                        DriftMoveLv = 0;
                    }

                    break;
                case 3:
                    LvR = UnityEngine.Random.Range(0, 100);
                    if (LvR < 30)
                    {
                        DriftMoveLv = 2;
                    }
                    else if (LvR < 60)
                    {
                        DriftMoveLv = 1;
                    }
                    else
                    {
                        DriftMoveLv = 0;
                    }
                    break;
                case 4:
                    LvR = UnityEngine.Random.Range(0, 100);
                    if (LvR < 30)
                    {
                        DriftMoveLv = 3;
                    }
                    else if (LvR < 60)
                    {
                        DriftMoveLv = 2;
                    }
                    else
                    {
                        DriftMoveLv = 0;
                    }
                    break;
            }
        }
        else if (this.isLockPos)
        {
            if (this.MyLockMode == LockMode.Line)
            {
                // Time to travel from LockStartPos down to the judgement line at z -100 at the
                // global speed, plus the sound delay: z 150 at speed 100 gives 250 / 100 = 2.5 s.
                this.NoteTime_L = (this.LockStartPos.z + 100) / GameDate.AudioGame_DownSpeed + GameDate.SEDelay;

                // The note waits this long, hidden, so its lock path starts late enough to end at
                // NoteTime; NoteTime 3.5 and NoteTime_L 2.5 leave a 1 s wait.
                this.NoteTime_D = this.NoteTime - this.NoteTime_L;
                // NoteShow false tells DownMove_LockPosL to switch the body and arrow back on the
                // first frame after the wait.
                this.NoteShow = false;

                if (this.MyRendererType == RendererType.Mesh)
                {
                    this.NoteRenderer.enabled = false;

                    if (this.MyNoteType == NoteDate.NoteType.ArrowNote)
                    {
                        this.Arrow.gameObject.SetActive(false);
                    }
                }
                else
                {
                    this.NoteSprite.enabled = false;

                    if (this.MyNoteType == NoteDate.NoteType.ArrowNote)
                    {
                        this.Arrow.gameObject.SetActive(false);
                    }
                }
            }
            else if (this.MyLockMode == LockMode.Bezier)
            {
                this.BezierTime = 0;

                // Bezier points are 2D, with each vector's y holding world z.
                this.vLockStartPos = new Vector2(this.LockStartPos.x, this.LockStartPos.z);
                this.vTragetPos = new Vector2(this.TragetPos.x, this.TragetPos.z);

                // The middle control point is offset from the lock start by 1 to 1.5 times the x
                // gap to the target and by 1 to 1.5 times the gap between StartPos.z and the lock
                // start z, both rolled per reset, so each pass bends differently. Example: start
                // (0,150), target (20,-100), StartPos.z 150 and both rolls 1.2 give middle
                // (24,150).
                this.vMiddlePos = this.vLockStartPos + new Vector2((this.vTragetPos.x - this.vLockStartPos.x) * UnityEngine.Random.Range(1f, 1.5f), (this.StartPos.z - this.vLockStartPos.y) * UnityEngine.Random.Range(1f, 1.5f));

                // Bezier notes are visible from the start, unlike Line notes.
                this.NoteShow = true;

                if (this.MyRendererType == RendererType.Mesh)
                {
                    this.NoteRenderer.enabled = true;
                    if (this.MyNoteType == NoteDate.NoteType.ArrowNote)
                    {
                        this.Arrow.gameObject.SetActive(true);
                    }
                }
                else
                {
                    this.NoteSprite.enabled = true;
                    if (this.MyNoteType == NoteDate.NoteType.ArrowNote)
                    {
                        this.Arrow.gameObject.SetActive(true);
                    }
                }
            }
        }
        //noteType set
        switch (this.MyNoteType)
        {
            // A hold reset clears the press, the held and elapsed timers and the effect, then
            // recomputes the tail length from the current fall speed and restores its full scale.
            case NoteDate.NoteType.HoldNote:
                this.isHoldHit = false;
                ParticleSystem.EmissionModule emission = this.HoldFX.emission;
                emission.enabled = false;
                this.HoldLength_Hit = 0;
                this.HoldTimer = 0;
                this.HoldLengthSet(HoldLength);
                this.HoldLine.localScale = new Vector3(this.HoldLine.localScale.x, HoldLine_MaxLength, this.HoldLine.localScale.z);
                break;
            case NoteDate.NoteType.ArrowNote:
                // Falling-arrow direction by GameDate.ArrowNoteLv: level 1 (and any unknown level)
                // gives 90 or 270, level 2 the four diagonals 45 to 315, level 3 any multiple of
                // 45 except 0 since Range(1, 8) stops at 7, and level 4 any multiple of 45
                // including 0.
                switch (GameDate.ArrowNoteLv)
                {
                    case 1:
                    default:
                        this.ArrowNoteAngle = 90 + 180 * UnityEngine.Random.Range(0, 2);
                        break;
                    case 2:
                        this.ArrowNoteAngle = 90 * UnityEngine.Random.Range(0, 4) + 45;
                        break;
                    case 3:
                        this.ArrowNoteAngle = 45 * UnityEngine.Random.Range(1, 8);
                        break;
                    case 4:
                        this.ArrowNoteAngle = 45 * UnityEngine.Random.Range(0, 8);
                        break;
                }
                // Undoes any MoveAdd left by an earlier hit effect; the parent is then turned by
                // minus ArrowNoteAngle about its z axis.
                this.Arrow.localPosition = this.ArrowOrgPos;
                this.Arrow.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, -this.ArrowNoteAngle));
                break;
        }
    }

    /// <summary>
    /// Places a Circle note on its ring: heading Angle and then CircleMode_Pos units outward along
    /// local up. Translate is relative, so the result is measured from wherever the note stands
    /// before this call. The collider is switched off here and comes back in Update 0.03 s before
    /// NoteTime.
    /// </summary>
    void RestNote_Circle()
    {
        this.MyTransform.rotation = Quaternion.Euler(new Vector3(90, this.Angle, 0));
        this.MyTransform.Translate(Vector3.up * CircleMode_Pos, Space.Self);

        // With rotation disabled the visible body is forced back to the flat world rotation (90,
        // 0, 0), so it does not turn with the heading.
        if (!NoteisRotation)
        {
            if (this.MyRendererType == RendererType.Mesh)
            {
                NoteRenderer.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
            }
            else
            {
                NoteSprite.transform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
            }            
        }
        if (this.NoteCollider)
        {
            this.NoteCollider.enabled = false;
        }

        switch (this.MyNoteType)
        {
            // Circle arrows are measured from the note's own heading: level 1 points along Angle,
            // level 2 adds 0 or 180, level 3 a multiple of 90, level 4 a multiple of 45.
            case NoteDate.NoteType.ArrowNote:
                this.ArrowNoteAngle = this.Angle;
                switch (GameDate.ArrowNoteLv)
                {
                    case 1:
                    default:
                        break;
                    case 2:
                        this.ArrowNoteAngle += 180 * UnityEngine.Random.Range(0, 2);
                        break;
                    case 3:
                        this.ArrowNoteAngle += 90 * UnityEngine.Random.Range(0, 4);
                        break;
                    case 4:
                        this.ArrowNoteAngle += 45 * UnityEngine.Random.Range(0, 8);
                        break;
                }
                // Wraps into 0 to 360 in a single step; Angle 300 plus 135 gives 435, wrapped to
                // 75.
                if(this.ArrowNoteAngle >= 360f)
                {
                    this.ArrowNoteAngle = this.ArrowNoteAngle % 360f;
                }
                else if(this.ArrowNoteAngle < 0f)
                {
                    this.ArrowNoteAngle += 360f;
                }
                this.Arrow.localPosition = this.ArrowOrgPos;
                // The parent gets Angle minus the arrow angle, so only the offset from the heading
                // shows: Angle 300 with ArrowNoteAngle 75 gives a z rotation of 225, the same as
                // -135.
                this.Arrow.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, this.Angle - this.ArrowNoteAngle));
                break;
        }
    }

    /// <summary>
    /// Puzzle notes lie flat with no heading, keep the collider off until shortly before NoteTime,
    /// and reroll arrow notes: level 2 gives 0 or 120, levels 3 and 4 a multiple of 60. Level 1 or
    /// an unknown level leaves ArrowNoteAngle as it was, for example a value given by
    /// ArrowAngleSet.
    /// </summary>
    void RestNote_Puzzle()
    {
        this.MyTransform.rotation = Quaternion.Euler(new Vector3(90, 0, 0));

        if (this.NoteCollider)
        {
            this.NoteCollider.enabled = false;
        }

        switch (this.MyNoteType)
        {
            case NoteDate.NoteType.ArrowNote:
                switch (GameDate.ArrowNoteLv)
                {
                    case 1:
                    default:
                        break;
                    case 2:
                        this.ArrowNoteAngle = 120 * UnityEngine.Random.Range(0, 2);
                        break;
                    case 3:
                    case 4:
                        this.ArrowNoteAngle = 60 * UnityEngine.Random.Range(0, 6);
                        break;
                }
                this.Arrow.localPosition = this.ArrowOrgPos;
                this.Arrow.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, -this.ArrowNoteAngle));
                break;
        }
    }

    /// <summary>
    /// Sets an explicit arrow direction instead of a random one; Radiation notes ignore it. Down
    /// and Puzzle notes use the angle as given; Circle notes add it to the heading and wrap it, so
    /// Angle 270 with 180 gives 450, stored as 90, and a parent z rotation of 270 - 90 = 180. A
    /// later RestNote rerolls the angle for Down and Circle notes, and for Puzzle notes above arrow
    /// level 1, so for them the call only lasts if made after the reset.
    /// </summary>
    public void ArrowAngleSet(float ArrowAng)
    {
        switch (this.MyMoveType)
        {
            case MoveType.Radiation:
                break;
            case MoveType.Down:
                this.ArrowNoteAngle = ArrowAng;
                this.Arrow.localPosition = this.ArrowOrgPos;
                this.Arrow.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, -this.ArrowNoteAngle));
                break;
            case MoveType.Circle:
                this.ArrowNoteAngle = this.Angle + ArrowAng;
                if (this.ArrowNoteAngle >= 360f)
                {
                    this.ArrowNoteAngle = this.ArrowNoteAngle % 360f;
                }
                else if (this.ArrowNoteAngle < 0f)
                {
                    this.ArrowNoteAngle += 360f;
                }

                this.Arrow.localPosition = this.ArrowOrgPos;
                this.Arrow.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, this.Angle - this.ArrowNoteAngle));
                break;
            case MoveType.Puzzle:
                this.ArrowNoteAngle = ArrowAng;
                this.Arrow.localPosition = this.ArrowOrgPos;
                this.Arrow.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, -this.ArrowNoteAngle));
                break;
        }
    }

    /// <summary>
    /// Takes the note out of play: Status.Death stops Update from moving or judging it, StageData's
    /// active list drops it, and a coroutine for the move type plays the exit and finally
    /// deactivates the object. FXID is the grade code: -1 for a miss from CheckHoldNote, 0 for Bad
    /// and for misses judged in AutoPlay, 1 to 3 for Good up to Perfect_P.
    /// </summary>
    public void DelNote(int FXID = -1)
    {
        //note is Death
        this.MyStatus = Status.Death;

        //del active note from list
        UnitySingletonG<StageData>.Instance.ActiveNoteList.Remove(this);

        switch (this.MyMoveType)
        {
            case MoveType.Puzzle:
                StartCoroutine(this.DelNote_Puzzle(FXID));
                break;
            case MoveType.Circle:
                StartCoroutine(this.DelNote_Circle(FXID));
                break;
            case MoveType.Radiation:
            case MoveType.Down:
                StartCoroutine(this.DelNote_Def(FXID));
                break;
        }
    }

    /// <summary>
    /// Exit for Puzzle notes. A miss (0) fades the frame to transparent black; a hit (above 0)
    /// fades it to transparent grey with a scale-up, and arrow notes also float the arrow up 30
    /// units while fading it. The body is hidden for a second in each case except an arrow miss
    /// with HitParticleFXShow off, which only fades the frame. FXID -1 matches no branch, so the
    /// note goes straight to the grid update. Renderers are switched back on before deactivation,
    /// so a reused note does not start hidden.
    /// </summary>
    IEnumerator DelNote_Puzzle(int FXID)
    {
        this.NoteAnimation.Stop(); //note in        

        switch (this.MyNoteType)
        {
            case NoteDate.NoteType.ArrowNote:
                if (GameDate.HitParticleFXShow)
                {
                    if (FXID == 0)
                    {
                        //miss, OFF the note and show the arrow out
                        this.NoteFrameOut(new Color(0f, 0f, 0f, 0f), false);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }
                        // With particle effects on, a missed arrow also hides the arrow itself
                        // during the wait.
                        this.Arrow.GetComponent<Renderer>().enabled = false;

                        yield return new WaitForSeconds(1f);

                        this.Arrow.GetComponent<Renderer>().enabled = true;
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }


                    }
                    else if (FXID > 0)
                    {
                        //hit, OFF the note and show the arrow out           
                        this.NoteFrameOut(new Color(0.5f, 0.5f, 0.5f, 0f), true); //note out

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }

                        iTween.Stop(this.Arrow.gameObject);
                        // The one-frame wait separates the stop from the new tweens added to the
                        // same arrow.
                        yield return new WaitForEndOfFrame();

                        this.Arrow.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.4f);
                        // MoveAdd shifts the arrow up 30 units over 0.5 s; the next reset restores
                        // ArrowOrgPos.
                        iTween.MoveAdd(this.Arrow.gameObject, new Vector3(0f, 30f, 0f), 0.5f);

                        yield return new WaitForSeconds(1f);
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }

                    }
                }
                else
                {
                    if (FXID == 0)
                    {
                        //miss, OFF the note and show the arrow out             
                        this.NoteFrameOut(new Color(0f, 0f, 0f, 0f), false);

                    }
                    else if (FXID > 0)
                    {
                        //hit, OFF the note and show the arrow out          
                        this.NoteFrameOut(new Color(0.5f, 0.5f, 0.5f, 0f), true); //note out

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }
                        
                        iTween.Stop(this.Arrow.gameObject);
                        yield return new WaitForEndOfFrame();

                        this.Arrow.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.4f);
                        iTween.MoveAdd(this.Arrow.gameObject, new Vector3(0f, 30f, 0f), 0.5f);

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                        
                    }
                }
                break;
            default:
                if (GameDate.HitParticleFXShow)
                {
                    if (FXID == 0)
                    {
                        //miss, OFF the note and show the arrow out            
                        this.NoteFrameOut(new Color(0f, 0f, 0f, 0f), false);
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }
                        

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                        
                    }
                    else if (FXID > 0)
                    {
                        //hit, OFF the note and show the arrow out                
                        this.NoteFrameOut(new Color(0.5f, 0.5f, 0.5f, 0f), true); //note out
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                    }
                }
                else
                {
                    if (FXID == 0)
                    {
                        //miss, OFF the note and show the arrow out                 
                        this.NoteFrameOut(new Color(0f, 0f, 0f, 0f), false);
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                        
                    }
                    else if (FXID > 0)
                    {
                        //hit, OFF the note and show the arrow out              
                        this.NoteFrameOut(new Color(0.5f, 0.5f, 0.5f, 0f), true); //note out
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                    }
                }
                break;
        }
        //puzzle ui change
        StageData.PuzzleGridStatusSet(this);

        // Deactivation comes after every wait, so the one-second effects play out on an active
        // object.
        this.MyTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Exit for Circle notes: the same pattern as the Puzzle exit but without a frame, and arrow
    /// notes also stop the arrow's own animation. With HitParticleFXShow off, an arrow note shows
    /// only the hit effect and other notes get none, deactivating at once; FXID -1 also deactivates
    /// at once.
    /// </summary>
    IEnumerator DelNote_Circle(int FXID)
    {
        this.NoteAnimation.Stop(); //note in        
        switch (this.MyNoteType)
        {
            case NoteDate.NoteType.ArrowNote:
                this.Arrow.GetComponent<Animation>().Stop(); //note out

                if (GameDate.HitParticleFXShow)
                {
                    if (FXID == 0)
                    {
                        //miss, OFF the note and show the arrow out           
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }
                        

                        this.Arrow.GetComponent<Renderer>().enabled = false;

                        yield return new WaitForSeconds(1f);

                        this.Arrow.GetComponent<Renderer>().enabled = true;

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                        
                    }
                    else if (FXID > 0)
                    {
                        //hit, OFF the note and show the arrow out   
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }
                        
                        iTween.Stop(this.Arrow.gameObject);
                        yield return new WaitForEndOfFrame();

                        this.Arrow.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.4f);
                        iTween.MoveAdd(this.Arrow.gameObject, new Vector3(0f, 30f, 0f), 0.5f);

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }

                        
                    }
                }
                else if (FXID > 0)
                {
                    //hit, OFF the note and show the arrow out   
                    if (this.MyRendererType == RendererType.Mesh)
                    {
                        this.NoteRenderer.enabled = false;
                    }
                    else
                    {
                        this.NoteSprite.enabled = false;
                    }

                    iTween.Stop(this.Arrow.gameObject);
                    yield return new WaitForEndOfFrame();

                    this.Arrow.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.4f);
                    iTween.MoveAdd(this.Arrow.gameObject, new Vector3(0f, 30f, 0f), 0.5f);

                    yield return new WaitForSeconds(1f);

                    if (this.MyRendererType == RendererType.Mesh)
                    {
                        this.NoteRenderer.enabled = true;
                    }
                    else
                    {
                        this.NoteSprite.enabled = true;
                    }
                }
                break;
            default:
                if (GameDate.HitParticleFXShow)
                {
                    if (FXID == 0)
                    {
                        //miss, OFF the note and show the arrow out   
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                    }
                    else if (FXID > 0)
                    {
                        //hit, OFF the note and show the arrow out    
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }
                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                    }
                }
                break;
        }

        this.MyTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Exit for Radiation and Down notes. Hold notes get their effect whatever HitParticleFXShow
    /// says: the tail shrinks to zero in 0.2 s, the body swells to 1.5 in 0.3 s and either darkens
    /// out (FXID 0 or below) or fades out white, then a 0.5 s wait. Arrow hits fade the arrow and
    /// lift it 25 units; other hits and misses just hide the body for a second when particle
    /// effects are on.
    /// </summary>
    IEnumerator DelNote_Def(int FXID)
    {
        switch (this.MyNoteType)
        {
            case NoteDate.NoteType.HoldNote:
                ParticleSystem.EmissionModule emission = this.HoldFX.emission;
                emission.enabled = false;
                // Scaling HoldLine to y 0 hides the tail; RestNote_Down restores its full scale.
                iTween.ScaleTo(this.HoldLine.gameObject, iTween.Hash("y", 0, "easetype", iTween.EaseType.easeOutSine, "time", 0.2f));

                if(this.MyRendererType == RendererType.Mesh)
                {
                    iTween.Stop(this.NoteRenderer.gameObject);
                    this.NoteRenderer.GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.To, new Vector3(1.5f, 1.5f, 1.5f), new Vector3(0.95f, 0.95f, 0.95f), 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);
                }
                else
                {
                    iTween.Stop(this.NoteSprite.gameObject);
                    this.NoteSprite.GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.To, new Vector3(1.5f, 1.5f, 1.5f), new Vector3(0.95f, 0.95f, 0.95f), 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutSine);
                }
                
                // Only hold notes treat FXID -1 and 0 alike; the other exits below need exactly 0
                // for their miss effect.
                if (FXID <= 0)
                {
                    //miss, OFF the note and show the arrow out   
                    if (this.MyRendererType == RendererType.Mesh)
                    {
                        this.NoteRenderer.GetComponent<Tool_iTweenSet>().ColorSet(Tool_iTweenSet.Style.FormTo, new Color(0f, 0f, 0f, 0f), new Color(0.1f, 0.1f, 0.1f, 0.5f), 0.3f, iTween.LoopType.none, iTween.EaseType.linear);
                    }
                    else
                    {
                        this.NoteSprite.GetComponent<Tool_iTweenSet>().ColorSet(Tool_iTweenSet.Style.FormTo, new Color(0f, 0f, 0f, 0f), new Color(0.1f, 0.1f, 0.1f, 0.5f), 0.3f, iTween.LoopType.none, iTween.EaseType.linear);
                    }
                }
                else
                {
                    //hit, OFF the note and show the arrow out   
                    if (this.MyRendererType == RendererType.Mesh)
                    {
                        this.NoteRenderer.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1, 1, 1, 0), 0.3f);
                    }
                    else
                    {
                        this.NoteSprite.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1, 1, 1, 0), 0.3f);
                    }
                }



                yield return new WaitForSeconds(0.5f * 1f);
                break;
            case NoteDate.NoteType.ArrowNote:
                if (GameDate.HitParticleFXShow)
                {
                    if (FXID == 0)
                    {
                        //miss, OFF the note and show the arrow out    
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }

                        this.Arrow.GetComponent<Renderer>().enabled = false;

                        yield return new WaitForSeconds(1f);

                        this.Arrow.GetComponent<Renderer>().enabled = true;

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }

                    }
                    else if (FXID > 0)
                    {
                        //hit, OFF the note and show the arrow out   
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }

                        iTween.Stop(this.Arrow.gameObject);
                        yield return new WaitForEndOfFrame();

                        // These arrows fade in 0.3 s and rise 25 units in 0.4 s, a little quicker
                        // than the Puzzle and Circle exits (0.4 s fade, 30 units over 0.5 s).
                        this.Arrow.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.3f);
                        iTween.MoveAdd(this.Arrow.gameObject, new Vector3(0f, 25f, 0f), 0.4f);

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }

                    }
                }
                else
                {
                    if (FXID > 0)
                    {
                        //hit, OFF the note and show the arrow out  
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }
                        iTween.Stop(this.Arrow.gameObject);
                        yield return new WaitForEndOfFrame();

                        this.Arrow.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0f), 0.3f);
                        iTween.MoveAdd(this.Arrow.gameObject, new Vector3(0f, 25f, 0f), 0.4f);

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                    }
                }
                break;
            default:
                if (GameDate.HitParticleFXShow)
                {
                    if (FXID == 0)
                    {
                        //miss, OFF the note and show the arrow out  
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                    }
                    else if (FXID > 0)
                    {
                        //hit, OFF the note and show the arrow out        
                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = false;
                        }
                        else
                        {
                            this.NoteSprite.enabled = false;
                        }

                        yield return new WaitForSeconds(1f);

                        if (this.MyRendererType == RendererType.Mesh)
                        {
                            this.NoteRenderer.enabled = true;
                        }
                        else
                        {
                            this.NoteSprite.enabled = true;
                        }
                    }
                }
                break;
        }

        this.MyTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Per-frame driver. While GameDate.Pause is set nothing happens, so HitTime freezes and the
    /// note's schedule shifts with the pause. Only Normal and DelayDeath notes advance HitTime,
    /// move by move type and then go through AutoPlay; Ready and Death notes stay still.
    /// </summary>
    void Update()
    {
        if (GameDate.Pause)
        {
            return;
        }

        if (this.MyStatus == Status.Normal || this.MyStatus == Status.DelayDeath)
        {
            // HitTime uses Time.deltaTime without the BPMRate factor the hold timers use; it stops
            // advancing once a note is Death, keeping the value it was judged at.
            this.HitTime += Time.deltaTime;

            switch (this.MyMoveType)
            {
                case MoveType.Radiation:
                    // Radiation notes keep a constant speed here; at SpeedVaule 50 they cover the
                    // 100 units assumed by NoteInitSet in 2 s.
                    MyTransform.Translate(Vector3.up * SpeedVaule * Time.deltaTime, Space.Self);
                    break;
                case MoveType.Down:
                    // Falling hold notes update their tail first, then move with either the
                    // speed-change curve or the frame-step mover; lock and drift options are not
                    // used for holds.
                    if (this.MyNoteType == NoteDate.NoteType.HoldNote)
                    {
                        HoldLineUpdate();

                        if (this.isSpeedChange)
                        {
                            this.Down_SpeedChangeMove_HoldNote();
                        }
                        else
                        {
                            this.DownMove_HoldNote();
                        }
                    }
                    else
                    {
                        // For other falling notes isSpeedChange wins over isLockPos, and drift is
                        // applied inside DownMove and the speed-change mover but not by the lock
                        // movers.
                        if (this.isSpeedChange)
                        {
                            Down_SpeedChangeMove();
                        }
                        else if (this.isLockPos)
                        {
                            if (this.MyLockMode == LockMode.Line)
                            {
                                this.DownMove_LockPosL();
                            }
                            else
                            {
                                //BrzierMove
                                this.DownMove_LockPosB();
                            }
                        }
                        else
                        {
                            this.DownMove();
                        }
                    }
                    break;
                case MoveType.Puzzle:
                    // The reset turns the collider off; it comes back 0.03 s before NoteTime and
                    // stays on until the object is deactivated.
                    if (this.HitTime >= this.NoteTime - 0.03f && this.NoteCollider && !this.NoteCollider.enabled)
                    {
                        this.NoteCollider.enabled = true;
                    }
                    break;
                case MoveType.Circle:
                    if (this.HitTime >= this.NoteTime - 0.03f && this.NoteCollider && !this.NoteCollider.enabled)
                    {
                        this.NoteCollider.enabled = true;
                    }
                    break;
            }
            this.AutoPlay();
        }
    }

    /// <summary>
    /// Judges the note each frame after it moves. With GameDate.AutoPlay on, the first frame at or
    /// past NoteTime scores it by lateness: within PerfectSTime Perfect_P, within PerfectTime
    /// Perfect, within GoodTime Good, later a miss. At 60 frames per second the lateness is at most
    /// about 0.017 s, which lands in Perfect_P. When that branch does not apply, the later branches
    /// finish drag notes in DelayDeath at NoteTime and handle notes left unjudged past the Good
    /// window.
    /// </summary>
    void AutoPlay()
    {
        if (GameDate.AutoPlay && this.HitTime >= this.NoteTime && this.MyStatus == Status.Normal)
        {
            // Lateness is HitTime minus NoteTime, so these windows only measure after the ideal
            // time; frames before NoteTime never enter this branch.
            if (this.HitTime <= this.NoteTime + PerfectSTime)
            {
                if (GameDate.MidiMode)
                {
                    StageData.HitMidiSE(this);
                }
                else
                {
                    // Outside MIDI mode the hit sound is chosen by the note's ID.
                    StageData.HitNoteSE(this.ID);
                }

                switch (this.MyNoteType)
                {
                    default:
                        DelNote(3);
                        GameDate.Perfect_P++;
                        GameDate.Combo++;
                        StageData.ComboSet(4);
                        StageData.HitNoteFX(3, this);
                        break;
                    case NoteDate.NoteType.DragNote:
                        DelNote(3);
                        GameDate.Perfect_P++;
                        GameDate.Combo++;
                        StageData.ComboSet(4);
                        StageData.HitNoteFX_Drag(3, this);
                        break;
                    // Autoplayed holds are pressed now and put into DelayDeath; the timers keep
                    // running until HoldTimer covers HoldLength, when the last branch of this
                    // method calls CheckHoldNote.
                    case NoteDate.NoteType.HoldNote:
                        HitHoldNote();
                        // Autoplayed hold presses always show effect 2, whichever window they
                        // landed in.
                        StageData.HitNoteFX(2, this);
                        this.MyStatus = Status.DelayDeath;
                        break;
                }
            }
            else if (this.HitTime <= this.NoteTime + this.PerfectTime)
            {
                if (GameDate.MidiMode)
                {
                    StageData.HitMidiSE(this);
                }
                else
                {
                    StageData.HitNoteSE(this.ID);
                }
                switch (this.MyNoteType)
                {
                    default:
                        DelNote(2);
                        GameDate.Perfect++;
                        GameDate.Combo++;
                        StageData.ComboSet(3);
                        StageData.HitNoteFX(2, this);
                        break;
                    case NoteDate.NoteType.DragNote:
                        DelNote(2);
                        GameDate.Perfect++;
                        GameDate.Combo++;
                        StageData.ComboSet(3);
                        StageData.HitNoteFX_Drag(2, this);
                        break;
                    case NoteDate.NoteType.HoldNote:
                        HitHoldNote();
                        StageData.HitNoteFX(2, this);
                        this.MyStatus = Status.DelayDeath;
                        break;
                }
            }
            else if (this.HitTime <= this.NoteTime + this.GoodTime)
            {
                if (GameDate.MidiMode)
                {
                    StageData.HitMidiSE(this);
                }
                else
                {
                    StageData.HitNoteSE(this.ID);
                }

                switch (this.MyNoteType)
                {
                    default:
                        DelNote(1);
                        GameDate.Good++;
                        GameDate.Combo++;
                        StageData.ComboSet(2);
                        StageData.HitNoteFX(1, this);
                        break;
                    case NoteDate.NoteType.DragNote:
                        DelNote(1);
                        GameDate.Good++;
                        GameDate.Combo++;
                        StageData.ComboSet(2);
                        StageData.HitNoteFX_Drag(1, this);
                        break;
                    case NoteDate.NoteType.HoldNote:
                        HitHoldNote();
                        StageData.HitNoteFX(2, this);
                        this.MyStatus = Status.DelayDeath;
                        break;
                }
            }
            else
            {
                // Reached when the first frame at or past NoteTime is more than GoodTime late:
                // non-hold notes miss, while holds are pressed and graded at once; with
                // HoldLength_Hit still 0 from the reset and the press outside GoodTime, that grade
                // comes out Bad.
                switch (this.MyNoteType)
                {
                    default:
                        DelNote(0);
                        GameDate.Miss++;
                        GameDate.Combo = 0;
                        StageData.HitNoteFX(-1, this);
                        StageData.ComboSet(0);
                        break;
                    case NoteDate.NoteType.DragNote:
                        DelNote(0);
                        GameDate.Miss++;
                        GameDate.Combo = 0;
                        StageData.HitNoteFX_Drag(-1, this);
                        StageData.ComboSet(0);
                        break;
                    case NoteDate.NoteType.HoldNote:
                        this.HitHoldNote();
                        this.CheckHoldNote();
                        break;
                }
            }
            // Exposes the judging moment's HitTime through GameDate.DebugLifeTime.
            GameDate.DebugLifeTime = this.HitTime;

            if (GameDate.ReadyEnd > 1)
            {
                GameDate.CheckEndGame();
            }

        }
        else if(this.MyStatus == Status.DelayDeath && this.MyNoteType == NoteDate.NoteType.DragNote && this.HitTime >= this.NoteTime)
        {
            // A drag note in DelayDeath is scored Perfect_P as soon as its clock reaches NoteTime,
            // even with autoplay off.
            DelayDeath();
        }
        else if (this.HitTime > this.NoteTime + this.GoodTime)
        {
            // Past the Good window without a judgement: non-hold notes miss; an unpressed hold
            // goes to CheckHoldNote, which misses it; a pressed hold waits until HoldTimer covers
            // HoldLength and is then graded.
            if (this.MyNoteType != NoteDate.NoteType.HoldNote)
            {
                DelNote(0);
                GameDate.Miss++;
                GameDate.Combo = 0;
                StageData.ComboSet(0);
                if (this.MyNoteType == NoteDate.NoteType.DragNote)
                {
                    StageData.HitNoteFX_Drag(-1, this);
                }
                else
                {
                    StageData.HitNoteFX(-1, this);
                }
                if (GameDate.ReadyEnd > 1)
                {
                    GameDate.CheckEndGame();
                }
            }
            else if (!this.isHoldHit)
            {
                this.CheckHoldNote();
            }
            else if (this.HoldTimer >= this.HoldLength)
            {
                this.CheckHoldNote();
            }
        }
    }

    /// <summary>
    /// Completes a drag note in DelayDeath: always Perfect_P, with the drag sound (MIDI or by ID)
    /// and the drag effect, then removal and the combo update.
    /// </summary>
    void DelayDeath()
    {
        GameDate.Perfect_P++;
        GameDate.Combo++;
        if (GameDate.MidiMode)
        {
            StageData.HitMidiSE_Drag(this);
        }
        else
        {
            StageData.HitNoteSE_Drag(this.ID);
        }
        StageData.HitNoteFX_Drag(3, this);
        this.DelNote(3);
        StageData.ComboSet(4);
        if (GameDate.ReadyEnd > 1)
        {
            GameDate.CheckEndGame();
        }
    }

    /// <summary>
    /// Maps the elapsed fraction t = HitTime / NoteTime to the fraction of the 250-unit path
    /// covered, in two quadratic pieces meeting at t 0.6 with value 0.65: fast at first, slowing to
    /// a momentary stop at t 0.6 (z -12.5), then speeding up to 1 at t 1. Example t 0.3: 1 - 0.3 /
    /// 0.6 = 0.5, so 0.65 * (1 - 0.25) = 0.4875 and z = 150 - 121.9 = 28.1. The result is also
    /// stored in SpeedChangeValue.
    /// </summary>
    float SpeedChangeCal()
    {
        this.SpeedChangeValue = this.HitTime / this.NoteTime;
        float vaule = this.SpeedChangeValue / 0.6f;
        if (this.SpeedChangeValue < 0.6f)
        {
            vaule = 1f - vaule;
            this.SpeedChangeValue = ChangePos * (1f - (vaule * vaule));
            
        }
        else
        {
            // Second piece: t 0.8 gives (0.2 / 0.4)^2 = 0.25, so 0.65 + 0.35 * 0.25 = 0.7375.
            vaule = (this.SpeedChangeValue - 0.6f) / 0.4f;
            this.SpeedChangeValue = ChangePos + (1f - ChangePos) * vaule * vaule;
        }
        
        return this.SpeedChangeValue;
    }

    #region SpeedMove
    /// <summary>
    /// Speed-change mover for falling notes. Before NoteTime z is set outright from SpeedChangeCal,
    /// reaching -100 at NoteTime; the whole drift vector is then added every frame, so its x part
    /// accumulates while z is overwritten next frame. At or after NoteTime the note is placed just
    /// past the judgement line, which sends later frames to the last branch, where speed moves a
    /// GoodTime fraction toward 40 each frame: 100, 88, 78.4 and so on.
    /// </summary>
    void Down_SpeedChangeMove()
    {
        if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to judgment
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y, 150 - 250 * this.SpeedChangeCal());
                                          
            if (this.isDrift)
            {
                if (this.Drift_Right)
                {
                    this.MyTransform.position += this._DriftMove[DriftMoveLv];
                }
                else
                {
                    this.MyTransform.position -= this._DriftMove[DriftMoveLv];
                }
            }
        }
        else if (this.NoteTime <= this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to del this note
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y, -100 - this.SpeedVaule * Time.deltaTime);
            if (this.isDrift)
            {
                if (this.Drift_Right)
                {
                    this.MyTransform.position += this._DriftMove[DriftMoveLv];
                }
                else
                {
                    this.MyTransform.position -= this._DriftMove[DriftMoveLv];
                }
            }
        }
        else
        {
            //low down move
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 40, GoodTime);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);

        }
    }

    //test1 Slower -> Faster
    void Down_SpeedChangeMove1()
    {
        // First phase lasts until 85% of NoteTime or z -90: each frame moves the remaining
        // distance divided by the remaining time and by a divisor falling from 180 to 60 as t
        // rises; t 0.5 gives 120, so 100 units left with 1 s to go moves about 0.83. The second
        // phase divides by GameDate.FrameRate instead and clamps at -100.
        if (this.NoteTime * 0.85f > this.HitTime && this.MyTransform.position.z > -90)
        {
            //go to judgment
            this.SpeedChangeValue = Mathf.Clamp(180 - 120 * this.HitTime / this.NoteTime, 60, 180);

            this.MyTransform.position += new Vector3(0, 0, (-100 - this.MyTransform.position.z) / (this.NoteTime - this.HitTime) / this.SpeedChangeValue);

            if (this.isDrift)
            {
                if (this.Drift_Right)
                {
                    this.MyTransform.position += this._DriftMove[DriftMoveLv];
                }
                else
                {
                    this.MyTransform.position -= this._DriftMove[DriftMoveLv];
                }
            }
        }
        else if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to judgment
            this.MyTransform.position += new Vector3(0, 0, (-100 - this.MyTransform.position.z) / (this.NoteTime - this.HitTime) / GameDate.FrameRate);

            //clamp
            if (this.MyTransform.position.z < -100)
            {
                this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y, -100);
            }

            if (this.isDrift)
            {
                if (this.Drift_Right)
                {
                    this.MyTransform.position += this._DriftMove[DriftMoveLv];
                }
                else
                {
                    this.MyTransform.position -= this._DriftMove[DriftMoveLv];
                }
            }
        }
        else if (this.NoteTime <= this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to del this note
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y, -100 - this.SpeedVaule * Time.deltaTime);
            if (this.isDrift)
            {
                if (this.Drift_Right)
                {
                    this.MyTransform.position += this._DriftMove[DriftMoveLv];
                }
                else
                {
                    this.MyTransform.position -= this._DriftMove[DriftMoveLv];
                }
            }
        }
        else
        {
            //low down move
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 40, GoodTime);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);

        }
    }

    //test2 Faster -> Slower
    void Down_SpeedChangeMove2()
    {
        // Cubic progress t^3, slow at first and fastest at the judgement line; t 0.5 gives 0.125,
        // so z = 150 - 31.25 = 118.75.
        if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to judgment
            this.SpeedChangeValue = this.HitTime / this.NoteTime;
            this.SpeedChangeValue = this.SpeedChangeValue * this.SpeedChangeValue * this.SpeedChangeValue;
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y, 150 - 250 * this.SpeedChangeValue);

            if (this.isDrift)
            {
                if (this.Drift_Right)
                {
                    this.MyTransform.position += this._DriftMove[DriftMoveLv];
                }
                else
                {
                    this.MyTransform.position -= this._DriftMove[DriftMoveLv];
                }
            }
        }
        else if (this.NoteTime <= this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to del this note
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y, -100 - this.SpeedVaule * Time.deltaTime);
            if (this.isDrift)
            {
                if (this.Drift_Right)
                {
                    this.MyTransform.position += this._DriftMove[DriftMoveLv];
                }
                else
                {
                    this.MyTransform.position -= this._DriftMove[DriftMoveLv];
                }
            }
        }
        else
        {
            //low down move
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 40, GoodTime);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);

        }
    }

    /// <summary>
    /// Hold version of the speed-change mover: the same curve without drift, and once past the
    /// judgement line the speed halves every frame toward 0, so the head comes to rest just below
    /// the line while the tail shrinks.
    /// </summary>
    void Down_SpeedChangeMove_HoldNote()
    {
        if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to judgment
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y,
                                                    150 - 250 * this.SpeedChangeCal());
        }
        else if (this.NoteTime <= this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to del this note
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y, -100 - this.SpeedVaule * Time.deltaTime);
        }
        else
        {
            //move stop
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 0, 0.5f);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);

        }
    }

    /// <summary>
    /// Hold counterpart of the cubic curve, with the same halving stop below the judgement line.
    /// </summary>
    void Down_SpeedChangeMove_HoldNote2()
    {
        if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to judgment
            this.SpeedChangeValue = this.HitTime / this.NoteTime;
            this.SpeedChangeValue = this.SpeedChangeValue * this.SpeedChangeValue * this.SpeedChangeValue;
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y,
                                                    150 - 250 * SpeedChangeValue);
        }
        else if (this.NoteTime <= this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to del this note
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y, -100 - this.SpeedVaule * Time.deltaTime);
        }
        else
        {
            //move stop
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 0, 0.5f);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);

        }
    }

    /// <summary>
    /// Bezier lock mover: until t = HitTime / NoteTime reaches 1 the XZ position follows the
    /// quadratic curve from the lock start through the middle point to the target, keeping y. After
    /// that the note falls at SpeedVaule while sliding sideways at the path's average rate, (target
    /// x - start x) / NoteTime per second, and below -100 speed moves 40% toward 30 each frame.
    /// </summary>
    void DownMove_LockPosB()
    {
        //Bezier Move
        this.BezierTime = HitTime / NoteTime;
        if (this.BezierTime < 1)
        {
            this.CurrentPoint = this.Bezier2(this.vLockStartPos, this.vMiddlePos, this.vTragetPos, this.BezierTime);
            this.MyTransform.position = new Vector3(this.CurrentPoint.x, this.MyTransform.position.y, this.CurrentPoint.y);
        }
        else if (this.MyTransform.position.z > -100) //go to judge pos 
        {
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);
            this.MyTransform.position += new Vector3((this.TragetPos.x - this.LockStartPos.x) / NoteTime * Time.deltaTime, 0, 0);
        }
        else
        {
            //soon faster miss
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 30, 0.4f);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);
        }
    }

    /// <summary>
    /// Quadratic Bezier: at t 0.5 the weights are 0.25, 0.5 and 0.25, so start (0,150), middle
    /// (24,150) and end (20,-100) give (17, 87.5).
    /// </summary>
    Vector2 Bezier2(Vector2 vStartPoint, Vector2 vMiddleSPoint, Vector2 vEndPoint, float t)
    {
        return (1f - t) * (1f - t) * vStartPoint + 2f * t * (1f - t) * vMiddleSPoint + t * t * vEndPoint; 
    }

    /// <summary>
    /// Defaults for the Bezier points, with y standing for world z; the cast to Vector2 drops the
    /// zero z. RestNote_Down overwrites all three for Bezier-locked notes.
    /// </summary>
    Vector2 vLockStartPos = (Vector2)new Vector3(0, 150);
    Vector2 vTragetPos = (Vector2)new Vector3(0, -100);
    Vector2 vMiddlePos = (Vector2)new Vector3(0, -50);

    /// <summary>
    /// Result of Bezier2 for the current frame.
    /// </summary>
    Vector2 CurrentPoint = new Vector2(0, 0);   
    /// <summary>
    /// Line lock mover. The note stays put and hidden until NoteTime_D, then shows itself and heads
    /// for (TragetPos.x, z -100) until NoteTime. After NoteTime it keeps the average velocity of
    /// the whole lock path, the full gap divided by NoteTime_L, and below -100 speed moves 40%
    /// toward 40 each frame.
    /// </summary>
    void DownMove_LockPosL()
    {
        if (this.NoteTime_D > this.HitTime)
        {
            //nothing
        }
        else if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
        {
            //go judgment line by drift pos
            //print vaule for if is first...
            if (!this.NoteShow)
            {
                this.NoteShow = true;
                if (this.MyRendererType == RendererType.Mesh)
                {
                    this.NoteRenderer.enabled = true;

                    if (this.MyNoteType == NoteDate.NoteType.ArrowNote)
                    {
                        this.Arrow.gameObject.SetActive(true);
                    }
                }
                else
                {
                    this.NoteSprite.enabled = true;

                    if (this.MyNoteType == NoteDate.NoteType.ArrowNote)
                    {
                        this.Arrow.gameObject.SetActive(true);
                    }
                }
            }

            // Each frame covers the remaining gap divided by the time left, times deltaTime; gap
            // over time left stays the same after each step, so this is a constant velocity aimed
            // at the target for NoteTime. Example: 50 units left in z, 0.5 s left and a 0.02 s
            // frame give a 2-unit step.
            this.MyTransform.position += new Vector3(this.TragetPos.x - this.MyTransform.position.x, 0,
                -(100 + this.MyTransform.position.z)) / (this.NoteTime - this.HitTime) * Time.deltaTime;
        }
        else if (this.MyTransform.position.z > -100) //go to judge pos 
        {
            //move center pos
            this.MyTransform.position += new Vector3(this.TragetPos.x - this.LockStartPos.x, 0,
                -(100 + this.LockStartPos.z)) / NoteTime_L * Time.deltaTime;
        }
        else
        {
            //soon faster miss
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 40, 0.4f);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);
        }

    }
    #endregion

    #region DownMove
    /// <summary>
    /// Frame-step mover for plain falling notes. Before NoteTime each frame moves z by the
    /// remaining distance over the remaining frames, counted at GameDate.FrameRate rather than from
    /// the real frame time: z 50 with 0.5 s left at 60 gives -150 / 30 = -5. After NoteTime steps
    /// are at least 4.4 and grow by 1.2 each frame until the judgement line is passed, and below
    /// -100 speed moves 40% toward 30 each frame. Drift adds a fixed x offset every frame, so it
    /// accumulates.
    /// </summary>
    void DownMove()
    {
        if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to judgment
            if (this.isDrift)
            {
                if (this.Drift_Right)
                {
                    this.MyTransform.position += new Vector3(this._DriftMove[DriftMoveLv].x, 0, 0);
                }
                else
                {
                    this.MyTransform.position += new Vector3(-this._DriftMove[DriftMoveLv].x, 0, 0);
                }
            }

            NowDownMove = (-100 - this.MyTransform.position.z) / ((this.NoteTime - this.HitTime) * GameDate.FrameRate);
            float SetNowDownMove = this.MyTransform.position.z + NowDownMove;

            // When the new z would pass -100: if last frame's step would also have passed it and
            // the new step is larger, the smaller last step is reused; if the last step would have
            // stopped short, z is pinned to -100; otherwise the new step stands. Example: z -99,
            // last step -3, new step -16.7 gives z -102 instead of -115.7.
            if (SetNowDownMove < -100)
            {
                float SetLastDownMove = this.MyTransform.position.z + this.LastDownMove;
                if (SetLastDownMove < -100 && NowDownMove < this.LastDownMove)
                {
                    SetNowDownMove = SetLastDownMove;
                }
                else if (SetLastDownMove >= -100)
                {
                    SetNowDownMove = -100;
                }

            }
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                    this.MyTransform.position.y, SetNowDownMove);
            this.LastDownMove = NowDownMove;
        }
        else if (this.MyTransform.position.z > -100)
        {
            //go to del this note
            if (this.isDrift)
            {
                if (this.Drift_Right)
                {
                    // In this phase a drifting note also moves Direction.z * SpeedVaule *
                    // deltaTime in z before the frame step below, so it covers more z per frame
                    // than a non-drifting note.
                    this.MyTransform.position += new Vector3(this._DriftMove[DriftMoveLv].x,
                        0, Direction.z * this.SpeedVaule * Time.deltaTime);
                }
                else
                {
                    this.MyTransform.position += new Vector3(-this._DriftMove[DriftMoveLv].x,
                        0, Direction.z * this.SpeedVaule * Time.deltaTime);
                }


                //set drift and NowDownMove
                float SetNowDownMove2;
                // The post-line step is at least 4.4 units; while the note stays above -100 each
                // next step is 1.2 times larger: -4.4, -5.28, -6.34 and so on.
                if (this.LastDownMove > -4.4f)
                {
                    SetNowDownMove2 = -4.4f;
                }
                else
                {
                    SetNowDownMove2 = this.LastDownMove;
                }

                float SetNowDownMove = this.MyTransform.position.z + SetNowDownMove2;
                if(SetNowDownMove > -100)
                {
                    this.LastDownMove = SetNowDownMove2 * 1.2f;
                }
                this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                        this.MyTransform.position.y, SetNowDownMove);

            }
            else
            {
                //set NowDownMove
                float SetNowDownMove2;
                // Same post-line stepping as the drift branch, without the sideways offset.
                if (this.LastDownMove > -4.4f)
                {
                    SetNowDownMove2 = -4.4f;
                }
                else
                {
                    SetNowDownMove2 = this.LastDownMove;
                }

                float SetNowDownMove = this.MyTransform.position.z + SetNowDownMove2;
                if (SetNowDownMove > -100)
                {
                    this.LastDownMove = SetNowDownMove2 * 1.2f;
                }
                this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                        this.MyTransform.position.y, SetNowDownMove);


            }
        }
        else
        {
            //soon faster miss
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 30, 0.4f);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);
        }
    }

    /// <summary>
    /// Hold counterpart of DownMove with the same approach and post-line stepping but no drift;
    /// below -100 the speed halves each frame, so the head comes to rest just past the judgement
    /// line while HoldLineUpdate shrinks the tail.
    /// </summary>
    void DownMove_HoldNote()
    {
        if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to judgment
            NowDownMove = (-100 - this.MyTransform.position.z) / ((this.NoteTime - this.HitTime) * GameDate.FrameRate);
            float SetNowDownMove = this.MyTransform.position.z + NowDownMove;

            if (SetNowDownMove < -100)
            {
                float SetLastDownMove = this.MyTransform.position.z + this.LastDownMove;
                if (SetLastDownMove < -100 && NowDownMove < this.LastDownMove)
                {
                    SetNowDownMove = SetLastDownMove;
                }
                else if (SetLastDownMove >= -100)
                {
                    SetNowDownMove = -100;
                }

            }
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                    this.MyTransform.position.y, SetNowDownMove);
            this.LastDownMove = NowDownMove;
        }
        else if (this.MyTransform.position.z > -100)
        {
            //go to del this note
            //set NowDownMove
            float SetNowDownMove2;
            if (this.LastDownMove > -4.4f)
            {
                SetNowDownMove2 = -4.4f;
            }
            else
            {
                SetNowDownMove2 = this.LastDownMove;
            }

            float SetNowDownMove = this.MyTransform.position.z + SetNowDownMove2;
            if (SetNowDownMove > -100)
            {
                this.LastDownMove = SetNowDownMove2 * 1.2f;
            }
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                    this.MyTransform.position.y, SetNowDownMove);
        }
        else
        {
            //move stop
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 0, 0.5f);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);
        }
    }
    #endregion

    /// <summary>
    /// Linear mover: z goes straight from 150 to -100 over NoteTime (t 0.4 gives z 50), then
    /// continues at SpeedVaule and, below the judgement line, moves 40% toward speed 30 each frame;
    /// drifting notes add a fixed x offset every frame.
    /// </summary>
    void DownMove2()
    {
        if (this.isDrift)
        {
            if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
            {
                //go to judgment
                this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                                    this.MyTransform.position.y, 150 - 250 * (this.HitTime / this.NoteTime));
                if (this.Drift_Right)
                {
                    this.MyTransform.position += new Vector3(this._DriftMove[DriftMoveLv].x, 0, 0);
                }
                else
                {
                    this.MyTransform.position += new Vector3(-this._DriftMove[DriftMoveLv].x, 0, 0);
                }
            }
            else if (this.MyTransform.position.z > -100)
            {
                //go to del this note
                if (this.Drift_Right)
                {
                    this.MyTransform.position += new Vector3(this._DriftMove[DriftMoveLv].x,
                        0, Direction.z * this.SpeedVaule * Time.deltaTime);
                }
                else
                {
                    this.MyTransform.position += new Vector3(-this._DriftMove[DriftMoveLv].x,
                        0, Direction.z * this.SpeedVaule * Time.deltaTime);
                }
            }
            else
            {
                //low down move
                this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 30, 0.4f);
                this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);


            }
        }
        else
        {
            if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
            {
                //go to judgment
                this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                                    this.MyTransform.position.y, 150 - 250 * (this.HitTime / this.NoteTime));
            }
            else if (this.MyTransform.position.z > -100)
            {
                //go to del this note
                this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);
            }
            else
            {
                //low down move
                this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 30, 0.4f);
                this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);


            }
        }


    }
    /// <summary>
    /// Hold counterpart of the linear mover, halving speed to a stop below the judgement line.
    /// </summary>
    void DownMove_HoldNote2()
    {
        if (this.NoteTime > this.HitTime && this.MyTransform.position.z > -100)
        {
            //go to judgment
            this.MyTransform.position = new Vector3(this.MyTransform.position.x,
                this.MyTransform.position.y, 150 - 250 * (this.HitTime / this.NoteTime));
        }
        else if (this.MyTransform.position.z > -100)
        {
            //go to del this note
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);
        }
        else
        {
            //move stop
            this.SpeedVaule = Mathf.Lerp(this.SpeedVaule, 0, 0.5f);
            this.MyTransform.Translate(Direction * SpeedVaule * Time.deltaTime, Space.World);


        }
    }

    /// <summary>
    /// Fades NoteFrame to ToColor over 0.3 s after clearing its tweens; on a hit it also stops the
    /// frame's animation and scales it to 1.2 over 0.5 s. Callers pass transparent black for a miss
    /// and transparent grey for a hit.
    /// </summary>
    void NoteFrameOut(Color ToColor, bool Hit)
    {
        iTween.Stop(this.NoteFrame.gameObject);
        this.NoteFrame.GetComponent<Tool_iTweenSet>().ColorTo(ToColor, 0.3f);

        if (Hit)
        {
            this.NoteFrame.gameObject.GetComponent<Animation>().Stop();
            this.NoteFrame.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1.2f, 1.2f, 1.2f), 0.5f);
        }
    }

}
