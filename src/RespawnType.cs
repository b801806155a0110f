using UnityEngine;

public enum RespawnType
{
	NextToLeader, //used for SpawnOrder.RankedOrder
	BehindLeader, //used for SpawnOrder.RankedOrder
	NextToLoser, //used for SpawnOrder.ReverseRankedOrder
	BehindLoser, //used for SpawnOrder.ReverseRankedOrder
	/// <summary>
	/// MiddleOfThePack and RandomOnTrack have no SpawnOrder pairing noted, unlike most other
	/// values.
	/// </summary>
	MiddleOfThePack,
	LastSpawn, //used for SpawnOrder.RoundWinner
	NextSpawn, //used for SpawnOrder.ReverseRoundWinner
	RandomSpawn, //used for SpawnOrder.Random
	BackOnTrack, //used for non-spawn points
	RandomOnTrack
};
