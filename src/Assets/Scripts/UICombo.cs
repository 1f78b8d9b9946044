/*
 * Drives the combo display: a counter, a grade sprite, a crystal sprite and several particle
 * effects, all keyed to the shared GameDate.Combo count. ComboSet is the per-hit entry point: it
 * shows the animator on the first combo, clears the display when the count drops to zero, and
 * otherwise refreshes the grade and crystal. The crystal upgrades only at exact counts, through a
 * timed coroutine. Effects are hidden by moving them to y 1000 rather than being deactivated.
 */
using UnityEngine;
using System.Collections;

public class UICombo : MonoBehaviour {
    
    public SpriteRenderer UI_Crystal;
    public SpriteRenderer UI_Grade;
    public UINumber ComboNumber;
    public Animator ComboAnimator;
    public ParticleSystem FX_Combo;
    public Sprite[] GradeSprite;
    public Sprite[] CrystalSprite;
    public ParticleSystem FX_Active;
    public ParticleSystem FX_Particle_Break;
    

    public Vector3[] UIPos;
    void Awake()
    {
        UIInitial();

    }

    void UIInitial()
    {
        if (UIPos != null && UIPos.Length >= 3)
        {
            // The position depends on the width/height ratio: 1280x800 gives 1.6 and uses
            // UIPos[0], 1024x768 gives 1.33 and uses UIPos[2], and 1920x1080 gives 1.78, which is
            // above 1.7, so the scene position is kept.
            float scale = (float)Screen.width / Screen.height;


            if (scale <= 1.7f)
            {
                if (scale > 1.55f)                
                {
                    transform.localPosition = UIPos[0];
                }
                else if (scale > 1.4f)
                {
                    transform.localPosition = UIPos[1];
                }
                else
                {
                    transform.localPosition = UIPos[2];
                }
            }

        }
    }


    public void ComboClear()
    {            
        // Stopping by name first ends any run still in progress, so two quick clears cannot
        // overlap.
        StopCoroutine("_ComboClear");
        StartCoroutine("_ComboClear");
    }
    IEnumerator _ComboClear()
    {
        ComboAnimator.gameObject.SetActive(false);
        UI_Crystal.sprite = CrystalSprite[0];
        FX_Particle_Break.transform.localPosition = new Vector3(0, 0, 0);
        FX_Particle_Break.Play();
        // The break effect stays in view only until the end of this frame and is then moved out of
        // sight.
        yield return new WaitForEndOfFrame();
        FX_Particle_Break.transform.localPosition = new Vector3(0, 1000, 0);

    }

    /// <summary>
    /// The effect plays where it currently sits, whereas PlayActiveFx moves it to the origin first.
    /// </summary>
    public void ComboEnd()
    {
        if (GameDate.Combo >= 1)
        {

            FX_Active.Play();
            ComboAnimator.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Both branches hide the animator, but the crystal goes back to CrystalSprite[0] only when the
    /// combo is zero.
    /// </summary>
    public void ComboColse()
    {
        if (GameDate.Combo >= 1)
        {
            ComboAnimator.gameObject.SetActive(false);
        }
        else
        {
            ComboAnimator.gameObject.SetActive(false);

            UI_Crystal.sprite = CrystalSprite[0];
        }
    }
   

    public void ComboSet(int HitGrade)
    {
        ComboNumber.SetNumber(GameDate.Combo);


        if (GameDate.Combo >= 1 && !ComboAnimator.gameObject.activeSelf)
        {
            ComboAnimator.gameObject.SetActive(true);
            // The clamp keeps the index in range, so HitGrade 7 with four sprites uses sprite 3.
            UI_Grade.sprite = GradeSprite[Mathf.Clamp(HitGrade,0,GradeSprite.Length-1)];
            ComboAnimator.Play(0,-1);
            FX_Combo.Play();
        }
       else if (GameDate.Combo == 0 && ComboAnimator.gameObject.activeSelf)
        {
            ComboClear();
        }
        else if (GameDate.Combo >= 1)
        {
            // Only hits after the first run this branch, so the first hit never checks for a
            // crystal upgrade.
            CrystalSet();
            UI_Grade.sprite = GradeSprite[Mathf.Clamp(HitGrade, 0, GradeSprite.Length - 1)];
            ComboAnimator.Play(0, -1);
            FX_Combo.Play();
        }



    }

    void CrystalSet()
    {
        // Only exact matches upgrade the crystal, so a count that jumps past 100 without landing
        // on it skips that stage.
        switch (GameDate.Combo)
        {
            case 100:
                StartCoroutine(PlayActiveFx(1));
                break;
            case 200:
                StartCoroutine(PlayActiveFx(2));

                break;
            case 500:
                StartCoroutine(PlayActiveFx(3));
                break;
            case 800:
                StartCoroutine(PlayActiveFx(4));
                break;
            case 1000:
                StartCoroutine(PlayActiveFx(5));
                break;

        }
    }

    IEnumerator PlayActiveFx(int CrystalId)
    {
        FX_Active.transform.localPosition = new Vector3(0, 0, 0);        
        FX_Active.Play();
        yield return new WaitForSeconds(0.3f);
        FX_Active.transform.localPosition = new Vector3(0, 1000, 0);
        UI_Crystal.sprite = CrystalSprite[CrystalId];
        // The scale passed is 1 + 0.15 × CrystalId, which is 1.3 for id 2, together with unit
        // scale over 0.3 seconds.
        UI_Crystal.GetComponent<Tool_iTweenSet>().ScaleSet(Tool_iTweenSet.Style.To, new Vector3(1, 1, 1)*(1+CrystalId*0.15f), new Vector3(1,1,1), 0.3f, iTween.LoopType.none, iTween.EaseType.easeOutElastic);
        
    }

}
