/*
 * Scrolls the object every frame by LoopSpeed units per second, in local or world space, and snaps
 * it back to StartPos once it passes EndPos, giving an endless loop.
 */
using UnityEngine;

public class TextureLoop : MonoBehaviour
{
    /// <summary>
    /// True moves localPosition relative to the parent; false moves world position.
    /// </summary>
    public bool isLocal = true;

    public Vector3 LoopSpeed;

    public Vector3 StartPos;
    public Vector3 EndPos;

    private void Start()
    {

    }

    private void Update()
    {
        if(isLocal)
        {
            LocalMove();
        }
        else
        {
            WordMove();
        }
    }

    void LocalMove()
    {
        transform.localPosition += LoopSpeed * Time.deltaTime;

        // Only x and y are compared with EndPos; z still moves with LoopSpeed.z but never triggers
        // a reset, and a zero speed component skips that axis. E.g. LoopSpeed.x = -2, EndPos.x =
        // -10: the reset happens on the first frame x drops below -10.
        if (LoopSpeed.x < 0)
        {
            if (transform.localPosition.x < EndPos.x)
            {
                transform.localPosition = StartPos;
            }
        }

        if (LoopSpeed.x > 0)
        {
            if (transform.localPosition.x > EndPos.x)
            {
                transform.localPosition = StartPos;
            }
        }

        if (LoopSpeed.y < 0)
        {
            if (transform.localPosition.y < EndPos.y)
            {
                transform.localPosition = StartPos;
            }
        }

        if (LoopSpeed.y > 0)
        {
            if (transform.localPosition.y > EndPos.y)
            {
                transform.localPosition = StartPos;
            }
        }
    }

    void WordMove()
    {
        // Same reset rules as LocalMove, applied to the world position, so StartPos and EndPos are
        // world coordinates here.
        transform.position += LoopSpeed * Time.deltaTime;

        if (LoopSpeed.x < 0)
        {
            if (transform.position.x < EndPos.x)
            {
                transform.position = StartPos;
            }
        }

        if (LoopSpeed.x > 0)
        {
            if (transform.position.x > EndPos.x)
            {
                transform.position = StartPos;
            }
        }

        if (LoopSpeed.y < 0)
        {
            if (transform.position.y < EndPos.y)
            {
                transform.position = StartPos;
            }
        }

        if (LoopSpeed.y > 0)
        {
            if (transform.position.y > EndPos.y)
            {
                transform.position = StartPos;
            }
        }
    }
}
