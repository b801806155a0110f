/// <summary>
/// Lists the modes a Bezier control point can take: Free, Aligned or Mirrored.
/// </summary>
public enum BezierControlPointMode : int
{
	Free,
	Aligned,
	Mirrored
}
