/*
 * An editor screen for note-pattern records stored with the Parse SDK. It can find records by
 * object id or by song name, or list every zero-download record whose founder was updated at least
 * SearchMiniDay days ago. Single results go to parse_PatternData and list results to
 * parse_PatternData_List, and 100 UI rows redraw from whichever one was just changed. The list can
 * be written to a text file and read back, re-uploaded as new objects, or deleted on the server.
 * Parse_PatternData holds one record and converts it to and from a line of fifteen '{'-separated
 * fields, with note lists joined by ','. The current chapter (1 or 2) chooses the server class and
 * the lookup call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Parse;

public class Main_ParsePatternEdit : MonoBehaviour
{
    public Text chapterText;
    /// <summary>
    /// Only chapterSet changes this, flipping between 1 and 2; loaded results keep their own
    /// chapter, but queries, uploads and deletes use this value at call time.
    /// </summary>
    private int chapter = 1;

    public GameObject ParseInfoObjPrefab;
    public Transform ParseInfoList;
    private List<EditParseInfoObj> EditParseInfoObjList = new List<EditParseInfoObj>();

    /// <summary>
    /// Number of display rows; results past the 100th stay in the list but get no row.
    /// </summary>
    private int ParseInfoObjCount = 100;
    private string PatternClass
    {
        get
        {
            if (chapter == 1)
            { return "NotePattern"; }
            else
            { return "NotePattern2"; }
        }
    }

    Vector3 startPos = new Vector3(-740, 265, 0);
    string OutPath;

    Parse_PatternData parse_PatternData;
    List<Parse_PatternData> parse_PatternData_List = new List<Parse_PatternData>();

    #region Unity

    /// <summary>
    /// Changing chapter does not clear or reload the results already shown.
    /// </summary>
    public void chapterSet()
    {
        if (chapter == 1)
        {
            chapter = 2;
        }
        else
        {
            chapter = 1;
        }
        chapterText.text = "chapter " + chapter.ToString();
    }

    /// <summary>
    /// Called once from Start; row i sits 25 units below startPos, so row 3 is at (-740, 190, 0).
    /// </summary>
    private void EditParseInfoObjListInit()
    {
        EditParseInfoObjList.Clear();
        for (int i = 0; i < ParseInfoObjCount; i++)
        {
            EditParseInfoObj _EditParseInfoObj = Instantiate(ParseInfoObjPrefab).GetComponent<EditParseInfoObj>();
            _EditParseInfoObj.GetComponent<RectTransform>().SetParent(ParseInfoList);
            // Set after parenting so the offset is relative to ParseInfoList.
            _EditParseInfoObj.transform.localPosition = startPos - ((float)i * new Vector3(0, 25, 0));
            EditParseInfoObjList.Add(_EditParseInfoObj);
        }
    }

    /// <summary>
    /// Fills rows from the list in order; passing null blanks the rows past the end of the list.
    /// </summary>
    private void EditParseInfoObjListReset()
    {
        for (int i = 0; i < EditParseInfoObjList.Count; i++)
        {
            if (i < parse_PatternData_List.Count)
            {
                EditParseInfoObjList[i].SetUIInfo(parse_PatternData_List[i]);
            }
            else
            {
                EditParseInfoObjList[i].SetUIInfo(null);
            }
        }
    }
    /// <summary>
    /// Shows only the single search result in row 0 and blanks every other row.
    /// </summary>
    private void EditParseInfoObjListReset2()
    {
        for (int i = 0; i < EditParseInfoObjList.Count; i++)
        {
            if (i == 0 && parse_PatternData != null)
            {
                EditParseInfoObjList[i].SetUIInfo(parse_PatternData);
            }
            else
            {
                EditParseInfoObjList[i].SetUIInfo(null);
            }

        }
        
    }


    private void Start()
    {
        OutPath = Application.streamingAssetsPath;
        chapterText.text = "chapter " + chapter;
        EditParseInfoObjListInit();
    }
    #endregion
    public InputField InputField_Search;

    /// <summary>
    /// Age limit in days for the founder filter; 500 keeps only founders whose updatedAt is earlier
    /// than now minus 500 days.
    /// </summary>
    public int SearchMiniDay = 500;
    /// <summary>
    /// The Range attribute limits only the Inspector slider; code can still assign any value.
    /// </summary>
    [Range(100, 1000)]
    public int SearchLimitCount = 500;
    /// <summary>
    /// Runs a lookup only when the input has more than 8 characters; shorter input does nothing
    /// beyond the click sound.
    /// </summary>
    public void SearchPatternID()
    {
        ComSEPlayer.Instance.Play_Click();
        string __objId = InputField_Search.text;


        if (__objId.Length > 8)
        {
            Parse.ParseObject PatternData;

            if (chapter == 1)
            {
                // The callback gets the fetched object or null; on success it replaces the single
                // result and redraws row 0.
                UnitySingletonG<Tool_Parse>.Instance.getNotePattern(__objId, p =>
                {
                    if (p != null)
                    {
                        PatternData = p;
                        parse_PatternData = new Parse_PatternData(PatternData, 1);
                        Debug.Log(parse_PatternData.ObjectId);
                        EditParseInfoObjListReset2();
                    }
                    else
                    {
                        Debug.Log("無譜資料");
                    }
                });
            }
            else if(chapter == 2)
            {
                UnitySingletonG<Tool_Parse>.Instance.getNotePattern2(__objId, p =>
                {
                    if (p != null)
                    {
                        PatternData = p;
                        parse_PatternData = new Parse_PatternData(PatternData, 2);
                        Debug.Log(parse_PatternData.ObjectId);
                        EditParseInfoObjListReset2();
                    }
                    else
                    {
                        Debug.Log("無譜資料");
                    }
                });
            }

        }
    }

    /// <summary>
    /// Needs at least 3 characters before querying.
    /// </summary>
    public void SearchSongName()
    {
        if (InputField_Search.text.Length > 2)
        {
            ComSEPlayer.Instance.Play_Click();
            StartCoroutine(SearchPatternDatas_SongName());
        }
    }

    /// <summary>
    /// Finds records whose songName contains the lowercased input, whose founder matches the age
    /// filter, and whose downloadCount is 0, oldest update first, up to SearchLimitCount.
    /// </summary>
    IEnumerator SearchPatternDatas_SongName()
    {
        DateTime today = DateTime.Now;
        TimeSpan time = new TimeSpan(SearchMiniDay, 0, 0, 0);
        today -= time;

        ParseQuery<Parse.ParseUser> userQuery = Parse.ParseUser.Query
            .WhereLessThan("updatedAt", today);

        var query = Parse.ParseObject.GetQuery(PatternClass)
            .WhereContains("songName", InputField_Search.text.ToLower())
            .WhereMatchesQuery("founder", userQuery)
            .WhereEqualTo("downloadCount", 0)
            .OrderBy("updatedAt")//從最舊開始抓
            .Limit(SearchLimitCount);

        Debug.Log("查詢中");

        // A coroutine cannot await a Task, so this loop polls its completion every 0.3 s.
        Task<IEnumerable<ParseObject>> t = query.FindAsync();
        while (!t.IsCompleted)
            yield return new WaitForSeconds(0.3f);

        if (t.IsCanceled || t.IsFaulted)
            Debug.Log("網路連線異常，請稍候再試!");
        else
        {
            IEnumerable<ParseObject> pdata = t.Result;
            // Results replace the earlier list only on success; a failed query leaves the old list
            // and rows as they were.
            parse_PatternData_List.Clear();

            foreach (ParseObject PatternData in pdata)
            {
                parse_PatternData_List.Add(new Parse_PatternData(PatternData, chapter));
            }

            if (parse_PatternData_List.Count > 0)
            {
                Debug.Log("搜尋成功_數量:" + parse_PatternData_List.Count);
            }
            else
            {
                Debug.Log("搜尋完成-無樂譜資料。");
            }
            EditParseInfoObjListReset();
        }
    }

    public void SearchDownload()
    {
        Debug.Log("Search下載數0的譜面");
        ComSEPlayer.Instance.Play_Click();
        StartCoroutine(SearchPatternDatas_Download());
    }

    /// <summary>
    /// Same filter as the song-name search but without the name condition; on success it also times
    /// the fetch and calls AutoOutParseData.
    /// </summary>
    IEnumerator SearchPatternDatas_Download()
    {
        float DTime = Time.realtimeSinceStartup;

        DateTime today = DateTime.Now;
        TimeSpan time = new TimeSpan(SearchMiniDay, 0, 0, 0);
        today -= time;

        ParseQuery<Parse.ParseUser> userQuery = Parse.ParseUser.Query
            .WhereLessThan("updatedAt", today);

        var query = Parse.ParseObject.GetQuery(PatternClass)
            .WhereMatchesQuery("founder", userQuery)
            .WhereEqualTo("downloadCount", 0)
            .OrderBy("updatedAt")//從最舊開始抓
            .Limit(SearchLimitCount);

        Debug.Log("查詢中");

        Task<IEnumerable<ParseObject>> t = query.FindAsync();
        while (!t.IsCompleted)
            yield return new WaitForSeconds(0.3f);

        if (t.IsCanceled || t.IsFaulted)
            Debug.Log("網路連線異常，請稍候再試!");
        else
        {
            IEnumerable<ParseObject> pdata = t.Result;
            parse_PatternData_List.Clear();

            foreach (ParseObject PatternData in pdata)
            {
                parse_PatternData_List.Add(new Parse_PatternData(PatternData, chapter));
            }

            if (parse_PatternData_List.Count > 0)
            {
                Debug.Log("搜尋成功_數量:" + parse_PatternData_List.Count);
            }
            else
            {
                Debug.Log("搜尋完成-無樂譜資料。");
            }

            EditParseInfoObjListReset();

            DTime = Time.realtimeSinceStartup - DTime;
            Debug.Log("譜面下載OK_" + DTime);

            AutoOutParseData();
        }

    }

    public string OutParseDataDefPath;
    public bool isAutoOutParseData = true;
    /// <summary>
    /// The file name is the path prefix, then " NBBackParse_ ", then year-month-day-hour-minute
    /// without zero padding. Two exports in the same minute get the same path, and SaveText deletes
    /// the older file.
    /// </summary>
    public void AutoOutParseData()
    {
        if (isAutoOutParseData)
        {
            float DTime = Time.realtimeSinceStartup;
            Debug.Log("譜面匯出中");

            // A prefix of 5 characters or fewer skips the export but still logs the timing.
            if(OutParseDataDefPath.Length > 5)
            {
                string _Time = DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + "-" + DateTime.Now.Hour + "-" + DateTime.Now.Minute;
                string _path = OutParseDataDefPath + " NBBackParse_ " + _Time + ".txt";

                string _text = Data_ToText();
                // An empty list turns into an empty string, so no file is written.
                if (_text.Length > 1)
                {
                    SaveText(_path, _text);
                }
            }

            DTime = Time.realtimeSinceStartup - DTime;
            Debug.Log("譜面匯出OK_" + DTime);
        }
    }

    public void OutParseData()
    {
        string _path = "";
        float DTime = Time.realtimeSinceStartup;
        Debug.Log("譜面匯出中");

        if (_path.Length > 2)
        {
            string _text = Data_ToText();
            if (_text.Length > 1)
            {
                SaveText(_path, _text);
            }
        }

        DTime = Time.realtimeSinceStartup - DTime;
        Debug.Log("譜面匯出OK_" + DTime);

    }

    public void InputParseData()
    {
        string _path = "";

        if (_path.Length > 2)
        {
            string _text = OpenText(_path);

            Text_ToData(_text);
        }
    }

    int UploadCount = 0;

    public void UploadParseData()
    {
        UploadCount = 0;
        if (parse_PatternData != null)
        {
            StartCoroutine(UploadPattern(parse_PatternData));
        }
    }

    public void UploadParseListData()
    {
        StartCoroutine(_UploadParseListData());
    }

    /// <summary>
    /// Starts one upload every second without waiting for each to finish, then waits 3 s before
    /// logging the end.
    /// </summary>
    IEnumerator _UploadParseListData()
    {
        UploadCount = 0;
        for (int i = 0; i < parse_PatternData_List.Count; i++)
        {
            StartCoroutine(UploadPattern(parse_PatternData_List[i]));
            yield return new WaitForSeconds(1.0f);
        }
        yield return new WaitForSeconds(3.0f);

        Debug.Log("上傳結束");
    }

    /// <summary>
    /// Builds a new object with no ObjectId, so each save creates another server record rather than
    /// updating the source record. For rows read from text, founder is set only after the user
    /// lookup started in their constructor completes.
    /// </summary>
    IEnumerator UploadPattern(Parse_PatternData PatternData)
    {
        ParseObject ParseData = new ParseObject(PatternClass);

        ParseData["Provider"] = PatternData.Provider;
        ParseData["founder"] = PatternData.founder;
        ParseData["songName"] = PatternData.SongName;
        ParseData["NoteTime"] = PatternData.NoteTime;
        ParseData["NotePos"] = PatternData.NotePos;
        ParseData["NoteType"] = PatternData.NoteType;
        ParseData["NoteValue"] = PatternData.NoteValue;
        ParseData["NoteCount"] = PatternData.NoteCount;
        ParseData["SongLength"] = PatternData.SongLength;
        ParseData["Stars"] = PatternData.Stars;
        ParseData["downloadCount"] = PatternData.downloadCount;
        ParseData["Ratings"] = PatternData.Ratings;

        Task t = ParseData.SaveAsync();
        while (!t.IsCompleted)
            yield return new WaitForSeconds(0.3f);

        if (t.IsCanceled || t.IsFaulted)
            Debug.Log("上傳譜面失敗");
        else
        {
            Debug.Log("上傳數"+ UploadCount + "_ID: " + ParseData.ObjectId);
        }
    }


    /// <summary>
    /// After the delete request, the rows redraw from the list, so the single-result view in row 0
    /// is replaced.
    /// </summary>
    public void DelNowParseData()
    {
        DelCount = 0;
        if (parse_PatternData != null)
        {
            DelParseData(parse_PatternData.ObjectId);
            parse_PatternData = null;
        }
        EditParseInfoObjListReset();
    }

    int DelCount = 0;
    /// <summary>
    /// Fetches the object first and then issues DeleteAsync without waiting; DelCount counts
    /// requests sent, not confirmed deletes.
    /// </summary>
    void DelParseData(string ObjectId)
    {

        if (chapter == 1)
        {
            UnitySingletonG<Tool_Parse>.Instance.getNotePattern(ObjectId, p =>
            {
                if (p != null)
                {
                    p.DeleteAsync();
                    DelCount++;
                    Debug.Log("刪除數" + DelCount + "_" + ObjectId);
                }
                else
                {
                    Debug.Log("刪除失敗-無譜面_" + ObjectId);
                }
            });
        }
        else if (chapter == 2)
        {
            UnitySingletonG<Tool_Parse>.Instance.getNotePattern2(ObjectId, p =>
            {
                if (p != null)
                {
                    p.DeleteAsync();
                    DelCount++;
                    Debug.Log("刪除數" + DelCount + "_" + ObjectId);
                }
                else
                {
                    Debug.Log("刪除失敗-無譜面_" + ObjectId);
                }
            });
        }
    }

    public void DelParseDataList()
    {
        DelCount = 0;
        StartCoroutine(_DelParseDataList());
        
    }

    /// <summary>
    /// Requests go out 0.2 s apart; the list is cleared right after, which does not affect pending
    /// lookups because each received its id as a string.
    /// </summary>
    IEnumerator _DelParseDataList()
    {
        if (parse_PatternData_List.Count > 0)
        {
            for (int i = 0; i < parse_PatternData_List.Count; i++)
            {
                DelParseData(parse_PatternData_List[i].ObjectId);
                yield return new WaitForSeconds(0.2f);
            }
        }

        parse_PatternData_List.Clear();
        EditParseInfoObjListReset();

        yield return new WaitForSeconds(3.0f);

        Debug.Log("刪除結束");
    }

    #region Txt轉存

    /// <summary>
    /// Returns an empty string when the file is missing or cannot be opened.
    /// </summary>
    string OpenText(string txtpath)
    {
        if (File.Exists(txtpath))
        {
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(txtpath);
            }
            catch (Exception)
            {
                Debug.Log("檔案格式錯誤");
                return string.Empty;
            }

            string _data = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
            return _data;
        }
        else
        {
            Debug.Log("擋案不存在");
            return string.Empty;
        }
    }

    /// <summary>
    /// The existing file is deleted first, so CreateText starts a fresh file each time.
    /// </summary>
    void SaveText(string txtpath, string infotxt)
    {
        if (File.Exists(txtpath))
        {
            File.Delete(txtpath);
        }

        StreamWriter sw;
        FileInfo t = new FileInfo(txtpath);
        if (!t.Exists)
        {
            sw = t.CreateText();
        }
        else
        {
            sw = t.AppendText();
        } 

        sw.Write(infotxt);
        sw.Close();
        sw.Dispose();

        Debug.Log("匯出成功");
    }

    /// <summary>
    /// One record per '\n'-separated line. Exactly 15 fields parse normally; fewer, including an
    /// empty line, are logged and skipped; more go to the recovery constructor, which assumes the
    /// extra '{' came from SongName or Provider.
    /// </summary>
    void Text_ToData(string data)
    {
        parse_PatternData_List.Clear();

        string[] records = data.Split('\n');

        for (int i = 0; i < records.Length; i++)
        {
            string[] fields = records[i].Split(Parse_PatternData._SplitChar);

            if (fields.Length == 15)
            {
                parse_PatternData_List.Add(new Parse_PatternData(fields));
            }
            else if(fields.Length < 15)
            {
                Debug.Log("資料不足: 第" + i + "筆");
            }
            else if(fields.Length > 15)
            {
                Debug.Log("格式異常: 第" + i + "筆");
                parse_PatternData_List.Add(new Parse_PatternData(fields, true));
            }
        }

        Debug.Log("PatternCount:" + parse_PatternData_List.Count);

        // Invoke finds the method by its string name, so renaming EditParseInfoObjListReset makes
        // this call fail without a compile error; the rows redraw after 3 s.
        Invoke("EditParseInfoObjListReset", 3);
    }

    /// <summary>
    /// Joins records with '\n' and adds no trailing newline, so Text_ToData reads the same number
    /// of lines back.
    /// </summary>
    string Data_ToText()
    {
        string _text = "";

        for (int i = 0; i < parse_PatternData_List.Count; i++)
        {
            if (i == 0)
            {
                _text = parse_PatternData_List[i].Tostring();
            }
            else
            {
                _text = _text + '\n' + parse_PatternData_List[i].Tostring();
            }
        }
        return _text;
    }
    #endregion


}

[SerializeField]
public class Parse_PatternData
{
    public ParseObject PatternData;

    public string ObjectId;
    public string SongName;
    public float SongLength;
    public int NoteCount;
    public float Stars;
    public float Ratings;
    public int downloadCount;
    public string Provider; //譜面提供者 (備註用)
    public ParseUser founder;
    public string founderId;

    public string UpdatedAt;

    public int chapter = 1;
    public List<float> NoteTime = new List<float>();
    public List<float> NotePos = new List<float>();
    public List<int> NoteType = new List<int>();
    public List<float> NoteValue = new List<float>();

    /// <summary>
    /// Separates the 15 top-level fields; '{' inside SongName or Provider adds extra fields, which
    /// the recovery constructor rejoins.
    /// </summary>
    public const char _SplitChar = '{';

    /// <summary>
    /// PatternData must be set before the Get* calls below, since each returns an empty list when
    /// it is null. The record must have a founder, because its ObjectId is read directly.
    /// </summary>
    public Parse_PatternData(ParseObject patternData, int _chapter)
    {
        this.PatternData = patternData;
        chapter = _chapter;
        ObjectId = patternData.ObjectId;
        SongName = patternData.Get<string>("songName");
        NoteCount = patternData.Get<int>("NoteCount");
        SongLength = patternData.Get<float>("SongLength");
        founder = patternData.Get<ParseUser>("founder");
        founderId = founder.ObjectId;
        // Stars of zero or below are stored as 0.
        if (patternData.Get<float>("Stars") > 0)
        {
            Stars = patternData.Get<float>("Stars");
        }
        else
        {
            Stars = 0;
        }
        Ratings = patternData.Get<float>("Ratings");
        downloadCount = patternData.Get<int>("downloadCount");
        Provider = patternData.Get<string>("Provider");

        GetNoteTime();
        GetNotePos();
        GetNoteType();
        GetNoteValue();

        UpdatedAt = patternData.UpdatedAt.ToString();

    }

    /// <summary>
    /// Fields in Tostring order: 0 chapter, 1 id, 2 song name, 3 length, 4 note count, 5 stars, 6
    /// ratings, 7 downloads, 8 provider, 9 founder id, 10 updated-at, 11-14 note lists.
    /// </summary>
    public Parse_PatternData(string[] Row)
    {
        chapter = int.Parse(Row[0]);
        ObjectId = Row[1];
        SongName = Row[2];
        SongLength = float.Parse(Row[3]);
        NoteCount = int.Parse(Row[4]);
        Stars = float.Parse(Row[5]);
        Ratings = float.Parse(Row[6]);
        downloadCount = int.Parse(Row[7]);
        Provider = Row[8];

        founderId = Row[9];
        // founderId is set from the text at once, so Tostring works before this lookup completes;
        // the continuation then sets founder and overwrites founderId.
        ParseUser.Query.GetAsync(Row[9]).ContinueWith(u =>
        {
            founder = u.Result;
            founderId = u.Result.ObjectId;

        });

        UpdatedAt = Row[10];

        // Each note field must hold at least one number, since an empty field splits to one empty
        // string that float.Parse rejects.
        string[] _NoteTime = Row[11].Split(',');
        string[] _NotePos = Row[12].Split(',');
        string[] _NoteType = Row[13].Split(',');
        string[] _NoteValue = Row[14].Split(',');

        for (int i = 0; i < _NoteTime.Length; i++)
        {
            NoteTime.Add(float.Parse(_NoteTime[i]));
        }

        for (int i = 0; i < _NotePos.Length; i++)
        {
            NotePos.Add(float.Parse(_NotePos[i]));
        }

        for (int i = 0; i < _NoteType.Length; i++)
        {
            NoteType.Add(int.Parse(_NoteType[i]));
        }

        for (int i = 0; i < _NoteValue.Length; i++)
        {
            NoteValue.Add(float.Parse(_NoteValue[i]));
        }


    }

    /// <summary>
    /// Recovers a record with n extra fields. Example: song name "A{B" gives Row[2]="A",
    /// Row[3]="B", Row[4]="123.5" and 16 fields, so n=1. "B" is not a float and is appended, making
    /// SongName "A{B" with SongNameCut=1, then 123.5 becomes SongLength. NoteCount is then read at
    /// index 5.
    /// </summary>
    public Parse_PatternData(string[] Row, bool DataException)
    {
        chapter = int.Parse(Row[0]);
        ObjectId = Row[1];
        SongName = Row[2];
        int _indexStart = 3;

        int n = Row.Length - 15;
        int SongNameCut = 0;
        float fl = 0;

        if (n > 0)
        {
            for (int i = 0; i < n+1; i++)
            {
                Debug.Log(Row[_indexStart+i]);

                // The first piece that parses as a float ends the name, so a name piece that is
                // itself a number is taken as SongLength.
                if (float.TryParse(Row[_indexStart + i], out fl))
                {
                    SongLength = float.Parse(Row[_indexStart + i]);
                    break;
                }
                else
                {
                    SongName = SongName + _SplitChar+ Row[_indexStart + i];
                    SongNameCut++;
                }
            }
        }
        else
        {
            if (float.TryParse(Row[_indexStart], out SongLength))
            {

            }
        }

        int _Index = _indexStart + 1 + SongNameCut;

        NoteCount = int.Parse(Row[_Index]);
        Stars = float.Parse(Row[_Index+1]);
        Ratings = float.Parse(Row[_Index + 2]);
        downloadCount = int.Parse(Row[_Index + 3]);
        Provider = Row[_Index + 4];

        int _Index2 = _Index + 5;

        // Extra fields the name did not use are joined back into Provider. Example: Provider "X{Y"
        // with a plain name gives SongNameCut=0 and m=1; Provider becomes Row[8]+'{'+Row[9], and
        // the founder id moves to Row[10].
        if (DataException)
        {
            int m = Row.Length - 15;
            _Index2 = _Index2 + m - SongNameCut;

            for (int i = 0; i < m - SongNameCut; i++)
            {
                Provider += _SplitChar + Row[_Index + 5 + i];
            }
        }

        founderId = Row[_Index2];
        ParseUser.Query.GetAsync(Row[_Index2]).ContinueWith(u =>
        {
            founder = u.Result;
            founderId = u.Result.ObjectId;

        });

        UpdatedAt = Row[_Index2+1];

        string[] _NoteTime = Row[_Index2+2].Split(',');
        string[] _NotePos = Row[_Index2 + 3].Split(',');
        string[] _NoteType = Row[_Index2 + 4].Split(',');
        string[] _NoteValue = Row[_Index2 + 5].Split(',');

        for (int i = 0; i < _NoteTime.Length; i++)
        {
            NoteTime.Add(float.Parse(_NoteTime[i]));
        }

        for (int i = 0; i < _NotePos.Length; i++)
        {
            NotePos.Add(float.Parse(_NotePos[i]));
        }

        for (int i = 0; i < _NoteType.Length; i++)
        {
            NoteType.Add(int.Parse(_NoteType[i]));
        }

        for (int i = 0; i < _NoteValue.Length; i++)
        {
            NoteValue.Add(float.Parse(_NoteValue[i]));
        }


    }

    /// <summary>
    /// Fills only summary fields from string values; the note lists stay empty and PatternData and
    /// founder stay null until GetNowPatternData fetches the record.
    /// </summary>
    public Parse_PatternData(Parse_PatternInfo PatternInfo, int _chapter)
    {
        PatternData = null;
        chapter = _chapter;
        ObjectId = PatternInfo.ObjectId;
        SongName = PatternInfo.SongName;
        NoteCount = int.Parse(PatternInfo.NoteCount);
        SongLength = PatternInfo.Length;
        founder = null;
        founderId = string.Empty;
        Stars = float.Parse(PatternInfo.DiffStar);
        Ratings = float.Parse(PatternInfo.Ratings);
        downloadCount = int.Parse(PatternInfo.Download);
        Provider = PatternInfo.Provider;
    }


    List<float> GetNoteTime()
    {
        NoteTime.Clear();

        if (PatternData != null)
        {
            List<object> oList = PatternData.Get<List<object>>("NoteTime");
            foreach (object item in oList)
            {
                NoteTime.Add((float)Convert.ToDouble(item));
            }
        }
        return NoteTime;
    }
    List<float> GetNotePos()
    {
        NotePos.Clear();
        if (PatternData != null)
        {
            List<object> oList = PatternData.Get<List<object>>("NotePos");
            foreach (object item in oList)
            {
                NotePos.Add((float)Convert.ToDouble(item));
            }
        }
        return NotePos;
    }
    List<int> GetNoteType()
    {
        NoteType.Clear();
        if (PatternData != null)
        {
            List<object> oList = PatternData.Get<List<object>>("NoteType");
            foreach (object item in oList)
            {
                NoteType.Add(Convert.ToInt32(item));
            }
        }
        return NoteType;
    }

    List<float> GetNoteValue()
    {
        NoteValue.Clear();
        if (PatternData != null)
        {
            List<object> oList = PatternData.Get<List<object>>("NoteValue");
            foreach (object item in oList)
            {
                NoteValue.Add((float)Convert.ToDouble(item));
            }
        }
        return NoteValue;
    }


    /// <summary>
    /// Reloads PatternData by ObjectId for chapter 1 or 2 and passes the result, even null, to
    /// callback; for any other chapter the callback is never called.
    /// </summary>
    public void GetNowPatternData(Action<ParseObject> callback)
    {
        if (chapter == 1)
        {
            UnitySingletonG<Tool_Parse>.Instance.getNotePattern(ObjectId, p =>
            {
                PatternData = p;
                callback(p);
            });
        }
        else if (chapter == 2)
        {
            UnitySingletonG<Tool_Parse>.Instance.getNotePattern2(ObjectId, p =>
            {
                PatternData = p;
                callback(p);
            });
        }
    }

    /// <summary>
    /// Writes the 15 fields in the order the string[] constructors read them. Numbers use the
    /// current culture format, and note lists are joined by ','. Example: chapter 1 with NoteTime
    /// [0.5, 1] gives "1{…{0.5,1{…"; an empty list leaves an empty field.
    /// </summary>
    public string Tostring()
    {
        string split = ",";
        string s0 = _SplitChar.ToString();
        string _t = chapter.ToString();
        _t = _t + s0 + ObjectId;
        _t = _t + s0 + SongName;
        _t = _t + s0 + SongLength;
        _t = _t + s0 + NoteCount;
        _t = _t + s0 + Stars;
        _t = _t + s0 + Ratings;
        _t = _t + s0 + downloadCount;
        _t = _t + s0 + Provider;
        
        _t = _t + s0 + founderId; //founder
        _t = _t + s0 + UpdatedAt;

        _t = _t + s0; //NoteTime
        for (int i = 0; i < NoteTime.Count; i++)
        {
            if(i == 0)
            {
                _t = _t + NoteTime[i];
            }
            else
            {
                _t = _t + split + NoteTime[i];
            }
        }

        _t = _t + s0; //NotePos
        for (int i = 0; i < NotePos.Count; i++)
        {
            if (i == 0)
            {
                _t = _t + NotePos[i];
            }
            else
            {
                _t = _t + split + NotePos[i];
            }
        }

        _t = _t + s0; //NoteType
        for (int i = 0; i < NoteType.Count; i++)
        {
            if (i == 0)
            {
                _t = _t + NoteType[i];
            }
            else
            {
                _t = _t + split + NoteType[i];
            }
        }

        _t = _t + s0; //NoteValue
        for (int i = 0; i < NoteValue.Count; i++)
        {
            if (i == 0)
            {
                _t = _t + NoteValue[i];
            }
            else
            {
                _t = _t + split + NoteValue[i];
            }
        }

        return _t;
    }


}
