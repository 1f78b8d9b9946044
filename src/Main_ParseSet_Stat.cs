/*
 * Tool scene that creates StatFullCombo records on Parse for a range of song ids. Each song gets
 * four pattern ids, 0 to 3, and each record holds Count 0 and the song name from MidiSongLib. The
 * range [StartId, EndId) moves in steps of 5 through keypad keys or the public adjust methods.
 * UploadNewDat starts one coroutine that launches per-record coroutines 0.3 s apart. Each of those
 * skips ids that already have a record and otherwise saves a new one, counting outcomes in OKCount
 * and FaultedCount.
 */
#define RELEASE
using Parse;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class Main_ParseSet_Stat : MonoBehaviour
{
    /// <summary>
    /// Outcome counters shared by all record coroutines and their save continuations, and reset by
    /// UploadNewDat. A record that already exists is counted in FaultedCount.
    /// </summary>
    int OKCount = 0;
    int FaultedCount = 0;
    public Text StartText;
    public Text EndText;
    /// <summary>
    /// Half-open range of song ids to upload: StartId is included, EndId is not.
    /// </summary>
    private int StartId = 0;
    private int EndId = 1;
    // Use this for initialization
    void Start()
    {
        // Song data is initialized only on a device build, so GetSongName can run. Inside the
        // editor the Logo scene is loaded instead.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
        {
            MidiSongLib.DataInitialize();
        }
        else
        {
            SceneManager.LoadScene("Logo");
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Keypad plus and minus move EndId by 5; keypad 6 and 9 move StartId by 5.
        if (Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            EndIdAdd(5);
        }
        if (Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            EndIdAdd(-5);
        }

        if (Input.GetKeyDown(KeyCode.Keypad6))
        {
            StartIdAdd(5);
        }
        if (Input.GetKeyDown(KeyCode.Keypad9))
        {
            StartIdAdd(-5);
        }
    }

    public void StartIdAdd(int v)
    {
        StartId += v;
        // Keeps StartId in 0..EndId-1, e.g. with EndId 1 it stays 0. It is not clamped again when
        // EndId later shrinks; UploadNewDat checks the order instead.
        StartId = Mathf.Clamp(StartId, 0, EndId - 1);
        StartText.text = "StartId:" + StartId;
    }

    public void EndIdAdd(int v)
    {
        EndId += v;
        // Only the lower bound has an effect: EndId never goes below 1, e.g. 1 minus 5 gives 1.
        EndId = Mathf.Clamp(EndId, 1, EndId);
        EndText.text = "EndID:" + EndId;
    }

    public void UploadNewDat()
    {
        OKCount = 0;
        FaultedCount = 0;
        // An empty or reversed range starts nothing.
        if (EndId > StartId)
        {

            StartCoroutine(_UploadNewDat());
        }
    }
    IEnumerator _UploadNewDat()
    {
        for (int i = StartId; i < EndId; i++)
        {
            StartCoroutine(UploadNewFullComboStat(i, 0));
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(UploadNewFullComboStat(i, 1));
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(UploadNewFullComboStat(i, 2));
            yield return new WaitForSeconds(0.3f);
            StartCoroutine(UploadNewFullComboStat(i, 3));
            yield return new WaitForSeconds(0.3f);
        }
        // Polls every 0.3 s until the two counters together reach twice the number of song ids,
        // e.g. 10 for StartId 0 and EndId 5, then logs the totals.
        while (true)
        {
            yield return new WaitForSeconds(0.3f);
            if (FaultedCount + OKCount >= ((EndId - StartId) * 2))
                break;
        }
        Debug.Log("上傳完畢-建立:" + OKCount + "取消:" + FaultedCount);
    }


    IEnumerator UploadNewFullComboStat(int Sid, int Pid)
    {
        // Pattern id string, e.g. Sid 7 and Pid 2 give "S007P2". It serves as both the lookup key
        // and the stored PId.
        string InputId = "S" + Sid.ToString("000") + "P" + Pid;
        var query = ParseObject.GetQuery("StatFullCombo").WhereEqualTo("PId", InputId);
        var q = query.FirstAsync();

        while (!q.IsCompleted)
        {
            yield return new WaitForSeconds(0.3f);
        }

        // A canceled or faulted lookup is handled like a missing record, so the record is created
        // in that case too.
        if (!q.IsCanceled && !q.IsFaulted)
        {
            if (q.Result != null)
            {
                FaultedCount++;
                Debug.Log("有資料跳過");
            }
            else
            {
                Debug.Log("無資料上傳一筆");
                ParseObject obj = new ParseObject("StatFullCombo");
                obj["name"] = MidiSongLib.GetSongName(Sid);
                obj["SId"] = Sid;
                obj["PId"] = InputId;
                obj["Count"] = 0;
                obj.SaveAsync().ContinueWith(t =>
                {
                    if (t.IsCanceled || t.IsFaulted)
                    {
                        FaultedCount++;
                        Debug.Log("上傳失敗");
                    }
                    else
                    {
                        OKCount++;
                        Debug.Log("上傳OK");
                    }
                });

            }
        }
        else
        {
            Debug.Log("無資料上傳一筆");
            ParseObject obj = new ParseObject("StatFullCombo");
            obj["name"] = MidiSongLib.GetSongName(Sid);
            obj["SId"] = Sid;
            obj["PId"] = InputId;
            obj["Count"] = 0;
            obj.SaveAsync().ContinueWith(t =>
            {
                if (t.IsCanceled || t.IsFaulted)
                {
                    FaultedCount++;
                    Debug.Log("上傳失敗");
                }
                else
                {
                    OKCount++;
                    Debug.Log("上傳OK");
                }
            });
        }
    }
    



    /// <summary>
    /// Each forwarder passes REvent as the callback, so the string the tool reports back is written
    /// to the log.
    /// </summary>
    public void ParseTool_getServerTime()
    {
        UnitySingletonG<DalrovioParseTool>.Instance.getServerTime(REvent);
    }

    public void ParseTool_markSongPattern()
    {
        UnitySingletonG<DalrovioParseTool>.Instance.markSongPattern(REvent);
    }
    public void ParseTool_setsignin()
    {
        UnitySingletonG<DalrovioParseTool>.Instance.setsignin(REvent);
    }

    void REvent(string R)
    {
        Debug.Log(R);
    }
}
