using UnityEngine;

/// <summary>
/// Explosion utilities singleton
/// </summary>
public class ExplosionUtil : UnitySingletonPersistent<ExplosionUtil> {

	/// <summary>
	/// Used when the options passed to Explode carry no effectPrefab.
	/// </summary>
	[Tooltip("Default effect for the explosions if no override in the options are supplied.")]
	public IExplosionEffect defaultEffectPrefab;

	/// <summary>
	/// Explode samples this curve at (distance / radius) squared, 0 at the origin to 1 at the edge;
	/// a hit 5 m into a 10 m blast samples at 0.25. The result scales maxDamage.
	/// </summary>
	[Tooltip("Falloff of the force where y axis is percentage of max damage (0 to 1) and x axis is distance from origin (meters)")]
	public AnimationCurve defaultDamageFalloff;
	
	/// <summary>
	/// Sampled the same way as the damage curve, at (distance / radius) squared, and scales
	/// maxForce.
	/// </summary>
	[Tooltip("Falloff of the force where y axis is percentage of max force (0 to 1) and x axis is distance from origin (meters)")]
	public AnimationCurve defaultForceFalloff;

    /// <summary>
    /// ORed with each explosion's ignoresOwner, so it can add ignored effects but never remove one
    /// set per explosion.
    /// </summary>
    [EnumFlag]
	[Tooltip("Does the explosion ignore its creator. This overrides the option selected per-explosion.")]
	public IgnoreMode ignoreOwnerOverride;
    /// <summary>
    /// ORed with each explosion's ignoresOthers, so it can only add to what an explosion ignores.
    /// </summary>
    [EnumFlag]
	[Tooltip("Does the explosion ignore others. This overrides the option selected per-explosion.")]
	public IgnoreMode ignoreOthersOverride;

	/// <summary>
	/// Colliders with no Rigidbody in their parents still get an entry in the hits array, with zero
	/// force and damage.
	/// </summary>
	[Tooltip("Only apply effects to rigidbodies.")]
	public bool rigidbodiesOnly = true;

	public bool debugRadius = true;
	public bool debugForceLines = true;
	public bool debugDamageLines = true;
	public float debugLineTime = 1f;

