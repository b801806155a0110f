// Stand-in for InControl's Utility: only TargetIsStandard.
namespace InControl
{
	public static class Utility
	{
		/// <summary>True for the controls every standard gamepad layout has (sticks, d-pad, face buttons, bumpers, triggers, Back/Start/Menu/Options/System).</summary>
		public static bool TargetIsStandard(InputControlType target)
		{
			return target >= InputControlType.LeftStickUp && target <= InputControlType.System;
		}
	}
}
