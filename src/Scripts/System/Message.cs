/*
 * Keeps one message overlay alive across scenes. Instance finds an existing Message or
 * instantiates the prefab from Resources, and Awake keeps the first copy and destroys the others.
 * Show calls set the text and activate the frame; the timed variants hide it later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示訊息 (跨場景)
/// </summary>
public class Message : MonoBehaviour
{
    static Message instance;
    //訊息框
    public GameObject MessageFrame;
    //訊息
    public Text MessageText;
    //自動關閉前的顯示時間
    public float AutoOffTime = 1.5f;

    public static Message Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Message>();
                if (instance == null)
                {
                    GameObject obj = (GameObject)Resources.Load("prefab/Com/Message");
                    instance = Instantiate(obj).GetComponent<Message>();
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            // Keeps the first copy alive through scene loads.
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (!instance.Equals(this))
        {
            Destroy(gameObject);
        }
    }

    public void ShowMessage(string message)
    {
        // Cancels any pending auto-off timer started on this object, so a new message isn't hidden
        // by an older timer.
        StopAllCoroutines();
        MessageText.text = message;
        MessageFrame.SetActive(true);
    }

    public void ShowMessage(string message, bool autoOff)
    {
        ShowMessage(message);
        if (autoOff)
            StartCoroutine(OffMessage(AutoOffTime));
    }

    /// <summary>
    /// Nothing happens until a caller runs this through StartCoroutine.
    /// </summary>
    public IEnumerator ShowMessage(string message, float showTime)
    {
        ShowMessage(message);
        yield return new WaitForSeconds(showTime);
        OffMessage();
    }

    public void OffMessage()
    {
        MessageFrame.SetActive(false);
    }

    public IEnumerator OffMessage(float time)
    {
        yield return new WaitForSeconds(time);
        OffMessage();
    }
}
