/*
 * Debug panel, drawn with the immediate-mode GUI, that builds reward bundles in private fields and
 * uploads them to Parse as RewardCode or PlayerReward objects. A bundle holds gem, crystal, three
 * chapter progress values and a repeat count, and redemption credits the stored values back into
 * GameDate. OnGUI shows the current GameDate values and, on a click, either edits the pending
 * fields or starts a coroutine. Each network call returns a task that a coroutine polls every 0.3
 * s, so a redemption credits the player only after its save of the Used flag has succeeded.
 * Credits go through chapterProgressAdd, AddGem and AddCrystal, which ignore zero and negative
 * amounts.
 */
#define RELEASE
using Parse;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Main_ParseSet : MonoBehaviour
{
    /// <summary>
    /// Shown and hidden by the ShowMessage and CloseMessage helpers.
    /// </summary>
    public GUIText TipMessage;
    /// <summary>
    /// The general redeem button treats its text as a RewardCode object id, and rejects text of
    /// three characters or fewer.
    /// </summary>
    public InputField RewardCodeField;
    /// <summary>
    /// Target player's user object id. It is used to check that the user exists before a
    /// PlayerReward is uploaded, and to find that player's rewards when redeeming.
    /// </summary>
    public InputField PlayerIdField;

    /// <summary>
    /// Assigned to both the label and button skins on every OnGUI pass.
    /// </summary>
    public Font TFont;

    /// <summary>
    /// Grid cell size: the screen is split into eight columns of width SW and four rows of height
    /// SH, and every label and button is placed on that grid.
    /// </summary>
    float SW;
    float SH;
    /// <summary>
    /// Chapter whose pending progress the ±50 buttons edit, kept in 1..3. It is separate from
    /// GameDate.chapter, which only picks what the status labels show.
    /// </summary>
    int _chapter = 1;
    /// <summary>
    /// Pending reward values written into every uploaded object. The minus buttons never let gem,
    /// crystal or the progress values drop below 0.
    /// </summary>
    int _gem;
    int _crystal;
    float _progress1;
    float _progress2;
    float _progress3;
    /// <summary>
    /// Number of RewardCode objects one upload creates. It has no bounds, so after Count-1 from the
    /// initial 1 it is 0 and an upload creates nothing.
    /// </summary>
    float _Count = 1;
    void Start()
    {
        // The integer division happens before the float conversion, e.g. 1000 and 1001 pixel wide
        // screens both give SW 125.
        SW = Screen.width / 8;
        SH = Screen.height / 4;
        // A device build loads the saved game data that this panel reads and credits. Inside the
        // Unity editor the Logo scene is loaded instead.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
        {
            GameDate.DateInitialLoad();
        }
        else
        {
            SceneManager.LoadScene("Logo");
        }
    }

    /// <summary>
    /// Runs for every GUI event, so each button test is true only on the event where that button
    /// was clicked. Field changes appear on the next repaint.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin.label.font = TFont;
        GUI.skin.button.font = TFont;

        #region now data
        // Status column for GameDate.chapter. Any chapter other than 2 or 3 falls to the chapter 1
        // case.
        switch (GameDate.chapter)
        {
            case 1:
            default:
                GUI.Label(new Rect(0, 10, SW * 2, 30), "Progress:" + GameDate.chapter1_Progress);
                GUI.Label(new Rect(0, 40, SW * 2, 30), "MoveValue:" + GameDate.chapter1_MoveValue);
                break;
            case 2:
                GUI.Label(new Rect(0, 10, SW * 2, 30), "Progress:" + GameDate.chapter2_Progress);
                GUI.Label(new Rect(0, 40, SW * 2, 30), "MoveValue:" + GameDate.chapter2_MoveValue);
                break;
            case 3:
                GUI.Label(new Rect(0, 10, SW * 2, 30), "Progress:" + GameDate.chapter3_Progress);
                GUI.Label(new Rect(0, 40, SW * 2, 30), "MoveValue:" + GameDate.chapter3_MoveValue);
                break;
        }

        GUI.Label(new Rect(0, 70, SW * 2, 30), "Gem:" + GameDate.Gem);
        GUI.Label(new Rect(0, 100, SW * 2, 30), "Crystal:" + GameDate.Crystal);
        #endregion
        #region Add Macro

        // These labels echo the pending reward being composed, beside the saved values on the
        // left.
        GUI.Label(new Rect(SW * 2, 10, SW * 2, 30), "PlayerId:" + PlayerIdField.text);
        GUI.Label(new Rect(SW * 2, 40, SW * 2, 30), "gem:" + _gem);
        GUI.Label(new Rect(SW * 2, 70, SW * 2, 30), "crystal:" + _crystal);
        GUI.Label(new Rect(SW * 2, 100, SW * 2, 30), "Count:" + _Count);
        GUI.Label(new Rect(SW * 3, 10, SW * 2, 30), "progress1:" + _progress1);
        GUI.Label(new Rect(SW * 3, 40, SW * 2, 30), "progress2:" + _progress2);
        GUI.Label(new Rect(SW * 3, 70, SW * 2, 30), "progress3:" + _progress3);


        // Second row edits the pending amounts. The minus buttons floor at 0, e.g. 0 gem minus 100
        // stays 0.
        if (GUI.Button(new Rect(0, SH, SW, SH), "gem+100:" + _gem))
        {
            _gem += 100;
        }

        if (GUI.Button(new Rect(SW, SH, SW, SH), "gem-100:" + _gem))
        {
            _gem -= 100;
            if (_gem < 0)
                _gem = 0;
        }

        if (GUI.Button(new Rect(SW * 2, SH, SW, SH), "crystal+100:" + _crystal))
        {
            _crystal += 100;
        }

        if (GUI.Button(new Rect(SW * 3, SH, SW, SH), "crystal-100:" + _crystal))
        {
            _crystal -= 100;
            if (_crystal < 0)
                _crystal = 0;
        }
        // Changes only the progress field of the selected _chapter. A value outside 2 and 3 would
        // edit chapter 1.
        if (GUI.Button(new Rect(SW * 4, SH, SW, SH), "progress+50"))
        {
            switch (_chapter)
            {
                case 1:
                default:
                    _progress1 += 50;
                    break;
                case 2:
                    _progress2 += 50;
                    break;
                case 3:
                    _progress3 += 50;
                    break;
            }

        }

        if (GUI.Button(new Rect(SW * 5, SH, SW, SH), "progress-50"))
        {
            switch (_chapter)
            {
                case 1:
                default:
                    _progress1 -= 50;
                    if (_progress1 < 0)
                        _progress1 = 0;
                    break;
                case 2:
                    _progress2 -= 50;
                    if (_progress2 < 0)
                        _progress2 = 0;
                    break;
                case 3:
                    _progress3 -= 50;
                    if (_progress3 < 0)
                        _progress3 = 0;
                    break;
            }


        }

        // The clamp keeps _chapter in 1..3, e.g. chapter+1 at 3 leaves it at 3.
        if (GUI.Button(new Rect(SW * 6, SH, SW, SH), "chapter+1: " + _chapter))
        {
            _chapter = Mathf.Clamp(_chapter + 1, 1, 3);
        }

        if (GUI.Button(new Rect(SW * 7, SH, SW, SH), "chapter-1: " + _chapter))
        {
            _chapter = Mathf.Clamp(_chapter - 1, 1, 3);
        }

        // Third row changes the upload count with no lower bound, so it can reach zero or go
        // negative.
        if (GUI.Button(new Rect(0, SH * 2, SW, SH), "Count+1:" + _Count))
        {
            _Count++;
        }
        if (GUI.Button(new Rect(SW, SH * 2, SW, SH), "Count-1:" + _Count))
        {
            _Count--;
        }
        if (GUI.Button(new Rect(SW * 2, SH * 2, SW, SH), "Count+10:" + _Count))
        {
            _Count += 10;
        }
        if (GUI.Button(new Rect(SW * 3, SH * 2, SW, SH), "Count-10:" + _Count))
        {
            _Count -= 10;
        }
        // Bottom row: upload RewardCode objects, redeem one code, upload a reward for one player,
        // and redeem all of one player's rewards. The last three need more than three characters
        // in their field and otherwise only log.
        if (GUI.Button(new Rect(0, SH * 3, SW * 2,  SH),"上傳獎勵"))
        {
            UploadParseRewards();
        }
        if (GUI.Button(new Rect(SW * 2, SH * 3, SW * 2, SH), "一般兌獎"))
        {
            if (RewardCodeField.text.Length > 3)
            {
                StartCoroutine(GetParseRewards(RewardCodeField.text));
            }
            else
            {
                Debug.Log("輸入太短");
            }
        }

        if (GUI.Button(new Rect(SW * 4, SH * 3, SW * 2, SH), "上傳指定獎勵"))
        {
            if (PlayerIdField.text.Length > 3)
            {
                StartCoroutine(UploadPlayerRewards());
            }
            else
            {
                Debug.Log("輸入太短");
            }
        }

        if (GUI.Button(new Rect(SW * 6, SH * 3, SW * 2, SH), "指定兌獎"))
        {
            if (PlayerIdField.text.Length > 3)
            {
                StartCoroutine(GetPlayerRewards(PlayerIdField.text));
            }
            else
            {
                Debug.Log("輸入太短");
            }
        }
        #endregion
    }
    /// <summary>
    /// Timed variant that must run through StartCoroutine: it shows the message, waits ShowTime
    /// seconds, then hides it. The plain overload below leaves the message visible until
    /// CloseMessage is called.
    /// </summary>
    IEnumerator ShowMessage(string message, float ShowTime)
    {
        TipMessage.text = message;
        TipMessage.gameObject.SetActive(true);
        yield return new WaitForSeconds(ShowTime);

        TipMessage.gameObject.SetActive(false);
    }
    void ShowMessage(string message)
    {
        TipMessage.text = message;
        TipMessage.gameObject.SetActive(true);
    }
    void CloseMessage()
    {
        TipMessage.gameObject.SetActive(false);
    }
    

    /// <summary>
    /// Starts _Count independent saves without waiting for them. Parse gives each object its own
    /// id, and GetParseRewards looks up that id. Results are only logged.
    /// </summary>
    void UploadParseRewards()
    {
        for (int i = 0; i < _Count; i++)
        {
            ParseObject obj = new ParseObject("RewardCode");
            obj["Used"] = false;
            obj["Gem"] = _gem;
            obj["Crystal"] = _crystal;
            obj["Progress1"] = _progress1;
            obj["Progress2"] = _progress2;
            obj["Progress3"] = _progress3;
            obj.SaveAsync().ContinueWith(t =>
            {
                if (t.IsCanceled || t.IsFaulted)
                {
                    Debug.Log("上傳失敗");
                }
                else
                {
                    Debug.Log("上傳OK");
                }
            });
        }
    }

    /// <summary>
    /// Looks up the user by object id and creates a PlayerReward only when that lookup succeeded
    /// with a result. The stored PlayerId is the field text, which GetPlayerRewards later matches
    /// on.
    /// </summary>
    IEnumerator UploadPlayerRewards()
    {
        var queryIsUser = ParseUser.Query.GetAsync(PlayerIdField.text);
        // Polls the task every 0.3 s instead of blocking, so frames keep running and the code
        // after the loop resumes inside the coroutine on Unity's main thread.
        while (!queryIsUser.IsCompleted)
        {
            yield return new WaitForSeconds(0.3f);
        }
        if (!queryIsUser.IsCanceled && !queryIsUser.IsFaulted && queryIsUser.Result != null)
        {
            ParseObject obj = new ParseObject("PlayerReward");
            obj["Used"] = false;
            obj["Gem"] = _gem;
            obj["Crystal"] = _crystal;
            obj["Progress1"] = _progress1;
            obj["Progress2"] = _progress2;
            obj["Progress3"] = _progress3;
            obj["PlayerId"] = PlayerIdField.text;
            obj.SaveAsync().ContinueWith(r =>
            {
                if (r.IsCanceled || r.IsFaulted)
                {
                    Debug.Log("指定獎勵上傳失敗");
                }
                else
                {
                    Debug.Log("指定獎勵上傳OK");
                }
            });
        }
        else
        {
            Debug.Log("查無此玩家");
        }
    }

    /// <summary>
    /// Redeems one RewardCode by object id. The record is marked Used and saved first, and rewards
    /// are credited only after that save succeeds, so a failed save credits nothing. A missing
    /// code, a failed lookup or an already used code each just log and change nothing.
    /// </summary>
    IEnumerator GetParseRewards(string InPutRewardCode)
    {
        Debug.Log("兌獎:" + InPutRewardCode);
        var query = ParseObject.GetQuery("RewardCode");
        var q = query.GetAsync(InPutRewardCode);

        while (!q.IsCompleted)
        {
            yield return new WaitForSeconds(0.3f);
        }

        if (!q.IsCanceled && !q.IsFaulted)
        {
            if (q.Result != null)
            {
                ParseObject ParseData = q.Result;
                if (!ParseData.Get<bool>("Used"))
                {
                    ParseData["Used"] = true;
                    var t = ParseData.SaveAsync();
                    while (!t.IsCompleted)
                    {
                        yield return new WaitForSeconds(0.3f);
                    }

                    if (!t.IsCanceled && !t.IsFaulted)
                    {
                        // Values are read back from the fetched object, e.g. a code uploaded with
                        // gem 200 and progress1 50 adds 200 gem and 50 to chapter 1's move value.
                        int R_gem = ParseData.Get<int>("Gem");
                        int R_crystal = ParseData.Get<int>("Crystal");
                        float R_progress1 = ParseData.Get<float>("Progress1");
                        float R_progress2 = ParseData.Get<float>("Progress2");
                        float R_progress3 = ParseData.Get<float>("Progress3");
                        Debug.Log("R_progress1:" + R_progress1);
                        Debug.Log("R_progress2:" + R_progress2);
                        Debug.Log("R_progress3:" + R_progress3);
                        Debug.Log("R_gem:" + R_gem);
                        Debug.Log("R_crystal:" + R_crystal);
                        chapterProgressAdd(1, R_progress1);
                        chapterProgressAdd(2, R_progress2);
                        chapterProgressAdd(3, R_progress3);
                        AddGem(R_gem);
                        AddCrystal(R_crystal);
                        Debug.Log("兌獎:OK");
                    }
                    else
                    {
                        Debug.Log("連線錯誤");
                    }
                }
                else
                {
                    Debug.Log("這是已使用過的獎勵碼");
                }
            }
            else
            {
                Debug.Log("獎勵碼錯誤");
            }
        }
        else
        {
            Debug.Log("獎勵碼錯誤");
        }
    }

    /// <summary>
    /// Redeems every PlayerReward stored under the given PlayerId. Each unused record is marked
    /// Used and saved. MaxCount counts saves started, OKCount counts saves finished whether or not
    /// they succeeded, and only successful saves add to the totals.
    /// </summary>
    IEnumerator GetPlayerRewards(string InPutPlayerID)
    {
        var query = ParseObject.GetQuery("PlayerReward").WhereEqualTo("PlayerId", InPutPlayerID);
        var q = query.FindAsync();

        while (!q.IsCompleted)
        {
            yield return new WaitForSeconds(0.3f);
        }

        if (!q.IsCanceled && !q.IsFaulted)
        {
            if (q.Result != null)
            {
                int OKCount = 0;
                int MaxCount = 0;
                int R_gem = 0;
                int R_crystal = 0;
                float R_progress1 = 0;
                float R_progress2 = 0;
                float R_progress3 = 0;

                var results = q.Result;
                foreach (ParseObject ParseData in results)
                {
                    if (!ParseData.Get<bool>("Used"))
                    {
                        ParseData["Used"] = true;
                        var t = ParseData.SaveAsync();
                        MaxCount++;
                        // The continuation only updates locals. Crediting GameDate waits until the
                        // coroutine resumes after all saves have finished.
                        t.ContinueWith(p =>
                        {
                            OKCount++;
                            if (p.IsCanceled || p.IsFaulted) return;
                            R_gem += ParseData.Get<int>("Gem");
                            R_crystal += ParseData.Get<int>("Crystal");
                            R_progress1 += ParseData.Get<float>("Progress1");
                            R_progress2 += ParseData.Get<float>("Progress2");
                            R_progress3 += ParseData.Get<float>("Progress3");
                        });


                    }
                    else
                    {
                        Debug.Log("這是已使用過的獎勵碼");
                    }
                }
                // Waits until every started save has completed. For example, three unused records
                // with gem 100, 200 and 300, where the second save fails, end with R_gem 400. With
                // no unused records MaxCount is 0, so the loop exits at once and nothing is
                // credited.
                while (OKCount < MaxCount)
                {
                    yield return new WaitForSeconds(0.3f);
                }
                // Totals go through the same helpers as single-code redemption, so zero totals
                // change nothing.
                chapterProgressAdd(1, R_progress1);
                chapterProgressAdd(2, R_progress2);
                chapterProgressAdd(3, R_progress3);
                AddGem(R_gem);
                AddCrystal(R_crystal);

                Debug.Log("R_progress1:" + R_progress1);
                Debug.Log("R_progress2:" + R_progress2);
                Debug.Log("R_progress3:" + R_progress3);
                Debug.Log("R_gem:" + R_gem);
                Debug.Log("R_crystal:" + R_crystal);
                Debug.Log("兌獎結束");
            }
            else
            {
                Debug.Log("無任何獎勵");
            }
        }
        else
        {
            Debug.Log("獎勵碼錯誤");
        }
    }
    /// <summary>
    /// Using Add as the upper bound of the clamp only lifts negatives to 0: -20 becomes 0 and is
    /// skipped, while 30 stays 30. A positive amount is added to that chapter's move value in
    /// GameDate and also saved to PlayerPrefs under the matching key. Chapters other than 2 and 3
    /// go to chapter 1.
    /// </summary>
    void chapterProgressAdd(int chapter, float Add)
    {
        Add = Mathf.Clamp(Add, 0, Add);

        if (Add > 0)
        {
            switch (chapter)
            {
                case 1:
                default:

                    GameDate.chapter1_MoveValue += Add;
                    PlayerPrefs.SetFloat("chapter1_MoveValue", GameDate.chapter1_MoveValue);
                    break;
                case 2:
                    GameDate.chapter2_MoveValue += Add;
                    PlayerPrefs.SetFloat("chapter2_MoveValue", GameDate.chapter2_MoveValue);
                    break;
                case 3:
                    GameDate.chapter3_MoveValue += Add;
                    PlayerPrefs.SetFloat("chapter3_MoveValue", GameDate.chapter3_MoveValue);
                    break;
            }
        }
    }

    /// <summary>
    /// Same clamp as chapterProgressAdd, so only a positive amount reaches GameDate.AddGem.
    /// </summary>
    void AddGem(int Add)
    {
        Add = Mathf.Clamp(Add, 0, Add);

        if (Add > 0)
        {
            GameDate.AddGem(Add);
        }
    }
    /// <summary>
    /// Only a positive amount reaches GameDate.AddCrystal.
    /// </summary>
    void AddCrystal(int Add)
    {
        Add = Mathf.Clamp(Add, 0, Add);

        if (Add > 0)
        {
            GameDate.AddCrystal(Add);
        }
    }
}
