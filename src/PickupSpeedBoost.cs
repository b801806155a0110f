/*
 * Timed powerup that raises the owner's speed and acceleration through effect stack entries once
 * started, forces acceleration and shows player-coloured particles. Colours are set at equip from
 * the player colour at full saturation and value. Update turns the effect to face the travel
 * direction, shrinks particles near the end of the timer and tracks a trophy for taking the lead.
 * OnDequip clears the forced acceleration and removes the two stack entries that OnUse added.
 */
using InControl;
using System;
using System.Linq;
using System.Collections;
using UnityEngine;

public class PickupSpeedBoost : IPickupTimed
{

	public GameObject ParticleEffectMainParent;
	public ParticleSystem[] particleEffects;
	public ParticleSystem[] MainEffects;
	public ParticleSystem[] SmokeEffects;

	public ParticleSystem[] GasEffects;
	public ParticleSystem[] AshesEffects;
	public Gradient ColourGradient;

	public float speedMultiplier = 1.5f;
	public float accelerationMultiplier = 1.5f;

	/// <summary>
	/// Held so that OnDequip can remove exactly the entries OnUse added.
	/// </summary>
	private Stackable _effectSpeed;
	private Stackable _effectAcceleration;

	/// <summary>
	/// Current smoothed rotation about the X axis in degrees, eased toward 0 or 180.
	/// </summary>
	float _targetRotationEuler;

	private EffectStack effects { get { return owner.effects; } }

	protected override void OnEquip()
	{
		base.OnEquip();
		SetAllParticleColours();
	}

	public Color GetHighSaturationPlayerColour(Color playerColor)
	{
		// Keeps the hue and forces saturation and value to 1: a dull red such as (0.5, 0.25, 0.25)
		// becomes pure red (1, 0, 0).
		float[] playerColourHSV = new float[] { 1f, 1f, 1f };
		Color.RGBToHSV(playerColor, out playerColourHSV[0], out playerColourHSV[1], out playerColourHSV[2]);
		playerColourHSV[1] = 1f;
		playerColourHSV[2] = 1f;
		return Color.HSVToRGB(playerColourHSV[0], playerColourHSV[1], playerColourHSV[2]);
	}

	protected void SetAllParticleColours()
	{
		float[] playerColourHSV = new float[] { 1f, 1f, 1f };
		Color.RGBToHSV(owner.player.Color, out playerColourHSV[0], out playerColourHSV[1], out playerColourHSV[2]);
		playerColourHSV[1] = 1f;
		playerColourHSV[2] = 1f;
		Color playerColour = Color.HSVToRGB(playerColourHSV[0], playerColourHSV[1], playerColourHSV[2]);

		Color secondColor = Color.HSVToRGB(playerColourHSV[0], playerColourHSV[1], playerColourHSV[2]);
		Color.RGBToHSV(secondColor, out playerColourHSV[0], out playerColourHSV[1], out playerColourHSV[2]);
		// Hue is shifted by 10 degrees and wrapped into the 0 to 1 range: a hue of 0.99 becomes
		// about 0.018.
		playerColourHSV[0] = (playerColourHSV[0] + 10f / 360f) % 1f;
		Color thirdColor = Color.HSVToRGB(playerColourHSV[0], playerColourHSV[1], playerColourHSV[2]);

		// colorKeys returns a copy, so the edited keys must be written back with SetKeys. The
		// gradient needs at least two colour keys for these writes.
		var gradientColors = ColourGradient.colorKeys;
		gradientColors[0].color = playerColour;
		gradientColors[1].color = secondColor;
		ColourGradient.SetKeys(gradientColors, ColourGradient.alphaKeys);

		SetParticleColours(MainEffects, playerColour, secondColor);
		SetParticleColours(SmokeEffects, playerColour, secondColor);
		// Each array gets a start colour picked at random between its two colours, and null
		// entries are skipped.
		SetParticleColours(GasEffects, secondColor, thirdColor);
		SetParticleColours(AshesEffects, secondColor, secondColor);

	}

	protected void SetParticleColours(ParticleSystem[] particleArray, Color mainColor)
	{
		for (int i = 0; i < particleArray.Length; i++)
		{
			if (particleArray[i] != null)
			{
				ParticleSystem.MainModule main = particleArray[i].main;
				main.startColor = mainColor;

			}
		}
	}
	
