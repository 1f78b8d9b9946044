using UnityEngine;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The chapter-3 game (puzzle grid). No script loads it (nothing sets GameDate.chapter to 3 before ToGame): it
    /// starts with --scene. Seen from above: the note maker lays a 15x8 hex grid of tiles from OriginPosition (the grid
    /// about the centre) and puts each note on a tile, 5 above it; the camera looks straight down from the tiles'
    /// height (its size 50 is set by the game; the note maker pans it over the grid, keeping y = 0), the background
    /// frame moves with it; a ground box under the tiles takes the taps' raycasts. The elf tip flies to the next note.
    /// </summary>
    [Scene("AudioGame_03-1")]
    static void AudioGame03()
    {
        var main = Add<Main_MusicGame03>("Main_MusicGame03");
        GameSources(main.gameObject, main.AudioBG, main.NoteAudioBG, main.Preview);
        GameCamera(main.MainCamera, new Vector3(0, 0, -7));
        main.BGFrame.transform.SetParent(main.MainCamera.transform, false);
        main.PicBg.transform.SetParent(main.BGFrame.transform, false);
        main.PicBg.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        GameReady(main.UI_Ready, main.UI_ReadyFrame);
        main.AIMode = new CreationNotes_Grid.AIType[0];
        main.DragMode = new CreationNotes_Grid.DragType[0];

        var grid = Add<CreationNotes_Grid>("CreationNotes_Grid");
        grid.AudioBG = main.AudioBG.gameObject;
        grid.NoteAudioBG = main.NoteAudioBG.gameObject;
        foreach (var f in new[] { "AudioBG", "NoteAudioBG", "IOSAudioBG", "IOSNoteAudioBG" }) Object.DestroyImmediate(grid.transform.Find(f).gameObject);
        grid.IOSAudioBG = main.IOSAudioBG;
        grid.IOSNoteAudioBG = main.IOSNoteAudioBG;
        grid.OriginPosition = new Vector3(-7 * 22f, 0, -3.5f * 25.25f);
        grid.PuzzleGridPrefab = Prefabs.G3Tile();
        grid.Notes = new[] { Prefabs.G3Note("G3_Note", NoteDate.NoteType.Normal, false) };
        grid.DoubleNotes = new[] { Prefabs.G3Note("G3_DoubleNote", NoteDate.NoteType.Double, true) };
        grid.DragNotes = new[] { Prefabs.G3Note("G3_DragNote", NoteDate.NoteType.DragNote, false) };
        grid.ArrowNotes = new[] { Prefabs.G3Note("G3_ArrowNote", NoteDate.NoteType.ArrowNote, false) };
        grid.ElfTip.gameObject.AddComponent<Tool_iTweenSet>();

        var check = GameCheckArea<CheckArea_Bnt3>(new Vector3(0, -5, 0));
        foreach (var fx in new[] { check.FXPerfect, check.FXGood, check.FXBad, check.FXMiss, check.DragFXPerfect, check.DragFXGood,
                                   check.DragFXBad, check.DragFXMiss, check.ArrowFXPerfect, check.ArrowFXGood, check.ArrowFXBad, check.ArrowFXMiss })
            fx.AddComponent<Tool_iTweenSet>();
        Object.DestroyImmediate(check.StageCreationNotes.gameObject);
        check.StageCreationNotes = grid;
        check.DragCheckArea = GameDragAreas<CheckArea_Drag3>(check.transform, 2);
        GameCombo();
        var end = GameEndFX(null);
        end.MyFXType = EndFX.FXType.Puzzle;
        foreach (var go in new[] { end.GemFX1, end.GemFX2, end.Gem, end.FailFX, end.OriginPic.gameObject }) go.SetActive(false);
        GamePause();
        Game1Pictures();
        GameBackdrop(main.AudioBG, main.IOSAudioBG);
    }
}
