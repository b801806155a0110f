/*
 * Per-car HUD canvas that shows a three-part health bar, a pickup icon, a bomb marker and floating
 * text above a car. There is one instance for each pair of car and viewing split-screen player.
 * Instances register in a static table by car, then by viewer, and DoAction and Get reach them
 * through it. LateUpdate shows or hides the canvas and animates the health bar, while the static
 * LateUpdateAllPositions projects each car's position through its viewer's camera to place each
 * canvas. SetHealth sets the target and current fractions that LateUpdate and UpdateHealthGFX
 * draw.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CarCanvas : IListenToMainGameEvents {

	public delegate void Action(CarCanvas c);

	/// <summary>
	/// Indexed as [car player][viewer]; each inner array of four is created by the first canvas of
	/// that car to run Start.
	/// </summary>
	static CarCanvas[][] instances = new CarCanvas[4][];

	public static void DoAction(PlayerObj player, Action action) {
		DoAction(player.playerNumber, action);
	}
	public static void DoAction(int playerNumber, Action action) {
		// Runs the action on every canvas of one car, one per viewer.
		for (int i = 0; i < instances[playerNumber].Length; i++) {
			var c = instances[playerNumber][i];
			action.Invoke(c);
		}
	}

	public int playerNumber;
	public int forSplitScreenPlayerNumber;

	Canvas canvas;
	RectTransform rect;

	TypedGameModifierRow<PlayerModifierHealth> healthRow;
	float targetHealthValue;

	PlayerObj car {
		get {
			// Null until the game controller exists and has player objects; otherwise indexes them
			// by playerNumber.
			if (GameController.instance == null || GameController.instance.playerObjs == null || GameController.instance.playerObjs.Length == 0) {
				return null;
			}
			return GameController.instance.playerObjs[playerNumber];
		}
	}

	[System.ObsoleteAttribute("use DoAction() instead", false)]
	public static CarCanvas Get(PlayerObj car) {
		return Get(car.playerNumber);
	}

	public static CarCanvas Get(int playerNumber) {
		// Returns the canvas whose viewer is the car itself, that is, the car's own view.
		return instances[playerNumber][playerNumber];
	}

	public static void LateUpdateAllPositions() {
		for (int a = 0; a < instances.Length; a++) {
			for (int b = 0; b < instances[a].Length; b++) {
				instances[a][b].UpdatePosition();
			}
		}
	}

	public static void DebugMessage(string text, PlayerObj player) {
		DoAction(player, (c) => c.BigTextBoy.text = text);
	}

	public static void DebugMessage(string text, int playerID) {
		DoAction(playerID, (c) => c.BigTextBoy.text = text);
	}

	private float maxHealth {
		get {
			// Falls back to 1 until the health row is built after Start's wait, so until then
			// SetHealth treats healthValue as a fraction already.
			if (healthRow == null || healthRow.selected == null) {
				return 1;
			}
			return healthRow.selected.health;
		}
	}

	IEnumerator Start() {
		if (instances[playerNumber] == null) {
			instances[playerNumber] = new CarCanvas[4];
		}

		instances[playerNumber][forSplitScreenPlayerNumber] = this;

		rect = transform as RectTransform;
		canvas = GetComponent<Canvas>();

		BigTextBoy = GetComponentInChildren<Text>();
		// Registration happens before the wait so the table fills at once; the health row is built
		// only after the end of the frame.
		yield return new WaitForEndOfFrame();
		healthRow = new TypedGameModifierRow<PlayerModifierHealth>(car.playerNumber);

		healthBar.alpha = 0;
	}

	public override void OnRoundStart() {
		base.OnRoundStart();

		// The full segment spans the whole bar and delta starts full, and then SetHealth snaps
		// delta to current health without showing the bar.
		mMaxHealth = 1;
		mDeltaHealth = 1;
		SetHealth(car.vehicleController.health, false, true);
		
		healthBar.alpha = 0;

		SetBombIndicator(false);
		SetCurrentPickup(null);
	}

	bool ShouldBeShown() {
		if (GameEventSingleton<CameraController>.instance.currentType == GameCamera.Type.SplitScreen) {
			// In split screen, the viewer's own IsJammerHurtingMe hides every canvas in that view;
			// otherwise a canvas shows when its view is displayed.
			if (GameController.instance.playerObjs[forSplitScreenPlayerNumber].vehicleController.IsJammerHurtingMe()) {
				return false;
			}
			if (SplitScreenCameraController.instance.SplitScreenShownForPlayerNumber(forSplitScreenPlayerNumber)) {
				//if this is the player for this split player's view, we actually show
				//if this split screen is showing me, we will also be showing
				return true;
			}
			return false;
		} else {
			// Outside split screen only the canvas where viewer and car match can show, and it
			// hides while that car's IsJammerHurtingMe is true.
			if (IsMainCanvasForPlayer) {
				if (GameController.instance.playerObjs[playerNumber].vehicleController.IsJammerHurtingMe()) {
					return false;
				}
				return true;
			}
			return false;
		}
	}

	public void SetCurrentPickup(Texture sprite) {
		currentPickupImage.enabled = sprite != null;
		currentPickupImage.texture = sprite;
	}

	public void SetCurrentPickupColor(Color color) {
		currentPickupImage.color = color;
	}

	public void SetCurrentPickupAlpha(float alpha) {
		var existingColor = currentPickupImage.color;
		existingColor.a = alpha;
		currentPickupImage.color = existingColor;
	}

	public void SetHealth(float healthValue, bool showHealthBar = true, bool instantSet = false) {
		// Health becomes a fraction of the selected maximum, e.g. 75 of 100 gives 0.75; the
		// trailing delta bar keeps its old value unless instantSet is true.
		targetHealthValue = healthValue / maxHealth;
		mCurrentHealth = (healthValue / maxHealth);
		if (instantSet) {
			mDeltaHealth = mCurrentHealth;
		}
		if (showHealthBar) {
			ShowHealthBar();
		}
	}

	void ShowHealthBar() {
		// Recording the time restarts both the delay before the delta bar shrinks and the fade-out
		// countdown in LateUpdate.
		lastShown = Time.time;
		healthBar.alpha = healthBarBaseAlpha;
	}

	public float mMaxHealth;
	public float mDeltaHealth;
	public float mCurrentHealth;

	void LateUpdate() {
		if (ShouldCalculate() && ShouldBeShown()) {
			if (!canvas.enabled) {
				canvas.enabled = true;
			}

			// Move delta hp closer to it's target value
			if (Time.time - lastShown > timeToWaitBeforeReducingDeltaBar) {
				// After 0.5 s without new damage, delta closes on the target at one bar width per
				// second.
				mDeltaHealth = Mathf.MoveTowards(mDeltaHealth, targetHealthValue, deltaHealthMoveSpeed * Time.deltaTime);
			}

			// If the hp is done moving, fade out the hpbar
			if (Mathf.Approximately(mDeltaHealth, mCurrentHealth)) {
				// Once delta has caught up, the bar stays at base alpha until 1.5 s after
				// lastShown and then fades at 1 per second.
				if (Time.time - lastShown > timeToWaitAfterLastDamageBeforeFadeOut + timeToWaitBeforeReducingDeltaBar) {
					healthBar.alpha = Mathf.MoveTowards(healthBar.alpha, 0, healthBarFadeSpeed * Time.deltaTime);
				} else {
					healthBar.alpha = healthBarBaseAlpha;
				}
			}

			UpdateHealthGFX();
		} else if (canvas.enabled) {
			canvas.enabled = false;
		}
	}

	bool ShouldCalculate() {
		// True only during a round or pause, with an enabled car that is alive or respawning.
		return (GameController.instance.state == GameController.State.Round || GameController.instance.state == GameController.State.PauseMenu) && car != null && car.playerIsEnabled && car.vehicleController.isAliveOrRespawning;
	}

	void UpdatePosition() //LateUpdate
	{
		if (!ShouldCalculate()) {
			if (canvas.enabled) {
				canvas.enabled = false;
			}
			return;
		}
		// Uses the viewer's camera, because this canvas sits in the viewer's mask.
		var camera = GameEventSingleton<CameraController>.instance.GetCurrentCamera(GameController.instance.playerObjs[forSplitScreenPlayerNumber]);

		if (camera != null && camera.camera != null && camera.camera.enabled) {
			var worldPosition = car.transform.position;
			var dot = Vector3.Dot((worldPosition - camera.camera.transform.position).normalized, camera.camera.transform.forward.normalized);
			// A negative dot means the car is behind the camera, so the canvas hides rather than
			// show a mirrored projection.
			if (dot < 0) {
				if (canvas.enabled) {
					canvas.enabled = false;
				}
			} else {
				if (ShouldBeShown() && !canvas.enabled) {
					canvas.enabled = true;
				}
			}

			{
				var viewportPos = camera.camera.WorldToScreenPoint(worldPosition);
				// The screen point is divided by the canvas scale factor and scaled by screen
				// height over 1080; at 1080 pixels high with scale 1 it passes through unchanged.
				var adjustedPosition = new Vector3((viewportPos.x / canvas.scaleFactor) * (Screen.height / 1080.0f), (viewportPos.y / canvas.scaleFactor) * (Screen.height / 1080.0f));
				rect.position = adjustedPosition;
			}
		} else {
			if (canvas.enabled) {
				canvas.enabled = false;
			}
		}
	}

	public override void OnColourChange(PlayerObj player = null) {
		if (player == car) {
			background.color = car.Color;
		}
	}

	void UpdateHealthGFX() {
		// Segments are laid left to right, each starting where the previous one ends: on a bar 200
		// wide, with current 0.5, delta 0.8 and max 1, current covers 0-100, delta 100-160 and
		// full 160-200.
		SetEnd(currentHealth, mCurrentHealth);
		SetEnd(deltaHealth, mDeltaHealth, currentHealth);
		SetEnd(fullHealth, mMaxHealth, deltaHealth);
	}

	void SetEnd(Image target, float maxValue, Image imageToTheLeftOfMe = null) {
		float position = 0;
		if (imageToTheLeftOfMe != null) {
			var offsetMin = imageToTheLeftOfMe.rectTransform.anchoredPosition;
			position = offsetMin.x + imageToTheLeftOfMe.rectTransform.sizeDelta.x;
		}

		maxValue = PercToCanvasValue(maxValue);

		var pos = target.rectTransform.anchoredPosition;
		pos.x = position;
		target.rectTransform.anchoredPosition = pos;

		var size = target.rectTransform.sizeDelta;
		// Size is the fraction's end minus the left neighbour's end, so each segment shows only
		// its own share.
		size.x = maxValue - position;
		target.rectTransform.sizeDelta = size;
	}

	float PercToCanvasValue(float input) {
		return input * healthBarRect.sizeDelta.x;
	}

	public bool IsMainCanvasForPlayer {
		get {
			return forSplitScreenPlayerNumber == playerNumber;
		}
	}

	public UnityEngine.UI.Text BigTextBoy;
	public Image background;

	public Image fullHealth;
	public Image deltaHealth;
	public Image currentHealth;

	public CanvasGroup healthBar;
	public RectTransform healthBarRect;
	public RawImage currentPickupImage;

	public Image speedThresholdSpeedometre;
	public Image currentSpeedSpeedometre;

	public GameObject pointsIndicatorPrefab;
	public GameObject bombIndicator;

	private float healthBarFadeSpeed = 1;
	private float healthBarBaseAlpha = 1;
	private float deltaHealthMoveSpeed = 1;
	private float timeToWaitAfterLastDamageBeforeFadeOut = 1;
	private float timeToWaitBeforeReducingDeltaBar = 0.5f;

	float lastShown;

	public void DisplayPoints(int amount) {
		if (amount == 0) {
			return;
		}
		var points = Instantiate(pointsIndicatorPrefab, transform);
		// Positive amounts get a plus sign, so 5 shows +5, while -3 shows -3.
		points.GetComponentInChildren<Text>().text = amount <= 0 ? amount.ToString() : "+" + amount;
	}

	public void SetBombIndicator(bool on) {
		bombIndicator.SetActive(on);
	}

	public void DisplayText(string text, float duration = 1.0f) {
		if (string.IsNullOrEmpty(text)) {
			return;
		}
		var obj = Instantiate(pointsIndicatorPrefab, transform);
		obj.GetComponentInChildren<Text>().text = text;
		// Animator speed is the inverse of duration, so 2 s plays the prefab's animation at half
		// speed.
		obj.GetComponentInChildren<Animator>().speed = 1.0f / duration;
	}
}
