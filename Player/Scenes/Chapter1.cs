// The chapter map (Main_Chapter): the bottles, map items and event elves along the path, the role-dialog points,
// the bottle info frame, the event briefing, the start button with the speed setting, and the shared panels.
using UnityEngine;
using static Fill;

public static partial class Scenes
{
    [Scene("Chapter1")]
    static void Chapter1()
    {
        var main = Add<Main_Chapter>("Main_Chapter");
        var t = main.transform;
        main.gameObject.AddComponent<AudioSource>();
        main.AudioBG.gameObject.AddComponent<MP3Import>();
        var cam = main.MainCamera.AddComponent<Camera>();
        Camera(cam, 45f);
        // The camera sits 20 up and 100 in front of the map plane at z = 80, and orthographic size
        // 45 shows 90 units top to bottom.
        main.MainCamera.transform.position = new Vector3(0, 20, -100);

        // These start hidden, each with a mesh and a tween tool.
        foreach (var go in new[] { main.UI_Top, main.UI_Below, main.HandTips, main.HandTips3 })
        {
            go.Tween();
            go.SetActive(false);
        }
        var wallet = Obj("Wallet", main.UI_Top.transform);
        foreach (var text in new[] { main.UI_Gem, main.UI_Crystal, main.UI_Slot_G })
            Group(text.name.Substring(3), wallet.transform, text).SetActive(false);
        Under(main.UI_ChapterProgress, main.CP_Num_int, main.CP_Num_decimal);
        main.UI_ChapterProgress.SetActive(false);

        Path(main);
        BottleFrame(main.bottleFrameObj, cam, main.Bottle);
        Briefing(main.UI_EventMessage);
        StartUI(main);
        Story(main);

        Menu(main.UI_Menu);
        RewardBox(main.UI_RewardMessage);
        Achievements(main.UI_GoogleAchievement);
        Settings(main.gameSetting);
        main.UI_SceneSwitch.gameObject.SetActive(false);
        Under(main.UI_SceneSwitch.gameObject, Btn(main.SceneSwitch_O, 0), Btn(main.SceneSwitch_L, 1), Btn(main.SceneSwitch_R, 2));
    }

