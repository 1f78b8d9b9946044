/*
 * Runs the results screen shown after a MIDI song ends. Start hooks up the button and message-box
 * events, loads the localized strings and decides whether to offer a rewarded ad, then starts
 * UIIn. UIIn fits the layout to the screen, computes completion, rank and gem/crystal rewards,
 * saves them, and reveals the tallies one at a time before syncing cloud data. RewardMessageCheck
 * shows one pending message per pass. Each dismissal comes back through MessageSkip, which clears
 * that message's flag and checks again, until NextShowSet enables the exit buttons and sets
 * MyProcess to Standby. Leaving fades the music, resets stage data and may show an interstitial ad
 * before the scene changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

public class Main_Result_Midi : MonoBehaviour {
    public AudioSource AudioBG;
    AudioSource SEPlayer;
    /// <summary>
    /// Song length, clamped to at least 1 in Start. RewardCal compares it against 40, 75 and 90 to
    /// pick reward tiers.
    /// </summary>
    float GameLength;
    /// <summary>
    /// Gem and crystal amounts added up in RewardCal, added to GameDate, and shown as "+n" by
    /// RewardMessageCheck.
    /// </summary>
    int GemReward;
    int CrystalReward;
    int SlotReward;
    /// <summary>
    /// Pending-message flags. MessageSkip clears the gem flag on event 3 and the crystal flag on
    /// event 4.
    /// </summary>
    bool isReward_Gem;
    bool isReward_Crystal;

    /// <summary>
    /// Pending-message flags checked after the reward flags. MessageSkip clears them on events 6
    /// and 16.
    /// </summary>
    bool isTipUnlock;
    bool isFPSTip;

    /// <summary>
    /// Standby is the only state in which the ad button and the Android back key respond.
    /// MessageBox blocks both while the ad prompt or its outcome is pending.
    /// </summary>
    public enum Process {
        Ready,
        Reward,
        Standby,
        MessageBox
    }

    /// <summary>
    /// Starts at Ready, the enum's default value, and stays there until NextShowSet or an
    /// ad/message outcome sets Standby.
    /// </summary>
    public Process MyProcess;
    Vector3 CameraPos;
    public Camera Camera_2D;

    public GameObject UI_ResultTitle;
    public UnityEngine.UI.Text UI_SongName;
    public GameObject UI_Line;
    public DiffStarSet UI_DiffStar;
    public Renderer UI_DiffIcon;
    public Texture2D[] DiffTextures;

    public UIBtn RAdBnt;    //獎勵廣告按鈕
    public UIBtn UI_Retry;
    public UIBtn UI_Next;

    public GameObject BGFrameTop;
    public GameObject BGFrameBelow;
    public GameObject UI_Perfect;
    public UINumber Perfect_Number;
    public GameObject UI_Good;
    public UINumber Good_Number;
    public GameObject UI_Bad;
    public UINumber Bad_Number;
    public GameObject UI_Combo;
    public UINumber Combo_Number;
    public UINumber Combo_NumberMax;
    public UINumber Score;
    public GameObject UI_Rank;
    public Texture2D[] RankTexture;

    /// <summary>
    /// Flipped by any click or tap in the top fifth of the screen; see Update.
    /// </summary>
    bool ShowDebug;
    /// <summary>
    /// Filled by LanguageSet so that index n holds GetProcessDates(1, n) for n from 0 to 15. Later
    /// code reads indices 10, 11, 13, 14 and 15.
    /// </summary>
    List<string> LanguageDate = new List<string>();

    //SE
    public AudioClip SE_Click;
    public AudioClip SE_Get;
    public AudioClip SE_Unlock;
    public AudioClip SE_Clear;
    public AudioClip SE_Fail;
    public AudioClip SE_Fail2;
    public AudioClip SE_UIIn;
    public AudioClip SE_Error;

    public Message_Reward vRewardMessage;
    public MessageBox_Base MessageBox;

    bool MandatoryEvent;

    /// <summary>
    /// Set by ResultSave when the song's SaveResults reports true. PlayGameCheck uses it to gate
    /// the crown achievements and the total-score leaderboard.
    /// </summary>
    bool isNewScore;
    /// <summary>
    /// Stays empty unless RewardCal sees a life difficulty from 2 to 5.
    /// </summary>
    string RewardRateTip = string.Empty;

    // Use this for initialization
    void Start() {
        // Handlers are attached before UIIn starts so the buttons and message box already route to
        // this class when they appear. LanguageSet must run first because the message methods
        // index LanguageDate.
        GameDate.NowScene = GameDate.SceneType.Result;
        SEPlayer = GetComponent<AudioSource>();

        UI_Retry.OnBntMouseDown += OnBntMouseDown_Retry;
        UI_Next.OnBntMouseDown += OnBntMouseDown_Next;
        MessageBox.MessageResultCancel += OnMessageResultCancel;
        MessageBox.MessageResultNo += OnMessageResultCancel;
        MessageBox.MessageResultOK += OnMessageResultOK;
        RAdBnt.OnBntMouseDown += OnBntMouseDown_RAd;
        // Mathf.Clamp raises any length below 1 to 1. For example, 0.4 becomes 1, while 120 stays
        // 120.
        GameLength = Mathf.Clamp(GameDate.SongLength, 1, GameDate.SongLength);
        vRewardMessage.MessageSkip += MessageSkip;
        // Counted once each time the results scene starts.
        GameDate.ComboPlay++;
        LanguageSet();
        AdSet();
        StartCoroutine(UIIn());
    }

    void LanguageSet() {
        // Dialog data is loaded only when nothing has been loaded yet, so re-entering the scene
        // reuses it.
        if (DialogDate.ProcessDates.Count == 0) {
            DialogDate.LoadAllDates();
        }
        LanguageDate.Add(DialogDate.GetProcessDates(1, 0));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 1));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 2));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 3));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 4));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 5));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 6));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 7));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 8));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 9));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 10));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 11));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 12));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 13));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 14));
        LanguageDate.Add(DialogDate.GetProcessDates(1, 15));
    }

    /// <summary>
    /// Chooses the orthographic size from the aspect ratio. For example, 1920x1080 (1.78) gives 40,
    /// 16:10 (1.6) gives 44, 3:2 (1.5) gives 46 and 4:3 (1.33) gives 50. The title is moved and
    /// resized only in the two widest bands.
    /// </summary>
    void UIInitial() {
        float ScreenScale = (float)Screen.width / (float)Screen.height;
        if (ScreenScale > 1.7f) {
            Camera_2D.orthographicSize = 40;
            UI_ResultTitle.transform.position = new Vector3(-52, 21.5f, 88);
            UI_ResultTitle.transform.localScale = new Vector3(26, 13, 1);

        } else if (ScreenScale > 1.55f) {
            Camera_2D.orthographicSize = 44;
            UI_ResultTitle.transform.position = new Vector3(-51.5f, 23f, 88);
            UI_ResultTitle.transform.localScale = new Vector3(28, 14, 1);

        } else if (ScreenScale > 1.4f) {
            Camera_2D.orthographicSize = 46;
        } else {
            Camera_2D.orthographicSize = 50;
        }

        UI_SongName.text = GameDate.AudioName;
        // The top and bottom elements are re-anchored from a reference size of 50 to the chosen
        // size, so this must run after orthographicSize is set.
        Tool_UIConvert.PosConvert_Top(UI_DiffIcon.transform.parent.gameObject, 50, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Below(UI_Retry.transform.gameObject, 50, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Below(UI_Next.transform.gameObject, 50, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Top(BGFrameTop, 50, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Below(BGFrameBelow, 50, Camera_2D.orthographicSize);

        // Maps pattern id to icon texture: 0 to 3, 1 to 4, 2 to 2 and 3 to 1. Any other id leaves
        // the material's texture unchanged.
        switch (GameDate.MidiPatternId) {
            case 0:
                UI_DiffIcon.material.mainTexture = DiffTextures[3];
                break;
            case 1:
                UI_DiffIcon.material.mainTexture = DiffTextures[4];
                break;
            case 2:
                UI_DiffIcon.material.mainTexture = DiffTextures[2];
                break;
            case 3:
                UI_DiffIcon.material.mainTexture = DiffTextures[1];
                break;
        }
    }

    /// <summary>
    /// Order matters: ResultCal sets Complete, RankSet sets GameDate.Rank, which RewardCal reads,
    /// and ResultSave stores both.
    /// </summary>
    void ResultCal_All() {
        ResultCal();
        RankSet();

        // Rewards are also skipped when SongCount is 1 or less.
        if (GameDate.NoteList.Count > 0 && GameDate.SongCount > 1) {    //彩蛋曲不算獎勵
            RewardCal();
        }

        ResultSave();
    }

    /// <summary>
    /// Completion weights Perfect and Perfect_P at 10, Good at 6 (7 in chapters 2 and 3) and Bad at
    /// 1, all times 8.5, and adds max combo times 15, divided by the note count. Misses add
    /// nothing. Any chapter other than 2 or 3 uses the first formula.
    /// </summary>
    void ResultCal() {
        // A song with no notes skips the division and scores 0.
        if (GameDate.NoteTotal > 0) {
            float PEValue = 0;
            float ComboValue = 0;
            switch (GameDate.chapter) {
                case 1:
                default:
                    // Example with 100 notes, 80 perfect, 15 good, 5 bad and a max combo of 60:
                    // (800+90+5)*8.5 = 7607.5, plus 900 = 8507.5, over 100 = 85.075. An
                    // all-perfect full combo gives 85 + 15 = 100.
                    PEValue = (GameDate.Perfect_P * 10 + GameDate.Perfect * 10 + GameDate.Good * 6 + GameDate.Bad) * 8.5f;
                    ComboValue = GameDate.MaxCombo * 15;
                    GameDate.Complete = (PEValue + ComboValue) / GameDate.NoteTotal;
                    break;
                case 2:
                case 3:
                    PEValue = (GameDate.Perfect_P * 10 + GameDate.Perfect * 10 + GameDate.Good * 7 + GameDate.Bad) * 8.5f;
                    ComboValue = GameDate.MaxCombo * 15;
                    GameDate.Complete = (PEValue + ComboValue) / GameDate.NoteTotal;
                    break;
            }

            GameDate.Complete = Mathf.Clamp(GameDate.Complete, 0, 100);
        } else {
            GameDate.Complete = 0;
        }

        // The maximum beside the combo counter is the song's note count.
        Combo_NumberMax.SetNumber(GameDate.NoteTotal);
    }

    /// <summary>
    /// Rank 0 means every note was perfect, 1 means a full combo (both need more than 10 notes), 2
    /// to 5 come from score thresholds from 900000 down to 600000, and 6 is anything lower. A score
    /// of 750000 without a full combo gives 4. The value indexes RankTexture, which therefore needs
    /// 7 entries.
    /// </summary>
    void RankSet() {
        int Rank = 6;
        if (GameDate.Perfect + GameDate.Perfect_P == GameDate.NoteTotal && GameDate.NoteTotal > 10) {
            Rank =0;
        } else if (GameDate.MaxCombo == GameDate.NoteTotal && GameDate.NoteTotal > 10) {
            Rank =1;
        } else if (StageData.Score >= 900000) {
            Rank =2;
        } else if (StageData.Score >= 800000) {
            Rank =3;
        } else if (StageData.Score >= 700000) {
            Rank = 4;
        } else if (StageData.Score >= 600000) {
            Rank = 5;
        }
        GameDate.Rank = Rank;

        // Only all-perfect and full-combo clears send the analytics event.
        if (Rank <= 1) {
            UploadFullComboStat_Unity(GameDate.SongID, GameDate.MidiPatternId);
        }
    }

    /// <summary>
    /// Life difficulties 2 to 5 multiply rewards by 1.1, 1.2, 1.3 and 1.5. Any other value keeps 1.
    /// </summary>
    void RewardCal() {
        float LifeProbability=1;
        switch (GameDate.MidiLifeDifficulty) {
            case 2:
                LifeProbability=1.1f;
                RewardRateTip = DialogDate.GetProcessDates(0, 55) + " +10%";
                break;
            case 3:
                LifeProbability = 1.2f;
                RewardRateTip = DialogDate.GetProcessDates(0, 55) + " +20%";
                break;
            case 4:
                LifeProbability = 1.3f;
                RewardRateTip = DialogDate.GetProcessDates(0, 55) + " +30%";
                break;
            case 5:
                LifeProbability = 1.5f;
                RewardRateTip = DialogDate.GetProcessDates(0, 55) + " +50%";
                break;
        }

        // Songs of 40 or more are paid by rank. Ranks 0 and 1 give gems, rank 2 can give both, and
        // ranks 3 to 5 give crystals only.
        if (GameLength >= 40) {
            switch (GameDate.Rank) {
                case 0:
                    if (GameDate.StarValue >= 1.5f && GameLength >= 90) {
                        GemReward += 3 + (int)GameDate.StarValue;
                    } else {
                        GemReward += 1 + (int)GameDate.StarValue;
                    }
                    break;
                case 1:
                    if (GameDate.StarValue >= 1.5f && GameLength >= 90) {
                        GemReward += 2 + (int)GameDate.StarValue;
                    } else {
                        // Example for rank 1 with StarValue 2.5 and length 60: Clamp(1.5, 2, 2.5)
                        // = 2 gems, then life difficulty 3 gives CeilToInt(2*1.2) = 3.
                        GemReward += (int)Mathf.Clamp(GameDate.StarValue - 1, 2, GameDate.StarValue);
                    }
                    break;
                case 2:
                    if (GameDate.StarValue >= 1.5f) {
                        GemReward += 1;
                    }
                    if (GameLength < 75) {
                        // The cast applies to StarValue before the integer math. For example,
                        // StarValue 4.5 gives 4*2/3 = 2, which the length cut below then lowers to
                        // 2*2/3 = 1.
                        CrystalReward += (int)GameDate.StarValue * 2 / 3; ;
                    } else {
                        CrystalReward += (int)GameDate.StarValue;
                    }
                    break;
                case 3:
                    CrystalReward += 4 + (int)Mathf.Clamp(GameDate.StarValue / 2, 0, GameDate.StarValue);
                    break;
                case 4:
                    CrystalReward += 3;
                    break;
                case 5:
                    CrystalReward += 2;
                    break;
            }
            // Under 90, crystals drop to two thirds with integer division. For example, 5 becomes
            // 10/3 = 3.
            if (GameLength < 90) {
                CrystalReward = CrystalReward * 2 / 3;
            }
        } else {
            // Songs shorter than 40 give one crystal for rank 3 or better and no gems.
            if (GameDate.Rank <= 3) {
                CrystalReward += 1;
            }
        }

        if (GemReward > 0) {
            // The high-star bonus on gems needs more than one gem already. For example, StarValue
            // 8.2 and 5 gems gives (int)1.2 + 1 = 2 more, so 7.
            if (GameDate.StarValue >= 7 && GemReward > 1) {
                GemReward += (int)(GameDate.StarValue - 7) + 1;
            }

            if (GemReward > 1) {
                // Gems round up but crystals (below) truncate. For example, 7 at 1.3 gives 10 gems
                // but only 9 crystals. A single gem is never multiplied.
                GemReward = Mathf.CeilToInt(GemReward*LifeProbability);
            }
            GameDate.Gem += GemReward;
            isReward_Gem = true;
        }
        if (CrystalReward > 0) {
            if (GameDate.StarValue >= 7) {
                CrystalReward += (int)(GameDate.StarValue - 7) + 1;
            }
            CrystalReward = (int)(CrystalReward * LifeProbability);
            GameDate.Crystal += CrystalReward;
            isReward_Crystal = true;
        }
    }

    /// <summary>
    /// Saving happens only when SongID is inside the chapter's library. Chapter 3 and any other
    /// chapter save nothing there, but the max combo is saved in every case.
    /// </summary>
    void ResultSave() {
        if (GameDate.SongID < MidiSongLib.GetLibCount(GameDate.chapter)) {
            switch (GameDate.chapter) {
                case 1:
                    if (MidiSongLib.MidiSongDates[GameDate.SongID].SaveResults(GameDate.Rank, GameDate.Complete, (int)StageData.Score, GameDate.MaxCombo, GameDate.MidiPatternId, GameDate.MidiLifeDifficulty)) {
                        isNewScore = true;
                    }
                    break;
                case 2:
                    if (MidiSongLib.MidiSongDates2[GameDate.SongID].SaveResults(GameDate.Rank, GameDate.Complete, (int)StageData.Score, GameDate.MaxCombo, GameDate.MidiPatternId, GameDate.MidiLifeDifficulty)) {
                        isNewScore = true;
                    }
                    break;
                case 3:
                    break;
            }
        }
        PlayerResultDate.Save_MaxCombo(GameDate.MaxCombo);
    }

    /// <summary>
    /// UIInitial and ResultCal_All run before the first yield, while the black page fades, so every
    /// value is ready before anything is revealed. The staggered waits then add up to 2.8 seconds.
    /// </summary>
    IEnumerator UIIn() {
        UIInitial();
        UILoadPage.Instance.BlackPageFadeOut(0.5f);
        ResultCal_All();
        AudioBG.Play();
        UI_Line.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        UI_SongName.gameObject.SetActive(true);
        UI_DiffIcon.gameObject.SetActive(true);

        if (GameDate.NoteList.Count > 0) {  //彩蛋曲判定
            UI_DiffStar.ShowStar(GameDate.StarValue, true);
            // With two or more stars, the star row moves left by half the icon width minus 3.
            if (UI_DiffStar.MaxStar >= 2) {
                UI_DiffStar.transform.localPosition -= new Vector3(UI_DiffIcon.transform.localScale.x / 2 - 3, 0, 0);
            }
        } else {
            // Songs without notes get a placeholder of 0.5 with false as the second argument.
            UI_DiffStar.ShowStar(0.5f, false);
        }

        yield return new WaitForSeconds(0.2f);

        UI_Perfect.SetActive(true);
        // The Perfect tally adds Perfect_P, and the Bad tally below adds Miss.
        Perfect_Number.SetNumber(1, GameDate.Perfect + GameDate.Perfect_P);

        yield return new WaitForSeconds(0.2f);

        UI_Good.SetActive(true);
        Good_Number.SetNumber(1, GameDate.Good);

        yield return new WaitForSeconds(0.2f);

        UI_Bad.SetActive(true);
        Bad_Number.SetNumber(1, GameDate.Miss + GameDate.Bad);

        yield return new WaitForSeconds(0.2f);

        UI_Combo.SetActive(true);
        Combo_Number.SetNumber(0.7f, GameDate.MaxCombo);

        yield return new WaitForSeconds(0.3f);

        Score.transform.parent.gameObject.SetActive(true);
        Score.SetNumber(0.5f, (int)StageData.Score);


        yield return new WaitForSeconds(0.7f);

        UI_Rank.GetComponent<Renderer>().material.mainTexture = RankTexture[GameDate.Rank];
        UI_Rank.SetActive(true);


        yield return new WaitForSeconds(0.5f);

        // The cloud sync and the message chain start only after the rank appears.
        UploadCloudData_Synchronize();

        StartCoroutine(RewardMessageCheck());
    }

    // Update is called once per frame
    void Update() {
        // Any non-Android platform has no key handling here.
        RuntimePlatform platform = Application.platform;
        #region -----< APP控制 >-----

        if (platform == RuntimePlatform.Android) {
            if (Input.GetKeyUp(KeyCode.Escape)) {
                if (MyProcess == Process.Standby) {
                    // The Android back key acts like Next, but only once the screen has reached
                    // Standby.
                    OnBntMouseDown_Next(0, UI_Next.gameObject);
                }
            }
        } else {

        }
        #endregion

        if (Input.GetMouseButtonDown(0)) {
            // Screen.height * 4 / 5 uses integer math, so the boundary is truncated.
            if (Input.mousePosition.y > Screen.height * 4 / 5) {
                ShowDebug = !ShowDebug;
            }
        }
    }

    /// <summary>
    /// The 1-second wait covers the music fade and the load page. ResultClear runs before EndAdSet,
    /// so stage data is reset whether or not an ad plays, and the scene change happens in the
    /// callback.
    /// </summary>
    IEnumerator ExitScene() {
        iTween.AudioTo(AudioBG.gameObject, 0, 1, 1);
        UILoadPage.Instance.ShowLoadPage(1);
        yield return new WaitForSeconds(1f);
        ResultClear();

        EndAdSet(t => GameDate.ToChapter());
    }

    IEnumerator Retry() {
        iTween.AudioTo(AudioBG.gameObject, 0, 1, 1);
        UILoadPage.Instance.ShowLoadPage(1);
        yield return new WaitForSeconds(1f);
        ResultClear();

        EndAdSet(t => GameDate.ToGame());
    }

    IEnumerator ToSelectSong() {
        iTween.AudioTo(AudioBG.gameObject, 0, 1, 1);
        UILoadPage.Instance.ShowLoadPage(1);
        yield return new WaitForSeconds(1f);
        ResultClear();

        EndAdSet(t => UnityEngine.SceneManagement.SceneManager.LoadScene("SelectSong_Midi"));
    }

    void ResultClear() {
        GameDate.StageReset();
    }

    /// <summary>
    /// Switching to MessageBox stops repeat taps and the back key while the prompt is open. The box
    /// is shown with event 2, which OnMessageResultOK checks for.
    /// </summary>
    void OnBntMouseDown_RAd(int index, GameObject bnt) {
        if (MyProcess == Process.Standby) {
            SEPlayOneShot(SE_Click);
            MyProcess = Process.MessageBox;
            MessageBox.ShowMessageBox(2, LanguageDate[14], LanguageDate[15]);
        }
    }
    void OnBntMouseDown_Retry(int index, GameObject bnt) {
        SEPlayOneShot(SE_Click);
        bnt.GetComponent<UIBtn>().UIZoomOut(0.5f);

        StartCoroutine(Retry());
    }

    void OnBntMouseDown_Next(int index, GameObject bnt) {
        SEPlayOneShot(SE_Click);
        bnt.GetComponent<UIBtn>().UIZoomOut(0.5f);
        StartCoroutine(ToSelectSong());
    }

    /// <summary>
    /// Cancel and No both return to Standby through this handler.
    /// </summary>
    void OnMessageResultCancel(int eventID) {
        SEPlayOneShot(SE_Click);
        MyProcess = Process.Standby;
    }

    /// <summary>
    /// Only the ad prompt (event 2) is handled. The ad button is hidden before the ad so the reward
    /// can be claimed once per visit, and MyProcess stays MessageBox until AdsManagerCallBackEvent
    /// or the reward message sets Standby.
    /// </summary>
    void OnMessageResultOK(int eventID) {
        if (eventID == 2) {
            RAdBnt.gameObject.SetActive(false);
            SEPlayOneShot(SE_Click);

            //拿回獎勵
            UnitySingletonG<AdsManager>.Instance.ShowRewardedAd(AdsManagerCallBackEvent);
        }
    }

    /// <summary>
    /// Event ids are the ones given to the Show calls: 3 gems, 4 crystals, 6 tip, 16 FPS tip, and
    /// -1 the ad reward. Positive ids continue the chain. The -1 message only returns to Standby,
    /// so the ad reward does not restart the chain.
    /// </summary>
    void MessageSkip(int EventID) {
        SEPlayOneShot(SE_Click);
        switch (EventID) {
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
        if (EventID > 0) {
            StartCoroutine(RewardMessageCheck());
        }
    }
    /// <summary>
    /// Only the first pending item, in the order gems, crystals, tip, FPS tip, is shown per pass.
    /// When none is left, the exit buttons appear.
    /// </summary>
    IEnumerator RewardMessageCheck() {
        yield return new WaitForSeconds(0.5f);
        if (isReward_Gem) {
            vRewardMessage.ShowGetGem(3, "+"+ GemReward);
            SEPlayOneShot(SE_Get);
        } else if (isReward_Crystal) {
            vRewardMessage.ShowGetCrystal(4, "+"+ CrystalReward);
            SEPlayOneShot(SE_Get);
        } else if(isTipUnlock) {
            isTipUnlockMessage();
        } else if(isFPSTip) {
            isFPSTipMessage();
        } else {
            StartCoroutine(NextShowSet());
        }
    }

    void isTipUnlockMessage() {
        vRewardMessage.Message.fontSize = 45;
        vRewardMessage.ShowMessage(6, "完整版本，敬請期待。");
        // The second message is built from LanguageDate[10], the chapter number and
        // LanguageDate[11].
        vRewardMessage.ShowMessage(6, LanguageDate[10] + GameDate.chapter +LanguageDate[11]);
    }

    void isFPSTipMessage() {
        vRewardMessage.Message.fontSize = 35;
        vRewardMessage.Message.lineSpacing = 1.2f;
        vRewardMessage.ShowMessage(16, LanguageDate[13]);
    }

    /// <summary>
    /// Achievements run alongside the reveal. Retry is hidden in ads mode, and input unlocks 0.5
    /// seconds after the buttons appear.
    /// </summary>
    IEnumerator NextShowSet() {
        StartCoroutine(PlayGameCheck());
        UI_Next.transform.gameObject.SetActive(true);
        if (!GameDate.isAdsMode) {
            UI_Retry.transform.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.5f);
        MyProcess = Process.Standby;
    }

    void AdSet() {
        // The reward button appears only when no interstitial is due on exit: the game is pro, or
        // fewer than 600 have passed since the last auto ad and its count is under 3. It also
        // needs 450 since the last offer and a reachable network. AdTime is stamped only when the
        // button is shown.
        if (GameDate.ProVersion1 == false && (GameDate.AutoAdTime + 600 < Time.realtimeSinceStartup || GameDate.AutoAdCount >= 3)) {

        } else {
            if (GameDate.AdTime + 450 < Time.realtimeSinceStartup && Application.internetReachability != NetworkReachability.NotReachable) {
                GameDate.AdTime = Time.realtimeSinceStartup;
                RAdBnt.gameObject.SetActive(true);
            }
        }
        Debug.Log("realtime"+Time.realtimeSinceStartup);
    }

    /// <summary>
    /// Pro versions go straight to the callback with Null. Otherwise an interstitial plays when 600
    /// have passed or the count is at 3. The count grows with each one and resets to 0 after
    /// passing 3: timed ads take it to 1, 2, 3, then the next exit forces an ad and resets it.
    /// </summary>
    void EndAdSet(System.Action<AdsManager.AdsResult> callback) {
        if (GameDate.ProVersion1 == true) {
            callback(AdsManager.AdsResult.Null);
        } else {
            if (GameDate.AutoAdTime + 600 < Time.realtimeSinceStartup || GameDate.AutoAdCount >= 3) {
                GameDate.AutoAdTime = Time.realtimeSinceStartup;
                GameDate.AutoAdCount++;
                if (GameDate.AutoAdCount > 3) {
                    GameDate.AutoAdCount = 0;
                }
                UnitySingletonG<AdsManager>.Instance.ShowInterstitialAd(callback);
            } else {
                callback(AdsManager.AdsResult.Null);
            }
        }
    }

    /// <summary>
    /// Maps a ShowResult. A finished reward ad grants 10 gems through message -1, whose dismissal
    /// returns to Standby. Other outcomes return to Standby at once, with the error sound only for
    /// a failed reward ad.
    /// </summary>
    void AdCallBackEvent(ShowResult result, bool isRewardAd) {
        switch (result) {
            case ShowResult.Finished:
                if (isRewardAd) {
                    //發獎勵
                    GameDate.AddGem(10);
                    vRewardMessage.ShowGetGem(-1, "+10");
                    SEPlayOneShot(SE_Get);
                } else {
                    MyProcess = Process.Standby;
                }
                break;
            case ShowResult.Skipped:
                MyProcess = Process.Standby;
                break;
            case ShowResult.Failed:
                MyProcess = Process.Standby;
                if (isRewardAd) {
                    SEPlayOneShot(SE_Error);
                }
                break;
        }
    }

    /// <summary>
    /// Same mapping for AdsManager results. A Null result matches no case and leaves MyProcess
    /// unchanged.
    /// </summary>
    void AdsManagerCallBackEvent(AdsManager.AdsResult result) {
        switch (result) {
            case AdsManager.AdsResult.Finished:
                //發獎勵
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
    /// Assigning the clip and calling Play restarts the single source, so a new effect cuts off the
    /// one playing.
    /// </summary>
    void SEPlayOneShot(AudioClip SEClip) {
        SEPlayer.clip = SEClip;
        SEPlayer.Play();
    }

    public Text SynchronizeInfo;
    /// <summary>
    /// The text stays for 3 seconds and then fades through Tool_iTween over 0.5.
    /// </summary>
    IEnumerator SynchronizeInfoShow(string info) {
        SynchronizeInfo.gameObject.SetActive(true);
        SynchronizeInfo.text = info;
        yield return new WaitForSeconds(3);
        SynchronizeInfo.GetComponent<Tool_iTween>().ColorOut(0.5f);
    }

    /// <summary>
    /// Runs only with network access. Codes 1 and 2 show success or in-progress text, -1 and -2
    /// share one failure text, and 0 and 3 are only logged.
    /// </summary>
    void UploadCloudData_Synchronize() {
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            CloudDataSystem.UploadCloudData_Synchronize(t => {
                switch (t) {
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

    IEnumerator PlayGameCheck() {
        // Incremental counters are sent before the connection check. Rank 6 does not count as a
        // clear.
        if (GameDate.Rank <= 1) {
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_fullcombo_x_10, 1, 10);
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_fullcombo_x_100, 1, 100);
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_fullcombo_x_1000, 1, 1000);
        }
        if (GameDate.Rank <= 5) {
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_clear_x_20, 1, 20);
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_clear_x_200, 1, 200);
            SocietySystem.UploadIncrementAchievement(PlayGame_ID.achievement_clear_x_1500, 1, 1500);
        }
        yield return new WaitForSeconds(0.3f);
        // Pattern 3 maps to normal, 2 to hard and 0 to master, and pattern 1 unlocks none of
        // these. Every threshold that holds unlocks its achievement, so 100 total full combos
        // unlocks all five crowns.
        if (SocietySystem.isConnection) {
            if (GameDate.Rank == 0) {
                switch (GameDate.MidiPatternId) {
                    case 3:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_all_perfect__normal);
                        break;
                    case 2:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_all_perfect__hard);
                        break;
                    case 0:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_all_perfect__master);
                        break;
                }
            }
            if (GameDate.Rank <= 1) {
                switch (GameDate.MidiPatternId) {
                    case 3:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_fullcombo__normal);
                        break;
                    case 2:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_fullcombo__hard);
                        break;
                    case 0:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_fullcombo__master);
                        break;
                }
            }
            if (GameDate.Rank <= 2) {
                switch (GameDate.MidiPatternId) {
                    case 3:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_rank_a__normal);
                        break;
                    case 2:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_rank_a__hard);
                        break;
                    case 0:
                        SocietySystem.UnlockAchievement(PlayGame_ID.achievement_rank_a__master);
                        break;
                }
            }
            // Crown checks need both a new saved score and a true result from
            // UpdateTotalFullCombo.
            if (isNewScore && MidiSongLib.UpdateTotalFullCombo()) {
                if (MidiSongLib.TotalFullCombo >= 100) {
                    SocietySystem.UnlockAchievement(PlayGame_ID.achievement_diamond_crown);
                }
                if (MidiSongLib.TotalFullCombo >= 50) {
                    SocietySystem.UnlockAchievement(PlayGame_ID.achievement_ruby_crown);
                }
                if (MidiSongLib.TotalFullCombo >= 20) {
                    SocietySystem.UnlockAchievement(PlayGame_ID.achievement_gold_crown);
                }
                if (MidiSongLib.TotalFullCombo >= 10) {
                    SocietySystem.UnlockAchievement(PlayGame_ID.achievement_silver_crown);
                }
                if (MidiSongLib.TotalFullCombo >= 1) {
                    SocietySystem.UnlockAchievement(PlayGame_ID.achievement_copper_crown);
                }
                if (GameDate.chapter == 1) {
                    SocietySystem.submitLeaderboards(PlayGame_ID.leaderboard_rhythm_mode__fullcombo_rank, MidiSongLib.TotalFullCombo);
                }
            }
            if (GameDate.chapter == 1) {
                // Max-combo leaderboards are sent only when the stored per-chapter best is beaten,
                // and that stored best is then updated.
                if (GameDate.MaxCombo > PlayerResultDate.C1RankMaxCombo) {
                    SocietySystem.submitLeaderboards(PlayGame_ID.leaderboard_max_combo_rank__chapter1, GameDate.MaxCombo);
                    PlayerResultDate.C1RankMaxCombo = GameDate.MaxCombo;
                }
                if (isNewScore && MidiSongLib.UpdateTotalHighestScore()) {
                    SocietySystem.submitLeaderboards(PlayGame_ID.leaderboard_rhythm_mode_rank, MidiSongLib.TotalHighestScore);
                }
            } else if(GameDate.chapter == 2) {
                if (GameDate.MaxCombo > PlayerResultDate.C2RankMaxCombo) {
                    SocietySystem.submitLeaderboards(PlayGame_ID.leaderboard_max_combo_rank__chapter2, GameDate.MaxCombo);
                    PlayerResultDate.C2RankMaxCombo = GameDate.MaxCombo;
                }
            }
        }
        yield return new WaitForEndOfFrame();
    }

    IEnumerator UploadFullComboStat(int Sid, int Pid) {
        // Builds an id such as "S007P2" for song 7 and pattern 2, zero-padding the song id to 3
        // digits.
        string InputId = "S" + Sid.ToString("000") + "P" + Pid;
        Parse.ParseQuery<Parse.ParseObject> query = Parse.ParseObject.GetQuery("StatFullCombo")
            .WhereEqualTo("PId", InputId);
        System.Threading.Tasks.Task<Parse.ParseObject> q = query.FirstAsync();
        // The task is polled every 0.3 seconds because the coroutine cannot await it.
        while (q.IsCompleted == false) {
            yield return new WaitForSeconds(0.3f);
        }
        if (q.IsCanceled == false && q.IsFaulted == false) {
            if (q.Result != null) {
                Parse.ParseObject T = q.Result;
                T.Increment("Count", 1);
                // Increments Count on the first matching row. The save is started but not waited
                // on.
                T.SaveAsync();
            } else {
                Debug.Log("查詢錯誤");
            }
        } else {
            Debug.Log("查詢錯誤");
        }
    }

    /// <summary>
    /// Sends a Unity Analytics custom event with the song and pattern id. RankSet calls it for
    /// ranks 0 and 1.
    /// </summary>
    void UploadFullComboStat_Unity(int Sid, int Pid) {
        string TableName = "MidiFullCombo";
        IDictionary<string, object> EventData = new Dictionary<string, object>();
        EventData.Add("SongId", Sid);
        EventData.Add("PatternId", Pid);
        Analytics.CustomEvent(TableName, EventData);
    }
}
