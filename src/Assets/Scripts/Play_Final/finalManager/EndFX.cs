/*
 * Plays the end-of-song visual effects for one of several layouts, picked by MyFXType, for a full
 * combo, a failure or a normal finish. Start shifts the gem and picture objects once to suit the
 * screen's aspect ratio, and later a caller triggers one of the three public entry points. Each
 * entry point starts a coroutine that stops running tweens on the check line and picture, waits a
 * frame, then scales and fades the check line, picture and borders with iTween and the
 * Tool_iTweenSet components. Full-combo sequences then switch on the gem effects and the gem
 * itself after timed delays.
 */
using UnityEngine;
using System.Collections;

public class EndFX : MonoBehaviour {

    public enum FXType
    {
        Circle,
        Down,
        Box,
        Puzzle
    }

    public FXType MyFXType = FXType.Down;
    /// <summary>
    /// Must hold at least three entries: index 0 is used for ratios above 1.4, index 1 above 1.55
    /// and index 2 above 1.7.
    /// </summary>
    public Vector3[] Ratiooffset = new Vector3[3];
    public Tool_iTweenSet OriginPic;
    public Tool_iTweenSet CheckLine;
    public GameObject GemFX1;
    public GameObject GemFX2;
    public GameObject Gem;
    public GameObject FailFX;
    /// <summary>
    /// BorderB is used without a null check, so it must be assigned; BorderL and BorderR may be
    /// left empty.
    /// </summary>
    public Tool_iTweenSet BorderB, BorderL, BorderR;

    /// <summary>
    /// Indexed directly by the rank passed to the full-combo effect, so it needs an entry for every
    /// rank a caller can pass.
    /// </summary>
    public Texture2D[] FullComboTexture;


    /// <summary>
    /// Only the first matching branch runs, so at most one offset is subtracted; screens at 1.4 or
    /// narrower keep their editor positions. GemFX1 is never moved.
    /// </summary>
    void Start()
    {
        float ratio = (float)Screen.width / Screen.height;

        // For example 1920x1080 gives about 1.78 and uses Ratiooffset[2], 1280x800 gives 1.6 and
        // uses Ratiooffset[1], and 1024x768 gives about 1.33 and shifts nothing.
        if (ratio > 1.7f)
        {
            Gem.transform.localPosition -= Ratiooffset[2];
            GemFX2.transform.localPosition -= Ratiooffset[2];
            OriginPic.transform.localPosition -= Ratiooffset[2];
        }
        else if (ratio > 1.55f)
        {
            Gem.transform.localPosition -= Ratiooffset[1];
            GemFX2.transform.localPosition -= Ratiooffset[1];
            OriginPic.transform.localPosition -= Ratiooffset[1];
        }
        else if (ratio > 1.4f)
        {
            Gem.transform.localPosition -= Ratiooffset[0];
            GemFX2.transform.localPosition -= Ratiooffset[0];
            OriginPic.transform.localPosition -= Ratiooffset[0];
        }
    }


    public void FullComboEndFX(int Rank)
    {
        switch (MyFXType)
        {
            case FXType.Circle:
                StartCoroutine(FullComboEndFX_Circle(Rank));
                break;
            // Down shares the Box sequence here, so the Down coroutines below are not reached from
            // this switch.
            case FXType.Down:
            case FXType.Box:
                StartCoroutine(FullComboEndFX_Box(Rank));
                break;
        }
    }

    public void FailEndFX()
    {
        switch (MyFXType)
        {
            case FXType.Circle:
                StartCoroutine(FailEnd_Circle());
                break;
            case FXType.Down:
            case FXType.Box:
                StartCoroutine(FailEnd_Box());
                break;
        }
    }


    public void PlayEndFX()
    {
        switch (MyFXType)
        {
            case FXType.Circle:
                StartCoroutine(PlayEnd_Circle());
                break;
            case FXType.Down:
            case FXType.Box:
                StartCoroutine(PlayEnd_Box());
                break;
        }
    }


    //Circle Fxs //