    /// <summary>
    /// The path: six bottles (the player's bottle 0 moves along it, bottle 5 is the boss's), the role-dialog points whose
    /// x values are the chapter's unlock points (the boss's at index 5, the end at 6), the items on the path and the elves.
    /// </summary>
    static void Path(Main_Chapter main)
    {
        var map = Obj("Map", main.transform).transform;
        var bottles = Obj("Bottles", map);
        // The loops below index 0-5, so this count, the length of bottleX and the loop bounds must
        // agree. The same holds for the other Array calls and their loops.
        Array(main, "Bottle", 6);
        float[] bottleX = { 0, 150, 330, 520, 720, 1140 };
        for (int i = 0; i < 6; i++)
        {
            var b = main.Bottle[i];
            b.transform.SetParent(bottles.transform, false);
            b.transform.localPosition = new Vector3(bottleX[i], 10, 80);
            b.ID = i;
            b.BottleBnt.Index = i;
            MeshOn(b.BottlePic);
            Array(b, "BottleIconTexture", 4);
            b.PointFX.SetActive(false);
            b.LightFX.SetActive(false);
        }

        Array(main, "RoleDialogPos", 7);
        // Seven points against six bottles. Index 5 at 1050 is the boss's dialog and index 6 at
        // 1190 the end.
        float[] dialogX = { 100, 250, 430, 620, 850, 1050, 1190 };
        for (int i = 0; i < 7; i++)
        {
            main.RoleDialogPos[i].SetParent(map, false);
            main.RoleDialogPos[i].localPosition = new Vector3(dialogX[i], 10, 80);
        }

        var items = Obj("Items", map).transform;
        Array(main, "ItemObjs", 6);
        // The path items' IDs match their indexes 0-5, and their x values rise along the path from
        // 90 to 800.
        Item(main.ItemObjs[0], items, 0, ChapterItemObj.ItemType.AddGem, 5, ChapterItemObj.Status.Close, 90);
        Item(main.ItemObjs[1], items, 1, ChapterItemObj.ItemType.AddCrystal, 10, ChapterItemObj.Status.Close, 200);
        Item(main.ItemObjs[2], items, 2, ChapterItemObj.ItemType.AddSlot_N, 1, ChapterItemObj.Status.Close, 380);
        Item(main.ItemObjs[3], items, 3, ChapterItemObj.ItemType.UnlockBottle, 3, ChapterItemObj.Status.Close, 460);
        Item(main.ItemObjs[4], items, 4, ChapterItemObj.ItemType.AddSlot_G, 1, ChapterItemObj.Status.Close, 600);
        Item(main.ItemObjs[5], items, 5, ChapterItemObj.ItemType.Message, 0, ChapterItemObj.Status.Close, 800);
        Array(main, "OpenItemObjs", 2);
        // The open items take IDs 100 and 101, apart from the path items' 0-5.
        Item(main.OpenItemObjs[0], items, 100, ChapterItemObj.ItemType.AddGem, 3, ChapterItemObj.Status.Hide, 30);
        Item(main.OpenItemObjs[1], items, 101, ChapterItemObj.ItemType.AddCrystal, 5, ChapterItemObj.Status.Open, 60);
        Array(main, "RandomItemObjs", 3);
        // The random items have ID -1 and x 0 and start hidden, left for the scripts to place.
        Item(main.RandomItemObjs[0], items, -1, ChapterItemObj.ItemType.AddGem, 1, ChapterItemObj.Status.Hide, 0);
        Item(main.RandomItemObjs[1], items, -1, ChapterItemObj.ItemType.AddCrystal, 1, ChapterItemObj.Status.Hide, 0);
        Item(main.RandomItemObjs[2], items, -1, ChapterItemObj.ItemType.AddGem, 1, ChapterItemObj.Status.Hide, 0);
        // The random items start inactive.
        foreach (var r in main.RandomItemObjs) r.gameObject.SetActive(false);

        var elves = Obj("Elves", map).transform;
        Array(main, "EventElfs", 6);
        for (int i = 0; i < 6; i++)
        {
            var e = main.EventElfs[i];
            e.transform.SetParent(elves, false);
            // Each elf stands 20 to the right of its bottle and 15 higher (y 25 against 10).
            e.transform.localPosition = new Vector3(bottleX[i] + 20, 25, 80);
            e.ElfId = i;
            e.isBossEvent = false;
            e.gameObject.AddComponent<BoxCollider>();
        }
        main.BossElf.transform.SetParent(elves, false);
        // The boss elf shares ElfId 5 with EventElfs[5]. Neither counts as a boss event through
        // isBossEvent.
        main.BossElf.ElfId = 5;
        main.BossElf.gameObject.AddComponent<BoxCollider>();
    }

    static void Item(ChapterItemObj item, Transform parent, int id, ChapterItemObj.ItemType type, int value, ChapterItemObj.Status status, float x)
    {
        item.transform.SetParent(parent, false);
        // Items stand in the bottles' plane at z = 80, 5 higher than the bottles.
        item.transform.localPosition = new Vector3(x, 15, 80);
        item.ID = id;
        item.MyItemType = type;
        item.ItemVaule = value;
        item.ItemStatus = status;
        item.gameObject.AddComponent<BoxCollider>();
        item.gameObject.Tween();
        item.ActiveFX.SetActive(false);
        item.LightFX.SetActive(false);
    }

