/*
 * Stores four local-space control points for a cubic Bezier curve. It answers world-space
 * position, velocity and direction queries by evaluating Bezier and transforming the result.
 */
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    public Vector3[] points;

	public Vector3 GetPoint (float t) {
		return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
	}
	
    public Vector3 GetVelocity (float t) {
		// TransformPoint also adds the object's position, so subtracting transform.position leaves
		// the derivative with only rotation and scale applied.
		return transform.TransformPoint(Bezier.GetFirstDerivative(
            points[0], points[1], points[2], points[3], t)) - transform.position;
	}

    public Vector3 GetDirection (float t) {
		return GetVelocity(t).normalized;
	}

	public void Reset () {
		points = new Vector3[] {
			new Vector3(1f, 0f, 0f),
			new Vector3(2f, 0f, 0f),
			new Vector3(3f, 0f, 0f),
			new Vector3(4f, 0f, 0f)
		};
	}
}
