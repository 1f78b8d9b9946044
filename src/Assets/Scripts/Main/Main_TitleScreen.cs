/*
 * Runs the title screen: Start wires button and dialog handlers and starts DataInitialLoad, which
 * loads saved data on the first visit and then hands off to DataInitialLoad2. That step prepares
 * platform helpers and either shows the title at once (no network) or starts a social sign-in,
 * whose callback may run a cloud sync; each path ends in UI_In. UI_In plays the intro animation
 * once, guarded by isStart, and then sets MyProcess to Standby. Button handlers act only in
 * Standby and set wait while a dialog or scene change is underway. MessageBox results come back by
 * event id (0 quit, 1 sign out, 2 cloud, 3 sign in).
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class Main_TitleScreen : MonoBehaviour
{
    /// <summary>
    /// Input gate for the screen: Standby accepts taps and Escape, while wait blocks them during
    /// dialogs and transitions. Ready is the zero value, and no code here assigns it or isLoading.
    /// </summary>
    public enum Process
    {
        Ready,
        Standby,
        isLoading,
        wait
    }

    public Camera MainCamera;
    public Process MyProcess;

    public MessageBox_Store MessageBox;

    private AudioSource MainBG;
    private AudioSource SEPlayer;

    public GameObject Bottle;
    public GameObject Elf;

    public UIBtn UI_StartBnt;
    public UIBtn UI_GameLogo;

    public Tool_iTweenSet UI_GoogleplayBG;
    public UIBtn UI_InGoogle;
    public UnityEngine.UI.Text SignInText;

    public UIBtn UI_CLOUD;

    public UIBtn UI_FB;
    public UIBtn UI_Twitter;

    public UnityEngine.UI.Text Ver;

    public AudioClip SE_Click01;
    public AudioClip SE_StartGame;
    public AudioClip SE_Cancel;

    private AndroidToolManager AndroidManager;

    private UnityEngine.UI.Text LoadTip;
    /// <summary>
    /// Set once DataInitialLoad finishes; until then Update does nothing.
    /// </summary>
    private bool InitLoad = false;

    /// <summary>
    /// Set true on the first UI_In call, so the intro animation runs only once per scene.
    /// </summary>
    private bool isStart = false;

    public string GooglePlaydebug = string.Empty;
    /// <summary>
    /// Status text that Update copies into the load page tip each frame while ShowStartMessage is
    /// true; OnMessageEvent and the sign-in steps write to it.
    /// </summary>
    string debug = string.Empty;
    bool ShowStartMessage = true;
    /// <summary>
    /// Seconds spent waiting for UI_In on Android; after 15 the title is forced in.
    /// </summary>
    private float waitTimer = 0;

    void OnEnable()
    {
        // GameDate.OnMessageEvent is static, so the handler is removed in OnDisable to stop calls
        // reaching a disabled title screen.
        GameDate.OnMessageEvent += OnMessageEvent;
    }

    void OnDisable()
    {
        GameDate.OnMessageEvent -= OnMessageEvent;
    }

    void Start()
    {
        Ver.text = "Ver 2.53";

        // Requires the UILoadPage singleton to exist before this Start runs.
        LoadTip = UILoadPage.Instance.TipText;

        MessageBox.MessageResultCancel += MessageResultCancel;
        MessageBox.MessageResultOK += MessageResultOK;
        MessageBox.MessageResultNo += MessageResultCancel;

        UI_GameLogo.OnBntMouseDown += OnBntMouseDown_GameLogo;
        UI_InGoogle.OnBntMouseDown += OnBntMouseDown_SignInGoogle;
        UI_CLOUD.OnBntMouseDown += OnBntMouseDown_CLOUD;
        UI_FB.OnBntMouseDown += OnBntMouseDown_FB;
        UI_Twitter.OnBntMouseDown += OnBntMouseDown_Twitter;

        debug = "In-Title";

        GameDate.NowScene = GameDate.SceneType.Title;
        iTween.CameraFadeAdd();

        // Before a cloud sync has succeeded the load page with tip text is shown; afterwards only
        // a black cover.
        if (!CloudDataSystem.isSynchronized)
            UILoadPage.Instance.ShowLoadPage2(true, 0.5f);
        else
            UILoadPage.Instance.ShowBlackPage();

        MainBG = GameDate.CreationMainBG(true, false, 0);
        SEPlayer = GetComponent<AudioSource>();
        StartCoroutine(DataInitialLoad());
    }

    IEnumerator DataInitialLoad()
    {
        // GameDate.InitialLoad is cleared below, so returning to the title later skips all loading
        // and goes straight to DataInitialLoad2.
        if (GameDate.InitialLoad)
        {
            GameDate.Language = Application.systemLanguage;
            GameDate.InitialLoad = false;

            // Each tip is set and then a frame ends before the blocking load call, so the text is
            // drawn before the frame stalls.
            LoadTip.text = "Loading data ...";
            yield return new WaitForEndOfFrame();
            DialogDate.LoadAllDates();

            LoadTip.text = "Loading palyer data 1 ...";
            yield return new WaitForEndOfFrame();
            GameDate.LoadPlayerDate();

            LoadTip.text = "Loading palyer data 2 ...";
            yield return new WaitForEndOfFrame();
            GameDate.LoadPlayerSet();

            LoadTip.text = "Loading song data 1...";
            yield return new WaitForEndOfFrame();
            GameDate.SongDatesInitial();

            LoadTip.text = "Loading song data 2...";
            yield return new WaitForEndOfFrame();
            PlayerResultDate.Initial_LoadchapterStats();
            LoadTip.text = "Loading song data 3...";
            yield return new WaitForEndOfFrame();
            ElfLvDate.LoadElfDate();
            LoadTip.text = "Loading song data 4...";
            yield return new WaitForEndOfFrame();
            ChallengeDate.LoadChallengeDate();
            LoadTip.text = "Loading Midi data ...";
            yield return new WaitForEndOfFrame();
            StageData.LoadLifeData();
            MidiSongLib.DataInitialize();
            LoadTip.text = "Loading Ads ...";
            yield return new WaitForEndOfFrame();
            UnitySingletonG<AdsManager>.Instance.Creation();
            yield return new WaitForEndOfFrame();
        }
        debug = "Initial Tool";
        // From here Update starts mirroring debug into the tip and watching Escape and the Android
        // timeout.
        InitLoad = true;
        DataInitialLoad2();
    }

    void DataInitialLoad2()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // The helper is found by object name, so an existing one from an earlier visit is
                // reused rather than duplicated.
                if (!GameObject.Find("AndroidManager"))
                {
                    var dm = new GameObject("AndroidManager");
                    dm.AddComponent<AndroidToolManager>();
                    AndroidManager = dm.GetComponent<AndroidToolManager>();
                }
                else
                    AndroidManager = GameObject.Find("AndroidManager").GetComponent<AndroidToolManager>();
                break;
            case RuntimePlatform.IPhonePlayer:
                if (!GameObject.Find("IOSManager"))
                {
                    var dm = new GameObject("IOSManager");
                    dm.AddComponent<IOSAudioPlayerManager>();
                    dm.AddComponent<IOSStoreManager>();
                }
                // On iOS the Google sign-in button's parent object is hidden.
                UI_InGoogle.transform.parent.gameObject.SetActive(false);
                break;
        }


        // With no network the sign-in is skipped; UI_In(0) matches no case, so no message or extra
        // delay appears.
        if (Application.internetReachability == NetworkReachability.NotReachable)
            StartCoroutine(UI_In(0));
        else
        {
            debug = DialogDate.GetProcessDates(3, 12);
            // The callback drives the rest of startup: OnSignInCallback either calls UI_In or
            // starts a cloud sync that ends in LoadCloudDateResult.
            SocietySystem.Connection((t) => { OnSignInCallback(t); });
        }
    }

    void DebugEventDate(string date)
    {
        GooglePlaydebug = date;
    }

    void OnMessageEvent(string message)
    {
        debug = message;
    }
    void Update()
    {
        if (InitLoad)
        {
            if (ShowStartMessage)
                LoadTip.text = debug;
            // Fallback if sign-in or sync never answers. UI_In sets isStart before its first
            // yield, so only one forced call starts even though Update runs every frame.
            if (!isStart && Application.platform == RuntimePlatform.Android)
            {
                waitTimer += Time.deltaTime;
                if (waitTimer > 15)
                    StartCoroutine(UI_In(-11));
            }

            // Escape is read only on Windows and Android, and only in Standby; it opens dialog 0,
            // whose OK quits and whose Cancel returns to Standby.
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.Android:
                    if (Input.GetKeyUp(KeyCode.Escape))
                    {
                        if (MyProcess == Process.Standby)
                        {
                            SEPlayOneShot(SE_Click01);
                            MyProcess = Process.wait;
                            MessageBox.ShowMessageBox(0, DialogDate.GetProcessDates(3, 0), DialogDate.GetProcessDates(3, 1));
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// 物件位置和，攝影機位置的調整
    /// </summary>
    void UIInitial()
    {
        // Starts the game-setting request as a coroutine; this method does not wait for it to
        // finish.
        GetPareseGameSetting();

        // The ratio is long side over short side, so it is at least 1 in both orientations. For
        // example, 1024x768 gives 1.333, which is below 16:9 (1.778), so orthographicSize becomes
        // 88 / 1.333 = 66 and the Google Play panel is moved. Screens at 16:9 or wider keep the
        // camera as set.
        float m_Hwidth = 16.0f / 9.0f;

        if (Screen.width >= Screen.height)
            m_Hwidth = (float)Screen.width / (float)Screen.height;
        else
            m_Hwidth = (float)Screen.height / (float)Screen.width;


        if (m_Hwidth < (16.0f / 9.0f))
        {
            MainCamera.orthographicSize = 88 / m_Hwidth;
            Tool_UIConvert.PosConvert_Below(UI_GoogleplayBG.gameObject, 50, MainCamera.orthographicSize);
        }
        // Records the panel's position after any adjustment, so later tweens on it move to the
        // corrected spot.
        UI_GoogleplayBG.To_Move = UI_GoogleplayBG.transform.localPosition;
    }

    void GetPareseGameSetting()
    {
        StartCoroutine(UnitySingletonG<ParseGameSetting>.Instance.GetGameSetting());
    }

    IEnumerator UI_In(int R)
    {
        // The first call plays the intro; any later call, such as a sync result or a sign-in
        // retry, only returns MyProcess to Standby.
        if (!isStart)
        {
            // -1 沒有資料
            // 0 不報網路狀態

            isStart = true;
            // R is a sign-in or sync result, or -11 from the Android timeout. Known codes show a
            // message for 0.7 s; others, such as 0 or 3, go straight on.
            switch (R)
            {
                case 1:
                    debug = DialogDate.GetProcessDates(3, 15);
                    yield return new WaitForSeconds(0.7f);
                    break;
                case -1:
                    debug = "No Data。";
                    yield return new WaitForSeconds(0.7f);
                    break;
                case -11:
                    debug = "Connection message -11";
                    yield return new WaitForSeconds(0.7f);
                    break;
                case -2:
                    debug = DialogDate.GetProcessDates(3, 16) + "-2";
                    DialogDate.GetProcessDates(3, 13);
                    yield return new WaitForSeconds(0.7f);
                    break;
                case -3:
                    debug = DialogDate.GetProcessDates(3, 16) + "-3";
                    yield return new WaitForSeconds(0.7f);
                    break;
                case -4:
                    debug = DialogDate.GetProcessDates(3, 16) + "-4";
                    yield return new WaitForSeconds(0.7f);
                    break;
            }

            // Stops Update overwriting the tip before the load page closes.
            ShowStartMessage = false;
            debug = string.Empty;
            UIInitial();

            UILoadPage.Instance.CloseLoadPage(1.3f);
            // The bottle slides in from 140 units to its left over 7 s.
            iTween.MoveFrom(Bottle, iTween.Hash("position", Bottle.transform.position + new Vector3(-140, 0, 0),
                 "easetype", iTween.EaseType.easeOutSine, "time", 7));
            Elf.SetActive(true);
            yield return new WaitForSeconds(0.5f);

            if (!MainBG.isPlaying)
                MainBG.Play();
            yield return new WaitForSeconds(3);
            UI_GameLogo.gameObject.SetActive(true);

            yield return new WaitForSeconds(0.5f);
            UI_StartBnt.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);

            // Keeps wait if a dialog (for example from Escape) opened during the intro, so it is
            // not reopened to input under the dialog.
            if (MyProcess != Process.wait)
                MyProcess = Process.Standby;
        }
        else
            MyProcess = Process.Standby;
    }

    IEnumerator ToChapter1()
    {
        // Set before the first yield, so input is blocked as soon as the coroutine starts.
        MyProcess = Process.wait;

        yield return new WaitForSeconds(1);
        iTween.CameraFadeTo(1, 1);
        // Zooms the camera to size 10 while fading to black; each step passes through
        // MainCameraIn, which iTween finds by name.
        iTween.ValueTo(gameObject, iTween.Hash("from", MainCamera.orthographicSize, "to", 10,
                    "time", 1, "easetype", iTween.EaseType.easeInSine, "onupdate", "MainCameraIn"));

        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadScene("Chapter1");
    }

    IEnumerator ToSelectChapter()
    {
        MyProcess = Process.wait;
        GameDate.chapter = 1;

        yield return new WaitForSeconds(1);
        iTween.CameraFadeTo(1, 1);
        iTween.ValueTo(gameObject, iTween.Hash("from", MainCamera.orthographicSize, "to", 10,
                    "time", 1f, "easetype", iTween.EaseType.easeInSine, "onupdate", "MainCameraIn"));

        yield return new WaitForSeconds(1.5f);

        SceneManager.LoadScene("SelectChapter");
    }
    IEnumerator ToCalibrate()
    {
        MyProcess = Process.wait;
        // Unlike the other transitions, this one also fades the music to silence over 1.5 s and
        // destroys the music object before loading.
        GameDate.PreviousRank = 10;

        GameDate.chapter = 1;

        yield return new WaitForSeconds(1);
        iTween.CameraFadeTo(1, 1);
        iTween.ValueTo(gameObject, iTween.Hash("from", MainCamera.orthographicSize, "to", 10,
                    "time", 1f, "easetype", iTween.EaseType.easeInSine, "onupdate", "MainCameraIn"));
        iTween.AudioTo(MainBG.gameObject, 0, 1, 1.5f);

        yield return new WaitForSeconds(1.5f);

        Destroy(MainBG.gameObject);

        SceneManager.LoadScene("AudioGame_Calibrate");
    }
    IEnumerator QuitGame()
    {
        MyProcess = Process.wait;

        yield return new WaitForSeconds(0.2f);
        iTween.CameraFadeTo(1, 0.5f);

        yield return new WaitForSeconds(0.5f);

        Application.Quit();
    }
    /// <summary>
    /// Tapping the logo starts the game: the start button doubles in size and fades out over 0.5 s
    /// while ToSelectChapter runs. That coroutine sets wait at once, so further taps are ignored.
    /// </summary>
    void OnBntMouseDown_GameLogo(int index, GameObject bnt)
    {
        if (MyProcess == Process.Standby)
        {
            iTween.ScaleTo(UI_StartBnt.gameObject,
            iTween.Hash("x", UI_StartBnt.transform.localScale.x * 2f,
                        "y", UI_StartBnt.transform.localScale.y * 2f,
                        "time", 0.5f,
                        "easetype", iTween.EaseType.easeInQuad));
            UI_StartBnt.transform.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);
            SEPlayOneShot(SE_StartGame);
            StartCoroutine(ToSelectChapter());
        }
    }

    void OnBntMouseDown_SignInGoogle(int index, GameObject bnt)
    {
        if (MyProcess == Process.Standby)
        {
            SignIn();
        }
    }

    void OnBntMouseDown_CLOUD(int index, GameObject bnt)
    {
        if (MyProcess == Process.Standby)
        {
            // UseCLOUD defaults to 1 (on). Any value of 0 or more counts as on and is switched to
            // -1; a negative value is switched back to 1, and a sync starts if none has succeeded
            // yet.
            if (PlayerPrefs.GetInt("UseCLOUD", 1) >= 0)
            {
                UI_CLOUD.UIOff();
                PlayerPrefs.SetInt("UseCLOUD", -1);
            }
            else if (PlayerPrefs.GetInt("UseCLOUD", 1) < 0)
            {
                UI_CLOUD.UIOn(1);
                PlayerPrefs.SetInt("UseCLOUD", 1);
                if (!CloudDataSystem.isSynchronized)
                    CloudDataSystem.InitialSynchronize(LoadCloudDateResult);
            }
        }
    }
    void OnBntMouseDown_FB(int index, GameObject bnt)
    {
        if (MyProcess == Process.Standby)
        {
            UI_FB.UIClick(0.2f);
            SEPlayOneShot(SE_Click01);
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    // Mobile platforms open the mobile site; all others open the desktop page.
                    Application.OpenURL("https://m.facebook.com/ExampleGamePage");
                    break;
                default:
                    Application.OpenURL("https://www.facebook.com/ExampleGamePage");
                    break;
            }
        }
    }

    void OnBntMouseDown_Twitter(int index, GameObject bnt)
    {
        if (MyProcess == Process.Standby)
        {
            UI_Twitter.UIClick(0.2f);
            SEPlayOneShot(SE_Click01);
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    Application.OpenURL("https://mobile.twitter.com/ExampleGamePage");
                    break;
                default:
                    Application.OpenURL("https://twitter.com/ExampleGamePage");
                    break;
            }
        }
    }

    /// <summary>
    /// Event ids match the first argument of ShowMessageBox. Most ids just play the cancel sound
    /// and return to Standby.
    /// </summary>
    void MessageResultCancel(int eventId)
    {
        switch (eventId)
        {
            default:
                SEPlayOneShot(SE_Cancel);
                MyProcess = Process.Standby;
                break;

            case 2:
                SEPlayOneShot(SE_Cancel);
                // Reads UseCLOUD with a default of 0, so cloud is turned off here only when the
                // stored value is 0 or the key is missing.
                if (PlayerPrefs.GetInt("UseCLOUD", 0) == 0)
                {
                    UI_CLOUD.UIOff();
                    PlayerPrefs.SetInt("UseCLOUD", -1);
                }
                MyProcess = Process.Standby;
                break;

            case 3:
                // Declining sign-in turns off auto sign-in, without playing a sound.
                PlayerPrefs.SetInt("UseAutoSignIn", -1);
                MyProcess = Process.Standby;
                break;
        }
    }

    void MessageResultOK(int eventId)
    {
        switch (eventId)
        {
            case 0:
                SEPlayOneShot(SE_Click01);
                // Id 0 is the Escape dialog; QuitGame keeps MyProcess at wait until the app
                // closes.
                StartCoroutine(QuitGame());
                break;

            // Id 1 comes from SignIn while connected, so OK signs out and turns off auto sign-in.
            case 1:
                SEPlayOneShot(SE_Click01);
                SocietySystem.LogOut(null);
                SignInText.text = "Sign in";
                MyProcess = Process.Standby;
                PlayerPrefs.SetInt("UseAutoSignIn", -1);
                break;

            case 2:
                SEPlayOneShot(SE_Click01);
                UI_CLOUD.UIOn_NoAction(1);
                PlayerPrefs.SetInt("UseCLOUD", 1);
                // LoadCloudDateResult will call UI_In again; because isStart is already true, that
                // only restores Standby.
                CloudDataSystem.InitialSynchronize(LoadCloudDateResult);
                MyProcess = Process.Standby;
                break;

            // Id 3 comes from SignIn while disconnected. Input stays blocked until
            // OnSignInCallback calls UI_In, which then only sets Standby again.
            case 3:
                SEPlayOneShot(SE_Click01);
                PlayerPrefs.SetInt("UseAutoSignIn", 1);
                SignInText.text = "Signing...。";
                MyProcess = Process.wait;
                SocietySystem.Connection((t) => { OnSignInCallback(t); });
                break;
        }
    }

    /// <summary>
    /// The target of the iTween "onupdate" hook in the scene transitions; it is matched by name, so
    /// renaming it breaks the zoom.
    /// </summary>
    void MainCameraIn(float ValueTo)
    {
        MainCamera.orthographicSize = ValueTo;
    }

    void SEPlayOneShot(AudioClip SEClip)
    {
        // Replaces the clip on one AudioSource, so a new effect cuts off any effect still playing.
        SEPlayer.clip = SEClip;
        SEPlayer.Play();
    }

    void SignIn()
    {
        // Taps are ignored while a connection attempt is running; otherwise the dialog offered
        // depends on whether a session is open.
        if (!SocietySystem.isConnectioning)
        {
            UI_InGoogle.UIClick(0.2f);
            if (!SocietySystem.isConnection)
            {
                SEPlayOneShot(SE_Click01);
                MyProcess = Process.wait;
                MessageBox.ShowMessageBox(3, DialogDate.GetProcessDates(3, 10), DialogDate.GetProcessDates(3, 11));
            }
            else
            {
                SEPlayOneShot(SE_Click01);
                MyProcess = Process.wait;
                MessageBox.ShowMessageBox(1, DialogDate.GetProcessDates(3, 4), DialogDate.GetProcessDates(3, 5));
            }
        }
    }

    private void OnSignInCallback(bool SignInOK)
    {
        // Every branch ends either in UI_In or in a cloud sync whose result reaches UI_In, so the
        // title always appears after a sign-in attempt.
        if (SignInOK)
        {
            PlayerPrefs.SetInt("UseAutoSignIn", 1);
            SignInText.text = "Sign Out";
            if (!CloudDataSystem.isSynchronized)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                    StartCoroutine(UI_In(0));
                else
                if (SocietySystem.isConnection)
                {
                    debug = DialogDate.GetProcessDates(3, 13);
                    CloudDataSystem.InitialSynchronize(LoadCloudDateResult);
                }
                else
                    StartCoroutine(UI_In(0));
            }
            else
                StartCoroutine(UI_In(0));
        }
        else
        {
            SignInText.text = "Sign In";
            StartCoroutine(UI_In(0));
        }
    }

    void LoadCloudDateResult(int R)
    {
        // Results 1 and 3 mark the cloud data as synced, which skips the load page next time;
        // every result is passed on to UI_In for its message.
        if (R == 1 || R == 3)
            CloudDataSystem.isSynchronized = true;
        StartCoroutine(UI_In(R));
    }
}
