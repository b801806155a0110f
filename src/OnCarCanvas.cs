/*
 * Draws a world-space health bar that follows the player's car. Start unparents the canvas and
 * hides it. Round start shows it, loads the current health at once and hands the player's camera
 * to the look-at script. During the round, SetHealth stores health as a fraction of the health
 * modifier's maximum, and LateUpdate moves the bar, tints and fills it, and fades it out some time
 * after the last shown change.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Obsolete]
public class OnCarCanvas : IListenToMainGameEvents
{
	private CameraLookAt lookAtScript;

	private TypedGameModifierRow<WorldModifierCameraType> cameraRow;

	private TypedGameModifierRow<PlayerModifierHealth> healthRow;

	private PlayerObj player;

	private Canvas canvas;

	public CanvasGroup healthBar;

	public Image overHealthIcon;

	public Image healthBarBar;

	private float targetHealthValue;

	private float lastSet;

	public float healthBarBaseAlpha = 0.3f;

	public float displayHealthBarForSeconds = 1f;

	/// <summary>
	/// Maximum health comes from the player's selected health modifier row, so it can change
	/// whenever that selection changes.
	/// </summary>
	private float maxHealth => healthRow.selected.health;

	private void Start()
	{
		canvas = GetComponentInChildren<Canvas>();
		player = GetComponentInParent<PlayerObj>();
		lookAtScript = GetComponent<CameraLookAt>();
		cameraRow = new TypedGameModifierRow<WorldModifierCameraType>(0);
		healthRow = new TypedGameModifierRow<PlayerModifierHealth>(player.playerNumber);
		// Once unparented the canvas no longer follows the car, so LateUpdate copies the player's
		// position every frame.
		base.transform.SetParent(null, worldPositionStays: true);
		healthBar.alpha = 0f;
		canvas.enabled = false;
	}

	public override void OnRoundStart()
	{
		base.OnRoundStart();
		canvas.enabled = true;
		SetHealth(player.vehicleController.health, showHealthBar: false, instantSet: true);
		Camera camera = GameEventSingleton<CameraController>.instance.GetCurrentCamera(player).camera;
		lookAtScript.cam = camera;
	}

	public override void OnRoundEnd()
	{
		base.OnRoundEnd();
		canvas.enabled = false;
	}

	public void SetHealth(float healthValue, bool showHealthBar = true, bool instantSet = false)
	{
		// The target is a fraction of maxHealth and may go above 1. For example 150 health against
		// a maximum of 100 gives 1.5, which drives the over-health icon.
		targetHealthValue = healthValue / maxHealth;
		if (instantSet)
		{
			healthBarBar.fillAmount = healthValue / maxHealth;
		}
		if (showHealthBar)
		{
			ShowHealthBar();
		}
	}

	private void ShowHealthBar()
	{
		lastSet = Time.time;
		healthBar.alpha = healthBarBaseAlpha;
	}

	private void LateUpdate()
	{
		if (!canvas.enabled)
		{
			return;
		}
		base.transform.position = player.transform.position;
		// Tint goes from green at full health to red at none. A target of 1 gives (0, 1, 0), 0.5
		// gives (1, 0.5, 0) and 0 gives (2, 0, 0), which displays as red.
		healthBarBar.color = new Color(2f * (1f - targetHealthValue), targetHealthValue, 0f);
		// A step of 10 is far larger than the 0..1 fill range, so in practice the fill reaches its
		// target within a single frame.
		healthBarBar.fillAmount = Mathf.MoveTowards(healthBarBar.fillAmount, targetHealthValue, 10f);
		if (healthBar.alpha > 0f && Mathf.Approximately(healthBarBar.fillAmount, targetHealthValue) && Time.time - lastSet > displayHealthBarForSeconds)
		{
			// Fading starts once the fill has settled and displayHealthBarForSeconds have passed
			// since the last ShowHealthBar. At one unit per second, the default 0.3 alpha is gone
			// in about 0.3 seconds.
			healthBar.alpha -= Time.deltaTime;
		}
		overHealthIcon.enabled = healthBarBar.fillAmount >= 1f && targetHealthValue > 1f;
	}
}
