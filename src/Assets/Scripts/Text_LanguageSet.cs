/*
 * Sets a Text's string from GameDate.Language once at Start, using LanguageSet and TextString as
 * parallel arrays; the first matching language whose index also exists in TextString wins.
 */
using UnityEngine;
using UnityEngine.UI;

public class Text_LanguageSet : MonoBehaviour
{
    public Text MyText;
    public string DefString;

    public SystemLanguage[] LanguageSet;
    public string[] TextString;
    // Use this for initialization
    void Start()
    {
        if (MyText == null) MyText = GetComponent<Text>();

        if (MyText != null)
        {
            bool HasSetLanguage = false;
            for (int a = 0; a < LanguageSet.Length; a++)
            {
                if (GameDate.Language == LanguageSet[a] && a < TextString.Length)
                {
                    MyText.text = TextString[a];
                    HasSetLanguage = true;
                    break;
                }
            }

            //未指定語言的顯示
            if (HasSetLanguage == false && DefString.Length > 0)
            {
                // DefString is used only when no entry matched and it is non-empty; otherwise the
                // Text keeps its existing string.
                MyText.text = DefString;
            }
        }
    }
}
