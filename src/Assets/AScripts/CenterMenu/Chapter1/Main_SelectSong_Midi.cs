//Main UI和控制

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;


/// <summary>
/// Runs a song selection screen: a paged list of song slots, an info panel for the picked song with
/// lock state, difficulty, score and rank, and a preview that replays the song's MIDI notes through
/// the shared SEPlayerSystem after about two idle seconds. MyProcess gates input, so most buttons
/// act only in SelectSong, and coroutines move it through Buywait, Buy and wait. SongInfoStatus
/// tracks the panel's open and close tweens. The selection is held as NowObjId, a slot index into
/// MidiSongObjs, and NowSongId, a library index, both -1 when nothing is picked. Awake prepares
/// song data, message box handlers and text, Start builds the list, and UIIn then enables input.
/// </summary>
public class Main_SelectSong_Midi : MonoBehaviour
{
    /// <summary>
    /// Steps of the screen flow; Update plays the preview only in Buy, Buywait and SelectSong, and
    /// most button handlers return unless the state is SelectSong.
    /// </summary>
    public enum Process
    {
        Ready = 0,      //準備中
        SelectSong,     //歌曲選擇中
        Buywait,        //購買中待機
        Buy,            //購買選單
        isLoading,      //讀取中
        wait,           //切場景中
        MessageBox      //MessageBox 判定選項
    }
    //UI狀態記錄
    public enum InfoStatus
    {
        /// <summary>
        /// The switches in SwitchSong, SwitchPages and Btn_Back treat Show and Showing alike, and
        /// Close and Closeing alike.
        /// </summary>
        Close = 0,      //資訊窗口關閉
        Closeing = 1,   //資訊窗口正在關閉
        Show = 2,       //資訊窗口顯示
        Option = 3,     //資訊窗口顯示且變更歌曲途程中
        Showing = 4     //資訊窗口正在顯示
    }

    /// <summary>
    /// Starts at Ready so clicks are ignored until UIIn finishes its entrance and sets SelectSong.
    /// </summary>
    public Process MyProcess = Process.Ready;
    private Camera MainCamera;
    public GameObject UI_SelectSongTitle;
    public Transform BGTopFrame;    //線框
    public Text UI_Gem;             //Gem
    public Text UI_Crystal;         //Crystal
    public UIButton UI_Back;        //返回
    public MessageBox_Song messageBox_Store;    //商店連結
    public InfoStatus SongInfoStatus = InfoStatus.Close;  //記錄歌曲資訊UI狀態
    /// <summary>
    /// Filled by InputTrack from the selected song; BGMidiId, GameMidiId and SpeedRateId are read
    /// cursors into these three lists.
    /// </summary>
    private List<MidiNoteData> BGMidiDatas = new List<MidiNoteData>();
    private List<MidiNoteData> GameMidiDatas = new List<MidiNoteData>();
    private List<MidiNoteData> BPMRateDatas = new List<MidiNoteData>();
    /// <summary>
    /// True while the preview is running; song or page changes clear it and zero PlayMidiSongTimer,
    /// which restarts the two-second wait in Update.
    /// </summary>
    private bool isPlayMidiSong = false;        //開始Midi樂譜演示
    /// <summary>
    /// Seconds spent idle with the panel shown; above 2 it triggers InputTrack.
    /// </summary>
    private float PlayMidiSongTimer = 0f;       //計時器
    private int BGMidiId;
    private int GameMidiId;
    private int SpeedRateId;
    /// <summary>
    /// Preview clock in song time, advanced by frame time multiplied by SpeedRate.
    /// </summary>
    private float SongTimer;

    /// <summary>
    /// Tween target for the info panel: MoveTo y 0 shows it, -1000 shows the options area, 1000
    /// hides it.
    /// </summary>
    public Tool_iTween MainKey; //KSBtn

    //KSBtn
    public Image StartBtn;
    public GameObject StartFX;
    public GameObject UnlockText;
    public Text SongInfo_Score;             //歌曲分數
    public Image SongInfo_Rank;             //歌曲Rank
    /// <summary>
    /// Indexed by a song's rank for the current pattern; ScoreUpdate sets it for ranks 0 to 6, and
    /// ranks of 7 or more show the New icon instead.
    /// </summary>
    public Sprite[] RankSprite;             //Rank圖片
    public GameObject SongInfo_LockIcon;    //鎖定圖示
    public GameObject SongInfo_NewIcon;     //New圖示
    public Image DiffImage;             //Easy/Hard
    /// <summary>
    /// Indexed by GameDate.MidiPatternId, as is DiffBgSprite.
    /// </summary>
    public Sprite[] DiffSprite;         //Easy+2(starts)/Hard+3(starts)/T.A+4(starts)/Bonus
    public Image DiffBgImage;           //Easy/Hard底色
    public Sprite[] DiffBgSprite;       //Easy+2(starts)/Hard+3(starts)/T.A+4(starts)/Bonus底色

    //Star
    public DiffStarSet DiffStar;        //Starts
    public Text DiffStarText;           //Diff starsNumber

    //LifeDiff
    public Text LifeDiffTitleText;
    public Text LifeDiffText;           //Lv.
    public Text ScoreRate;

    public Text SpeedTitleText;         //Speed:
    public Text SpeedText;              //Speed Lv.

    //其他遊戲設定
    private float SpeedRate = 1f;
    /// <summary>
    /// Library index of the selected song, derived from the slot's SongID and therefore dependent
    /// on the current page.
    /// </summary>
    private int NowSongId = -1;     //目前選中之歌曲ID
    /// <summary>
    /// Slot index into MidiSongObjs, -1 when nothing is selected; most UI refreshes index
    /// MidiSongObjs with it.
    /// </summary>
    private int NowObjId = -1;      //目前選中之歌曲Obj ID

    //SoundPlayer0
    public AudioClip SE_Click;      //Click
    public AudioClip SE_Slip;       //IN/Out
    public AudioClip SE_Cancel;     //確認／取消
    public AudioClip SE_GetItem;    //OK
    public AudioClip SE_Error;      //Error
    public AudioClip SE_InGame;     //開始遊戲

    //SoundPlayer1
    private AudioSource MainBG;
    private AudioSource SEPlayer;