    /// <summary>
    /// The bottle info frame: the row of icons (level, bottle info 1, stats 2, challenges 3, back), the bottle's spirit with
    /// its OK button and its tappable elf, and the info pages (description, stats, the challenge list built from the
    /// ChallengeItem prefab).
    /// </summary>
    static void BottleFrame(BottleFrameObj f, Camera cam, BottleObj[] bottles)
    {
        f.MainCamera = cam;
        f.Bottle = bottles;
        var icons = f.IconFrame.transform;
        Group("BottleLvIcon", icons, f.InfoIcon_BottleLv, f.InfoIcon_BottleLvBG, f.BottleLv.transform);
        Group("BottleIcon", icons, Btn(f.InfoIcon_Bottle, 1));
        Group("TotalScoreIcon", icons, Btn(f.InfoIcon_TotalScore, 2));
        Group("ChallengeIcon", icons, Btn(f.InfoIcon_Challenge, 3));
        Group("BackIcon", icons, f.InfoIcon_Back);
        foreach (var go in new[] { f.InfoIcon_BottleLv.gameObject, f.BottleLv, f.InfoIcon_Bottle.gameObject, f.InfoIcon_TotalScore.gameObject,
            f.InfoIcon_Challenge.gameObject, f.InfoIcon_Back.gameObject, f.Role, f.InfoFrame_OK.gameObject })
            go.Tween();

        MeshOn(f.InfoIcon_BottleLvBG.gameObject);
        Under(f.Role, f.RoleFrame_OK, f.BottleFrameDialogBnt);
        Array(f, "Roles", 6);
        Array(f, "Info1_BottleElf", 6);
        for (int i = 0; i < 6; i++)
        {
            f.Roles[i].transform.SetParent(f.Role.transform, false);
            f.Roles[i].SetActive(false);
            f.Info1_BottleElf[i].transform.SetParent(f.Role.transform, false);
        }
        MiniDialog(f.BottleFrameDialog);

        Under(f.InfoFrame, f.StatsInfo1.transform, f.StatsInfo2.transform, f.StatsInfo3.transform, f.InfoFrame_OK, f.InfoFrame_Cancel);
        MeshOn(f.BottleTitle);
        MeshOn(f.Info1_BottleIcon);
        Under(f.StatsInfo1, f.BottleTitle.transform, f.Info1_BottleIcon.transform, f.Description, f.BottleLvText);
        Array(f, "Info1_Bottle", 6);
        foreach (var b in f.Info1_Bottle) b.transform.SetParent(f.StatsInfo1.transform, false);
        Array(f, "BottleTitleTexture", 6);
        Array(f, "BottleLvTexture", 4);

        Array(f, "Cleared_Number", 5);
        Array(f, "SRank_Number", 5);
        Under(f.StatsInfo2, f.AveComplete_int, f.AveComplete_dec, f.MaxCombo, f.TotalScoreBar);
        Group("TotalScore", f.StatsInfo2.transform, f.TotalScore);
        foreach (var n in f.Cleared_Number) n.transform.SetParent(f.StatsInfo2.transform, false);
        foreach (var n in f.SRank_Number) n.transform.SetParent(f.StatsInfo2.transform, false);

        Under(f.StatsInfo3, f.BonusTitle, f.TargetTitle, f.ChallengeItems.transform);
        Array(f, "BonusTypeSprite", 2);
        // Destroy takes effect only at the end of the frame, but the field points at the new asset
        // at once.
        Object.Destroy(f.ChallengeItem);
        f.ChallengeItem = Prefabs.Asset(() => Add<ChallengeItemObj>("ChallengeItem").gameObject);
    }

    /// <summary>A mini dialog: the box (hidden until a message) holds its background and text.</summary>
    static void MiniDialog(Dialog_Mini d)
    {
        Under(d.DialogBox, d.UI_DialogBG, d.UI_Text);
        d.UI_DialogBG.gameObject.AddComponent<Tool_iTweenSet>().MyRendererMode = Tool_iTweenSet.RendererMode.Image;
        d.DialogBox.SetActive(false);
    }

    /// <summary>The event briefing: target, difficulty, stage level, the elf (or the boss) and the song, with OK and Back.</summary>
    static void Briefing(EventMessage m)
    {
        foreach (var go in new[] { m.StageIcon, m.StageLV, m.DiffIcon }) MeshOn(go);
        Array(m, "StageLVTexture", 4);
        Array(m, "DiffIconTexture", 5);
        Array(m, "BodySprite", 6);
        Array(m, "WingSprite", 6);
        Array(m, "LightMaterial", 6);
        // Six scales, one for each elf, all left at one.
        m.LightScale = new[] { Vector3.one, Vector3.one, Vector3.one, Vector3.one, Vector3.one, Vector3.one };
        // The light object is made here, and the field holds its renderer.
        m.Elf_Light = MeshOn(Obj("Elf_Light", m.transform));
        var box = m.EventMessageObj;
        Group("Elf", box.transform, m.Elf_Body, m.Elf_Wing, m.Elf_Light);
        Under(box, m.StageIcon.transform, m.StageLV.transform, m.DiffIcon.transform, m.BossPic.transform, m.BGFrame.transform,
            m.UI_SongName, m.UI_Traget, m.UI_OK, m.UI_Back);
        m.BlackBG.Tween();
    }

