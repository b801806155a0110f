/*
 * Runs a collectible coin that each player can collect once per position during a round, awarding
 * points that depend on how many players took it before. Once enough players have collected,
 * MoveCoin shrinks the coin (its model scale, or its beam width if there is no model), moves it to
 * a random position from CoinManager and grows it back. When its respawn count runs out, the coin
 * destroys itself instead. The _ismoving flag keeps collection and respawning from overlapping,
 * and the isShrinking timestamps drive the scale animation in Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

public class Coin : MonoBehaviour {
	private const float COIN_VOLUME = .8f;

	public float coinRotationSpeed = 180f;
	public BeamEffect beamEffect;

	public Transform coinModel;
	public float coinShrinkDuration = 2f;
	private float shrinkingStartTime = -1f;
	private float shrinkingEndTime = -1f;
	/// <summary>
	/// Stores state as timestamps: setting true records the shrink start and clears the end,
	/// setting false does the reverse, and Update scales from whichever one is set.
	/// </summary>
	private bool isShrinking
	{
		get => shrinkingStartTime >= 0;
		set
		{
			shrinkingStartTime = value ? Time.time : -1;
			shrinkingEndTime = value ? -1 : Time.time;
		}
	}
	bool isShrunk;

	/// <summary>
	/// Players who already collected at the current position; cleared when the coin moves or is
	/// reset.
	/// </summary>
	HashSet<PlayerObj> players = new HashSet<PlayerObj>();
	MultiplePlayerSelect guiRepresentation;

	[SerializeField]
	private int respawns;


	[Serializable]
	public class BeamEffect
	{
		[SerializeField]
		private LineRenderer beam;

		public float beamnPulseSpeed = 1;
		public float beamWidth = 1.74f;
		public float beamWidthMax = 3;

		public float currentWidth;
		public float offset;
		public bool isShrinking;

		public void Update()
		{
			if (!beam)
				return;

			if (this.isShrinking)
				this.currentWidth = Mathf.Lerp(this.currentWidth, -1, Time.deltaTime * this.beamnPulseSpeed);
			else
				this.currentWidth = Mathf.Lerp(this.beamWidth, this.beamWidthMax, (Mathf.Sin((Time.time+offset) * this.beamnPulseSpeed) + 1) * 0.5f);

			this.beam.widthMultiplier = this.currentWidth;
		}
	}




	void Start()
	{
		// Integer range, so the phase offset is a whole number from 0 to 99.
		this.beamEffect.offset = Random.Range(0, 100);
		
		this.guiRepresentation = GetComponentInChildren<MultiplePlayerSelect>();
		this.guiRepresentation.Init(true, -1);

		// Records the current time as the grow start, so the model scales up from zero when the
		// coin first appears.
		this.isShrinking = false;
	}

	void FixedUpdate() => TryRespawnCoin();

	bool _ismoving;
	Coroutine _movingCoroutine;
	void AttemptPlayerCollect(PlayerObj player)
	{
		if (GameController.instance.state != GameController.State.Round)
			return;

		if (_ismoving)
			return;

		if (!player)
			return;

		if (this.respawns < 0)
			return;

		if (!player.vehicleController.isAlive)
			return;
		
		if (players.Contains(player))
			return;

		// Points depend on collection order: the first collector asks for index 0, the second for
		// index 1, and so on.
		float points = UnitySingleton<CoinManager>.instance.GetPoints(players.Count);
		int bonusPoints = Mathf.FloorToInt(points);

		// Only the first four collectors receive a typed Points award; a fifth or later collector
		// still gets statistics, the canvas display and the sound.
		switch (players.Count)
		{
			case 0:
				player.AddPoints(new Points { type = PointsType.CoinFirst, amount = bonusPoints });
                break;
			case 1:
				player.AddPoints(new Points { type = PointsType.CoinSecond, amount = bonusPoints });
                break;
			case 2:
				player.AddPoints(new Points { type = PointsType.CoinThird, amount = bonusPoints });
                break;
			case 3:
				player.AddPoints(new Points { type = PointsType.CoinFourth, amount = bonusPoints });
                break;
		}

		player.statistics.coinPoints += points;
		player.statistics.coinsCollected++;

		player.DoActionOnCarCanvas(c => c.DisplayPoints(bonusPoints));
		AudioUtils.Play(AudioManager.instance.coinPositiveClips, null, 1f, 1f, false);

		this.players.Add(player);

		// Checked immediately so the coin can start moving on the same frame as the collection
		// that completes it.
		TryRespawnCoin();

		this.guiRepresentation.SetPlayer(true, player.playerIndex);
	}


	void TryRespawnCoin()
	{
		if (_ismoving)
			return;

		if (GameController.instance.state != GameController.State.Round)
			return;

		switch (UnitySingleton<CoinManager>.instance.collectMode)
		{
			case CoinManager.CollectionMode.FirstPersonCollected:
				// Moves once anyone has collected, or when no player is alive; with 3 alive and 0
				// collected it keeps waiting.
				if (this.players.Count < 1 && players.Count < GameController.instance.AliveCount())
					return;
				break;

			case CoinManager.CollectionMode.EveryoneCollected:
			default:
				// Moves once the collector count reaches the alive count, e.g. 2 of 2; FixedUpdate
				// rechecks every step, so deaths that lower the alive count can also start the
				// move.
				if (players.Count < GameController.instance.AliveCount())
					return;
				break;
		}
		
		_ismoving = true;
		_movingCoroutine = StartCoroutine(MoveCoin());
	}
	IEnumerator MoveCoin()
	{
		_ismoving = true;

		beamEffect.isShrinking = true;
		this.isShrinking = true;
		
		if (coinModel)
		{
			// isShrunk is set by Update once ScaleCoin finishes the shrink, so this waits the full
			// coinShrinkDuration.
			while (!isShrunk)
				yield return new WaitForEndOfFrame();
		}
		else
		{
			while (beamEffect.currentWidth > .01f)
				yield return new WaitForEndOfFrame();
		}

		// Each move spends one respawn; with respawns at 0, the first move destroys the coin
		// instead.
		if (--respawns < 0)
		{
			Destroy(this.gameObject);
			yield break;
		}

		this.transform.position = UnitySingleton<CoinManager>.instance.GetRandomPosition();
		// Waits a frame at the new position before clearing collectors and starting the grow-back.
		yield return new WaitForEndOfFrame();

		this.players.Clear();

		guiRepresentation.SetAllPlayers(false);

		_ismoving = false;

		beamEffect.isShrinking = false;
		this.isShrinking = false;
	}

	public void ResetCoin(int respawns)
	{
		this.players.Clear();
		if ( guiRepresentation )
			guiRepresentation.SetAllPlayers(false);

		this.respawns = respawns;

		// Stopping the coroutine also clears the shrinking flags and _ismoving.
		if (_ismoving)
		{
			StopCoroutine(_movingCoroutine);
			_ismoving = false;
			beamEffect.isShrinking = false;
			this.isShrinking = false;
		}
	}

	void Update()
	{
		beamEffect.Update();

		if (this.coinModel)
		{
			coinModel.Rotate(Vector3.up * Time.deltaTime * coinRotationSpeed);
			// While a transition runs, ScaleCoin rotates the model as well, so it turns at twice
			// coinRotationSpeed.
			if (isShrinking && ScaleCoin(shrinkingStartTime, Vector3.one, Vector3.zero, false) >= 1)
				this.isShrunk = true;
			else if (!isShrinking && ScaleCoin(shrinkingEndTime, Vector3.zero, Vector3.one, true) >= 1)
				this.isShrunk = false;
		}
	}

	float ScaleCoin(float startTime, Vector3 originScale, Vector3 targetScale, bool clamp)
	{
		// Fraction of coinShrinkDuration elapsed since startTime, e.g. 1 second into a 2-second
		// shrink gives 0.5.
		float transition = (Time.time - startTime) / coinShrinkDuration;

		// Clamps the float value between 0, 1.
		if (clamp && transition > 1)
			return 1;
		transition = Mathf.Clamp(transition, 0.0f, 1.0f);

		// The shared curve shapes the scale, and LerpUnclamped lets curve values outside 0..1
		// overshoot the target scale.
		float tEval = UnitySingleton<GlobalsSingleton>.instance.shrinkPopCurve.Evaluate(transition);

		this.coinModel.localScale = Vector3.LerpUnclamped(originScale, targetScale, tEval);

		coinModel.Rotate(Vector3.up * Time.deltaTime * coinRotationSpeed);

		return transition;
	}

	void OnDestroy()
	{
		if (!UnitySingleton<CoinManager>.exists)
			return;

		UnitySingleton<CoinManager>.instance.OnCoinDestroy(this);
	}
	private void OnTriggerEnter(Collider other)
	{
		// A coin that has spent all its respawns ignores further contacts.
		if (this.respawns < 0)
			return;

		PlayerObj player = other.GetComponentInParent<PlayerObj>();

		if (!player)
			return;

		this.AttemptPlayerCollect(player);
	}
}
