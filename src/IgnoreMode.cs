using UnityEngine;

/// <summary>
/// A flags enum: IgnoreDamage | IgnoreForce (3) ignores both damage and force.
/// </summary>
[System.Flags]
public enum IgnoreMode
{
	Nothing 		= 0,
	IgnoreDamage 	= 1 << 0,       //body is not damaged by hit with this collider
	IgnoreForce 	= 1 << 1        //body doesn't react to explosions from this collider
}
