// Panels that the chapter scenes share (SelectChapter, Chapter1): the fold-out menu, the settings panel, the reward
// message and the achievements box, as the scenes hold them: which parts sit inside which, what starts hidden, and the
// inspector's button wiring to the panels' public handlers.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>A UIBtn with its Index; on an object with an Image the button colours the Image.</summary>
    public static UIBtn Btn(UIBtn b, int index)
    {
        b.Index = index;
        if (b.GetComponent<Image>() != null) b.MyRendererType = UIBtn.RendererType.Image;
        return b;
    }

    /// <summary>A UIBtn added to an object.</summary>
    public static UIBtn Btn(GameObject go, int index = 0)
    {
        var b = go.AddComponent<UIBtn>();
        Btn(b, index);
        RendererFor(b);
        return b;
    }

    /// <summary>An on/off UIBtn that colours its Image.</summary>
    static UIBtn ImageBtn(UIBtn b, int index)
    {
        if (b.GetComponent<Image>() == null) b.gameObject.AddComponent<Image>();
        return Btn(b, index);
    }

    /// <summary>A Tool_iTweenSet that colours a sprite.</summary>
    public static Tool_iTweenSet SpriteTween(GameObject go)
    {
        if (go.GetComponent<SpriteRenderer>() == null) go.AddComponent<SpriteRenderer>();
        var t = go.GetComponent<Tool_iTweenSet>() ?? go.AddComponent<Tool_iTweenSet>();
        t.MyRendererMode = Tool_iTweenSet.RendererMode.Sprite;
        return t;
    }

    /// <summary>A UIButton (the project's uGUI-style button) whose release calls the handler with the button.</summary>
    static UIButton UIButtonTo(string name, Transform parent, System.Action<UIButton> handler)
    {
        var b = Obj(name, parent).AddComponent<UIButton>();
        b.gameObject.AddComponent<Image>();
        Wire(b, handler);
        return b;
    }

    static void Wire(UIButton b, System.Action<UIButton> handler)
    {
        b.MouseUpAsButtonEvent = new UnityEvent();
        b.MouseUpAsButtonEvent.AddListener(() => handler(b));
    }

    static Button ButtonTo(string name, Transform parent, UnityAction handler)
    {
        var b = Obj(name, parent).AddComponent<Button>();
        b.onClick.AddListener(handler);
        return b;
    }

    static void Under(GameObject parent, params Component[] parts)
    {
        foreach (var p in parts) p.transform.SetParent(parent.transform, false);
    }

    /// <summary>The fold-out menu: Store, Rank, Settings, Calibrate and Back open under the Menu button.</summary>
    public static void Menu(UIMenu menu)
    {
        foreach (var b in new[] { menu.UI_Store, menu.UI_Rank, menu.UI_Set, menu.UI_Calibrate, menu.UI_Back })
        {
            b.gameObject.AddComponent<Tool_iTweenSet>();
            b.gameObject.SetActive(false);
        }
    }

    /// <summary>The reward message: its texts and the skip frame are inside the box, which opens with a message.</summary>
    public static void RewardBox(Message_Reward m)
    {
        SpriteTween(m.BG);
        Under(m.RewardMessageBox, m.Message, m.RewardMessage.transform, m.UI_BlackFrame);
        foreach (var go in new[] { m.Gem, m.Crystal, m.Slot_G, m.Slot_N, m.Life })
            go.transform.SetParent(m.RewardMessage.transform, false);
        Under(m.RewardMessage, m.Reward_Number, m.RewardTip);
        Group("BottleLvUP", m.RewardMessage.transform, m.BottleLvUPIcon);
        var elf = Group("Elf", m.RewardMessage.transform, m.ElfIcon, m.ElfLvUp.transform, m.ElfMessage);
        Group("ElfEXP", elf.transform, m.ElfEXP_Number);
        Group("TotalScore", m.RewardMessage.transform, m.TotalScore_Number);
        Group("BottleExp", m.RewardMessage.transform, m.BottleExp);
        m.RewardMessageBox.SetActive(false);
    }

    /// <summary>The achievements box: its buttons are inside the box, which opens on ShowMessageBox.</summary>
    public static void Achievements(UIGoogleAchievement a)
    {
        Under(a.MessageBox, a.UIBnt_Close, a.UIBnt_Achievement, a.UIBnt_Leaderboard);
        a.MessageBox.SetActive(false);
        a.UI_BlackFrame.gameObject.SetActive(false);
    }

    /// <summary>
    /// The settings panel: five pages (0 sound, 1 display, 2 reward code, 3 privacy, 4 account) in a frame that opens on
    /// ShowFrame; the page buttons, arrows (L 0, R 1) and on/off buttons (Off 0, On 1) carry their Index; the uGUI buttons
    /// are wired to the panel's public handlers as the inspector had them.
    /// </summary>
    public static void Settings(GameSetting s)
    {
        s.gameObject.AddComponent<AudioSource>();
        RewardBox(s.message_Reward);
        var frame = s.SettingFrame;
        Under(frame, s.Close_Bnt);
        Array(s, "Pages", 5);
        Array(s, "PagesBtn", 5);
        for (int i = 0; i < 5; i++)
        {
            Under(frame, s.Pages[i].transform, s.PagesBtn[i]);
            Btn(s.PagesBtn[i], i);
        }
        Array(s, "SEType", 24);
        Array(s, "Bullet_SEType", 3);
        Array(s, "Sword_SEType", 3);
        Array(s, "Dog_SEType", 3);

        var sound = s.Pages[0];
        Under(sound, s.BGTitle, s.BGVolume, Btn(s.BGVolumeL, 0), Btn(s.BGVolumeR, 1), s.SETitle, s.SEVolume, Btn(s.SEVolumeL, 0), Btn(s.SEVolumeR, 1),
            s.SE1TypeTitle, s.SE1Text, Btn(s.SE1L, 0), Btn(s.SE1R, 1), s.SE2TypeTitle, s.SE2Text, Btn(s.SE2L, 0), Btn(s.SE2R, 1));
        ButtonTo("SE1Play", sound.transform, s.OnBntMouseDown_SE);
        ButtonTo("SE2Play", sound.transform, s.OnBntMouseDown_SE2);

        var display = s.Pages[1];
        Array(s, "NoteStyles", 4);
        foreach (var n in s.NoteStyles) n.transform.SetParent(display.transform, false);
        Under(display, Btn(s.NoteStyleL, 0), Btn(s.NoteStyleR, 1), s.ScreenResolutionSlider, s.BGAnimationTitle, ImageBtn(s.AnimationOff, 0), ImageBtn(s.AnimationOn, 1),
            s.FXTitle, ImageBtn(s.FXOff, 0), ImageBtn(s.FXOn, 1), s.HitFXTitle, ImageBtn(s.HitFXOff, 0), ImageBtn(s.HitFXOn, 1),
            s.AutoRotationTitle, ImageBtn(s.AutoRotationOff, 0), ImageBtn(s.AutoRotationOn, 1));
        UIButtonTo("ResolutionSet", display.transform, s.OnBntMouseDown_ResolutionSet);

        Under(s.Pages[2], s.RewardCode_InputField);
        UIButtonTo("RewardCodeOK", s.Pages[2].transform, s.OnBntMouseDown_RewardCode);

        ButtonTo("PrivacyPolicy", s.Pages[3].transform, s.OnPrivacyPolicy);

        var account = s.Pages[4];
        Under(account, s.nameInputField, s.pwInputField, s.AccountSetBtn, s.PWSetBtn, s.RegisteredBtn, s.LoginBtn, s.CloudStorage);
        s.UserTip.transform.SetParent(account.transform, false);
        s.RegisteredText.transform.SetParent(s.RegisteredBtn.transform, false);
        s.LoginText.transform.SetParent(s.LoginBtn, false);
        s.pwInputField.textComponent = Obj("Text", s.pwInputField.transform).AddComponent<Text>();
        s.pwInputField.contentType = InputField.ContentType.Password;
        foreach (var b in new[] { s.AccountSetBtn, s.PWSetBtn, s.RegisteredBtn }) b.gameObject.AddComponent<Image>();
        Wire(s.AccountSetBtn, b => s.OnAccountSet());
        Wire(s.PWSetBtn, b => s.OnPasswordSet());
        Wire(s.RegisteredBtn, b => s.OnSigningUp());
        s.LoginBtn.gameObject.AddComponent<Button>().onClick.AddListener(s.OnLoggingIn);
        var show = Obj("ShowPassword", account.transform).AddComponent<Toggle>();
        show.isOn = false;
        show.onValueChanged.AddListener(on => s.OnShowPWToggle(show));
        s.CloudText.transform.SetParent(s.CloudStorage.transform, false);
        UIButtonTo("Download", s.CloudStorage.transform, s.OnDownloadData);
        UIButtonTo("Upload", s.CloudStorage.transform, s.OnUploadData);

        SpriteTween(s.OffFrame.gameObject);
        s.OffFrame.gameObject.SetActive(false);
        frame.SetActive(false);
    }
}
