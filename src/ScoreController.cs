using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tallies per-round bonus and penalty points, turns them into match scores, and answers whether
/// any player can still reach the score limit by winning the next round.
/// </summary>
public class ScoreController : IListenToMainGameEvents {
	public static ScoreController instance;


	public WorldModifierRoundRanking ranker;
	public TypedGameModifierRow<WorldModifierRoundRanking> playerRankingRow;
	public TypedGameModifierRow<WorldModifierScoreSpread> pointsDistributorRow;
	public TypedGameModifierRow<WorldModifierAllowNegativeScore> allowNegativeScoreRow;
	public TypedGameModifierRow<WorldModifierMatchEndsOnScoreLimit> scoreLimitRow;
	public TypedGameModifierRow<WorldModifierMatchEndFurtherRequirements> conditionsRow;

	public TypedGameModifierRow<PlayerModifierRespawnPoints> respawnPenaltyRow;
	public TypedGameModifierRow<PlayerModifierTimeInLeadPoints> timeInLeadBonusRow;
	public TypedGameModifierRow<PlayerModifierTimeInLastTrackPosition> timeInLastRow;

	public TypedGameModifierRow<PlayerModifierAirTimePoints> airTimeRow;
	public TypedGameModifierRow<PlayerModifierTimeDrivingBackwardsPoints> backwardsPointsRow;
	public TypedGameModifierRow<PlayerModifierKillPoints> killsRow;
	public TypedGameModifierRow<PlayerModifierBestLapPoints> bestLapRow;
	public TypedGameModifierRow<PlayerModifierLeadWholeRacePoints> flawlessRaceRow;

	public TypedGameModifierRow<PlayerModifierPointsForFinishing> finishingRow;
	public TypedGameModifierRow<PlayerModifierScorePadPoints> scorePadRow;


	/// <summary>
	/// One entry per scoring category; each entry is indexed by player and holds that player's
	/// point items for the round.
	/// </summary>
	List<List<Points>[]> allPoints = new List<List<Points>[]>();
	public int[] playerIndexAtRank = null;

	// caching state for match point calculations (non-allocating):
	int scoreLimit;
	/// <summary>
	/// possibleScores[player][placing] is the player's current score plus the spread for that
	/// placing, rebuilt at most once per frame.
	/// </summary>
	int[][] possibleScores;
	int[] spread;
	int[] placings;
	int numPlayers;
	PlayerObj[] players;
	bool tiesAllowed;
	/// <summary>
	/// Frame in which IsPlayerOnMatchPoint last rebuilt possibleScores and currentPlayerRankings.
	/// </summary>
	int lastFrameWeCachedPossibles = 0;
	int lastFrameWeCachedRanks = 0;
	int TEST_OFFSET;
	List<int> currentPlayerRankings = new List<int>(4);
	void Awake() {
		instance = this;
		playerRankingRow = new TypedGameModifierRow<WorldModifierRoundRanking>();
		pointsDistributorRow = new TypedGameModifierRow<WorldModifierScoreSpread>();
		allowNegativeScoreRow = new TypedGameModifierRow<WorldModifierAllowNegativeScore>();
		scoreLimitRow = new TypedGameModifierRow<WorldModifierMatchEndsOnScoreLimit>();
		conditionsRow = new TypedGameModifierRow<WorldModifierMatchEndFurtherRequirements>();

		respawnPenaltyRow = new TypedGameModifierRow<PlayerModifierRespawnPoints>();
		timeInLeadBonusRow = new TypedGameModifierRow<PlayerModifierTimeInLeadPoints>();
		timeInLastRow = new TypedGameModifierRow<PlayerModifierTimeInLastTrackPosition>();

		airTimeRow = new TypedGameModifierRow<PlayerModifierAirTimePoints>();
		backwardsPointsRow = new TypedGameModifierRow<PlayerModifierTimeDrivingBackwardsPoints>();

		killsRow = new TypedGameModifierRow<PlayerModifierKillPoints>();
		bestLapRow = new TypedGameModifierRow<PlayerModifierBestLapPoints>();
		flawlessRaceRow = new TypedGameModifierRow<PlayerModifierLeadWholeRacePoints>();

		finishingRow = new TypedGameModifierRow<PlayerModifierPointsForFinishing>();
		scorePadRow = new TypedGameModifierRow<PlayerModifierScorePadPoints>();

		Reset();
	}

