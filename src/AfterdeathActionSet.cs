/*
 * Defines the input actions used after death: four directions, one ability action and a two-axis
 * cursor built from the directions. Each has keyboard, whole-pad and half-pad bindings. The base
 * constructor picks which binding methods run, so a half-pad player gets one stick and one button
 * group while the other half keeps the rest.
 */
using InControl;

public class AfterdeathActionSet : ActionSet {

	public PlayerAction Up;
	public PlayerAction Down;
	public PlayerAction Left;
	public PlayerAction Right;
	public PlayerAction UseAbility;
	public PlayerTwoAxisAction Cursor;

	public AfterdeathActionSet(VirtualDevice controller) : base(controller) { }

	protected override void CreatePlayerActions()
	{
		UseAbility = CreatePlayerAction("UseAbililty");
		Up = CreatePlayerAction("Up");
		Down = CreatePlayerAction("Down");
		Left = CreatePlayerAction("Left");
		Right = CreatePlayerAction("Right");
		// InControl takes negative X, positive X, negative Y, positive Y in that order, so Left
		// drives the cursor toward -1 on X and Up toward +1 on Y. The four direction actions must
		// be created before this line.
		Cursor = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
	}
	
	protected override void CreateKeyboardBindings()
	{
		// Each direction gets a letter key and an arrow key, so either set drives the same action
		// and cursor.
		Up.AddDefaultBinding(Key.W);
		Up.AddDefaultBinding(Key.UpArrow);

		Down.AddDefaultBinding(Key.S);
		Down.AddDefaultBinding(Key.DownArrow);

		Left.AddDefaultBinding(Key.A);
		Left.AddDefaultBinding(Key.LeftArrow);

		Right.AddDefaultBinding(Key.D);
		Right.AddDefaultBinding(Key.RightArrow);

		UseAbility.AddDefaultBinding(Key.Space);
		UseAbility.AddDefaultBinding(Key.Return);
	}

	protected override void CreateFullBindings()
	{
		// On a whole pad any of the four face buttons triggers the ability, and both the left
		// stick and the d-pad steer.
		UseAbility.AddDefaultBinding(InputControlType.Action1);
		UseAbility.AddDefaultBinding(InputControlType.Action3);
		UseAbility.AddDefaultBinding(InputControlType.Action2);
		UseAbility.AddDefaultBinding(InputControlType.Action4);

		Up.AddDefaultBinding(InputControlType.LeftStickUp);
		Down.AddDefaultBinding(InputControlType.LeftStickDown);
		Right.AddDefaultBinding(InputControlType.LeftStickRight);
		Left.AddDefaultBinding(InputControlType.LeftStickLeft);
		
		Up.AddDefaultBinding(InputControlType.DPadUp);
		Down.AddDefaultBinding(InputControlType.DPadDown);
		Right.AddDefaultBinding(InputControlType.DPadRight);
		Left.AddDefaultBinding(InputControlType.DPadLeft);
	}
	
	protected override void CreateLeftBindings()
	{
		// The left half leaves the face buttons and right stick unbound: every d-pad direction
		// fires the ability and only the left stick steers.
		UseAbility.AddDefaultBinding(InputControlType.DPadDown);
		UseAbility.AddDefaultBinding(InputControlType.DPadLeft);
		UseAbility.AddDefaultBinding(InputControlType.DPadUp);
		UseAbility.AddDefaultBinding(InputControlType.DPadRight);

		Up.AddDefaultBinding(InputControlType.LeftStickUp);
		Down.AddDefaultBinding(InputControlType.LeftStickDown);
		Right.AddDefaultBinding(InputControlType.LeftStickRight);
		Left.AddDefaultBinding(InputControlType.LeftStickLeft);
		
	}
	
	protected override void CreateRightBindings()
	{
		// The right half mirrors the left: face buttons fire the ability and the right stick
		// steers, leaving the d-pad and left stick unbound.
		UseAbility.AddDefaultBinding(InputControlType.Action1);
		UseAbility.AddDefaultBinding(InputControlType.Action3);
		UseAbility.AddDefaultBinding(InputControlType.Action2);
		UseAbility.AddDefaultBinding(InputControlType.Action4);

		Up.AddDefaultBinding(InputControlType.RightStickUp);
		Down.AddDefaultBinding(InputControlType.RightStickDown);
		Right.AddDefaultBinding(InputControlType.RightStickRight);
		Left.AddDefaultBinding(InputControlType.RightStickLeft);
	}
}
