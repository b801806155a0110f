/*
 * Game modifier carrying one VotingCanvas.TieBreakMode value chosen in the inspector.
 */
using UnityEngine;

public class WorldModifierVotingTieBreakMode : GameModifier {
	public VotingCanvas.TieBreakMode mode;
}
