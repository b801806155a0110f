using System;
using InControl;
using UnityEngine;
using System.Runtime.CompilerServices;
public class VirtualDevice
{
    public const float MAX_RUMBLE_DURATION = 5; // This is a safety catch, we don't want to ever overflow the device.

    public VehicleActionSet bindingsVehicle;
    public MenuActionSet bindingsMenu;
    public AfterdeathActionSet bindingsAfterdeath;

    public DevicePortion side = DevicePortion.Whole;
    public InputDevice physicalDevice;
    public VirtualDevice neighbour;
    public bool useKeyboard;
    private Stacker rumble = new Stacker(Stacker.Mode.Replace, 0f);

    public VirtualDevice(InputDevice physicalDevice) : this(physicalDevice, DevicePortion.Whole) { }
    public VirtualDevice(InputDevice physicalDevice, DevicePortion side)
    {
        this.physicalDevice = physicalDevice;
        this.side = side;
        // Keyboard input is also taken when there is no pad or when this pad is the first entry in
        // InputManager.Devices.
        this.useKeyboard = physicalDevice == null || InputManager.Devices[0] == physicalDevice;
        // Every change to the stacked rumble is pushed to the hardware immediately, so callers
        // need not call UpdateRumble after AddRumble.
        this.rumble.OnModified += (s, v) =>
        {
            this.UpdateRumble();
        };
    }

    public bool AnyButtonWasPressed => this.bindingsMenu.AnyButtonWasPressed;

    public bool isAttached => this.physicalDevice != null && this.physicalDevice.IsAttached;

    public string Name
    {
        get
        {
            if(this.physicalDevice == null) return "NA";
            return this.physicalDevice.Name + " [" + this.side.ToString() + "]";
        }
    }

    /// <summary>
    /// Gets or sets the color for this device.
    /// This is primarily used for lightbar colors.
    /// </summary>
    public Color color
    {
        get
        {
            return this._color;
        }
        set
        {
            this.SetColor(value);
        }
    }
    private Color _color = Color.white;

    /// <summary>
    /// Directly sets the rumble strength
    /// </summary>
    private void SetRumble(float percentStrength)
    {
        // On a shared pad each side drives its own motor at full strength and scales the other
        // motor by the neighbour's current rumble. For example, the left side at 0.5 with the
        // neighbour at 0.4 gives left 0.5 and right 0.2.
        var w = neighbour == null ? 0f : neighbour.GetRumble();
        switch(this.side)
        {
            case DevicePortion.Whole:
            {
                // A whole pad splits the strength evenly, so a strength of 1 gives 0.5 on each
                // motor.
                SetRumble(percentStrength, 0.5f, 0.5f);
                break;
            }
            case DevicePortion.Left:
            {
                SetRumble(percentStrength, 1f, w);
                break;
            }
            case DevicePortion.Right:
            {
                SetRumble(percentStrength, w, 1f);
                break;
            }
        }
    }

    /// <summary>
    /// Directly sets the rumble strengths for each directional motor.
    /// Different devices with different form factors and different manufacturers & driver standards will have different effects
    /// you can set and control.
    /// Most controllers have 2 rumble motors.
    /// </summary>
    private void SetRumble(
        float percentStrength,
        float leftStrength,
        float rightStrength
    )
    {
        if(this.physicalDevice == null) return;
        float strength = percentStrength;
        switch(this.physicalDevice.DeviceStyle)
        {
            case InputDeviceStyle.Unknown:
            case InputDeviceStyle.PlayStation2:
            case InputDeviceStyle.PlayStation3:
            case InputDeviceStyle.PlayStation4:
            {
                strength *= 1f;
                break;
            }
            case InputDeviceStyle.Xbox360:
            case InputDeviceStyle.XboxOne:
            {
                strength *= 1f;
                break;
            }
            case InputDeviceStyle.NintendoSwitchHandheld:
            {
                strength *= 1f;
                break;
            }
        }
        float lstr = strength * leftStrength;
        float rstr = strength * rightStrength;
        // When both motor values are zero or negative, vibration is stopped outright instead of
        // sending negative strengths.
        if(lstr <= 0.0f && rstr <= 0.0f) this.physicalDevice.StopVibration();
        else this.physicalDevice.Vibrate(leftStrength * strength, rightStrength * strength);
    }

