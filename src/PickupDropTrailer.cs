/*
 * When use ends, detaches the owner's last trailer and spends one use; only a vehicle with at
 * least one trailer can equip it.
 */
using System;

public class PickupDropTrailer : IPickupConsumed
{
    protected override void OnUse(IPickup.UseState state)
    {
        if (state != IPickup.UseState.End) return;

        base.OnUse(state);

        owner.trailerSpawner.DetachLast();

        DecrementUse();
    }

    public override bool CanEquip(VehicleController vehicle)
    {
        return (base.CanEquip(vehicle) && vehicle.trailerSpawner.Count > 0);
    }
    public override System.Type GetLikelihoodType()
    {
        return typeof(PlayerModifierPowerupLikelihoodDropTrailer);
    }
    protected override IPickupAI GetAIBehaviour()
	{
		return new PAIMines(this);
	}
}
