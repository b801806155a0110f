/*
 * Rules for spawn ordering: ranked, reverse ranked, round winner, reversed, controller or random.
 */
using UnityEngine;

public enum SpawnOrder
{
	RankedOrder,
	ReverseRankedOrder,
	RoundWinner,
	ReverseRoundWinner,
	ControllerOrder,
	Random
}
