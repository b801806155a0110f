/*
 * Holds one player's statistics for a round, saves the fields marked for JSON and adds them into a
 * user's saved lifetime totals. The constructor runs RestoreMatchDefaults and then
 * RestoreRoundDefaults. The round reset starts counters at zero and best or time values at
 * positive infinity. StatisticManager reads the RankStat properties through reflection and builds
 * one StatDescriptor per property, which is used for ranking and scoreboard text. ApplyToGlobal
 * adds this object's counters to user.saveData.globalStatistics and creates that object the first
 * time it is needed.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// With OptIn, only members carrying JsonProperty are serialized, so lapsCompletedTime, checkpoint,
/// health, coin and pad points, the lists and the plain fields stay out of the JSON.
/// </summary>
[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public class PlayerStatistics
{
	/// <summary>
	/// Passed as fixedkey for playerNumber, so that descriptor is stored under this key rather than
	/// under "PlayerStatistics.playerNumber".
	/// </summary>
	public const string PLAYERNUM_KEY = "playernumber";
	private PlayerObj _player;
	public PlayerObj player
	{
		get { return _player; }
	}

	[JsonProperty("laps_completed")]
	[RankStat("Laps Completed", "", decimalPlaces: 3)]
	public float laps { get; set; }

	[RankStat("Laps Completed Time", "", decimalPlaces: 3)]
	public float lapsCompletedTime { get; set; }

	/// <summary>
	/// Reset only by RestoreMatchDefaults, so unlike the stats below it carries over from one round
	/// to the next.
	/// </summary>
	public int checkpoint { get; set; }

	[JsonProperty("total_checkpoints")]
	[RankStat("Total Checkpoints")]
	public int totalCheckpoints { get; set; }

	/// <summary>
	/// Positive infinity until set, and with hideInfinity on, Format shows the localized
	/// "Scoreboard/Alive" text without the "s" unit.
	/// </summary>
	[RankStat("Time Eliminated", "s", decimalPlaces: 2, zeroStringTerm: "Scoreboard/Alive")]
	public float timeEliminatedAt { get; set; }

	// NOTE: Not perfect, as your player number could change after leaving the game
	[RankStat("Player", fixedkey: PLAYERNUM_KEY)]
	public int playerNumber { get; set; }


	[JsonProperty("distance_traveled")]
	[RankStat("Distance Travelled", "m", decimalPlaces: 1)]
	public float distanceTraveled { get; set; }

	[RankStat("Post-Mortem Travelled", "m", decimalPlaces: 1)]
	[JsonProperty("post_mortem_traveled")]
	public float postmortemDistanceTraveled { get; set; }

	/// <summary>
	/// The 5 is only the starting capacity; RestoreRoundDefaults empties the list each round.
	/// </summary>
	public List<float> bestLapSectorTimes = new List<float>(5);
	/// <summary>
	/// Starts at positive infinity, so the first real lap is always lower, and ApplyToGlobal keeps
	/// the lowest value.
	/// </summary>
	[JsonProperty("best_lap_time")]
	[RankStat("Best Lap Time", "s", decimalPlaces: 2)]
	public float bestLap { get; set; }

	public List<float> lapTimes = new List<float>();

	[JsonProperty("damage_caused")]
	[RankStat("Damage Caused")]
	public float damageCaused { get; set; }

	[JsonProperty("damage_received")]
	[RankStat("Damage Received")]
	public float damageReceived { get; set; }

	[JsonProperty("deaths")]
	[RankStat("Deaths")]
	public int deaths { get; set; }

	[JsonProperty("kills")]
	[RankStat("Kills")]
	public int kills { get; set; }

	/// <summary>
	/// Format shows the "Scoreboard/Dead" text at 0, "∞" at 1000000 or more, and otherwise rounds
	/// up, so 42.3 becomes "43%". RestoreRoundDefaults does not reset this value.
	/// </summary>
	[RankStat("Health Remaining", "%", hideZero: true, decimalPlaces: 0, infinityValue: 1000000f, zeroStringTerm: "Scoreboard/Dead")]
	public float health { get; set; }

	[RankStat("Coin Points", hideZero: true)]
	public float coinPoints { get; set; }
	[JsonProperty("coins_collected")]
	[RankStat("Coins Collected", hideZero: true)]
	public int coinsCollected { get; set; }

	[RankStat("PadPoints")]
	public int padPoints { get; set; }

	[RankStat("Damage Blocked")]
	public float damageBlocked { get; set; }

	[RankStat("Damage Caused Blocked")]
	public float damageCausedBlocked { get; set; }


	// STATIC STATS - not to be shown on scoreboards
	[JsonProperty("rounds_played")]
	public int roundCount { get; set; }
	[JsonProperty("matches_played")]
	public int matchCount { get; set; }

	/// <summary>
	/// Plain fields, not properties, so BuildDescriptors makes no descriptor for them.
	/// </summary>
	public float airTimeThisRound;
	public int sectorCount;
	public int currentSector;


	public PlayerStatistics(PlayerObj player)
	{
		this._player = player;
		RestoreMatchDefaults();
		RestoreRoundDefaults();
	}

	public void ApplyToGlobal(User user)
	{
		if (user == null)
		{
			Debug.Log("Cannot apply to global because user is null");
			return;
		}

		// Returns without logging, unlike the null checks around it.
		if (!user.saveDataEnabled) return;

		if (user.saveData == null)
		{
			Debug.Log("Cannot apply to global because user savedata is null");
			return;
		}

		PlayerStatistics statistics = user.saveData.globalStatistics;
		if (statistics == null)
		{
			// A new object goes through the constructor, so it starts at zero with bestLap at
			// infinity, and the sums and the minimum below work on the first merge.
			statistics = user.saveData.globalStatistics = new PlayerStatistics(player);
		}

		statistics.laps += laps;
		statistics.totalCheckpoints += totalCheckpoints;
		statistics.distanceTraveled += distanceTraveled;
		statistics.postmortemDistanceTraveled += postmortemDistanceTraveled;
		// Keeps the lower time: global 61.5 and this 58.2 gives 58.2, while an infinite bestLap
		// for a round with no lap leaves the global value unchanged.
		statistics.bestLap = statistics.bestLap > bestLap ? bestLap : statistics.bestLap;
		statistics.damageCaused += damageCaused;
		statistics.damageReceived += damageReceived;
		statistics.deaths += deaths;
		statistics.kills += kills;
		statistics.coinsCollected += coinsCollected;
		statistics.matchCount += matchCount;
		statistics.roundCount += roundCount;

		user.saveData.globalStatistics = statistics;
	}

	public void RestoreRoundDefaults()
	{
		laps = 0;
		sectorCount = 0;
		lapsCompletedTime = float.PositiveInfinity;
		totalCheckpoints = 0;
		timeEliminatedAt = float.PositiveInfinity;
		distanceTraveled = 0;
		postmortemDistanceTraveled = 0;
		// These are zeroed with the round, so ApplyToGlobal adds only what was counted since the
		// last round reset.
		roundCount = 0;
		matchCount = 0;
		damageCaused = 0;
		damageReceived = 0;
		kills = 0;
		deaths = 0;
		coinsCollected = 0;
		coinPoints = 0;
		padPoints = 0;
		// This uses Unity's object truth test, so a null or destroyed player gives -1.
		playerNumber = player ? player.playerNumber : -1;
		airTimeThisRound = 0;
		bestLap = float.PositiveInfinity;
		bestLapSectorTimes.Clear();
		lapTimes.Clear();
	}

	public void RestoreMatchDefaults()
	{
		// -1 comes before the first checkpoint index.
		checkpoint = -1;
	}
}
