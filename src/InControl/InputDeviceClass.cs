/*
 * Categories of input device, with Unknown as the zero default.
 */
namespace InControl
{
	public enum InputDeviceClass
	{
		Unknown,
		Keyboard,
		Mouse,
		Controller,
		Remote,
		FlightStick
	}
}
