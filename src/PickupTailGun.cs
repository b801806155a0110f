/*
 * Machine gun pickup whose globalAngle is fixed at 180, with its own likelihood type and a gun AI.
 */
using UnityEngine;
using System;

public class PickupTailGun : PickupMachineGun {

	protected override float globalAngle
	{
		get
		{
			return 180;
			
		}
	}

	public override Type GetLikelihoodType()
	{
		return typeof(PlayerModifierPowerupLikelihoodTailgun);
	}
	
	protected override IPickupAI GetAIBehaviour()
	{
		return new PAIGun(this, false);
	}
}
