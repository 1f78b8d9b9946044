/*
 * Picks one of two background sets once at Start from GameDate.ShowBGAnimation: with the flag on,
 * it hides the simplified objects; with it off, it hides the animated objects and shows the
 * simplified ones. A later change to the flag has no effect until Start runs again. A null or
 * empty array is skipped.
 */
using UnityEngine;

public class Sce_BGAnimationControl : MonoBehaviour
{
    public GameObject[] BGAnimationObjs;
    public GameObject[] SimplifyObjs;
    // Use this for initialization
    void Start () {

        // In this branch the animated objects are left in whatever active state the scene gave
        // them.
        if (GameDate.ShowBGAnimation)
        {
            if (SimplifyObjs != null && SimplifyObjs.Length > 0)
            {
                foreach (GameObject One in SimplifyObjs)
                {
                    One.SetActive(false);
                }
            }
        }
        else
        {
            if (BGAnimationObjs != null && BGAnimationObjs.Length > 0)
            {
                foreach (GameObject One in BGAnimationObjs)
                {
                    One.SetActive(false);
                }
            }

            if (SimplifyObjs != null && SimplifyObjs.Length > 0)
            {
                foreach (GameObject One in SimplifyObjs)
                {
                    One.SetActive(true);
                }
            }
        }
    }
}
