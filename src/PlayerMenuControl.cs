/*
 * Draws one controller icon per player slot on the join menu, using each slot's virtual device,
 * player colour and controller style. Each frame in the menu, UpdateDisplay picks the sprite set
 * for each device, bounces the icon when a button is pressed, and fills the image for a whole
 * controller or for one half of a split one. Empty slots show a faint outline, but only the first
 * empty slot, and only while fewer than four left or whole devices come before it. Sprite sets are
 * chosen from the device's style, or from the platform when no physical device is known.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using InControl;

public class PlayerMenuControl : UnitySingleton<PlayerMenuControl>
{
    [Serializable]
    public struct ControllerImage
    {
        public Sprite WholeDevice;
        public Sprite LeftDevice;
        public Sprite RightDevice;

        public Sprite Outline;
        public float FillAmount;

        /// <summary>
        /// Left and Right fall back to the whole-device sprite when no side sprite is assigned.
        /// </summary>
        public Sprite GetSprite(DevicePortion side)
        {
            switch (side)
            {
                case DevicePortion.Left:
                    return LeftDevice ? LeftDevice : WholeDevice;
                case DevicePortion.Right:
                    return RightDevice ? RightDevice : WholeDevice;
            }
            return this.WholeDevice;
        }
    }

    public ControllerImage imageDefaut;
    public ControllerImage imagePlaystation;
    public ControllerImage imageXbox;
    public ControllerImage imageSwitch;
    public ControllerImage imageSwitchJoycon;
    public ControllerImage imageSwitchPro;
    bool previousEightPlayerMode;
	
    [Serializable]
    public class ControllerIndicator {
        public Image image;
        public Image outline;

        private float popTime;
        public void Pop() {
            popTime = Time.time;
        }

        /// <summary>
        /// The height comes from the time since the last Pop divided by popSpeed, run through the
        /// curve and scaled by popSize. For example, 0.125 seconds after a pop with a popSpeed of
        /// 0.25, the curve is read at 0.5.
        /// </summary>
        public void Update(AnimationCurve popCurve, float popSpeed, float popSize) {
            Vector3 tmp = image.rectTransform.anchoredPosition;
            var scale = (Time.time - popTime) / popSpeed;
            tmp.y = popCurve.Evaluate(scale) * popSize;
            image.rectTransform.anchoredPosition = tmp;
        }
    }

    public ControllerIndicator[] playerIndicators;

    public AnimationCurve animationPop;
    public float popSpeed = 0.25f;
    /// <summary>
    /// Not public, so it stays at 5.5 and does not show in the inspector.
    /// </summary>
    float popSize = 5.5f;

    public CanvasGroup[] groups;

    void Awake()
    {
        previousEightPlayerMode = !Globals.instance.eightPlayerMode;
    }

    void Update()
    {
        if (GameController.instance.state == GameController.State.Menu)
        {
            UpdateDisplay();
        }
    }

    public int playersEnabledCount;

    [Obsolete]
    public bool SplitOrFlipPressed(int controller)
    {
        return false;
    }

    bool updateGfx;

    public void UpdateDisplay()
    {
        var emptyControllersCount = 0;
        var fullDevicesCount = 0;
        // Slots are handled in index order, so both counters only reflect the slots before the
        // current one.
        for (int i = 0; i < playerIndicators.Length; i++)
        {
            var device = Platform.instance.GetVirtualDevice(i);
            var color = Globals.instance.GetPlayerColour(i);

            var controllerImage = GetControllerImage(device);
            

            var playerIndicator = playerIndicators[i];
            playerIndicator.Update(animationPop, popSpeed, popSize);


            if (device == null)
            {
                // Once four left or whole devices have been seen, the counter is raised before the
                // outline check, so this empty slot gets no outline either.
                if (fullDevicesCount >= 4)
                {
                    emptyControllersCount++;
                }
                playerIndicator.image.fillAmount = 0;
                playerIndicator.outline.color = new Color(1f,1f,1f, 0.25f);
                playerIndicator.outline.sprite = controllerImage.Outline;
                // Only the first empty slot with nothing blocking it gets an outline; the counter
                // is raised just below, so every later empty slot gets 0.
                playerIndicator.outline.fillAmount = emptyControllersCount > 0 ? 0 : 1;

                emptyControllersCount++;
                continue;
            }

            if (device.AnyButtonWasPressed)
            {
                playerIndicator.Pop();
            }
            
            playerIndicator.image.color = color;
            playerIndicator.image.sprite = controllerImage.GetSprite(device.side);


            playerIndicator.outline.color = color;
            playerIndicator.outline.sprite = controllerImage.Outline;


            switch (device.side)
            {
                case DevicePortion.Whole:
                    playerIndicator.image.fillAmount = 1;
                    playerIndicator.outline.fillAmount = 0f;
                    // Whole and left devices count toward the four-device limit; right halves do
                    // not.
                    fullDevicesCount++;
                    break;
                case DevicePortion.Left:
                    // A split controller shows only part of the sprite, filled from its own side
                    // by the style's FillAmount.
                    playerIndicator.image.fillAmount = controllerImage.FillAmount;
                    playerIndicator.image.fillOrigin = (int)Image.OriginHorizontal.Left;
                    playerIndicator.outline.fillAmount = 1f;
                    fullDevicesCount++;
                    break;
                case DevicePortion.Right:
                    playerIndicator.image.fillAmount = controllerImage.FillAmount;
                    playerIndicator.image.fillOrigin = (int)Image.OriginHorizontal.Right;
                    playerIndicator.outline.fillAmount = 1f;
                    break;
            }

        }
    }

    public void enablePlayer(int playerIdentifier)
    {
        UpdateDisplay();
    }

    /// <summary>
    /// Identifiers below 4 also disable the slot four places higher. The display is redrawn once
    /// for each call in the chain, so twice.
    /// </summary>
    public void disablePlayer(int playerIdentifier)
    {
        if (playerIdentifier < 4)
        {
            disablePlayer(playerIdentifier + 4);
        }
        UpdateDisplay();
    }

    public ControllerImage GetControllerImage(VirtualDevice device)
    {
        // When no physical device is known the art follows the platform; Windows uses the Xbox set
        // and unknown platforms use the default set.
        if (device == null || device.physicalDevice == null)
        {
            switch (Platform.instance.Type)
            {
                default:
                    return imageDefaut;
                case PlatformType.Windows:
                case PlatformType.Xbox:
                    return imageXbox;
                case PlatformType.PlayStation4:
                    return imagePlaystation;
                case PlatformType.NintendoSwitch:
                    return imageSwitchJoycon;
            }
        }

        switch (device.physicalDevice.DeviceStyle)
        {
            default:
            case InputDeviceStyle.Unknown:
                return imageDefaut;

            case InputDeviceStyle.Xbox360:
            case InputDeviceStyle.XboxOne:
                return imageXbox;

            case InputDeviceStyle.PlayStation2:
            case InputDeviceStyle.PlayStation3:
            case InputDeviceStyle.PlayStation4:
                return imagePlaystation;

            case InputDeviceStyle.NintendoSwitchHandheld:
                return imageSwitch;

            case InputDeviceStyle.NintendoSwitchJoycon:
                return imageSwitchJoycon;

            case InputDeviceStyle.NintendoSwitchPro:
                return imageSwitchPro;
        }
    }
}
