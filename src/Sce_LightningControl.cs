/*
 * Plays random lightning for a background scene. OnEnable hides every effect and schedules
 * ShowLightningLoop, which calls ShowLightning and then reschedules itself through Invoke with
 * either a long or a short gap. ShowLightning plays a sound sized by the strike count, restarts
 * the SkyColorLight flash coroutine, and turns on that many distinct effects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Sce_LightningControl : MonoBehaviour
{

    public bool UseOnEnable;
    public AudioSource BossAreaAudio;
    public GameObject[] LightningFX;
    public AudioClip[] SE_Lightning;
    public Tool_iTweenSet Sky;
    // Use this for initialization
    void OnEnable()
    {


        // Nothing is scheduled unless both UseOnEnable and the background-animation setting are
        // on, and the first strike comes 6 to 10 seconds after enabling.
        if (UseOnEnable && GameDate.ShowBGAnimation)
        {
            Invoke("ShowLightningLoop", Random.Range(6f, 10f));

            foreach (GameObject FX in LightningFX)
            {
                FX.SetActive(false);
            }
        }
    }

    public void ShowLightningLoop()
    {
        // The integer Random.Range excludes its upper bound, so with 8 effects this gives a count
        // from 2 to 5.
        ShowLightning(Random.Range(2, LightningFX.Length - 2));
        // Random.Range(0, 100) returns 0 to 99, so 69 of the 100 values pick the 2 to 5 second gap
        // and the rest pick a quick 0.2 to 0.5 second follow-up strike.
        if (Random.Range(0, 100) > 30)
        {
            Invoke("ShowLightningLoop", Random.Range(2f, 5f));
        }
        else
        {
            Invoke("ShowLightningLoop", Random.Range(0.2f, 0.5f));
        }
    }

    public void ShowLightning(int Count)
    {

        // The clamp keeps at least one strike and never more than there are effects, which the
        // draw loop below relies on.
        Count = Mathf.Clamp(Count, 1, LightningFX.Length);

        if (Count >= 6)
        {
            BossAreaAudio.PlayOneShot(SE_Lightning[SE_Lightning.Length - 1]);
            // Stopping the running flash first keeps two SkyColorLight sequences from driving the
            // sky at once.
            StopAllCoroutines();
            // More strikes pass a lower alpha, 0 here against 0.15 and 0.3 below, as the target of
            // the flash's middle step.
            StartCoroutine(SkyColorLight(0f));
        }
        else if (Count >= 4)
        {
            BossAreaAudio.PlayOneShot(SE_Lightning[SE_Lightning.Length - 2]);
            StopAllCoroutines();
            StartCoroutine(SkyColorLight(0.15f));
        }
        else
        {
            // Light strikes choose among the first four clips, and heavier strikes use the last
            // two, so SE_Lightning needs at least four entries.
            BossAreaAudio.PlayOneShot(SE_Lightning[Random.Range(0, 4)]);
            StopAllCoroutines();
            StartCoroutine(SkyColorLight(0.3f));
        }


        // Indexes are drawn from this list and removed after use, so each strike lights a
        // different effect.
        List<int> Numbers = new List<int>();
        for (int i = 0; i < LightningFX.Length; i++)
        {
            Numbers.Add(i);
        }

        for (int i = 0; i < Count; i++)
        {
            int N = Random.Range(0, Numbers.Count);
            LightningFX[Numbers[N]].SetActive(true);
            LightningFX[Numbers[N]].GetComponent<Tool_iTweenSet>().ColorTime = Random.Range(0.15f, 0.3f);
            LightningFX[Numbers[N]].GetComponent<Tool_iTweenSet>().ColorSet();
            Numbers.RemoveAt(N);
        }
    }

    /// <summary>
    /// Flashes the sky over about half a second: 0.05 s to grey, 0.2 s to white with alpha Skya,
    /// then 0.2 s back to grey. ColorSet on the Sky component runs at the end.
    /// </summary>
    IEnumerator SkyColorLight(float Skya)
    {
        iTween.Stop(Sky.gameObject);
        Sky.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0.45f), 0.05f);
        yield return new WaitForSeconds(0.05f);
        Sky.ColorTo(new Color(1, 1, 1, Skya), 0.2f);
        // This wait is 0.05 s longer than the tween before it, so the white state holds briefly.
        yield return new WaitForSeconds(0.25f);
        Sky.ColorTo(new Color(0.5f, 0.5f, 0.5f, 0.45f), 0.2f);
        yield return new WaitForSeconds(0.2f);

        Sky.ColorSet();
    }
}