    /// <summary>
    /// Indirectly sets the rumble strength for a given amount of time.
    /// This passes through a method which interpolates the effect over time using gamedta delta time.
    /// This is a stackable method.
    /// Use negative values to subtract from the rumble strength as needed.
    /// </summary>
    public void AddRumble(float strength, float duration, bool adjusted = false)
    {
        rumble.AddForSeconds(strength, duration, adjusted, -1);
    }

    /// <summary>
    /// Adds a short, light rumble.
    /// </summary>
    public void AddRumble()
    {
        this.AddRumble(0.25f, 0.25f, false);
    }

    /// <summary>
    /// Clears all currently set rumble to this device.
    /// </summary>
    public void ClearRumble()
    {
        this.rumble.Clear();
        // The device is driven to the cleared strength straight away instead of waiting for the
        // next rumble change.
        this.UpdateRumble();
    }

    public float GetRumble()
    {
        return this.rumble.Collapse();
    }

    public void UpdateRumble()
    {
        SetRumble(this.rumble.Collapse());
    }

    /// <summary>
    /// Clears all controllers from any vibration
    /// </summary>
    public static void ClearAllRumble()
    {
        VirtualDevice[] devices = Platform.instance.GetVirtualDevices().ToArray();
        for(int i = 0; i < devices.Length; i++)
        {
            var device = devices[i];
            device.ClearRumble();
        }
    }

    /// <summary>
    /// Sets the color for this device.
    /// Calls from the right portion of a device are ignored.
    /// </summary>
    public void SetColor(Color color)
    {
        // Only the left or whole portion sets the light, so on a shared pad the light follows the
        // left player's colour.
        if(this.side == DevicePortion.Right) return;
        this._color = color;
        if(this.physicalDevice != null) this.physicalDevice.SetLightColor(this._color);
    }

    /// <summary>
    /// Creates dual audio effects (or not) based on device types.
    /// </summary>
    public void PlayAudio(AudioSource source, bool dualPlay = false)
    {
        Platform.instance.PlayControllerAudio(source, this, dualPlay);
    }

    public void DestroyBindings()
    {
        if(this.bindingsMenu != null) this.bindingsMenu.Destroy();
        if(this.bindingsVehicle != null) this.bindingsVehicle.Destroy();
        if(this.bindingsAfterdeath != null) this.bindingsAfterdeath.Destroy();
        this.bindingsMenu = null;
        this.bindingsVehicle = null;
        this.bindingsAfterdeath = null;
    }

    public override int GetHashCode()
    {
        int hash = 0;
        // The hash uses the same two fields as Equals, so the two halves of one pad are different
        // keys.
        hash += (hash * 7 ^ (this.physicalDevice == null ? 0 : this.physicalDevice.GetHashCode()));
        hash += (hash * 7 ^ this.side.GetHashCode());
        return hash;
    }

    public override bool Equals(object obj)
    {
        if(obj == null) return false;
        VirtualDevice other = obj as VirtualDevice;
        if(other == null) return false;
        // Two wrappers are equal when they share a physical device and side, even with different
        // bindings or rumble.
        return (other.physicalDevice == this.physicalDevice) && other.side == this.side;
    }

    /// <summary>
    /// A null wrapper converts to a null InputDevice instead of throwing.
    /// </summary>
    public static implicit operator InputDevice(VirtualDevice controller) => controller == null ? null : controller.physicalDevice;
    /// <summary>
    /// Lets a VirtualDevice be tested directly in a condition; it is true whenever the reference is
    /// not null, even if no pad is attached.
    /// </summary>
    public static implicit operator bool(VirtualDevice device) => device != null;
}
