using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Parse;
using System.Threading.Tasks;

#if RELEASE
    using UnityEngine.Advertisements;
#endif

public class Main_MusicGame01_Edit : MonoBehaviour {
    private FileBrowser fileBrowser;

    public AudioSource AudioBG;

    private AudioSource Main_SEPlayer;

    private CreationNotes_Edit creationNotes_Edit; //自製譜面NOTE生成器
    private EditModeMainGame02 EditModeGame02; //編輯循環

    public UIBtn EditNoteArea; //增刪音符區域按鈕
    public Process MyProcess; //模式狀態
    public EditMode MyEditMode;//編輯模式
    public MoveLock MyMoveLock;//移動模式

    public GameObject MainCamera; //主攝影機
    public Camera FXCamera; //特效攝影機
    private GameObject CameraFadeTexture;
    public Vector3 CameraStartPos; //攝影機初始位置

    public Camera Camera_2D; //介面攝影機

    private UIMenu_Edit Menu_Edit;//選單

    private UIHandTip HandTip; //手勢提示

    private Message_Reward vRewardMessage; //一般訊息

    private MessageBox_Store MessageBox; //請求確認訊息
    private UIAidePage AidePage;//輔助頁面

    private UIValueInput ValueInputBox; //請求數值輸入訊息
    private UINumberInput NumberInputBox; //請求數值輸入訊息
    private UIPatternList_Game PatternListBox; //譜面清單列表


    private UILoadPattern LoadPatternBox;//請求讀取譜面訊息

    private Edit_SelectionBox SelectionBox; //建立的NOTE選取框
    //////////////////////////////////編輯介面
    public Text EditModeTitle;

    public UIBtn UI_Edit; //編輯
    public UIBtn UI_Record; //錄製
    public UIBtn UI_AutoPlay; //自動演奏
    public Sprite[] PlayTexture; //播放按鈕材質

    public UIBtn UI_SceneModeLv; //背景模式
    public Text sceneModeLv_Text;
    public Text sceneMode_Name;
    
    public UIBtn UI_PlayPitch; //音樂倍速
    public Text PlayPitch_Value;
    public Text PlayPitch_Name;
    
    public Tool_iTweenSet EditTool; //編輯模式物件切換效果
    public GameObject EditToolBg;

    public UIBtn UI_Move; //移動模式
    public Sprite[] UI_MoveModeTexture; //移動模式材質
    public UIBtn UI_AddNote; //增加Note模式
    public UIBtn UI_SubNote; //刪除Note模式

    public UIBtn UI_ToStartTime; //調整時間到起始點
    public UIBtn UI_ToEndTime; //調整時間到結束點

    private NoteDate.NoteType AddNoteType = NoteDate.NoteType.Normal; //增加的音符類型
    public UIBtn[] UI_NoteTypeSwitch; //選擇音符類型
    public Sprite[] NoteTypeClose; //音符類型關閉效果
    

    public UIBtn UI_Undo; //復原
    public UIBtn UI_Redo; //重做

    public Text UI_SongName; //歌曲名稱
    public Text UI_time; //時間

    public GameObject UI_Line;//拉霸中線
    public UIBtn UI_TimeAdd; //快速調整播放時間按鈕
    public UIBtn UI_TimeSub; //快速調整播放時間按鈕
    public GameObject UI_Point; //時間軸指針
    public GameObject CheckLine; //判定線
    private float UI_PointMinPos = -28f;//指針位置最小值
    private float UI_PointMaxPos = 28f;//指針位置最大值

    public UICombo UI_Combo1;
    public UICombo UI_Combo2;    
    //////////////////////////////////編輯介面

    private int AutoPlayId; //AUTO PLAY當前NOTE位置
    private int AutoPlayEndId; //AUTO PLAY結束NOTE位置

    public GameObject ParseInitializeObj;

    public GameObject C1BorderLine;
    public GameObject C2BorderLine;

    private bool ShowGridline_Edit = true; //顯示音程格線
    private bool ShowGridline_Play = false; //顯示音程格線
    private bool BPMCheck = false; //啟動強制對齊音程
    private int BPMCheckBeat = 8; //強制對齊Beta

    public GameObject GridlineContainer; //音程格線容器
    public GameObject[] Gridline; //音程格線
    private List<UI_Gridlines> Gridlines = new List<UI_Gridlines>(); //音程格線群

    public float GridOffset = 0; //音程格線偏移量
    private float TempGridOffset = 0; //記錄還原用-音程格線偏移量

    private Vector2 DebugPos;

    private bool showPatternConvert;

    //////////////////////////////////編輯譜面
    public Note LockNote = null; //編輯鎖定的Note
    private Vector2 LockNoteInterval; //抓取NOTE時抓取點與Note的距離
    private Note NowNote = null; //自動演奏目前正在索引的Note
    private float PlayStartTime = 0; //播放起始點
    private float PlayEndTime = 0;//播放結束點

    private int isTimeAdd = 0; //時間增減中
    private float TimeAddTimer = 0; //時間增減速度暫存器
    private float TimeAddValue = 0.1f; //調整播放時間-每次調整量
    private float TimeDragAdj = 1; //時間軸調整螢幕比例
    private float DragAdjValue = 1; //時間軸調整值
    private float TimeDragStartPos = 0; //時間軸拖曳起始位置
    private bool TimeDrag = false; //時間軸拖曳模式
    private bool TimeDrag2 = false; //時間軸拖曳模式

    private float NoteDelayTime = 2.5f; //音符延遲時間

    private bool ReadyEditNote = false; //可以編輯譜面
    private Vector2 EditNoteDownPos; //編輯譜面-預備碰觸座標
    private float TempPatternOffset = 0; //記錄還原用-譜面整體時間偏移量

    private bool UseSlide = true; //可用音符類型-滑動
    private bool UseDouble = true; //可用音符類型-雙音音符
    private bool UseHold = true; //可用音符類型-長押音符
    private bool UseArrow = true; //可用音符類型-方向控制音符

    private bool isDragNote = true;
    private bool isDouble = true;
    private bool isArrow = true;
    private bool isHold = true;

    //////////////////////////////////字品化文字 
    private List<string> LanguageDate = new List<string>();

    //////////////////////////////////連線譜面資料

    private UIParse_SavePattern UI_ParsePattern;
    private UISearchPattern UI_SearchPatternInput;
    private UISearchPattern_MyPattern UI_SearchPatternInput_MyPattern;
    private UIPatternList_Download UI_PatternList_Download;
    private UIPatternList_MyPattern UI_PatternList_MyPattern;

    private ParseUser MyParseUser;


    //////////////////////////////////OBJECT抓取

    private bool HandTip_Record = true; //讀取UI手勢提示

    private int Patternchapter = GameDate.chapter; //目前編輯中譜面-Chapter
    private int Patternstage = GameDate.Stage; //目前編輯中譜面-Stage
    private int PatternDiff = GameDate.Difficulty; //目前編輯中譜面-難度

    //panel邊界最大距離
    private float MaxPosx = 100;
    private float MinPosx = -100;


    private void OnEnable()
    {
        GameDate.MidiMode = false;
        StageData.ComboClear += ComboClose;
        StageData._ComboSet += ComboSet;
        StageData.HitNoteSE += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE;
        StageData.HitNoteSE_Drag += UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE_Drag;
    }
    private void OnDisable()
    {
        StageData.ComboClear -= ComboClose;
        StageData._ComboSet -= ComboSet;
        StageData.HitNoteSE -= UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE;
        StageData.HitNoteSE_Drag -= UnitySingletonG<SEPlayerSystem>.Instance.HitNoteSE_Drag;
    }
    void Awake() {
        FindObject();
        LanguageSet();
        /////////////////////////////////////////////事件註冊

        GameDate.Patternisdownload = false;
        GameDate.NoteCreationMode = CreationNotes.CreationMode.EditMode;

        GameDate.NowScene = GameDate.SceneType.Game;

        if (GameDate.SEClip1 == null)
        {
            GameDate.SEClip1 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
            GameDate.SEClip2 = (AudioClip)Resources.Load("Audio/SE_Tambourine_01");
        }

        UI_Edit.OnBntMouseDown += OnBntMouseDown_Edit;
        UI_Record.OnBntMouseUpAsButton += OnBntMouseDown_Record;
        UI_AutoPlay.OnBntMouseUpAsButton += OnBntMouseDown_AutoPlay;
        UI_Move.OnBntMouseDown += OnBntMouseDown_Move;
        UI_AddNote.OnBntMouseDown += OnBntMouseDown_AddNote;
        UI_SubNote.OnBntMouseDown += OnBntMouseDown_SubNote;
        UI_SceneModeLv.OnBntMouseDown += OnBntMouseDown_SceneModeLv;
        UI_PlayPitch.OnBntMouseDown += OnBntMouseDown_PlayPitch;

        GameDate.SceneModeLv = 0;
        sceneModeLv_Text.text = "Lv "+ (GameDate.SceneModeLv + 1);

        if (GameDate.chapter == 1)
        {
            C1BorderLine.SetActive(true);
            C2BorderLine.SetActive(false);

            MaxPosx = 100;
            MinPosx = -100;

            switch (GameDate.Stage)
            {
                case 2: //第一章第二關-同堂複音
                    sceneMode_Name.text = LanguageDate[15];

                    UI_SceneModeLv.transform.parent.gameObject.SetActive(true);
                    EditToolBg.transform.localScale = new Vector3(103, 33, 60);
                    EditToolBg.transform.localPosition = new Vector3(6.4f, 0, 2);                                      
                    break;
                case 3: //第一章第三關-夜光幻境
                    sceneMode_Name.text = LanguageDate[16];

                    UI_SceneModeLv.transform.parent.gameObject.SetActive(true);
                    EditToolBg.transform.localScale = new Vector3(103, 33, 60);
                    EditToolBg.transform.localPosition = new Vector3(6.4f, 0, 2);                
                    break;
                default:
                    UI_SceneModeLv.transform.parent.gameObject.SetActive(false);
                    EditToolBg.transform.localScale = new Vector3(86, 33, 60);
                    EditToolBg.transform.localPosition = new Vector3(-1.2f, 0, 2);
                    break;
            }
        }
        else {
            MaxPosx = 90;
            MinPosx = -90;

            C1BorderLine.SetActive(false);
            C2BorderLine.SetActive(true);

            UI_SceneModeLv.transform.parent.gameObject.SetActive(false);
            EditToolBg.transform.localScale = new Vector3(69, 33, 60);
            EditToolBg.transform.localPosition = new Vector3(-9.3f, 0, 2);
        }
        
        UI_Undo.OnBntMouseDown += OnBntMouseDown_Undo;
        UI_Redo.OnBntMouseDown += OnBntMouseDown_Redo;
        UI_ToStartTime.OnBntMouseDown += OnBntMouseDown_ToStartTime;
        UI_ToEndTime.OnBntMouseDown += OnBntMouseDown_ToEndTime;

        EditNoteArea.OnBntMouseDown += OnBntMouseDown_EditNoteArea;
	    EditNoteArea.OnBntMouseDrag += OnBntMouseDrag_EditNoteArea;
        EditNoteArea.OnBntMouseUp += OnBntMouseUp_EditNoteArea;

        UI_TimeAdd.OnBntMouseDown += OnBntMouseDown_TimeAdd;
        UI_TimeSub.OnBntMouseDown += OnBntMouseDown_TimeAdd;
        UI_TimeAdd.OnBntMouseUp += OnBntMouseUp_TimeAdd;
        UI_TimeSub.OnBntMouseUp += OnBntMouseUp_TimeAdd;

        UI_Line.GetComponent<UIBtn>().OnBntMouseDown += OnBntMouseDown_TimeSet;
        UI_Line.GetComponent<UIBtn>().OnBntMouseUp += OnBntMouseUp_TimeSet;

        Menu_Edit.OnMouseDown_Menu += OnBntMouseDown_Menu;
        Menu_Edit.OnMouseDown_Save += OnBntMouseDown_Save;
        Menu_Edit.OnMouseDown_Load += OnBntMouseDown_Load;
        Menu_Edit.OnMouseDown_Del += OnBntMouseDown_Del;
        Menu_Edit.OnMouseDown_Upload += OnBntMouseDown_Upload;
        Menu_Edit.OnMouseDown_Aid += OnBntMouseDown_Aid;
        Menu_Edit.OnMouseDown_Quit += OnBntMouseDown_Quit;

        LoadPatternBox.UIClose += LoadPatternBoxClose;

        SelectionBox.OnMouseDown_NoteType += OnBtnMouseDown_SelectionBox_NoteType;
        SelectionBox.OnMouseDown_AddVaule += OnBtnMouseDown_SelectionBox_AddVaule;
        SelectionBox.OnMouseDrag_AddVaule += OnBtnMouseDrag_SelectionBox_AddVaule;

        for (int i = 0; i < UI_NoteTypeSwitch.Length; i++)
        {
            UI_NoteTypeSwitch[i].OnBntMouseDown += OnBtnMouseDown_NoteTypeSwitch;
        }
        UI_NoteTypeSwitch[0].transform.parent.gameObject.SetActive(false);

        AidePage.UIBnt_Close.OnBntMouseDown += OnMouseDown_AidePageClose;
        AidePage.UIBnt_BPMSet.OnBntMouseDown += OnBntMouseDown_BPM;
        AidePage.GridlinesSetBtn1.OnMouseDownEvent += OnBntMouseDown_GridlinesSet1;
        AidePage.UIBnt_GridlinesAlign.OnBntMouseDown += OnBntMouseDown_Align;
        AidePage.UIBnt_GridlinesAdj.OnBntMouseDown += OnBntMouseDown_GridOffset;
        AidePage.UIBnt_NoteTimeAdj.OnBntMouseDown += OnBntMouseDown_NoteTimeAdj;

        vRewardMessage.MessageSkip += MessageSkip;
        MessageBox.MessageResultCancel += MessageBoxCancel;
        MessageBox.MessageResultNo += MessageBoxNo;
        MessageBox.MessageResultOK += MessageBoxOK;

        ValueInputBox.OnMouseDownValueAdd += OnMouseDownValueAdd; //數值輸入-按下增減數值
        ValueInputBox.OnMouseValueAdd += OnMouseValueAdd; //數值輸入-按住增減數值
        ValueInputBox.MessageResultCancel += ValueInputCancel;
        ValueInputBox.MessageResultOK += ValueInputOK;

        NumberInputBox.OnNumber += OnNumberInput; //數值輸入-按下數字按鈕
        NumberInputBox.MessageResultCancel += NumberInputCancel;
        NumberInputBox.MessageResultOK += NumberInputOK;

        PatternListBox.OnItemMouseChick += OnItemMouseChick_PatternListBox; //譜面清單選擇
        PatternListBox.MessageResultOK += PatternListBox_ResultOK;
        PatternListBox.MessageResultCancel += PatternListBox_ResultCancel;

        UI_PatternList_MyPattern.OnDelPattern += OnDelMyPattern;


        fileBrowser.DialogResultOK += fileDialogResultOK;
        fileBrowser.DialogResultCancel += fileDialogResultCancel;

        UnitySingletonG<SEPlayerSystem>.Instance.AudioClipSet(false);
        
	}


