/*
 * Resolves the sprite to show as a button prompt for an input action, from either a keyboard key
 * or a controller control. Awake turns each Inspector-filled array into a dictionary keyed by key
 * or control type. The static helpers choose between the keyboard path and the controller path
 * from the device's attachment and the Platform settings. The instance GetSprite overloads then
 * look up the table for the device style, and any failed lookup ends in missingSprite rather than
 * null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using InControl;

public class ButtonImages : UnitySingleton<ButtonImages> {
    /// <summary>
    /// Fallback returned by both instance lookups whenever a table has no entry or the entry's
    /// chosen sprite is null.
    /// </summary>
    [SerializeField]
    public Sprite missingSprite;
    [SerializeField]
    private ControlMapEntryKey[] mappingKey;
    [SerializeField]
    private ControlMapEntryICT[] mappingDefault;
    [SerializeField]
    private ControlMapEntryICT[] mappingPS4;
    [SerializeField]
    private ControlMapEntryICT[] mappingSwitch;
    [SerializeField]
    private ControlMapEntryICT[] mappingSwitchRotated;

    /// <summary>
    /// Built in Awake from the serialized arrays; they stay null until then, so no lookup may run
    /// before Awake.
    /// </summary>
    private Dictionary<Key, ControlMapEntryKey> d_mappingKey;
    private Dictionary<InputControlType, ControlMapEntryICT> d_mappingDefault;
    private Dictionary<InputControlType, ControlMapEntryICT> d_mappingPS4;
    private Dictionary<InputControlType, ControlMapEntryICT> d_mappingSwitch;
    private Dictionary<InputControlType, ControlMapEntryICT> d_mappingSwitchRotated;

    private void Awake() {
        d_mappingDefault = CreateMap(mappingDefault);
        d_mappingPS4 = CreateMap(mappingPS4);
        d_mappingSwitch = CreateMap(mappingSwitch);
        d_mappingSwitchRotated = CreateMap(mappingSwitchRotated);
        d_mappingKey = CreateMap(mappingKey);
    }

    [Obsolete("For menu actions, use GetMasterSprite instead. For everything else use GetSprite(VirtualDevice, PlayerAction, bool)", true)]
    public static Sprite GetSprite(PlayerAction action, bool hold = false, DevicePortion portion = DevicePortion.Whole) {
        var useKeys = action.Device == null || !action.Device.IsAttached;
        if (useKeys || action.LastControlType == InputControlType.None) {
            return instance.GetSprite(action.LastKey);
        }
        return instance.GetSprite(action.Device.DeviceStyle, action.LastControlType, hold, portion);
    }
    public static Sprite GetMasterSprite(PlayerAction action, bool hold = false) {
        return GetSprite(Platform.MasterPlayer.device, action, hold);
    }
    public static Sprite GetSprite(VirtualDevice device, PlayerAction action, bool hold = false) {
        if(action == null) {
            Debug.LogError("Cannot get a button sprite for a null action.");
            return null;
        }
        // An action whose last input was not a controller control (None) shows its keyboard key
        // whenever the platform allows a keyboard, whatever device is passed.
        if(Platform.instance.AllowKeyboard && action.LastControlType == InputControlType.None) {
            return instance.GetSprite(action.LastKey);
        }

        // A null or detached device counts as keyboard. Where the keyboard is not allowed, the
        // prompt instead uses the platform's default controller style, with the device side as
        // portion, or Whole when there is no device.
        bool isKeyboard = device == null || !device.isAttached;
        if (isKeyboard) {
            if (Platform.instance.AllowKeyboard) {
                return instance.GetSprite(action.LastKey);
            }
            return instance.GetSprite(Platform.instance.DefaultDeviceStyle, action.LastControlType, hold, device == null ? DevicePortion.Whole : device.side);
        }

        // The device side is passed as portion so that a single side of a Nintendo controller can
        // pick the rotated table.
        return instance.GetSprite(device.physicalDevice.DeviceStyle, action.LastControlType, hold, device.side);
    }
    public Sprite GetSprite(InputDeviceStyle style, InputControlType type, bool hold = false, DevicePortion portion = DevicePortion.Whole) {
        ControlMapEntryICT map;
        // PlayStation styles use the PS4 table, Nintendo styles the Switch tables, and Xbox360 and
        // every other style the default table.
        switch (style) {
            case InputDeviceStyle.PlayStation2:
            case InputDeviceStyle.PlayStation3:
            case InputDeviceStyle.PlayStation4:
            case InputDeviceStyle.PlayStationVita:
                if (!d_mappingPS4.TryGetValue(type, out map)) {
                    map = null;
                }
                break;
            case InputDeviceStyle.NintendoNES:
            case InputDeviceStyle.NintendoSNES:
            case InputDeviceStyle.Nintendo64:
            case InputDeviceStyle.NintendoGameCube:
            case InputDeviceStyle.NintendoSwitchHandheld:
            case InputDeviceStyle.NintendoSwitchJoycon:
            case InputDeviceStyle.NintendoSwitchPro:
                // For a partial device (side not Whole) the rotated table is tried first; if it
                // lacks the type, the plain Switch table is used.
                if (portion != DevicePortion.Whole) {
                    if (d_mappingSwitchRotated.TryGetValue(type, out map)) {
                        break;
                    }
                }
                if (!d_mappingSwitch.TryGetValue(type, out map)) {
                    map = null;
                }
                break;
            case InputDeviceStyle.Xbox360:
            default:
                if (!d_mappingDefault.TryGetValue(type, out map)) {
                    map = null;
                }
                break;
        }
        // Example: hold true with an entry whose hold sprite is unset gives null here, so the
        // fallback below is used.
        var sprite = map == null ? null : (!hold ? map.sprite : map.hold);
        if (sprite == null) {
            // A missing hold sprite falls back without a warning; only a missing press sprite is
            // logged.
            if (hold) {
                return missingSprite;
            }
            Debug.LogWarning("Missing Sprite for " + style + ": " + type + (!hold ? string.Empty : " (hold)"));
            return missingSprite;
        }
        return sprite;
    }
    public Sprite GetSprite(Key key, bool hold = false) {
        ControlMapEntryKey map;
        // An unmapped key returns the fallback without a warning, while a mapped key with no
        // sprite is logged.
        if (!d_mappingKey.TryGetValue(key, out map)) {
            return missingSprite;
        }
        var sprite = !hold ? map.sprite : map.hold;
        if (sprite == null) {
            Debug.LogWarning("Missing Sprite for KEY: " + key + (!hold ? string.Empty : " (hold)"));
            return missingSprite;
        }
        return sprite;
    }


    #region EDITOR
    /// <summary>
    /// Inspector context menus that replace a table with fresh entries carrying only control types,
    /// dropping any sprites already assigned; the key and rotated Switch tables have no such menu.
    /// </summary>
    [ContextMenu("Clear Defaults")]
    private void InitializeDefault() {
        mappingDefault = CreateDefaultArray();
    }
    [ContextMenu("Clear PS4")]
    private void InitializePS4() {
        mappingPS4 = CreateDefaultArray();
    }
    [ContextMenu("Clear Switch")]
    private void InitializeSwitch() {
        mappingSwitch = CreateDefaultArray();
    }
    /// <summary>
    /// Lists 24 standard controls (face buttons, d-pad, both sticks with their directions and
    /// clicks, bumpers, triggers, Back, Start), each with null sprites.
    /// </summary>
    private ControlMapEntryICT[] CreateDefaultArray() {
        return new ControlMapEntryICT[]{
            new ControlMapEntryICT(InputControlType.Action1),
            new ControlMapEntryICT(InputControlType.Action2),
            new ControlMapEntryICT(InputControlType.Action3),
            new ControlMapEntryICT(InputControlType.Action4),

            new ControlMapEntryICT(InputControlType.DPadUp),
            new ControlMapEntryICT(InputControlType.DPadDown),
            new ControlMapEntryICT(InputControlType.DPadLeft),
            new ControlMapEntryICT(InputControlType.DPadRight),

            new ControlMapEntryICT(InputControlType.LeftStickUp),
            new ControlMapEntryICT(InputControlType.LeftStickDown),
            new ControlMapEntryICT(InputControlType.LeftStickLeft),
            new ControlMapEntryICT(InputControlType.LeftStickRight),
            new ControlMapEntryICT(InputControlType.LeftStickButton),

            new ControlMapEntryICT(InputControlType.LeftBumper),
            new ControlMapEntryICT(InputControlType.LeftTrigger),

            new ControlMapEntryICT(InputControlType.RightStickUp),
            new ControlMapEntryICT(InputControlType.RightStickDown),
            new ControlMapEntryICT(InputControlType.RightStickLeft),
            new ControlMapEntryICT(InputControlType.RightStickRight),
            new ControlMapEntryICT(InputControlType.RightStickButton),

            new ControlMapEntryICT(InputControlType.RightBumper),
            new ControlMapEntryICT(InputControlType.RightTrigger),

            new ControlMapEntryICT(InputControlType.Back),
            new ControlMapEntryICT(InputControlType.Start),
        };
    }
    #endregion
    /// <summary>
    /// Indexer assignment means a later entry with the same type replaces an earlier one; a null
    /// array throws at map.Length.
    /// </summary>
    private Dictionary<InputControlType, ControlMapEntryICT> CreateMap(ControlMapEntryICT[] map) {
        var dict = new Dictionary<InputControlType, ControlMapEntryICT>(map.Length);
        foreach (var s in map) {
            dict[s.type] = s;
        }
        return dict;
    }
    private Dictionary<Key, ControlMapEntryKey> CreateMap(ControlMapEntryKey[] map) {
        var dict = new Dictionary<Key, ControlMapEntryKey>(map.Length);
        foreach (var s in map) {
            dict[s.type] = s;
        }
        return dict;
    }

    /// <summary>
    /// One table row: sprite is the press prompt and hold the hold prompt; an unset one counts as
    /// missing in GetSprite.
    /// </summary>
    [Serializable]
    public class ControlMapEntryICT {
        public InputControlType type;
        public Sprite sprite;
        public Sprite hold;

        public ControlMapEntryICT() {

        }
        public ControlMapEntryICT(InputControlType type) {
            this.type = type;
        }
    }
    [Serializable]
    public class ControlMapEntryKey {
        public Key type;
        public Sprite sprite;
        public Sprite hold;

        public ControlMapEntryKey() {

        }
        public ControlMapEntryKey(Key type) {
            this.type = type;
        }
    }
}
