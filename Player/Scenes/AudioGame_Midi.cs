using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The MIDI game (Rhythm mode; GameDate.ToGame() loads it when GameDate.MidiMode is set): the chapter-1 field of
    /// AudioGame_01-1 (camera, check line, hit area, combo, end effects, pause menu) with the MIDI game's main
    /// script and its note maker, which takes the notes from the MIDI song's lists and loads its prefabs by note style.
    /// In chapter 2 the check line turns on `Origin_Game2` as in AudioGame_02-1 (the main script starts it) and the notes
    /// stand on its circle; in chapter 1 that origin stays off.
    /// </summary>
    [Scene("AudioGame_Midi")]
    static void AudioGameMidi()
    {
        var main = Add<Main_MusicGame01_Midi>("Main_MusicGame01_Midi");
        main.gameObject.AddComponent<AudioSource>();
        GameCamera(main.MainCamera, new Vector3(0, 300, 0));
        GameReady(main.UI_Ready, main.UI_ReadyFrame);

        var notes = Add<CreationNotes_Midi>("CreationNotes_Midi");
        notes.LockStartFX = new GameObject[0];
        if (GameDate.chapter == 2)
        {
            notes.NoteMoveType = Note.MoveType.Circle;
            notes.OriginPlayer = Game2Line(main.Origin_Game2, main.CheckLine);
        }
        else
        {
            main.Origin_Game2.enabled = false;
            main.CheckLine.transform.position = new Vector3(0, 0, -100);
            main.CheckLine.AddComponent<Tool_iTweenSet>();
        }

        Game1Field(main.CheckLine, main.RolePic);
        Game1Pictures();
    }
}
