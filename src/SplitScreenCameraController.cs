/*
 * Lays out split-screen views, deciding which display each player's camera goes to and which
 * viewport rect it gets. The layout uses a table of displays per display count and the viewport
 * sets set in the inspector. On round start it reads the multi-display setting, collects every
 * SplitScreenCamera in the scene and activates extra displays. SplitScreenCamera.UpdateCameraState
 * queries it, as does CameraController when it maps a player or screen point to a camera. The
 * static instance is set in Awake.
 */
using UnityEngine;

public class SplitScreenCameraController : IListenToMainGameEvents {
	public bool showCamerasForAI;
	[HideInInspector] public bool spreadAcrossMultipleDisplays;
	public static SplitScreenCameraController instance {get; private set;}

	public int totalDisplays {
		get {
			if (!spreadAcrossMultipleDisplays) return 1;
			// Never uses more displays than there are players: 2 players with 3 monitors give 2.
			return Mathf.Min(Display.displays.Length, playerCount);
		}
	}
	
	public ViewportSet[] viewportsForPlayerNumbers;

	public int playersPerDisplay {
		get {
			// For example, 3 players on 2 displays give (3+1)/2 = 2.
			return (camerasToDisplayCount+1) / totalDisplays;
		}
	}

	public int playerCount {
		get {
			return showCamerasForAI ? GameController.instance.playersEnabled.Length : GameController.instance.humanPlayerCount;
		}
	}

	int camerasToDisplayCount {
		get {
			return playerCount;
		}
	}
	/// <summary>
	/// Row n-1 is used with n displays; column i gives player i's 1-based display, assigned
	/// round-robin. Only indices 0 to 7 exist.
	/// </summary>
	int[][] displayViews = new int[][]
	{
		new int[]{1,1,1,1,1,1,1,1},
		new int[]{1,2,1,2,1,2,1,2},
		new int[]{1,2,3,1,2,3,1,2},
		new int[]{1,2,3,4,1,2,3,4},
		new int[]{1,2,3,4,5,1,2,3},
		new int[]{1,2,3,4,5,6,1,2},
		new int[]{1,2,3,4,5,6,7,1},
		new int[]{1,2,3,4,5,6,7,8}
	};

	public int getDisplay (int playerNumber) {
		return displayViews[totalDisplays-1][playerNumber];
	}

	public int numberOfScreensOnDisplay (int displayNumber) {
		if (!spreadAcrossMultipleDisplays) {
			return playerCount;
		}
		int result = 0;
		for (int i = 0; i < playerCount; i ++) {
			// Counts players placed on this display: with 3 displays and 5 players, display 1
			// holds players 0 and 3, so the count is 2.
			if (displayViews[totalDisplays-1][i] == displayNumber) {
				result ++;
			}
		}
		return result;
	}

	public int GetViewPortNumberForPlayer(int playerNumber, int displayNumber) {
		int result = 0;
		// Counts earlier players on the same display, giving a 0-based slot: player 3 on display 1
		// of 3 gets slot 1.
		for (int i = 0; i < playerNumber; i ++) {
			if (displayViews[totalDisplays-1][i] == displayNumber) {
				result ++;
			}
		}		
		return result;
	}

	public Rect[] Viewports(int viewPortCount) {
		
		int viewportCount = viewPortCount;
		// Counts beyond the configured sets reuse the last set.
		if (viewportCount < viewportsForPlayerNumbers.Length) {
			return viewportsForPlayerNumbers[viewportCount].viewports;
		}
		return viewportsForPlayerNumbers[viewportsForPlayerNumbers.Length-1].viewports;
	}

	public int GetDisplayForPlayerCamera (int i) {
		if (!spreadAcrossMultipleDisplays) return 0;
		// Unlike getDisplay, this result is 0-based.
		return i % totalDisplays;
	}

	[System.Serializable]
	public class ViewportSet {
		public Rect[] viewports;
	}
	public int debugHumans;
	private SplitScreenCamera[] _allcameras;
	public SplitScreenCamera[] allCameras {
		get {
			return _allcameras;
		}
	}

	void Awake() {
		instance = this;
	}
	
	void Start()
	{
		InitDisplays();
	}

	public override void OnRoundStart()
	{
		base.OnRoundStart();
		spreadAcrossMultipleDisplays = UnitySingleton<Settings>.instance.GetBool(Setting.SpreadAcrossMultipleDisplays, false);
		// Refetched each round, so the list matches the cameras that exist when play begins.
		_allcameras = FindObjectsOfType<SplitScreenCamera>();
		InitDisplays();
	}
	
	void InitDisplays ()
	{
		if (UnitySingleton<Settings>.instance.GetBool(Setting.SpreadAcrossMultipleDisplays, false)) 
		{
			for (int i = 0; i < Display.displays.Length; i++) {
				Display.displays[i].Activate();
			}
		}
	}

	void Update() {
		debugHumans = GameController.instance.humanPlayerCount;
	}

	public Camera GetCamera (PlayerObj player) {
		return GetSplitScreenCamera(player).camera;
	}

	public SplitScreenCamera GetSplitScreenCamera (PlayerObj player) {
		return player.splitScreenCamera;
	}

	public SplitScreenCamera GetSplitScreenCamera(Vector3 screenPosition)
	{
		// Returns the first enabled camera whose rect contains the point, or null if none does.
		for (int i = 0; i < _allcameras.Length; i ++) {
			if (!_allcameras[i].camera.enabled) continue;
			if (_allcameras[i].ScreenPointWithinView(screenPosition)) {
				Debug.Log(_allcameras[i]);
				return _allcameras[i];
			}
		}
		return null;
	}


	public bool SplitScreenShownForPlayerNumber(int playerNumber) {
		for (int i = 0; i < GameController.instance.playersEnabled.Length; i ++) {
			if (GameController.instance.playersEnabled[i].playerNumber == playerNumber) {
				// With AI views on, any enabled player has a view; otherwise only humans do.
				if (showCamerasForAI) return true;
				return GameController.instance.playersEnabled[i].playerIsHuman;
			}
		}
		return false;
	}
}
