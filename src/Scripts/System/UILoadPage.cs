/*
 * Keeps one overlay object that lives across scenes and holds a loading page and a black page,
 * fading each image's alpha over unscaled time so fades still run while the game is paused. The
 * Show calls activate the root and the page, then fade to alpha 1. The Close calls fade to 0, hide
 * the page, and hide the root once both pages are hidden. fades keeps one coroutine per image, so
 * a new fade on the same image replaces the running one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 讀取畫面與黑幕 (跨場景)
/// </summary>
public class UILoadPage : MonoBehaviour
{
    static UILoadPage instance;
    //讀取畫面
    public Image LoadPage;
    //讀取圖示 (讀取畫面2不顯示)
    public GameObject LoadIcon;
    //黑幕
    public Image BlackPage;
    //讀取提示
    public Text TipText;
    //每個畫面正在進行的淡入淡出
    Dictionary<Image, Coroutine> fades = new Dictionary<Image, Coroutine>();

    public static UILoadPage Instance
    {
        get
        {
            // Lazily prefers an overlay already in the scene; only when there is none does it
            // instantiate the prefab from Resources.
            if (instance == null)
            {
                instance = FindObjectOfType<UILoadPage>();
                if (instance == null)
                {
                    GameObject obj = (GameObject)Resources.Load("prefab/Com/UILoadPage");
                    instance = Instantiate(obj).GetComponent<UILoadPage>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // The first copy survives scene loads; any later copy destroys itself, so the static
        // instance never changes to a second overlay.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (!instance.Equals(this))
        {
            Destroy(gameObject);
        }
    }

    public void ShowLoadPage(float time)
    {
        ShowLoadPage(true, time);
    }

    public void ShowLoadPage(bool showTip, float time)
    {
        LoadIcon.SetActive(true);
        ShowPage(LoadPage, showTip, time);
    }

    //讀取畫面2: 沒有讀取圖示
    public void ShowLoadPage2(bool showTip, float time)
    {
        LoadIcon.SetActive(false);
        ShowPage(LoadPage, showTip, time);
    }

    //關閉讀取畫面 (ShowBlackPage 開的黑幕一併關閉)
    public void CloseLoadPage(float time)
    {
        ClosePage(LoadPage, time);
        // Tests activeSelf, not alpha: a black page that is still fading out counts as active and
        // gets a new fade to 0, starting from its current alpha.
        if (BlackPage.gameObject.activeSelf)
            ClosePage(BlackPage, time);
    }

    public void CloseLoadPage2(float time)
    {
        CloseLoadPage(time);
    }

    public void ShowBlackPage()
    {
        ShowBlackPage(0f);
    }

    public void ShowBlackPage(float time)
    {
        ShowPage(BlackPage, false, time);
    }

    public void BlackPageFadeIn(float time)
    {
        ShowPage(BlackPage, false, time);
    }

    public void BlackPageFadeOut(float time)
    {
        ClosePage(BlackPage, time);
    }

    void ShowPage(Image page, bool showTip, float time)
    {
        gameObject.SetActive(true);
        page.gameObject.SetActive(true);
        // The tip text belongs to the loading page only; black page calls pass false but never
        // touch it.
        if (page == LoadPage)
            TipText.gameObject.SetActive(showTip);
        StartFade(page, 1f, time);
    }

    void ClosePage(Image page, float time)
    {
        // With the root inactive, both pages are already hidden; returning here also avoids
        // starting a coroutine on an inactive object, which Unity refuses.
        if (!gameObject.activeSelf)
            return;
        StartFade(page, 0f, time);
    }

    void StartFade(Image page, float alpha, float time)
    {
        Coroutine running;
        // Stopping the old fade first keeps two fades on one image from fighting; for example, a
        // close right after a show fades down from the alpha already reached.
        if (fades.TryGetValue(page, out running) && running != null)
            StopCoroutine(running);
        fades[page] = StartCoroutine(Fade(page, alpha, time));
    }

    IEnumerator Fade(Image page, float alpha, float time)
    {
        Color c = page.color;
        float start = c.a;
        // Each frame sets alpha to the lerp of t/time. For example, from 0 to 1 over 0.5 s, alpha
        // is 0.5 at t = 0.25. When time is 0, as with ShowBlackPage(), the loop is skipped and the
        // final alpha is set at once.
        for (float t = 0; t < time; t += Time.unscaledDeltaTime)
        {
            page.color = new Color(c.r, c.g, c.b, Mathf.Lerp(start, alpha, t / time));
            yield return null;
        }
        page.color = new Color(c.r, c.g, c.b, alpha);
        // Only a fade to 0 hides anything; the root stays active while the other page is still
        // showing.
        if (alpha <= 0)
        {
            page.gameObject.SetActive(false);
            if (!LoadPage.gameObject.activeSelf && !BlackPage.gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }
}
