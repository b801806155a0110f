/*
 * Pulses the object's scale uniformly on a sine wave around its starting x scale.
 */
using UnityEngine;

public class ScaleWithCurve : MonoBehaviour
{
    public float amplitude;
    public float phase;

    public float constant;

	private void Start ()
	{
	    constant = transform.localScale.x;
	}

	public void LateUpdate ()
	{
	    // With constant 1 and amplitude 0.5, size swings between 0.5 and 1.5; phase sets speed.
	    float f = constant + amplitude * Mathf.Sin(phase * Time.time);
		transform.localScale = Vector3.one * f;
	}
}
