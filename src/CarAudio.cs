/*
 * Drives four looping engine sources (rising, falling, top and idle) from a rev value in 0..1. The
 * rev value climbs while the vehicle controller reports nonzero acceleration and sinks otherwise.
 * Each frame Update picks the one source that should be audible, eases every volume toward its
 * target through Lerp, and moves a shared pitch through simulated gears that the falling sound
 * copies. Start and OnRoundStart both silence the sources and restart them after short random
 * delays, and OnRoundStart also resets rev, gear and pitch.
 */
using UnityEngine;
using System.Collections;

public class CarAudio : IListenToMainGameEvents {
	PlayerObj player;
	public float maxDistance = 10000.0f;
	public float minDistance;
	public AnimationCurve rollOffCurve;
	public float globalVolumeMultiply = 0.7f;

	//revUp sounds define acceleration sound
	//revDown define sounds when speed is lowering
	//max speed is self explanatory
	//idle is engine at low rev
	public AudioSource revUp;
	public AudioSource revDown;
	public AudioSource maxRevSound;
	public AudioSource idleRevSound;
	//Car.rev is a value between 0 and 1
	//if rev is 0 we will play "idle sound"
	//if acceleration is off and rev is between idle and max
	//	we play "revDown"
	//else we play "revUp"
	//LOOPS ALL THE TIME
	//change pitches based on which "rev gear" we are at
	float maxRev = 1.0f;
	float accAmount = 1.0f;
	float decelAmount = 1.0f;

	float targetUp;
	float targetDown;
	float targetMax;
	float targetIdle;
	
	float pitchIncrease = 0.45f;
	float lerpFactor = 1.0f;

	float currentRev;
	float delta;

	public int currentGear = 0;
	public float timeOnThisGear;
	float downGearTime = 0.25f;
	
	float basePitchGearShiftAmount = 0.25f;
	float basePitchGearShiftAmountDown = 0.15f;

	public bool isAccelerating;

	float prevRev = 0.0f;
	float prevDelta = 0.0f;
	bool prevAccelerating;

	/// <summary>
	/// Seconds to hold each gear while accelerating before shifting up; the last entry is infinite,
	/// so timing never shifts the car out of the top gear.
	/// </summary>
	float[] gears = new float[]{ 1.5f, 1.5f, 1.5f, 1.0f, 1.0f, Mathf.Infinity };

	/// <summary>
	/// Idle is not muted here, so it is the only source that can be heard at first; all four share
	/// distances, looping and the custom rolloff curve.
	/// </summary>
	void Start() {
		player = GetComponentInParent<PlayerObj>();

		revUp.volume = 0.0f;
		revDown.volume = 0.0f;
		maxRevSound.volume = 0.0f;

		revUp.maxDistance = maxRevSound.maxDistance = revDown.maxDistance = idleRevSound.maxDistance = maxDistance;
		revUp.minDistance = maxRevSound.minDistance = revDown.minDistance = idleRevSound.minDistance = minDistance;

		revUp.loop = maxRevSound.loop = revDown.loop = idleRevSound.loop = true;

		revUp.rolloffMode = maxRevSound.rolloffMode = revDown.rolloffMode = idleRevSound.rolloffMode = AudioRolloffMode.Custom;

		revUp.SetCustomCurve(AudioSourceCurveType.CustomRolloff, rollOffCurve);
		revDown.SetCustomCurve(AudioSourceCurveType.CustomRolloff, rollOffCurve);
		maxRevSound.SetCustomCurve(AudioSourceCurveType.CustomRolloff, rollOffCurve);
		idleRevSound.SetCustomCurve(AudioSourceCurveType.CustomRolloff, rollOffCurve);
		
		// Each source restarts after its own random delay, so the loops do not start in phase.
		StartCoroutine(PauseAllSoundsForATime(revUp));
		StartCoroutine(PauseAllSoundsForATime(revDown));
		StartCoroutine(PauseAllSoundsForATime(maxRevSound));
		StartCoroutine(PauseAllSoundsForATime(idleRevSound));
	}

	IEnumerator PauseAllSoundsForATime(AudioSource source) {
		source.Pause();
		float startDelay = Random.Range(0, 0.25f);
		yield return new WaitForSeconds(startDelay);
		// Update disables every source outside the round states, so a source disabled during the
		// wait stays paused.
		if(source.enabled) {
			source.Play();
		}
	}