    IEnumerator FullComboEndFX_Circle(int Rank)
    {
        // Rank is used as a raw index, so an out-of-range value throws before any effect starts.
        Gem.GetComponent<Renderer>().material.mainTexture = FullComboTexture[Rank];

        OriginPic.gameObject.SetActive(true);
        GemFX1.SetActive(true);
        iTween.Stop(CheckLine.gameObject);
        iTween.Stop(OriginPic.gameObject);
        
        // Waiting until the end of the frame lets the tweens stopped above be cleared before new
        // tweens are added to the same objects.
        yield return new WaitForEndOfFrame();

        // The picture is scaled up and faded to transparent grey; its ColorTime is not set here,
        // so the fade keeps whatever duration the component already holds.
        iTween.ScaleTo(OriginPic.gameObject, new Vector3(200, 200, 1), 0.5f);
        OriginPic.ColorLooptype = iTween.LoopType.none;
        OriginPic.To_Color = new Color(0.5f, 0.5f, 0.5f, 0);
        OriginPic.ColorSet();

        iTween.ScaleTo(CheckLine.gameObject, new Vector3(110, 200, 1), 0.5f);
        CheckLine.ColorLooptype = iTween.LoopType.none;
        CheckLine.ColorTime = 0.5f;
        CheckLine.To_Color = new Color(0.5f, 0.5f, 0.5f, 0);
        CheckLine.ColorSet();

        // Timeline: the tweens run for 0.5 seconds, GemFX2 appears about 1 second after they
        // start, and the gem appears 0.3 seconds after that.
        yield return new WaitForSeconds(1f);
        GemFX2.SetActive(true);
        
        yield return new WaitForSeconds(0.3f);
        Gem.SetActive(true);
        
        yield break;
    }

    IEnumerator PlayEnd_Circle()
    {
        iTween.Stop(CheckLine.gameObject);

        yield return new WaitForEndOfFrame();

        // Only the line's height shrinks to 10 while its width stays at 110, so it ends as a thin
        // strip as it fades out.
        iTween.ScaleTo(CheckLine.gameObject, new Vector3(110, 10, 1), 0.5f);
        CheckLine.ColorLooptype = iTween.LoopType.none;
        CheckLine.ColorTime = 0.5f;
        CheckLine.To_Color = new Color(0.5f, 0.5f, 0.5f, 0);
        CheckLine.ColorSet();

        yield break;
    }

    IEnumerator FailEnd_Circle()
    {
        OriginPic.gameObject.SetActive(true);
        FailFX.SetActive(true);
        iTween.Stop(CheckLine.gameObject);
        iTween.Stop(OriginPic.gameObject);

        yield return new WaitForEndOfFrame();

        iTween.ScaleTo(OriginPic.gameObject, new Vector3(200, 200, 1), 0.5f);
        OriginPic.ColorLooptype = iTween.LoopType.none;
        // Fading to black, not the grey of the full-combo path, is the only colour difference from
        // the success version of this sequence.
        OriginPic.To_Color = new Color(0f, 0f, 0f, 0);
        OriginPic.ColorSet();

        iTween.ScaleTo(CheckLine.gameObject, new Vector3(110, 200, 1), 0.5f);
        CheckLine.ColorLooptype = iTween.LoopType.none;
        CheckLine.ColorTime = 0.5f;
        CheckLine.To_Color = new Color(0f, 0f, 0f, 0);
        CheckLine.ColorSet();

        yield break;
    }
    //Circle Fxs END//

    //Down Fxs //

    IEnumerator FullComboEndFX_Down(int Rank)
    {
        // Same order as the Box full combo, but only BorderB fades and the picture's tweens are
        // not stopped before it is shown.
        Gem.GetComponent<Renderer>().material.mainTexture = FullComboTexture[Rank];

        GemFX1.SetActive(true);
        iTween.Stop(CheckLine.gameObject);

        yield return new WaitForEndOfFrame();

        iTween.ScaleTo(CheckLine.gameObject, new Vector3(320, 200, 0.5f), 0.5f);
        CheckLine.ColorLooptype = iTween.LoopType.none;
        CheckLine.ColorTime = 0.5f;
        CheckLine.To_Color = new Color(0.5f, 0.5f, 0.5f, 0);
        CheckLine.ColorSet();

        BorderB.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);

        yield return new WaitForSeconds(1f);
        GemFX2.SetActive(true);

        OriginPic.gameObject.SetActive(true);
        iTween.ScaleTo(OriginPic.gameObject, new Vector3(200, 200, 1), 0.5f);
        OriginPic.ColorLooptype = iTween.LoopType.none;
        OriginPic.To_Color = new Color(0.5f, 0.5f, 0.5f, 0);
        OriginPic.ColorSet();

        yield return new WaitForSeconds(0.2f);
        Gem.SetActive(true);