    //////////////////////////////////////////////////初始化
    void FindObject() {
        if (!GameObject.Find("ParseInitializeObj")) {
            Instantiate(ParseInitializeObj);
        }

        fileBrowser = FindObjectOfType<FileBrowser>();

        Menu_Edit = FindObjectOfType<UIMenu_Edit>();

        creationNotes_Edit = FindObjectOfType<CreationNotes_Edit>();
        EditModeGame02 = FindObjectOfType<EditModeMainGame02>();
        

        HandTip = FindObjectOfType<UIHandTip>();
        
        vRewardMessage = FindObjectOfType<Message_Reward>();
        MessageBox = FindObjectOfType<MessageBox_Store>();
        AidePage = FindObjectOfType<UIAidePage>();

        ValueInputBox = FindObjectOfType<UIValueInput>();
        NumberInputBox = FindObjectOfType<UINumberInput>();
        PatternListBox = FindObjectOfType<UIPatternList_Game>();
        LoadPatternBox = FindObjectOfType<UILoadPattern>();

        SelectionBox = FindObjectOfType<Edit_SelectionBox>();

        ////////////////////////////////////////

        UI_ParsePattern = FindObjectOfType<UIParse_SavePattern>();
        UI_SearchPatternInput = FindObjectOfType<UISearchPattern>();
        UI_SearchPatternInput_MyPattern = FindObjectOfType<UISearchPattern_MyPattern>();
        UI_PatternList_Download = FindObjectOfType<UIPatternList_Download>();
        UI_PatternList_MyPattern = FindObjectOfType<UIPatternList_MyPattern>();

    }
    void LanguageSet() {
        if (DialogDate.ProcessDates.Count == 0)
        {
            DialogDate.LoadAllDates();
        }

        //////////////////////////////////////////////////
        PlayPitch_Name.text = DialogDate.GetProcessDates(6, 13); //PlayPitch

        //////////////////////////////////////////////////
        LanguageDate.Add(DialogDate.GetProcessDates(1, 0)); //選擇譜面     00
        LanguageDate.Add(DialogDate.GetProcessDates(1, 1)); //是否儲存譜面 01
        LanguageDate.Add(DialogDate.GetProcessDates(1, 2)); //請按下確定... 02
        LanguageDate.Add(DialogDate.GetProcessDates(1, 3)); //取得    03
        LanguageDate.Add(DialogDate.GetProcessDates(6, 0)); //取消    04
        LanguageDate.Add(DialogDate.GetProcessDates(6, 1)); //刪除此譜面嗎 05
        LanguageDate.Add(DialogDate.GetProcessDates(6, 2)); //此動作無法復原 06
        LanguageDate.Add(DialogDate.GetProcessDates(6, 3)); //音符間距不足 07
        LanguageDate.Add(DialogDate.GetProcessDates(6, 4)); //已套用調整 08
        LanguageDate.Add(DialogDate.GetProcessDates(6, 5)); //校正時間軸 09
        LanguageDate.Add(DialogDate.GetProcessDates(6, 6)); //請輸入格線音程 10
        LanguageDate.Add(DialogDate.GetProcessDates(6, 7)); //請輸入譜面整體時間偏移 11
        LanguageDate.Add(DialogDate.GetProcessDates(6, 8)); //離開編輯器時將放棄未 12
        LanguageDate.Add(DialogDate.GetProcessDates(6, 9)); //移除編輯中的所有音符嗎  13
        LanguageDate.Add(DialogDate.GetProcessDates(6, 10)); //音符數過少 14
        LanguageDate.Add(DialogDate.GetProcessDates(0, 38)); //儲存成功 15
        LanguageDate.Add(DialogDate.GetProcessDates(0, 39)); //儲存失敗 16
        LanguageDate.Add(DialogDate.GetProcessDates(6, 11)); //歌曲長度不足 17
        LanguageDate.Add(DialogDate.GetProcessDates(6, 12)); //已讀取此譜面 18
        //////////////////////////////////////////////////

    }

    ////////////////////////////////////////////////////格線管理
    void GridlinesInit(float songlength) {
        if (GameDate.UseBasicSong)
        {
            GridOffset = GameDate.BasicSongDates[GameDate.SongID].MusicStartPos;
        }
        else
        {
            GridOffset = GameDate.SongDates[GameDate.SongID].MusicStartPos;
        }
        float speed;

        if (GameDate.BPM > 30)
        {
            speed = (60f / GameDate.BPM) * GameDate.AudioGame_DownSpeed;
        }
        else {
            speed = (60f / 90f) * GameDate.AudioGame_DownSpeed;
        }    

        float BPMmax = songlength * GameDate.AudioGame_DownSpeed;


        int BPMCount = Mathf.CeilToInt(BPMmax / speed) + 1;

        for (int i = 0; i < BPMCount; i++)
        {
            GameObject Gridline01;
            if (GameDate.chapter == 1)
            {
                Gridline01 = Instantiate(Gridline[0]);
            }
            else {
                Gridline01 = Instantiate(Gridline[1]);
            }           
            Gridline01.transform.parent = GridlineContainer.transform;
            Gridline01.GetComponent<UI_Gridlines>().GridlinesSet(i, GridOffset);
            Gridlines.Add(Gridline01.GetComponent<UI_Gridlines>());
        }

        if (GameDate.BPM < 30f)
        {
            GridlineContainer.SetActive(false);
            ShowGridline_Edit = false;
        }
    }
    
    void GridlinesReset(float songlength)
    {
        float speed = (60f / GameDate.BPM) * GameDate.AudioGame_DownSpeed;
        float BPMmax = songlength * GameDate.AudioGame_DownSpeed;

        int BPMCount = Mathf.CeilToInt(BPMmax / speed) + 1;

        for (int i = 0; i < BPMCount; i++)
        {
            if (i < Gridlines.Count)
            {
                Gridlines[i].GridlinesSet(i, GridOffset);
                Gridlines[i].gameObject.SetActive(true);
            }
            else
            {
                GameObject Gridline01;
                if (GameDate.chapter == 1)
                {
                    Gridline01 = Instantiate(Gridline[0]);
                }
                else
                {
                    Gridline01 = Instantiate(Gridline[1]);
                }
                Gridline01.transform.parent = GridlineContainer.transform;
                Gridline01.GetComponent<UI_Gridlines>().GridlinesSet(i, GridOffset);
                Gridlines.Add(Gridline01.GetComponent<UI_Gridlines>());
            }
        }
        if (Gridlines.Count > BPMCount)
        {
            for (int i = BPMCount; i < Gridlines.Count; i++)
            {
                Gridlines[i].gameObject.SetActive(false);
            }
        }
    }


    void GridlinesOffset(float Add) {
        GridOffset += Add;
        for (int i = 0; i < Gridlines.Count; i++)
        {
            Gridlines[i].GridlinesSet(i,GridOffset);
        }
    }


    //////////////////////////////////////////////////////初始化

	// Use this for initialization
	void Start () {

        CameraStartPos = MainCamera.transform.position;
        CameraFadeTexture = iTween.CameraFadeAdd();
        Main_SEPlayer = GetComponent<AudioSource>();

        AudioInitial();
       
	}


    void UIInitial()
    {       
        TimeDragAdj = 50f * DragAdjValue / Screen.height;

        float width = (float)Screen.width / (float)Screen.height;

        if (width > 1.7f)
        {

        }
        else if (width > 1.55f)
        {
            UI_Edit.transform.parent.localPosition = new Vector3(-65f, 45.5f, 0);
            EditTool.Form_Move = new Vector3(0, 48.5f, 1);
            EditTool.To_Move = new Vector3(0, 75.5f, 1);
            EditTool.transform.localPosition = EditTool.Form_Move;
            UI_time.transform.localPosition = new Vector3(UI_time.transform.localPosition.x, -57f, UI_time.transform.localPosition.z);
            UI_SongName.transform.localPosition = new Vector3(UI_SongName.transform.localPosition.x, -62f, UI_SongName.transform.localPosition.z);
        }
        else if (width > 1.4f)
        {
            UI_Edit.transform.parent.localPosition = new Vector3(-65f, 49f, 0);
            EditTool.Form_Move = new Vector3(0, 52.3f, 1);
            EditTool.To_Move = new Vector3(0, 79.3f, 1);
            EditTool.transform.localPosition = EditTool.Form_Move;
            UI_time.transform.localPosition = new Vector3(UI_time.transform.localPosition.x, -61f, UI_time.transform.localPosition.z);
            UI_SongName.transform.localPosition = new Vector3(UI_SongName.transform.localPosition.x, -66f, UI_SongName.transform.localPosition.z);
        }
        else
        {
            UI_Edit.transform.parent.localPosition = new Vector3(-65f, 56.5f, 0);
            EditTool.Form_Move = new Vector3(0, 60f, 1);
            EditTool.To_Move = new Vector3(0, 87f, 1);
            EditTool.transform.localPosition = EditTool.Form_Move;
            UI_time.transform.localPosition = new Vector3(UI_time.transform.localPosition.x, -68f, UI_time.transform.localPosition.z);
            UI_SongName.transform.localPosition = new Vector3(UI_SongName.transform.localPosition.x, -73f, UI_SongName.transform.localPosition.z);
            MainCamera.GetComponent<Camera>().orthographicSize = 110;
            FXCamera.orthographicSize = 110;
        }

        Camera_2D.orthographicSize = Mathf.Clamp(2560f / 288f * 10f / width, 50, 2560f / 288f * 10f / width);

        ////////////////////////歌名
        if (GameDate.AudioName != null && GameDate.AudioName.Length > 0) {
            UI_SongName.text = GameDate.AudioName;
        }
    }

    //////////////////////////////////////////////////////Edit模式
    void EditMoveStartSet() {
        LockNote = null;
        SelectionBox.gameObject.SetActive(false);
        if (ShowGridline_Edit)
        {
            GridlineContainer.SetActive(true);
        }
        else {
            GridlineContainer.SetActive(false);
        }
    }


    void EditMoveEndSet() {
        LockNote = null;
        SelectionBox.gameObject.SetActive(false);
    }

    //////////////////////////////////////////////////////Record模式

