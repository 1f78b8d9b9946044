/*
 * Runs a floating editor panel for one selected note: ShowSelectionBox locks it onto a note and
 * fills the pitch, type and value labels, and Update keeps it 5 units above that note each frame.
 * Start wires the type and value buttons to private handlers and then hides the panel until
 * ShowSelectionBox activates it. A type click changes only NowNoteType and the button visuals,
 * then forwards the click. Value buttons compute the next arrow angle (45° steps kept in 0–360) or
 * hold length (0.1 s steps clamped to 0.1–10) and pass it to the OnMouseDown_AddVaule or
 * OnMouseDrag_AddVaule listeners, because the panel never writes to the note itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class Edit_SelectionBox : MonoBehaviour
{
    #region delegate
    /// <summary>
    /// Matches the handlers hooked to UIBtn press events: the button's index in its array and its
    /// GameObject.
    /// </summary>
    public delegate void OnBtnEvent(int index, GameObject bnt);
    #endregion
    #region public Var.

    /// <summary>
    /// Shown or hidden by ShowSelectionBox according to its ShowNoteTypeBtn argument.
    /// </summary>
    public GameObject NoteObj;

    /// <summary>
    /// Type the buttons currently highlight; it starts as the locked note's type, but a type click
    /// changes only this field and not the note.
    /// </summary>
    public NoteDate.NoteType NowNoteType = NoteDate.NoteType.Normal;

    /// <summary>
    /// Indexed 0 Normal (also Double), 1 DragNote, 2 ArrowNote, 3 HoldNote; both visual methods
    /// index all four, so the array needs at least four entries.
    /// </summary>
    public UIBtn[] NoteTypeBtn;
    /// <summary>
    /// Note the panel follows and reads values from; Update and the value handlers do nothing while
    /// it is null or destroyed.
    /// </summary>
    public Note LockNote;

    /// <summary>
    /// Index 0 steps the value down, any other index steps it up.
    /// </summary>
    public UIBtn[] AddVauleBtn;

    /// <summary>
    /// Shows the angle or hold length; its parent is shown only for ArrowNote and HoldNote notes.
    /// </summary>
    public Text SpVaule;

    public Text PitchText;

    #endregion

    #region public Event

    public OnBtnEvent OnMouseDown_NoteType;
    public delegate void OnAddVauleEvent(int index, float vaule, GameObject bnt);
    /// <summary>
    /// Receive the button index, the computed next value and the button; each step starts from the
    /// note's current value, so repeated steps advance only if a listener writes the value back
    /// into the note.
    /// </summary>
    public OnAddVauleEvent OnMouseDown_AddVaule, OnMouseDrag_AddVaule;
    #endregion

    #region AddVauleBtn Event
    /// <summary>
    /// Set once a held value button has been dragged for more than 0.8 s after the press, switching
    /// drag events to auto-repeat.
    /// </summary>
    bool isFastAddVaule = false;
    /// <summary>
    /// Real-time timestamp of the press or the last repeat, so hold timing ignores Time.timeScale.
    /// </summary>
    private float AddVauleBtnReloadTime = 0;
    #endregion




    /// <summary>
    /// Runs once when the object first becomes active; it wires the buttons and then hides the
    /// panel until ShowSelectionBox is called.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < NoteTypeBtn.Length; i++)
        {
            NoteTypeBtn[i].OnBntMouseDown += OnBntMouseDown_NoteType;
        }
        for (int i = 0; i < AddVauleBtn.Length; i++)
        {
            AddVauleBtn[i].OnBntMouseDown += OnBntMouseDown_AddVauleBtn;
            AddVauleBtn[i].OnBntMouseDrag += OnBntMouseDrag_AddVauleBtn;
        }
        gameObject.SetActive(false);
    }


    void Update()
    {
        // Unity's bool conversion treats a destroyed note as absent, so the panel stops following
        // it.
        if (LockNote)
            this.transform.position = LockNote.transform.position + new Vector3(0, 5, 0);
    }

    /// <summary>
    /// A null note is ignored and leaves the panel as it was; pitch text is rewritten only in MIDI
    /// mode and otherwise keeps its last value.
    /// </summary>
    public void ShowSelectionBox(Note SelectionNote, bool ShowNoteTypeBtn)
    {
        if (SelectionNote != null)
        {
            if (GameDate.MidiMode)
            {
                // With zero or one SEID entries the label comes from the note's ID; with two or
                // more, entries x and y give SEIdToString(x)_SEIdToString(y)_ with a trailing
                // underscore.
                if (SelectionNote.SEID.Count < 2)
                {
                    PitchText.text = MidiTrack.SEIdToString(SelectionNote.ID);
                }
                else
                {
                    PitchText.text = string.Empty;
                    foreach (int Se in SelectionNote.SEID)
                    {
                        PitchText.text += MidiTrack.SEIdToString(Se) + "_";
                    }
                }
            }

            // Set before the type switch because the value label reads the locked note.
            LockNote = SelectionNote;
            gameObject.SetActive(true);
            if (ShowNoteTypeBtn)
            {
                NoteObj.SetActive(true);
                // Re-syncs the highlighted type with the note, discarding any earlier type click
                // that no listener applied.
                NowNoteType = LockNote.MyNoteType;
                NoteTypePicSet();
                switch (LockNote.MyNoteType)
                {
                    case NoteDate.NoteType.ArrowNote:
                        SpVaule.text = LockNote.ArrowNoteAngle + "°";
                        SpVaule.transform.parent.gameObject.SetActive(true);
                        break;
                    case NoteDate.NoteType.HoldNote:
                        // Three decimals, e.g. a length of 1.25 shows as 1.250s.
                        SpVaule.text = LockNote.HoldLength.ToString("0.000") + "s";
                        SpVaule.transform.parent.gameObject.SetActive(true);
                        break;
                    default:
                        SpVaule.transform.parent.gameObject.SetActive(false);
                        break;
                }
            }
            else
            {
                NoteObj.gameObject.SetActive(false);
            }

            this.transform.position = LockNote.transform.position + new Vector3(0, 5, 0);
        }
    }



    /// <summary>
    /// Marks the current type by tinting its button white at its original scale and the other three
    /// grey (0.4) at 90% scale; types without a case leave the buttons untouched. ShowSelectionBox
    /// uses this method, while clicks use NoteTypePicSet2.
    /// </summary>
    private void NoteTypePicSet()
    {
        switch (NowNoteType)
        {
            case NoteDate.NoteType.Normal:
            case NoteDate.NoteType.Double:
                NoteTypeBtn[0].gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                NoteTypeBtn[1].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                NoteTypeBtn[2].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                NoteTypeBtn[3].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);

                NoteTypeBtn[0].transform.localScale = NoteTypeBtn[0].originalScale;
                NoteTypeBtn[1].transform.localScale = NoteTypeBtn[1].originalScale * 0.9f;
                NoteTypeBtn[2].transform.localScale = NoteTypeBtn[2].originalScale * 0.9f;
                NoteTypeBtn[3].transform.localScale = NoteTypeBtn[3].originalScale * 0.9f;


                break;

            case NoteDate.NoteType.DragNote:
                NoteTypeBtn[0].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                NoteTypeBtn[1].gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                NoteTypeBtn[2].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                NoteTypeBtn[3].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);

                NoteTypeBtn[0].transform.localScale = NoteTypeBtn[0].originalScale * 0.9f;
                NoteTypeBtn[1].transform.localScale = NoteTypeBtn[1].originalScale;
                NoteTypeBtn[2].transform.localScale = NoteTypeBtn[2].originalScale * 0.9f;
                NoteTypeBtn[3].transform.localScale = NoteTypeBtn[3].originalScale * 0.9f;
                break;

            case NoteDate.NoteType.ArrowNote:
                NoteTypeBtn[0].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                NoteTypeBtn[1].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                NoteTypeBtn[2].gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                NoteTypeBtn[3].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);

                NoteTypeBtn[0].transform.localScale = NoteTypeBtn[0].originalScale * 0.9f;
                NoteTypeBtn[1].transform.localScale = NoteTypeBtn[1].originalScale * 0.9f;
                NoteTypeBtn[2].transform.localScale = NoteTypeBtn[2].originalScale;
                NoteTypeBtn[3].transform.localScale = NoteTypeBtn[3].originalScale * 0.9f;
                break;

            case NoteDate.NoteType.HoldNote:
                NoteTypeBtn[0].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                NoteTypeBtn[1].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                NoteTypeBtn[2].gameObject.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f, 1);
                NoteTypeBtn[3].gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

                NoteTypeBtn[0].transform.localScale = NoteTypeBtn[0].originalScale * 0.9f;
                NoteTypeBtn[1].transform.localScale = NoteTypeBtn[1].originalScale * 0.9f;
                NoteTypeBtn[2].transform.localScale = NoteTypeBtn[2].originalScale * 0.9f;
                NoteTypeBtn[3].transform.localScale = NoteTypeBtn[3].originalScale;
                break;
        }
    }
    /// <summary>
    /// Click-time variant that uses UIBtn's UIOn and UIOff instead of setting colour and scale
    /// directly. Button 3 is touched only while it is active, so when it is hidden a HoldNote
    /// selection turns no button on.
    /// </summary>
    private void NoteTypePicSet2()
    {
        switch (NowNoteType)
        {
            case NoteDate.NoteType.Normal:
            case NoteDate.NoteType.Double:
                NoteTypeBtn[0].UIOn(1);
                NoteTypeBtn[1].UIOff();
                NoteTypeBtn[2].UIOff();
                if (NoteTypeBtn[3].gameObject.activeSelf)
                {
                    NoteTypeBtn[3].UIOff();
                }
                break;

            case NoteDate.NoteType.DragNote:
                NoteTypeBtn[0].UIOff();
                NoteTypeBtn[1].UIOn(1);
                NoteTypeBtn[2].UIOff();
                if (NoteTypeBtn[3].gameObject.activeSelf)
                {
                    NoteTypeBtn[3].UIOff();
                }
                break;

            case NoteDate.NoteType.ArrowNote:
                NoteTypeBtn[0].UIOff();
                NoteTypeBtn[1].UIOff();
                NoteTypeBtn[2].UIOn(1);
                if (NoteTypeBtn[3].gameObject.activeSelf)
                {
                    NoteTypeBtn[3].UIOff();
                }
                break;

            case NoteDate.NoteType.HoldNote:
                NoteTypeBtn[0].UIOff();
                NoteTypeBtn[1].UIOff();
                NoteTypeBtn[2].UIOff();
                if (NoteTypeBtn[3].gameObject.activeSelf)
                {
                    NoteTypeBtn[3].UIOn(1);
                }
                break;
        }

    }

    /// <summary>
    /// Maps indices 0–3 to Normal, DragNote, ArrowNote and HoldNote and refreshes the visuals; any
    /// other index leaves the type alone. The click is forwarded to OnMouseDown_NoteType, if one is
    /// set, after the type has been updated.
    /// </summary>
    private void OnBntMouseDown_NoteType(int index, GameObject Btn)
    {
        switch (index)
        {
            case 0: NowNoteType = NoteDate.NoteType.Normal;
                NoteTypePicSet2();
                break;
            case 1:
                NowNoteType = NoteDate.NoteType.DragNote;
                NoteTypePicSet2();
                break;
            case 2:
                NowNoteType = NoteDate.NoteType.ArrowNote;
                NoteTypePicSet2();
                break;
            case 3:
                NowNoteType = NoteDate.NoteType.HoldNote;
                NoteTypePicSet2();
                break;
        }

        if (OnMouseDown_NoteType != null)
            OnMouseDown_NoteType(index, Btn);

    }

    

    


    /// <summary>
    /// Starts a press: it resets the repeat flag and timestamp, then raises one step on
    /// OnMouseDown_AddVaule. Only ArrowNote and HoldNote notes produce a step; other types only
    /// reset the timer.
    /// </summary>
    private void OnBntMouseDown_AddVauleBtn(int index, GameObject Btn)
    {
        if (LockNote != null)
        {
            isFastAddVaule = false;
            AddVauleBtnReloadTime = Time.realtimeSinceStartup;
            switch (LockNote.MyNoteType)
            {
                case NoteDate.NoteType.ArrowNote:
                    if (OnMouseDown_AddVaule != null)
                    {
                        float nextAngle = 0;
                        if (index == 0)
                        {
                            // Wraps below zero: 0 − 45 = −45, plus 360 gives 315.
                            nextAngle = LockNote.ArrowNoteAngle - 45;
                            if (nextAngle < 0)
                            {
                                nextAngle += 360;
                            }
                            OnMouseDown_AddVaule(index, nextAngle, Btn);
                        }
                        else
                        {
                            // Wraps at 360: 315 + 45 = 360 becomes 0, keeping the angle in [0,
                            // 360).
                            nextAngle = LockNote.ArrowNoteAngle + 45;
                            if (nextAngle >= 360)
                                nextAngle -= 360;
                            OnMouseDown_AddVaule(index, nextAngle, Btn);
                        }
                        // The label shows the proposed value at once, whether or not a listener
                        // applies it.
                        SpVaule.text = nextAngle + "°";
                    }
                    break;
                case NoteDate.NoteType.HoldNote:
                    if (OnMouseDown_AddVaule != null)
                    {
                        float nextLength = 0.0f;
                        if (index == 0)
                        {
                            // Clamped to 0.1–10 s: 0.15 − 0.1 = 0.05 becomes 0.1, and 9.95 + 0.1 =
                            // 10.05 becomes 10.
                            nextLength = Mathf.Clamp(LockNote.HoldLength - 0.1f, 0.1f, 10.0f);
                            OnMouseDown_AddVaule(index, nextLength, Btn);
                        }
                        else
                        {
                            nextLength = Mathf.Clamp(LockNote.HoldLength + 0.1f, 0.1f, 10.0f);
                            OnMouseDown_AddVaule(index, nextLength, Btn);
                        }
                        SpVaule.text = nextLength.ToString("0.000") + "s";
                    }
                    break;
            }
        }
    }



    /// <summary>
    /// Called repeatedly while a value button is held. For 0.8 s after the press it only waits,
    /// then arms fast mode; after that a step fires whenever more than 0.12 s (angle) or 0.06 s
    /// (length) has passed since the last one. Pressing at t=0 gives the press step at 0, the first
    /// repeat just after 0.8 s, then angle steps about every 0.12 s.
    /// </summary>
    private void OnBntMouseDrag_AddVauleBtn(int index, GameObject Btn)
    {
        if (LockNote != null)
        {
            switch (LockNote.MyNoteType)
            {
                case NoteDate.NoteType.ArrowNote:
                    if (OnMouseDrag_AddVaule != null)
                    {
                        if (isFastAddVaule == false)
                        {
                            // Arming leaves the timestamp at the press time, so the first repeat
                            // fires on the very next drag event.
                            if (Time.realtimeSinceStartup - AddVauleBtnReloadTime > 0.8f)
                            {
                                isFastAddVaule = true;
                            }
                        }
                        else
                        {
                            if (Time.realtimeSinceStartup - AddVauleBtnReloadTime > 0.12f)
                            {
                                // The timestamp is reset on each repeat, so the interval counts
                                // from the last step.
                                AddVauleBtnReloadTime = Time.realtimeSinceStartup;
                                float nextAngle = 0;
                                if (index == 0)
                                {
                                    nextAngle = LockNote.ArrowNoteAngle - 45;
                                    if (nextAngle < 0)
                                    {
                                        nextAngle += 360;
                                    }
                                    OnMouseDrag_AddVaule(index, nextAngle, Btn);
                                }
                                else
                                {
                                    nextAngle = LockNote.ArrowNoteAngle + 45;
                                    if (nextAngle >= 360)
                                        nextAngle -= 360;
                                    OnMouseDrag_AddVaule(index, nextAngle, Btn);
                                }
                                SpVaule.text = nextAngle + "°";
                            }
                        }
                    }
                    break;

                case NoteDate.NoteType.HoldNote:
                    if (OnMouseDrag_AddVaule != null)
                    {
                        if (isFastAddVaule == false)
                        {
                            if (Time.realtimeSinceStartup - AddVauleBtnReloadTime > 0.8f)
                            {
                                isFastAddVaule = true;
                            }
                        }
                        else
                        {
                            // Length repeats at twice the angle rate.
                            if (Time.realtimeSinceStartup - AddVauleBtnReloadTime > 0.06f)
                            {
                                AddVauleBtnReloadTime = Time.realtimeSinceStartup;
                                float nextLength = 0.0f;
                                if (index == 0)
                                {
                                    nextLength = Mathf.Clamp(LockNote.HoldLength - 0.1f, 0.1f, 10.0f);
                                    OnMouseDrag_AddVaule(index, nextLength, Btn);
                                }
                                else
                                {
                                    nextLength = Mathf.Clamp(LockNote.HoldLength + 0.1f, 0.1f, 10.0f);
                                    OnMouseDrag_AddVaule(index, nextLength, Btn);
                                }
                                SpVaule.text = nextLength.ToString("0.0") + "s";
                            }
                        }
                    }
                    break;
            }
        }
    }




}
