using UnityEngine;

/// <summary>
/// Vanish is 0, so an unset field vanishes rather than explodes.
/// </summary>
public enum CleanEffect
{
	//tells the Destructible effect what to do when clean
	Vanish,
	Explode,
	Shrink,
	FallThroughGround
};
