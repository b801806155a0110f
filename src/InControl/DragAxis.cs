/*
 * Axes along which dragging applies: both, horizontal only, or vertical only.
 */
namespace InControl
{
	public enum DragAxis
	{
		Both,
		Horizontal,
		Vertical
	}
}
