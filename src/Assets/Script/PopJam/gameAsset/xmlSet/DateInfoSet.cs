/*
 * Holds inspector-assigned string arrays for song, chapter, dialog, bottle and process data.
 */
using UnityEngine;

public class DateInfoSet : MonoBehaviour
{
    public string[] BasicSongLibraryDate;
    public string[] LoadChapterDates;
    public string[] LoadRandomDialogDates;
    public string[] LoadBottleDialogDates;
    public string[] LoadRoleDialogDates;
    public string[] LoadBottleDescription;
    public string[] LoadProcessDates;
}
