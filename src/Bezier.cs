using UnityEngine;

/// <summary>
/// Cubic Bezier maths on four control points. Results are in the space of the points.
/// </summary>
public static class Bezier
{
	/// <summary>
	/// Point at t (clamped to 0..1): p0 at 0, p3 at 1.
	/// </summary>
	public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		t = Mathf.Clamp01(t);
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}

	/// <summary>
	/// Derivative at t (clamped to 0..1): the curve's velocity.
	/// </summary>
	public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		t = Mathf.Clamp01(t);
		float u = 1f - t;
		return 3f * u * u * (p1 - p0) + 6f * u * t * (p2 - p1) + 3f * t * t * (p3 - p2);
	}
}