    void RecordStartSet() {
        Menu_Edit.Close();
        PlayStartTime = AudioBG.time;
        if (ShowGridline_Play)
        {
            GridlineContainer.SetActive(true);
        }
        else {
            GridlineContainer.SetActive(false);
        }
        
        AutoPlayId = 0;
        AutoPlayEndId = creationNotes_Edit.EditNotePool.Count;

        

        while (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
        {
            if (creationNotes_Edit.EditNotePool[AutoPlayId].MusicTime >= AudioBG.time)
            {
                break;
            }
            AutoPlayId++;
        }

        if (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
        {
            NowNote = creationNotes_Edit.EditNotePool[AutoPlayId];
        }


        EditToRecord();

        
        if (HandTip_Record) {
            HandTip_Record = false;
            HandTip.transform.localPosition = new Vector3(0, -5, -50);
            HandTip.ShowHandTips(0.3f);
        }
    }

    void RecordEndSet() {

        PlayEndTime = AudioBG.time;
        RecordToEdit();
        creationNotes_Edit.EditNotePoolSequence();
        creationNotes_Edit.EditNotePoolDoubleNoteSet();

        AutoPlayEndId = creationNotes_Edit.EditNotePool.Count - 1;
        GridlineContainer.SetActive(true);
    }
    ////////////////////////////////////////////////AutoPlay模式

    void AutoPlayStartSet()
    {       
        if (GameDate.chapter == 1)
        {
            AudioBG.Play();
            Menu_Edit.Close();
            PlayStartTime = AudioBG.time;
            if (ShowGridline_Play)
            {
                GridlineContainer.SetActive(true);
            }
            else
            {
                GridlineContainer.SetActive(false);
            }

            GameDate.Combo = 0;


            AutoPlayId = 0;
            while (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
            {
                if (creationNotes_Edit.EditNotePool[AutoPlayId].MusicTime >= AudioBG.time)
                {
                    break;
                }
                creationNotes_Edit.EditNotePool[AutoPlayId].gameObject.SetActive(false);
                AutoPlayId++;
            }

            if (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
            {
                NowNote = creationNotes_Edit.EditNotePool[AutoPlayId];
            }

        }
        else if (GameDate.chapter == 2) {

            creationNotes_Edit.PatternToGameDate();
            
            Menu_Edit.Close();
            PlayStartTime = AudioBG.time;
            GridlineContainer.SetActive(false);
            GameDate.Combo = 0;

            AutoPlayId = 0;
            GameDate.NoteId = 0;
            while (GameDate.NoteId < GameDate.NoteList.Count)
            {
                if (GameDate.NoteList[GameDate.NoteId] >= AudioBG.time)
                {
                    break;
                }
                GameDate.NoteId++;
            }

            
            StartCoroutine(EditModeGame02.Start_RunGame(AudioBG.time));
            MainCamera.gameObject.SetActive(false);
        }
    }

    void AutoPlayEndSet()
    {
        if (GameDate.chapter == 1)
        {
            for (int i = 0; i < creationNotes_Edit.EditNotePool.Count; i++)
            {
                creationNotes_Edit.EditNotePool[i].gameObject.SetActive(true);
            }
            PlayEndTime = AudioBG.time;
            ComboClose();
            GridlineContainer.SetActive(true);
        }
        else if (GameDate.chapter == 2) {
            EditModeGame02.StopGame();
            PlayEndTime = AudioBG.time;
            ComboClose();
            GridlineContainer.SetActive(true);
            MainCamera.gameObject.SetActive(true);
        }
    }
    ////////////////////////////////////////////////模式切換

    void EditToRecord() {     
        EditNoteArea.transform.parent.localPosition += new Vector3(0, 65, 0);
        CameraStartPos -= new Vector3(0, 0, 65);
        MainCamera.transform.position = CameraStartPos + new Vector3(0, 0, AudioBG.time * GameDate.AudioGame_DownSpeed);
    }

    void RecordToEdit() {
        EditNoteArea.transform.parent.localPosition -= new Vector3(0, 65, 0);
        CameraStartPos += new Vector3(0, 0, 65);

        MainCamera.transform.position = CameraStartPos + new Vector3(0, 0, AudioBG.time * GameDate.AudioGame_DownSpeed);
        
    }

    //////////////////////////////////////////////////////返回選歌
    IEnumerator ToSelectSong(float Delay) {        
        GameDate.AutoPlay = false;
        MyProcess = Process.wait;
        yield return new WaitForSeconds(Delay);
        iTween.AudioTo(AudioBG.gameObject, 0, 1.0f, 1);
        CameraFadeTexture.SetActive(true);
        iTween.CameraFadeTo(1f, 1);

        yield return new WaitForSeconds(1f);

        GameDate.Patternisdownload = false;
        GameDate.StageReset();

        SceneManager.LoadScene("SelectSong");
    }
    ////////////////////////////////////////////////時間軸調整

    void OnBntMouseDown_TimeAdd(int index, GameObject bnt) {
        if (MyProcess == Process.Edit)
        {
            TimeDragStartPos = Input.mousePosition.y;
            TimeAddTimer = 3;
            if (index >= 1)
            {
                isTimeAdd = 1;
                AudioBG.time = Mathf.Clamp(AudioBG.time + TimeAddValue, 0f, AudioBG.clip.length);
                UI_TimeAdd.UIClick(0.1f);
            }
            else
            {
                isTimeAdd = -1;
                AudioBG.time = Mathf.Clamp(AudioBG.time - TimeAddValue, 0f, AudioBG.clip.length);
                UI_TimeSub.UIClick(0.1f);
            }
        }
    }

    void OnBntMouseUp_TimeAdd(int index, GameObject bnt) {
        if (MyProcess == Process.Edit)
        {
            TimeDragStartPos = 0;
            TimeAddTimer = 0;
            isTimeAdd = 0;
        }
    }

    void OnBntMouseDown_TimeSet(int index, GameObject bnt) {
        if (MyProcess == Process.Edit)
        {
            TimeDragStartPos = Input.mousePosition.y;
            TimeDrag = true;
            UI_Point.GetComponent<UIBtn>().UIOn();
        }
    }

    void OnBntMouseUp_TimeSet(int index, GameObject bnt) {
        if (MyProcess == Process.Edit)
        {
            TimeDragStartPos = 0;
            TimeDrag = false;
            TimeDrag2 = false;
            UI_Point.GetComponent<UIBtn>().UIRest();
        }
    }

    ////////////////////////////////////////////////模式切換按鈕事件

    void OnBntMouseDown_Edit(int index, GameObject bnt) {
        switch (MyProcess)
        {
            case Process.Edit:
                UI_Edit.UIClick(0.1f);
                break;
            case Process.Record:
                RecordEndSet();
                AudioBG.Pause();
                StartCoroutine(ModeChange(Process.Edit, 0.5f));
                EditMoveStartSet();
                break;
            case Process.AutoPlay:
                AutoPlayEndSet();
                AudioBG.Pause();
                StartCoroutine(ModeChange(Process.Edit, 0.5f));
                EditMoveStartSet();
                break;
        }
    }
    
    void OnBntMouseDown_Record(int index, GameObject bnt)
    {
        switch (MyProcess)
        {
            case Process.Edit:
                AudioBG.Play();
                RecordStartSet();
                ModeChange(Process.Record);
                EditMoveEndSet();
                break;
            case Process.Record:
                RecordEndSet();
                AudioBG.Pause();
                StartCoroutine(ModeChange(Process.Edit, 0.5f));
                EditMoveStartSet();
                break;
            case Process.AutoPlay:
                AutoPlayEndSet();
                AudioBG.Pause();
                StartCoroutine(ModeChange(Process.Edit, 0.5f));
                EditMoveStartSet();
                break;
        }
    }

    void OnBntMouseDown_AutoPlay(int index, GameObject bnt) {
        switch (MyProcess)
        {
            case Process.Edit:
                AutoPlayStartSet();
                if (GameDate.chapter == 2)
                {
                    StartCoroutine(ModeChange(Process.AutoPlay, 1.5f));
                }
                else {
                    ModeChange(Process.AutoPlay);
                }
                EditMoveEndSet();
                break;
            case Process.Record:
                RecordEndSet();
                AudioBG.Pause();                
                StartCoroutine(ModeChange(Process.Edit, 0.5f));
                EditMoveStartSet();
                break;
            case Process.AutoPlay:
                AutoPlayEndSet();
                AudioBG.Pause();
                StartCoroutine(ModeChange(Process.Edit, 0.5f));
                EditMoveStartSet();
                break;
        }
    }

    void ModeChange(Process ToProcess) {
        MyProcess = Process.wait;
        switch (ToProcess)
        {
            case Process.Edit:
                UI_Edit.UIOn(1f);
                UI_Record.UIOff();
                UI_AutoPlay.UIOff();

                UI_Record.GetComponent<SpriteRenderer>().sprite = PlayTexture[1];
                UI_AutoPlay.GetComponent<SpriteRenderer>().sprite = PlayTexture[2];

                EditTool.MoveTo(EditTool.Form_Move, 0.3f);

                break;
            case Process.Record:
                UI_Edit.UIOff();
                UI_Record.UIOn(1f);
                UI_AutoPlay.UIOff();

                UI_Record.GetComponent<SpriteRenderer>().sprite = PlayTexture[0];
                UI_AutoPlay.GetComponent<SpriteRenderer>().sprite = PlayTexture[0];

                EditTool.MoveTo(EditTool.To_Move, 0.3f);

                break;
            case Process.AutoPlay:
                UI_Edit.UIOff();
                UI_Record.UIOff();
                UI_AutoPlay.UIOn(1f);


                UI_Record.GetComponent<SpriteRenderer>().sprite = PlayTexture[0];
                UI_AutoPlay.GetComponent<SpriteRenderer>().sprite = PlayTexture[0];

                EditTool.MoveTo(EditTool.To_Move, 0.3f);

                break;
        }

        TimeSet();
        MyProcess = ToProcess;
    }

    IEnumerator ModeChange(Process ToProcess,float wait)
    {
        MyProcess = Process.wait;
        switch (ToProcess)
        {
            case Process.Edit:
                UI_Edit.UIOn(1f);
                UI_Record.UIOff();
                UI_AutoPlay.UIOff();

                UI_Record.GetComponent<SpriteRenderer>().sprite = PlayTexture[1];
                UI_AutoPlay.GetComponent<SpriteRenderer>().sprite = PlayTexture[2];

                EditTool.MoveTo(EditTool.Form_Move, 0.3f);

                break;
            case Process.Record:
                UI_Edit.UIOff();
                UI_Record.UIOn(1f);
                UI_AutoPlay.UIOff();

                UI_Record.GetComponent<SpriteRenderer>().sprite = PlayTexture[0];
                UI_AutoPlay.GetComponent<SpriteRenderer>().sprite = PlayTexture[0];

                EditTool.MoveTo(EditTool.To_Move, 0.3f);

                break;
            case Process.AutoPlay:
                UI_Edit.UIOff();
                UI_Record.UIOff();
                UI_AutoPlay.UIOn(1f);


                UI_Record.GetComponent<SpriteRenderer>().sprite = PlayTexture[0];
                UI_AutoPlay.GetComponent<SpriteRenderer>().sprite = PlayTexture[0];

                EditTool.MoveTo(EditTool.To_Move, 0.3f);

                break;
        }

        TimeSet();
        yield return new WaitForSeconds(wait);
        MyProcess = ToProcess;
    }
    
    //////////////////////////////////////////////////////更新函式
    void Update () {
        KeyInputUpdate();

        switch (MyProcess)
        {
            case Process.Edit:
                if (TimeDrag)
                {
                    float TimeMove = (Input.mousePosition.y - TimeDragStartPos) * TimeDragAdj;                   

                    AudioBG.time = Mathf.Clamp(AudioBG.time + TimeMove,0f,AudioBG.clip.length);
                    TimeDragStartPos = Input.mousePosition.y;
                }
                else if (isTimeAdd != 0)
                {
                    float AddValue_adj = 0f;
                    

                    if (isTimeAdd > 0)
                    {
                    
                        AddValue_adj = Mathf.Clamp((Input.mousePosition.y - TimeDragStartPos) * 200f / Screen.height, 0, 40);
                        TimeAddTimer = 7 + AddValue_adj;

                        AudioBG.time = Mathf.Clamp(AudioBG.time + TimeAddValue * Time.deltaTime * TimeAddTimer, 0f, AudioBG.clip.length);
                    }
                    else
                    {
                        AddValue_adj = Mathf.Clamp((TimeDragStartPos - Input.mousePosition.y) * 150f / Screen.height, 0, 40);
                        TimeAddTimer = 7 + AddValue_adj;

                        AudioBG.time = Mathf.Clamp(AudioBG.time - TimeAddValue * Time.deltaTime * TimeAddTimer, 0f, AudioBG.clip.length);
                    }
                }

                TimeSet();
                break;
            case Process.Record:
                RecordPhase();              
                TimeSet();
                break;
            case Process.AutoPlay:
                AutoPlayPhase();
                
                TimeSet();
                break;
            case Process.Set:

                break;
            case Process.Teaching:

                break;
            case Process.wait:

                break;
        }
    }

    //////////////////////////////////////////////////////限制當前可創建的Note類型
    void NoteTypeLimit()
    {
        //有關卡編號，與Stage
        if (GameDate.chapter == 1)
        {
            switch (GameDate.Stage)
            {
                case 2:
                    creationNotes_Edit.UseDouble = false;
                    UseSlide = false;
                    UseDouble = false;
                    UseHold = false;

                    UI_NoteTypeSwitch[1].UIOff_NoAction(0.9f);
                    UI_NoteTypeSwitch[1].MyStatus = UIBtn.Status.Close;
                    UI_NoteTypeSwitch[1].GetComponent<SpriteRenderer>().sprite = NoteTypeClose[0];

                    UI_NoteTypeSwitch[3].UIOff_NoAction(0.9f);
                    UI_NoteTypeSwitch[3].MyStatus = UIBtn.Status.Close;
                    UI_NoteTypeSwitch[3].GetComponent<SpriteRenderer>().sprite = NoteTypeClose[0];

                    SelectionBox.NoteTypeBtn[1].transform.localScale *= 0.9f;
                    SelectionBox.NoteTypeBtn[1].GetComponent<SpriteRenderer>().color = new Color(0, 0.4f, 0.4f, 1);
                    SelectionBox.NoteTypeBtn[1].GetComponent<SpriteRenderer>().sprite = NoteTypeClose[1];
                    SelectionBox.NoteTypeBtn[1].MyStatus = UIBtn.Status.Close;

                    SelectionBox.NoteTypeBtn[3].transform.localScale *= 0.9f;
                    SelectionBox.NoteTypeBtn[3].GetComponent<SpriteRenderer>().color = new Color(0, 0.4f, 0.4f, 1);
                    SelectionBox.NoteTypeBtn[3].GetComponent<SpriteRenderer>().sprite = NoteTypeClose[1];
                    SelectionBox.NoteTypeBtn[3].MyStatus = UIBtn.Status.Close;

                    break;
            }            
        }
        else if (GameDate.chapter == 2)
        {
            UseHold = false;

            UI_NoteTypeSwitch[3].UIOff_NoAction(0.9f);
            UI_NoteTypeSwitch[3].MyStatus = UIBtn.Status.Close;
            UI_NoteTypeSwitch[3].GetComponent<SpriteRenderer>().sprite = NoteTypeClose[0];

            SelectionBox.NoteTypeBtn[3].transform.localScale *= 0.9f;
            SelectionBox.NoteTypeBtn[3].GetComponent<SpriteRenderer>().color = new Color(0, 0.4f, 0.4f, 1);
            SelectionBox.NoteTypeBtn[3].GetComponent<SpriteRenderer>().sprite = NoteTypeClose[1];
            SelectionBox.NoteTypeBtn[3].MyStatus = UIBtn.Status.Close;

        }
    }
    //////////////////////////////////////////////////////按鈕事件
    void KeyInputUpdate() {

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                break;
            default:
                switch (MyProcess)
                {
                    case Process.Edit:
                        //Zoom時間軸
                        if (Input.GetAxis("Mouse ScrollWheel") != 0)
                        {
                            float mouseSpeed = Input.GetAxis("Mouse ScrollWheel");
                            mouseSpeed = mouseSpeed * Mathf.Abs(mouseSpeed) * Mathf.Abs(mouseSpeed);
                            AudioBG.time = Mathf.Clamp(AudioBG.time + mouseSpeed * 100, 0f, AudioBG.clip.length);
                        }
                        //切換到錄製模式
                        if (Input.GetKeyDown(KeyCode.Return))
                        {
                            OnBntMouseDown_Record(0, UI_Record.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.P)) {
                            OnBntMouseDown_AutoPlay(0, UI_AutoPlay.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.Space)) {
                            OnBntMouseDown_AutoPlay(0, UI_AutoPlay.gameObject);
                        }

                        if (LockNote != null) {
                            if (Input.GetKeyDown(KeyCode.Delete)) {
                                DelNote(LockNote);
                            }                          
                        }
                        if (Input.GetKeyDown(KeyCode.PageDown))
                        {
                            AudioBG.time = PlayEndTime;
                        }
                        if (Input.GetKeyDown(KeyCode.PageUp))
                        {
                            AudioBG.time = PlayStartTime;
                        }
                        break;
                    case Process.AutoPlay:
                        if (Input.GetKeyDown(KeyCode.P))
                        {
                            OnBntMouseDown_Edit(0, UI_Edit.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.Return))
                        {
                            OnBntMouseDown_Edit(0, UI_Edit.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.Space))
                        {
                            OnBntMouseDown_Edit(0, UI_Edit.gameObject);
                        }
                        break;
                    case Process.Record:
                        if (Input.GetKeyDown(KeyCode.P))
                        {
                            OnBntMouseDown_Edit(0, UI_Edit.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.Return))
                        {
                            OnBntMouseDown_Edit(0, UI_Edit.gameObject);
                        }
                        else if (Input.GetKeyDown(KeyCode.Space))
                        {
                            OnBntMouseDown_Edit(0, UI_Edit.gameObject);
                        }

                        if (Input.GetKeyDown(KeyCode.KeypadEnter))
                        {
                            GameObject newNote = creationNotes_Edit.AddNote(NoteDate.NoteType.Normal, PosLimitSet(0), 0, AudioBG.time, false, false);

                            if (newNote != null)
                            {
                                if (BPMCheck) {
                                    creationNotes_Edit.Note_BPMCheck(newNote.GetComponent<Note>(), AudioBG.clip.length, GridOffset, BPMCheckBeat);
                                }
                                newNote.SetActive(true);

                                StageData.HitNoteSE(0);
                            }
                        }
                        break;
                }
                break;
        }
        
    }
    //////////////////////////////////////////////////////編輯譜面-抓取譜面
    void NoteMove(Vector2 MovePoint) {
        MovePoint -= LockNoteInterval;

        MovePoint.x = Mathf.Clamp(MovePoint.x, -100f, 100f);
        MovePoint.y = Mathf.Clamp(MovePoint.y, 0, MovePoint.y);
        switch (MyMoveLock)
        {
            case MoveLock.Move:
                LockNote.transform.position = new Vector3(MovePoint.x, LockNote.transform.position.y, MovePoint.y);
                LockNote.MusicTime = NotePosToTime(MovePoint.y);
                break;
            case MoveLock.Horizontal:
                LockNote.transform.position = new Vector3(MovePoint.x, LockNote.transform.position.y, LockNote.transform.position.z);
                break;
            case MoveLock.Vertical:
                LockNote.transform.position = new Vector3(LockNote.transform.position.x, LockNote.transform.position.y, MovePoint.y);
                LockNote.MusicTime = NotePosToTime(MovePoint.y);
                break;
        }
    }
    //////////////////////////////////////////////////////編輯時間軸-拖曳時間軸
    void TimeMove() {
        if (TimeDrag == false) {
            float TimeMove = -(Input.mousePosition.y - TimeDragStartPos) * TimeDragAdj / 5;

            AudioBG.time = Mathf.Clamp(AudioBG.time + TimeMove, 0f, AudioBG.clip.length);
            TimeDragStartPos = Input.mousePosition.y;
        }
    }

    float PosLimitSet(float _pos)
    {
        if (GameDate.chapter == 1)
        {
            _pos = Mathf.Clamp(_pos, MinPosx, MaxPosx);
        }
        else if (GameDate.chapter == 2)
        {
            if (_pos >= 0)
            {
                _pos = Mathf.Clamp(_pos, 40, MaxPosx);
            }
            else {
                _pos = Mathf.Clamp(_pos, -MaxPosx, -40);
            }
            
        }

        return _pos;
    }

    //////////////////////////////////////////////////////記錄編輯
    void RecordPhase() {
        if (AudioBG.isPlaying)
        {
            if (AudioBG.time < GameDate.SongLength - 0.5f)
            {
                MoveMainCamera();
            }
            else
            {
                AudioBG.Pause();
                AudioBG.time = 0;
                OnBntMouseDown_Edit(0, UI_Edit.gameObject);
            }
        }
        else
        {
            StartCoroutine(ReloadAudio_Android());
        }
        AutoSEPlay();
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                if (Input.touches.Length > 0)
                {
                    foreach (Touch t in Input.touches)
                    {
                        switch (t.phase)
                        {
                            case TouchPhase.Began: //開始觸碰
                                if (t.position.y < Screen.height * 3 / 4 && t.fingerId < 10)
                                {
                                    TouchStartPos[t.fingerId] = t.position;

                                    Vector2 Pos = RayCheckPos(t.position);
                                    Debug.Log(t.position);

                                    if (Pos.x > -200f)
                                    {
                                        GameObject newNote = creationNotes_Edit.AddNote(NoteDate.NoteType.Normal, PosLimitSet(Pos.x), 0, AudioBG.time, false, false);

                                        if (newNote != null)
                                        {
                                            if (BPMCheck) {
                                                creationNotes_Edit.Note_BPMCheck(newNote.GetComponent<Note>(), AudioBG.clip.length, GridOffset, BPMCheckBeat);
                                            }

                                            isTouch[t.fingerId] = true;
                                            NowCreationHold[t.fingerId] = false;
                                            TouchHoldTime[t.fingerId] = 0;
                                            SlipTimer_Record[t.fingerId] = 0;

                                            LockNoteId[t.fingerId] = creationNotes_Edit.EditNotePool.IndexOf(newNote.GetComponent<Note>());
                                            LockNote_Record[t.fingerId] = creationNotes_Edit.EditNotePool[LockNoteId[t.fingerId]];
                                            newNote.SetActive(true);

                                            StageData.HitNoteSE(0);
                                        }
                                    }    
                                }
                                break;
                            case TouchPhase.Moved:
                            case TouchPhase.Stationary:
                                if (t.fingerId < 10)
                                {
                                    if (isTouch[t.fingerId])
                                    {
                                        TouchHoldTime[t.fingerId] += Time.deltaTime * AudioBG.pitch;

                                        //是否變成長押
                                        if (TouchHoldTime[t.fingerId] > HoldCheckTime)
                                        {
                                            if (NowCreationHold[t.fingerId] == false)
                                            {
                                                NowCreationHold[t.fingerId] = true;

                                                Vector2 TryDragPos = t.position;

                                                //執行滑動音符
                                                if (Mathf.Abs(TryDragPos.x - TouchStartPos[t.fingerId].x) > SlipDistance || UseHold == false)
                                                {
                                                    isSlipControl[t.fingerId] = true;

                                                    SlipNote_RecordStart(TouchStartPos[t.fingerId], t.position,t.fingerId);
                                                }
                                                else
                                                {
                                                    isSlipControl[t.fingerId] = false;

                                                    //創造長押音符
                                                    LockNote_Record[t.fingerId] = creationNotes_Edit.EditNotePool_TypeChange(LockNoteId[t.fingerId], NoteDate.NoteType.HoldNote);
                                                    LockNote_Record[t.fingerId].Hold_Length_PicSet(TouchHoldTime[t.fingerId]);
                                                }
                                            }
                                            else
                                            {
                                                if (isSlipControl[t.fingerId] == false)
                                                {
                                                    LockNote_Record[t.fingerId].Hold_Length_PicSet(TouchHoldTime[t.fingerId]);
                                                }
                                                else
                                                {
                                                    SlipNote_Record(t.position,t.fingerId);
                                                }
                                            }
                                        }
                                    }
                                }
                                
                                break;
                            case TouchPhase.Ended:

                                if (t.fingerId < 10)
                                {
                                    if (NowCreationHold[t.fingerId])
                                    {
                                        NowCreationHold[t.fingerId] = false;
                                    }
                                    else if (isTouch[t.fingerId])
                                    {
                                        if (Vector2.Distance(TouchStartPos[t.fingerId], t.position) > ArrowDistance)
                                        {
                                            Vector2 ArrowTo = t.position - TouchStartPos[t.fingerId];
                                            float Angle = Vector2.Angle(Vector2.up, ArrowTo);
                                            if (Angle < 22.5f)
                                            {
                                                Angle = 0;
                                            }
                                            else if (Angle < 67.5f)
                                            {
                                                Angle = 45;
                                            }
                                            else if (Angle < 112.5f)
                                            {
                                                Angle = 90;
                                            }
                                            else if (Angle < 157.5f)
                                            {
                                                Angle = 135;
                                            }
                                            else
                                            {
                                                Angle = 180;
                                            }

                                            if (ArrowTo.x < 0)
                                            {
                                                Angle = 360 - Angle;
                                            }

                                            LockNote_Record[t.fingerId] = creationNotes_Edit.EditNotePool_TypeChange(LockNoteId[t.fingerId], NoteDate.NoteType.ArrowNote, Angle);
                                        }
                                    }
                                    isTouch[t.fingerId] = false;
                                }
                                break;
                        }
                    }
                }
                break;
            default:
                if (Input.GetMouseButtonDown(0))
                {
                    if (Input.mousePosition.y < Screen.height * 3 / 4)
                    {
                        TouchStartPos[0] = Input.mousePosition;

                        Vector2 Pos = RayCheckPos(Input.mousePosition);

                        if (Pos.x > -200f)
                        {
                            GameObject newNote = creationNotes_Edit.AddNote(NoteDate.NoteType.Normal, PosLimitSet(Pos.x), 0, AudioBG.time, false, false);

                            if (newNote != null)
                            {
                                if (BPMCheck) {
                                    creationNotes_Edit.Note_BPMCheck(newNote.GetComponent<Note>(), AudioBG.clip.length, GridOffset, BPMCheckBeat);
                                }

                                isTouch[0] = true;
                                NowCreationHold[0] = false;
                                TouchHoldTime[0] = 0;
                                SlipTimer_Record[0] = 0;

                                LockNoteId[0] = creationNotes_Edit.EditNotePool.IndexOf(newNote.GetComponent<Note>());
                                LockNote_Record[0] = creationNotes_Edit.EditNotePool[LockNoteId[0]];
                                newNote.SetActive(true);

                                StageData.HitNoteSE(0);
                            }
                        }
                    }
                }
                else if (Input.GetMouseButton(0))
                {                  
                    if (isTouch[0])
                    {
                        TouchHoldTime[0] += Time.deltaTime * AudioBG.pitch;

                        //是否變成長押
                        if (TouchHoldTime[0] > HoldCheckTime)
                        {
                            if (NowCreationHold[0] == false)
                            {
                                NowCreationHold[0] = true;

                                //執行滑動音符
                                if (Mathf.Abs(Input.mousePosition.x - TouchStartPos[0].x) > SlipDistance || UseHold == false)
                                {
                                    isSlipControl[0] = true;

                                    SlipNote_RecordStart(TouchStartPos[0], Input.mousePosition,0);
                                }
                                else
                                {
                                    isSlipControl[0] = false;

                                    //創造長押音符
                                    LockNote_Record[0] = creationNotes_Edit.EditNotePool_TypeChange(LockNoteId[0], NoteDate.NoteType.HoldNote);
                                    LockNote_Record[0].Hold_Length_PicSet(TouchHoldTime[0]);
                                }
                            }
                            else
                            {
                                if (isSlipControl[0] == false)
                                {
                                    LockNote_Record[0].Hold_Length_PicSet(TouchHoldTime[0]);
                                }
                                else
                                {
                                    SlipNote_Record(Input.mousePosition,0);
                                }
                            }
                        }
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    if (NowCreationHold[0])
                    {
                        NowCreationHold[0] = false;
                    }
                    else if (isTouch[0])
                    {
                        if (Vector2.Distance(TouchStartPos[0], Input.mousePosition) > ArrowDistance)
                        {
                            Vector2 ArrowTo = (Vector2)Input.mousePosition - TouchStartPos[0];
                            float Angle = Vector2.Angle(Vector2.up, ArrowTo);
                            if (Angle < 22.5f)
                            {
                                Angle = 0;
                            }
                            else if (Angle < 67.5f)
                            {
                                Angle = 45;
                            }
                            else if (Angle < 112.5f)
                            {
                                Angle = 90;
                            }
                            else if (Angle < 157.5f)
                            {
                                Angle = 135;
                            }
                            else
                            {
                                Angle = 180;
                            }

                            if (ArrowTo.x < 0)
                            {
                                Angle = 360 - Angle;
                            }

                            LockNote_Record[0] = creationNotes_Edit.EditNotePool_TypeChange(LockNoteId[0], NoteDate.NoteType.ArrowNote, Angle);
                        }
                    }

                    isTouch[0] = false;
                }

                
                break;
        }
    }

    int[] LockNoteId = new int[10];
    bool[] isTouch = new bool[10]; //是否已經按下
    bool[] NowCreationHold = new bool[10]; //觸碰後是否過久
    float HoldCheckTime = 0.2f; //觸碰後過久變成長按的時間
    float[] TouchHoldTime = new float[10]; //觸碰後過久變成長按的暫存計時器
    Vector2[] TouchStartPos = new Vector2[10]; //觸碰點
    Note[] LockNote_Record = new Note[10]; //記錄產生的Note
    float ArrowDistance = 100f; //記錄箭頭用的長度
    float SlipDistance = 50f; //記錄滑動用的長度
    float[] SlipTimer_Record = new float[10]; //紀錄滑動生成物件用的暫存計時器
    bool[] isSlipControl = new bool[10]; //開啟滑動物件生成

    void SlipNote_RecordStart(Vector2 Startpos, Vector2 pos, int id) {
        Vector2 SlipStart = RayCheckPos(Startpos);
        Vector2 SlipEnd = RayCheckPos(pos);

        SlipTimer_Record[id] = Time.realtimeSinceStartup;

        creationNotes_Edit.AddNote(NoteDate.NoteType.DragNote, PosLimitSet(SlipEnd.x), 0, AudioBG.time, false, false);

        float SlipPointXDistance = SlipEnd.x - SlipStart.x;
        SlipPointXDistance /= 2;

        float DragNoteTime = AudioBG.time;

        //一開始就生成兩個ＮＯＴＥ以銜接歷史足跡…
        for (int i = 1; i < 2; i++)
        {
            DragNoteTime -= 0.1f;
            if (DragNoteTime >= 0.1f)
            {
                if (GameDate.chapter == 1)
                {
                    creationNotes_Edit.AddNote(NoteDate.NoteType.DragNote, PosLimitSet(SlipEnd.x - SlipPointXDistance * i), 0, DragNoteTime, false, false);
                }
                else {
                    creationNotes_Edit.AddNote(NoteDate.NoteType.DragNote, PosLimitSet(SlipEnd.x), 0, DragNoteTime, false, false);
                }
              
            }
            else
            {
                break;
            }
        }
    }

    void SlipNote_Record(Vector2 pos, int id) {
        if (Time.realtimeSinceStartup > SlipTimer_Record[id] + 0.1f)
        {
            Vector2 SlipEnd = RayCheckPos(pos);
            SlipTimer_Record[id] = Time.realtimeSinceStartup;
            GameObject newSlipNote = creationNotes_Edit.AddNote(NoteDate.NoteType.DragNote, PosLimitSet(SlipEnd.x), 0, AudioBG.time, false, false);
        }
    }

    //////////////////////////////////////////////////////自動演奏SE
    void AutoSEPlay()
    {
            if (AutoPlayId < AutoPlayEndId && NowNote != null && NowNote.MusicTime < AudioBG.time)
            {         
                StageData.HitNoteSE(NowNote.ID);
                AutoPlayId++;


                if (AutoPlayId < AutoPlayEndId)
                {
                    NowNote = creationNotes_Edit.EditNotePool[AutoPlayId];

                    if (NowNote.MusicTime < AudioBG.time)
                    {
                        StageData.HitNoteSE(NowNote.ID);
                        AutoPlayId++;

                        if (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
                        {
                            NowNote = creationNotes_Edit.EditNotePool[AutoPlayId];
                        }
                    }
                }
            }

    }
    ////////////////////////////////////////////////測試用

    Vector2 RayCheckPos(Vector2 Point)
    {
        Ray UIRay = Camera.main.ScreenPointToRay(Point);
        RaycastHit RayResult;

        if (Physics.Raycast(UIRay, out RayResult, 600))
        {
            DebugPos = new Vector2(RayResult.point.x, RayResult.point.z);
            return new Vector2(RayResult.point.x, RayResult.point.z);
        }
        else
        {
            return new Vector2(-1000, -1000);
        }
    }

    Note CheckHitNote(Vector2 HitPos) {
        Note FindNote = null;
        float FindNoteDistance  = 20;
        int FindNoteID = -1;
        for (int i = 0; i < creationNotes_Edit.EditNotePool.Count; i++)
        {
            if (Mathf.Abs(creationNotes_Edit.EditNotePool[i].transform.position.z - HitPos.y) < 7f)
            {
                float Distance = Vector2.Distance(
                    new Vector2(creationNotes_Edit.EditNotePool[i].transform.position.x, creationNotes_Edit.EditNotePool[i].transform.position.z), HitPos);
                if (Distance < FindNoteDistance)
                {
                    FindNoteDistance = Distance;
                    FindNoteID = i;
                }
            }
        }

        if (FindNoteID >= 0)
        {
            FindNote = creationNotes_Edit.EditNotePool[FindNoteID];
        }

        return FindNote;
    }
    //////////////////////////////////////////////////////自動演奏
    void AutoPlayPhase() {

        if (GameDate.chapter == 1)
        {

            if (AudioBG.isPlaying)
            {
                if (AudioBG.time < GameDate.SongLength - 0.5f)
                {
                    if (GameDate.chapter == 1)
                    {
                        MoveMainCamera();
                    }
                }
                else
                {
                    OnBntMouseDown_Edit(0, UI_Edit.gameObject);
                    AudioBG.Pause();
                    AudioBG.time = 0;
                }
            }
            else
            {
                StartCoroutine(ReloadAudio_Android());
            }

            if (AutoPlayId < creationNotes_Edit.EditNotePool.Count && NowNote != null && NowNote.MusicTime < AudioBG.time)
            {
                GameDate.Combo++;
                StageData.ComboSet(4);
                StageData.HitNoteSE(NowNote.ID);
                StageData.EditHitNoteFX(3, NowNote);
                creationNotes_Edit.EditNotePool[AutoPlayId].gameObject.SetActive(false);
                AutoPlayId++;


                if (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
                {
                    NowNote = creationNotes_Edit.EditNotePool[AutoPlayId];

                    if (NowNote.MusicTime < AudioBG.time)
                    {
                        GameDate.Combo++;
                        StageData.ComboSet(4);
                        StageData.HitNoteSE(NowNote.ID);
                        StageData.EditHitNoteFX(3, NowNote);
                        creationNotes_Edit.EditNotePool[AutoPlayId].gameObject.SetActive(false);
                        AutoPlayId++;
                        if (AutoPlayId < creationNotes_Edit.EditNotePool.Count)
                        {
                            NowNote = creationNotes_Edit.EditNotePool[AutoPlayId];
                        }
                    }
                }
            }
        }
        else {
            if (AudioBG.time >= GameDate.SongLength - 0.5f)
            {
                
                OnBntMouseDown_Edit(0, UI_Edit.gameObject);
                AudioBG.Pause();
                AudioBG.time = 0;
            }
        }
    }
    ////////////////////////////////////////////////移動主攝影機

    void MoveMainCamera() {
        MainCamera.transform.position = CameraStartPos + new Vector3(0, 0, AudioBG.time * GameDate.AudioGame_DownSpeed);
    }

    ////////////////////////////////////////////////單位轉換
    float NotePosToTime(float Pos_y) {
        return Mathf.Clamp((Pos_y - creationNotes_Edit.OriginPosition.z) / GameDate.AudioGame_DownSpeed, 0, AudioBG.clip.length);
    }

    //////////////////////////////////////////////////////依據模式改變表示時間所需物件狀態
    void TimeSet() {
        if (AudioBG.clip != null)
        {
            float P_pos = UI_PointMinPos;
            if (GameDate.SongLength > 0)
            {
                P_pos = UI_PointMinPos + (UI_PointMaxPos - UI_PointMinPos) * AudioBG.time / GameDate.SongLength;
            }

            UI_Point.transform.localPosition = new Vector3(UI_Point.transform.localPosition.x, P_pos, UI_Point.transform.localPosition.z);
            UI_time.text = ((int)(AudioBG.time) / 60).ToString("00") + ":" + (AudioBG.time % 60).ToString("00.00") + " / " +
                ((int)(GameDate.SongLength) / 60).ToString("00") + ":" + ((int)(GameDate.SongLength) % 60).ToString("00");
            if (MyProcess != Process.AutoPlay && MyProcess != Process.Record)
            {
                MainCamera.transform.position = CameraStartPos + new Vector3(0, 0, AudioBG.time * GameDate.AudioGame_DownSpeed);
            }
        }
    }

    void AudioInitial()
    {
        //先分platform
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                //如果iphone有下載離線音樂，讀入
                if (GameDate.UseBasicSong)
                {
                    if (GameDate.AudioBGClip != null)
                    {
                        AudioBG.clip = GameDate.AudioBGClip;
                    }

                    StartCoroutine(UI_In());
                }
                else if (System.IO.File.Exists(Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav"))
                {
                    StartCoroutine(LoadAudio_IOS());
                }
                else {
                    Debug.Log("UseIOSMode:false");
                    //如果iphone沒有下載離線音樂，則取之使用軟體內建音樂
                    StartCoroutine(UI_In());
                }

                
                break;
            default:
                if (GameDate.AudioBGClip != null)
                {
                    AudioBG.clip = GameDate.AudioBGClip;
                }

                StartCoroutine(UI_In());
                break;
            case RuntimePlatform.Android:
                if (GameDate.UseBasicSong)
                {
                    if (GameDate.AudioBGClip != null)
                    {
                        AudioBG.clip = GameDate.AudioBGClip;
                    }

                    StartCoroutine(UI_In());
                }
                else {
                    StartCoroutine(LoadAudio_Android());
                }
                break;
        }
    }


    ////////////////////////////////////////////////中斷、重啟處理

    IEnumerator LoadAudio_IOS()
    {
        string vSongPath = Application.persistentDataPath + "/Song" + GameDate.SongID.ToString("000") + ".wav";
        Debug.Log("Usewww:file://" + vSongPath);
        WWW IOSwww = new WWW("file://" + vSongPath);

        yield return IOSwww;

        if (!string.IsNullOrEmpty(IOSwww.error) || IOSwww.bytesDownloaded <= 0)
        {
            Debug.Log(IOSwww.error);
        }

        else if (IOSwww.GetAudioClip(false, true) != null)
        {
            AudioBG.clip = IOSwww.GetAudioClip(false, true);
        }
        else
        {
            Debug.Log("Loading error");
        }

        if (AudioBG.clip == null)
        {
            StartCoroutine(ToSelectSong(0));
            yield break;
        }

        StartCoroutine(UI_In());
    }

    IEnumerator LoadAudio_Android()
    {
        WWW Androidwww = new WWW("file://" + GameDate.AudioPath);

        yield return Androidwww;

        if (!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0)
        {
            Debug.Log(Androidwww.error);
        }
        else if (Androidwww.GetAudioClip(false, true) != null)
        {
            AudioClip TempClip = Androidwww.GetAudioClip(false, true);
            AudioBG.clip = TempClip;
            yield return TempClip;
        }
        else
        {
            Debug.Log("Loading error");
        }

        if (AudioBG.clip == null)
        {
            StartCoroutine(ToSelectSong(0));
            yield break;
        }

        StartCoroutine(UI_In());
    }

    IEnumerator ReloadAudio_Android()
    {
        WWW Androidwww = new WWW("file://" + GameDate.AudioPath);

        yield return Androidwww;

        if (!string.IsNullOrEmpty(Androidwww.error) || Androidwww.bytesDownloaded <= 0)
        {
            Debug.Log(Androidwww.error);
        }
        else if (Androidwww.GetAudioClip(false, true) != null)
        {
            AudioClip TempClip = Androidwww.GetAudioClip(false, true);
            AudioBG.clip = TempClip;
            yield return TempClip;
        }
        else
        {
            Debug.Log("Loading error");
        }

        OnBntMouseDown_Edit(0, UI_Edit.gameObject);
    }

    #region//UIIn
    IEnumerator UI_In() {
        UIInitial();

        NoteTypeLimit();

        ModeChange(Process.Edit);
        EditModeSet(EditMode.Move);

        MyProcess = Process.wait;

        GameDate.SongLength = AudioBG.clip.length;
        PlayEndTime = GameDate.SongLength;
        GridlinesInit(GameDate.SongLength);

        GameDate.Pause = true;
        UILoadPage.Instance.CloseLoadPage(1.3f);

        yield return new WaitForSeconds(1);
        CameraFadeTexture.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        HandTip.transform.position = UI_Record.transform.position + new Vector3(0.8f, -5f, -50);
        HandTip.ShowHandTips();

        yield return new WaitForSeconds(1);
        MyProcess = Process.Edit;
    }

    #endregion

    //////////////////////////////////////////////////////編輯譜面-按鈕事件/////////////////////////////////編輯模式

    void OnBntMouseDown_EditNoteArea(int index, GameObject bnt)
    {

        if (MyProcess == Process.Edit)
        {
            switch (MyEditMode)
            {
                case EditMode.Move:
                    Vector2 HitPos = RayCheckPos(Input.mousePosition);
                    if (HitPos.x > -200f)
                    {
                        LockNote = CheckHitNote(HitPos);
                        if (LockNote != null)
                        {
                            LockNoteInterval = HitPos - new Vector2(LockNote.transform.position.x, LockNote.transform.position.z);    
                            SelectionBox.ShowSelectionBox(LockNote, true);
                            NoteMove(HitPos);
                        }
                        else if (TimeDrag == false)
                        {
                            TimeDragStartPos = Input.mousePosition.y;
                            TimeDrag2 = true;
                        }
                    
                    }
                    break;
                case EditMode.AddNote:
                    HitPos = RayCheckPos(Input.mousePosition);
                    if (HitPos.x > -200f)
                {
                    LockNote = CheckHitNote(HitPos);
                    if (LockNote == null)
                    {
                        ReadyEditNote = true;
                        EditNoteDownPos = Input.mousePosition;
                        if (TimeDrag == false)
                            {
                                TimeDragStartPos = Input.mousePosition.y;
                                TimeDrag2 = true;
                            }
                        }
                        else
                        {
                        LockNoteInterval = HitPos - new Vector2(LockNote.transform.position.x, LockNote.transform.position.z);
                            SelectionBox.ShowSelectionBox(LockNote, true);
                            NoteMove(HitPos);
                        }
                    }
                    break;
                case EditMode.SubNote:
                    HitPos = RayCheckPos(Input.mousePosition);
                    if (HitPos.x > -200f)
                    {
                        LockNote = CheckHitNote(HitPos);
                        if (LockNote != null)
                        {
                            ReadyEditNote = true;
                            EditNoteDownPos = Input.mousePosition;
                        }
                        if (TimeDrag == false)
                        {
                            TimeDragStartPos = Input.mousePosition.y;
                            TimeDrag2 = true;                         
                        }
                    }

                    break;
            }
        }
    }

    void OnBntMouseDrag_EditNoteArea(int index, GameObject bnt) {
        if (MyProcess == Process.Edit)
        {

            switch (MyEditMode)
            {
                case EditMode.Move:
                    Vector2 HitPos = RayCheckPos(Input.mousePosition);
                    if (HitPos.x > -200f)
                    {
                        if (LockNote != null)
                        {
                            NoteMove(HitPos);
                        }
                        else if (TimeDrag == false)
                        {
                            TimeMove();
                        }
                    }
                    break;
                case EditMode.AddNote:
                    HitPos = RayCheckPos(Input.mousePosition);
                    if (HitPos.x > -200f)
                    {
                        if (LockNote != null)
                        {
                            NoteMove(HitPos);
                        }
                        else if (TimeDrag == false)
                        {
                            TimeMove();
                        }
                    }
                    if (ReadyEditNote)
                    {
                        if (Vector2.Distance(EditNoteDownPos, Input.mousePosition) > 30)
                        {
                            ReadyEditNote = false;                         
                        }
                    }
                    break;
                case EditMode.SubNote:
                    if (TimeDrag == false)
                    {
                        HitPos = RayCheckPos(Input.mousePosition);
                        if (HitPos.x > -200f)
                        {
                            TimeMove();
                        }
                    }

                    if (LockNote && ReadyEditNote)
                    {
                        if (Vector2.Distance(EditNoteDownPos, Input.mousePosition) > 30)
                        {
                            ReadyEditNote = false;
                            LockNote = null;                         
                        }
                    }
                    break;
            }
        }
    }

    void OnBntMouseUp_EditNoteArea(int index, GameObject bnt) {
        if (MyProcess == Process.Edit)
        {
            switch (MyEditMode)
            {
                case EditMode.Move:
                    if (LockNote != null)
                    {
                        //控制X軸偏移端點
                        if (GameDate.chapter == 2)
                        {
                            float posx = LockNote.transform.position.x;
                            if (posx >= 0)
                            {
                                posx = Mathf.Clamp(posx, 40, MaxPosx);
                            }
                            else
                            {
                                posx = Mathf.Clamp(posx, -MaxPosx, -40);
                            }

                            LockNote.transform.position = new Vector3(posx, LockNote.transform.position.y, LockNote.transform.position.z);
                        }

                        if (MyMoveLock != MoveLock.Horizontal)
                        {

                            if (BPMCheck) {
                                creationNotes_Edit.Note_BPMCheck(LockNote, AudioBG.clip.length, GridOffset, BPMCheckBeat);
                            }
                            creationNotes_Edit.EditNotePoolSequence();
                            int LockNoteID = creationNotes_Edit.EditNotePool.IndexOf(LockNote);
                            creationNotes_Edit.EditNotePoolDoubleNoteSet();
                            if (SelectionBox.LockNote != creationNotes_Edit.EditNotePool[LockNoteID]) {
                                SelectionBox.ShowSelectionBox(creationNotes_Edit.EditNotePool[LockNoteID], true);
                            }
                        }
                    }
                    if (LockNote == null)
                    {
                        if (TimeDrag == false)
                        {
                            TimeDragStartPos = 0;
                            TimeDrag2 = false;
                        }
                    }
                    break;
                case EditMode.AddNote:
                    if (MyMoveLock != MoveLock.Horizontal && LockNote != null)
                    {
                        if (BPMCheck) {
                            creationNotes_Edit.Note_BPMCheck(LockNote, AudioBG.clip.length, GridOffset, BPMCheckBeat);
                        }
                        creationNotes_Edit.EditNotePoolSequence();
                        int LockNoteID = creationNotes_Edit.EditNotePool.IndexOf(LockNote);
                        creationNotes_Edit.EditNotePoolDoubleNoteSet();

                        if (SelectionBox.LockNote != creationNotes_Edit.EditNotePool[LockNoteID]) {
                            SelectionBox.ShowSelectionBox(creationNotes_Edit.EditNotePool[LockNoteID], true);
                        }
                    }
                    else {
                    if (ReadyEditNote&&Vector2.Distance(EditNoteDownPos, Input.mousePosition)<20f)
                    {
                        Vector2 HitPos = RayCheckPos(Input.mousePosition);
                        if (HitPos.x>-200f) {
                            AddNote(HitPos);
                        }                                                                                               
                    }
                    if (LockNote == null)
                    {
                        if (TimeDrag == false)
                        {
                            TimeDragStartPos = 0;
                            TimeDrag2 = false;
                        }
                        }
                    }
                    ReadyEditNote = false;
                    break;
                case EditMode.SubNote:
                    if (TimeDrag == false)
                    {
                        TimeDragStartPos = 0;
                        TimeDrag2 = false;
                    }

                    

                    if (LockNote && ReadyEditNote && Vector2.Distance(EditNoteDownPos, Input.mousePosition) < 20f)
                    {
                        DelNote(LockNote);                       
                    }

                    LockNote = null;
                    break;
            }
        }
    }

    void OnBntMouseDown_Move(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            UI_NoteTypeSwitch[0].transform.parent.gameObject.SetActive(false);

            if (MyEditMode == EditMode.Move)
            {
                UI_Move.UIClick(0.1f);
                switch (MyMoveLock)
                {
                    case MoveLock.Move:
                        MyMoveLock = MoveLock.Horizontal;
                        UI_Move.GetComponent<SpriteRenderer>().sprite = UI_MoveModeTexture[1];
                        break;
                    case MoveLock.Horizontal:
                        MyMoveLock = MoveLock.Vertical;
                        UI_Move.GetComponent<SpriteRenderer>().sprite = UI_MoveModeTexture[2];
                        break;

                    case MoveLock.Vertical:
                        MyMoveLock = MoveLock.Move;
                        UI_Move.GetComponent<SpriteRenderer>().sprite = UI_MoveModeTexture[0];
                        break;

                }
            }
            else
            {
                EditModeSet(EditMode.Move);
            }
        }
    }

    void OnBntMouseDown_AddNote(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            if (MyEditMode == EditMode.AddNote)
            {               
                UI_AddNote.UIClick(0.1f);
            }
            else
            {
                EditModeSet(EditMode.AddNote);

                UI_NoteTypeSwitch[0].transform.parent.gameObject.SetActive(true);

                switch (AddNoteType)
                {
                    case NoteDate.NoteType.Normal:
                        OnBtnMouseDown_NoteTypeSwitch(0, UI_NoteTypeSwitch[0].gameObject);
                        break;
                    case NoteDate.NoteType.Double:
                        OnBtnMouseDown_NoteTypeSwitch(0, UI_NoteTypeSwitch[0].gameObject);
                        break;
                    case NoteDate.NoteType.DragNote:
                        OnBtnMouseDown_NoteTypeSwitch(1, UI_NoteTypeSwitch[1].gameObject);
                        break;
                    case NoteDate.NoteType.ArrowNote:
                        OnBtnMouseDown_NoteTypeSwitch(2, UI_NoteTypeSwitch[2].gameObject);
                        break;
                    case NoteDate.NoteType.HoldNote:
                        OnBtnMouseDown_NoteTypeSwitch(3, UI_NoteTypeSwitch[3].gameObject);
                        break;
                }
            }
        }
    }

    void OnBntMouseDown_SubNote(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            UI_NoteTypeSwitch[0].transform.parent.gameObject.SetActive(false);

            if (MyEditMode == EditMode.SubNote)
            {              
                UI_SubNote.UIClick(0.1f);
            }
            else
            {
                EditModeSet(EditMode.SubNote);
            }

            SelectionBox.gameObject.SetActive(false);
        }
    }

    void EditModeSet(EditMode ToEditMode) {

        switch (ToEditMode)
        {
            case EditMode.Move:
                UI_Move.UIOn(1.0f);
                UI_AddNote.UIOff();
                UI_SubNote.UIOff();
                break;
            case EditMode.AddNote:
                UI_Move.UIOff();
                UI_AddNote.UIOn(1.0f);
                UI_SubNote.UIOff();
                break;
            case EditMode.SubNote:
                UI_Move.UIOff();
                UI_AddNote.UIOff();
                UI_SubNote.UIOn(1.0f);
                break;
        }
        MyEditMode = ToEditMode;
    }

    void OnBtnMouseDown_NoteTypeSwitch(int index, GameObject bnt){
        switch (index)
        {
            case 0:
                AddNoteType = NoteDate.NoteType.Normal;
                UI_NoteTypeSwitch[0].UIOn(1.0f);
                UI_NoteTypeSwitch[1].UIOff();
                UI_NoteTypeSwitch[2].UIOff();
                UI_NoteTypeSwitch[3].UIOff();
                break;
            case 1:
                AddNoteType = NoteDate.NoteType.DragNote;
                UI_NoteTypeSwitch[0].UIOff();
                UI_NoteTypeSwitch[1].UIOn(1.0f);
                UI_NoteTypeSwitch[2].UIOff();
                UI_NoteTypeSwitch[3].UIOff();
                break;
            case 2:
                AddNoteType = NoteDate.NoteType.ArrowNote;
                UI_NoteTypeSwitch[0].UIOff();
                UI_NoteTypeSwitch[1].UIOff();
                UI_NoteTypeSwitch[2].UIOn(1.0f);
                UI_NoteTypeSwitch[3].UIOff();
                break;
            case 3:
                AddNoteType = NoteDate.NoteType.HoldNote;
                UI_NoteTypeSwitch[0].UIOff();
                UI_NoteTypeSwitch[1].UIOff();
                UI_NoteTypeSwitch[2].UIOff();
                UI_NoteTypeSwitch[3].UIOn(1.0f);
                break;

        }
    }

    private void OnBtnMouseDown_SelectionBox_NoteType(int index, GameObject bnt) {
        if (MyEditMode != EditMode.SubNote)
        {
            ComSEPlayer.Instance.Play_Click();
            Note TypeChangeNote = null;

            int LockNoteID = creationNotes_Edit.EditNotePool.IndexOf(SelectionBox.LockNote);

            if (MyProcess == Process.Edit)
            {
                switch (index)
                {
                    case 0:
                        TypeChangeNote = creationNotes_Edit.EditNotePool_TypeChange(SelectionBox.LockNote, NoteDate.NoteType.Normal);
                        break;
                    case 1:
                        TypeChangeNote = creationNotes_Edit.EditNotePool_TypeChange(SelectionBox.LockNote, NoteDate.NoteType.DragNote);
                        break;
                    case 2:
                        TypeChangeNote = creationNotes_Edit.EditNotePool_TypeChange(SelectionBox.LockNote, NoteDate.NoteType.ArrowNote);
                        break;
                    case 3:
                        TypeChangeNote = creationNotes_Edit.EditNotePool_TypeChange(SelectionBox.LockNote, NoteDate.NoteType.HoldNote);
                        break;
                }
            }

            if (TypeChangeNote != null)
            {
                if (index == 0)
                {
                    LockNote = TypeChangeNote;

                    TypeChangeNote = creationNotes_Edit.EditNotePoolDoubleNoteCheck(LockNoteID);
                    if (TypeChangeNote != null)
                    {
                        LockNote = TypeChangeNote;
                    }
                }
                else
                {
                    if (LockNoteID < creationNotes_Edit.EditNotePool.Count - 1)
                    {
                        creationNotes_Edit.EditNotePool_isDoubleNote(LockNoteID + 1);
                    }
                    if (LockNoteID > 0)
                    {
                        creationNotes_Edit.EditNotePool_isDoubleNote(LockNoteID - 1);
                    }

                    LockNote = TypeChangeNote;
                }

                SelectionBox.ShowSelectionBox(LockNote, true);
            }
        }
    }

    private void OnBtnMouseDown_SelectionBox_AddVaule(int index, float Inputvaule, GameObject bnt)
    {
        bnt.GetComponent<UIBtn>().UIClick();
        if (SelectionBox.LockNote)
        {           
            if (SelectionBox.LockNote.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                SelectionBox.LockNote.ArrowAngleSet(Inputvaule);
            }
            else if (SelectionBox.LockNote.MyNoteType == NoteDate.NoteType.HoldNote)
            {
                SelectionBox.LockNote.Hold_Length_PicSet(Inputvaule);
            }
        }
    }

    private void OnBtnMouseDrag_SelectionBox_AddVaule(int index, float Inputvaule, GameObject bnt)
    {
        if (SelectionBox.LockNote)
        {
            if (SelectionBox.LockNote.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                SelectionBox.LockNote.ArrowAngleSet(Inputvaule);
            }
            else if (SelectionBox.LockNote.MyNoteType == NoteDate.NoteType.HoldNote)
            {
                SelectionBox.LockNote.Hold_Length_PicSet(Inputvaule);
            }
        }
    }

    void OnBntMouseDown_SceneModeLv(int index, GameObject bnt){
        UI_SceneModeLv.GetComponent<UIBtn>().UIClick(0.05f);
        GameDate.SceneModeLv += 1;
        if (GameDate.SceneModeLv > 3)
        {
            GameDate.SceneModeLv = 0;
        }
        sceneModeLv_Text.text = "Lv " + (GameDate.SceneModeLv + 1);
        if (GameDate.chapter == 1)
        {
            switch (GameDate.Stage)
            {
                case 2:
                    sceneMode_Name.text = LanguageDate[15];
                    break;
                case 3:
                    sceneMode_Name.text = LanguageDate[16];
                    break;
            }
        }
    }

    void OnBntMouseDown_PlayPitch(int index, GameObject bnt)
    {
        UI_PlayPitch.GetComponent<UIBtn>().UIClick(0.05f);        
        AudioBG.pitch += 0.1f;
        if (AudioBG.pitch > 1.05f)
        {
            AudioBG.pitch = 0.3f;
        }
        PlayPitch_Value.text = "x " + AudioBG.pitch.ToString("0.0");
    }

    void OnBntMouseDown_Undo(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit) {
            UI_Undo.UIClick(0.1f);
        }
    }

    void OnBntMouseDown_Redo(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit) {
            UI_Redo.UIClick(0.1f);
        }
    }

    void OnBntMouseDown_ToStartTime(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit) {
            AudioBG.time = PlayStartTime;
            UI_ToStartTime.UIClick(0.1f);
        }
    }

