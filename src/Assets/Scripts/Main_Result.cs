/*
 * Runs the result screen after a song. Start wires the callbacks, then the UIIn coroutine lays out
 * the UI and computes completion, rank and star value into GameDate. It also saves the song record
 * and applies chapter-stage rewards and challenges, then animates the numbers. Reward displays are
 * queued as actions in Messages, and MessageSkip runs one per call, first from UIIn and then from
 * each message's skip callback; once the queue is empty, the Next and Retry buttons appear.
 * MyProcess moves from Ready to Reward to Standby, gating the buttons and the Android back key;
 * ExitScene sets it back to Ready and resets stage data before changing scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 一般遊戲結算: 判定數, 連擊, 分數, 完成度, 評價; 儲存歌曲紀錄;
/// 章節地圖的關卡: 前進值, 道具值, 瓶子/精靈經驗與挑戰; 事件關卡的挑戰結果
/// </summary>
public class Main_Result : MonoBehaviour
{
    public AudioSource AudioBG;
    private AudioSource SEPlayer;
    private float GameLength;

    public enum Process
    {
        Ready,
        Reward,
        Standby
    }
    public Process MyProcess;

    public Camera Camera_2D;
    public Text UI_SongName;
    public GameObject UI_Line;
    public DiffStarSet UI_DiffStar;
    public GameObject UI_DiffIcon;
    public UIBtn UI_Retry;
    public UIBtn UI_Next;
    public GameObject BGFrameTop;
    public GameObject BGFrameBelow;

    //判定數, 最大連擊/音符數, 分數, 完成度
    public GameObject UI_Perfect, UI_Good, UI_Bad, UI_Combo;
    public UINumber Perfect_Number, Good_Number, Bad_Number, Combo_Number, Combo_NumberMax, Score, Complete_Number;
    public GameObject UI_Rank;
    public Texture2D[] RankTexture;

    public AudioClip SE_Click, SE_Get, SE_Clear, SE_Fail;

    public Message_Reward vRewardMessage;
    public UIEventResult UI_EventResult;
    public UIAchievementResult UI_AchievementResult;
    public Text SynchronizeInfo;

    //結算後依序顯示的訊息
    private Queue<System.Action> Messages = new Queue<System.Action>();

    private void Start()
    {
        GameDate.NowScene = GameDate.SceneType.Result;
        SEPlayer = GetComponent<AudioSource>();

        UI_Retry.OnBntMouseDown += OnBntMouseDown_Retry;
        UI_Next.OnBntMouseDown += OnBntMouseDown_Next;
        vRewardMessage.MessageSkip += MessageSkip;
        UI_EventResult.MessageSkip += MessageSkip;
        UI_AchievementResult.MessageSkip += MessageSkip;

        // Floored at 1 so the star-value division in ResultCal can't divide by zero.
        GameLength = Mathf.Max(GameDate.SongLength, 1);
        GameDate.ComboPlay++;
        // Dialog texts load once here, because the sync message in UIIn reads them.
        if (DialogDate.ProcessDates.Count == 0)
            DialogDate.LoadAllDates();
        StartCoroutine(UIIn());
    }

    private void UIInitial()
    {
        float ScreenRatio = (float)Screen.width / (float)Screen.height;
        // Wider screens get a smaller size: 1920×1080 (ratio 1.78) gives 40, and 1024×768 (ratio
        // 1.33) gives 50.
        Camera_2D.orthographicSize = ScreenRatio > 1.7f ? 40 : ScreenRatio > 1.55f ? 44 : ScreenRatio > 1.4f ? 46 : 50;
        UI_SongName.text = GameDate.AudioName;
        Tool_UIConvert.PosConvert_Top(UI_DiffIcon.transform.parent.gameObject, 50f, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Below(UI_Retry.gameObject, 50f, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Below(UI_Next.gameObject, 50f, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Top(BGFrameTop, 50, Camera_2D.orthographicSize);
        Tool_UIConvert.PosConvert_Below(BGFrameBelow, 50, Camera_2D.orthographicSize);
    }

    //完成度, 評價, 難度星數 (同組合模式的算法)
    private void ResultCal()
    {
        // Chapters 2 and 3 weight a Good at 7; other chapters weight it at 6.
        float Good = GameDate.chapter == 2 || GameDate.chapter == 3 ? 7 : 6;
        // For 100 notes, all Perfect, with a max combo of 100: 100×10×8.5/100 = 85, plus
        // 100×15/100 = 15, totals 100. Bad counts 1 and Miss counts nothing, and the result is
        // clamped to 0–100.
        if (GameDate.NoteTotal > 0)
            GameDate.Complete = Mathf.Clamp(((GameDate.Perfect_P + GameDate.Perfect) * 10 + GameDate.Good * Good + GameDate.Bad) * 8.5f / GameDate.NoteTotal
                + GameDate.MaxCombo * 15f / GameDate.NoteTotal, 0, 100);
        else
            GameDate.Complete = 0;

        // Ranks 0 and 1 need more than 100 notes: every note Perfect, or a full combo. Otherwise
        // completion bands apply, where 85 gives 3 and 60 or less gives 6.
        if (GameDate.Perfect + GameDate.Perfect_P == GameDate.NoteTotal && GameDate.NoteTotal > 100)
            GameDate.Rank = 0;
        else if (GameDate.MaxCombo == GameDate.NoteTotal && GameDate.NoteTotal > 100)
            GameDate.Rank = 1;
        else
            GameDate.Rank = GameDate.Complete > 90 ? 2 : GameDate.Complete > 80 ? 3 : GameDate.Complete > 70 ? 4 : GameDate.Complete > 60 ? 5 : 6;
        GameDate.PreviousRank = GameDate.Rank;

        // For GameLength 120 and NoteTotalPower 600, the star value is 5.0; lengths under 45 are
        // fixed at 0.5, and the result is clamped to 0.5–20.
        GameDate.StarValue = GameLength < 45 ? 0.5f : Mathf.Clamp(GameDate.NoteTotalPower / GameLength, 0.5f, 20);
        Combo_NumberMax.SetNumber(GameDate.NoteTotal);
    }

    //歌曲紀錄: 評價與完成度只在更好時更新
    private void SongResultSave()
    {
        int ID = GameDate.SongID;
        // Difficulty is 1-based, while the record arrays are 0-based.
        int Diff = GameDate.Difficulty - 1;
        PlayerResultDate.Save_MaxCombo(GameDate.MaxCombo);
        // The max combo is saved even when the ID is outside the song list; only the per-song
        // record is skipped.
        if (ID >= (GameDate.UseBasicSong ? GameDate.BasicSongDates.Count : GameDate.SongDates.Count))
            return;
        //內建歌曲與玩家歌曲的紀錄欄位相同
        dynamic Song = GameDate.UseBasicSong ? (object)GameDate.BasicSongDates[ID] : GameDate.SongDates[ID];
        // NewRecord changes the song's arrays in place before the save calls below write them.
        NewRecord(Song.Rank, Song.CP, Song.Star, Diff);
        Song.NewRankSave(ID, Diff);
        Song.NewCPSave(ID, Diff);
        Song.NewStarSave(ID, Diff);
        Song.ReadyEndTimeSave(ID);
        Song.QuietTimeSave(ID);
    }

    private static void NewRecord(int[] Rank, float[] CP, float[] Star, int Diff)
    {
        // The star is replaced when the rank improves (a lower number is better), completion
        // improves, or no star exists yet. This check must come before the two lines below
        // overwrite Rank and CP.
        if (GameDate.Rank < Rank[Diff] || GameDate.Complete > CP[Diff] || Star[Diff] <= 0)
            Star[Diff] = GameDate.StarValue;
        Rank[Diff] = Mathf.Min(Rank[Diff], GameDate.Rank);
        CP[Diff] = Mathf.Max(CP[Diff], GameDate.Complete);
    }

    //章節地圖的關卡 (瓶子或事件精靈); 失敗(評價E)不增加任何數值
    private void ChapterResult()
    {
        // Rank 6 fails; rank 5 or better clears.
        bool Clear = GameDate.Rank <= 5;
        if (GameDate.stageType == GameDate.StageType.Event)
        {
            Clear = Clear && EventTargetClear();
            SEPlayer.PlayOneShot(Clear ? SE_Clear : SE_Fail);
            if (GameDate.bonusType == GameDate.BonusType.BossEvent)
                Messages.Enqueue(() => UI_EventResult.BounsResultShow(1, Clear));
            else
                Messages.Enqueue(() => UI_EventResult.ChallengeResultShow(1, Clear));
        }
        // An event's result message is already queued, but BasisMode or a failure adds no progress
        // or rewards.
        if (GameDate.BasisMode || !Clear)
            return;

        int Exp = PlayerResultDate.CalBottleExp(GameDate.MaxCombo, true);
        GameDate.Add_chapterProgress(Exp);
        GameDate.Add_chapterItemVaule(GameDate.MaxCombo);
        if (GameDate.stageType == GameDate.StageType.Event)
        {
            // BonusVaule feeds the elf experience and, for AddGem stages, the gem count too.
            bool LvUp = ElfLvDate.AddElfExp((int)GameDate.BonusVaule);
            Messages.Enqueue(() => vRewardMessage.ShowElfEXP(2, ""));
            if (LvUp)
                Messages.Enqueue(() => vRewardMessage.ShowElfLvUp(2));
            if (GameDate.bonusType == GameDate.BonusType.AddGem)
            {
                GameDate.AddGem((int)GameDate.BonusVaule);
                Messages.Enqueue(() => vRewardMessage.ShowGetGem(2, "+" + GameDate.BonusVaule));
            }
            // Event stages stop here, so they skip bottle experience and challenges.
            return;
        }

        PlayerResultDate.GetBottleMaxExp();
        PlayerResultDate.AddBottleExp(Exp);
        // Built after AddBottleExp, so it shows the updated totals.
        string ExpText = "+" + Exp + "  " + PlayerResultDate.GetBottleExp() + " / " + PlayerResultDate.GetBottleMaxExp();
        Messages.Enqueue(() => vRewardMessage.ShowBottleExp(2, ExpText));
        if (PlayerResultDate.CheckBottleLVUp())
            Messages.Enqueue(() => vRewardMessage.ShowBottleLvUp(2));
        ChallengeResult();
    }

    //事件目標 (同 UIEventResult 顯示的目標)
    private bool EventTargetClear()
    {
        // Floored at 1 so the percentage targets can't divide by zero.
        int Notes = Mathf.Max(GameDate.NoteTotal, 1);
        int Perfect = GameDate.Perfect + GameDate.Perfect_P;
        switch (GameDate.targetType)
        {
            case GameDate.TargetType.RankS: return GameDate.Rank <= 1;
            case GameDate.TargetType.RankA: return GameDate.Rank <= 2;
            case GameDate.TargetType.RankB: return GameDate.Rank <= 3;
            case GameDate.TargetType.Hard: return GameDate.Difficulty >= 3;
            case GameDate.TargetType.Master: return GameDate.Difficulty >= 4;
            case GameDate.TargetType.FullCombo: return GameDate.MaxCombo >= GameDate.NoteTotal;
            case GameDate.TargetType.Combo: return GameDate.MaxCombo >= GameDate.TargetVaule;
            case GameDate.TargetType.Perfect: return Perfect >= GameDate.TargetVaule;
            // Integer division truncates: a combo of 149 out of 200 notes gives 74.
            case GameDate.TargetType.ComboPer: return GameDate.MaxCombo * 100 / Notes >= GameDate.TargetVaule;
            case GameDate.TargetType.PerfectPer: return Perfect * 100 / Notes >= GameDate.TargetVaule;
            default: return true;
        }
    }

    //瓶子的挑戰: 達成的升級並給獎勵, 新開放的挑戰
    private void ChallengeResult()
    {
        // st indexes the per-chapter lists that ByChapter picks.
        int c = GameDate.chapter, st = GameDate.Stage;
        PlayerResultDate.LoadchapterStats(c, st);
        ChallengeDate.LoadChallengeDate();
        ChallengeDate.AllChallengeDateSet();
        int Notes = Mathf.Max(GameDate.NoteTotal, 1);
        int Perfect = GameDate.Perfect + GameDate.Perfect_P;
        // The array's order matches the challenge type index T used in CheckResult.
        float[] Result = {
            ByChapter(PlayerResultDate.C1_BottleMaxLV, PlayerResultDate.C2_BottleMaxLV, PlayerResultDate.C3_BottleMaxLV)[st],
            ByChapter(PlayerResultDate.chapter1_Cleared, PlayerResultDate.chapter2_Cleared, PlayerResultDate.chapter3_Cleared)[st],
            ByChapter(PlayerResultDate.chapter1_SRANK, PlayerResultDate.chapter2_SRANK, PlayerResultDate.chapter3_SRANK)[st],
            Perfect, GameDate.MaxCombo, Perfect * 100 / Notes, GameDate.MaxCombo * 100 / Notes, GameDate.Complete };
        for (int Type = 0; Type < ChallengeDate.MaxItem; Type++)
        {
            // Copied per pass so each queued lambda keeps its own type; a for-loop variable is
            // shared by every closure.
            int T = Type;
            if (ChallengeDate.CheckResult(T, Result[T], GameDate.Difficulty))
            {
                if (ChallengeDate.ChallengeBonus[T] == ChallengeDate.BonusType.AddGem)
                    GameDate.AddGem((int)ChallengeDate.BonusValue[T]);
                else
                    GameDate.AddCrystal((int)ChallengeDate.BonusValue[T]);
                ChallengeDate.ChallengeLvUp(T);
                Messages.Enqueue(() => UI_AchievementResult.ShowAchievementResult(T, 3));
            }
        }
        // Runs after the level-up pass, so it sees the levels raised there.
        for (int Type = 0; Type < ChallengeDate.MaxItem; Type++)
        {
            int T = Type;
            if (ChallengeDate.CheckNewChallenges(T) && ChallengeDate.ChallengeUnlock(T))
                Messages.Enqueue(() => UI_AchievementResult.ShowNewChallenges(T, 3));
        }
    }

    private static List<int> ByChapter(List<int> c1, List<int> c2, List<int> c3)
    {
        // Any chapter other than 2 or 3 uses chapter 1's lists.
        return GameDate.chapter == 2 ? c2 : GameDate.chapter == 3 ? c3 : c1;
    }

    IEnumerator UIIn()
    {
        UIInitial();
        UILoadPage.Instance.BlackPageFadeOut(0.5f);
        // Results, saves and rewards are all computed in the first frame, before any wait.
        ResultCal();
        SongResultSave();
        ChapterResult();
        AudioBG.Play();
        UI_Line.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        UI_SongName.gameObject.SetActive(true);
        UI_DiffIcon.SetActive(true);
        UI_DiffStar.ShowStar(GameDate.StarValue, true);

        GameObject[] Rows = { UI_Perfect, UI_Good, UI_Bad, UI_Combo, Score.transform.parent.gameObject };
        UINumber[] Numbers = { Perfect_Number, Good_Number, Bad_Number, Combo_Number, Score };
        // The Bad row shows Miss and Bad combined, and the score is truncated to int.
        int[] Values = { GameDate.Perfect + GameDate.Perfect_P, GameDate.Good, GameDate.Miss + GameDate.Bad, GameDate.MaxCombo, (int)StageData.Score };
        for (int i = 0; i < Rows.Length; i++)
        {
            yield return new WaitForSeconds(0.2f);
            Rows[i].SetActive(true);
            Numbers[i].SetNumber(0.7f, Values[i]);
        }
        yield return new WaitForSeconds(0.7f);
        Complete_Number.transform.parent.gameObject.SetActive(true);
        Complete_Number.SetNumber(GameDate.Complete.ToString("0.00") + "%");
        // Rank ranges 0–6 here, so RankTexture needs at least seven entries.
        UI_Rank.GetComponent<Renderer>().material.mainTexture = RankTexture[GameDate.Rank];
        UI_Rank.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        // Upload codes 1, 2 and any negative value show a sync note for three seconds; other codes
        // show nothing.
        CloudDataSystem.UploadCloudData_Synchronize(t =>
        {
            if (t == 1 || t == 2 || t < 0)
                StartCoroutine(SynchronizeInfoShow(DialogDate.GetProcessDates(9, t == 1 ? 39 : t == 2 ? 38 : 40)));
        });
        MyProcess = Process.Reward;
        // An EventID of 0 skips the click sound, and this call shows the first queued message or
        // the buttons.
        MessageSkip(0);
    }

    //下一個訊息, 沒有則顯示按鈕
    private void MessageSkip(int EventID)
    {
        if (EventID > 0)
            SEPlayer.PlayOneShot(SE_Click);
        if (Messages.Count > 0)
        {
            Messages.Dequeue()();
            SEPlayer.PlayOneShot(SE_Get);
        }
        else if (MyProcess == Process.Reward)
        {
            UI_Next.gameObject.SetActive(true);
            UI_Retry.gameObject.SetActive(GameDate.stageType != GameDate.StageType.Event);
            MyProcess = Process.Standby;
        }
    }

    private void Update()
    {
        // The Android back key acts as Next only once the buttons are shown.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape) && MyProcess == Process.Standby)
            OnBntMouseDown_Next(0, UI_Next.gameObject);
    }

    private void OnBntMouseDown_Retry(int index, GameObject bnt)
    {
        StartCoroutine(ExitScene(bnt, GameDate.ToGame));
    }

    //事件關卡回章節地圖, 其他回選歌
    private void OnBntMouseDown_Next(int index, GameObject bnt)
    {
        if (GameDate.stageType == GameDate.StageType.Event)
            StartCoroutine(ExitScene(bnt, GameDate.ToChapter));
        else
            StartCoroutine(ExitScene(bnt, () => SceneManager.LoadScene("SelectSong")));
    }

    IEnumerator ExitScene(GameObject bnt, System.Action Next)
    {
        // Ready stops the back key and MessageSkip from acting again during the exit.
        MyProcess = Process.Ready;
        SEPlayer.PlayOneShot(SE_Click);
        bnt.GetComponent<UIBtn>().UIZoomOut(0.5f);
        iTween.AudioTo(AudioBG.gameObject, 0, 1, 1f);
        UILoadPage.Instance.ShowLoadPage(1);
        yield return new WaitForSeconds(1f);
        // Stage data resets after the one-second fade, just before the next scene loads.
        GameDate.StageReset();
        Next();
    }

    IEnumerator SynchronizeInfoShow(string info)
    {
        SynchronizeInfo.gameObject.SetActive(true);
        SynchronizeInfo.text = info;
        yield return new WaitForSeconds(3);
        SynchronizeInfo.GetComponent<Tool_iTween>().ColorOut(0.5f);
    }
}
