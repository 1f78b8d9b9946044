/*
 * Runs the settings panel: it opens and closes the frame with tweens, switches pages, and steps
 * volumes, two hit-sound choices, note style and four on/off options, writing each choice into the
 * static GameDate store, which CloseFrame persists after its close animation. Start wires the
 * button events, corrects stored sound ids and loads localized labels; ShowFrame then copies
 * GameDate into the controls, so Start must run first. Settings handlers act only while Show is
 * true and Lock is false. Reward codes go to a Parse cloud function, and account and cloud-save
 * actions go through the Tool_Parse singleton, gated by a private LoginStatus whose wait value
 * blocks repeated presses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Collections.Generic;

using System.Threading.Tasks;
using Parse;

/// <summary>
/// Unity component on the settings panel root; it also expects an AudioSource on the same
/// GameObject, fetched in Start and used to preview hit sounds.
/// </summary>
public class GameSetting : MonoBehaviour {
	/// <summary>
	/// Raised during the resolution change and the cloud download and upload flows. The settings,
	/// reward-code and privacy handlers ignore input while it is true; the account handlers do not
	/// consult it.
	/// </summary>
	public bool Lock;
	private AudioSource SEPlayer;
	public GameObject SettingFrame;
	public UIBtn OffFrame;
	public UIBtn Close_Bnt;
    //頁面
	public GameObject[] Pages;
	/// <summary>
	/// Paired by index with Pages: the index a page button reports in its OnBntMouseDown event is
	/// used directly as the index into Pages, so both arrays must share order and length.
	/// </summary>
	public UIBtn[] PagesBtn;

    /// <summary>
    /// Account page state. Each value except wait selects a layout in LoginStatusUISet. wait is set
    /// while a server request or a short delay is pending, and it has no case in the account
    /// dispatch switches, so account buttons do nothing until another state replaces it.
    /// </summary>
    private enum LoginStatus
    {
        wait = 0,
        LoginOK = 1,
        NoLogin = 2,
        SigningUp = 3,
        AlterPassword = 4,
        AlterName = 5
    }

    /// <summary>
    /// Index of the page currently shown; ShowFrame resets it to 0 and PageSwitching updates it.
    /// </summary>
    private int nowPage;
    public bool Show = true;
    /// <summary>
    /// Localized names of every hit-sound choice, filled by LanguageSetting. Its length of 27 is
    /// the upper bound for the first sound id and the wrap point in OnBntMouseDown_SE1Switch.
    /// </summary>
    private string[] SETypeText = new string[27];
    /// <summary>
    /// First id that denotes a random sound set rather than a single clip. Start replaces this
    /// initial value with SEType.Length, so ids below it index SEType, while this id, the next one
    /// and the one after select the Bullet_SEType, Sword_SEType and Dog_SEType lists.
    /// </summary>
    private int RandomSE_StartId = 24;
    //訊息框
    public Message_Reward message_Reward;
    /// <summary>
    /// Found in Start. Its OK result goes to messageBoxOK, and its No and Cancel results go to
    /// messageBoxCancel, each keyed by the event id passed to ShowMessageBox.
    /// </summary>
    private MessageBox_Store messageBox;


    //系統選單
    public Text BGTitle;
	public Text BGVolume;
	public UIBtn BGVolumeR;
	public UIBtn BGVolumeL;
    public Text SETitle;
    public Text SEVolume;
    public UIBtn SEVolumeR;
    public UIBtn SEVolumeL;
    public Text SE1TypeTitle;
    public Text SE1Text;
    public UIBtn SE1R;
    public UIBtn SE1L;
    public Text SE2TypeTitle;
    public Text SE2Text;
    public UIBtn SE2R;
    public UIBtn SE2L;
    public Text BGAnimationTitle;
    public UIBtn AnimationOn;
    public UIBtn AnimationOff;
    public GameObject[] NoteStyles;
    //畫面效能
    public UIBtn NoteStyleR;
    public UIBtn NoteStyleL;
    public Slider ScreenResolutionSlider;
    public Text FXTitle;
    public UIBtn FXOn;
    public UIBtn FXOff;
    public Text HitFXTitle;
    public UIBtn HitFXOn;
    public UIBtn HitFXOff;
    //兌獎碼
    public InputField RewardCode_InputField;
    public Text AutoRotationTitle;
    public UIBtn AutoRotationOn;
    public UIBtn AutoRotationOff;

    //音效
    public AudioClip[] SEType;
    /// <summary>
    /// Clip list copied into GameDate.SEClip when the first sound id selects a random set; the
    /// preview methods then pick one element of that list at random.
    /// </summary>
    public AudioClip[] Bullet_SEType;
    public AudioClip[] Sword_SEType;
    public AudioClip[] Dog_SEType;
    /// <summary>
    /// True while the first sound is a random set. It dims the second-sound label and makes
    /// OnBntMouseDown_SE2Switch and OnBntMouseDown_SE2 ignore presses.
    /// </summary>
    private bool SE2Lock;
    /// <summary>
    /// Amounts parsed from the last successful reward reply, granted right after parsing.
    /// </summary>
    private int R_gem, R_crystal;
    private float R_progress1,R_progress2, R_progress3;

    /// 關閉界面之時的事件委派
    public CloseEvent OnCloseEvent;
    public delegate void CloseEvent();

    //帳號設定
    public InputField nameInputField;
    public InputField pwInputField;
    public UIButton AccountSetBtn;
    public UIButton PWSetBtn;
    public UIButton RegisteredBtn;
    public Text RegisteredText;
    /// <summary>
    /// Starts as NoLogin until AccountInitialSet reads the current Parse user.
    /// </summary>
    private LoginStatus loginStatus = LoginStatus.NoLogin;
    public Transform LoginBtn;
    public Text LoginText;

    //Parse雲端使用
    public GameObject UserTip;
    public CanvasGroup CloudStorage;
    /// <summary>
    /// Gates the cloud save panel and both transfer buttons; CloudStorageSet recomputes it on every
    /// account layout refresh.
    /// </summary>
    private bool CloudStorageOn;
    public Text CloudText;

    /// <summary>
    /// Runs once before the panel is first shown. Order matters here: RandomSE_StartId must come
    /// from SEType before SEIdCheck reads it, and LanguageSetting must fill SETypeText before
    /// ShowFrame's UIInitial indexes it.
    /// </summary>
    void Start () {
        //找到該場景的訊息框，並給於訊息框事件委派
        messageBox = FindObjectOfType<MessageBox_Store>();
        // FindObjectOfType returns null when the scene has no MessageBox_Store, and then no result
        // handler is wired.
        if(messageBox){
            messageBox.MessageResultCancel += messageBoxCancel;
            // No and Cancel share one handler, so either answer abandons the pending cloud action.
            messageBox.MessageResultNo += messageBoxCancel;
            messageBox.MessageResultOK += messageBoxOK;
        }

        //取得本腳本的AudioSource
        SEPlayer = GetComponent<AudioSource>();
        // Must precede SEIdCheck below, which compares the stored ids against this boundary.
        RandomSE_StartId = SEType.Length;

        #region 按鈕監聽_大致
        //給予介面關閉按鈕一個事件，關閉詳細資料界面時做甚麼事?
        OffFrame.OnBntMouseDown += OnBntMouseDown_OffFrame;
        //給予關閉按鈕一個事件
        Close_Bnt.OnBntMouseDown += OnBntMouseDown_OffFrame;

        //簡介各按鈕設置
        for (int i = 0; i < PagesBtn.Length; i++){
            // All page buttons share one handler; the index argument it receives picks the page.
            PagesBtn[i].OnBntMouseDown += OnBntMouseDown_PageSwitching;
        }
        #endregion

        #region 按鈕監聽_音樂音效
        // The R and L buttons of each pair share a handler that tells them apart by its index
        // argument. An index of 0 or below steps down or turns the option off, and any higher
        // index steps up or turns it on.
        BGVolumeR.OnBntMouseDown += OnBntMouseDown_BGVolumeSwitch;
        BGVolumeL.OnBntMouseDown += OnBntMouseDown_BGVolumeSwitch;

        SEVolumeR.OnBntMouseDown += OnBntMouseDown_VolumeSwitch;
        SEVolumeL.OnBntMouseDown += OnBntMouseDown_VolumeSwitch;

        AutoRotationOn.OnBntMouseDown += OnBntMouseDown_AutoRotationOnOff;
        AutoRotationOff.OnBntMouseDown += OnBntMouseDown_AutoRotationOnOff;

        SE1R.OnBntMouseDown += OnBntMouseDown_SE1Switch;
        SE1L.OnBntMouseDown += OnBntMouseDown_SE1Switch;

        SE2R.OnBntMouseDown += OnBntMouseDown_SE2Switch;
        SE2L.OnBntMouseDown += OnBntMouseDown_SE2Switch;

        NoteStyleR.OnBntMouseDown += OnBntMouseDown_NoteStyleSwitch;
        NoteStyleL.OnBntMouseDown += OnBntMouseDown_NoteStyleSwitch;

        AnimationOn.OnBntMouseDown += OnBntMouseDown_AnimationOnOff;
        AnimationOff.OnBntMouseDown += OnBntMouseDown_AnimationOnOff;

        FXOn.OnBntMouseDown += OnBntMouseDown_ParticleFXOnOff;
        FXOff.OnBntMouseDown += OnBntMouseDown_ParticleFXOnOff;

        HitFXOn.OnBntMouseDown += OnBntMouseDown_HitFXOnOff;
        HitFXOff.OnBntMouseDown += OnBntMouseDown_HitFXOnOff;
        #endregion

        #region 音效檢查
        // Resets stored sound ids that are negative or locked, sets SE2Lock for an unlocked random
        // set, and loads the matching clip or clip list into GameDate.
        SEIdCheck();

        // The second sound falls back to SEType[0] when its stored id lies outside the single-clip
        // range.
        if (GameDate.SEClip2_ID < SEType.Length) {
            GameDate.SEClip2 = SEType[GameDate.SEClip2_ID];
        }
        else {
            GameDate.SEClip2 = SEType[0];
        }
        // A random first sound leaves GameDate.SEClip1 untouched and dims and locks the
        // second-sound control; a single-clip id loads its clip instead.
        if (GameDate.SEClip1_ID >= RandomSE_StartId) {
            SE2Text.color = new Color(1, 1, 1, 0.4f);
            SE2Lock = true;
        }
        else {
            GameDate.SEClip1 = SEType[GameDate.SEClip1_ID];
        }
        #endregion

        // The aspect ratio picks the panel scale: wider than 1.55 gives 1.1, and anything else
        // gives 1. Example: 1920x1080 is 1.78, so the scale is 1.1; 1024x768 is 1.33, so the scale
        // is 1.
        float r = (float)Screen.width / Screen.height;
        if (r > 1.7f) {
           transform.localScale = new Vector3(1.1f, 1.1f, 1f);
        } else if (r > 1.55f) {
            transform.localScale = new Vector3(1.1f, 1.1f, 1f);
        } else if (r > 1.4f) {
            transform.localScale = new Vector3(1f, 1f, 1f);
        } else {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Labels load last, so the text lookups see DialogDate already populated.
        LanguageSetting();
    }

    #region 語言環境設定
    /// <summary>
    /// Loads all dialog data on first use, then fills the fixed titles and the sound-name table
    /// from group 5 of DialogDate.
    /// </summary>
    private void LanguageSetting() {
        if (DialogDate.ProcessDates.Count == 0) {
            DialogDate.LoadAllDates();
        }

        BGTitle.text = DialogDate.GetProcessDates(5, 1);
        SETitle.text = DialogDate.GetProcessDates(5, 2);
        SE1TypeTitle.text = DialogDate.GetProcessDates(5, 3);
        SE2TypeTitle.text = DialogDate.GetProcessDates(5, 4);
        AutoRotationTitle.text = DialogDate.GetProcessDates(5, 5);
        BGAnimationTitle.text = DialogDate.GetProcessDates(5, 6);
        FXTitle.text = DialogDate.GetProcessDates(5, 7);
        HitFXTitle.text = DialogDate.GetProcessDates(5, 49);

        // Sound name i comes from entry i + 8, so the 27 names use entries 8 to 34 in order;
        // adding a sound means extending both SETypeText and this block.
        SETypeText[0] = DialogDate.GetProcessDates(5, 8);
        SETypeText[1] = DialogDate.GetProcessDates(5, 9);
        SETypeText[2] = DialogDate.GetProcessDates(5, 10);
        SETypeText[3] = DialogDate.GetProcessDates(5, 11);
        SETypeText[4] = DialogDate.GetProcessDates(5, 12);
        SETypeText[5] = DialogDate.GetProcessDates(5, 13);
        SETypeText[6] = DialogDate.GetProcessDates(5, 14);
        SETypeText[7] = DialogDate.GetProcessDates(5, 15);
        SETypeText[8] = DialogDate.GetProcessDates(5, 16);
        SETypeText[9] = DialogDate.GetProcessDates(5, 17);
        SETypeText[10] = DialogDate.GetProcessDates(5, 18);
        SETypeText[11] = DialogDate.GetProcessDates(5, 19);
        SETypeText[12] = DialogDate.GetProcessDates(5, 20);
        SETypeText[13] = DialogDate.GetProcessDates(5, 21);
        SETypeText[14] = DialogDate.GetProcessDates(5, 22);
        SETypeText[15] = DialogDate.GetProcessDates(5, 23);
        SETypeText[16] = DialogDate.GetProcessDates(5, 24);
        SETypeText[17] = DialogDate.GetProcessDates(5, 25);
        SETypeText[18] = DialogDate.GetProcessDates(5, 26);
        SETypeText[19] = DialogDate.GetProcessDates(5, 27);
        SETypeText[20] = DialogDate.GetProcessDates(5, 28);
        SETypeText[21] = DialogDate.GetProcessDates(5, 29);
        SETypeText[22] = DialogDate.GetProcessDates(5, 30);
        SETypeText[23] = DialogDate.GetProcessDates(5, 31);
        SETypeText[24] = DialogDate.GetProcessDates(5, 32);
        SETypeText[25] = DialogDate.GetProcessDates(5, 33);
        SETypeText[26] = DialogDate.GetProcessDates(5, 34);
    }
    
    #endregion

    #region 介面開啟關閉相關效果
    /// <summary>
    /// Copies every GameDate setting into the controls, so the panel shows current values each time
    /// it opens. Volume labels show the 0 to 1 value as a rounded percent, so 0.7 becomes 70%. The
    /// sound labels index SETypeText directly with the stored ids.
    /// </summary>
    private void UIInitial() {
        SE1Text.text = SETypeText[GameDate.SEClip1_ID];
        SE2Text.text = SETypeText[GameDate.SEClip2_ID];
        BGVolume.text = (Mathf.RoundToInt(GameDate.BGVolume*100)).ToString()+"%";
        SEVolume.text = (Mathf.RoundToInt(GameDate.HitSEVolume * 100)).ToString() + "%";
        SEOnOff(GameDate.HitSEShow);
        // The preview AudioSource follows the hit-sound volume, so previews play at the chosen
        // level.
        SEPlayer.volume = GameDate.HitSEVolume;
        ScreenResolutionSlider.value = UnitySingletonG<ScreenResolutionManager>.Instance.QualityScale;
        AnimationOnOff(GameDate.ShowBGAnimation);
        ScreenAutoRotateOnOff(GameDate.ScreenAutoRotate);
        FXOnOff(GameDate.HitParticleFXShow);
        HitFXOnOff(GameDate.HitFXShow);

        NoteStylesSet();

        //用戶帳號設定
        AccountInitialSet();
	}

	//開啟UI介面
	public void ShowFrame(){
		// Lock is cleared on every open, so a lock left from before does not carry into the
		// reopened panel.
		Show = true;
		Lock=false;
		// Scales to full size over 0.5 s, undoing the near-zero vertical scale that CloseFrame
		// leaves.
		iTween.ScaleTo(SettingFrame, new Vector3(1f, 1f, 1f), 0.5f);
		SettingFrame.SetActive(true);

		// Stops any iTween still running on the backdrop before ColorSet resets its colour and it
		// is shown again.
		iTween.Stop(OffFrame.gameObject);
		OffFrame.gameObject.SetActive(true);
		OffFrame.GetComponent<Tool_iTweenSet>().ColorSet();

		UIInitial();

        //一開始一定會顯示第一妝
        nowPage = 0;
        // Opening always lands on the first page: page 0 is shown with its button highlighted, and
        // every other page is hidden with its button dimmed, whatever page was open at the last
        // close.
        Pages[0].SetActive(true);
        PagesBtn[0].UIOn_NoAction(1f);

        for (int i = 1; i < PagesBtn.Length; i++){
            Pages[i].SetActive(false);
            PagesBtn[i].UIOff_NoAction(0.9f);
        }
    }

	//關閉UI介面
	public IEnumerator CloseFrame(){
		// Must run as a coroutine. It squashes the frame vertically and fades the backdrop to
		// transparent over 0.4 s, waits those 0.4 s, then hides both and persists the settings
		// with GameDate.SavePlayerSet.
		iTween.ScaleTo(SettingFrame, new Vector3(1f, 0.001f, 1f), 0.4f);
		OffFrame.GetComponent<Tool_iTweenSet>().ColorTo(new Color(0.04f,0.04f,0.04f,0f), 0.4f);

		yield return new WaitForSeconds(0.4f);
		// Show turns false only after the animation, so handlers still accept input during the 0.4
		// s fade.
		Show = false;
		OffFrame.gameObject.SetActive(false);
		SettingFrame.SetActive(false);
		GameDate.SavePlayerSet();
	}
    #endregion

    #region 按鈕事件
    /// <summary>
    /// Shared by the backdrop and the close button. It only raises OnCloseEvent and never calls
    /// CloseFrame itself, so pressing either button closes nothing unless a subscriber does.
    /// </summary>
    private void OnBntMouseDown_OffFrame(int index, GameObject bnt) {
        if (Show && !Lock) {
            // The null check keeps a press harmless when nothing has subscribed.
            if(OnCloseEvent != null) {
                OnCloseEvent();
            }
        }
    }

    /// <summary>切換製ㄠ面</summary>
    private void OnBntMouseDown_PageSwitching(int index, GameObject bnt) {
        if (Show && !Lock) {
            ComSEPlayer.Instance.Play_Cutover();
            PageSwitching(index);
            // Choosing page 4 also reruns AccountInitialSet, so the account fields reflect the
            // current Parse user each time that page is selected.
            if(index == 4) {
                AccountInitialSet();
            }
        }
    }

    /// <summary>切換Volume值</summary>
    private void OnBntMouseDown_BGVolumeSwitch(int index, GameObject bnt) {
        if (Show && !Lock) {
            ComSEPlayer.Instance.Play_Click2();
            bnt.GetComponent<UIBtn>().UIClick2(0.2f);
            if (index <= 0) {
                GameDate.BGVolume -= 0.1f;
            }
            else {
                GameDate.BGVolume += 0.1f;
            }
            // The volume steps by 0.1 and then snaps near the ends to absorb float drift and to
            // clamp. Example: 0.9 + 0.1 can land just under 1 and is set to 1; 1 + 0.1 = 1.1 is
            // also set to 1; 0.1 - 0.1 and -0.1 are both at most 0.01, so they become 0.
            if (GameDate.BGVolume <= 0.01f) {
                GameDate.BGVolume = 0f;
            } else if(GameDate.BGVolume >= 0.99f) {
                GameDate.BGVolume = 1f;
            }
            BGVolume.text = (Mathf.RoundToInt(GameDate.BGVolume * 100)).ToString()+"%";
        }
    }

    /// <summary>切換Volume值</summary>
    private void OnBntMouseDown_VolumeSwitch(int index, GameObject bnt) {
        if (Show && !Lock) {
            ComSEPlayer.Instance.Play_Click2();
            bnt.GetComponent<UIBtn>().UIClick2(0.2f);
            if (index <= 0) {
                GameDate.HitSEVolume -= 0.1f;
            } else {
                GameDate.HitSEVolume += 0.1f;
            }
            if (GameDate.HitSEVolume <= 0.01f) {
                GameDate.HitSEVolume = 0f;
            } else if (GameDate.HitSEVolume >= 0.99f) {
                GameDate.HitSEVolume = 1f;
            }
            SEVolume.text = (Mathf.RoundToInt(GameDate.HitSEVolume * 100)).ToString() + "%";
            // Keeps the preview source at the new volume and re-applies the label brightness from
            // HitSEShow.
            SEPlayer.volume = GameDate.HitSEVolume;
            SEOnOff(GameDate.HitSEShow);
        }
    }

    /// <summary>開關粒子特效</summary>
    private void OnBntMouseDown_ParticleFXOnOff(int index, GameObject bnt) {
        // Writes the choice into GameDate.HitParticleFXShow, then FXOnOff repaints the button
        // pair.
        if (Show && !Lock) {
            bnt.GetComponent<UIBtn>().UIClick2(0.1f);
            ComSEPlayer.Instance.Play_Click();
            if (index <= 0) {
                GameDate.HitParticleFXShow = false;
            }
            else {
                GameDate.HitParticleFXShow = true;
            }
            FXOnOff(GameDate.HitParticleFXShow);
        }
    }

    /// <summary>切換開關載子的圖示外觀</summary>
    private void OnBntMouseDown_HitFXOnOff(int index, GameObject bnt) {
        if (Show && !Lock) {
            bnt.GetComponent<UIBtn>().UIClick2(0.1f);
            ComSEPlayer.Instance.Play_Click();
            if (index <= 0) {
                GameDate.HitFXShow = false;
            }
            else {
                GameDate.HitFXShow = true;
            }
            HitFXOnOff(GameDate.HitFXShow);
        }
    }

    /// <summary>切換音符造型</summary>
    private void OnBntMouseDown_NoteStyleSwitch(int index, GameObject bnt) {
        if (Show && !Lock) {
            ComSEPlayer.Instance.Play_Click2();
            bnt.GetComponent<UIBtn>().UIClick2(0.2f);
            if (index <= 0) {
                GameDate.NoteStyle--;
            }
            else {
                GameDate.NoteStyle++;
            }
            // Cycling is bounded both by the number of style objects and by the unlock count
            // stored under PlayerPrefs key C1_UnlockCount, plus one. Example: with 5 styles and an
            // unlock count of 1, styles 0 to 2 are allowed; stepping right from 2 gives 3, which
            // exceeds 2, so it wraps to 0.
            if (GameDate.NoteStyle >= NoteStyles.Length || GameDate.NoteStyle > PlayerPrefs.GetInt("C1_UnlockCount", 0) + 1) {
                GameDate.NoteStyle= 0;
            }
            else if (GameDate.NoteStyle < 0) {
                // Stepping left from 0 wraps to the highest allowed style, the smaller of
                // NoteStyles.Length - 1 and the unlock count + 1. With 5 styles and an unlock
                // count of 1, -1 becomes 2; with an unlock count of 10, it becomes 4.
                if (PlayerPrefs.GetInt("C1_UnlockCount", 0)+1 >= NoteStyles.Length-1) {
                    GameDate.NoteStyle = NoteStyles.Length-1;
                }
                else {
                    GameDate.NoteStyle = PlayerPrefs.GetInt("C1_UnlockCount", 0)+1;
                }
            }
            NoteStylesSet();
        }
    }

    /// <summary>
    /// Hides every preview and then shows the one for GameDate.NoteStyle, so GameDate.NoteStyle
    /// must be a valid index into NoteStyles.
    /// </summary>
    private void NoteStylesSet() {
        for(int i =0;i< NoteStyles.Length; i++) {
            NoteStyles[i].SetActive(false);
        }
        NoteStyles[GameDate.NoteStyle].SetActive(true);
    }

    /// <summary>切換音效</summary>
    private void OnBntMouseDown_SE1Switch(int index, GameObject bnt) {
        // Ignored while hit sounds are off. The id moves one step in the pressed direction,
        // wrapping over all SETypeText entries, and then keeps stepping past locked choices.
        // Single-clip ids share one unlock flag per pair, SEUnlock[id / 2], so ids 4 and 5 both
        // read SEUnlock[2]; random-set ids read RSEUnlock[id - RandomSE_StartId].
        if (Show && GameDate.HitSEShow && !Lock) {
            bnt.GetComponent<UIBtn>().UIClick2(0.2f);
            if (index <= 0) {
                GameDate.SEClip1_ID--;
                if (GameDate.SEClip1_ID < 0) {
                    GameDate.SEClip1_ID = SETypeText.Length - 1;
                }

                // The backward search stops at the first unlocked id. Landing on a random set dims
                // and locks the second-sound control; landing on a single clip unlocks that
                // control if it was locked.
                while (true) {
                    if (GameDate.SEClip1_ID >= RandomSE_StartId) {
                        if (GameDate.RSEUnlock[GameDate.SEClip1_ID-RandomSE_StartId] == 0) {
                            GameDate.SEClip1_ID--;
                            if (GameDate.SEClip1_ID < 0) {
                                GameDate.SEClip1_ID = SETypeText.Length - 1;
                            }
                        }
                        else {
                            SE2Text.color = new Color(1, 1, 1, 0.4f);
                            SE2Lock = true;
                            break;
                        }
                    }
                    else if (GameDate.SEUnlock[GameDate.SEClip1_ID / 2] == 0) {
                        GameDate.SEClip1_ID--;
                        if (GameDate.SEClip1_ID < 0) {
                            GameDate.SEClip1_ID = SETypeText.Length - 1;
                        }
                    }
                    else {
                        if (SE2Lock) {
                            SE2Text.color = new Color(1, 1, 1, 0.8f);
                            SE2Lock = false;
                        }
                        break;
                    }
                }
            }
            else {
                GameDate.SEClip1_ID++;
                if (GameDate.SEClip1_ID >= SETypeText.Length) {
                    GameDate.SEClip1_ID = 0;
                }

                // The forward search differs: wrapping past the last random-set id stops at 0
                // without checking its flag and unlocks the second-sound control, and wrapping
                // while scanning single clips also stops at 0, so id 0 acts as the fallback.
                while (true) {
                    if (GameDate.SEClip1_ID >= RandomSE_StartId) {
                        if (GameDate.RSEUnlock[GameDate.SEClip1_ID - RandomSE_StartId] == 0) {
                            GameDate.SEClip1_ID++;
                            if (GameDate.SEClip1_ID >= SETypeText.Length) {
                                GameDate.SEClip1_ID = 0;
                                if (SE2Lock) {
                                    SE2Text.color = new Color(1, 1, 1, 0.8f);
                                    SE2Lock = false;
                                }
                                break;
                            }
                        }
                        else {
                            SE2Text.color = new Color(1, 1, 1, 0.4f);
                            SE2Lock = true;
                            break;
                        }
                    }
                    else if (GameDate.SEUnlock[GameDate.SEClip1_ID / 2] == 0) {
                        GameDate.SEClip1_ID++;
                        if (GameDate.SEClip1_ID >= SETypeText.Length) {
                            GameDate.SEClip1_ID = 0;
                            break;
                        }
                    }
                    else {
                        if (SE2Lock) {
                            SE2Text.color = new Color(1, 1, 1, 0.8f);
                            SE2Lock = false;
                        }
                        break;
                    }
                }
            }

            // Loads the new choice and previews it. A random set refills GameDate.SEClip from its
            // list and plays the first element; a single clip sets GameDate.SEClip1 and plays it.
            SE1Text.text = SETypeText[GameDate.SEClip1_ID];

            // isRandomSE records which of the two forms, clip list or single clip, is now in use.
            if (GameDate.SEClip1_ID == RandomSE_StartId) {
                GameDate.isRandomSE = true;
                GameDate.SEClip.Clear();
                for (int i = 0; i < Bullet_SEType.Length; i++) {
                    GameDate.SEClip.Add(Bullet_SEType[i]);
                }

                SEPlayOneShot(GameDate.SEClip[0]);
            }
            else if (GameDate.SEClip1_ID == RandomSE_StartId+1) {
                GameDate.isRandomSE = true;
                GameDate.SEClip.Clear();
                for (int i = 0; i < Sword_SEType.Length; i++) {
                    GameDate.SEClip.Add(Sword_SEType[i]);
                }

                SEPlayOneShot(GameDate.SEClip[0]);
            }
            else if (GameDate.SEClip1_ID == RandomSE_StartId + 2) {
                GameDate.isRandomSE = true;
                GameDate.SEClip.Clear();
                for (int i = 0; i < Dog_SEType.Length; i++) {
                    GameDate.SEClip.Add(Dog_SEType[i]);
                }

                SEPlayOneShot(GameDate.SEClip[0]);
            }
            else {
                GameDate.isRandomSE = false;
                GameDate.SEClip.Clear();
                if (GameDate.SEClip1_ID < SEType.Length) {
                    GameDate.SEClip1 = SEType[GameDate.SEClip1_ID];
                }
                else {
                    GameDate.SEClip1 = SEType[0];
                }


                SEPlayOneShot(GameDate.SEClip1);
            }
        }
    }

    /// <summary>切換音效</summary>
    private void OnBntMouseDown_SE2Switch(int index, GameObject bnt) {
        // Ignored while SE2Lock is set or hit sounds are off. The second sound ranges only over
        // single-clip ids 0 to RandomSE_StartId - 1, stepping past any id whose pair flag
        // SEUnlock[id / 2] is 0.
        if (Show && !SE2Lock && GameDate.HitSEShow && !Lock) {
            bnt.GetComponent<UIBtn>().UIClick2(0.2f);
            if (index <= 0) {
                GameDate.SEClip2_ID--;
                if (GameDate.SEClip2_ID < 0) {
                    GameDate.SEClip2_ID = RandomSE_StartId-1;
                }

                while (true) {
                    if (GameDate.SEUnlock[GameDate.SEClip2_ID / 2] == 0) {
                        GameDate.SEClip2_ID--;
                        if (GameDate.SEClip2_ID < 0) {
                            GameDate.SEClip2_ID = RandomSE_StartId-1;
                        }
                    }
                    else {
                        break;
                    }
                }
            }
            else {
                // Going right, wrapping past the last single-clip id stops at 0 unconditionally,
                // as in the first-sound forward search.
                GameDate.SEClip2_ID++;
                if (GameDate.SEClip2_ID >= RandomSE_StartId) {
                    GameDate.SEClip2_ID = 0;
                }

                while (true) {
                    if (GameDate.SEUnlock[GameDate.SEClip2_ID/2] == 0) {
                        GameDate.SEClip2_ID++;
                        if (GameDate.SEClip2_ID >= RandomSE_StartId) {
                            GameDate.SEClip2_ID = 0;
                            break;
                        }
                    }
                    else {
                        break;
                    }
                }
                
            }

            // Updates the label, stores the chosen clip in GameDate.SEClip2 and previews it.
            SE2Text.text = SETypeText[GameDate.SEClip2_ID];
            if (GameDate.SEClip2_ID == RandomSE_StartId) {
                GameDate.isRandomSE = true;
                GameDate.SEClip.Clear();
                for (int i = 0; i < Bullet_SEType.Length; i++) {
                    GameDate.SEClip.Add(Bullet_SEType[i]);
                }

                SEPlayOneShot(GameDate.SEClip[0]);
            }
            else if (GameDate.SEClip2_ID == RandomSE_StartId + 1) {
                GameDate.isRandomSE = true;
                GameDate.SEClip.Clear();
                for (int i = 0; i < Sword_SEType.Length; i++) {
                    GameDate.SEClip.Add(Sword_SEType[i]);
                }

                SEPlayOneShot(GameDate.SEClip[0]);
            }
            else if (GameDate.SEClip2_ID == RandomSE_StartId + 2) {
                GameDate.isRandomSE = true;
                GameDate.SEClip.Clear();
                for (int i = 0; i < Dog_SEType.Length; i++) {
                    GameDate.SEClip.Add(Dog_SEType[i]);
                }

                SEPlayOneShot(GameDate.SEClip[0]);
            }
            else {
                GameDate.isRandomSE = false;
                GameDate.SEClip.Clear();
                if (GameDate.SEClip2_ID < SEType.Length) {
                    GameDate.SEClip2 = SEType[GameDate.SEClip2_ID];
                }
                else {
                    GameDate.SEClip2 = SEType[0];
                }

                SEPlayOneShot(GameDate.SEClip2);
            }
        }
    }

    /// <summary>防止playerpref遭竄改造成的意外_音效</summary>
    private void SEIdCheck() {
        // A negative first id, a locked random set or a locked single-clip pair falls back to 0,
        // and an unlocked random set sets SE2Lock. The second id gets the same negative and
        // pair-lock checks.
        if (GameDate.SEClip1_ID < 0) {
            GameDate.SEClip1_ID = 0;
        }else if (GameDate.SEClip1_ID >= RandomSE_StartId) {
            if (GameDate.RSEUnlock[GameDate.SEClip1_ID - RandomSE_StartId] == 0) {
                GameDate.SEClip1_ID = 0;
            }
            else {
                SE2Lock = true;
            }
        }else if (GameDate.SEUnlock[GameDate.SEClip1_ID/2] == 0) {
            GameDate.SEClip1_ID = 0;
        }
        else {
            if (SE2Lock) {
                SE2Lock = false;

            }
        }

        if (GameDate.SEClip2_ID < 0) {
            GameDate.SEClip2_ID = 0;
        }
        else if (GameDate.SEUnlock[GameDate.SEClip2_ID / 2] == 0) {
            GameDate.SEClip2_ID = 0;
        }

        // Runs after the ids are settled, so the loaded clip data matches them.
        RandomSECheck();
    }

    /// <summary>檢查隨機音效是否啟用</summary>
    private void RandomSECheck() {
        // Same clip loading as the end of OnBntMouseDown_SE1Switch, but without the preview; a
        // non-random id clears GameDate.SEClip and sets GameDate.SEClip1.
        if (GameDate.SEClip1_ID == RandomSE_StartId) {
            GameDate.isRandomSE = true;
            GameDate.SEClip.Clear();
            for (int i = 0; i < Bullet_SEType.Length; i++) {
                GameDate.SEClip.Add(Bullet_SEType[i]);
            }
        }
        else if (GameDate.SEClip1_ID == RandomSE_StartId + 1) {
            GameDate.isRandomSE = true;
            GameDate.SEClip.Clear();
            for (int i = 0; i < Sword_SEType.Length; i++) {
                GameDate.SEClip.Add(Sword_SEType[i]);
            }
        }
        else if (GameDate.SEClip1_ID == RandomSE_StartId + 2) {
            GameDate.isRandomSE = true;
            GameDate.SEClip.Clear();
            for (int i = 0; i < Dog_SEType.Length; i++) {
                GameDate.SEClip.Add(Dog_SEType[i]);
            }
        }
        else {
            GameDate.isRandomSE = false;
            GameDate.SEClip.Clear();
            if (GameDate.SEClip1_ID < SEType.Length) {
                GameDate.SEClip1 = SEType[GameDate.SEClip1_ID];
            }
            else {
                GameDate.SEClip1 = SEType[0];
            }
        }
    }

    /// <summary>試播音效</summary>
    private void OnBntMouseDown_SE(int index, GameObject bnt) {
        if (Show && GameDate.HitSEShow && !Lock) {
            if (index == 1) {
                bnt.GetComponent<UIBtn>().UIClick2(0.1f);
                if (GameDate.SEClip1_ID >= RandomSE_StartId) {
                    SEPlayOneShot(GameDate.SEClip[Random.Range(0, GameDate.SEClip.Count)]);
                }
                else {
                    SEPlayOneShot(GameDate.SEClip1);
                }
            }
            else {
                if (!SE2Lock) {
                    bnt.GetComponent<UIBtn>().UIClick2(0.1f);
                    if (GameDate.SEClip2_ID >= RandomSE_StartId) {
                        SEPlayOneShot(GameDate.SEClip[Random.Range(0, GameDate.SEClip.Count)]);
                    }
                    else { 
                        SEPlayOneShot(GameDate.SEClip2);
                    }
                }
            }
        }
    }

	/// <summary>
	/// Public first-sound preview. For a random set it plays a uniformly chosen element of
	/// GameDate.SEClip, because the integer Random.Range excludes its upper bound and so gives
	/// indices 0 to Count - 1. Otherwise it plays GameDate.SEClip1.
	/// </summary>
	public void OnBntMouseDown_SE(){
        Debug.Log("HitSE");
		if(Show && GameDate.HitSEShow && !Lock){
            Debug.Log("PlaySE");
            if (GameDate.SEClip1_ID >= RandomSE_StartId) {
                SEPlayOneShot(GameDate.SEClip[Random.Range(0, GameDate.SEClip.Count)]);
            }
            else {
                SEPlayOneShot(GameDate.SEClip1);
            }
        }
	}

	/// <summary>
	/// Second-sound preview. Beyond the usual checks, it also does nothing while SE2Lock is set;
	/// its random branch draws from the same GameDate.SEClip list as the first sound.
	/// </summary>
	public void OnBntMouseDown_SE2(){
        Debug.Log("HitSE2");
        if (Show && GameDate.HitSEShow && !Lock && !SE2Lock){
            Debug.Log("PlaySE");
            if (GameDate.SEClip2_ID >= RandomSE_StartId) {
                SEPlayOneShot(GameDate.SEClip[Random.Range(0, GameDate.SEClip.Count)]);
            }
            else {
                SEPlayOneShot(GameDate.SEClip2);
            }
        }
    }

	/// <summary>開關背景動畫</summary>
	private void OnBntMouseDown_AnimationOnOff(int index, GameObject bnt){
		// Stores the choice in GameDate.ShowBGAnimation and repaints the on/off pair through
		// AnimationOnOff.
		if(Show && !Lock){
            bnt.GetComponent<UIBtn>().UIClick2(0.1f);
			ComSEPlayer.Instance.Play_Click();
			if (index <= 0) {
				GameDate.ShowBGAnimation = false;
			} else {
				GameDate.ShowBGAnimation = true;
			}
			AnimationOnOff(GameDate.ShowBGAnimation);
		}
	}

	/// <summary>音效狀態視覺呈現</summary>
	private void SEOnOff(bool HitSEShow){
		// With hit sounds on, the first label is bright (alpha 0.95) and the second is bright
		// unless SE2Lock dims it to 0.4; with hit sounds off, both labels are dimmed to 0.4.
		if(HitSEShow){
			SE1Text.color = new Color(1, 1, 1, 0.95f);
            if (SE2Lock) {
                SE2Text.color = new Color(1, 1, 1, 0.4f);
            }
            else {
                SE2Text.color = new Color(1, 1, 1, 0.95f);
            }
		}else{
			SE1Text.color = new Color(1, 1, 1, 0.4f);
			SE2Text.color = new Color(1, 1, 1, 0.4f);
		}
	}

    /// <summary>畫面是否自動正轉</summary>
    private void ScreenAutoRotateOnOff(bool ScreenAutoRotateShow) {
        // Shows the active choice at full alpha and fades the other to 0.5; AnimationOnOff,
        // FXOnOff and HitFXOnOff below follow the same pattern for their own button pairs.
        if (ScreenAutoRotateShow) {
            AutoRotationOn.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            AutoRotationOff.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else {
            AutoRotationOn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            AutoRotationOff.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
        }
    }

    /// <summary>動畫是否顯示</summary>
    private void AnimationOnOff(bool AnimationShow) {
        if (AnimationShow) {
            AnimationOn.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            AnimationOff.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else {
            AnimationOn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            AnimationOff.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
        }
    }

    /// <summary>粒子特效是否啟用</summary>
    private void FXOnOff(bool HitFXShow) {
        if (HitFXShow) {
            FXOn.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            FXOff.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else {
            FXOn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            FXOff.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
        }
    }

    /// <summary>打擊特效是否啟用時的圖示變更</summary>
    private void HitFXOnOff(bool HitFXShow) {
        if (HitFXShow) {
            HitFXOn.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
            HitFXOff.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        }
        else {
            HitFXOn.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            HitFXOff.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
        }
    }

    /// <summary>開啟畫面自動旋轉</summary>
    private void OnBntMouseDown_AutoRotationOnOff(int index, GameObject bnt) {
        // Only records the choice in GameDate.ScreenAutoRotate and repaints the buttons; no screen
        // orientation is changed here.
        if (Show && !Lock) {
            bnt.GetComponent<UIBtn>().UIClick2(0.1f);
            ComSEPlayer.Instance.Play_Click();
            if (index <= 0) {
                GameDate.ScreenAutoRotate = false;
            } else {
                GameDate.ScreenAutoRotate = true;
            }
            ScreenAutoRotateOnOff(GameDate.ScreenAutoRotate);
        }
    }
    #endregion

    #region 畫面解析度設定
    /// <summary>設置分辨率</summary>
    public void OnBntMouseDown_ResolutionSet(UIButton bnt) {
        // Public handler that receives the pressed UIButton and starts the resolution coroutine.
        if (Show && !Lock) {
            ComSEPlayer.Instance.Play_Click();
            bnt.UIClick(0.2f);

            StartCoroutine(ResolutionSet());
        }
    }

    /// <summary>
    /// Lock is held for the whole sequence, about 1.65 s (0.25 + 0.2 + 0.6 + 0.6), so no other
    /// setting can change meanwhile. The slider value is applied while the black page covers the
    /// screen, and then a loading page fades in and out.
    /// </summary>
    private IEnumerator ResolutionSet() {
        Lock = true;
        UILoadPage.Instance.ShowBlackPage(0.2f);
        yield return new WaitForSeconds(0.25f);
        UnitySingletonG<ScreenResolutionManager>.Instance.setDesignContentScale(ScreenResolutionSlider.value);
        yield return new WaitForSeconds(0.2f);
        UILoadPage.Instance.ShowLoadPage2(false, 0.3f);
        yield return new WaitForSeconds(0.6f);
        UILoadPage.Instance.CloseLoadPage2(0.5f);
        yield return new WaitForSeconds(0.6f);
        Lock = false;
    }
    #endregion

    #region 兌獎碼
    /// <summary>輸入兌獎碼的函式</summary>
    public void OnBntMouseDown_RewardCode(UIButton bnt) {
        // The panel is closed in every outcome before a Message_Reward box appears. Offline, text
        // (6, 14) is shown; codes of three characters or fewer are rejected locally; longer codes
        // show text (5, 45) through ShowMessage_NoSkip and start GetParseRewards.
        if (Show && !Lock) {
            if (Application.internetReachability == NetworkReachability.NotReachable) {
                ComSEPlayer.Instance.Play_Click();
                StartCoroutine(CloseFrame());
                message_Reward.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
            }
            else {
                ComSEPlayer.Instance.Play_Click();
                bnt.UIClick(0.2f);
                StartCoroutine(CloseFrame());
                // Example: "abc" has length 3 and is rejected here, while "abcd" goes to the
                // server.
                if (RewardCode_InputField.text.Length > 3) {
                    message_Reward.ShowMessage_NoSkip(0, DialogDate.GetProcessDates(5, 45));
                    StartCoroutine(GetParseRewards(RewardCode_InputField.text));
                }
                else {
                    Debug.Log("輸入錯誤");
                    message_Reward.ShowMessage(0, DialogDate.GetProcessDates(5, 46));
                }
            }
            
        }
    }

    IEnumerator GetParseRewards_Client(string InputRewardCode) {
        R_gem = 0;
        R_crystal = 0;
        R_progress1 = 0f;
        R_progress2 = 0f;
        R_progress3 = 0f;
        Debug.Log("兌獎:"+InputRewardCode);

        ParseQuery<ParseObject> query = ParseObject.GetQuery("RewardCode");

        Task<ParseObject> taskFirst = query.GetAsync(InputRewardCode);
        while (!taskFirst.IsCompleted) {
            yield return new WaitForSeconds(0.3f);
        }
        
        if (!taskFirst.IsCanceled && !taskFirst.IsFaulted) {
            if (taskFirst.Result != null) {
                ParseObject RewardCode = taskFirst.Result;

                if (!RewardCode.Get<bool>("Used")) {
                    RewardCode["Used"] = true;

                    Task RewardCodeTaskSave = RewardCode.SaveAsync();
                    while (!RewardCodeTaskSave.IsCompleted) {
                        yield return new WaitForSeconds(0.3f);
                    }
                    if (!RewardCodeTaskSave.IsCanceled && !RewardCodeTaskSave.IsFaulted) {
                        R_gem = RewardCode.Get<int>("Gem");
                        R_crystal = RewardCode.Get<int>("Crystal");
                        R_progress1 = RewardCode.Get<float>("Progress1");
                        R_progress2 = RewardCode.Get<float>("Progress2");
                        R_progress3 = RewardCode.Get<float>("Progress3");

                        Debug.Log("R_progress1:" + R_progress1);
                        Debug.Log("R_progress2:" + R_progress2);
                        Debug.Log("R_progress3:" + R_progress3);
                        Debug.Log("R_gem:" + R_gem);
                        Debug.Log("R_crystal:" + R_crystal);

                        chapterProgressAdd(1, R_progress1);
                        chapterProgressAdd(2, R_progress2);
                        chapterProgressAdd(3, R_progress3);
                        AddGem(R_gem);
                        AddCrystal(R_crystal);

                        Debug.Log("兌換成功");
                        message_Reward.ShowMessage(2, DialogDate.GetProcessDates(5, 48));
                    }
                    else {
                        Debug.Log("網路連線異常，請稍候再試!");
                        message_Reward.ShowMessage(0, DialogDate.GetProcessDates(6, 14));
                    }
                }
                else {
                    Debug.Log("這是已使用過的兌換卷");
                    message_Reward.ShowMessage(0, DialogDate.GetProcessDates(5, 47));
                }
            }
            else {
                Debug.Log("輸入錯誤");
                message_Reward.ShowMessage(0, DialogDate.GetProcessDates(5, 46));
            }
        }
        else {
            Debug.Log("輸入錯誤");
            message_Reward.ShowMessage(0, DialogDate.GetProcessDates(5, 46));
        }
    }

    /// <summary>
    /// Calls the Parse cloud function GetRewardCode with the code under the key RewardId, then
    /// polls the task once per frame until it completes. A faulted or cancelled call shows the
    /// invalid-code text (5, 46) and logs the message of each inner exception.
    /// </summary>
    IEnumerator GetParseRewards(string InputRewardCode) {
        Debug.Log("兌獎:" + InputRewardCode);

        var param = new Dictionary<string, object>();
        param.Add("RewardId", InputRewardCode);
        
        var task = ParseCloud.CallFunctionAsync<string>("GetRewardCode",param);
        while (!task.IsCompleted) {
            yield return null;
        }
        if (task.IsFaulted || task.IsCanceled) {
            Debug.Log("輸入錯誤");
            message_Reward.ShowMessage(0, DialogDate.GetProcessDates(5, 46));
            if (task.Exception != null) foreach (var e in task.Exception.InnerExceptions) {
                Debug.Log(e.Message);
            }
        }
        else {
           // A successful reply is newline-separated text: gem, crystal, then three chapter
           // progress values, the progress values parsed with the invariant culture so a dot
           // decimal reads the same under any device locale. Example: 10, 0, 0.5, 0 and 0 on
           // separate lines grant 10 gems and add 0.5 to chapter 1. A reply with fewer than five
           // lines shows text (5, 47).
           string PrizeData = task.Result;
            string[] DataSplit = PrizeData.Split('\n');
            Debug.Log(DataSplit.Length);
            if (DataSplit.Length >= 5) {
                R_gem = int.Parse(DataSplit[0]);
                R_crystal = int.Parse(DataSplit[1]);
                R_progress1 = float.Parse(DataSplit[2], System.Globalization.CultureInfo.InvariantCulture);
                R_progress2 = float.Parse(DataSplit[3], System.Globalization.CultureInfo.InvariantCulture);
                R_progress3 = float.Parse(DataSplit[4], System.Globalization.CultureInfo.InvariantCulture);

                Debug.Log("R_progress1:" + R_progress1);
                Debug.Log("R_progress2:" + R_progress2);
                Debug.Log("R_progress3:" + R_progress3);
                Debug.Log("R_gem:" + R_gem);
                Debug.Log("R_crystal:" + R_crystal);

                // Each grant helper drops zero and negative amounts, so a reply can leave any
                // reward out by sending 0.
                chapterProgressAdd(1, R_progress1);
                chapterProgressAdd(2, R_progress2);
                chapterProgressAdd(3, R_progress3);
                AddGem(R_gem);
                AddCrystal(R_crystal);

                Debug.Log("兌換成功");
                message_Reward.ShowMessage(2, DialogDate.GetProcessDates(5, 48));
            }
            else {
                Debug.Log("這是已使用過的兌換卷");
                message_Reward.ShowMessage(0, DialogDate.GetProcessDates(5, 47));
            }
        }
    }

    private void chapterProgressAdd(int chapter, float Add) {
        // Clamp with Add as both value and maximum only raises negatives to 0: -2 becomes 0 and
        // 1.5 stays 1.5. Only a positive amount is then added, and any chapter other than 2 or 3
        // goes to chapter 1 through the default label. The new total is written to PlayerPrefs at
        // once rather than when the panel closes.
        Add = Mathf.Clamp(Add, 0, Add);
        if (Add > 0) {
            switch (chapter) {
                case 1:
                default:
                    GameDate.chapter1_MoveValue += Add;
                    PlayerPrefs.SetFloat("chapter1_MoveValue", GameDate.chapter1_MoveValue);
                    break;
                case 2:
                    GameDate.chapter2_MoveValue += Add;
                    PlayerPrefs.SetFloat("chapter2_MoveValue", GameDate.chapter2_MoveValue);
                    break;
                case 3:
                    GameDate.chapter3_MoveValue += Add;
                    PlayerPrefs.SetFloat("chapter3_MoveValue", GameDate.chapter3_MoveValue);
                    break;
            }
            
        }
    }
    /// <summary>
    /// Same clamping as chapterProgressAdd; positive amounts go to GameDate.AddGem, and AddCrystal
    /// below does the same for crystals.
    /// </summary>
    private void AddGem(int Add) {
        Add = Mathf.Clamp(Add, 0, Add);
        if (Add > 0) {
            GameDate.AddGem(Add);
        }
    }
    private void AddCrystal(int Add) {
        Add = Mathf.Clamp(Add, 0, Add);
        if (Add > 0) {
            GameDate.AddCrystal(Add);
        }
    }
    #endregion

    #region 隱私權政策
    /// <summary>連結到隱私權政策</summary>
    public void OnPrivacyPolicy() {
        // Opens the privacy policy page through Application.OpenURL.
        if (Show && !Lock) {
            ComSEPlayer.Instance.Play_Click();
            Application.OpenURL("https://privacy.example/privacy-policy.html");
        }
    }
    #endregion

    #region 帳號設定
    /// <summary>
    /// Rebuilds the account page from the Parse session. With a current user, the name comes from
    /// that user; otherwise it comes from the stored ParseUser_name, while the password field reads
    /// ParseUser_Password in both cases. The state becomes LoginOK or NoLogin, replacing any wait
    /// left by a request.
    /// </summary>
    private void AccountInitialSet() {
        if (ParseUser.CurrentUser != null) {
            nameInputField.text = ParseUser.CurrentUser.Username;
            pwInputField.text = PlayerPrefs.GetString("ParseUser_Password", string.Empty);
            loginStatus = LoginStatus.LoginOK;
        }
        else {
            nameInputField.text = PlayerPrefs.GetString("ParseUser_name", string.Empty); 
            pwInputField.text = PlayerPrefs.GetString("ParseUser_Password", string.Empty);
            loginStatus = LoginStatus.NoLogin;
        }

        LoginStatusUISet();
    }

    /// <summary>
    /// Applies the layout of the current state: which fields are editable, whether the rename and
    /// password buttons or the register button show, the captions, and the login button's x, which
    /// is -10 whenever the register button is visible and 0 otherwise. wait has no case and leaves
    /// the layout unchanged; CloudStorageSet runs in every state.
    /// </summary>
    private void LoginStatusUISet() {
        switch (loginStatus) {
            case LoginStatus.AlterName:
                nameInputField.interactable = true;
                pwInputField.interactable = false;
                AccountSetBtn.gameObject.SetActive(false);
                PWSetBtn.gameObject.SetActive(false);
                RegisteredBtn.gameObject.SetActive(true);
                RegisteredText.text = DialogDate.GetProcessDates(9, 6);
                LoginBtn.localPosition = new Vector3(-10,LoginBtn.localPosition.y,0);
                LoginText.text = DialogDate.GetProcessDates(9, 2);
                break;
            case LoginStatus.AlterPassword:
                nameInputField.interactable = false;
                pwInputField.interactable = true;
                AccountSetBtn.gameObject.SetActive(false);
                PWSetBtn.gameObject.SetActive(false);
                RegisteredBtn.gameObject.SetActive(true);
                RegisteredText.text = DialogDate.GetProcessDates(9, 6);
                LoginBtn.localPosition = new Vector3(-10, LoginBtn.localPosition.y, 0);
                LoginText.text = DialogDate.GetProcessDates(9, 2);
                break;
            case LoginStatus.LoginOK:
                // LoginOK reads ParseUser.CurrentUser, so this state must be entered only while a
                // user is signed in.
                nameInputField.text = ParseUser.CurrentUser.Username;
                pwInputField.text = PlayerPrefs.GetString("ParseUser_Password", string.Empty);
                nameInputField.interactable = false;
                pwInputField.interactable = false;
                AccountSetBtn.gameObject.SetActive(true);
                PWSetBtn.gameObject.SetActive(true);
                RegisteredBtn.gameObject.SetActive(false);
                RegisteredText.text = DialogDate.GetProcessDates(9, 5);
                LoginBtn.localPosition = new Vector3(0, LoginBtn.localPosition.y, 0);
                LoginText.text = DialogDate.GetProcessDates(9, 4);
                break;
            case LoginStatus.NoLogin:
                nameInputField.interactable = true;
                pwInputField.interactable = true;
                AccountSetBtn.gameObject.SetActive(false);
                PWSetBtn.gameObject.SetActive(false);
                RegisteredBtn.gameObject.SetActive(true);
                RegisteredText.text = DialogDate.GetProcessDates(9, 5);
                LoginBtn.localPosition = new Vector3(-10, LoginBtn.localPosition.y, 0);
                LoginText.text = DialogDate.GetProcessDates(9, 3);
                break;
            case LoginStatus.SigningUp:
                nameInputField.interactable = true;
                pwInputField.interactable = true;
                AccountSetBtn.gameObject.SetActive(false);
                PWSetBtn.gameObject.SetActive(false);
                RegisteredBtn.gameObject.SetActive(true);
                RegisteredText.text = DialogDate.GetProcessDates(9, 5);
                LoginBtn.localPosition = new Vector3(-10, LoginBtn.localPosition.y, 0);
                LoginText.text = DialogDate.GetProcessDates(9, 3);
                break;
        }

        CloudStorageSet();
    }

    /// <summary>
    /// One login button whose meaning follows the state: confirm the new name, confirm the new
    /// password, log out, or log in. In wait and SigningUp it does nothing.
    /// </summary>
    public void OnLoggingIn() {
        switch (loginStatus) {
            case LoginStatus.AlterName:
                AccountNameSet();
                ComSEPlayer.Instance.Play_Click();
                break;
            case LoginStatus.AlterPassword:
                ComSEPlayer.Instance.Play_Click();
                PasswordSet();
                break;
            case LoginStatus.LoginOK:
                ComSEPlayer.Instance.Play_Click();
                LogOut();
                break;
            case LoginStatus.NoLogin:
                ComSEPlayer.Instance.Play_Click();
                LoggingIn();
                break;
        }
    }

    /// <summary>
    /// The register button starts sign-up when not logged in; while the name or password is being
    /// edited it acts as cancel and restores the LoginOK layout without saving.
    /// </summary>
    public void OnSigningUp() {
        switch (loginStatus) {
            case LoginStatus.NoLogin:
            case LoginStatus.SigningUp:
                ComSEPlayer.Instance.Play_Click();
                SigningUp();
                break;
            case LoginStatus.AlterPassword:
            case LoginStatus.AlterName:
                ComSEPlayer.Instance.Play_Click();
                loginStatus = LoginStatus.LoginOK;
                LoginStatusUISet();
                break;
        }
    }
    
    

    /// <summary>
    /// Needs at least two characters in both fields. Setting wait before the request blocks
    /// repeated presses until the callback, which shows a message per result code and then rebuilds
    /// the page with AccountInitialSet whatever the code.
    /// </summary>
    private void LoggingIn() {
        string name = nameInputField.text;
        string pw = pwInputField.text;

        if (name.Length > 1 && pw.Length > 1) {
            loginStatus = LoginStatus.wait;
            UnitySingletonG<Tool_Parse>.Instance.LoggingIn(name, pw, (int t) => {
                switch (t) {
                    case 0:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 7), 1));
                        break;
                    case 1:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 8), 1));
                        AccountInitialSet();
                        break;
                    case -1:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1));
                        break;
                    case -2:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(3, 16), 1));
                        break;
                }
                AccountInitialSet();
            });
        }
        else {
            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 11), 1));
        }
    }

    /// <summary>
    /// Needs more than three characters in each field. When a field is too short, the name is
    /// checked first: name "abc" with any password shows text (9, 11), and name "abcd" with
    /// password "abc" shows text (9, 12).
    /// </summary>
    private void SigningUp() {
        string name = nameInputField.text;
        string pw = pwInputField.text;

        if (name.Length > 3 && pw.Length > 3) {
            loginStatus = LoginStatus.wait;
            UnitySingletonG<Tool_Parse>.Instance.SigningUp(name, pw, (int t) => {
                switch (t) {
                    case 0:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 9), 1));
                        break;
                    case 1:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 10), 1));
                        AccountInitialSet();
                        break;
                    case -1:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1));
                        break;
                    case -2:
                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(3, 16), 1));
                        break;
                }
                AccountInitialSet();
            });
        }
        else {
            if (name.Length <= 3) {
                StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 11), 1));
            }
            else {
                StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 12), 1));
            }
        }
    }

    /// <summary>
    /// Toggles name editing: from LoginOK it enters AlterName, and pressing again while the name
    /// field is editable returns to LoginOK without saving. Any other state ignores it.
    /// </summary>
    public void OnAccountSet() {
        switch (loginStatus) {
            case LoginStatus.LoginOK:
            case LoginStatus.AlterName:
                if (nameInputField.interactable) {
                    loginStatus = LoginStatus.LoginOK;
                }
                else {
                    loginStatus = LoginStatus.AlterName;
                }
                LoginStatusUISet();
                break;
        }
    }

    /// <summary>
    /// A name equal to the stored ParseUser_name skips the server and returns to LoginOK after the
    /// 0.5 s in SwitchLoginStatus.
    /// </summary>
    private void AccountNameSet() {
        if (nameInputField.text.Length > 0 && nameInputField.text== PlayerPrefs.GetString("ParseUser_name", string.Empty)) {
            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 13), 1));
            StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
        }
        else {
            // Names need more than three characters. The server is asked first whether the name is
            // free, and SetName is called only for result 0. SwitchLoginStatus runs when the
            // availability answer arrives rather than when SetName finishes, so the layout can
            // return to LoginOK while the rename is still pending.
            if (nameInputField.text.Length > 3) {
                loginStatus = LoginStatus.wait;
                UnitySingletonG<Tool_Parse>.Instance.QueryUserName(nameInputField.text, (int r) => {
                    // r=0用戶名可用，r=1用戶名不可用，-1失敗
                    switch (r) {
                        case 0:
                            UnitySingletonG<Tool_Parse>.Instance.SetName(nameInputField.text, (int t) => {
                                //命名成功或失敗
                                switch (t) {
                                    case 1:
                                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 13), 1));
                                        break;
                                    case -1:
                                    case 0:
                                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1));
                                        break;
                                    case -2:
                                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(3, 16), 1));
                                        break;
                                    case -3:
                                        StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 14)+"_修改名稱失敗2", 1));
                                        break;
                                }
                            });
                            break;
                        case 1:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 15), 1));
                            break;
                        case -1:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1));
                            break;
                    }
                    StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                });
            }
            else {
                StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 11), 1));
            }
        }
    }

    /// <summary>
    /// Same toggle as OnAccountSet, applied to the password field and switching between LoginOK and
    /// AlterPassword.
    /// </summary>
    public void OnPasswordSet() {
        switch (loginStatus) {
            case LoginStatus.LoginOK:
            case LoginStatus.AlterPassword:
                if (pwInputField.interactable) {
                    loginStatus = LoginStatus.LoginOK;
                }
                else {
                    loginStatus = LoginStatus.AlterPassword;
                }
                LoginStatusUISet();
                break;
        }
    }
    /// <summary>
    /// A password equal to the stored ParseUser_Password counts as no change. A new one needs more
    /// than three characters and goes to Tool_Parse.SetPassword; whatever its callback reports, the
    /// state returns to LoginOK after 0.5 s.
    /// </summary>
    private void PasswordSet() {
        if(pwInputField.text.Length > 0 && pwInputField.text == PlayerPrefs.GetString("ParseUser_Password", string.Empty)) {
            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 13), 1));
            StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
        }
        else {
            if (pwInputField.text.Length > 3) {
                loginStatus = LoginStatus.wait;

                UnitySingletonG<Tool_Parse>.Instance.SetPassword(pwInputField.text, (int t) => {
                    switch (t) {
                        case 1:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 13), 1));
                            break;
                        case -1:
                        case 0:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1));
                            break;
                        case -2:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(3, 16), 1));
                            break;
                        case -3:
                            StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 14)+"_Pw2", 1));
                            break;
                    }
                    StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                });
            }
            else {
                StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 12), 1));
            }
        }
    }

    public void OnShowPWToggle(Toggle PWTg) {
        if (PWTg.isOn) {
            pwInputField.contentType = InputField.ContentType.Standard;
        }
        else {
            pwInputField.contentType = InputField.ContentType.Password;
        }
        // Redraws the existing text, so switching between masked and plain display takes effect at
        // once instead of on the next edit.
        pwInputField.ForceLabelUpdate();
    }

    /// <summary>
    /// Ends the Parse session through Tool_Parse, then rebuilds the page, which lands in NoLogin if
    /// no current user remains.
    /// </summary>
    private void LogOut() {
        UnitySingletonG<Tool_Parse>.Instance.LogOut();
        AccountInitialSet();
    }

    /// <summary>
    /// Holds wait for 0.5 s, during which the account buttons are ignored, then applies the target
    /// state and its layout.
    /// </summary>
    private IEnumerator SwitchLoginStatus(LoginStatus ToStatus) {
        loginStatus = LoginStatus.wait;
        yield return new WaitForSeconds(0.5f);
        loginStatus = ToStatus;
        LoginStatusUISet();
    }

    #region Cloud Storage
    /// <summary>
    /// Derives CloudStorageOn from the state, leaving it unchanged in wait, then shows the cloud
    /// panel when it is on. On Android, or whenever it is off, the panel is hidden and UserTip is
    /// shown instead.
    /// </summary>
    private void CloudStorageSet() {
        switch (loginStatus) {
            case LoginStatus.AlterPassword:
            case LoginStatus.AlterName:
                CloudStorageOn = false;
                break;
            case LoginStatus.LoginOK:
                switch (Application.platform) {
                    case RuntimePlatform.Android:
                        CloudStorageOn = false;
                        break;
                    default:
                        CloudStorageOn = false;
                        break;
                }
                break;
            case LoginStatus.NoLogin:
            case LoginStatus.SigningUp:
                CloudStorageOn = false;
                break;
        }

        // default falls into the iPhone case, so every platform other than Android takes that
        // branch.
        switch (Application.platform) {
            default:
                //ios
            case RuntimePlatform.IPhonePlayer:
                if (CloudStorageOn) {
                    CloudStorage.gameObject.SetActive(true);
                    UserTip.SetActive(false);
                }
                else {
                    CloudStorage.gameObject.SetActive(false);
                    UserTip.SetActive(true);
                }
                break;
            //and
            case RuntimePlatform.Android:
                CloudStorage.gameObject.SetActive(false);
                UserTip.SetActive(true);
                break;
        }
        
    }

    /// <summary>點擊下載資料</summary>
    public void OnDownloadData(UIButton btn) {
        // On non-Android platforms this needs CloudStorageOn and LoginOK; it then sets Lock and
        // wait and starts Tool_Parse.GetParseCloudData with GetParseCloudData as the callback. On
        // Android it needs an authenticated GooglePlayGameBasic session and any state but wait,
        // and it calls GooglePlayGameBasic.GetCloudData instead.
        switch (Application.platform) {
            default:
            //ios
            case RuntimePlatform.IPhonePlayer:
                if (CloudStorageOn && loginStatus== LoginStatus.LoginOK) {
                    Lock = true;
                    loginStatus = LoginStatus.wait;
                    ComSEPlayer.Instance.Play_Click();
                    btn.UIClick(0.1f);
                    StartCoroutine(UnitySingletonG<Tool_Parse>.Instance.GetParseCloudData(GetParseCloudData));
                }
                break;
            //and
            case RuntimePlatform.Android:
                if (GooglePlayGameBasic.Instance.Authenticated && CloudStorageOn && loginStatus != LoginStatus.wait) {
                    Lock = true;
                    loginStatus = LoginStatus.wait;
                    ComSEPlayer.Instance.Play_Click();
                    btn.UIClick(0.1f);
                    GooglePlayGameBasic.Instance.GetCloudData();
                }
                break;
        }
    }

    /// <summary>判斷檢查&下載</summary>
    private void GetParseCloudData(int CallbackR) {
        // Lock is cleared first and raised again only for result 1, which shows the update time of
        // the cloud copy and opens confirm box 20; the lock then lasts until the box answers
        // through messageBoxOK or messageBoxCancel. Each other result returns to LoginOK after 0.5
        // s.
        Lock = false;
        switch (CallbackR) {
            case 1:
                CloudText.text = DialogDate.GetProcessDates(9, 26) + UnitySingletonG<Tool_Parse>.Instance.ParseOrgCloudData.UpdatedAt.ToString();
                messageBox.ShowMessageBox(20, DialogDate.GetProcessDates(9, 24), DialogDate.GetProcessDates(9, 25));
                Lock = true;
                break;
            case 0:
                StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 23), 1));
                StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                CloudText.text = DialogDate.GetProcessDates(9, 23);
                break;
            case -1:
                StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1));
                StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                break;
            case -2:
                StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 14)+"_P1", 1));
                StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                break;
            default:
                StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                break;
        }
    }

    /// <summary>處理下載資料的事情</summary>
    private void DownloadCloudData() {
        // Result 1 shows text (9, 21) for 1.5 s and reloads the SelectChapter scene, with Lock
        // still set. Result 0 shows text (9, 22), returns to LoginOK and releases Lock.
        UnitySingletonG<Tool_Parse>.Instance.DownloadCloudData((int t) => {
            switch (t) {
                case 1:
                    StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 21), 1.5f));
                    StartCoroutine(ReLoadScene());
                    break;
                case 0:
                    StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 22), 1.5f));
                    StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                    Lock = false;
                    break;
            }
        });
    }

    /// <summary>判斷檢查&上傳</summary>
    public void OnUploadData(UIButton btn) {
        // Same platform checks as OnDownloadData, but nothing is sent yet: it opens confirm box 21
        // and holds Lock and wait until the player answers.
        switch (Application.platform) {
            default:
                //ios
            case RuntimePlatform.IPhonePlayer:
                if (CloudStorageOn && loginStatus == LoginStatus.LoginOK) {
                    loginStatus = LoginStatus.wait;
                    ComSEPlayer.Instance.Play_Click();
                    btn.UIClick(0.1f);
                    messageBox.ShowMessageBox(21, DialogDate.GetProcessDates(9, 27), DialogDate.GetProcessDates(9, 28));
                    Lock = true;
                }
                break;
            //and
            case RuntimePlatform.Android:
                if (GooglePlayGameBasic.Instance.Authenticated && CloudStorageOn && loginStatus != LoginStatus.wait) {
                    loginStatus = LoginStatus.wait;
                    ComSEPlayer.Instance.Play_Click();
                    btn.UIClick(0.1f);
                    messageBox.ShowMessageBox(21, DialogDate.GetProcessDates(9, 27), DialogDate.GetProcessDates(9, 28));
                    Lock = true;
                }
                break;
        }
    }

    /// <summary>處理上傳資料的事情</summary>
    private void UploadData() {
        // Every callback result clears Lock; results 0, 1 and -2 also show a message and return to
        // LoginOK after 0.5 s.
        StartCoroutine(UnitySingletonG<Tool_Parse>.Instance.UploadCloudData((int r) => {
            ///ret:-2管道異常||0未登入||1成功||-1網路異常
            switch (r) {
                case 0:
                    StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 14), 1));
                    StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                    break;
                case 1:
                    StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(6, 15), 1));
                    StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                    break;
                case -2:
                    StartCoroutine(Message.Instance.ShowMessage(DialogDate.GetProcessDates(9, 14) + "_P2", 1));
                    StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                    break;
            }
            Lock = false;
        }));
    }
    #endregion

    /// <summary>
    /// Event ids match the ShowMessageBox calls: 20 is the download confirm and 21 the upload
    /// confirm. Non-Android platforms carry them out, and the Android branches take no action here.
    /// </summary>
    private void messageBoxOK(int eventId) {
        switch (eventId) {
            case 20:
                ComSEPlayer.Instance.Play_Click();
                switch (Application.platform) {
                    default:
                        //ios
                    case RuntimePlatform.IPhonePlayer:
                        DownloadCloudData();
                        break;
                    //and
                    case RuntimePlatform.Android:
                        break;
                }
                break;
            case 21:
                ComSEPlayer.Instance.Play_Click();
                switch (Application.platform) {
                    default:
                        //ios
                    case RuntimePlatform.IPhonePlayer:
                        UploadData();
                        break;
                    //and
                    case RuntimePlatform.Android:
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Waits 1.5 s so the success message stays visible, shows the load page over 1 s, then loads
    /// SelectChapter, replacing this scene and the panel with it.
    /// </summary>
    private IEnumerator ReLoadScene() {
        yield return new WaitForSeconds(1.5f);
        UILoadPage.Instance.ShowLoadPage(1f);
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("SelectChapter");
    }

    /// <summary>
    /// Declining either confirm releases Lock and returns the account state to LoginOK after 0.5 s.
    /// </summary>
    private void messageBoxCancel(int eventId) {
        switch (eventId) {
            case 21:
            case 20:
                ComSEPlayer.Instance.Play_Click();
                StartCoroutine(SwitchLoginStatus(LoginStatus.LoginOK));
                Lock = false;
                break;
        }
    }
    #endregion

    /// <summary>播放音效-用AudioSource</summary>
    private void SEPlayOneShot(AudioClip SEClip) {
        // Assigning the clip and calling Play restarts the source, so a new preview cuts off the
        // previous one, unlike AudioSource.PlayOneShot, which layers sounds; the loudness follows
        // SEPlayer.volume.
        SEPlayer.clip = SEClip;
        SEPlayer.Play();
    }

    /// <summary>做切換時需要用的</summary>
    private void PageSwitching(int PageTo){
		// Selecting the page already shown does nothing. Otherwise the current page and button are
		// turned off before the new ones turn on, and nowPage is updated to name the visible page.
		if(PageTo != nowPage){
            Pages[nowPage].SetActive(false);
            PagesBtn[nowPage].UIOff();
			Pages[PageTo].SetActive(true);
            PagesBtn[PageTo].UIOn(1f);
            nowPage = PageTo;
		}
	}
}
