/*
 * Drives the in-game top HUD: the pause button, song title, a marker that slides along a time bar,
 * score, score multiplier, life text, the suite interstitial panel and challenge targets. It is a
 * singleton that persists across scene loads, and Awake destroys any later copy. Apart from the
 * cached multiplier and marker speed, it keeps no game state of its own and reads GameDate,
 * StageData and SuiteModeData on each call. Callers reset it through ShowInitialSet_Midi or
 * SuiteInitSet, call TimePointStart before calling TimePointUpdate every frame, and fire
 * PauseEvent or SuiteStartEvent callbacks that other code assigns.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_GameTop : MonoBehaviour {

    /// <summary>
    /// Backing field for Instance, and what Awake compares against to detect duplicates.
    /// </summary>
    private static UI_GameTop instance;

    public Tool_iTween UI_GameTopObj;

    [Header("-- 通用UI --")]
    public Text UI_SongName;
    public Image UI_Play;
    public Image UI_PlayBG;
    public Sprite[] PlaySprite;
    public Sprite[] PlayBGSprite;
    public System.Action PauseEvent;
    public GameObject TimeSetIcon;

    [Header("-- 時間點UI--")]
    public GameObject UI_Point;
    private float UIPointMoveSpeed;
    /// <summary>
    /// Local x range of the time marker, from song start to song end; the full travel is 1395
    /// units.
    /// </summary>
    private float UI_PointMinPos = -615f;
    private float UI_PointMaxPos = 780f;

    [Header("--分數 血量--")]
    public UINumber ScoreNumber;
    public UINumber ScoreRateNumber;
    private Tool_iTweenSet ScoreRateiTween;
    public Text LifeText;
    /// <summary>
    /// The multiplier currently on screen; ScoreRateSet only touches the UI when
    /// SuiteModeData.ScoreRate differs from this value.
    /// </summary>
    private float ScoreRate = 1f;

    [Header("-- 組曲 --")]
    public Text SuiteSongName;
    public Text SuiteStage;
    public Text SuiteSongCount;
    private GameObject SuiteBG;
    private GameObject StartBG;
    public System.Action SuiteStartEvent;

    [Header("-- 挑戰項目UI --")]
    public UIEventTarget UI_EventTarget;

    /// <summary>
    /// Lazily resolves the singleton: it first searches the loaded scene, then instantiates the
    /// Resources prefab. Instantiating runs Awake, which also stores the new component in instance.
    /// </summary>
    public static UI_GameTop Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<UI_GameTop>();

                if (instance == null) {
                    GameObject obj = (GameObject)Resources.Load("prefab/Game/UI_GameTop");

                    instance = Instantiate(obj).GetComponent<UI_GameTop>();
                }
            }
            return instance;
        }
    }
    public static void Creation() { }

    public void Awake() {
        DontDestroyOnLoad(base.gameObject);
        if (instance == null) {
            instance = this;
        }
        else if (instance != this) {
            Destroy(base.gameObject);
        }

        initializationSet();
    }

    /// <summary>
    /// Both panels are found through the parent of a text field, so SuiteSongName and
    /// SuiteSongCount must stay direct children of their background objects.
    /// </summary>
    void initializationSet() {
        ScoreRateiTween = ScoreRateNumber.GetComponent<Tool_iTweenSet>();
        SuiteBG = SuiteSongName.transform.parent.gameObject;
        StartBG = SuiteSongCount.transform.parent.gameObject;
    }

    /// <summary>
    /// 在Game開始顯示的設定
    /// </summary>
    public void ShowInitialSet_Midi() {
        //暫停按鈕
        UI_Play.sprite = PlaySprite[0];
        UI_PlayBG.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);

        // Maps the pattern id to a background sprite: 0→3, 1→4, 2→2, 3→1. Any other id leaves the
        // previous sprite in place.
        switch(GameDate.MidiPatternId) {
            case 0:
                UI_PlayBG.sprite = PlayBGSprite[3];
                break;
            case 1:
                UI_PlayBG.sprite = PlayBGSprite[4];
                break;
            case 2:
                UI_PlayBG.sprite = PlayBGSprite[2];
                break;
            case 3:
                UI_PlayBG.sprite = PlayBGSprite[1];
                break;
        }

        //分數顯示
        ScoreSet(0);
        ScoreRate = 1f;
        ScoreRateNumber.gameObject.SetActive(false);
        // Clears the suite start callback so a handler from an earlier suite cannot run in this
        // song.
        Instance.SuiteStartEvent = null;

        //時間達成UI 預設為關閉
        TimeIconSet(false);

        //血量條UI
        LifeText.text = StageData.MaxLife.ToString();
        LifeText.transform.parent.gameObject.SetActive(true);

    }
    public void ShowInitialSet() {
        //暫停按鈕
        UI_Play.sprite = PlaySprite[0];
        UI_PlayBG.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
        // Difficulty is treated as 1-based and clamped to indices 0..4, so Difficulty 3 uses
        // sprite 2, 0 or below uses 0, and 7 uses 4.
        UI_PlayBG.sprite = PlayBGSprite[Mathf.Clamp(GameDate.Difficulty - 1, 0, 4)];
    }

    public void Show() {
        UI_Play.gameObject.SetActive(true);
        UI_PlayBG.gameObject.SetActive(true);
        UI_GameTopObj.gameObject.SetActive(true);
    }

    public void Close() {
        // Fades the panel out over 0.7 seconds rather than deactivating it; Show reactivates it.
        UI_GameTopObj.ColorOut(0.7f);
    }

    void Start() {

    }

    void Update() {

    }

    public void SongSet() {
        // An empty name keeps whatever title was shown before.
        if (GameDate.AudioName.Length != 0) {
            UI_SongName.text = GameDate.AudioName;
        }
    }

    public void OnPauseEvent() {
        if (PauseEvent != null) {
            PauseEvent();
        }
    }

    /// <summary>
    /// 遊戲暫停的時候點擊
    /// </summary>
    public void PlayResume() {
        // Resuming rotates the background back to zero over 0.3 seconds and restores the play
        // sprite; PlayPause switches to sprite 1.
        UI_PlayBG.GetComponent<Tool_iTweenSet>().RotateTo(new Vector3(0f, 0f, 0f), 0.3f);
        UI_Play.sprite = PlaySprite[0];
    }

    public void PlayPause() {
        UI_PlayBG.GetComponent<Tool_iTweenSet>().RotationSet();
        UI_Play.sprite = PlaySprite[1];
    }

    /// <summary>
    /// Follows the global time mode, while the overload below forces the icon on or off.
    /// </summary>
    public void TimeIconSet() {
        if (GameDate.TimeMode) {
            TimeSetIcon.SetActive(true);
        }
        else {
            TimeSetIcon.SetActive(false);
        }
    }

    public void TimeIconSet(bool On) {
        if (On) {
            TimeSetIcon.SetActive(true);
        } else {
            TimeSetIcon.SetActive(false);
        }
    }

    #region 時間條的函數

    public void TimePointReset() {
        UI_Point.transform.localPosition = new Vector3(UI_PointMinPos, UI_Point.transform.localPosition.y, UI_Point.transform.localPosition.z);
        UI_Point.SetActive(true);
    }

    public void TimePointStart(float NoteDelayTime = 0f) {
        TimePointReset();

        // Speed is the bar length divided by total play time. For example, a 120 second song with
        // no delay gives 1395 / 120 ≈ 11.6 units per second.
        UIPointMoveSpeed = (UI_PointMaxPos - UI_PointMinPos) / (GameDate.SongLength + NoteDelayTime);
    }

    public void TimePointUpdate(bool UseBPMRate = false) {
        float x;

        if (UseBPMRate) {
            // BPMRate scales the step so the marker keeps pace when playback speed changes.
            x = UI_Point.transform.localPosition.x + UIPointMoveSpeed * Time.deltaTime * StageData.BPMRate;
        }
        else {
            x = UI_Point.transform.localPosition.x + UIPointMoveSpeed * Time.deltaTime;
        }
        // Because the lower bound is x itself, this only caps the value, e.g. 790 becomes 780 and
        // the marker stops at the end.
        x = Mathf.Clamp(x, x, UI_PointMaxPos);

        UI_Point.transform.localPosition = new Vector3(
            x,
            UI_Point.transform.localPosition.y,
            UI_Point.transform.localPosition.z
            );
    }

    public void TimePointOut() {
        StartCoroutine(_TimePointOut());
    }

    /// <summary>
    /// Shrinks the marker to zero over 0.5 seconds, then hides it once the tween has had time to
    /// finish.
    /// </summary>
    IEnumerator _TimePointOut() {
        iTween.ScaleTo(UI_Point, new Vector3(0f, 0f, 0f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        UI_Point.SetActive(false);
    }
    #endregion

    #region 分數與血量的函數
    /// <summary>
    /// 不一定要在循環內，分數更新
    /// </summary>
    public void ScoreUpdate(int Mode) {
        ScoreNumber.gameObject.SetActive(true);
        // Mode 1 tweens to the suite total; any other mode tweens to the stage score, truncated to
        // an int, over 0.15 seconds.
        if (Mode == 1) {
            ScoreNumber.NumberTo(0.15f, SuiteModeData.Score);
        }
        else {
            ScoreNumber.NumberTo(0.15f, (int)StageData.Score);
        }
    }

    /// <summary>
    /// 可在循環中或外使用的分數設定
    /// </summary>
    public void ScoreSet(int score) {
        ScoreNumber.gameObject.SetActive(true);
        ScoreNumber.SetNumber(score);
    }

    /// <summary>
    /// 設定分數倍率
    /// </summary>
    public void ScoreRateSet() {
        // A rate above 1 is shown as "x" plus the value, e.g. 1.5 shows "x1.5". On first
        // appearance it scales in from zero, and later changes pulse through ScaleSet. A rate of 1
        // or below hides the label.
        if (SuiteModeData.ScoreRate != ScoreRate) {
            ScoreRate = SuiteModeData.ScoreRate;
            if (SuiteModeData.ScoreRate > 1f) {
                if (!ScoreRateNumber.gameObject.activeSelf) {
                    ScoreRateNumber.gameObject.SetActive(true);
                    iTween.ScaleFrom(ScoreRateNumber.gameObject, new Vector3(0f, 0f, 0f), 0.3f);
                }
                else {
                    ScoreRateiTween.ScaleSet();
                }

                ScoreRateNumber.SetNumber("x" + SuiteModeData.ScoreRate);
            }
            else {
                ScoreRateNumber.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 歌曲開始遊戲時血量的設定
    /// </summary>
    public void LifeReset() {
        LifeText.text = StageData.MaxLife.ToString();
    }

    /// <summary>
    /// 在循環裡更新血量
    /// </summary>
    public void LifeUpdate() {
        // Rounding up means fractional life such as 0.2 still shows as 1, so the display reads 0
        // only when life is actually zero or below.
        LifeText.text = Mathf.CeilToInt(StageData.Life).ToString();
    }
    #endregion


    /// <summary>
    /// 組曲的開啟和關閉
    /// </summary>
    public void SuiteInitSet(bool On) {
        //開啟
        if (On) {
            // Turning the suite on resets score, multiplier and life display just as
            // ShowInitialSet_Midi does; turning it off hides them all and drops the start
            // callback.
            ScoreRate = 1f;
            ScoreSet(0);
            LifeText.text = StageData.MaxLife.ToString();
            LifeText.transform.parent.gameObject.SetActive(true);
            ScoreRateNumber.gameObject.SetActive(false);
        } else {
            ScoreRate = 1f;
            Instance.SuiteStartEvent = null;
            LifeText.transform.parent.gameObject.SetActive(false);
            ScoreRateNumber.gameObject.SetActive(false);
            ScoreNumber.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 在組曲模式下點擊開始下一首歌定要經過此函數
    /// </summary>
    public void OnSuiteStart() {
        // Clicks count only while the stage waits to start, so taps during play neither sound nor
        // trigger the next song.
        if (GameDate.StageStatu == GameDate.StageStatus.ReadyStart) {
            ComSEPlayer.Instance.Play_Click();
            if (SuiteStartEvent != null) {
                SuiteStartEvent();
            }
        }
    }

    /// <summary>
    /// 在影片下方(間奏)的時候所開啟的組曲UI
    /// </summary>
    public void SuiteStartSet() {
        // Writes the raw float, unlike LifeUpdate, which rounds up.
        LifeText.text = StageData.Life.ToString();
        SuiteSongName.text = GameDate.AudioName;
        SuiteSongCount.text = SuiteModeData.SongCount + "/" + SuiteModeData.SongMaxCount;

        //更改text的語言
        switch (GameDate.Language) {
            // English text is used for every language not listed below.
            default:
                SuiteStage.text = "Song No. " + SuiteModeData.SongCount;
                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                SuiteStage.text = "第 " + SuiteModeData.SongCount + " 首";
                break;
            case SystemLanguage.Japanese:
                SuiteStage.text = "第 " + SuiteModeData.SongCount + " 曲";
                break;
        }

        SuiteBG.SetActive(true);
        StartBG.SetActive(true);
    }

    public void SuiteUIClose() {
        StartCoroutine(_SuiteUIClose());
    }

    IEnumerator _SuiteUIClose() {
        // The suite banner collapses vertically while the start panel shrinks completely; both are
        // deactivated after the same 0.5 seconds.
        iTween.ScaleTo(SuiteBG, new Vector3(SuiteBG.transform.localScale.x, 0f, SuiteBG.transform.localScale.z), 0.5f);
        iTween.ScaleTo(StartBG, new Vector3(0f, 0f, 0f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        SuiteBG.SetActive(false);
        StartBG.SetActive(false);
    }


    /// <summary>
    /// 顯示挑戰項目
    /// </summary>
    public void ChallengeTargetShow() {
        // The coroutine runs on this component, so deactivating this GameObject stops it.
        StartCoroutine(UI_EventTarget.ChallengeTargetShow());
    }
}
