/*
 * Game modifier carrying one flag for whether voting forces a choice.
 */
using UnityEngine;

public class WorldModifierVotingForceChoice : GameModifier {
	public bool forceChoice;
}
