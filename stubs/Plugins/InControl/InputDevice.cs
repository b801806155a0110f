// Stand-in for InControl's InputDevice: a gamepad the host creates, attaches (InputManager.AttachDevice) and drives with SetControl.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice("None", InputDeviceStyle.Unknown, false);

		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		/// <summary>For the host: a controller with every InputControlType control.</summary>
		public InputDevice(string name, InputDeviceStyle style = InputDeviceStyle.Unknown) : this(name, style, true) { }

		InputDevice(string name, InputDeviceStyle style, bool withControls)
		{
			Name = name;
			DeviceStyle = style;
			DeviceClass = withControls ? InputDeviceClass.Controller : InputDeviceClass.Unknown;
			if (withControls)
			{
				foreach (InputControlType type in Enum.GetValues(typeof(InputControlType)))
				{
					if (type != InputControlType.None)
					{
						controls[type] = new InputControl(type);
					}
				}
			}
		}

		public string Name { get; private set; }
		public InputDeviceClass DeviceClass { get; private set; }
		public InputDeviceStyle DeviceStyle { get; private set; }
		public bool IsAttached { get; internal set; }

		/// <summary>The game's extension: set by its platform layer once it has made a player device for it.</summary>
		public bool IsAttachedToPlatform { get; set; }

		public InputControl LeftStickUp { get { return GetControl(InputControlType.LeftStickUp); } }
		public InputControl LeftStickDown { get { return GetControl(InputControlType.LeftStickDown); } }
		public InputControl LeftStickLeft { get { return GetControl(InputControlType.LeftStickLeft); } }
		public InputControl LeftStickRight { get { return GetControl(InputControlType.LeftStickRight); } }
		public InputControl RightStickUp { get { return GetControl(InputControlType.RightStickUp); } }
		public InputControl RightStickDown { get { return GetControl(InputControlType.RightStickDown); } }
		public InputControl RightStickLeft { get { return GetControl(InputControlType.RightStickLeft); } }
		public InputControl RightStickRight { get { return GetControl(InputControlType.RightStickRight); } }

		public InputControl GetControl(InputControlType type)
		{
			InputControl control;
			return controls.TryGetValue(type, out control) ? control : InputControl.Null;
		}

		public bool HasControl(InputControlType type)
		{
			return controls.ContainsKey(type);
		}

		/// <summary>For the host: the raw value of a control (0..1; a stick direction is one control), held until changed.</summary>
		public void SetControl(InputControlType type, float value)
		{
			InputControl control;
			if (controls.TryGetValue(type, out control))
			{
				control.hostValue = value;
			}
		}

		// No rumble motors or light bar here.
		public void Vibrate(float leftMotor, float rightMotor) { }
		public void StopVibration() { }
		public void SetLightColor(Color color) { }

		/// <summary>Refreshes every control; true if one was pressed this tick.</summary>
		internal bool Refresh()
		{
			bool pressed = false;
			foreach (var control in controls.Values)
			{
				control.Refresh();
				pressed |= control.WasPressed;
			}
			return pressed;
		}
	}
}
