/*
 * Game modifier carrying one flag for whether a cast vote may change.
 */
using UnityEngine;

public class WorldModifierVotingCanChangeVote : GameModifier {
	public bool canChangeVote;
}
