/*
 * Manages a preview rig. It creates a camera from the CameraController's preview prefab under
 * cameraPivot, and the camera is active only while this component is enabled. It also holds a
 * spawn point where a car can be parked motionless. Each frame the camera copies the prefab's
 * world position and rotation as its local pose under the pivot.
 */
using UnityEngine;

public class PreviewCamera : MonoBehaviour
{
    public Camera camera;
    public Transform spawn;
    public Transform cameraPivot;

    void Awake()
    {
        GameObject go = Instantiate(GameEventSingleton<CameraController>.instance.previewCameraPrefab, cameraPivot);
        camera = go.GetComponent<Camera>();
        camera.gameObject.SetActive(false);
    }

    /// <summary>
    /// Zeroes acceleration and both velocities and puts the rigidbody to sleep, so the car stays at
    /// the spawn point.
    /// </summary>
    public void PlaceCarOnMe(PlayerObj car)
    {
        car.transform.position = spawn.position;
        car.transform.rotation = Quaternion.identity;
        car.vehicleController.baseAcceleration = 0;
        car.vehicleController.rigidbody.velocity = Vector3.zero;
        car.vehicleController.rigidbody.angularVelocity = Vector3.zero;
        car.vehicleController.rigidbody.Sleep();
    }

    void OnEnable()
    {
        camera.gameObject.SetActive(true);
    }
    void OnDisable()
    {
        camera.gameObject.SetActive(false);
    }

    public void Update()
    {
        camera.transform.localPosition = GameEventSingleton<CameraController>.instance.previewCameraPrefab.transform.position;
        camera.transform.localRotation = GameEventSingleton<CameraController>.instance.previewCameraPrefab.transform.rotation;
    }

}
