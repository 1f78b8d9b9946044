/*
 * A timing test scene for particle effects, comparing four ways to show an effect ten times in a
 * row at x = 0, 10, …, 90: replaying one ParticleSystem, toggling one GameObject, and activating
 * pooled instances from two prefabs. Start builds the pools, so the pooled tests need it to have
 * run first. Each public _SEtest method counts a run in a CalN field and starts a coroutine. Each
 * timed step adds only the cost of the move-and-activate calls to a TesttimeN total. When a
 * coroutine finishes, RCal rewrites all four debug texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainFXTest : MonoBehaviour
{
    public Text DebugText0;
    public Text DebugText1;
    public Text DebugText2;
    public Text DebugText3;

    public ParticleSystem FX;

    public GameObject FX2;

    public GameObject FXPrefab;
    public GameObject FXPrefab2;

    /// <summary>
    /// Scratch value shared by all four coroutines; each reads and writes it with no yield in
    /// between, so a run cannot see another run's partial value.
    /// </summary>
    float Dtime;
    float Testtime0;
    float Testtime1;
    float Testtime2;
    float Testtime3;

    float Cal0;
    float Cal1;
    float Cal2;
    float Cal3;
    Vector3 TPos = new Vector3(0, 0, 0);
    Vector3 Pos;

    GameObject[] FXs = new GameObject[10];
    GameObject[] FXs2 = new GameObject[10];

    /// <summary>
    /// Makes 10 inactive instances of each prefab so the pooled tests only toggle activity and
    /// never call Instantiate while timed.
    /// </summary>
    void FxPoolSet()
    {
        for (int i = 0; i < FXs.Length; i++)
        {
            GameObject _obj = Instantiate(FXPrefab);
            FXs[i] = _obj;
            _obj.SetActive(false);
        }

        for (int i = 0; i < FXs2.Length; i++)
        {
            GameObject _obj = Instantiate(FXPrefab2);
            FXs2[i] = _obj;
            _obj.SetActive(false);
        }
    }


    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine; FX2 is switched off and back on one second
    /// after FX starts playing.
    /// </summary>
    IEnumerator Start()
    {
        FxPoolSet();

        FX.Play();
        yield return new WaitForSeconds(1.0f);
        FX2.SetActive(false);
        FX2.SetActive(true);

    }

    /// <summary>
    /// Click handler; several clicks can start several overlapping coroutines, and all of them add
    /// into the same Testtime0.
    /// </summary>
    public void _SEtest0()
    {
        Cal0++;
        StartCoroutine(FXTest0());
    }

    IEnumerator FXTest0()
    {
        for (int i = 0; i < 10; i++)
        {
            Dtime = Time.realtimeSinceStartup;
            FX.transform.position = new Vector3(10 * i, 0, 0);
            FX.Play();

            Dtime = Time.realtimeSinceStartup - Dtime;
            Testtime0 += Dtime;
            yield return new WaitForSeconds(0.1f);
        }

        RCal();
    }

    /// <summary>
    /// Deactivates the whole pool first, so every instance goes from inactive to active inside the
    /// timed section.
    /// </summary>
    public void _SEtest1()
    {
        for (int i = 0; i < 10; i++)
        {
            FXs[i].SetActive(false);
        }

        Cal1++;
        StartCoroutine(FXTest1());
    }

    IEnumerator FXTest1()
    {
        for (int i = 0; i < 10; i++)
        {
            Dtime = Time.realtimeSinceStartup;
            FXs[i].transform.position = new Vector3(10 * i, 0, 0);
            FXs[i].SetActive(true);

            Dtime = Time.realtimeSinceStartup - Dtime;
            Testtime1 += Dtime;
            yield return new WaitForSeconds(0.1f);
        }
        RCal();
    }

    public void _SEtest2()
    {
        Cal2++;
        StartCoroutine(FXTest2());
    }

    /// <summary>
    /// Moves and reactivates the single FX2 object each step, with 0.3 s visible between activation
    /// and deactivation.
    /// </summary>
    IEnumerator FXTest2()
    {
        for (int i = 0; i < 10; i++)
        {
            Dtime = Time.realtimeSinceStartup;
            FX2.transform.position = new Vector3(10 * i, 0, 0);
            FX2.SetActive(true);

            Dtime = Time.realtimeSinceStartup - Dtime;
            Testtime2 += Dtime;
            yield return new WaitForSeconds(0.3f);
            FX2.SetActive(false);
        }
        RCal();
    }

    public void _SEtest3()
    {
        for (int i = 0; i < 10; i++)
        {
            FXs2[i].SetActive(false);
        }

        Cal3++;
        StartCoroutine(FXTest3());
    }

    IEnumerator FXTest3()
    {
        for (int i = 0; i < 10; i++)
        {
            Dtime = Time.realtimeSinceStartup;
            FXs2[i].transform.position = new Vector3(10 * i, 0, 0);
            FXs2[i].SetActive(true);

            Dtime = Time.realtimeSinceStartup - Dtime;
            Testtime3 += Dtime;
            yield return new WaitForSeconds(0.1f);
        }
        RCal();
    }



    /// <summary>
    /// Shows each run count and its total time scaled by 6000, padded to two integer digits; e.g.
    /// Testtime0 = 0.0005 s gives "1_03.0000%" after one run.
    /// </summary>
    void RCal()
    {
        DebugText0.text = Cal0.ToString() + "_" + (Testtime0 * 6000).ToString("00.0000") + "%";
        DebugText1.text = Cal1.ToString() + "_" + (Testtime1 * 6000).ToString("00.0000") + "%";
        DebugText2.text = Cal2.ToString() + "_" + (Testtime2 * 6000).ToString("00.0000") + "%";
        DebugText3.text = Cal3.ToString() + "_" + (Testtime3 * 6000).ToString("00.0000") + "%";
    }

    public void EXIT()
    {
        SceneManager.LoadScene("Rate_MoveTest");
    }

}
