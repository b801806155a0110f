/*
 * Shape choices for a touch sprite: Oval, the zero default, or Rectangle.
 */
namespace InControl
{
	public enum TouchSpriteShape
	{
		Oval,
		Rectangle
	}
}