	/// <summary>
	/// Identity ranking for four slots, so GetPlayerAtRank works before any round has been ranked.
	/// </summary>
	public void Reset() {
		playerIndexAtRank = new int[4];
		for (int i = 0; i < playerIndexAtRank.Length; i++) {
			playerIndexAtRank[i] = i;
		}
	}

	public PlayerObj GetPlayerAtRank(int rank) {
		return GameController.instance.playersEnabled[playerIndexAtRank[rank]];
	}

	public override void OnRoundStart() {
		base.OnRoundStart();
		// The ranker is fixed at round start; changing the selected ranking modifier mid-round has
		// no effect until the next round.
		ranker = playerRankingRow.selected;
		for(int i = 0; i < GameController.instance.playersEnabled.Length; ++i) {
			if(GameController.instance.playersEnabled[i].bonusLastRound != null) {
				GameController.instance.playersEnabled[i].bonusLastRound.Clear();
			}

			if(GameController.instance.playersEnabled[i].penaltiesLastRound != null) {
				GameController.instance.playersEnabled[i].penaltiesLastRound.Clear();
			}
		}

		// Must run after the round's modifier rows are selected, since it copies the spread, score
		// limit and tie rule from them.
		MatchPointInit();
	}

	public void CalculateRanks() {
		ranker.CalcRanks();
		// Cloned so later ranker updates cannot change the ranking stored here.
		playerIndexAtRank = (int[])ranker.playerIndexAtRank.Clone();

		// This local hides the spread field used for match point checks; it is indexed by player,
		// not by rank.
		int[] spread = pointsDistributorRow.selected.CalculateSpread(playerIndexAtRank);


		allPoints.Clear();

		allPoints.Add(GetPoints(PointsType.Respawn, respawnPenaltyRow.selected.Calculate()));
		allPoints.Add(GetPoints(PointsType.Generic, timeInLeadBonusRow.selected.Calculate()));
		allPoints.Add(GetPoints(PointsType.Generic, timeInLastRow.selected.Calculate()));

		allPoints.Add(GetPoints(PointsType.Generic, airTimeRow.selected.Calculate()));
		allPoints.Add(GetPoints(PointsType.Generic, backwardsPointsRow.selected.Calculate()));

		allPoints.Add(GetPoints(PointsType.Kill, killsRow.selected.Calculate()));
		allPoints.Add(GetPoints(PointsType.Generic, bestLapRow.selected.Calculate()));
		allPoints.Add(GetPoints(PointsType.Generic, flawlessRaceRow.selected.Calculate()));

		allPoints.Add(GetPoints(PointsType.Generic, finishingRow.selected.Calculate()));
		allPoints.Add(GetPoints(PointsType.Generic, scorePadRow.selected.Calculate()));

		// Every Calculate result must have one list per enabled player, or points[i] throws.
		for(int i = 0; i < GameController.instance.playersEnabled.Length; ++i) {
			GameController.instance.playersEnabled[i].pointsLastRound = spread[i];
			for(int j = 0; j < allPoints.Count; ++j) {
				List<Points>[] points = allPoints[j];
				List<Points> single = points[i];
				GameController.instance.playersEnabled[i].AddPoints(single);
			}
		}
	}

	List<Points>[] GetPoints(PointsType type, List<int>[] points) {
		List<Points>[] temp = new List<Points>[points.Length];
		for(int i = 0; i < points.Length; ++i) {
			temp[i] = new List<Points>();
			for(int j = 0; j < points[i].Count; ++j) {
				temp[i].Add(new Points() { type = type, amount = points[i][j] });
			}
		}
		return temp;
	}

