/*
 * A modifier with no behaviour of its own, carrying only the isEnabled flag.
 */
using UnityEngine;

public class PlayerModifierAfterdeathEnabledOnMatchPoint : GameModifier
{
	public bool isEnabled;
}
