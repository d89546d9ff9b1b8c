/*
 * Each frame, moves the camera a fixed fraction of the way toward the target plus offset, then
 * turns it to face the target.
 */
using UnityEngine;

public class SmoothFollow2DCamera : MonoBehaviour
{
    [Header("Camera settings")]
    [Tooltip("Reference to the target GameObject")]
    public Transform target;

    [Tooltip("Current relative offset to the target")]
    public Vector3 offset;

    [Tooltip("Multiplier for the movement speed")]
    [Range(0, 5)]
    public float smoothSpeed = 0.125f;

    private void Start()
    {
    }

    void LateUpdate()
    {
        Vector3 desiredPosition = target.position + offset;
        // At 0.125, a gap of 8 units shrinks to 7 in one frame; Lerp clamps speeds above 1, so
        // those snap straight to the target.
        Vector3 smoothedPosition = Vector3.Lerp(transform.position, desiredPosition, smoothSpeed);
        transform.position = smoothedPosition;

        transform.LookAt(target);
    }
}
