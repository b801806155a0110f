/// <summary>
/// Replaces only the left and right layouts of VehicleActionSet and keeps its action creation,
/// keyboard and full bindings. Steering is turned a quarter turn: the left layout takes SteerLeft
/// from LeftStickUp, and the right layout takes it from RightStickDown. Horn gets the stick button,
/// trigger and bumper of its side. Accelerate and Brake use the SR and SL controls plus a D-pad or
/// face button. The Acceleration and Steering axes are built from these actions in the base, so
/// they follow these bindings.
/// </summary>
public class VehicleActionSetSwitch : VehicleActionSet
{
    public VehicleActionSetSwitch(VirtualDevice controller) : base(controller)
    {
    }

    protected override void CreateLeftBindings()
    {
        UseItem.AddDefaultBinding(InControl.InputControlType.DPadUp);
        DisposeItem.AddDefaultBinding(InControl.InputControlType.DPadRight);
        Horn.AddDefaultBinding(InControl.InputControlType.LeftStickButton);
        Horn.AddDefaultBinding(InControl.InputControlType.LeftTrigger);
        Horn.AddDefaultBinding(InControl.InputControlType.LeftBumper);
        Accelerate.AddDefaultBinding(InControl.InputControlType.LeftSR);
        Accelerate.AddDefaultBinding(InControl.InputControlType.DPadLeft);

        Brake.AddDefaultBinding(InControl.InputControlType.LeftSL);
        Brake.AddDefaultBinding(InControl.InputControlType.DPadDown);

        SteerRight.AddDefaultBinding(InControl.InputControlType.LeftStickDown);
        SteerLeft.AddDefaultBinding(InControl.InputControlType.LeftStickUp);
    }

    protected override void CreateRightBindings()
    {
        UseItem.AddDefaultBinding(InControl.InputControlType.Action1);
        DisposeItem.AddDefaultBinding(InControl.InputControlType.Action3);
        Horn.AddDefaultBinding(InControl.InputControlType.RightStickButton);
        Horn.AddDefaultBinding(InControl.InputControlType.RightTrigger);
        Horn.AddDefaultBinding(InControl.InputControlType.RightBumper);
        Accelerate.AddDefaultBinding(InControl.InputControlType.RightSR);
        Accelerate.AddDefaultBinding(InControl.InputControlType.Action2);

        Brake.AddDefaultBinding(InControl.InputControlType.RightSL);
        Brake.AddDefaultBinding(InControl.InputControlType.Action4);

        SteerRight.AddDefaultBinding(InControl.InputControlType.RightStickUp);
        SteerLeft.AddDefaultBinding(InControl.InputControlType.RightStickDown);
    }
}
