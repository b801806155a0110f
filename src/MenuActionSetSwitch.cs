/// <summary>
/// Replaces the three pad layouts of MenuActionSet for this device family and keeps the keyboard
/// bindings and action creation from the base. The full layout swaps Select and Back onto Action2
/// and Action1 and binds Minus to StartGame, AccountSelect and Pause and Plus to ControllerSplit,
/// with no device-style check. The left layout turns the stick a quarter turn, so LeftStickRight
/// gives Up and LeftStickUp gives Left, and it does the same for the per-player directions. The
/// right layout turns its stick the other way, so RightStickLeft gives Up, and it reassigns the
/// face buttons.
/// </summary>
public class MenuActionSetSwitch : MenuActionSet
{
    public MenuActionSetSwitch(VirtualDevice controller, bool canControlMenu) : base(controller, canControlMenu)
    {
    }

    protected override void CreateFullBindings()
    {
        Select.AddDefaultBinding(InControl.InputControlType.Action2);
        Back.AddDefaultBinding(InControl.InputControlType.Action1);
        Customise.AddDefaultBinding(InControl.InputControlType.Action3);
        Advanced.AddDefaultBinding(InControl.InputControlType.Action4);
        StartGame.AddDefaultBinding(InControl.InputControlType.Minus);
        Slider.AddDefaultBinding(InControl.InputControlType.LeftTrigger);
        MoreInfo.AddDefaultBinding(InControl.InputControlType.RightStickButton);
        Horn.AddDefaultBinding(InControl.InputControlType.LeftStickButton);
        AccountSelect.AddDefaultBinding(InControl.InputControlType.Minus);
        ControllerSplit.AddDefaultBinding(InControl.InputControlType.Plus);
        Pause.AddDefaultBinding(InControl.InputControlType.Minus);

        Quit.AddDefaultBinding(InControl.InputControlType.Action1);
        Skip.AddDefaultBinding(InControl.InputControlType.Action1);
        Restart.AddDefaultBinding(InControl.InputControlType.Action4);
        Reset.AddDefaultBinding(InControl.InputControlType.Action4);
        SavePreset.AddDefaultBinding(InControl.InputControlType.Action4);

        Next.AddDefaultBinding(InControl.InputControlType.RightBumper);
        Previous.AddDefaultBinding(InControl.InputControlType.LeftBumper);
        ToggleScoreboard.AddDefaultBinding(InControl.InputControlType.DPadUp);
        ToggleStats.AddDefaultBinding(InControl.InputControlType.DPadDown);

        Up.AddDefaultBinding(InControl.InputControlType.LeftStickUp);
        Down.AddDefaultBinding(InControl.InputControlType.LeftStickDown);
        Left.AddDefaultBinding(InControl.InputControlType.LeftStickLeft);
        Right.AddDefaultBinding(InControl.InputControlType.LeftStickRight);

        Up.AddDefaultBinding(InControl.InputControlType.DPadUp);
        Down.AddDefaultBinding(InControl.InputControlType.DPadDown);
        Left.AddDefaultBinding(InControl.InputControlType.DPadLeft);
        Right.AddDefaultBinding(InControl.InputControlType.DPadRight);

        PPUp.AddDefaultBinding(InControl.InputControlType.RightStickUp);
        PPDown.AddDefaultBinding(InControl.InputControlType.RightStickDown);
        PPLeft.AddDefaultBinding(InControl.InputControlType.RightStickLeft);
        PPRight.AddDefaultBinding(InControl.InputControlType.RightStickRight);

        NextGroup.AddDefaultBinding(InControl.InputControlType.RightBumper);
        PreviousGroup.AddDefaultBinding(InControl.InputControlType.LeftBumper);
    }

    protected override void CreateLeftBindings()
    {
        Select.AddDefaultBinding(InControl.InputControlType.DPadDown);
        Back.AddDefaultBinding(InControl.InputControlType.DPadLeft);
        Customise.AddDefaultBinding(InControl.InputControlType.DPadUp);
        Advanced.AddDefaultBinding(InControl.InputControlType.DPadRight);
        StartGame.AddDefaultBinding(InControl.InputControlType.Minus);
        Slider.AddDefaultBinding(InControl.InputControlType.LeftTrigger);
        MoreInfo.AddDefaultBinding(InControl.InputControlType.LeftStickButton);
        if (!canControlMenu)
        {
            Horn.AddDefaultBinding(InControl.InputControlType.LeftStickButton);
            AccountSelect.AddDefaultBinding(InControl.InputControlType.Minus);
        }
        ControllerSplit.AddDefaultBinding(InControl.InputControlType.Plus);
        Pause.AddDefaultBinding(InControl.InputControlType.Minus);

        Quit.AddDefaultBinding(InControl.InputControlType.DPadLeft);
        Skip.AddDefaultBinding(InControl.InputControlType.DPadLeft);
        Restart.AddDefaultBinding(InControl.InputControlType.DPadRight);
        Reset.AddDefaultBinding(InControl.InputControlType.DPadRight);
        SavePreset.AddDefaultBinding(InControl.InputControlType.DPadRight);
        ToggleScoreboard.AddDefaultBinding(InControl.InputControlType.DPadRight);
        ToggleStats.AddDefaultBinding(InControl.InputControlType.DPadLeft);

        //what horrible switch from being left has done to these two joysticks
        Up.AddDefaultBinding(InControl.InputControlType.LeftStickRight);
        Down.AddDefaultBinding(InControl.InputControlType.LeftStickLeft);
        Left.AddDefaultBinding(InControl.InputControlType.LeftStickUp);
        Right.AddDefaultBinding(InControl.InputControlType.LeftStickDown);

        PPUp.AddDefaultBinding(InControl.InputControlType.LeftBumper, InControl.InputControlType.LeftStickRight);
        PPDown.AddDefaultBinding(InControl.InputControlType.LeftBumper, InControl.InputControlType.LeftStickLeft);
        PPLeft.AddDefaultBinding(InControl.InputControlType.LeftBumper, InControl.InputControlType.LeftStickUp);
        PPRight.AddDefaultBinding(InControl.InputControlType.LeftBumper, InControl.InputControlType.LeftStickDown);
    }

    protected override void CreateRightBindings()
    {
        Select.AddDefaultBinding(InControl.InputControlType.Action4);
        Back.AddDefaultBinding(InControl.InputControlType.Action2);
        Customise.AddDefaultBinding(InControl.InputControlType.Action1);
        Advanced.AddDefaultBinding(InControl.InputControlType.Action3);
        Horn.AddDefaultBinding(InControl.InputControlType.RightStickButton);

        Up.AddDefaultBinding(InControl.InputControlType.RightStickLeft);
        Down.AddDefaultBinding(InControl.InputControlType.RightStickRight);
        Left.AddDefaultBinding(InControl.InputControlType.RightStickDown);
        Right.AddDefaultBinding(InControl.InputControlType.RightStickUp);
    }

}
