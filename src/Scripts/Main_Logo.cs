/*
 * Runs the logo scene's startup through the coroutine Start, which sets a test-mode flag, sizes
 * the screen on mobile, shows a loading page, creates the sound-effect player, seeds first-run
 * player values, initializes basic song data, adds platform helper objects and then loads the
 * TitleScreen scene through ToGame. DateInfoSet is a serializable group of three strings exposed
 * on the component. SECreation and PatternCreation are separate coroutines that copy or read
 * bundled files and also end by calling ToGame. PopUPTip fills in a localized storage-permission
 * notice, and its OK button leads to ToGame as well.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Parse;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

[System.Serializable]
public class DateInfoSet
{
	public string Type1;
	public string Type2;
	public string Type3;
}

public class Main_Logo : MonoBehaviour
{
	public DateInfoSet DateInfo;
	public Font TextFont;
	public Texture2D cameraTexture;
    public Text PopUPTitle;
    public Text PopUPMessage;

    void OnEnable()
    {

    }

    void OnDisable()
    {

	}

    /// <summary>
    /// 玩家初始資料創建
    /// </summary>
    void PlayerDateInitial()
    {
        // A stored 0, which is also the default when the key has never been set, marks a first
        // run; the flag is saved before the values are seeded, so later launches skip this block.
        if (PlayerPrefs.GetInt("PlayerDateInitial", 0) == 0)
        {
            PlayerPrefs.SetInt("PlayerDateInitial", (int)GAMEDATE_STATE.Open);
            PlayerPrefs.Save();

            // Each local starts at -1, so every check below takes its fallback: Gem 100, Crystal
            // 200, G_SongCount 5 and N_SongCount 0.
            int Gem = -1;
            int Crystal = -1;
            int G_SongCount = -1;
            int N_SongCount = -1;

            if (Gem != -1)
            { GameDate.Gem = Gem; }
            else
            { GameDate.Gem = 100; }

            if (Crystal != -1)
            { GameDate.Crystal = Crystal; }
            else
            { GameDate.Crystal = 200; }

            if (G_SongCount != -1)
            { GameDate.G_SongCount = G_SongCount; }
            else
            { GameDate.G_SongCount = 5; }

            if (N_SongCount != -1)
            { GameDate.N_SongCount = N_SongCount; }
            else
            { GameDate.N_SongCount = 0; }
        }
    }

    IEnumerator Start()
	{
        // This flag is written on every launch, not only on the first.
        PlayerPrefs.SetInt("InTestMode", (int)GAMEDATE_STATE.Open);

        iTween._cameraTexture = cameraTexture;
        // InitialSetting runs only on Android and iOS players; every other platform skips it.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            UnitySingletonG<ScreenResolutionManager>.Instance.InitialSetting();
		} 
		// The waits stagger the steps: 0.2 s passes before the load page appears, then 0.5 s more
		// before the systems are created.
		yield return new WaitForSeconds (0.2f);
		UILoadPage.Instance.ShowLoadPage2 (true, 0.4f);
		yield return new WaitForSeconds (0.5f);
        UnitySingletonG<SEPlayerSystem>.Instance.Creation();
        // First-run currency and song counts are seeded before the basic song data is initialized.
        PlayerDateInitial();
        GameDate.BasicSongDatesInitial();

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // Looking the helper up by name keeps a single helper object per platform if this
                // scene loads again; other platforms add none.
                if (!GameObject.Find("AndroidManager"))
                {
                    GameObject go = new GameObject("AndroidManager");
                    go.AddComponent<AndroidToolManager>();
                }
                break;
            case RuntimePlatform.IPhonePlayer:
                if (!GameObject.Find("IOSManager"))
                {
                    GameObject go = new GameObject("IOSManager");
                    go.AddComponent<IOSAudioPlayerManager>();
                    go.AddComponent<IOSStoreManager>();
                    go.AddComponent<IOSRequestAuthorization>();
                }
                break;
        }
        

        StartCoroutine(ToGame());
    }

	/// <summary>
	/// Applies TextFont to the shared GUI skin's labels and buttons on every GUI pass.
	/// </summary>
	void OnGUI()
	{
		GUI.skin.label.font = TextFont;
		GUI.skin.button.font = TextFont;
	}

    //SE創建
    IEnumerator SECreation()
    {
        // Copies SE00 to SE23 from StreamingAssets into persistent storage, skipping any copy that
        // already exists with a nonzero length.
        for (int SEID = 0; SEID < 24; SEID++)
        {
            string SEpath = Application.streamingAssetsPath + "/SE" + (SEID).ToString("00") + ".wav";
            string savepath = Application.persistentDataPath + "/SE" + (SEID).ToString("00") + ".wav";
            FileInfo f = new FileInfo(savepath);
            // A zero-length file counts as missing, so an earlier empty write is done again.
            if (!File.Exists(savepath) || f.Length <= 0)
            {
                WWW SEwww = new WWW(SEpath);
                yield return SEwww;

                if (!string.IsNullOrEmpty(SEwww.error))
                {
                    Debug.Log(SEwww.error);
                }
                byte[] getData = SEwww.bytes;
                File.WriteAllBytes(savepath, getData);
                SEwww.Dispose();
            }
        }
        // Then 18 ranked files follow, R1 to R3 each with indices 00 to 05, for example
        // SE_R2_05.wav.
        for (int R = 1; R < 4; R++)
        {
            for (int i = 0; i < 6; i++)
            {
                string SEpath = Application.streamingAssetsPath + "/SE_R" + R + "_" + i.ToString("00") + ".wav";
                string savepath = Application.persistentDataPath + "/SE_R" + R + "_" + i.ToString("00") + ".wav";
                FileInfo f = new FileInfo(savepath);
                if (!File.Exists(savepath) || f.Length <= 0)
                {
                    WWW SEwww = new WWW(SEpath);
                    yield return SEwww;

                    if (!string.IsNullOrEmpty(SEwww.error))
                    {
                        Debug.Log(SEwww.error);
                    }
                    byte[] getData = SEwww.bytes;
                    File.WriteAllBytes(savepath, getData);
                    SEwww.Dispose();
                }
            }
        }
        StartCoroutine(ToGame());
    }

    //譜面創建
    IEnumerator PatternCreation()
    {
        string DirPath = string.Empty;
        DirPath = "jar:file://" + Application.dataPath + "!/assets/";
        string SaveDirPath = Application.persistentDataPath + "/SongPattern/SongPattern";
        int chapter = 1;

        // The loop bounds cover a single file: song 000, chapter 1, stage 0 and difficulty 1,
        // which gives SongPattern000_C1_S0_1.txt.
        for (int songID = 0; songID < 1; songID++)
        {
            for (int Stage = 0; Stage < 1; Stage++)
            {
                for (int Diff = 1; Diff < 2; Diff++)
                {
                    string filepath2 = DirPath + "SongPattern/SongPattern" + (songID).ToString("000") + "_C" + chapter + "_S" + Stage + "_" + Diff + ".txt";
                    string filepath = Application.streamingAssetsPath + "/SongPattern/SongPattern" + (songID).ToString("000") + "_C" + chapter + "_S" + Stage + "_" + Diff + ".txt";
                    string savepath = SaveDirPath + (songID).ToString("000") + "_C" + chapter + "_S" + Stage + "_" + Diff + ".txt";

                    Debug.Log(filepath2);
                    Debug.Log(filepath);
                    FileInfo f = new FileInfo(savepath);

                    // The file is read only when the saved copy is missing or empty; the fetched
                    // text is split on newlines and each line is logged, and nothing is written to
                    // savepath.
                    if (!File.Exists(savepath) || f.Length <= 0)
                    {
                        WWW www = new WWW(filepath);
                        yield return www;

                        if (string.IsNullOrEmpty(www.error))
                        {
                            string content = www.text;
                            char[] separatingChars = { '\n' };
                            string[] words = content.Split(separatingChars);
                            foreach (string word in words)
                            {
                                Debug.Log(word);
                            }
                            www.Dispose();
                        }
                        else
                        {
                            Debug.Log(www.error);
                        }
                    }
                }
            }
        }

        StartCoroutine(ToGame());
    }

    IEnumerator ToGame()
	{
		// Waits 0.2 s before loading the TitleScreen scene, which replaces this one.
		yield return new WaitForSeconds (0.2f);
        SceneManager.LoadScene("TitleScreen");
	}

    //PopUP提示
    void PopUPTip()
    {
        // Traditional Chinese and generic Chinese share one text, Simplified Chinese has its own,
        // and every other language gets English.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseTraditional:
            case SystemLanguage.Chinese:
                PopUPTitle.text = "注意事項 !";
                PopUPMessage.text = "遊戲必須開啟[儲存]權限，以獲取手機內音樂資料，請開啟權限重新啟動APP";
                break;
            case SystemLanguage.ChineseSimplified:
                PopUPTitle.text = "注意事项 !";
                PopUPMessage.text = "游戏必须开启[储存]权限，以获取手机内音乐资料，请开启权限重新启动APP";
                break;
            default:
                PopUPTitle.text = "NOTE !";
                PopUPMessage.text = "The game must have [Storage] permission to get the music data in the phone, please open the permission to restart the app.";
                break;
        }
        // The popup is shown by activating the parent object of the title text.
        PopUPTitle.transform.parent.gameObject.SetActive(true);

    }

    //前往標題畫面
    public void PopUPMessageOK()
    {
        // Leaves the popup through the same delayed TitleScreen load that the startup path uses.
        StartCoroutine(ToGame());
    }
}
