/*
 * Shakes this transform's world position and/or rotation around the pose captured when the shake
 * starts. The intensity drops by shakeDecay every frame, so the rate depends on frame rate. When
 * it reaches zero or below, the pose is restored.
 */
using UnityEngine;
using System;

public class ShakeEffect : MonoBehaviour
{
    [Flags]
    public enum ShakeFlag
    {
        /// <summary>
        /// Values are distinct bits, and Update tests only Position and Rotation.
        /// </summary>
        Nothing = 1, Position = 2, Rotation = 4
    }

    public float shakeDecay = 0.3f;
    public float shakeIntensity = 1.0f;
    [Readonly]
    public bool isShaking;

    [EnumFlag]
    public ShakeFlag mode = ShakeFlag.Position | ShakeFlag.Rotation;

    private float _intensity;
    private Vector3 originalPosition;
    private Quaternion originalRotation;

    void Update()
    {
        if (!isShaking) return;

        if (_intensity > 0)
        {
            if ((mode & ShakeFlag.Position) == ShakeFlag.Position)
                transform.position = originalPosition + UnityEngine.Random.insideUnitSphere * _intensity;

            if ((mode & ShakeFlag.Rotation) == ShakeFlag.Rotation) {
                 // Each quaternion component gets its own random offset of up to ±20% of the
                 // current intensity.
                 transform.rotation = new Quaternion(
                    originalRotation.x + UnityEngine.Random.Range(-_intensity, _intensity) * 0.2f,
                    originalRotation.y + UnityEngine.Random.Range(-_intensity, _intensity) * 0.2f,
                    originalRotation.z + UnityEngine.Random.Range(-_intensity, _intensity) * 0.2f,
                    originalRotation.w + UnityEngine.Random.Range(-_intensity, _intensity) * 0.2f);
            }

            // Example: intensity 1 and decay 0.3 shake for four frames (1, 0.7, 0.4, 0.1) and
            // restore on the fifth.
            _intensity -= shakeDecay;
        }
        else
        {
            isShaking = false;
            transform.position = originalPosition;
            transform.rotation = originalRotation;
        }
    }

    [Button("Shake", 255, 255, 0)]
    public void Shake() => Shake(shakeIntensity, shakeDecay);
    
    public void Shake(float intensity, float decay = -1)
    {
        // This overwrites the serialized shakeIntensity too, so the button Shake replays the last
        // intensity. A decay of zero or below, such as the default -1, keeps the current
        // shakeDecay.
        _intensity = shakeIntensity = intensity;
        if (decay > 0) shakeDecay = decay;

        // The rest pose is captured only when idle, so calls during a shake restart the intensity
        // but still return to the first pose.
        if (!isShaking)
        {
            isShaking = true;
            originalPosition = transform.position;
            originalRotation = transform.rotation;
        }
    }
}