    /// <summary>The start button (its frame starts hidden) over a black frame that cancels, and the note speed setting.</summary>
    static void StartUI(Main_Chapter main)
    {
        main.UI_Start.gameObject.Tween();
        var start = Group("StartUI", main.transform, main.UI_Start, main.UI_StartBG);
        start.Tween();
        MeshOn(main.UI_StartBG.gameObject);
        // The start group starts hidden, and the black frame with it.
        start.SetActive(false);
        main.StartBlackFrame.gameObject.Tween();
        main.StartBlackFrame.gameObject.SetActive(false);

        var s = main.UI_SpeedSet;
        s.gameObject.AddComponent<AudioSource>();
        Under(s.SpeedObj, s.SpeedFrame, s.SpeedBG, s.Speed_Number, Btn(s.L_Bnt, 0), Btn(s.R_Bnt, 1));
        MeshOn(s.SpeedFrame.gameObject);
        MeshOn(s.SpeedBG.gameObject);
        s.L_Bnt.gameObject.Tween();
        s.R_Bnt.gameObject.Tween();
    }

    /// <summary>
    /// The story: the role dialog (two portraits over a message box that a tap on its frame moves on), the bottles' mini
    /// dialog, the skip button, the sakura island and floating island of the end story, the boss area's lightning and rain.
    /// </summary>
    static void Story(Main_Chapter main)
    {
        var d = main.Dialog_Role;
        Under(d.RoleMessageBox, d.RoleMessage, d.UI_BlackFrame, d.RoleA.transform, d.RoleB.transform, d.SkipTipIcon.transform);
        foreach (var go in new[] { d.MessageBG, d.RoleA, d.RoleB }) go.Tween();
        d.RoleMessage.gameObject.AddComponent<Tool_iTweenSet>().MyRendererMode = Tool_iTweenSet.RendererMode.NewText;
        MeshOn(d.RoleA);
        MeshOn(d.RoleB);
        Array(d, "RoleTexture", 2);
        d.RoleA.SetActive(false);
        d.RoleB.SetActive(false);
        d.SkipTipIcon.SetActive(false);
        // The dialog box starts closed, and both portraits and the skip tip are hidden.
        d.RoleMessageBox.SetActive(false);

        Array(main, "MapBottleDialog", 1);
        MiniDialog(main.MapBottleDialog[0]);
        MiniDialog(main.FloatingIslandDialog);

        // Both islands stand near the path's end, around the boss bottle at x = 1140.
        main.FloatingIsland.transform.position = new Vector3(1110, 60, 80);
        main.Sce_SakuraIsland.transform.position = new Vector3(1160, 5, 80);
        MeshOn(main.Sce_SakuraIsland);
        Group("ElfHolder", main.transform, main.Elf.transform).Tween();
        Under(main.IslandTitle.gameObject, main.IslandTitleText);
        main.IslandTitle.gameObject.SetActive(false);
        foreach (var go in new[] { main.SakuraActiveFX1, main.SakuraActiveFX2, main.FX_Rain2 }) go.SetActive(false);
        Array(main, "SakuraWavesFX", 2);
        Array(main, "FX_Music", 2);
        // An empty array rather than null.
        main.Rock = new GameObject[0];

        var l = main.LightningControl;
        Array(l, "LightningFX", 8);
        foreach (var fx in l.LightningFX)
        {
            fx.Tween();
            fx.SetActive(false);
        }
        Array(l, "SE_Lightning", 6);
        MeshOn(l.Sky.gameObject);
    }

    /// <summary>A Tool_iTweenSet on an object drawn by a mesh renderer (the tweens colour its material).</summary>
    static Tool_iTweenSet Tween(this GameObject go)
    {
        // The mesh comes first so the tween has a material to colour.
        MeshOn(go);
        return go.AddComponent<Tool_iTweenSet>();
    }

    /// <summary>A mesh renderer with its own material, for objects whose texture or visibility the scripts set.</summary>
    static MeshRenderer MeshOn(GameObject go)
    {
        // An existing renderer and material are kept, so calling this again on the same object
        // changes nothing; Tween and a later MeshOn often meet on one object.
        var r = go.GetComponent<MeshRenderer>();
        if (r == null) r = go.AddComponent<MeshRenderer>();
        if (r.sharedMaterial == null) r.sharedMaterial = new Material(Shader.Find("Unlit"));
        return r;
    }
}
