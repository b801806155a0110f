using UnityEngine;

/// <summary>
/// Extra debug line shapes, drawn with Debug.DrawLine (scene view only).
/// </summary>
public static class XDebug
{
	const float HeadAngle = 20f;
	const int CircleSegments = 32;

	/// <summary>
	/// A line from pos along dir with a two-stroke head at its end, a quarter of the line long.
	/// </summary>
	public static void DrawArrow(Vector3 pos, Vector3 dir, Color color)
	{
		if (dir == Vector3.zero)
		{
			return;
		}

		Vector3 end = pos + dir;
		Debug.DrawLine(pos, end, color);

		Quaternion look = Quaternion.LookRotation(dir);
		float headLength = dir.magnitude * 0.25f;
		Vector3 right = look * Quaternion.Euler(0f, 180f + HeadAngle, 0f) * Vector3.forward;
		Vector3 left = look * Quaternion.Euler(0f, 180f - HeadAngle, 0f) * Vector3.forward;
		Debug.DrawLine(end, end + right * headLength, color);
		Debug.DrawLine(end, end + left * headLength, color);
	}

	/// <summary>
	/// A horizontal circle around origin, shown for duration seconds.
	/// </summary>
	public static void DebugCircle(Vector3 origin, Color color, float radius, float duration)
	{
		Vector3 previous = origin + new Vector3(radius, 0f, 0f);
		for (int i = 1; i <= CircleSegments; i++)
		{
			float angle = i * Mathf.PI * 2f / CircleSegments;
			Vector3 next = origin + new Vector3(Mathf.Cos(angle) * radius, 0f, Mathf.Sin(angle) * radius);
			Debug.DrawLine(previous, next, color, duration);
			previous = next;
		}
	}
}
