// Stand-in for InControl's InputControl: one control of a device, its value set by the host, with the game's forceDeadZone.
using System;

namespace InControl
{
	public class InputControl : OneAxisInputControl
	{
		const float DeadZone = 0.2f;
		const float ForcedDeadZone = 0.5f;

		public static readonly InputControl Null = new InputControl(InputControlType.None);

		/// <summary>Raw value from the host, held until changed.</summary>
		internal float hostValue;

		internal InputControl(InputControlType target)
		{
			Target = target;
			Handle = target.ToString();
		}

		public string Handle { get; private set; }

		internal InputControlType Target { get; private set; }

		/// <summary>The game's extension: a wider dead zone (used for sticks in menus).</summary>
		public bool forceDeadZone;

		protected override float ReadValue()
		{
			float deadZone = forceDeadZone ? ForcedDeadZone : DeadZone;
			return Math.Abs(hostValue) < deadZone ? 0f : hostValue;
		}
	}
}