	protected void SetParticleColours(ParticleSystem[] particleArray, Color mainColor, Color randOtherColor)
	{
		for (int i = 0; i < particleArray.Length; i++)
		{
			if (particleArray[i] != null)
			{
				ParticleSystem.MainModule main = particleArray[i].main;
				main.startColor = new ParticleSystem.MinMaxGradient(mainColor, randOtherColor);

			}
		}
	}

	protected void SetParticleColours(ParticleSystem[] particleArray, Gradient gradient)
	{
		for (int i = 0; i < particleArray.Length; i++)
		{
			if (particleArray[i] != null)
			{
				ParticleSystem.MainModule main = particleArray[i].main;
				main.startColor = new ParticleSystem.MinMaxGradient(gradient);

			}
		}
	}

	protected void StartParticleSystems()
	{
		ParticleEffectMainParent.gameObject.SetActive(true);
	}

	protected override void OnUse(UseState state)
	{
		// Acts only on the Start state and only if not already running, so repeated presses do not
		// add extra speed or acceleration entries.
		if (state != UseState.Start || inUse) return;
		base.OnUse(state);

		_effectSpeed = effects.speed.Add(speedMultiplier);
		_effectAcceleration = effects.acceleration.Add(accelerationMultiplier);
		owner.forceAcceleration = true;
		// The particle parent is switched on after the end of the frame rather than immediately.
		StartCoroutine(WaitAFrameAndThenStartParticleSystems());
	}

	IEnumerator WaitAFrameAndThenStartParticleSystems()
	{
		yield return new WaitForEndOfFrame();
		
		StartParticleSystems();
	}

	protected override void OnDequip()
	{
		for (int i = 0; i < particleEffects.Length; i++)
		{
			if (particleEffects[i] != null) particleEffects[i].transform.parent = null;
		} //stops particles from dyinge on decap
		base.OnDequip();
		owner.forceAcceleration = false;
		// Removes the entries stored by OnUse, after the forced acceleration flag has been
		// cleared.
		effects.speed.Remove(_effectSpeed);
		effects.acceleration.Remove(_effectAcceleration);
	}

	protected override void Update()
	{
		base.Update();
		
		// Eases toward 180 when not going forward: starting from 0 with a frame time of 0.02, the
		// step is 180 * 0.1 = 18 degrees.
		_targetRotationEuler = Mathf.Lerp(_targetRotationEuler, !owner.isGoingForward ? 180f : 0f, Time.deltaTime * 5f);
		transform.localRotation = Quaternion.Euler(Vector3.right * _targetRotationEuler);

		if (inUse)
		{
			for (int i = 0; i < particleEffects.Length; i++)
			{
				// Particles shrink only in the last tenth of the timer: with 5 seconds total and
				// 0.4 left, the ratio is 0.08.
				if (particleEffects[i] != null && timeRemaining / timeAlive < 0.1f && inUse)
				{
					ParticleSystem.MainModule main = particleEffects[i].main;
					particleEffects[i].startSize = Mathf.Lerp(particleEffects[i].startSize, 0.0f, 5.0f * Time.deltaTime);
				}
				
			}
			//Trophy code here:
			PlayerObj checkpointWinner = UnitySingleton<CheckpointManager>.instance.GetFurthestPlayer();
			if (checkpointWinner == owner.player)
			{
			    // The trophy is awarded only on the frame the owner becomes the furthest player,
			    // because leaderLastFrame remembers the previous frame. This tracking runs only
			    // while the boost is in use.
			    if (!owner.player.trophyTrackingStatsThisSession.leaderLastFrame) {
			        owner.player.AwardTrophy(Constants.Trophies.EatMyDust);
			    }
			    owner.player.trophyTrackingStatsThisSession.leaderLastFrame = true;
			    
			}
			else
			{
				 owner.player.trophyTrackingStatsThisSession.leaderLastFrame = false;
			}
			
		}
	}
	
	public override Type GetLikelihoodType()
	{
		return typeof(PlayerModifierPowerupLikelihoodSpeedBoost);
	}

	protected override IPickupAI GetAIBehaviour()
	{
		return new PAIMines(this);
	}
}
