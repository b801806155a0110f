/*
 * A per-player camera for split-screen play, created under a PlayerObj and detached to follow it.
 * At round start it reads its camera and look-at offsets from two bezier curves, at a position
 * chosen by a per-player modifier. UpdateMovement then eases toward those offsets in the player's
 * local frame at the rate set by the rigidity modifier. UpdateCameraState asks
 * SplitScreenCameraController for the display and viewport rect this player gets. It also sizes a
 * left or right UI canvas to match that rect.
 */
using UnityEngine.Rendering.PostProcessing;
using UnityEngine;

public class SplitScreenCamera : GameCamera {
	public enum UpdateType {
		Update,
		FixedUpdate,
		LateUpdate,
		Disabled
	}

	public UpdateType updateType;
		
	[HideInInspector]
	public PlayerObj playerObj;

	
	public Vector3 storedOffset;
	public Vector3 storedTargetOffset;
	public BezierSpline offsetCurve;
	public BezierSpline targetCurve;
	
	TypedGameModifierRow<PlayerModifierCameraOffset> offsetRow;
	TypedGameModifierRow<PlayerModifierCameraRigidity> rigidityRow;

	public RailFollowingCamera railcam;
	
	public Canvas leftCanvas;
	public Canvas rightCanvas;
	TrackPositionUI[] trackPositionUIs;


	Vector3 targetPosition;
	RectTransform leftViewport;
	RectTransform rightViewport;

	public override Type GetCameraType ()
	{
		return Type.SplitScreen;
	}

	void Start () {
		playerObj = GetComponentInParent<PlayerObj>();
		// Detaching keeps the world position but stops the camera inheriting the car's motion;
		// UpdateMovement does the following instead.
		transform.SetParent(null, true);

		railcam.target = playerObj.transform;
		railcam.enabled = false;

		// Starting Disabled means none of Update, FixedUpdate or LateUpdate moves the camera until
		// updateType is changed.
		updateType = UpdateType.Disabled;

		name += playerObj.playerNumber;
		
		offsetRow = new TypedGameModifierRow<PlayerModifierCameraOffset>(playerObj.playerNumber);			
		rigidityRow = new TypedGameModifierRow<PlayerModifierCameraRigidity>(playerObj.playerNumber);
		camera.enabled = false;
		trackPositionUIs = GetComponentsInChildren<TrackPositionUI>();
		
		InitViewport();
	}

	public override void OnRoundEnd() {
		railcam.enabled = false;
	}
	public override void OnRoundStart() {
		base.OnRoundStart();
		Reset();
		railcam.enabled = true;

		// The modifier's position is the curve parameter, and the target curve is sampled at 1-t:
		// a position of 0.2 reads the offset curve at 0.2 and the target curve at 0.8.
		storedOffset = GetCameraPosition(offsetRow.selected.position);
		storedTargetOffset = GetTargetPosition(offsetRow.selected.position);

		// Snaps to the stored offsets before any easing, so the first lerp starts from them.
		transform.position = storedOffset;
		targetPosition = storedTargetOffset;

		GetComponentInChildren<PostProcessLayer>().OnEnable();

	}

	void Reset() {
		for (int i = 0; i < trackPositionUIs.Length; i ++) 
			trackPositionUIs[i].ShowStartOfRace();
	}
	public void ShowEndOfRace() {
		for (int i = 0; i < trackPositionUIs.Length; i ++) 
			trackPositionUIs[i].ShowEndOfRace();
	}

	bool prevEnabled = true;
	void Update() {
		// Fires only on the enabled-to-disabled transition, hiding both UI canvases along with the
		// camera.
		if (camera.enabled != prevEnabled && !camera.enabled) {
			rightCanvas.enabled = leftCanvas.enabled = false;
		}
		prevEnabled = camera.enabled;
		if (updateType == UpdateType.Update) UpdateMovement();
	}

	public override void OnSceneLoaded ()
	{
		UnitySingleton<SceneLoader>.instance.MoveGameObjectToActiveScene(gameObject);
	}

	public override void OnSceneUnloading ()
	{
		UnitySingleton<SceneLoader>.instance.MoveGameObjectToScene(gameObject, UnitySingleton<SceneLoader>.instance.GetMainScene());
	}

