/*
 * Game modifier carrying one flag that marks voting as additive or not.
 */
using UnityEngine;

public class WorldModifierVotingIsAdditive : GameModifier {
	public bool isAdditive;
}
