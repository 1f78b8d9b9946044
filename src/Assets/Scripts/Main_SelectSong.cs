/*
 * Runs the song-select scene as one state machine: the MyProcess value is checked by most input
 * handlers so only the current screen reacts. The main camera slides along x between panels: 0 for
 * song slots, 200 to 400 for the preview, -200 to -400 for the album or folder grid, and -600 to
 * -800 for one album's tracks. Start builds the slots from GameDate; on Android and desktop an
 * empty slot leads through a picker to SongDateSet, and a filled one leads to a preview that loads
 * audio and sets difficulty and time mode. Starting a game or the editor copies the chosen song
 * into GameDate, clears the object lists and changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine.UI;


using UnityEngine.SceneManagement;

using Prime31;



/// <summary>
/// MonoBehaviour that must share its GameObject with an AudioSource, used for sound effects, and a
/// FileBrowser; Start fetches both with GetComponent and subscribes to the browser's result events.
/// </summary>
public class Main_SelectSong : MonoBehaviour {
	
	/// <summary>
	/// Scene states. SelectSong is the slot list, SetAlbum the album or folder grid, SetSong one
	/// album's track list, and Preview the song detail panel. isLoading and wait block input while
	/// coroutines run. MessageBox and SongTimeSet hold while a dialog or the time setter is open.
	/// SwitchAlbum and SwitchAlbum2 mark the slide-out and refill halves of a page change, and
	/// ReadyDelSong is the mode where a slot is picked for deletion.
	/// </summary>
	public enum Process{
		Ready,
		SelectSong,
		SetSong,
		isLoading,
		Preview,
		wait,
		MessageBox,
        SongTimeSet,
        SetAlbum,
        SwitchAlbum,
        SwitchAlbum2,
        ReadyDelSong
	}
	
	/// <summary>
	/// Desktop file picker; its OK and Cancel results land in OnDialogResultOK and
	/// OnDialogResultCancel.
	/// </summary>
	FileBrowser 	MyFileBrowser;
    public GameObject MainCamera;
    public Camera BGCamera;
	/// <summary>
	/// Preview player for the selected song. Its clip is handed to GameDate when a game or the
	/// editor starts, except for player songs on iOS, which play through the native player instead.
	/// </summary>
	public AudioSource AudioBG;
	/// <summary>
	/// Menu music created in Start by GameDate.CreationMainBG; faded to 0 while a preview plays and
	/// back to GameDate.MainBGVolume whenever the preview or track list is left.
	/// </summary>
	private AudioSource MainBG;
	/// <summary>
	/// AudioSource on this object used by SEPlayOneShot; each call replaces its clip, so a new
	/// effect cuts off the one still playing.
	/// </summary>
	private AudioSource SEPlayer;

	/// <summary>
	/// Created by iTween.CameraFadeAdd in Start so the CameraFadeTo calls in ToGame and ToBuy have
	/// an overlay to fade.
	/// </summary>
	private GameObject CameraFadeTexture;
	
	public AudioClip SE_Click;
	public AudioClip SE_NotClick;
	public AudioClip SE_Cutover;
	public AudioClip SE_CutoverDiff;
	public AudioClip SE_StartSong;
	public AudioClip SE_Cancel;
	public AudioClip SE_Error;
	public AudioClip SE_Unlock;
	public AudioClip SE_Get;

    /// <summary>
    /// Written by nearly every coroutine and handler. Coroutines usually set wait or isLoading
    /// first, so clicks and drags are ignored until they set the next interactive state at their
    /// end.
    /// </summary>
    public Process MyProcess;

	/// <summary>
	/// Confirmation and purchase dialog. The integer passed to ShowMessageBox or
	/// ShowStoreMessageBox comes back as EventID in MessageResultOK or MessageResultCancel, which
	/// is how those handlers know which question was answered.
	/// </summary>
	public MessageBox_Store MessageBox;
	/// <summary>
	/// Reward popup shown after an unlock; skipping it returns to Preview through MessageSkip.
	/// </summary>
	public Message_Reward MessageReward;
	/// <summary>
	/// Replaced in Start by Message.Instance, so the Inspector value is overwritten.
	/// </summary>
	public Message LoadMessage;

    /// <summary>
    /// Time-length picker; its close event calls SongTimeSetEnd, which treats a result of 1 as
    /// accept and anything else as cancel.
    /// </summary>
    public SongTimeSet SongLengthSet;
    public UIPatternGenerateSet PatternGenerateSetBox;

	public GameObject PicBg;
	public GameObject SceBg;

    /// <summary>
    /// Dark backdrop shown behind the album and track panels; GetAlbums turns it on and the returns
    /// to the slot list fade it out and disable it.
    /// </summary>
    public Tool_iTweenSet BlackBg;
    public Tool_iTweenSet BGBelowFrame;

	public GameObject UI_SelectSongTitle;

	public UIBtn UI_Back;
	public UIBtn UI_DelSlot;
	public UIBtn UI_GoStoreFrame;
	public Text UI_GoStoreInfo;

	public Text UI_Gem;
	public Text UI_Crystal;

	public Text DelSongTip;

	public GameObject SetSong;
    public Text UI_SongName;
	public Text UI_Length;
	public GameObject UI_Point;
	public ParticleEmitter PointFX;
    /// <summary>
    /// One frame per difficulty 1 to 5, indexed RankDiff - 1. SetSongInfo brings the chosen frame
    /// forward and enlarges it, and a click on any frame cycles the difficulty.
    /// </summary>
    public UIBtn[] SongInfoFrame;
	public GameObject Lock;
	/// <summary>
	/// Index 0 is shown when difficulty 4 is above the song's UnlockDiff, index 1 when difficulty 5
	/// has no note list.
	/// </summary>
	public Sprite[] LockSprite;
	public Text UI_UnlockInfo;
	public Text UI_UnlockInfoTitle;
	public Image Rank;
	/// <summary>
	/// Indexed by Obj.Rank[Obj.RankDiff], so Rank holds one entry per difficulty at positions 1 to
	/// 5.
	/// </summary>
	public Sprite[] RankSprite;
	public UINumber Complete_Num_int;
	public UINumber Complete_Num_decimal;
	public DiffStarSet UI_DiffStar;
    public UIBtn Bnt_PlayBnt;
    public UIBtn Bnt_CreateNewPattern;
    public UIBtn Bnt_PatternGenerateSet;

    public UIBtn TimeToggleButton;
    public GameObject TimeToggleButtonOn;
    public UIBtn TimeSetButton;
    /// <summary>
    /// True when SongLengthSet.ShowCheck() fails for the current song; then the time-mode toggle
    /// and set buttons are hidden, their handlers do nothing and OpenSongSet returns without
    /// opening.
    /// </summary>
    private bool SongSetLock = false;

    public UIBtn SpeedSetBtn_Add;
    public UIBtn SpeedSetBtn_Sub;
    public Text SpeedText;

    /// <summary>
    /// Chooses which lists SongID indexes: BasicSongObject and GameDate.BasicSongDates when true,
    /// SongObject and GameDate.SongDates otherwise. Mixing them up reads the wrong song or runs
    /// past the end of the shorter list.
    /// </summary>
    private bool UseBasicSong = false;
	/// <summary>
	/// Index of the selected song in the list UseBasicSong picks; also the slot that SongDateSet
	/// overwrites after a pick.
	/// </summary>
	private int SongID = 0;
    /// <summary>
    /// Index into LibSongObject of the marked library track, or -1 when none; each path that leaves
    /// the track list or fails a track load resets it to -1.
    /// </summary>
    private int LibID = -1;

    public GameObject Songs;
    /// <summary>
    /// Width of the preview progress bar in local units; UI_Point sits at (time / length - 0.5) *
    /// 114, so it runs from -57 at the start to +57 at the end.
    /// </summary>
    private float LineLength = 114f;
    public GameObject[] SongObjPrefab;
    /// <summary>
    /// One SongObj per GameDate.SongDates entry with the same index; rows are placed after the
    /// unlocked built-in songs.
    /// </summary>
    private List<SongObj> SongObject = new List<SongObj>();
    public GameObject BasicSongObjPrefab;
    /// <summary>
    /// Always as long as GameDate.BasicSongDates: locked songs get a null entry so that SongID
    /// indexes the data list and this list alike.
    /// </summary>
    private List<SongObj> BasicSongObject = new List<SongObj>();
    /// <summary>
    /// Row pitch shared by the slot list and the track list.
    /// </summary>
    private float SongObjHeight = 21;
    /// <summary>
    /// How far the camera may scroll down the slot list: rows * SongObjHeight - ViewHeight, floored
    /// at 0.
    /// </summary>
    private float Songs_ListHeight;
    private float ViewHeight = 42;

    public GameObject LibSongs;
    public GameObject LibSongObjPrefab;
    private List<LibSongObj> LibSongObject = new List<LibSongObj>();
    private float LibSongs_ListHeight;
    /// <summary>
    /// Visible height of the track list, used the same way as ViewHeight for LibSongs_ListHeight.
    /// </summary>
    private float LibViewHeight = 63;

    public Slider SongSlider;

    private Vector3 SongObjStarPos = new Vector3(0, 24, 86.6f);
    private float[] SlidePoint = new float[3]; // 0 : 記錄現在mouse位置 1 : 記錄上個 0 位置 2 : 記錄上個 1 位置
    /// <summary>
    /// Pointer y of the previous frame while dragging; each drag frame moves the camera by the
    /// difference and then stores the new y here.
    /// </summary>
    private float StartPoint;
    /// <summary>
    /// World units per pixel of drag. UIInitial resets it to 100 / Screen.height, so dragging the
    /// full screen height moves the camera 100 units on any device.
    /// </summary>
    private float ScrollSpeed  = 1.0f;
    /// <summary>
    /// Fraction of the remaining distance Mathf.Lerp covers each frame during a fling or a
    /// snap-back, giving an ease-out that slows near the target.
    /// </summary>
    private float MoveEasing   = 0.1f;
    private bool  inertia      = false; // 拖曳後是否有慣性
    /// <summary>
    /// Multiplier from the last few frames of drag distance to the fling target distance.
    /// </summary>
    private float inertiaSpeed = 5.0f;
    /// <summary>
    /// Pixel distance over the last few drag frames at or below which a release holds position
    /// instead of flinging.
    /// </summary>
    private float inertiaOnLimit = 12.0f;
    private float ScrollTargetPos = 0;
    /// <summary>
    /// A fling stops once the camera is more than this many units past either end of the list, so
    /// the snap-back can take over.
    /// </summary>
    private float ScrollTargetLimit = 5f;

    private int AlbumObjID = 0;
    public GameObject AlbumObjs;
    public GameObject AlbumObjPrefab;
    /// <summary>
    /// Scroll range of the album grid, used only for the slider value.
    /// </summary>
    private float AlbumObjs_ListHeight;
    /// <summary>
    /// Home local position of the grid; SwitchAlbum moves the grid up out of view and the fill
    /// coroutines restore this position.
    /// </summary>
    private Vector3 AlbumObjsPos = new Vector3(0, 3, 0);
    private List<AlbumObj> AlbumObject = new List<AlbumObj>();
    /// <summary>
    /// Width and height of one grid cell.
    /// </summary>
    private Vector2 AlbumObjSize = new Vector2(25, 32);
    private float AlbumViewHeight = 60;
    /// <summary>
    /// Columns of the album grid. UIInitial lowers it to 4, and AlbumMax to 8, on screens of aspect
    /// 1.55 or narrower.
    /// </summary>
    private int AlbumWCount = 5;
    /// <summary>
    /// Local position of the top-left grid cell; UIInitial moves it right for the four-column
    /// layout.
    /// </summary>
    private Vector3 AlbumObjStarPos = new Vector3(-50, 20, 86.6f);
    private int ClassType = 1; // 1-資料夾分類 0-專輯分類

    /// <summary>
    /// Used as the number of items per page: page n shows library entries (n - 1) * AlbumMax up to
    /// n * AlbumMax - 1.
    /// </summary>
    private int AlbumMax = 10; //最大專輯數量
    /// <summary>
    /// Pages are counted from 1; PageMax is the rounded-up entry count over AlbumMax for the
    /// current class.
    /// </summary>
    private int PageMax = 1;
    private int NowPage = 1;

    public Text AlbumPageInfo;
    public Text InputTip;
    public UIBtn AlbumAdd;
    public UIBtn AlbumSub;

    public UIBtn Class_Album;
    public UIBtn Class_Folder;

    public InputField SearchSongNameField;
    public Text SearchSongTitie;
    public UIBtn SearchBtn;

    /// <summary>
    /// Unlock title and description pairs filled by LanguageSet; index 1 is shown for a locked
    /// difficulty 4 and index 3 for a difficulty 5 with no note list.
    /// </summary>
    private string[] UnlockInfoTitle = new string[4];
    private string[] UnlockInfo = new string[4];

    /// <summary>
    /// Localized strings filled by LanguageSet in a fixed order and read by position, so inserting
    /// an Add there shifts every later index used in this class.
    /// </summary>
    private List<string> LanguageDate = new List<string>();

    /// <summary>
    /// iOS media track chosen for export; SongDateSet passes it on iOS, and it is cleared whenever
    /// the track list is left or a track load fails.
    /// </summary>
    private MediaPlayerTrack Mytrack;
    /// <summary>
    /// Set after a crystal purchase and never set back to false in this class, so every later scene
    /// exit from this scene uploads.
    /// </summary>
    private bool isSaveToCloud = false;

    private string debugstr = "";

    /// <summary>
    /// Per difficulty index 0 to 4, filled by PatternsCheck for the current song: whether a note
    /// list exists, whether a time mode was saved, and the length to use.
    /// </summary>
    private bool[]  PatternsBool = new bool[5];
    private bool[]  TimeModeBool = new bool[5];
    private float[] TimeModeLength = new float[5];
    /// <summary>
    /// Set only on Android in Start; every use of it sits on an Android path.
    /// </summary>
    private AndroidToolManager AndroidManager;

    public Text SongLoadMessage;

    /// <summary>
    /// Passed through to SongDates.DateInitial; true when the picker was opened by ResetSongPath to
    /// replace the file of an existing slot, false when an empty slot is being filled.
    /// </summary>
    private bool ReSetPath;
    /// <summary>
    /// Set when the OK of message 5 is chosen; it makes OpenSongSet start from the full length and
    /// makes SongTimeSetEnd continue into RePattern. No code here clears it.
    /// </summary>
    private bool isRePattern;

    #region 專輯創建&&資料夾創建
    /// <summary>
    /// Fills the grid for NowPage from the album or folder library, reusing pooled AlbumObj
    /// instances and instantiating the rest, one item every 0.01 s. Only then does it open SetAlbum
    /// and, for albums, start loading covers. It also sets the class buttons without animation to
    /// match ClassType.
    /// </summary>
    IEnumerator SetAlbumObjs_New()
    {
        AlbumObjs.transform.localPosition = AlbumObjsPos;
        StartCoroutine(LoadMessage.OffMessage(0.5f));

        AlbumPageInfo.text = NowPage + "/" + PageMax;
        AlbumPageInfo.transform.parent.gameObject.SetActive(true);
        AlbumAdd.gameObject.SetActive(true);
        AlbumSub.gameObject.SetActive(true);

        int MaxCount = 0;

        if (ClassType == 0)
        {
            MaxCount = SongLibrary.AlbumLib.Count;

            Class_Album.UIOn_NoAction(1.1f);
            Class_Folder.UIOff_NoAction(0.9f);
        }
        else
        {
            MaxCount = SongLibrary.FolderLib.Count;

            Class_Album.UIOff_NoAction(0.9f);
            Class_Folder.UIOn_NoAction(1.1f);
        }

        // With fewer than 6 entries the input tip is shown; LanguageSet chose its text by whether
        // any album exists.
        if (MaxCount < 6) InputTip.gameObject.SetActive(true);
        else InputTip.gameObject.SetActive(false);

        // First library index of the page: page 1 gives 0, page 3 with AlbumMax 10 gives 20. The
        // Clamp keeps a NowPage of 0 from giving a negative start.
        int l = Mathf.Clamp((NowPage - 1), 0, NowPage) * AlbumMax;

        // Stops at the end of the library or after AlbumMax items, whichever comes first; l walks
        // the library while j walks the pool.
        for (int j = 0; l < MaxCount && j < AlbumMax; l++, j++)
        {
            if (j < AlbumObject.Count)
            {
                AlbumObject[j].AlbumId = l;
                AlbumObject[j].ObjId = j;
                if (ClassType == 0) AlbumObject[j].DateInitial(SongLibrary.AlbumLib[l], SongLibrary.AlbumLibSongCount[l]);
                else AlbumObject[j].DateInitial(SongLibrary.FolderLib[l], SongLibrary.FolderLibSongCount[l],true);

                AlbumObject[j].gameObject.SetActive(true);

                yield return new WaitForSeconds(0.01f);
            }
            else
            {
                GameObject gameObject = Object.Instantiate(AlbumObjPrefab, AlbumObjStarPos, new Quaternion(0, 0, 0, 0)) as GameObject;
                AlbumObj aobj = gameObject.GetComponent<AlbumObj>();
                AlbumObject.Add(aobj);

                AlbumObject[j].transform.parent = AlbumObjs.transform;
                // Grid placement by column j % AlbumWCount and row j / AlbumWCount; with 5
                // columns, item 7 sits at (-50 + 25 * 2, 20 - 32 * 1) = (0, -12) relative to the
                // grid.
                AlbumObject[j].transform.localPosition = AlbumObjStarPos + new Vector3(AlbumObjSize.x * (j % AlbumWCount), -AlbumObjSize.y * (j / AlbumWCount), 0);
                // The click handler is added only when an object is created, so reused objects are
                // not subscribed twice.
                aobj.UI_AlbumFrame.GetComponent<UIBtn>().OnBntMouseChick += new UIBtn.OnBtnEvent(OnBntMouseChick_AlbumFrame);
                // AlbumId is the library index sent to the Android calls; ObjId is the pool
                // position.
                aobj.AlbumId = l;
                aobj.ObjId = j;

                if (ClassType == 0) aobj.DateInitial(SongLibrary.AlbumLib[l], SongLibrary.AlbumLibSongCount[l]);
                else aobj.DateInitial(SongLibrary.FolderLib[l], SongLibrary.FolderLibSongCount[l],true);

                yield return new WaitForSeconds(0.01f);
            }
        }

        // Scroll range from the pool size, not from the items on this page: 10 pooled items in 5
        // columns give 10 * 32 / 5 - 60 = 4, and small pools are floored at 0.
        AlbumObjs_ListHeight = Mathf.Clamp((((float)AlbumObjSize.y * AlbumObject.Count / AlbumWCount) - AlbumViewHeight), 0f, ((float)AlbumObjSize.y * AlbumObject.Count / AlbumWCount) - AlbumViewHeight);

        inertia = false;
        ScrollTargetPos = 0;
        // Input opens only after every item exists, so a click cannot reach an item that is still
        // being filled.
        MyProcess = Process.SetAlbum;
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
        SongSliderSet();

        //設置封面
        if (ClassType == 0) StartCoroutine("SetAlbumTexture");
    }

    /// <summary>
    /// Refills the grid after a page or class change. Unlike SetAlbumObjs_New it hides every pooled
    /// object first, so a shorter last page shows no stale items, and it leaves the class buttons
    /// untouched. Started by name from SwitchAlbum so a new page change can stop it.
    /// </summary>
    IEnumerator SetAlbumObjs_Switch()
    {
        for (int i = 0; i < AlbumObject.Count; i++)
        {
            AlbumObject[i].gameObject.SetActive(false);
        }

        // Brings the grid back from where SwitchAlbum slid it before refilling.
        AlbumObjs.transform.localPosition = AlbumObjsPos;
        AlbumPageInfo.text = NowPage + "/" + PageMax;
        AlbumPageInfo.transform.parent.gameObject.SetActive(true);
        AlbumAdd.gameObject.SetActive(true);
        AlbumSub.gameObject.SetActive(true);

        int MaxCount = 0;

        if (ClassType == 0)
        {
            MaxCount = SongLibrary.AlbumLib.Count;
        }
        else
        {
            MaxCount = SongLibrary.FolderLib.Count;
        }       
        
        if (MaxCount < 6) InputTip.gameObject.SetActive(true);
        else InputTip.gameObject.SetActive(false);

        int l = Mathf.Clamp((NowPage - 1), 0, NowPage) * AlbumMax;

        for (int j = 0; (l < MaxCount) && (j < AlbumMax); l++, j++)
        {
            if (j < AlbumObject.Count)
            {
                AlbumObject[j].AlbumId = l;
                AlbumObject[j].ObjId = j;

                if (ClassType == 0) AlbumObject[j].DateInitial(SongLibrary.AlbumLib[l], SongLibrary.AlbumLibSongCount[l]);
                else AlbumObject[j].DateInitial(SongLibrary.FolderLib[l], SongLibrary.FolderLibSongCount[l],true);

                AlbumObject[j].gameObject.SetActive(true);

                yield return new WaitForSeconds(0.01f);
            }
            else
            {
                GameObject gameObject = Object.Instantiate(AlbumObjPrefab, AlbumObjStarPos, new Quaternion(0, 0, 0, 0)) as GameObject;
                AlbumObj aobj = gameObject.GetComponent<AlbumObj>();
                AlbumObject.Add(aobj);

                AlbumObject[j].transform.parent = AlbumObjs.transform;
                AlbumObject[j].transform.localPosition = AlbumObjStarPos + new Vector3(AlbumObjSize.x * (j % AlbumWCount), -AlbumObjSize.y * (j / AlbumWCount), 0);
                aobj.UI_AlbumFrame.GetComponent<UIBtn>().OnBntMouseChick += new UIBtn.OnBtnEvent(OnBntMouseChick_AlbumFrame);
                aobj.AlbumId = l;
                aobj.ObjId = j;

                if (ClassType == 0) aobj.DateInitial(SongLibrary.AlbumLib[l], SongLibrary.AlbumLibSongCount[l]);
                else aobj.DateInitial(SongLibrary.FolderLib[l], SongLibrary.FolderLibSongCount[l],true);

                yield return new WaitForSeconds(0.01f);
            }
        }

        AlbumObjs_ListHeight = Mathf.Clamp((((float)AlbumObjSize.y * AlbumObject.Count / AlbumWCount) - AlbumViewHeight), 0f, ((float)AlbumObjSize.y * AlbumObject.Count / AlbumWCount) - AlbumViewHeight);

        inertia = false;
        ScrollTargetPos = 0;
        MyProcess = Process.SetAlbum;
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
        SongSliderSet();

        //設置封面
        if (ClassType == 0) StartCoroutine("SetAlbumTexture");
    }

    /// <summary>
    /// Slides the grid up out of view over 0.28 s, waits 0.3 s, then moves to SwitchAlbum2 so a
    /// page click during the refill restarts the switch, and refills by name so it can be stopped.
    /// </summary>
    IEnumerator SwitchAlbum()
    {
        iTween.MoveTo(AlbumObjs, iTween.Hash("y", 200, "easetype", iTween.EaseType.easeInSine, "time", 0.28f));
        yield return new WaitForSeconds(0.3f);

        MyProcess = Process.SwitchAlbum2;

        StartCoroutine("SetAlbumObjs_Switch");
    }
    #endregion

    #region Album封面Texture設置

    /// <summary>
    /// Walks the pool in order and, for each item without a cover, waits for AndroidManager to load
    /// that album's texture into SongLibrary.AlbumLibTexture before applying it, pausing 0.1 s
    /// between covers. Items that already have a texture are skipped, so running it again after a
    /// page change continues where it stopped.
    /// </summary>
    IEnumerator SetAlbumTexture()
    {
        for (int i = 0; i < AlbumObject.Count; i++)
        {
            if (!AlbumObject[i].TextureSet)
            {
                yield return StartCoroutine(AndroidManager.GetAlbumTexture(AlbumObject[i].AlbumId));
                AlbumObject[i].AlbumTextureSet(SongLibrary.AlbumLibTexture[AlbumObject[i].AlbumId]);

                yield return new WaitForSeconds(0.1f);
            }
        }
    }
    #endregion

    #region AlbumOBJ按扭事件

    /// <summary>
    /// Opens an album or folder: blocks input with isLoading, shows a progress line and asks
    /// AndroidManager for its track list. Progress arrives in OnGetSongProgress and the result in
    /// OnGetSongEnd.
    /// </summary>
    void OnBntMouseChick_AlbumFrame(int index, GameObject bnt)
    {
        if (MyProcess == Process.SetAlbum)
        {
            SEPlayOneShot(SE_Click);
            bnt.GetComponent<UIBtn>().UIClick();

            // The clickable frame is a child of the AlbumObj, so the component is read from its
            // parent.
            AlbumObj AObj = bnt.transform.parent.GetComponent<AlbumObj>();

            AlbumObjID = AObj.ObjId;

            MyProcess = Process.isLoading;

            SongLoadMessage.gameObject.SetActive(true);
            SongLoadMessage.text = "Get Song List ...  0%";
            if (ClassType == 0)StartCoroutine(AndroidManager.GetAlbumSongList(45f,AObj.AlbumId));
            else StartCoroutine(AndroidManager.GetFolderSongList(45f,AObj.AlbumId));
        }
    }

    /// <summary>
    /// Shared by both arrows: an index of 0 or less pages back and anything higher pages forward.
    /// It is also accepted while a switch runs; the slide restarts only from SetAlbum or
    /// SwitchAlbum2, so a click during the slide (SwitchAlbum) just changes NowPage, which the
    /// refill reads when it begins.
    /// </summary>
    void OnBntMouseDown_AlbumAdd(int index, GameObject bnt)
    {
        if (MyProcess == Process.SetAlbum || MyProcess == Process.SwitchAlbum || MyProcess == Process.SwitchAlbum2)
        {
            SEPlayOneShot(SE_Click);

            bnt.GetComponent<UIBtn>().UIClick();

            if (PageMax > 1)
            {
                if (index <= 0)
                {
                    NowPage--;
                    // Paging wraps: with PageMax 3, going back from page 1 gives 0, which becomes
                    // 3, and going forward from 3 gives 4, which becomes 1.
                    if (NowPage <= 0) NowPage = PageMax;
                }
                else
                {
                    NowPage++;
                    if (NowPage > PageMax) NowPage = 1;
                }

                NowPage = Mathf.Clamp(NowPage, 1, PageMax);

                AlbumPageInfo.text = NowPage + "/" + PageMax;

                if (MyProcess == Process.SetAlbum)
                {
                    MyProcess = Process.SwitchAlbum;
                    StopCoroutine("SetAlbumObjs_Switch");
                    StopCoroutine("SetAlbumTexture");
                    StartCoroutine(SwitchAlbum());
                }
                else if (MyProcess == Process.SwitchAlbum2)
                {
                    MyProcess = Process.SwitchAlbum;
                    StopCoroutine("SetAlbumObjs_Switch");
                    StopCoroutine("SetAlbumTexture");
                    StartCoroutine(SwitchAlbum());
                }
            }
        }
    }

    /// <summary>
    /// Searches the library by the typed text; empty text shows a localized message and nothing is
    /// requested. Results return through OnGetSongEnd like an opened album.
    /// </summary>
    void OnBntMouseDown_SearchBtn(int index, GameObject bnt)
    {
        if (MyProcess == Process.SetAlbum)
        {
            SEPlayOneShot(SE_Click);
            if (SearchSongNameField.text.Length >= 1)
            {       
                MyProcess = Process.isLoading;

                SongLoadMessage.gameObject.SetActive(true);
                SongLoadMessage.text = "Get Song List ...  0%";

                StartCoroutine(AndroidManager.GetSearchSongList(45f, SearchSongNameField.text));
            }
            else LoadMessage.ShowMessage(DialogDate.GetProcessDates(6, 20), true);
        }
    }

    void OnBntMouseDown_ClassSet(int index, GameObject bnt)
    {
        if (MyProcess == Process.SetAlbum)
        {
            SEPlayOneShot(SE_Click);
            ClassSet(index);
        }
    }

    /// <summary>
    /// The clicked button's index becomes ClassType, so the album button must carry index 0 and the
    /// folder button 1. On a real change it recomputes PageMax for the new library, keeps NowPage
    /// if it still fits, and restarts the slide-and-refill the same way a page change does.
    /// </summary>
    void ClassSet(int id)
    {
        if (ClassType != id)
        {
            ClassType = id;

            if (ClassType == 0)
            {
                // Pages are rounded up: 23 albums at 10 per page give 3 pages.
                PageMax = Mathf.CeilToInt((float)SongLibrary.AlbumLib.Count / AlbumMax);
                if (NowPage > PageMax) NowPage = 1;

                Class_Album.UIOn(1.1f);
                Class_Folder.UIOff(0.9f);
            }
            else
            {
                PageMax = Mathf.CeilToInt((float)SongLibrary.FolderLib.Count / AlbumMax);
                if (NowPage > PageMax) NowPage = 1;

                Class_Album.UIOff(0.9f);
                Class_Folder.UIOn(1.1f);
            }

            NowPage = Mathf.Clamp(NowPage, 1, PageMax);

            AlbumPageInfo.text = NowPage + "/" + PageMax;

            if (MyProcess == Process.SetAlbum)
            {
                MyProcess = Process.SwitchAlbum;
                StopCoroutine("SetAlbumObjs_Switch");
                StopCoroutine("SetAlbumTexture");
                StartCoroutine(SwitchAlbum());
            }
            else if (MyProcess == Process.SwitchAlbum2)
            {
                MyProcess = Process.SwitchAlbum;
                StopCoroutine("SetAlbumObjs_Switch");
                StopCoroutine("SetAlbumTexture");
                StartCoroutine(SwitchAlbum());
            }
        }
    }
    #endregion

    /// <summary>
    /// Called at the start of each scene exit coroutine; uploads only after a purchase made in this
    /// scene.
    /// </summary>
    void AutoSaveToCloud()
    {
        if (isSaveToCloud)
        {
            CloudDataSystem.UploadCloudData_Synchronize();
        }
    }

    void DebugEventDate(string M)
    {
        debugstr = M;
    }

    /// <summary>
    /// Commits the marked track (LibID) into slot SongID. The cover texture is passed only when the
    /// track's cover id is in range and already loaded; otherwise the path-and-name overload is
    /// used. Then it hides the loading message and returns to the slot list.
    /// </summary>
    void Android_Export()
    {
        SongTrack Track = LibSongObject[LibID].AndroidTrack;

        if (Track.AlbumTextureId >= 0 && Track.AlbumTextureId < SongLibrary.AlbumLibTexture.Count)
        {
            if (SongLibrary.AlbumLibTexture[Track.AlbumTextureId] != null)
            {
                SongDateSet(LibSongObject[LibID].Url, LibSongObject[LibID].SongName.text, SongLibrary.AlbumLibTexture[Track.AlbumTextureId]);
            }
            else
            {
                SongDateSet(LibSongObject[LibID].Url, LibSongObject[LibID].SongName.text);
            }
        }
        else
        {
            SongDateSet(LibSongObject[LibID].Url, LibSongObject[LibID].SongName.text);
        }     

        LoadMessage.OffMessage();
        StartCoroutine(ToSelectSong());
    }

    /// <summary>
    /// Subscribes to AndroidToolManager's static events while enabled; OnDisable removes the same
    /// handlers, so a disabled or destroyed scene object is not called back.
    /// </summary>
    void OnEnable()
    {
        AndroidToolManager.OnBackKeyDownEvent += OnBackKeyDownEvent;
        AndroidToolManager.OnGetSongLibProgress += OnGetSongLibProgress;
        AndroidToolManager.OnGetSongLibEnd += OnGetSongLibEnd;
        AndroidToolManager.OnGetSongProgress += OnGetSongProgress;
        AndroidToolManager.OnGetSongEnd += OnGetSongEnd;
        AndroidToolManager.OnGetAlbumPicEnd += OnGetAlbumPicEnd;
    }
    void OnDisable()
    {
        AndroidToolManager.OnBackKeyDownEvent -= OnBackKeyDownEvent;
        AndroidToolManager.OnGetSongLibProgress -= OnGetSongLibProgress;
        AndroidToolManager.OnGetSongLibEnd -= OnGetSongLibEnd;
        AndroidToolManager.OnGetSongProgress -= OnGetSongProgress;
        AndroidToolManager.OnGetSongEnd -= OnGetSongEnd;
        AndroidToolManager.OnGetAlbumPicEnd -= OnGetAlbumPicEnd;
    }

    /// <summary>
    /// Order matters: language strings load before UI text is set, the Android manager exists
    /// before the library requests at the end, and every button is wired before the list can be
    /// clicked. The last platform switch decides how the slot list is built and when UI_In opens
    /// input.
    /// </summary>
    void Start () {
		LoadMessage = Message.Instance;

		GameDate.StageReset();
			
		//--MultiLanguage
		LanguageSet();

		// The menu music is created with different flags when the previous scene was the store.
		if (GameDate.NowScene == GameDate.SceneType.AppStore)
		{
			MainBG = GameDate.CreationMainBG(false,true,1);
		}
		else
		{
			MainBG = GameDate.CreationMainBG(true,false,1);
		}

		// Overwritten only after the check above, which needs the previous scene's value.
		GameDate.NowScene = GameDate.SceneType.ScelectSong;

		CameraFadeTexture = iTween.CameraFadeAdd ();

        if (!UILoadPage.Instance.gameObject.activeSelf)
        {
            UILoadPage.Instance.ShowBlackPage();
        }

		SEPlayer = GetComponent<AudioSource> ();

		MyFileBrowser = transform.GetComponent<FileBrowser> ();
		MyFileBrowser.DialogResultOK += OnDialogResultOK;
		MyFileBrowser.DialogResultCancel += OnDialogResultCancel;

		switch (Application.platform) 
		{
		case RuntimePlatform.Android:

				// Reuses an AndroidManager object left from an earlier visit and creates one only
				// if none exists, so requests and cached lists carry across scenes.
				if (!GameObject.Find("AndroidManager"))
				{
					GameObject AndroidObj = new GameObject("AndroidManager");
					AndroidObj.AddComponent<AndroidToolManager>();
					AndroidManager = AndroidObj.GetComponent<AndroidToolManager>();
				}
				else
				{
					AndroidManager = GameObject.Find("AndroidManager").GetComponent<AndroidToolManager>();
				}

			break;
		}

		UI_Back.OnBntMouseDown += OnBntMouseDown_Back;
		UI_DelSlot.OnBntMouseDown += OnBntMouseDown_ClearSlot;
		UI_GoStoreFrame.OnBntMouseChick += OnBntMouseChick_Store;

		Bnt_PlayBnt.OnBntMouseDown += OnBntMouseDown_PlayBnt;
		Bnt_CreateNewPattern.OnBntMouseDown += OnBntMouseDown_CreateNewPattern;
        Bnt_PatternGenerateSet.OnBntMouseDown += OnBntMouseDown_PatternGenerateSetOpen;

        PatternGenerateSetBox.UIBnt_Close.OnBntMouseDown += OnBntMouseDown_PatternGenerateSetClose;
        PatternGenerateSetBox.UI_BlackFrame.OnBntMouseDown += OnBntMouseDown_PatternGenerateSetClose;
        PatternGenerateSetBox.UIBnt_OK.OnBntMouseDown += OnBntMouseDown_PatternGenerateSetOK;
        PatternGenerateSetBox.UIBnt_Back.OnBntMouseDown += OnBntMouseDown_PatternGenerateSetClose;

        AlbumAdd.OnBntMouseDown += OnBntMouseDown_AlbumAdd;
        // Both arrows share one handler and are told apart by the index they report.
        AlbumSub.OnBntMouseDown += OnBntMouseDown_AlbumAdd;

        SearchBtn.OnBntMouseDown += OnBntMouseDown_SearchBtn;

        Class_Album.OnBntMouseDown += OnBntMouseDown_ClassSet;
        Class_Folder.OnBntMouseDown += OnBntMouseDown_ClassSet;

        MessageBox.MessageResultOK += MessageResultOK;
		MessageBox.MessageResultCancel += MessageResultCancel;
		// A No answer is handled exactly like Cancel.
		MessageBox.MessageResultNo += MessageResultCancel;
		
		MessageReward.MessageSkip += MessageSkip;

        SongLengthSet.OnCloseEvent += SongTimeSetEnd;

        for (int i = 0; i < SongInfoFrame.Length; i++)
        {
            SongInfoFrame[i].OnBntMouseDown += OnBntMouseDown_DiffBnt;
        }

        TimeSetButton.OnBntMouseDown += OnBntMouseDown_TimeSetButton;
        TimeToggleButton.OnBntMouseDown += OnBntMouseDown_TimeToggleSwitch;

        // Add and subtract share SpeedSet and are told apart by index.
        SpeedSetBtn_Add.OnBntMouseDown += SpeedSet;
        SpeedSetBtn_Sub.OnBntMouseDown += SpeedSet;

        SpeedText.text = "Speed  " + GameDate.AudioGame_SpeedLv;

        // Slot and built-in song data must be loaded before either list builder below reads them.
        GameDate.SongDatesInitial();
        GameDate.BasicSongDatesInitial();

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:

                StartCoroutine(SetSongs_Picture());

                break;

            case RuntimePlatform.Android:

                // Android fetches the album list, then the folder list, one request at a time;
                // each finish arrives in OnGetSongLibEnd, which requests the next missing list and
                // finally builds the slots. The SongLibrary flags persist, so a later visit goes
                // straight to SetSongs_Picture.
                if (!SongLibrary.isGetAlbum)
                {
                    StartCoroutine(AndroidManager.GetAlbumList());
                }
                else if (!SongLibrary.isGetFolder)
                {
                    StartCoroutine(AndroidManager.GetFolderList());
                }
                else
                {
                    StartCoroutine(SetSongs_Picture());
                }

                break;

            default:

                // Other platforms build the slot list at once without pictures and then fade in.
                SetSongs();

                StartCoroutine(UI_In());

                break;
        }        
	}

    /// <summary>
    /// While isGetAlbum is still false the running request is the album list; after it the folder
    /// list.
    /// </summary>
    void OnGetSongLibProgress(float ProgressPer)
    {
        if (!SongLibrary.isGetAlbum) SongLoadMessage.text = "Get Album List ...  " + ProgressPer.ToString("00") + "%";
        else SongLoadMessage.text = "Get Folder List ...  " + ProgressPer.ToString("00") + "%";
    }

    /// <summary>
    /// Chains the library requests: albums first, then folders, and only when both are known builds
    /// the slot list with pictures.
    /// </summary>
    void OnGetSongLibEnd()
    {
        if (!SongLibrary.isGetAlbum)
        {
            StartCoroutine(AndroidManager.GetAlbumList());
        }
        else if (!SongLibrary.isGetFolder)
        {
            StartCoroutine(AndroidManager.GetFolderList());
        }
        else
        {
            SongLoadMessage.gameObject.SetActive(false);

            StartCoroutine(SetSongs_Picture());
        }        
    }

    /// <summary>
    /// Progress of an album, folder or search track request, shown as a two-digit percentage.
    /// </summary>
    void OnGetSongProgress(float ProgressPer)
    {
        SongLoadMessage.text = "Get Song List ...  " + ProgressPer.ToString("00") + "%";
    }

    /// <summary>
    /// Hides the current track rows before GetLibSongs refills them from AndroidManager.SongTracks,
    /// so rows from the previous album do not flash.
    /// </summary>
    void OnGetSongEnd()
    {
        SongLoadMessage.text = "Get Song List ...  100%";
        SongLoadMessage.gameObject.SetActive(false);

        foreach(LibSongObj Obj in LibSongObject)
        {
            Obj.gameObject.SetActive(false);
        }

        StartCoroutine(GetLibSongs());
    }

    /// <summary>
    /// Reply to GetAlbumTexture_Event started from a track click; it refreshes the icon of the
    /// track at LibID, which the click set before making the request.
    /// </summary>
    void OnGetAlbumPicEnd()
    {
        LibSongObject[LibID].UpdateIcon();
    }

    /// <summary>
    /// Runs once from UI_In after the slot list exists: sets the scroll speed, backgrounds and
    /// aspect-dependent layout. The grid sizes it changes must be in place before GetAlbums first
    /// builds the album grid.
    /// </summary>
    void UIInitial () {
		ScrollSpeed = 100.0f / Screen.height;

        // Chapters 0 and 2 use fixed art; other chapters pick the portrait by GameDate.Stage.
        switch (GameDate.chapter)
        {
            case 0:
            case 2:
                PicBg.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("Texture/Role/Pic_Sce2_RolePicR0");
                SceBg.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("Texture/Com/ComBG_02");
                break;
            default:
                PicBg.GetComponent<Renderer>().material.mainTexture = (Texture2D)Resources.Load("Texture/Role/Pic_Sce_RolePicR" + GameDate.Stage);
                break;
        }

        Tool_UIConvert.PosConvert_Left_limitRate(UI_SelectSongTitle, 100, 4, 3, 2f);

        Tool_UIConvert.PosConvert_Right_limitRate(UI_Back.gameObject, 100, 4, 3, 2.15f);

        Tool_UIConvert.PosConvert_Left_limitRate(UI_DelSlot.gameObject, 100, 4, 3, 2.15f);

        float asp = ((float)Screen.width / Screen.height);
        // Keeps the background width fixed: the orthographic half-height is 66.67 / aspect, so the
        // half-width is 66.67 units on any screen.
        BGCamera.orthographicSize = 66.666666f / asp;

        // Aspect bands: above 1.7 (16:9 is 1.78), above 1.55 (16:10 is 1.6), above 1.4 (3:2 is
        // 1.5) and the rest (4:3 is 1.33). The two narrower bands switch the grid to 4 columns and
        // 8 per page. The search field shifts use -=, so they hold only because UIInitial runs
        // once.
        if(asp > 1.7f)
        {
            UI_GoStoreFrame.transform.localScale = new Vector3(197, 25, 1);
            AlbumAdd.transform.localPosition = new Vector3(75, 0, 80);
            AlbumSub.transform.localPosition = new Vector3(-75, 0, 80);
            SearchSongNameField.transform.position -= new Vector3(17, 0, 0);
            SearchBtn.transform.position -= new Vector3(17, 0, 0);
        }
        else if(asp > 1.55f)
        {
            UI_GoStoreFrame.transform.localScale = new Vector3(197, 25, 1);
            AlbumAdd.transform.localPosition = new Vector3(70, 0, 80);
            AlbumSub.transform.localPosition = new Vector3(-70, 0, 80);
            SearchSongNameField.transform.position -= new Vector3(10, 0, 0);
            SearchBtn.transform.position -= new Vector3(10, 0, 0);
        }
        else if(asp > 1.4f)
        {
            UI_GoStoreFrame.transform.localScale = new Vector3(172, 24, 1);
            AlbumAdd.transform.localPosition = new Vector3(60, 0, 80);
            AlbumSub.transform.localPosition = new Vector3(-60, 0, 80);
            SearchSongNameField.transform.position -= new Vector3(5, 0, 0);
            SearchBtn.transform.position -= new Vector3(5, 0, 0);

            AlbumWCount = 4;
            AlbumMax = 8;
            AlbumObjStarPos = new Vector3(-37.5f, 20, 86.6f);
        }
        else
        {
            UI_GoStoreFrame.transform.localScale = new Vector3(172, 24, 1);
            AlbumAdd.transform.localPosition = new Vector3(57, 0, 80);
            AlbumSub.transform.localPosition = new Vector3(-57, 0, 80);

            AlbumWCount = 4;
            AlbumMax = 8;
            AlbumObjStarPos = new Vector3(-37.5f, 20, 86.6f);
        }
        
        Tool_UIConvert.PosConvert_Right_limitRate(UI_Gem.transform.parent.gameObject, 100, 4, 3, 2f);
        Tool_UIConvert.PosConvert_Right_limitRate(UI_Crystal.transform.parent.gameObject, 100, 4, 3, 2f);

		Tool_UIConvert.PosConvert_Right_limitRate(SongSlider.gameObject, 100, 4, 3, 2f);

		UpdatePlayerUI ();
	}

	/// <summary>
	/// Loads the dialog table on first use, then copies entries into the unlock texts, the fixed
	/// labels and LanguageDate. A LanguageDate position is its order among the Adds, not the dialog
	/// id: LanguageDate[21] holds entry (0, 40).
	/// </summary>
	void LanguageSet () {
		if(DialogDate.ProcessDates.Count==0)
		{
			DialogDate.LoadAllDates();
		}

		UnlockInfoTitle [0] = DialogDate.GetProcessDates(0, 1);			
		UnlockInfoTitle [1] = DialogDate.GetProcessDates(0, 2);			
		UnlockInfoTitle [2] = DialogDate.GetProcessDates(0, 3);	

        UnlockInfoTitle[3] = DialogDate.GetProcessDates(0, 27);  

        UnlockInfo [0] = DialogDate.GetProcessDates(0, 4);				
		UnlockInfo [1] = DialogDate.GetProcessDates(0, 5);	
		UnlockInfo [2] = DialogDate.GetProcessDates(0, 6);

        UnlockInfo[3] = DialogDate.GetProcessDates(0, 28);

        UI_GoStoreInfo.text = DialogDate.GetProcessDates(0, 7);

		DelSongTip.text     = DialogDate.GetProcessDates(0, 8);
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 9));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 10));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 11));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 12));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 13));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 14));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 15));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 16));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 17));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 18));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 19));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 20));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 21));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 22));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 23));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 24));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 25));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 26));
		LanguageDate.Add(									DialogDate.GetProcessDates (0, 29));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 30));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 0));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 40));
		LanguageDate.Add(									DialogDate.GetProcessDates(0, 41));

        Bnt_PatternGenerateSet.GetComponent<Text>().text = DialogDate.GetProcessDates(0, 32);

        UI_DelSlot.GetComponentInChildren<Text>().text = DialogDate.GetProcessDates(0, 44);

        // The tip text depends on whether any album was found.
        if (SongLibrary.AlbumLib.Count == 0) InputTip.text = DialogDate.GetProcessDates(0, 46);
        else InputTip.text = DialogDate.GetProcessDates(0, 47);

        SearchSongTitie.text = DialogDate.GetProcessDates(0, 49);

        Class_Album.GetComponentInChildren<Text>().text = DialogDate.GetProcessDates(0, 51);
        Class_Folder.GetComponentInChildren<Text>().text = DialogDate.GetProcessDates(0, 52);
    }

    /// <summary>
    /// Fade-in: applies the layout, fades the load page out, starts the menu music after 0.6 s if
    /// it is not already playing, and opens SelectSong 1.1 s after it began.
    /// </summary>
    IEnumerator UI_In()
    {			
		UIInitial();			

		SongSlider.gameObject.SetActive(true);

        UILoadPage.Instance.CloseLoadPage(1f);

		yield return new WaitForSeconds (0.6f);
		if(!MainBG.isPlaying)MainBG.Play ();
		yield return new WaitForSeconds (0.5f);

        MyProcess = Process.SelectSong;
        SongSliderSet();
    }

    /// <summary>
    /// On Android, Escape is read every frame and sent through the same handler as the back button.
    /// The progress point moves only while previewing or while a dialog is open over the preview.
    /// </summary>
    void Update() {
		switch (Application.platform) 
		{
		case RuntimePlatform.IPhonePlayer:

            ScrollControl_Mobile();

            break;

        case RuntimePlatform.Android:

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnBackKeyDownEvent();
            }
            ScrollControl_Mobile();

            break;

        default:

            ScrollControl();

            break;
		}

        if (MyProcess == Process.Preview || MyProcess == Process.MessageBox)
        {
            UI_PointMove();
        }
    }

    /// <summary>
    /// Places the point at (time / length - 0.5) * LineLength: 30 s into a 120 s clip gives (0.25 -
    /// 0.5) * 114 = -28.5. When playback starts the point grows and its particles start; when it
    /// stops they shrink and stop. PointFX.emit doubles as the flag recording which of these was
    /// last done, so each tween starts once per change.
    /// </summary>
    void UI_PointMove()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:

                if (UseBasicSong)
                {
                    if (AudioBG.clip != null && AudioBG.isPlaying)
                    {
                        UI_Point.transform.localPosition = new Vector3(((AudioBG.time / AudioBG.clip.length) - 0.5f) * LineLength, UI_Point.transform.localPosition.y, UI_Point.transform.localPosition.z);
                        if (!PointFX.emit)
                        {
                            iTween.Stop(UI_Point);
                            iTween.ScaleTo(UI_Point, new Vector3(5, 5f, 5), 0.7f);
                            PointFX.emit = true;
                        }
                    }
                    else
                    {
                        if (PointFX.emit)
                        {
                            iTween.Stop(UI_Point);
                            iTween.ScaleTo(UI_Point, new Vector3(0.0f, 0, 0f), 0.7f);
                            PointFX.emit = false;
                        }
                    }
                }
                else
                {
                    // Player songs on iOS play through the native player, so progress comes from
                    // its current time and duration rather than AudioBG.
                    if (IOSAudioPlayerManager._playing())
                    {
                        UI_Point.transform.localPosition = new Vector3(((IOSAudioPlayerManager._currentTime() / IOSAudioPlayerManager._duration()) - 0.5f) * LineLength, UI_Point.transform.localPosition.y, UI_Point.transform.localPosition.z);
                        if (!PointFX.emit)
                        {
                            iTween.Stop(UI_Point);
                            iTween.ScaleTo(UI_Point, new Vector3(5, 5f, 5), 0.7f);
                            PointFX.emit = true;
                        }
                    }
                    else
                    {
                        if (PointFX.emit)
                        {
                            iTween.Stop(UI_Point);
                            iTween.ScaleTo(UI_Point, new Vector3(0.0f, 0f, 0f), 0.7f);
                            PointFX.emit = false;
                        }
                    }
                }

                break;

            default:
                if (AudioBG.clip != null && AudioBG.isPlaying)
                {
                    UI_Point.transform.localPosition = new Vector3(((AudioBG.time / AudioBG.clip.length) - 0.5f) * LineLength, UI_Point.transform.localPosition.y, UI_Point.transform.localPosition.z);
                    if (!PointFX.emit)
                    {
                        iTween.Stop(UI_Point);
                        iTween.ScaleTo(UI_Point, new Vector3(5, 5f, 5), 0.7f);
                        PointFX.emit = true;
                    }
                }
                else
                {
                    if (PointFX.emit)
                    {
                        iTween.Stop(UI_Point);
                        iTween.ScaleTo(UI_Point, new Vector3(0.0f, 0, 0f), 0.7f);
                        PointFX.emit = false;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Mouse scrolling of the lists by moving the main camera along y. A drag follows the pointer,
    /// a release flings by the movement of the last few frames, and when idle the camera eases back
    /// inside the range from -ListHeight to 0. The slot list and the track list differ only in
    /// which height bounds them; the album grid does not scroll here.
    /// </summary>
    void ScrollControl()
    {
		switch( MyProcess )
		{
		case Process.SelectSong:
            case Process.ReadyDelSong:
                if (Input.GetMouseButtonDown(0))
			    {
				    inertia = false;

				    // Seeds the whole history with the press position, so a click without movement
				    // gives a fling distance of 0.
				    StartPoint       = Input.mousePosition.y;
				    
				    SlidePoint[0]    = StartPoint;
				    SlidePoint[1]    = SlidePoint[0];
				    SlidePoint[2]    = SlidePoint[1];				

			    }
			    else if (Input.GetMouseButtonUp(0))
			    {
				    // Distance from SlidePoint[2], the oldest stored position. With Screen.height
				    // 800 (ScrollSpeed 0.125), a 40 px upward movement sets a target 40 * -0.125 *
				    // 5 = 25 units lower, further down the list.
				    float inertiaDist = Input.mousePosition.y - SlidePoint[2];
				    
				    if (Mathf.Abs(inertiaDist) > inertiaOnLimit)
				    {
				        ScrollTargetPos = MainCamera.transform.position.y + (inertiaDist * -ScrollSpeed * inertiaSpeed);
				    }
				    else
				    {
				        ScrollTargetPos = MainCamera.transform.position.y;
				    }
				    inertia = true;				    
			    }
			    else if (Input.GetMouseButton (0))
			    {
				    // Moves by the pixel change since the last frame times -ScrollSpeed, so
				    // dragging up moves the camera down and the content follows the pointer; the
				    // history then shifts by one.
				    MainCamera.transform.Translate (new Vector3 (0, (Input.mousePosition.y - StartPoint) * -ScrollSpeed, 0));
				    
				    SlidePoint[2]    = SlidePoint[1];
				    SlidePoint[1]    = SlidePoint[0];
				    SlidePoint[0]    = StartPoint;
				    
				    StartPoint       = Input.mousePosition.y;
			    }
			    else if (inertia)
			    {
				    MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, ScrollTargetPos, MoveEasing), MainCamera.transform.position.z);
				    // Ends the fling once it passes either end by more than ScrollTargetLimit,
				    // handing over to the snap-back branch on later frames.
				    if (MainCamera.transform.position.y > ScrollTargetLimit)
				    {
				        inertia = false;
				    }
				    else if (MainCamera.transform.position.y < (-Songs_ListHeight - ScrollTargetLimit))
				    {
				        inertia = false;
				    }
			    }
			    else
			    {	
                    // The snap-back aims 0.5 units inside the edge, so the eased motion actually
                    // crosses back into range instead of only approaching the edge.
                    if (MainCamera.transform.position.y > 0)
                    {
                        MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, -0.5f, MoveEasing), MainCamera.transform.position.z);
                    }
                    else if(MainCamera.transform.position.y < -Songs_ListHeight)
                    {
                        MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, -Songs_ListHeight+0.5f, MoveEasing), MainCamera.transform.position.z);
                    }		  
			    }

			    break;

            // Same logic for the track list, bounded by LibSongs_ListHeight.
            case Process.SetSong:
                if (Input.GetMouseButtonDown(0))
                {
                    inertia = false;

                    StartPoint       = Input.mousePosition.y;

                    SlidePoint[0] = StartPoint;
                    SlidePoint[1] = SlidePoint[0];
	                SlidePoint[2] = SlidePoint[1];				

                }
                else if (Input.GetMouseButtonUp(0))
                {
                    float inertiaDist = Input.mousePosition.y - SlidePoint[2];
                    if (Mathf.Abs(inertiaDist) > inertiaOnLimit)
                    {
                        ScrollTargetPos = MainCamera.transform.position.y + (inertiaDist * -ScrollSpeed * inertiaSpeed);
                    }
                    else
                    {
                        ScrollTargetPos = MainCamera.transform.position.y;
                    }
                    inertia = true;	
                }
                else if (Input.GetMouseButton (0))
                {
                    MainCamera.transform.Translate (new Vector3(0, (Input.mousePosition.y - StartPoint) * -ScrollSpeed, 0));

                    SlidePoint[2] = SlidePoint[1];
                    SlidePoint[1] = SlidePoint[0];
                    SlidePoint[0] = StartPoint;

                    StartPoint = Input.mousePosition.y;
                }
                else if (inertia)
                {
                    MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, ScrollTargetPos, MoveEasing), MainCamera.transform.position.z);
                    if (MainCamera.transform.position.y > ScrollTargetLimit)
                    {
                        inertia = false;
                    }
                    else if (MainCamera.transform.position.y < (-LibSongs_ListHeight - ScrollTargetLimit))
                    {
                        inertia = false;
                    }
                }
                else
                {
                    if (MainCamera.transform.position.y > 0)
                    {
                        MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, -0.5f, MoveEasing), MainCamera.transform.position.z);
                    }
                    else if (MainCamera.transform.position.y < -LibSongs_ListHeight)
                    {
                        MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, -LibSongs_ListHeight + 0.5f, MoveEasing), MainCamera.transform.position.z);
                    }
                }

                break;

            case Process.SetAlbum:

			    break;
	    }

        // Runs in every state so the slider follows whatever moved the camera, tweens included.
        SongSliderSet();
    }

    /// <summary>
    /// Touch version of ScrollControl that reads only the first touch. Unlike the mouse version, a
    /// touch during a fling only cancels it and re-seeds the history on that frame; dragging
    /// resumes from the next frame.
    /// </summary>
    void ScrollControl_Mobile()
    {
        switch (MyProcess)
        {
            case Process.SelectSong:
            case Process.ReadyDelSong:
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        inertia = false;

                        StartPoint = Input.GetTouch(0).position.y;

                        SlidePoint[0] = StartPoint;
                        SlidePoint[1] = SlidePoint[0];
                        SlidePoint[2] = SlidePoint[1];
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        float inertiaDist = Input.GetTouch(0).position.y - SlidePoint[2];

                        if (Mathf.Abs(inertiaDist) > inertiaOnLimit)
                        {
                            ScrollTargetPos = MainCamera.transform.position.y + (inertiaDist * -ScrollSpeed * inertiaSpeed);
                        }
                        else
                        {
                            ScrollTargetPos = MainCamera.transform.position.y;
                        }
                        inertia = true;
                    }
                    else if ((Input.GetTouch(0).phase == TouchPhase.Moved) || Input.GetTouch(0).phase == TouchPhase.Stationary)
                    {
                        if (inertia)
                        {
                            inertia = false;

                            StartPoint = Input.GetTouch(0).position.y;

                            SlidePoint[0] = StartPoint;
                            SlidePoint[1] = SlidePoint[0];
                            SlidePoint[2] = SlidePoint[1];
                        }
                        else
                        {
                            MainCamera.transform.Translate(new Vector3(0, (Input.GetTouch(0).position.y - StartPoint) * -ScrollSpeed, 0));

                            SlidePoint[2] = SlidePoint[1];
                            SlidePoint[1] = SlidePoint[0];
                            SlidePoint[0] = StartPoint;

                            StartPoint = Input.GetTouch(0).position.y;
                        }
                    }
                }
                else if (inertia)
                {
                    MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, ScrollTargetPos, MoveEasing), MainCamera.transform.position.z);

                    if (MainCamera.transform.position.y > ScrollTargetLimit)
                    {
                        inertia = false;
                    }
                    else if (MainCamera.transform.position.y < (-Songs_ListHeight - ScrollTargetLimit))
                    {
                        inertia = false;
                    }
                }
                else
                {
                    if (MainCamera.transform.position.y > 0)
                    {
                        MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, -0.5f, MoveEasing), MainCamera.transform.position.z);
                    }
                    else if (MainCamera.transform.position.y < -Songs_ListHeight)
                    {
                        MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, -Songs_ListHeight + 0.5f, MoveEasing), MainCamera.transform.position.z);
                    }
                }

                break;

            case Process.SetSong:
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        inertia = false;

                        StartPoint = Input.GetTouch(0).position.y;

                        SlidePoint[0] = StartPoint;
                        SlidePoint[1] = SlidePoint[0];
                        SlidePoint[2] = SlidePoint[1];

                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        float inertiaDist = Input.GetTouch(0).position.y - SlidePoint[2];
                        if (Mathf.Abs(inertiaDist) > inertiaOnLimit)
                        {
                            ScrollTargetPos = MainCamera.transform.position.y + (inertiaDist * -ScrollSpeed * inertiaSpeed);
                        }
                        else
                        {
                            ScrollTargetPos = MainCamera.transform.position.y;
                        }
                        inertia = true;
                    }
                    else if ((Input.GetTouch(0).phase == TouchPhase.Moved) || Input.GetTouch(0).phase == TouchPhase.Stationary)
                    {
                        if (inertia)
                        {
                            inertia = false;

                            StartPoint = Input.GetTouch(0).position.y;

                            SlidePoint[0] = StartPoint;
                            SlidePoint[1] = SlidePoint[0];
                            SlidePoint[2] = SlidePoint[1];
                        }
                        else
                        {
                            MainCamera.transform.Translate(new Vector3(0, (Input.GetTouch(0).position.y - StartPoint) * -ScrollSpeed, 0));

                            SlidePoint[2] = SlidePoint[1];
                            SlidePoint[1] = SlidePoint[0];
                            SlidePoint[0] = StartPoint;

                            StartPoint = Input.GetTouch(0).position.y;
                        }
                    }
                }
                else if (inertia)
                {
                    MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, ScrollTargetPos, MoveEasing), MainCamera.transform.position.z);
                    if (MainCamera.transform.position.y > ScrollTargetLimit)
                    {
                        inertia = false;
                    }
                    else if (MainCamera.transform.position.y < (-LibSongs_ListHeight - ScrollTargetLimit))
                    {
                        inertia = false;
                    }
                }
                else
                {
                    if (MainCamera.transform.position.y > 0)
                    {
                        MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, -0.5f, MoveEasing), MainCamera.transform.position.z);
                    }
                    else if (MainCamera.transform.position.y < -LibSongs_ListHeight)
                    {
                        MainCamera.transform.position = new Vector3(MainCamera.transform.position.x, Mathf.Lerp(MainCamera.transform.position.y, -LibSongs_ListHeight + 0.5f, MoveEasing), MainCamera.transform.position.z);
                    }
                }

                break;

            case Process.SetAlbum:

                break;
        }

        SongSliderSet();
    }

    /// <summary>
    /// Maps camera depth to 0 to 1 for the state's list: at y = -21 with a list height of 42 the
    /// slider reads 0.5. A zero height or any other state reads 0.
    /// </summary>
    void SongSliderSet()
    {
        float val = 0;

        switch (MyProcess)
        {
            case Process.SelectSong:

                if (Songs_ListHeight > 0) val = (-MainCamera.transform.position.y / Songs_ListHeight);

                break;

            case Process.SetSong:

                if (LibSongs_ListHeight > 0) val = (-MainCamera.transform.position.y / LibSongs_ListHeight);

                break;

            case Process.SetAlbum:

                if (AlbumObjs_ListHeight > 0) val = (-MainCamera.transform.position.y / AlbumObjs_ListHeight);

                break;
        }

        val = Mathf.Clamp(val, 0f, 1f);

        SongSlider.value = val;
    }

    /// <summary>
    /// Collapses the slider vertically to hide it.
    /// </summary>
    void SongSliderClose()
    {
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 0f, 1f), 0.3f);
    }

    /// <summary>
    /// Builds the slot list without pictures: unlocked built-in songs first, then each player slot,
    /// every row 21 units below the last, with the store frame one unit under the final row. index
    /// counts visible rows, while i stays the data index.
    /// </summary>
    void SetSongs()
    {
        int index = 0;
        for (int i = 0; i < GameDate.BasicSongDates.Count; i++)
        {
            if (GameDate.BasicSongDates[i].Unlock)
            {
                GameObject gameObject = Object.Instantiate(BasicSongObjPrefab, SongObjStarPos - new Vector3(0, SongObjHeight * index, 0), new Quaternion(0, 0, 0, 0)) as GameObject;
                SongObj sobj = gameObject.GetComponent<SongObj>();
                BasicSongObject.Add(sobj);

                // BasicSongObject[i] is the object just added, because each earlier i added
                // exactly one entry, real or null.
                BasicSongObject[i].transform.parent = Songs.transform;
                BasicSongObject[i].UI_SongFramePic.GetComponent<UIBtn>().OnBntMouseChick += OnBntMouseChick_SongFrame_BasicSong;
                BasicSongObject[i].UISet_BasicSong += SongObjUISet_BasicSong;
                BasicSongObject[i].UISet_PlayerSong += SongObjUISet_PlayerSong;
                BasicSongObject[i].SongID = i;
                BasicSongObject[i].DateInitial(GameDate.BasicSongDates[i]);
                index++;
            }
            else BasicSongObject.Add(null);
        }

        for (int i = 0; i < GameDate.SongDates.Count; i++)
        {
            // The prefab changes every five slots: slots 0 to 4 use prefab 0, slots 5 to 9 prefab
            // 1, cycling through the array.
            int j = i / 5;

            GameObject gameObject = Object.Instantiate(SongObjPrefab[j % SongObjPrefab.Length], SongObjStarPos - new Vector3(0, SongObjHeight * index, 0), new Quaternion(0, 0, 0, 0)) as GameObject;
            SongObj sobj = gameObject.GetComponent<SongObj>();
            SongObject.Add(sobj);

            SongObject[i].transform.parent = Songs.transform;
            SongObject[i].UI_SongFramePic.GetComponent<UIBtn>().OnBntMouseChick += OnBntMouseChick_SongFrame;
            SongObject[i].UISet_BasicSong += SongObjUISet_BasicSong;
            SongObject[i].UISet_PlayerSong += SongObjUISet_PlayerSong;
            SongObject[i].SongID = i;
            SongObject[i].DateInitial(GameDate.SongDates[i]);
            index++;
        }

        UI_GoStoreFrame.transform.parent.transform.localPosition = SongObjStarPos - new Vector3(0, ((SongObjHeight * index) + 1), 0);
        UI_GoStoreFrame.transform.parent.gameObject.SetActive(true);

        // Scroll range: 2 built-in songs and 10 slots make 12 rows, 252 - 42 = 210 units; a single
        // row would give -21, floored at 0.
        Songs_ListHeight = Mathf.Clamp(((SongObjHeight * index) - ViewHeight), 0f, (SongObjHeight * (index) - ViewHeight));
    }

    /// <summary>
    /// Same layout as SetSongs, but each filled slot loads a cover picture from persistentDataPath,
    /// one file read per yield, and the coroutine starts UI_In itself when done.
    /// </summary>
    IEnumerator SetSongs_Picture()
    {
        int TotalSongCount = 0;

        for (int i = 0; i < GameDate.BasicSongDates.Count; i++)
        {
            if (GameDate.BasicSongDates[i].Unlock)
            {
                GameObject gameObject = Object.Instantiate(BasicSongObjPrefab, SongObjStarPos - new Vector3(0, SongObjHeight * TotalSongCount, 0), new Quaternion(0, 0, 0, 0)) as GameObject;
                SongObj sobj = gameObject.GetComponent<SongObj>();
                BasicSongObject.Add(sobj);

                BasicSongObject[i].transform.parent = Songs.transform;
                BasicSongObject[i].UI_SongFramePic.GetComponent<UIBtn>().OnBntMouseChick += OnBntMouseChick_SongFrame_BasicSong;
                BasicSongObject[i].UISet_BasicSong += SongObjUISet_BasicSong;
                BasicSongObject[i].UISet_PlayerSong += SongObjUISet_PlayerSong;
                BasicSongObject[i].SongID = i;
                BasicSongObject[i].DateInitial(GameDate.BasicSongDates[i]);
                TotalSongCount++;
            }
            else BasicSongObject.Add(null);
        }

        for (int i = 0; i < GameDate.SongDates.Count; i++)
        {
            int j = i / 5;

            GameObject gameObject = Object.Instantiate(SongObjPrefab[j % SongObjPrefab.Length], SongObjStarPos - new Vector3(0, SongObjHeight * TotalSongCount, 0), new Quaternion(0, 0, 0, 0)) as GameObject;
            SongObj sobj = gameObject.GetComponent<SongObj>();
            SongObject.Add(sobj);

            SongObject[i].transform.parent = Songs.transform;
            SongObject[i].UI_SongFramePic.GetComponent<UIBtn>().OnBntMouseChick += OnBntMouseChick_SongFrame;
            SongObject[i].UISet_BasicSong += SongObjUISet_BasicSong;
            SongObject[i].UISet_PlayerSong += SongObjUISet_PlayerSong;
            SongObject[i].SongID = i;

            // UnlockDiff 0 marks an empty slot, which has no picture to load.
            if (GameDate.SongDates[i].UnlockDiff == 0)
            {
                SongObject[i].DateInitial(GameDate.SongDates[i], null);
            }
            else
            {
                // The file name carries the slot index in two digits: slot 7 reads SongPic07.jpg.
                string savepath = Application.persistentDataPath + "/SongPic" + i.ToString("00") + ".jpg";

                Texture2D Picture = null;

                if (File.Exists(savepath))
                {
                    FileInfo fileInfo = new FileInfo(savepath);

                    // Empty files are skipped, and a read error or exception leaves Picture null,
                    // so the slot is still built, only without a picture.
                    if (fileInfo.Length > 0)
                    {
                        WWW IOSwww = new WWW("file://" + savepath);
                        yield return IOSwww;

                        try
                        {
                            if (!string.IsNullOrEmpty(IOSwww.error)) Debug.Log(IOSwww.error);
                            else Picture = IOSwww.texture;
                        }
                        catch (System.Exception)
                        {
                        }

                        // The request is disposed after its texture was taken, whether or not it
                        // failed.
                        IOSwww.Dispose();
                    }
                }

                if (Picture != null)
                {
                    SongObject[i].DateInitial(GameDate.SongDates[i],Picture);
                }
                else
                {
                    SongObject[i].DateInitial(GameDate.SongDates[i], null);
                }
            }
            TotalSongCount++;
        }

        UI_GoStoreFrame.transform.parent.transform.localPosition = SongObjStarPos - new Vector3(0, ((SongObjHeight * TotalSongCount) + 1), 0);
        UI_GoStoreFrame.transform.parent.gameObject.SetActive(true);

        Songs_ListHeight = Mathf.Clamp(((SongObjHeight * TotalSongCount) - ViewHeight), 0f, (SongObjHeight * (TotalSongCount) - ViewHeight));

        StartCoroutine(UI_In());
    }

    /// <summary>
    /// Fills track rows from GameDate.LibSongs, reusing rows in place and creating the rest with a
    /// progress message; rows beyond the new count are hidden. Opens SetSong at the end.
    /// </summary>
    IEnumerator SetLibSongs()
    {
        for (int i = 0; i < GameDate.LibSongs.Count; i++)
        {
            if (i < LibSongObject.Count)
            {
                LibSongObject[i].DateInitial(GameDate.LibSongs[i]);
                LibSongObject[i].gameObject.SetActive(true);
            }
            else
            {
                GameObject gameObject = Object.Instantiate(LibSongObjPrefab, SongObjStarPos, new Quaternion(0, 0, 0, 0)) as GameObject;
                LibSongObj sobj = gameObject.GetComponent<LibSongObj>();
                LibSongObject.Add(sobj);

                LibSongObject[i].transform.parent = LibSongs.transform;
                // Row i sits 21 * i below the list origin inside LibSongs.
                LibSongObject[i].transform.localPosition = SongObjStarPos - new Vector3(0, SongObjHeight * i, 0);
                sobj.UI_SongFrame.GetComponent<UIBtn>().OnBntMouseChick += OnBntMouseChick_LibSongFrame;
                sobj.LibID = i;
                sobj.DateInitial(GameDate.LibSongs[i]);

                LibSongs_ListHeight = Mathf.Clamp(((SongObjHeight * LibSongObject.Count) - LibViewHeight), 0f, (SongObjHeight * (LibSongObject.Count) - LibViewHeight));

                // Integer progress taken before the row is counted: row 50 of 200 shows 25%.
                LoadMessage.ShowMessage("Loading Songs " + ((i * 100) / GameDate.LibSongs.Count) + "%");

                yield return new WaitForSeconds(0.001f);
            }
        }

        if (LibSongObject.Count > GameDate.LibSongs.Count)
        {
            for (int i = GameDate.LibSongs.Count; i < LibSongObject.Count; i++)
            {
                LibSongObject[i].gameObject.SetActive(false);
            }
        }

        LibSongs_ListHeight = Mathf.Clamp(((SongObjHeight * GameDate.LibSongs.Count) - LibViewHeight), 0f, (SongObjHeight * (GameDate.LibSongs.Count) - LibViewHeight));

        inertia = false;
        ScrollTargetPos = 0;
        MyProcess = Process.SetSong;
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
        SongSliderSet();

        LoadMessage.ShowMessage("Loading Songs 100%");

        StartCoroutine(LoadMessage.OffMessage(0.5f));
    }

    /// <summary>
    /// Same as SetLibSongs but for AndroidManager.SongTracks; GetLibSongs uses it above 100 tracks,
    /// keeping input locked with progress text until every row exists.
    /// </summary>
    IEnumerator SetLib_AndroidSongs()
    {
        for (int i = 0; i < AndroidManager.SongTracks.Count; i++)
        {
            if (i < LibSongObject.Count)
            {
                LibSongObject[i].DateInitial(AndroidManager.SongTracks[i]);
                LibSongObject[i].gameObject.SetActive(true);
            }
            else
            {
                GameObject gameObject = Object.Instantiate(LibSongObjPrefab, SongObjStarPos, new Quaternion(0, 0, 0, 0)) as GameObject;
                LibSongObj sobj = gameObject.GetComponent<LibSongObj>();
                LibSongObject.Add(sobj);

                LibSongObject[i].transform.parent = LibSongs.transform;
                LibSongObject[i].transform.localPosition = SongObjStarPos - new Vector3(0, SongObjHeight * i, 0);
                sobj.UI_SongFrame.GetComponent<UIBtn>().OnBntMouseChick += OnBntMouseChick_LibSongFrame;
                sobj.LibID = i;
                sobj.DateInitial(AndroidManager.SongTracks[i]);

                LibSongs_ListHeight = Mathf.Clamp(((SongObjHeight * LibSongObject.Count) - LibViewHeight), 0f, (SongObjHeight * (LibSongObject.Count) - LibViewHeight));

                LoadMessage.ShowMessage("Loading Songs " + ((i * 100) / AndroidManager.SongTracks.Count) + "%");

                yield return new WaitForSeconds(0.01f);
            }
        }

        if (LibSongObject.Count > AndroidManager.SongTracks.Count)
        {
            for (int i = AndroidManager.SongTracks.Count; i < LibSongObject.Count; i++)
            {
                LibSongObject[i].gameObject.SetActive(false);
            }
        }

        LibSongs_ListHeight = Mathf.Clamp(((SongObjHeight * AndroidManager.SongTracks.Count) - LibViewHeight), 0f, (SongObjHeight * (AndroidManager.SongTracks.Count) - LibViewHeight));

        inertia = false;
        ScrollTargetPos = 0;
        MyProcess = Process.SetSong;
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
        SongSliderSet();

        LoadMessage.ShowMessage("Loading Songs 100%");

        StartCoroutine(LoadMessage.OffMessage(0.5f));
    }

    /// <summary>
    /// Used for up to 100 tracks: hides surplus rows first, then fills in the background while
    /// GetLibSongs has already opened SetSong, growing the scroll height as rows appear. Started by
    /// name so leaving the track list can stop it.
    /// </summary>
    IEnumerator SetLib_AndroidSongs2()
    {
        if (LibSongObject.Count > AndroidManager.SongTracks.Count)
        {
            for (int i = AndroidManager.SongTracks.Count; i < LibSongObject.Count; i++)
            {
                LibSongObject[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < AndroidManager.SongTracks.Count; i++)
        {
            if (i < LibSongObject.Count)
            {
                LibSongObject[i].DateInitial(AndroidManager.SongTracks[i]);
                LibSongObject[i].gameObject.SetActive(true);
            }
            else
            {
                GameObject gameObject = Object.Instantiate(LibSongObjPrefab, SongObjStarPos, new Quaternion(0, 0, 0, 0)) as GameObject;
                LibSongObj sobj = gameObject.GetComponent<LibSongObj>();
                LibSongObject.Add(sobj);

                LibSongObject[i].transform.parent = LibSongs.transform;
                LibSongObject[i].transform.localPosition = SongObjStarPos - new Vector3(0, SongObjHeight * i, 0);
                sobj.UI_SongFrame.GetComponent<UIBtn>().OnBntMouseChick += OnBntMouseChick_LibSongFrame;
                sobj.LibID = i;
                sobj.DateInitial(AndroidManager.SongTracks[i]);

                LibSongs_ListHeight = Mathf.Clamp(((SongObjHeight * LibSongObject.Count) - LibViewHeight), 0f, (SongObjHeight * (LibSongObject.Count) - LibViewHeight));

                yield return new WaitForSeconds(0.02f);
            }
        }

        LibSongs_ListHeight = Mathf.Clamp(((SongObjHeight * AndroidManager.SongTracks.Count) - LibViewHeight), 0f, (SongObjHeight * (AndroidManager.SongTracks.Count) - LibViewHeight));
    }

    IEnumerator LoadAudio()
    {
        MyProcess = Process.isLoading;
        LoadMessage.ShowMessage("Loading...");

        yield return new WaitForSeconds (0.7f);

		AudioBG.volume = GameDate.BGVolume;

		AudioBG.time = 0.0f;
		bool LoadingOK = false;
		switch (Application.platform)
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.LinuxPlayer:

				yield return new WaitForFixedUpdate();

                if (!File.Exists(GameDate.SongDates[SongID].SongPath))
				{
					LoadingOK = false;

                    Debug.Log(GameDate.SongDates[SongID].SongPath);
				}
				else
				{
					try
					{
                        AudioBG.GetComponent<MP3Import>().StartImport(GameDate.SongDates[SongID].SongPath);

						// Only an exception thrown by StartImport counts as failure on this path.
						LoadingOK = true;
					}
					catch (System.Exception)
					{
						LoadingOK = false;
					}
				}
				break;

			case RuntimePlatform.IPhonePlayer:

				string Androidpath = "";

                // iOS uses a three-digit slot number: slot 5 reads Song005.wav.
                Androidpath = Application.persistentDataPath + "/Song" + SongID.ToString("000") + ".wav";
				
				if (!File.Exists(Androidpath))
				{
					LoadingOK = false;
				}
				else
				{
					try
					{
						IOSAudioPlayerManager._InputSongPath(Androidpath);
						IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);
						IOSAudioPlayerManager._SetCurrentTime(0f);
						IOSAudioPlayerManager._Play();
						LoadingOK = true;
					}
					catch (System.Exception)
					{
						LoadingOK = false;
					}
				}
				
				break;
				
			default:
				
                if (!File.Exists(GameDate.SongDates[SongID].SongPath))
				{
					LoadingOK = false;
				}
				else
				{
					WWW Androidwww = new WWW("file://" + GameDate.SongDates[SongID].SongPath);
					yield return Androidwww;
					
					if (!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0)
					{
						LoadingOK = false;
					}
					else
					{
						try
						{
							// GetAudioClip(false, true) asks for a 2D clip that streams; a null
							// clip counts as failure.
							if (Androidwww.GetAudioClip (false, true) != null)
							{
								AudioBG.clip = Androidwww.GetAudioClip (false, true);
	                            LoadingOK = true;
                                AudioBG.Play();
							}
							else
							{
								LoadingOK = false;
							}
						}
						catch (System.Exception)
						{
							LoadingOK = false;
						}
					}
				}	

                break;
		}

		if (!LoadingOK)
		{
            // Stopped so ToPreview does not keep polling for playback that never starts.
            StopCoroutine("ToPreview");

            LoadMessage.OffMessage();
			yield return new WaitForSeconds (0.5f);
			SEPlayOneShot(SE_Error);
		    LoadMessage.ShowMessage(LanguageDate[21]);
			yield return new WaitForSeconds (2f);
			StartCoroutine(LoadMessage.OffMessage(0.5f));
			// true makes Preview_ToSelectSong call ResetSongPath at its end, reopening the picker
			// to replace this slot's file.
			StartCoroutine(Preview_ToSelectSong(true)); 
		}
		else
		{
			StartCoroutine(LoadMessage.OffMessage(0.5f));
		}
	}

	/// <summary>
	/// Built-in songs come from Resources by SongID in three digits (song 3 reads Audio/Music_003)
	/// and play at once; there is no failure branch.
	/// </summary>
	IEnumerator LoadAudio_BasicSong()
	{
		MyProcess = Process.isLoading;
		LoadMessage.ShowMessage("Loading...");
		
		yield return new WaitForSeconds (0.7f);

        AudioBG.time = 0.0f;
        AudioBG.volume = GameDate.BGVolume;


        AudioBG.clip = (AudioClip)Resources.Load("Audio/Music_" + SongID.ToString("000"));
				
		AudioBG.Play ();
		
		yield return new WaitForFixedUpdate();			
			
		StartCoroutine(LoadMessage.OffMessage(0.5f));
	}

	/// <summary>
	/// Plays a library track before it is committed: on success it fades the menu music out, on
	/// failure it unmarks the track, clears LibID and Mytrack, shows LanguageDate[21] and restores
	/// the music. Either way input returns to SetSong.
	/// </summary>
	IEnumerator LoadAudio_ExportSong(string path)
	{
		MyProcess = Process.isLoading;
		LoadMessage.ShowMessage("Loading...");
		
		yield return new WaitForSeconds (0.7f);
		
		AudioBG.volume = GameDate.BGVolume;
		
		AudioBG.time = 0.0f;
		bool LoadingOK = false;
		switch (Application.platform)
		{
		case RuntimePlatform.Android:	
						
			if (!File.Exists(path))
			{
				LoadingOK = false;
			}
			else
			{
				WWW Androidwww = new WWW("file://" + path);
				yield return Androidwww;
				
				if (!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0)
				{
					LoadingOK = false;
				}
				else
				{
					try
					{
						if (Androidwww.GetAudioClip (false, true) != null)
						{
							AudioBG.clip = Androidwww.GetAudioClip (false, true);
							LoadingOK = true;
							AudioBG.Play();
						}
						else
						{
							LoadingOK = false;
						}
					}
					catch (System.Exception)
					{
						LoadingOK = false;
					}
				}
			}	
			
			break;
		case RuntimePlatform.IPhonePlayer:
			
			if (!File.Exists(path))
			{
				LoadingOK = false;
			}
			else
			{
				try
				{
					IOSAudioPlayerManager._InputSongPath(path);
					IOSAudioPlayerManager._SetVolume(GameDate.BGVolume);
					IOSAudioPlayerManager._SetCurrentTime(0f);
					IOSAudioPlayerManager._Play();
					LoadingOK = true;
				}
				catch (System.Exception)
				{
					LoadingOK = false;
				}
			}
			
			break;
			
		default:
			
			yield return new WaitForFixedUpdate();


            if (!File.Exists(path))
			{
				LoadingOK = false;
			}
			else
			{
				try
				{
					AudioBG.GetComponent<MP3Import>().StartImport(path);
					
					LoadingOK = true;
				}
				catch (System.Exception)
				{
					LoadingOK = false;
				}
			}
			break;
		}
		
		if (!LoadingOK)
		{
            Mytrack = null;
            if (LibID >= 0 && LibID < LibSongObject.Count)
            {
                LibSongObject[LibID].UnMark();
                LibID = -1;
            }
            
            LoadMessage.OffMessage();
			yield return new WaitForSeconds (0.5f);
			SEPlayOneShot(SE_Error);
		    LoadMessage.ShowMessage(LanguageDate[21]);
			yield return new WaitForSeconds (1f);
            iTween.AudioTo(MainBG.gameObject, GameDate.MainBGVolume, 1, 0.7f);
		}
		else
		{
            iTween.AudioTo(MainBG.gameObject, 0, 1, 0.5f);
		}

        StartCoroutine(LoadMessage.OffMessage(0.5f));

        MyProcess = Process.SetSong;
	}

    /// <summary>
    /// Writes the picked file into GameDate.SongDates[SongID] and refreshes that slot's object. The
    /// source depends on the platform: the marked Android track, the iOS track in Mytrack, or the
    /// desktop path and file name; ReSetPath is passed through unchanged.
    /// </summary>
    void SongDateSet(string path,string Songname)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:

                GameDate.SongDates[SongID].DateInitial(path, LibSongObject[LibID].AndroidTrack, SongID, ReSetPath);

                break;

            case RuntimePlatform.IPhonePlayer:

                GameDate.SongDates[SongID].DateInitial(path, Mytrack, SongID, ReSetPath);

                break;

            default:

                GameDate.SongDates[SongID].DateInitial(path, Songname, SongID, ReSetPath);

                break;
        }

        SongObject[SongID].DateInitial(GameDate.SongDates[SongID]);
    }

    /// <summary>
    /// Same as the overload above with a cover texture; on iOS the slot object refreshes through a
    /// coroutine instead.
    /// </summary>
    void SongDateSet(string path, string Songname, Texture2D photoTex)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:

                GameDate.SongDates[SongID].DateInitial(path, LibSongObject[LibID].AndroidTrack, SongID, photoTex, ReSetPath);

                SongObject[SongID].DateInitial(GameDate.SongDates[SongID], photoTex);

                break;

            case RuntimePlatform.IPhonePlayer:

                GameDate.SongDates[SongID].DateInitial(path, Mytrack, SongID, photoTex,ReSetPath);

                StartCoroutine(SongObject[SongID].DateInitial_IOS(GameDate.SongDates[SongID]));

                break;

            default:

                GameDate.SongDates[SongID].DateInitial(path, Songname, SongID,ReSetPath);

                SongObject[SongID].DateInitial(GameDate.SongDates[SongID]);
                break;
        }
    }

    /// <summary>
    /// Runs after a track list arrives. With tracks it slides the camera to the track panel (x
    /// -600, then -800) and builds rows, the locked-progress builder above 100 tracks and the
    /// background one otherwise. With none it shows a message for 1 s and returns to SetAlbum
    /// without moving the camera.
    /// </summary>
    IEnumerator GetLibSongs()
    {
        if(AndroidManager.SongTracks.Count > 0)
        {
            MyProcess = Process.isLoading;
            LoadMessage.ShowMessage("Loading Songs " + 0 + "%");

            AlbumPageInfo.transform.parent.gameObject.SetActive(false);
            AlbumAdd.gameObject.SetActive(false);
            AlbumSub.gameObject.SetActive(false);

            iTween.MoveTo(MainCamera, iTween.Hash("x", -600, "y", 0, "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));

            SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 0f, 1f), 0.3f);
            yield return new WaitForSeconds(0.3f);

            iTween.MoveTo(MainCamera, iTween.Hash("x", -800, "y", 0, "easetype", iTween.EaseType.easeOutQuad, "time", 0.4f));
            yield return new WaitForSeconds(0.4f);

            if (AndroidManager.SongTracks.Count > 100) StartCoroutine(SetLib_AndroidSongs());
            else
            {
                StartCoroutine("SetLib_AndroidSongs2");

                inertia = false;
                ScrollTargetPos = 0;
                MyProcess = Process.SetSong;
                SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
                SongSliderSet();

                StartCoroutine(LoadMessage.OffMessage(0.5f));
            }
        }
        else
        {
            MyProcess = Process.isLoading;
            LoadMessage.ShowMessage(DialogDate.GetProcessDates(0,50));
            yield return new WaitForSeconds(1f);
            StartCoroutine(LoadMessage.OffMessage(0.5f));
            inertia = false;
            ScrollTargetPos = 0;
            MyProcess = Process.SetAlbum;
        }
    }
    /// <summary>
    /// Moves from the slot list to the album grid. On the first visit (empty pool) it computes
    /// PageMax for the current class and builds page NowPage; later visits keep the grid as it was
    /// left and only resume cover loading.
    /// </summary>
    IEnumerator GetAlbums()
    {
        yield return new WaitForEndOfFrame();
        UI_DelSlot.gameObject.SetActive(false);

        MyProcess = Process.isLoading;
        LoadMessage.ShowMessage("Loading Albums");

        iTween.MoveTo(MainCamera, iTween.Hash("x", -200, "y", 0, "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 0f, 1f), 0.3f);
        yield return new WaitForSeconds(0.3f);

        iTween.MoveTo(MainCamera, iTween.Hash("x", -400, "y", 0, "easetype", iTween.EaseType.easeOutQuad, "time", 0.4f));

        BlackBg.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.4f);

        inertia = false;
        ScrollTargetPos = 0;

        if (AlbumObject.Count == 0)
        {
            if(ClassType == 0) PageMax = Mathf.CeilToInt((float)SongLibrary.AlbumLib.Count / AlbumMax);
            else PageMax = Mathf.CeilToInt((float)SongLibrary.FolderLib.Count / AlbumMax);
            StartCoroutine(SetAlbumObjs_New());
        }
        else
        {
            StartCoroutine(SetAlbumTexture());

            AlbumPageInfo.transform.parent.gameObject.SetActive(true);
            AlbumAdd.gameObject.SetActive(true);
            AlbumSub.gameObject.SetActive(true);

            MyProcess = Process.SetAlbum;
            SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
            SongSliderSet();
            StartCoroutine(LoadMessage.OffMessage(0.5f));
        }
    }

    /// <summary>
    /// Returns from the track panel to the slot list after a commit or a desktop pick: stops the
    /// background row fill, clears the marked track, stops both players, brings the menu music back
    /// and scrolls so the changed slot is in view.
    /// </summary>
    IEnumerator ToSelectSong()
    {
		StopCoroutine("SetLib_AndroidSongs2");

        Mytrack = null;

        if (LibID >= 0 && LibID < LibSongObject.Count)
        {
            LibSongObject[LibID].UnMark();
            LibID = -1;
        }

		IOSAudioPlayerManager._Stop ();
		AudioBG.Stop ();

        iTween.AudioTo(MainBG.gameObject, GameDate.MainBGVolume, 1, 0.7f);

        MyProcess = Process.wait;

        AlbumPageInfo.transform.parent.gameObject.SetActive(false);
        AlbumAdd.gameObject.SetActive(false);
        AlbumSub.gameObject.SetActive(false);

        // Target y is the slot's own y clamped to the scroll range, so the camera centres on that
        // slot's row as far as the list allows.
        iTween.MoveTo(MainCamera, iTween.Hash("x",-600,"y", Mathf.Clamp(SongObject[SongID].transform.position.y,-Songs_ListHeight,0f), "easetype", iTween.EaseType.easeOutQuad, "time", 0.5f));
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 0f, 1f), 0.3f);
        yield return new WaitForSeconds (0.5f);

        iTween.MoveTo(MainCamera,iTween.Hash("x",0,"y", Mathf.Clamp(SongObject[SongID].transform.position.y, -Songs_ListHeight, 0f), "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
		BlackBg.ColorTo(Tool_iTweenSet.RendererMode.Mesh, new Color(0f,0f,0f,0f), 0.3f);
		yield return new WaitForSeconds (0.3f);

        UI_DelSlot.gameObject.SetActive(true);
		BlackBg.gameObject.SetActive(false);

        inertia = false;
        ScrollTargetPos = 0;
        MyProcess = Process.SelectSong;
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
        SongSliderSet();

        StartCoroutine(LoadMessage.OffMessage(0.5f));
    }

    /// <summary>
    /// Returns from the album grid to the slot list without touching audio, scrolling to the
    /// selected slot.
    /// </summary>
    IEnumerator AlbumsToSelectSong()
    {
        MyProcess = Process.wait;

        AlbumPageInfo.transform.parent.gameObject.SetActive(false);
        AlbumAdd.gameObject.SetActive(false);
        AlbumSub.gameObject.SetActive(false);

        iTween.MoveTo(MainCamera, iTween.Hash("x", -200, "y", Mathf.Clamp(SongObject[SongID].transform.position.y, -Songs_ListHeight, 0f), "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 0f, 1f), 0.3f);
        yield return new WaitForSeconds(0.31f);

        iTween.MoveTo(MainCamera, iTween.Hash("x", 0, "y", Mathf.Clamp(SongObject[SongID].transform.position.y, -Songs_ListHeight, 0f), "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
        BlackBg.ColorTo(Tool_iTweenSet.RendererMode.Mesh, new Color(0f, 0f, 0f, 0f), 0.3f);
        yield return new WaitForSeconds(0.3f);

        UI_DelSlot.gameObject.SetActive(true);
        BlackBg.gameObject.SetActive(false);

        inertia = false;
        ScrollTargetPos = 0;
        MyProcess = Process.SelectSong;
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
        SongSliderSet();

        StartCoroutine(LoadMessage.OffMessage(0.5f));
    }

    /// <summary>
    /// Returns from the track list to the album grid: stops the background row fill, clears the
    /// marked track, stops both players and brings back the menu music before sliding from x -600
    /// to -400.
    /// </summary>
    IEnumerator SetSongToAlbums()
    {
        StopCoroutine("SetLib_AndroidSongs2");

        MyProcess = Process.wait;

        Mytrack = null;

        if (LibID >= 0 && LibID < LibSongObject.Count)
        {
            LibSongObject[LibID].UnMark();
            LibID = -1;
        }

        IOSAudioPlayerManager._Stop();
        AudioBG.Stop();

        iTween.AudioTo(MainBG.gameObject, GameDate.MainBGVolume, 1, 0.7f);

        iTween.MoveTo(MainCamera, iTween.Hash("x", -600, "y", 0, "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 0f, 1f), 0.3f);
        yield return new WaitForSeconds(0.31f);

        iTween.MoveTo(MainCamera, iTween.Hash("x", -400, "y", 0, "easetype", iTween.EaseType.easeOutQuad, "time", 0.35f));
        yield return new WaitForSeconds(0.4f);

        inertia = false;
        ScrollTargetPos = 0;

        AlbumPageInfo.transform.parent.gameObject.SetActive(true);
        AlbumAdd.gameObject.SetActive(true);
        AlbumSub.gameObject.SetActive(true);

        MyProcess = Process.SetAlbum;

        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);
        SongSliderSet();

        StartCoroutine(LoadMessage.OffMessage(0.5f));
    }

    /// <summary>
    /// Leaves the preview: stops the song, and if the displayed difficulty is above UnlockDiff
    /// resets it to 1 (RankDiff 4 with UnlockDiff 3 becomes 1) so the slot shows a playable level.
    /// With GoResetSongPath it then reopens the picker for this slot.
    /// </summary>
    IEnumerator Preview_ToSelectSong(bool GoResetSongPath)
    {
        iTween.ScaleTo(UI_Point, new Vector3(0.0f, 0, 0f), 0.8f);
        PointFX.emit = false;
		if (UseBasicSong)
		{
			BasicSongObject[SongID].UnMark();
			AudioBG.Stop ();
			if (BasicSongObject[SongID].RankDiff > BasicSongObject[SongID].UnlockDiff)
			{
				BasicSongObject[SongID].RankDiff = 1;
				BasicSongObject[SongID].UITextureSet();
			}
		}
		else
		{
			SongObject[SongID].UnMark();
			IOSAudioPlayerManager._Stop ();
			AudioBG.Stop ();
			if (SongObject[SongID].RankDiff > SongObject[SongID].UnlockDiff)
			{
				SongObject[SongID].RankDiff = 1;
				SongObject[SongID].UITextureSet();
			}
		}

        iTween.AudioTo(MainBG.gameObject, GameDate.MainBGVolume, 1, 0.7f);

        MyProcess = Process.wait;

        // Brings back the lower frame that ToPreview faded out.
        BGBelowFrame.ColorTo(new Color(1, 1, 1, 0.86f), 0.4f);
        iTween.MoveTo(MainCamera, iTween.Hash("x", 200, "y", 0, "easetype", iTween.EaseType.linear, "time", 0.3f));
        yield return new WaitForSeconds (0.3f);
        
		// The camera first moves out to x 200, then vertically to the song's row, then back to x
		// 0, so the list is already positioned when it comes into view.
		iTween.MoveTo(MainCamera, iTween.Hash("x", 200, "y", Mathf.Clamp((UseBasicSong ? BasicSongObject[SongID] : SongObject[SongID]).transform.position.y, -Songs_ListHeight, 0f), "easetype", iTween.EaseType.linear, "time", 0.1f));
		yield return new WaitForSeconds (0.1f);
		
		iTween.MoveTo(MainCamera, iTween.Hash("x", 0, "y", Mathf.Clamp((UseBasicSong ? BasicSongObject[SongID] : SongObject[SongID]).transform.position.y, -Songs_ListHeight, 0f), "easetype", iTween.EaseType.easeOutQuad, "time", 0.3f));
		yield return new WaitForSeconds (0.3f);

        UI_DelSlot.gameObject.SetActive(true);

        inertia = false;
        ScrollTargetPos = 0;
        MyProcess = Process.SelectSong;
        SongSliderSet();
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.3f);

        if (GoResetSongPath)
        {
            ResetSongPath();
        }
    }

    /// <summary>
    /// Runs alongside LoadAudio: slides to the preview panel while audio loads, polls every 0.2 s
    /// until playback starts, sets GameDate.SongLength from the playing audio and opens Preview.
    /// Started by name so LoadAudio can stop it on failure.
    /// </summary>
    IEnumerator ToPreview()
    {
        yield return new WaitForEndOfFrame();

        UI_DelSlot.gameObject.SetActive(false);

        UseBasicSong = false;
        GameDate.UseBasicSong = false;
        StartCoroutine(LoadAudio());
        
        iTween.MoveTo(MainCamera, iTween.Hash("x", 200, "y", 0, "easetype", iTween.EaseType.linear, "time", 0.3f));
        SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 0f, 1f), 0.3f);
        yield return new WaitForSeconds (0.3f);
        // The info panel is filled between the two camera moves, while it is off screen.
        SongInfoInitial (); 

        iTween.MoveTo(MainCamera, iTween.Hash("x", 400, "y", 0, "easetype", iTween.EaseType.easeOutQuad,"time",0.4f));
        BGBelowFrame.ColorTo(new Color(1, 1, 1, 0), 0.4f);
        yield return new WaitForSeconds (0.4f);

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                while (true)
                {
                    if (IOSAudioPlayerManager._playing())
                        break;
                    yield return new WaitForSeconds(0.2f);
                }
                                             
                inertia = false;
                ScrollTargetPos = 0;
                MyProcess = Process.Preview;
                UI_Point.SetActive(true);
                UI_Point.GetComponent<Tool_iTweenSet>().Reset();
                UI_Point.transform.position = new Vector3(-LineLength / 2, UI_Point.transform.position.y, UI_Point.transform.position.z);
                GameDate.SongLength = IOSAudioPlayerManager._duration();
                break;

            default:
                while (true)
                {
                    if(AudioBG.isPlaying) break;
                    yield return new WaitForSeconds(0.2f);
                }

                inertia = false;
                ScrollTargetPos = 0;
                MyProcess = Process.Preview;
                UI_Point.SetActive(true);
                UI_Point.GetComponent<Tool_iTweenSet>().Reset();
                UI_Point.transform.position = new Vector3(-LineLength / 2, UI_Point.transform.position.y, UI_Point.transform.position.z);
                // SongLength must be set before SongTimeSetCheck, which uses it as the default and
                // full length.
                GameDate.SongLength = AudioBG.clip.length;
                break;
        }	

        SongTimeSetCheck ();       
    }

	/// <summary>
	/// Built-in song version of ToPreview; its audio always comes from AudioBG.
	/// </summary>
	IEnumerator ToPreview_BasicSong()
	{
        yield return new WaitForEndOfFrame();

        UI_DelSlot.gameObject.SetActive(false);

        UseBasicSong = true;
        GameDate.UseBasicSong = true;

        StartCoroutine (LoadAudio_BasicSong());
		
		iTween.MoveTo(MainCamera, iTween.Hash("x", 200, "y", 0, "easetype", iTween.EaseType.linear, "time", 0.3f));
		SongSlider.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 0f, 1f), 0.3f);
		yield return new WaitForSeconds (0.3f);
		SongInfoInitial();
		
		iTween.MoveTo(MainCamera, iTween.Hash("x", 400, "y", 0, "easetype", iTween.EaseType.easeOutQuad,"time",0.4f));
		BGBelowFrame.ColorTo(new Color(1, 1, 1, 0), 0.4f);
		yield return new WaitForSeconds (0.4f);
		while (true)
		{
			if(AudioBG.isPlaying)break;
			yield return new WaitForSeconds (0.2f);
		}
		
		inertia = false;
		ScrollTargetPos = 0;
		MyProcess = Process.Preview;
		UI_Point.SetActive (true);
        UI_Point.GetComponent<Tool_iTweenSet>().Reset();
		UI_Point.transform.position = new Vector3 (-LineLength / 2, UI_Point.transform.position.y, UI_Point.transform.position.z);
		GameDate.SongLength = AudioBG.clip.length;

        SongTimeSetCheck();
    }

    /// <summary>
    /// Hands the selection to the game through GameDate statics, fades the preview audio, fades the
    /// camera, shows the load page, then clears this scene's object lists before GameDate.ToGame.
    /// The AudioBG clip is passed on except for player songs on iOS, whose native player is faded
    /// instead.
    /// </summary>
    IEnumerator ToGame()
    {
        AutoSaveToCloud();

        MyProcess = Process.wait;

        GameDate.AudioBGClip = null;

        if (UseBasicSong)
        {
            GameDate.SongID = SongID;

            GameDate.AudioName = GameDate.BasicSongDates[SongID].SongName;
            GameDate.AudioPath = GameDate.BasicSongDates[SongID].SongPath;
            GameDate.BPM = GameDate.BasicSongDates[SongID].BPM;
            GameDate.Difficulty = BasicSongObject[SongID].RankDiff;
            GameDate.AudioBGClip = AudioBG.clip;

            iTween.AudioTo(AudioBG.gameObject, 0, 1, 0.5f);
            GameDate.UseBasicSong = true;
        }
        else
        {
            GameDate.SongID = SongID;

            GameDate.AudioName = GameDate.SongDates[SongID].SongName;
            GameDate.AudioPath = GameDate.SongDates[SongID].SongPath;
            GameDate.BPM = GameDate.SongDates[SongID].BPM;
            GameDate.Difficulty = SongObject[SongID].RankDiff;

            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                GameDate.AudioBGClip = AudioBG.clip;
                iTween.AudioTo(AudioBG.gameObject, 0, 1, 0.5f);
            }
            else
            {
                StartCoroutine(IOSAudioPlayerManager.VolumeTo(0, 0.5f));
            }

            GameDate.UseBasicSong = false;
        }

        iTween.CameraFadeTo(1, 2);
        yield return new WaitForSeconds (1.5f);
        UILoadPage.Instance.ShowLoadPage(0.5f);
        yield return new WaitForSeconds(0.5f);
        // The menu music object is destroyed rather than stopped before the scene changes.
        Destroy(MainBG.gameObject);
		IOSAudioPlayerManager._CloseBasicPlayer ();
        SongObject.Clear();
        AlbumObject.Clear();
        LibSongObject.Clear();
        if(Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.SongTracks.Clear();
        }
        GameDate.ToGame ();
    }

	/// <summary>
	/// Like ToGame but loads the editor scene. Time mode is forced off and TimeModeLength set to
	/// the full song length first, so the editor receives the whole song.
	/// </summary>
	IEnumerator ToEditGame()
	{
        AutoSaveToCloud();

        MyProcess = Process.wait;

        GameDate.AudioBGClip = null;

        GameDate.TimeModeLength = GameDate.SongLength;
        TimeToggle_switch(false);
        UI_SongLengthSet(false);

        if (UseBasicSong)
        {
            GameDate.SongID = SongID;

            GameDate.AudioName = GameDate.BasicSongDates[SongID].SongName;
            GameDate.AudioPath = GameDate.BasicSongDates[SongID].SongPath;
            GameDate.BPM = GameDate.BasicSongDates[SongID].BPM;
            GameDate.Difficulty = BasicSongObject[SongID].RankDiff;
            GameDate.AudioBGClip = AudioBG.clip;

            iTween.AudioTo(AudioBG.gameObject, 0, 1, 0.5f);
            GameDate.UseBasicSong = true;
        }
        else
        {
            GameDate.SongID = SongID;

            GameDate.AudioName = GameDate.SongDates[SongID].SongName;
            GameDate.AudioPath = GameDate.SongDates[SongID].SongPath;
            GameDate.BPM = GameDate.SongDates[SongID].BPM;
            GameDate.Difficulty = SongObject[SongID].RankDiff;

            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                GameDate.AudioBGClip = AudioBG.clip;
                iTween.AudioTo(AudioBG.gameObject, 0, 1, 0.5f);
            }
            else
            {
                StartCoroutine(IOSAudioPlayerManager.VolumeTo(0, 0.5f));
            }

            GameDate.UseBasicSong = false;
        }

        UILoadPage.Instance.ShowLoadPage(1f);
		yield return new WaitForSeconds (1f);
        Destroy(MainBG.gameObject);
        IOSAudioPlayerManager._CloseBasicPlayer();      

        SongObject.Clear();
        AlbumObject.Clear();
        LibSongObject.Clear();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.SongTracks.Clear();
        }
        SceneManager.LoadScene("AudioGame_Edit");
	}

	/// <summary>
	/// Leaves for the chapter screen: fades the menu music out over 1 s, then restores its volume
	/// value and stops it before clearing the lists.
	/// </summary>
	IEnumerator ToChapter()
	{
        AutoSaveToCloud();

        MyProcess = Process.wait;
		SEPlayOneShot(SE_Click);

        UILoadPage.Instance.ShowLoadPage(1f);
        iTween.AudioTo(MainBG.gameObject, 0, 1, 1f);
		yield return new WaitForSeconds (1f);

        MainBG.volume = GameDate.MainBGVolume;
  		MainBG.Stop ();

		AudioBG.clip = null;
		IOSAudioPlayerManager._CloseBasicPlayer ();

        SongObject.Clear();
        AlbumObject.Clear();
        LibSongObject.Clear();
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.SongTracks.Clear();
        }
        GameDate.ToChapter ();
	}
	
	/// <summary>
	/// Fades the camera and loads the store scene, recording this scene's name in
	/// GameDate.PreviousScene first.
	/// </summary>
	IEnumerator ToBuy()
	{
        AutoSaveToCloud();

        MyProcess = Process.wait;
		SEPlayOneShot(SE_Click);
		
		iTween.CameraFadeTo(1, 0.5f);
		yield return new WaitForSeconds (0.5f);
		AudioBG.clip = null;
        IOSAudioPlayerManager._CloseBasicPlayer();
        GameDate.PreviousScene = SceneManager.GetActiveScene().name;
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidManager.SongTracks.Clear();
        }
        SceneManager.LoadScene ("AppStore");
	}

	/// <summary>
	/// Fades the menu music back in and the loading message out over OutTime, then reopens the slot
	/// list.
	/// </summary>
	IEnumerator Loading_ToSelectSong(float OutTime)
	{
		Mytrack = null;

        iTween.AudioTo(MainBG.gameObject, GameDate.MainBGVolume, 1, OutTime);
        StartCoroutine (LoadMessage.OffMessage(OutTime));

        MyProcess = Process.wait;
		yield return new WaitForSeconds (OutTime);
        inertia = false;
        ScrollTargetPos = 0;
        MyProcess = Process.SelectSong;
        UI_DelSlot.gameObject.SetActive(true);     
        SongSliderSet();

    }

    /// <summary>
    /// Same as the overload above after an extra WaitTime delay.
    /// </summary>
    IEnumerator Loading_ToSelectSong(float WaitTime, float OutTime)
    {
        yield return new WaitForSeconds(WaitTime);

        Mytrack = null;

        iTween.AudioTo(MainBG.gameObject, GameDate.MainBGVolume, 1, OutTime);
        StartCoroutine(LoadMessage.OffMessage(OutTime));

        MyProcess = Process.wait;
        yield return new WaitForSeconds(OutTime);
        inertia = false;
        ScrollTargetPos = 0;
        MyProcess = Process.SelectSong;
        UI_DelSlot.gameObject.SetActive(true);
        SongSliderSet();

    }

    /// <summary>
    /// Fades the menu music out, shows a loading message and blocks input.
    /// </summary>
    IEnumerator ShowMediaPicker()
    {
        iTween.AudioTo(MainBG.gameObject, 0, 1, 0.5f);
        LoadMessage.ShowMessage("Loading...");
        MyProcess = Process.isLoading;
        yield return new WaitForSeconds(0.5f);         
    }

    /// <summary>
    /// Slot click. In SelectSong an empty slot (UnlockDiff 0) opens the Android album grid or, on
    /// other platforms except iOS, the file browser, and a filled slot starts a preview. In
    /// ReadyDelSong a filled player slot asks to confirm deletion with message 6, while other slots
    /// only wobble. ReSetPath is cleared first so a pick made from here fills rather than replaces.
    /// </summary>
    void OnBntMouseChick_SongFrame (int index, GameObject bnt) {
        ReSetPath = false;

		if (MyProcess == Process.SelectSong)
        {
			SEPlayOneShot(SE_Click);
			
			// The clickable frame sits two levels below its SongObj.
			SongObj SObj = bnt.transform.parent.parent.GetComponent<SongObj>();	
			
			SongID = SObj.SongID;
			
			if (SObj.UnlockDiff == 0)
			{
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:

                        StartCoroutine(GetAlbums());

                        break;


		    	    case RuntimePlatform.IPhonePlayer:
				
			    	    break;

                    default:

				        MyProcess = Process.isLoading;

                        LoadMessage.ShowMessage(LanguageDate[ 22]);

                        MyFileBrowser.OpenFileBrowser();

				        break;
                }
			}
			else
			{	
				SObj.Mark ();
				
				// Started by name so LoadAudio can stop it if loading fails.
				StartCoroutine("ToPreview");
				iTween.AudioTo(MainBG.gameObject,0,1,0.7f);
			}
		}
		else if (MyProcess == Process.ReadyDelSong)
		{
			SongObj SObj = bnt.transform.parent.parent.GetComponent<SongObj>();	
			
			SongID = SObj.SongID;
			
			if (!SObj.isBasicSong && SObj.UnlockDiff > 0)
			{
				SObj.Mark ();
				
				SEPlayOneShot(SE_Click);
				
				MyProcess = Process.MessageBox;

                SongSetBntEnabled();

				MessageBox.MessageText.alignment = TextAnchor.MiddleCenter;
				MessageBox.ShowMessageBox (6,LanguageDate [0],LanguageDate [1]);
			}
			else
			{
				bnt.GetComponent<UIBtn>().UIClick(0.1f, new Vector2(1.05f, 1.05f));
				SEPlayOneShot(SE_NotClick);
			}
		}
	}

    /// <summary>
    /// Opens the picker again for the slot at SongID with ReSetPath true, so the new file replaces
    /// the old path; reached after a failed load.
    /// </summary>
    private void ResetSongPath()
    {
        ReSetPath = true;

        DelSongTip.transform.parent.gameObject.SetActive(false);

        switch (Application.platform)
        {
            case RuntimePlatform.Android:

                StartCoroutine(GetAlbums());

                break;


            case RuntimePlatform.IPhonePlayer:

                break;

            default:

                MyProcess = Process.isLoading;

                LoadMessage.ShowMessage(LanguageDate[22]);

                MyFileBrowser.OpenFileBrowser();

                break;
        }
    }

	/// <summary>
	/// Built-in song click: previews in SelectSong; in delete mode built-in songs only wobble.
	/// </summary>
	void OnBntMouseChick_SongFrame_BasicSong (int index, GameObject bnt) {
		if (MyProcess == Process.SelectSong)
		{
			SEPlayOneShot(SE_Click);
			
			SongObj SObj = bnt.transform.parent.parent.GetComponent<SongObj>();	
			
			SongID = SObj.SongID;
			
			SObj.Mark ();
			
			StartCoroutine(ToPreview_BasicSong());
			iTween.AudioTo(MainBG.gameObject,0,1,0.7f);
		}
		else if (MyProcess == Process.ReadyDelSong)
		{
			bnt.GetComponent<UIBtn>().UIClick(0.1f, new Vector2(1.05f, 1.05f));
			SEPlayOneShot(SE_NotClick);
		}
	}

	/// <summary>
	/// Two-step selection in the track list. On Android the first click on a different track marks
	/// and plays it; a click on the already-marked track, or any click on other platforms, commits
	/// it when it is longer than 45 s, otherwise plays an error and clears the mark.
	/// </summary>
	void OnBntMouseChick_LibSongFrame(int index, GameObject bnt)
	{
		if (MyProcess == Process.SetSong)
        {
			LibSongObj SObj = bnt.transform.parent.GetComponent<LibSongObj>();
            
            if (LibID != SObj.LibID && Application.platform == RuntimePlatform.Android)
			{
				if (LibID >= 0 && LibID < LibSongObject.Count && LibSongObject[LibID].isMark)
				{
					LibSongObject[LibID].UnMark ();
				}

				LibID = SObj.LibID;
                SObj.Mark();

                if (SObj.NeedUpdateIcon)
                {
                    // Loads the track's cover on demand; the reply arrives in OnGetAlbumPicEnd,
                    // which relies on LibID having been set above.
                    StartCoroutine(AndroidManager.GetAlbumTexture_Event(SObj.AlbumTextureId));
                }

                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:

                        Mytrack = SObj.IOSTrack;
                        StartCoroutine(LoadAudio_ExportSong(SObj.IOSTrack.assetURL));

                        break;

                    case RuntimePlatform.Android:

                        StartCoroutine(LoadAudio_ExportSong(SObj.Url));

                        break;
                }   
			}
			else if (SObj.SongTime > 45)
			{
				SEPlayOneShot(SE_Click);
                
                MyProcess = Process.isLoading;
                LoadMessage.ShowMessage(LanguageDate[22]);

                // LibID must be set before Android_Export, which reads LibSongObject[LibID].
                LibID = SObj.LibID;
                Android_Export();
			}
			else
			{
				SEPlayOneShot(SE_Error);

                StartCoroutine(LoadMessage.ShowMessage(LanguageDate [2], 1));

                LibID = -1;
                Mytrack = null;

				SObj.UnMark ();
                
				IOSAudioPlayerManager._Stop ();
				AudioBG.Stop ();
                iTween.AudioTo(MainBG.gameObject, GameDate.MainBGVolume, 1, 0.5f);
			}
		}
	}

	/// <summary>
	/// Back button and Android Escape: steps one panel back from the current state. On the slot
	/// list a press first clears a marked slot and pauses audio; a press with nothing marked leaves
	/// for the chapter screen. Other states ignore the press.
	/// </summary>
	void OnBntMouseDown_Back(int index, GameObject bnt)
	{
		switch( MyProcess )
		{
            case Process.SetAlbum:

                SEPlayOneShot(SE_Cancel);
                UI_Back.UIClick2();

                MyProcess = Process.wait;
                StartCoroutine(AlbumsToSelectSong());
               
                break;

            case Process.SetSong:

                SEPlayOneShot(SE_Cancel);
                UI_Back.UIClick2();

                MyProcess = Process.wait;
                StartCoroutine(SetSongToAlbums());

                break;

            case Process.SelectSong:

                if (SongObject[SongID].isMark)
                {
                    UI_Back.UIClick2();
                    SongObject[SongID].UnMark();
                    AudioBG.Pause();
                }
                else
                {
                    UI_Back.UIZoomOut(0.5f);
                    
                    MyProcess = Process.wait;
                    StartCoroutine(ToChapter());
                }
                break;

            case Process.ReadyDelSong:

                SEPlayOneShot(SE_Click);
                UI_DelSlot.UIRest();
                
                for (int i = 0; i < SongObject.Count; i++)
                {
                    SongObject[i].UnDel();
                }

                DelSongTip.transform.parent.gameObject.SetActive(false);

                MyProcess = Process.SelectSong;
                break;

			case Process.Preview:

            		SEPlayOneShot(SE_Cancel);
					
					MyProcess = Process.wait;
					StartCoroutine(Preview_ToSelectSong(false)); 
					
                break;

		}
	}

    void OnBackKeyDownEvent()
    {                            
        OnBntMouseDown_Back(0, UI_Back.gameObject);
    }

    /// <summary>
    /// Toggles delete mode. From ReadyDelSong it restores every slot; from SelectSong it enters
    /// delete mode only if some slot that is not built in is filled, otherwise it plays the refusal
    /// sound.
    /// </summary>
    void OnBntMouseDown_ClearSlot(int index, GameObject bnt)
	{
		if (MyProcess == Process.ReadyDelSong)
		{
			SEPlayOneShot(SE_Click);
			
			UI_DelSlot.UIRest();
			
			for (int i = 0; i < SongObject.Count; i++)
			{
				SongObject[i].UnDel();
			}
        
			DelSongTip.transform.parent.gameObject.SetActive(false);
			
			MyProcess = Process.SelectSong;
		}
		else if(MyProcess == Process.SelectSong)
		{
			bool FleDelCheck = false;

			for (int i = 0; i < SongObject.Count; i++)
			{
				if (!SongObject[i].isBasicSong && SongObject[i].UnlockDiff > 0)
				{
					FleDelCheck = true;
					break;
				}
			}

			if (FleDelCheck)
			{
				SEPlayOneShot(SE_Click);
				
				UI_DelSlot.UIOn(1.2f);
				
				for (int i = 0; i < SongObject.Count; i++)
				{
					SongObject[i].ReadyDel();
				}

				DelSongTip.text = DialogDate.GetProcessDates(0,8);

				DelSongTip.transform.parent.gameObject.SetActive(true);
				
				MyProcess = Process.ReadyDelSong;
			}
			else
			{
				SEPlayOneShot(SE_NotClick);
				
				UI_DelSlot.UIClick(0.1f);
			}
		}
    }

	/// <summary>
	/// Opens the store from the slot list, enlarging the store frame while the camera fades.
	/// </summary>
	void OnBntMouseChick_Store (int index, GameObject bnt) {
		if (MyProcess == Process.SelectSong)
        {
            iTween.ScaleTo(bnt.transform.parent.gameObject, new Vector3(1.1f, 1.1f, 1), 0.5f);

			StartCoroutine(ToBuy());
		}
	}

	/// <summary>
	/// File browser result. On other platforms than iOS and Android it drops the last four
	/// characters of the file name (song.mp3 becomes song) for the title, writes the slot and
	/// returns to the list. On iOS the returned file is deleted; Android does nothing here.
	/// </summary>
	void OnDialogResultOK(string FilePath, string FileName)
	{
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:

            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }

			break;

        case RuntimePlatform.Android:


            break;

			default:

                SongDateSet(FilePath, FileName.Substring(0, FileName.Length - 4));

				MyProcess = Process.SelectSong;
				LoadMessage.OffMessage();			
				StartCoroutine(ToSelectSong());
				break;
		}
	}

	/// <summary>
	/// Cancelling the file browser returns to the slot list with the cancel sound, except on iOS
	/// and Android where nothing happens.
	/// </summary>
	void OnDialogResultCancel(string FilePath, string FileName)
	{
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			
			break;

        case RuntimePlatform.Android:

            break;

		default:

            MyProcess = Process.SelectSong;

            LoadMessage.OffMessage();
            StartCoroutine(ToSelectSong());

            SEPlayOneShot(SE_Cancel);

		break;
		}
	}

	/// <summary>
	/// Starts the game when the shown difficulty is playable. Difficulty 5 needs an existing note
	/// list, otherwise message 7 offers the editor. Difficulty 4 above UnlockDiff offers a
	/// 10-crystal unlock with message 3. Any other difficulty starts.
	/// </summary>
	void OnBntMouseDown_PlayBnt(int index, GameObject bnt)
	{
		if (MyProcess == Process.Preview)
		{
            SongObj Obj;

            if (UseBasicSong)
            {
                Obj = BasicSongObject[SongID];
            }
            else
            {
                Obj = SongObject[SongID];
            }

            if (Obj.RankDiff == 5)
			{
				bool CheckHasNoteList = false;
				
				if (UseBasicSong)
				{
					CheckHasNoteList = GameDate.BasicSongDates[SongID].CheckNoteList(SongID, 5);
				}
				else
				{
					CheckHasNoteList = GameDate.SongDates[SongID].CheckNoteList(SongID, 5);
				}
				
				if (CheckHasNoteList)
				{
					SEPlayOneShot(SE_StartSong);
					
					Bnt_PlayBnt.UIZoomOut(0.5f);
					StartCoroutine(ToGame());
				}
				else
				{
					SEPlayOneShot(SE_Click);
					
                    MyProcess = Process.MessageBox;

                    SongSetBntEnabled();

					MessageBox.ShowMessageBox (7,LanguageDate[18],LanguageDate[19]);
				}		
			}
			else if (Obj.RankDiff <= Obj.UnlockDiff || Obj.RankDiff != 4)
			{
				// Only difficulty 4 can fail this test: RankDiff != 4 passes for 1 to 3, so
				// RankDiff 4 with UnlockDiff 3 falls through to the purchase box.
				SEPlayOneShot(SE_StartSong);
				
				Bnt_PlayBnt.UIZoomOut(0.5f);
				StartCoroutine(ToGame());
			}
			else
			{	
				SEPlayOneShot(SE_Click);
				
				MyProcess = Process.MessageBox;

                SongSetBntEnabled();

				switch( Obj.RankDiff)
				{
					case 4 :
						MessageBox.ShowStoreMessageBox(3,LanguageDate[5], MessageBox_Store.PaymentType.Crystal, 10, LanguageDate[6]);
						break;
				}
			}
		}
	}

    /// <summary>
    /// A click on any frame steps the difficulty 1, 2, 3, 4, 5 and back to 1 when UnlockDiff is
    /// above 0, then redraws the panel and pattern controls; the frame's own index is not used.
    /// </summary>
    void OnBntMouseDown_DiffBnt(int index, GameObject bnt)
    {
        if (MyProcess == Process.Preview)
        {
            SEPlayOneShot(SE_CutoverDiff);

            SongObj Obj;

           
            if (UseBasicSong)
            {
                Obj = BasicSongObject[SongID];
            }
            else
            {
                Obj = SongObject[SongID];
            }

            if(Obj.UnlockDiff > 0)
            {
                if (Obj.RankDiff < 5)
                {
                    Obj.RankDiff++;
                }
                else
                {
                    Obj.RankDiff = 1;
                }

                Obj.UITextureSet();
            }  

            SetSongInfo(true);
        }
    }

	/// <summary>
	/// Making a new pattern for difficulties 1 to 4 asks for 10 crystals with message 4, titled
	/// with the level name; difficulty 5 goes straight to the editor.
	/// </summary>
	void OnBntMouseDown_CreateNewPattern(int index, GameObject bnt)
	{
		if (MyProcess == Process.Preview)
		{	
			SEPlayOneShot(SE_Click);
			
			MyProcess = Process.MessageBox;

            SongSetBntEnabled();

            string Diff_Title = string.Empty;

            switch (GameDate.Difficulty)
            {
                case 1:
                    Diff_Title = " - Easy";
                    break;
                case 2:
                    Diff_Title = " - Normal";
                    break;
                case 3:
                    Diff_Title = " - Hard";
                    break;
                case 4:
                    Diff_Title = " - Master";
                    break;
                case 5:
                    break;
            }

            if (GameDate.Difficulty != 5)
            {
                MessageBox.ShowStoreMessageBox(4, LanguageDate[7] + Diff_Title, MessageBox_Store.PaymentType.Crystal, 10, LanguageDate[8], LanguageDate[9]);
            }
            else
            {
                StartCoroutine(ToEditGame());
            }		
		}
	}

    /// <summary>
    /// Opens the pattern generation settings and holds the preview in MessageBox until they close.
    /// </summary>
    void OnBntMouseDown_PatternGenerateSetOpen(int index, GameObject bnt)
    {
        if (MyProcess == Process.Preview)
        {
            SEPlayOneShot(SE_Click);

            MyProcess = Process.MessageBox;

            PatternGenerateSetBox.showMessageBox = true;
        }
    }

    /// <summary>
    /// Close, backdrop and back all discard changes with Recovery and return to Preview.
    /// </summary>
    void OnBntMouseDown_PatternGenerateSetClose(int index, GameObject bnt)
    {
        if (MyProcess == Process.MessageBox)
        {
            MyProcess = Process.Preview;

            SEPlayOneShot(SE_Cancel);

            PatternGenerateSetBox.Recovery();

            PatternGenerateSetBox.showMessageBox = false;
        }
    }

    /// <summary>
    /// OK keeps the settings with SaveDefault and returns to Preview.
    /// </summary>
    void OnBntMouseDown_PatternGenerateSetOK(int index, GameObject bnt)
    {
        if (MyProcess == Process.MessageBox)
        {
            MyProcess = Process.Preview;

            SEPlayOneShot(SE_Click);

            PatternGenerateSetBox.SaveDefault();

            PatternGenerateSetBox.showMessageBox = false;
        }
    }

    /// <summary>
    /// Index 1 or more raises GameDate.AudioGame_SpeedLv by one, lower indices lower it by one, and
    /// the label shows the new level.
    /// </summary>
    void SpeedSet (int index, GameObject btn)
    {
        if(MyProcess == Process.Preview)
        {
            SEPlayOneShot(SE_Click);
            btn.GetComponent<UIBtn>().UIClick(0.1f);

            if(index >= 1)
            {
                //加速
                GameDate.AudioGame_SpeedLv++;
            }
            else
            {
                //減速
                GameDate.AudioGame_SpeedLv--;
            }
            SpeedText.text = "Speed  " + GameDate.AudioGame_SpeedLv; 
        }
    }

	/// <summary>
	/// Resets the preview panel for a new song: time mode off, the set button hidden, the
	/// new-pattern button hidden until PatternsUISet decides, name and length from the song data,
	/// length faded out. It draws the difficulty without touching the pattern UI, which
	/// SongTimeSetCheck sets once audio is playing.
	/// </summary>
	void SongInfoInitial()
	{
        GameDate.TimeMode = false;
        TimeSetButton.transform.parent.GetComponent<CanvasGroup>().alpha = 0;
        TimeSetButton.transform.localScale = new Vector3(0, 0, 0);

        Bnt_CreateNewPattern.transform.parent.gameObject.SetActive(false);

        if (UseBasicSong)
        {
            BasicSongDate Date = GameDate.BasicSongDates[SongID];
            
            UI_SongName.text = Date.SongName;
            if (Date.Length > 0)
            {
                // Length is shown as minutes and seconds: 215 s reads 03:35.
                UI_Length.text = "Length: " + ((int)Date.Length / 60).ToString("00") + ":" + ((int)Date.Length % 60).ToString("00");
            }
            else
            {
                UI_Length.text = string.Empty;
            }

            Bnt_PatternGenerateSet.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            SongDate Date = GameDate.SongDates[SongID];
          
            UI_SongName.text = Date.SongName;
            if (Date.Length > 0)
            {
                UI_Length.text = "Length: " + ((int)Date.Length / 60).ToString("00") + ":" + ((int)Date.Length % 60).ToString("00");
            }
            else
            {
                UI_Length.text = string.Empty;
            }

            Bnt_PatternGenerateSet.transform.parent.gameObject.SetActive(true);
        }

		UI_Length.color = new Color(1f,1f,1f,0.785f);
		UI_Length.transform.parent.GetComponent<CanvasGroup>().alpha = 0;
        
		SetSongInfo(false);
	}

    /// <summary>
    /// Runs once playback has started: reads which difficulties have patterns and saved time modes,
    /// decides SongSetLock from SongLengthSet.ShowCheck, seeds GameDate.TimeModeLength, then sets
    /// the time-mode UI for the current difficulty and fades the length in.
    /// </summary>
    void SongTimeSetCheck()
    {
        PatternsCheck();


        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", "RListToggleIn"));

        if (SongLengthSet.ShowCheck())
        {
            SongSetLock = false;
            SongSetBntEnabled();

            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", "TimeSetIconIn"));

            if (UseBasicSong)
            {
                GameDate.TimeModeLength = GameDate.BasicSongDates[SongID].TimeSetValue;
            }
            else
            {
                GameDate.TimeModeLength = GameDate.SongDates[SongID].TimeSetValue;
            }
        }
        else
        {
            SongSetLock = true;
            GameDate.TimeModeLength = GameDate.SongLength;
        }

        if (UseBasicSong)
        {
            // Indexed by GameDate.Difficulty - 1; SetSongInfo set GameDate.Difficulty during
            // SongInfoInitial.
            SongLengthSet.UIInitial(TimeModeLength[GameDate.Difficulty - 1]);
            PatternsUISet(BasicSongObject[SongID].RankDiff - 1, true);
        }
        else
        {
            SongLengthSet.UIInitial(TimeModeLength[GameDate.Difficulty - 1]);
            PatternsUISet(SongObject[SongID].RankDiff - 1, true);
        }

        UI_SongLengthSet(true);
    }

    /// <summary>
    /// For difficulties 1 to 5 (index 0 to 4): without a note list there is no pattern, no time
    /// mode and the full length. With a note list and UseTimeMode above 0 the saved stage length is
    /// used, never below 90 s; otherwise the full length.
    /// </summary>
    void PatternsCheck()
    {
        if (UseBasicSong)
        {
            for (int i = 0; i < PatternsBool.Length; i++)
            {
                if (GameDate.BasicSongDates[SongID].CheckNoteList(SongID, i + 1))
                {
                    PatternsBool[i] = true;

                    if (GameDate.BasicSongDates[SongID].UseTimeMode[i] > 0)
                    {
                        TimeModeBool[i] = true;
                        TimeModeLength[i] = GameDate.BasicSongDates[SongID].StageTimeSetValue[i];
                        // Raises short saved lengths to 90 s (60 becomes 90) and leaves longer
                        // ones unchanged.
                        TimeModeLength[i] = Mathf.Clamp(TimeModeLength[i], 90, TimeModeLength[i]);
                    }
                    else
                    {
                        TimeModeBool[i] = false;
                        TimeModeLength[i] = GameDate.SongLength;
                    }
                }
                else
                {
                    PatternsBool[i] = false;
                    TimeModeBool[i] = false;
                    TimeModeLength[i] = GameDate.SongLength;
                }
            }
        }
        else
        {
            for (int i = 0; i < PatternsBool.Length; i++)
            {
                if (GameDate.SongDates[SongID].CheckNoteList(SongID, i + 1))
                {
                    PatternsBool[i] = true;

                    if (GameDate.SongDates[SongID].UseTimeMode[i] > 0)
                    {
                        TimeModeBool[i] = true;
                        TimeModeLength[i] = GameDate.SongDates[SongID].StageTimeSetValue[i];
                        TimeModeLength[i] = Mathf.Clamp(TimeModeLength[i], 90, TimeModeLength[i]);
                    }
                    else
                    {
                        TimeModeBool[i] = false;
                        TimeModeLength[i] = GameDate.SongLength;
                    }
                }
                else
                {
                    PatternsBool[i] = false;
                    TimeModeBool[i] = false;
                    TimeModeLength[i] = GameDate.SongLength;
                }
            }
        }
    }          

    void SetSongInfo(bool UpdatePatternsUI)
    {
        if (UseBasicSong)
        {
            SetSongInfo_BasicSong(UpdatePatternsUI);
        }
        else
        {
            SetSongInfo_Player(UpdatePatternsUI);
        }    
    }

	/// <summary>
	/// Draws the difficulty panel for a player slot and publishes RankDiff as GameDate.Difficulty.
	/// Difficulty 5 is open only with an existing note list, difficulty 4 is locked while above
	/// UnlockDiff, and 1 to 3 are always open. Open levels show rank, completion and stars; locked
	/// ones show a lock and its unlock text.
	/// </summary>
	void SetSongInfo_Player(bool UpdatePatternsUI)
	{
        SongObj Obj = SongObject[SongID];

		GameDate.Difficulty = Obj.RankDiff;
		
		bool setStar = false;
		
		if (Obj.RankDiff == 5)
		{
			if (GameDate.SongDates[SongID].CheckNoteList(SongID, 5))
			{
				Lock.SetActive(false);
				setStar = true;
				Rank.gameObject.SetActive(true);
				// Rank is indexed by RankDiff itself, while CP and Star use RankDiff - 1.
				Rank.sprite = RankSprite[Obj.Rank[Obj.RankDiff]];
				SetCompleteNumber(GameDate.SongDates[SongID].CP[Obj.RankDiff - 1]);
			}
			else
			{
				Lock.SetActive(true);
				Lock.GetComponent<Image>().sprite = LockSprite[1];
				UI_UnlockInfoTitle.text = UnlockInfoTitle[3];
				UI_UnlockInfo.text = UnlockInfo[3];
				Rank.gameObject.SetActive(false);
				Complete_Num_int.transform.parent.gameObject.SetActive(false);
			}
		}
		else if (Obj.RankDiff <= Obj.UnlockDiff || Obj.RankDiff != 4)
		{
			Lock.SetActive(false);
			setStar = true;
			Rank.gameObject.SetActive(true);
			Rank.sprite = RankSprite[Obj.Rank[Obj.RankDiff]];
			SetCompleteNumber(GameDate.SongDates[SongID].CP[Obj.RankDiff - 1]);
		}
		else
		{
			Lock.SetActive(true);
			Lock.GetComponent<Image>().sprite = LockSprite[0];
			
			switch (Obj.RankDiff)
			{
                case 4:
				    UI_UnlockInfoTitle.text = UnlockInfoTitle[1];
				    UI_UnlockInfo.text = UnlockInfo[1];
					break;
			}
			Rank.gameObject.SetActive(false);
			Complete_Num_int.transform.parent.gameObject.SetActive(false);
		}
		
		if (setStar)
		{
			UI_DiffStar.gameObject.SetActive (true);
			
			// A star value of 0 or less shows the unknown-star display instead of a count.
			if (GameDate.SongDates[SongID].Star[Obj.RankDiff - 1] > 0)
			{
				UI_DiffStar.ShowStar (GameDate.SongDates[SongID].Star[Obj.RankDiff - 1], false);
			}
			else
			{
				UI_DiffStar.UnknownStarShow();
			}
		}
		else
		{
			UI_DiffStar.gameObject.SetActive(false);
		}

        // Layering: the chosen frame sits at z -0.5 and scale 67, and each step away goes 0.1
        // further back at scale 65. With RankDiff 3, indexes 1 and 3 get z -0.4 and indexes 0 and
        // 4 get -0.3.
        int pos = (Obj.RankDiff - 1);

        SongInfoFrame[pos].transform.localPosition = new Vector3(0f, 0f, -0.5f);
        SongInfoFrame[pos].transform.localScale = new Vector3(67, 67, 1);

        for (int i = 1; pos - (1 * i) >= 0; i++)
        {      
            SongInfoFrame[pos - (1 * i)].transform.localPosition = new Vector3(0f, 0f, -0.5f + 0.1f * i);
            SongInfoFrame[pos - (1 * i)].transform.localScale = new Vector3(65, 65, 1);
        }
		
        for (int i = 1; pos + (1 * i) < SongInfoFrame.Length; i++)
        {           
			SongInfoFrame[pos + (1 * i)].transform.localPosition = new Vector3(0f, 0f, -0.5f + 0.1f * i);
            SongInfoFrame[pos + (1 * i)].transform.localScale = new Vector3(65, 65, 1);
		}

        if (UpdatePatternsUI)
        {
            PatternsUISet(pos, false);
        }
	}

    /// <summary>
    /// Same rules as SetSongInfo_Player for built-in songs, reading BasicSongDates and
    /// BasicSongObject.
    /// </summary>
    void SetSongInfo_BasicSong(bool UpdatePatternsUI)
    {
        SongObj Obj = BasicSongObject[SongID];

        GameDate.Difficulty = Obj.RankDiff;

        bool setStar = false;

        if (Obj.RankDiff == 5)
        {
            if (GameDate.BasicSongDates[SongID].CheckNoteList(SongID, 5))
            {
                Lock.SetActive(false);
                setStar = true;
                Rank.gameObject.SetActive(true);
                Rank.sprite = RankSprite[Obj.Rank[Obj.RankDiff]];
                SetCompleteNumber(GameDate.BasicSongDates[SongID].CP[Obj.RankDiff - 1]);
            }
            else
            {
                Lock.SetActive(true);
                Lock.GetComponent<Image>().sprite = LockSprite[1];
                UI_UnlockInfoTitle.text = UnlockInfoTitle[3];
                UI_UnlockInfo.text = UnlockInfo[3];
                Rank.gameObject.SetActive(false);
                Complete_Num_int.transform.parent.gameObject.SetActive(false);
            }
        }
        else if (Obj.RankDiff <= Obj.UnlockDiff || Obj.RankDiff != 4)
        {
            Lock.SetActive(false);
            setStar = true;
            Rank.gameObject.SetActive(true);
            Rank.sprite = RankSprite[Obj.Rank[Obj.RankDiff]];
            SetCompleteNumber(GameDate.BasicSongDates[SongID].CP[Obj.RankDiff - 1]);
        }
        else
        {
            Lock.SetActive(true);
            Lock.GetComponent<Image>().sprite = LockSprite[0];

            switch (Obj.RankDiff)
            {
                case 4 :
                    UI_UnlockInfoTitle.text = UnlockInfoTitle[1];
                    UI_UnlockInfo.text = UnlockInfo[1];
                    break;
            }
            Rank.gameObject.SetActive(false);
            Complete_Num_int.transform.parent.gameObject.SetActive(false);
        }

        if (setStar)
        {
            UI_DiffStar.gameObject.SetActive(true);

            if (GameDate.BasicSongDates[SongID].Star[Obj.RankDiff - 1] > 0)
            {
                UI_DiffStar.ShowStar(GameDate.BasicSongDates[SongID].Star[Obj.RankDiff - 1], false);
            }
            else
            {
                UI_DiffStar.UnknownStarShow();
            }
        }
        else
        {
            UI_DiffStar.gameObject.SetActive(false);
        }

        int pos = (Obj.RankDiff - 1);

        SongInfoFrame[pos].transform.localPosition = new Vector3(0, 0, -0.5f);
        SongInfoFrame[pos].transform.localScale = new Vector3(67, 67, 1);

        for (int i = 1; pos - (1 * i) >= 0; i++)
        {
            SongInfoFrame[pos - (1 * i)].transform.localPosition = new Vector3(0, 0, -0.5f + 0.1f * i);
            SongInfoFrame[pos - (1 * i)].transform.localScale = new Vector3(65, 65, 1);
        }

        for (int i = 1; pos + (1 * i) < SongInfoFrame.Length; i++)
        {
            SongInfoFrame[pos + (1 * i)].transform.localPosition = new Vector3(0, 0, -0.5f + 0.1f * i);
            SongInfoFrame[pos + (1 * i)].transform.localScale = new Vector3(65, 65, 1);
        }

        if (UpdatePatternsUI)
        {
            PatternsUISet(pos, false);
        }
    }

    /// <summary>
    /// Diff is a 0-based index. Index 4 and any level with a pattern show the create button with
    /// its label and use the saved list; without a pattern the button hides and notes come from the
    /// preview list. Unless SongSetLock, time mode follows the saved state when a pattern exists
    /// and is forced off only at first setup when none does.
    /// </summary>
    void PatternsUISet(int Diff, bool UIinitial)
    {
        if (Diff == (4))
        {
            //Master
            Bnt_CreateNewPattern.transform.parent.gameObject.SetActive(true);
            Bnt_CreateNewPattern.GetComponent<Text>().text = LanguageDate[18];
            GameDate.NoteCreationMode = CreationNotes.CreationMode.List;
        }
        else if (PatternsBool[Diff])
        {
            //有節奏表
            Bnt_CreateNewPattern.transform.parent.gameObject.SetActive(true);
            Bnt_CreateNewPattern.GetComponent<Text>().text = LanguageDate[20];
            GameDate.NoteCreationMode = CreationNotes.CreationMode.List;
        }
        else
        {
            //無節奏表
            Bnt_CreateNewPattern.transform.parent.gameObject.SetActive(false);
            GameDate.NoteCreationMode = CreationNotes.CreationMode.PreviewList;
        }

        if (!SongSetLock)
        {
            //時間模式
            if (PatternsBool[Diff])
            {
                if (TimeModeBool[Diff])
                {
                    TimeToggle_switch(true);
                    GameDate.TimeModeLength = TimeModeLength[Diff];
                }
                else
                {
                    TimeToggle_switch(false);
                }

            }
            else if (UIinitial)
            {
                TimeToggle_switch(false);
            }
            TimeToggleButton.gameObject.SetActive(true);
            TimeSetButton.gameObject.SetActive(true);
        }
        else
        {
            TimeToggleButton.gameObject.SetActive(false);
            TimeSetButton.gameObject.SetActive(false);
        }
        UI_SongLengthSet(false);
    }

	/// <summary>
	/// Splits a percentage into digits: 87.456 gives the integer part 87 and the fraction formatted
	/// as 0.46, whose characters 2 and 3 give 46%.
	/// </summary>
	void SetCompleteNumber(float TargetValue)
	{
		Complete_Num_int.gameObject.transform.parent.gameObject.SetActive(true);
		
		string d = (TargetValue - Mathf.FloorToInt(TargetValue)).ToString("0.00");
		
		Complete_Num_int.SetNumber(Mathf.FloorToInt(TargetValue).ToString("00"));
		Complete_Num_decimal.SetNumber(d.Substring(2, 2) + "%");
	}

	/// <summary>
	/// OK handler for every message box, keyed by the event id the box was opened with: 1 store, 2
	/// and 3 buy the Hard or Master unlock for 10 crystals, 4 buys a new pattern, 5 opens the time
	/// setter before regenerating, 6 deletes the slot, 7 opens the editor. Purchases without enough
	/// crystals return to Preview.
	/// </summary>
	void MessageResultOK(int EventID)
	{
		switch(EventID)
		{
		case 1 :
			StartCoroutine(ToBuy());
			SEPlayOneShot(SE_Click);
			break;
		case 2 :
			
			if (GameDate.Crystal >= 10)
			{
				GameDate.AddCrystal(-10);
				UpdatePlayerUI();
				
				StartCoroutine(UnlockHard());
				isSaveToCloud = true;
			}
			else
			{
                SEPlayOneShot(SE_Error);

                MyProcess = Process.Preview;

                SongSetBntEnabled();
			}
			
			break;	
		case 3 :
			if (GameDate.Crystal >= 10)
			{
				GameDate.AddCrystal(-10);
				UpdatePlayerUI();
				
				StartCoroutine(UnlockMaster());		
				isSaveToCloud = true;
			}
			else
			{
                SEPlayOneShot(SE_Error);

                MyProcess = Process.Preview;

                SongSetBntEnabled();
			}
			break;
		case 4 :
			if (GameDate.Crystal >= 10)
			{
				GameDate.AddCrystal(-10);
				UpdatePlayerUI();				
				
				SEPlayOneShot(SE_Get);
				isSaveToCloud = true;

                if (!SongSetLock)
                {
                    // When the time setter is available the user is asked first with message 5: OK
                    // opens the setter, Cancel regenerates at once.
                    MessageBox.ShowMessageBox(5, LanguageDate[10], LanguageDate[11]);
                }
                else
                {
                    StartCoroutine(RePattern());
                }				
			}
			else
			{
				SEPlayOneShot(SE_Error);
				
                MyProcess = Process.Preview;

                SongSetBntEnabled();
			}
			break;
        case 5:

            isRePattern = true;
            OpenSongSet();
            SEPlayOneShot(SE_Click);

            break;
        case 6:

            StartCoroutine(ClearSong());

            break;
        case 7:

            StartCoroutine(ToEditGame());

            break;
		}
	}
	
	/// <summary>
	/// default is written first but switch cases match by value: 5 regenerates without a time set,
	/// 6 stays in delete mode and unmarks the slot, and every other id returns to Preview.
	/// </summary>
	void MessageResultCancel(int EventID)
	{
		switch(EventID)
		{
		default:
			
			SEPlayOneShot(SE_Cancel);
			
			MyProcess = Process.Preview;

            SongSetBntEnabled();
			
			break;		
        case 5:
            SEPlayOneShot(SE_Click);

            StartCoroutine(RePattern());

            break;
        case 6:

            MyProcess = Process.ReadyDelSong;
            SEPlayOneShot(SE_Cancel);

            SongObject[SongID].UnMark();

            break;
		}
	}

	/// <summary>
	/// Any skipped reward returns to Preview.
	/// </summary>
	void MessageSkip(int EventID)
	{
		switch(EventID)
		{
		default:
			
			MyProcess = Process.Preview;

            SongSetBntEnabled();
			
			break;
		}
	}

	/// <summary>
	/// Raises UnlockDiff to 3 in the song data, its save and the list object, redraws the panel,
	/// then plays the unlock reward 0.2 s later and refreshes the slot's textures.
	/// </summary>
	IEnumerator UnlockHard()
	{
        if (UseBasicSong)
        {
            GameDate.BasicSongDates[SongID].UnlockDiff = 3;
            GameDate.BasicSongDates[SongID].UnlockDiffSave(SongID);
            BasicSongObject[SongID].UnlockDiff = 3;
        }
        else
        {
            GameDate.SongDates[SongID].UnlockDiff = 3;
            GameDate.SongDates[SongID].UnlockDiffSave(SongID);
            SongObject[SongID].UnlockDiff = 3;
        }

		SetSongInfo(true);
		
		yield return new WaitForSeconds (0.2f);
		
		SEPlayOneShot(SE_Unlock);
		MessageReward.ShowMessage(0,LanguageDate[12]);

        SongObj Obj;
        
        if (UseBasicSong)
        {
            Obj = BasicSongObject[SongID];
        }
        else
        {
            Obj = SongObject[SongID];
        }

        Obj.UITextureSet();
    }

	/// <summary>
	/// Same as UnlockHard with UnlockDiff 4.
	/// </summary>
	IEnumerator UnlockMaster()
	{
        if (UseBasicSong)
        {
            GameDate.BasicSongDates[SongID].UnlockDiff = 4;
            GameDate.BasicSongDates[SongID].UnlockDiffSave(SongID);
            BasicSongObject[SongID].UnlockDiff = 4;
        }
        else
        {
            GameDate.SongDates[SongID].UnlockDiff = 4;
            GameDate.SongDates[SongID].UnlockDiffSave(SongID);
            SongObject[SongID].UnlockDiff = 4;
        }
 
		SetSongInfo(true);
		
		yield return new WaitForSeconds (0.2f);
		
		SEPlayOneShot(SE_Unlock);
		MessageReward.ShowMessage(0,LanguageDate[13]);

        SongObj Obj;

        if (UseBasicSong)
        {
            Obj = BasicSongObject[SongID];
        }
        else
        {
            Obj = SongObject[SongID];
        }

        Obj.UITextureSet();
    }

    /// <summary>
    /// Empties the slot at SongID: resets its data with DateReset, redraws it without a picture,
    /// then leaves delete mode for every slot and reopens the list.
    /// </summary>
    IEnumerator ClearSong()
    {
        MyProcess = Process.isLoading;

        SEPlayOneShot(SE_Click);
        LoadMessage.ShowMessage(LanguageDate[14]);

        yield return new WaitForSeconds(0.5f);

        GameDate.SongDates[SongID].DateReset(SongID);
        SongObject[SongID].DateInitial(GameDate.SongDates[SongID], null);

        StartCoroutine(LoadMessage.OffMessage(0.4f));
        SongObject[SongID].UnMark();

        yield return new WaitForSeconds(0.3f);

        UI_DelSlot.UIRest();

        for (int i = 0; i < SongObject.Count; i++)
        {
            SongObject[i].UnDel();
        }

        DelSongTip.transform.parent.gameObject.SetActive(false);

        MyProcess = Process.SelectSong;
    }

    /// <summary>
    /// Sets note creation to PreviewList, waits 0.75 s and starts the game.
    /// </summary>
    IEnumerator RePattern()
    {
        GameDate.NoteCreationMode = CreationNotes.CreationMode.PreviewList;
        yield return new WaitForSeconds(0.75f);

        SEPlayOneShot(SE_StartSong);
        Bnt_PlayBnt.UIZoomOut(0.5f);
        StartCoroutine(ToGame());
    }

    #region SongTimeSet
    /// <summary>
    /// Shows the length that will be played: the full song when time mode is off, or the time-mode
    /// length tinted yellow when on, falling back to the full length if the time-mode length is 0
    /// or less.
    /// </summary>
    public void UI_SongLengthSet(bool FadeIn)
    {
        if (!GameDate.TimeMode)
        {
            if (GameDate.SongLength > 0)
            {
                UI_Length.text = "Length: " + ((int)GameDate.SongLength / 60).ToString("00") + ":" + ((int)GameDate.SongLength % 60).ToString("00");
            }
            else
            {
                UI_Length.text = string.Empty;
            }

            UI_Length.color = new Color(1f, 1f, 1f, 0.785f);
        }
        else
        {
            if (GameDate.TimeModeLength > 0)
            {
                UI_Length.text = "Length: " + ((int)GameDate.TimeModeLength / 60).ToString("00") + ":" + ((int)GameDate.TimeModeLength % 60).ToString("00");
            }
            else
            {
                UI_Length.text = "Length: " + ((int)GameDate.SongLength / 60).ToString("00") + ":" + ((int)GameDate.SongLength % 60).ToString("00");
            }

            UI_Length.color = new Color(1f, 1f, 0.6f, 0.785f);
        }

        if (FadeIn)
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "onupdate", "TimeLengthIn"));
        }
    }

    /// <summary>
    /// onupdate target for an iTween ValueTo from 0 to 1, called by name with the current value.
    /// </summary>
    void TimeSetIconIn(float Alpha)
    {
        TimeSetButton.transform.parent.GetComponent<CanvasGroup>().alpha = Alpha;
    }

    /// <summary>
    /// onupdate target that fades the length text in.
    /// </summary>
    void TimeLengthIn(float Alpha)
    {
        UI_Length.transform.parent.GetComponent<CanvasGroup>().alpha = Alpha;
    }

    /// <summary>
    /// Opens the time setter only in Preview, when the setter is allowed and currently closed.
    /// </summary>
    void OnBntMouseDown_TimeSetButton (int index, GameObject bnt)
	{
		if (MyProcess == Process.Preview && !SongSetLock && SongLengthSet.ShowStatus == SongTimeSet.Status.Off)
		{
			SEPlayOneShot(SE_Click);
			TimeSetButton.UIClick();
			OpenSongSet();
		}
	}

    /// <summary>
    /// If the current difficulty has a saved time mode the toggle can only turn it on; otherwise it
    /// flips. Turning it on while the length still equals the whole song, compared in whole
    /// seconds, opens the setter so a shorter length can be chosen.
    /// </summary>
    void OnBntMouseDown_TimeToggleSwitch(int index, GameObject bnt)
    {
        if (MyProcess == Process.Preview && !SongSetLock)
        {
            TimeToggleButton.UIClick();
            SEPlayOneShot(SE_Click);

            if (TimeModeBool[(GameDate.Difficulty) - 1])
            {
                GameDate.TimeMode = true;
            }
            else
            {
                GameDate.TimeMode = !GameDate.TimeMode;
            }         

            if (GameDate.TimeMode)
            {
                TimeToggleButtonOn.SetActive(true);
                TimeSetButton.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.15f);
                if ((int)GameDate.TimeModeLength == (int)GameDate.SongLength)
                {
                    OpenSongSet();
                }
            }
            else
            {
                TimeToggleButtonOn.SetActive(false);
                TimeSetButton.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(0f, 0f, 0f), 0.15f);
            }

            UI_SongLengthSet(false);
        }
    }

    /// <summary>
    /// Always sets GameDate.TimeMode, but updates the buttons and length text only when the setter
    /// is allowed.
    /// </summary>
    public void TimeToggle_switch(bool timemode)
    {
        GameDate.TimeMode = timemode;

        if (!SongSetLock)
        {
            if (GameDate.TimeMode)
            {
                TimeSetButton.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(1f, 1f, 1f), 0.15f);
                TimeToggleButtonOn.SetActive(true);
            }
            else
            {
                TimeSetButton.GetComponent<Tool_iTweenSet>().ScaleTo(false, new Vector3(0f, 0f, 0f), 0.15f);
                TimeToggleButtonOn.SetActive(false);
            }

            UI_SongLengthSet(false);
        }
    }

    /// <summary>
    /// Shows the setter and moves to SongTimeSet after 0.5 s. In the regeneration flow it starts
    /// from the full length; otherwise it opens only when closed, starting from the current
    /// difficulty's stored length.
    /// </summary>
    public void OpenSongSet()
    {
        if (!SongSetLock)
        {
            if (isRePattern)
            {
                SongLengthSet.ShowUI(GameDate.SongLength);

                SongSetBntEnabled();

                StartCoroutine(ProcessTo(Process.SongTimeSet, 0.5f));    
            }
            else if (SongLengthSet.ShowStatus == SongTimeSet.Status.Off)
            {
                SongLengthSet.SetTimeValue = GameDate.TimeModeLength;

                SongLengthSet.ShowUI(TimeModeLength[(GameDate.Difficulty) - 1]);

                SongSetBntEnabled();

                StartCoroutine(ProcessTo(Process.SongTimeSet, 0.5f));
            }
        }
    }

    /// <summary>
    /// A result of 1 accepts: a value shorter than the song in whole seconds is saved and turns
    /// time mode on, so with a 200.7 s song 180 is kept but 200 turns time mode off at full length.
    /// Other results restore the setter to the current length. Then it continues the regeneration
    /// flow or returns to Preview.
    /// </summary>
    void SongTimeSetEnd(int results)
    {
        if (results == 1)
        {
            if (SongLengthSet.SetTimeValue < (int)GameDate.SongLength)
            {
                GameDate.TimeModeLength = SongLengthSet.SetTimeValue;

                if (UseBasicSong)
                {
                    GameDate.BasicSongDates[SongID].TimeSetValueSave(SongID, GameDate.TimeModeLength);
                }
                else
                {
                    GameDate.SongDates[SongID].TimeSetValueSave(SongID, GameDate.TimeModeLength);
                }

                if (!GameDate.TimeMode)
                {
                    TimeToggle_switch(true);
                }

                SEPlayOneShot(SE_Click);

                UI_SongLengthSet(false);
            }
            else
            {
                GameDate.TimeModeLength = GameDate.SongLength;

                TimeToggle_switch(false);

                SEPlayOneShot(SE_Click);
                UI_SongLengthSet(false);
            }
        }
        else
        {
            if (GameDate.TimeModeLength < (int)GameDate.SongLength)
            {
                SongLengthSet.SetTimeValue = GameDate.TimeModeLength;
                SEPlayOneShot(SE_Click);
            }
            else
            {
                SongLengthSet.SetTimeValue = GameDate.SongLength;
                TimeToggle_switch(false);
                SEPlayOneShot(SE_Click);
                UI_SongLengthSet(false);
            }
        }

        if (isRePattern)
        {
            StartCoroutine(RePattern());
        }
        else
        {
            MyProcess = Process.Preview;

            SongSetBntEnabled();
        }
    }

    /// <summary>
    /// The time buttons react only in Preview; called after each state change that affects them.
    /// </summary>
    void SongSetBntEnabled()
    {
        if (MyProcess != Process.Preview)
        {
            TimeToggleButton.enabled = false;
            TimeSetButton.enabled = false;
        }
        else
        {
            TimeToggleButton.enabled = true;
            TimeSetButton.enabled = true;
        }
    }

    /// <summary>
    /// A player id of "-1" shrinks the progress point and stops its particles.
    /// </summary>
    void IOSFinishPlaying(string PlayerID)
    {
        if (PlayerID == "-1")
        {
            iTween.ScaleTo(UI_Point, new Vector3(0.0f, 0, 0f), 0.8f);
            PointFX.emit = false;
        }
    }

    #endregion

    /// <summary>
    /// Caps the displayed counts at 99999: 123456 crystals show as X 99999.
    /// </summary>
    void UpdatePlayerUI () { 
		if (GameDate.Gem < 100000)
		{
			UI_Gem.text = "X " + GameDate.Gem;
		}
		else
		{
			UI_Gem.text = "X 99999";
		}
		
		if (GameDate.Crystal < 100000)
		{
			UI_Crystal.text = "X " + GameDate.Crystal;
		}
		else
		{
			UI_Crystal.text = "X 99999";
		}
	}

    /// <summary>
    /// Built-in songs are numbered from 1 by their data index.
    /// </summary>
    void SongObjUISet_BasicSong(SongObj Obj)
    {
        Obj.ID_Number.SetNumber((Obj.SongID + 1));
    }

    /// <summary>
    /// Player slots are numbered after the unlocked built-in songs: with 3 unlocked, slot 0 shows
    /// 4.
    /// </summary>
    void SongObjUISet_PlayerSong(SongObj Obj)
    {
        Obj.ID_Number.SetNumber((Obj.SongID + 1) + BasicSongLibrary.UnlockTotal);
    }

    /// <summary>
    /// Holds input in wait for DelayTime, then switches to the given state, refreshing the time
    /// buttons both times.
    /// </summary>
    IEnumerator ProcessTo(Process ToProcess,float DelayTime)
    {
        MyProcess = Process.wait;
        SongSetBntEnabled();
        yield return new WaitForSeconds(DelayTime);
        MyProcess = ToProcess;
        SongSetBntEnabled();
    }

    /// <summary>
    /// Replaces the clip and restarts the player, so only one effect sounds at a time.
    /// </summary>
    private void SEPlayOneShot(AudioClip SEClip)
    {
        SEPlayer.clip = SEClip;
        SEPlayer.Play();
    }
}
