/*
 * On start, shifts the object's local position once by the OffsetPos entry chosen by
 * GameDate.ScreenRatioType: index 0 for W16H9, 1 for W16H10, 2 for W3H2, 3 for W4H3 and 4 for
 * W16H8.
 */
using UnityEngine;

public class Tool_ScreenRate_OffsetPos : MonoBehaviour {

    /// <summary>
    /// Offsets added to localPosition; entry order matters because the switch below fixes which
    /// index each ratio type reads.
    /// </summary>
    public Vector3[] OffsetPos;

    private void Start()
    {
        // Nothing is applied unless at least four offsets exist, so W16H8 also needs a fifth
        // entry; any ratio type not listed leaves the position unchanged.
        if (OffsetPos != null && OffsetPos.Length >=4)
        {
            switch (GameDate.ScreenRatioType)
            {
                case (global::GameDate.screenRatioType.W16H8):
                    if (OffsetPos.Length >=5)
                    {
                        transform.localPosition += OffsetPos[4];
                    }
                    break;
                case (global::GameDate.screenRatioType.W16H9):
                    if (OffsetPos.Length >= 1)
                    {
                        transform.localPosition += OffsetPos[0];
                    }
                    break;
                case (global::GameDate.screenRatioType.W16H10):
                    if (OffsetPos.Length >= 2)
                    {
                        transform.localPosition += OffsetPos[1];
                    }
                    break;
                case (global::GameDate.screenRatioType.W3H2):
                    if (OffsetPos.Length >= 3)
                    {
                        transform.localPosition += OffsetPos[2];
                    }
                    break;
                case (global::GameDate.screenRatioType.W4H3):
                    if (OffsetPos.Length >= 4)
                    {
                        transform.localPosition += OffsetPos[3];
                    }
                    break;
            }
        }
    }
}
