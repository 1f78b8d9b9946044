/*
 * Shows the results screen after a suite-mode run. It copies the suite totals into the shared
 * GameDate state and turns the run's note timings into two-second density buckets. From these it
 * derives a star value, a completion percentage, a rank, and gem and crystal rewards. Start wires
 * the button and message-box events, builds the buckets, then starts UIIn, which computes every
 * value before animating the panels in. Reward messages then appear one at a time through
 * RewardMessageCheck and MessageSkip, after which NextShowSet reveals Retry and Next and sets
 * Standby. Each exit goes through EndAdSet, which may show an interstitial before the scene change
 * runs in its callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// MyProcess acts as the input gate: the rewarded-ad button and the Android back key respond only
/// in Standby, and opening the message box moves it to MessageBox until a message-box result or an
/// ad callback restores Standby.
/// </summary>
public class Main_Result2 : MonoBehaviour
{
    #region Variable

    #region AudioBG
    //BGM
    public AudioSource AudioBG;
    /// <summary>
    /// Shared by every sound effect; SEPlayOneShot swaps its clip, so a new effect cuts off the one
    /// already playing.
    /// </summary>
    private AudioSource SEPlayer;
    #endregion
    //收集數值
    private float GameLength;
    /// <summary>
    /// Filled by RewardCal and shown as "+N" in the reward messages; both stay 0 when RewardCal is
    /// skipped.
    /// </summary>
    private int GemReward;
    private int CrystalReward;
    private int SlotReward;
    /// <summary>
    /// Pending reward messages. RewardMessageCheck shows the first flag still set and MessageSkip
    /// clears it, giving the order gem, crystal, tip, FPS tip.
    /// </summary>
    private bool isReward_Gem, isReward_Crystal;
    private bool isTipUnlock;
    private bool isFPSTip;
    /// <summary>
    /// MyProcess starts at Ready, the enum's first value, unless set in the inspector, and reaches
    /// Standby only when NextShowSet finishes.
    /// </summary>
    public enum Process
    {
        Ready,
        Reward,
        Standby,
        MessageBox
    }
    public Process MyProcess;

    #region Camera
    private Vector3 CameraPos;
    //PSV相關
    public Camera Camera_2D;
    public GameObject PicBg;
    public GameObject SceBg;
    //UI相關 & Text
    /* Text */
    public GameObject UI_ResultTitle;
    public Text UI_SongName;
    public GameObject UI_Line;
    public DiffStarSet UI_DiffStar;
    public GameObject UI_DiffIcon;
    //左側UI
    public UIBtn RAdBnt;
    public UIBtn UI_Retry;
    public UIBtn UI_Next;
    //外框動作
    public GameObject BGFrameTop;
    public GameObject BGFrameBelow;
    /* 左側 */
    public GameObject UI_Perfect;
    public UINumber Perfect_Number;
    public GameObject UI_Good;
    public UINumber Good_Number;
    public GameObject UI_Bad;
    public UINumber Bad_Number;
    public GameObject UI_Combo;
    public UINumber Combo_Number, Combo_NumberMax;
    public UINumber Score;
    #endregion
    private bool ShowDebug;
    //演算法
    private List<float> NoteDensity = new List<float>();
    //音效Clips
    public AudioClip SE_Click, SE_Get, SE_Unlock, SE_Clear, SE_Fail, SE_Fail2, SE_UIIn, SE_Error;
    //獲得獎勵類
    public Message_Reward vRewardMessage;
    public MessageBox_Base MessageBox;
    //必須觀看的廣告
    private bool MandatoryEvent = false;

    //數據類 & 陣列
    private List<string> LanguageDate = new List<string>();

    //SLIDER
    private float Adj_D = 0;
    /// <summary>
    /// Length adjustment recorded in StarValueCal: a negative penalty for runs under 180 s, or the
    /// positive bonus for long runs, with the later case overwriting the earlier one.
    /// </summary>
    private float Adj_L = 0;
    /// <summary>
    /// Note power per second and raw notes per second over the whole run, both recorded in
    /// StarValueCal.
    /// </summary>
    private float NewDensity = 0;
    private float OldDensity = 0;

    // 測試 TEXT
    public Text SynchronizeInfo;
    
    #endregion

    /// <summary>
    /// Order matters here. SetResultData must copy the suite totals before UIIn reads them, and
    /// NoteDensity must be filled before StarValueCal sorts it. UIIn starts last, so all handlers
    /// and language strings exist before the first reveal.
    /// </summary>
    private void Start()
    {
        GameDate.NowScene = GameDate.SceneType.Result;

        SEPlayer = GetComponent<AudioSource>();
        iTween.CameraFadeAdd();
        switch (GameDate.chapter)
        {
            default:
                // Every chapter other than 2 uses the first portrait path; only chapter 2 also
                // swaps the scene background.
                PicBg.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("Texture/Role/Pic_Sce_RolePicR" + GameDate.Stage);
                break;

            case 2:
                PicBg.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("Texture/Role/Pic_Sce2_RolePicR" + GameDate.Stage);
                SceBg.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("Texture/Com/ComBG_02");
                break;
        }

        UI_Retry.OnBntMouseDown += new UIBtn.OnBtnEvent(OnBntMouseDown_Retry);
        UI_Next.OnBntMouseDown += new UIBtn.OnBtnEvent(OnBntMouseDown_Next);

        // Cancel and No share one handler, and both simply return the screen to Standby.
        MessageBox.MessageResultCancel += new MessageBox_Base.MessageResult(OnMessageResultCancel);
        MessageBox.MessageResultNo += new MessageBox_Base.MessageResult(OnMessageResultCancel);
        MessageBox.MessageResultOK += new MessageBox_Base.MessageResult(OnMessageResultOK);

        RAdBnt.OnBntMouseDown += new UIBtn.OnBtnEvent(OnBntMouseDown_RAd);

        // Mathf.Clamp returns the minimum when the value is below it, so this is at least 1 second
        // even for a zero length, which keeps the per-second divisions in StarValueCal finite.
        GameLength = Mathf.Clamp(SuiteModeData.SongLength, 1, SuiteModeData.SongLength);

        SetResultData();


        // Each bucket covers PreTime seconds: bucket x takes notes up to (x+1)*2 s and ends as
        // total note power per second. The loop makes GameLength/2 - 1 buckets, rounded up, so a
        // 10 s run gives buckets 0 to 3. ArrayI remembers the first unread note, so each note is
        // added once; this relies on NoteList being in ascending time order.
        int PreTime = 2;
        int ArrayI = 0;
        for (int x = 0; x < GameLength / PreTime - 1; x++)
        {
            NoteDensity.Add(0);
            for (int i = ArrayI; i < SuiteModeData.NoteList.Count; i++)
            {
                // A note joins the current bucket only if it also has an entry in NotePowerList;
                // otherwise it closes the bucket as a later note would. Trace: times 0.5, 1.5 and
                // 3 with power 1, 1 and 2 give bucket 0 = (1+1)/2 = 1 and bucket 1 = 2/2 = 1.
                if (SuiteModeData.NoteList[i] <= (x + 1) * PreTime && i < SuiteModeData.NotePowerList.Count)
                {
                    NoteDensity[x] += SuiteModeData.NotePowerList[i];
                    ArrayI++;
                }
                else
                {
                    NoteDensity[x] = NoteDensity[x] / PreTime;
                    break;
                }

                // The last note ends the list without reaching the else branch, so its bucket is
                // averaged here instead. A bucket with no notes left to read stays 0.
                if (i == SuiteModeData.NoteList.Count - 1)
                    NoteDensity[x] = NoteDensity[x] / PreTime;
            }
        }

        // Each dismissed reward message reports back through this handler, which drives the next
        // step of the message chain.
        vRewardMessage.MessageSkip += new Message_Reward.MessageEnd(MessageSkip);
        GameDate.ComboPlay = GameDate.ComboPlay + 1;

        LanguageSet();
        AdSet();
        StartCoroutine(UIIn());
    }

    //收集&設置收穫; 遊戲資料
    private void SetResultData()
    {
        // Copies the suite run's counters into GameDate, where ResultCal, RankSet and the reveal
        // in UIIn read them. MaxCombo is not copied and is read from GameDate as it already
        // stands.
        GameDate.Perfect_P = SuiteModeData.Perfect_P;
        GameDate.Perfect = SuiteModeData.Perfect;
        GameDate.Good = SuiteModeData.Good;
        GameDate.Bad = SuiteModeData.Bad;
        GameDate.Miss = SuiteModeData.Miss;
        GameDate.NoteTotal = SuiteModeData.NoteTotal;
        GameDate.NoteTotalPower = SuiteModeData.NoteTotalPower;
        Debug.Log("Total:" + GameDate.NoteTotal);
        Debug.Log("NoteTotalPower:" + GameDate.NoteTotalPower);
        Debug.Log("GameLength:" + GameLength);
    }
    //語言設置
    private void LanguageSet()
    {
        // Loads the dialog tables only on first use, then caches entries 0 to 15 of group 1 by
        // index. Entries 10, 11, 13, 14 and 15 are read later in this class.
        if (DialogDate.ProcessDates.Count == 0)
            DialogDate.LoadAllDates();
        LanguageDate.Add(DialogDate.GetProcessDates(1, 0)); //0
        LanguageDate.Add(DialogDate.GetProcessDates(1, 1)); //1
        LanguageDate.Add(DialogDate.GetProcessDates(1, 2)); //2
        LanguageDate.Add(DialogDate.GetProcessDates(1, 3)); //3
        LanguageDate.Add(DialogDate.GetProcessDates(1, 4)); //4
        LanguageDate.Add(DialogDate.GetProcessDates(1, 5)); //5
        LanguageDate.Add(DialogDate.GetProcessDates(1, 6)); //6
        LanguageDate.Add(DialogDate.GetProcessDates(1, 7)); //7
        LanguageDate.Add(DialogDate.GetProcessDates(1, 8)); //8
        LanguageDate.Add(DialogDate.GetProcessDates(1, 9)); //9
        LanguageDate.Add(DialogDate.GetProcessDates(1, 10)); //10
        LanguageDate.Add(DialogDate.GetProcessDates(1, 11)); //11
        LanguageDate.Add(DialogDate.GetProcessDates(1, 12)); //12
        LanguageDate.Add(DialogDate.GetProcessDates(1, 13)); //13
        LanguageDate.Add(DialogDate.GetProcessDates(1, 14));    //14
        LanguageDate.Add(DialogDate.GetProcessDates(1, 15));    //15
    }

    //UI初始化
    private void UIInitial()
    {
        // Wider screens get a smaller orthographic size: 16:9 (1.78) picks 40, 3:2 (1.5) picks 46
        // and 4:3 (1.33) picks 50. Only the two widest cases move and rescale the title.
        float ScreenRatio = (float)Screen.width / (float)Screen.height;
        if (ScreenRatio > 1.7f)
        {
            Camera_2D.orthographicSize = 40;
            UI_ResultTitle.transform.position = new Vector3(-52f, 21.5f, 88f);
            UI_ResultTitle.transform.localScale = new Vector3(26, 13, 1);
        }
        else if (ScreenRatio > 1.55f)
        {
            Camera_2D.orthographicSize = 44;
            UI_ResultTitle.transform.position = new Vector3(-51.5f, 23f, 88f);
            UI_ResultTitle.transform.localScale = new Vector3(28, 14, 1);
        }
        else if (ScreenRatio > 1.4f)
        {
            Camera_2D.orthographicSize = 46;
        }
        else
        {
            Camera_2D.orthographicSize = 50;
        }
        float CameraPosX = -Camera_2D.orthographicSize * ScreenRatio;
        if (GameDate.chapter == 1)
        {
            UI_SongName.text = "Suite Mode Ⅰ";
        }
        else if (GameDate.chapter == 2)
        {
            UI_SongName.text = "Suite Mode Ⅱ";
        }
        else
        {
            UI_SongName.text = "Suite Mode";
        }
        // These calls run after the size is chosen because they take the final orthographic size,
        // together with the base value 50 that the narrowest screens use.
        Tool_UIConvert.PosConvert_Top(UI_DiffIcon.transform.parent.gameObject, 50f, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Below(UI_Retry.transform.gameObject, 50f, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Below(UI_Next.transform.gameObject, 50f, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Top(BGFrameTop,50, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Below(BGFrameBelow,50, Camera_2D.orthographicSize);
    }

    //進行計算
    private void ResultCal_All()
    {
        // Runs with 50 or fewer notes keep whatever StarValue GameDate already holds. Rewards need
        // at least one note and more than one song. RankSet must follow ResultCal because it reads
        // Complete.
        if (SuiteModeData.NoteList.Count > 50)
            StarValueCal();
        ResultCal();
        RankSet();
        if (SuiteModeData.NoteList.Count > 0 && SuiteModeData.SongCount > 1)
            RewardCal();
    }

    /// <summary>
    /// The star value starts as note power per second over the whole run. It then gets a spike
    /// bonus, a length adjustment and a chapter bonus, and is finally forced into the range 0.5 to
    /// 20.
    /// </summary>
    private void StarValueCal()
    {
        GameDate.StarValue = GameDate.NoteTotalPower / GameLength;
        NewDensity = GameDate.NoteTotalPower / GameLength;
        OldDensity = GameDate.NoteTotal / GameLength;
        float AVGadd = 0;
        // This names the same list rather than a copy, so Sort reorders NoteDensity itself into
        // ascending order.
        List<float> NoteDensityTemp = NoteDensity;
        NoteDensityTemp.Sort();
        int i2 = 0;
        // Walks down from the densest bucket while the index stays above 70% of the last index,
        // averaging roughly the top 30%. With 11 buckets the bound is 7, so buckets 10, 9 and 8
        // are averaged.
        for (int i = NoteDensityTemp.Count - 1; i > (NoteDensityTemp.Count - 1) * 0.7f; i--)
        {
            i2++;
            AVGadd += NoteDensityTemp[i];
        }
        AVGadd = AVGadd / i2;
        // The spike bonus is how far the densest part exceeds the overall rate, less 1.2, limited
        // to 0..1. A base of 4 with a top average of 5.7 gives Adj_D 1.7 and adds 0.5.
        Adj_D = AVGadd - GameDate.StarValue;

        AVGadd = Mathf.Clamp(Adj_D - (float)1.2, 0, 1);

        GameDate.StarValue += AVGadd;
        float MinAdd;
        // Short runs lose up to 1.5 stars: 90 s gives (1 - 0.5) * 2 = 1, while 30 s gives 1.67,
        // which is clamped to 1.5.
        if (GameLength < 180f)
        {
            MinAdd = 1 - GameLength / 180f;
            MinAdd = Mathf.Clamp(MinAdd * 2, 0, 1.5f);
            GameDate.StarValue -= MinAdd;
            Adj_L = -MinAdd;
        }
        // This test reads the last entry of GameDate.NoteList, not SuiteModeData.NoteList. When it
        // passes, runs longer than 600 s gain up to one star: 690 s gives 0.5 and 780 s or more
        // gives 1.
        if (GameDate.NoteList[GameDate.NoteList.Count-1]>180)
        {
            MinAdd = (GameLength - 600) / 180;
            MinAdd = Mathf.Clamp(MinAdd, 0, 1);
            Adj_L = MinAdd;
            GameDate.StarValue += MinAdd;
        }
        //==Chapter 調整==
        switch (GameDate.chapter)
        {
            // Fixed bonuses by chapter, stage and SceneModeLv; combinations not listed here add
            // nothing. Chapter 1 stage 5 ignores SceneModeLv, and chapter 3 adds 1.2 above level
            // 0, otherwise 1.
            case 1:
                switch (GameDate.Stage)
                {
                    case 2:
                        switch (GameDate.SceneModeLv)
                        {
                            case 0:
                                GameDate.StarValue += 0.8f;
                                break;
                            case 1:
                                GameDate.StarValue += 1f;
                                break;
                            case 2:
                                GameDate.StarValue += 1.2f;
                                break;
                            case 3:
                                GameDate.StarValue += 1.5f;
                                break;
                            case 4:
                                GameDate.StarValue += 1.5f;
                                break;
                        }
                        break;
                    case 3:
                        switch (GameDate.SceneModeLv)
                        {
                            case 0:
                                GameDate.StarValue += 0.8f;
                                break;
                            case 1:
                                GameDate.StarValue += 0.8f;
                                break;
                            case 2:
                                GameDate.StarValue += 1.2f;
                                break;
                            case 3:
                                GameDate.StarValue += 1.2f;
                                break;
                            case 4:
                                GameDate.StarValue += 1.5f;
                                break;
                        }
                        break;
                    case 5:
                        GameDate.StarValue += 0.5f;
                        break;
                }
                break;
            case 2:
                switch (GameDate.SceneModeLv)
                {
                    case 0:
                        GameDate.StarValue += 0.5f;
                        break;
                    case 1:
                        GameDate.StarValue += 0.8f;
                        break;
                    case 2:
                        GameDate.StarValue += 1f;
                        break;
                    case 3:
                        GameDate.StarValue += 1.2f;
                        break;
                    case 4:
                        GameDate.StarValue += 1.2f;
                        break;
                }
                // With SpinDoubleLine on, chapter 2 adds a further 0.7 at difficulty 3 and 1 at
                // difficulty 4.
                if (GameDate.SpinDoubleLine)
                {
                    switch (GameDate.Difficulty)
                    {
                        case 3:
                            GameDate.StarValue += 0.7f;
                            break;
                        case 4:
                            GameDate.StarValue += 1f;
                            break;
                    }
                }
                    break;
            case 3:
                if (GameDate.SceneModeLv > 0)
                {
                    GameDate.StarValue += 1.2f;
                }
                else
                {
                    GameDate.StarValue += 1f;
                }
                break;
        }
        // Runs under 45 s ignore every adjustment above and are fixed at 0.5 stars.
        if (GameLength < 45)
        {
            GameDate.StarValue = 0.5f;
        }
        GameDate.StarValue = Mathf.Clamp(GameDate.StarValue, 0.5f, 20);
    }
    /// <summary>
    /// Complete weights each judgement, scales the sum by 8.5, adds 15 per combo note and divides
    /// by the note count. For example, 100 notes all perfect with MaxCombo 100 give (1000 * 8.5 +
    /// 1500) / 100 = 100. Misses add nothing, and chapters 2 and 3 value Good at 7 instead of 6.
    /// </summary>
    private void ResultCal()
    {
        if (GameDate.NoteTotal > 0)
        {
            float Add = 0;
            float Add2 = 0;
            switch (GameDate.chapter)
            {
                case 1:
                default:
                    Add = (GameDate.Perfect_P * 10 + GameDate.Perfect * 10 + GameDate.Good * 6 + GameDate.Bad) * 8.5f;
                    Add2 = (GameDate.MaxCombo * 15);
                    GameDate.Complete = (Add + Add2) / GameDate.NoteTotal;
                    break;
                case 2:
                case 3:
                    Add = (GameDate.Perfect_P * 10 + GameDate.Perfect * 10 + GameDate.Good * 7 + GameDate.Bad) * 8.5f;
                    Add2 = (GameDate.MaxCombo * 15);
                    GameDate.Complete = (Add + Add2) / GameDate.NoteTotal;
                    break;
            }
            // Keeps the percentage within 0..100 for RankSet's thresholds and the display.
            GameDate.Complete = Mathf.Clamp(GameDate.Complete, 0, 100);
        }
        else
        {
            GameDate.Complete = 0;
        }
        // The combo maximum shown is the note total. Zero notes leave Complete at 0.
        Combo_NumberMax.SetNumber(GameDate.NoteTotal);
    }
    /// <summary>
    /// Rank runs from 0 (best) to 6. Rank 0 means all perfect and rank 1 means full combo, and both
    /// need more than 100 notes. Ranks 2 to 5 need Complete above 90, 80, 70 and 60, and anything
    /// else stays 6. Lower is better, so later code tests Rank &lt;= n.
    /// </summary>
    private void RankSet()
    {
        int RankT = 6;
        if (GameDate.Perfect + GameDate.Perfect_P == GameDate.NoteTotal && GameDate.NoteTotal > 100)
        {
            RankT = 0;
        }
        else if (GameDate.MaxCombo == GameDate.NoteTotal && GameDate.NoteTotal > 100)
        {
            RankT = 1;
        }
        else if (GameDate.Complete > 90)
        {
            RankT = 2;
        }
        else if (GameDate.Complete > 80)
        {
            RankT = 3;
        }
        else if (GameDate.Complete > 70)
        {
            RankT = 4;
        }
        else if (GameDate.Complete > 60)
        {
            RankT = 5;
        }
        GameDate.Rank = RankT;
    }
    /// <summary>
    /// Score tiers use integer division. Below 1,000,000 the run earns score/100,000 crystals (0 to
    /// 9); below 5,000,000 it earns 8 + score/250,000, so 2,000,000 earns 16. From 5,000,000 up,
    /// crystals are fixed at 30 or 40 and gems are score/1,000,000.
    /// </summary>
    private void RewardCal()
    {
        if (SuiteModeData.Score<1000000)
        {
            CrystalReward += SuiteModeData.Score / 100000;
        }
        else if (SuiteModeData.Score < 5000000)
        {
            CrystalReward += 8 + SuiteModeData.Score / 250000;
        }
        else if (SuiteModeData.Score < 10000000)
        {
            CrystalReward += 30;
            GemReward += SuiteModeData.Score / 1000000;
        }
        else
        {
            CrystalReward += 40;
            GemReward += SuiteModeData.Score / 1000000;
        }
        // Each song after the first adds 2 crystals and 2 gems, capped at 20 extra songs. Songs
        // beyond the eleventh add one more gem each, capped at 10. For example, 5 songs give +8
        // crystals and +8 gems.
        CrystalReward += Mathf.Clamp(SuiteModeData.SongCount - 1,0, 20) * 2;
        GemReward += Mathf.Clamp(SuiteModeData.SongCount - 1, 0, 20) * 2;
        GemReward += Mathf.Clamp(SuiteModeData.SongCount - 11, 0, 10);

        // Ranks 0 and 1 also earn the star value, truncated, in gems.
        if (GameDate.Rank <= 1)
        {
            GemReward += (int)GameDate.StarValue;
        }
        //獲得寶石
        if (GemReward > 0)
        {
            // Runs with a star value of 5 or more that score over 1,000,000 add floor(StarValue -
            // 5) + 1 to a reward that is already positive; a star value of 6.4 adds 2. The totals
            // go straight into the GameDate balances here, while the flags only drive the
            // messages.
            if (GameDate.StarValue >= 5 && SuiteModeData.Score >1000000)
            {
                GemReward += (int)(GameDate.StarValue - 5) + 1;
            }
            GameDate.Gem += GemReward;
            isReward_Gem = true;
        }
        //獲得水晶
        if (CrystalReward > 0)
        {
            if (GameDate.StarValue >= 5 && SuiteModeData.Score > 1000000)
            {
                CrystalReward += (int)(GameDate.StarValue - 5) + 1;
            }
            GameDate.Crystal += CrystalReward;
            isReward_Crystal = true;
        }
    }

    //UI進場動畫
    IEnumerator UIIn()
    {
        // Layout and every calculation run before the first yield, so all values are ready before
        // any panel shows; the waits that follow stagger the reveals.
        UIInitial();
        UILoadPage.Instance.BlackPageFadeOut(0.5f);

        ResultCal_All();

        AudioBG.Play();
        UI_Line.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        UI_SongName.gameObject.SetActive(true);
        UI_DiffIcon.SetActive(true);

        if (SuiteModeData.NoteList.Count > 0)
        {
            UI_DiffStar.ShowStar(GameDate.StarValue, true);
            // With two or more stars, the star row moves left by half the icon width, less 3.
            if (UI_DiffStar.MaxStar >= 2)
                this.UI_DiffStar.transform.localPosition -= new Vector3((UI_DiffIcon.transform.localScale.x / 2) - 3, 0, 0);
        }
        else
        {
            // With no notes, the row shows a fixed 0.5 instead of StarValue.
            UI_DiffStar.ShowStar(0.5f, false);
        }
        yield return new WaitForSeconds(0.2f);
        UI_Perfect.SetActive(true);
        Perfect_Number.SetNumber(1, (GameDate.Perfect + GameDate.Perfect_P));
        yield return new WaitForSeconds(0.2f);
        UI_Good.SetActive(true);
        Good_Number.SetNumber(1, GameDate.Good);
        yield return new WaitForSeconds(0.2f);
        UI_Bad.SetActive(true);
        // Misses are added to Bad for display only; ResultCal weights Bad but gives Miss nothing.
        Bad_Number.SetNumber(1, (GameDate.Miss + GameDate.Bad));
        yield return new WaitForSeconds(0.2f);
        UI_Combo.SetActive(true);
        Combo_Number.SetNumber(0.7f, GameDate.MaxCombo);
        yield return new WaitForSeconds(0.3f);
        Score.transform.parent.gameObject.SetActive(true);
        Score.SetNumber(0.7f, SuiteModeData.Score);
        yield return new WaitForSeconds(0.7f);
        // The cloud upload starts before the reward chain, so its notice can appear while the
        // messages are showing.
        UploadCloudData_Synchronize();
        StartCoroutine(RewardMessageCheck());
    }

    /// <summary>
    /// On Android the back key acts as Next, but only in Standby, so it cannot cut into the reveal,
    /// the message chain or an open message box.
    /// </summary>
    private void Update()
    {
        RuntimePlatform platform = Application.platform;
        if (platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape) && MyProcess == Process.Standby)
            {
                this.OnBntMouseDown_Next(0, UI_Next.gameObject);
            }
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A press in the top fifth of the screen toggles ShowDebug. Because the maths is
            // integer, a 1080-pixel screen gives a threshold of 864.
            if (Input.mousePosition.y > Screen.height * 4 / 5)
            {
                ShowDebug = !ShowDebug;
            }
        }
    }

    /// <summary>
    /// All three exits share this shape: fade the music over 1 s, cover the screen, clear stage
    /// data, then change scene only from inside the EndAdSet callback, so an interstitial can play
    /// first.
    /// </summary>
    IEnumerator ExitScene()
    {
        iTween.AudioTo(AudioBG.gameObject, 0, 1, 1f);
        UILoadPage.Instance.ShowLoadPage(1);
        yield return new WaitForSeconds(1f);
        ResultClear();
        EndAdSet((result) => {
            GameDate.ToChapter();
        });
    }

    IEnumerator Retry()
    {
        iTween.AudioTo(AudioBG.gameObject, 0, 1, 1f);
        UILoadPage.Instance.ShowLoadPage(1);
        yield return new WaitForSeconds(1f);

        ResultClear();
        // These are set after ResultClear, so the retried run starts as suite mode with freshly
        // initialised suite data.
        GameDate.stageType = GameDate.StageType.SuiteMode;
        GameDate.CalActiveSongID();
        SuiteModeData.initData();
        //Retry Point
        EndAdSet((result) => {
            GameDate.ToGame();
        });
    }

    IEnumerator ToSelectSong()
    {
        iTween.AudioTo(AudioBG.gameObject, 0, 1, 1f);
        UILoadPage.Instance.ShowLoadPage(1);
        yield return new WaitForSeconds(1f);

        ResultClear();
        EndAdSet((result) => {
            SceneManager.LoadScene("SelectSong");
        });
    }

    //清除部分暫存數據
    private void ResultClear()
    {
        GameDate.StageReset();
    }

    /// <summary>
    /// Works only in Standby. Moving to MessageBox blocks the back key and further presses until a
    /// message-box result or an ad callback restores Standby. Event 2 is the ID that
    /// OnMessageResultOK acts on.
    /// </summary>
    private void OnBntMouseDown_RAd(int index, GameObject bnt)
    {
        if (MyProcess == Process.Standby)
        {
            SEPlayOneShot(SE_Click);
            MyProcess = Process.MessageBox;
            MessageBox.ShowMessageBox(2, LanguageDate[14], LanguageDate[15]);
        }
    }
    private void OnBntMouseDown_Retry(int index, GameObject bnt)
    {
        SEPlayOneShot(SE_Click);

        bnt.GetComponent<UIBtn>().UIZoomOut(0.5f);
        StartCoroutine(Retry());
    }
    /// <summary>
    /// Suite-mode runs, or a set MandatoryEvent, return to the chapter screen; other stage types go
    /// to song selection.
    /// </summary>
    private void OnBntMouseDown_Next(int index, GameObject bnt)
    {
        if (MandatoryEvent || GameDate.stageType == GameDate.StageType.SuiteMode)
        {
            SEPlayOneShot(SE_Click);

            bnt.GetComponent<UIBtn>().UIZoomOut(0.5f);
            StartCoroutine(ExitScene());
        }
        else
        {
            SEPlayOneShot(SE_Click);
            bnt.GetComponent<UIBtn>().UIZoomOut(0.5f);
            StartCoroutine(ToSelectSong());
        }
    }
    //點擊輸入系統
    private void OnMessageResultCancel(int eventID)
    {
        SEPlayOneShot(SE_Click);
        MyProcess = Process.Standby;
    }
    /// <summary>
    /// Only event 2, the rewarded-ad prompt, is handled. The button is hidden before the ad starts,
    /// so it cannot be pressed again on this screen.
    /// </summary>
    private void OnMessageResultOK(int eventID)
    {
        if (eventID == 2)
        {
            RAdBnt.gameObject.SetActive(false);
            SEPlayOneShot(SE_Click);
            UnitySingletonG<AdsManager>.Instance.ShowRewardedAd(AdsManagerCallBackEvent);
        }
    }
    /// <summary>
    /// Each reward message's ID clears its own flag and then re-runs RewardMessageCheck, which
    /// shows the next pending message. ID -1 comes from the rewarded-ad gem message; it only
    /// restores Standby and, being negative, does not restart the chain.
    /// </summary>
    private void MessageSkip(int EventID)
    {
        SEPlayOneShot(SE_Click);
        switch (EventID)
        {
            case 3:
                isReward_Gem = false;
                break;
            case 4:
                isReward_Crystal = false;
                break;
            case 6:
                isTipUnlock = false;
                break;
            case 16:
                isFPSTip = false;
                break;
            case -1:
                MyProcess = Process.Standby;
                break;
        }
        if (EventID > 0)
            StartCoroutine(RewardMessageCheck());
    }

    //顯示獎勵傳遞
    IEnumerator RewardMessageCheck()
    {
        // The half-second wait separates one message from the next. Once no flag is left set,
        // NextShowSet ends the chain.
        yield return new WaitForSeconds(0.5f);
        if (isReward_Gem)
        {
            vRewardMessage.ShowGetGem(3, ("+" + GemReward));
            SEPlayOneShot(SE_Get);
        }
        else if (isReward_Crystal)
        {
            vRewardMessage.ShowGetCrystal(4, ("+" + CrystalReward));
            SEPlayOneShot(SE_Get);
        }
        else if (isTipUnlock)
        {
            isTipUnlockMessage();
        }
        else if (isFPSTip)
        {
            isFPSTipMessage();
        }
        else
        {
            StartCoroutine(NextShowSet());
        }
    }

    /// <summary>
    /// Both calls use event 6, so dismissing the message clears isTipUnlock. The second call builds
    /// its text around the chapter number using LanguageDate[10] and [11].
    /// </summary>
    private void isTipUnlockMessage()
    {
        vRewardMessage.Message.fontSize = 45;
        vRewardMessage.ShowMessage(6, "完整版本，敬請期待。");
        vRewardMessage.ShowMessage(6, LanguageDate[10] + GameDate.chapter + LanguageDate[11]);
    }

    private void isFPSTipMessage()
    {
        vRewardMessage.Message.fontSize = 35;
        vRewardMessage.Message.lineSpacing = 1.2f;
        vRewardMessage.ShowMessage(16, LanguageDate[13]);
    }

    /// <summary>
    /// Achievement reporting runs in its own coroutine while the buttons appear. Standby is set
    /// half a second later, which opens the input gate.
    /// </summary>
    IEnumerator NextShowSet()
    {
        //遊戲紀錄檢測
        StartCoroutine(PlayGameCheck());
        UI_Next.transform.gameObject.SetActive(true);
        UI_Retry.transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        MyProcess = Process.Standby;
    }

    //廣告
    void AdSet()
    {
        // For non-Pro players, the offer appears only when EndAdSet's interstitial test is false
        // on entry to this screen. It also needs 450 s since the last offer and a network
        // connection. Recording AdTime here starts that wait when the button is shown, not when
        // the ad is watched.
        if (GameDate.ProVersion1 || !(GameDate.AutoAdTime + 600 < Time.realtimeSinceStartup || GameDate.AutoAdCount >= 3))
        {
            if (GameDate.AdTime + 450 < Time.realtimeSinceStartup && Application.internetReachability != NetworkReachability.NotReachable)
            {
                GameDate.AdTime = Time.realtimeSinceStartup;
                RAdBnt.gameObject.SetActive(true);
            }
        }
        Debug.Log("realtime" + Time.realtimeSinceStartup);
    }

    /// <summary>
    /// An interstitial is due once 600 s have passed since the last one or AutoAdCount has reached
    /// 3. Otherwise, and for every Pro player, the callback runs at once with Null. Count trace:
    /// starting from 0, three ads bring the count to 3, so the next exit shows an ad regardless of
    /// time, raising it to 4, which wraps to 0.
    /// </summary>
    private void EndAdSet(System.Action<AdsManager.AdsResult> callback)
    {
        if (!GameDate.ProVersion1)
        {
            if (GameDate.AutoAdTime + 600 < Time.realtimeSinceStartup || GameDate.AutoAdCount >= 3)
            {
                GameDate.AutoAdTime = Time.realtimeSinceStartup;
                GameDate.AutoAdCount++;
                if (GameDate.AutoAdCount > 3) GameDate.AutoAdCount = 0;
                // From here the scene change waits on AdsManager invoking the callback.
                UnitySingletonG<AdsManager>.Instance.ShowInterstitialAd(callback);
            }
            else
            {
                callback?.Invoke(AdsManager.AdsResult.Null);
            }
        } else
        {
            callback?.Invoke(AdsManager.AdsResult.Null);
        }
    }
    /// <summary>
    /// Maps a ShowResult. A finished rewarded ad grants 10 gems and shows the -1 message, whose
    /// dismissal restores Standby. The other listed outcomes restore Standby directly, and a failed
    /// rewarded ad also plays the error sound.
    /// </summary>
    private void AdCallBackEvent(ShowResult result, bool isRewardAd)
    {
        switch (result)
        {
            default:
                break;
            case ShowResult.Finished:
                if (isRewardAd)
                {
                    GameDate.AddGem(10);
                    vRewardMessage.ShowGetGem(-1, "+10");
                    SEPlayOneShot(SE_Get);
                }
                else
                {
                    MyProcess = Process.Standby;
                }
                break;
            case ShowResult.Skipped:
                MyProcess = Process.Standby;
                break;
            case ShowResult.Failed:
                MyProcess = Process.Standby;
                if (isRewardAd)
                {
                    SEPlayOneShot(SE_Error);
                }
                break;
        }
    }

    /// <summary>
    /// Callback for the rewarded ad started in OnMessageResultOK. Finished grants 10 gems and
    /// leaves Standby to MessageSkip(-1); Skipped, Closed and Failed restore it here. Any other
    /// result leaves MyProcess unchanged.
    /// </summary>
    private void AdsManagerCallBackEvent(AdsManager.AdsResult result)
    {
        switch (result)
        {
            default:
                break;
            case AdsManager.AdsResult.Finished:
                GameDate.AddGem(10);
                vRewardMessage.ShowGetGem(-1, "+10");
                SEPlayOneShot(SE_Get);
                break;
            case AdsManager.AdsResult.Skipped:
            case AdsManager.AdsResult.Closed:
                MyProcess = Process.Standby;
                break;
            case AdsManager.AdsResult.Failed:
                MyProcess = Process.Standby;
                SEPlayOneShot(SE_Error);
                break;
        }
    }

    /// <summary>
    /// Uses the shared source with Play rather than PlayOneShot, so each call replaces and restarts
    /// the clip.
    /// </summary>
    private void SEPlayOneShot(AudioClip SEClip)
    {
        SEPlayer.clip = SEClip;
        SEPlayer.Play();
    }


    /// <summary>
    /// Shows the notice for 3 seconds, then hands it to ColorOut with 0.5.
    /// </summary>
    IEnumerator SynchronizeInfoShow(string info)
    {
        SynchronizeInfo.gameObject.SetActive(true);
        SynchronizeInfo.text = info;
        yield return new WaitForSeconds(3);
        SynchronizeInfo.GetComponent<Tool_iTween>().ColorOut(0.5f);
    }

    //雲端存檔上傳
    private void UploadCloudData_Synchronize()
    {
        // Skipped entirely without a network connection. Result codes 1, 2, -1 and -2 show a
        // dialog-table notice through SynchronizeInfoShow; codes 0 and 3 only log.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            CloudDataSystem.UploadCloudData_Synchronize(t =>
            {
                switch (t)
                {
                    case 1:
                        Debug.Log("上傳成功");
                        StartCoroutine(SynchronizeInfoShow(DialogDate.GetProcessDates(9, 39)));
                        break;
                    case 2:
                        Debug.Log("同步中");
                        StartCoroutine(SynchronizeInfoShow(DialogDate.GetProcessDates(9, 38)));
                        break;
                    case 3:
                        Debug.Log("無資料未上傳");
                        break;
                    case 0:
                        Debug.Log("未登入");
                        break;
                    case -1:
                        Debug.Log("上傳失敗");
                        StartCoroutine(SynchronizeInfoShow(DialogDate.GetProcessDates(9, 40)));
                        break;
                    case -2:
                        Debug.Log("同步失敗");
                        StartCoroutine(SynchronizeInfoShow(DialogDate.GetProcessDates(9, 40)));
                        break;
                }
            }, null);
        }
    }

    //遊戲紀錄
    IEnumerator PlayGameCheck()
    {
        //FullCombo
        if (GameDate.Rank <= 1)
        {
            // Incremental achievements step by one per qualifying run, and the third argument
            // matches the count in each achievement's name. Rank 1 or better counts as a full
            // combo, and rank 5 or better counts as a clear.
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_fullcombo_x_10, 1, 10);
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_fullcombo_x_100, 1, 100);
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_fullcombo_x_1000, 1, 1000);
        }
        //Clear
        if (GameDate.Rank <= 5)
        {
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_clear_x_20, 1, 20);
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_clear_x_200, 1, 200);
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_clear_x_1500, 1, 1500);
        }
        // The increments above run whether or not SocietySystem reports a connection; the unlocks
        // and leaderboards below need one.
        yield return new WaitForSeconds(0.3f);
        //Achievement & Leaderboards
        if (SocietySystem.isConnection)
        {
            //AllP
            if (GameDate.Rank == 0)
            {
                // Difficulties 1 to 4 each map to their own achievement; any other difficulty
                // unlocks nothing.
                switch (GameDate.Difficulty)
                {
                    case 1:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_all_perfect__easy);
                        break;
                    default:
                        break;
                    case 2:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_all_perfect__normal);
                        break;
                    case 3:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_all_perfect__hard);
                        break;
                    case 4:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_all_perfect__master);
                        break;
                }
            }
            //Fc
            if (GameDate.Rank <= 1)
            {
                switch (GameDate.Difficulty)
                {
                    case 1:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_fullcombo__easy);
                        break;
                    default:
                        break;
                    case 2:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_fullcombo__normal);
                        break;
                    case 3:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_fullcombo__hard);
                        break;
                    case 4:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_fullcombo__master);
                        break;
                }
            }
            //A Rank
            if (GameDate.Rank <= 2)
            {
                switch (GameDate.Difficulty)
                {
                    case 1:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_rank_a__easy);
                        break;
                    default:
                        break;
                    case 2:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_rank_a__normal);
                        break;
                    case 3:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_rank_a__hard);
                        break;
                    case 4:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_rank_a__master);
                        break;
                }
            }
            //Leaderboards
            if (GameDate.chapter == 1 && SuiteModeData.Score > SuiteModeData.HighestScore_C1)
            {
                // The stored best score changes only after a submit, so a score is sent only when
                // it beats that best, and only while connected.
                SocietySystem.submitLeaderboards(PlayGame_ID.leaderboard_suite_rank__chapter1, SuiteModeData.Score);
                SuiteModeData.HighestScore_C1 = SuiteModeData.Score;
            }
            else if (GameDate.chapter == 2 && SuiteModeData.Score > SuiteModeData.HighestScore_C2)
            {
                SocietySystem.submitLeaderboards(PlayGame_ID.leaderboard_suite_rank__chapter2, SuiteModeData.Score);
                SuiteModeData.HighestScore_C2 = SuiteModeData.Score;
            }
            // Max-combo boards skip difficulty 5 and above and follow the same rule of beating the
            // stored best.
            if (GameDate.chapter == 1 && GameDate.Difficulty < 5)
            {
                if (GameDate.MaxCombo > PlayerResultDate.C1RankMaxCombo)
                {
                    SocietySystem.submitLeaderboards(PlayGame_ID.leaderboard_max_combo_rank__chapter1, GameDate.MaxCombo);
                    PlayerResultDate.C1RankMaxCombo = GameDate.MaxCombo;
                }
            }
            else if (GameDate.chapter == 2 && GameDate.Difficulty < 5)
            {
                if (GameDate.MaxCombo > PlayerResultDate.C2RankMaxCombo)
                {
                    SocietySystem.submitLeaderboards(PlayGame_ID.leaderboard_max_combo_rank__chapter2, GameDate.MaxCombo);
                    PlayerResultDate.C2RankMaxCombo = GameDate.MaxCombo;
                }
            }
        }
        yield return new WaitForEndOfFrame();
    }
}
