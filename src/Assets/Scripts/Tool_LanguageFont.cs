/*
 * Swaps a Text's font by GameDate.Language once at Start, matching LanguageSet against the
 * parallel Fonts array. The first match whose index exists in Fonts wins, and DefFonts is the
 * fallback.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tool_LanguageFont : MonoBehaviour
{

    public Text MyText;
    public Font DefFonts;
    public int DefSize = 0;

    public SystemLanguage[] LanguageSet;
    public Font[] Fonts;

    // Use this for initialization
    void Start()
    {
        if (MyText == null) MyText = GetComponent<Text>();

        if (MyText != null)
        {
            bool HasSetLanguage = false;
            for (int a = 0; a < LanguageSet.Length; a++)
            {
                if (GameDate.Language == LanguageSet[a] && a < Fonts.Length)
                {
                    MyText.font = Fonts[a];
                    HasSetLanguage = true;
                    break;
                }
            }

            //未指定語言的字型
            if (HasSetLanguage == false && DefFonts)
            {
                MyText.font = DefFonts;
                // The default size is applied only together with the fallback font and only when
                // it is above 5, so the default of 0 keeps the Text's own size.
                if (DefSize > 5) MyText.fontSize = DefSize;
            }
        }
    }

    /// <summary>
    /// In the editor only, fills an empty MyText with this object's Text component.
    /// </summary>
    void OnValidate()
    {
        if (Application.isPlaying == false && MyText == null)
        {
            if (GetComponent<Text>())
            {
                MyText = GetComponent<Text>();
            }
        }
    }
}
