/*
 * Axis locking choices: none, horizontal or vertical, with None as the default.
 */
namespace InControl
{
	public enum LockAxis
	{
		None,
		Horizontal,
		Vertical
	}
}
