/*
 * Plays an intro camera move: the camera snaps to a start pose, then tweens to one of four end
 * poses chosen by the screen's aspect ratio. Start schedules the move after Delay when StartIn is
 * set; otherwise CameraMove has to be called from elsewhere.
 */
using UnityEngine;

public class CameraIn : MonoBehaviour
{
    public float Delay;
    public GameObject MainCamera;
    public Transform[] CameraPath;
    public bool StartIn = true;
    public float MoveTime = 1.2f;
    // Use this for initialization
    void Start()
    {
        if (StartIn == true)
        {
            // The method is invoked by its name as a string, so renaming CameraMove breaks this
            // call without a compile error.
            Invoke("CameraMove", Delay);
        }
    }

    /// <summary>
    /// CameraPath needs at least five entries: index 0 is the start pose and indexes 1 to 4 are the
    /// targets for each aspect band.
    /// </summary>
    public void CameraMove()
    {

        MainCamera.transform.position = CameraPath[0].transform.position;
        MainCamera.transform.rotation = CameraPath[0].transform.rotation;

        // The casts force float division; integer division would turn 1920/1080 into 1.
        float S = (float)Screen.width / (float)Screen.height;



        // Worked cases: 16:9 is about 1.78 and goes to index 1, 16:10 is 1.6 and goes to index 2,
        // 3:2 is 1.5 and goes to index 3, and 4:3 is about 1.33 and falls through to index 4.
        if (S > 1.7f)
        {
            iTween.MoveTo(MainCamera, iTween.Hash("position", CameraPath[1].transform, "time", MoveTime, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(MainCamera, iTween.Hash("rotation", CameraPath[1].transform, "time", MoveTime, "easetype", iTween.EaseType.easeInSine));
        }
        else if (S > 1.55f)
        {
            iTween.MoveTo(MainCamera, iTween.Hash("position", CameraPath[2].transform, "time", MoveTime, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(MainCamera, iTween.Hash("rotation", CameraPath[2].transform, "time", MoveTime, "easetype", iTween.EaseType.easeInSine));
        }
        else if (S > 1.4f)
        {
            iTween.MoveTo(MainCamera, iTween.Hash("position", CameraPath[3].transform, "time", MoveTime, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(MainCamera, iTween.Hash("rotation", CameraPath[3].transform, "time", MoveTime, "easetype", iTween.EaseType.easeInSine));
        }
        else
        {
            iTween.MoveTo(MainCamera, iTween.Hash("position", CameraPath[4].transform, "time", MoveTime, "easetype", iTween.EaseType.easeInSine));
            iTween.RotateTo(MainCamera, iTween.Hash("rotation", CameraPath[4].transform, "time", MoveTime, "easetype", iTween.EaseType.easeInSine));
        }
    }
}
