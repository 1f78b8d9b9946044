/*
 * Judges notes as they enter this trigger zone and scores them by the zone's Area. When the game
 * is not paused and a collider tagged "Note" with Normal status enters, it updates the shared
 * GameDate counters and combo and plays sound and effects through StageData. It then removes the
 * note and may check for game end. Hits also flash the object to HitColor with iTween, and
 * ColorRecover fades it back to the colour saved in Start.
 */
using UnityEngine;

public class CheckArea : MonoBehaviour
{
    public enum Area
    {
        Perfect,
        Good,
        Miss

    }

    /// <summary>
    /// Picks which scoring branch OnTriggerEnter runs for this zone.
    /// </summary>
    public Area MyCheckArea;


    public Color HitColor;
    /// <summary>
    /// Saved in Start so ColorRecover can return to it after each flash.
    /// </summary>
    Color OriginalColor;

    void Start()
    {
        OriginalColor = GetComponent<Renderer>().material.color;
        // The hit sound volume is read from GameDate once, so later changes to the setting don't
        // reach this zone.
        GetComponent<AudioSource>().volume = GameDate.HitSEVolume;
    }


    void OnTriggerEnter(Collider c)
    {
        if (!GameDate.Pause)
        {
            if (c.CompareTag("Note"))
            {
                Note note = c.GetComponent<Note>();

                // Notes whose status isn't Normal are ignored, so only those still Normal get
                // scored here.
                if (note.MyStatus == Note.Status.Normal)
                {
                    switch (MyCheckArea)
                    {
                        case Area.Perfect:
                            GameDate.Perfect_P += 1;
                            GameDate.Combo += 1;

                            // Stopping before Play restarts the animation from the beginning, even
                            // if a previous hit's animation is still running.
                            GetComponent<Animation>().Stop();
                            GetComponent<Animation>().Play();

                            // iTween calls ColorRecover by name when this 0.3 s tween ends, so
                            // renaming that method breaks the return to the original colour.
                            iTween.ColorTo(gameObject, iTween.Hash(
                            "color", HitColor,
                            "time", 0.3f,
                            "easetype", iTween.EaseType.easeInOutSine,
                            "oncomplete", "ColorRecover"
                            ));

                            if (GameDate.MidiMode)
                            {
                                StageData.HitMidiSE(note);
                            }
                            else
                            {
                                StageData.HitNoteSE(note.ID);
                            }
                            // Effect codes are 2 for Perfect, 1 for Good and -1 for Miss, and
                            // ComboSet gets 3, 2 and 0 to match.
                            StageData.HitNoteFX(2, note);

                            c.GetComponent<Note>().DelNote(1);

                            GameDate.DebugLifeTime = note.HitTime;

                            StageData.ComboSet(3);

                            break;

                        case Area.Good:
                            GameDate.Good += 1;
                            GameDate.Combo += 1;

                            GetComponent<Animation>().Stop();
                            GetComponent<Animation>().Play();

                            iTween.ColorTo(gameObject, iTween.Hash(
                            "color", HitColor,
                            "time", 0.3f,
                            "easetype", iTween.EaseType.easeInOutSine,
                            "oncomplete", "ColorRecover"
                            ));

                            if (GameDate.MidiMode)
                            {
                                StageData.HitMidiSE(note);
                            }
                            else
                            {
                                StageData.HitNoteSE(note.ID);
                            }
                            StageData.HitNoteFX(1, note);

                            c.GetComponent<Note>().DelNote(1);

                            GameDate.DebugLifeTime = note.HitTime;

                            StageData.ComboSet(2);

                            break;

                        case Area.Miss:
                            GameDate.Miss += 1;
                            // A miss resets the combo to zero and removes the note with DelNote(0)
                            // rather than DelNote(1).
                            GameDate.Combo = 0;

                            StageData.HitNoteFX(-1, note);

                            c.GetComponent<Note>().DelNote(0);

                            StageData.ComboSet(0);

                            break;
                    }

                    // Runs after scoring, so the judged note is already counted when the end check
                    // happens.
                    if (GameDate.ReadyEnd > 1)
                    {
                        GameDate.CheckEndGame();
                    }
                }
            }
        }
    }

    void ColorRecover()
    {
        iTween.ColorTo(gameObject, iTween.Hash(
                        "color", OriginalColor,
                        "time", 0.15f,
                        "easetype", iTween.EaseType.easeInOutSine
                        ));

    }
}