    //歌曲欄位(在OnValidate中調整位置)
    public Vector2 ObjSize = new Vector2(0f, 80f);
    /// <summary>
    /// Slot i is placed at this position minus i times ObjSize.y, so with the defaults slot 3 sits
    /// at y = 400 - 3 * 80 = 160.
    /// </summary>
    public Vector3 SongObjStartPos = new Vector3(0f, 400f, 0f);

    //歌曲清單
    private Transform SongLib;                      //所有歌曲recttransform
    /// <summary>
    /// Slots reused on every page; PagesInfoUpdate assigns each slot its song for the current page
    /// at ten songs per page.
    /// </summary>
    public MidiSongObj[] MidiSongObjs;              //所有歌曲obj
    public Text PageText;                           //切頁Btn上Page
    public RectTransform KeyOptimizationTop;        //文字層級處理用

    //Gem儲存
    private bool isSaveToCloud = false;

    //廣告功能設定
    public GameObject AdsActiveBtn;                 //廣告按鈕
    public GameObject AdsStartFX;                   //廣告特效
    /// <summary>
    /// One object per note style; NoteStylesSet activates only the one at GameDate.NoteStyle.
    /// </summary>
    public GameObject[] NoteStyles;                 //音符樣式物件
    private bool AdsActive = false;

    #region 分頁相關

    /// <summary>
    /// Library size for the current chapter, read in SongListInitial.
    /// </summary>
    private int TotalSongCount = 1;     //歌曲總數
    private int MaxPage = 10;           //共有幾頁
    /// <summary>
    /// One-based page number, wrapped into 1..MaxPage by SwitchPages.
    /// </summary>
    private int NowPage = 1;            //目前在第幾頁

    #endregion

    #region 演示Midi相關

