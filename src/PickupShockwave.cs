/*
 * Single-use powerup that fires an explosion at the owner's position when the use input is
 * released, with force following the given falloff curve, then consumes one use.
 */
using System;
using UnityEngine;

public class PickupShockwave : IPickupConsumed
{
	[Tooltip("A customised falloff of the explosion where the center is not effected and its truely linear.")]
	public AnimationCurve forceFalloff;

	[Tooltip("The explosion settings")]
	public ExplosionOption explosion = new ExplosionOption {radius = 10f, upwardsModifier = 0f, maxDamage = 0f, maxForce = 100f};

	public override Type GetLikelihoodType()
	{
		return typeof(PlayerModifierPowerupLikelihoodShockwave);
	}

	protected override IPickupAI GetAIBehaviour()
	{
		return new PAIShockwave(this);
	}

	protected override void OnUse(UseState state)
	{
		// Only the End state acts, so the blast goes off on release rather than on press.
		if (state != UseState.End) return;
		
	    Vector3 origin = owner.transform.position;
		ExplosionOption explode = explosion;
		AnimationCurve radiusFalloff = forceFalloff;
		// No damage curve is passed; only the force falloff is customised.
		AnimationCurve damageFalloff = null;

		ExplosionUtil.Explode(origin, explode, damageFalloff, radiusFalloff, owner.player, DamageSource.Shockwave);
		DecrementUse();
	}

}
