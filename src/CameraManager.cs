/*
 * Holds scene references to the main camera and two fixed cameras.
 */
using UnityEngine.Serialization;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public GameCamera mainCamera;
    public Camera     fixedCamera;
    public Camera     FixedAngledCamera;
}
