/*
 * Holds the driving controls for one virtual controller. CreatePlayerActions creates the item,
 * horn, accelerate, brake and steering actions and joins Brake with Accelerate and SteerLeft with
 * SteerRight into the Acceleration and Steering axes. The binding overrides then give those
 * actions default keys or pad controls for the keyboard, full, left and right layouts. Those
 * overrides depend on the fields being filled first.
 */
using InControl;
using UnityEngine;

public class VehicleActionSet : ActionSet
{
    public PlayerAction UseItem;
    public PlayerAction DisposeItem;
    public PlayerAction Accelerate;
    public PlayerAction Brake;
    public PlayerAction SteerLeft;
    public PlayerAction SteerRight;
    public PlayerAction Horn;

    /// <summary>
    /// These are built in CreatePlayerActions from the button pairs below, so they follow whatever
    /// controls those buttons get.
    /// </summary>
    public PlayerOneAxisAction Acceleration;
    public PlayerOneAxisAction Steering;
    public VehicleActionSet(VirtualDevice controller) : base(controller)
    {

    }

    protected override void CreatePlayerActions()
    {
        UseItem = CreatePlayerAction("UseItem");
        DisposeItem = CreatePlayerAction("DisposeItem");
        Horn = CreatePlayerAction("Horn");

        Accelerate = CreatePlayerAction("Accelerate");
        Brake = CreatePlayerAction("Brake");
        // Brake goes first and Accelerate second; swapping them would swap which end of the axis
        // each one drives.
        Acceleration = CreateOneAxisPlayerAction(Brake, Accelerate);

        SteerLeft = CreatePlayerAction("SteerLeft");
        SteerRight = CreatePlayerAction("SteerRight");
        Steering = CreateOneAxisPlayerAction(SteerLeft, SteerRight);
    }

    protected override void CreateKeyboardBindings()
    {
        Debug.Log("Adding Keyboard Bindings to Vehicle");
        UseItem.AddDefaultBinding(Key.Return);
        DisposeItem.AddDefaultBinding(Key.Backspace);
        Horn.AddDefaultBinding(Key.H);

        Accelerate.AddDefaultBinding(Key.W);
        Brake.AddDefaultBinding(Key.S);

        SteerLeft.AddDefaultBinding(Key.A);
        SteerRight.AddDefaultBinding(Key.D);
    }

    protected override void CreateFullBindings()
    {
        UseItem.AddDefaultBinding(InputControlType.Action3);
        DisposeItem.AddDefaultBinding(InputControlType.Action4);
        Horn.AddDefaultBinding(InputControlType.LeftStickButton);  

        // Each pedal has both an analogue trigger and a face button, so either one sets it.
        Accelerate.AddDefaultBinding(InputControlType.RightTrigger);
        Accelerate.AddDefaultBinding(InputControlType.Action1);

        Brake.AddDefaultBinding(InputControlType.LeftTrigger);
        Brake.AddDefaultBinding(InputControlType.Action2);

        SteerLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        SteerLeft.AddDefaultBinding(InputControlType.DPadLeft);

        SteerRight.AddDefaultBinding(InputControlType.LeftStickRight);
        SteerRight.AddDefaultBinding(InputControlType.DPadRight);
    }

    protected override void CreateLeftBindings()
    {
        UseItem.AddDefaultBinding(InputControlType.DPadLeft);
        DisposeItem.AddDefaultBinding(InputControlType.DPadUp);
        Horn.AddDefaultBinding(InputControlType.LeftStickButton);
        // LeftTrigger accelerates here, whereas in the full layout it brakes. Brake moves to
        // LeftBumper.
        Accelerate.AddDefaultBinding(InputControlType.LeftTrigger);
        Accelerate.AddDefaultBinding(InputControlType.DPadDown);

        Brake.AddDefaultBinding(InputControlType.LeftBumper);
        Brake.AddDefaultBinding(InputControlType.DPadRight);

        SteerLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        SteerRight.AddDefaultBinding(InputControlType.LeftStickRight);
    }

    protected override void CreateRightBindings()
    {
        UseItem.AddDefaultBinding(InputControlType.Action3);
        DisposeItem.AddDefaultBinding(InputControlType.Action4);
        Horn.AddDefaultBinding(InputControlType.RightStickButton);

        Accelerate.AddDefaultBinding(InputControlType.RightTrigger);
        Accelerate.AddDefaultBinding(InputControlType.Action1);

        // The right layout mirrors the full one, except that Brake uses RightBumper in place of
        // LeftTrigger, since the left-side controls belong to the other layout.
        Brake.AddDefaultBinding(InputControlType.RightBumper);
        Brake.AddDefaultBinding(InputControlType.Action2);

        SteerLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        SteerRight.AddDefaultBinding(InputControlType.RightStickRight);
    }
}
