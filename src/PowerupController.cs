/*
 * Runs one powerup slot for a player: it reads its button, enforces uses and cooldown, and passes
 * down, hold and release events to the PlayerModifierPowerup. Update handles input and sets
 * powerupHold, which FixedUpdate turns into PowerupActionHold calls on the physics step. A use
 * starts in PowerupActionDown, which records holdStart and sets powerupWasDown. It ends in
 * PowerupUseFinished, which spends a use and starts the cooldown. OnRoundStart clears matchType1
 * and calls Init, which resets the hold limit and cooldown and prepares the powerup for the
 * player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using InControl;

public class PowerupController : IListenToMainGameEvents
{
	public PowerUpAssignment buttonAssignment;
	public PowerupGaugeController powerupGauge;
	public PlayerModifierPowerup powerup;
	public int strength = 0;
	public int usesRemaining = 0;

	public float maxHoldDuration = 0;
	public float cooldownDuration = 0;

	public bool NoPowerup = false;

	public float powerupLastApplied = 0;

	/// <summary>
	/// Static, so it is shared by every controller; each Awake refills it with the same enum
	/// values.
	/// </summary>
	public static PowerUpAssignment[] powerupTypes;

	/// <summary>
	/// When true, Update does nothing for this slot, and only then does the Square controller query
	/// it in its button checks.
	/// </summary>
	public bool matchType1;

	/// <summary>
	/// Zero means no use is in progress; the held check in Update needs it above zero.
	/// </summary>
	public float holdStart = 0;

	/// <summary>
	/// Set only after at least one hold step has run.
	/// </summary>
	private bool powerDown = false;

	private PlayerObj ball;

	private bool powerupHold = false;

	/// <summary>
	/// Guards PowerupUseFinished so each use is finished and counted once.
	/// </summary>
	private bool powerupWasDown = false;

	public void Awake()
	{
		ball = GetComponent<PlayerObj>();
		powerupTypes = (PowerUpAssignment[])Enum.GetValues(typeof(PowerUpAssignment));
	}

	public override void OnRoundStart()
	{
		matchType1 = false;

        base.OnRoundStart();
		Init();
	}

	public void Init()
	{
		// One second of hold at most before the use ends by itself.
		maxHoldDuration = 1;
		// With 0 here, the cooldown is over as soon as Time.time passes cooldownDuration.
		powerupLastApplied = 0;
		powerup.PowerupInit(ball);
		NoPowerup = powerup is PlayerModifierPowerupNone;
	}

	protected virtual void Update()
	{
		// Cleared every frame, so FixedUpdate holds only while this frame's held check passes.
		powerupHold = false;
		// Don't run for other players
		if (Online.isOnline && !ball.isLocalPlayer) return;
		if (matchType1) return;


		if ( GameController.instance.state == GameController.State.Round) {

			// With no uses left, a press only shows the gauge and plays a sound, and the return
			// skips all use logic.
			if ( usesRemaining <= 0) {
				powerDown = false;
				
				if ( PowerUpButtonPressed()) {
					if (powerupGauge != null) {
						powerupGauge.activeButton = buttonAssignment;
						powerupGauge.DisplayGauge ();
					}
					AudioUtils.PlayOnDualShock (AudioManager.instance.powerupOutOfUsesClips, ball);
				}
				return;
			}

			if ( PowerUpButtonPressed() && !CooldownOver()) {
				if (powerupGauge != null) {
					powerupGauge.activeButton = buttonAssignment;
					powerupGauge.DisplayGauge ();
				}
				AudioUtils.PlayOnDualShock (AudioManager.instance.powerupCooldownClips, ball);
			}

			if ( PowerUpButtonPressed() && CooldownOver()) {
				PowerupActionDown ();
			}


			// holdStart above zero means a down action has happened, so holding the button before
			// a use starts does nothing.
			if ( holdStart > 0 && PowerUpButtonHeld()) {
				powerupHold = true;
			}	
			else if( powerDown) {
				PowerupUseFinished ();
			}
		}
		else if (powerDown) {
			// Leaving the Round state during a hold still releases the powerup and spends the use.
			PowerupUseFinished ();
		}
	}

	private void FixedUpdate() {
		if (powerupHold) {
			PowerupActionHold();
		}
	}


	public void PowerupActionDown(){
		if (NoPowerup) {
			return;
		}

		powerupWasDown = true;
		holdStart = Time.time;
		powerup.PowerupActionDown(ball);
		++ball.stats.powerupsUsed;
        ++ball.stats.matchPowerupsUsed;
	}

	public void PowerupActionHold(){
		powerup.PowerupActionHold(ball);
		powerDown = true;

		// With holdStart 10.0 and maxHoldDuration 1, the use ends at the first hold step at or
		// after Time.time 11.0.
		if( Time.time - holdStart >= maxHoldDuration) {
			PowerupUseFinished ();
		}
	}

	public void PowerupActionUp() {
		PowerupUseFinished ();
	}

	private void PowerupUseFinished() {
		// The hold timeout and the release in Update can both call this, so the flag stops a
		// second decrement.
		if (powerupWasDown) {
			powerupWasDown = false;
			powerup.PowerupActionUp(ball);
			powerDown = false;
			usesRemaining--;
			holdStart = 0;


			// The cooldown counts from release, not from the press.
			powerupLastApplied = Time.time;
		}
	}




	public bool PowerUpButtonPressed() {
		if (GameController.instance.state != GameController.State.Round) {
			return false;
		}

		if (!ball.playerIsHuman) {
			return false;
		}

		// Only the Square (first) controller asks the others; each other controller is checked only if
		// its matchType1 is set.
		if (buttonAssignment == PowerUpAssignment.Square) {
			for (int i = 0; i < powerupTypes.Length; ++i) {
				if (powerupTypes[i] == buttonAssignment) {
					continue;
				}
				if (!ball.powerupController[powerupTypes[i]].matchType1) {
					continue;
				}
				if (ball.powerupController[powerupTypes[i]].PowerUpButtonPressed()) {
					return true;
				}
			}	
		}

		return false;
	}

	public bool PowerUpButtonHeld() {
		if (GameController.instance.state != GameController.State.Round) {
			return false;
		}

		if (!ball.playerIsHuman) {
			return false;
		}

		if (buttonAssignment == PowerUpAssignment.Square) {
			for (int i = 0; i < powerupTypes.Length; ++i) {
				if (powerupTypes[i] == buttonAssignment) {
					continue;
				}
				if (!ball.powerupController[powerupTypes[i]].matchType1) {
					continue;
				}
				if (ball.powerupController[powerupTypes[i]].PowerUpButtonHeld()) {
					return true;
				}
			}	
		}

		return false;
	}

	public bool CooldownOver() {
		// The check is strict: with cooldownDuration 2 and release at 5.0, a new use opens only
		// once Time.time is above 7.0.
		return GameController.instance.state == GameController.State.Round &&
			(Time.time - powerupLastApplied > cooldownDuration);
	}
}
