// Stand-in for InControl's enums InputControlType, InputDeviceStyle and Key (the values the game uses).
using UnityEngine;

namespace InControl
{
	public enum InputControlType
	{
		None,
		// Standard layout (see Utility.TargetIsStandard).
		LeftStickUp,
		LeftStickDown,
		LeftStickLeft,
		LeftStickRight,
		LeftStickButton,
		RightStickUp,
		RightStickDown,
		RightStickLeft,
		RightStickRight,
		RightStickButton,
		DPadUp,
		DPadDown,
		DPadLeft,
		DPadRight,
		LeftTrigger,
		RightTrigger,
		LeftBumper,
		RightBumper,
		Action1,
		Action2,
		Action3,
		Action4,
		Back,
		Start,
		Menu,
		Options,
		System,
		// Device-specific controls.
		TouchPadButton,
		Minus,
		Plus,
		LeftSL,
		LeftSR,
		RightSL,
		RightSR,
	}

	public enum InputDeviceStyle
	{
		Unknown,
		Xbox360,
		XboxOne,
		PlayStation2,
		PlayStation3,
		PlayStation4,
		PlayStationVita,
		NintendoNES,
		NintendoSNES,
		Nintendo64,
		NintendoGameCube,
		NintendoSwitchHandheld,
		NintendoSwitchJoycon,
		NintendoSwitchPro,
	}

	/// <summary>
	/// This Key holds only the keys the game uses, so its integer values differ from those of
	/// InControl's full Key enum.
	/// </summary>
	public enum Key
	{
		None,
		A,
		C,
		D,
		E,
		F,
		H,
		I,
		O,
		P,
		Q,
		R,
		S,
		W,
		Key1,
		Key2,
		F4,
		Backspace,
		Return,
		Escape,
		Space,
		LeftShift,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
	}

	static class KeyMap
	{
		internal static KeyCode ToKeyCode(Key key)
		{
			switch (key)
			{
				case Key.A: return KeyCode.A;
				case Key.C: return KeyCode.C;
				case Key.D: return KeyCode.D;
				case Key.E: return KeyCode.E;
				case Key.F: return KeyCode.F;
				case Key.H: return KeyCode.H;
				case Key.I: return KeyCode.I;
				case Key.O: return KeyCode.O;
				case Key.P: return KeyCode.P;
				case Key.Q: return KeyCode.Q;
				case Key.R: return KeyCode.R;
				case Key.S: return KeyCode.S;
				case Key.W: return KeyCode.W;
				case Key.Key1: return KeyCode.Alpha1;
				case Key.Key2: return KeyCode.Alpha2;
				case Key.F4: return KeyCode.F4;
				case Key.Backspace: return KeyCode.Backspace;
				case Key.Return: return KeyCode.Return;
				case Key.Escape: return KeyCode.Escape;
				case Key.Space: return KeyCode.Space;
				case Key.LeftShift: return KeyCode.LeftShift;
				case Key.UpArrow: return KeyCode.UpArrow;
				case Key.DownArrow: return KeyCode.DownArrow;
				case Key.LeftArrow: return KeyCode.LeftArrow;
				case Key.RightArrow: return KeyCode.RightArrow;
				default: return KeyCode.None;
			}
		}
	}
}
