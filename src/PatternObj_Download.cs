/*
 * Fills one row of a downloadable-pattern list and reports clicks on it. Each of the three SetObj
 * overloads loads the row from different input: raw values, a Parse object or a Parse_PatternInfo.
 * Each stores the row index as Id and clears the selection mark. A mouse-up on the row then
 * reports that Id through OnBtnMouseDown.
 */
using UnityEngine;
using UnityEngine.UI;
using Parse;

public class PatternObj_Download : MonoBehaviour
{
    private bool _isOn = false;

    public bool isOn
    {
        get { return _isOn; }
        set
        {
            if (value)
            {
                _isOn = true;
                OnIcon.SetActive(true);
            }
            else
            {
                _isOn = false;
                OnIcon.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Index passed to SetObj and sent back unchanged by OnMouseUpAsButton.
    /// </summary>
    public int Id = 0;

    public delegate void OnBtnEvent(int index);
    public OnBtnEvent OnBtnMouseDown;

    public GameObject OnIcon;

    public Text SongName;
    public Text NoteCount;
    public Text Length;
    public Text DiffStar;
    public Text Ratings;
    public Text Download;
    public Text Provider;

    void Start()
    {
    }

    public void SetObj(int index, string Name, int Count, float Time, int DownloadCount, float Diff, float ratings,
        string provider)
    {
        Id = index;
        SongName.text = Name;
        NoteCount.text = Count.ToString();
        // The cast binds to Time before dividing, so minutes and seconds are whole numbers: 125.7
        // becomes 125, shown as 02:05.
        Length.text = ((int) Time / 60).ToString("00") + ":" + ((int) Time % 60).ToString("00");
        // Zero or negative difficulty shows a plain 0 instead of 0.0.
        if (Diff > 0)
        {
            DiffStar.text = Diff.ToString("0.0");
        }
        else
        {
            DiffStar.text = "0";
        }

        Ratings.text = ratings.ToString("0.0");
        Download.text = DownloadCount.ToString();
        Provider.text = provider;

        isOn = false;

        Debug.Log("Diff" + Diff);
    }

    public void SetObj(int index, ParseObject PatternDatas)
    {
        Id = index;
        SongName.text = PatternDatas.Get<string>("songName");
        NoteCount.text = PatternDatas.Get<int>("NoteCount").ToString();
        // Reads SongLength twice and formats it in the same mm:ss form as the first overload.
        Length.text = ((int)PatternDatas.Get<float>("SongLength") / 60).ToString("00") + ":" + ((int)PatternDatas.Get<float>("SongLength") % 60).ToString("00");
        if (PatternDatas.Get<float>("Stars") > 0)
        {
            DiffStar.text = PatternDatas.Get<float>("Stars").ToString("0.0");
        }
        else
        {
            DiffStar.text = "0";
        }

        Ratings.text = PatternDatas.Get<float>("Ratings").ToString("0.0");
        Download.text = PatternDatas.Get<int>("downloadCount").ToString();
        Provider.text = PatternDatas.Get<string>("Provider");

        isOn = false;
    }

    /// <summary>
    /// Copies text fields that are already formatted; only Length is split into mm:ss.
    /// </summary>
    public void SetObj(int index, Parse_PatternInfo PatternDatas)
    {
        Id = index;
        SongName.text = PatternDatas.SongName;
        NoteCount.text = PatternDatas.NoteCount;
        Length.text = (PatternDatas.Length / 60).ToString("00") + ":" + (PatternDatas.Length % 60).ToString("00");
        DiffStar.text = PatternDatas.DiffStar;
        Ratings.text = PatternDatas.Ratings;
        Download.text = PatternDatas.Download;
        Provider.text = PatternDatas.Provider;

        isOn = false;
    }

    /// <summary>
    /// Unity calls this when the mouse is released over the same collider it was pressed on, so
    /// dragging off the row sends nothing.
    /// </summary>
    public void OnMouseUpAsButton()
    {
        if (OnBtnMouseDown != null)
            OnBtnMouseDown(Id);
    }
}
