using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The MIDI game (Rhythm mode; GameDate.ToGame() loads it when GameDate.MidiMode is set): the chapter-1 field of
    /// AudioGame_01-1 (camera, check line, hit area, combo, end effects, pause menu) with the MIDI game's main
    /// script and its note maker, which takes the notes from the MIDI song's lists and loads its prefabs by note style.
    /// The chapter-2 tools (the rotating line `Origin_Game2`) start switched off, as the main script switches them on in chapter 2.
    /// </summary>
    [Scene("AudioGame_Midi")]
    static void AudioGameMidi()
    {
        var main = Add<Main_MusicGame01_Midi>("Main_MusicGame01_Midi");
        main.gameObject.AddComponent<AudioSource>();
        main.Origin_Game2.enabled = false;
        GameCamera(main.MainCamera, new Vector3(0, 300, 0));
        main.CheckLine.transform.position = new Vector3(0, 0, -100);
        main.CheckLine.AddComponent<Tool_iTweenSet>();
        GameReady(main.UI_Ready, main.UI_ReadyFrame);

        var notes = Add<CreationNotes_Midi>("CreationNotes_Midi");
        notes.LockStartFX = new GameObject[0];

        Game1Field(main.CheckLine, main.RolePic);
        Game1Pictures();
    }
}