        yield break;
    }

    IEnumerator FailEnd_Down()
    {
        FailFX.SetActive(true);
        iTween.Stop(CheckLine.gameObject);

        yield return new WaitForEndOfFrame();

        // The fail version scales and fades over 1 second, twice as long as the full-combo
        // version.
        iTween.ScaleTo(CheckLine.gameObject, new Vector3(320, 200, 1), 1f);
        CheckLine.ColorLooptype = iTween.LoopType.none;
        CheckLine.ColorTime = 1f;
        CheckLine.To_Color = new Color(0f, 0f, 0f, 0);
        CheckLine.ColorSet();

        // The border fades to a darker grey (0.1) than the 0.5 grey used on success.
        BorderB.ColorTo(new Color(0.1f, 0.1f, 0.1f, 0), 0.5f);

        yield break;
    }

    IEnumerator PlayEnd_Down()
    {
        iTween.Stop(CheckLine.gameObject);

        yield return new WaitForEndOfFrame();

        // Scaling the width to 0 collapses the check line sideways instead of shrinking its height
        // as the circle layout does.
        iTween.ScaleTo(CheckLine.gameObject, new Vector3(0, 10, 1), 0.5f);
        CheckLine.ColorLooptype = iTween.LoopType.none;
        CheckLine.ColorTime = 0.5f;
        CheckLine.To_Color = new Color(0.5f, 0.5f, 0.5f, 0);
        CheckLine.ColorSet();

        BorderB.ColorTo(new Color(0.1f, 0.1f, 0.1f, 0), 0.5f);

        yield break;
    }
    //Down Fxs END//

    //Box Fxs //

    IEnumerator FullComboEndFX_Box(int Rank)
    {
        // Unlike the circle layout, the picture is not switched on here; it appears only after the
        // 1-second wait, together with GemFX2.
        Gem.GetComponent<Renderer>().material.mainTexture = FullComboTexture[Rank];

        GemFX1.SetActive(true);
        iTween.Stop(CheckLine.gameObject);
        iTween.Stop(OriginPic.gameObject);

        yield return new WaitForEndOfFrame();

        // The z scale of 0.5 differs from the 1 used on the fail path; both set x to 320 and y to
        // 200.
        iTween.ScaleTo(CheckLine.gameObject, new Vector3(320, 200, 0.5f), 0.5f);
        CheckLine.ColorLooptype = iTween.LoopType.none;
        CheckLine.ColorTime = 0.5f;
        CheckLine.To_Color = new Color(0.5f, 0.5f, 0.5f, 0);
        CheckLine.ColorSet();

        BorderB.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);
        // The side borders are optional per layout, so each is faded only when assigned.
        if(BorderL!=null)
            BorderL.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);
        if (BorderR != null)
            BorderR.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);
        

        // Timeline: line and border fades take 0.5 seconds, GemFX2 and the picture start at 1
        // second, and the gem appears 0.2 seconds later.
        yield return new WaitForSeconds(1f);
        GemFX2.SetActive(true);

        OriginPic.gameObject.SetActive(true);
        iTween.ScaleTo(OriginPic.gameObject, new Vector3(200, 200, 1), 0.5f);
        OriginPic.ColorLooptype = iTween.LoopType.none;
        OriginPic.To_Color = new Color(0.5f, 0.5f, 0.5f, 0);
        OriginPic.ColorSet();

        yield return new WaitForSeconds(0.2f);
        Gem.SetActive(true);

        yield break;
    }

    IEnumerator PlayEnd_Box()
    {
        iTween.Stop(CheckLine.gameObject);

        yield return new WaitForEndOfFrame();
        
        // No scale tween is started here, so the check line keeps its current size and only fades.
        CheckLine.ColorLooptype = iTween.LoopType.none;
        CheckLine.ColorTime = 0.5f;
        CheckLine.To_Color = new Color(0.5f, 0.5f, 0.5f, 0);
        CheckLine.ColorSet();

        BorderB.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);
        if (BorderL != null)
            BorderL.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);
        if (BorderR != null)
            BorderR.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);

        yield break;
    }

    IEnumerator FailEnd_Box()
    {
        FailFX.SetActive(true);
        iTween.Stop(CheckLine.gameObject);

        yield return new WaitForEndOfFrame();

        // The check line tween takes 1 second while the borders fade over 0.5 seconds, so the
        // borders are gone first.
        iTween.ScaleTo(CheckLine.gameObject, new Vector3(320, 200, 1), 1f);
        CheckLine.ColorLooptype = iTween.LoopType.none;
        CheckLine.ColorTime = 1f;
        CheckLine.To_Color = new Color(0f, 0f, 0f, 0);
        CheckLine.ColorSet();

        BorderB.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);
        if (BorderL != null)
            BorderL.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);
        if (BorderR != null)
            BorderR.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0), 0.5f);

        yield break;
    }
    //Box Fxs END//
}
