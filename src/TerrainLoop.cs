/*
 * Moves an object along one axis by a fixed step every frame and jumps it back to StartPos once it
 * passes EndPos on that axis, giving a looping scroll.
 */
using UnityEngine;

public class TerrainLoop : MonoBehaviour
{
    /// <summary>
    /// The plain axes move in the negative direction and the Anti_ axes in the positive direction.
    /// </summary>
    public enum LoopAxial { X, Y, Z,Anti_X, Anti_Y, Anti_Z }
    public Vector3 StartPos;
    public Vector3 EndPos;
    /// <summary>
    /// This is a distance per frame, not per second, so the actual speed follows the frame rate.
    /// </summary>
    public float LoopSpeed;
    public LoopAxial MyLoopAxial = LoopAxial.Z;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {


        switch (MyLoopAxial)
        {
            case LoopAxial.Z:
                // Translate moves along the object's local axis, while the check below reads the
                // world position, so the object's rotation decides whether the end point is
                // reached.
                transform.Translate(new Vector3(0, 0, -LoopSpeed));
                // Worked case: StartPos.z 100, EndPos.z -100 and LoopSpeed 0.5 reach the reset
                // after 400 frames.
                if (transform.position.z < EndPos.z)
                {
                    // The whole position is reset, so StartPos also sets the other two
                    // coordinates.
                    transform.position = StartPos;

                }
                break;
            case LoopAxial.Y:
                transform.Translate(new Vector3(0, -LoopSpeed, 0));
                if (transform.position.y < EndPos.y)
                {
                    transform.position = StartPos;

                }
                break;
            case LoopAxial.X:
                transform.Translate(new Vector3(-LoopSpeed, 0, 0));
                if (transform.position.x < EndPos.x)
                {
                    transform.position = StartPos;

                }
                break;
            case LoopAxial.Anti_Z:
                transform.Translate(new Vector3(0, 0, LoopSpeed));
                if (transform.position.z > EndPos.z)
                {
                    transform.position = StartPos;

                }
                break;
            case LoopAxial.Anti_Y:
                transform.Translate(new Vector3(0, LoopSpeed, 0));
                if (transform.position.y > EndPos.y)
                {
                    transform.position = StartPos;

                }
                break;
            case LoopAxial.Anti_X:
                transform.Translate(new Vector3(LoopSpeed, 0, 0));
                if (transform.position.x > EndPos.x)
                {
                    transform.position = StartPos;

                }
                break;

        }

    }
}
