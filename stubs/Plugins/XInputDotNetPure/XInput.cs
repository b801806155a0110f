// Stand-in for XInputDotNetPure's GamePadState and native Imports: no XInput here, every pad reads as not connected.
using System;

namespace XInputDotNetPure
{
	public struct GamePadState
	{
		public struct RawState
		{
		}

		readonly bool isConnected;
		readonly RawState state;

		internal GamePadState(bool isConnected, RawState rawState)
		{
			this.isConnected = isConnected;
			state = rawState;
		}
	}

	static class Imports
	{
		const uint ErrorDeviceNotConnected = 1167;

		public static uint XInputGamePadGetState(uint dwUserIndex, IntPtr pState)
		{
			return ErrorDeviceNotConnected;
		}

		public static void XInputGamePadSetState(uint dwUserIndex, float leftMotor, float rightMotor)
		{
		}
	}
}
