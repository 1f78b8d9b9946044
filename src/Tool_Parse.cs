/*
 * Wraps the Parse SDK inside a Unity singleton component. It runs cloud-function searches for note
 * patterns, fetches single ParseObjects, handles user sign-up, log-in and credential edits, and
 * moves a per-user CloudData save to and from the server. Each asynchronous Parse task is polled
 * from a coroutine started on this component, so callbacks run on Unity's main thread; results
 * come back as "failed" strings, null objects or small int status codes (1 success, 0 failure or
 * absent, -1 error, -2 offline, -3 no current user). Successful sign-up, log-in and credential
 * changes write three PlayerPrefs keys, which LoggingIn_Auto, CheckNowUser and CheckUserStatus
 * read back. GetParseCloudData must succeed before DownloadCloudData has data to import, and
 * UploadCloudData reuses the row it cached.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using Parse;

using LitJson;
/// <summary>
/// One search result row built by ConvertPatternInfo; Length is truncated to whole units and
/// DiffStar and Ratings are reformatted to one decimal place, while the other fields are copied
/// verbatim.
/// </summary>
public class Parse_PatternInfo{
    public string ObjectId;
    public string NoteCount;
    public int Length;
    public string DiffStar;
    public string Ratings;
    public string Download;
    public string SongName;
    public string Provider;
}

public class Tool_Parse :UnitySingletonG<Tool_Parse> {
    /// <summary>
    /// Deserialized save from the last GetParseCloudData; every non-success path of that method
    /// resets it to null, and DownloadCloudData does nothing while it is null.
    /// </summary>
    public CloudData ParseCloudData = null;
    /// <summary>
    /// Raw CloudData row from the last successful fetch; UploadCloudData writes into it first, so
    /// an upload overwrites that row instead of creating a new one.
    /// </summary>
    public ParseObject ParseOrgCloudData = null;

    /// <summary>
    /// Calls the cloud function with an empty parameter dictionary; the callback receives the
    /// server's string or "failed".
    /// </summary>
    public void getServerTime(System.Action<string> callback) {
        StartCoroutine(CallFunction("getServerTime", callback));
    }

    /// <summary>
    /// Same lookup as getNotePattern2 but against the "NotePattern" class; the callback gets null
    /// if the fetch faults or is cancelled.
    /// </summary>
    public void getNotePattern(string objId, System.Action<ParseObject> callback) {
        StartCoroutine(GetParseObject("NotePattern", objId, callback));
    }
    public void getNotePattern2(string objId, System.Action<ParseObject> callback) {
        StartCoroutine(GetParseObject("NotePattern2", objId, callback));
    }
    /// <summary>
    /// Sends {"songName": SearchName}; the "failed" sentinel becomes a null list, and any other
    /// reply is parsed, so an empty reply yields an empty list rather than null.
    /// </summary>
    public void SearchPattern1(string SearchName, System.Action<List<Parse_PatternInfo>> callback) {
        Dictionary<string, object> param= new Dictionary<string, object>();
        param.Add("songName", SearchName);
        
        callfunction("SearchPattern1", param, delegate (string t) {
            Debug.Log(t);
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }
    /// <summary>
    /// Same as SearchPattern1 except for the cloud function name and the missing debug log.
    /// </summary>
    public void SearchPattern2(string SearchName, System.Action<List<Parse_PatternInfo>> callback) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("songName", SearchName);

        callfunction("SearchPattern2", param, delegate (string t) {
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }

    /// <summary>
    /// Filters by the "Provider" parameter only; the reply handling matches SearchPattern1.
    /// </summary>
    public void SearchPattern1_Provider(string ProviderName, System.Action<List<Parse_PatternInfo>> callback) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Provider", ProviderName);

        callfunction("SearchPattern1_P", param, delegate (string t) {
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }
    public void SearchPattern2_Provider(string ProviderName, System.Action<List<Parse_PatternInfo>> callback) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("Provider", ProviderName);

        callfunction("SearchPattern2_P", param, delegate (string t) {
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }

    /// <summary>
    /// Sends both "songName" and "Provider" in one call.
    /// </summary>
    public void SearchPattern1_SP(string SearchName,string ProviderName, System.Action<List<Parse_PatternInfo>> callback) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("songName", SearchName);
        param.Add("Provider", ProviderName);

        callfunction("SearchPattern1_SP", param, delegate (string t) {
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }
    public void SearchPattern2_SP(string SearchName, string ProviderName, System.Action<List<Parse_PatternInfo>> callback) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("songName", SearchName);
        param.Add("Provider", ProviderName);

        callfunction("SearchPattern2_SP", param, delegate (string t) {
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }

    /// <summary>
    /// Uses the parameterless overload, so the cloud function receives an empty dictionary and no
    /// user id is sent from here.
    /// </summary>
    public void GetMyPattern1(System.Action<List<Parse_PatternInfo>> callback) {
        callfunction("GetMyPattern1", delegate (string t) {
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }
    public void GetMyPattern2(System.Action<List<Parse_PatternInfo>> callback) {
        callfunction("GetMyPattern2", delegate (string t) {
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }

    /// <summary>
    /// Like GetMyPattern1 but adds a "songName" filter.
    /// </summary>
    public void GetMyPattern1_Search(string SearchName, System.Action<List<Parse_PatternInfo>> callback) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("songName", SearchName);

        callfunction("GetMyPattern1_Search", param, delegate (string t) {
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }

    public void GetMyPattern2_Search(string SearchName, System.Action<List<Parse_PatternInfo>> callback) {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("songName", SearchName);

        callfunction("GetMyPattern2_Search", param, delegate (string t) {
            if (t == "failed") {
                callback(null);
            } else {
                callback(ConvertPatternInfo(t));
            }
        });
    }

    /// <summary>
    /// Parses the reply as repeating three-line records: a header of at least six '|'-separated
    /// fields, then the song name line, then the provider line. Example:
    /// "abc|120|95.7|3.26|4|17\nSong\nBob\n" gives ObjectId "abc", NoteCount "120", Length 95,
    /// DiffStar "3.3", Ratings "4.0", Download "17", SongName "Song", Provider "Bob"; the empty
    /// string after the last newline is skipped in state 0.
    /// </summary>
    List<Parse_PatternInfo> ConvertPatternInfo(string t) {
        string[] strItemSet = t.Split('\n');

        List<Parse_PatternInfo> infolist=new List<Parse_PatternInfo>();
        int step = 0;
        // Starts at -1 so the first header's increment points at index 0; it always equals
        // infolist.Count - 1 once a header has been read.
        int count = -1;
        for (int i = 0; i < strItemSet.Length; i++) {
            switch (step) {
                case 0:
                    string[] strItem = strItemSet[i].Split('|');
                    // Needs six or more fields; extra fields are ignored, and shorter lines
                    // (including blank ones) are skipped without leaving state 0.
                    if (strItem.Length > 5) {
                        count++;
                        step = 1;
                        infolist.Add(new Parse_PatternInfo());
                        infolist[count].ObjectId = strItem[0];
                        infolist[count].NoteCount = strItem[1];
                        // Invariant culture makes "95.7" parse the same on any device locale; the
                        // int cast truncates it to 95, and a non-numeric field throws
                        // FormatException out of this method.
                        infolist[count].Length = (int)float.Parse(strItem[2], System.Globalization.CultureInfo.InvariantCulture);
                        infolist[count].DiffStar = float.Parse(strItem[3], System.Globalization.CultureInfo.InvariantCulture).ToString("0.0");
                        infolist[count].Ratings = float.Parse(strItem[4], System.Globalization.CultureInfo.InvariantCulture).ToString("0.0");
                        infolist[count].Download = strItem[5];
                    }
                    break;

                case 1:
                    // Takes the whole line as the name, even if it contains '|'.
                    infolist[count].SongName = strItemSet[i];
                    step = 2;
                    break;
                case 2:
                    // Resets to state 0 for the next header; a reply that ends mid-record leaves
                    // the last entry with null SongName or Provider.
                    infolist[count].Provider = strItemSet[i];
                    step = 0;
                    break;

            }
        }
        return infolist;
    }

    public void getParseObject(string ClassName, string objId, System.Action<ParseObject> callback) {
        StartCoroutine(GetParseObject(ClassName, objId, callback));
    }

    /// <summary>
    /// Polls every 0.3 s until the query finishes, so the callback can lag completion by up to that
    /// long; a faulted or cancelled fetch reports null.
    /// </summary>
    protected IEnumerator GetParseObject(string ClassName, string objId, System.Action<ParseObject> callback) {
        var query = ParseObject.GetQuery(ClassName);
        var task = query.GetAsync(objId);
        while (!task.IsCompleted) {
            yield return new WaitForSeconds(0.3f);
        }

        if (task.IsCanceled || task.IsFaulted) {
            Debug.Log("IsFaulted");
            Debug.Log(task.Exception);
            callback(null);
        } else {
            var user = task.Result;
            callback(user);
        }
    }

    /* For Cloud mothod */
    public void callfunction(string functionName, System.Action<string> callback) {
        StartCoroutine(CallFunction(functionName, callback));
    }

    /// <summary>
    /// Polls every 0.1 s; on failure it logs each inner exception message and passes "failed",
    /// which callers cannot tell apart from a server reply that is literally "failed".
    /// </summary>
    protected IEnumerator CallFunction(string functionName, System.Action<string> callback) {
        var task = ParseCloud.CallFunctionAsync<string>(functionName, new Dictionary<string, object>());
        while (!task.IsCompleted) {
            yield return new WaitForSeconds(0.1f);
        }
        if (task.IsFaulted || task.IsCanceled) {
            Debug.LogError("failed");
            foreach (var e in task.Exception.InnerExceptions) {
                Debug.LogError(e.Message);
            }
            callback("failed");
        } else {
            Debug.Log("success");
            callback(task.Result);
        }
    }

    public void callfunction(string functionName, IDictionary<string, object> param, System.Action<string> callback) {
        StartCoroutine(CallFunction(functionName, param, callback));
    }

    /// <summary>
    /// Same flow as the parameterless CallFunction but forwards the caller's parameter dictionary
    /// unchanged.
    /// </summary>
    protected IEnumerator CallFunction(string functionName, IDictionary<string, object> param, System.Action<string> callback) {
        var task = ParseCloud.CallFunctionAsync<string>(functionName, param);
        while (!task.IsCompleted) {
            yield return new WaitForSeconds(0.1f);
        }
        if (task.IsFaulted || task.IsCanceled) {
            Debug.LogError("failed");
            foreach (var e in task.Exception.InnerExceptions) {
                Debug.LogError(e.Message);
            }
            callback("failed");
        } else {
            Debug.Log("success");
            callback(task.Result);
        }
    }


    /* For users */
    public void LogOut() {
        // Does nothing when no user is cached. The logout runs without waiting, and its
        // continuation logs only the first inner exception message.
        if (ParseUser.CurrentUser != null) {
            // This catch only sees exceptions thrown synchronously by LogOutAsync, not errors
            // raised later inside the continuation.
            try {
                //清除內存用戶
                ParseUser.LogOutAsync().ContinueWith(t => {
                    if (t.IsFaulted) {
                        foreach (var e in t.Exception.InnerExceptions) {
                            ParseException error = (ParseException)e;
                            Debug.Log(error.Message);
                            //ErrorCode 100表未連線
                            break;
                        }
                    }
                    return;
                });
            } catch (System.InvalidOperationException ex) {
                //檔案丟失
                Debug.Log(ex.Message);
            }
        }
    }

    /// <summary>
    /// Result codes: -2 offline, -1 empty name or password or a failed name query, 0 name already
    /// taken or sign-up failed, 1 registered and saved. The name check runs before the sign-up
    /// coroutine starts.
    /// </summary>
    public void SigningUp(string _name, string _password,System.Action<int> callback) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            //-2離線
            callback(-2);
        }else if (_name.Length < 1 || _password.Length < 1) {
            //-1格式錯誤
            callback(-1);
        } else {
            StartCoroutine(_QueryUserName(_name, delegate (int t) {
                switch (t) {
                    case 0:
                        Debug.Log("進行註冊");
                        StartCoroutine(Parse_SigningUp(_name, _password, callback));
                        break;
                    case 1:
                        Debug.Log("註冊失敗 用戶已存在");
                        callback(0);
                        break;
                    case -1:
                        Debug.Log("異常錯誤");
                        callback(-1);
                        break;
                }
            }));
        }
    }
    
    /// <summary>
    /// On success it stores the object id, name and password in PlayerPrefs and saves them, so
    /// LoggingIn_Auto and CheckUserStatus can use them later; any failure reports 0.
    /// </summary>
    protected IEnumerator Parse_SigningUp(string _name ,string _password,System.Action<int> callback) {
        //註冊流程
        ParseUser user = new ParseUser() {
            Username = _name,
            Password = _password
        };
        var t = user.SignUpAsync();
        while (!t.IsCompleted) {
            yield return new WaitForSeconds(0.3f);
        }
        if(!t.IsCanceled && !t.IsFaulted) {
            // ObjectId is only filled in after SignUpAsync completes successfully, which is why
            // this write waits for the task.
            PlayerPrefs.SetString("ParseUser_ObjectId",user.ObjectId);
            PlayerPrefs.SetString("ParseUser_name", _name);
            PlayerPrefs.SetString("ParseUser_Password", _password);
            PlayerPrefs.Save();
            callback(1);
        } else {
            //檢查用戶名是否已存在，成功 1
            Debug.Log(t.Exception);
            callback(0);
        }
    }



    /// <summary>
    /// Reports -2 when offline; otherwise Parse_LoggingIn reports 1 or 0.
    /// </summary>
    public void LoggingIn(string _name, string _password, System.Action<int> callback) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            //-2離線
            callback(-2);
        } else {
            StartCoroutine(Parse_LoggingIn(_name, _password, callback));
        }
    }
    
    /// <summary>
    /// Wrong credentials and network errors both report 0; only success overwrites the three stored
    /// keys.
    /// </summary>
    protected IEnumerator Parse_LoggingIn(string _name,string _password, System.Action<int> callback) {
        var t = ParseUser.LogInAsync(_name, _password);
        while (!t.IsCompleted) {
            yield return new WaitForSeconds(0.3f);
        }
        if (!t.IsCanceled && !t.IsFaulted) {
            Debug.Log(t.Result.ObjectId);
            PlayerPrefs.SetString("ParseUser_ObjectId", t.Result.ObjectId);
            PlayerPrefs.SetString("ParseUser_name", _name);
            PlayerPrefs.SetString("ParseUser_Password", _password);
            PlayerPrefs.Save();
            callback(1);
        } else {
            Debug.Log(t.Exception);
            callback(0);
        }
    }


    /// <summary>
    /// Logs in with the stored credentials when online. Both stored values must be at least two
    /// characters long; otherwise the keys are blanked and 0 is reported.
    /// </summary>
    public void LoggingIn_Auto(System.Action<int> callback) {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            //-2離線
            callback(-2);
        } else {
            string _name = PlayerPrefs.GetString("ParseUser_name", string.Empty);
            string _password = PlayerPrefs.GetString("ParseUser_Password", string.Empty);
            if (_name.Length > 1 && _password.Length > 1) {
                // Logs a message for the returned code and then forwards that code unchanged to
                // the caller.
                StartCoroutine(Parse_LoggingIn(_name,_password, delegate (int t) {
                    switch (t) {
                        case 0:
                            Debug.Log("登入失敗 帳密錯誤");
                            break;
                        case 1:
                            Debug.Log("登入成功");
                            Debug.Log("ObjectId:" + PlayerPrefs.GetString("ParseUser_ObjectId", string.Empty));
                            Debug.Log("name:" + PlayerPrefs.GetString("ParseUser_name", string.Empty));
                            break;
                        case -1:
                            Debug.Log("異常錯誤");
                            break;
                        case -2:
                            Debug.Log("未連線");
                            break;
                    }
                    callback(t);
                }));
            } else {
                Debug.Log("帳號資料不足");
                // No PlayerPrefs.Save follows these writes, so they reach disk only when Unity
                // next saves PlayerPrefs, for example on quit.
                PlayerPrefs.SetString("ParseUser_ObjectId", string.Empty);
                PlayerPrefs.SetString("ParseUser_name", string.Empty);
                PlayerPrefs.SetString("ParseUser_Password", string.Empty);
                callback(0);
            }

        }
    }



    //數值修改需使用.save，底層有打包使用，使用save會顯示錯誤警告，FixIt .saveasync
    public void SetName_PW(string _name,string _password, System.Action<int> callback) {
        // Result codes: -3 no logged-in user, -2 offline, then 1 or -1 from the save.
        if (ParseUser.CurrentUser == null) {
            callback(-3);
        } else if (Application.internetReachability == NetworkReachability.NotReachable) {
            //-2離線
            callback(-2);
        } else {
            //Android可能會有閃退問題
            StartCoroutine(Parse_SetName_PW(_name, _password, callback));
        }
    }
    /// <summary>
    /// Sets both fields on the cached user before saving; a failed save does not revert them, so
    /// the local user object and the stored PlayerPrefs can differ afterwards.
    /// </summary>
    protected IEnumerator Parse_SetName_PW(string _name ,string _password, System.Action<int> callback) {
        ParseUser.CurrentUser.Username = _name;
        ParseUser.CurrentUser.Password = _password;
        var t = ParseUser.CurrentUser.SaveAsync();
        while (!t.IsCompleted) {
            yield return new WaitForSeconds(0.3f);
        }
        if (!t.IsCanceled && !t.IsFaulted) {
            // PlayerPrefs change only after the server accepted the save, so auto-login keeps
            // using credentials the server knows.
            PlayerPrefs.SetString("ParseUser_name", _name);
            PlayerPrefs.SetString("ParseUser_Password", _password);
            PlayerPrefs.Save();
            callback(1);
        } else {
            Debug.Log(t.Exception);
            callback(-1);
        }
    }



    //數值修改需使用.save，底層有打包使用，使用save會顯示錯誤警告，FixIt .saveasync
    public void SetName(string _name, System.Action<int> callback) {
        // Same checks and codes as SetName_PW, for the username only.
        if (ParseUser.CurrentUser == null) {
            callback(-3);
        } else if (Application.internetReachability == NetworkReachability.NotReachable) {
            //-2離線
            callback(-2);
        } else {
            //Android可能會有閃退問題
            StartCoroutine(Parse_SetName(_name, callback));
        }
    }
    /// <summary>
    /// Updates only the stored name on success; a failed save leaves the new name on the local user
    /// object.
    /// </summary>
    protected IEnumerator Parse_SetName(string _name,System.Action<int> callback) {
        ParseUser.CurrentUser.Username = _name;
        var t = ParseUser.CurrentUser.SaveAsync();
        while (!t.IsCompleted) {
            yield return new WaitForSeconds(0.3f);
        }
        if (!t.IsCanceled && !t.IsFaulted) {
            PlayerPrefs.SetString("ParseUser_name",_name);
            PlayerPrefs.Save();
            callback(1);
        } else {
            Debug.Log(t.Exception);
            callback(-1);
        }
    }



    //數值修改需使用.save，底層有打包使用，使用save會顯示錯誤警告，FixIt .saveasync
    public void SetPassword(string _password, System.Action<int> callback) {
        // Same checks and codes as SetName_PW, for the password only.
        if (ParseUser.CurrentUser == null) {
            callback(-3);
        } else if (Application.internetReachability == NetworkReachability.NotReachable) {
            //-2離線
            callback(-2);
        } else {
            //Android可能會有閃退問題
            StartCoroutine(Parse_SetPassword(_password, callback));
        }
    }
    
    /// <summary>
    /// Updates only the stored password on success; a failed save reports -1.
    /// </summary>
    protected IEnumerator Parse_SetPassword(string _password, System.Action<int> callback) {
        ParseUser.CurrentUser.Password = _password;
        var t = ParseUser.CurrentUser.SaveAsync();
        while (!t.IsCompleted) {
            yield return new WaitForSeconds(0.3f);
        }
        if (!t.IsCanceled && !t.IsFaulted) {
            PlayerPrefs.SetString("ParseUser_Password", _password);
            PlayerPrefs.Save();
            callback(1);
        } else {
            Debug.Log(t.Exception);
            callback(-1);
        }
    }



    /// <summary>
    /// Fetches a user by id and only logs its id and name; the continuation runs off the main
    /// thread and no callback is given.
    /// </summary>
    protected void Parse_GetUser(string ObjectId) {
        ParseUser.Query.GetAsync(ObjectId).ContinueWith(u => {
            Debug.Log(u.Result.ObjectId);
            Debug.Log(u.Result.Username);
        });
    }

    //像一般查詢可使用ContinueWith,Await在輸入database時會出錯
    //查詢同名用戶名
    public void QueryUserName(string Queryname, System.Action<int> callback) {
        StartCoroutine(_QueryUserName(Queryname, callback));
    }
    /// <summary>
    /// Reports 1 if any user has exactly this username, 0 if none does, and -1 if the query faulted
    /// or was cancelled.
    /// </summary>
    protected IEnumerator _QueryUserName(string Queryname, System.Action<int> callback) {
        Debug.Log("查詢" + Queryname);
        var t= ParseUser.Query.WhereEqualTo("username", Queryname).FindAsync();
        while (!t.IsCompleted) {
            yield return new WaitForSeconds(0.3f);
        }
        if (!t.IsCanceled && !t.IsFaulted) {
            IEnumerable<ParseUser> a = t.Result;
            bool isfind = false;
            // Only whether the result is empty matters; the loop sets the flag for any element,
            // and an empty result leaves it false.
            foreach (var u in a) {
                isfind = true;
            }
            if (isfind) {
                //查詢到用戶名，表用戶已被註冊 1
                callback(1);
            } else {
                //查詢不到用戶名，表可註冊 0
                callback(0);
            }
        } else {
            //異常錯誤
            Debug.Log(t.Exception);
            callback(-1);
        }


    }

    public void QueryUserEmail(string QueryEmai, System.Action<int> callback) {
        StartCoroutine(_QueryUserEmail(QueryEmai, callback));
    }
    /// <summary>
    /// Same 1/0/-1 scheme as _QueryUserName but matches the "Email" field and polls every 0.1 s.
    /// </summary>
    protected IEnumerator _QueryUserEmail(string QueryEmai, System.Action<int> callback) {
        var t= ParseUser.Query.WhereEqualTo("Email", QueryEmai).FindAsync();
        while (!t.IsCompleted) {
            yield return new WaitForSeconds(0.1f);
        }
        if (!t.IsCanceled && !t.IsFaulted) {
            IEnumerable<ParseUser> a = t.Result;
            bool isfind = false;
            foreach (var u in a) {
                isfind = true;
            }
            if (isfind) {
                //查詢到信箱，表信箱已被註冊 1
                callback(1);
            } else {
                //查詢不到信箱，表可註冊 0
                callback(0);
            }
        } else {
            //異常錯誤
            Debug.Log(t.Exception);
            callback(-1);
        }
    }

    //自動確認ID真偽
    public void CheckNowUser(System.Action<bool> callback) {
        // Reports true only when the stored name still exists on the server. A "not found" answer
        // (0) clears the stored credentials, while a query error (-1) reports false without
        // clearing them, so a network failure does not erase the saved login.
        if (PlayerPrefs.GetString("ParseUser_name", string.Empty).Length > 0) {
            QueryUserName(PlayerPrefs.GetString("ParseUser_name", string.Empty), delegate (int t) {
                if (t == 1) {
                    callback(true);
                } else if (t == -1) {
                    callback(false);
                } else {
                    PlayerPrefs.SetString("ParseUser_ObjectId", string.Empty);
                    PlayerPrefs.SetString("ParseUser_name", string.Empty);
                    PlayerPrefs.SetString("ParseUser_Password", string.Empty);
                    callback(false);
                    Debug.Log("Clear ParseUser Data");
                }
            });
        } else {
            callback(false);
        }
    }

    //檢查當前用戶狀態
    public int CheckUserStatus {
        // 1 when the SDK holds a current user; 0 when only stored data exists (an object id longer
        // than six characters, or both name and password non-empty); -1 otherwise.
        get {
            if (ParseUser.CurrentUser != null) {
                return 1;
            } else if(PlayerPrefs.GetString("ParseUser_ObjectId", string.Empty).Length > 6 || (PlayerPrefs.GetString("ParseUser_name", string.Empty).Length >= 1 && PlayerPrefs.GetString("ParseUser_Password", string.Empty).Length >= 1)) {
                return 0;
            } else {
                return -1;
            }
        }
    }

    /// <summary>
    /// Turns four cryptographic random bytes into a uint and maps it into [min, max - 1] by modulo.
    /// Example: min 100000000 and max 999999999 give a span of 899999999 and results from 100000000
    /// to 999999998; max must exceed min, or the modulo divides by zero or wraps.
    /// </summary>
    static int SecureRange(int min, int max) {
        byte[] bytes = new byte[4];
        new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(bytes);
        return min + (int)(System.BitConverter.ToUInt32(bytes, 0) % (uint)(max - min));
    }

    //快速註冊
    public void SigningUp_Auto(System.Action<int> callback) {
        // Two nine-digit numbers after "pw" make a 20-character password.
        string _password = "pw" + SecureRange(100000000, 999999999) + SecureRange(100000000, 999999999);
        string _name = string.Empty;
        // The player-name variant is used only on Android with an authenticated, non-empty
        // GooglePlayGameBasic name; the int Random.Range excludes its upper bound, so the suffix
        // runs 0 to 9998 here and 0 to 99999998 below.
        if (Application.platform == RuntimePlatform.Android && GooglePlayGameBasic.Instance.Authenticated && GooglePlayGameBasic.Instance.GetPlayerName() != null && GooglePlayGameBasic.Instance.GetPlayerName() != string.Empty) {
            _name = GooglePlayGameBasic.Instance.GetPlayerName() + UnityEngine.Random.Range(0, 9999);
        } else {
            _name = "username" + UnityEngine.Random.Range(0, 99999999);
        }
        // Collapses SigningUp's codes to 1 for success and 0 for everything else (offline, name
        // taken, error); a name collision is not retried.
        SigningUp(_name, _password, delegate (int t) {
            if (t == 1) {
                callback(1);
            } else {
                callback(0);
            }
        });
    }

    //ParseUserClear
    public void ParseUserClear() {
        // LogOut finishes in the background, while the stored keys are blanked at once without a
        // PlayerPrefs.Save.
        LogOut();
        PlayerPrefs.SetString("ParseUser_ObjectId", string.Empty);
        PlayerPrefs.SetString("ParseUser_name", string.Empty);
        PlayerPrefs.SetString("ParseUser_Password", string.Empty);
        Debug.Log("ParseUserClear");
    }

    static System.Action<Task> xs;
    static System.Action<Task<ParseUser>> xt;
    //取得CloudData
    public IEnumerator GetParseCloudData(System.Action<int> Callback) {
        if (ParseUser.CurrentUser != null) {
            if (ParseUser.CurrentUser.ContainsKey("CloudData") && ParseUser.CurrentUser.Get<ParseObject>("CloudData") != null) {
                ParseQuery<ParseObject> query = ParseObject.GetQuery("CloudData");
                // The value stored on the user is only a pointer, so its ObjectId is used to fetch
                // the full row.
                var t = query.GetAsync(ParseUser.CurrentUser.Get<ParseObject>("CloudData").ObjectId);
                while (!t.IsCompleted) {
                    yield return null;
                }
                if (t.IsFaulted || t.IsCanceled) {
                    Debug.Log("error");
                    ParseCloudData = null;
                    ParseOrgCloudData = null;
                    Callback(-1);
                } else {
                    ParseOrgCloudData = t.Result;
                    // The save is kept as a JSON string in the "Parse_CloudData" column of that
                    // row.
                    string cloud_date = ParseOrgCloudData.Get<string>("Parse_CloudData");
                    Debug.Log("格式轉換");
                    try {
                        // Only JsonException is caught, and it clears both cached fields so a
                        // half-loaded save is never kept.
                        CloudData c_date = JsonMapper.ToObject<CloudData>(cloud_date);
                        Debug.Log("轉換 OK");
                        ParseCloudData = c_date;
                        Callback(1);
                    } catch (JsonException) {
                        Debug.Log("格式錯誤");
                        ParseCloudData = null;
                        ParseOrgCloudData = null;
                        Callback(0);
                    }
                }
            } else {
                Debug.Log("No CloudData");
                ParseCloudData = null;
                ParseOrgCloudData = null;
                Callback(0);
            }
        } else {
            Debug.Log("未登入");
            ParseCloudData = null;
            ParseOrgCloudData = null;
            Callback(-2);
        }
    }

    //上傳CloudData
    public IEnumerator UploadCloudData(System.Action<int> Callback) {
        if (ParseUser.CurrentUser != null) {
            bool isNewCloudData = false;
            ParseObject ParseData;

            if (ParseOrgCloudData != null) {
                ParseData = ParseOrgCloudData;
                Debug.Log("使用舊記錄檔1");
            } else if (ParseUser.CurrentUser.ContainsKey("CloudData") && ParseUser.CurrentUser.Get<ParseObject>("CloudData") != null) {
                ParseData = ParseUser.CurrentUser.Get<ParseObject>("CloudData");
                Debug.Log("使用舊記錄檔2");
            } else {
                Debug.Log("建立新記錄檔");
                ParseData = new ParseObject("CloudData");
                isNewCloudData = true;
            }

            CloudData nowCloudData = new CloudData();
            string date = JsonMapper.ToJson(nowCloudData);
            ParseData["Parse_CloudData"] = date;

            if (isNewCloudData && ParseUser.CurrentUser != null) {
                // Only a newly created row gets an ACL tied to the current user; existing rows
                // keep whatever ACL they already have.
                ParseData.ACL = new ParseACL(ParseUser.CurrentUser);
            }

            var t = ParseData.SaveAsync();
            while (!t.IsCompleted) {
                yield return null;
            }
            if (t.IsCanceled || t.IsFaulted) {
                //異常
                Debug.Log("上傳CloudData失敗");
                Callback(0);
            } else {
                Debug.Log("上傳CloudDataOK");
                // For a new row, the user is linked to it afterwards so later fetches and uploads
                // find it; that link save starts without waiting, after the callback has already
                // fired.
                Callback(1);
                if (isNewCloudData) {
                    ParseUser.CurrentUser["CloudData"] = ParseData;
                    ParseUser.CurrentUser.SaveAsync();
                }
            }
        } else {
            Debug.Log("未登入");
            Callback(-2);
        }
    }

    //匯入CloudData
    public void DownloadCloudData(System.Action<int> Callback) {
        // Works only after a successful GetParseCloudData. It calls CloudDataSet.ExportBackupData
        // and then ParseCloudData.ImportToGame synchronously, and it reports 0 without touching
        // anything when no cloud data is loaded.
        if (ParseCloudData != null) {
            CloudDataSet.ExportBackupData();
            ParseCloudData.ImportToGame();
            Callback(1);
        } else {
            Callback(0);
        }
    }
}
