/*
 * Turns a GameObject into a clickable button that forwards Unity mouse callbacks to
 * inspector-assigned UnityEvents and animates its scale and color with iTween. Awake records the
 * starting position, scale and color, and picks which component (Image, SpriteRenderer or Text)
 * gets tinted. Every later animation is measured against those recorded values. Scale tweens share
 * the name "Btnscale" and color tweens share "BtnColor", so the On, Off and Rest coroutines can
 * stop the running pair by name before starting new ones. MyStatus gates input: fading or zooming
 * out sets Close, which blocks every mouse event until UIFadeIn sets Normal again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIButton : MonoBehaviour
{
    #region Variable 선언
    /// <summary>
    /// Chooses which component's color the tweens drive. With None, every color step does nothing
    /// while scale animations still run.
    /// </summary>
    public enum RendererType
    {
        None,
        Image,
        Sprite,
        Text
    }
    /// <summary>
    /// Close blocks all mouse events. UIFadeOut and UIZoomOut set it, and UIFadeIn clears it.
    /// </summary>
    public enum Status
    {
        Normal,
        Close
    }
    /// <summary>
    /// UIFadeIn makes OnEnable replay the fade-in each time the object is activated. This pairs
    /// with UIFadeOut, which deactivates the object at the end of its fade.
    /// </summary>
    public enum EnableEvent
    {
        Off,
        UIFadeIn
    }
    public RendererType MyRendererType = RendererType.Image;
    public Status MyStatus;
    public bool AutoClick = false;
    public int Index = -1;
    public EnableEvent OnEnableEvent;
    public float ClickReloadTime = 0;
    /// <summary>
    /// These track the time since the last accepted up-as-button and down events, and Update grows
    /// them until they reach ClickReloadTime. Both start at zero, so with ClickReloadTime 0.5 the
    /// first press after Awake is ignored until half a second of frames has passed.
    /// </summary>
    float vClickReloadTime = 0;
    float vDownReloadTime = 0;
    Vector3 OriginalPos;
    Vector3 OriginalScale;
    /// <summary>
    /// Opaque white fallback, kept when the component for the chosen type is missing.
    /// </summary>
    Color OriginalColor = new Color(1.0f, 1.0f, 1.0f,1);
    Image myImage;
    SpriteRenderer mySpriteRenderer;
    Text myText;

    public UnityEvent MouseDownEvent;
    public UnityEvent MouseUpAsButtonEvent;
    public UnityEvent MouseDragEvent;
    public UnityEvent MouseUpEvent;
    public UnityEvent MouseEnterEvent;
    public UnityEvent MouseExitEvent;
    //버튼의 시작 포지션의 값을 알려준다 (버튼의 시작위치)
    public Vector3 originalPos
    {
        get
        {
            return OriginalPos;
        }
    }
    //버튼의 시작 스케일의 값을 알려준다 (버튼의 시작 스케일)
    public Vector3 originalScale
    {
        get
        {
            return OriginalScale;
        }
    }
    //버튼의 시작 색상의 값을 알려준다 ( 버튼의 시작 컬러 )
    public Color originalColor
    {
        get
        {
            return OriginalColor;
        }
    }
    #endregion
    #region unity_start
    //InstanceSetting
    void Awake()
    {
        // World position and local scale are captured before any tween runs, so every later scale
        // target is a multiple of the scale the object had when it woke.
        OriginalPos = this.transform.position;
        OriginalScale = this.transform.localScale;
        // If the chosen component is absent the type drops to None, so later color calls do
        // nothing instead of touching a missing renderer.
        switch (MyRendererType)
        {
            case RendererType.Image:
                myImage = GetComponent<Image>();
                if (myImage)
                {
                    OriginalColor = myImage.color;
                }
                else
                {
                    MyRendererType = RendererType.None;
                }
                break;
            case RendererType.Sprite:
                mySpriteRenderer = GetComponent<SpriteRenderer>();
                if (mySpriteRenderer)
                {
                    OriginalColor = mySpriteRenderer.color;
                }
                else
                {
                    MyRendererType = RendererType.None;
                }
                break;
            case RendererType.Text:
                myText = GetComponent<Text>();
                if (myText)
                {
                    OriginalColor = myText.color;
                }
                else
                {
                    MyRendererType = RendererType.None;
                }
                break;
        }
    }

    /// <summary>
    /// Off adds no behaviour. UIFadeIn restarts the fade from transparent grey to OriginalColor.
    /// </summary>
    void OnEnable()
    {
        switch (OnEnableEvent)
        {
            case EnableEvent.UIFadeIn:
                UIFadeIn();
                break;
        }
    }

    /// <summary>
    /// Timers only advance while a cooldown is set. With ClickReloadTime 0 the handler checks
    /// compare 0 &gt;= 0 and always pass. Each timer stops growing once it reaches the cooldown,
    /// overshooting by at most one frame, and a handler resets it to zero when it fires.
    /// </summary>
    void Update()
    {
        if (ClickReloadTime > 0)
        {
            if (vClickReloadTime < ClickReloadTime)
                vClickReloadTime += Time.deltaTime;
            if (vDownReloadTime < ClickReloadTime)
                vDownReloadTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Down and up-as-button keep separate cooldowns, so a press can be accepted while the click
    /// that follows is still blocked. With AutoClick the press also plays a punch to 120% width and
    /// 110% height that eases back through UIReScale2. This visual runs even while the cooldown
    /// blocks the event.
    /// </summary>
    void OnMouseDown()
    {
        if (MouseDownEvent != null && MyStatus != Status.Close
            && vDownReloadTime >= ClickReloadTime)
        {
            vDownReloadTime = 0;
            MouseDownEvent.Invoke();
        }
        if (AutoClick && MyStatus != Status.Close)
        {
            UIClick2(0.15f, new Vector2(1.2f, 1.1f));
        }
    }

    /// <summary>
    /// Unity raises this only when the release happens over the same collider that was pressed. It
    /// is the cooldown-limited click event.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (MouseUpAsButtonEvent != null && MyStatus != Status.Close
            && vClickReloadTime >= ClickReloadTime)
        {
            vClickReloadTime = 0;
            MouseUpAsButtonEvent.Invoke();
        }
    }

    /// <summary>
    /// Enter, exit, up and drag ignore the cooldown and are blocked only by Close.
    /// </summary>
    void OnMouseEnter()
    {
        if (MouseEnterEvent != null && MyStatus != Status.Close)
        {
            MouseEnterEvent.Invoke();
        }
    }

    void OnMouseExit()
    {
        if (MouseExitEvent != null && MyStatus != Status.Close)
        {
            MouseExitEvent.Invoke();
        }
    }

    void OnMouseUp()
    {
        if (MouseUpEvent != null && MyStatus != Status.Close)
        {
            MouseUpEvent.Invoke();
        }
    }

    void OnMouseDrag()
    {
        if (MouseDragEvent != null && MyStatus != Status.Close)
        {
            MouseDragEvent.Invoke();
        }
    }

    #region Method
    /// <summary>
    /// Close is set first so no input arrives during the fade, and every iTween on the object is
    /// stopped. Alpha then fades to 0 over 0.3 seconds, keeping the current RGB. When the fade
    /// completes, ActiveOff is called by name and deactivates the object.
    /// </summary>
    public void UIFadeOut()
    {
        MyStatus = Status.Close;
        iTween.Stop(gameObject);
        iTweenColorToSet(0, 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutQuad, "ActiveOff");
    }
    /// <summary>
    /// Scales x and y to twice the original, while z keeps its current value, and fades alpha to 0
    /// over the same time before deactivating. For an original scale of (1, 1, 1) and time 0.5, the
    /// button grows to (2, 2, 1) in half a second.
    /// </summary>
    public void UIZoomOut(float time)
    {
        MyStatus = Status.Close;
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "x", OriginalScale.x * 2, "y", OriginalScale.y * 2, "time", time, "easetype", iTween.EaseType.easeInQuad));
        iTweenColorToSet(0, time, iTween.LoopType.none, iTween.EaseType.linear, "ActiveOff");
    }
    /// <summary>
    /// Resets scale immediately, then snaps the color to transparent mid-grey and tweens it to
    /// OriginalColor over 0.3 seconds. Input reopens at the start of the fade, not when it ends.
    /// </summary>
    public void UIFadeIn()
    {
        iTween.Stop(gameObject);
        MyStatus = Status.Normal;
        transform.localScale = OriginalScale;
        iTweenColorSet(new Color(0.5f, 0.5f, 0.5f, 0), OriginalColor, 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutQuad);
    }
    /// <summary>
    /// Default highlight size is 130% of the original scale.
    /// </summary>
    public void UIOn()
    {
        UIOn(1.3f);
    }
    public void UIOn(float OnSize)
    {
        StartCoroutine(_UIOn(OnSize));
    }
    /// <summary>
    /// Stopping the named tweens and waiting until the end of the frame lets the new tweens start
    /// from the current scale and color. Example: OnSize 1.3 on an original scale of (2, 2, 1)
    /// targets (2.6, 2.6, 1.3) over 0.3 seconds, and the color returns to OriginalColor. MyStatus
    /// is not changed.
    /// </summary>
    IEnumerator _UIOn(float OnSize)
    {
        iTween.StopByName(this.gameObject, "Btnscale");
        iTween.StopByName(this.gameObject, "BtnColor");
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Btnscale", "scale", OriginalScale * OnSize, "time", 0.3f, "easetype", iTween.EaseType.easeInOutBack));
        iTweenColorToSet(OriginalColor, 0.3f, iTween.LoopType.none, iTween.EaseType.easeInOutSine);
    }

    /// <summary>
    /// Applies the highlighted scale and the original color at once, without tweening.
    /// </summary>
    public void UIOn_NoAction(float OnSize)
    {
        gameObject.transform.localScale = OriginalScale * OnSize;
        ColorValueSet(OriginalColor);
    }

    /// <summary>
    /// Default dimmed size is 90% of the original scale.
    /// </summary>
    public void UIOff()
    {
        StartCoroutine(_UIOff(0.9f));
    }
    public void UIOff(float OffSize)
    {
        StartCoroutine(_UIOff(OffSize));
    }
    /// <summary>
    /// Same sequence as _UIOn, but it shrinks to OffSize times the original scale and tints toward
    /// grey 0.4 with alpha 1, so a transparent button becomes opaque.
    /// </summary>
    IEnumerator _UIOff(float OffSize)
    {
        iTween.StopByName(this.gameObject, "Btnscale");
        iTween.StopByName(this.gameObject, "BtnColor");
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Btnscale", "scale", OriginalScale * OffSize, "time", 0.3f, "easetype", iTween.EaseType.easeInOutBack));
        iTweenColorToSet(new Color(0.4f, 0.4f, 0.4f, 1), 0.3f, iTween.LoopType.none, iTween.EaseType.easeInOutSine);
    }
    /// <summary>
    /// Instant version of the dimmed state: the scale is set directly and the color is written
    /// through ColorValueSet without a tween.
    /// </summary>
    public void UIOff_NoAction(float OffSize)
    {
        gameObject.transform.localScale = OriginalScale * OffSize;
        switch (MyRendererType)
        {
            case RendererType.Text:
            case RendererType.Image:
            case RendererType.Sprite:
                ColorValueSet(new Color(0.4f, 0.4f, 0.4f, 1));
                break;
        }
    }

    /// <summary>
    /// Animates back to the recorded scale and color. UIRest_NoAct does the same instantly.
    /// </summary>
    public void UIRest()
    {
        StartCoroutine(_UIRest());
    }

    public void UIRest_NoAct()
    {
        gameObject.transform.localScale = OriginalScale ;
        ColorValueSet(OriginalColor);
    }
    IEnumerator _UIRest()
    {
        iTween.StopByName(this.gameObject, "Btnscale");
        iTween.StopByName(this.gameObject, "BtnColor");
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Btnscale", "scale", OriginalScale, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
        iTweenColorToSet(OriginalColor, 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutQuad);
    }
    #region UIclick

    /// <summary>
    /// Punches x and y to 115% of the original scale with an overshooting ease, leaving z
    /// unchanged. On completion iTween calls UIReScale by name to bring the scale back. The other
    /// overloads take the factor from the caller, e.g. ClickScale (1.2, 1.1) on an original (1, 1,
    /// 1) reaches (1.2, 1.1, 1).
    /// </summary>
    public void UIClick(float time)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "x", OriginalScale.x * 1.15f, "y", OriginalScale.y * 1.15f, "time", time, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "UIReScale"));
    }

    public void UIClick(float time, Vector2 ClickScale)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "x", OriginalScale.x * ClickScale.x, "y", OriginalScale.y * ClickScale.y, "time", time, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "UIReScale"));
    }

    public void UIClick(float time,float ClickScale)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "x", OriginalScale.x*ClickScale, "y", OriginalScale.y*ClickScale, "time", time, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "UIReScale"));
    }

    /// <summary>
    /// The 1 and 2 variants differ from UIClick by using a sine ease and returning through
    /// UIReScale1 or UIReScale2, which use the easeClick1 and easeClick2 ease types.
    /// </summary>
    public void UIClick1(float time, float ClickScale)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "x", OriginalScale.x * ClickScale, "y", OriginalScale.y * ClickScale, "time", time, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "UIReScale1"));
    }
    public void UIClick1(float time, Vector2 ClickScale)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "x", OriginalScale.x * ClickScale.x, "y", OriginalScale.y * ClickScale.y, "time", time, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "UIReScale1"));
    }

    public void UIClick2(float time, float ClickScale)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "x", OriginalScale.x * ClickScale, "y", OriginalScale.y * ClickScale, "time", time, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "UIReScale2"));
    }
    public void UIClick2(float time, Vector2 ClickScale)
    {
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "x", OriginalScale.x * ClickScale.x, "y", OriginalScale.y * ClickScale.y, "time", time, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "UIReScale2"));
    }
    
    /// <summary>
    /// Completion target of the UIClick punch. It stops the punch tween if it is still registered
    /// and eases back to OriginalScale over 0.3 seconds. It is public, so it can also be called
    /// directly or wired to an event.
    /// </summary>
    public void UIReScale()
    {
        iTween.StopByName(gameObject, "Btnscale");
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "scale", OriginalScale, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
    }
    /// <summary>
    /// Same return to OriginalScale, but delayed to the end of the frame and without stopping a
    /// running Btnscale tween.
    /// </summary>
    IEnumerator _UIReScale()
    {
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Btnscale", "scale", OriginalScale, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
    }

    /// <summary>
    /// Completion target for UIClick1. iTween sends it by name, so being private does not stop it
    /// from running.
    /// </summary>
    void UIReScale1()
    {
        iTween.StopByName(gameObject, "Btnscale");
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "scale", OriginalScale, "time", 0.3f, "easetype", iTween.EaseType.easeClick1));
    }
    IEnumerator _UIReScale1()
    {
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Btnscale", "scale", OriginalScale, "time", 0.3f, "easetype", iTween.EaseType.easeClick1));
    }
    void UIReScale2()
    {
        iTween.StopByName(gameObject, "Btnscale");
        iTween.ScaleTo(gameObject, iTween.Hash("name", "Btnscale", "scale", OriginalScale, "time", 0.3f, "easetype", iTween.EaseType.easeClick2));
    }
    IEnumerator _UIReScale2()
    {
        yield return new WaitForEndOfFrame();
        iTween.ScaleTo(this.gameObject, iTween.Hash("name", "Btnscale", "scale", OriginalScale, "time", 0.3f, "easetype", iTween.EaseType.easeClick2));
    }
    #endregion
    #region iTween
    /// <summary>
    /// Fades alpha only. It reads the component's current color at call time, so a fade that
    /// interrupts another starts from the visible color, and it keeps that RGB while moving alpha
    /// to a. Each step goes to ColorValueSet, and oncomplete is sent to this GameObject when the
    /// tween ends. With type None no tween starts and the completion method never runs, so
    /// UIFadeOut on such a button leaves it active.
    /// </summary>
    void iTweenColorToSet(float a, float time, iTween.LoopType loop, iTween.EaseType ease, string oncomplete)
    {
        switch (MyRendererType)
        {
            case RendererType.Image:
                Color From1 = GetComponent<Image>().color;
                Color To1 = new Color(From1.r, From1.g, From1.b, a);
                iTween.ValueTo(gameObject, iTween.Hash("name", "BtnColor", "from", From1, "to", To1, "easetype", ease, "time", time, "looptype", loop, "onupdate", "ColorValueSet", "oncompletetarget", gameObject, "oncomplete", oncomplete));
                break;
            case RendererType.Sprite:
                Color From2 = GetComponent<SpriteRenderer>().color;
                Color To2 = new Color(From2.r, From2.g, From2.b, a);
                iTween.ValueTo(gameObject, iTween.Hash("name", "BtnColor", "from", From2, "to", To2, "easetype", ease, "time", time, "looptype", loop, "onupdate", "ColorValueSet", "oncompletetarget", gameObject, "oncomplete", oncomplete));
                break;
            case RendererType.Text:
                Color From3 = GetComponent<Text>().color;
                Color To3 = new Color(From3.r, From3.g, From3.b, a);
                iTween.ValueTo(gameObject, iTween.Hash("name", "BtnColor", "from", From3, "to", To3, "easetype", ease, "time", time, "looptype", loop, "onupdate", "ColorValueSet", "oncompletetarget", gameObject, "oncomplete", oncomplete));
                break;
        }
    }
    /// <summary>
    /// Tweens all four channels from the current color to To_Color, with no completion callback.
    /// </summary>
    void iTweenColorToSet(Color To_Color, float time, iTween.LoopType loop, iTween.EaseType ease)
    {
        switch (MyRendererType)
        {
            case RendererType.Image:
                Color From1 = GetComponent<Image>().color;
                iTween.ValueTo(gameObject, iTween.Hash("name", "BtnColor", "from", From1, "to", To_Color, "easetype", ease, "time", time, "looptype", loop, "onupdate", "ColorValueSet"));
                break;
            case RendererType.Sprite:
                Color From2 = GetComponent<SpriteRenderer>().color;
                iTween.ValueTo(gameObject, iTween.Hash("name", "BtnColor", "from", From2, "to", To_Color, "easetype", ease, "time", time, "looptype", loop, "onupdate", "ColorValueSet"));
                break;
            case RendererType.Text:
                Color From3 = myText.color;
                iTween.ValueTo(gameObject, iTween.Hash("name", "BtnColor", "from", From3, "to", To_Color, "easetype", ease, "time", time, "looptype", loop, "onupdate", "ColorValueSet"));
                break;
        }
    }

    /// <summary>
    /// Writes From_Color immediately, so the first visible frame already shows the start color
    /// instead of waiting for the tween's first update.
    /// </summary>
    void iTweenColorSet(Color From_Color, Color To_Color, float time, iTween.LoopType loop, iTween.EaseType ease)
    {
        switch (MyRendererType)
        {
            case RendererType.Image:
                GetComponent<Image>().color = From_Color;
                iTween.ValueTo(gameObject, iTween.Hash("name", "BtnColor", "from", From_Color, "to", To_Color, "easetype", ease, "time", time, "looptype", loop, "onupdate", "ColorValueSet"));
                break;
            case RendererType.Sprite:
                GetComponent<SpriteRenderer>().color = From_Color;
                iTween.ValueTo(gameObject, iTween.Hash("name", "BtnColor", "from", From_Color, "to", To_Color, "easetype", ease, "time", time, "looptype", loop, "onupdate", "ColorValueSet"));
                break;
            case RendererType.Text:
                myText.color = From_Color;
                iTween.ValueTo(gameObject, iTween.Hash("name", "BtnColor", "from", From_Color, "to", To_Color, "easetype", ease, "time", time, "looptype", loop, "onupdate", "ColorValueSet"));
                break;
        }
    }
    #endregion

    /// <summary>
    /// Receives every step of the BtnColor tweens and writes it to the resolved component. With
    /// type None it does nothing.
    /// </summary>
    void ColorValueSet(Color ColorValue)
    {
        switch (MyRendererType)
        {
            case RendererType.Image:
                myImage.color = ColorValue;
                break;
            case RendererType.Sprite:
                mySpriteRenderer.color = ColorValue;
                break;
            case RendererType.Text:
                myText.color = ColorValue;
                break;
        }
    }

    /// <summary>
    /// Called by name when a fade-out or zoom-out color tween completes.
    /// </summary>
    void ActiveOff()
    {
        gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Keeps the selected type when its component exists. Otherwise it falls back to the first
    /// component found in a fixed order, or to None. Example: Image on an object with only a
    /// SpriteRenderer becomes Sprite. None has no case and stays None.
    /// </summary>
    void CheckRendererMode()
    {
        switch (MyRendererType)
        {
            case RendererType.Sprite:
                if (GetComponent<SpriteRenderer>())
                {
                    MyRendererType = RendererType.Sprite;
                }
                else if (GetComponent<Image>())
                {
                    MyRendererType = RendererType.Image;
                }
                else if (GetComponent<Text>())
                {
                    MyRendererType = RendererType.Text;
                }
                else
                    MyRendererType = RendererType.None;
                break;
            case RendererType.Image:
                if (GetComponent<Image>())
                {
                    MyRendererType = RendererType.Image;
                }
                else if (GetComponent<SpriteRenderer>())
                {
                    MyRendererType = RendererType.Sprite;
                }
                else if (GetComponent<Text>())
                {
                    MyRendererType = RendererType.Text;
                }
                else
                    MyRendererType = RendererType.None;
                break;
            case RendererType.Text:
                if (GetComponent<Text>())
                {
                    MyRendererType = RendererType.Text;
                }
                else if (GetComponent<SpriteRenderer>())
                {
                    MyRendererType = RendererType.Sprite;
                }
                else if (GetComponent<Image>())
                {
                    MyRendererType = RendererType.Image;
                }
                else
                    MyRendererType = RendererType.None;
                break;
        }
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the inspector
    /// starts with a type that matches the attached renderer.
    /// </summary>
    void Reset()
    {
        CheckRendererMode();
    }
    #endregion
}