	public int GetPointsAmount(PlayerObj ball) {
		int points = 0;
		foreach(var kvp in ball.bonusLastRound) {
			foreach(var p in kvp.Value) {
				points += p.amount;
			}
		}
		foreach(var kvp in ball.penaltiesLastRound) {
			foreach(var p in kvp.Value) {
				points += p.amount;
			}
		}
		return points;
	}

	/// <summary>
	/// Call once per round, after CalculateRanks; a second call adds the same round points again.
	/// </summary>
	public void CalculateNewScores() {
		for(int i = 0; i < GameController.instance.playersEnabled.Length; i++) {
			GameController.instance.playersEnabled[i].score += GameController.instance.playersEnabled[i].pointsLastRound + GetPointsAmount(GameController.instance.playersEnabled[i]);
			// Clamped only after the whole round total is added, so bonuses can still cancel
			// penalties within a round.
			if(GameController.instance.playersEnabled[i].score < 0 && !allowNegativeScoreRow.selected.allowNegativeScore) {
				GameController.instance.playersEnabled[i].score = 0;
			}
		}
	}

	// Return an array of player indices, highest to lowest.
	// In other words, index [zero] is the overall winner.
	public int[] GetTotalScoreRanks() {
		// Within one frame the cached order is returned even if scores changed since it was
		// cached.
		if(lastFrameWeCachedRanks != Time.frameCount) {
			lastFrameWeCachedRanks = Time.frameCount;
			GetTotalScoreRanksNonAlloc(currentPlayerRankings);
		}
		return currentPlayerRankings.ToArray();
	}

	/// <summary>
	/// Selection-style sort, descending by score; with equal scores the lower index stays first.
	/// The list must already have the player count as its size.
	/// </summary>
	public void GetTotalScoreRanksNonAlloc(List<int> totalScoreRanks) {
		for(int i = 0; i < totalScoreRanks.Count; ++i) {
			totalScoreRanks[i] = i;
		}
		for(int i = 0; i < totalScoreRanks.Count && i < GameController.instance.playersEnabled.Length; i++) {
			for(int j = i + 1; j < totalScoreRanks.Count && j < GameController.instance.playersEnabled.Length; j++) {
				if(GameController.instance.playersEnabled[totalScoreRanks[i]].score < GameController.instance.playersEnabled[totalScoreRanks[j]].score) { // lol, clever swap
					int temp = totalScoreRanks[i];
					totalScoreRanks[i] = totalScoreRanks[j];
					totalScoreRanks[j] = temp;
				}
			}
		}
	}


	/// <summary>
	/// Sizes the reused buffers to the current player count, so the match point checks allocate
	/// only the per-frame score rows.
	/// </summary>
	void MatchPointInit() {
		numPlayers = GameController.instance.playersEnabled.Length;
		players = GameController.instance.playersEnabled;
		possibleScores = new int[numPlayers][];
		placings = new int[numPlayers];
		while(currentPlayerRankings.Count < numPlayers) {
			currentPlayerRankings.Add(0);
		}
		while(currentPlayerRankings.Count > numPlayers) {
			currentPlayerRankings.RemoveAt(currentPlayerRankings.Count - 1);
		}

		spread = (int[])pointsDistributorRow.selected.pointsPerRank.Clone();
		scoreLimit = scoreLimitRow.selected.scoreLimit;
		tiesAllowed = !conditionsRow.selected.breakTies;

		// Sorted descending so spread[0] is the largest reward, whatever order the modifier lists
		// its points in.
		System.Array.Sort(spread);
		System.Array.Reverse(spread);
	}