	public override void UpdateCameraState ()
	{
		base.UpdateCameraState();
		if (!isEnabled) {
			camera.enabled = false;
			return;
		}

		// Human players always get a view; AI players get one only when the controller shows AI
		// cameras.
		if (playerObj.playerIsHuman || SplitScreenCameraController.instance.showCamerasForAI)
		{
			if (playerObj.playerIsEnabled) {
				camera.enabled = isEnabled;
				int playerIndex = playerObj.playerHumanIndex;
				if (SplitScreenCameraController.instance.showCamerasForAI) {
					// When AI views are shown, slots are counted among all enabled players, not
					// just humans.
					playerIndex = GameController.instance.GetPlayersEnabledIndex(playerObj.playerNumber);
				}
				// Display numbers from the controller are 1-based, hence numScreens - 1 for the
				// viewport set and numDisplay - 1 for targetDisplay.
				int numDisplay = SplitScreenCameraController.instance.getDisplay(playerIndex);
				int numScreens = SplitScreenCameraController.instance.numberOfScreensOnDisplay(numDisplay);
				var viewports = SplitScreenCameraController.instance.Viewports(numScreens -1 );
				// Turns the global player index into an index among players on the same display.
				// For example, with 3 players on one display, player 2 gets viewport 2 of viewport
				// set 2.
				playerIndex = SplitScreenCameraController.instance.GetViewPortNumberForPlayer(playerIndex, numDisplay);
				Debug.Log("idx:" + playerIndex + " viewports.length:" + viewports.Length);
				camera.rect = viewports[playerIndex];
				camera.targetDisplay = numDisplay - 1;
				// A rect starting at the screen's left edge uses the left canvas; all others use
				// the right.
				SetLeft(Mathf.Approximately(camera.rect.x, 0));
			} else {
				camera.enabled = false;	
			}
			
		} else {
			camera.enabled = false;
		}
		SetViewPort();
		
	}

	private void LateUpdate()
	{
		if (updateType != UpdateType.LateUpdate) return;
		UpdateMovement();
	}

	private void FixedUpdate()
	{
		if (updateType != UpdateType.FixedUpdate) return;
		UpdateMovement();
	}

	void UpdateMovement() {
		// Offsets are in the player's local frame, so the camera turns with the car.
		Vector3 newPos = playerObj.transform.position + playerObj.transform.TransformDirection(storedOffset);
		Vector3 newTarget = playerObj.transform.position + playerObj.transform.TransformDirection(storedTargetOffset);
		
		// A lerpAmount of 1 snaps to the goal on every call; smaller values let the camera trail
		// behind.
		transform.position = Vector3.Lerp(transform.position, newPos, rigidityRow.selected.lerpAmount);
		targetPosition = Vector3.Lerp(targetPosition, newTarget, rigidityRow.selected.lerpAmount);

		transform.LookAt(targetPosition);
	}

	Vector3 GetCameraPosition (float t)
	{
		// Converting into the curve's local space makes the offset independent of where the curve
		// object sits.
		return offsetCurve.transform.InverseTransformPoint(offsetCurve.GetPoint(t));
	}
	Vector3 GetTargetPosition (float t)
	{
		return targetCurve.transform.InverseTransformPoint(targetCurve.GetPoint(1-t));
	}




	public bool ScreenPointWithinView (Vector3 screenPosition)
	{
		Vector3 localPoint = camera.ScreenToViewportPoint(screenPosition);
		// Viewport coordinates between 0 and 1 on both axes mean the point lies inside this
		// camera's rect.
		return localPoint.x >= 0 && localPoint.x <= 1 && localPoint.y >= 0 && localPoint.y <= 1;
	}


	void SetLeft(bool isLeft) {
		Debug.Log("ss" + playerObj.playerNumber + " isLeft=" + isLeft);
		leftCanvas.enabled = isLeft && camera.enabled;
		rightCanvas.enabled = !isLeft && camera.enabled;
	}

	void InitViewport() {
		leftViewport = leftCanvas.transform.Find("Viewport") as RectTransform;
		rightViewport = rightCanvas.transform.Find("Viewport") as RectTransform;
	}

	void SetViewPort() {
		var res = ((RectTransform)leftCanvas.transform).sizeDelta;
		float width = res.x;
		float height = ((RectTransform)leftCanvas.transform).sizeDelta.y;

		// Converts the rect fractions into pixel insets on the canvas. For example, on a 1920x1080
		// canvas, a rect with x 0.5–1 and y 0–0.5 gives offsetMin (960,0) and offsetMax (0,-540).
		leftViewport.offsetMin = new Vector2(width * camera.rect.xMin,  height * camera.rect.yMin);
		leftViewport.offsetMax = new Vector2(-(width * (1 - camera.rect.xMax)),  -(height * (1 - camera.rect.yMax)));

		rightViewport.offsetMin = leftViewport.offsetMin;
		rightViewport.offsetMax = leftViewport.offsetMax;
	}

}