	/// <summary>
	/// Causes an explosion.
	/// </summary>
	/// <param name="origin">Origin of the explosion.</param>
	/// <param name="radius">Radius of the explosion.</param>
	/// <param name="maxDamage">Max damage</param>
	/// <param name="maxForce">Max force</param>
	/// <param name="upModifier">How much 'up' force can be applied</param>
	/// <param name="layerMask">Instead of using the options provided by the value Util, you can supply an override.</param>
	/// <param name="damageFalloff">Instead of using the options provided by the value Util, you can supply an override.</param>
	/// <param name="forceFalloff">Instead of using the options provided by the value Util, you can supply an override.</param>
	/// <param name="owner">Optional owner for which this explosion is committed by. If null, no owners rules can applied.</param>
	/// <param name="source">Source of the explosion. If shockwave and has owner, it will also increment the players tracking flag used for trophies</param>
	/// <returns>Explosion object.</returns>
	public static Explosion Explode(Vector3 origin, float radius, float maxDamage, float maxForce, float upModifier = 0, int layerMask = -1, IExplosionEffect effectPrefab = null, AnimationCurve damageFalloff = null, AnimationCurve forceFalloff = null, PlayerObj owner = null, DamageSource source = DamageSource.Explosion) {
		//Construst the data and explode
		ExplosionOption options = new ExplosionOption(radius, maxDamage, maxForce, upModifier, layerMask){
			effectPrefab = effectPrefab
		};
	
		// Wraps the arguments in an ExplosionOption; the options overload does the work.
		return Explode(origin, options, damageFalloff, forceFalloff, owner, source);
	}
	/// <summary>
	/// Causes an explosion.
	/// </summary>
	/// <param name="origin">Origin of the explosion.</param>
	/// <param name="options">Options used for the explosion.</param>
	/// <param name="damageFalloff">Instead of using the options provided by the value Util, you can supply an override.</param>
	/// <param name="forceFalloff">Instead of using the options provided by the value Util, you can supply an override.</param>
	/// <param name="owner">Optional owner for which this explosion is committed by. If null, no owners rules can applied.</param>
	/// <returns>Explosion object.</returns>
	public static Explosion Explode(Vector3 origin, ExplosionOption options, AnimationCurve damageFalloff = null, AnimationCurve forceFalloff = null, PlayerObj owner = null, DamageSource source = DamageSource.Explosion){
		
		// Null curves fall back to the singleton's defaults, so an instance must exist before any
		// explosion.
		if (damageFalloff == null)
			damageFalloff = instance.defaultDamageFalloff;

		if (forceFalloff == null)
			forceFalloff = instance.defaultForceFalloff;

		// options is a struct passed by value, so this default never reaches the caller's copy.
		if (options.effectPrefab == null)
			options.effectPrefab = instance.defaultEffectPrefab;
		
		//Get the hits
		Collider[] colliders = Physics.OverlapSphere(origin, options.radius, options.layerMask);
		// One entry per overlapped collider, in the same order, including skipped ones.
		ExplosionHit[] hits = new ExplosionHit[colliders.Length];
		for(int i = 0; i < colliders.Length; i++){
			
			//Get the closest point and convert it to a direction
			var closestPoint = colliders[i].ClosestPointOnBounds(origin);

			//Configure the hit object
			ref var hit = ref hits[i];
			// normal points from the origin to the closest bounds point. It is zero when the
			// origin is inside the bounds.
			hit = new ExplosionHit {
				collider = colliders[i],
				point = closestPoint,
				rigidbody = null,
				force = 0,
				damage = 0,
				normal = (closestPoint - origin).normalized,
				origin = origin,
				vehicle = null,
				damagable = null
			};

			//Get the rigidbody and continue if it doesn't exist and we only allow those
			hit.rigidbody = colliders[i].GetComponentInParent<Rigidbody>();
			// A skipped entry keeps its collider, point and normal but zero force and damage.
			if (instance.rigidbodiesOnly && !hit.rigidbody)
				continue;
			
			//Get a vehicle and damagable
			hit.vehicle = hit.collider ? hit.collider.GetComponentInParent<VehicleController>() : null;
			hit.damagable = hit.collider ? hit.collider.GetComponentInParent<IDamagable>() : null;

			//Calculate the forece and damage of the hit
			var sqrLength = (hit.point - origin).sqrMagnitude;
			// 0 to 1 within the radius. A hit 5 m out in a 10 m radius gives 25 / 100 = 0.25.
			var percentage = sqrLength / (options.radius * options.radius); //Faster than Vector3.Distance.
			hit.damage = damageFalloff.Evaluate(percentage) * options.maxDamage;
			hit.force = forceFalloff.Evaluate(percentage) * options.maxForce;	

			//Special Force rule for shields
			if (hit.vehicle && hit.vehicle.forceImmunity)
				hit.force = Mathf.Max(0, hit.force -  (hit.force * ExplosionOption.shieldAbsorbtion));

			//Special rules for vehicles
			if (hit.vehicle != null){
				//This is the owner of the explosion
				if (hit.vehicle.player == owner) {
					// Ownership is vehicle.player == owner. With no owner, every vehicle that has
					// a player goes through the others rules.
					if ((instance.ignoreOwnerOverride | options.ignoresOwner).HasFlag(IgnoreMode.IgnoreForce))
						hit.force = 0;
					if ((instance.ignoreOwnerOverride | options.ignoresOwner).HasFlag(IgnoreMode.IgnoreDamage))
						hit.damage = 0;
				} else {
					//This is not the owner, so use the others rules.
					if ((instance.ignoreOthersOverride | options.ignoresOthers).HasFlag(IgnoreMode.IgnoreDamage))
						hit.damage = 0;
					if ((instance.ignoreOthersOverride | options.ignoresOthers).HasFlag(IgnoreMode.IgnoreForce))
						hit.force = 0;
				}
			}

			//Inflict Force and Effects
			if (hit.rigidbody && hit.force != 0){
				// The direction is not normalised. A horizontal normal with upwardsModifier 1
				// yields about 1.41 times hit.force.
				hit.rigidbody.AddForceAtPosition((hit.normal + (Vector3.up * options.upwardsModifier)) * hit.force, hit.point, ForceMode.Impulse);

				if (instance.debugForceLines){
					// Red at full force, shading to green as force falls off.
					float percent = hit.force / options.maxForce;
					Debug.DrawLine(origin, hit.point, new Color(percent, 1 - percent, 0), instance.debugLineTime);
					Debug.DrawRay(hit.point, hit.normal, Color.gray, instance.debugLineTime);
				}

				// Runs only for hits that received nonzero force, so ignored or fully shielded
				// vehicles are not recorded.
				if (source == DamageSource.Shockwave && hit.vehicle != null){
					hit.vehicle.player.trophyTrackingStatsThisSession.timeSinceLastShockwaveHit = 1;
					hit.vehicle.player.trophyTrackingStatsThisSession.lastShockwavePlayer = owner;
				}
			}

			//Inflict damage and effects
			if (hit.damagable != null && hit.damage > 0) {
				// Only positive damage is dealt. A curve value at or below zero deals nothing.
				hit.damagable.Damage(hit.damage, source, owner);
				if (instance.debugDamageLines)
				{
					float per = hit.damage / options.maxDamage;
					Debug.DrawRay(hit.point, Vector3.up, new Color(per, 1 - per, 0), instance.debugLineTime);
				}
			}

			// Spawned for every non-skipped hit, even one with zero force and damage.
			if (options.hitEffect)
				GameObject.Instantiate(options.hitEffect, hit.point, Quaternion.LookRotation(hit.normal));

			//Complete!
			hits[i] = hit;
		}

		//Create the effect
		var effect = options.effectPrefab ? Object.Instantiate(options.effectPrefab, origin, Quaternion.identity) : null;

		//Create the explosion
		var explosion = new Explosion() {
			radius = options.radius,
			effect = effect,
			hits = hits,
			origin = origin,
			maxForce = options.maxForce,
			maxDamage = options.maxDamage,
			owner = owner
		};
		
		//Complete the effect
		if (effect)
			effect.ConfigureEffect(explosion);

		//Debug
		if (instance.debugRadius)
			XDebug.DebugCircle(origin, Color.red, options.radius, 1);

		// The effect has already been configured with this explosion before it is returned.
		return explosion;
	}

}