	// See if winning is even possible with current scores
	public bool IsPlayerOnMatchPoint(int playerNumber) {
		PlayerObj player = GameController.instance.playerObjs[playerNumber];
		// Treated as a row into possibleScores; -1 means the player takes no part.
		int rank = player.playerIndex;
		if(rank == -1) return false;
		// Rebuilt at most once per frame; GetTotalScoreRanks keeps its own frame stamp, so it does
		// not stop this score table being built.
		if(lastFrameWeCachedPossibles != Time.frameCount) {
			GetTotalScoreRanksNonAlloc(currentPlayerRankings);
			for(int rankCounter = 0; rankCounter < numPlayers; ++rankCounter) {
				possibleScores[rankCounter] = new int[numPlayers];
				for(int placingCounter = 0; placingCounter < numPlayers; placingCounter++) {
					int currentAndPossibleScore = ScoreAtRank(rankCounter, placingCounter);
					possibleScores[rankCounter][placingCounter] = currentAndPossibleScore;
				}
			}
			lastFrameWeCachedPossibles = Time.frameCount;
		}


		// Check if we even win the round (Doesn't really matter in final implementation but whatever)
		if(possibleScores[rank][0] < scoreLimit) {
			return false;
		}

		// Put focused player first
		placings[0] = rank;
		// Fill the rest, keeping their order.
		// the "winner" is placings[length - 1]
		int pl = 0;
		// Other players fill from the back in current ranking order, so the current leader gets
		// the worst placing. Example with ranking [2,0,1] and focus 0: placings become [0,1,2].
		for(int rankCounter = 0; rankCounter < currentPlayerRankings.Count; rankCounter++) {
			int currentRank = currentPlayerRankings[rankCounter];
			if(currentRank == rank) continue; // already placed
			placings[placings.Length - 1 - pl] = currentRank;
			pl++;
		}

		// test each possible win scenario.
		return WinPossible(rank, placings);
	}

	public bool IsAnyoneOnMatchPoint() {
		bool av = false;
		for(int i = 0; i < GameController.instance.playersEnabled.Length; i++) {
			if(IsPlayerOnMatchPoint(GameController.instance.playersEnabled[i].playerNumber)) {
				av = true;
				break;
			}
		}
		return av;
	}

	public bool IsAnyoneOnMatchPointAlive() {
		foreach(PlayerObj ball in GameController.instance.playersEnabled)
			if(ball.isAlive && IsPlayerOnMatchPoint(ball.playerNumber))
				return true;
		return false;
	}

	/// <summary>Returns score after round for a player at a specific rank
	///  (as if this player won that many rounds of (almost) equal receiveable score (the rounds are not actually played!)</summary>
	int ScoreAtRank(int player, int rank) {
		// Example: score 8, spread {5,3,1}, placing 1 gives 11. TEST_OFFSET is never assigned
		// here, so it stays 0.
		return players[player].score + spread[rank] + TEST_OFFSET;
	}

	/// <summary> Check if the given rank placements (the lowest array index gets the most receiveable points) will result
	/// in "focusplayer" having one single highest score at the end</summary>
	bool WinPossible(int focusPlayer, int[] ranks) {
		bool tie = false;
		int currentHigh = int.MinValue;
		int topPlayer = -1;
		// How high is the score of the player with the most points at the end?
		for(int i = 0; i < ranks.Length; ++i) {
			int ranked = ranks[i];
			int score = possibleScores[ranked][i];
			// A later equal score can make the focus player the top player on a tie; an earlier
			// higher score is kept if the focus player only ties it.
			if(score == currentHigh) {
				tie = true;
				if(ranked == focusPlayer)
					topPlayer = focusPlayer;
			} else if(score > currentHigh) {
				tie = false;
				currentHigh = score; // This score is the new highest
				topPlayer = ranked; // and the person who achieves this rank has the top score
			}
		}

		// Win needs the limit reached, the focus player on top, and either a clear lead or ties
		// allowed.
		return currentHigh >= scoreLimit // We are in the lead or can get as high as them
			   && topPlayer == focusPlayer
			   && (!tie || tiesAllowed); // and with no tie or optional tie
	}
}
