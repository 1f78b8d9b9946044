/*
 * Builds a row of box copies and scales each one every frame from one band of an audio spectrum.
 * Start finds the AudioBG object, sizes the Box array to MaxCount and starts AddBoxCurve, which
 * places one box per short wait. It sets StartPlay only after every slot is filled, so Update
 * never reads an empty slot.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Instantiate a Box, using Spectrum info to update scale
/// </summary>
public class SceneBox01 : MonoBehaviour
{
    public GameObject mBox;
    private GameObject[] Box;
    /// <summary>
    /// StartPosition and AddVector are multiplied by the template's x scale when boxes are placed,
    /// so spacing grows with box size.
    /// </summary>
    public Vector3 StartPosition = new Vector3(-1000f, 0f, 1200f);
    public Vector3 AddVector = new Vector3(1f, 0f, 0f);
    public float Power = 100.0f;
    private GameObject AudioBG;
    public Vector3 ScaleChangeVector = new Vector3(0f, 1f, 0f);
    
    public int MaxCount = 30;
    /// <summary>
    /// StartPlay stays false until a spawn routine has filled every slot of Box.
    /// </summary>
    private bool StartPlay = false;

    void Start()
    {
        AudioBG = GameObject.FindGameObjectWithTag("AudioBG");
        Box = new GameObject[MaxCount];

        StartCoroutine(AddBoxCurve());

    }

    // Update gameObject scale
    void Update()
    {
        if (StartPlay)
        {
            for (int i = 0; i < MaxCount; i++)
            {
                    // Box i reads spectrum band i, so MaxCount is also the number of bands read.
                    // Worked case: base scale (2,2,2), ScaleChangeVector (0,1,0), band value 0.05
                    // and Power 100 give a y of 2 + 2·1·0.05·100 = 12, so the scale is (2,12,2).
                    Box[i].transform.localScale = mBox.transform.localScale + mBox.transform.localScale.x * ScaleChangeVector * AudioBG.GetComponent<Spectrum>().spectrum64[i] * Power;
            }
        }
    }

    IEnumerator AddBox()
    {
        for (int i = 0; i < MaxCount; i++)
        {
            // Boxes are evenly spaced by AddVector times the template width.
            GameObject vBox = Instantiate(mBox, StartPosition + AddVector * i * mBox.transform.localScale.x, new Quaternion(0, 0, 0, 0));
            // Each box is 0.005 brighter per channel than the one before, so the 30th box gains
            // about 0.145.
            vBox.GetComponent<Renderer>().material.color += new Color(i * 0.005f, i * 0.005f, i * 0.005f);
            vBox.transform.parent = transform;
            Box[i] = vBox;
            yield return new WaitForSeconds(0.01f);
        }


        StartPlay = true;
    }
    IEnumerator AddBoxCurve()
    {
        float t = 0;
        for (int i = 0; i < MaxCount; i++)
        {
            // The x step shrinks as i grows: with MaxCount 30 it is 0.95 for the first box and
            // about 0.27 for the last, so the row bunches up along x while y and z still step
            // evenly with i.
            t += (0.95f - i * 0.7f / MaxCount);
            GameObject vBox = Instantiate(mBox, StartPosition + new Vector3(AddVector.x * t, AddVector.y * i, AddVector.z * i) * mBox.transform.localScale.x, new Quaternion(0, 0, 0, 0));
            vBox.GetComponent<Renderer>().material.color += new Color(i * 0.005f, i * 0.005f, i * 0.005f);
            vBox.transform.parent = transform;
            Box[i] = vBox;
            // Waiting 0.01 s, which is at least one frame, spreads the instantiation over time and
            // makes the row appear box by box.
            yield return new WaitForSeconds(0.01f);
        }


        StartPlay = true;
    }
    /// <summary>
    /// Places all boxes in one frame with twice the brightness step of the coroutine versions.
    /// </summary>
    private void AddBox2()
    {
        for (int i = 0; i < MaxCount; i++)
        {
              GameObject vBox = Instantiate(mBox, StartPosition + AddVector * i * mBox.transform.localScale.x, new Quaternion(0,0,0,0));
            vBox.GetComponent<Renderer>().material.color += new Color(i * 0.01f, i * 0.01f, i * 0.01f);
            vBox.transform.parent = transform;
            Box[i] = vBox;
        }

        
        StartPlay = true;
    }
}
