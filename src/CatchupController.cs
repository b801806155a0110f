/*
 * Adjusts each alive player's speed by their place in the field, writing 1 + curve(t) ×
 * catchUpMultiplier into a catchup entry of that car's speed effect stack. Each frame it centres a
 * window of ±distanceFactor on the midpoint between the least and the most travelled alive
 * players. It then maps each player's position into that window.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatchupController : GameEventSingleton<CatchupController> {

	public AnimationCurve catchUpCurve;

	public float distanceFactor = 60;
	public float catchUpMultiplier = 1;

	float[] trackPositions = new float[4];
	float[] t = new float[4];
	Stackable[] stacks = new Stackable[4];

	public override void OnRoundStart() {
		base.OnRoundStart();
		for (int a = 0; a < stacks.Length; a++) {
			stacks[a] = GameController.instance.playerObjs[a].vehicleController.effects[EffectStackType.Speed].Add(0, "catchup");
		}
	}

	void Update() {
		var maxTrack = float.MinValue;
		var minTrack = float.MaxValue;
		for (int a = 0; a < trackPositions.Length; a++) {
			if (a >= GameController.instance.playerObjs.Length || !GameController.instance.playerObjs[a].isAliveOrRespawning) {
				continue;
			}
			trackPositions[a] = GameController.instance.playerObjs[a].stats.distanceTravelledBADNAME;
			maxTrack = Mathf.Max(maxTrack, trackPositions[a]);
			minTrack = Mathf.Min(minTrack, trackPositions[a]);
		}

		var middle = Mathf.Lerp(minTrack, maxTrack, 0.5f);

		maxTrack = middle + distanceFactor;
		minTrack = middle - distanceFactor;

		for (int a = 0; a < t.Length; a++) {
			if (!GameController.instance.playerObjs[a].isAliveOrRespawning) {
				continue;
			}
			// InverseLerp clamps to 0..1: with positions 100 and 200 the window is 90..210, and
			// the player at 100 gets t ≈ 0.083.
			t[a] =  Mathf.InverseLerp(minTrack, maxTrack, trackPositions[a]);
			var speedMultiplier = 1 + (catchUpCurve.Evaluate(t[a]) * catchUpMultiplier);

			if (stacks[a] != null) {
				stacks[a].value = speedMultiplier;
			}
		}
	}
}
