using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The chapter and mode hub. Cards (their UIBtn Index is the card's kind): 0 Beat, 1 story, 6 Rhythm, 11 Rhythm through
    /// the mode panel (with five own songs; spin opens chapter 2's), 10 Suite; the mode panel (classic 1, spin 2, back)
    /// sits on the current card and starts hidden; the Suite card holds two sets of settings (difficulty icon, song count,
    /// speed: set 1 raises the speed, set 2 lowers it) and the lock notes.
    /// </summary>
    [Scene("SelectChapter")]
    static void SelectChapter()
    {
        var main = Obj("Main_SelectChapter").AddComponent<Main_SelectChapter>();
        main.ParseInitializeObj = (GameObject)Prefabs.Load("prefab/Com/ParseInitializeBehaviour");
        Fields(main);
        main.gameObject.AddComponent<AudioSource>();
        // 88 × 9 / 16 = 49.5, the same value SelectSong gives its camera.
        Camera(main.MainCamera.AddComponent<Camera>(), 88f * 9f / 16f);
        main.MainCamera.transform.position = new Vector3(0, 0, -100);

        var ui = Obj("UI", main.transform);
        Under(ui, main.UI_Menu, main.UI_Gem, main.UI_Crystal, main.UI_Slot_G, main.UI_Staff, main.UI_StartVideo);
        Menu(main.UI_Menu);
        Settings(main.gameSetting);
        StoreBox(main.MessageBox_Quit);
        Achievements(main.UI_GoogleAchievement);

        var cards = Obj("Chapters", main.transform);
        // kinds and names run in step. Chapter[0], [2] and [4] are used below as the Beat, Rhythm
        // and Suite cards, so reordering these moves the tips and settings.
        int[] kinds = { 0, 1, 6, 11, 10 };
        string[] names = { "Card_Beat", "Card_Story", "Card_Rhythm", "Card_Rhythm2", "Card_Suite" };
        main.Chapter = new GameObject[kinds.Length];
        for (int i = 0; i < kinds.Length; i++)
        {
            main.Chapter[i] = Obj(names[i], cards.transform);
            Btn(main.Chapter[i], kinds[i]);
        }
        main.BeatsModeTip.transform.SetParent(main.Chapter[0].transform, false);
        main.RhythmModeTip.transform.SetParent(main.Chapter[2].transform, false);

        var modeRoot = Obj("ModeSetRoot", main.Chapter[0].transform);
        var modeSet = Obj("ModeSet", modeRoot.transform, false);
        modeSet.AddComponent<Tool_iTween>();
        // Index 1 is classic and 2 is spin. The back button keeps no index here.
        Under(modeSet, Btn(main.classicModeBtn, 1), Btn(main.SpinModeBtn, 2), main.ModeSetBackBtn);

        // The arrows are told apart by Index: 0 is left, 1 is right.
        Btn(main.L_Bnt, 0).gameObject.AddComponent<Tool_iTweenSet>();
        Btn(main.R_Bnt, 1).gameObject.AddComponent<Tool_iTweenSet>();
        SpriteTween(main.SwitchBG.gameObject);
        main.SwitchBG.gameObject.SetActive(false);

        Array(main, "DiffSprite", 4);
        var suite = main.Chapter[4].transform;
        // The last argument is the speed button's Index: set 1 passes 1 (raise), set 2 passes 0
        // (lower).
        SuiteSet(suite, "1", main.SuiteModeLockText1, main.SuiteCountIconText1, main.SuiteDiffIcon1, main.SuiteCountText1, main.SpeedNumber1, 1);
        SuiteSet(suite, "2", main.SuiteModeLockText2, main.SuiteCountIconText2, main.SuiteDiffIcon2, main.SuiteCountText2, main.SpeedNumber2, 0);
    }

    /// <summary>
    /// n suffixes the group names so the two sets on one card stay apart.
    /// </summary>
    static void SuiteSet(Transform card, string n, Text lockText, Text countIcon, Image diff, Text count, UINumber speed, int speedStep)
    {
        Group("SuiteLock" + n, card, lockText);
        diff.transform.SetParent(card, false);
        Btn(diff.gameObject);
        var countBtn = Group("SuiteCount" + n, card, count, countIcon);
        Btn(countBtn);
        // A 10 x 10 collider gives the count group something to tap.
        countBtn.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        Btn(Group("Speed" + n, card, speed), speedStep);
    }
}
