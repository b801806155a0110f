/*
 * Ranks players for a round by an ordered list of statistics and records which statistics are
 * needed to separate ties. OnRoundStart must run before CalcRanks, because it allocates
 * playerIndexAtRank at the current player count. CalcRanks formats every player's values into
 * stats and marks the tie-breaking columns in show. It then fills playerIndexAtRank by repeatedly
 * picking the best remaining player, checking each RankingAccessor in priority order. Headings for
 * up to five statistics are captured at match start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldModifierRoundRanking : GameModifier
{
	#region RankingAccessor subclass
	[Serializable]
	public class RankingAccessor
	{
		public enum ComparisonOperator { GreaterThan, LessThan };

		public LocalizedTerm headingOverride;
		public DescriptorKey	statisticToRank;
		public ComparisonOperator statComparator = ComparisonOperator.GreaterThan;

        /// <summary>
        /// With GreaterThan, a = 5 and b = 3 gives 3.CompareTo(5) = -1, so the larger value comes
        /// first; LessThan flips the sign.
        /// </summary>
        int CompareValues(float a, float b) {
			return b.CompareTo(a) * ( statComparator == ComparisonOperator.GreaterThan ? 1 : -1 );
		}

		int CompareValues( PlayerStatistics comparitor, PlayerStatistics comparee, DescriptorKey statistic)
		{
			int multiplier = statComparator == ComparisonOperator.GreaterThan ? 1 : -1;
			return UnitySingleton<StatisticManager>.instance.Compare(comparitor, comparee, statistic) * multiplier;
		}

		/// <summary>
		/// Both indices point into playersEnabled; they reach the statistic manager in swapped
		/// order, and a LessThan accessor negates the result.
		/// </summary>
		public int Compare( int playerIndex, int otherPlayerIndex )
		{
			PlayerObj player = GameController.instance.playersEnabled[playerIndex];
			PlayerObj otherPlayer = GameController.instance.playersEnabled[otherPlayerIndex];

			int result = CompareValues(otherPlayer.statistics, player.statistics, statisticToRank);

			return result;
		}

		/// <summary>
		/// The index refers to playersEnabled, as in Compare.
		/// </summary>
		public string Formatted(int playerIndex)
		{
			PlayerObj player = GameController.instance.playersEnabled[playerIndex];

			return UnitySingleton<StatisticManager>.instance.Format(player.statistics, statisticToRank);
		}

		public string GetHeading()
		{
			if (!string.IsNullOrEmpty(headingOverride))
				return headingOverride;

			return UnitySingleton<StatisticManager>.instance.GetName(statisticToRank);
		}
	}
	#endregion

	const bool DEBUG = false;

	[Tooltip("Show a mini scoreboard for the first ranking accessor")]
	public StatOverlay.Setting scoreboard;

	#region Public data
		[HideInInspector]
		public int[]				playerIndexAtRank;
		public List<RankingAccessor>	rankingPriorityList;
		[HideInInspector]
		public string[] headingOrder = new string[]{ string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
		[HideInInspector]
		public List<string>[] stats = new List<string>[4];
		[HideInInspector]
		public List<bool>[] show = new List<bool>[4];
	#endregion

	List<bool> shows = new List<bool>(4);
	List<bool> rankedPlayer = new List<bool>( 4 );

	void Awake()
	{
		for( int i = 0; i < stats.Length; ++i )
		{
			stats[i] = new List<string>(5);
			show[i] = new List<bool>(5);
		}

		// Appended after the inspector entries, so player number is consulted only once every
		// configured statistic has tied.
		rankingPriorityList.Add(new RankingAccessor{statisticToRank = (DescriptorKey)"playernumber", statComparator = RankingAccessor.ComparisonOperator.LessThan} );	// default
	}

	public virtual List<RankingAccessor> rankingStats()
	{
		return rankingPriorityList;
	}

	public override void OnMatchStart(PlayerObj _)
	{
		base.OnMatchStart(null);

		headingOrder = new string[5];
		for( int i = 0; i < rankingStats().Count && i < 5; ++i )
		{
			if( string.IsNullOrEmpty( rankingStats()[i].GetHeading() ) )
			{
				headingOrder[i] = rankingStats()[i].GetHeading();
			}
			else
			{
				headingOrder[i] = rankingStats()[i].GetHeading();
			}
		}
	}

	public override void OnRoundStart(PlayerObj _)
	{
		base.OnRoundStart(null);

		playerIndexAtRank = new int[ GameController.instance.numPlayers ];
		for( int i = 0; i < GameController.instance.numPlayers; ++i)
		{
			playerIndexAtRank[i] = -1;
		}
	}

	public void CalcRanks()
	{
		for( int i = 0; i < GameController.instance.playersEnabled.Length; ++i )
		{
			stats[i].Clear();
			show[i].Clear();

			for( int j = 0; j < rankingStats().Count; ++j )
			{
				stats[i].Add(rankingStats()[j].Formatted(i));
				show[i].Add(false);
			}
		}

		shows.Clear();
		for( int i = 0; i < GameController.instance.numPlayers; ++i )
		{
			shows.Add(true); // stays true while the player ties on every statistic so far
		}

		// Example: first-statistic texts "3", "3" and "5" mark players 0 and 1 as tied, so
		// show[0][1] and show[1][1] are true and show[2][1] is false.
		for( int stat = 0; stat < rankingStats().Count - 1; ++stat )
		{
			bool[] valid = new bool[GameController.instance.numPlayers];
			for( int i = 0; i < valid.Length; ++i )
			{
				valid[i] = false;
			}

			for( int player = 0; player < stats.Length; ++player )
			{
				for( int other = player + 1; other < stats.Length; ++other )
				{
					if( player >= GameController.instance.playersEnabled.Length || other >= GameController.instance.playersEnabled.Length ) continue;
					
					// Ties are judged on the formatted text, so values that print the same count
					// as equal.
					if( stats[player][stat] == stats[other][stat] )
					{
						valid[player] = true;
						valid[other] = true;
					}
				}
			}

			for( int i = 0; i < GameController.instance.numPlayers; ++i )
            {
                shows[i] &= valid[i];
			}

			for( int i = 0; i < GameController.instance.numPlayers; ++i )
			{
                show[i][stat + 1] = shows[i];
			}
		}

		rankedPlayer.Clear();
		for( int i = 0; i < GameController.instance.numPlayers; ++i )
		{
			rankedPlayer.Add(false); //make unflagged
		}

		// Selection pass: each rank starts with the lowest-indexed player not yet ranked. A
		// challenger replaces that pick only when the first statistic that differs gives a
		// negative result, so players tied on everything keep the lower index first.
		for( int player = 0; player < GameController.instance.numPlayers; ++player )
		{
			int bestRank = -1;
			for( int other = 0; other < GameController.instance.numPlayers; ++other )
			{
				if( !rankedPlayer[other] )
				{
					if( bestRank < 0 )
					{
						bestRank = other;
					}
					else
					{
						int result = 0;
						foreach( var stat in rankingStats())
						{
							result = stat.Compare(other, bestRank);
							
							if( result != 0 )
							{
								break;
							}
						}

						if( result < 0 )
						{
							bestRank = other;
						}
					}
				}
			}

			playerIndexAtRank[player]  = bestRank;
			rankedPlayer[bestRank] = true;
		}
	}

	[Button("Update Descriptors")]
	[ContextMenu("Update Descriptors")]
	void BuildDescriptor()
	{
        UnitySingleton<StatisticManager>.instance.BuildDescriptors();        
    }
}