    //開始遊戲或購買歌曲
    public void Btn_Play(UIButton btn)
    {
        // Acts only when the screen is idle and the info panel has finished opening.
        if ((MyProcess == Process.SelectSong) && (SongInfoStatus == InfoStatus.Show))
        {
            //未解鎖時進入購買
            if(MidiSongObjs[NowObjId].Lockstatus == 0)
            {
                // A Lockstatus of 0 means the song is locked, so the button opens the purchase box
                // instead of starting play.
                StartCoroutine(ToBuy());
                SEPlayer.PlayOneShot(SE_Click);
                btn.UIClick2(0.1f, 1.2f); //做著玩玩的
            }else{
                // Chapter 1 reads MidiSongDates, every other chapter MidiSongDates2.
                if (GameDate.chapter == 1)
                {
                    // A pattern with no notes for the chosen difficulty cannot start; only the
                    // error sound plays.
                    if (MidiSongLib.MidiSongDates[NowSongId].GameMidiDatas[GameDate.MidiPatternId].Count > 0)
                    {
                        // Shows the start effect, then GoGame switches to the wait state and
                        // leaves the scene.
                        StartFX.SetActive(true);
                        StartCoroutine(GoGame());
                    }
                    else
                    {
                        //防呆判定
                        SEPlayer.PlayOneShot(SE_Error);
                    }
                }
                else
                {
                    if (MidiSongLib.MidiSongDates2[NowSongId].GameMidiDatas[GameDate.MidiPatternId].Count > 0)
                    {
                        StartFX.SetActive(true);
                        StartCoroutine(GoGame());
                    }
                    else
                    {
                        //防呆判定
                        SEPlayer.PlayOneShot(SE_Error);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the panel for NowObjId, so callers must have a valid selection first.
    /// </summary>
    private void UI_SongInfoUpdate()//歌曲資訊刷新
    {
        //鎖定判定
        if (MidiSongObjs[NowObjId].Lockstatus == 0)
        {
            StartBtn.enabled = false;
            UnlockText.SetActive(true);

            //依連線狀態顯示或隱藏廣告按鈕
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // The ad button appears only for a locked song and only while some network is
                // reachable; ShowAds also checks AdsActive.
                AdsActive = false;
                AdsActiveBtn.SetActive(AdsActive);
            }
            else
            {
                AdsActive = true;
                AdsActiveBtn.SetActive(AdsActive);
            }
        }
        else 
        {
            StartBtn.enabled = true;
            UnlockText.SetActive(false);

            //隱藏廣告按鈕
            AdsActive = false;
            AdsActiveBtn.SetActive(AdsActive);
        }

        // Refreshes difficulty, score and rank, then the life difficulty labels.
        ScoreUpdate();

        UI_LifeDiffUpdate();
    }
    /// <summary>
    /// Shows difficulty, stars, score and rank for NowObjId under GameDate.MidiPatternId; the same
    /// pattern id indexes DiffSprite, DiffBgSprite, StarValue, rank and Score.
    /// </summary>
    private void ScoreUpdate()//分數與Rank刷新
    {
        DiffImage.sprite = DiffSprite[GameDate.MidiPatternId];
        DiffBgImage.sprite = DiffBgSprite[GameDate.MidiPatternId];

        DiffStarText.text = MidiSongObjs[NowObjId].StarValue[GameDate.MidiPatternId].ToString();

        // Unlocked song branch.
        if (MidiSongObjs[NowObjId].Lockstatus != 0) //判斷鎖定
        {
            // Ranks 0 to 6 pick a sprite; any other value leaves the previous sprite in place.
            switch (MidiSongObjs[NowObjId].rank[GameDate.MidiPatternId])
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    SongInfo_Rank.sprite = RankSprite[MidiSongObjs[NowObjId].rank[GameDate.MidiPatternId]];
                    break;
                default:
                    break;
            }

            // A rank of 7 or more marks a song not yet cleared, shown with the New icon and no
            // rank.
            if (MidiSongObjs[NowObjId].rank[GameDate.MidiPatternId] >= 7)//判定是否為新曲
            {
                SongInfo_LockIcon.SetActive(false);
                SongInfo_NewIcon.SetActive(true);
                SongInfo_Rank.gameObject.SetActive(false);
            }
            else//未完成曲目
            {
                SongInfo_LockIcon.SetActive(false);
                SongInfo_NewIcon.SetActive(false);
                SongInfo_Rank.gameObject.SetActive(true);
            }

            //完成曲目
            if (MidiSongObjs[NowObjId].Score[GameDate.MidiPatternId] > 0)
            {
                // The "00000" format pads to five digits, so a score of 1234 shows as 01234.
                SongInfo_Score.text = MidiSongObjs[NowObjId].Score[GameDate.MidiPatternId].ToString("00000");
            }
            else
            {
                SongInfo_Score.text = string.Empty;//沒數值
            }
        }
        else//鎖定中
        {
            // Locked song branch: the lock icon shows, and a rank and score appear only if a score
            // above 0 is stored.
            SongInfo_LockIcon.SetActive(true);
            SongInfo_NewIcon.SetActive(false);
            SongInfo_Rank.gameObject.SetActive(false);
            SongInfo_Score.text = string.Empty;

            if (MidiSongObjs[NowObjId].Score[GameDate.MidiPatternId] > 0)//完成曲目
            {
                SongInfo_Score.text = MidiSongObjs[NowObjId].Score[GameDate.MidiPatternId].ToString("00000");
                SongInfo_Rank.sprite = RankSprite[MidiSongObjs[NowObjId].rank[GameDate.MidiPatternId]];
                SongInfo_Rank.gameObject.SetActive(true);
            }
            else
            {
                SongInfo_Score.text = string.Empty;//沒數值
            }
        }
    }

    /// <summary>
    /// 點擊難度切換
    /// </summary>
    public void Btn_Diff()
    {
        // Cycles difficulty in the order 0, 1, 3, 2 and back to 0; starting from 1, one click
        // gives 3, the next 2, the next 0.
        if ((MyProcess == Process.SelectSong) && (SongInfoStatus == InfoStatus.Show))
        {
            SEPlayer.PlayOneShot(SE_Click);
            switch (GameDate.MidiPatternId)
            {
                case 0:
                    GameDate.MidiPatternId = 1;
                    break;
                case 1:
                    GameDate.MidiPatternId = 3;
                    break;
                case 2:
                    GameDate.MidiPatternId = 0;
                    break;
                case 3:
                    GameDate.MidiPatternId = 2;
                    break;
            }
            // Only the score area is refreshed, because lock state and life difficulty do not
            // depend on the pattern.
            ScoreUpdate();
        }
    }

    /// <summary>
    /// Life
    /// </summary>
    /// <param name="btn"></param>
    public void Btn_LifeDiffSet(UIButton btn)
    {
        // Changes the shared life difficulty, kept in the range 1 to 5 with wraparound.
        if (MyProcess == Process.SelectSong)
        {
            SEPlayer.PlayOneShot(SE_Click);
            btn.UIClick2(0.1f, 1.2f); //做著玩玩的

            // A button Index of 1 or more steps up; any lower Index steps down.
            if (btn.Index >= 1)
            {
                GameDate.MidiLifeDifficulty++;
            }
            else
            {
                GameDate.MidiLifeDifficulty--;
            }

            // Wraps past the ends, so 5 plus one becomes 1 and 1 minus one becomes 5.
            if (GameDate.MidiLifeDifficulty > 5)
            {
                GameDate.MidiLifeDifficulty = 1;
            }
            else if (GameDate.MidiLifeDifficulty < 1)
            {
                GameDate.MidiLifeDifficulty = 5;
            }

            UI_LifeDiffUpdate();
        }
    }

    /// <summary>
    /// Maps life difficulty to its label and score bonus text; values outside 1 to 5 fall through
    /// to the level 1 text.
    /// </summary>
    private void UI_LifeDiffUpdate()
    {
        switch (GameDate.MidiLifeDifficulty)
        {
            default:
            case 1:
                LifeDiffText.text = "1";
                ScoreRate.text = "+0%";
                break;
            case 2:
                LifeDiffText.text = "2";
                ScoreRate.text = "+10%";
                break;
            case 3:
                LifeDiffText.text = "3";
                ScoreRate.text = "+20%";
                break;
            case 4:
                LifeDiffText.text = "4";
                ScoreRate.text = "+30%";
                break;
            case 5:
                LifeDiffText.text = "5";
                ScoreRate.text = "+50%";
                break;
        }
    }

    /// <summary>
    /// Speed
    /// </summary>
    /// <param name="btn"></param>
    public void Btn_SpeedSet(UIButton btn)
    {
        // Steps GameDate.AudioGame_SpeedLv up for Index of 1 or more and down otherwise, then
        // shows it.
        if (MyProcess == Process.SelectSong)
        {
            SEPlayer.PlayOneShot(SE_Click);
            btn.UIClick2(0.1f, 1.2f); //做著玩玩的

            if (btn.Index >= 1)
            {
                GameDate.AudioGame_SpeedLv++;
            }
            else
            {
                GameDate.AudioGame_SpeedLv--;
            }
            SpeedText.text = GameDate.AudioGame_SpeedLv.ToString();
            // Saved right away to PlayerPrefs under AudioGame_SpeedLv.
            PlayerPrefs.SetInt("AudioGame_SpeedLv", GameDate.AudioGame_SpeedLv);
        }
    }

    /// <summary>
    /// 開啟選項
    /// </summary>
    public void Btn_Option()
    {
        if (MyProcess == Process.SelectSong)
        {
            SEPlayer.PlayOneShot(SE_Click);
            // Slides the panel down by 1000 to show the options area; Btn_OptionOK slides it back
            // to 0.
            MainKey.MoveTo(new Vector3(0f, -1000f, 0f), 0.5f);
        }
    }
    /// <summary>
    /// 關閉選項
    /// </summary>
    public void Btn_OptionOK()
    {
        if (MyProcess == Process.SelectSong)
        {
            SEPlayer.PlayOneShot(SE_Click);
            MainKey.MoveTo(new Vector3(0f, 0f, 0f), 0.5f);
        }
    }

    //Midi演示初始化
    private void InputTrack()
    {
        // Starts the preview from the beginning: cursors and clock go to zero and the speed goes
        // back to 1.
        isPlayMidiSong = true;
        BGMidiId = 0;
        GameMidiId = 0;
        SpeedRateId = 0;
        SongTimer = 0;
        SpeedRate = 1f;
        // StageData.BPMRate mirrors SpeedRate each time it changes here or in AutoSpeedRate.
        StageData.BPMRate = SpeedRate;

        // Chapter 1 reads MidiSongDates, every other chapter MidiSongDates2.
        List<MidiSongDate> MidiSongDates = GameDate.chapter == 1 ? MidiSongLib.MidiSongDates : MidiSongLib.MidiSongDates2;
        // The preview always reads pattern 0 of each list, whatever difficulty is currently
        // selected.
        BGMidiDatas = MidiSongDates[NowSongId].BGMidiDatas[0];
        GameMidiDatas = MidiSongDates[NowSongId].GameMidiDatas[0];
        BPMRateDatas = MidiSongDates[NowSongId].BPMRateDatas[0];
    }

    /// <summary>
    /// Called from Update each frame while the preview runs.
    /// </summary>
    private void AutoPlayMidi()//Midi演示
    {
        // At a rate of 1.5 and a 0.02 s frame the clock advances by 0.03 s.
        SongTimer += Time.deltaTime * SpeedRate;
        AutoPlayGameMidi();
        AutoPlayBGMidi();
        AutoSpeedRate();
    }
    //演示GameMidi
    private void AutoPlayGameMidi()
    {
        // Recurses to fire every note that is due this frame: notes at 1.00, 1.01 and 1.02 with
        // the clock at 1.05 produce three calls in one frame.
        if ((GameMidiId < GameMidiDatas.Count) && (SongTimer >= GameMidiDatas[GameMidiId].time))
        {
            UnitySingletonG<SEPlayerSystem>.Instance.HitMidiSE(GameMidiDatas[GameMidiId]);
            GameMidiId++;
            AutoPlayGameMidi();
        }
    }
    //演示BGMidi
    private void AutoPlayBGMidi()
    {
        // Same catch-up recursion as AutoPlayGameMidi, for background notes sent to PlayMidiBG.
        if ((BGMidiId < BGMidiDatas.Count) && (SongTimer >= BGMidiDatas[BGMidiId].time))
        {
            UnitySingletonG<SEPlayerSystem>.Instance.PlayMidiBG(BGMidiDatas[BGMidiId]);
            BGMidiId++;
            AutoPlayBGMidi();
        }
    }
    //演示SpeedRate
    private void AutoSpeedRate()
    {
        // Handles at most one speed entry per frame; entries of Type 4 set the rate from
        // NoteValue, others only advance the cursor, and a null list is skipped.
        if ((BPMRateDatas != null) && (SpeedRateId < BPMRateDatas.Count) && (SongTimer >= BPMRateDatas[SpeedRateId].time))
        {
            if (BPMRateDatas[SpeedRateId].Type == 4)
            {
                SpeedRate = BPMRateDatas[SpeedRateId].NoteValue;
                StageData.BPMRate = SpeedRate;
            }
            SpeedRateId++;
        }
    }

    #endregion

    #region 歌曲清單相關

    /// <summary>
    /// 音效初始化
    /// </summary>
    private void SEPlayerInitial()
    {
        // Sound effects play on this object's AudioSource; the background music source comes from
        // GameDate.CreationMainBG.
        SEPlayer = GetComponent<AudioSource>();
        UnitySingletonG<SEPlayerSystem>.Instance.AudioClipSet(true);
        MainBG = GameDate.CreationMainBG();
    }

    ///<summary>
    /// 在Inspector編輯階段模擬效果
    /// </summary>
    private void SongListAutoInitial()
    {
        // Editor-time layout used by OnValidate; it places slots and numbers them like
        // SongListInitial but adds no click handlers.
        for (int i = 0; i < MidiSongObjs.Length; i++)
        {
            MidiSongObjs[i].OrgPos = SongObjStartPos - i * new Vector3(0, ObjSize.y, 0);
            MidiSongObjs[i].transform.parent.localPosition = MidiSongObjs[i].OrgPos;
            MidiSongObj midiSongObj = MidiSongObjs[i];

            midiSongObj.ObjID = i;
            midiSongObj.SongID = i;

            if (!Application.isPlaying)
            {
                // Outside play mode each slot's UIButton is cached here, and SongListInitial later
                // uses it to attach the click listener.
                midiSongObj.ObjButton = midiSongObj.GetComponent<UIButton>();
            }
        }
    }

    /// <summary>
    ///運行時初始化
    /// </summary>
    private void SongListInitial()
    {
        // Needs library data, which Awake loads when the count is below 1.
        TotalSongCount = MidiSongLib.GetLibCount(GameDate.chapter);
        // Ten songs per page with integer division: 25 songs give 1 + 24 / 10 = 3 pages, 10 give
        // 1, and 0 gives 1 + (-1) / 10 = 1.
        MaxPage = 1 + (TotalSongCount - 1) / 10;    //每十首一頁，計算頁數

        // Used by UIInitial for aspect-ratio layout; that runs later, from UIIn, after this is
        // set.
        SongLib = PageText.transform.parent.parent;

        for (int i = 0; i < MidiSongObjs.Length; i++)   //加入按鈕事件
        {
            MidiSongObj midiSongObj = MidiSongObjs[i];

            midiSongObj.OrgPos = SongObjStartPos - i * new Vector3(0, ObjSize.y, 0);    //設定子物件位置
            MidiSongObjs[i].transform.parent.localPosition = MidiSongObjs[i].OrgPos;

            midiSongObj.ObjID = i;
            midiSongObj.SongID = i;

            // The closure captures the slot object and passes its ObjID, the slot index, not a
            // library index.
            midiSongObj.ObjButton.MouseDownEvent.AddListener(new UnityEngine.Events.UnityAction(() =>
            {
                SwitchSong(midiSongObj.ObjID);
            }));
        }

        // Opens on the page holding GameDate.SongID: song 23 gives 1 + 23 / 10 = page 3, clamped
        // to 1..MaxPage.
        NowPage = Mathf.Clamp(1 + (GameDate.SongID / 10), 1, MaxPage);
        PagesInfoUpdate();
    }

    /// <summary>
    /// Handles a slot click: it either selects a new slot, closes the panel when the open slot is
    /// clicked again, or reopens it for the same slot.
    /// </summary>
    public void SwitchSong(int ObjId)//切換選中歌曲
    {
        if (MyProcess == Process.SelectSong)
        {
            // Another slot clicked: deselect the old one, select and arrange the new one, and
            // restart the preview countdown.
            if (NowObjId != ObjId)//點選的歌曲不同於目前選中
            {
                if (NowObjId >= 0)//已有歌曲被選中
                {
                    MidiSongObjs[NowObjId].isOn = false;//關閉目前選中的歌曲
                }

                MidiSongObjs[ObjId].isOn = true;//啟用點選的歌曲
                for (int i = 0; i < MidiSongObjs.Length; i++)
                {
                    MidiSongObjs[i].MoveToNewPos(ObjId);
                }

                NowObjId = ObjId;
                NowSongId = MidiSongObjs[ObjId].SongID;

                SEPlayer.PlayOneShot(SE_Slip);
                // Open or opening panels only refresh their content; closed or closing ones start
                // ShowSongInfo, which stops a running CloseSongInfo.
                switch (SongInfoStatus)
                {
                    case InfoStatus.Show:
                        isPlayMidiSong = false;
                        PlayMidiSongTimer = 0;
                        UI_SongInfoUpdate();
                        break;
                    case InfoStatus.Showing:
                        isPlayMidiSong = false;
                        PlayMidiSongTimer = 0;
                        UI_SongInfoUpdate();
                        break;
                    case InfoStatus.Close:
                        StartCoroutine("ShowSongInfo");
                        isPlayMidiSong = false;
                        PlayMidiSongTimer = 0;
                        break;
                    case InfoStatus.Closeing:
                        StartCoroutine("ShowSongInfo");
                        isPlayMidiSong = false;
                        PlayMidiSongTimer = 0;
                        break;
                }
            }
            else
            {
                // Same slot clicked: an open panel closes; a closed panel reopens for this slot.
                switch (SongInfoStatus)//點選的歌曲為目前選中
                {
                    case InfoStatus.Show:
                    case InfoStatus.Showing:
                        MidiSongObjs[ObjId].SwitchOn();
                        CloseSongList();
                        SEPlayer.PlayOneShot(SE_Slip);
                        break;
                    case InfoStatus.Close:
                    case InfoStatus.Closeing:
                        MidiSongObjs[ObjId].isOn = true;    //啟用點選
                        for (int i = 0; i < MidiSongObjs.Length; i++)
                        {
                            MidiSongObjs[i].MoveToNewPos(ObjId);
                        }

                        NowObjId = ObjId;
                        NowSongId = MidiSongObjs[ObjId].SongID;

                        SEPlayer.PlayOneShot(SE_Slip);
                        StartCoroutine("ShowSongInfo");
                        isPlayMidiSong = false;
                        PlayMidiSongTimer = 0;
                        break;
                }
            }
            // Any combo sound still playing is stopped on every handled click.
            UnitySingletonG<SEPlayerSystem>.Instance.ComboSEStop();
        }
    }

    /// <summary>
    /// 關閉歌曲資訊
    /// </summary>
    private void CloseSongList()
    {
        // Clears the selection, returns every slot to its unselected position and slides the panel
        // away.
        NowObjId = -1;
        NowSongId = -1;

        for (int i = 0; i < MidiSongObjs.Length; i++)
        {
            MidiSongObjs[i].MoveToNewPos(-1);
            MidiSongObjs[i].isOn = false;
        }

        isPlayMidiSong = false;
        PlayMidiSongTimer = 0;
        // Started by name so ShowSongInfo can stop it by name.
        StartCoroutine("CloseSongInfo");
    }

    /// <summary>
    /// 切換頁面
    /// </summary>
    /// <param name="btn"></param>
    public void SwitchPages(UIButton btn)
    {
        if (MyProcess == Process.SelectSong)
        {
            btn.UIClick(0.1f, 1.2f); //做著玩玩的
            SEPlayer.PlayOneShot(SE_Click);

            // Index 0 goes back a page, any other Index goes forward, wrapping between 1 and
            // MaxPage.
            if (btn.Index == 0)
            {
                NowPage--;
            }
            else
            {
                NowPage++;
            }

            if (NowPage > MaxPage)
            {
                NowPage = 1;
            }
            else if (NowPage < 1)
            {
                NowPage = MaxPage;
            }

            // Reassigns slots first, so the panel refresh below reads the song now in the selected
            // slot.
            PagesInfoUpdate();

            switch (SongInfoStatus)
            {
                case InfoStatus.Show:
                    isPlayMidiSong = false;
                    PlayMidiSongTimer = 0;
                    UI_SongInfoUpdate();
                    break;
                case InfoStatus.Showing:
                    isPlayMidiSong = false;
                    PlayMidiSongTimer = 0;
                    UI_SongInfoUpdate();
                    break;
                case InfoStatus.Close:
                case InfoStatus.Closeing:
                    isPlayMidiSong = false;
                    PlayMidiSongTimer = 0;
                    break;
            }
        }
    }

    /// <summary>
    /// Page
    /// </summary>
    private void PagesInfoUpdate()
    {
        PageText.text = NowPage + " / " + MaxPage;

        for (int i = 0; i < MidiSongObjs.Length; i++)
        {
            // Slot i on page p shows song i + (p - 1) * 10, so slot 4 on page 3 shows song 24;
            // slots past the library end are hidden.
            int SongId = i + ((NowPage - 1) * 10);

            if (SongId < TotalSongCount)
            {
                MidiSongObjs[i].SongID = SongId;
                MidiSongObjs[i].InfoReset();
            }
            else
            {
                MidiSongObjs[i].Hide();
            }
        }

        // The selected slot stays selected and takes its new song; if the new page hides that
        // slot, the panel closes.
        if (NowObjId >= 0)
        {
            if (!MidiSongObjs[NowObjId].isHide)
            {
                NowSongId = MidiSongObjs[NowObjId].SongID;
            }
            else
            {
                CloseSongList();   //選中歌曲被隱藏時關閉資訊
            }
        }
    }

    /// <summary>
    /// 文字層級調整
    /// </summary>
    private void Optimization()
    {
        // Moves these five labels under KeyOptimizationTop, changing their place in the UI
        // hierarchy and so the order they are drawn in.
        LifeDiffTitleText.rectTransform.SetParent(KeyOptimizationTop);
        LifeDiffText.rectTransform.SetParent(KeyOptimizationTop);
        ScoreRate.rectTransform.SetParent(KeyOptimizationTop);
        SpeedTitleText.rectTransform.SetParent(KeyOptimizationTop);
        SpeedText.rectTransform.SetParent(KeyOptimizationTop);
    }

    /// <summary>
    /// Uploads only after a successful purchase set isSaveToCloud; GoGame and ToChapter call it
    /// when leaving the scene.
    /// </summary>
    private void AutoSaveToCloud()//上傳雲端存檔
    {
        if (isSaveToCloud)
        {
            CloudDataSystem.UploadCloudData_Synchronize();
        }
    }

    #endregion

    #region 系統流程

    /// <summary>
    /// Runs before Start, so song data, message box handlers, the unlock text and the note style
    /// are ready before the list is built.
    /// </summary>
    private void Awake()
    {
        //歌曲資料判定
        if (MidiSongLib.GetLibCount(GameDate.chapter) < 1)
        {
            MidiSongLib.DataInitialize();
        }

        // The camera is expected on this same object; UIInitial changes its orthographic size.
        MainCamera = GetComponent<Camera>();
        iTween.CameraFadeAdd();

        // The No result is routed to the same handler as Cancel.
        messageBox_Store.MessageResultOK += MessageResultOK;
        messageBox_Store.MessageResultCancel += MessageResultCancel;
        messageBox_Store.MessageResultNo += MessageResultCancel;
        LanguageSet();

        //音符樣式設定
        NoteStylesSet();

    }
    private void Start()
    {
        // Clears the ad-play flag so that only AdsManagerCallBackEvent can set it for the next
        // game.
        GameDate.isAdsMode = false;

        SEPlayerInitial();
        GameDate.StageReset();

        GameDate.NowScene = GameDate.SceneType.ScelectSong;
        SongListInitial();
        PagesInfoUpdate();
        Optimization();
        StartCoroutine(UIIn()); //出現
    }

    /// <summary>
    /// UI進場
    /// </summary>
    /// <returns></returns>
    IEnumerator UIIn()
    {
        // Layout runs before the loading page closes; input opens only after 0.6 s plus 0.5 s.
        UIInitial();
        UILoadPage.Instance.CloseLoadPage(1);
        yield return new WaitForSeconds(0.6f);
        if (!MainBG.isPlaying)
        {
            MainBG.Play();
        }
        yield return new WaitForSeconds(0.5f);
        MyProcess = Process.SelectSong;
    }

    /// <summary>
    /// UI初始化
    /// </summary>
    private void UIInitial()
    {
        // Aspect ratio as width over height, 1.7778 for 16:9.
        float RSize = (float)Screen.width / (float)Screen.height;

        if (RSize < 1.7777778f)//寬高比小於16:9時調整相機
        {
            // Keeps the view width fixed: at 16:9 the size is 50, and at 4:3 (1.333) it grows to
            // about 66.7.
            MainCamera.orthographicSize = 88.888885f / RSize;
            Tool_UIConvert.PosConvert_Below(UI_Back.gameObject, 50f, MainCamera.orthographicSize);
        }

        // Aspect bands from widest to narrowest; narrower screens move the frame up and scale the
        // song list up.
        if (RSize > 1.7f)//約16：9
        {
            PageText.transform.parent.localPosition = new Vector3(0, -445f, 0);
        }
        else if (RSize > 1.55f)//約16：10
        {
            BGTopFrame.localPosition = new Vector3(0, 500f, 0);
            SongLib.localPosition = new Vector3(-583f, 0f, 0f);
            SongLib.localScale = new Vector3(1.05f, 1.05f, 1.05f);
        }
        else if (RSize > 1.4f) //約3：2
        {
            BGTopFrame.localPosition = new Vector3(0, 550f, 0);
            SongLib.localPosition = new Vector3(-563f, 0f, 0f);
            SongLib.localScale = new Vector3(1.12f, 1.12f, 1.12f);
        }
        else //比3：2更窄
        {
            BGTopFrame.localPosition = new Vector3(0, 610f, 0);
            SongLib.localPosition = new Vector3(-525f, 0f, 0f);
            SongLib.localScale = new Vector3(1.25f, 1.25f, 1.25f);
        }

        Tool_UIConvert.PosConvert_Left_limitRate(UI_SelectSongTitle, 100f, 16, 9, 2f);
        UpdatePlayerUI();
        SpeedText.text = GameDate.AudioGame_SpeedLv.ToString();
    }


    /// <summary>
    /// 語系文字設定
    /// </summary>
    private void LanguageSet()
    {
        //未載入時載入資料，並更新文字
        if (DialogDate.ProcessDates.Count == 0)
        {
            // Dialog text loads once, and only when nothing is loaded yet.
            DialogDate.LoadAllDates();
        }
        UnlockText.GetComponent<Text>().text = DialogDate.GetProcessDates(0, 53);
    }


    /// <summary>
    /// Preview logic: while it runs it advances every frame; otherwise a two-second countdown
    /// starts it, in SelectSong only when the panel is fully shown.
    /// </summary>
    private void Update()
    {
        switch (MyProcess)
        {
            case Process.Buy:
            // During purchase the countdown runs without checking the panel state.
            case Process.Buywait:
                if (isPlayMidiSong)
                {
                    AutoPlayMidi();
                }
                else
                {
                    PlayMidiSongTimer += Time.deltaTime;
                    // After two seconds, InputTrack sets isPlayMidiSong so the next frame starts
                    // playback.
                    if (PlayMidiSongTimer > 2f)
                    {
                        InputTrack();
                    }
                }
                break;
            case Process.SelectSong:
                if (isPlayMidiSong)
                {
                    AutoPlayMidi();
                    
                }
                else
                {
                    if (SongInfoStatus == InfoStatus.Show) //歌曲資訊顯示時才演示
                    {
                        PlayMidiSongTimer += Time.deltaTime;
                        if (PlayMidiSongTimer > 2f)
                        {
                            InputTrack();
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    #endregion

    #region 流程協程

    /// <summary>
    /// 顯示歌曲資訊
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowSongInfo()
    {
        // Cancels a close in progress, fades the background music to 0 over 0.5 s so the preview
        // can be heard, and marks the panel Show after the tween time.
        StopCoroutine("CloseSongInfo");
        SongInfoStatus = InfoStatus.Showing;
        iTween.Stop(MainBG.gameObject);
        iTween.AudioTo(MainBG.gameObject, 0f, 1f, 0.5f);
        MainKey.gameObject.SetActive(true);
        MainKey.MoveSet();
        UI_SongInfoUpdate();
        yield return new WaitForSeconds(0.5f);
        SongInfoStatus = InfoStatus.Show;
    }

    IEnumerator CloseSongInfo()
    {
        StopCoroutine("ShowSongInfo");
        SongInfoStatus = InfoStatus.Closeing;
        iTween.Stop(MainBG.gameObject);
        // Restores the background music to GameDate.MainBGVolume while the panel slides off.
        iTween.AudioTo(MainBG.gameObject, GameDate.MainBGVolume, 1f, 0.3f);
        MainKey.MoveTo(new Vector3(0f, 1000f, 0f), 0.5f);
        yield return new WaitForSeconds(0.5f);
        SongInfoStatus = InfoStatus.Close;
    }

    /// <summary>
    /// Opens the purchase box for the locked song; the first argument is the event id that
    /// MessageResultOK receives back.
    /// </summary>
    IEnumerator ToBuy()
    {
        MyProcess = Process.Buywait;
        string songname = MidiSongObjs[NowObjId].UI_SongName.text;
        string compose = MidiSongObjs[NowObjId].Compose;

        // UnlockType 1 charges Gem, 2 charges Crystal, and 3 shows a price text; any other type
        // opens no box.
        switch (MidiSongObjs[NowObjId].UnlockType)
        {
            case 3: messageBox_Store.ShowSongMessageBox(3, DialogDate.GetProcessDates(2, 5), (DialogDate.GetProcessDates(2, 6) + MidiSongObjs[NowObjId].UnlockValue), compose, "$ 0.99"); break;
            case 1: messageBox_Store.ShowSongMessageBox(1, DialogDate.GetProcessDates(2, 5), songname, compose, MessageBox_Song.PaymentType.Gem, MidiSongObjs[NowObjId].UnlockValue); break;
            case 2: messageBox_Store.ShowSongMessageBox(2, DialogDate.GetProcessDates(2, 5), songname, compose, MessageBox_Song.PaymentType.Crystal, MidiSongObjs[NowObjId].UnlockValue); break;
        }

        // Buywait holds for 0.5 s before Btn_Back can cancel in the Buy state.
        yield return new WaitForSeconds(0.5f);
        MyProcess = Process.Buy;
    }

    //購買後回到歌曲資訊
    IEnumerator BuyToSongInfo()
    {
        // Refreshes the panel so a newly unlocked song shows at once, then allows input again
        // after 0.5 s.
        MyProcess = Process.Buywait;
        UI_SongInfoUpdate();
        yield return new WaitForSeconds(0.5f);
        MyProcess = Process.SelectSong;
    }

    /// <summary>
    /// Moves to wait so no button responds, saves if needed, records the song for the game scene,
    /// then fades out and loads.
    /// </summary>
    IEnumerator GoGame()//開始遊戲
    {
        UnitySingletonG<SEPlayerSystem>.Instance.ComboSEStop();
        AutoSaveToCloud();
        MyProcess = Process.wait;

        // GameDate.SongID is a library index; SongListInitial reads it on return to pick the
        // starting page.
        GameDate.SongID = NowSongId;
        GameDate.AudioName = MidiSongObjs[NowObjId].UI_SongName.text;

        SEPlayer.PlayOneShot(SE_InGame);
        // Timing: 0.5 s for the start sound, 1.5 s of a 2 s camera fade, 0.5 s for the loading
        // page, then GameDate.ToGame.
        yield return new WaitForSeconds(0.5f);
        iTween.CameraFadeTo(1f, 2f);
        yield return new WaitForSeconds(1.5f);
        UILoadPage.Instance.ShowLoadPage(0.5f);
        yield return new WaitForSeconds(0.5f);

        GameDate.ToGame();
    }

    /// <summary>
    /// 回到章節選擇
    /// </summary>
    /// <returns></returns>
    IEnumerator ToChapter()
    {
        // Leaves for the chapter selection scene after a one-second music fade.
        UnitySingletonG<SEPlayerSystem>.Instance.ComboSEStop();
        AutoSaveToCloud();
        MyProcess = Process.wait;
        SEPlayer.PlayOneShot(SE_Click);
        UILoadPage.Instance.ShowLoadPage(1);
        iTween.AudioTo(MainBG.gameObject, 0f, 1f, 1f);
        yield return new WaitForSeconds(1f);
        // The volume is reset after the fade to 0 so the source does not stay silent afterward.
        MainBG.volume = GameDate.MainBGVolume;
        MainBG.Stop();
        SceneManager.LoadScene("SelectChapter");
    }

    /// <summary>
    /// 返回按鈕
    /// </summary>
    /// <param name="btn"></param>
    public void Btn_Back(UIButton btn)
    {
        // Back closes an open panel, leaves the scene when the panel is closed, and cancels an
        // open purchase box.
        switch (MyProcess)
        {

            case Process.SelectSong:
                switch (SongInfoStatus)
                {
                    case InfoStatus.Show:
                    case InfoStatus.Showing:
                        SEPlayer.PlayOneShot(SE_Click);
                        btn.UIClick(0.2f, 1.1f);
                        CloseSongList();
                        break;
                    case InfoStatus.Close:
                    case InfoStatus.Closeing:
                        SEPlayer.PlayOneShot(SE_Click);
                        btn.UIClick(0.2f, 1.1f);
                        StartCoroutine(ToChapter());
                        break;
                }
                break;
            case Process.Buy:
                SEPlayer.PlayOneShot(SE_Click);
                btn.UIClick(0.2f, 1.1f);
                StartCoroutine(BuyToSongInfo());
                // Hides the message box directly, since no result callback runs on this path.
                messageBox_Store.showMessageBox = false;
                break;
        }
    }

    #endregion

    #region MessageBox事件

    /// <summary>
    /// Result for the purchase box keyed by the event id from ToBuy; every path ends in
    /// BuyToSongInfo and a currency label refresh.
    /// </summary>
    private void MessageResultOK(int EventID)
    {
        switch (EventID)
        {
            default:
                StartCoroutine(BuyToSongInfo());
                break;
            case 1:
                //確認寶石足夠後解鎖
                if (GameDate.Gem >= MidiSongObjs[NowObjId].UnlockValue)
                {
                    SEPlayer.PlayOneShot(SE_GetItem);
                    // The price is taken away by adding its negative.
                    GameDate.AddGem(-MidiSongObjs[NowObjId].UnlockValue);
                    MidiSongObjs[NowObjId].UnlockSong();
                    // Marks the data for upload when leaving the scene.
                    isSaveToCloud = true;
                }
                else
                {
                    SEPlayer.PlayOneShot(SE_Error);
                }
                StartCoroutine(BuyToSongInfo());
                break;

            case 2:
                //確認水晶足夠後解鎖
                if (GameDate.Crystal >= MidiSongObjs[NowObjId].UnlockValue)
                {
                    SEPlayer.PlayOneShot(SE_GetItem);
                    GameDate.AddCrystal(-MidiSongObjs[NowObjId].UnlockValue);
                    MidiSongObjs[NowObjId].UnlockSong();
                    isSaveToCloud = true;
                }
                else
                {
                    SEPlayer.PlayOneShot(SE_Error);
                }
                StartCoroutine(BuyToSongInfo());
                break;

            case 3:
                //付費購買
                SEPlayer.PlayOneShot(SE_Error);
                // Event 3 only plays the error sound and returns to the song panel; nothing is
                // unlocked.
                StartCoroutine(BuyToSongInfo());
                break;
        }
        // Shows the new balance after a purchase.
        UpdatePlayerUI();
    }

    /// <summary>
    /// Used for both Cancel and No results.
    /// </summary>
    private void MessageResultCancel(int EventID)
    {
        SEPlayer.PlayOneShot(SE_Cancel);
        StartCoroutine(BuyToSongInfo());
    }
    #endregion

    #region Ad_Manager
    //觀看廣告後開始遊戲
    public void ShowAds()
    {
        // AdsActive is true only for a locked song while online, so the ad offers play of a locked
        // song.
        if (MyProcess == Process.SelectSong)
        {
            if (AdsActive)
            {
                SEPlayer.PlayOneShot(SE_Click);
                UnitySingletonG<AdsManager>.Instance.ShowRewardedAd(AdsManagerCallBackEvent);
            }
        }
    }

    /// <summary>
    /// 廣告結果回傳
    /// </summary>
    /// <param name="result"></param>
    private void AdsManagerCallBackEvent(AdsManager.AdsResult result)
    {
        // Only a finished ad starts the game; skipped, failed and closed results do nothing.
        switch (result)
        {
            case AdsManager.AdsResult.Finished:
                // Set before GoGame so the game scene can tell this play came from an ad.
                GameDate.isAdsMode = true;
                AdsStartFX.SetActive(true);
                StartCoroutine(GoGame());
                break;
            case AdsManager.AdsResult.Skipped:
                break;
            case AdsManager.AdsResult.Failed:
                break;
            case AdsManager.AdsResult.Closed:
                break;
            default:
                break;
        }
    }

    #endregion

    #region ExtraSetting

    /// <summary>
    /// 設定UI_Gem + Crystal
    /// </summary>
    private void UpdatePlayerUI()
    {
        // Counts of 100000 or more show as 99999 so the label stays five digits.
        if (GameDate.Gem < 100000)//確保不超過5位
        {
            UI_Gem.text = ("X " + GameDate.Gem);
        }
        else//超過上限時顯示99999
        {
            UI_Gem.text = ("X " + 99999);
        }

        if (GameDate.Crystal < 100000)//確保不超過5位
        {
            UI_Crystal.text = ("X " + GameDate.Crystal);
        }
        else//超過上限時顯示99999
        {
            UI_Crystal.text = ("X " + 99999);
        }
    }

    #endregion

    #region Extra Settings

    /// <summary>
    /// 在Inspector編輯階段模擬效果
    /// </summary>
    private void OnValidate()
    {
        // Editor only, so play mode layout comes from SongListInitial alone.
        if (!Application.isPlaying)
        {
            SongListAutoInitial();
        }
    }

    #endregion

    #region 音符樣式

    //切換音符樣式
    public void NoteStyleSwitch(UIButton btn)
    {
        
        ComSEPlayer.Instance.Play_Click2();
        btn.UIClick2(0.1f, 1.2f); //做著玩玩的
        if (btn.Index <= 0)
        {
            GameDate.NoteStyle--;
        }
        else
        {
            GameDate.NoteStyle++;
        }

        // The highest allowed style is C1_UnlockCount + 1, capped by the array end; going past it
        // wraps to 0, so with 5 styles and a count of 1, style 2 plus one becomes 0.
        if ((GameDate.NoteStyle >= NoteStyles.Length) || (GameDate.NoteStyle > PlayerPrefs.GetInt("C1_UnlockCount", 0) + 1))
        {
            GameDate.NoteStyle = 0;
        }
        else if(GameDate.NoteStyle < 0)
        {
            // Going below 0 wraps to the highest allowed style: with 5 styles a count of 1 gives
            // 2, and a count of 5 gives 4.
            if (PlayerPrefs.GetInt("C1_UnlockCount", 0) + 1 >= NoteStyles.Length - 1)
            {
                GameDate.NoteStyle = (NoteStyles.Length - 1);
            }
            else
            {
                GameDate.NoteStyle = (PlayerPrefs.GetInt("C1_UnlockCount", 0) + 1);
            }
        }

        NoteStylesSet();
    }

    //設定音符樣式
    private void NoteStylesSet()
    {
        // Turns every style off, then turns on only the selected one.
        for (int i = 0; i < NoteStyles.Length; i++)
        {
            NoteStyles[i].SetActive(false);
        }

        NoteStyles[GameDate.NoteStyle].SetActive(true);
    }

    #endregion
}
