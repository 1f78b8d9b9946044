using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Main_StartVideo : MonoBehaviour
{
	Process MyProcess;
    public Camera UICamera;

    //firsrt story or not
    private bool FirstStartStory = true;

    // Dialog String list
    private List<string> LanguageDate = new List<string>();

    public UIBtn UI_SKIP;
    public Text Dialog;
    public GameObject[] Page;
    public ParticleSystem[] MusicFX;
    private ParticleSystem.EmissionModule[] MFX;
    public GameObject[] Smoke;
    public Tool_iTweenSet InSmoke;
	public ParticleSystem LightPointFX;
    public Texture2D cameraTexture_Black;
    public Texture2D cameraTexture_White;
    private AudioSource SEPlayer;
    public AudioClip SE_Click;
    private GameObject CameraFadeTexture;
    private int PageId;
    private bool PageSkip;
    public GameObject PageSkipIcon;
    private Quaternion OriginalRotation;

    public float shakeDelay = 0.02f;
    public float shakeAngle = 1.5f;

    /// <summary>
    /// Standby accepts the skip button, and wait ignores it once leaving has begun.
    /// </summary>
    public enum Process
    {
        Standby,
        wait,
    }

    // Use this for initialization
    void Start()
    {
        // EmissionModule is a struct that writes through to its ParticleSystem. Caching one per
        // entry lets pages toggle emission by index. MusicFX needs at least six entries, because
        // pages use MFX[0] to MFX[5].
        MFX = new ParticleSystem.EmissionModule[MusicFX.Length];
        for (var i = 0; i < MusicFX.Length; i++)
        {
            MFX[i] = MusicFX[i].emission;
        }
        // FirstStartStory only decides where the scene ends. When it is true the game continues
        // into the chapter; otherwise it goes to chapter select.
        if (GameDate.chapter == 1 && DialogDate.Chapter1_StartStory)
        {
            FirstStartStory = true;
        }
        else
        {
            FirstStartStory = false;
        }
        SEPlayer = GetComponent<AudioSource>();
        // The skip button works from the very first page, independent of the per-page PageSkip
        // gate.
        UI_SKIP.OnBntMouseDown += OnBntMouseDown_SKIP;
        //將來自黑的相機貼圖指定為白，可利用Main_StartVideo的cameraTexture_White自訂
        iTween._cameraTexture = cameraTexture_White;
        CameraFadeTexture = iTween.CameraFadeAdd();
        OriginalRotation = transform.rotation;
        LanguageSetting();
        UIInitial();
        StartCoroutine(PagePlay());        
    }

    void LanguageSetting()
    {
        // The dialog data loads only if nothing is loaded yet, so coming back to this scene
        // doesn't load it again.
        if (DialogDate.ProcessDates.Count == 0)
        {
            DialogDate.LoadAllDates();
        }
        // Pages read indices 0 to 26 of group 8, so this count must cover the highest index used.
        for (int i = 0; i < 27; i++)
        {
            LanguageDate.Add(DialogDate.GetProcessDates(8,i));
        }
    }
    void Update()
    {
        // Each click runs one page of PagePlay from the start. PageSkip is set only after a page's
        // steps finish, so clicks during a page do nothing.
        if (Input.GetMouseButtonDown(0) & PageSkip)
        {
            StopCoroutine("PagePlay");
            StartCoroutine("PagePlay");           
        }
    }
    void UIInitial()
    {
        //手機界面調整旋轉頭大小
        //計算旋轉頭Page[0]會轉到的比例。
        float ScreenPpp = (float)(Screen.width) / (float)(Screen.height);
        // The aspect ratio is width / height. For example, 1920x1080 gives 1.78. Every ratio above
        // 1.4 keeps scale 1, and narrower screens such as 4:3 (1.33) shrink to 0.922.
        if (ScreenPpp > 1.7f) 
        {
            Page[0].transform.parent.parent.localScale = new Vector3(1f, 1f, 1f);
        }
        else if (ScreenPpp > 1.55f)
        {
            Page[0].transform.parent.parent.localScale = new Vector3(1f, 1f, 1f);
        }
        else if(ScreenPpp > 1.4f)
        {
            Page[0].transform.parent.parent.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            Page[0].transform.parent.parent.localScale = new Vector3(0.922f, 0.922f, 1f);
        }

        Tool_UIConvert.PosConvert_Right_limitRate(UI_SKIP.gameObject, 1000f, 16, 9, 2f);
        Tool_UIConvert.PosConvert_Top(UI_SKIP.gameObject, 500f, UICamera.orthographicSize);

        Tool_UIConvert.PosConvert_Right_limitRate(PageSkipIcon, 1000f, 16, 9, 2f);
        Tool_UIConvert.PosConvert_Below(PageSkipIcon, 500f, UICamera.orthographicSize);
    }

    IEnumerator VideoStart()
    {
        Page[0].SetActive(true);
        yield return new WaitForSeconds(1f);
        StartCoroutine(InputDialog(LanguageDate[0], 4f));
        yield return new WaitForSeconds(4f);
        StartCoroutine(InputDialog(LanguageDate[2] + "\n" + LanguageDate[3], 5f));
        MFX[0].enabled = true;
        yield return new WaitForSeconds(0.5f);
        MFX[1].enabled = true;
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(PageTo(0, 1, 1.5f));
        MFX[2].enabled = true;
        yield return new WaitForSeconds(0.5f);
        MFX[3].enabled = true;
        yield return new WaitForSeconds(4f);
        StartCoroutine(PageTo(1, 2, 2f));
        yield return new WaitForSeconds(1f);
        MFX[0].enabled = false;
        MFX[3].enabled = false;
        yield return new WaitForSeconds(1f);
        StartCoroutine(InputDialog(LanguageDate[4], 4f));
        MFX[1].enabled = false;
        MFX[2].enabled = false;
        yield return new WaitForSeconds(4f);
        StartCoroutine(PageTo(2, 3, 2f));
        yield return new WaitForSeconds(1f);
        StartCoroutine(CameraShake(2f, 0.5f));
        StartCoroutine(InputDialog(LanguageDate[5], 4f));
        yield return new WaitForSeconds(2f);
        StartCoroutine(CameraShake(2f, 0.5f));
        yield return new WaitForSeconds(2f);
        StartCoroutine(CameraShake(2f, 0.7f));
        StartCoroutine(InputDialog(LanguageDate[6], 4f));
        yield return new WaitForSeconds(2f);
        StartCoroutine(CameraShake(2f, 0.7f));
        yield return new WaitForSeconds(2f);
        StartCoroutine(CameraShake(2f, 1f));
        iTween.MoveTo(Page[3], iTween.Hash("position", new Vector3(-32, -87, -130), "time", 0.5f, "islocal", true));   
        StartCoroutine(PageTo(3, 4, 1f));
        yield return new WaitForSeconds(1f);
        StartCoroutine(InputDialog(LanguageDate[7], 4f));
        StartCoroutine(CameraShake(9f));
        yield return new WaitForSeconds(4f);
        StartCoroutine(InputDialog(LanguageDate[8] + "\n" + LanguageDate[9], 5.5f));
        yield return new WaitForSeconds(4f);
        Smoke[0].SetActive(true);
        yield return new WaitForSeconds(0.4f);
        Smoke[1].SetActive(true);
        yield return new WaitForSeconds(0.4f);
        Smoke[2].SetActive(true);        
        yield return new WaitForSeconds(1.5f);
        Page[4].SetActive(false);
        InSmoke.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
        InSmoke.ColorSet(Tool_iTweenSet.Style.FormTo, new Color(0f, 0f, 0f, 0f), new Color(0f, 0f, 0f, 1f), 0.5f, iTween.LoopType.none, iTween.EaseType.easeInOutSine);
        Page[5].SetActive(true);
        yield return new WaitForSeconds(0.5f);        
        StartCoroutine(InputDialog(LanguageDate[10], 4f));        
        yield return new WaitForSeconds(4f);
		iTween.MoveTo(Page[5], iTween.Hash("position", new Vector3(0, -140, -200), "time", 2.5f, "islocal", true));
        StartCoroutine(PageTo(5, 6, 2f));
		yield return new WaitForSeconds(1f);
		StartCoroutine(InputDialog(LanguageDate[11], 3f));
        yield return new WaitForSeconds(3f);
        StartCoroutine(InputDialog(LanguageDate[12], 3f));
        yield return new WaitForSeconds(3f);
        StartCoroutine(PageTo(6, 7, 1f));
        yield return new WaitForSeconds(1f);
        StartCoroutine(InputDialog(LanguageDate[13] +"\n"+ LanguageDate[14], 5f));
        yield return new WaitForSeconds(5f);
        StartCoroutine(PageTo(7, 8, 1f));
        yield return new WaitForSeconds(1f);
        StartCoroutine(InputDialog(LanguageDate[15], 4f));
        yield return new WaitForSeconds(3.5f);
        iTween.MoveTo(Page[8], iTween.Hash("position", new Vector3(-36, -83, -165), "time", 1, "islocal", true));
        StartCoroutine(PageTo(8, 9, 1f));
        yield return new WaitForSeconds(1f);
        StartCoroutine(InputDialog(LanguageDate[16], 4f));
        yield return new WaitForSeconds(4f);
        LightPointFX.gameObject.SetActive(true);
        StartCoroutine(InputDialog(LanguageDate[17], 5f));
        yield return new WaitForSeconds(5f);		
		CameraFadeTexture.GetComponent<GUITexture>().color = new Color(1f, 1f, 1f, 0f);        
        iTween.CameraFadeTo(1f, 1f);

        ParticleSystem.EmissionModule LPFX = LightPointFX.emission;
        LPFX.enabled = false;
        yield return new WaitForSeconds(1f);
		LightPointFX.gameObject.SetActive(false);
		Page[9].SetActive(false);
		iTween.CameraFadeTo(0f, 1f);
		Page[10].SetActive(true);
        yield return new WaitForSeconds(2f);
        StartCoroutine(InputDialog(LanguageDate[18], 5f));
        yield return new WaitForSeconds(5f);
        StartCoroutine(PageTo(10, 11, 1f));
        yield return new WaitForSeconds(1f);
        StartCoroutine(InputDialog(LanguageDate[20], 5f));
        yield return new WaitForSeconds(5f);
        StartCoroutine(PageTo(11, 12, 1f));
        yield return new WaitForSeconds(1f);
        StartCoroutine(InputDialog(LanguageDate[21], 4f));
		MusicFX[4].gameObject.SetActive(true);
		MusicFX[5].gameObject.SetActive(true);
		yield return new WaitForSeconds(4f);
        StartCoroutine(PageTo(12, 13, 0.5f));
		StartCoroutine(InputDialog(LanguageDate[22], 5f));
		yield return new WaitForSeconds(3f);

        ParticleSystem.EmissionModule MFX4 = MusicFX[4].emission;
        MFX4.enabled = false;
        ParticleSystem.EmissionModule MFX5 = MusicFX[5].emission;
        MFX5.enabled = false;
        yield return new WaitForSeconds(2f);
		StartCoroutine(PageTo(13, 14, 1f));
		yield return new WaitForSeconds(1f);
		StartCoroutine(InputDialog(LanguageDate[23] +"\n"+ LanguageDate[24], 7f));
		yield return new WaitForSeconds(7f);
		StartCoroutine(PageTo(14, 15, 1f));
		yield return new WaitForSeconds(1f);
		StartCoroutine(InputDialog(LanguageDate[25], 4f));
        yield return new WaitForSeconds(4f);
        StartCoroutine(PageTo(15, 16, 1f));
		yield return new WaitForSeconds(1f);
        Dialog.transform.localPosition = new Vector3(0f, 0f, 0f);        
        StartCoroutine(InputDialog(LanguageDate[26], 9.5f));
        yield return new WaitForSeconds(8f);
        Smoke[3].SetActive(true);
        yield return new WaitForSeconds(0.3f);
        Smoke[4].SetActive(true);
        yield return new WaitForSeconds(0.3f);
        Smoke[5].SetActive(true);
        yield return new WaitForSeconds(0.3f);
        Smoke[6].SetActive(true);
        yield return new WaitForSeconds(0.8f);
        UI_SKIP.gameObject.SetActive(false);
        ToChapter2();
	}
    
    /// <summary>
    /// Plays the page PageId and then increments it, so each call moves forward exactly one step.
    /// Pages 0 to 21 run in order and none of them is ever replayed.
    /// </summary>
    IEnumerator PagePlay()
    {
        PageSkip = false;
        PageSkipIcon.SetActive(false);
        // Before every page but the first, the previous line fades out over 0.3 s and the dialog
        // is hidden at 0.35 s. The next text then never appears over the old one.
        if (PageId > 0)
        {            
            Dialog.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.3f);
            yield return new WaitForSeconds(0.35f);
            Dialog.gameObject.SetActive(false);            
        }
        yield return new WaitForSeconds(0.5f);   
        switch (PageId)
        {
            case 0:
                Page[0].SetActive(true);
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[0]);
                yield return new WaitForSeconds(2f);
                break;
            
            case 1:
                InputDialog(LanguageDate[2] + "\n" + LanguageDate[3]);
                MFX[0].enabled = true;
                yield return new WaitForSeconds(0.5f);
                MFX[1].enabled = true;
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(PageTo(0, 1, 1.5f));
                MFX[2].enabled = true;
                yield return new WaitForSeconds(0.5f);
                MFX[3].enabled = true;
                yield return new WaitForSeconds(1.5f);
                
                break;
            
            case 2:
                StartCoroutine(PageTo(1, 2, 2f));
                yield return new WaitForSeconds(1f);
                MFX[0].enabled = false;
                MFX[3].enabled = false;
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[4]);
                MFX[1].enabled = false;
                MFX[2].enabled = false;
                yield return new WaitForSeconds(1f);
                break;
            
            case 3:
                StartCoroutine(PageTo(2, 3, 2f));
                yield return new WaitForSeconds(1f);
                // This starts a looping shake on the rotating parent. It keeps running until a
                // later iTween.Stop on the same object, stepping up in cases 4 and 5 and ending in
                // case 6.
                iTween.ShakeRotation(Page[0].transform.parent.gameObject, iTween.Hash("amount", new Vector3(0.5f, 0.5f, 0.5f), "looptype", iTween.LoopType.loop, "time", 1));
                InputDialog(LanguageDate[5]);
                yield return new WaitForSeconds(2f);

                break;
            
            case 4:
                InputDialog(LanguageDate[6]);
                // The running loop is stopped and the frame allowed to finish before the stronger
                // shake starts. Only one looping shake then runs on the object.
                iTween.Stop(Page[0].transform.parent.gameObject);
                yield return new WaitForEndOfFrame();
                iTween.ShakeRotation(Page[0].transform.parent.gameObject, iTween.Hash("amount", new Vector3(0.7f, 0.7f, 0.7f), "looptype", iTween.LoopType.loop, "time", 1));
                yield return new WaitForSeconds(2f);
                
                break;
            
            case 5:
                iTween.MoveTo(Page[3], iTween.Hash("position", new Vector3(-32, -87, -130), "time", 0.5f, "islocal", true));
                StartCoroutine(PageTo(3, 4, 1f));
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[7]);
                iTween.Stop(Page[0].transform.parent.gameObject);
                yield return new WaitForEndOfFrame();
                iTween.ShakeRotation(Page[0].transform.parent.gameObject, iTween.Hash("amount", new Vector3(1.2f, 1.2f, 1.2f), "looptype", iTween.LoopType.loop, "time", 2));
                yield return new WaitForSeconds(2f);
                
                break;
            
            case 6:
                InputDialog(LanguageDate[8] +"\n"+ LanguageDate[9]);
                yield return new WaitForSeconds(4f);
                Smoke[0].SetActive(true);
                yield return new WaitForSeconds(0.4f);
                Smoke[1].SetActive(true);
                yield return new WaitForSeconds(0.4f);
                Smoke[2].SetActive(true);
                yield return new WaitForSeconds(1.5f);
                // This ends the looping shake started in page 3 before the scene moves on.
                iTween.Stop(Page[0].transform.parent.gameObject);
                
                
                break;
            
            case 7:
                Page[4].SetActive(false);
                // InSmoke is set to opaque black first, and the tween then runs between
                // transparent and opaque black over 0.5 s, while page 4 is swapped for page 5.
                InSmoke.GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 1f);
                InSmoke.ColorSet(Tool_iTweenSet.Style.FormTo, new Color(0f, 0f, 0f, 0f), new Color(0f, 0f, 0f, 1f), 0.5f, iTween.LoopType.none, iTween.EaseType.easeInOutSine);
                Page[5].SetActive(true);
                yield return new WaitForSeconds(0.5f);
                InputDialog(LanguageDate[10]);                
                yield return new WaitForSeconds(1f);
                
                break;
            
            case 8:
                iTween.MoveTo(Page[5], iTween.Hash("position", new Vector3(0, -140, -200), "time", 2.5f, "islocal", true));
                StartCoroutine(PageTo(5, 6, 2f));
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[11]);
                yield return new WaitForSeconds(2f);
                
                break;
            
            case 9:
                InputDialog(LanguageDate[12]);
                yield return new WaitForSeconds(1f);
                
                break;
            
            case 10:
                StartCoroutine(PageTo(6, 7, 1f));
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[13] +"\n"+ LanguageDate[14]);
                yield return new WaitForSeconds(1.5f);
                
                break;
            
            case 11:
                StartCoroutine(PageTo(7, 8, 1f));
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[15]);
                yield return new WaitForSeconds(1f);
                
                break;
            
            case 12:
                iTween.MoveTo(Page[8], iTween.Hash("position", new Vector3(-36, -83, -165), "time", 1, "islocal", true));
                StartCoroutine(PageTo(8, 9, 1f));
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[16]);
                yield return new WaitForSeconds(1f);
                
                break;
            
            case 13:
                LightPointFX.gameObject.SetActive(true);
                InputDialog(LanguageDate[17]);
                yield return new WaitForSeconds(2f);

                break;
            
            case 14:
                // This is a white flash. The overlay starts as transparent white and fades in over
                // 1 s. While the screen is covered, pages 9 and 10 are swapped, and then it fades
                // back out.
                CameraFadeTexture.GetComponent<GUITexture>().color = new Color(1f, 1f, 1f, 0f);
                iTween.CameraFadeTo(1f, 1f);
                // Emission is switched off before the object is deactivated, so particles stop
                // spawning during the flash.
                ParticleSystem.EmissionModule LPFX = LightPointFX.emission;
                LPFX.enabled = false;
                yield return new WaitForSeconds(1f);
                LightPointFX.gameObject.SetActive(false);
                Page[9].SetActive(false);
                iTween.CameraFadeTo(0f, 1f);
                Page[10].SetActive(true);
                yield return new WaitForSeconds(2f);
                InputDialog(LanguageDate[18]);
                yield return new WaitForSeconds(2f);
                
                break;
            
            case 15:
                StartCoroutine(PageTo(10, 11, 1f));
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[20]);
                yield return new WaitForSeconds(2f);
                
                break;
            
            case 16:
                StartCoroutine(PageTo(11, 12, 1f));
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[21]);
                MusicFX[4].gameObject.SetActive(true);
                MusicFX[5].gameObject.SetActive(true);
                yield return new WaitForSeconds(2f);

                break;
            
            case 17:
                StartCoroutine(PageTo(12, 13, 0.5f));
                InputDialog(LanguageDate[22]);
                yield return new WaitForSeconds(2f);
                // These use the cached modules from Start. VideoStart reaches the same systems
                // through fresh emission copies, with the same effect.
                MFX[4].enabled = false;
                MFX[5].enabled = false;

                break;
            
            case 18:
                StartCoroutine(PageTo(13, 14, 1f));
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[23] + "\n"+ LanguageDate[24]);
                yield return new WaitForSeconds(2f);
                
                break;
            
            case 19:
                StartCoroutine(PageTo(14, 15, 1f));
                yield return new WaitForSeconds(1f);
                InputDialog(LanguageDate[25]);
                yield return new WaitForSeconds(2f);
                
                break;
            
            case 20:
                StartCoroutine(PageTo(15, 16, 1f));
                yield return new WaitForSeconds(1f);
                // The final line is moved to the centre of the screen. Nothing shown moves it
                // back.
                Dialog.transform.localPosition = new Vector3(0f, 0f, 0f);
                InputDialog(LanguageDate[26]);

                yield return new WaitForSeconds(3f);
                break;
            
            case 21:
                Smoke[3].SetActive(true);
                yield return new WaitForSeconds(0.3f);
                Smoke[4].SetActive(true);
                yield return new WaitForSeconds(0.3f);
                Smoke[5].SetActive(true);
                yield return new WaitForSeconds(0.3f);
                Smoke[6].SetActive(true);
                yield return new WaitForSeconds(0.8f);
                UI_SKIP.gameObject.SetActive(false);
                ToChapter2();
                
                break;
        }
        // Page 21 leaves the scene, so it never re-enables skipping or shows the icon.
        if(PageId < 21)
        {
            PageSkip = true;
            PageSkipIcon.SetActive(true);
        }
        // This is incremented after the page's steps finish. If the page is restarted partway
        // through, PageId stays put and that page plays again.
        PageId++;        
    }
    /// <summary>
    /// The text stays fully visible for ShowTime - 0.4 s, then fades over 0.3 s and is hidden 0.35
    /// s later. The total is ShowTime - 0.05 s. For example, 4 gives 3.6 s visible and hidden at
    /// 3.95 s. ShowTime should be at least 0.4.
    /// </summary>
    IEnumerator InputDialog(string Inputstring, float ShowTime)
    {
        Dialog.text = Inputstring;
        Dialog.gameObject.SetActive(true);
        yield return new WaitForSeconds(ShowTime-0.4f);
        Dialog.GetComponent<Tool_iTweenSet>().ColorTo(new Color(1f, 1f, 1f, 0f), 0.3f);
        yield return new WaitForSeconds(0.35f);
        Dialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// This overload has no timer. The text stays up until the next PagePlay fades it out.
    /// </summary>
    void InputDialog(string Inputstring)
    {
        Dialog.text = Inputstring;
        Dialog.gameObject.SetActive(true);        
    }    
    /// <summary>
    /// The target page is activated first, so both pages show during the crossfade. The source page
    /// is deactivated only after Totime, once its fade has run.
    /// </summary>
    IEnumerator PageTo(int F, int T, float Totime)
    {
        Page[T].SetActive(true);
        foreach (Tool_iTweenSet ToolScript in Page[F].GetComponentsInChildren<Tool_iTweenSet>())
        {
            // Only children with a renderer mode take part in the fade. Others stay as they are
            // until the page is deactivated.
            if (ToolScript.MyRendererMode != Tool_iTweenSet.RendererMode.None)
            {
                ToolScript.ColorTo(new Color(0.5f,0.5f,0.5f, 0f), Totime);
            }
        }
        yield return new WaitForSeconds(Totime);
        Page[F].SetActive(false);
    }
    public IEnumerator CameraShake(float shaketime)
    {
		// Both public fields are overwritten on every call, so this overload always shakes at 0.02
		// s steps and 1.5 degrees, whatever was set before.
		shakeDelay =  0.02f;
		shakeAngle =  1.5f;
        // The count is halved because each loop waits 2 * shakeDelay (one tilt, one reset). For
        // example, 9 s gives 9 / 2 / 0.02 = 225 loops of 0.04 s, which is 9 s in total.
        int MaxCount = (int)(shaketime / 2 / shakeDelay);
        float Easing=1f;
        float ShakeAngle=1f;
		for (int i = 0; i < MaxCount; i++)
		{
            // Over the last 60 loops the angle falls linearly from full to 1/60 of shakeAngle.
            // Before that, Easing stays at 1. With 225 loops, easing starts at loop 165.
            if (MaxCount - i <= 60)
            {
                Easing = (MaxCount-i) / 60f;
            }
            ShakeAngle = shakeAngle * Easing;
			Page[0].transform.parent.Rotate(ShakeAngle * Random.Range(-1f, 1f), ShakeAngle * Random.Range(-1f, 1f), ShakeAngle * Random.Range(-1f, 1f));
			yield return new WaitForSeconds(shakeDelay);
			// Each tilt is relative to the current rotation. Restoring the rotation captured in
			// Start after every tilt stops the random turns from adding up.
			Page[0].transform.parent.rotation = OriginalRotation;
			yield return new WaitForSeconds(shakeDelay);            
		}
    }
    public IEnumerator CameraShake(float shaketime, float _shakeAngle)
    {
        shakeDelay = 0.02f;
        shakeAngle = _shakeAngle;
        // With 2 s the loop runs 2 / 2 / 0.02 = 50 times, and the last 20 of those ease down.
        int MaxCount = (int)(shaketime / 2 / shakeDelay);
        float Easing = 1f;
        float ShakeAngle = 1f;
        for (int i = 0; i < MaxCount; i++)
        {
            // The tail here is 20 loops (0.8 s) instead of 60, so the shorter shakes still end
            // with a fade-out.
            if (MaxCount - i <= 20)
            {
                Easing = (MaxCount-i) / 20f;
            }
            ShakeAngle = shakeAngle *Easing;
            Page[0].transform.parent.Rotate(ShakeAngle * Random.Range(-1f, 1f), ShakeAngle * Random.Range(-1f, 1f), ShakeAngle * Random.Range(-1f, 1f));
            yield return new WaitForSeconds(shakeDelay);
            Page[0].transform.parent.rotation = OriginalRotation;
            yield return new WaitForSeconds(shakeDelay);
        }
    }
    void OnBntMouseDown_SKIP(int index, GameObject bnt)
    {
        // Only Standby reacts, and ToChapter switches to wait. Repeated taps during the fade
        // therefore don't start another transition.
        switch (MyProcess)
        {
            case Process.Standby:                
            UI_SKIP.UIClick();
            SEPlayOneShot(SE_Click);
            // The skip is saved before the scene changes, so it is recorded even though the fade
            // and load follow.
            DialogDate.SaveStartStory(1);
            StartCoroutine(ToChapter());
                break;
        }
    }
    IEnumerator ToChapter()
    {
        StopCoroutine("PagePlay");
        GameDate.PreviousRank = 10;
		MyProcess = Process.wait;
		yield return new WaitForSeconds(0.2f);
		// The overlay is set to transparent black before fading to 1 over 0.5 s. The wait then
		// lets the screen go fully black before the next scene loads.
		CameraFadeTexture.GetComponent<GUITexture>().color = new Color(0f, 0f, 0f, 0f);
        iTween._cameraTexture = cameraTexture_Black;
        iTween.CameraFadeTo(1f, 0.5f);
        yield return new WaitForSeconds(0.5f);        
        if (FirstStartStory)
        {            
            GameDate.ToChapter();
        }
        else
        {
            // if not first time, go to select chapter page, display skip scene
            UnityEngine.SceneManagement.SceneManager.LoadScene("SelectChapter");                                   
        }
	}
	/// <summary>
	/// This is the end reached by playing through. It has no fade or wait here, because the last
	/// smoke pages already cover the screen.
	/// </summary>
	private void ToChapter2()
	{        
        StopCoroutine("PagePlay");
        GameDate.PreviousRank = 10;
        MyProcess = Process.wait;
        CameraFadeTexture.GetComponent<GUITexture>().color = new Color(0f, 0f, 0f, 0f);
        iTween._cameraTexture = cameraTexture_Black;
        if (FirstStartStory)
        {            
            GameDate.ToChapter();
        }
        else
        {
            // if not first time, go to select chapter page, display skip scene
            UnityEngine.SceneManagement.SceneManager.LoadScene("SelectChapter");
            
        }
    }
    void SEPlayOneShot(AudioClip SEClip)
    {
        SEPlayer.clip = SEClip;
        SEPlayer.Play();        
    }
    
}
