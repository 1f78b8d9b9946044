/*
 * At start, keeps the object active only when AllShow is set or the running platform appears in
 * ShowPlatform, and deactivates it otherwise.
 */
using UnityEngine;

public class Tool_PlatformShow : MonoBehaviour {

    public bool AllShow;
    public RuntimePlatform[] ShowPlatform;

	void Start () {
        //判断是否为设置平台 关闭其他
        bool myPlatform = false;

        if (AllShow)
        {
            myPlatform = true;
        }
        else
        {
            // ShowPlatform must be assigned when AllShow is false; an empty array hides the
            // object.
            for (int i = 0; i < ShowPlatform.Length; i++)
            {
                if (Application.platform == ShowPlatform[i])
                {
                    myPlatform = true;
                    break;
                }
            }
        }

        if (myPlatform)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
