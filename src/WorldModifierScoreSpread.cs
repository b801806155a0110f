/*
 * Turns a finished ranking into points. At match start, if the per-player-count table is
 * non-empty, its entry numPlayers - 1 replaces pointsPerRank; CalculateSpread then gives the
 * player at rank i pointsPerRank[i].
 */
using System;
using UnityEngine;

public class WorldModifierScoreSpread : GameModifier
{
	[Serializable]
	public struct PointsPerRank
	{
		public int[] values;
	}
	public int[] pointsPerRank;
	public PointsPerRank[] pointsPerRankPerPlayerCount;

	public override void OnMatchStart(PlayerObj _ = null)
	{
		base.OnMatchStart(_);

		if( pointsPerRankPerPlayerCount.Length > 0 )
		{
			pointsPerRank = pointsPerRankPerPlayerCount[ GameController.instance.numPlayers - 1 ].values;
		}
	}

	public int[] CalculateSpread(int[] playerIndexAtRank )
	{
		int[] scores = new int[playerIndexAtRank.Length];

		for( int i = 0; i < playerIndexAtRank.Length; ++i )
		{
			// Example: ranks {2,0,1} with points {5,3,1} give scores {3,1,5}.
			scores[ playerIndexAtRank[i] ] = pointsPerRank[i];
		}

		return scores;
	}

	public override string ToString()
	{
		string str = string.Empty;
		foreach( int i in pointsPerRank )
		{
			str += i + " ";
		}
		return str;
	}
}
