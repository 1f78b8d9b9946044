/*
 * Drives a song-time settings panel: it fades a CanvasGroup in and out, maps the playback time and
 * a user-chosen time onto a horizontal line of markers, and lets the user play, pause or seek a
 * preview. Playback goes through either the AudioBG AudioSource or, on iPhone with a non-basic
 * song, IOSAudioPlayerManager. ShowCheck picks which one by setting UseIOSPlayer, so it must run
 * before ShowUI and the play controls. UIInitial sets the slider range from GameDate.SongLength
 * before ShowUI opens the panel, and OnClose closes it and reports through OnCloseEvent.
 * ShowStatus gates Update and OnClose, with the wait state covering each fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SongTimeSet : MonoBehaviour
{

    //視窗狀態
    public enum Status
    {
        /// <summary>
        /// Off is the hidden state; wait is held while the fade coroutines run, so Update and
        /// OnClose ignore the panel until it reaches Show or Off.
        /// </summary>
        Show = 0,
        Off = 1,
        wait = 2, //等待中
    }
    //播放狀態
    public enum PlayStatus
    {
        /// <summary>
        /// Preview_Status mirrors the player: Play while it plays, Pause after a toggle or when the
        /// panel opens on an idle player, and Stop after FinishPlaying or IOSFinishPlaying; only
        /// Stop keeps Update from calling FinishPlaying again.
        /// </summary>
        Play = 0,
        Stop = 1,
        Pause = 2,
    }

    public AudioSource AudioBG;
    private AudioSource SEPlayer;

    public Status ShowStatus = Status.Off;

    public CanvasGroup SettingGroup;

    public Text SetTime;
    public Text SongTime;
    /// <summary>
    /// The chosen time in seconds, kept between MinTime and MaxTime by TimeSetting and seeded by
    /// UIInitial; ShowUI copies it back into the slider.
    /// </summary>
    public float SetTimeValue;
    /// <summary>
    /// Last playback position in seconds, read from whichever player is active; ResetPlay also uses
    /// it as the seek target.
    /// </summary>
    float NowTimeValue;

    /// <summary>
    /// Label prefixes for the two time texts, chosen from GameDate.Language in Start.
    /// </summary>
    private string NowTimeTitle;
    private string SetTimeTitle;

    //時間滑桿
    public RectTransform Point;         //移動線
    public RectTransform MaxPoint;      //結束點
    /// <summary>
    /// Start position of MaxPoint, restored when no end limit lies inside the song.
    /// </summary>
    private Vector3 MaxPointOrgPos;
    public RectTransform MinPoint;      //最低預覽起始點
    public RectTransform SetPoint;      //設定預覽起始點
    /// <summary>
    /// Overwritten in Start with twice MaxPoint's x, so the line runs from -LineLength/2 to
    /// +LineLength/2 around the local origin, and MaxPoint starts at its right end.
    /// </summary>
    public float LineLength = 490;       //線長度
    /// <summary>
    /// Upper bound for SetTimeValue; UIInitial sets it to the song length and ShowUI to its
    /// argument.
    /// </summary>
    private float MaxTime = 90;         //結束時間最大值
    /// <summary>
    /// Lower bound for SetTimeValue, and the length a song must exceed for ShowCheck to allow the
    /// panel.
    /// </summary>
    private float MinTime = 90;         //結束時間最小值

    public Slider SetSlider;

    /// <summary>
    /// Called by OnClose with the results value OnClose was given.
    /// </summary>
    public delegate void CloseEvent(int results);
    public CloseEvent OnCloseEvent;

    //播放設定
    public AudioClip SE_Chick;

    public PlayStatus Preview_Status = PlayStatus.Stop;
    public Image PlayImage;
    /// <summary>
    /// Index 1 is shown while the preview plays and index 0 otherwise, throughout this class.
    /// </summary>
    public Sprite[] PlaySprite;

    /// <summary>
    /// Set by ShowCheck; when true, every time query and control goes to IOSAudioPlayerManager
    /// instead of AudioBG.
    /// </summary>
    private bool UseIOSPlayer = false;

    void Start()
    {
        // The AudioSource on this object plays only the click effect; the song plays on AudioBG.
        SEPlayer = GetComponent<AudioSource>();
        MaxPointOrgPos = MaxPoint.localPosition;
        // Example: MaxPoint at x 245 gives LineLength 490, so time 0 maps to -245 and the song end
        // maps to 245.
        LineLength = MaxPoint.localPosition.x * 2;
        SettingGroup.gameObject.SetActive(false);
        ShowStatus = Status.Off;


        //特別畫面設定           
        float Ratio = (float)Screen.width / (float)Screen.height;
        // Wider screens get a larger panel: 16:9 (about 1.78) scales by 1.15, 16:10 (1.6) by 1.1,
        // 3:2 (1.5) by 1.05, and 4:3 or narrower stays as is; the scale is multiplied onto the
        // parent's current scale.
        if (Ratio > 1.7f)
        {
            SettingGroup.transform.parent.localScale *= 1.15f;
        }
        else if (Ratio > 1.55f)
        {
            SettingGroup.transform.parent.localScale *= 1.1f;

        }
        else if (Ratio > 1.4f)
        {
            SettingGroup.transform.parent.localScale *= 1.05f;
        }

        // Languages without a case fall back to the English labels; Taiwanese shares the
        // Traditional Chinese ones.
        switch (GameDate.Language)
        {
            default:
                NowTimeTitle = "Now : ";
                SetTimeTitle = "Set Time : ";
                break;
            case SystemLanguage.Taiwanese:
            case SystemLanguage.ChineseTraditional:
                NowTimeTitle = "目前時間 : ";
                SetTimeTitle = "設定時間 : ";
                break;
            case SystemLanguage.ChineseSimplified:
                NowTimeTitle = "目前时间 : ";
                SetTimeTitle = "设定时间 : ";
                break;
            case SystemLanguage.Japanese:
                NowTimeTitle = "現在時刻 : ";
                SetTimeTitle = "設定時間 : ";
                break;
        }
    }
    private void Update()
    {
        // Runs only once the fade-in has finished; during wait or Off the markers and labels are
        // left alone.
        if (ShowStatus == Status.Show)
        {
            if (UseIOSPlayer)
            {
                if (IOSAudioPlayerManager._playing())
                {
                    // Maps the time onto the line: for a 180 s song at 45 s, (45/180 - 0.5) × 490
                    // = -122.5.
                    float point = ((IOSAudioPlayerManager._currentTime() / SetSlider.maxValue) - 0.5f) * LineLength;
                    Point.localPosition = new Vector3(point, Point.localPosition.y, Point.localPosition.z);

                    NowTimeValue = IOSAudioPlayerManager._currentTime();
                    // Minutes and seconds with two digits each, so 125 s shows as 02:05.
                    SongTime.text = NowTimeTitle + ((int)NowTimeValue / 60).ToString("00") + ":" + ((int)NowTimeValue % 60).ToString("00");
                }
            }
            else
            {
                if (AudioBG.isPlaying)
                {
                    float point = ((AudioBG.time / SetSlider.maxValue) - 0.5f) * LineLength;
                    Point.localPosition = new Vector3(point, Point.localPosition.y, Point.localPosition.z);

                    NowTimeValue = AudioBG.time;
                    SongTime.text = NowTimeTitle + ((int)NowTimeValue / 60).ToString("00") + ":" + ((int)NowTimeValue % 60).ToString("00");
                }

                //防止出事用
                if (AudioBG.time == AudioBG.clip.length)
                {
                    // Only the AudioBG branch detects the song end, and the check runs even while
                    // paused; because FinishPlaying sets Stop and rewinds to 0, it fires once per
                    // end.
                    if (Preview_Status != PlayStatus.Stop) FinishPlaying();
                }
            }


        }
    }

    /// <summary>
    /// Must run before ShowUI, which relies on the slider range set here. The slider spans 0 to
    /// GameDate.SongLength, and MaxTime starts at that length. A TimeSetValue below MinTime is
    /// taken to mean the full song; any other value is clamped to MinTime..length. Example with a
    /// 200 s song: 60 gives 200, 120 stays 120, and 250 gives 200.
    /// </summary>
    public void UIInitial(float TimeSetValue)
    {
        MaxPoint.localPosition = MaxPointOrgPos;
        MaxTime = GameDate.SongLength;
        SetSlider.maxValue = GameDate.SongLength;

        if (SetSlider.maxValue > MinTime)
        {
            if (TimeSetValue < MinTime)
            {
                SetTimeValue = SetSlider.maxValue;
            }
            else
            {
                SetTimeValue = Mathf.Clamp(TimeSetValue, MinTime, SetSlider.maxValue);
            }
        }
        else
        {
            // A song no longer than MinTime leaves nothing to choose, so the set time is its full
            // length.
            SetTimeValue = SetSlider.maxValue;
        }

        //時間軸        
        float point = 0f;
        // MinPoint marks the shortest allowed time; for a 180 s song it lands at (90/180 - 0.5) ×
        // LineLength = 0, the centre. It is not moved for songs at or under MinTime.
        if (SetSlider.maxValue > MinTime)
        {
            point = ((MinTime / SetSlider.maxValue) - 0.5f) * LineLength;
            MinPoint.localPosition = new Vector3(point, MinPoint.localPosition.y, MinPoint.localPosition.z);
        }
    }

    /// <summary>
    /// 將游標移動到目前時間
    /// </summary>
    private void PointMoveSet()
    {
        // Same mapping as Update, but only while the player runs, so a paused preview leaves the
        // marker where it was.
        if (UseIOSPlayer)
        {
            if (IOSAudioPlayerManager._playing())
            {
                float point = ((IOSAudioPlayerManager._currentTime() / SetSlider.maxValue) - 0.5f) * LineLength;
                Point.localPosition = new Vector3(point, Point.localPosition.y, Point.localPosition.z);
            }
        }
        else
        {
            if (AudioBG.isPlaying)
            {
                float point = ((AudioBG.time / SetSlider.maxValue) - 0.5f) * LineLength;
                Point.localPosition = new Vector3(point, Point.localPosition.y, Point.localPosition.z);
            }
        }

    }

    /// <summary>
    /// Opens the panel with MaxValue as the new upper limit for the set time. MaxPoint moves to
    /// that time if it lies before the song end, and otherwise goes back to the line's end.
    /// </summary>
    public void ShowUI(float MaxValue)
    {

        MaxTime = MaxValue;

        //時間軸        
        float point = 0f;
        if (SetSlider.maxValue > MaxTime)
        {
            point = ((MaxTime / SetSlider.maxValue) - 0.5f) * LineLength;
            MaxPoint.localPosition = new Vector3(point, MaxPoint.localPosition.y, MaxPoint.localPosition.z);
        }
        else
        {
            MaxPoint.localPosition = MaxPointOrgPos;
        }

        // Stops a pending CloseUI so it cannot deactivate the panel or set Off after this show.
        StopAllCoroutines();
        // The fade-in tween below feeds UIFade values from 0 to 1 over 0.4 s.
        SettingGroup.gameObject.SetActive(true);

        //播放動畫
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1, "easetype", iTween.EaseType.linear, "time", 0.40f, "onupdate", "UIFade"));

        // Re-clamps the stored time against the new MaxTime before copying it into the slider.
        TimeSetting(SetTimeValue);
        NowTimeSetting();

        SetSlider.value = this.SetTimeValue;

        //聲音設定
        PointMoveSet();

        // Syncs the play button and Preview_Status with whatever the player is doing when the
        // panel opens; an idle player is shown as Pause, not Stop.
        if (UseIOSPlayer)
        {
            if (IOSAudioPlayerManager._playing())
            {
                PlayImage.sprite = PlaySprite[1];
                Preview_Status = PlayStatus.Play;
            }
            else
            {
                PlayImage.sprite = PlaySprite[0];
                Preview_Status = PlayStatus.Pause;
            }
        }
        else
        {
            if (AudioBG.isPlaying)
            {
                PlayImage.sprite = PlaySprite[1];
                Preview_Status = PlayStatus.Play;
            }
            else
            {
                PlayImage.sprite = PlaySprite[0];
                Preview_Status = PlayStatus.Pause;
            }
        }


        StartCoroutine(Showing());
    }
    /// <summary>
    /// Holds wait for 0.5 s, a little longer than the 0.4 s fade, so Update and OnClose act only on
    /// a fully shown panel.
    /// </summary>
    IEnumerator Showing()
    {
        ShowStatus = Status.wait;
        yield return new WaitForSeconds(0.5f);
        ShowStatus = Status.Show;
    }



    /// <summary>
    /// 檢測是否可以顯示
    /// 回傳值是true代表可以顯示
    /// </summary>
    /// <returns>回傳值true代表可以顯示，回傳值false代表沒辦法顯示</returns>
    public bool ShowCheck()
    {
        // Also picks the player: basic songs and non-iPhone platforms use AudioBG, and an iPhone
        // with a non-basic song uses IOSAudioPlayerManager. A song of MinTime seconds or shorter
        // returns false and leaves UseIOSPlayer unchanged.
        bool UseSetting = false;
        if (GameDate.UseBasicSong)
        {
            if (AudioBG.clip.length > MinTime)
            {
                UseSetting = true;
                UseIOSPlayer = false;
            }
        }
        else
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    if (IOSAudioPlayerManager._duration() > MinTime)
                    {
                        UseSetting = true;
                        UseIOSPlayer = true;
                    }
                    break;

                default:
                    if (AudioBG.clip.length > MinTime)
                    {
                        UseSetting = true;
                        UseIOSPlayer = false;
                    }
                    break;
            }
        }

        return UseSetting;
    }

    /// <summary>
    /// Reads the slider, clamps its value to MinTime..MaxTime and refreshes both labels; with
    /// MaxTime 150, a slider at 30 shows 01:30 and one at 170 shows 02:30. The slider itself is not
    /// moved back.
    /// </summary>
    public void TimeSetting()
    {
        SetTimeValue = Mathf.Clamp(SetSlider.value, MinTime, MaxTime);
        SetTime.text = SetTimeTitle + ((int)SetTimeValue / 60).ToString("00") + ":" + ((int)SetTimeValue % 60).ToString("00");

        //更新IOS播放器時間
        if (UseIOSPlayer)
        {
            NowTimeValue = IOSAudioPlayerManager._currentTime();
        }
        else
        {
            NowTimeValue = AudioBG.time;
        }
        SongTime.text = NowTimeTitle + ((int)NowTimeValue / 60).ToString("00") + ":" + ((int)NowTimeValue % 60).ToString("00");
    }
    /// <summary>
    /// Overload used by ShowUI: it clamps a given value instead of the slider's and updates only
    /// the set-time label.
    /// </summary>
    void TimeSetting(float TimeValue)
    {
        SetTimeValue = Mathf.Clamp(TimeValue, MinTime, MaxTime);
        SetTime.text = SetTimeTitle + ((int)SetTimeValue / 60).ToString("00") + ":" + ((int)SetTimeValue % 60).ToString("00");
    }
    void NowTimeSetting()
    {

        //更新IOS播放器時間
        if (UseIOSPlayer)
        {
            NowTimeValue = IOSAudioPlayerManager._currentTime();
        }
        else
        {
            NowTimeValue = AudioBG.time;
        }

        SongTime.text = NowTimeTitle + ((int)NowTimeValue / 60).ToString("00") + ":" + ((int)NowTimeValue % 60).ToString("00");
    }


    /// <summary>
    /// Acts only while fully shown; switching to wait first makes repeated calls during the fade do
    /// nothing. OnCloseEvent fires at once, before the fade-out finishes.
    /// </summary>
    public void OnClose(int results)
    {
        if (ShowStatus == Status.Show)
        {
            ShowStatus = Status.wait;
            StartCoroutine(CloseUI());

            if (OnCloseEvent != null) OnCloseEvent(results);
        }
    }
    /// <summary>
    /// Fades from the current alpha so a partly faded panel does not jump, then deactivates after
    /// 0.5 s, once the 0.4 s fade is done.
    /// </summary>
    IEnumerator CloseUI()
    {
        iTween.ValueTo(this.gameObject, iTween.Hash("from", SettingGroup.alpha, "to", 0, "easetype", iTween.EaseType.linear, "time", 0.40f, "onupdate", "UIFade"));
        yield return new WaitForSeconds(0.5f);
        SettingGroup.gameObject.SetActive(false);
        ShowStatus = Status.Off;
    }
    /// <summary>
    /// Target of the iTween onupdate callbacks in ShowUI and CloseUI, which find it by name.
    /// </summary>
    void UIFade(float Value)
    {
        SettingGroup.alpha = Value;
    }


    /// <summary>
    /// 將播放進度重設到調整進度
    /// </summary>
    public void ResetPlay()
    {

        //播放按鈕
        SEPlayOneShot(SE_Chick);

        // Seeks to the slider value clamped to the song length; if that equals the length, meaning
        // the slider is at the end, playback restarts from 0 instead. Example: a slider at 240 on
        // a 200 s song clamps to 200 and plays from 0. The player is started if it is not playing,
        // and the status becomes Play either way.
        if (UseIOSPlayer)
        {
            NowTimeValue = Mathf.Clamp(SetSlider.value, 0, IOSAudioPlayerManager._duration());
            if (NowTimeValue == IOSAudioPlayerManager._duration())
            {
                NowTimeValue = 0;
                IOSAudioPlayerManager._SetCurrentTime(0);
            }
            else
            {
                IOSAudioPlayerManager._SetCurrentTime(NowTimeValue);
            }
            if (IOSAudioPlayerManager._playing() == false) IOSAudioPlayerManager._Play();
        }
        else
        {
            NowTimeValue = Mathf.Clamp(SetSlider.value, 0, AudioBG.clip.length);
            if (NowTimeValue == AudioBG.clip.length)
            {
                NowTimeValue = 0;
                AudioBG.time = NowTimeValue;
            }
            else
            {
                AudioBG.time = NowTimeValue;
            }


            if (AudioBG.isPlaying == false) AudioBG.Play();

        }


        Preview_Status = PlayStatus.Play;
        PlayImage.sprite = PlaySprite[1];

    }
    /// <summary>
    /// 音樂播放器
    /// </summary>
    public void PreviewPlay()
    {
        //播放按鈕
        SEPlayOneShot(SE_Chick);

        // Toggles between play and pause on the active player and swaps the button sprite and
        // Preview_Status to match; pausing keeps the position.
        if (UseIOSPlayer)
        {
            if (IOSAudioPlayerManager._playing())
            {
                PlayImage.sprite = PlaySprite[0];
                IOSAudioPlayerManager._Pause();
                Preview_Status = PlayStatus.Pause;
            }
            else
            {
                PlayImage.sprite = PlaySprite[1];
                IOSAudioPlayerManager._Play();
                Preview_Status = PlayStatus.Play;
            }
        }
        else
        {
            if (AudioBG.isPlaying)
            {
                PlayImage.sprite = PlaySprite[0];
                AudioBG.Pause();
                Preview_Status = PlayStatus.Pause;
            }
            else
            {
                PlayImage.sprite = PlaySprite[1];
                AudioBG.Play();
                Preview_Status = PlayStatus.Play;
            }
        }
    }

    /// <summary>
    /// 音樂播放
    /// </summary>
    /// <param name="PlayerID">音樂播放器ID</param>
    private void IOSFinishPlaying(string PlayerID)
    {
        // Reacts only to the id "-1": it marks the preview stopped and places the marker at the
        // iOS player's reported time without seeking.
        if (PlayerID == "-1")
        {
            Preview_Status = PlayStatus.Stop;

            PlayImage.sprite = PlaySprite[0];

            float point = ((IOSAudioPlayerManager._currentTime() / SetSlider.maxValue) - 0.5f) * LineLength;
            Point.localPosition = new Vector3(point, Point.localPosition.y, Point.localPosition.z);
        }
    }
    /// <summary>
    /// Rewinds AudioBG to 0 and puts the marker at the line's left end, (0 - 0.5) × LineLength,
    /// which is -245 for a 490 line.
    /// </summary>
    private void FinishPlaying()
    {
        Debug.Log("FinishPlaying");
        Preview_Status = PlayStatus.Stop;

        PlayImage.sprite = PlaySprite[0];

        AudioBG.time = 0;
        float point = ((AudioBG.time / SetSlider.maxValue) - 0.5f) * LineLength;
        Point.localPosition = new Vector3(point, Point.localPosition.y, Point.localPosition.z);
    }

    /// <summary>
    /// Reuses the component's AudioSource by swapping its clip, so a second click restarts the
    /// effect rather than overlapping it.
    /// </summary>
    void SEPlayOneShot(AudioClip SEClip)
    {
        SEPlayer.clip = SEClip;
        SEPlayer.Play();
    }
}
