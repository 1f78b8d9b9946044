using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The MIDI (Rhythm) song list. The main object carries the camera and the sound player; the list `SongLib` holds ten
    /// song rows `Song0`..`Song9` (each moved by its row object) and the page bar (`PagePrev`, `PageNext`, the page text).
    /// The song-info panel `MainKey` (hidden until a song is chosen; it slides in from y 1000) holds Play (`StartBtn`), the
    /// difficulty (`DiffImage`), life difficulty (`LifeDiffL`/`LifeDiffR`), speed (`SpeedL`/`SpeedR`), options
    /// (`OptionBtn`/`OptionOKBtn`), the ad button (`AdsActiveBtn`), the note styles (`NoteStyleL`/`NoteStyleR`); the texts
    /// the code lifts above it sit under `KeyOptimizationTop`. The buy box is a MessageBox_Song. Back: `UI_Back`.
    /// </summary>
    [Scene("SelectSong_Midi")]
    static void SelectSongMidi()
    {
        var go = Obj("Main_SelectSong_Midi");
        Camera(go.AddComponent<Camera>(), 50f);
        go.AddComponent<AudioSource>();
        var main = go.AddComponent<Main_SelectSong_Midi>();

        var songLib = Obj("SongLib", main.transform);
        main.MidiSongObjs = new MidiSongObj[10];
        for (int i = 0; i < main.MidiSongObjs.Length; i++)
        {
            var row = Obj("SongRow" + i, songLib.transform);
            var song = Obj("Song" + i, row.transform);
            song.AddComponent<SpriteRenderer>();
            song.AddComponent<Tool_iTween>().MyRendererMode = Tool_iTween.RendererMode.Sprite;
            var button = song.AddComponent<UIButton>();
            button.MyRendererType = UIButton.RendererType.Sprite;
            button.MouseDownEvent = new UnityEvent();
            var obj = song.AddComponent<MidiSongObj>();
            obj.ObjButton = button;
            Fields(obj);
            obj.UI_Compose.gameObject.SetActive(false);
            main.MidiSongObjs[i] = obj;
        }
        var pages = Obj("Pages", songLib.transform);
        main.PageText = Obj("PageText", pages.transform).AddComponent<Text>();
        UIButtonTo("PagePrev", pages.transform, b => main.SwitchPages(b)).Index = 0;
        UIButtonTo("PageNext", pages.transform, b => main.SwitchPages(b)).Index = 1;

        Fields(main);
        Wire(main.UI_Back, main.Btn_Back);
        main.UI_Back.gameObject.AddComponent<Image>();
        Array(main, "RankSprite", 7);
        Array(main, "DiffSprite", 4);
        Array(main, "DiffBgSprite", 4);

        var key = main.MainKey;
        key.MoveSetMode.Form = new Vector3(0f, 1000f, 0f);
        Under(key.gameObject, main.StartBtn, main.UnlockText.transform, main.SongInfo_Score, main.SongInfo_Rank, main.SongInfo_LockIcon.transform,
            main.SongInfo_NewIcon.transform, main.DiffImage, main.DiffBgImage, main.DiffStar, main.DiffStarText, main.KeyOptimizationTop,
            main.LifeDiffTitleText, main.LifeDiffText, main.ScoreRate, main.SpeedTitleText, main.SpeedText, main.AdsActiveBtn.transform);
        main.UnlockText.AddComponent<Text>();
        Wire(main.StartBtn.gameObject.AddComponent<UIButton>(), main.Btn_Play);
        main.StartFX.transform.SetParent(main.StartBtn.transform, false);
        main.StartFX.SetActive(false);
        Wire(main.DiffImage.gameObject.AddComponent<UIButton>(), b => main.Btn_Diff());
        UIButtonTo("LifeDiffL", key.transform, main.Btn_LifeDiffSet).Index = 0;
        UIButtonTo("LifeDiffR", key.transform, main.Btn_LifeDiffSet).Index = 1;
        UIButtonTo("SpeedL", key.transform, main.Btn_SpeedSet).Index = 0;
        UIButtonTo("SpeedR", key.transform, main.Btn_SpeedSet).Index = 1;
        UIButtonTo("OptionBtn", key.transform, b => main.Btn_Option());
        UIButtonTo("OptionOKBtn", key.transform, b => main.Btn_OptionOK());
        main.AdsActiveBtn.AddComponent<Image>();
        Wire(main.AdsActiveBtn.AddComponent<UIButton>(), b => main.ShowAds());
        main.AdsStartFX.SetActive(false);
        var styles = Obj("NoteStyle", key.transform);
        Array(main, "NoteStyles", 4);
        foreach (var n in main.NoteStyles) n.transform.SetParent(styles.transform, false);
        UIButtonTo("NoteStyleL", styles.transform, main.NoteStyleSwitch).Index = 0;
        UIButtonTo("NoteStyleR", styles.transform, main.NoteStyleSwitch).Index = 1;
        key.gameObject.SetActive(false);

        var box = main.messageBox_Store;
        StoreBox(box);
        var panel = box.MessageBox.transform;
        Group("PriceCrystal", panel, box.Price_Crystal);
        Group("PriceGem", panel, box.Price_Gem);
    }
}
