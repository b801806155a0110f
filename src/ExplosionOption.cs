/*
 * Holds the per-explosion settings that ExplosionUtil.Explode reads: radius, peak damage and force
 * scaled by falloff curves, an upward bias added to the push direction, a layer filter, owner and
 * other ignore flags OR-ed with global overrides, and optional effect prefabs.
 */
using System;
using UnityEngine;

[Serializable]
public struct ExplosionOption
{
	[Tooltip("The radius of the explosion.")]
	[Minimum(0)]
	public float radius;
	[Tooltip("The maxium damage the explosion deals.")]
	[Minimum(0)]
	public float maxDamage;
    [Minimum(0)]
    [Tooltip("The maxium force the explosion gives.")]
	public float maxForce;

	[Tooltip("How much 'up' force does the explosion add?")]
	[Minimum(0)]
	public float upwardsModifier;

	[Tooltip("The layermask of the explosion. Only these layers will be effected.")]
	public LayerMask layerMask;

    [EnumFlag(buttonMode = true)]
	[Tooltip("Does the explosion ignore the creator. Only takes effect if detonated with an owner.")]
	public IgnoreMode ignoresOwner;
	[Tooltip("Does the explosion ignore people other than the owner")]
    [EnumFlag(buttonMode = true)]
	public IgnoreMode ignoresOthers;

	[Tooltip("A optional prefab to override the default.")]
	public IExplosionEffect effectPrefab;
	[Tooltip("A optional prefab to be instantiated where ever the explosion hits a collider. If null, none will be created.")]
	public GameObject hitEffect;

	/// <summary>
	/// Shared by every explosion: Explode subtracts force times this value from hits on
	/// force-immune vehicles, so 1 removes all force and 0.5 halves it.
	/// </summary>
	public static float shieldAbsorbtion = 1f;

	public ExplosionOption(float radius, float maxDamage, float maxForce, float upModifier = 0, int layerMask = -1, IgnoreMode ignoresOwner = IgnoreMode.Nothing, IgnoreMode ignoresOthers = IgnoreMode.Nothing){
		this.radius = radius;
		this.maxDamage = maxDamage;
		this.maxForce = maxForce;
		this.upwardsModifier = upModifier;
		// The default of -1 converts to a mask with every bit set, so every layer is hit.
		this.layerMask = layerMask;
		this.ignoresOwner = ignoresOwner;
		this.ignoresOthers = ignoresOthers; 
		// A struct constructor must assign every field, so both prefabs start null, and Explode
		// later replaces a null effectPrefab with the default.
		this.effectPrefab = null;
		this.hitEffect = null;
	}

	
	
}
