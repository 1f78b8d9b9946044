using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The suite's result: background pictures, the title and the suite's name, the difficulty icon with its stars,
    /// the judgement rows (each shown in turn), the score, the Retry / Next / rewarded-ad buttons (shown when the
    /// result is in), the reward message and the ad's message box (the store's box, which wires its buttons).
    /// </summary>
    [Scene("Result2")]
    static void Result2()
    {
        var main = Add<Main_Result2>("Main_Result2");
        main.gameObject.AddComponent<AudioSource>();
        Camera(main.Camera_2D, 50f);
        foreach (var bg in new[] { main.PicBg, main.SceBg })
            bg.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        main.UI_SongName.gameObject.SetActive(false);
        main.UI_Line.SetActive(false);
        Group("Difficulty", main.transform, main.UI_DiffIcon.transform, main.UI_DiffStar);
        main.UI_DiffIcon.SetActive(false);
        ResultRows(main);
        ResultAd(main);
    }

    /// <summary>
    /// What Main_Result, Main_Result2 and Main_Result_Midi hold under the same names: the judgement rows (each shown in
    /// turn) with their numbers, the score, the Retry / Next buttons (shown when the result is in), the reward message
    /// and the cloud-sync line.
    /// </summary>
    static void ResultRows(dynamic main)
    {
        foreach (var row in new[] { main.UI_Perfect, main.UI_Good, main.UI_Bad, main.UI_Combo }) row.SetActive(false);
        // With a number under its row, it shows and hides with that row. Passing false keeps its
        // local placement as it stands.
        main.Perfect_Number.transform.SetParent(main.UI_Perfect.transform, false);
        main.Good_Number.transform.SetParent(main.UI_Good.transform, false);
        main.Bad_Number.transform.SetParent(main.UI_Bad.transform, false);
        main.Combo_Number.transform.SetParent(main.UI_Combo.transform, false);
        main.Combo_NumberMax.transform.SetParent(main.UI_Combo.transform, false);
        // Only the group is hidden, and the script shows it when the score is due.
        Group("ScoreRow", main.transform, main.Score).SetActive(false);
        foreach (var b in new[] { main.UI_Retry, main.UI_Next }) Hidden(b);
        Game1RewardBox(main.vRewardMessage);
        // Set to Text so the tween drives the line's text. It stays hidden until the sync line is
        // shown.
        main.SynchronizeInfo.gameObject.AddComponent<Tool_iTween>().MyRendererMode = Tool_iTween.RendererMode.Text;
        main.SynchronizeInfo.gameObject.SetActive(false);
    }

    /// <summary>The rewarded-ad button of Result2 and Result_Midi and the ad's message box (the store's box, which wires its buttons).</summary>
    static void ResultAd(dynamic main)
    {
        Hidden(main.RAdBnt);
        // DestroyImmediate removes the scene's box at once, not at frame end. The field then takes
        // the store box, which wires its own buttons.
        Object.DestroyImmediate(main.MessageBox.gameObject);
        main.MessageBox = Add<MessageBox_Store>("MessageBox", main.transform);
        StoreBox(main.MessageBox);
    }

    /// <summary>A button that a script shows when it is due: a collider to tap, hidden.</summary>
    static void Hidden(Component b)
    {
        // Without a collider the button gets no taps once the script shows it.
        b.gameObject.AddComponent<BoxCollider>();
        b.gameObject.SetActive(false);
    }

    /// <summary>
    /// The reward message as the scenes hold it: the box (hidden until a message) with the plain message, the reward
    /// row (gem, crystal, slots, life and the number), the tip, the grouped icons and the black frame to tap to skip.
    /// </summary>
    static void Game1RewardBox(Message_Reward m)
    {
        var box = m.RewardMessageBox.transform;
        // Everything is moved under the box, so hiding the box hides the whole message.
        m.Message.transform.SetParent(box, false);
        m.RewardMessage.transform.SetParent(box, false);
        foreach (var go in new[] { m.Gem, m.Crystal, m.Slot_G, m.Slot_N, m.Life }) go.transform.SetParent(m.RewardMessage.transform, false);
        m.Reward_Number.transform.SetParent(m.RewardMessage.transform, false);
        m.RewardTip.transform.SetParent(box, false);
        Group("BottleLvUp", box, m.BottleLvUPIcon);
        var elf = Group("Elf", box, m.ElfIcon, m.ElfMessage).transform;
        m.ElfLvUp.transform.SetParent(elf, false);
        Group("ElfEXP", elf, m.ElfEXP_Number);
        Group("TotalScore", box, m.TotalScore_Number);
        Group("BottleExp", box, m.BottleExp);
        m.BG.AddComponent<Tool_iTweenSet>();
        m.BG.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit"));
        // A collider on the black frame is what lets a tap skip the message.
        m.UI_BlackFrame.gameObject.AddComponent<BoxCollider>();
        m.UI_BlackFrame.transform.SetParent(box, false);
        // Hidden only after every part is parented, so the parts start hidden with it.
        m.RewardMessageBox.SetActive(false);
    }
}
