/*
 * Holds the menu controls for one virtual controller: it creates named menu actions, joins the
 * direction buttons into axes, and gives each action default keys or pad controls.
 * CreatePlayerActions must fill the action fields before any Create...Bindings override runs,
 * because every binding method dereferences them. There are three pad layouts, full, left and
 * right. The full and left layouts also take StartGame, Pause and ControllerSplit controls from
 * CreateCommandBindings, which picks them by device style. Other code can read the actions,
 * AnyButtonWasPressed and PerPlayerVector, and can retune the repeat timing of the menu directions
 * with SetRepeatDelay.
 */
using UnityEngine;
using InControl;

public class MenuActionSet : ActionSet
{
    /// <summary>
    /// Each action's name is the ToString() of one of these members, so renaming a member changes
    /// the name the action is created with. The PerPlayer members name the actions stored in PPUp,
    /// PPDown, PPLeft and PPRight.
    /// </summary>
    public enum ActionName
    {
        Select,
        Back,
        Customise,
        Advanced,
        StartGame,
        Slider,
        MoreInfo,
        Horn,
        AccountSelect,
        ControllerSplit,
        SavePreset,
        Pause,
        Quit,
        Skip,
        Restart,
        PhotoMode,
        ToggleScoreboard,
        ToggleStats,
        Next,
        Previous,
        Up,
        Down,
        Left,
        Right,
        PerPlayerUp,
        PerPlayerDown,
        PerPlayerLeft,
        PerPlayerRight,
        Reset,
        NextGroup,
        PreviousGroup,
    }

    /// <summary>
    /// Seconds between repeats of a held menu direction once it has started repeating.
    /// DEFAULT_INITIAL_REPEAT_DELAY is the wait before the first repeat. Both are applied through
    /// SetRepeatDelay at the end of CreatePlayerActions.
    /// </summary>
    public const float DEFAULT_REPEAT_DELAY = 0.125f;
    public const float DEFAULT_INITIAL_REPEAT_DELAY = 0.333f;

    public PlayerAction Select;
    public PlayerAction Back;
    public PlayerAction Customise;
    public PlayerAction Advanced;
    public PlayerAction StartGame;
    public PlayerAction Slider;
    public PlayerAction MoreInfo;
    public PlayerAction Horn;
    public PlayerAction Reset;
    public PlayerAction AccountSelect;
    public PlayerAction ControllerSplit;
    public PlayerAction Pause;
    public PlayerAction Quit;
    public PlayerAction Skip;
    public PlayerAction Restart;
    public PlayerAction PhotoMode;
    public PlayerAction SavePreset;
    public PlayerAction ToggleScoreboard;
    public PlayerAction ToggleStats;
    public PlayerAction Previous;
    public PlayerAction Next;
    public PlayerAction PreviousGroup;
    public PlayerAction NextGroup;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerAction Left;
    public PlayerAction Right;
    /// <summary>
    /// A second set of directions: the right stick in the full layout, and LeftBumper with the left
    /// stick in the left layout. They feed PerPlayerVertical and PerPlayerHorizontal, and
    /// SetRepeatDelay never touches them.
    /// </summary>
    public PlayerAction PPUp;
    public PlayerAction PPDown;
    public PlayerAction PPLeft;
    public PlayerAction PPRight;



    /// <summary>
    /// These stay null until CreatePlayerActions pairs Up with Down and Left with Right.
    /// </summary>
    public PlayerOneAxisAction Vertical;
    public PlayerOneAxisAction Horizontal;

    public PlayerOneAxisAction PerPlayerVertical;
    public PlayerOneAxisAction PerPlayerHorizontal;

    public MenuActionSet(VirtualDevice controller, bool canControlMenu) : base(controller)
    {
        // C# runs base(controller) before this assignment, so the passed value is only in place
        // for code that runs after the base constructor returns. CreateLeftBindings reads it.
        this.canControlMenu = canControlMenu;
    }

    public bool AnyButtonWasPressed
    {
        get
        {
            // This covers only the listed buttons plus the four axes, so a press of an action such
            // as Quit, Skip, PhotoMode or ToggleStats alone does not make this true. A direction
            // press counts through the axes rather than through Up/Down/Left/Right themselves.
            return
                Select.WasPressed ||
                Back.WasPressed ||
                Customise.WasPressed ||
                Advanced.WasPressed ||
                AccountSelect.WasPressed ||
                ControllerSplit.WasPressed ||
                Reset.WasPressed ||
                Horn.WasPressed ||
                StartGame.WasPressed ||
                Slider.WasPressed ||
                MoreInfo.WasPressed ||
                Pause.WasPressed ||
                Previous.WasPressed ||
                Next.WasPressed ||
                Vertical.WasPressed ||
                Horizontal.WasPressed ||
                PerPlayerHorizontal.WasPressed ||
                PerPlayerVertical.WasPressed
                ;
        }
    }


