/*
 * Nine anchor positions for touch controls, forming a three-by-three grid starting at TopLeft.
 */
namespace InControl
{
	public enum TouchControlAnchor
	{
		TopLeft,
		CenterLeft,
		BottomLeft,
		TopCenter,
		Center,
		BottomCenter,
		TopRight,
		CenterRight,
		BottomRight
	}
}
