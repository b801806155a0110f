/*
 * Variant of the after-death input set whose half-pad bindings turn each stick a quarter turn,
 * while keyboard and whole-pad bindings are inherited unchanged.
 */
using InControl;

public class AfterdeathActionSetSwitch : AfterdeathActionSet {

	public AfterdeathActionSetSwitch(VirtualDevice controller) : base (controller) { }

	protected override void CreateLeftBindings()
	{
		UseAbility.AddDefaultBinding(InputControlType.DPadLeft);
		UseAbility.AddDefaultBinding(InputControlType.DPadUp);
		UseAbility.AddDefaultBinding(InputControlType.DPadDown);
		UseAbility.AddDefaultBinding(InputControlType.DPadRight);

		// On the left half, pushing the stick right moves Up and pushing it up moves Left, so its
		// axes are rotated relative to the base mapping.
		Up.AddDefaultBinding(InputControlType.LeftStickRight);
		Down.AddDefaultBinding(InputControlType.LeftStickLeft);
		Right.AddDefaultBinding(InputControlType.LeftStickDown);
		Left.AddDefaultBinding(InputControlType.LeftStickUp);
	}

	protected override void CreateRightBindings()
	{
		UseAbility.AddDefaultBinding(InputControlType.Action2);
		UseAbility.AddDefaultBinding(InputControlType.Action1);
		UseAbility.AddDefaultBinding(InputControlType.Action4);
		UseAbility.AddDefaultBinding(InputControlType.Action3);
		
		// The right half turns the other way: stick left is Up and stick up is Right.
		Up.AddDefaultBinding(InputControlType.RightStickLeft);
		Down.AddDefaultBinding(InputControlType.RightStickRight);
		Right.AddDefaultBinding(InputControlType.RightStickUp);
		Left.AddDefaultBinding(InputControlType.RightStickDown);
	}
}
