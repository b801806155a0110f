/*
 * Runs a free-fly photo camera that is opened from the pause menu. Open copies the gameplay
 * camera's pose after two end-of-frame waits. Update then reads keyboard and menu-action input
 * each frame to rotate, move and zoom the camera, change its field of view, take screenshots, and
 * step or unpause the game. LateUpdate can aim the camera at a chosen player and move it along
 * with that player. One static Camera is built from a prefab under this object the first time
 * Start runs and is reused after that, and Update and LateUpdate only act while open is true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;

public class PhotoModeCamera : UnitySingleton<PhotoModeCamera> {
    public const bool TRAILER_MODE_CAMERA = false;

    public float lookSpeedH = 2f;
    public float lookSpeedV = 2f;
    public float zoomSpeed = 2f;
    public float dragSpeed = 6f;

    /// <summary>
    /// Static and built only once, because Start checks for null, so every later Open reuses the
    /// same camera object.
    /// </summary>
    private static Camera cam;
    public bool open;
    public PlayerObj target;

    public LocalizedTerm takePhoto;
    public LocalizedTerm resetCamera;
    public LocalizedTerm nextTarget;

    private Vector3 currentOffset;
    private bool followMode;
    private MouseLook mouseLook;
    public GameObject indicator;
    private Transform indicatorInstance;
    public Canvas hackCanvas;
    public RawImage hackRawImage;
    public RawImage hackRawImage2;

    public RenderTexture hackRenderTexture;
    public RenderTexture hackRenderTexture2;

    private bool singleDisplayMode;

    private bool setToReopen;
    public AnimationCurve multiplyStepCurve;
    /// <summary>
    /// Index passed to multiplyStepCurve. The number keys set it to a value from 1 to 10, and it
    /// starts at 5.
    /// </summary>
    private int currentMultiplyStep = 5;
    public float fovSpeed = 1f;

    void Start() {
        hackCanvas.gameObject.SetActive(false);
        // Open also calls Start, so this null check stops a second camera from being created on
        // each open.
        if (cam == null) {
            GameObject instance = Instantiate(GameEventSingleton<CameraController>.instance.photoModeCameraPrefab, transform);
            cam = instance.GetComponent<Camera>();
            // Setting the local transform to identity puts the camera exactly on this object's
            // pose, so moving this transform moves the view.
            cam.transform.localPosition = Vector3.zero;
            cam.transform.localRotation = Quaternion.identity;
            cam.transform.localScale = Vector3.one;
        }

        mouseLook = GetComponentInChildren<MouseLook>(true);
        singleDisplayMode = true;

    }

    public void Open() {
        Debug.LogError("Bindings are not completed for Photomode Camera!");
        // Only acts while the game is in the pause menu and photo mode is not already open, so a
        // repeated call does nothing.
        if (GameController.instance.state == GameController.State.PauseMenu && !open) {
            open = true;
            setToReopen = false;
            Start();
            cam.enabled = true;
            cam.gameObject.SetActive(true);
            gameObject.SetActive(true);
            GameController.instance.Blur = false;
            // The camera pose is copied two end-of-frame waits later, not right away.
            StartCoroutine(ResetPositionAfterOneFrame());
            // With no target, LateUpdate leaves the rotation alone until NextTarget picks a
            // player.
            target = null;
            SetButtons();
        }
    }

    /// <summary>
    /// Replaces the status bar prompts with the photo-mode actions. UnPauseForOneFrame and
    /// ReOpenOnPauseIfAppropriate call it again so the prompts come back.
    /// </summary>
    public void SetButtons() {
        MenuActionSet actionSet = Platform.MenuActionSet;
        UnitySingleton<StatusBar>.instance.SetActions(new ActionButton[] {
            new ActionButton(actionSet.Select, takePhoto),
            new ActionButton(actionSet.Back),
            new ActionButton(actionSet.Reset, resetCamera),
            new ActionButton(actionSet.Customise, nextTarget),
            new ActionButton(actionSet.StartGame),
        });
    }

    /// <summary>
    /// followMode and currentMultiplyStep are not reset here, so they carry over to the next Open.
    /// Open clears target itself.
    /// </summary>
    public void Close() {
        open = false;
        setToReopen = false;
        UnitySingleton<StatusBar>.instance.dontShowOverride = false;
        cam.enabled = false;
        cam.gameObject.SetActive(false);
        gameObject.SetActive(false);
        GameController.instance.Blur = true;
    }

    /// <summary>
    /// Leaves photo mode open but hides the status bar, and sets setToReopen so that
    /// ReOpenOnPauseIfAppropriate later restores the photo-mode prompts.
    /// </summary>
    public void UnPause() {
        GameController.instance.Pause();
        UnitySingleton<StatusBar>.instance.dontShowOverride = true;
        setToReopen = true;
    }

    /// <summary>
    /// Always shows the status bar again, but only puts the photo-mode prompts back if UnPause set
    /// the flag.
    /// </summary>
    public void ReOpenOnPauseIfAppropriate() {
        UnitySingleton<StatusBar>.instance.dontShowOverride = false;
        Debug.Log("reopen: setToReopen = " + setToReopen);
        if (setToReopen) {

            SetButtons();
        }
    }

    IEnumerator ResetPositionAfterOneFrame() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        ResetPosition();
    }

    /// <summary>
    /// Copies position, rotation, scale and field of view from the current gameplay camera. Any
    /// exception, such as no current camera, is ignored and leaves the pose as it was.
    /// </summary>
    public void ResetPosition() {
        try {
            Camera currentCamera = GameEventSingleton<CameraController>.instance.GetCurrentCamera().camera;
            transform.position = currentCamera.transform.position;
            transform.rotation = currentCamera.transform.rotation;
            transform.localScale = currentCamera.transform.localScale;
            cam.fieldOfView = currentCamera.fieldOfView;
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Cycles through no target, then player 0, and on to the last player, then back to no target.
    /// With three players: null→0→1→2→null. The look-at offset is cleared on every switch. A target
    /// that is not in the array stays the same, and an empty array makes the first step throw.
    /// </summary>
    public void NextTarget() {
        currentOffset = Vector3.zero;
        if (target == null) {
            target = GameController.instance.playersEnabled[0];
        }
        else {
            for (int i = 0; i < GameController.instance.playersEnabled.Length; i++) {
                if (GameController.instance.playersEnabled[i] == target) {
                    if (i == GameController.instance.playersEnabled.Length - 1) {
                        target = null;
                    }
                    else {
                        target = GameController.instance.playersEnabled[i + 1];
                    }
                    break;
                }
            }
        }
    }

    void Update() {
        if (open) {
            // Keys 1 to 9 pick steps 1 to 9, and key 0 picks step 10.
            if (Input.GetKeyDown(KeyCode.Alpha1)) {
                currentMultiplyStep = 1;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2)) {
                currentMultiplyStep = 2;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3)) {
                currentMultiplyStep = 3;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4)) {
                currentMultiplyStep = 4;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5)) {
                currentMultiplyStep = 5;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha6)) {
                currentMultiplyStep = 6;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha7)) {
                currentMultiplyStep = 7;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha8)) {
                currentMultiplyStep = 8;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha9)) {
                currentMultiplyStep = 9;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha0)) {
                currentMultiplyStep = 10;
            }

            // This one multiplier scales look sensitivity and every rotation, movement and
            // field-of-view change below.
            float mult = multiplyStepCurve.Evaluate(currentMultiplyStep);
            mouseLook.sensitivityX = mouseLook.sensitivityY = 1f * mult;

            // No photo is taken while the game state is Menu.
            if (GameController.instance.state != GameController.State.Menu) {
                if (Platform.MenuActionSet.Select.WasPressed || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)) {
                    StartCoroutine(HideDisplayTakePhotoAndShowDisplay());
                }
            }

            if (Platform.MenuActionSet.Reset.WasPressed || Input.GetKeyDown(KeyCode.R)) {
                ResetPosition();
            }
            if (Platform.MenuActionSet.Previous.WasPressed || Input.GetKeyDown(KeyCode.T)) {
                NextTarget();
            }
            if (Platform.MenuActionSet.StartGame.WasPressed || Input.GetKeyDown(KeyCode.Space)) {
                UnPause();
            }
            if (Platform.MenuActionSet.Back.WasPressed || Input.GetKeyDown(KeyCode.Escape)) {
                Close();
            }
            if (Platform.MenuActionSet.Next.WasPressed || Input.GetKeyDown(KeyCode.F)) {
                NextFrame();
            }
            if (Input.GetKeyDown(KeyCode.G)) {
                followMode = !followMode;
            }

            // While O is held, the arrow keys do not rotate the camera, and the movement keys
            // shift the look-at offset on the target instead of moving the camera.
            bool holdForLookAt = Input.GetKey(KeyCode.O);

            float x = lookSpeedH * Platform.MenuActionSet.PerPlayerHorizontal.Value;
            float y = lookSpeedV * Platform.MenuActionSet.PerPlayerVertical.Value;
            // Pitch turns around the local X axis and yaw around the world Y axis, so the horizon
            // does not roll. These rotations are not scaled by frame time.
            transform.Rotate(y * mult, 0f, 0f, Space.Self);
            transform.Rotate(0f, x * mult, 0f, Space.World);


            float dragX = dragSpeed * Platform.MenuActionSet.Horizontal.Value * Time.unscaledDeltaTime;
            float dragY = dragSpeed * Platform.MenuActionSet.Vertical.Value * Time.unscaledDeltaTime;

            x = lookSpeedH * (Input.GetKey(KeyCode.LeftArrow) ? -1f : (Input.GetKey(KeyCode.RightArrow) ? 1f : 0f));
            y = lookSpeedV * (Input.GetKey(KeyCode.UpArrow) ? -1f : (Input.GetKey(KeyCode.DownArrow) ? 1f : 0f));

            if (!holdForLookAt) {
                transform.Rotate(y * mult, 0f, 0f, Space.Self);
                transform.Rotate(0f, x * mult, 0f, Space.World);
            }

            // Movement uses unscaled frame time so it still works while game time is paused.
            dragX = dragSpeed * Time.unscaledDeltaTime * (Input.GetKey(KeyCode.A) ? -1f : (Input.GetKey(KeyCode.D) ? 1f : 0f));
            dragY = dragSpeed * Time.unscaledDeltaTime * (Input.GetKey(KeyCode.LeftControl) ? -1f : (Input.GetKey(KeyCode.LeftShift) ? 1f : 0f));
            float scrollAmount = zoomSpeed * Time.unscaledDeltaTime * (Input.GetKey(KeyCode.S) ? -1f : (Input.GetKey(KeyCode.W) ? 1f : 0f));

            if (holdForLookAt) {
                // -Vector3.left is +X, so D moves the aim point to the target's right.
                currentOffset += -Vector3.left * dragX * mult;
                currentOffset += Vector3.up * dragY * mult;
                currentOffset += Vector3.forward * scrollAmount * mult;
            }
            else {
                transform.Translate(dragX * mult, dragY * mult, 0f, Space.Self);
                transform.Translate(0f, 0f, scrollAmount * mult, Space.Self);
            }

            // Equals narrows the field of view (zooming in) and Minus widens it. There is no
            // clamp.
            float fovChange = fovSpeed * Time.unscaledDeltaTime * (Input.GetKey(KeyCode.Equals) ? -1f : (Input.GetKey(KeyCode.Minus) ? 1f : 0f));
            cam.fieldOfView += fovChange * mult;

        }
    }

    /// <summary>
    /// Runs after Update. In follow mode the camera moves by however far the target moved since the
    /// last frame. previousTargetPosition is updated even when follow mode is off, so turning it on
    /// causes no jump.
    /// </summary>
    void LateUpdate() {
        if (open && target != null) {
            if (followMode) {
                Vector3 targetDeltaPosition = Target - previousTargetPosition;
                transform.position += targetDeltaPosition;
            }
            previousTargetPosition = Target;

            transform.LookAt(Target);
        }
    }

    Vector3 previousTargetPosition;

    /// <summary>
    /// The aim point is the vehicle's centre anchor, with currentOffset applied in that anchor's
    /// local space, so the offset turns with the vehicle.
    /// </summary>
    Vector3 Target {
        get {
            Transform anchor = target.vehicleController.GetAnchorPoint(PickupAnchor.Center);
            return anchor.TransformPoint(currentOffset);
        }
    }

    /// <summary>
    /// Counts screenshot coroutines so that only the most recent one shows the status bar again.
    /// </summary>
    static int currentCoroutine = 0;

    IEnumerator HideDisplayTakePhotoAndShowDisplay() {
        currentCoroutine++;
        int thisCoroutine = currentCoroutine;
        // If there are two presses within 0.1 s, the first coroutine sees the counter at 2 against
        // its own 1 and leaves the bar hidden, and the second shows it.
        UnitySingleton<StatusBar>.instance.dontShowOverride = true;
        // Waits until the end of the frame in which the bar was hidden before capturing.
        yield return new WaitForEndOfFrame();
        TakeScreenshot();
        yield return new WaitForSecondsRealtime(0.1f);
        if (currentCoroutine == thisCoroutine) {
            UnitySingleton<StatusBar>.instance.dontShowOverride = false;
        }
    }

    /// <summary>
    /// Sends the camera to display 0 for the capture, then moves it back to display 1. Each change
    /// has two end-of-frame waits around it.
    /// </summary>
    IEnumerator TakeScreenshotAndAlsoSwitchDisplaysForThat() {
        cam.targetDisplay = 0;
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        TakeScreenshot();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        cam.targetDisplay = 1;
    }

    public void TakeScreenshot() {
        string time = Utils.ToUnixTimestamp(DateTime.Now).ToString();
        // The file name comes from the Unix timestamp and is saved under the app's persistent data
        // folder.
        string path = Application.persistentDataPath + "/PartyCrashers_" + time + ".png";
        // A supersize factor of 2 captures at twice the screen resolution.
        ScreenCapture.CaptureScreenshot(path, 2);
        Debug.Log("took screenshot " + path);

    }

    public void NextFrame() {
        StartCoroutine(UnPauseForOneFrame());
    }

    /// <summary>
    /// Calls Pause before and after two end-of-frame waits, then puts the photo-mode prompts back.
    /// </summary>
    IEnumerator UnPauseForOneFrame() {
        GameController.instance.Pause();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        GameController.instance.Pause();
        SetButtons();
    }

    /// <summary>
    /// Switches the camera between display 0 and display 1, and inHackMode is true while it renders
    /// to display 0. In single-display mode the gameplay camera is turned back on when leaving
    /// display 0. The in-game HUD is shown only while the photo camera is on display 1.
    /// </summary>
    public void ToggleHackMode() {
        if (cam.targetDisplay == 0) {
            cam.targetDisplay = 1;
            inHackMode = false;

            if (singleDisplayMode) {
                GameEventSingleton<CameraController>.instance.
                    GetCurrentCamera().camera.enabled = true;
            }
        }
        else {
            cam.targetDisplay = 0;
            inHackMode = true;
        }

        inGameHUDCanvas.enabled = cam.targetDisplay == 1;
    }

    /// <summary>
    /// Sends the camera's output into hackRenderTexture, which is shown through hackCanvas.
    /// SwitchOutOfHackMode undoes this and turns the camera off.
    /// </summary>
    public void SwitchToHackMode() {
        cam.targetTexture = hackRenderTexture;
        hackCanvas.enabled = true;
        inHackMode = true;
        cam.enabled = true;
    }

    public Canvas inGameHUDCanvas;

    public void SwitchOutOfHackMode() {
        cam.targetTexture = null;
        hackCanvas.enabled = false;
        inHackMode = false;
        cam.enabled = false;
    }

    public bool inHackMode;
}
