/*
 * Displays the button glyph bound to one menu action on the platform's master device, and
 * refreshes it when a device is updated or bound or a user changes. The enum value's name is used
 * as the action name, so each MenuActionSet.ActionName entry must match an action in the menu
 * bindings.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ButtonImageUI : MonoBehaviour {
    [Readonly]
    [SerializeField]
    private Image image;
    [Tooltip("The action to display")]
    public MenuActionSet.ActionName Action;
    [Tooltip("The current sprite")]
    public Sprite sprite;

    private void Awake() {
        image = GetComponent<Image>();
    }

    private void Start() {
        Platform.instance.OnDeviceUpdated += OnDeviceChanged;
        Platform.instance.OnDeviceBound += OnDeviceChanged;
        Platform.instance.OnUserUpdated += OnUserUpdated;
    }

    private void OnDestroy() {
        if (Platform.exists) {
            Platform.instance.OnDeviceUpdated -= OnDeviceChanged;
            Platform.instance.OnDeviceBound -= OnDeviceChanged;
            Platform.instance.OnUserUpdated -= OnUserUpdated;
        }
    }

    private void OnDeviceChanged(VirtualDevice device) {
        UpdateButton();
    }

    private void OnUserUpdated(User user) {
        UpdateButton();
    }

    [Button("Update Sprite")]
    public void UpdateButton() {
        // Also reachable from the inspector button; outside play mode the action sets are empty,
        // so it logs and stops.
        if (!Application.isPlaying) {
            Debug.LogError("Cannot update the button without the game running. Requires ActionSets to be populated!");
            return;
        }
        InControl.PlayerAction action = Platform.MasterDevice.bindingsMenu.GetPlayerActionByName(Action.ToString());
        image.sprite = sprite = ButtonImages.GetMasterSprite(action);
    }
}
