using UnityEngine;

/// <summary>
/// Cubic Bezier segments joined end to end, with control points stored in local space: points
/// 0-3 make the first segment, 3-6 the second, and so on.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	public Vector3[] points;

	int CurveCount
	{
		get { return (points.Length - 1) / 3; }
	}

	/// <summary>
	/// World point at t (clamped to 0..1) along the whole spline; each segment takes an equal
	/// share of t.
	/// </summary>
	public Vector3 GetPoint(float t)
	{
		int i;
		if (t >= 1f)
		{
			t = 1f;
			i = points.Length - 4;
		}
		else
		{
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}
}
