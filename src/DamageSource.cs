/*
 * Enumerates where damage can come from, with Unknown as the zero default.
 */
using UnityEngine;

public enum DamageSource
{
	Unknown,
	OffTrack,
	DeathLine,
	Explosion,
	CarBounce,
	OtherPlayer,
	Bullet,
	Missile,
	Shockwave
}
