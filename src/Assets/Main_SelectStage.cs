/*
 * Runs a debug panel drawn with Unity's immediate-mode GUI that reads and edits the game's saved
 * state directly. Start loads GameDate, adds the iOS manager object when needed, and caches the
 * current chapter's progress and move values into Progress and Move through chapterProgressSet.
 * Button handlers change static stores (GameDate, DialogDate, ElfLvDate, PlayerResultDate) and
 * PlayerPrefs. After each change they call chapterProgressSet again so the button labels show the
 * new numbers on the next GUI pass. The "GO Chapter" button leaves through ExitScene, and short
 * confirmations appear on TipMessage through the timed ShowMessage coroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class Main_SelectStage : MonoBehaviour
{
    /// <summary>
    /// Text object used for confirmations; it must be assigned in the inspector because every
    /// message path uses it without a check.
    /// </summary>
    public GUIText TipMessage;

    /// <summary>
    /// Copy of the current chapter's progress, used only in button labels and refreshed by
    /// chapterProgressSet.
    /// </summary>
    private float Progress = 0f;
    /// <summary>
    /// Copy of the current chapter's move value, shown with three decimals in labels and refreshed
    /// by chapterProgressSet.
    /// </summary>
    private float Move = 0f;
    /// <summary>
    /// Font applied to the label and button skins at the start of every OnGUI pass.
    /// </summary>
    public Font TFont;

    #region Main

    void OnEnable()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
                {
                    break;
                }
        }
    }

    void OnDisable()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
                {
                    break;
                }
        }
    }

    void Start()
    {
        // Loads stored data first, because chapterProgressSet at the end of Start reads the
        // chapter fields this fills.
        GameDate.DateInitialLoad();

        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
                {
                    break;
                }
            case RuntimePlatform.IPhonePlayer:
                {
                    // Lookup by name keeps re-entering the scene from adding a second manager; the
                    // one object carries both the iOS audio and store components.
                    if (!GameObject.Find("IOSManager"))
                    {
                        GameObject Manager = new GameObject("IOSManager");
                        Manager.AddComponent<IOSAudioPlayerManager>();
                        Manager.AddComponent<IOSStoreManager>();
                    }
                    break;
                }
        }

        chapterProgressSet();

        // Frees assets left over from the previous scene and then forces a garbage collection.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    void Update()
    {
    }
    void OnGUI()
    {
        GUI.skin.label.font = TFont;
        GUI.skin.button.font = TFont;

        // Clears three stored account keys to empty strings and saves at once.
        if (GUI.Button(new Rect(5, 0, 150, 80), "Save:"))
        {
            PlayerPrefs.SetString("ParseUser_ObjectId", string.Empty);
            PlayerPrefs.SetString("ParseUser_name", string.Empty);
            PlayerPrefs.SetString("ParseUser_Password", string.Empty);
            PlayerPrefs.Save();
        }

        if (GUI.Button(new Rect(5, 100, 150, 80), "FrameRate-" + GameDate.FrameRate))
        {
            // Each press lowers the rate by one and clamps it to 50–70. For example, 60 becomes
            // 59, 50 stays 50, and a stored 80 drops to 70.
            GameDate.FrameRate--;
            GameDate.FrameRate = Mathf.Clamp(GameDate.FrameRate, 50, 70);
        }
        if (GUI.Button(new Rect(205, 0, 150, 80), "移動進度+20: " + Progress.ToString()))
        {
            // Any chapter number other than 2 or 3 falls to chapter 1 through default. The
            // increase has no upper bound.
            switch (GameDate.chapter)
            {
                case 1:
                default:
                    GameDate.chapter1_Progress += 20;
                    PlayerPrefs.SetFloat("chapter1_Progress", GameDate.chapter1_Progress);
                    break;
                case 2:
                    GameDate.chapter2_Progress += 20;
                    PlayerPrefs.SetFloat("chapter2_Progress", GameDate.chapter2_Progress);
                    break;
                case 3:
                    GameDate.chapter3_Progress += 20;
                    PlayerPrefs.SetFloat("chapter3_Progress", GameDate.chapter3_Progress);
                    break;
            }
            // Re-reads the chapter values so the labels show the new progress.
            chapterProgressSet();
        }
        if (GUI.Button(new Rect(205, 100, 150, 80), "移動進度-20: " + Progress.ToString()))
        {
            switch (GameDate.chapter)
            {
                case 1:
                default:
                    // Floors at zero. For example, 10 minus 20 gives -10, which is reset to 0
                    // before it is stored.
                    GameDate.chapter1_Progress -= 20;
                    if (GameDate.chapter1_Progress < 0)
                        GameDate.chapter1_Progress = 0;
                    PlayerPrefs.SetFloat("chapter1_Progress", GameDate.chapter1_Progress);
                    break;
                case 2:
                    GameDate.chapter2_Progress -= 20;
                    if (GameDate.chapter2_Progress < 0)
                        GameDate.chapter2_Progress = 0;
                    PlayerPrefs.SetFloat("chapter2_Progress", GameDate.chapter2_Progress);
                    break;
                case 3:
                    GameDate.chapter3_Progress -= 20;
                    if (GameDate.chapter3_Progress < 0)
                        GameDate.chapter3_Progress = 0;
                    PlayerPrefs.SetFloat("chapter3_Progress", GameDate.chapter3_Progress);
                    break;
            }
            chapterProgressSet();
        }
        if (GUI.Button(new Rect(405, 0, 150, 80), "前進值+10: " + Move.ToString("0.000")))
        {
            // The move value is changed through GameDate's own method, +10 per press, rather than
            // by editing fields here.
            GameDate.Add_chapterProgress(10);
            chapterProgressSet();
        }
        if (GUI.Button(new Rect(405, 100, 150, 80), "前進值-5: " + Move.ToString("0.000")))
        {
            GameDate.Add_chapterProgress(-5);
            chapterProgressSet();
        }
        if (GUI.Button(new Rect(605, 0, 150, 80), "重置劇情對話"))
        {
            DialogDate.ReRoleDialog_Progress();
        }

        if (GUI.Button(new Rect(605, 100, 150, 80), "重置結束劇情"))
        {
            // Sets the end-story flag back to true and stores it as 1; Main_Staff reads this flag
            // to decide whether its Skip button is shown.
            DialogDate.Chapter1_EndStory = true;
            PlayerPrefs.SetInt("Chapter1_EndStory", 1);
        }

        if (GUI.Button(new Rect(760, 0, 150, 80), "劇情對話進度+1:" + DialogDate.RoleDialog_Progress1))
        {
            // Takes the current dialog progress, adds one and passes it to DialogDate to store; no
            // range check is made here.
            int 過渡 = DialogDate.RoleDialog_Progress1 + 1;
            DialogDate.SaveRoleDialog_Progress(過渡);
        }

        if (GUI.Button(new Rect(920, 0, 150, 80), "劇情對話進度-1:" + DialogDate.RoleDialog_Progress1))
        {
            int 過渡 = DialogDate.RoleDialog_Progress1 - 1;
            DialogDate.SaveRoleDialog_Progress(過渡);
        }

        if (GUI.Button(new Rect(5, 200, 150, 80), "GO Chapter"))
        {
            // Leaves through the coroutine so that unused assets are released before the chapter
            // scene is loaded.
            StartCoroutine(ExitScene());
        }
        if (GUI.Button(new Rect(400, 200, 150, 80), "HitFXShow:" + GameDate.HitFXShow))
        {
            GameDate.HitFXShow = !GameDate.HitFXShow;
        }
        if (GUI.Button(new Rect(205, 200, 150, 80), "前進值-10: " + Move.ToString("0.000")))
        {
            // Lowers the current chapter's move value by 10, floored at 0 (7 becomes 0). Unlike
            // the progress buttons, this writes nothing to PlayerPrefs.
            switch (GameDate.chapter)
            {
                case 1:
                default:
                    GameDate.chapter1_MoveValue -= 10f;
                    if (GameDate.chapter1_MoveValue < 0)
                        GameDate.chapter1_MoveValue = 0;
                    break;
                case 2:
                    GameDate.chapter2_MoveValue -= 10f;
                    if (GameDate.chapter2_MoveValue < 0)
                        GameDate.chapter2_MoveValue = 0;
                    break;
                case 3:
                    GameDate.chapter3_MoveValue -= 10f;
                    if (GameDate.chapter3_MoveValue < 0)
                        GameDate.chapter3_MoveValue = 0;
                    break;
            }

            chapterProgressSet();
        }
        if (GUI.Button(new Rect(605, 200, 150, 80), "初次遊玩重置: " + GameDate.FirstPlay))
        {
            // Marks first play both in memory and in storage, then saves immediately.
            GameDate.FirstPlay = true;
            PlayerPrefs.SetInt("FirstPlay", 1);
            PlayerPrefs.Save();
        }
        if (GUI.Button(new Rect(5, 300, 150, 80), "預設歌曲 資料重置"))
        {
            GameDate.BasicSongDatesRemove();
        }
        if (GUI.Button(new Rect(200, 300, 150, 80), "瓶子等級 Max"))
        {
            BottleLvUp();
        }
        if (GUI.Button(new Rect(400, 300, 150, 80), "瓶子等級 重置"))
        {
            BottleLvReSet();
        }
        if (GUI.Button(new Rect(600, 300, 150, 80), "C1事件精靈LVUp+" + ElfLvDate.C1_ElfLv[0]))
        {
            C1_ElfLVUp();
        }
        if (GUI.Button(new Rect(800, 300, 150, 80), "事件精靈_LV重置t"))
        {
            ElfLVReSet();
        }
        if (GUI.Button(new Rect(2, 400, 150, 80), "增加寶石Gem:" + GameDate.Gem))
        {
            // Adds 200 gems and shows a one-second confirmation.
            GameDate.AddGem(200);
            StartCoroutine(ShowMessage("AddGem Success", 1f));
        }
        if (GUI.Button(new Rect(200, 400, 150, 80), "全部歌曲 資料重置"))
        {
            GameDate.SongDatesRemove();
            GameDate.BasicSongDatesRemove();
            StartCoroutine(ShowMessage("Remove Success", 1f));
        }
        if (GUI.Button(new Rect(400, 400, 150, 80), "玩家資料全部重置"))
        {
            // Full reset, in this order: first-play flag, player data, dialog progress, elf
            // levels, result data, and finally the item keys through ReItem.
            GameDate.FirstPlay = true;
            PlayerPrefs.SetInt("FirstPlay", 1);
            GameDate.ResetPlayerDate();
            DialogDate.ReRoleDialog_Progress();
            ElfLvDate.RestElfDate();
            PlayerResultDate.ResetPlayerResultDate();
            ReItem();
            StartCoroutine(ShowMessage("ResetPlayerDate Success", 1f));
        }
        if (GUI.Button(new Rect(600, 400, 150, 80), "第一章解鎖:" + GameDate.UnlockChapter1))
        {
            // Works as a toggle. Without the pro version, the button unlocks it; otherwise it
            // stores -1 as chapter 1's unlock value and saves. Song data is rebuilt in both cases.
            if (GameDate.ProVersion1 == false)
            {
                GameDate.UnlockProVersion1();
                StartCoroutine(ShowMessage("解鎖 Ch1 Success", 1f));
            }
            else
            {
                GameDate.UnlockChapter1 = -1;
                PlayerPrefs.SetInt("UnlockChapter1", GameDate.UnlockChapter1);
                PlayerPrefs.Save();
                StartCoroutine(ShowMessage("封鎖 Ch1 Success", 1f));
            }
            GameDate.AddSongDate();
        }

        // Crystal and gem counters, drawn 120 pixels in from the right screen edge.
        GUI.Label(new Rect(Screen.width - 120, 90, 200, 30), "Crystal:" + GameDate.Crystal);
        GUI.Label(new Rect(Screen.width - 120, 120, 200, 30), "Gem:" + GameDate.Gem);
    }

    IEnumerator ExitScene()
    {
        // Yielding on the unload operation waits until it completes. Then come a collection, a
        // 0.2-second pause, and the scene change inside GameDate.ToChapter.
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        yield return new WaitForSeconds(0.2f);
        GameDate.ToChapter();
    }
    #endregion

    #region ShowMessage & CloseMessage
    // ----------------- //
    // ShowMessage
    // Show "message" on GUIText in "ShowTime" sec
    private IEnumerator ShowMessage(string message, float ShowTime)
    {
        TipMessage.text = message;
        TipMessage.gameObject.SetActive(true);
        // Each call hides the text after its own delay, so the timer of an earlier call can hide a
        // message shown later.
        yield return new WaitForSeconds(ShowTime);
        TipMessage.gameObject.SetActive(false);
    }
    // ShowMessage
    // Show "message" on GUIText
    private void ShowMessage(string message)
    {
        TipMessage.text = message;
        TipMessage.gameObject.SetActive(true);
    }
    // ----------------- //
    // CloseMessage
    // Close the GUIText
    private void CloseMessage()
    {
        TipMessage.gameObject.SetActive(false);
    }
    #endregion

    #region BottleLvSet
    void BottleLvUp()
    {
        // Writes level 3 to 30 keys, one per chapter 1–3 and bottle 0–9 (for example
        // "chapter2_BottleLv_7"), and saves once per chapter.
        for (int i = 1; i < 4; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                PlayerPrefs.SetInt("chapter" + i + "_BottleLv_" + j, 3);
            }
            PlayerPrefs.Save();
        }
    }
    void BottleLvReSet()
    {
        // Sets the same 30 bottle keys to level 0 and saves once per chapter.
        for (int i = 1; i < 4; i++)
        {
            for (int j = 0; j < 10; j++ )
            {
                PlayerPrefs.SetInt("chapter" + i + "_BottleLv_" + j, 0);
            }
            PlayerPrefs.Save();
        }
    }
    #endregion

    #region ElfLvUp
    void C1_ElfLVUp()
    {
        // Index 0 sets the level for all ten entries. The level cycles from 0 to 5 and then wraps:
        // from 5 the next value, 6, becomes 0.
        int LV = ElfLvDate.C1_ElfLv[0] + 1;

        if (LV > 5)
            LV = 0;

        // Writes the same level to entries 0–9 in memory and under the keys C1_ElfLv_0 to
        // C1_ElfLv_9, so the array needs at least ten slots.
        for (int i = 0; i < 10; i++ )
        {
            ElfLvDate.C1_ElfLv[i] = LV;
            PlayerPrefs.SetInt("C1_ElfLv_" + i, LV);
        }
        PlayerPrefs.Save();
    }

    void ElfLVReSet()
    {
        ElfLvDate.RestElfDate();
    }
    #endregion

    #region ReItem
    void ReItem()
    {
        // Deletes item keys 0–39 and 100–139 for chapters 1–3, 240 keys in total; PlayerPrefs
        // ignores keys that do not exist.
        for (int i = 1; i < 4; i++)
        {
            for (int j = 0; j < 40; j++)
            {
                PlayerPrefs.DeleteKey("chapter" + i + "_Item_" + j);
            }
            for (int j = 100; j < 140; j++)
            {
                PlayerPrefs.DeleteKey("chapter" + i + "_Item_" + j);
            }
            
        }
    }
    #endregion

    void chapterProgressSet()
    {
        // Uses the same chapter mapping as the buttons: any chapter number other than 2 or 3 reads
        // chapter 1's values.
        switch (GameDate.chapter)
        {
            case 1:
            default:
                Progress = GameDate.chapter1_Progress;
                Move = GameDate.chapter1_MoveValue;
                break;
            case 2:
                Progress = GameDate.chapter2_Progress;
                Move = GameDate.chapter2_MoveValue;
                break;
            case 3:
                Progress = GameDate.chapter3_Progress;
                Move = GameDate.chapter3_MoveValue;
                break;
        }
    }

    IEnumerator AndroidSEReSave()
    {
        ShowMessage("Loading");
        //SE
        for (int SEID = 0; SEID < 24; SEID++)
        {
            string SEpath = Application.streamingAssetsPath + "/SE" + SEID.ToString("00") + ".wav";
            string savepath = Application.persistentDataPath + "/SE" + SEID.ToString("00") + ".wav";

            WWW SEwww = new WWW(SEpath);
            yield return SEwww;

            if (!string.IsNullOrEmpty(SEwww.error))
            {
                Debug.Log(SEwww.error);
            }

            //讀取ＤＡＴＡ成消Byte[]
            byte[] bytes = SEwww.bytes;

            //存至本機/儲存成.wav
            System.IO.File.WriteAllBytes(savepath, bytes);

            SEwww.Dispose();
        }
        //RoleSE
        for (int R = 1; R < 3; R++)
        {
            for (int i = 0; i < 6; i++)
            {
                string SEpath = Application.streamingAssetsPath + "/SE_R" + R + "_" + i.ToString("00") + ".wav";
                string savepath = Application.persistentDataPath + "/SE_R" + R + "_" + i.ToString("00") + ".wav";

                WWW SEwww = new WWW(SEpath);
                yield return SEwww;

                if (!string.IsNullOrEmpty(SEwww.error))
                {
                    Debug.Log(SEwww.error);
                }

                //讀取ＤＡＴＡ成消Byte[]
                byte[] bytes = SEwww.bytes;

                //存至本機/儲存成.wav
                System.IO.File.WriteAllBytes(savepath, bytes);

                SEwww.Dispose();
            }
        }
        CloseMessage();
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ShowMessage("SESaveSuccess", 1f));
    }
}
