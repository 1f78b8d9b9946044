/*
 * Plays the credits scene. A shared "MainBG" audio source plays the staff track once, and each
 * frame StaffMove places the scenery and the credits in proportion to how far the track has
 * played. UI_In runs a timed sequence: the bottle slides in, the elf appears, music particles run,
 * and near the track's end the bottle fades and the elf leaves. StaffEnd then fades the camera and
 * audio, destroys the audio object, optionally uploads cloud data and loads SelectChapter. The
 * Skip button starts StaffEnd directly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Staff
/// </summary>
public class Main_Staff : MonoBehaviour
{
    #region 變數宣告

    /// <summary>
    /// 程式遊戲流程
    /// </summary>
    public enum Process
    {
        /// <summary>
        /// 準備
        /// </summary>
        Ready = 0,
        /// <summary>
        /// 待機
        /// </summary>
        Standby = 1,
        /// <summary>
        /// 讀取new
        /// </summary>
        isLoading = 2,
        /// <summary>
        /// done
        /// </summary>
        wait = 3,
    }

    /// <summary>
    /// 指出現在的遊戲程序，預設為Ready
    /// </summary>
    public Process MyProcess;

    /// <summary>
    /// 遊戲主要相機，需外部連結，在此存取以減少Call(效能)
    /// </summary>
    public Camera MainCamera;

    
    /// <summary>
    /// BasicSet 主頁面 BGM
    /// </summary>
    private AudioSource MainBG;
    /// <summary>
    /// Bottle slides in at the start and is faded and scaled up near the end.
    /// </summary>
    public GameObject Bottle;
    /// <summary>
    /// Sakura is dimmed toward a translucent grey as the elf leaves.
    /// </summary>
    public GameObject Sakura;

    /// <summary>
    /// 出現精靈.
    /// </summary>
    public GameObject Elf;
    /// <summary>
    /// Its parent is switched on six seconds in, and the point itself is hidden when the elf
    /// appears.
    /// </summary>
    public GameObject ElfInPoint;

    public GameObject ElfInFX;

    /// <summary>
    /// Its texture offset scrolls by a fixed amount each frame, so the scroll speed follows the
    /// frame rate.
    /// </summary>
    public Renderer Sea;
    public ParticleSystem FX_Music_01;
    public ParticleSystem FX_Music_02;


    public GameObject ENDText;
    /// <summary>
    /// Staff的transform(Base)
    /// </summary>
    public Tool_transform_Base Staff;
    /// <summary>
    /// Scene_move的transform(Base)
    /// </summary>
    public Tool_transform_Base Scene_Move;

    public float MoveSpeed = 1f;
    /// <summary>
    /// Horizontal distance Scene_Move travels over the whole track.
    /// </summary>
    public float SeaDistance = 1000f;
    /// <summary>
    /// Vertical distance the credits travel over the whole track, applied on top of a -110 starting
    /// offset.
    /// </summary>
    public float StaffHight = 650f;

    public UIBtn Skip;

    public AudioClip SE_Click01;
    public AudioClip SE_StartGame;
    #endregion

    #region  Main
    // Use this for initialization
    void Start()
    {
        // The handler ignores the button index and object and just starts StaffEnd.
        Skip.OnBntMouseDown += OnBntMouseDown_Skip;

        iTween.CameraFadeAdd();

        // Reuses an existing object named "MainBG" if one exists; otherwise it creates one with an
        // AudioSource so GetComponent below finds a source.
        GameObject MainBG_OBJ = GameObject.Find("MainBG");
        if (!MainBG_OBJ)
        {
            MainBG_OBJ = new GameObject("MainBG");
            MainBG_OBJ.AddComponent<AudioSource>();
        }

        MainBG = MainBG_OBJ.GetComponent<AudioSource>();
        MainBG.clip = (AudioClip)Resources.Load("Audio/BG_Staff");
        // The track plays once, because StaffMove treats its playback position as the scene's
        // timeline.
        MainBG.loop = false;
        MainBG.volume = GameDate.MainBGVolume;
        MainBG.Play();

        //有打破全部章節的最終記錄 0=第一次 1=第二次
        if (!DialogDate.Chapter1_EndStory)
        {
            Skip.gameObject.SetActive(true);
        }
        else
        {
            DialogDate.SaveEndStory();
            Skip.gameObject.SetActive(false);
        }

        StartCoroutine(UI_In());
    }

    // Update is called once per frame
    void Update()
    {
        StaffMove();
        Sea.material.mainTextureOffset += new Vector2(0.001F, 0);
    }

    void StaffMove()
    {
        if (MainBG.clip.length > 0)
        {
            // Fraction of the track played, from 0 to 1. For example, halfway through with
            // SeaDistance 1000 and StaffHight 650, the scenery sits at x = -500 and the credits at
            // y = 650 × 0.5 − 110 = 215. The length check above prevents division by zero.
            float POS = MainBG.time / MainBG.clip.length;

            //距離算法: 兩岸節距* (目前音樂時間 / 音樂的總時間)
            Scene_Move.transform.localPosition = new Vector3(-SeaDistance * POS, 0, 0);

            //距離算法: StaffHigth * ( 目前音樂時間 / 音樂的總時間)
            Staff.transform.localPosition = new Vector3(0, StaffHight * POS - 110, 0);
        }
    }
    #endregion
    #region UI初始化

    /// <summary>
    /// UI初始化.
    /// </summary>
    void UIInitial()
    {
        // Aspect ratio, width over height.
        float u = (float)Screen.width / (float)Screen.height;

        //畫面大小
        MainCamera.orthographicSize = Mathf.Clamp(88f / u, 50f,88f/u);
    }
    
    #endregion

    #region 場態轉換
    #region UI_In
    IEnumerator UI_In()
    {
        UIInitial();
        //瓶子進場特效
        iTween.MoveFrom(Bottle.transform.parent.gameObject, iTween.Hash
        (
            "position", Bottle.transform.position + new Vector3(-120, 0, 0),
            "easetype", iTween.EaseType.easeOutSine,
            "time", 20
        ));

        // Timeline: the elf point appears at 6 s, the elf at 10 s, the bottle at 12 s and the
        // particles at 14 s.
        yield return new WaitForSeconds(6);
        ElfInPoint.transform.parent.gameObject.SetActive(true);
        yield return new WaitForSeconds(4);

        //精靈進場
        ElfInFX.SetActive(true);
        ElfInPoint.SetActive(false);
        Elf.SetActive(true);

        yield return new WaitForSeconds(2);
        Bottle.SetActive(true);
        yield return new WaitForSeconds(2);

        // The emission modules are struct handles, but setting enabled on these copies still
        // switches emission on the particle systems.
        ParticleSystem.EmissionModule R1 = FX_Music_01.emission;
        ParticleSystem.EmissionModule R2 = FX_Music_02.emission;
        R1.enabled = true;
        R2.enabled = true;

        //瓶子遠去
        yield return new WaitForSeconds(MainBG.clip.length - MainBG.time - 10);
        // The preceding wait ends about 10 seconds before the track finishes, so the bottle fade
        // and the elf's exit play during the last part of the music.
        Bottle.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0, 0, 0, 0), 2);
        iTween.ScaleTo(Bottle, new Vector3(1.2f, 1.2f, 1), 2);

        yield return new WaitForSeconds(3);
        //精靈遠去
        iTween.Stop(Elf);
        // Waits one frame so the stopped tweens are gone before the new move is added to the elf.
        yield return new WaitForEndOfFrame();
        iTween.MoveTo(Elf, Elf.transform.position + new Vector3(100, 50, 0), 10);
        Sakura.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.3f, 0.3f, 0.3f, 0.3f), 0.5f);

        R1.enabled = false;
        R2.enabled = false;

        yield return new WaitForSeconds(5);
        // After a final 5 seconds the scene ends through StaffEnd.
        StartCoroutine(StaffEnd());
    }
    #endregion

    #region StaffEnd
    IEnumerator ToTitleScreen()
    {
        MyProcess = Process.wait;


        yield return new WaitForSeconds(0.5f);

        //場景淡出
        iTween.CameraFadeTo(1.0f, 1f);
        iTween.AudioTo(MainBG.gameObject, 0, 1f, 1f);
        yield return new WaitForSeconds(1f);

        //刪除音源.
        Destroy(MainBG.gameObject);

        SceneManager.LoadScene("TitleScreen");
    }

    IEnumerator StaffEnd()
    {
        //場景淡出
        iTween.CameraFadeTo(1.0f, 1f);
        // Fades the music volume to 0 over one second, matching the one-second camera fade.
        iTween.AudioTo(MainBG.gameObject, 0, 1f, 1f);
        yield return new WaitForSeconds(1f);

        // The audio object is destroyed, so the next scene must find or create its own.
        Destroy(MainBG.gameObject);

        // Uploads saved data only when the comparison call returns true.
        if (CloudDataSystem.ComparisonCloudData())
        {
            CloudDataSystem.UploadCloudData_Synchronize(null, null);
        }

        SceneManager.LoadScene("SelectChapter");
    }

    void OnBntMouseDown_Skip(int index, GameObject Btn)
    {
        StartCoroutine(StaffEnd());
    }
    #endregion
    #endregion
}
