/*
 * Rotates the object each frame by RotationPerSecond times frame time, so speed ignores frame
 * rate.
 */
using UnityEngine;

public class Spinner : MonoBehaviour {
	public Vector3 RotationPerSecond;

	void Update () {
		transform.Rotate (RotationPerSecond * Time.deltaTime);
	}
}
