using UnityEngine;
using UnityEngine.UI;
using static Fill;

public static partial class Scenes
{
    /// <summary>
    /// The store's fixed labels, which the language tools set when the scene starts (after the rows, which load the
    /// texts): the title by Text_LanguageSet, its font by Tool_LanguageFont (one font for the Chinese languages and
    /// Japanese, a default font for the rest), and the status line from the game's texts by Tool_LanguageSet.
    /// </summary>
    static void AppStoreComponents()
    {
        var title = Obj("Title").AddComponent<Text>();
        var text = title.gameObject.AddComponent<Text_LanguageSet>();
        text.DefString = "Store";
        text.LanguageSet = new[] { SystemLanguage.ChineseTraditional, SystemLanguage.ChineseSimplified, SystemLanguage.Japanese };
        text.TextString = new[] { "商店", "商店", "ショップ" };
        var font = title.gameObject.AddComponent<Tool_LanguageFont>();
        font.LanguageSet = new[] { SystemLanguage.ChineseTraditional, SystemLanguage.ChineseSimplified, SystemLanguage.Japanese };
        font.Fonts = new[] { (Font)Asset(typeof(Font), "Font_CJK"), (Font)Asset(typeof(Font), "Font_CJK"), (Font)Asset(typeof(Font), "Font_CJK") };
        font.DefFonts = (Font)Asset(typeof(Font), "Font_Default");

        var status = Obj("Status").AddComponent<Text>().gameObject.AddComponent<Tool_LanguageSet>();
        status.ClassId = 5;
        status.DataId = 36;
    }
}