    /// <summary>
    /// These mirror the last values passed to SetRepeatDelay and are written only there.
    /// </summary>
    public float repeatDelay { get; private set; }
    public float firstRepeatDelay { get; private set; }

    public Vector2 PerPlayerVector
    {
        get
        {
            // x comes from the horizontal per-player axis and y from the vertical one. The vector
            // is not normalised, so with both axes at 1 its length is about 1.414.
            return  new Vector2(PerPlayerHorizontal.Value, PerPlayerVertical.Value);
        }
    }

    /// <summary>
    /// When true, CreateLeftBindings leaves Horn without a left-layout binding.
    /// </summary>
    public bool canControlMenu { get; private set; }







    protected override void CreatePlayerActions()
    {
        Select = CreatePlayerAction(ActionName.Select.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Select"), null);
        Back = CreatePlayerAction(ActionName.Back.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Back"));
        Customise = CreatePlayerAction(ActionName.Customise.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Customize"));
        Advanced = CreatePlayerAction(ActionName.Advanced.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Advanced"));
        StartGame = CreatePlayerAction(ActionName.StartGame.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Start Game"));
        Slider = CreatePlayerAction(ActionName.Slider.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Slider"), null);
        MoreInfo = CreatePlayerAction(ActionName.MoreInfo.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/More Info"));
        Horn = CreatePlayerAction(ActionName.Horn.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Horn"));
        AccountSelect = CreatePlayerAction(ActionName.AccountSelect.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Account Select"));
        ControllerSplit = CreatePlayerAction(ActionName.ControllerSplit.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Controller Split"));
        SavePreset = CreatePlayerAction(ActionName.SavePreset.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Save Preset"));
        Reset = CreatePlayerAction(ActionName.Reset.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Reset"));

        Pause = CreatePlayerAction(ActionName.Pause.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Pause"));
        Quit = CreatePlayerAction(ActionName.Quit.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Quit"));
        Skip = CreatePlayerAction(ActionName.Skip.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Skip"));
        Restart = CreatePlayerAction(ActionName.Restart.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Restart"));
        PhotoMode = CreatePlayerAction(ActionName.PhotoMode.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Photo mode"));
        ToggleScoreboard = CreatePlayerAction(ActionName.ToggleScoreboard.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Toggle Scoreboard"));
        ToggleStats = CreatePlayerAction(ActionName.ToggleStats.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Toogle Stats"));
        Next = CreatePlayerAction(ActionName.Next.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Next"));
        Previous = CreatePlayerAction(ActionName.Previous.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/Previous"));
        NextGroup = CreatePlayerAction(ActionName.NextGroup.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/NextGroup"));
        PreviousGroup = CreatePlayerAction(ActionName.PreviousGroup.ToString(), LocalizedTerm.GetTermObject("AAAMenuTerms/PreviousGroup"));



        // The direction actions get no localized term. Each pair must be created before
        // CreateOneAxisPlayerAction joins it into an axis.
        Up = CreatePlayerAction(ActionName.Up.ToString());
        Down = CreatePlayerAction(ActionName.Down.ToString());
        Vertical = CreateOneAxisPlayerAction(Up, Down);

        Left = CreatePlayerAction(ActionName.Left.ToString());
        Right = CreatePlayerAction(ActionName.Right.ToString());
        Horizontal = CreateOneAxisPlayerAction(Left, Right);

        PPUp = CreatePlayerAction(ActionName.PerPlayerUp.ToString());
        PPDown = CreatePlayerAction(ActionName.PerPlayerDown.ToString());
        PerPlayerVertical = CreateOneAxisPlayerAction(PPUp, PPDown);

        PPLeft = CreatePlayerAction(ActionName.PerPlayerLeft.ToString());
        PPRight = CreatePlayerAction(ActionName.PerPlayerRight.ToString());
        PerPlayerHorizontal = CreateOneAxisPlayerAction(PPLeft, PPRight);

        // This call must come last, because it writes to Up, Down, Left and Right, which are only
        // assigned above.
        SetRepeatDelay(DEFAULT_INITIAL_REPEAT_DELAY, DEFAULT_REPEAT_DELAY);
    }

    /// <summary>
    /// The initial delay comes first, then the repeat delay; swapping the two would make repeats
    /// start quickly and then slow down. With the defaults, a held direction repeats at 0.333 s and
    /// then every 0.125 s, so repeats fall at 0.333, 0.458, 0.583, 0.708, 0.833 and 0.958 within
    /// one second. Calling this before CreatePlayerActions fails, because Up is still null.
    /// </summary>
    public void SetRepeatDelay(float initialDelay, float delay)
    {
        repeatDelay = delay;
        firstRepeatDelay = initialDelay;

        // Only the four menu directions get the timing. The per-player directions and all buttons
        // are left as they were.
        Up.RepeatDelay = repeatDelay;
        Down.RepeatDelay = repeatDelay;
        Left.RepeatDelay = repeatDelay;
        Right.RepeatDelay = repeatDelay;

        Up.FirstRepeatDelay = firstRepeatDelay;
        Down.FirstRepeatDelay = firstRepeatDelay;
        Left.FirstRepeatDelay = firstRepeatDelay;
        Right.FirstRepeatDelay = firstRepeatDelay;
    }

    /// <summary>
    /// Several keys drive more than one action, and one press sets all of them. Escape sets Back
    /// and Pause, Q sets Quit, Skip and Previous, R sets Restart and Reset, and P sets PhotoMode
    /// and NextGroup. Code reading these actions must check only the one that fits the current
    /// screen.
    /// </summary>
    protected override void CreateKeyboardBindings()
    {
        Select.AddDefaultBinding(Key.Return);
        Back.AddDefaultBinding(Key.Escape);
        Back.AddDefaultBinding(Key.Backspace);
        Customise.AddDefaultBinding(Key.C);
        Advanced.AddDefaultBinding(Key.I);
        StartGame.AddDefaultBinding(Key.Space);
        Slider.AddDefaultBinding(Key.LeftShift);
        MoreInfo.AddDefaultBinding(Key.F);
        Horn.AddDefaultBinding(Key.H);
        Restart.AddDefaultBinding(Key.R);

        Pause.AddDefaultBinding(Key.Escape);
        Quit.AddDefaultBinding(Key.Q);
        Skip.AddDefaultBinding(Key.Q);
        Reset.AddDefaultBinding(Key.R);
        PhotoMode.AddDefaultBinding(Key.P);
        SavePreset.AddDefaultBinding(Key.F4);
        Next.AddDefaultBinding(Key.E);
        Previous.AddDefaultBinding(Key.Q);
        ToggleScoreboard.AddDefaultBinding(Key.Key1);
        ToggleStats.AddDefaultBinding(Key.Key2);

        Up.AddDefaultBinding(Key.W);
        Down.AddDefaultBinding(Key.S);
        Left.AddDefaultBinding(Key.A);
        Right.AddDefaultBinding(Key.D);

        Up.AddDefaultBinding(Key.UpArrow);
        Down.AddDefaultBinding(Key.DownArrow);
        Left.AddDefaultBinding(Key.LeftArrow);
        Right.AddDefaultBinding(Key.RightArrow);

        NextGroup.AddDefaultBinding(Key.P);
        PreviousGroup.AddDefaultBinding(Key.O);
    }

    /// <summary>
    /// AccountSelect gets no binding in this layout.
    /// </summary>
    protected override void CreateFullBindings()
    {
        Select.AddDefaultBinding(InputControlType.Action1);
        Back.AddDefaultBinding(InputControlType.Action2);
        Customise.AddDefaultBinding(InputControlType.Action3);
        Advanced.AddDefaultBinding(InputControlType.Action4);
        // This adds StartGame, Pause and ControllerSplit by device style, so those three have no
        // fixed control in this layout.
        CreateCommandBindings();
        Slider.AddDefaultBinding(InputControlType.LeftTrigger);
        MoreInfo.AddDefaultBinding(InputControlType.RightStickButton);
        Horn.AddDefaultBinding(InputControlType.LeftStickButton);



        // Action2 also drives Back, so one press sets Back, Quit and Skip together. Action4
        // likewise sets Advanced, Restart, Reset and SavePreset.
        Quit.AddDefaultBinding(InputControlType.Action2);
        Skip.AddDefaultBinding(InputControlType.Action2);
        Restart.AddDefaultBinding(InputControlType.Action4);
        Reset.AddDefaultBinding(InputControlType.Action4);
        SavePreset.AddDefaultBinding(InputControlType.Action4);
        
        // The bumpers drive both Next/Previous and NextGroup/PreviousGroup. D-pad up and down set
        // ToggleScoreboard/ToggleStats as well as the Up/Down menu directions.
        Next.AddDefaultBinding(InputControlType.RightBumper);
        Previous.AddDefaultBinding(InputControlType.LeftBumper);
        ToggleScoreboard.AddDefaultBinding(InputControlType.DPadUp);
        ToggleStats.AddDefaultBinding(InputControlType.DPadDown);

        Up.AddDefaultBinding(InputControlType.LeftStickUp);
        Down.AddDefaultBinding(InputControlType.LeftStickDown);
        Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        Right.AddDefaultBinding(InputControlType.LeftStickRight);

        Up.AddDefaultBinding(InputControlType.DPadUp);
        Down.AddDefaultBinding(InputControlType.DPadDown);
        Left.AddDefaultBinding(InputControlType.DPadLeft);
        Right.AddDefaultBinding(InputControlType.DPadRight);

        PPUp.AddDefaultBinding(InputControlType.RightStickUp);
        PPDown.AddDefaultBinding(InputControlType.RightStickDown);
        PPLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        PPRight.AddDefaultBinding(InputControlType.RightStickRight);

        NextGroup.AddDefaultBinding(InputControlType.RightBumper);
        PreviousGroup.AddDefaultBinding(InputControlType.LeftBumper);
    }

    /// <summary>
    /// The D-pad stands in for the face buttons here, and the stick gives the directions. Next,
    /// Previous, NextGroup and PreviousGroup get no binding in this layout.
    /// </summary>
    protected override void CreateLeftBindings()
    {
        Select.AddDefaultBinding(InputControlType.DPadDown);
        Back.AddDefaultBinding(InputControlType.DPadRight);
        Customise.AddDefaultBinding(InputControlType.DPadLeft);
        Advanced.AddDefaultBinding(InputControlType.DPadUp);
        Slider.AddDefaultBinding(InputControlType.LeftTrigger);
        MoreInfo.AddDefaultBinding(InputControlType.LeftStickButton);
        CreateCommandBindings();
        // When this controller can control the menu, LeftStickButton stays with MoreInfo alone.
        // Otherwise one click sets both MoreInfo and Horn.
        if (!canControlMenu)
        {
            Horn.AddDefaultBinding(InputControlType.LeftStickButton);
        }

        Quit.AddDefaultBinding(InputControlType.DPadRight);
        Skip.AddDefaultBinding(InputControlType.DPadRight);
        Restart.AddDefaultBinding(InputControlType.DPadUp);
        Reset.AddDefaultBinding(InputControlType.DPadUp);
        SavePreset.AddDefaultBinding(InputControlType.DPadUp);
        ToggleScoreboard.AddDefaultBinding(InputControlType.DPadLeft);
        ToggleStats.AddDefaultBinding(InputControlType.DPadDown);

        Up.AddDefaultBinding(InputControlType.LeftStickUp);
        Down.AddDefaultBinding(InputControlType.LeftStickDown);
        Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        Right.AddDefaultBinding(InputControlType.LeftStickRight);

        // The per-player directions use the same stick directions as Up/Down/Left/Right, with
        // LeftBumper added as a second control.
        PPUp.AddDefaultBinding(InputControlType.LeftBumper, InputControlType.LeftStickUp);
        PPDown.AddDefaultBinding(InputControlType.LeftBumper, InputControlType.LeftStickDown);
        PPLeft.AddDefaultBinding(InputControlType.LeftBumper, InputControlType.LeftStickLeft);
        PPRight.AddDefaultBinding(InputControlType.LeftBumper, InputControlType.LeftStickRight);
    }

    /// <summary>
    /// This layout does not call CreateCommandBindings, so StartGame, Pause and ControllerSplit
    /// stay unbound, as do Slider, MoreInfo and the per-player directions.
    /// </summary>
    protected override void CreateRightBindings()
    {
        Select.AddDefaultBinding(InputControlType.Action1);
        Back.AddDefaultBinding(InputControlType.Action2);
        Customise.AddDefaultBinding(InputControlType.Action3);
        Advanced.AddDefaultBinding(InputControlType.Action4);
        Horn.AddDefaultBinding(InputControlType.RightStickButton);

        Up.AddDefaultBinding(InputControlType.RightStickUp);
        Down.AddDefaultBinding(InputControlType.RightStickDown);
        Left.AddDefaultBinding(InputControlType.RightStickLeft);
        Right.AddDefaultBinding(InputControlType.RightStickRight);
    }

    void CreateCommandBindings()
    {
        // With no Device, Platform.instance.DefaultDeviceStyle decides which case runs.
        switch (Device == null ? Platform.instance.DefaultDeviceStyle : Device.DeviceStyle)
        {
            case InputDeviceStyle.PlayStation4:
                StartGame.AddDefaultBinding(InputControlType.Options);
                Pause.AddDefaultBinding(InputControlType.Options);
                ControllerSplit.AddDefaultBinding(InputControlType.TouchPadButton);
                break;
            case InputDeviceStyle.XboxOne:
                StartGame.AddDefaultBinding(InputControlType.Menu);
                Pause.AddDefaultBinding(InputControlType.Menu);
                ControllerSplit.AddDefaultBinding(InputControlType.System);
                break;
            // default shares the Xbox360 body, so any style other than the two above gets Start
            // for StartGame and Pause and Back for ControllerSplit.
            default:
            case InputDeviceStyle.Xbox360:
                StartGame.AddDefaultBinding(InputControlType.Start);
                Pause.AddDefaultBinding(InputControlType.Start);
                ControllerSplit.AddDefaultBinding(InputControlType.Back);
                break;
        }
    }
}
