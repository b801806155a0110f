using UnityEngine;

/// <summary>
/// Scrolls the credits pivot upward at 100 units per second of unscaled time while the canvas is
/// open, wrapping back to the start once it passes the pivot's height, and closes on the Back
/// input.
/// </summary>
public class CreditsCanvas : UnitySingleton<CreditsCanvas> {
    public RectTransform pivot;
    public RectTransform container;

    private Canvas canvas;
    private CanvasZoomer zoomer;
    private const float scrollSpeed = 100f;
    private bool scrolling = false;

    private void Start() {
        canvas = GetComponent<Canvas>();
        zoomer = GetComponent<CanvasZoomer>();
        zoomer.Init();
    }

    public void Open() {
        SetButtons();
        ResetPosition();
        scrolling = true;
        zoomer.Open(false, null);
    }

    private void Close() {
        scrolling = false;
        MainMenuCanvas.instance.Back();
        zoomer.Close(true);
    }

    private void ResetPosition() {
        // Starts the pivot 80 units short of the container's height below zero; a 1000-high
        // container starts at -920 and reaches -820 after one second.
        SetPosition(-container.rect.height + 80);
    }

    private void Update() {
        if (canvas.enabled) {
            if (scrolling) {
                // Unscaled time keeps the scroll moving even when the game's time scale is zero.
                SetPosition(GetPosition() + Time.unscaledDeltaTime * scrollSpeed);
            }
            if (XMBRow.Back()) {
                Close();
            }
        }
    }

    private void SetPosition(float pos) {
        if (pos > pivot.rect.height) {
            ResetPosition();
            return;
        }
        var posObj = pivot.anchoredPosition;
        posObj.y = pos;
        pivot.anchoredPosition = posObj;
    }

    private float GetPosition() {
        return pivot.anchoredPosition.y;
    }

    private void SetButtons() {
        StatusBar.instance.SetActions(Platform.MenuActionSet.Back);
    }
}