    void OnBntMouseDown_ToEndTime(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit) {
            AudioBG.time = PlayEndTime;
            UI_ToEndTime.UIClick(0.1f);
        }
    }
    //////////////////////////////////////////////////////Menu
    void OnBntMouseDown_Menu(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            ComSEPlayer.Instance.Play_Click();
            Menu_Edit.SwichMenu();
        }
    }
    void OnBntMouseDown_Save(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit && Application.platform == RuntimePlatform.WindowsEditor &&GameDate.Difficulty < 5 && GameDate.UseBasicSong)
        {
            bnt.GetComponent<UIBtn>().UIClick();
            MyProcess = Process.wait;
            ExportFile();
        }
        else if (MyProcess == Process.Edit)
        {
            if (creationNotes_Edit.CheckSaveOK())
            {
                MyProcess = Process.wait;
                bnt.GetComponent<UIBtn>().UIClick(0.1f);
                ComSEPlayer.Instance.Play_Click();
                MessageBox.ShowMessageBox(0, LanguageDate[1], LanguageDate[2], LanguageDate[3]);
            }
            else
            {
                bnt.GetComponent<UIBtn>().UIClick(0.1f);
                ComSEPlayer.Instance.Play_Error();
                vRewardMessage.ShowMessage(0, LanguageDate[14]);
            }
        }
    }

    void OnBntMouseDown_Load(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            MyProcess = Process.wait;
            ComSEPlayer.Instance.Play_Click();
            LoadPatternBox.OpenMessageBox();           
        }
    }

    public void OpenPatternListBox() {
        Debug.Log("OpenPatternList");
        LoadPatternBox.CloseMessageBox();
        ComSEPlayer.Instance.Play_Click();
        MyProcess = Process.wait;
        PatternListBox.ShowMessageBox();
        iTween.MoveTo(Camera_2D.gameObject, new Vector3(800, 0, 1000), 0.5f);
        iTween.MoveTo(MainCamera, new Vector3(-500, MainCamera.transform.position.y, MainCamera.transform.position.z), 0.5f);
    }

    public void OpenSearchPatternBox() {
        LoadPatternBox.CloseMessageBox();
        ComSEPlayer.Instance.Play_Click();

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
        }
        else {
            MyProcess = Process.Set;
            UI_SearchPatternInput.OpenBox();
        }          
    }

    public void OpenMyPatternBox()
    {
        LoadPatternBox.CloseMessageBox();
        ComSEPlayer.Instance.Play_Click();
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
        }
        else
        {
            MyProcess = Process.Set;
            UI_SearchPatternInput_MyPattern.OpenBox();
        }
    }

    void LoadPatternBoxClose() {
        LoadPatternBox.CloseMessageBox();
        ComSEPlayer.Instance.Play_Click();
        MyProcess = Process.Edit;
    }

    void OnBntMouseDown_Del(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit )
        {
            MyProcess = Process.wait;
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            ComSEPlayer.Instance.Play_Click();
            MessageBox.ShowMessageBox(1, LanguageDate[5], LanguageDate[6]);
        }
    }
    void OnBntMouseDown_Upload(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            MyProcess = Process.wait;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {               
                bnt.GetComponent<UIBtn>().UIClick(0.1f);
                ComSEPlayer.Instance.Play_Error();
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
            }
            else if (GameDate.Patternisdownload)
            {
                bnt.GetComponent<UIBtn>().UIClick(0.1f);
                ComSEPlayer.Instance.Play_Error();
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 24));
            }
            else if (UnitySingletonG<Tool_Parse>.Instance.CheckUserStatus < 1) {
                ComSEPlayer.Instance.Play_Click();
                if (UnitySingletonG<Tool_Parse>.Instance.CheckUserStatus == 0)
                {
                    vRewardMessage.ShowMessage(DialogDate.GetProcessDates(9,33), ()=> 
                    {
                        UI_Parse_UserTool.Instance.Show(()=> 
                        {
                            MyProcess = Process.Edit;
                        });
                    });
                }
                else
                {
                    UI_ParseAccountCreation.Instance.Show((int t) =>
                    {
                        if (t == -1)
                        {
                            MyProcess = Process.Edit;
                        }
                        else if (t == 1)
                        {
                            UnitySingletonG<Tool_Parse>.Instance.SigningUp_Auto((int R) =>
                            {
                                if (R == 1)
                                {
                                    vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(9, 10));
                                }
                                else
                                {
                                    vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
                                }
                            });
                        }
                        else if (t == 2)
                        {
                            UI_Parse_UserTool.Instance.Show(()=> 
                            {
                                MyProcess = Process.Edit;
                            });

                        }
                    });
                }
            }
            else if (creationNotes_Edit.CheckSaveOK())
            {
                creationNotes_Edit.PatternToGameDate();
                creationNotes_Edit.StarValueCal();
                MyProcess = Process.Set;
                bnt.GetComponent<UIBtn>().UIClick(0.1f);
                ComSEPlayer.Instance.Play_Click();
                UI_ParsePattern.OpenBox(ParseData.ObjectId);
            }
            else
            {
                bnt.GetComponent<UIBtn>().UIClick(0.1f);
                ComSEPlayer.Instance.Play_Error();
                vRewardMessage.ShowMessage(0, LanguageDate[14]);
            }    
        }
    }
    

    void OnBntMouseDown_Aid(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            MyProcess = Process.wait;
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            ComSEPlayer.Instance.Play_Click();
            AidePage.ShowMessageBox();
        }
    }
    void OnBntMouseDown_Quit(int index, GameObject bnt)
    {
        if (MyProcess == Process.Edit)
        {
            if (creationNotes_Edit.CheckSaveOK())
            {
                MyProcess = Process.wait;
                bnt.GetComponent<UIBtn>().UIClick(0.1f);
                ComSEPlayer.Instance.Play_Click();
                MessageBox.ShowMessageBox(3, LanguageDate[1], LanguageDate[4], LanguageDate[3]);
            }
            else
            {
                MyProcess = Process.wait;
                bnt.GetComponent<UIBtn>().UIClick(0.1f);
                ComSEPlayer.Instance.Play_Click();               
                MessageBox.ShowMessageBox(4, LanguageDate[12], LanguageDate[13]);
            }            
        }
    }

    void OnBntMouseDown_ExportFile(int index, GameObject bnt) {
        if (MyProcess == Process.Edit && Application.platform == RuntimePlatform.WindowsEditor)
        {
            bnt.GetComponent<UIBtn>().UIClick();
            MyProcess = Process.wait;
            ExportFile();
        }
    }

    void OnBntMouseDown_BPM(int index, GameObject bnt)
    {
        if (GameDate.UseBasicSong == false)
        {
            MyProcess = Process.wait;
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            ComSEPlayer.Instance.Play_Click();
            AidePage.showMessageBox = false;
            NumberInputBox.ShowMessageBox(1, 0);
        }
    }

    void OnBntMouseDown_GridlinesSet1(int index, UISwitchBtn switchBtn)
    {
        if (GameDate.BPM > 30)
        {
            ComSEPlayer.Instance.Play_Click();
            switchBtn.ButtonSwitch();
            ShowGridline_Edit = switchBtn.isOn;
            if (ShowGridline_Edit)
            {
                GridlineContainer.SetActive(true);
            }
            else
            {
                GridlineContainer.SetActive(false);
            }
        }    

    }

    void OnBntMouseDown_AlignAll(int index, GameObject bnt)
    {
        if (GameDate.BPM > 30)
        {
            MyProcess = Process.wait;
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            ComSEPlayer.Instance.Play_Click();
            creationNotes_Edit.EditNotePool_BPMCheck2(AudioBG.clip.length, GridOffset, BPMCheckBeat);
        }
        MyProcess = Process.Edit;
    }
    
    void OnBntMouseDown_Align2(int index, UISwitchBtn switchBtn)
    {
        if (GameDate.BPM > 30)
        {
            ComSEPlayer.Instance.Play_Click();
            switchBtn.ButtonSwitch();
            BPMCheck = switchBtn.isOn;
        }
    }

    void OnBntMouseDown_Align(int index, GameObject bnt)
    {
        if (GameDate.BPM > 10f)
        {
            ComSEPlayer.Instance.Play_Click();
            BPMCheckBeat = BPMCheckBeat / 2;
            if (BPMCheckBeat < 1)
            {
                BPMCheckBeat = 8;
                BPMCheck = true;
            }
            else if (BPMCheckBeat < 2)
            {
                BPMCheckBeat = 1;
                BPMCheck = false;
            }
            else
            {
                BPMCheck = true;
            }

            if (BPMCheck)
            {
                AidePage.BeatText.text = "1/" + BPMCheckBeat + " Beat";
            }
            else
            {
                AidePage.BeatText.text = "OFF";
            }
        }
    }

    void OnBntMouseDown_GridOffset(int index, GameObject bnt)
    {
        if (GameDate.BPM > 30)
        {
            MyProcess = Process.wait;
            bnt.GetComponent<UIBtn>().UIClick(0.1f);
            ComSEPlayer.Instance.Play_Click();
            AidePage.showMessageBox = false;
            TempGridOffset = 0;

            ValueInputBox.ShowMessageBox(0, LanguageDate[9], LanguageDate[10], GridOffset);
        }
        else {
            MyProcess = Process.Edit;
        }
    }

    void OnBntMouseDown_NoteTimeAdj(int index, GameObject bnt)
    {
        MyProcess = Process.wait;
        bnt.GetComponent<UIBtn>().UIClick(0.1f);
        ComSEPlayer.Instance.Play_Click();
        AidePage.showMessageBox = false;
        TempPatternOffset = 0;

        ValueInputBox.ShowMessageBox(1, LanguageDate[11], 0);
    }

    void OnMouseDown_AidePageClose(int index, GameObject bnt)
    {
        AidePage.showMessageBox = false;
        ComSEPlayer.Instance.Play_Click();
        MyProcess = Process.Edit;
    }

    #region//創建Note/刪除Note
    void AddNote(Vector2 HitPos) {
        float HitTime = NotePosToTime(HitPos.y);
        GameObject NewNote = null;
        switch (AddNoteType)
        {
            case NoteDate.NoteType.Normal:
                NewNote = creationNotes_Edit.AddNote(NoteDate.NoteType.Normal, PosLimitSet(HitPos.x), 0, HitTime, true, true);
                break;
            case NoteDate.NoteType.Double:
                NewNote = creationNotes_Edit.AddNote(NoteDate.NoteType.Normal, PosLimitSet(HitPos.x), 0, HitTime, true, true);
                break;
            case NoteDate.NoteType.DragNote:
                NewNote = creationNotes_Edit.AddNote(NoteDate.NoteType.DragNote, PosLimitSet(HitPos.x), 0, HitTime, true, true);
                break;
            case NoteDate.NoteType.ArrowNote:
                NewNote = creationNotes_Edit.AddNote(NoteDate.NoteType.ArrowNote, PosLimitSet(HitPos.x), 90, HitTime, true, true);
                break;
            case NoteDate.NoteType.HoldNote:
                NewNote = creationNotes_Edit.AddNote(NoteDate.NoteType.HoldNote, PosLimitSet(HitPos.x), 0.3f, HitTime, true, true);
                break;
        }

        if (NewNote != null) {
            if (BPMCheck) {
                creationNotes_Edit.Note_BPMCheck(NewNote.GetComponent<Note>(), AudioBG.clip.length, GridOffset, BPMCheckBeat);
            }

            int j = creationNotes_Edit.EditNotePool.IndexOf(NewNote.GetComponent<Note>());
            creationNotes_Edit.EditNotePoolDoubleNoteCheck(j);
        }

        SelectionBox.gameObject.SetActive(false);
    }

    void DelNote(Note LNote) {
        if (LNote != null) {
            int iR = creationNotes_Edit.EditNotePool.IndexOf(LNote);            
            creationNotes_Edit.SubNote(LNote,true);
            if (iR >= 0 && iR < creationNotes_Edit.EditNotePool.Count) {
                creationNotes_Edit.EditNotePool_isDoubleNote(iR);                            
                
            }
            if (iR > 0)
            {
                creationNotes_Edit.EditNotePool_isDoubleNote(iR - 1);
            }
            if (iR < creationNotes_Edit.EditNotePool.Count - 1)
            {
                creationNotes_Edit.EditNotePool_isDoubleNote(iR + 1);
            }
            SelectionBox.gameObject.SetActive(false);
        }
    }
    #endregion
    ////////////////////////////////////////////////請求訊息事件接收
    void SaveNoteList(int EventID) {
        if (creationNotes_Edit.PatternSave(GameDate.chapter, GameDate.Stage, GameDate.Difficulty, GameDate.SceneModeLv)) {
            if (EventID == 3)
            {
                StartCoroutine(vRewardMessage.ShowMessage(LanguageDate[0], 1));
                StartCoroutine(ToSelectSong(1));
            }
            else
            {
                StartCoroutine(vRewardMessage.ShowMessage(LanguageDate[0], 1));
                MyProcess = Process.Edit;
            }
            SocietySystem.UnlockAchievement(PlayGame_ID.achievement_maritime_musicians);
        }
        else {
            if (EventID == 3)
            {
                StartCoroutine(vRewardMessage.ShowMessage(LanguageDate[18], 1));
                StartCoroutine(ToSelectSong(1));
            }
            else
            {
                StartCoroutine(vRewardMessage.ShowMessage(LanguageDate[18], 1));
                MyProcess = Process.Edit;
            }
        }
    }
    //////////////////////////////////////////////////音符整體偏移
    void PatternOffset(float Offset) {
        TempPatternOffset += Offset;
        creationNotes_Edit.PatternOffset(Offset);
    }

    //////////////////////////////////////////////////跳過訊息積分獎勵區塊
    void MessageSkip(int EventID) {
        switch (EventID)
        {
            case 3:
                StartCoroutine(ToSelectSong(0));
                break;
            case -1:
                break;
            default:
                ComSEPlayer.Instance.Play_Click();
                MyProcess = Process.Edit;
                break;
        }
    }
    #region//請求訊息事件接收

    void MessageBoxCancel(int eventID) {
        ComSEPlayer.Instance.Play_Cancel();
        switch (eventID)
        {
            default:
                MyProcess = Process.Edit;
                break;
            case 6:
                UI_PatternList_MyPattern.DelID = -1;
                break;
        }
    }

    void MessageBoxNo(int eventID) {
        ComSEPlayer.Instance.Play_Cancel();
        switch (eventID)
        {
            default:
                MyProcess = Process.Edit;
                break;
            case 3:
                StartCoroutine(ToSelectSong(0));
                break;
            case 6:
                UI_PatternList_MyPattern.DelID = -1;
                break;
        }
    }

    void MessageBoxOK(int eventID) {
        ComSEPlayer.Instance.Play_Click();
        switch (eventID)
        {
            case 0:
                SaveNoteList(-1);
                if (GameDate.UseBasicSong)
                {
                    BasicSongDate.BasicStarSave(GameDate.chapter, GameDate.Stage, GameDate.SongID, GameDate.Difficulty, creationNotes_Edit.StarValueCal());
                }
                else
                {
                    SongDate.BasicStarSave(GameDate.chapter, GameDate.Stage, GameDate.SongID, GameDate.Difficulty, creationNotes_Edit.StarValueCal());
                }
                MyProcess = Process.Edit;
                break;
            case 1:
                creationNotes_Edit.RemoveALLNote();
                ParseData = new ParseObject(PatternClass);
                GameDate.Patternisdownload = false;
                GameDate.PatternId = string.Empty;
                MyProcess = Process.Edit;
                break;
            default:
                MyProcess = Process.Edit;
                break;
            case 3:
                if (Application.platform == RuntimePlatform.WindowsEditor && GameDate.Difficulty < 5 && GameDate.UseBasicSong)
                {
                    ExportFile();
                }
                else
                {
                    SaveNoteList(3);
                    if (GameDate.UseBasicSong)
                    {
                        BasicSongDate.BasicStarSave(GameDate.chapter, GameDate.Stage, GameDate.SongID, GameDate.Difficulty, creationNotes_Edit.StarValueCal());
                    }
                    else
                    {
                        SongDate.BasicStarSave(GameDate.chapter, GameDate.Stage, GameDate.SongID, GameDate.Difficulty, creationNotes_Edit.StarValueCal());
                    }
                }
                break;
            case 4:
                StartCoroutine(ToSelectSong(0));
                break;
            case 5:
                StartCoroutine(UploadPattern_ParseUserCheck());
                break;
            case 6:
                if (UI_PatternList_MyPattern.DelID >= 0 && ParseData.ObjectId == UI_PatternList_MyPattern.PatternInfo[UI_PatternList_MyPattern.DelID].ObjectId)
                {
                    ParseData = new ParseObject(PatternClass);
                    GameDate.PatternId = string.Empty;
                    GameDate.Patternisdownload = false;
                }
                UI_PatternList_MyPattern.DelPattern();
                break;
        }
    }

    #endregion

    #region//請求數值

    //數值輸入
    void OnMouseDownValueAdd(int index, GameObject bnt, int eventID)
    {
        ComSEPlayer.Instance.Play_Click();
        bnt.GetComponent<UIBtn>().UIClick(0.1f);
        OnValueInputTimer = 0f;
        switch (eventID)
        {
            //當前音程
            case 0:
                if (index > 0)
                {
                    TempGridOffset += 0.001f;
                    GridlinesOffset(0.001f);
                    ValueInputBox.ValueToString(GridOffset);
                }
                else
                {
                    TempGridOffset -= 0.001f;
                    GridlinesOffset(-0.001f);
                    ValueInputBox.ValueToString(GridOffset);
                }
                break;
            //當前時間軸
            case 1:
                if (index > 0)
                {
                    PatternOffset(0.001f);
                    ValueInputBox.AddValue += 0.001f;
                    ValueInputBox.ValueToString();
                }
                else
                {
                    PatternOffset(-0.001f);
                    ValueInputBox.AddValue -= 0.001f;
                    ValueInputBox.ValueToString();
                }
                break;
        }

    }

    void OnMouseValueAdd(int index, GameObject bnt, int eventID)
    {
        bnt.GetComponent<UIBtn>().UIClick(0.1f);
        OnValueInputTimer += 0.1f;
        float addvalue = 0f;
        switch (eventID)
        {

            //當前音程
            case 0:
                if (OnValueInputTimer < 1)
                {
                    addvalue = 0.002f;
                }
                else if (OnValueInputTimer < 2)
                {
                    addvalue = 0.004f;
                }
                else if (OnValueInputTimer < 3)
                {
                    addvalue = 0.007f;
                }
                else
                {
                    addvalue = 0.01f;
                }

                if (index <= 0)
                {
                    addvalue = addvalue * -1;
                }

                TempGridOffset += addvalue;
                GridlinesOffset(addvalue);
                ValueInputBox.ValueToString(GridOffset);

                break;
            //當前時間軸
            case 1:
                if (OnValueInputTimer < 1)
                {
                    addvalue = 0.002f;
                }
                else if (OnValueInputTimer < 2)
                {
                    addvalue = 0.004f;
                }
                else if (OnValueInputTimer < 3)
                {
                    addvalue = 0.007f;
                }
                else
                {
                    addvalue = 0.01f;
                }

                if (index <= 0)
                {
                    addvalue = addvalue * -1;
                }

                PatternOffset(addvalue);
                ValueInputBox.AddValue += addvalue;
                ValueInputBox.ValueToString();
                break;
        }
    }

    private float OnValueInputTimer = 0;

    void ValueInputCancel(int eventID) {
        ComSEPlayer.Instance.Play_Cancel();
        switch (eventID)
        {
            //音程偏移
            case 0:
                GridlinesOffset(-TempGridOffset);
                ValueInputBox.ValueToString(GridOffset);
                break;
            //譜面時間軸
            case 1:
                creationNotes_Edit.PatternOffset(-TempPatternOffset);
                ValueInputBox.AddValue -= TempPatternOffset;
                ValueInputBox.ValueToString();
                break;
        }

        MyProcess = Process.Edit;
    }

    void ValueInputOK(int eventID){
        ComSEPlayer.Instance.Play_Click();
        switch (eventID)
        {
            //音程偏移
            case 0:
                if (GameDate.UseBasicSong)
                {
                    GameDate.BasicSongDates[GameDate.SongID].MusicStartPosSave(GameDate.SongID, GridOffset);
                }
                else
                {
                    GameDate.SongDates[GameDate.SongID].MusicStartPosSave(GameDate.SongID, GridOffset);
                }
                break;
            //譜面時間軸
            case 1:                
                break;
        }

        MyProcess = Process.Edit;
    }
    
    //數值輸入       
    void OnNumberInput(int index, GameObject bnt, int eventID) {
        ComSEPlayer.Instance.Play_Click();
        bnt.GetComponent<UIBtn>().UIClick(0.1f);       
    }

    void NumberInputCancel(int eventID, float InputValue) {
        ComSEPlayer.Instance.Play_Cancel();      
        MyProcess = Process.Edit;
    }

    void NumberInputOK(int eventID, float InputValue)
    {
        ComSEPlayer.Instance.Play_Click();
        if (InputValue > 30)
        {
            GameDate.BPM = InputValue;
            AidePage.BPMText.text = GameDate.BPM.ToString();  
                      
            GridlinesReset(GameDate.SongLength);

            if (GameDate.UseBasicSong == false)
            {
                GameDate.SongDates[GameDate.SongID].BPMSave(GameDate.SongID, GameDate.BPM);
            }

            ShowGridline_Edit = AidePage.GridlinesSetBtn1.isOn;
            if (ShowGridline_Edit)
            {
                GridlineContainer.SetActive(true);
            }
            else
            {
                GridlineContainer.SetActive(false);
            }
        }
        else
        {
            vRewardMessage.ShowMessage(0,LanguageDate[7]);
        }

        MyProcess = Process.Edit;
    }
    #endregion
    #region//接收譜面清單列表事件

    void OnItemMouseChick_PatternListBox(int ItemID) {
        ComSEPlayer.Instance.Play_Click();
    }

    void PatternListBox_ResultOK(int stage, int diff) {
        ComSEPlayer.Instance.Play_Click();
        creationNotes_Edit.PatternLoad(GameDate.chapter, stage, diff);
        iTween.MoveTo(Camera_2D.gameObject, new Vector3(1000, 0, 1000), 0.5f);
        iTween.MoveTo(MainCamera, new Vector3(0, MainCamera.transform.position.y, MainCamera.transform.position.z), 0.5f);
        MyProcess = Process.Edit;
         StartCoroutine(vRewardMessage.ShowMessage(LanguageDate[8], 1));
    }

    void PatternListBox_ResultCancel(int stage, int diff){
        ComSEPlayer.Instance.Play_Cancel();
        iTween.MoveTo(Camera_2D.gameObject, new Vector3(1000, 0, 1000), 0.5f);
        iTween.MoveTo(MainCamera, new Vector3(0, MainCamera.transform.position.y, MainCamera.transform.position.z), 0.5f);
        MyProcess = Process.Edit;
    }
    #endregion

    #region//模擬動畫控制
    void NotenAnimationPlay()
    {
        foreach (Note ParaNote in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            if (ParaNote.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                ParaNote.Arrow.gameObject.GetComponent<Animation>().Play();
                iTween.Resume(ParaNote.Arrow.gameObject);
            }
            iTween.Resume(ParaNote.NoteRenderer.gameObject);
        }
    }

    void NotenAnimationStop()
    {
        foreach (Note ParaNote in UnitySingletonG<StageData>.Instance.ActiveNoteList)
        {
            if (ParaNote.MyNoteType == NoteDate.NoteType.ArrowNote)
            {
                float TTime = ParaNote.Arrow.gameObject.GetComponent<Animation>()[ParaNote.Arrow.gameObject.GetComponent<Animation>().clip.name].time;
                ParaNote.Arrow.gameObject.GetComponent<Animation>().Stop();
                ParaNote.Arrow.gameObject.GetComponent<Animation>()[ParaNote.Arrow.gameObject.GetComponent<Animation>().clip.name].time = TTime;
                iTween.Pause(ParaNote.Arrow.gameObject);
            }
            iTween.Pause(ParaNote.NoteRenderer.gameObject);
        }
    }
    #endregion

    #region//判定
   

    void ComboClear() {
        if (GameDate.chapter == 1)
        {
            UI_Combo1.ComboClear();
        }
        else {
            UI_Combo2.ComboClear();
        }
    }

    void ComboClose() {
        if (GameDate.chapter == 1)
        {
            UI_Combo1.ComboColse();
        }
        else {
            UI_Combo2.ComboColse();
        }
    }

    void ComboEnd() {
        if (GameDate.chapter == 1)
        {
            UI_Combo1.ComboEnd();
        }
        else {
            UI_Combo2.ComboEnd();
        }
    }

    void ComboSet(int HitGrade) {
        if (GameDate.ComboShow)
        {
            if (GameDate.chapter == 1)
            {
                UI_Combo1.ComboSet(HitGrade);
            }
            else
            {
                UI_Combo2.ComboSet(HitGrade);
            }
        }
    }
    #endregion

    private void SEPlayOneShot(AudioClip SEClip) {
        Main_SEPlayer.clip = SEClip;
        Main_SEPlayer.Play();
    }

    #region//檔案匯出

    void ExportFile()
    {
        ComSEPlayer.Instance.Play_Click();
        fileBrowser.DirPath = Application.streamingAssetsPath + "/SongPattern/";
        fileBrowser.DefaultSaveFileName = "SongPattern" + GameDate.SongID.ToString("000") + "_C" + GameDate.chapter + "_S" + GameDate.Stage + "_" + GameDate.Difficulty + ".txt";
        fileBrowser.OpenFileBrowser();
    }

    private void fileDialogResultOK(string path, string filename)
    {
        if (creationNotes_Edit.PatternExport(path)) {
            creationNotes_Edit.StarValueCal();
        }

        MyProcess = Process.Edit;
    }

    private void fileDialogResultCancel(string path, string filename)
    {
        MyProcess = Process.Edit;
    }
    #endregion

    #region//連線資料
    private ParseObject ParseData = new ParseObject(PatternClass);

    /// <summary>
    /// 獲得譜面資料表名稱
    /// </summary>
    static string PatternClass
    {
        get
        {
            if (GameDate.chapter == 1)
            {
                return "NotePattern";
            }
            else
            {
                return "NotePattern2";
            }
        }
    }

    IEnumerator UploadPattern_ParseUserCheck()
    {
        MyProcess = Process.wait;

        string ProviderName = string.Empty;
        bool IsFaulted = false;
        if (UI_ParsePattern.ProviderField.text.Length > 0)
        {
            ProviderName = UI_ParsePattern.ProviderField.text;
            PlayerPrefs.SetString("Provider", ProviderName);
        }
        else
        {
            ProviderName = "----";
        }

        if (UnitySingletonG<Tool_Parse>.Instance.CheckUserStatus == -1)
        {
            //創用戶，存起來
            byte[] pwBytes = new byte[16];
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider()) rng.GetBytes(pwBytes);
            string password = "pw" + System.BitConverter.ToString(pwBytes).Replace("-", string.Empty);
            ParseUser user = new ParseUser()
            {
                Username = ProviderName,
                Password = password
            };
            Task reg = user.SignUpAsync();
            while (!reg.IsCompleted)
                yield return new WaitForSeconds(0.3f);
            if (!reg.IsCanceled && !reg.IsFaulted)
            {
                MyParseUser = user;
                PlayerPrefs.SetString("ParseUser_ObjectId", user.ObjectId);
                PlayerPrefs.SetString("ParseUser_name", ProviderName);
                PlayerPrefs.SetString("ParseUser_Password", password);
                PlayerPrefs.Save();
            }
            else
            {
                if (reg.IsFaulted) IsFaulted = true;
            }

        }

        if (UnitySingletonG<Tool_Parse>.Instance.CheckUserStatus == 0)
        {
            //有創建過，登入用戶
            Task<ParseUser> user = ParseUser.LogInAsync(PlayerPrefs.GetString("ParseUser_name", string.Empty), PlayerPrefs.GetString("ParseUser_Password", string.Empty));

            while (!user.IsCompleted)
                yield return new WaitForSeconds(0.3f);
            if (!user.IsCanceled && !user.IsFaulted)
            {
                MyParseUser = user.Result;
                Debug.Log("user.ObjectId" + MyParseUser.ObjectId);
                Debug.Log("user.ProviderName" + MyParseUser.Username);
            }
        }

        if (MyParseUser != null)
        {
            StartCoroutine(UploadPattern(ProviderName));
        }
        else
        {
            if (IsFaulted) vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 32));
            else vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
        }
    }

    /// <summary>
    /// 上傳譜面
    /// </summary>
    IEnumerator UploadPattern(string ProviderName)
    {
        if (ParseData == null)
        {
            ParseData = new ParseObject(PatternClass);
            GameDate.Patternisdownload = false;
            GameDate.PatternId = string.Empty;
        }
        ParseData["Provider"] = ProviderName;
        ParseData["founder"] = MyParseUser;
        ParseData["songName"] = UI_ParsePattern.SongNameField.text.ToLower();
        ParseData["NoteTime"] = GameDate.NoteList;
        ParseData["NotePos"] = GameDate.NotePosList;
        ParseData["NoteType"] = GameDate.NoteTypeList;
        ParseData["NoteValue"] = GameDate.NoteValueList;
        ParseData["NoteCount"] = GameDate.NoteList.Count;
        ParseData["SongLength"] = GameDate.SongLength;
        ParseData["Stars"] = GameDate.StarValue;
        ParseData["downloadCount"] = 0;
        ParseData["Ratings"] = 0;
        Task t = ParseData.SaveAsync();
        while (!t.IsCompleted)
            yield return new WaitForSeconds(0.3f);
        if (t.IsCanceled || t.IsFaulted)
        {
            vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
        }
        else
        {
            vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 15));
            Debug.Log("ID" + ParseData.ObjectId);
            GameDate.PatternId = ParseData.ObjectId;
        }

    }
    
    public void OnParseUploadBtn() {
        if (MyProcess == Process.Set)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                ComSEPlayer.Instance.Play_Cancel();
                MyProcess = Process.wait;
                UI_ParsePattern.CloseBox();
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
            }
            else if (Upload_NameCheck())
            {
                ComSEPlayer.Instance.Play_Cancel();
                MyProcess = Process.wait;
                UI_ParsePattern.CloseBox();
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 25));
            }
            else if (UI_ParsePattern.SongNameField.text.Length >= 1 && UI_ParsePattern.ProviderField.text.Length >= 1)
            {
                ComSEPlayer.Instance.Play_Click();
                MyProcess = Process.wait;
                UI_ParsePattern.CloseBox();
                vRewardMessage.ShowMessage_NoSkip(0, DialogDate.GetProcessDates(5, 36));
                Parse_LoggingIn((int t) =>
                {
                    switch (t)
                    {
                        case 0:
                            vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(9, 30));
                            break;
                        case 1:
                            if (ParseData != null && ParseData.ObjectId != null && ParseData.ObjectId.Length > 3)
                            {
                                StartCoroutine(vRewardMessage.OffMessage());
                                MyProcess = Process.wait;
                                MessageBox.ShowMessageBox(5, DialogDate.GetProcessDates(6, 30), DialogDate.GetProcessDates(6, 31));
                            }
                            else
                            {
                                StartCoroutine(vRewardMessage.OffMessage());
                                MyProcess = Process.wait;
                                MessageBox.ShowMessageBox(5, DialogDate.GetProcessDates(6, 16), DialogDate.GetProcessDates(6, 17));
                            }
                            break;
                        default:
                            vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
                            break;
                    }
                });
            }
            else
            {
                ComSEPlayer.Instance.Play_Cancel();
                MyProcess = Process.wait;
                UI_ParsePattern.CloseBox();
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 18));
            }
        }
    }

    bool Upload_NameCheck() {
        string str = UI_ParsePattern.ProviderField.text;
        str = str.ToLower().Trim();

        if (str == "samplestudio" || str == "examplecreator" || str == "example creator") {
            return true;
        }

        return false;
    }

    public void OnParseCloseBtn() {
        if (MyProcess == Process.Set)
        {
            ComSEPlayer.Instance.Play_Cancel();
            UI_ParsePattern.CloseBox();
            MyProcess = Process.Edit;
        }
    }

    public void OnParseSetNameBtn()
    {
        if (MyProcess == Process.Set)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                keypadOnMobile = TouchScreenKeyboard.Open(UI_ParsePattern.SongNameField.text, TouchScreenKeyboardType.Default, true, false, false, false, string.Empty);
            }
        }
    }
    private TouchScreenKeyboard keypadOnMobile;

    public void OnSearchPatternOKBtn() {
        if (MyProcess == Process.Set)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
                UI_SearchPatternInput.CloseBox();
            }
            else if (UI_SearchPatternInput.SearchType() > 0)
            {
                ComSEPlayer.Instance.Play_Click();
                MyProcess = Process.wait;
                UI_SearchPatternInput.CloseBox();
                vRewardMessage.ShowMessage_NoSkip(0, DialogDate.GetProcessDates(6, 19));
                SearchPatternData();
            }
            else
            {
                ComSEPlayer.Instance.Play_Cancel();
                MyProcess = Process.wait;
                UI_SearchPatternInput.CloseBox();
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 20));
            }
        }
    }

    public void OnSearchPatternCloseBtn() {
        if (MyProcess == Process.Set)
        {
            ComSEPlayer.Instance.Play_Cancel();
            UI_SearchPatternInput.CloseBox();
            MyProcess = Process.Edit;
        }
    }

    public void OnSearchPatternSetNameBtn()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            keypadOnMobile = TouchScreenKeyboard.Open(UI_SearchPatternInput.SongNameField.text, TouchScreenKeyboardType.Default, true, false, false, false, string.Empty);
        }
    }


    void SearchPatternData() {
        switch (UI_SearchPatternInput.SearchType())
        {
            case 1:
                if (GameDate.chapter == 1)
                {
                    UnitySingletonG<Tool_Parse>.Instance.SearchPattern1(UI_SearchPatternInput.SongNameField.text.ToLower(), SearchPatternCompleted);
                }
                else if (GameDate.chapter == 2)
                {
                    UnitySingletonG<Tool_Parse>.Instance.SearchPattern2(UI_SearchPatternInput.SongNameField.text.ToLower(), SearchPatternCompleted);
                }
                break;
            case 2:
                if (GameDate.chapter == 1)
                {
                    UnitySingletonG<Tool_Parse>.Instance.SearchPattern1_Provider(UI_SearchPatternInput.ProviderField.text.ToLower(), SearchPatternCompleted);
                }
                else if (GameDate.chapter == 2)
                {
                    UnitySingletonG<Tool_Parse>.Instance.SearchPattern2_Provider(UI_SearchPatternInput.ProviderField.text.ToLower(), SearchPatternCompleted);
                }
                break;
            case 3:
                if (GameDate.chapter == 1)
                {
                    UnitySingletonG<Tool_Parse>.Instance.SearchPattern1_SP(UI_SearchPatternInput.SongNameField.text.ToLower(), UI_SearchPatternInput.ProviderField.text.ToLower(), SearchPatternCompleted);
                }
                else if (GameDate.chapter == 2)
                {
                    UnitySingletonG<Tool_Parse>.Instance.SearchPattern2_SP(UI_SearchPatternInput.SongNameField.text.ToLower(), UI_SearchPatternInput.ProviderField.text.ToLower(), SearchPatternCompleted);
                }
                break;
            default:
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 21));
                break;
        }
    }

    void SearchPatternCompleted(List<Parse_PatternInfo> t) {
        if (t == null)
        {
            vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
        }
        else
        {
            UI_PatternList_Download.PatternInfo.Clear();
            for (int i = 0; i < t.Count; i++)
            {
                UI_PatternList_Download.PatternInfo.Add(t[i]);
            }
            if (UI_PatternList_Download.PatternInfo.Count > 0)
            {
                Debug.Log("Parse-搜尋成功");
                MyProcess = Process.Set;
                StartCoroutine(vRewardMessage.OffMessage());
                UI_PatternList_Download.OpenBox();
            }
            else {
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 21));
            }
        }
    }

    public void OnUIPatternListOKBtn() {
        if (UI_PatternList_Download.NowPatternID >= 0)
        {
            ComSEPlayer.Instance.Play_Click();
            UI_PatternList_Download.CloseBox();
            UI_PatternList_Download.GetNowPatternData((ParseObject t) => {
                if (t != null)
                {
                    ParseData = UI_PatternList_Download.NowPatternData;
                    creationNotes_Edit.PatternLoad(UI_PatternList_Download.GetNoteTime(), UI_PatternList_Download.GetNotePos(), UI_PatternList_Download.GetNoteType(), UI_PatternList_Download.GetNoteValue());
                    GameDate.Patternisdownload = true;
                    GameDate.PatternId = ParseData.ObjectId;
                    ParseData.Increment("downloadCount", 1);
                    ParseData.SaveAsync();
                    StartCoroutine(vRewardMessage.ShowMessage(LanguageDate[8], 1));
                    MyProcess = Process.Edit;

                }
                else {
                    vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
                }
            });
        }
        else {
            OnUIPatternListCloseBtn();
        }
    }

    public void OnUIPatternListCloseBtn() {
        ComSEPlayer.Instance.Play_Cancel();
        UI_PatternList_Download.CloseBox();
        MyProcess = Process.Edit;
    }



    ////////////////////////////

    public void OnMyPatternSearchPatternOK() {
        if (MyProcess == Process.Set)
        {
            ComSEPlayer.Instance.Play_Click();
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                UI_SearchPatternInput_MyPattern.CloseBox();
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
            }
            else if (ParseUser.CurrentUser != null)
            {
                MyProcess = Process.wait;
                UI_SearchPatternInput_MyPattern.CloseBox();
                vRewardMessage.ShowMessage_NoSkip(0, DialogDate.GetProcessDates(6, 19));
                GetMyPatternData();
            }
            else
            {
                UI_SearchPatternInput_MyPattern.CloseBox();
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 21));
            }
        }
    }

    public void OnMyPatternSearchPatternClose() {
        if (MyProcess == Process.Set)
        {
            ComSEPlayer.Instance.Play_Cancel();
            UI_SearchPatternInput_MyPattern.CloseBox();
            MyProcess = Process.Edit;
        }
    }

    void GetMyPatternData() {
        if (ParseUser.CurrentUser != null)
        {
            switch (UI_SearchPatternInput_MyPattern.SearchType())
            {
                case 1:
                    if (GameDate.chapter == 1)
                    {
                        UnitySingletonG<Tool_Parse>.Instance.GetMyPattern1_Search(UI_SearchPatternInput_MyPattern.SongNameField.text, GetMyPatternCompleted);
                    }
                    else if (GameDate.chapter == 2)
                    {
                        UnitySingletonG<Tool_Parse>.Instance.GetMyPattern2_Search(UI_SearchPatternInput_MyPattern.SongNameField.text, GetMyPatternCompleted);
                    }
                    break;
                default:
                    if (GameDate.chapter == 1)
                    {
                        UnitySingletonG<Tool_Parse>.Instance.GetMyPattern1(GetMyPatternCompleted);
                    }
                    else if (GameDate.chapter == 2)
                    {
                        UnitySingletonG<Tool_Parse>.Instance.GetMyPattern2(GetMyPatternCompleted);
                    }
                    break;
            }
        }
        else {
            vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 21));
        }
    }

    void GetMyPatternCompleted(List<Parse_PatternInfo> t)
    {
        if (t == null)
        {
            vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
        }
        else
        {
            UI_PatternList_MyPattern.PatternInfo.Clear();
            for (int i = 0; i < t.Count; i++)
            {
                UI_PatternList_MyPattern.PatternInfo.Add(t[i]);
            }

            if (t.Count == 0)
            {
                vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 21));
            }
            else {
                Debug.Log("Parse-搜尋成功");
                MyProcess = Process.Set;
                StartCoroutine(vRewardMessage.OffMessage());
                UI_PatternList_MyPattern.OpenBox();
            }

        }
    }

    public void OnUIMyPatternListOKBtn()
    {
        if (UI_PatternList_MyPattern.NowPatternID >= 0)
        {
            ComSEPlayer.Instance.Play_Click();
            UI_PatternList_MyPattern.CloseBox();
            UI_PatternList_MyPattern.GetNowPatternData((ParseObject t) =>
            {
                if (t != null)
                {
                    ParseData = UI_PatternList_MyPattern.NowPatternData;
                    creationNotes_Edit.PatternLoad(UI_PatternList_MyPattern.GetNoteTime(), UI_PatternList_MyPattern.GetNotePos(), UI_PatternList_MyPattern.GetNoteType(), UI_PatternList_MyPattern.GetNoteValue());
                    GameDate.Patternisdownload = false;
                    GameDate.PatternId = ParseData.ObjectId;
                    StartCoroutine(vRewardMessage.ShowMessage(LanguageDate[8], 1));
                    MyProcess = Process.Edit;

                }
                else
                {
                    vRewardMessage.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
                }
            });
        }
        else
        {
            OnUIMyPatternListCloseBtn();
        }
    }

    public void OnUIMyPatternListCloseBtn()
    {
        ComSEPlayer.Instance.Play_Cancel();
        UI_PatternList_MyPattern.CloseBox();
        MyProcess = Process.Edit;
    }

    void OnDelMyPattern()
    {
        MessageBox.ShowMessageBox(6, DialogDate.GetProcessDates(6, 1), DialogDate.GetProcessDates(6, 29));
    }

    void Parse_LoggingIn(System.Action<int> callback)
    {
        if (UnitySingletonG<Tool_Parse>.Instance.CheckUserStatus == 1)
        {
            MyParseUser = ParseUser.CurrentUser;
            Debug.Log("ParseUser目前已經登入");
            UnitySingletonG<ParseGameSetting>.Instance.UpdataSignin();
            callback(1);


        }
        else if (UnitySingletonG<Tool_Parse>.Instance.CheckUserStatus == 0)
        {
            UnitySingletonG<Tool_Parse>.Instance.LoggingIn_Auto((int t) =>
            {
                switch (t)
                {
                    case 1:
                        MyParseUser = ParseUser.CurrentUser;
                        UnitySingletonG<ParseGameSetting>.Instance.UpdataSignin();
                        break;
                    case 0:
                    case -1:
                    case -2:
                        break;
                }
                callback(t);
            });
        }
        else
        {
            callback(0);
        }
    }

    void SigningUp(string _name, string _pw, System.Action<int> callback)
    {
        if (_name.Length > 1 && _pw.Length > 1)
        {
            UnitySingletonG<Tool_Parse>.Instance.SigningUp(_name, _pw, (int t) =>
            {
                switch (t)
                {
                    case 0:
                        Debug.Log("註冊失敗 用戶已存在");
                        break;
                    case 1:
                        Debug.Log("註冊成功");
                        break;
                    case -1:
                        Debug.Log("異常錯誤");
                        break;
                    case -2:
                        Debug.Log("未連線");
                        break;
                }
                callback(t);
            });
        }
        else {
            Debug.Log("帳號資料太短");
            callback(0);
        }
    }

    public void OnShowAccountBox()
    {
        if (MyProcess == Process.Edit)
        {
            MyProcess = Process.wait;
            UI_Parse_UserTool.Instance.Show(() => 
            {
                MyProcess = Process.Edit;
            });
        }
    }
    #endregion
    public enum Process {
        Ready, Teaching, Edit, Record, AutoPlay, Set, wait
    }

    public enum EditMode {
        Move, AddNote, SubNote
    }

    public enum MoveLock {
        Move, Horizontal, Vertical
    }
}
