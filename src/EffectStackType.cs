using UnityEngine;

/// <summary>
/// Tells the EffectStack how to display the given modifier (effect).
/// </summary>
public enum EffectStackType
{
	/// <summary>
	/// Values follow declaration order, from Speed 0 to Score 5.
	/// </summary>
	Speed,
	Acceleration,
	Grip,
	Bounce_NYI,
	Handling,
	Score
}
