/*
 * Arms a sticky bomb on the equipping vehicle, copying the fuse time, owner and player colour
 * before attaching it, then dequips itself half a second later.
 */
using System;
using UnityEngine;

public class PickupBomb : IPickup
{
	public StickyBomb bomb;
    public float explodeTime = 5f;

	protected override void OnEquip()
	{
		bomb.explodeTime = explodeTime;
		bomb.owner = owner;
		bomb.color = owner.player.Color;
		bomb.Attach(owner);

        Invoke("Dequip", 0.5f);
	}

    public override bool CanEquip(VehicleController vehicle)
    {
        // A vehicle that already carries an attached bomb cannot take another.
        return (base.CanEquip(vehicle) && vehicle.attachedBomb == null);
    }
    public override Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodBomb);
    }

    protected override IPickupAI GetAIBehaviour()
	{
		return new PAIMines(this);
	}
}
