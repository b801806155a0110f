/*
 * Game modifier carrying one inspector flag for whether voting can be cancelled.
 */
using UnityEngine;

public class WorldModifierVotingCanCancel : GameModifier {
	public bool canCancel;
}
