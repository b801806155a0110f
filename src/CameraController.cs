/*
 * Manages the game's cameras for play modes, driven by match events. It scans the scene for
 * GameCamera components, keeps them in a list, and caches the tracking, fixed and fixed-angled
 * ones by the type each reports. The camera type selected in a modifier row decides which camera
 * GetCurrentCamera returns and whether cars render solid. In split-screen mode, requests go to
 * SplitScreenCameraController, which picks a camera by player or by screen point. Round start
 * disables every camera and then runs each camera's UpdateCameraState; match end and return to
 * menu only disable them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraController : GameEventSingleton<CameraController>
{
	/// <summary>
	/// Created in Start, so currentType throws if it is read before Start runs.
	/// </summary>
	TypedGameModifierRow<WorldModifierCameraType> cameraRow;

	public GameCamera.Type currentType {
		get {
			return cameraRow.selected.type;
		}
	}

	public GameObject previewCameraPrefab;
	public GameObject splitscreenCameraPrefab;
	public GameObject chasecamCameraPrefab;
	public GameObject fixedCameraPrefab;
	public GameObject fixedAngledCameraPrefab;
	public GameObject photoModeCameraPrefab;
	public GameObject cameraPrefab;

	
	/// <summary>
	/// Holds every GameCamera found by the last FetchAllCameras call, including split-screen ones,
	/// which get no typed cache field.
	/// </summary>
	[SerializeField] List<GameCamera> _cameras = new List<GameCamera>(4);
	public List<GameCamera> allCameras {
		get {
			// An empty list triggers a rescan, so the first read after a scene with no cameras
			// rescans on every call.
			if (_cameras.Count == 0) {
				FetchAllCameras();
			}
			return _cameras;
		}
	}

	TrackingCamera _trackingCamera;
	public TrackingCamera trackingCamera {
		get {
			// Unity's overloaded == treats destroyed objects as null, so a cached camera destroyed
			// with its scene forces a rescan here.
			if (_trackingCamera == null) FetchAllCameras();
			return _trackingCamera;
		}
	}
	FixedCamera _fixedCamera;
	public FixedCamera fixedCamera {
		get {
			if (_fixedCamera == null) FetchAllCameras();
			return _fixedCamera;
		}
	}
	FixedCamera _fixedAngledCamera;
	public FixedCamera fixedAngledCamera {
		get {
			if (_fixedAngledCamera == null) FetchAllCameras();
			return _fixedAngledCamera;
		}
	}
	public GameObject GetCameraPrefab(GameCamera.Type type) {
		switch(type) {
			case GameCamera.Type.Tracking: return chasecamCameraPrefab;
			case GameCamera.Type.Fixed: return fixedCameraPrefab;
			case GameCamera.Type.FixedAngled: return fixedAngledCameraPrefab;
			case GameCamera.Type.SplitScreen: return splitscreenCameraPrefab;
		}
		// Any other type, such as one with no switch case, falls back to the chase camera prefab.
		return chasecamCameraPrefab;
	}

	public GameCamera GetCurrentCamera(PlayerObj player = null) {
		// In the menu there is no active game camera, so callers must handle null.
		if (GameController.instance.state == GameController.State.Menu) {
			return null;
		}
		switch (currentType) {
			case GameCamera.Type.Tracking: return trackingCamera;
			case GameCamera.Type.Fixed: return fixedCamera;
			case GameCamera.Type.FixedAngled: return fixedAngledCamera;
			case GameCamera.Type.SplitScreen:
			// Split screen needs a player to choose a viewport; without one it logs and uses the
			// first enabled player's camera.
			if (player == null) {
				Debug.LogError("Asked for current camera, but current mode is split screen and no player reference given. reverting to player 1 camera");
				return GetSplitCamera(GameController.instance.playersEnabled[0]);
			}
			return GetSplitCamera(player);
		}
		return trackingCamera;
	}
	public GameCamera[] GetCurrentCameras() {
		if (currentType == GameCamera.Type.SplitScreen) {
			return SplitScreenCameraController.instance.allCameras;
		}
		// Outside split screen this is a one-element array, which holds null while in the menu.
		return new GameCamera[] {GetCurrentCamera()};
	}

	public SplitScreenCamera GetSplitCamera(PlayerObj player) {
		return SplitScreenCameraController.instance.GetSplitScreenCamera(player);
	}

	private void FetchAllCameras() {
		// Clearing first keeps the list from gaining duplicates on each rescan; the typed fields
		// are only overwritten, never cleared.
		_cameras.Clear();
		var gameCams = FindObjectsOfType<GameCamera>();
		for (int i = 0; i < gameCams.Length; i ++) {
			_cameras.Add(gameCams[i]);
			switch (gameCams[i].GetCameraType()) {
				case GameCamera.Type.Tracking: _trackingCamera = (TrackingCamera)gameCams[i]; break;
				case GameCamera.Type.Fixed: _fixedCamera = (FixedCamera)gameCams[i]; break;
				case GameCamera.Type.FixedAngled: _fixedAngledCamera = (FixedCamera)gameCams[i]; break;	
			}
		}
	}
	
	void Start () {
		cameraRow = new TypedGameModifierRow<WorldModifierCameraType>(0);
		DisableAllCameras();
	}

	void Update() {
		bool updatedState = false;
		// Debug hotkeys change graphic settings, then push the change to every camera through
		// UpdateCameraStates.
		if (Input.GetKeyDown(KeyCode.F9)) {
			Debug.Log("Toggling Reflection");  
			GraphicSettings.ScreenSpaceReflections = !GraphicSettings.ScreenSpaceReflections;
			updatedState = true;
		}
		if (Input.GetKeyDown(KeyCode.F8)) {
			string curBloomName = GraphicSettings.GetBloomName(GraphicSettings.Bloom);
			string[] names = System.Enum.GetNames(typeof(GraphicSettings.BloomLevel));
			// If the current bloom name is not found, sel stays 0, so the next level chosen is
			// index 1.
			int sel = 0;
			for (int i = 0; i < names.Length; i ++) {
				if (curBloomName.Equals(names[i])) {
					sel = i;
					break;
				}
			}
			sel ++;
			// The modulo wraps past the last level: with 3 levels and the current at index 2, sel
			// becomes 3 and 3 % 3 picks index 0.
			GraphicSettings.Bloom = GraphicSettings.GetBloom(names[sel % names.Length]);
			updatedState = true;
		}
		if (updatedState) {
			UpdateCameraStates();
		}
	}

	public override void OnRoundStart()
	{
		base.OnRoundStart();
		EnableAppropriateCameras();
	}

	public override void OnMatchEnd()
	{
		base.OnMatchEnd();
		DisableAllCameras();
	}

	public override void OnReturnToMainMenu()
	{
		base.OnReturnToMainMenu();
		DisableAllCameras();
	}
	
	public void DisableAllCameras()
	{
		// Rescans before disabling so cameras that appeared since the last scan are also turned
		// off.
		FetchAllCameras();
		for (int i = 0; i < allCameras.Count; i ++)
		{
			allCameras[i].DisableCamera();
		}
	}
	
	public void EnableAppropriateCameras()
	{
		// Disabling everything first means only the cameras whose own UpdateCameraState re-enables
		// them end up active.
		DisableAllCameras();
		UpdateCameraStates();
	}

	public void UpdateCameraStates()
	{
		for (int i = 0; i < allCameras.Count; i ++)
		{
			allCameras[i].UpdateCameraState();
		}
	}

	public GameCamera ScreenPointToCamera(Vector3 screenPosition)
	{
		if (currentType == GameCamera.Type.SplitScreen) {
			return  SplitScreenCameraController.instance.GetSplitScreenCamera(screenPosition);
		} 
		return GetCurrentCamera(); 
	}

	public Ray ScreenPointToRay(Vector3 screenPosition)
	{
		GameCamera camera = ScreenPointToCamera(screenPosition);
		// With no camera under the point, such as in the menu or over a gap between split
		// viewports, a zero Ray is returned.
		if (camera == null) return new Ray();
		return camera.camera.ScreenPointToRay(screenPosition);
	}

	public bool ShouldCarsRenderSolidForType(GameCamera.Type type) {
		if(GameController.instance.state == GameController.State.Menu) {
			return false;
		}
		// Only the fixed and fixed-angled views render cars solid.
		return type == GameCamera.Type.Fixed || type == GameCamera.Type.FixedAngled;
	}

	public bool ShouldCarsRenderSolidForType() {
		// Guards the window before Start has built the row, when currentType would throw.
		if (cameraRow == null || cameraRow.selected == null) return false;
		return ShouldCarsRenderSolidForType(currentType);
	}
}
