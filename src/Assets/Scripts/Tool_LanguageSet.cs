/*
 * Sets a Text once at Start to the DialogDate.GetProcessDates entry for ClassId and DataId,
 * followed by AdditionalString.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tool_LanguageSet : MonoBehaviour
{

    public Text MyText;

    public int ClassId;
    public int DataId;

    public string AdditionalString = string.Empty;
    // Use this for initialization
    void Start()
    {
        if (MyText == null) MyText = GetComponent<Text>();

        if (MyText != null)
        {
            MyText.text = DialogDate.GetProcessDates(ClassId, DataId) + AdditionalString;
        }

    }

}
