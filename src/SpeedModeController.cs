/*
 * Punishes a car for driving slowly. Each frame in the round or score states it feeds the car's
 * speed into a 10-sample AverageQueue. Once the car has reached the threshold this round, each
 * time both speed and average fall below it an explosion fires at the car, spaced by the frequency
 * modifier. ResetFunctionality, run at each round start, reloads the modifier values and clears
 * the timer, the average and the armed flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Takes damage if not moving fast enough.
/// </summary>
public class SpeedModeController : IListenToMainGameEvents
{
	/// <summary>
	/// In-game visual indicator that this mode is active.
	/// </summary>
	public GameObject                                                       indicator;
	/// <summary>
	/// The Speedometre in the Car Canvas indicating the speed threshold (min. speed).
	/// </summary>
	public Image                                                            speedThresholdSpeedometre => CarCanvas.Get(owner.player).speedThresholdSpeedometre;
	/// <summary>
	/// The Speedometre in the Car Canvas indicating your speed.
	/// </summary>
	public Image                                                            currentSpeedSpeedometre => CarCanvas.Get(owner.player).currentSpeedSpeedometre;
	/// <summary>
	/// What happens when you fall below theshold
	/// </summary>
	public ExplosionOption                                                  explosion;

	// MODIFIER ROWS //
	private TypedGameModifierRow<PlayerModifierSpeedModeThreshold>          _modifierSpeedThreshold;
	private TypedGameModifierRow<PlayerModifierSpeedModeDamage>             _modifierDamage;
	private TypedGameModifierRow<PlayerModifierSpeedModeFrequency>          _modifierFrequency;

	// GAME VARIABLES //
	private float                                                           speedThreshold;
	private float                                                           damageToDeal;
	private float                                                           frequency;
	/// <summary>
	/// Keeps counting between hits, so the first hit after a drop can land at once if frequency
	/// seconds have already passed.
	/// </summary>
	private float                                                           timeSinceLastDamage;
	/// <summary>
	/// Damage is possible only after the car has reached the threshold once; nothing but
	/// ResetFunctionality clears this.
	/// </summary>
	private bool                                                            thresholdReached;
	private Rigidbody                                                       rigidbody;
	private VehicleController                                               owner;

	public float                                                            indicatorRate = 0.1f;
	/// <summary>
	/// Starts true so the StopIndicating call in Start really stops and clears it; after that the
	/// flag tracks the coroutine.
	/// </summary>
	private bool                                                            indicating = true;

	/// <summary>
	/// Keeps track of the average velocity of the car over a short time. Aids in measuring accurate speed without jarring results.
	/// </summary>
	AverageQueue                                                            average = new AverageQueue(10);


	void Awake()
	{
		owner = GetComponent<VehicleController>();
		rigidbody = GetComponent<Rigidbody>();
	}

	void Start()
	{
		// Rows are built per player number, which is why owner must already be set by Awake.
		_modifierSpeedThreshold = new TypedGameModifierRow<PlayerModifierSpeedModeThreshold>(owner.player.playerNumber);
		_modifierDamage = new TypedGameModifierRow<PlayerModifierSpeedModeDamage>(owner.player.playerNumber);
		_modifierFrequency = new TypedGameModifierRow<PlayerModifierSpeedModeFrequency>(owner.player.playerNumber);
		StopIndicating();
	}

	void Update()
	{
		// RoundIntro is excluded, so nothing samples or hits during the intro.
		if (GameController.instance.state != GameController.State.Round &&
			GameController.instance.state != GameController.State.RoundScores &&
			GameController.instance.state != GameController.State.MatchScores)
			return;

		float threshold = speedThreshold;
		timeSinceLastDamage += Time.deltaTime;

		if (owner.isAlive)
		{
			average.Add(rigidbody.velocity.magnitude);
			float speed = rigidbody.velocity.magnitude;

			// Either test is enough: after nine frames at 25 and one at 15 the average is (225 +
			// 15) / 10 = 24, so a threshold of 20 still counts as reached; right after a reset the
			// low-reading average is covered by the raw speed.
			if (average.floatAverage >= threshold || speed >= threshold)
			{
				ThresholdReached();
			}
			else if (thresholdReached && timeSinceLastDamage >= frequency)
			{
				FallenBelowThreshold();
				// The timer restarts only after a hit, spacing hits at least frequency seconds
				// apart.
				timeSinceLastDamage = 0f;
			}
		}
		else
		{
			StopIndicating();
		}

		UpdateSpeedometres();
		// Both Image components are switched on together whenever the threshold one is found off.
		if (!speedThresholdSpeedometre.enabled)
			speedThresholdSpeedometre.enabled = currentSpeedSpeedometre.enabled = true;
    }

    public override void OnRoundStart()
    {
		base.OnRoundStart();
		ResetFunctionality();
    }

	public void ResetFunctionality()
	{
		thresholdReached = false;
		speedThreshold = _modifierSpeedThreshold.selected.speedThreshold;
		explosion.maxDamage = _modifierDamage.selected.damage;
		frequency = _modifierFrequency.selected.frequency;
		// A threshold above the car's max speed hides the current-speed gauge until
		// ThresholdReached shows it again.
		if (speedThreshold > owner.maxSpeed)
		{
			currentSpeedSpeedometre.gameObject.SetActive(false);
		}
		speedThresholdSpeedometre.gameObject.SetActive(false);
		timeSinceLastDamage = 0f;
		average.Clear();
		StopIndicating();
	}

	/// <summary>
	/// Called when the car reaches or goes above the speed threshold.
	/// </summary>
	private void ThresholdReached()
	{
		thresholdReached = true;
		StartIndicating();
		speedThresholdSpeedometre.gameObject.SetActive(true);
		currentSpeedSpeedometre.gameObject.SetActive(true);
	}

	/// <summary>
	/// Called when the car drops below the speed threshold.
	/// </summary>
	private void FallenBelowThreshold()
	{
		Vector3 pos = owner.GetAnchorPoint(PickupAnchor.Center).position;
		// Uses the explosion option whose maxDamage ResetFunctionality set from the damage row,
		// centered on the car's Center anchor, with the owner's player passed in.
		Explosion explosion = ExplosionUtil.Explode(pos, this.explosion, null, null, owner.player, DamageSource.Explosion);
	}

	private IEnumerator Indicate()
	{
		while (true)
		{
			// Each cycle is off, on, off, on for one indicatorRate each, then off for ten; at 0.1
			// that is a double blink every 1.4 s.
			yield return new WaitForSeconds(indicatorRate);
			indicator.SetActive(true);
			yield return new WaitForSeconds(indicatorRate);
			indicator.SetActive(false);
			yield return new WaitForSeconds(indicatorRate);
			indicator.SetActive(true);
			yield return new WaitForSeconds(indicatorRate);
			indicator.SetActive(false);
			yield return new WaitForSeconds(indicatorRate * 10);
		}
	}
	private void StartIndicating()
	{
		if (!indicating)
		{
			// Started by name so the StopCoroutine(string) call in StopIndicating can stop it.
			StartCoroutine("Indicate");
			indicating = true;
		}
	}
	private void StopIndicating()
	{
		if (indicating)
		{
			StopCoroutine("Indicate");
			indicating = false;
		}
		indicator.SetActive(false);
	}

	private void UpdateSpeedometres()
	{
		float max = owner.maxSpeed;
		float speed = owner.rigidbody.velocity.magnitude;
		// Fill is a fraction of max speed: a threshold of 30 with a max of 60 fills half the
		// gauge.
		speedThresholdSpeedometre.fillAmount = speedThreshold / max;
		currentSpeedSpeedometre.fillAmount = speed / max;
	}
}
