/*
 * Shows a cooldown gauge and a uses count for the ball's powerup bound to activeButton, inside a
 * CanvasGroup that fades out every frame. Start colours the images from colourMatcher and
 * registers itself on the ball. OnRoundStart fills a per-button cache of controllers from
 * ball.powerupController, and Update then refreshes the fill and the count from the cached
 * controller. DisplayGauge snaps the group back to full opacity and switches between the normal
 * gauge look and the out-of-powerups look.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PowerupGaugeController : IListenToMainGameEvents
{
	public void Start()
	{
		this.group = base.GetComponent<CanvasGroup>();
		this.gauge.gameObject.SetActive(true);
		this.gaugeOutline.gameObject.SetActive(true);
		this.outOfPowerups.gameObject.SetActive(true);
		Color color = this.colourMatcher.color;
		this.gauge.color = color;
		this.outOfPowerups.color = color;
		color = Color.black;
		this.gaugeOutline.color = color;
		this.timeElapsed = 0f;
		this.ball.powerupGaugeController = this;
	}

	public override void OnRoundStart()
	{
		// The cache is indexed by the enum's integer value, so PowerUpAssignment values are
		// expected to run from 0 to count-1; slots already filled are kept across rounds.
		for (int i = 0; i < Enum.GetValues(typeof(PowerUpAssignment)).Length; i++)
		{
			if (this.cachedPowerupControllers[i] == null)
			{
				this.cachedPowerupControllers[i] = this.ball.powerupController[(PowerUpAssignment)i];
			}
		}
		base.OnRoundStart();
	}

	private void Update()
	{
		if (this.group == null)
		{
			return;
		}
		this.timeElapsed += Time.deltaTime;
		// Alpha drops by one per second, so after DisplayGauge resets it to 1 the group fades out
		// over about a second.
		this.group.alpha -= Time.deltaTime;
		if (this.ball.IsInAfterDeathMode)
		{
			return;
		}
		if (this.cachedPowerupControllers[(int)this.activeButton] == null)
		{
			return;
		}
		PowerupController powerupController = this.cachedPowerupControllers[(int)this.activeButton];
		this.usesRemaining = powerupController.usesRemaining;
		// Fill is refreshed only mid-cooldown. For example, a powerup applied 1.5 s ago with a 3 s
		// cooldown gives 1.5 / 3 = 0.5. Once the cooldown ends, the last value stays.
		if (!powerupController.CooldownOver() && this.usesRemaining != 0)
		{
			this.gauge.fillAmount = (Time.time - powerupController.powerupLastApplied) / powerupController.cooldownDuration;
		}
		int num2 = this.usesRemaining;
		if (num2 == 0)
		{
			this.usesText.text = "0";
			return;
		}
		if (num2 == 1)
		{
			this.usesText.text = "1";
			return;
		}
		if (num2 == 2)
		{
			this.usesText.text = "2";
			return;
		}
		// Counts above 3, or negative ones, show no text.
		if (num2 != 3)
		{
			this.usesText.text = string.Empty;
			return;
		}
		this.usesText.text = "3";
	}

	public void DisplayGauge()
	{
		if (this.ball.IsInAfterDeathMode)
		{
			return;
		}
		if (this.cachedPowerupControllers[(int)this.activeButton] == null)
		{
			return;
		}
		PowerupController powerupController = this.cachedPowerupControllers[(int)this.activeButton];
		this.usesRemaining = powerupController.usesRemaining;
		if (!powerupController.NoPowerup && this.usesRemaining > 0)
		{
			this.group.alpha = 1f;
			Color color = this.colourMatcher.color;
			this.gauge.color = color;
			color = Color.black;
			this.gaugeOutline.color = color;
			color = Color.white;
			this.usesText.color = color;
			color.a = 0f;
			this.outOfPowerups.color = color;
			this.timeElapsed = 0f;
		}
		// This can't overlap the branch above, which needs usesRemaining > 0. With no uses left,
		// outOfPowerups takes the matcher colour and the gauge, outline and text are made
		// transparent.
		if (this.usesRemaining <= 0)
		{
			this.group.alpha = 1f;
			Color color = this.colourMatcher.color;
			this.outOfPowerups.color = color;
			color.a = 0f;
			this.gauge.color = color;
			this.usesText.color = color;
			this.gaugeOutline.color = color;
			this.usesText.color = color;
		}
	}

	public Image gauge;

	public Image gaugeOutline;

	public Image barGauge;

	public Image barGaugeOutline;

	public Image outOfPowerups;

	public Text usesText;

	public PowerupController powerupController;

	public PlayerObj ball;

	public SpriteRenderer colourMatcher;

	public AnimationCurve fadeOut;

	[HideInInspector]
	public PowerUpAssignment activeButton;

	public float outlineAlpha = 0.8f;

	private int usesRemaining;

	private float timeElapsed;

	public CanvasGroup group;

	private PowerupController[] cachedPowerupControllers = new PowerupController[Enum.GetValues(typeof(PowerUpAssignment)).Length];
}
