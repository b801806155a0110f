/*
 * Groups one explosion's data: effect, per-collider hits, origin, radius, maximum force and
 * damage, and owner.
 */
using UnityEngine;
using XInputDotNetPure;

public struct Explosion
{
	public IExplosionEffect effect;
	public ExplosionHit[] hits;
	public Vector3 origin;
	public float maxForce;
	public float maxDamage;
	public PlayerObj owner;
	public float radius;
}
