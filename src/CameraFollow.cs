/*
 * Keeps the camera trailing a target, easing each physics step toward one of two offsets chosen by
 * the player's facing direction.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {

    public Transform target;
    public Vector3 offset;
    public Vector3 backwardsOffset;
    public float smoothSpeed = 10f;

    void Start()
    {
        // The first position uses a fixed (7, 3, 0) offset rather than either Inspector offset, so
        // the first physics steps ease from there.
        transform.position = target.position + new Vector3(7, 3, 0);
    }

    void FixedUpdate()
    {
        if (GauntletPlayerController.instance.facingRight)
        {
            Vector3 desiredPosition = target.position + offset;
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so with smoothSpeed 10 and a
            // 0.02 step, t is 0.2 and each step covers a fifth of the remaining gap.
            Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed * Time.deltaTime);
            transform.position = smoothedPosition;
        }
        else
        {
            Vector3 desiredPosition = target.position + backwardsOffset;
            Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed * Time.deltaTime);
            transform.position = smoothedPosition;
        }
    }
}
