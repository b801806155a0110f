/*
 * Spins the object's transform at a steady rate every frame, optionally from a random starting
 * angle; in the editor it runs only when live preview is on.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Rotate : MonoBehaviour
{
    public bool livePreview = false;
    public Vector3 rotation = Vector3.forward * 90;
    public bool randomiseInitialRotation = true;

    void Awake()
    {
        if (!livePreview && !Application.isPlaying)
            return;

        if (randomiseInitialRotation)
        {
            // Normalising keeps only the axis, so the random 0–359 degree start does not depend on
            // the configured speed.
            transform.Rotate(rotation.normalized * UnityEngine.Random.Range(0, 360));
        }
    }

    void Update()
    {
        if (!livePreview && !Application.isPlaying)
            return;

        transform.Rotate(rotation * Time.deltaTime);
    }
}
