/*
 * Game modifier carrying one flag for whether a vote happens before the first round.
 */
using UnityEngine;

public class WorldModifierVotingVoteBeforeFirstRound : GameModifier {
	public bool voteBeforeFirstRound;
}
