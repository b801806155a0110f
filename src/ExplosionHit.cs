/*
 * Records one collider's part in an explosion: its rigidbody, vehicle, damageable target, damage,
 * force, normal and points.
 */
using UnityEngine;
using XInputDotNetPure;

public struct ExplosionHit
{
	public Collider collider;
	public Rigidbody rigidbody;
	public VehicleController vehicle;
	public IDamagable damagable;
	public float damage;
	public float force;
	public Vector3 normal;
	public Vector3 origin;
	public Vector3 point;
}
