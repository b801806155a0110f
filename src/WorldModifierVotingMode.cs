/*
 * Game modifier carrying one VotingCanvas.VoteMode value chosen in the inspector.
 */
using UnityEngine;

public class WorldModifierVotingMode : GameModifier {
	public VotingCanvas.VoteMode votingMode;
}
