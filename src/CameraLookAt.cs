/*
 * Each frame, after Update, turns this object to face cam; a null cam skips.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour
{
    public Camera cam;

    void LateUpdate()
    {
        if (cam != null)
        {
            transform.LookAt(cam.transform);
        }
    }
}
