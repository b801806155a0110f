/*
 * Runs the vehicle select screen, where each human player's vehicle settings box is shown and,
 * outside the quick game ready-up screen, a handicap mode can be toggled to edit per-player
 * mutators. While handicap mode is off, player 1's settings box has focus and Select moves on to
 * the next screen. While it is on, normal menu navigation and selection are enabled. Opening this
 * screen hides the matching boxes on the player join canvas, and closing it shows them again. Any
 * controller bind, connect, disconnect or update while the canvas is showing rebuilds the boxes
 * and mutator items.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using InControl;

public class VehicleSelectCanvas : ManyScreensCanvas
{
    /// <summary>
    /// While this is false, the quick game ready-up screen never enters handicap mode and has no
    /// mutator items.
    /// </summary>
    bool ALLOW_HANDICAP_IN_QUICKGAME = false;
    public PerPlayerVehicleSetting[] settings;
    public PerPlayerVehicleSetting[] perPlayerVehicleSettingsDuringOtherMenus;

    MutatorsUI[] _mutators;
    /// <summary>
    /// Built on first use with one entry per settings box, so settings must be assigned before
    /// then.
    /// </summary>
    public MutatorsUI[] mutators
    {
        get
        {
            if (_mutators == null)
            {
                _mutators = new MutatorsUI[settings.Length];

                for (int i = 0; i < settings.Length; i++)
                {
                    _mutators[i] = settings[i].GetComponentInChildren<MutatorsUI>();
                }
            }
            return _mutators;
        }
    }


    bool inHandicap = false;

    void ToggleHandicap()
    {
        if(inHandicap)
        {
            inHandicap = false;
        }
        else
        {
            inHandicap = true;
        }

        // In the quick game ready-up screen handicap mode is forced back off, so the toggle has no
        // effect there.
        if(quickGameModeReadyUpScreen && !ALLOW_HANDICAP_IN_QUICKGAME)
        {
            inHandicap = false;
        }
        
        SetButtons();
        SetFocusBasedUponHandicapMode();
    }

    /// <summary>
    /// When handicap mode is off, player 1's settings box takes focus and the menu item is
    /// unfocused. When it is on, focus moves back to the current menu item.
    /// </summary>
    void SetFocusBasedUponHandicapMode()
    {
        if (quickGameModeReadyUpScreen && !ALLOW_HANDICAP_IN_QUICKGAME)
        {
            inHandicap = false;
        }

        if (!inHandicap)
        {
            settings[0].Focus(true);
            if (currentItem != null)
            {
                currentItem.UnFocus();
            }
            Focus(null, false);
        }
        else
        {
            settings[0].Focus(false);
            Focus(currentItem, false);
        }
    }

    protected override void Start()
    {
        base.Start();

        // The join canvas is found by its scene path, and its settings boxes are hidden while this
        // screen is open.
        perPlayerVehicleSettingsDuringOtherMenus = GameObject.Find("Canvases/PlayerJoinCanvas").GetComponentsInChildren<PerPlayerVehicleSetting>();

        Platform.instance.OnDeviceBound += this.ControllersChanged;
        Platform.instance.OnDeviceConnected += this.ControllersChanged;
        Platform.instance.OnDeviceDisconnected += this.ControllersChanged;
        Platform.instance.OnDeviceUpdated += this.ControllersChanged;
    }

    protected override bool EnableNavigation()
    {
        // Menu navigation and selection only work in handicap mode; otherwise input goes to the
        // settings box.
        return inHandicap && base.EnableNavigation();
    }

    protected override bool EnableSelection()
    {
        return inHandicap && base.EnableSelection();
    }

    protected override void Open(bool back, bool instant = false)
    {
        // Items are cleared in both branches, and mutators are opened only where handicap mode is
        // allowed.
        if (!quickGameModeReadyUpScreen || ALLOW_HANDICAP_IN_QUICKGAME)
        {
            ClearItems();
            Init();

            for (int i = 0; i < mutators.Length; i++)
            {
                mutators[i].Open();
            }
        }
        else
        {
            ClearItems();
        }


        // The base class always gets instant as false, whatever the caller passed.
        base.Open(back, false);
        UnitySingleton<ManyScreensBreadCrumbs>.instance.SetStartText(UnitySingleton<ManyScreensBreadCrumbs>.instance.pressToStart);
        SetUpSettingsBoxes();

        for (int i = 0; i < perPlayerVehicleSettingsDuringOtherMenus.Length; i++)
        {
            if(perPlayerVehicleSettingsDuringOtherMenus[i] == null)
            {
                continue;
            }
            perPlayerVehicleSettingsDuringOtherMenus[i].overrideDontShow = true;
            perPlayerVehicleSettingsDuringOtherMenus[i].UpdateVisualRepresentation();
        }

        // Every open starts with handicap mode off.
        inHandicap = false;
        SetFocusBasedUponHandicapMode();
    }

    void SetUpSettingsBoxes()
    {
        for (int i = 0; i < settings.Length; i++)
        {
            // Boxes past the number of player objects are left as they were. The others are shown
            // only for human players.
            if (i < GameController.instance.playerObjs.Length)
            {
                bool isHuman = GameController.instance.playerObjs[i].playerIsHuman;
                settings[i].gameObject.SetActive(isHuman);

                settings[i].enablePreview = true;
                settings[i].canvas = canvas;
                settings[i].Refresh();
                settings[i].Focus(true);
            }
        }
    }

    protected override void Close(bool back, bool instant = false)
    {
        for (int i = 0; i < mutators.Length; i++)
        {
            mutators[i].Close();
        }

        // As in Open, the base class always gets instant as false.
        base.Close(back, false);
        UnitySingleton<ManyScreensBreadCrumbs>.instance.SetStartText(UnitySingleton<ManyScreensBreadCrumbs>.instance.pressToReadyUp);

        for (int i = 0; i < settings.Length; i++)
        {
            settings[i].Focus(false);
        }

        for (int i = 0; i < perPlayerVehicleSettingsDuringOtherMenus.Length; i++)
        {
            if (perPlayerVehicleSettingsDuringOtherMenus[i] == null)
            {
                continue;
            }
            perPlayerVehicleSettingsDuringOtherMenus[i].overrideDontShow = false;
            perPlayerVehicleSettingsDuringOtherMenus[i].UpdateVisualRepresentation();
        }
    }

    protected override void CreateItems()
    {
        base.CreateItems();

        if (quickGameModeReadyUpScreen && !ALLOW_HANDICAP_IN_QUICKGAME)
        {
            ClearItems();
            return;
        }

        for (int i = 0; i < mutators.Length; i++)
        {
            // Mutator items are made only for boxes whose player number is in range and belongs to
            // a human.
            if(settings[i].playerNumber < GameController.instance.playerObjs.Length && GameController.instance.playerObjs[settings[i].playerNumber].playerIsHuman)
            {
                mutators[i].CreateItems();
            }
        }
    }

    public override void Init()
    {
        base.Init();
        if(currentItem != null)
        {
            currentItem.UnFocus();
        }
    }

    public override void ClearItems()
    {
        base.ClearItems();

        for (int i = 0; i < mutators.Length; i++)
        {
            mutators[i].ClearItems();
        }
    }

    protected override void Update()
    {
        base.Update();

        // Outside handicap mode, Select moves straight on to the next screen.
        if (Select() && !inHandicap)
        {
            GoToNextScreen(false);
            UnitySingleton<MenuSoundHooks>.instance.Select(false);
        }

        if (IsActiveScreen())
        {
            if (!inHandicap)
            {
                // Player 1's settings box reads input only while handicap mode is off.
                settings[0].HandleControls();
            }

            if (Customize())
            {
                ToggleHandicap();
            }
        }
    }

    protected override void SetButtons()
    {
        var menu = Platform.MenuActionSet;

        // The Customise action is labelled with what it will switch to: handicaps when they are
        // off, and player 1 settings when they are on.
        if (!quickGameModeReadyUpScreen || ALLOW_HANDICAP_IN_QUICKGAME)
        {
            if (!inHandicap)
            {
                UnitySingleton<StatusBar>.instance.SetActions(new ActionButton[] { menu.StartGame, menu.Back, new ActionButton(menu.Customise, UnitySingleton<StatusBar>.instance.setHandicaps) });
            }
            else
            {
                UnitySingleton<StatusBar>.instance.SetActions(new ActionButton[] { menu.StartGame, menu.Select, menu.Back, new ActionButton(menu.Customise, UnitySingleton<StatusBar>.instance.setPlayer1Settings) });
            }
        }
        else
        {
            UnitySingleton<StatusBar>.instance.SetActions(new ActionButton[] { menu.Select, menu.Back});
        }

       
    }

    void ControllersChanged(VirtualDevice device)
    {
        // Device changes are ignored while this screen is not showing.
        if (!canvas.enabled)
        {
            return;
        }
        int controllerCount = -1;

        Debug.Log("on controller count changed: " + controllerCount);

        // Rebuilds the boxes, items and mutators the same way Open does, then restores focus for
        // the current handicap mode.
        SetUpSettingsBoxes();

        ClearItems();
        Init();

        for (int i = 0; i < mutators.Length; i++)
        {
            mutators[i].Open();
        }
        SetFocusBasedUponHandicapMode();
    }
}