	void Update() {
		// Sounds run only in the intro, round and score states; any other state disables all four
		// sources.
		if (GameController.instance.state == GameController.State.RoundIntro || GameController.instance.state == GameController.State.Round || GameController.instance.state == GameController.State.RoundScores || GameController.instance.state == GameController.State.MatchScores) {

			revUp.enabled = idleRevSound.enabled = maxRevSound.enabled = revDown.enabled = true;

			if(!Mathf.Approximately(player.vehicleController.CurrentAcceleration, 0.0f)) {
				isAccelerating = true;
				// Rev moves by one fixedDeltaTime step per rendered frame, so with a 0.02 s step
				// it takes 50 frames to go from 0 to 1.
				currentRev += accAmount * Time.fixedDeltaTime;
			} else {
				isAccelerating = false;
				currentRev -= decelAmount * Time.fixedDeltaTime;
			}

			currentRev = Mathf.Clamp(currentRev, 0.0f, maxRev);

			// Branches below are checked in order: dead mutes all, then full rev, zero rev,
			// rising, falling; if rev sits strictly between 0 and 1 with zero delta, no branch
			// runs and last frame's targets stay.
			delta = currentRev - prevRev;

			//"play mute sound"
			if(!player.vehicleController.isAliveOrRespawning) {
				// Clearing the flag here also sends a dead car through the downshift branch below.
				isAccelerating = false;
				targetUp = 0.0f;
				targetDown = 0.0f;
				targetMax = 0.0f;
				targetIdle = 0.0f;
			} else if(currentRev == maxRev) {
				targetUp = 0.0f;
				targetDown = 0.0f;
				targetMax = 1.0f;
				targetIdle = 0.0f;
			} else if(currentRev == 0.0f) {
				targetUp = 0.0f;
				targetDown = 0.0f;
				targetMax = 0.0f;
				targetIdle = 1.0f;
			} else if (delta > 0.0f) {
				targetUp = 1.0f;
				targetDown = 0.0f;
				targetMax = 0.0f;
				targetIdle = 0.0f;
			} else if (delta < 0.0f) {
				targetUp = 0.0f;
				targetDown = 1.0f;
				targetMax = 0.0f;
				targetIdle = 0.0f;
			}

			if(isAccelerating) {
				// The gear timer restarts when last frame's rev was falling, so coasting time does
				// not count toward the next upshift.
				if (prevDelta < 0.0f) {
					timeOnThisGear = 0.0f;
				}

				//gear shift

				revUp.pitch += Time.fixedDeltaTime * pitchIncrease;
				// Pitch rises 0.45 per second of steps; in gear 0, 1.5 s raises it by 0.675 from
				// 1.0 to 1.675, and the shift then drops it by 0.25 to 1.425.
				timeOnThisGear += Time.fixedDeltaTime;

				if(timeOnThisGear > gears[currentGear]) {
					currentGear++;
					if (currentGear >= gears.Length) {
						//max gear
						currentGear = gears.Length - 1;
					}
					timeOnThisGear = 0.0f;
					revUp.pitch -= basePitchGearShiftAmount;
				}
			} else {
				// The timer restarts on the frame acceleration stops, so each downshift waits a
				// full 0.25 s.
				if (prevAccelerating) {
					timeOnThisGear = 0.0f;
				}

				//gear shift down (higher rev)
				revUp.pitch -= Time.fixedDeltaTime * pitchIncrease;
				timeOnThisGear += Time.fixedDeltaTime;
				// Every 0.25 s off the throttle drops a gear and resets pitch to 1.15; at gear 0
				// the pitch is left to keep falling toward the clamp floor.
				if (timeOnThisGear > downGearTime) {
					currentGear--;
					if (currentGear < 0) {
						currentGear = 0; //ok, back to idle
					} else {
						revUp.pitch = 1 + basePitchGearShiftAmountDown;
					}
					timeOnThisGear = 0.0f;
				}
			}
			
			// Pitch stays in 1..2 whatever the gear steps did, and revDown copies it so both rev
			// sounds shift together.
			revUp.pitch = Mathf.Clamp(revUp.pitch, 1, 2);
		
			revDown.pitch = revUp.pitch;

			// These are stored after all uses, so next frame's delta and timer resets compare
			// against this frame.
			prevRev = currentRev;
			prevDelta = delta;
			prevAccelerating = isAccelerating;

			Lerp(revUp, targetUp);
			Lerp(revDown, targetDown);
			Lerp(idleRevSound, targetIdle);
			Lerp(maxRevSound, targetMax);

		} else {
			isAccelerating = false;
			revUp.enabled = idleRevSound.enabled = maxRevSound.enabled = revDown.enabled = false;
		}
	}

	/// <summary>
	/// Volume moves a fraction of the remaining gap each frame: with a 0.02 s step and factor 1
	/// that is 2% per frame, so changes ease in rather than jump.
	/// </summary>
	void Lerp(AudioSource source, float target) {
		// The volume multipliers scale the target, so the stored volume settles at the scaled
		// level.
		source.volume = Mathf.Lerp(source.volume, target * globalVolumeMultiply * AudioManager.instance.SfxVolume, lerpFactor * Time.fixedDeltaTime);
	}

	public override void OnRoundStart() {
		base.OnRoundStart();
		
		// Resets the simulated engine to idle; idle's volume is left as it is, while its pitch is
		// reset with the rest.
		currentGear = 0;
		currentRev = 0.0f;
		timeOnThisGear = 0.0f;

		revUp.volume = revDown.volume = maxRevSound.volume = 0.0f;
		revUp.pitch = revDown.pitch = maxRevSound.pitch = idleRevSound.pitch = 1.0f;

		StartCoroutine(PauseAllSoundsForATime(revUp));
		StartCoroutine(PauseAllSoundsForATime(revDown));
		StartCoroutine(PauseAllSoundsForATime(maxRevSound));
		StartCoroutine(PauseAllSoundsForATime(idleRevSound));
	}
}
