/*
 * After other updates each frame, turns this object to face the camera transform, and does nothing
 * while none is set.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public Transform cameraTransform;

    void LateUpdate()
    {
        if (cameraTransform != null)
        {
            transform.LookAt(cameraTransform);
        }
    }
}
